/*
 * Shows the selected hero's base-quality gear and trinket cards in a grid and lets the player ban
 * (veto) cards the hero owns. _Ready fills the shared game context with one card entity per ID.
 * The linking callback wraps each entity in a card-with-bar scene, wires its input and paints it
 * from the save through QuickUpdateCard. Taps and the accept action go to TryToggleVetoedCard,
 * which writes the save and then refreshes the ban counter and the card. When the ban limit blocks
 * an add, _PhysicsProcess rotates the counter in a short, fading wiggle.
 */
using Godot;
using System;
using System.Linq;
using Entitas;
using Base.Card;
using Core.Card;
using System.Collections.Generic;
using System.Collections.Immutable;
using Base.Utils;
using CardStuff.Card;
using CardStuff.Nodes;
using CardStuff.Utils;
using CardStuff.Service;
using CardStuff.System;

public class ArsenalScene : Control {
	/// <summary>
	/// Length of the wiggle in seconds; _PhysicsProcess counts vetoLimitReachedWiggle down from
	/// this value by the physics delta.
	/// </summary>
	readonly float maxVetoLimitReachedWiggle = 0.8f;

	CardFocusHelper cardFocusHelper;
	protected Systems systems;
	List<CardDataID> heroCards;

	bool DebugAllowUnlimitedVetos = false;
	/// <summary>
	/// Recomputed by UpdateVetoStats; while true, TryToggleVetoedCard refuses new bans but still
	/// lets the player lift existing ones.
	/// </summary>
	bool hasReachedVetoLimit;

	/// <summary>
	/// Tap state shared by all cards: set on a left press and cleared on release or on a drag that
	/// goes too far, so only a press and release without a drag toggles a ban.
	/// </summary>
	bool pressed;
	Vector2 pressedPosition;
	float vetoLimitReachedWiggle = 0.0f;

	/// <summary>
	/// Returns 5 for every card, so a card counts as mastered once its stored level minus one
	/// reaches 5, that is, at stored level 6.
	/// </summary>
	public static int HeroCardMasteryLevel(CardDataID cardID) {
		return 5;
	}

	public override void _Ready() {
		Portraits.Load();
		var contexts = Contexts.sharedInstance;

		this.cardFocusHelper = new CardFocusHelper(this, CardFocusHelper.EnteringMode.RightClickOrLongTap, true, true, true);

		var gearCardScene = (PackedScene) ResourceLoader.Load("res://scenes/card_with_bar.tscn");
		var isGameScene = false;
		var save = MetaSaveSystem.LoadOrDefault();
		VisualServer.SetDefaultClearColor(LevelClearColor.GetDefault());
		systems = new Systems()
			.Add(new LinkingCardOnDrawPileSystem(contexts, CardArea.HeroCard, isGameScene, (initialCard) => {
				var gearCard = gearCardScene.Instance<Control>();

				var gearCard2 = gearCard.GetNode<CardNode>("%Card");
				gearCard2.PositionControlledByEntity = false;
				gearCard2.GetNode<Control>("%InputCatcher").Connect("mouse_entered", this, nameof(MouseEnteredOnCard), SignalUtils.BindParams(new object[] { gearCard2 }));
				// The wrapper and card ID are bound as extra signal arguments, so InputOnCard
				// knows which card was hit.
				gearCard2.GetNode<Control>("%InputCatcher").Connect("gui_input", this, nameof(InputOnCard), SignalUtils.BindParams(new object[] { gearCard, new W(initialCard.card.data) }));
				gearCard2.FocusMode = Control.FocusModeEnum.All;
				gearCard2.GetNode<Control>("%InputCatcher").MouseFilter = Control.MouseFilterEnum.Pass;
				gearCard2.ForceSelectionInteractionType = InteractionType.None;
				gearCard2.Link(initialCard, contexts.game);
				GetNode<ScrollableCardGridNode>("%HeroCards").AddCard(gearCard);

				if (!gearCard2.ForceShowAsMissing) {
					cardFocusHelper.Bind(gearCard2, initialCard);
				}

				QuickUpdateCard(gearCard, save);
				return gearCard2;
			}))
			.Add(new GameEventSystems(contexts))
			.Add(new DestroyEntitySystem(contexts));

		systems.Initialize();
		ContextIDCreator<GameEntity, GameContext>.Setup(contexts.game);
		ContextIDCreator<SimEntity, SimContext>.Setup(contexts.sim);
		ContextIDCreator<InputEntity, InputContext>.Setup(contexts.input);

		GetNode<Button>("%BackButton").Connect("pressed", this, "Back");

		GetNode<ScrollableCardGridNode>("%HeroCards").SetFocusNeighbourTop(GetNode<Control>("%BackButton"));

		// Keeps only quality-0 gear and trinkets usable by the selected hero, in natural order;
		// UpdateVetoStats counts mastery over this same list.
		heroCards = Enumerable.Concat(CardRepository.GearCards.Keys, CardRepository.TrinketCards.Keys)
			.Where((CardDataID id) => id.QualityModifier == 0)
			.Where((CardDataID id) => id.GetHeroClassesForGear().Contains(save.SelectedHero))
			.InNaturalOrder()
			.ToList();

		// pop anything on Arsenal
		foreach (GameEntity e in Contexts.sharedInstance.game.GetEntities(GameMatcher.AllOf(GameMatcher.Card, GameMatcher.CardArea)).Where(c => c.cardArea.Area == CardArea.HeroCard)) {
			// The context is a shared static instance, so entities left in this area by an earlier
			// visit are flagged destroyed before the new set is created.
			e.isDestroyed = true;
		}

		// place real cards on Arsenal
		foreach (CardDataID id in heroCards) {
			Contexts.sharedInstance.game.CreateCard(id).ReplaceCardArea(CardArea.HeroCard);
		}

		// Must run after heroCards is filled, because the mastery count iterates over it.
		UpdateVetoStats(save);
		GetNode<Control>("%Description").Visible = OptionsService.GetOrDefault().Language == "en";
		GetNode<Control>("%BackButton").GrabFocus();
	}

	void UpdateVetoStats(MetaSaveStateV10 m) {
		var vetoedIDs = m.GetVetoedCards(m.SelectedHero);

		var numMasteredCards = 0;
		foreach (CardDataID cardID in heroCards) {
			var level = m.GetCardLevel(cardID, m.SelectedHero) - 1;
			var cardMasteryLevel = HeroCardMasteryLevel(cardID);
			if (level >= cardMasteryLevel) {
				numMasteredCards++;
			}
		}

		// VetoUtils turns the mastered count into the allowed ban total and into the progress
		// toward the next ban, which the bar shows as remainder / nextRequired.
		var (maxVetos, nextRequired, remainder) = VetoUtils.GetNumVetosAndReminders(numMasteredCards);
		var numVetoedCards = vetoedIDs.Length;
		// Example: 3 bans used with maxVetos of 3 sets the limit, so a fourth ban is refused.
		hasReachedVetoLimit = numVetoedCards >= maxVetos;

		GetNode<Label>("%UsedVetosLabel").Text = TranslationServer.Translate("Bans: {usedVetos} / {maxVetos}").MyFormat(
			("usedVetos", numVetoedCards),
			("maxVetos", maxVetos)
		);
		var bar = GetNode<HealthbarNode>("%UnlockNextVetoBar");
		bar.Set(remainder, nextRequired);
		bar.SetText($"{remainder} / {nextRequired}");
	}

	void MouseEnteredOnCard(CardNode node) {
		node.GrabFocus();
	}

	public override void _Notification(int what) {
		if (what == NotificationWmGoBackRequest) {
			Back();
		}
	}
	void InputOnCard(InputEvent ie, Control cardWrapper, W cardIDW) {
		CardDataID cardID = (CardDataID) cardIDW.r;
		if (ie is InputEventMouseMotion mm) {
			// A third of the card's screen width; moving farther than this while the button is
			// held cancels the pending tap.
			var maxDistance = Invariants.CardSizeScreen.x / 3;
			if (pressed) {
				if (mm.GlobalPosition.DistanceTo(pressedPosition) > maxDistance) {
					pressed = false;
				}
			}
		} else if (ie is InputEventMouseButton mb) {
			// This local shadows the field, which is written as this.pressed below.
			var pressed = mb.ButtonIndex == (int) ButtonList.Left && mb.Pressed;
			var released = mb.ButtonIndex == (int) ButtonList.Left && !mb.Pressed;
			if (pressed) {
				this.pressed = true;
				pressedPosition = mb.GlobalPosition;
			} else if (released && this.pressed) {
				this.pressed = false;
				TryToggleVetoedCard(cardWrapper, cardID);
			}
		}
	}

	void TryToggleVetoedCard(Node cardWrapper, CardDataID cardID) {
		var save = MetaSaveSystem.LoadOrDefault();
		// A stored level of 0 or less means the card is not owned, and such cards can be neither
		// banned nor unbanned.
		if (save.GetCardLevel(cardID, save.SelectedHero) <= 0) {
			return;
		}
		if (save.IsCardVetoed(save.SelectedHero, cardID)) {
			save = save.RemoveVetoedCard(save.SelectedHero, cardID);
		} else {
			// Lifting a ban never checks the limit. Adding one is refused unless the debug flag is
			// set in a debug build, and a refusal starts the counter wiggle instead.
			if (hasReachedVetoLimit && (!DebugAllowUnlimitedVetos || !OS.IsDebugBuild())) {
				vetoLimitReachedWiggle = maxVetoLimitReachedWiggle;
			} else {
				save = save.AddVetoedCard(save.SelectedHero, cardID);
			}
		}
		// The save is written and the UI refreshed even after a refused add, so the counter and
		// card always reflect the stored state.
		MetaSaveSystem.Save(save);
		UpdateVetoStats(save);
		QuickUpdateCard(cardWrapper, save);
	}

	public override void _UnhandledInput(InputEvent @event) {
		if (@event.IsActionReleased("ui_cancel")) {
			AcceptEvent();
			Back();
		} else if (@event.IsActionReleased("ui_accept")) {
			var c = GetFocusOwner() as CardNode;
			if (c != null && c.ForceShowAsMissing == false && c.Entity != null) {
				AcceptEvent();
				// The focused CardNode's parent is the wrapper that QuickUpdateCard expects, the
				// same object the mouse path passes.
				TryToggleVetoedCard(c.GetParent(), c.Entity.card.data);
			}
		} else if (@event.IsActionReleased("ui_inspect")) {
			var c = GetFocusOwner() as CardNode;
			if (c != null && c.ForceShowAsMissing == false && c.Entity != null) {
				AcceptEvent();
				cardFocusHelper.OpenPopup(c.Entity);
			}
		}
	}

	void QuickUpdateCard(Node cardWrapper, MetaSaveStateV10 m) {
		var card = cardWrapper.GetNode<CardNode>("%Card");
		var bar = cardWrapper.GetNode<HealthbarNode>("%Bar");
		var veto = cardWrapper.GetNode<Control>("%VetoOverlay");

		if (card.Entity == null) {
			return;
		}

		// Example: stored level 3 gives 2, and the bar shows 2 / 5; stored level 0 gives -1, and
		// the card is shown as missing.
		var currentMasteryLevel = (m.GetCardLevel(card.Entity.card.data, m.SelectedHero) - 1);
		var masteryLevelRequired = HeroCardMasteryLevel(card.Entity.card.data);

		if (currentMasteryLevel < 0) {
			card.ForceFlippedUp = false;
			card.ForceShowAsMissing = true;
			card.ForceGreyedOut = false;
			veto.Visible = false;
			bar.Visible = false;
		} else {
			var isVetoed = m.IsCardVetoed(m.SelectedHero, card.Entity.card.data);
			card.ForceFlippedUp = true;
			card.ForceShowAsMissing = false;
			card.ForceGreyedOut = isVetoed;
			veto.Visible = isVetoed;
			// Raises the ban overlay's z-index so it draws above the card.
			VisualServer.CanvasItemSetZIndex(veto.GetCanvasItem(), 3);

			bar.Visible = true;
			bar.SetType(HealthbarNode.Type.Progress);
			bar.Set(currentMasteryLevel, masteryLevelRequired);
			bar.IndicatorEvery = masteryLevelRequired > 10 ? 5 : 1;
			if (currentMasteryLevel >= masteryLevelRequired) {
				card.ForceSparkle = true;
				// At or past the target only the level is shown; the text is cleared when the
				// level is 0, which can happen only with a target of 0.
				bar.SetText(currentMasteryLevel > 0 ? $"{currentMasteryLevel}" : null);
			} else {
				bar.SetText($"{currentMasteryLevel} / {masteryLevelRequired}");
			}
		}
	}

	public override void _PhysicsProcess(float delta) {
		systems.Execute();
		systems.Cleanup();

		cardFocusHelper.Update();

		if (vetoLimitReachedWiggle > 0) {
			vetoLimitReachedWiggle -= delta;
		}

		var wiggle = 0.0f;
		if (vetoLimitReachedWiggle > 0) {
			var x = EasingFunction.EaseInCubic(0, maxVetoLimitReachedWiggle, vetoLimitReachedWiggle) * 30.0f;
			var intensity = EasingFunction.EaseInCubic(0, maxVetoLimitReachedWiggle, vetoLimitReachedWiggle) * 20.0f;
			// A cosine whose frequency and amplitude both come from the eased remaining time, so
			// the shake fades as the timer runs out; once the timer reaches zero, the rotation
			// goes back to 0.
			var desiredNoise = Mathf.Cos(vetoLimitReachedWiggle / maxVetoLimitReachedWiggle * x) * intensity;
			wiggle = desiredNoise;
		}

		// The pivot is re-centred every tick, so the rotation turns the counter about its middle
		// even if its size changes.
		GetNode<Control>("%UsedVetos").RectPivotOffset = GetNode<Control>("%UsedVetos").RectSize / 2;
		GetNode<Control>("%UsedVetos").RectRotation = wiggle;
	}

	void Back() {
		GetTree().ChangeScene("res://scenes/map.tscn");
	}

	public override void _ExitTree() {
		MyContextsExtensions.TeardownContextAndSystems(systems);
	}
}
