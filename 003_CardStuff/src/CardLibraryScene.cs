/*
 * Builds a browsable card library from saved progression: one grid for each hero class's gear, one
 * for enemies, one for other cards, each with a "found / total" label and a checkbox that reveals
 * undiscovered cards. Each FullUpdate method marks the old entities in its card area as destroyed
 * and creates fresh card entities tagged with that area. The matching
 * LinkingCardOnDrawPileSystem's callback then builds a CardNode for the entity, styles it with
 * QuickUpdateCard and adds it to that area's grid. The systems run every physics frame, and the
 * five checkboxes are kept in step so that any one of them can stand for all.
 */
using Base.Card;
using Core.Card;
using CardStuff.Nodes;
using CardStuff.Service;
using CardStuff.Utils;
using Entitas;
using System.Linq;
using CardStuff.System;
using Base.Utils;
using Godot;

public class CardLibraryScene : Control
{
    /// <summary>
    /// Binds card nodes to their entities, opens the inspect popup, and is updated every physics
    /// frame.
    /// </summary>
    CardFocusHelper cardFocusHelper;
    private PackedScene cardScene;
    /// <summary>
    /// Entitas systems built in _Ready and run in _PhysicsProcess; they must exist before the
    /// FullUpdate calls create entities.
    /// </summary>
    protected Systems systems;
    /// <summary>
    /// Last seen value of Invariants.Hash; when the two differ, _PhysicsProcess schedules one pass
    /// that rewires checkbox focus.
    /// </summary>
    int hash = 0;
    /// <summary>
    /// Number of frames left that reapply checkbox focus neighbours; it is set to 1 on each hash
    /// change and counted down to 0.
    /// </summary>
    int numUpdates = 0;
    public override void _Ready()
    {
        Portraits.Load();
        var contexts = Contexts.sharedInstance;
        this.cardFocusHelper = new CardFocusHelper(this, CardFocusHelper.EnteringMode.BothLeftAndRightClick, true, true, true);

        this.cardScene = (PackedScene)ResourceLoader.Load("res://scenes/card.tscn");

        var onStateChanged = true;

        // Save state read once here and captured by every card-building callback below;
        // QuickUpdateCards loads it again so that it sees newer data.
        var meta = MetaSaveSystem.LoadOrDefault();

        VisualServer.SetDefaultClearColor(LevelClearColor.GetDefault());
        // There are five linking systems, one per card area (hand_1, hand_2, hand_3, stage_1,
        // other_1), and each sends its cards to its own grid; the callbacks differ only in the
        // grid name.
        systems = new Systems()
            .Add(new LinkingCardOnDrawPileSystem(contexts, CardArea.hand_1, onStateChanged, (e) =>
            {
                // Each callback gets the entity e from the system, returns the new node, and
                // differs from its siblings only in the grid at the end.
                var cardNode = cardScene.Instance<CardNode>();
                cardNode.PositionControlledByEntity = false;
                // Hovering the node's InputCatcher calls MouseEnteredOnCard with this node as the
                // bound argument, so mouse hover moves keyboard or controller focus too.
                cardNode.GetNode<Control>("%InputCatcher").Connect("mouse_entered", this, nameof(MouseEnteredOnCard), new Godot.Collections.Array() { cardNode });
                cardNode.FocusMode = FocusModeEnum.All;
                // Pass lets the catcher see mouse_entered while still letting the event reach
                // controls beneath it.
                cardNode.GetNode<Control>("%InputCatcher").MouseFilter = MouseFilterEnum.Pass;
                cardNode.ForceSelectionInteractionType = InteractionType.None;
                cardFocusHelper.Bind(cardNode, e);
                cardNode.Link(e, contexts.game);
              
                // All five callbacks read only the knight checkbox; this is correct because
                // OnUndiscoveredCheckboxPressed sets all five boxes to the same state.
                var onlyShowDiscovered = GetNode<CheckBox>("%UndiscoveredKnightCheckbox").Pressed;
                QuickUpdateCard(cardNode, meta, onlyShowDiscovered);
                GetNode<ScrollableCardGridNode>("%GearCardsKnight").AddCard(cardNode);
                return cardNode;
            }))
            .Add(new LinkingCardOnDrawPileSystem(contexts, CardArea.hand_2, onStateChanged, (e) =>
            {
                var cardNode = cardScene.Instance<CardNode>();
                cardNode.PositionControlledByEntity = false;
                cardNode.GetNode<Control>("%InputCatcher").Connect("mouse_entered", this, nameof(MouseEnteredOnCard), new Godot.Collections.Array() { cardNode });
                cardNode.FocusMode = FocusModeEnum.All;
                cardNode.GetNode<Control>("%InputCatcher").MouseFilter = MouseFilterEnum.Pass;
                cardNode.ForceSelectionInteractionType = InteractionType.None;
                cardFocusHelper.Bind(cardNode, e);
                cardNode.Link(e, contexts.game);
              
                var onlyShowDiscovered = GetNode<CheckBox>("%UndiscoveredKnightCheckbox").Pressed;
                QuickUpdateCard(cardNode, meta, onlyShowDiscovered);
                GetNode<ScrollableCardGridNode>("%GearCardsRogue").AddCard(cardNode);
                return cardNode;
            }))
            .Add(new LinkingCardOnDrawPileSystem(contexts, CardArea.hand_3, onStateChanged, (e) =>
            {
                var cardNode = cardScene.Instance<CardNode>();
                cardNode.PositionControlledByEntity = false;
                cardNode.GetNode<Control>("%InputCatcher").Connect("mouse_entered", this, nameof(MouseEnteredOnCard), new Godot.Collections.Array() { cardNode });
                cardNode.FocusMode = FocusModeEnum.All;
                cardNode.GetNode<Control>("%InputCatcher").MouseFilter = MouseFilterEnum.Pass;
                cardNode.ForceSelectionInteractionType = InteractionType.None;
                cardFocusHelper.Bind(cardNode, e);
                cardNode.Link(e, contexts.game);
              
                var onlyShowDiscovered = GetNode<CheckBox>("%UndiscoveredKnightCheckbox").Pressed;
                QuickUpdateCard(cardNode, meta, onlyShowDiscovered);
                GetNode<ScrollableCardGridNode>("%GearCardsMage").AddCard(cardNode);
                return cardNode;
            }))
            .Add(new LinkingCardOnDrawPileSystem(contexts, CardArea.stage_1, onStateChanged, (e) =>
            {
                var cardNode = cardScene.Instance<CardNode>();
                cardNode.PositionControlledByEntity = false;
                cardNode.GetNode<Control>("%InputCatcher").Connect("mouse_entered", this, nameof(MouseEnteredOnCard), new Godot.Collections.Array() { cardNode });
                cardNode.FocusMode = FocusModeEnum.All;
                cardNode.GetNode<Control>("%InputCatcher").MouseFilter = MouseFilterEnum.Pass;
                cardNode.ForceSelectionInteractionType = InteractionType.None;
                cardFocusHelper.Bind(cardNode, e);
                cardNode.Link(e, contexts.game);
              
                var onlyShowDiscovered = GetNode<CheckBox>("%UndiscoveredKnightCheckbox").Pressed;
                QuickUpdateCard(cardNode, meta, onlyShowDiscovered);
                GetNode<ScrollableCardGridNode>("%EnemyCards").AddCard(cardNode);
                return cardNode;
            }))
            .Add(new LinkingCardOnDrawPileSystem(contexts, CardArea.other_1, onStateChanged, (e) =>
            {
                var cardNode = cardScene.Instance<CardNode>();
                cardNode.PositionControlledByEntity = false;
                cardNode.GetNode<Control>("%InputCatcher").Connect("mouse_entered", this, nameof(MouseEnteredOnCard), new Godot.Collections.Array() { cardNode });
                cardNode.FocusMode = FocusModeEnum.All;
                cardNode.GetNode<Control>("%InputCatcher").MouseFilter = MouseFilterEnum.Pass;
                cardNode.ForceSelectionInteractionType = InteractionType.None;
                cardFocusHelper.Bind(cardNode, e);
                cardNode.Link(e, contexts.game);

                var onlyShowDiscovered = GetNode<CheckBox>("%UndiscoveredKnightCheckbox").Pressed;
                QuickUpdateCard(cardNode, meta, onlyShowDiscovered);
                GetNode<ScrollableCardGridNode>("%OtherCards").AddCard(cardNode);
                return cardNode;
            }))
            .Add(new GameEventSystems(contexts))
            .Add(new DestroyEntitySystem(contexts))
            ;

        // Initialize must run before any card entities exist.
        systems.Initialize();

        ContextIDCreator<GameEntity, GameContext>.Setup(contexts.game);
        ContextIDCreator<SimEntity, SimContext>.Setup(contexts.sim);
        ContextIDCreator<InputEntity, InputContext>.Setup(contexts.input);

        this.GetNode<Button>("%BackButton").Connect("pressed", this, nameof(Back));

        // Moving up from each grid reaches the reveal checkbox of its own tab.
        GetNode<ScrollableCardGridNode>("%GearCardsKnight").SetFocusNeighbourTop(GetNode<Control>("%UndiscoveredKnightCheckbox"));
        GetNode<ScrollableCardGridNode>("%GearCardsRogue").SetFocusNeighbourTop(GetNode<Control>("%UndiscoveredRogueCheckbox"));
        GetNode<ScrollableCardGridNode>("%GearCardsMage").SetFocusNeighbourTop(GetNode<Control>("%UndiscoveredMageCheckbox"));
        GetNode<ScrollableCardGridNode>("%EnemyCards").SetFocusNeighbourTop(GetNode<Control>("%UndiscoveredMonstersCheckbox"));
        GetNode<ScrollableCardGridNode>("%OtherCards").SetFocusNeighbourTop(GetNode<Control>("%UndiscoveredOthersCheckbox"));

        GetNode<CheckBox>("%UndiscoveredKnightCheckbox").Connect("pressed", this, nameof(OnUndiscoveredCheckboxPressed), SignalUtils.BindParams(GetNode<CheckBox>("%UndiscoveredKnightCheckbox")));
        GetNode<CheckBox>("%UndiscoveredRogueCheckbox").Connect("pressed", this, nameof(OnUndiscoveredCheckboxPressed), SignalUtils.BindParams(GetNode<CheckBox>("%UndiscoveredRogueCheckbox")));
        GetNode<CheckBox>("%UndiscoveredMageCheckbox").Connect("pressed", this, nameof(OnUndiscoveredCheckboxPressed), SignalUtils.BindParams(GetNode<CheckBox>("%UndiscoveredMageCheckbox")));
        GetNode<CheckBox>("%UndiscoveredMonstersCheckbox").Connect("pressed", this, nameof(OnUndiscoveredCheckboxPressed), SignalUtils.BindParams(GetNode<CheckBox>("%UndiscoveredMonstersCheckbox")));
        GetNode<CheckBox>("%UndiscoveredOthersCheckbox").Connect("pressed", this, nameof(OnUndiscoveredCheckboxPressed), SignalUtils.BindParams(GetNode<CheckBox>("%UndiscoveredOthersCheckbox")));

        {
            var gearK = GetNode<CheckBox>("%UndiscoveredKnightCheckbox");
            var gearR = GetNode<CheckBox>("%UndiscoveredRogueCheckbox");
            var gearM = GetNode<CheckBox>("%UndiscoveredMageCheckbox");
            // A chained assignment sets the monsters and others boxes to false and keeps that bool
            // in monster, which then clears the mage, rogue and knight boxes; all five start
            // unchecked, so undiscovered cards start hidden.
            var monster = GetNode<CheckBox>("%UndiscoveredMonstersCheckbox").Pressed = GetNode<CheckBox>("%UndiscoveredOthersCheckbox").Pressed = false;
            gearM.Pressed = gearR.Pressed = gearK.Pressed = monster;
        }

        // This is the point where the library's card entities are created; the area each is tagged
        // with decides which grid its node ends up in.
        this.FullUpdateHeroCards();
        this.FullUpdateEnemyCards();
        this.FullUpdateOtherCards();

        this.GetNode<Control>("%BackButton").GrabFocus();
        // Connects the Back button and the tab container as focus neighbours so that controller
        // navigation can move between them.
        this.SetFocusNeighbors("%BackButton", null, "%TabContainer", null, null);
        this.SetFocusNeighbors("%TabContainer", "%BackButton", null, null, null);


        // Tab 1 (rogue) is disabled until that hero is unlocked in the save; tab 2 (mage) also
        // needs the full version.
        GetNode<TabContainer>("%TabContainer").SetTabDisabled(1, !MetaProgressionService.IsHeroUnlocked(meta, "rogue"));
        GetNode<TabContainer>("%TabContainer").SetTabDisabled(2, !UnlockUtils.IsFullVersion() || !MetaProgressionService.IsHeroUnlocked(meta, "mage"));
        // Pushes the header below the device's top safe area; the Back button keeps an extra 20 px
        // on top of that.
        GetNode<Button>("%BackButton").MarginTop = 20f + Invariants.TopSafeAreaMargin;
        GetNode<Control>("%MarginContainer").MarginTop = Invariants.TopSafeAreaMargin;
    }

    void MouseEnteredOnCard(CardNode node)
    {
        // Hover becomes focus, so the accept and inspect actions in _UnhandledInput act on the
        // card under the mouse.
        node.GrabFocus();
    }

    public override void _Notification(int what)
    {
        switch (what)
        {
            // Treats the system go-back request (for example, the Android back button) the same as
            // the Back button.
            case MainLoop.NotificationWmGoBackRequest:
                Back();
                break;
        }
    }

    public override void _UnhandledInput(InputEvent @event)
    {
        // Acts on release, and AcceptEvent stops the cancel action from spreading further before
        // the scene changes.
        if (@event.IsActionReleased("ui_cancel"))
        {
            AcceptEvent();
            Back();
            return;
        }

        if (@event.IsActionReleased("ui_accept") || @event.IsActionReleased("ui_inspect"))
        {
            // Cards shown as missing cannot be inspected, so the popup cannot reveal an
            // undiscovered card.
            if (GetFocusOwner() is CardNode cardNode && !cardNode.ForceShowAsMissing)
            {
                AcceptEvent();
                this.cardFocusHelper.OpenPopup(cardNode.Entity);
            }
        }
    }

    private void OnUndiscoveredCheckboxPressed(CheckBox which)
    {
        var showUndiscovered = which.Pressed;
        var gearK = GetNode<CheckBox>("%UndiscoveredKnightCheckbox");
        var gearR = GetNode<CheckBox>("%UndiscoveredRogueCheckbox");
        var gearM = GetNode<CheckBox>("%UndiscoveredMageCheckbox");
        // Whichever box was clicked, its new state is copied to all five, so the reveal setting
        // applies across every tab at once.
        var monster = GetNode<CheckBox>("%UndiscoveredMonstersCheckbox").Pressed = GetNode<CheckBox>("%UndiscoveredOthersCheckbox").Pressed = showUndiscovered;
        gearM.Pressed = gearR.Pressed = gearK.Pressed = monster;

        QuickUpdateCards();
    }
    void QuickUpdateCards()
    {

        // Gathers the nodes of all five grids so that one pass can restyle every card without
        // rebuilding any entity.
        var allCards = GetNode<ScrollableCardGridNode>("%GearCardsKnight").GetCards()
            .Concat(
                GetNode<ScrollableCardGridNode>("%GearCardsRogue").GetCards()
                .Concat(
                GetNode<ScrollableCardGridNode>("%GearCardsMage").GetCards()
                .Concat(
                GetNode<ScrollableCardGridNode>("%EnemyCards").GetCards()
                .Concat(
                GetNode<ScrollableCardGridNode>("%OtherCards").GetCards())))
            );

        var m = MetaSaveSystem.LoadOrDefault();
        var onlyShowDiscovered = GetNode<CheckBox>("%UndiscoveredKnightCheckbox").Pressed;
        foreach (var node in allCards)
        {
            QuickUpdateCard(node, m, onlyShowDiscovered);
        }
    }

    /// <summary>
    /// Takes the highest level recorded for this card across knight, rogue and mage, so a card
    /// counts as found if any hero has it; for example, levels -1, 2 and -1 give 2. A result of -1
    /// means no hero has discovered it.
    /// </summary>
    int GetCardLevel(Base.Card.CardDataID cardID, MetaSaveStateV10 m)
    {
        return new[] { "knight", "rogue", "mage" }.Select(heroClass =>
        {
            return m.GetCardLevel(cardID, heroClass);
        }).Max();
    }

    void QuickUpdateCard(CardNode card, MetaSaveStateV10 m, bool showUndiscovered)
    {
        // A node may not be linked to an entity yet; such nodes are left alone.
        if (card.Entity == null)
        {
            return;
        }
        var level = GetCardLevel(card.Entity.card.data, m);
        var baseID = card.Entity.card.data.BaseID;
        // These base IDs, plus any ID starting with "avoozl", stay hidden in release builds even
        // when undiscovered cards are revealed.
        bool hideWhenModded = baseID == "mercenary" || baseID == "bandit"
            || baseID == "ranger" || baseID == "medusa"
            || baseID == "trenchRat" || baseID == "voidPriest"
            || baseID == "guardian" || baseID.StartsWith("avoozl");
        // A card is hidden when it is undiscovered (-1) and either the reveal box is off, or it is
        // one of the listed IDs in a release build. For example, "ranger" at -1 with the box
        // checked is hidden in release but shown greyed in a debug build.
        if (level == -1 && (!showUndiscovered || (hideWhenModded && !Godot.OS.IsDebugBuild())))
        {
            // Hide
            card.ForceFlippedUp = false;
            card.ForceShowAsMissing = true;
            card.ForceGreyedOut = false;
        }
        else if (level <= 0)
        {
            card.ForceFlippedUp = true;
            card.ForceShowAsMissing = false;
            card.ForceGreyedOut = true;
        }
        else
        {
            card.ForceFlippedUp = true;
            card.ForceShowAsMissing = false;
            card.ForceGreyedOut = false;
        }
    }

    protected void FullUpdateEnemyCards()
    {
        // Flags the previous enemy entities for destruction before new ones are created, so
        // repeated calls do not duplicate cards.
        foreach (var e in Contexts.sharedInstance.game.GetEntities(GameMatcher.AllOf(GameMatcher.Card, GameMatcher.CardArea))
            .Where(c => c.cardArea.Area == CardArea.stage_1))
        {
            e.isDestroyed = true;
        }

        var knownEnemies = CardStuff.Card.CardRepository.EnemyCards.Keys.InNaturalOrder().ToList();

        var m = MetaSaveSystem.LoadOrDefault();

        // A card counts as found when its best level across heroes is above -1, which matches the
        // rule QuickUpdateCard uses.
        var numFound = knownEnemies.Where(c => GetCardLevel(c, m) > -1).Count();
        GetNode<Label>("%UndiscoveredMonstersLabel").Text = $"{numFound} / {knownEnemies.Count}";

        foreach (var card in knownEnemies)
        {
            // The new entities go to stage_1, which the fourth linking system turns into nodes in
            // the EnemyCards grid.
            var e = CardUtils.CreateCard(Contexts.sharedInstance.game, card);
            e.ReplaceCardArea(CardArea.stage_1);
        }
    }

    protected void FullUpdateOtherCards()
    {
        foreach (var e in Contexts.sharedInstance.game.GetEntities(GameMatcher.AllOf(GameMatcher.Card, GameMatcher.CardArea))
            .Where(c => c.cardArea.Area == CardArea.other_1))
        {
            e.isDestroyed = true;
        }

        // Keeps only IDs with QualityModifier 0, so each card appears once; quest cards are then
        // dropped when quests are not allowed.
        var knownOthers = CardStuff.Card.CardRepository.OtherCards.Keys.Where(id => id.QualityModifier == 0).InNaturalOrder().ToList();
        if (!UnlockUtils.AllowQuests())
            knownOthers = knownOthers.Where(id => id.GetCardType() != CardType.Quest).ToList();

        var m = MetaSaveSystem.LoadOrDefault();

        var numFound = knownOthers.Where(c => GetCardLevel(c, m) > -1).Count();
        GetNode<Label>("%UndiscoveredOthersLabel").Text = $"{numFound} / {knownOthers.Count}";

        foreach (var card in knownOthers)
        {
            var e = CardUtils.CreateCard(Contexts.sharedInstance.game, card);
            e.ReplaceCardArea(CardArea.other_1);
        }
    }
    private void FullUpdateHeroCards()
    {
        // Each hero's gear goes to its own hand area, and through that area to its own grid and
        // label.
        FullUpdateHeroCards("knight", "%UndiscoveredKnightLabel", CardArea.hand_1);
        FullUpdateHeroCards("rogue", "%UndiscoveredRogueLabel", CardArea.hand_2);
        FullUpdateHeroCards("mage", "%UndiscoveredMageLabel", CardArea.hand_3);
    }
    private void FullUpdateHeroCards(string heroClass, string undiscoveredLabel, CardArea cardArea)
    {
        foreach (var e in Contexts.sharedInstance.game.GetEntities(GameMatcher.AllOf(GameMatcher.Card, GameMatcher.CardArea))
            .Where(c => c.cardArea.Area == cardArea))
        {
            e.isDestroyed = true;
        }

        // Gear and trinket IDs with QualityModifier 0 that list this hero class are sorted in
        // natural order; the count of this list is the denominator shown on the label.
        var knowGear = CardStuff.Card.CardRepository.GearCards.Keys.Concat(CardStuff.Card.CardRepository.TrinketCards.Keys).Where(id => id.QualityModifier == 0).Where(id => id.GetHeroClassesForGear().Contains(heroClass)).InNaturalOrder().ToList();

        var m = MetaSaveSystem.LoadOrDefault();

        var numFound = knowGear.Where(c => GetCardLevel(c, m) > -1).Count();
        GetNode<Label>(undiscoveredLabel).Text = $"{numFound} / {knowGear.Count}";

        foreach (var card in knowGear)
        {
            var qualifiedCard = card;
            // Generates the card's behaviour from its data before the entity is created for this
            // ID.
            CardStuff.Card.CardRepository.GenerateCardBehaviorFromData(qualifiedCard);

            var e = CardUtils.CreateCard(Contexts.sharedInstance.game, qualifiedCard);
            e.ReplaceCardArea(cardArea);
        }
    }

    public override void _PhysicsProcess(float delta)
    {
        // Execute runs the linking and event systems, and Cleanup then runs the systems' cleanup
        // step; the focus helper updates after both, so it sees this frame's nodes.
        this.systems.Execute();
        this.systems.Cleanup();
        this.cardFocusHelper.Update();
        // This fires whenever Invariants.Hash changes, including the first frame if that hash is
        // not 0.
        if (hash != Invariants.Hash)
        {
            numUpdates = 1;
            hash = Invariants.Hash;
        }
        if (numUpdates > 0)
        {
            // Sets moving up from each reveal checkbox to go to the tab container, completing the
            // chain from grid to checkbox to tabs to Back button.
            this.GetNode<CheckBox>("%UndiscoveredKnightCheckbox").FocusNeighbourTop = this.GetNode<Control>("%TabContainer").GetPath();
            this.GetNode<CheckBox>("%UndiscoveredRogueCheckbox").FocusNeighbourTop = this.GetNode<Control>("%TabContainer").GetPath();
            this.GetNode<CheckBox>("%UndiscoveredMageCheckbox").FocusNeighbourTop = this.GetNode<Control>("%TabContainer").GetPath();
            this.GetNode<CheckBox>("%UndiscoveredMonstersCheckbox").FocusNeighbourTop = this.GetNode<Control>("%TabContainer").GetPath();
            this.GetNode<CheckBox>("%UndiscoveredOthersCheckbox").FocusNeighbourTop = this.GetNode<Control>("%TabContainer").GetPath();
            numUpdates--;
        }
    }
    private void Back()
    {
        // Changing scene frees this node, and that triggers _ExitTree.
        this.GetTree().ChangeScene("res://scenes/main_menu.tscn");
    }

    public override void _ExitTree()
    {
        // Tears down the systems once the scene leaves the tree.
        this.systems.TeardownContextAndSystems();
    }
}
