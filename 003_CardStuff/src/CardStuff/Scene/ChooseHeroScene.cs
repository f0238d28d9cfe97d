/*
 * Runs a hero selection screen in Godot that keeps its own Entitas systems running each physics
 * frame and shows a hero card and a king card, each linked to a game entity. _Ready builds the
 * systems, creates both entities, wires the buttons and queues one action sequence: either a plain
 * curtain opening, or a longer cutscene that swaps the stoned king for a freed one. Move cycles
 * the selected class, saves it, and calls UpdateCardsAndHero to refresh the cards, health,
 * buttons, XP bar and king for that class. _PhysicsProcess ticks the systems and re-runs the
 * layout whenever Invariants.Hash changes. OnAnimationTrigger receives the hero entity's curtain
 * triggers and drives the curtains node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using Base.Utils;
using Godot;
using CardStuff.Action;
using CardStuff.Nodes;
using CardStuff.Service;
using CardStuff.System;
using CardStuff.Utils;
using Entitas;
using MoreLinq;

namespace CardStuff.Scene
{
	class ChooseHeroScene : Control, IAnimationTriggerListener
	{
		/// <summary>
		/// The order here is the order Move cycles through, and index is a position in this array.
		/// </summary>
		private string[] HeroClasses = new[] {
			"knight",
			"rogue",
			"mage"
		};
		/// <summary>
		/// UpdateCardsAndHero indexes this map by each entry of HeroClasses, so every class there
		/// needs a key here or the lookup throws KeyNotFoundException.
		/// </summary>
		private IDictionary<string, string> Descriptions = new Dictionary<string, string>() {
			{"knight", "A holy warrior who walks the line between righteousness and sin. Uses powerful weapons and shields themselves with heavy armor."},
			{"rogue", "A cunning thief who has perfected the art of deception and trickery. Often attacks from a safe distance, uses deadly poison or slips past monsters unnoticed."},
			{"mage", "A wise mage who has studied the infinite depths of magic all his life. With zealous focus and wits, using staffs, wands and powerful spells, he channels the elements."},
		};

		/// <summary>
		/// Created and initialized in _Ready, executed and cleaned up every physics frame, and torn
		/// down in _ExitTree.
		/// </summary>
		protected Systems systems;

		private GameEntity hero;
		private GameEntity king;
		private CardNode heroCard;
		private CardNode kingCard;
		private PopupPanel basicTrainingPopup;


		/// <summary>
		/// Starts at the saved hero's position in HeroClasses; Move keeps it wrapped into the
		/// array's range.
		/// </summary>
		private int index = 0;

		
		/// <summary>
		/// The layout block in _PhysicsProcess runs whenever Invariants.Hash differs from this
		/// stored value, then stores the new one.
		/// </summary>
		private int hash = 0;

		// Called when the node enters the scene tree for the first time.
		public override void _Ready()
		{
            Nodes.Portraits.Load();
            var contexts = Contexts.sharedInstance;

            var scene_CardPrefab = ResourceLoader.Load<PackedScene>("res://scenes/card.tscn");

            // Entitas runs these in the order they are added, so DestroyEntitySystem comes last in
            // each Execute pass; an entity flagged isDestroyed, as the swords are later, is still
            // seen by the earlier systems in that pass.
            systems = new Systems()
                .Add(new CardPileSystem(contexts, false))
                .Add(new SpeechbubbleSystem(contexts.game, GetNode<Control>("%SpeechBubbles")))
                .Add(new global::Action.ExecuteActionSystem(contexts))
                .Add(new IngameTickSystem(contexts.game))
                .Add(new SoundTriggerSystem(contexts, GetNode<SoundManager>("/root/SoundManager")))
                .Add(new GameEventSystems(contexts))
                .Add(new AnimationTriggerSystem(contexts))
                .Add(new DestroyEntitySystem(contexts))
            ;
            systems.Initialize();

            // Set up before any entity below is created; later actions read iD.value from the hero
            // and king entities.
            ContextIDCreator<GameEntity, GameContext>.Setup(contexts.game);
            ContextIDCreator<SimEntity, SimContext>.Setup(contexts.sim);
            ContextIDCreator<InputEntity, InputContext>.Setup(contexts.input);

            contexts.game.SetIngameTick(0);
            contexts.game.SetUIActionQueue(new BoardLocation[0]);


            basicTrainingPopup = GetNode<PopupPanel>("%BasicTutorialHintPopup");
            basicTrainingPopup.GetNode<Button>("%YesButton").Connect("pressed", this, "YesOnBasicTutorialHint");
            basicTrainingPopup.GetNode<Button>("%NoButton").Connect("pressed", this, "NoOnBasicTutorialHint");

            GetNode<Button>("%Embark").Connect("pressed", this, "EmbarkCallback");
			GetNode<Button>("%BackButton").Connect("pressed", this, "ToMainMenu");
			GetNode<Button>("%Training").Connect("pressed", this, "ToTrainingCellar");
			// Both arrows call Move; the bound parameter carries -1 for left and +1 for right.
			GetNode<Button>("%LeftButton").Connect("pressed", this, "Move", SignalUtils.BindParams(new W(-1)));
			GetNode<Button>("%RightButton").Connect("pressed", this, "Move", SignalUtils.BindParams(new W(1)));

            // This one loaded save decides the starting index and whether the cutscene plays;
            // later steps reload the save instead of reusing it.
            var save = MetaSaveSystem.LoadOrDefault();;
            index = Array.IndexOf(HeroClasses, save.SelectedHero);

            heroCard = GetNode<CardNode>("%HeroCard");
            // The scene layout in _PhysicsProcess places the card, not its entity.
            heroCard.PositionControlledByEntity = false;
	        heroCard.ForceFlippedUp = true;
	        heroCard.ForceInteractibleGlow = true;
	        heroCard.ForceSparkle = true;
            // The 10/10 health is replaced or removed by UpdateCardsAndHero. isHero makes this the
            // contexts.game.heroEntity that the curtain actions target, and the listener routes
            // those triggers to OnAnimationTrigger.
            hero = contexts.game.CreateEntity();
            hero.AddHealth(10, 10);
            hero.AddHeroRoomState(HeroRoomState.InRoom);
            hero.AddCard(new CardDataID(HeroClasses[index], 0, null));
            hero.isCardFlipped = true;
            hero.isHero = true;
            hero.AddAnimationTriggerListener(this);
            
            kingCard = GetNode<CardNode>("%KingCard");
            kingCard.PositionControlledByEntity = false;
            kingCard.ForceFlippedUp = true;
            kingCard.ForcePortraitFlip = true;
            // Starts stoned; UpdateCardsAndHero switches it to the freed king once this hero's
            // cutscene has been played.
            king = contexts.game.CreateEntity();
            king.AddCard(new CardDataID("kingStoned", 0, null));
            king.isCardFlipped = true;
            kingCard.Link(king, Contexts.sharedInstance.game);
            
            GetNode<Button>("%Embark").GrabFocus();

            // This needs both entities and both card nodes to exist, because it relinks each of
            // them.
            UpdateCardsAndHero();
            
            // The same 40 ticks go into the "ticks" parameter and into the DelayAction, so each
            // curtain sequence lasts as long as the curtain animation.
            var duration = 40;
            // True only when darkTower is unlocked for the selected hero and its cutscene flag is
            // not set yet; the flag is saved at the end of the cutscene.
            var showDestoneCutscene = save.IsEmbarkTargetUnlocked(save.SelectedHero, "darkTower") && !save.PlayedKingDestoneCutscene(save.SelectedHero);
            var actionCurtainOpen = new SequenceAction(
			    new TriggerSoundAction("curtainOpen"),
		        new TriggerAnimationAction(contexts.game.heroEntity.iD.value, new AnimationTrigger("curtainOpen", new Dictionary<string, object> { { "ticks", duration } })),
		        new DelayAction(duration));
            var actionCurtainClose = new SequenceAction(
			    new TriggerSoundAction("curtainClose"),
		        new TriggerAnimationAction(contexts.game.heroEntity.iD.value, new AnimationTrigger("curtainClose", new Dictionary<string, object> { { "ticks", duration } })),
		        new DelayAction(duration));
			var actions = new List<IActionData>();

			if (showDestoneCutscene)
			{
				// Four sword cards are made from the card prefab, start hidden, and sit under
				// %LostSwords until the cutscene removes them.
				var swordCards = new CardNode[4];
				var swords = new GameEntity[4];
				for (var i = 0; i < 4; i++) {
					swordCards[i] = scene_CardPrefab.Instance<CardNode>();
			        swordCards[i].PositionControlledByEntity = false;
			        swordCards[i].ForceFlippedUp = true;
			        swordCards[i].ForcePortraitFlip = true;
			        swordCards[i].ForceSparkle = true;
					swordCards[i].Visible = false;
					swordCards[i].ComplexZIndexHandling = false;
					swords[i] = contexts.game.CreateEntity();
					swords[i].AddCard(new CardDataID("lostSword", 0, null));
					swords[i].isCardFlipped = true;
					swordCards[i].Link(swords[i], Contexts.sharedInstance.game);
					GetNode<Control>("%LostSwords").AddChild(swordCards[i]);
				}
				// All navigation, the description, the header and the XP bar are hidden while the
				// cutscene runs.
				GetNode<Button>("%Embark").Visible = false;
				GetNode<Button>("%BackButton").Visible = false;
				GetNode<Button>("%Training").Visible = false;
				GetNode<Button>("%LeftButton").Visible = false;
				GetNode<Button>("%RightButton").Visible = false;
				GetNode<Control>("%Description").Visible = false;
				GetNode<Control>("%HeaderFancy").Visible = false;
				GetNode<Control>("%HeroXPBar").Visible = false;
				heroCard.ForceInteractibleGlow = false;
				heroCard.ForceSparkle = false;
				// Measured in the payload time of the rotation step, which advances by 1/60 per
				// call.
				var maxSwordRotateTime = 10f;
				actions.Add(new SequenceAction(
					actionCurtainOpen,
					new DelayAction(90),
					// Fly in 4 Swords
					new WrapperAction(c => {
						// All four are placed at their t = 0 spots before any of them is made
						// visible.
						for (var i = 0; i < 4; i++) {
							swordCards[i].RectPosition = GetSwordPosition(i, 0f);
						}
					}),
					new WrapperAction(c => { swordCards[0].Visible = true; }),
					new TriggerSoundAction("cardCreateOnBoard"),
					new DelayAction(15),
					new WrapperAction(c => { swordCards[1].Visible = true; }),
					new TriggerSoundAction("cardCreateOnBoard"),
					new DelayAction(15),
					new WrapperAction(c => { swordCards[2].Visible = true; }),
					new TriggerSoundAction("cardCreateOnBoard"),
					new DelayAction(15),
					new WrapperAction(c => { swordCards[3].Visible = true; }),
					new TriggerSoundAction("cardCreateOnBoard"),
					new DelayAction(15),
					new DelayAction(30),
					new ParallelAction(
						new WrapperAction((context, payload) => {
							// On the first call the payload is not a float, so time starts at 0
							// and the wind-up sound plays once. Each later call reads back the
							// time returned through ActionResultContinue.
							var time = 0f;
							if (payload is float) {
								var myPayload = (float) payload;
								time = myPayload;
							}
							else {
								GetNode<SoundManager>("/root/SoundManager").Play("res://assets/Sounds/swordWindUp.mp3");
							}
							// The step keeps going until time passes 10, which is about 600 calls.
							// Each call moves every sword to the normalized progress time / 10.
							if (time <= maxSwordRotateTime) {
								for (var i = 0; i < 4; i++) {
									swordCards[i].RectPosition = GetSwordPosition(i, time / maxSwordRotateTime);
								}
								return new ActionResultContinue(time + 1/60f);
							}
							return ActionResultFinished.Simple;
						}),
						// Fade to white
						new SequenceAction(
							new DelayAction(Mathf.RoundToInt(maxSwordRotateTime - 1f)*60),
							new WrapperAction(c => {GetNode<ColorRect>("%Whiteout").Visible = true;}),
							new WrapperAction((context, payload) => {
								var time = 0f;
								if (payload is float) {
									var myPayload = (float) payload;
									time = myPayload;
								}
								// Alpha rises from 0 to 1 in about 60 steps of 1/60.
								if (time <= 1f) {
									GetNode<ColorRect>("%Whiteout").Color = new Color(1f, 1f, 1f, time);
									return new ActionResultContinue(time + 1/60f);
								}
								return ActionResultFinished.Simple;
							}))),
					// Remove the swords and replace the stoned king
					new WrapperAction(c => {
						// Each sword card is unlinked before it is removed and freed. Its entity
						// is only flagged isDestroyed, and DestroyEntitySystem clears it later.
						for (var i = 0; i < 4; i++) {
							swordCards[i].Unlink();
							GetNode<Control>("%LostSwords").RemoveChild(swordCards[i]);
							swordCards[i].QueueFree();
							swords[i].isDestroyed = true;
						}
						// The same ReplaceCard, Unlink, Link order that UpdateCardsAndHero uses,
						// so the node shows the freed king.
						king.ReplaceCard(new CardDataID("king", 0, null));
						kingCard.Unlink();
						kingCard.Link(king, Contexts.sharedInstance.game);
					}),
					new DelayAction(90),
					// Lighten up the king card again
					new WrapperAction((context, payload) => {
						var time = 0f;
						if (payload is float) {
							var myPayload = (float) payload;
							time = myPayload;
						}
						// This mirrors the fade to white: alpha goes from 1 down to 0 over about
						// 60 steps, and the next step hides the overlay.
						if (time <= 1f) {
							GetNode<ColorRect>("%Whiteout").Color = new Color(1f, 1f, 1f, 1f - time);
							return new ActionResultContinue(time + 1/60f);
						}
						return ActionResultFinished.Simple;
					}),
					new WrapperAction(c => {GetNode<ColorRect>("%Whiteout").Visible = false;}),
					new DelayAction(120),
					new WrapperAction(c => { kingCard.ForceHoverWiggle(1.5f); }),
					new DelayAction(60),
					new WrapperAction(c => { king.AddPosition(kingCard.RectPosition + Invariants.CardSizeScreen/2f); }),
					new TriggerAnimationAction(king.iD.value, new AnimationTrigger("speechbubble", new Dictionary<string, object> { { "text", "You saved me!" }, { "ttl", 3f } })),
					new DelayAction(180),
					new DelayAction(30),
					new TriggerAnimationAction(king.iD.value, new AnimationTrigger("speechbubble", new Dictionary<string, object> { { "text", "And you saved\nthis kingd..." }, { "ttl", 3f } })),
					new DelayAction(90),
					CreateScreenshake(this, shake => RectPosition = shake),
					new DelayAction(60),
					new TriggerAnimationAction(king.iD.value, new AnimationTrigger("speechbubble", new Dictionary<string, object> { { "text", "What was that...?" }, { "ttl", 3f } })),
					new DelayAction(180),
					new DelayAction(30),
					actionCurtainClose,
					new WrapperAction(c => {
						// The save is loaded fresh here, and the flag is stored under its current
						// SelectedHero before the scene changes.
						var data = MetaSaveSystem.LoadOrDefault();
						MetaSaveSystem.Save(data.AddPlayedKingDestoneCutscene(data.SelectedHero));
						GetTree().ChangeScene("res://scenes/map.tscn");
					})
				));
			}
			else
			{
				// Without the cutscene the sequence holds only the curtain opening.
				actions.Add(actionCurtainOpen);
			}

			// Every queued step runs in list order inside one SequenceAction owned by the game
			// context.
			ActionService.AddAction(contexts.game, contexts.game, new SequenceAction(actions));

			// The top safe area is added on top of the base margin of 20.
			GetNode<Button>("%BackButton").MarginTop = 20 + Invariants.TopSafeAreaMargin;
		}

		/// <summary>
		/// Returns a WrapperAction that shakes for 5 units of payload time through applyShakeF.
		/// Each step picks a random angle and a random length up to EaseInOutQuadD(0, 1, time / 5)
		/// times screen width / 20; with a width of 1280 that factor is 64. The earthquake sound
		/// plays once, on the first call.
		/// </summary>
		public static IActionData CreateScreenshake(Node root, global::System.Action<Vector2> applyShakeF)
		{
			return new WrapperAction((context, payload) => {
					var time = 0f;
					if (payload is float) {
						var myPayload = (float) payload;
						time = myPayload;
					}
					else {
						root.GetNode<SoundManager>("/root/SoundManager").Play("res://assets/Sounds/earthquakeEnh.FG.mp3");
					}
					if (time <= 5f) {
						// A new MyRandom, seeded from System.Random, is made on every step.
						var random = new MyRandom(new Random().Next());
						var magnitude = EasingFunction.EaseInOutQuadD(0, 1f, time / 5f) * Invariants.SizeScreen.x / 20f;
						var length = random.Range(0, magnitude);
						var angle = random.Range(0, 2 * Mathf.Pi);
						var shake = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * length;
						applyShakeF(shake);
						return new ActionResultContinue(time + 1/60f);
					}
					// The final zero offset puts the shaken node back at rest once time passes 5.
					applyShakeF(new Vector2(0f, 0f));
					return ActionResultFinished.Simple;
				});
		}

		private void Move(W dw)
		{
			var data = (int) dw.r;
			// Adding Length keeps the left operand non-negative for a step of -1. With index 0 and
			// -1, (0 - 1 + 3) % 3 = 2, which is mage; with index 2 and +1, (2 + 1 + 3) % 3 = 0,
			// which is knight.
			index = (index + data + HeroClasses.Length) % HeroClasses.Length;
			var newHero = HeroClasses[index];
			// The choice is saved at once, so UpdateCardsAndHero and EmbarkCallback, which reload
			// the save, both see it.
			var prevMetaSaveData = MetaSaveSystem.LoadOrDefault();
			var newMetaSaveData = prevMetaSaveData.SetSelectedHero(newHero);
			MetaSaveSystem.Save(newMetaSaveData);
			UpdateCardsAndHero();
		}

		protected void UpdateCardsAndHero()
        {
			var heroClass = HeroClasses[index];
			var metaSaveData = MetaSaveSystem.LoadOrDefault();
			var isUnlocked = metaSaveData.IsHeroUnlocked(heroClass);
			// A locked hero loses its health component. An unlocked one gets its tower base health
			// as both current and maximum.
			if (!isUnlocked) {
                if (hero.hasHealth) {
                    hero.RemoveHealth();
                }
			} else {
				var heroBaseHealth = GameStateService.GetHeroBaseHealthForTowers(heroClass);
                hero.ReplaceHealth(heroBaseHealth, heroBaseHealth);
			}
			hero.ReplaceCard(new CardDataID(heroClass, 0, null));
			// The node is relinked after ReplaceCard so it takes up the new card.
			heroCard.Unlink();
			heroCard.Link(hero, Contexts.sharedInstance.game);
	        heroCard.ForceHoverWiggle(1.5f);
			// A locked class gets a forced portrait named after the class plus "Unknown", for
			// example "rogueUnknown". An unlocked one clears the override.
			if (!isUnlocked) {
				heroCard.ForcePortrait = heroClass + "Unknown";
			} else {
				heroCard.ForcePortrait = null;
			}

			var description = Descriptions[heroClass];
			GetNode<Label>("%Description").Text = description;
			// Embark and Training can be used only for an unlocked hero.
			if (!isUnlocked) {
                GetNode<Button>("%Embark").Disabled = true;
                GetNode<Button>("%Training").Disabled = true;
			} else {
				GetNode<Button>("%Embark").Disabled = false;
                GetNode<Button>("%Training").Disabled = false;
			}

			var xpLevel = metaSaveData.GetHeroXPLevel(heroClass);
            if (!isUnlocked) {
			    GetNode<HeroXPBarNode>("%HeroXPBar").Visible = false;
            } else {
                GetNode<HeroXPBarNode>("%HeroXPBar").Visible = true;
                GetNode<HeroXPBarNode>("%HeroXPBar").SetBase(xpLevel);
            }

			// Set apart from the unlock check: it shows only for mage, and only when UnlockUtils
			// reports the game is not the full version.
			GetNode<Control>("%NotAvailable").Visible = heroClass == "mage" && !UnlockUtils.IsFullVersion();
			
			// Each hero has its own cutscene flag, so the king's look changes as the player
			// switches heroes.
			if (metaSaveData.PlayedKingDestoneCutscene(heroClass))
			{
				king.ReplaceCard(new CardDataID("king", 0, null));
				kingCard.Unlink();
				kingCard.Link(king, Contexts.sharedInstance.game);
			}
			else
			{
				king.ReplaceCard(new CardDataID("kingStoned", 0, null));
				kingCard.Unlink();
				kingCard.Link(king, Contexts.sharedInstance.game);
			}
		}

		public override void _Notification(int what)
		{
			// A window-manager back request goes to the main menu, the same as the back button.
			if (what == NotificationWmGoBackRequest)
			{
				ToMainMenu();
			}
		}

		public override void _PhysicsProcess(float delta)
		{
			// Executing the systems each physics frame is what moves the queued actions, speech
			// bubbles and animation triggers forward.
			systems.Execute();
			systems.Cleanup();

			// The layout runs only when Invariants.Hash changes, and on the first frame whenever
			// Hash differs from 0.
			if (hash != Invariants.Hash)
			{
				// The Hero control's size is reset so it can shrink to its minimum size before it
				// is centered below.
				GetNode<Control>("%Hero").RectSize = new Vector2(0, 0);
				var scale = Invariants.PixelartScale;
				GetNode<TextureRect>("%BG").RectScale = new Vector2(scale, scale);
				// The background is centered at scale s: position = screen / 2 - size * s / 2.
				GetNode<TextureRect>("%BG").RectPosition = Invariants.SizeScreen / 2 - GetNode<TextureRect>("%BG").RectSize / 2 * scale;

				// center is the screen position of the scaled background's middle; every placement
				// below is offset from it.
				var center = GetNode<Control>("%BG").RectPosition + Invariants.PixelartScale * GetNode<Control>("%BG").RectSize / 2;

				// The king card's bottom-center sits 35 scaled pixels above center.
				GetNode<Control>("%KingCard").RectPosition = center + scale * new Vector2(0f, -35) - Invariants.CardSizeScreen * new Vector2(0.5f, 1f);

				// The Hero control is horizontally centered, with its top one card height above a
				// point 85 scaled pixels below center. Portrait mode lifts it a further 35 scaled
				// pixels.
				GetNode<Control>("%Hero").RectPosition = center + scale * new Vector2(0f, 85) - Invariants.CardSizeScreen * new Vector2(0f, 1f) - GetNode<Control>("%Hero").RectSize * new Vector2(0.5f, 0f);
				if (Invariants.PortraitMode) {
					GetNode<Control>("%Hero").RectPosition = new Vector2(GetNode<Control>("%Hero").RectPosition.x, GetNode<Control>("%Hero").RectPosition.y - scale*35);
				}
				GetNode<Control>("%HeaderFancy").RectPosition = new Vector2(center.x - GetNode<Control>("%HeaderFancy").RectSize.x/2, GetNode<Control>("%Hero").RectPosition.y - 40*scale);
				if (Invariants.PortraitMode) {
					GetNode<Control>("%HeaderFancy").RectPosition = new Vector2(GetNode<Control>("%HeaderFancy").RectPosition.x, center.y - 180*scale);
				}
				GetNode<Control>("%Training").RectPosition = center - GetNode<Control>("%Training").RectSize / 2 * new Vector2(1, 0) + Invariants.PixelartScale * new Vector2(-160, 85);
				// The Training button's x is clamped to at least 20 so it stays on screen.
				GetNode<Control>("%Training").RectPosition = new Vector2(Mathf.Max(20f, GetNode<Control>("%Training").RectPosition.x), GetNode<Control>("%Training").RectPosition.y);
				GetNode<Control>("%Description").RectSize = new Vector2(380, 300);
				if (Invariants.PortraitMode) {
					GetNode<Control>("%Description").RectPosition = center - GetNode<Control>("%Description").RectSize * new Vector2(0.5f, 0f) + scale * new Vector2(0, 65);
				} else {
					GetNode<Control>("%Description").RectPosition = center + Invariants.PixelartScale * new Vector2(125, -40);
				}
				GetNode<Label>("%Description").Align = Invariants.PortraitMode ? Label.AlignEnum.Center : Label.AlignEnum.Left;
				GetNode<Control>("%Embark").RectPosition = center - GetNode<Control>("%Embark").RectSize / 2 * new Vector2(1, 0) + Invariants.PixelartScale * new Vector2(0, 115);
				if (Invariants.PortraitMode) {
					// In portrait mode Embark goes below the description box, 75 scaled pixels
					// past the description height measured from center.
					GetNode<Control>("%Embark").RectPosition = new Vector2(GetNode<Control>("%Embark").RectPosition.x, center.y + GetNode<Control>("%Description").RectSize.y + scale*75);
				}
				hash = Invariants.Hash;
			}
		}

		public void EmbarkCallback()
		{
			TmpMapSceneData.ComingFromTargetID = null;
			var metaData = MetaSaveSystem.LoadOrDefault();
			// The popup appears when the selected hero has beaten neither its basic training nor
			// paltryTower. The three clauses run the same test for each class; any other
			// SelectedHero goes straight to the map.
			if (
				(metaData.SelectedHero == "knight" && !metaData.IsBeat("knight", TrainingCellarUtils.BasicTrainingForHero("knight")) && !metaData.IsBeat("knight", "paltryTower"))
				|| (metaData.SelectedHero == "mage" && !metaData.IsBeat("mage", TrainingCellarUtils.BasicTrainingForHero("mage")) && !metaData.IsBeat("mage", "paltryTower"))
				|| (metaData.SelectedHero == "rogue" && !metaData.IsBeat("rogue", TrainingCellarUtils.BasicTrainingForHero("rogue")) && !metaData.IsBeat("rogue", "paltryTower"))
			)
			{
				basicTrainingPopup.PopupCentered();
				// A z-index of 100 draws the popup above the other canvas items.
				VisualServer.CanvasItemSetZIndex(basicTrainingPopup.GetCanvasItem(), 100);
			}
			else
			{
				GetTree().ChangeScene("res://scenes/map.tscn");
			}
		}
		private void YesOnBasicTutorialHint()
		{
			// Yes opens the training cellar and No goes on to the map.
			GetTree().ChangeScene("res://scenes/training_cellar.tscn");
		}
		private void NoOnBasicTutorialHint()
		{
			GetTree().ChangeScene("res://scenes/map.tscn");
		}
		private void ToMainMenu()
		{
			GetTree().ChangeScene("res://scenes/main_menu.tscn");
		}

		private void ToTrainingCellar()
		{
			GetTree().ChangeScene("res://scenes/training_cellar.tscn");
		}

		// Called when there is an input event
		public override void _Input(InputEvent @event)
		{
			if (@event is InputEventKey key)
			{
				if (!key.Pressed)
				{
					// Releasing key 5 in a debug or HTML5 build toggles the current hero's unlock
					// for every class but mage, then reloads the scene so _Ready runs again with
					// the new save.
					if (key.Scancode == (int) KeyList.Key5 && (OS.IsDebugBuild() || OS.GetName() == "HTML5"))
					{
						// Toggle whether the hero is unlocked
						if (HeroClasses[index] != "mage") {
							var data = MetaSaveSystem.LoadOrDefault();
							if (data.IsHeroUnlocked(HeroClasses[index])) {
								data = data.RemoveUnlockedHero(HeroClasses[index]);
							} else {
								data = data.AddUnlockedHero(HeroClasses[index]);
							}
							MetaSaveSystem.Save(data);
							GetTree().ReloadCurrentScene();
						}
					} else if (key.Scancode == (int) KeyList.F12 && OS.IsDebugBuild()) {
	                    // Any exception from taking the screenshot is swallowed.
	                    try {
	                        // Take a screenshot
	                        ScreenshotUtils.Save(this);
	                    } catch(Exception) {
	                    }
	                }
				}
            }
        }

		public override void _ExitTree()
		{
			// Runs when the node leaves the tree, including on every ChangeScene above.
			systems.TeardownContextAndSystems();
		}
		
		/// <summary>
		/// Only "curtainOpen" and "curtainClose" are handled; other triggers are ignored. "ticks"
		/// is cast to int, which matches the int duration boxed in _Ready. The curtains center on
		/// the hero card's global position.
		/// </summary>
		public void OnAnimationTrigger(GameEntity entity, ISet<AnimationTrigger> triggers)
        {
			foreach (var trigger in triggers) {
				if (trigger.AnimationID == "curtainClose") {
					var duration = (int)trigger.Parameters["ticks"];
					GetNode<CurtainsNode>("%Curtains").SetTargetOpen(false, heroCard.RectGlobalPosition, duration, CurtainsNode.Mode.Shutter);
				} else if (trigger.AnimationID == "curtainOpen") {
					var duration = (int)trigger.Parameters["ticks"];
					GetNode<CurtainsNode>("%Curtains").SetTargetOpen(true, heroCard.RectGlobalPosition, duration, CurtainsNode.Mode.Shutter);
				}
			}
        }
        /// <summary>
        /// The swords sit 90 degrees apart, starting at 45 degrees, on a circle of radius 1.3 card
        /// heights around the king card's RectPosition. EaseInQuad adds up to 50 radians by t = 1.
        /// For example, sword 0 is at pi/4 at t = 0 and at pi/4 + 50 at t = 1.
        /// </summary>
        private Vector2 GetSwordPosition(int i, float t) {
			var f = EasingFunction.EaseInQuad(0f, 1f, t);
			var angle = i * Mathf.Pi/2 + Mathf.Pi/4 + f * 50f;
			var moved = Invariants.CardSizeScreen.y * 1.3f;
			var target = GetNode<Control>("%KingCard").RectPosition + new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * moved;
			return target;
        }
    }
}
