/*
 * Shows every enemy that has a mastery target as a read-only card grid, each card with a bar of
 * defeats toward its target. FullUpdateEnemyCards creates one entity per listed enemy. The linking
 * callback wraps each entity in a card-with-bar scene and paints it from the save. The accept and
 * inspect actions open the focus helper's popup on the focused card, and nothing is written back
 * to the save.
 */
using Godot;
using System;
using System.Linq;
using Entitas;
using Base.Card;
using Core.Card;
using CardStuff.Service;
using CardStuff.Utils;
using CardStuff.Card;
using CardStuff.System;
using CardStuff.Nodes;
using Base.Utils;

public class BestiaryScene : Control {
	CardFocusHelper cardFocusHelper;
	protected Systems systems;

	/// <summary>
	/// Defeats needed to master each enemy. A value of -1 keeps the enemy out of the grid, and a
	/// value of 0 makes any seen enemy count as mastered.
	/// </summary>
	public static int MonsterMasteryLevel(CardDataID monster) {
		switch (monster.BaseID) {
			case "skeleton": return 60;
			case "skelegnon": return 0;
			case "sentry": return 30;
			case "mercenary": return 60;
			case "zombie": return 60;
			case "packRat": return 90;
			case "brute": return 40;
			case "orc": return 60;
			case "armoredOrc": return 40;
			case "bandit": return 50;
			case "medusa": return 50;
			case "mimic": return 10;
			case "ghoul": return 40;
			case "shaman": return 40;
			case "archer": return 60;
			case "pitati": return 60;
			case "ranger": return 60;
			case "stalker": return 40;
			case "wizard": return 40;
			case "hekaPriest": return 50;
			case "ratConjurer": return 50;
			case "mummy": return 60;
			case "medjay": return 60;
			case "guardian": return 50;
			case "kidnapper": return -1;
			case "protector": return 60;
			case "zealot": return 50;
			case "trenchRat": return 60;
			case "voidPriest": return 50;
			case "banshee": return 30;
			case "styx": return 30;
			case "orok": return 30;
			case "rahotep": return 30;
			case "avoozlIntro": return -1;
			case "avoozlA": return 10;
			case "avoozlB": return 10;
			case "avoozlC": return 10;
			default: return -1;
		}
	}

	public override void _Ready() {
		Portraits.Load();
		var contexts = Contexts.sharedInstance;

		// Both mouse buttons open the popup; this scene wires no click handler of its own.
		this.cardFocusHelper = new CardFocusHelper(this, CardFocusHelper.EnteringMode.BothLeftAndRightClick, true, true, true);

		var cardWithBarCardScene = (PackedScene) ResourceLoader.Load("res://scenes/card_with_bar.tscn");
	
		var isGameScene = false;
		var save = MetaSaveSystem.LoadOrDefault();
		VisualServer.SetDefaultClearColor(LevelClearColor.GetDefault());
		systems = new Systems()
			.Add(new LinkingCardOnDrawPileSystem(contexts, CardArea.HeroCard, isGameScene, (initialCard) => {
				var cardWithBar = cardWithBarCardScene.Instance<Control>();

				var node = cardWithBar.GetNode<CardNode>("%Card");
				node.PositionControlledByEntity = false;

				node.GetNode<Control>("%InputCatcher").Connect("mouse_entered", this, nameof(MouseEnteredOnCard), SignalUtils.BindParams(new object[] { node }));
				node.FocusMode = Control.FocusModeEnum.All;
				node.GetNode<Control>("%InputCatcher").MouseFilter = Control.MouseFilterEnum.Pass;
				node.ForceSelectionInteractionType = InteractionType.None;
				node.Link(initialCard, contexts.game);
				GetNode<ScrollableCardGridNode>("%EnemyCards").AddCard(cardWithBar);

				// Runs before the binding check below, so ForceShowAsMissing is already set for
				// this card when that check reads it.
				QuickUpdateCard(node, cardWithBar.GetNode<HealthbarNode>("%Bar"),save);

				if (!node.ForceShowAsMissing) {
					cardFocusHelper.Bind(node, initialCard);
				}
				return node;
			}))
			.Add(new GameEventSystems(contexts))
			.Add(new DestroyEntitySystem(contexts));

		systems.Initialize();
		ContextIDCreator<GameEntity, GameContext>.Setup(contexts.game);
		ContextIDCreator<SimEntity, SimContext>.Setup(contexts.sim);
		ContextIDCreator<InputEntity, InputContext>.Setup(contexts.input);

		GetNode<Button>("%BackButton").Connect("pressed", this, "Back");
		GetNode<ScrollableCardGridNode>("%EnemyCards").SetFocusNeighbourTop(GetNode<Control>("%BackButton"));

		// Card entities are created only after the systems and ID creators above are set up.
		FullUpdateEnemyCards();
		GetNode<Control>("%BackButton").GrabFocus();
	}
	void MouseEnteredOnCard(CardNode node) {
		node.GrabFocus();
	}

	public override void _Notification(int what) {
		if (what == NotificationWmGoBackRequest) {
			Back();
		}
	}

	public override void _UnhandledInput(InputEvent @event) {
		if (@event.IsActionReleased("ui_cancel")) {
			AcceptEvent();
			Back();
		} else if (@event.IsActionReleased("ui_accept") || @event.IsActionReleased("ui_inspect")) {
			var c = GetFocusOwner() as CardNode;
			// Unseen cards, which are shown as missing, are skipped and leave the event unhandled.
			if (c != null && c.ForceShowAsMissing == false) {
				AcceptEvent();
				cardFocusHelper.OpenPopup(c.Entity);
			}
		}
	}

	void QuickUpdateCard(CardNode card, HealthbarNode bar, MetaSaveStateV10 m) {
		if (card.Entity == null) {
			return;
		}

		// Example: stored level 13 for a skeleton (target 60) shows 12 / 60, with ticks every 5
		// because the target is above 10.
		var defeatLevel = (m.GetCardLevel(card.Entity.card.data, m.SelectedHero) - 1);
		var masteryLevel = MonsterMasteryLevel(card.Entity.card.data);

		if (defeatLevel < 0) {
			card.ForceFlippedUp = false;
			card.ForceShowAsMissing = true;
			card.ForceGreyedOut = false;
			bar.Visible = false;
		} else {
			card.ForceFlippedUp = true;
			card.ForceShowAsMissing = false;
			card.ForceGreyedOut = false;
			bar.Visible = true;

			bar.SetType(HealthbarNode.Type.Progress);
			bar.Set(defeatLevel, masteryLevel);
			bar.IndicatorEvery = masteryLevel > 10 ? 5 : 1;
			// For a target-0 enemy, any seen card sparkles, and its text is cleared while defeats
			// are 0.
			if (defeatLevel >= masteryLevel) {
				card.ForceSparkle = true;
				bar.SetText(defeatLevel > 0 ? $"{defeatLevel}" : null);
			} else {
				bar.SetText($"{defeatLevel} / {masteryLevel}");
			}
		}
	}

	protected void FullUpdateEnemyCards() {
		// Enemies reuse the HeroCard area, so entities left there in the shared context are
		// flagged destroyed first.
		foreach(GameEntity e in Contexts.sharedInstance.game.GetEntities(GameMatcher.AllOf(GameMatcher.Card, GameMatcher.CardArea)).Where(c => c.cardArea.Area == CardArea.HeroCard)) {
			e.isDestroyed = true;
		}
		foreach (CardDataID cardID in CardRepository.EnemyCards.Keys.InNaturalOrder()
						.Where(cardID => MonsterMasteryLevel(cardID) > -1).ToList()) {
			Contexts.sharedInstance.game.CreateCard(cardID).ReplaceCardArea(CardArea.HeroCard);
		}
	}

	public override void _PhysicsProcess(float delta) {
		systems.Execute();
		systems.Cleanup();

		// Runs the entity systems and the focus helper each physics tick.
		cardFocusHelper.Update();
	}

	void Back() {
		GetTree().ChangeScene("res://scenes/map.tscn");
	}

	public override void _ExitTree() {
		MyContextsExtensions.TeardownContextAndSystems(systems);
	}
}
