using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using Base.Utils;
using CardStuff.Action;
using CardStuff.Analytics;
using CardStuff.Card;
using CardStuff.Nodes;
using CardStuff.Scene;
using CardStuff.Service;
using CardStuff.System;
using CardStuff.Utils;
using Core.Card;
using Core.System;
using Core.System.Input;
using Godot;
using static Base.Utils.Invariants;

public class IngameScene : Control, IAnimationTriggerListener, IGameRoomStatsListener, IGameAnyRoomClearedListener
{
    private Entitas.Systems fixedSystems, dynamicSystems;
    private Contexts contexts;
    private UIInputSystem uiHoverSystem;

    private HeroDeckPopupNode heroDrawPilePopup;
    private EnemyDeckPopupNode enemyDrawPilePopup;
    private Godot.PopupPanel trinketsPopup;
    private Godot.PopupPanel questsPopup;
    private Godot.PopupPanel menuPopup;

    private Button menuButton;
    private Button undoButton;
    private HeaderFancyNode floorInfo;
    private RoomOverlayNode roomOverlay;
    private ClearedOverlayNode clearedOverlay;
    private RoomIndicatorNode roomIndicator;

    private Godot.Control boardLocationsNode;
    private CardPileHeroNode drawPileHero;
    private CardPileEnemyNode drawPileEnemy;
    private GoldIndicatorNode goldIndicator;
    private KeyIndicatorNode keyIndicator;
    private WingedKeyIndicatorNode wingedKeyIndicator;
    private TrinketsNode trinkets;
    private QuestsNode quests;
    private GearPileNode gearPileArmor;
    private GearPileNode gearPileWeapons;

    private int numMonstersToDefeatAtStart;
    private IGameState gameState;
    private Godot.Vector2 pressCardPosition;
    private int hash;
    private int uiUpdate;

    private CardStuff.Utils.CardFocusHelper cardFocusHelperOnBoard;
    private CardStuff.Utils.CardFocusHelper cardFocusHelperGear;
    private CardStuff.Utils.CardFocusHelper cardFocusHelperElsewhere;

    public override void _Ready()
    {
        var cardScene = (PackedScene)ResourceLoader.Load("res://scenes/card.tscn");
        var boardLocationScene = (PackedScene)ResourceLoader.Load("res://scenes/board_location.tscn");
        var projectileScene = (PackedScene)ResourceLoader.Load("res://scenes/projectile.tscn");
        Portraits.Load();

        contexts = Contexts.sharedInstance;

        gameState = GameStateService.Get();
        if (gameState == null)
        {
            GetTree().ChangeScene("res://scenes/init.tscn");
            return;
        }

        var gameType = gameState.ToType();
        var language = OptionsService.GetOrDefault().Language;

        uiHoverSystem = new UIInputSystem(contexts);

        drawPileHero = GetNode<CardPileHeroNode>("%DrawPileHero");
        drawPileEnemy = GetNode<CardPileEnemyNode>("%DrawPileEnemy");
        goldIndicator = GetNode<GoldIndicatorNode>("%GoldIndicator");
        keyIndicator = GetNode<KeyIndicatorNode>("%KeyIndicator");
        wingedKeyIndicator = GetNode<WingedKeyIndicatorNode>("%WingedKeyIndicator");
        trinkets = GetNode<TrinketsNode>("%Trinkets");
        quests = GetNode<QuestsNode>("%Quests");
        heroDrawPilePopup = GetNode<HeroDeckPopupNode>("%HeroDrawPilePopup");
        enemyDrawPilePopup = GetNode<EnemyDeckPopupNode>("%EnemyDrawPilePopup");
        trinketsPopup = GetNode<Godot.PopupPanel>("%TrinketsPopup");
        questsPopup = GetNode<Godot.PopupPanel>("%QuestsPopup");
        menuPopup = GetNode<Godot.PopupPanel>("%MenuPopup");
        menuButton = GetNode<Button>("%MenuButton");
        undoButton = GetNode<Button>("%UndoButton");
        roomOverlay = GetNode<RoomOverlayNode>("%RoomOverlay");
        clearedOverlay = GetNode<ClearedOverlayNode>("%ClearedOverlay");
        floorInfo = GetNode<HeaderFancyNode>("%FloorInfo");
        roomIndicator = GetNode<RoomIndicatorNode>("%RoomIndicator");

        gearPileArmor = GetNode<GearPileNode>("%GearPileArmor");
        gearPileWeapons = GetNode<GearPileNode>("%GearPileWeapons");

        boardLocationsNode = GetNode<Godot.Control>("%BoardLocations");

        menuButton.Connect("pressed", this, nameof(ClickOnOpenMenuButton));
        undoButton.Connect("pressed", this, nameof(ClickOnUndoButton));

        GetNode<Button>("%Surrender").Connect("pressed", this, nameof(ClickOnSurrenderButton));
        GetNode<Button>("%Surrender").Visible = gameType != GameType.Level;
        GetNode<Button>("%EditLevel").Connect("pressed", this, nameof(ClickOnEditLevelButton));
        GetNode<Button>("%EditLevel").Visible = gameType == GameType.Level && (gameState as PlayCustomLevelGameState)?.ReleasedLevelID == null;
        GetNode<Button>("%ExitLevel").Connect("pressed", this, nameof(ClickOnExitLevelButton));
        GetNode<Button>("%ExitLevel").Visible = gameType == GameType.Level && (gameState as PlayCustomLevelGameState)?.ReleasedLevelID != null;
        GetNode<Button>("%ToMainMenu").Connect("pressed", this, nameof(ClickOnToMainMenuButton));

        GetNode<Button>("%RestartRoom").Connect("pressed", this, nameof(ClickOnRestartRoomButton));
        GetNode<Button>("%RestartRoom").Visible = gameType == GameType.Puzzle || gameType == GameType.Level;

        GetNode<Button>("%Continue").Connect("pressed", this, nameof(ClickOnContinueButton));
        menuPopup.GetNode<HeaderFancyNode>("%MenuHeader").Text = gameState is DungeonRunState drs ? EmbarkTarget.GetEmbarkTarget(drs.HeroClass, drs.TargetID).Name : gameState is PuzzleGameState pgs ? TrainingCellarUtils.BasicTrainingForHero(pgs.HeroClass) == pgs.TargetID ? "Basic Training" : "Advanced Training" : "Menu";
        menuPopup.GetNode<HeaderFancyNode>("%MenuHeader").DifficultySetting = (gameState as DungeonRunState)?.Difficulty ?? default;
        menuPopup.GetNode<HeaderFancyNode>("%MenuHeader").SubTitle = gameState is DungeonRunState drs2 && drs2.TargetID == "shiftingTower" ? $"{drs2.RunSeed}" : "";
        if (gameState is DungeonRunState drsMenu)
        {
            var numFloors = DungeonRunBuilder.NumFloors(drsMenu.TargetID);
            menuPopup.GetNode<Label>("%MenuSubLabel").Text =
                StringFormatter.MyFormat(
                    TranslationServer.Translate("Floor {x} of {y}"),
                    ("x", RomanNumerals.To(drsMenu.NonLoopingFloor + 1, true, language)),
                    ("y", RomanNumerals.To(numFloors, true, language)));
        }
        else
        {
            menuPopup.GetNode<Label>("%MenuSubLabel").Text = "";
        }
        menuPopup
            .GetNode<HeaderFancyNode>("%MenuHeader")
            .SetBannerBGFromGameType(gameType);

        trinketsPopup
            .GetNode<Button>("%CloseButton")
            .Connect("pressed", this, nameof(ClickOnCloseTrinketsPopupButton));
        questsPopup
            .GetNode<Button>("%CloseButton")
            .Connect("pressed", this, nameof(ClickOnCloseQuestsPopupButton));

        // Board cards open their detail view only on right click or long tap, because a left click
        // plays them.
        cardFocusHelperOnBoard = new CardStuff.Utils.CardFocusHelper(this, CardStuff.Utils.CardFocusHelper.EnteringMode.RightClickOrLongTap, false, false, false);
        cardFocusHelperGear = new CardStuff.Utils.CardFocusHelper(this, CardStuff.Utils.CardFocusHelper.EnteringMode.BothLeftAndRightClick, true, false, false);
        cardFocusHelperElsewhere = new CardStuff.Utils.CardFocusHelper(this, CardStuff.Utils.CardFocusHelper.EnteringMode.BothLeftAndRightClick, true, false, true);

        var linkingCardSystem =
            new LinkingCardOnPlayAreaSystem(contexts, e =>
            {
                var cardNode = cardScene.Instance<CardNode>();
                cardNode.Link(e, contexts.game);
                cardNode
                    .GetNode<Godot.Control>("%InputCatcher")
                    .Connect("mouse_entered", this, nameof(MouseEnteredOnCard), SignalUtils.BindParams(cardNode, new CardStuff.Utils.W(e)));
                cardNode
                    .GetNode<Godot.Control>("%InputCatcher")
                    .Connect("mouse_exited", this, nameof(MouseExitedOnCard), SignalUtils.BindParams(cardNode, new CardStuff.Utils.W(e)));
                cardNode
                    .GetNode<Godot.Control>("%InputCatcher")
                    .Connect("gui_input", this, nameof(InputOnCardInPlayArea), SignalUtils.BindParams(cardNode, new CardStuff.Utils.W(e)));
                cardFocusHelperOnBoard.Bind(cardNode, e);
                GetNode<Godot.Control>("%Cards").AddChild(cardNode);
                cardNode.Name = $"Card_{e.card.data}_{e.iD.value}";
                return cardNode;
            });
        var linkingCardOnGearPileSystem =
            new LinkingCardOnGearPileSystem(contexts, e =>
            {
                var cardNode = cardScene.Instance<CardNode>();
                cardNode.Link(e, contexts.game);
                cardNode
                    .GetNode<Godot.Control>("%InputCatcher")
                    .Connect("mouse_entered", this, nameof(MouseEnteredOnCard), SignalUtils.BindParams(cardNode, new CardStuff.Utils.W(e)));
                cardNode
                    .GetNode<Godot.Control>("%InputCatcher")
                    .Connect("mouse_exited", this, nameof(MouseExitedOnCard), SignalUtils.BindParams(cardNode, new CardStuff.Utils.W(e)));
                cardFocusHelperGear.Bind(cardNode, e);
                GetNode<Godot.Control>("%Cards").AddChild(cardNode);
                cardNode.Name = $"Card_{e.card.data}_{e.iD.value}";
                return cardNode;
            });

        var linkingCardInHeroDeckSystem =
            new LinkingCardInHeroDeckSystem(contexts, e =>
            {
                var cardNode = cardScene.Instance<CardNode>();
                cardNode.PositionControlledByEntity = false;
                cardNode.ForceFlippedUp = true;
                cardNode.ScaleControlledByEntity = false;
                cardNode.ForceSelectionInteractionType = Core.Card.InteractionType.None;
                cardNode.ForceDisableAnimationTriggers = true;
                cardNode.ForceInteractibleGlow = false;
                cardNode.FocusMode = Control.FocusModeEnum.All;
                cardNode.GetNode<Godot.Control>("%InputCatcher").MouseFilter = Control.MouseFilterEnum.Pass;
                cardNode
                    .GetNode<Godot.Control>("%InputCatcher")
                    .Connect("mouse_entered", this, nameof(MouseEnteredOnGridCard), SignalUtils.BindParams(cardNode));
                cardFocusHelperElsewhere.Bind(cardNode, e);
                cardNode.Link(e, contexts.game);

                if (e.cardArea.Area == CardArea.HeroDrawPile)
                {
                    heroDrawPilePopup.GetNode("%InDeck").AddChild(cardNode);
                }
                else
                {
                    heroDrawPilePopup.GetNode("%OnBoard").AddChild(cardNode);
                }
                return cardNode;
            }, () =>
            {
                // Gets called when we should reorder the in deck grid because we just shuffled.
                Godot.Node container = heroDrawPilePopup.GetNode("%InDeck");
                foreach (var child in container.GetChildren())
                {
                    if (child is CardNode cardNode && cardNode.Entity != null && cardNode.Entity.hasCardInPileIndex)
                    {
                        container.MoveChild(cardNode, cardNode.Entity.cardInPileIndex.index);
                    }
                }
            });
        var linkingCardInMonsterDeckSystem =
            new LinkingCardInMonsterDeckSystem(contexts, e =>
            {
                var cardNode = cardScene.Instance<CardNode>();
                cardNode.PositionControlledByEntity = false;
                cardNode.ForceFlippedUp = true;
                cardNode.ScaleControlledByEntity = false;
                cardNode.ForceSelectionInteractionType = Core.Card.InteractionType.None;
                cardNode.ForceDisableAnimationTriggers = true;
                cardNode.ForceInteractibleGlow = false;
                cardNode.FocusMode = Control.FocusModeEnum.All;
                cardNode.GetNode<Godot.Control>("%InputCatcher").MouseFilter = Control.MouseFilterEnum.Pass;
                cardNode
                    .GetNode<Godot.Control>("%InputCatcher")
                    .Connect("mouse_entered", this, nameof(MouseEnteredOnGridCard), SignalUtils.BindParams(cardNode));
                cardFocusHelperElsewhere.Bind(cardNode, e);
                cardNode.Link(e, contexts.game);

                if (e.cardArea.Area == CardArea.EnemyDrawPile)
                {
                    enemyDrawPilePopup.GetNode("%InDeck").AddChild(cardNode);
                }
                else
                {
                    enemyDrawPilePopup.GetNode("%OnBoard").AddChild(cardNode);
                }
                return cardNode;
            }, () =>
            {
                // Gets called when we should reorder the in deck grid because we just shuffled.
                Godot.Node container = enemyDrawPilePopup.GetNode("%InDeck");
                foreach (var child in container.GetChildren())
                {
                    if (child is CardNode cardNode && cardNode.Entity != null && cardNode.Entity.hasCardInPileIndex)
                    {
                        container.MoveChild(cardNode, cardNode.Entity.cardInPileIndex.index);
                    }
                }
            });
        var linkingCardInDrawPileSystemA =
            new LinkingCardOnDrawPileSystem(contexts, CardArea.OriginalDeck, false, e =>
            {
                var cardNode = cardScene.Instance<CardNode>();
                cardNode.PositionControlledByEntity = false;
                cardNode.ForceFlippedUp = true;
                cardNode.ScaleControlledByEntity = false;
                cardNode.ForceSelectionInteractionType = Core.Card.InteractionType.None;
                cardNode.ForceDisableAnimationTriggers = true;
                cardNode.FocusMode = Control.FocusModeEnum.All;
                cardNode.GetNode<Godot.Control>("%InputCatcher").MouseFilter = Control.MouseFilterEnum.Pass;
                cardNode
                    .GetNode<Godot.Control>("%InputCatcher")
                    .Connect("mouse_entered", this, nameof(MouseEnteredOnGridCard), SignalUtils.BindParams(cardNode));
                cardFocusHelperElsewhere.Bind(cardNode, e);
                cardNode.Link(e, contexts.game);

                heroDrawPilePopup.GetNode("%OriginalDeck").AddChild(cardNode);

                return cardNode;
            });
        var linkingCardInDrawPileSystemB =
            new LinkingCardOnDrawPileSystem(contexts, CardArea.Trinkets, false, e =>
            {
                var cardNode = cardScene.Instance<CardNode>();
                cardNode.PositionControlledByEntity = false;
                cardNode.ForceFlippedUp = true;
                cardNode.ScaleControlledByEntity = false;
                cardNode.ForceSelectionInteractionType = Core.Card.InteractionType.None;
                cardNode.ForceDisableAnimationTriggers = true;
                cardNode.GetNode<Godot.Control>("%InputCatcher").MouseFilter = Control.MouseFilterEnum.Pass;
                cardNode
                    .GetNode<Godot.Control>("%InputCatcher")
                    .Connect("mouse_entered", this, nameof(MouseEnteredOnCard), SignalUtils.BindParams(cardNode, new CardStuff.Utils.W(e)));
                cardNode
                    .GetNode<Godot.Control>("%InputCatcher")
                    .Connect("mouse_exited", this, nameof(MouseExitedOnCard), SignalUtils.BindParams(cardNode, new CardStuff.Utils.W(e)));
                cardFocusHelperElsewhere.Bind(cardNode, e);
                cardNode.Link(e, contexts.game);
                trinketsPopup.GetNode("%TrinketsContainer").AddChild(cardNode);
                return cardNode;
            });
        var linkingCardInDrawPileSystemC =
            new LinkingCardOnDrawPileSystem(contexts, CardArea.Quests, false, e =>
            {
                var cardNode = cardScene.Instance<CardNode>();
                cardNode.PositionControlledByEntity = false;
                cardNode.ForceFlippedUp = true;
                cardNode.ScaleControlledByEntity = false;
                cardNode.ForceSelectionInteractionType = Core.Card.InteractionType.None;
                cardNode.ForceDisableAnimationTriggers = true;
                cardNode.GetNode<Godot.Control>("%InputCatcher").MouseFilter = Control.MouseFilterEnum.Pass;
                cardNode
                    .GetNode<Godot.Control>("%InputCatcher")
                    .Connect("mouse_entered", this, nameof(MouseEnteredOnCard), SignalUtils.BindParams(cardNode, new CardStuff.Utils.W(e)));
                cardNode
                    .GetNode<Godot.Control>("%InputCatcher")
                    .Connect("mouse_exited", this, nameof(MouseExitedOnCard), SignalUtils.BindParams(cardNode, new CardStuff.Utils.W(e)));
                cardFocusHelperElsewhere.Bind(cardNode, e);
                cardNode.Link(e, contexts.game);
                questsPopup.GetNode("%QuestsContainer").AddChild(cardNode);
                return cardNode;
            });
        var linkingBoardLocationSystem =
            new LinkingBoardLocationSystem(contexts, e =>
            {
                var boardLocationNode = boardLocationScene.Instance<BoardLocationNode>();
                boardLocationsNode.AddChild(boardLocationNode);
                boardLocationNode.Link(e, contexts.game);
                boardLocationNode
                    .GetNode<Godot.Control>("%InputCatcher")
                    .Connect("mouse_entered", this, nameof(MouseEnteredOnBoardLocation), SignalUtils.BindParams(boardLocationNode, new CardStuff.Utils.W(e)));
                boardLocationNode
                    .GetNode<Godot.Control>("%InputCatcher")
                    .Connect("mouse_exited", this, nameof(MouseExitedOnBoardLocation), SignalUtils.BindParams(boardLocationNode, new CardStuff.Utils.W(e)));
                boardLocationNode
                    .GetNode<Godot.Control>("%InputCatcher")
                    .Connect("gui_input", this, nameof(InputOnBoardLocation), SignalUtils.BindParams(boardLocationNode, new CardStuff.Utils.W(e)));
                return boardLocationNode;
            });
        var linkingProjectileSystem =
            new LinkingProjectileSystem(contexts, e =>
            {
                var projectileNode = projectileScene.Instance<ProjectileNode>();
                GetNode<Godot.Control>("%Projectiles").AddChild(projectileNode);
                projectileNode.Link(e, contexts.game);
                return projectileNode;
            });

        // The order is significant: input and action picking come first, then action execution and
        // positioning, then the linking systems that create nodes for new entities. Events,
        // animation triggers and entity destruction are appended last so they see this tick's
        // changes.
        fixedSystems = new Entitas.Systems()
            // Ui
            .Add(uiHoverSystem)
            .Add(new UIPickActionSystem(contexts, gameState))
            .Add(new UIActionQueueSystem(contexts))

            // Actions
            .Add(new ExecuteActionSystem(contexts))
            .Add(new StaticCardPositionSystem(contexts))
            .Add(new CardLocationPositionSystem(contexts))
            .Add(new ProjectileSystem(contexts))
            .Add(new TelegraphedMoveIndicatorSystem(contexts, GetNode<Godot.Control>("%TelegraphedMoves")))
            .Add(new CardPileSystem(contexts, true))
            .Add(new CardDrawReorderSystem(contexts, GetNode<Godot.Control>("%Cards")))
            .Add(new SpeechbubbleSystem(contexts.game, GetNode<Godot.Control>("%SpeechBubbles")))
            .Add(new WeaponAndArmorSystem(contexts, gameState))

            .Add(new SoundTriggerSystem(contexts, GetNode<SoundManager>("/root/SoundManager")))
            .Add(linkingBoardLocationSystem)
            .Add(linkingCardSystem)
            .Add(linkingCardOnGearPileSystem)
            .Add(linkingProjectileSystem)
            .Add(linkingCardInHeroDeckSystem)
            .Add(linkingCardInMonsterDeckSystem)
            .Add(linkingCardInDrawPileSystemA)
            .Add(linkingCardInDrawPileSystemB)
            .Add(linkingCardInDrawPileSystemC)
            .Add(new TalkToVendorSystem(contexts, this, GetNode<Control>("%OnBoardPopups"),
                new Dictionary<string, PackedScene>(){
                    {"merchant", GD.Load<PackedScene>("res://scenes/buy_card_popup.tscn")},
                    {"trader", GD.Load<PackedScene>("res://scenes/trade_card_popup.tscn")},
                    {"pyromaniac", GD.Load<PackedScene>("res://scenes/remove_card_popup.tscn")},
                    {"cardsmith", GD.Load<PackedScene>("res://scenes/upgrade_card_popup.tscn")},
                    {"collector", GD.Load<PackedScene>("res://scenes/collector_popup.tscn")},
                    {"jeweler", GD.Load<PackedScene>("res://scenes/jeweler_popup.tscn")},
                    {"apothecary", GD.Load<PackedScene>("res://scenes/apothecary_popup.tscn")},
                    {"peddler", GD.Load<PackedScene>("res://scenes/peddler_popup.tscn")},
                }))
            .Add(new TalkToQuestGiverSystem(GD.Load<PackedScene>("res://scenes/quest_giver_popup.tscn"), this, GetNode<Control>("%OnBoardPopups"), contexts))
            .Add(new LootDropSystem(GD.Load<PackedScene>("res://scenes/ingame_add_cards_popup.tscn"), GetNode<Control>("%OnBoardPopups"), contexts))
            ;

        dynamicSystems = new Entitas.Systems()
            .Add(new MovingCardPositionSystem(contexts))
            .Add(new IngameTickSystem(contexts.game));

        if (gameState is DungeonRunState dungeonRunState)
        {
            var moveToNextFloorSystem =
                new MoveToNextFloorSystem(contexts, () =>
                {
                    // The hero can force the next mezzanine number; otherwise the normal floor and
                    // mezzanine progression decides.
                    int? forcedMezzanineNumber = default;
                    if (contexts.game.heroEntity != null && contexts.game.heroEntity.hasForcedNextMezzanineNumber)
                    {
                        forcedMezzanineNumber = contexts.game.heroEntity.forcedNextMezzanineNumber.nextMezzanineNumber;
                    }
                    MoveToNextFloorOrMezzanine(dungeonRunState, forcedMezzanineNumber);
                });
            fixedSystems
                .Add(moveToNextFloorSystem);
            var runLostSystem =
                new RunLostSystem(contexts, () =>
                {
                    heroDrawPilePopup.Hide();
                    enemyDrawPilePopup.Hide();
                    trinketsPopup.Hide();
                    questsPopup.Hide();
                    menuPopup.Hide();

                    // The loss popup is made exclusive and drawn on top of the board after all
                    // other popups are closed.
                    var runLostPopupScene = ResourceLoader.Load<PackedScene>("res://scenes/run_lost_popup.tscn").Instance<RunLostPopupScene>();
                    GetNode<Godot.Control>("%IngamePopups").AddChild(runLostPopupScene);
                    runLostPopupScene.Link(dungeonRunState, contexts.game.room.room, contexts.game.dungeonRunStats.value);
                    runLostPopupScene.PopupExclusive = true;
                    runLostPopupScene.PopupCentered();
                    VisualServer.CanvasItemSetZIndex(runLostPopupScene.GetCanvasItem(), 100);
                });
            fixedSystems
                .Add(runLostSystem)
                .Add(new BacktrackPunishmentSystem(GD.Load<PackedScene>("res://scenes/ingame_add_cards_popup.tscn"), GetNode<Control>("%OnBoardPopups"), contexts))
                .Add(new ChooseRoomSystem(GD.Load<PackedScene>("res://scenes/ingame_choose_room_popup.tscn"), GetNode<Control>("%OnBoardPopups"), contexts));
        }
        else if (gameState is PuzzleGameState tgs)
        {
            void MoveToNextRoom() => MoveToNextPuzzleRoom(tgs);
            var moveToNextFloorSystem =
                new MoveToNextFloorSystem(contexts, MoveToNextRoom);
            void PuzzleLost()
            {
                heroDrawPilePopup.Hide();
                enemyDrawPilePopup.Hide();
                trinketsPopup.Hide();
                questsPopup.Hide();
                menuPopup.Hide();

                var runLostPopupScene = ResourceLoader.Load<PackedScene>("res://scenes/tutorial_lost_popup.tscn").Instance<TutorialLostPopupScene>();
                GetNode<Godot.Control>("%IngamePopups").AddChild(runLostPopupScene);
                runLostPopupScene.Link(tgs);
                runLostPopupScene.PopupExclusive = true;
                runLostPopupScene.PopupCentered();
                VisualServer.CanvasItemSetZIndex(runLostPopupScene.GetCanvasItem(), 100);
            }
            var runLostSystem =
                new RunLostSystem(contexts, PuzzleLost);
            fixedSystems
                .Add(moveToNextFloorSystem)
                .Add(runLostSystem);
        }
        else if (gameState is VideoGameState)
        {
            // Scripted replays never leave the room, so finishing the floor does nothing.
            void VideoNextFloor() { }
            var moveToNextFloorSystem =
                new MoveToNextFloorSystem(contexts, VideoNextFloor);
            fixedSystems
                .Add(moveToNextFloorSystem);
        }
        else if(gameState is PlayCustomLevelGameState lgs)
        {
            void MoveToPlayCustomLevelFloor()
            {
                heroDrawPilePopup.Hide();
                enemyDrawPilePopup.Hide();
                trinketsPopup.Hide();
                questsPopup.Hide();
                menuPopup.Hide();

                // The level save is deleted before leaving, so replaying starts fresh.
                SaveSystem.DeleteSave(GameType.Level);

                if (lgs.ReleasedLevelID != null)
                {
                    // A released level counts as completed and leads to the level browser with a
                    // feedback prompt; an unreleased one goes back to the editor with a submission
                    // prompt.
                    MetaSaveSystem.Save(MetaSaveSystem.LoadOrDefault().AddCompletedLevel(lgs.ReleasedLevelID.Value));
                    GameStateService.Reset();
                    SaveSystem.DeleteSave(GameType.Puzzle);
                    TmpLevelBrowserSceneData.AskForFeedbackOnLevelID = lgs.ReleasedLevelID.Value;
                    GetTree().ChangeScene("res://scenes/level_browser.tscn");
                }
                else
                {
                    TmpLeveleditorSceneData.AskForSubmission = true;
                    GetTree().ChangeScene("res://scenes/leveleditor.tscn");
                }
            }
            void PlayCustomLevelLost()
            {
                heroDrawPilePopup.Hide();
                enemyDrawPilePopup.Hide();
                trinketsPopup.Hide();
                questsPopup.Hide();
                menuPopup.Hide();

                var runLostPopupScene = ResourceLoader.Load<PackedScene>("res://scenes/tutorial_lost_popup.tscn").Instance<TutorialLostPopupScene>();
                GetNode<Godot.Control>("%IngamePopups").AddChild(runLostPopupScene);
                runLostPopupScene.Link(gameState);
                runLostPopupScene.PopupExclusive = true;
                runLostPopupScene.PopupCentered();
                VisualServer.CanvasItemSetZIndex(runLostPopupScene.GetCanvasItem(), 100);
            }

            var moveToNextFloorSystem =
                new MoveToNextFloorSystem(contexts, MoveToPlayCustomLevelFloor);
            fixedSystems
                .Add(moveToNextFloorSystem);
            var runLostSystem =
                new RunLostSystem(contexts, PlayCustomLevelLost);
            fixedSystems
                .Add(runLostSystem);
        }

        fixedSystems
            .Add(new GameEventSystems(contexts))
            .Add(new AnimationTriggerSystem(contexts))
            .Add(new DestroyEntitySystem(contexts));

        fixedSystems.Initialize();

        // ID creators are set up after Initialize and before any entity is made, so every restored
        // or newly created entity gets its IDs from these contexts.
        ContextIDCreator<GameEntity, GameContext>.Setup(contexts.game);
        ContextIDCreator<SimEntity, SimContext>.Setup(contexts.sim);
        ContextIDCreator<InputEntity, InputContext>.Setup(contexts.input);

        // Training shows a plain key, a boss floor shows a trophy, other run floors a key, and
        // every other mode a winged key.
        var wku = gameState is PuzzleGameState ? WingedKeyIndicatorNode.Type.Key : gameState is DungeonRunState drsKey ? (DungeonRunBuilder.IsBossFloor(drsKey) ? WingedKeyIndicatorNode.Type.Boss : WingedKeyIndicatorNode.Type.Key) : WingedKeyIndicatorNode.Type.WingedKey;
        wingedKeyIndicator.Init(wku);

        // Monsters are counted from a rebuilt deck, not from live cards, so the total stays the
        // same after a mid-room load.
        if (gameState is DungeonRunState drsMonsters && !drsMonsters.OnMezzanine)
        {
            CardDataID[] monsterCards = DungeonRunBuilder.BuildMonsterDeck(drsMonsters);
            numMonstersToDefeatAtStart = monsterCards.Length;
        }
        else if (gameState is PuzzleGameState tgs2)
        {
            numMonstersToDefeatAtStart = PuzzleBuilder.NumMonsters(tgs2);
        }
        else if (gameState is VideoGameState vds)
        {
            numMonstersToDefeatAtStart = VideoBuilder.NumMonstersToDefeatAtStart(vds);
        }
        else if (gameState is PlayCustomLevelGameState lgs)
        {
            numMonstersToDefeatAtStart = lgs.CalculateNumMonsters();
        }

        var bltype = default(BoardLocationEntityComponent.Type);
        if (gameState is DungeonRunState drsColor)
        {
            bltype = LevelClearColor.GetBoardLocationTypeFromTargetID(drsColor.TargetID);
        }
        else if (gameState is PuzzleGameState tgs3)
        {
            bltype = LevelClearColor.GetBoardLocationTypeFromTargetID(tgs3.TargetID);
        }
        else if (gameState is VideoGameState vgs)
        {
            bltype = VideoBuilder.BoardLocationType(vgs);
        }
        // The clear colour follows the tower; custom levels keep the default location type.
        VisualServer.SetDefaultClearColor(LevelClearColor.GetFromBoardLocationType(bltype));


        // Startup actions are queued together and submitted as one sequence after the layout pass.
        var actions = new List<IActionData>();
        var hasLoadedGame = false;
        // A save that fails to load is ignored, and the room is then built fresh as if no save
        // existed.
        try
        {
            var loadedIngameState = SaveSystem.Load(gameType).Item2;
            if (loadedIngameState != null)
            {
                IngameSaveSystem.UnmarshalIngameState(loadedIngameState, contexts.game, false);
                hasLoadedGame = true;
            }
        }
        catch (Exception)
        { }
        if (hasLoadedGame)
        {
            // A restored game skips setup and goes straight to the playing phase; only derived
            // state such as reachability, interactability and loss checks is rebuilt.
            contexts.game.SetRoomPhase(RoomPhase.Main);

            // On restore the undo button is assumed usable without touching the disk; a fresh room
            // instead clears any old undo state for this game type.
            UndoService.UpdateUndoStateProbablyExists(gameType);

            actions.Add(new SequenceAction(
                UIPickActionSystem.RecalculateReachableViaActions(null),
                UIPickActionSystem.RecalculateInteractableActions(),
                UIPickActionSystem.UpdateLossActions()
            ));
            if (contexts.game.heroEntity != null)
            {
                contexts.game.heroEntity.isOriginRelevant = UIPickActionSystem.IsOriginRelevantBecauseOfActiveSpell(contexts.game);
            }

            actions.Add(ShowInGameSceneActions());
        }
        else
        {
            // A fresh room must not allow undoing into the previous room's saved state.
            UndoService.ClearUndoState(gameType);
            foreach (var bl in BoardUtils.GetAll())
            {
                Core.Card.CardUtils.CreateBoardLocation(contexts.game, bl, bltype);
            }
            var drawPileHeroEntity = contexts.game.CreateEntity();
            drawPileHeroEntity.isCardPile = true;
            drawPileHeroEntity.AddCardsInPile(new EntityID[] { });
            drawPileHeroEntity.AddCardArea(CardArea.HeroDrawPile);
            var drawPileMonsterEntity = contexts.game.CreateEntity();
            drawPileMonsterEntity.isCardPile = true;
            drawPileMonsterEntity.AddCardsInPile(new EntityID[] { });
            drawPileMonsterEntity.AddCardArea(CardArea.EnemyDrawPile);
            var trinketsEntity = contexts.game.CreateEntity();
            trinketsEntity.isCardPile = true;
            trinketsEntity.AddCardsInPile(new EntityID[] { });
            trinketsEntity.AddCardArea(CardArea.Trinkets);
            var questsEntity = contexts.game.CreateEntity();
            questsEntity.isCardPile = true;
            questsEntity.AddCardsInPile(new EntityID[] { });
            questsEntity.AddCardArea(CardArea.Quests);
            var gearPileWeapons = contexts.game.CreateEntity();
            gearPileWeapons.isCardPile = true;
            gearPileWeapons.AddCardsInPile(new EntityID[] { });
            gearPileWeapons.AddCardArea(CardArea.HeroGearWeapon);
            var gearPileArmor = contexts.game.CreateEntity();
            gearPileArmor.isCardPile = true;
            gearPileArmor.AddCardsInPile(new EntityID[] { });
            gearPileArmor.AddCardArea(CardArea.HeroGearArmor);

            contexts.game.SetTurn(0);
            contexts.game.SetNumBacktracks(0);
            contexts.game.SetRoomStats(0, 0, 0);
            contexts.game.SetRoomPhase(RoomPhase.Pre);
            contexts.game.SetGlobalBuffs(new IBuff[] { });
            contexts.game.SetEnemiesDefeated(new CardDataID[] { });
            // Each new room grants one undo.
            contexts.game.SetUndosLeft(1);
            RoomChoiceData roomChoiceData = null;
            if (gameState is DungeonRunState drs3)
            {
                contexts.game.SetRoom(0, DungeonRunBuilder.NumRooms(drs3), DungeonRunBuilder.IsBossFloor(drs3));
                contexts.game.SetFloor(drs3.NonLoopingFloor, DungeonRunBuilder.NumFloors(drs3.TargetID));
                contexts.game.SetFloorSeed(drs3.FloorSeed);
                contexts.game.SetCollectedGold(drs3.AvailableGold);
                contexts.game.SetCollectedKeys(drs3.Keys);
                contexts.game.SetDungeonRunDeck(drs3.Deck);
                contexts.game.SetBanishedCards(drs3.BanishedCards);
                contexts.game.SetDungeonRunStats(drs3.Stats);
                contexts.game.SetRunDifficulty(drs3.Difficulty);
                contexts.game.SetRunAccessibilityOptions(drs3.RunAccessibilityOptions);
                contexts.game.isOnMezzanine = drs3.OnMezzanine;

                Core.Card.CardUtils.CreateHero(contexts.game, drs3.Health, drs3.MaxHealth, drs3.HeroClass, BoardLocation.Create(2, 2));

                // Hero deck cards are created in natural order. Each stored quest detail then
                // attaches to the first quest card that matches it and has no details yet, so
                // duplicate quest cards each take a separate detail.
                void SetupQuests()
                {
                    foreach (var cdi in Core.Card.CardUtils.InNaturalOrder(drs3.Deck))
                    {
                        Core.Card.CardUtils.CreateCardInDrawPile(contexts.game, cdi, true);
                    }
                    var allQuests = contexts.game._GetAllCards().Select(c => (c, CardRepository.GenerateCardBehaviorFromData(((ICardEntity)c).card.data) as BasicQuestCardBehavior)).Where(t => t.Item2 != null).ToList();
                    foreach (var qd in drs3.Quests)
                    {
                        var quest = allQuests.FirstOrDefault(t => !((IQuestDetailsEntity)t.c).hasQuestDetails && t.Item2.IsCorrespondingQuestDetails(qd));
                        var (questEntity, questBehavior) = quest;
                        // If nothing matched, FirstOrDefault returns a tuple of two nulls and the
                        // detail is dropped.
                        if (questEntity != null || questBehavior != null)
                        {
                            ((IQuestDetailsEntity)quest.c).AddQuestDetails(qd);
                        }
                    }
                }

                void SetupMonsters()
                {
                    if (drs3.OnMezzanine)
                    {
                        return;
                    }

                    // Build monster deck
                    var monsterCards = DungeonRunBuilder.BuildMonsterDeck(drs3);
                    foreach(var cdi in monsterCards)
                    {
                        Core.Card.CardUtils.CreateCardInDrawPile(contexts.game, cdi, false);
                    }
                }

                // Shuffle actions are only queued, so they run after the piles are filled. The
                // mezzanine has no monster deck and keeps the hero pile unshuffled.
                void Shuffles()
                {
                    // Shuffle these if there was no save game
                    if (!drs3.OnMezzanine)
                    {
                        actions.Add(new SequenceAction(
                            new ShufflePileCardAction(CardArea.HeroDrawPile, true),
                            new ShufflePileCardAction(CardArea.EnemyDrawPile, true)));
                    }
                }

                // A separate face-up copy of the starting deck backs the original deck grid in the
                // hero deck popup; it never enters play.
                void SetupOriginalDeck()
                {
                    foreach (var cdi in Core.Card.CardUtils.InNaturalOrder(drs3.Deck))
                    {
                        ((ICardAreaEntity)Core.Card.CardUtils.CreateCard(contexts.game, cdi)).ReplaceCardArea(CardArea.OriginalDeck);
                    }
                }

                void SetupMezzanines()
                {
                    if (!drs3.OnMezzanine)
                    {
                        return;
                    }
                    
                    var m = MetaSaveSystem.LoadOrDefault();
                    var md = DungeonRunBuilder.GetCurrentMezzanineData(drs3, m);
                    if (md != null)
                    {
                        // The last mezzanine of a floor exits by stairs to the next floor; earlier
                        // ones exit by a door to the next mezzanine.
                        var stairs = DungeonRunBuilder.IsOnLastMezzanineOfCurrentFloor(drs3) ? new CardDataID("stairs") : new CardDataID("unlockedDoor");
                        md.Build(drs3, contexts.game, stairs);
                    }
                }

                void SetupRoomChoice()
                {
                    var numMonsterCardsInDungeon = contexts.game._GetCardsWithCardArea(CardArea.EnemyDrawPile).Count;
                    // Auto-equipping gear does not count as a hero card when room choices are
                    // sized.
                    var numHeroCardsInDungeon = contexts.game._GetCardsWithCardArea(CardArea.HeroDrawPile).Where(c => !(CardRepository.GenerateCardBehaviorFromData(((ICardEntity)c).card.data) is IEquipableGearCardBehavior ec && ec.IsAutoEquip())).Count();
                    // Only the first room choice is used for the opening room; it stays null on a
                    // mezzanine build path with no choices.
                    roomChoiceData = DungeonRunBuilder.BuildRoomChoices(drs3, contexts.game.room.room, numMonsterCardsInDungeon, numHeroCardsInDungeon, false).FirstOrDefault();
                }

                // Order matters: quests need the hero cards created first, room choice counts the
                // monster and hero piles, and the mezzanine is built after the piles exist.
                SetupQuests();
                SetupMonsters();
                Shuffles();
                SetupOriginalDeck();
                SetupMezzanines();
                SetupRoomChoice();
            }
            else if (gameState is PuzzleGameState tgs)
            {
                PuzzleBuilder.Build(tgs, contexts.game);

                // A training room is set up as room 0 of 2 on a single floor with no run gold,
                // keys or deck.
                contexts.game.SetRoom(0, 2, false);
                contexts.game.SetCollectedGold(0);
                contexts.game.SetCollectedKeys(0);
                contexts.game.SetFloor(0, 1);
                contexts.game.SetFloorSeed(0);
                contexts.game.SetDungeonRunDeck(new CardDataID[] { });
            }
            else if (gameState is VideoGameState vgs)
            {
                VideoBuilder.Build(vgs, contexts.game);

                contexts.game.SetRoom(0, 1, false);
                contexts.game.SetCollectedGold(0);
                contexts.game.SetCollectedKeys(0);
                contexts.game.SetFloor(0, 1);
                contexts.game.SetFloorSeed(0);
                contexts.game.SetDungeonRunDeck(new CardDataID[] { });
                contexts.game.SetQuestState(VideoBuilder.CompletedQuests(vgs), VideoBuilder.FailedQuests(vgs));
            }
            else if (gameState is PlayCustomLevelGameState lgs)
            {
                LeveleditorScene.CreateCardsOnBoard(lgs.CardsOnBoard, false, false, false, contexts.game);

                contexts.game.SetRoom(0, 2, false);
                contexts.game.SetCollectedGold(0);
                contexts.game.SetCollectedKeys(0);
                contexts.game.SetFloor(0, 1);
                contexts.game.SetFloorSeed(0);
            }

            actions.Add(ShowInGameSceneActions());
            actions.Add(new SequenceAction(UIPickActionSystem.OnPreRoundStartActions(gameState, contexts.game, roomChoiceData)));
            actions.Add(new SequenceAction(UIPickActionSystem.FillRoomAction(gameState, contexts.game, roomChoiceData)));
            actions.Add(new SequenceAction(UIPickActionSystem.OnPostRoundStartActions(contexts.game)));
            actions.Add(new SequenceAction(
                UIPickActionSystem.RecalculateReachableViaActions(null),
                UIPickActionSystem.CardFlipActions(),
                UIPickActionSystem.CalculateTelegraphedMovesAction(),
                UIPickActionSystem.RecalculateInteractableActions(),
                UIPickActionSystem.UpdateCardLevels(gameState.HeroClass)
            ));
            // The state is saved only after the whole setup sequence, so a reload restores a fully
            // filled room.
            actions.Add(UIPickActionSystem.SaveIngameState(gameState));
            if (gameState is VideoGameState vgs2)
            {
                // Video pre-run actions are put in front of the curtain opening. The scripted run
                // goes on its own VideoControl queue so it runs alongside the main queue.
                actions.Insert(0, new SequenceAction(VideoBuilder.PreRunActions(vgs2, contexts.game, GetViewport())));
                ActionService.AddAction(contexts.game, contexts.game, new SequenceAction(VideoBuilder.RunActions(vgs2, contexts.game, GetViewport())), ActionQueueName.VideoControl);
            }
            if (gameState is PlayCustomLevelGameState lgs2)
            {
                if (lgs2.ReleasedLevelID != null)
                {
                    try
                    {
                        var apic = new APIClient();
                        var meta = MetaSaveSystem.LoadOrDefault();
                        // A failed attempt report is logged and must not stop the level from
                        // loading.
                        apic.AddAttempt(this, meta, lgs2.ReleasedLevelID.Value);
                    }
                    catch (Exception e)
                    {
                        O11YHelper.Notify(this, e);
                    }
                }
            }
        }

        contexts.game.SetIngameTick(0);
        contexts.game.SetUIActionQueue(new BoardLocation[] { });
        // These listeners assume a hero and a room stats entity exist on every path, loaded or
        // fresh; a build without a hero would throw here.
        contexts.game.heroEntity.AddAnimationTriggerListener(this);
        contexts.game.roomStatsEntity.AddGameRoomStatsListener(this);
        // The any-room-cleared listener sits on its own fresh entity, not on an existing one.
        contexts.game.CreateEntity().AddGameAnyRoomClearedListener(this);

        // Each pile node binds to the single pile entity of its area; First throws if that pile
        // was never created or restored.
        drawPileHero.Link(contexts.game.GetGroup(GameMatcher.CardPile).AsEnumerable().First(e => e.cardArea.Area == CardArea.HeroDrawPile), contexts.game);
        drawPileHero.GetNode<Control>("%InputCatcher").Connect("gui_input", this, nameof(InputOnDrawPileHero));

        drawPileEnemy.Link(contexts.game.GetGroup(GameMatcher.CardPile).AsEnumerable().First(e => e.cardArea.Area == CardArea.EnemyDrawPile), contexts.game);
        drawPileEnemy.GetNode<Control>("%InputCatcher").Connect("gui_input", this, nameof(InputOnDrawPileEnemy));

        trinkets.Link(contexts.game.GetGroup(GameMatcher.CardPile).AsEnumerable().First(e => e.cardArea.Area == CardArea.Trinkets), contexts.game);
        trinkets.GetNode<Control>("%InputCatcher").Connect("gui_input", this, nameof(InputOnTrinkets));

        // Quests are only linked for dungeon runs and videos; in other modes their node stays
        // unbound and unclickable.
        if (gameState is DungeonRunState || gameState is VideoGameState)
        {
            quests.Link(contexts.game.GetGroup(GameMatcher.CardPile).AsEnumerable().First(e => e.cardArea.Area == CardArea.Quests));
            quests.GetNode<Control>("%InputCatcher").Connect("gui_input", this, nameof(InputOnQuests));
        }

        gearPileArmor.Link(contexts.game.GetGroup(GameMatcher.CardPile).AsEnumerable().First(e => e.cardArea.Area == CardArea.HeroGearArmor), contexts.game);
        gearPileWeapons.Link(contexts.game.GetGroup(GameMatcher.CardPile).AsEnumerable().First(e => e.cardArea.Area == CardArea.HeroGearWeapon), contexts.game);

        if (gameState is DungeonRunState drs4)
        {
            floorInfo.Text = StringFormatter.MyFormat(TranslationServer.Translate("Floor {num}"), ("num", RomanNumerals.To(drs4.NonLoopingFloor + 1, true, language)));
            floorInfo.SetBannerBGFromGameType(GameType.DungeonRun);
            floorInfo.DifficultySetting = drs4.Difficulty;

            drawPileEnemy.Visible = !drs4.OnMezzanine;
            wingedKeyIndicator.Visible = !drs4.OnMezzanine;

            if (drs4.OnMezzanine)
            {
                roomIndicator.Init(new RoomSize[]{}, GameType.DungeonRun, default, false);
                roomIndicator.SetText("Mezzanine");
            }
            else
            {
                // One indicator slot per room of the floor, sized per room by the run builder.
                roomIndicator.Init(Enumerable.Range(0, contexts.game.room.numRooms).Select(room => DungeonRunBuilder.GetRoomSize(drs4, room)).ToArray(), GameType.DungeonRun, DungeonRunBuilder.IsBossFloor(drs4), false);
                roomIndicator.SetCurrentRoom(contexts.game.room.room);
            }
        }
        else if (gameState is PuzzleGameState grp)
        {
            floorInfo.Text = "Training";
            floorInfo.SetBannerBGFromGameType(GameType.Puzzle);

            drawPileEnemy.Visible = PuzzleBuilder.ShowMonsterDeck(grp.TargetID);
            var numMonstersTo = PuzzleBuilder.NumMonsters(grp, 0);
            // A training set whose first room has no monsters is treated as a tutorial by the room
            // indicator.
            var tut = numMonstersTo == 0;
            roomIndicator.Init(Enumerable.Range(0, PuzzleBuilder.NumPuzzles(grp.TargetID)).Select(room => RoomSize.Medium).ToArray(), GameType.Puzzle, default, tut);
            roomIndicator.SetCurrentRoom(grp.Index);

            trinkets.Visible = false;
            quests.Visible = false;
            goldIndicator.Visible = false;
            keyIndicator.Visible = false;
            wingedKeyIndicator.Visible = numMonstersToDefeatAtStart > 0;
        }
        else if(gameState is VideoGameState)
        {
            floorInfo.Text = "Floor IV";
            floorInfo.SetBannerBGFromGameType(GameType.DungeonRun);

            drawPileEnemy.Visible = true;
            roomIndicator.Init(new[] { RoomSize.Medium, RoomSize.Large, RoomSize.Large }, GameType.DungeonRun, default, false);
            roomIndicator.SetCurrentRoom(1);
            roomIndicator.Visible = true;

            trinkets.Visible = true;
            quests.Visible = true;
            goldIndicator.Visible = true;
            keyIndicator.Visible = true;
            wingedKeyIndicator.Visible = true;
        }
        else if(gameState is PlayCustomLevelGameState lgs3)
        {
            floorInfo.Text = "Custom";
            floorInfo.SetBannerBGFromGameType(GameType.Level);

            drawPileEnemy.Visible = true;
            roomIndicator.Init(new RoomSize[] { }, GameType.DungeonRun, default, false);
            roomIndicator.SetText(lgs3.Name, true);

            trinkets.Visible = true;
            quests.Visible = false;
            goldIndicator.Visible = true;
            keyIndicator.Visible = true;
            wingedKeyIndicator.Visible = true;
        }

        // Two layout passes are armed before the first frame, because some control sizes are only
        // valid after a layout pass has run.
        uiUpdate = 2;
        UpdateInvariantsAndUILayout();

        ActionService.AddAction(contexts.game, contexts.game, new SequenceAction(actions));

        GetNode<DustManagerNode>("%Dust").Init(contexts.game);

        // One tick of both system groups runs right away so linked nodes exist before the first
        // rendered frame.
        fixedSystems.Execute();
        fixedSystems.Cleanup();
        dynamicSystems.Execute();
        dynamicSystems.Cleanup();

        IActionData ShowInGameSceneActions()
        {
            var ticksDuration = 60;
            var curtainAction = new SequenceAction(
                new TriggerSoundAction("curtainOpen"),
                new TriggerAnimationAction(contexts.game.heroEntity.iD.value, new AnimationTrigger("curtainOpen", new Dictionary<string, object>() { { "ticks", ticksDuration } })),
                new DelayAction(ticksDuration));

            return curtainAction;
        }
    }

    private void MoveToNextPuzzleRoom(PuzzleGameState tgs)
    {
        GodotAnalyticsHelper.PuzzleWon(this, tgs.Index, tgs.TargetID);
        if (tgs.Index + 1 < PuzzleBuilder.NumPuzzles(tgs.TargetID))
        {
            // Moving to the next room is a save-and-reload of the root scene with the next index;
            // finishing the last room records the win and clears the training save.
            SaveSystem.SavePuzzle(GameStateService.SetPuzzle(new PuzzleGameState(tgs.TargetID, tgs.Index + 1, tgs.HeroClass)));
            GetTree().ChangeScene("res://scenes/root.tscn");
        }
        else
        {
            var m = MetaSaveSystem.LoadOrDefault();
            MetaSaveSystem.Save(m.AddBeatTarget(tgs.HeroClass, tgs.TargetID, 0));
            // Both checks use the meta state loaded before the win was recorded, so they are true
            // only the first time this training is beaten.
            var completLastBasicTrainig = tgs.TargetID == TrainingCellarUtils.LastTrainingForHero(tgs.HeroClass) && !m.IsBeat(tgs.HeroClass, tgs.TargetID, 0);
            var completedBasicTraining = tgs.TargetID == TrainingCellarUtils.BasicTrainingForHero(tgs.HeroClass) && !m.IsBeat(tgs.HeroClass, tgs.TargetID, 0);

            UnlockScene.TmpUnlockSceneData.TrainingComplete = UnlockScene.TmpUnlockSceneData.TrainingComplete || completLastBasicTrainig;
            if (completLastBasicTrainig)
            {
                UnlockScene.TmpUnlockSceneData.ContinueWithAfterwards = "choose_hero";
            }
            else
            {
                UnlockScene.TmpUnlockSceneData.ContinueWithAfterwards = "training_cellar";
                TmpTrainingCellarSceneData.justBeatBasicTraining = completedBasicTraining;
            }
            GameStateService.Reset();
            SaveSystem.DeleteSave(GameType.Puzzle);
            GetTree().ChangeScene("res://scenes/unlock.tscn");
        }
    }

    private void MoveToPreviousPuzzleRoom(PuzzleGameState tgs)
    {
        if (tgs.Index > 0)
        {
            SaveSystem.SavePuzzle(GameStateService.SetPuzzle(new PuzzleGameState(tgs.TargetID, tgs.Index - 1, tgs.HeroClass)));
            GetTree().ChangeScene("res://scenes/root.tscn");
        }
    }

    private void MouseEnteredOnCard(CardNode node, W w)
    {
        uiHoverSystem.QueueMouseInputEvent(new MyMouseEnteredEvent((GameEntity)w.r));
    }

    private void MouseExitedOnCard(CardNode node, W w)
    {
        uiHoverSystem.QueueMouseInputEvent(new MyMouseExitedEvent((GameEntity)w.r));
    }

    private void InputOnCardInPlayArea(InputEvent ie, CardNode node, W w)
    {
        if (ie is InputEventMouseButton iemb && iemb.ButtonIndex == (int)ButtonList.Left)
        {
            if (iemb.Pressed)
            {
                pressCardPosition = iemb.GlobalPosition;
            }
            if (!iemb.Pressed)
            {
                var releaseCardPosition = iemb.GlobalPosition;
                // A press and release on a card count as a click only if the pointer moved less
                // than a third of a card's width, so drags and long scrolls do not trigger a move.
                if (pressCardPosition.DistanceTo(releaseCardPosition) < CardSizeScreen.x / 3f)
                {
                    uiHoverSystem.QueueMouseInputEvent(new MyMouseClickedEvent((GameEntity)w.r));
                }
            }
        }
    }

    private void MouseEnteredOnBoardLocation(BoardLocationNode node, W w)
    {
        if (w.r is GameEntity ge)
        {
            uiHoverSystem.QueueMouseInputEvent(new MyMouseEnteredEvent(ge));
        }
    }

    private void MouseExitedOnBoardLocation(BoardLocationNode node, W w)
    {
        if (w.r is GameEntity ge)
        {
            uiHoverSystem.QueueMouseInputEvent(new MyMouseExitedEvent(ge));
        }
    }

    private void InputOnBoardLocation(InputEvent ie, BoardLocationNode node, W w)
    {
        if (ie is InputEventMouseButton iemb && iemb.ButtonIndex == (int)ButtonList.Left)
        {
            // Board locations react only on button release, with no drag threshold, unlike cards
            // in the play area.
            if (w.r is GameEntity ge && !iemb.Pressed)
            {
                uiHoverSystem.QueueMouseInputEvent(new MyMouseClickedEvent(ge));
            }
        }
    }

    private void InputOnDrawPileHero(InputEvent ie)
    {
        if (ie is InputEventMouseButton iemb)
        {
            if (!iemb.Pressed)
            {
                OpenDrawPileHero();
            }
        }
    }

    private void OpenDrawPileHero()
    {
        heroDrawPilePopup.OnBeforeOpen(gameState is DungeonRunState drs && !drs.OnMezzanine, cardFocusHelperElsewhere);
        heroDrawPilePopup.PopupCentered();
    }

    private void InputOnDrawPileEnemy(InputEvent ie)
    {
        if (ie is InputEventMouseButton iemb)
        {
            if (!iemb.Pressed)
            {
                OpenDrawPileEnemy();
            }
        }
    }

    private void OpenDrawPileEnemy()
    {
        enemyDrawPilePopup.OnBeforeOpen(cardFocusHelperElsewhere);
        enemyDrawPilePopup.PopupCentered();
    }

    private void InputOnTrinkets(InputEvent ie)
    {
        if (ie is InputEventMouseButton iemb)
        {
            if (!iemb.Pressed)
            {
                trinketsPopup.PopupExclusive = false;
                trinketsPopup.PopupCentered();
                VisualServer.CanvasItemSetZIndex(trinketsPopup.GetCanvasItem(), 100);
            }
        }
    }

    private void InputOnQuests(InputEvent ie)
    {
        if (ie is InputEventMouseButton iemb)
        {
            if (!iemb.Pressed)
            {
                questsPopup.PopupExclusive = false;
                questsPopup.PopupCentered();
                VisualServer.CanvasItemSetZIndex(questsPopup.GetCanvasItem(), 100);
            }
        }
    }

    private void ClickOnSurrenderButton()
    {
        menuPopup.Hide();
        ActionService.AddAction(contexts.game, contexts.game, new SequenceAction(
            new ModifyHealthAction(contexts.game.heroEntity.iD.value, -contexts.game.heroEntity.health.value - 99),
            new DelayAction(30),
            UIPickActionSystem.UpdateLossActions()
        ));
    }

    private void ClickOnToMainMenuButton()
    {
        GetTree().ChangeScene("res://scenes/main_menu.tscn");
    }

    private void ClickOnEditLevelButton()
    {
        GetTree().ChangeScene("res://scenes/leveleditor.tscn");
    }

    private void ClickOnExitLevelButton()
    {
        GetTree().ChangeScene("res://scenes/level_browser.tscn");
    }

    private void ClickOnOpenMenuButton()
    {
        menuPopup.PopupExclusive = true;
        menuPopup.Popup_();
        VisualServer.CanvasItemSetZIndex(menuPopup.GetCanvasItem(), 100);
    }

    private void ClickOnUndoButton()
    {
        var gameType = gameState.ToType();
        // Both an undo file on disk and the in-game undo allowance are required; UndosLeft starts
        // at 1 for a fresh room.
        if (UndoService.UndoStateExists(gameType) && UndoService.UndoAllowed(contexts.game))
        {
            UndoService.Undo(GetTree(), gameType);

            GetNode<SoundManager>("/root/SoundManager").Play("res://assets/Sounds/Retro Swooosh 16.mp3");
        }
    }

    private void ClickOnContinueButton()
    {
        // Hiding is deferred, so the popup does not close inside its own button's signal.
        CallDeferred(nameof(CloseMenuPopup));
    }

    private void CloseMenuPopup()
    {
        menuPopup.Hide();
    }

    private void ClickOnRestartRoomButton()
    {
        if (gameState is PuzzleGameState tgs)
        {
            SaveSystem.SavePuzzle(tgs);
            GetTree().ChangeScene("res://scenes/root.tscn");
        }
        else if(gameState is PlayCustomLevelGameState)
        {
            SaveSystem.DeleteSave(GameType.Level);
            GetTree().ChangeScene("res://scenes/root.tscn");
        }
    }

    private void ClickOnCloseTrinketsPopupButton()
    {
        trinketsPopup.Hide();
    }

    private void ClickOnCloseQuestsPopupButton()
    {
        questsPopup.Hide();
    }

    protected void MouseEnteredOnGridCard(CardNode node)
    {
        node.GrabFocus();
    }

    /// <summary>
    /// Returns the next (floor, mezzanine number). A forced number keeps the current floor.
    /// Mezzanines count upward until the last one of the floor, and then the next floor starts at
    /// the negative pre-mezzanine count. The last looping floor and skipMezzanine go straight to
    /// the next floor; otherwise the first mezzanine is 1.
    /// </summary>
    private (int, int) CalculateNextFloorOrMezzanine(DungeonRunState dungeonRunState, MetaSaveStateV10 m, bool skipMezzanine, int? forcedMezzanineNumber)
    {
        (int, int) NextFloor() => (dungeonRunState.NonLoopingFloor + 1, -DungeonRunBuilder.NumPreMezzanineNumberForFloor(dungeonRunState, dungeonRunState.NonLoopingFloor + 1, m));

        if (forcedMezzanineNumber != null)
        {
            return (dungeonRunState.NonLoopingFloor, forcedMezzanineNumber.Value);
        }

        if (dungeonRunState.MezzanineNumber != 0)
        {
            if (!DungeonRunBuilder.IsOnLastMezzanineOfCurrentFloor(dungeonRunState))
            {
                return (dungeonRunState.NonLoopingFloor, dungeonRunState.MezzanineNumber + 1);
            }
            else
            {
                return NextFloor();
            }
        }
        else
        {
            var numFloors = DungeonRunBuilder.NumFloors(dungeonRunState.TargetID);
            if (dungeonRunState.LoopingFloor(numFloors) == numFloors - 1)
            {
                return NextFloor();
            }
            else
            {
                if (skipMezzanine)
                {
                    return NextFloor();
                }
                else
                {
                    return (dungeonRunState.NonLoopingFloor, 1);
                }
            }
        }
    }

    private void MoveToNextFloorOrMezzanine(DungeonRunState dungeonRunState, int? forcedMezzanineNumber, bool skipFloorTransition = false, bool addCardScene = false, bool skipMezzanine = false)
    {
        // Quest cards without details are dropped, so only real progress is carried into the next
        // state.
        var quests = contexts.game.GetEntitiesWithCardArea(CardArea.Quests).Select(e => e.hasQuestDetails ? e.questDetails.details : null).WhereNotNull().ToArray();

        var nextRunState = dungeonRunState
                        .SetAvailableGold(contexts.game.collectedGold.value)
                        .SetKeys(contexts.game.collectedKeys.value)
                        .SetQuests(quests)
                        .SetStats(contexts.game.dungeonRunStats.value)
                        .SetHealth(contexts.game.heroEntity.health.value, contexts.game.heroEntity.health.max)
                        .SetDeck(contexts.game.dungeonRunDeck.cards)
                        .SetBanishedCards(contexts.game.banishedCards.cards);

        var m = MetaSaveSystem.LoadOrDefault();
        var newM = m;

        // Every defeated enemy raises that card's level in the meta save, floor by floor, whether
        // or not the run is won.
        if (contexts.game.hasEnemiesDefeated)
        {
            foreach (var defeatedEnemy in contexts.game.enemiesDefeated.enemies)
            {
                newM = newM.IncreaseCardLevel(defeatedEnemy, dungeonRunState.HeroClass);
            }
        }

        foreach (var qd in quests)
        {
            var oldQD = dungeonRunState.Quests.FirstOrDefault(qdOld => qdOld.QuestID == qd.QuestID);
            // Analytics fire only for quests whose state changed during this floor; new quests
            // have no old entry and are skipped.
            if (oldQD != null && oldQD.State != qd.State)
            {
                if (qd.State == QuestState.Completed)
                {
                    GodotAnalyticsHelper.CompleteQuest(this, qd.QuestID);
                }
                else if (qd.State == QuestState.Failed)
                {
                    GodotAnalyticsHelper.FailQuest(this, qd.QuestID);
                }
            }
        }

        var loop = LoopingUtils.CanLoop(dungeonRunState, m);
        var numFloors = DungeonRunBuilder.NumFloors(dungeonRunState.TargetID);
        // Reaching the last floor of the cycle either ends the run with a win or, when looping is
        // allowed, continues into the next loop.
        if (dungeonRunState.LoopingFloor(numFloors) >= numFloors - 1)
        {
            if (!loop)
            {
                GodotAnalyticsHelper.DungeonRunWon(this, dungeonRunState.HeroClass, dungeonRunState.TargetID, dungeonRunState.Deck);
                var earnedXp = DungeonRunBuilder.NumFloors(dungeonRunState.TargetID);
                var wasBeatBefore = m.IsBeat(dungeonRunState.HeroClass, dungeonRunState.TargetID, dungeonRunState.Difficulty);
                newM = newM
                .AddBeatTarget(dungeonRunState.HeroClass, dungeonRunState.TargetID, dungeonRunState.Difficulty)
                .AddToHeroXPLevel(dungeonRunState.HeroClass, earnedXp);
                // Unlocks are worked out as the difference between the old and new meta state, so
                // only targets newly unlocked by this win are shown.
                var newUnlockTargets = SaveStateUtils.Except(newM.UnlockedTargets, m.UnlockedTargets);
                TmpWinTargetSceneData.FoundLostSword = dungeonRunState.Difficulty == 0 && !wasBeatBefore && dungeonRunState.TargetID != "paltryTower" && dungeonRunState.TargetID != "darkTower";
                TmpMapSceneData.NewUnlockTargets = SaveStateUtils.Union(TmpMapSceneData.NewUnlockTargets, newUnlockTargets);
                UnlockScene.TmpUnlockSceneData.HigherDifficultyUnlock = DifficultyUtils.MaxUnlockedDifficulty(newM, dungeonRunState.HeroClass, dungeonRunState.TargetID) > DifficultyUtils.MaxUnlockedDifficulty(m, dungeonRunState.HeroClass, dungeonRunState.TargetID);
                UnlockScene.TmpUnlockSceneData.HeroXP = (m.GetHeroXPLevel(dungeonRunState.HeroClass), earnedXp, dungeonRunState.HeroClass);
                UnlockScene.TmpUnlockSceneData.BestiaryUnlocked = MetaProgressionService.IsBestiaryUnlocked(newM, dungeonRunState.HeroClass) && !MetaProgressionService.IsBestiaryUnlocked(m, dungeonRunState.HeroClass);
                UnlockScene.TmpUnlockSceneData.ArsenalUnlocked = MetaProgressionService.IsArsenalUnlocked(newM, dungeonRunState.HeroClass) && !MetaProgressionService.IsArsenalUnlocked(m, dungeonRunState.HeroClass);
                var newUnlockCards = HeroXPUtils.GetNewlyUnlockedCardsForHero(dungeonRunState.HeroClass, m, newM);
                // Newly unlocked cards get a level entry before the deck's card levels are raised
                // below.
                newM = newM.EnsureCardLevel(newUnlockCards, dungeonRunState.HeroClass);
                UnlockScene.TmpUnlockSceneData.UnlockedCards = UnlockScene.TmpUnlockSceneData.UnlockedCards.Union(newUnlockCards).Distinct().ToArray();
                SteamAchievements.UpdateSteamAchievements(this, newM);
                if (dungeonRunState.TargetID != "paltryTower")
                {
                    // This runs after the achievement update, so the deck-level rises are saved
                    // but not seen by it.
                    foreach (var card in nextRunState.Deck)
                    {
                        newM = newM.IncreaseCardLevel(card, dungeonRunState.HeroClass);
                    }
                }
                GetTree().ChangeScene("res://scenes/win_target.tscn");

            }
            else
            {
                TmpWinTargetSceneData.Loop = true;
                var (nonLoopingFloor, nextMezzanineNumber) = CalculateNextFloorOrMezzanine(nextRunState, newM, skipMezzanine, forcedMezzanineNumber);
                nextRunState = nextRunState
                                .SetMezzanineNumber(nextMezzanineNumber)
                                .GoToFloor(nonLoopingFloor);
                GodotAnalyticsHelper.FloorWon(this, dungeonRunState.NonLoopingFloor, dungeonRunState.TargetID);
                GetTree().ChangeScene("res://scenes/win_target.tscn");
            }
        }
        else
        {
            // The mezzanine number is taken before progression, so the floor-won analytics and the
            // add-cards scene fire only when leaving the main floor, not a mezzanine.
            var mezzanineNumber = dungeonRunState.MezzanineNumber;
            var (nonLoopingFloor, nextMezzanineNumber) = CalculateNextFloorOrMezzanine(nextRunState, newM, skipMezzanine, forcedMezzanineNumber);
            nextRunState = nextRunState
                            .SetMezzanineNumber(nextMezzanineNumber)
                            .GoToFloor(nonLoopingFloor);
            if (mezzanineNumber == 0)
            {
                GodotAnalyticsHelper.FloorWon(this, dungeonRunState.NonLoopingFloor, dungeonRunState.TargetID);
            }
            // A floor transition is shown only when entering a new floor's main room (mezzanine
            // 0); moves between mezzanines reload the scene directly.
            if (!skipFloorTransition && nextMezzanineNumber == 0)
            {
                GetTree().ChangeScene("res://scenes/floor_transition.tscn");
            }
            else if (addCardScene && mezzanineNumber == 0)
            {
                GetTree().ChangeScene("res://scenes/add_cards.tscn");
            }
            else
            {
                GetTree().ChangeScene("res://scenes/root.tscn");
            }
        }

        // Saving happens after the scene change is requested. ChangeScene is deferred, so this
        // scene's state is still in place while these run.
        GameStateService.SetDungeonRun(nextRunState);
        SaveSystem.SaveDungeonRun(nextRunState);
        MetaSaveSystem.Save(newM);
    }

    public override void _UnhandledInput(InputEvent @event)
    {
        if (@event.IsActionReleased("ui_left") || @event.IsActionReleased("ui_right") || @event.IsActionReleased("ui_up") || @event.IsActionReleased("ui_down"))
        {
            GameEntity e = null;
            // Keyboard navigation starts from the hovered board entity if it has one, otherwise
            // from the hero; with neither, the key is swallowed without effect.
            if (contexts.game.uIMouseHoveredEntity != null && contexts.game.uIMouseHoveredEntity.hasBoardLocation)
            {
                e = contexts.game.uIMouseHoveredEntity;
            }
            else if (contexts.game.heroEntity != null && contexts.game.heroEntity.hasBoardLocation)
            {
                e = contexts.game.heroEntity;
            }
            if (e != null)
            {
                var from = e.boardLocation.location;
                var dir = BoardDirection.East;
                if (@event.IsActionReleased("ui_left"))
                {
                    dir = BoardDirection.West;
                }
                if (@event.IsActionReleased("ui_right"))
                {
                    dir = BoardDirection.East;
                }
                if (@event.IsActionReleased("ui_up"))
                {
                    dir = BoardDirection.North;
                }
                if (@event.IsActionReleased("ui_down"))
                {
                    dir = BoardDirection.South;
                }
                var trg = from + dir;
                if (BoardUtils.IsValid(trg))
                {
                    var overlap = contexts.game._GetEntitiesWithBoardLocation(trg);
                    // When a target cell holds several entities, the card on it is preferred over
                    // the bare board location so the hover lands on something interactable.
                    var shouldBeOverLapCard = overlap.FirstOrDefault(c => ((ICardEntity)c).hasCard);
                    if (shouldBeOverLapCard != null)
                    {
                        uiHoverSystem.QueueMouseInputEvent(new MyMouseEnteredEvent(shouldBeOverLapCard as GameEntity));
                    }
                    else
                    {
                        // If the target cell is empty, FirstOrDefault gives null and a null hover
                        // entity is queued.
                        uiHoverSystem.QueueMouseInputEvent(new MyMouseEnteredEvent(overlap.FirstOrDefault() as GameEntity));
                    }
                }
            }

            // Arrow releases are always consumed, even when no move was possible, so they never
            // reach other handlers.
            AcceptEvent();
        }
        else if (@event.IsActionReleased("ui_accept"))
        {
            if (contexts.game.uIMouseHoveredEntity != null && contexts.game.uIMouseHoveredEntity.hasBoardLocation)
            {
                uiHoverSystem.QueueMouseInputEvent(new MyMouseClickedEvent(contexts.game.uIMouseHoveredEntity));
            }

            AcceptEvent();
        }
        else if (@event.IsActionReleased("ui_undo"))
        {
            ClickOnUndoButton();
            AcceptEvent();
        }
        else if (@event is InputEventKey iek)
        {
            if (!iek.Pressed)
            {
                if (iek.Scancode == (int)KeyList.F2 && OS.IsDebugBuild())
                {
                    SceneUtils.PrintAllObjects(this);
                }
                else if (iek.Scancode == (int)KeyList.F3 && OS.IsDebugBuild())
                {
                    if (gameState is DungeonRunState drs)
                    {
                        // The mezzanine number is reset before going back a floor, so the previous
                        // floor starts at its main room.
                        SaveSystem.SaveDungeonRun(GameStateService.SetDungeonRun(drs.SetMezzanineNumber(0)._GoToPreviousFloor()));
                        GetTree().ChangeScene("res://scenes/root.tscn");
                    }
                    else if (gameState is PuzzleGameState tgs)
                    {
                        MoveToPreviousPuzzleRoom(tgs);
                    }
                }
                else if (iek.Scancode == (int)KeyList.F4 && OS.IsDebugBuild())
                {
                    var gameType = gameState.ToType();
                    if (UndoService.UndoStateExists(gameType))
                    {
                        UndoService.Undo(GetTree(), gameType);
                    }
                }
                else if (iek.Scancode == (int)KeyList.F5 && OS.IsDebugBuild())
                {
                    if (gameState is DungeonRunState drs)
                    {
                        SaveSystem.SaveDungeonRun(GameStateService.SetDungeonRun(drs._ChangeRunSeed()));
                        GetTree().ReloadCurrentScene();
                    }
                    else if (gameState is PuzzleGameState tgs)
                    {
                        SaveSystem.SavePuzzle(tgs);
                        GetTree().ReloadCurrentScene();
                    }
                    else if (gameState is VideoGameState vgs)
                    {
                        SaveSystem.SaveVideo(vgs);
                        GetTree().ReloadCurrentScene();
                    }
                }
                else if (iek.Scancode == (int)KeyList.F6 && OS.IsDebugBuild())
                {
                    ActionService.AddAction(contexts.game, contexts.game, new SequenceAction(
                        new ModifyHeroRoomStateAction(contexts.game.heroEntity.iD.value, HeroRoomState.ExitRoom),
                        new SequenceAction(UIPickActionSystem.InteractWithCardActions(contexts.game.heroEntity, contexts.game.heroEntity, false, gameState, contexts.game))
                    ));
                }
                else if (iek.Scancode == (int)KeyList.F7 && OS.IsDebugBuild())
                {
                    if (gameState is DungeonRunState drs)
                    {
                        MoveToNextFloorOrMezzanine(drs, default, true, true);
                    }
                    else if (gameState is PuzzleGameState tgs)
                    {
                        MoveToNextPuzzleRoom(tgs);
                    }
                }
                else if (iek.Scancode == (int)KeyList.F9 && OS.IsDebugBuild())
                {
                    if (gameState is DungeonRunState drs)
                    {
                        MoveToNextFloorOrMezzanine(drs, default, true, false, true);
                    }
                }
                else if (iek.Scancode == (int)KeyList.Key4 && OS.IsDebugBuild())
                {
                    contexts.game.ReplaceCollectedGold(contexts.game.collectedGold.value + 10);
                }
                else if (iek.Scancode == (int)KeyList.Key8 && OS.IsDebugBuild())
                {
                    contexts.game.ReplaceCollectedKeys(contexts.game.collectedKeys.value + 1);
                }
                else if (iek.Scancode == (int)KeyList.F10 && OS.IsDebugBuild())
                {
                    if (gameState is DungeonRunState drs)
                    {
                        // Adds a full cycle of floors to the raw floor value, so the looping floor
                        // stays the same while the run moves into the next loop.
                        SaveSystem.SaveDungeonRun(GameStateService.SetDungeonRun(drs.SetMezzanineNumber(0).GoToFloor(drs.Floor + DungeonRunBuilder.NumFloors(drs.TargetID))));
                        GetTree().ChangeScene("res://scenes/root.tscn");
                    }
                }
                else if (iek.Scancode == (int)KeyList.F11)
                {
                    // The saved option is written from the current state before the window flag is
                    // toggled, so both negations agree on the same new value.
                    OptionsService.Set(OptionsService.GetOrDefault().SetFullscreen(!OS.WindowFullscreen));
                    OS.WindowFullscreen = !OS.WindowFullscreen;
                }
                else if (iek.Scancode == (int)KeyList.F12)
                {
                    try
                    {
                        ScreenshotUtils.Save(this);
                    }
                    catch (Exception)
                    {
                    }
                }
                else if (iek.Scancode == (int)KeyList.E && OS.IsDebugBuild())
                {
                    // Debug export of the original hero deck as C# source lines on the clipboard,
                    // one entry per card.
                    var clip = "";
                    foreach (var c in contexts.game.GetEntitiesWithCardArea(CardArea.OriginalDeck))
                    {
                        clip += $"Enumerable.Repeat(new CardDataID(\"{c.card.data.BaseID}\", {c.card.data.QualityModifier}), 1),\n";
                    }
                    OS.Clipboard = clip;
                }
            }
        }

        // This second chain runs after the first one, so ui_accept can both click a board entity
        // and open a popup for a card off the board.
        if (@event.IsActionReleased("ui_accept"))
        {
            // Accept opens the detail popup only for cards outside the board; board cards use
            // ui_inspect instead.
            if (contexts.game.uIMouseHoveredEntity != null && contexts.game.uIMouseHoveredEntity.hasCard && contexts.game.uIMouseHoveredEntity.hasCardArea && contexts.game.uIMouseHoveredEntity.cardArea.Area != CardArea.Board)
            {
                AcceptEvent();
                cardFocusHelperElsewhere.OpenPopup(contexts.game.uIMouseHoveredEntity);
            }
        }
        else if (@event.IsActionReleased("ui_inspect"))
        {
            if (contexts.game.uIMouseHoveredEntity != null && contexts.game.uIMouseHoveredEntity.hasCard && contexts.game.uIMouseHoveredEntity.hasCardArea && contexts.game.uIMouseHoveredEntity.cardArea.Area == CardArea.Board)
            {
                AcceptEvent();
                cardFocusHelperOnBoard.OpenPopup(contexts.game.uIMouseHoveredEntity);
            }
        }
        else if (@event.IsActionReleased("ui_cancel"))
        {
            AcceptEvent();
            ClickOnOpenMenuButton();
        }
        else if (@event.IsActionReleased("ui_hero_deck"))
        {
            AcceptEvent();
            OpenDrawPileHero();
        }
        else if (@event.IsActionReleased("ui_monster_deck"))
        {
            AcceptEvent();
            OpenDrawPileEnemy();
        }
    }

    public override void _Notification(int what)
    {
        // A window close request opens the menu instead of quitting at once.
        if (what == MainLoop.NotificationWmQuitRequest)
        {
            ClickOnOpenMenuButton();
        }
    }

    public override void _PhysicsProcess(float delta)
    {
        try
        {
            fixedSystems.Execute();
            fixedSystems.Cleanup();
        }
        catch (Exception e)
        {
            O11YHelper.Notify(this, e);
        }
    }

    public override void _Process(float delta)
    {
        try
        {
            UpdateInvariantsAndUILayout();

            cardFocusHelperOnBoard.Update();
            cardFocusHelperGear.Update();
            cardFocusHelperElsewhere.Update();

            // UndoStateProbablyExists is used here to skip a save-file check every frame; the real
            // check happens in ClickOnUndoButton.
            undoButton.SetDisabledAndNotFocusable(!UndoService.UndoStateProbablyExists || !UndoService.UndoAllowed(contexts.game));

            // Gold already counted in collectedGold but still flying as a projectile is held back,
            // so the indicator only ticks up when each coin lands. With 12 collected and 3 in
            // flight, it shows 9.
            var projectilesToGold = contexts.game.GetGroup(GameMatcher.Projectile).AsEnumerable().Where(e => e.projectile.type == ProjectileType.EmeraldCollect).Count();
            var currentGold = contexts.game.collectedGold.value - projectilesToGold;
            goldIndicator.Set(currentGold);

            // Keys in flight are held back the same way as gold, so the counter rises as each key
            // arrives.
            var projectilesToKey = contexts.game.GetGroup(GameMatcher.Projectile).AsEnumerable().Where(e => e.projectile.type == ProjectileType.Key).Count();
            var currentKeys = contexts.game.collectedKeys.value - projectilesToKey;
            keyIndicator.Set(currentKeys);

            var numBossPhases = 0;
            var isBelowMezzanine = false;
            if (gameState is DungeonRunState drs)
            {
                numBossPhases = DungeonRunBuilder.NumBossPhasesOnFloor(drs);
                isBelowMezzanine = drs.OnMezzanine;
            }

            // The winged key progress is frozen while a winged key projectile is in flight, so the
            // bar does not jump before the animation lands.
            if (contexts.game.GetGroup(GameMatcher.Projectile).AsEnumerable().Where(e => e.projectile.type == ProjectileType.WingedKey).Count() <= 0)
            {
                if (numBossPhases > 0)
                {
                    var boss = GameStateService.HasAliveBoss(contexts.game);
                    // With no living boss, all phases count as done. With 3 phases and a boss in
                    // phase 1, the progress is 3 - 1 = 2 of 3.
                    var nb = boss != null ? ((IBossPhaseEntity)boss).bossPhase.phase : numBossPhases;
                    wingedKeyIndicator.SetProgress(numBossPhases - nb, numBossPhases);
                }
                else
                {
                    var alive = contexts.game._GetAliveEnemyCards().Count;
                    // The total never drops below the number of monsters at the start of the
                    // floor, so cards added mid-run can raise it but defeats do not shrink it.
                    var atLeast = Math.Max(alive, numMonstersToDefeatAtStart);
                    wingedKeyIndicator.SetProgress(alive, atLeast);
                }
            }

            var hasBossDieProjectiles = contexts.game.GetGroup(GameMatcher.Projectile).AsEnumerable().Where(e => e.projectile.type == ProjectileType.Objective).Any();
            // The indicator is hidden on a mezzanine and when there is nothing to defeat. After
            // the floor is won it stays visible only until the boss-death projectiles finish or
            // the winged key is spent.
            wingedKeyIndicator.Visible = !isBelowMezzanine && numMonstersToDefeatAtStart > 0 && (!contexts.game.isFloorWon || (!hasBossDieProjectiles && !contexts.game.SpentWingedKey));

            dynamicSystems.Execute();
            dynamicSystems.Cleanup();

            GifUtils.Process(this, delta);
        }
        catch (Exception e)
        {
            O11YHelper.Notify(this, e);
        }
    }

    private void UpdateInvariantsAndUILayout()
    {
        // Layout is recomputed only when the combined hash of the screen layout and the trinkets
        // size changes; a change arms five more passes so controls sized in later frames still get
        // placed.
        var newHash = HashCode.Combine(Hash, trinkets.RectSize);
        if (newHash != hash)
        {
            // Five passes let controls whose RectSize only settles after a frame or two be
            // repositioned with their final size.
            uiUpdate = 5;
            hash = newHash;
        }
        if (uiUpdate > 0)
        {
            // Anchors the pile by its bottom centre: subtracting half the width and the full
            // height turns that point into the top-left RectPosition.
            drawPileHero.RectPosition = ScreenPositionUtils.CalculateDrawPileBottomCenterPositionScreen(CardArea.HeroDrawPile) + drawPileHero.RectSize * new Vector2(-0.5f, -1.0f);
            drawPileEnemy.RectPosition = ScreenPositionUtils.CalculateDrawPileBottomCenterPositionScreen(CardArea.EnemyDrawPile) + drawPileEnemy.RectSize * new Vector2(-0.5f, -1.0f);
            goldIndicator.RectPosition = ScreenPositionUtils.CalculateGoldIndicatorPositionScreen() - goldIndicator.RectSize / 2f;
            keyIndicator.RectPosition = ScreenPositionUtils.CalculateKeyIndicatorPositionScreen() - keyIndicator.RectSize / 2f;
            wingedKeyIndicator.RectPosition = ScreenPositionUtils.CalculateWingedKeyIndicatorPositionScreen() - wingedKeyIndicator.RectSize / 2f;
            trinkets.RectPosition = ScreenPositionUtils.CalculateTrinketsBottomCenterPositionScreen() + trinkets.RectSize * new Vector2(-0.5f, -1.0f);
            quests.RectPosition = ScreenPositionUtils.CalculateQuestsBottomCenterPositionScreen() + quests.RectSize * new Vector2(-0.5f, -1.0f);
            var bb = GetNode<Godot.Control>("%BoardBorder");
            SceneUtils.SetMarginsAndAnchorsToFullRect(menuPopup);
            SceneUtils.SetMarginsAndAnchorsToFullRect(trinketsPopup);
            SceneUtils.SetMarginsAndAnchorsToFullRect(questsPopup);

            var overlayy = CardSizeScreen.y * 0.9f;
            roomOverlay.RectPosition = new Vector2(bb.RectPosition.x + BoardMarginScreen.L, ScreenPositionUtils.CalculateBoardPositionScreen(BoardLocation.Create(2, 2)).y - overlayy / 2f);
            // The right margin is subtracted as a negative, so it widens the overlay: with a 500
            // px border, L = 10 and R = 10, the width is 500 - 10 + 10 = 500.
            roomOverlay.RectSize = new Vector2(bb.RectSize.x - BoardMarginScreen.L - -BoardMarginScreen.R, overlayy);

            clearedOverlay.RectPosition = new Vector2(bb.RectPosition.x + BoardMarginScreen.L, ScreenPositionUtils.CalculateBoardPositionScreen(BoardLocation.Create(2, 2)).y - overlayy / 2f);
            clearedOverlay.RectSize = new Vector2(bb.RectSize.x - BoardMarginScreen.L - -BoardMarginScreen.R, overlayy);

            floorInfo.RectPosition = ScreenPositionUtils.CalculateFloorInfoPositionScreen() - floorInfo.RectSize / 2;

            menuButton.RectPosition = ScreenPositionUtils.CalculateMenuButtonTopLeftPosition();

            if (PortraitMode)
            {
                trinketsPopup.GetNode<Node>("%Margin").GetParent<Control>().RectMinSize = new Vector2((int)(CardSizeScreen.x * 3.5f), (int)((CardSizeScreen.y * 4.6f)));
                trinketsPopup.GetNode<GridContainer>("%TrinketsContainer").Columns = 4;
                questsPopup.GetNode<Node>("%Margin").GetParent<Control>().RectMinSize = new Vector2((int)(CardSizeScreen.x * 3.5f), (int)((CardSizeScreen.y * 4.6f)));
                questsPopup.GetNode<GridContainer>("%QuestsContainer").Columns = 4;
                roomIndicator.RectPosition = new Vector2(ScreenPositionUtils.CalculateBoardPositionScreen(BoardLocation.Create(2, 2)).x - roomIndicator.RectSize.x / 2, floorInfo.RectPosition.y + floorInfo.RectSize.y + 2 * PixelartScale);
            }
            else
            {
                trinketsPopup.GetNode<Node>("%Margin").GetParent<Control>().RectMinSize = new Vector2((int)(CardSizeScreen.x * 4.5f), (int)((CardSizeScreen.y * 3.2f)));
                trinketsPopup.GetNode<GridContainer>("%TrinketsContainer").Columns = 5;
                questsPopup.GetNode<Node>("%Margin").GetParent<Control>().RectMinSize = new Vector2((int)(CardSizeScreen.x * 4.5f), (int)((CardSizeScreen.y * 3.2f)));
                questsPopup.GetNode<GridContainer>("%QuestsContainer").Columns = 5;
                roomIndicator.RectPosition = new Vector2(ScreenPositionUtils.CalculateRightLandscapeSideboardX() - roomIndicator.RectSize.x / 2, floorInfo.RectPosition.y + floorInfo.RectSize.y + PixelartScale);
            }

            undoButton.RectPosition = ScreenPositionUtils.CalculateUndoButtonTopCenterPosition() - new Vector2(undoButton.RectSize.x / 2, 0f);

            CardGridUtils.SetGridSeparations(trinketsPopup, "%TrinketsContainer", "%Margin", PortraitMode ? 8 : 16);
            CardGridUtils.SetGridSeparations(questsPopup, "%QuestsContainer", "%Margin", PortraitMode ? 8 : 16);

            uiUpdate -= 1;
        }
    }

    public override void _ExitTree()
    {
        if (dynamicSystems != null)
        {
            dynamicSystems.TearDown();
            dynamicSystems.DeactivateReactiveSystems();
        }
        // The dynamic group may be null if _Ready left early because there was no game state.
        MyContextsExtensions.TeardownContextAndSystems(fixedSystems);
    }

    public void OnAnimationTrigger(GameEntity entity, ISet<AnimationTrigger> triggers)
    {
        foreach (var at in triggers)
        {
            if (at.AnimationID == "curtainClose")
            {
                // The ticks value must be an int, as set by ShowInGameSceneActions; the unboxing
                // cast throws for any other type.
                int ticksDuration = (int)at.Parameters["ticks"];
                GetNode<CurtainsNode>("%Curtains").SetTargetOpen(false, ScreenPositionUtils.CalculateBoardPositionScreen(contexts.game.heroEntity.boardLocation.location), ticksDuration, CurtainsNode.Mode.Shutter);
            }
            else if (at.AnimationID == "curtainOpen")
            {
                int ticksDuration = (int)at.Parameters["ticks"];
                GetNode<CurtainsNode>("%Curtains").SetTargetOpen(true, ScreenPositionUtils.CalculateBoardPositionScreen(contexts.game.heroEntity.boardLocation.location), ticksDuration, CurtainsNode.Mode.Shutter);
            }
            else if (at.AnimationID == "heroUnlocked")
            {
                clearedOverlay.SetHeroUnlocked();
            }
            else if (at.AnimationID == "deckUnlocked")
            {
                clearedOverlay.SetDeckUnlocked();
            }
            else if (at.AnimationID == "questStarted")
            {
                clearedOverlay.SetQuestStarted();
            }
            else if (at.AnimationID == "questCompleted")
            {
                clearedOverlay.SetQuestCompleted();
            }
        }
    }

    public void OnRoomStats(GameEntity entity, int numProps, int numDungeon, int numHero)
    {
        if (gameState is DungeonRunState drs)
        {
            var r = contexts.game.room.room;
            var f = contexts.game.floor.floor;
            roomIndicator.SetCurrentRoom(r);
            // Room events in the first ten ticks come from setup or restore, so the overlay and
            // analytics are skipped for them.
            if (contexts.game.ingameTick.tick > 10)
            {
                GodotAnalyticsHelper.RoomEntered(this, f, r, drs.TargetID);
                roomOverlay.SetDungeonRun(contexts.game);
                uiUpdate = 2;
            }
        }
    }

    public void OnAnyRoomCleared(GameEntity entity, int room)
    {
        if (contexts.game.ingameTick.tick > 10)
        {
            var gs = GameStateService.Get();
            if (gs != null)
            {
                if (gs is PuzzleGameState tgs)
                {
                    // The very first tutorial room shows no cleared banner.
                    if (tgs.TargetID == "tutorialKnightA" && tgs.Index == 0)
                    {
                        return;
                    }
                    clearedOverlay.SetRoomCleared();
                    GetNode<SoundManager>("/root/SoundManager").Play("res://assets/Sounds/roomClearedEnh.FG.mp3");
                }
                else if (gs is DungeonRunState drs)
                {
                    if (!drs.OnMezzanine)
                    {
                        // Any living monster means only this room is cleared; no living monster
                        // means the whole floor is.
                        var aliveMonstersLeft = contexts.game._GetAliveEnemyCards().Count > 0;
                        if (aliveMonstersLeft)
                        {
                            clearedOverlay.SetRoomCleared();
                            GetNode<SoundManager>("/root/SoundManager").Play("res://assets/Sounds/roomClearedEnh.FG.mp3");
                        }
                        else
                        {
                            clearedOverlay.SetFloorCleared();
                            GetNode<SoundManager>("/root/SoundManager").Play("res://assets/Sounds/580310__colorscrimsontears__fanfare-2-rpg.mp3");
                        }
                    }
                }
            }
        }
    }
}
