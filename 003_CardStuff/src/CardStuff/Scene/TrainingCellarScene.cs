/*
 * Runs the training cellar menu. On ready it builds an Entitas systems pipeline, creates a hero
 * entity linked to an on-screen card, wires the buttons from the saved meta state, and queues an
 * opening sequence. That sequence opens the curtains and may then offer a popup after basic
 * training. Choosing a training queues actions that save the target, close the curtains and switch
 * to the game scene. Each physics frame runs the systems and redoes the layout when
 * `Invariants.Hash` changes. The file also holds two popups: one offers undo, retry or continue
 * after a lost tutorial, and one edits a username.
 */
using System.Collections.Generic;
using Action;
using Base.Board;
using Base.Card;
using Base.Utils;
using CardStuff.Action;
using CardStuff.Nodes;
using CardStuff.Service;
using CardStuff.System;
using CardStuff.Utils;
using Godot;

namespace CardStuff.Scene {
	/// <summary>
	/// Implements the animation trigger listener so the hero entity can hand curtain triggers back
	/// to `OnAnimationTrigger`.
	/// </summary>
	class TrainingCellarScene : Control, IAnimationTriggerListener {
		protected Entitas.Systems systems;
		GameEntity hero;
		CardNode heroCard;
		PopupPanel basicTrainingPopup;
		/// <summary>
		/// Holds the last `Invariants.Hash` that the layout was built for. It starts at 0, so the
		/// layout block runs on the first physics frame unless the hash is 0.
		/// </summary>
		int hash;

		public override void _Ready() {
			Portraits.Load();

			var contexts = Contexts.sharedInstance;
			var cardScene = (PackedScene) GD.Load("res://scenes/card.tscn");
			// These systems run in the order added on every `Execute`/`Cleanup` call in
			// `_PhysicsProcess`.
			systems = new Entitas.Systems()
					.Add(new CardPileSystem(contexts))
					.Add((Entitas.ISystem) new global::Action.ExecuteActionSystem(contexts))
					.Add(new IngameTickSystem(contexts.game))
					.Add(new SoundTriggerSystem(contexts, GetNode<SoundManager>("/root/SoundManager")))
					.Add(new GameEventSystems(contexts))
					.Add(new AnimationTriggerSystem(contexts))
					.Add(new DestroyEntitySystem(contexts))
					;

			systems.Initialize();
			// The ID creators are set up before any entity of this scene is created at the hero
			// step below.
			ContextIDCreator<GameEntity, GameContext>.Setup(contexts.game);
			ContextIDCreator<SimEntity, SimContext>.Setup(contexts.sim);
			ContextIDCreator<InputEntity, InputContext>.Setup(contexts.input);
			contexts.game.SetIngameTick(0);
			contexts.game.SetUIActionQueue(new BoardLocation[0]);

			basicTrainingPopup = GetNode<PopupPanel>("%BasicTutorialDonePopup");
			basicTrainingPopup.GetNode<Button>("%YesButton").Connect("pressed", this, "YesOnBasicTutorialDone");
			basicTrainingPopup.GetNode<Button>("%NoButton").Connect("pressed", this, "NoOnBasicTutorialDone");

			GetNode<Button>("%BasicTraining").Connect("pressed", this, nameof(BasicTraining));
			GetNode<Button>("%AdvancedTraining").Connect("pressed", this, nameof(AdvancedTraining));
			GetNode<Button>("%BackButton").Connect("pressed", this, nameof(Back));

			var metaState = MetaSaveSystem.LoadOrDefault();
			heroCard = GetNode<CardNode>("%HeroCard");
			// The layout code in `_PhysicsProcess` positions the card instead of the entity, and
			// the card is forced face up and glowing.
			heroCard.PositionControlledByEntity = false;
			heroCard.ForceFlippedUp = true;
			heroCard.ForceInteractibleGlow = true;

			hero = contexts.game.CreateEntity();
			hero.AddHeroRoomState(HeroRoomState.InRoom);
			hero.AddCard(new CardDataID(metaState.SelectedHero));
			hero.isCardFlipped = true;
			hero.isHero = true;
			hero.AddAnimationTriggerListener(this);

			heroCard.Link(hero, Contexts.sharedInstance.game);

			UpdateUnlocks();

			// A locked basic training button is disabled and not focusable, so focus goes to Back
			// instead.
			if (GetNode<Button>("%BasicTraining").Disabled) {
				GetNode<Button>("%BackButton").GrabFocus();
			} else {
				GetNode<Button>("%BasicTraining").GrabFocus();
			}


			var openingActions = new List<IActionData>();

			// The same tick count drives the curtain animation and the delay, so the popup check
			// below runs once the curtains have finished opening.
			var curtainTicks = 40;
			openingActions.Add(new SequenceAction(
				new TriggerSoundAction("curtainOpen"),
				new TriggerAnimationAction(contexts.game.heroEntity.iD.value, new AnimationTrigger("curtainOpen", new Dictionary<string, object>() {{"ticks", curtainTicks}})),
				new DelayAction(curtainTicks),
				new WrapperAction(e => {
					// The popup appears only when basic training was just beaten and is recorded
					// as beaten, while neither advanced training nor "paltryTower" is beaten.
					// "notFound" stands in when the hero has no training ID, so `IsBeat` gets a
					// string.
					if (TmpTrainingCellarSceneData.justBeatBasicTraining && metaState.IsBeat(metaState.SelectedHero, TrainingCellarUtils.BasicTrainingForHero(metaState.SelectedHero) ?? "notFound", 0) && !metaState.IsBeat(metaState.SelectedHero, TrainingCellarUtils.AdvancedTrainingForHero(metaState.SelectedHero) ?? "notFound", 0) && !metaState.IsBeat(metaState.SelectedHero, "paltryTower", 0)) {
						basicTrainingPopup.PopupCentered();
						// Z index 100 draws the popup above the rest of the scene.
						VisualServer.CanvasItemSetZIndex(basicTrainingPopup.GetCanvasItem(), 100);
					}

					// The flag is cleared whether or not the popup showed, so it is offered at
					// most once per return to this scene.
					TmpTrainingCellarSceneData.justBeatBasicTraining = false;
				})
			));

			ActionService.AddAction(
					contexts.game, contexts.game,
					new SequenceAction(openingActions),
					ActionQueueName.Game
			);
		}

		void YesOnBasicTutorialDone() {
			GetTree().ChangeScene("res://scenes/map.tscn");
		}

		void NoOnBasicTutorialDone() {
			basicTrainingPopup.Hide();
		}

		/// <summary>
		/// Reloads the meta state and disables each training button whose ID is null or not yet
		/// unlocked for the selected hero.
		/// </summary>
		protected void UpdateUnlocks() {
			var metaState = MetaSaveSystem.LoadOrDefault();

			var basicID = TrainingCellarUtils.BasicTrainingForHero(metaState.SelectedHero);
			var advancedID = TrainingCellarUtils.AdvancedTrainingForHero(metaState.SelectedHero);

			var isBasicUnlocked = basicID != null && MetaProgressionService.IsEmbarkTargetUnlocked(metaState, metaState.SelectedHero, basicID);
			var isAdvancedUnlocked = advancedID != null && MetaProgressionService.IsEmbarkTargetUnlocked(metaState, metaState.SelectedHero, advancedID);

			GetNode<Button>("%BasicTraining").SetDisabledAndNotFocusable(!isBasicUnlocked);
			GetNode<Button>("%AdvancedTraining").SetDisabledAndNotFocusable(!isAdvancedUnlocked);

			var lockedTex = (Texture) ResourceLoader.Load("res://assets/Textures/trainingCellarDoorLocked.png");
			var activeTex = (Texture) ResourceLoader.Load("res://assets/Textures/trainingCellarDoorActive.png");
			var beatenTex = (Texture) ResourceLoader.Load("res://assets/Textures/trainingCellarDoorBeaten.png");

			// Each door texture is chosen in priority order: locked, then beaten, then active.
			GetNode<TextureRect>("%TrainingCellarDoorBasic").Texture = !MetaProgressionService.IsEmbarkTargetUnlocked(metaState, metaState.SelectedHero, basicID) ? lockedTex : metaState.IsBeat(metaState.SelectedHero, basicID, 0) ? beatenTex : activeTex;
			GetNode<TextureRect>("%TrainingCellarDoorAdvanced").Texture = !MetaProgressionService.IsEmbarkTargetUnlocked(metaState, metaState.SelectedHero, advancedID) ? lockedTex : metaState.IsBeat(metaState.SelectedHero, advancedID, 0) ? beatenTex : activeTex;
		}


		/// <summary>
		/// This is a lazy iterator, so the wrapped lambdas run only when the queued sequence
		/// reaches them. First it saves the selected target and a fresh puzzle state, then it
		/// closes the curtains over the same 40 ticks it waits, then it changes to the game root
		/// scene.
		/// </summary>
		IEnumerable<IActionData> CreateEnterTargetActions(string targetID) {
			var curtainTicks = 40;
			yield return new WrapperAction(e => {
				var metaState = MetaSaveSystem.LoadOrDefault();
				metaState = metaState.SetSelectedTargetID(targetID);
				MetaSaveSystem.Save(metaState);

				var state = new PuzzleGameState(targetID, 0, metaState.SelectedHero);
				SaveSystem.SavePuzzle(state);
				GameStateService.SetPuzzle(state);
			});

			yield return new TriggerSoundAction("curtainClose");
			yield return new WrapperAction(e => {
				// Unlike `OnAnimationTrigger`, this shutter closes toward the screen center rather
				// than the hero card.
				var center = Invariants.SizeScreen / 2;
				GetNode<CurtainsNode>("%Curtains").SetTargetOpen(false, center, curtainTicks, CurtainsNode.Mode.Shutter);
			});

			yield return new DelayAction(curtainTicks);
			yield return new WrapperAction(e => {
				GetTree().ChangeScene("res://scenes/root.tscn");
			});
		}


		/// <summary>
		/// Systems advance every physics frame, but the layout below is rebuilt only when the hash
		/// differs from the stored one.
		/// </summary>
		public override void _PhysicsProcess(float delta) {
			systems.Execute();
			systems.Cleanup();

			if (hash != Invariants.Hash) {
				GetNode<Control>("%Hero").RectSize = new Vector2(0, 0);

				var scale = Invariants.PixelartScale;
				GetNode<TextureRect>("%BG").RectScale = new Vector2(scale, scale);
				// Centers the scaled background. For example, a 1280x720 screen and a 320x180
				// background at scale 2 give a 640x360 image placed at (320,180).
				GetNode<TextureRect>("%BG").RectPosition = Invariants.SizeScreen/2 - GetNode<TextureRect>("%BG").RectSize/2 * scale;

				// With those numbers this gives (320,180) + (320,180) = (640,360), the middle of
				// the room.
				var centerOfRoom = GetNode<Control>("%BG").RectPosition + Invariants.PixelartScale * GetNode<Control>("%BG").RectSize / 2;
				// Puts the hero card's bottom centre 45 art pixels below the room centre, by
				// subtracting half the card width and its full height.
				GetNode<Control>("%Hero").RectPosition = centerOfRoom + scale * new Vector2(0, 45) - Invariants.CardSizeScreen * new Vector2(0.5f, 1f);

				// Short labels are used at scale 2 or less, except for the "zh" language.
				if (Invariants.PixelartScale <= 2 && OptionsService.GetOrDefault().Language != "zh") {
					GetNode<Button>("%BasicTraining").Text = "Basic";
					GetNode<Button>("%AdvancedTraining").Text = "Advanced";

					// Setting the size to zero lets Godot shrink each button to its minimum size
					// for the new text. The positions below depend on that size.
					GetNode<Button>("%BasicTraining").RectSize = Vector2.Zero;
					GetNode<Button>("%AdvancedTraining").RectSize = Vector2.Zero;
				} else {
					GetNode<Button>("%BasicTraining").Text = "Basic Training";
					GetNode<Button>("%AdvancedTraining").Text = "Advanced Training";

					GetNode<Button>("%BasicTraining").RectSize = Vector2.Zero;
					GetNode<Button>("%AdvancedTraining").RectSize = Vector2.Zero;
				}


				GetNode<Control>("%BackButton").RectPosition = centerOfRoom + scale * new Vector2(0, 70) - GetNode<Control>("%BackButton").RectSize * new Vector2(0.5f, 0);
				// Each training button is centred on a point 55 art pixels left or right of the
				// room centre and 90 above it.
				GetNode<Control>("%BasicTraining").RectPosition = centerOfRoom + scale * new Vector2(-55, -90) - GetNode<Control>("%BasicTraining").RectSize / 2;
				GetNode<Control>("%AdvancedTraining").RectPosition = centerOfRoom + scale * new Vector2(55, -90) - GetNode<Control>("%AdvancedTraining").RectSize / 2;
				GetNode<Control>("%HeaderFancy").RectPosition = centerOfRoom - GetNode<Control>("%HeaderFancy").RectSize * new Vector2(0.5f, 1f) - scale * new Vector2(0, 90) - new Vector2(0, 70f);

				this.hash = Invariants.Hash;
			}
		}

		/// <summary>
		/// Handles the platform's go-back request the same way as the Back button.
		/// </summary>
		public override void _Notification(int what) {
			if (what == MainLoop.NotificationWmGoBackRequest) {
				Back();
			}
		}

		void Back() {
			GetTree().ChangeScene("res://scenes/choose_hero.tscn");
		}

		/// <summary>
		/// Nothing is queued when the selected hero has no basic training ID.
		/// </summary>
		void BasicTraining() {
			var metaState = MetaSaveSystem.LoadOrDefault();
			var basicID = TrainingCellarUtils.BasicTrainingForHero(metaState.SelectedHero);
			if (basicID != null) {
				ActionService.AddAction(
						Contexts.sharedInstance.game, Contexts.sharedInstance.game,
						new SequenceAction(CreateEnterTargetActions(basicID)),
						ActionQueueName.Game);
			}
		}


		void AdvancedTraining() {
			var metaState = MetaSaveSystem.LoadOrDefault();
			var advancedID = TrainingCellarUtils.AdvancedTrainingForHero(metaState.SelectedHero);
			if (advancedID != null) {
				ActionService.AddAction(
						Contexts.sharedInstance.game, Contexts.sharedInstance.game,
						new SequenceAction(CreateEnterTargetActions(advancedID)),
						ActionQueueName.Game);
			}
		}

		public override void _ExitTree() {
			// Tears down the contexts and systems this scene initialised when the node leaves the
			// tree.
			MyContextsExtensions.TeardownContextAndSystems(systems);
		}

		/// <summary>
		/// Only "curtainOpen" and "curtainClose" are handled; any other trigger is ignored. The
		/// "ticks" parameter must hold a boxed int for the cast to succeed, and the shutter centres
		/// on the hero card.
		/// </summary>
		public void OnAnimationTrigger(GameEntity entity, ISet<AnimationTrigger> triggers) {
			foreach (var trigger in triggers) {
				if (trigger.AnimationID == "curtainClose") {
					var ticks = (int) trigger.Parameters["ticks"];
					GetNode<CurtainsNode>("%Curtains").SetTargetOpen(false, heroCard.RectGlobalPosition, ticks, CurtainsNode.Mode.Shutter);
				} else if (trigger.AnimationID == "curtainOpen") {
					var ticks = (int) trigger.Parameters["ticks"];
					GetNode<CurtainsNode>("%Curtains").SetTargetOpen(true, heroCard.RectGlobalPosition, ticks, CurtainsNode.Mode.Shutter);
				}
			}
		}
	}

	/// <summary>
	/// Until `Link` sets the game state, `TryAgain` and `Continue` match neither type and the undo
	/// check fails on null, so those buttons do nothing.
	/// </summary>
	public class TutorialLostPopupScene : PopupPanel {
		int invariantHash;
		IGameState gs;

		public override void _Ready() {
			base._Ready();

			GetNode<Button>("%UndoButton").Connect("pressed", this, nameof(ClickOnUndoButton));
			GetNode<Button>("%TryAgainButton").Connect("pressed", this, nameof(TryAgain));
			GetNode<Button>("%Continue").Connect("pressed", this, nameof(Continue));

			GetNode<HeaderFancyNode>("%HeaderFancy").SetBannerBGFromGameType(GameType.Puzzle);
		}

		/// <summary>
		/// For a puzzle it rewrites the save from the linked state before reloading; for a custom
		/// level it deletes the level save instead.
		/// </summary>
		public void TryAgain() {
			if (this.gs is PuzzleGameState s) {
				SaveSystem.SavePuzzle(s);
				GetTree().ChangeScene("res://scenes/root.tscn");
			} else if (this.gs is PlayCustomLevelGameState) {
				SaveSystem.DeleteSave(GameType.Level);
				GetTree().ChangeScene("res://scenes/root.tscn");
			}
		}

		/// <summary>
		/// For a puzzle it drops the save, records the target for the map scene, and tells the
		/// unlock scene to return to the training cellar afterwards.
		/// </summary>
		public void Continue() {
			if (this.gs is PuzzleGameState s) {
				SaveSystem.DeleteSave(GameType.Puzzle);
				TmpMapSceneData.ComingFromTargetID = s.TargetID;
				UnlockScene.TmpUnlockSceneData.ContinueWithAfterwards = "training_cellar";
				GetTree().ChangeScene("res://scenes/unlock.tscn");
			} else if (this.gs is PlayCustomLevelGameState) {
				SaveSystem.DeleteSave(GameType.Level);
				GetTree().ChangeScene("res://scenes/leveleditor.tscn");
			}
		}

		public override void _Process(float delta) {
			base._Process(delta);

			int hash = Invariants.Hash;
			// Refits the popup to the full rect only when the hash changes.
			if (this.invariantHash != hash) {
				SceneUtils.SetMarginsAndAnchorsToFullRect(this);

				this.invariantHash = hash;
			}
		}

		void ClickOnUndoButton() {
			// Undo runs only when a saved undo state exists and the game context allows undo. The
			// sound plays only after an undo.
			if (this.gs != null && UndoService.UndoStateExists(gs.ToType()) && UndoService.UndoAllowed(Contexts.sharedInstance.game)) {
				UndoService.Undo(GetTree(), gs.ToType());
				GetNode<SoundManager>("/root/SoundManager").Play("res://assets/Sounds/Retro Swooosh 16.mp3");
			}
		}


		public void Link(IGameState gs) {
			this.gs = gs;

			// The undo button's enabled state is computed once here and does not update
			// afterwards.
			var enableOverride = UndoService.UndoStateExists(gs.ToType()) && UndoService.UndoAllowed(Contexts.sharedInstance.game);
			GetNode<Button>("%UndoButton").SetDisabledAndNotFocusable(!enableOverride);
		}
	}

	public class UsernamePopupScene : PopupPanel {
		int invariantHash;
		private global::System.Action<string> updateNameF;

		Node root;

		public override void _Ready() {
			base._Ready();

			// Both buttons share `ClickButton`. The bound `W` carries the bool that `ClickButton`
			// casts back from `wb.r`.
			GetNode<Button>("%CancelButton").Connect("pressed", this, nameof(ClickButton), SignalUtils.BindParams(new W(false)));
			GetNode<Button>("%ChangeButton").Connect("pressed", this, nameof(ClickButton), SignalUtils.BindParams(new W(true)));

			GetNode<HeaderFancyNode>("%HeaderFancy").SetBannerBGFromGameType(GameType.Puzzle);
		}

		public void Link(string currentName, global::System.Action<string> updateNameF, Node root) {
			GetNode<LineEdit>("%Username").Text = currentName;
			GetNode<LineEdit>("%Username").GrabFocus();
			// Selecting all pre-filled text lets the first keystroke replace the current name.
			GetNode<LineEdit>("%Username").SelectAll();
			this.updateNameF = updateNameF;
			this.root = root;
		}

		bool IsValidUsername(string name) {
			// Length 2 to 25 inclusive. For example, "Al" passes, "A" fails, and a 26-character
			// name fails.
			return name.Length >= 2 && name.Length <= 25;
		}

		void ClickButton(W wb) {
			var b = (bool) wb.r;

			if (b) {
				var name = GetNode<LineEdit>("%Username").Text;
				// An invalid name on Change calls nothing and leaves the popup open.
				if (IsValidUsername(name)) {
					updateNameF(name);
					// Closing is deferred so the node is not removed while its signal handler is
					// still running.
					CallDeferred(nameof(Close));
				}
			} else {
				CallDeferred(nameof(Close));
			}
		}

		public override void _Process(float delta) {
			base._Process(delta);

			int hash = Invariants.Hash;
			if (this.invariantHash != hash) {
				SceneUtils.SetMarginsAndAnchorsToFullRect(this);

				this.invariantHash = hash;
			}
		}

		void Close() {
			Hide();
			// Detaches from the parent if there is one, then frees the node at the end of the
			// frame.
			this.GetParent()?.RemoveChild(this);
			QueueFree();
		}
	}
}
