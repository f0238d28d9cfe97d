/*
 * Runs a level editor for custom levels, built on Godot controls and Entitas systems. `_Ready`
 * wires the scene nodes and builds one system chain that creates a scene node for each
 * board-location entity and each board card entity. It creates a stone location entity for every
 * board position, fills the card selector, and loads cards from a `PlayCustomLevelGameState` when
 * one is active. Node signals queue mouse events into `uiHoverSystem`, and `HandleUIInputSystem`
 * turns a pressed board entity into either opening the selector or selecting a card. The selected
 * card drives the edit buttons, and board contents become semicolon-joined strings for the
 * clipboard or a game state for play.
 */
using Entitas;
using Godot;
using System;
using System.Linq;
using CardStuff.Card;
using System.Collections.Generic;
using CardStuff.Base.Card;
using CardStuff.Base;
using static CardStuff.Utils.SignalUtils;
using CardStuff.Utils;
using CardStuff.Nodes;
using Base.Board;
using Core.Card;
using Base.Card;
using Base.Utils;
using CardStuff.System;
using Core.System.Input;
using Core;
using CardStuff;
using CardStuff.Service;

public class LeveleditorScene : Control
{
    /// <summary>
    /// Executed and cleaned up on every physics tick, and once more at the end of `_Ready`; torn
    /// down in `_ExitTree`.
    /// </summary>
    private Entitas.Systems fixedSystems;

    private Contexts contexts;
    /// <summary>
    /// Every node signal handler below queues its mouse event here. It is the first system added to
    /// `fixedSystems`, ahead of `HandleUIInputSystem`.
    /// </summary>
    private Core.System.Input.UIInputSystem uiHoverSystem;

    private HeaderFancyNode floorInfo;
    private Button menuButton;
    private Control boardLocationsNode;
    private PopupPanel menuPopup;

    private CardSelectorNode cardSelector;
    private CardFocusHelper cardFocusHelperRightClick;
    
    /// <summary>
    /// Target position for the next card picked in the selector. It is set by a click on an empty
    /// location or by the change button before the selector opens.
    /// </summary>
    private BoardLocation chosenBoardLocation;
    /// <summary>
    /// The card whose `isCurrentUIAction` flag is set, or null. The change, delete, upgrade and
    /// downgrade buttons act on it.
    /// </summary>
    private GameEntity selectedCard;

    /// <summary>
    /// Shown by the room indicator on every `_Process` call and passed into the game state when
    /// Play is pressed.
    /// </summary>
    private string levelName;

    private Button changeCardButton;
    private Button deleteCardButton;
    private Button upgradeCardButton;
    private Button downgradeCardButton;
    
    public override void _Ready()
    {
        // Both packed scenes are captured by the linking lambdas below and instanced once per
        // linked entity.
        PackedScene boardLocationScene = (PackedScene)GD.Load("res://scenes/board_location.tscn");
        PackedScene cardScene = (PackedScene)GD.Load("res://scenes/card.tscn");

        Portraits.Load();

        contexts = Contexts.sharedInstance;

        var language = OptionsService.GetOrDefault().Language;
        VisualServer.SetDefaultClearColor(LevelClearColor.GetDefault());
        uiHoverSystem = new Core.System.Input.UIInputSystem(contexts);

        // The `%` prefix looks nodes up by scene-unique name. These fields must be filled before
        // the `Connect` calls and layout code below use them.
        boardLocationsNode = GetNode<Control>("%BoardLocations");
        menuPopup = GetNode<PopupPanel>("%MenuPopup");
        menuButton = GetNode<Button>("%MenuButton");
        floorInfo = GetNode<HeaderFancyNode>("%FloorInfo");
        cardSelector = GetNode<CardSelectorNode>("%CardSelector");

        this.changeCardButton = GetNode<Button>("%ChangeCardButton");
        this.deleteCardButton = GetNode<Button>("%DeleteCardButton");
        upgradeCardButton = GetNode<Button>("%UpgradeCardButton");
        downgradeCardButton = GetNode<Button>("%DowngradeCardButton");

        changeCardButton.Connect("pressed", this, nameof(ClickOnChangeCardButton));
        deleteCardButton.Connect("pressed", this, nameof(ClickOnDeleteCardButton));
        upgradeCardButton.Connect("pressed", this, nameof(ClickOnUpgradeCardButton));
        downgradeCardButton.Connect("pressed", this, nameof(ClickOnDowngradeCardButton));
        menuButton.Connect("pressed", this, nameof(ClickOnOpenMenuButton));
        GetNode<Button>("%Exit").Connect("pressed", this, nameof(ClickOnExit));
        GetNode<Button>("%Continue").Connect("pressed", this, nameof(ClickOnContinueButton));


        menuPopup.GetNode<HeaderFancyNode>("%MenuHeader").Text = "Menu";
        menuPopup.GetNode<Label>("%MenuSubLabel").Text = "";
        menuPopup.GetNode<HeaderFancyNode>("%MenuHeader").SetBannerBGFromGameType(GameType.Level);

        floorInfo.Text = "Create";
        floorInfo.SetBannerBGFromGameType(GameType.Level);

        GetNode<Button>("%CopyToClipboardButton").Connect("pressed", this, nameof(ClickOnCopyToClipboardButton));
        GetNode<Button>("%PasteFromClipboardButton").Connect("pressed", this, nameof(ClickOnPasteFromClipboardButton));
        GetNode<Button>("%PlayButton").Connect("pressed", this, nameof(ClickOnPlayButton));
        GetNode<Button>("%ChangeNameButton").Connect("pressed", this, nameof(ClickOnChangeNameButton));

        GetNode<Button>("%CopyToClipboardButton").Visible = !Invariants.IsMobile();
        GetNode<Button>("%PasteFromClipboardButton").Visible = !Invariants.IsMobile();

        // Board cards are bound to this helper as their nodes are created. It is updated every
        // frame and opened by the `ui_inspect` action.
        cardFocusHelperRightClick = new CardFocusHelper(this, CardFocusHelper.EnteringMode.RightClickOrLongTap);


        // Factory called for each board-location entity. The entity is wrapped in `W` and bound as
        // an extra signal argument, so each handler gets it back through `w.r` and casts it to
        // `GameEntity`.
        var linkingBoardLocationSystem = new LinkingBoardLocationSystem(contexts, (e) =>
        {
            var obj = boardLocationScene.Instance<BoardLocationNode>();
            boardLocationsNode.AddChild(obj);
            obj.Link(e, contexts.game);

            obj.GetNode<Control>("%InputCatcher").Connect("mouse_entered", this, nameof(MouseEnteredOnBoardLocation), BindParams(new W(e)));
            obj.GetNode<Control>("%InputCatcher").Connect("mouse_exited", this, nameof(MouseExitedOnBoardLocation), BindParams(new W(e)));
            obj.GetNode<Control>("%InputCatcher").Connect("gui_input", this, nameof(InputOnBoardLocation), BindParams(new W(e)));

            return obj;
        });

        // Factory for board card nodes. The `gui_input` binding also passes the node itself, which
        // is why `InputOnCardInPlayArea` takes three parameters. The node is parented under
        // `%Cards`, the same control that `CardDrawReorderSystem` receives.
        var linkingCardOnPlayAreaSystem = new LinkingCardOnPlayAreaSystem(contexts, (e) =>
        {
            var obj = cardScene.Instance<CardNode>();
            obj.ForceGreyedOut = false;
            obj.Link(e, contexts.game);

            obj.GetNode<Control>("%InputCatcher").Connect("mouse_entered", this, nameof(MouseEnteredOnCardOnBoard), BindParams(new W(e)));
            obj.GetNode<Control>("%InputCatcher").Connect("mouse_exited", this, nameof(MouseExitedOnCardOnBoard), BindParams(new W(e)));
            obj.GetNode<Control>("%InputCatcher").Connect("gui_input", this, nameof(InputOnCardInPlayArea), BindParams(obj, new W(e)));

            cardFocusHelperRightClick.Bind(obj, e);

            GetNode<Control>("%Cards").AddChild(obj);

            return obj;
        });

        // Systems run in the order added: queued input first, then the click handling,
        // positioning, draw order, sound, node linking and events. `DestroyEntitySystem` comes
        // last in each `Execute`.
        fixedSystems = new Entitas.Systems()
            .Add(uiHoverSystem)
            .Add(new HandleUIInputSystem(contexts.game, pressedEntity =>
            {
                // Board cards also carry a board location, so the location-entity check must come
                // first. Otherwise a click on an empty location would fall through to the card
                // branch.
                if (pressedEntity.hasBoardLocationEntity)
                {
                    chosenBoardLocation = pressedEntity.boardLocation.location;
                    OpenCardSelector();
                    return;
                }
                if (pressedEntity.hasCard)
                {
                    SelectCard(pressedEntity);
                }
            }))
            .Add(new StaticCardPositionSystem(contexts))
            .Add(new CardLocationPositionSystem(contexts))
            .Add(new CardDrawReorderSystem(contexts, GetNode<Control>("%Cards")))
            .Add(new SoundTriggerSystem(contexts, GetNode<SoundManager>("/root/SoundManager")))
            .Add(linkingBoardLocationSystem)
            .Add(linkingCardOnPlayAreaSystem)
            .Add(new GameEventSystems(contexts))
            .Add(new AnimationTriggerSystem(contexts))
            .Add(new DestroyEntitySystem(contexts));

        fixedSystems.Initialize();

        // ID creators are set up for each context before the location and card entities below are
        // created.
        ContextIDCreator<GameEntity, GameContext>.Setup(contexts.game);
        ContextIDCreator<SimEntity, SimContext>.Setup(contexts.sim);
        ContextIDCreator<InputEntity, InputContext>.Setup(contexts.input);

        // One stone location entity per position from `BoardUtils.GetAll`. Their nodes are created
        // by the linking system on the next `Execute`.
        foreach (var a in BoardUtils.GetAll())
            CardUtils.CreateBoardLocation(contexts.game, a, BoardLocationEntityComponent.Type.Stone);


        FillCardSelector();

        // Forces a layout pass now, even if the hash check in `UpdateInvariantsAndUILayout` finds
        // no change.
        uiUpdate = 2;
        UpdateInvariantsAndUILayout();

        // An active custom level is reloaded flipped and with hero flags cleared. Nothing is
        // destroyed first because the board is still empty here. Otherwise a random name is
        // generated and cut to its first 25 characters.
        if (GameStateService.Get() is PlayCustomLevelGameState sr)
        {
            CreateCardsOnBoard(sr.CardsOnBoard, false, true, true, contexts.game);
            levelName = sr.Name;
        }
        else
        {
            levelName = Base.Utils.NameGen.RandomRoomNameGenerator.Generate(new System.Random().Next()).Substr(0, 25);
        }

        GetNode<CurtainsNode>("%Curtains").SetTargetOpen(true, Invariants.SizeScreen / 2, 30, CurtainsNode.Mode.Shutter);
        // One immediate tick links the nodes for all entities created above before the first
        // frame.
        fixedSystems.Execute();
        fixedSystems.Cleanup();

        // The submission popup appears only while the flag is set and the level has no released
        // ID. The flag is cleared after showing it, so it appears once.
        if (TmpLeveleditorSceneData.AskForSubmission)
        {
            if (GameStateService.Get() is PlayCustomLevelGameState gs && gs.ReleasedLevelID == null)
            {
                CardStuff.Scene.LevelSubmitPopupScene popup = ResourceLoader.Load<PackedScene>("res://scenes/level_submit_popup.tscn").Instance< CardStuff.Scene.LevelSubmitPopupScene>();
                AddChild(popup);
                popup.Link(gs, this);
                popup.PopupExclusive = true;
                popup.PopupCentered();
                VisualServer.CanvasItemSetZIndex(popup.GetCanvasItem(), 100);

                TmpLeveleditorSceneData.AskForSubmission = false;
            }
        }

        // `selectedCard` is still null here, so all four card buttons start disabled.
        UpdateCardButtons();
    }

    private void FillCardSelector()
    {
        // Pool is gear, trinket, hero and enemy cards plus every prop, minus three named IDs and
        // any ID whose base starts with "room". `lockedDoor` is concatenated after those filters,
        // so the exclusions never apply to it.
        var activeCardsPool = CardRepository.GearCards.Keys
                                .Concat(CardRepository.TrinketCards.Keys)
                                .Concat(CardRepository.HeroCards.Keys)
                                .Concat(CardRepository.EnemyCards.Keys)
        .Concat(CardRepository.GetAllCardIDs().Where(c => CardUtils.GetCardType(c) == CardType.Prop))
                                .Where(c => !new string[] { "unidentifiedLoot", "deckInventory", "lostSword" }.Contains(c.BaseID))
                                .Where(c => !c.BaseID.StartsWith("room"))
                                .Concat(CardRepository.GetAllCardIDs().Where(c => c.BaseID == "lockedDoor"))
        ;
        // Only base-quality entries (`QualityModifier` 0) are offered, in natural order. Upgrades
        // are applied later through the upgrade button.
        foreach (var rawCard in CardUtils.InNaturalOrder(
            activeCardsPool.Where(id => id.QualityModifier == 0)))
        {
            var cardBehavior = CardRepository.GenerateCardBehaviorFromData(rawCard);
            var c = CardUtils.CreateCard(Contexts.sharedInstance.game, rawCard);
            c.isHero = false;
            c.isCardFlipped = true;
            // Selector cards live in the Choose area, flipped, so they are kept apart from board
            // cards.
            c.ReplaceCardArea(CardArea.Choose);
        }
        // Populate is called after the Choose-area entities exist, since it reads them from the
        // game context.
        cardSelector.Populate(contexts.game);
    }

    private void MouseEnteredOnCardOnBoard(CardStuff.Utils.W w)
    {
        uiHoverSystem.QueueMouseInputEvent(new MyMouseEnteredEvent((GameEntity)w.r));
    }
    private void MouseExitedOnCardOnBoard(CardStuff.Utils.W w)
    {
        uiHoverSystem.QueueMouseInputEvent(new MyMouseExitedEvent((GameEntity)w.r));
    }
    /// <summary>
    /// Unlike `InputOnBoardLocation`, this does not check `mb.Pressed`, so both the press and the
    /// release of the left button queue a click.
    /// </summary>
    private void InputOnCardInPlayArea(InputEvent ie, CardNode node, W w)
    {
        if (ie is InputEventMouseButton mb && mb.ButtonIndex == (int)ButtonList.Left)
        {
            uiHoverSystem.QueueMouseInputEvent(new MyMouseClickedEvent((GameEntity)w.r));
        }
    }

    private void MouseEnteredOnBoardLocation(CardStuff.Utils.W w)
    {
        uiHoverSystem.QueueMouseInputEvent(new MyMouseEnteredEvent((GameEntity)w.r));
    }

    private void MouseExitedOnBoardLocation(CardStuff.Utils.W w)
    {
        uiHoverSystem.QueueMouseInputEvent(new MyMouseExitedEvent((GameEntity)w.r));
    }

    private void InputOnBoardLocation(InputEvent ie, CardStuff.Utils.W w)
    {
        // Only the release of the left button counts as a click on a location.
        if (ie is InputEventMouseButton mb && mb.ButtonIndex == (int)ButtonList.Left && mb.Pressed == false)
        {
            uiHoverSystem.QueueMouseInputEvent(new MyMouseClickedEvent((GameEntity)w.r));
        }
    }

    private void OpenCardSelector()
    {
        // The callback places the picked card at `chosenBoardLocation`, flipped and with its hero
        // flag cleared, then selects it. Its node is linked on the next physics tick.
        cardSelector.Open((cardID) =>
        {
            var cardEntity = CreateCardOnBoard(cardID, chosenBoardLocation, true, true, contexts.game);

            cardSelector.Hide();

            SelectCard(cardEntity);
        });
    }

    private void ClickOnExit()
    {
        GetTree().ChangeScene("res://scenes/level_browser.tscn");
    }
    /// <summary>
    /// Lazy iterator in row-major order, yielding one entry per position; an empty position yields
    /// a default `CardDataID`. Cards already marked destroyed are skipped. Each enumeration
    /// re-queries the context.
    /// </summary>
    private IEnumerable<CardDataID> CollectCardsFromBoard()
    {
        for (int row = 0; row < Invariants.BoardRows; row++)
        {
            for (int column = 0; column < Invariants.BoardColumns; column++)
            {
                IGameOrSimEntity maybeEntity = contexts.game
                    ._GetCardsWithBoardLocation(BoardLocation.Create(row, column))
                    .FirstOrDefault(c => c.isDestroyed == false);
                if (maybeEntity != null)
                {
                    var entity = maybeEntity;
                    var cardData = entity.card.data;

                    yield return cardData;
                }
                else
                {
                    yield return new CardDataID();
                }
            }
        }
    }

    private string BuildShareURL(string level)
    {
        try
        {
            // On a web export this reads the page's protocol, host and path through JavaScript and
            // appends the level as the `custom` query value. If the call throws, the bare level
            // string is returned instead.
            var url = ((string)JavaScript.Eval(@"
			    var url_string = window.location.href;
			    var url = new URL(url_string);
			    var base = url.protocol + '//' + url.host + location.pathname;
                base;
		        "
            )) + "?custom=" + level + "&";
            return url;
        }
        catch
        {
            return level;
        }
    }

    private void ClickOnCopyToClipboardButton()
    {
        // Empty positions become empty strings, so the joined text always has one entry per
        // position. For example, card, empty, card gives "A;;B".
        var cards = new List<string>();
        foreach (var card in CollectCardsFromBoard())
        {
            if (card == default)
                cards.Add("");
            else
                cards.Add(card.ToString());
        }
        string s = string.Join(";", cards);

        OS.Clipboard = BuildShareURL(s);
    }

    private void ClickOnChangeNameButton()
    {
        CardStuff.Scene.LevelNamePopupScene popup = ResourceLoader.Load<PackedScene>("res://scenes/level_name_popup.tscn").Instance<CardStuff.Scene.LevelNamePopupScene>();
        AddChild(popup);
        // The callback only updates `levelName`; the room indicator picks up the new text on the
        // next `_Process`.
        popup.Link(levelName, newName =>
        {
            levelName = newName;
        }, this);
        popup.PopupExclusive = true;
        popup.PopupCentered();
        VisualServer.CanvasItemSetZIndex(popup.GetCanvasItem(), 100);
    }

    public static CardDataID[] ParseLevelContentFromRawString(string s)
    {
        // Splits on ";" keeping empty entries, and requires exactly 25 of them. An entry that
        // fails to parse, or names a card the repository does not know, rejects the whole string
        // with null.
        var splitted = s.Split(";", true);
        if (splitted.Length != 25)
            return null;
        var values = new CardDataID[25];
        for (int column = 0; column < Invariants.BoardColumns; column++)
        {
            for (int row = 0; row < Invariants.BoardRows; row++)
            {
                // Index is `column + row * BoardColumns`, the same order `CollectCardsFromBoard`
                // yields. For example, row 1, column 2 reads entry `2 + BoardColumns`.
                var entry = splitted[column + row * Invariants.BoardColumns];
                if (entry == "")
                {
                    values[column + row * Invariants.BoardColumns] = new CardDataID();
                    continue;
                }
                if (!CardDataID.TryParseFromString(entry, out CardDataID cardDataID))
                    return null;

                if (!CardRepository.DoesCardExists(cardDataID))
                    return null;

                values[column + row * Invariants.BoardColumns] = cardDataID;
            }
        }

        return values;
    }

    public static CardDataID[] ParseLevelContentFromString(string s)
    {
        try
        {
            // Takes the text after "custom=" up to the next "&" in a share URL. With no match, the
            // thrown exception sends the whole input to the raw parser. A matched value that
            // parses to null is returned as null, with no fallback.
            var rgx = new System.Text.RegularExpressions.Regex(@"custom=([^&]*)");
            var match = rgx.Match(s);
            if (match.Success)
            {
                return ParseLevelContentFromRawString(match.Groups[1].Value);
            }
            else
                throw new Exception();
        }
        catch
        {
            return ParseLevelContentFromRawString(s);
        }
    }

    private void ClickOnPasteFromClipboardButton()
    {
        // Invalid clipboard text leaves the board unchanged.
        var maybeCards = ParseLevelContentFromString(OS.Clipboard);
        if (maybeCards == null)
            return;

        // Existing board cards are marked destroyed before the pasted ones are created.
        CreateCardsOnBoard(maybeCards, true, true, true, contexts.game);
    }

    private static GameEntity CreateCardOnBoard(CardDataID cardID, BoardLocation location, bool flip, bool applyNoHeroHack, GameContext context)
    {
        var cardEntity = CardUtils.CreateCard(context, cardID);
        // Clearing `isHero` keeps hero cards inert on the editor board, the same as the selector
        // cards.
        if (applyNoHeroHack)
            cardEntity.isHero = false;
        cardEntity.AddCardArea(CardArea.Board);
        cardEntity.AddBoardLocation(location);
        if (flip)
            cardEntity.isCardFlipped = true;

        return (GameEntity)cardEntity;
    }

    /// <summary>
    /// `cards` is indexed `column + row * BoardColumns`, and default entries are skipped.
    /// Destroying only sets the `isDestroyed` flag; the old entities stay in the context until the
    /// systems process them.
    /// </summary>
    public static void CreateCardsOnBoard(CardDataID[] cards, bool destroyBefore, bool flipAllCards, bool applyNoHeroHack, GameContext context)
    {
        if (destroyBefore)
        {
            foreach (var c in context._GetCardsWithCardArea(CardArea.Board))
                c.isDestroyed = true;
        }

        for (int column = 0; column < Invariants.BoardColumns; column++)
        {
            for (int row = 0; row < Invariants.BoardRows; row++)
            {
                var cardID = cards[column + row * Invariants.BoardColumns];
                if (cardID != default)
                    CreateCardOnBoard(cardID, BoardLocation.Create(row, column), flipAllCards, applyNoHeroHack, context);
            }
        }
    }

    private void ClickOnPlayButton()
    {
        var cards = CollectCardsFromBoard();
        // Play starts only when exactly one hero-type card is on the board; zero or several heroes
        // do nothing.
        var items = cards.Where(c => c != default && CardUtils.GetCardType(c) == CardType.Hero).ToArray();
        if (items.Length != 1)
            return;

        var heroID = items[0].BaseID;

        // The game state gets every position in board order, empties included. Any saved
        // `GameType.Level` game is then deleted before switching to the root scene.
        GameStateService.SetLevel(
                    new PlayCustomLevelGameState(cards.ToArray(), heroID, levelName)
                );
        CardStuff.Service.SaveSystem.DeleteSave(GameType.Level);

        GetTree().ChangeScene("res://scenes/root.tscn");
    }

    private void ClickOnOpenMenuButton()
    {
        menuPopup.PopupExclusive = true;
        menuPopup.Popup_();
        VisualServer.CanvasItemSetZIndex(menuPopup.GetCanvasItem(), 100);
    }

    private void ClickOnContinueButton()
    {
        // Hiding is deferred to the idle step instead of happening inside the button's pressed
        // signal.
        CallDeferred(nameof(CloseMenuPopup));
    }

    private void ClickOnDeleteCardButton()
    {
        if (selectedCard != null)
        {
            // The entity is only flagged; the button update disables all four buttons because the
            // selection is now null.
            selectedCard.isDestroyed = true;
            selectedCard = null;
            UpdateCardButtons();
        }
    }

    private void ClickOnChangeCardButton()
    {
        if (selectedCard != null)
        {
            // The location is read before the card is destroyed, so the selector callback places
            // the replacement at the same position.
            chosenBoardLocation = selectedCard.boardLocation.location;

            selectedCard.isDestroyed = true;
            selectedCard = null;
            UpdateCardButtons();

            OpenCardSelector();
        }
    }

    private void ClickOnUpgradeCardButton()
    {
        if (selectedCard != null)
        {
            // Keeps the base ID and adds one quality step. The range is kept only by
            // `UpdateCardButtons` disabling this button at `MaxUpgrade`.
            selectedCard.ReplaceCard(new CardDataID(selectedCard.card.data.BaseID, selectedCard.card.data.QualityModifier + 1, null));
            UpdateCardButtons();
        }
    }

    private void ClickOnDowngradeCardButton()
    {
        if (selectedCard != null)
        {
            // Subtracts one quality step. The button is disabled at 0, so the value cannot go
            // negative from here.
            selectedCard.ReplaceCard(new CardDataID(selectedCard.card.data.BaseID, selectedCard.card.data.QualityModifier - 1, null));
            UpdateCardButtons();
        }
    }

    private void CloseMenuPopup()
    {
        menuPopup.Hide();
    }

    public override void _UnhandledInput(InputEvent @event)
    {
        // Arrow releases move the hover one position from the hovered board entity. With nothing
        // hovered they start from the entity at (2,2), and the event is accepted even when nothing
        // moves.
        if ((@event.IsActionReleased("ui_left")
            || @event.IsActionReleased("ui_right")
            || @event.IsActionReleased("ui_up")
            || @event.IsActionReleased("ui_down")))
        {
            GameEntity hovered = null;
            if (contexts.game.uIMouseHoveredEntity != null && contexts.game.uIMouseHoveredEntity.hasBoardLocation)
            {
                hovered = contexts.game.uIMouseHoveredEntity;
            }
            else
            {
                hovered = (GameEntity)contexts.game._GetBoardLocationEntity(BoardLocation.Create(2, 2));
            }

            if (hovered != null)
            {
                var loc = hovered.boardLocation.location;

                // East is only a default. Exactly one of the checks below matches the released
                // action.
                BoardDirection dir = BoardDirection.East;
                if (@event.IsActionReleased("ui_left"))
                    dir = BoardDirection.West;
                if (@event.IsActionReleased("ui_right"))
                    dir = BoardDirection.East;
                if (@event.IsActionReleased("ui_up"))
                    dir = BoardDirection.North;
                if (@event.IsActionReleased("ui_down"))
                    dir = BoardDirection.South;

                // An off-board target (`BoardUtils.IsValid` false) leaves the hover where it is.
                var targetLoc = loc + dir;

                if (BoardUtils.IsValid(targetLoc))
                {
                    var locationEntities = contexts.game._GetEntitiesWithBoardLocation(targetLoc);

                    // A card at the target takes the hover; otherwise the first entity at that
                    // position gets it, normally the location entity.
                    var cardEntity = locationEntities.FirstOrDefault((c) => c.hasCard);
                    if (cardEntity != null)
                    {
                        uiHoverSystem.QueueMouseInputEvent(new MyMouseEnteredEvent(cardEntity as GameEntity));
                    }
                    else
                    {
                        uiHoverSystem.QueueMouseInputEvent(new MyMouseEnteredEvent(locationEntities.FirstOrDefault() as GameEntity));
                    }
                }
            }

            AcceptEvent();
        }
        else if (@event.IsActionReleased("ui_accept"))
        {
            // Accept clicks the hovered entity only if it has a board location, matching what
            // `HandleUIInputSystem` acts on.
            if (contexts.game.uIMouseHoveredEntity != null && contexts.game.uIMouseHoveredEntity.hasBoardLocation)
            {
                uiHoverSystem.QueueMouseInputEvent(new MyMouseClickedEvent(contexts.game.uIMouseHoveredEntity));
            }

            AcceptEvent();
        }
        else if (@event is InputEventKey && !((InputEventKey)@event).Pressed)
        {
            // F2 and F5 work only in debug builds. F12 screenshot failures are swallowed, and
            // Ctrl+C or Ctrl+V run the clipboard buttons.
            if (((InputEventKey)@event).Scancode == (int)KeyList.F2 && OS.IsDebugBuild())
            {
                SceneUtils.PrintAllObjects(this);
            }
            if (((InputEventKey)@event).Scancode == (int)KeyList.F5 && OS.IsDebugBuild())
            {
                GetTree().ReloadCurrentScene();
            }
            if (((InputEventKey)@event).Scancode == (int)KeyList.F12)
            {
                try
                {
                    ScreenshotUtils.Save(this, true);
                }
                catch (Exception)
                {
                }
            }

            if (((InputEventKey)@event).Scancode == (int)KeyList.C && ((InputEventKey)@event).Control)
            {
                ClickOnCopyToClipboardButton();
            }
            if (((InputEventKey)@event).Scancode == (int)KeyList.V && ((InputEventKey)@event).Control)
            {
                ClickOnPasteFromClipboardButton();
            }
        }

        // Separate from the chain above, so one event can be handled by both. Inspect opens the
        // focus popup only for a hovered card in the Board area.
        if ((@event.IsActionReleased("ui_inspect")))
        {
            if ((contexts.game.uIMouseHoveredEntity != null && contexts.game.uIMouseHoveredEntity.hasCard && contexts.game.uIMouseHoveredEntity.hasCardArea && contexts.game.uIMouseHoveredEntity.cardArea.Area == CardArea.Board))
            {
                AcceptEvent();
                cardFocusHelperRightClick.OpenPopup(contexts.game.uIMouseHoveredEntity);
            }
        }
        else if (@event.IsActionReleased("ui_cancel"))
        {
            AcceptEvent();
            ClickOnOpenMenuButton();
        }
    }

    public override void _Notification(int what)
    {
        switch (what)
        {
            // The platform back request opens the in-game menu, just as `ui_cancel` does.
            case MainLoop.NotificationWmGoBackRequest:
                ClickOnOpenMenuButton();
                break;
        }
    }

    public override void _PhysicsProcess(float delta)
    {
        // Any exception is caught and dropped, and the next physics tick runs the systems again.
        try
        {
            fixedSystems.Execute();
            fixedSystems.Cleanup();
        }
        catch (Exception)
        {

        }
    }

    public override void _Process(float delta)
    {
        try
        {
            // Text is refreshed every frame, so a renamed level shows without any further call.
            GetNode<RoomIndicatorNode>("%RoomIndicator").SetText(levelName, true);

            UpdateInvariantsAndUILayout();
            cardFocusHelperRightClick.Update();
        }
        catch (Exception)
        {

        }
    }

    /// <summary>
    /// `hash` combines `Invariants.Hash` with the room indicator width. A change sets `uiUpdate` to
    /// 4, so the next four calls each redo the layout and decrement it.
    /// </summary>
    int hash = 0;
    int uiUpdate = 0;

    private void UpdateInvariantsAndUILayout()
    {
        var roomIndicator = GetNode<RoomIndicatorNode>("%RoomIndicator");

        // This local `hash` shadows the field, which is compared and stored through `this.hash`.
        var hash = HashCode.Combine(Invariants.Hash, roomIndicator.RectSize.x);
        if (this.hash != hash)
        {
            uiUpdate = 4;
            this.hash = hash;
        }

        if (uiUpdate > 0)
        {
            SceneUtils.SetMarginsAndAnchorsToFullRect(menuPopup);

            floorInfo.RectPosition = ScreenPositionUtils.CalculateFloorInfoPositionScreen() - floorInfo.RectSize / 2;

            if (Invariants.PortraitMode)
            {
                // In portrait, the indicator is centered on the x of board position (0,2), 2
                // pixel-art units below the floor banner. The rename button sits 3 units below the
                // indicator.
                roomIndicator.RectPosition = new Vector2(ScreenPositionUtils.CalculateBoardPositionScreen(BoardLocation.Create(0, 2)).x - roomIndicator.RectSize.x / 2, floorInfo.RectPosition.y + floorInfo.RectSize.y + 2 * Invariants.PixelartScale);
                GetNode<Button>("%ChangeNameButton").RectPosition = new Vector2(ScreenPositionUtils.CalculateBoardPositionScreen(BoardLocation.Create(0, 2)).x - GetNode<Button>("%ChangeNameButton").RectSize.x / 2, roomIndicator.RectPosition.y + roomIndicator.RectSize.y + 3 * Invariants.PixelartScale);           }
            else
            {
                // In landscape, both are centered on the right sideboard x instead, with a 1-unit
                // gap under the banner.
                roomIndicator.RectPosition = new Vector2(ScreenPositionUtils.CalculateRightLandscapeSideboardX() - roomIndicator.RectSize.x / 2, floorInfo.RectPosition.y + floorInfo.RectSize.y + 1 * Invariants.PixelartScale);
                GetNode<Button>("%ChangeNameButton").RectPosition = new Vector2(ScreenPositionUtils.CalculateRightLandscapeSideboardX() - GetNode<Button>("%ChangeNameButton").RectSize.x / 2, roomIndicator.RectPosition.y + roomIndicator.RectSize.y + 3 * Invariants.PixelartScale);
            }

            Control cardActions = GetNode<Control>("%CardActions");
            if (Invariants.PortraitMode)
            {
                // 99 columns lays the actions out in one row. Resetting `RectSize` to zero lets
                // the control take its minimum size, and the offset then anchors its bottom-centre
                // on the portrait bottom line.
                cardActions.GetNode<GridContainer>("GridContainer").Columns = 99;
                cardActions.RectSize = new Vector2(0, 0);
                cardActions.RectPosition = new Vector2(Invariants.SizeScreen.x / 2, ScreenPositionUtils.CalculateBottomPortraitY()) - cardActions.RectSize * new Vector2(0.5f, 1f);
            }
            else
            {
                // In landscape the actions stack in one column, with the bottom-left corner 20
                // pixels in from the screen's bottom-left.
                cardActions.GetNode<GridContainer>("GridContainer").Columns = 1;
                cardActions.RectSize = new Vector2(0, 0);
                cardActions.RectPosition = Invariants.SizeScreen * new Vector2(0, 1) + new Vector2(20, -20) + cardActions.RectSize * new Vector2(0, -1);
            }

            Control playButton = GetNode<Control>("%PlayButton");
            if (Invariants.PortraitMode)
            {
                // The Play button's bottom-right corner sits 20 pixels left of the screen edge on
                // the portrait bottom line. In landscape it sits 20 pixels in from the
                // bottom-right corner.
                playButton.RectPosition = new Vector2(Invariants.SizeScreen.x, ScreenPositionUtils.CalculateBottomPortraitY()) - playButton.RectSize * new Vector2(1, 1) - new Vector2(20, 0);
            }
            else
            {
                playButton.RectPosition = Invariants.SizeScreen * new Vector2(1, 1) + new Vector2(-20, -20) + playButton.RectSize * new Vector2(-1, -1);
            }

            uiUpdate--;
        }
    }

    /// <summary>
    /// Clears the highlight flag on the previous card before setting it on the new one, so at most
    /// one card carries it. `newSelectedCard` must not be null.
    /// </summary>
    private void SelectCard(GameEntity newSelectedCard)
    {
        if (selectedCard != null)
        {
            selectedCard.isCurrentUIAction = false;
            selectedCard = null;
        }

        newSelectedCard.isCurrentUIAction = true;
        selectedCard = newSelectedCard;

        UpdateCardButtons();
    }

    private void UpdateCardButtons()
    {
        if (selectedCard == null)
        {
            changeCardButton.Disabled = deleteCardButton.Disabled = upgradeCardButton.Disabled = downgradeCardButton.Disabled = true;
            return;
        }

        changeCardButton.Disabled = deleteCardButton.Disabled = false;

        // Upgrade stays enabled while quality is below `MaxUpgrade`, and downgrade while it is
        // above 0. With `MaxUpgrade` 2 and quality 2, only downgrade is enabled. Cards whose
        // behavior is not upgradeable get both disabled.
        if (CardRepository.GenerateCardBehaviorFromData(selectedCard.card.data) is IUpgradeableCardBehavior upgradeableBehavior)
        {
            upgradeCardButton.Disabled = selectedCard.card.data.QualityModifier >= upgradeableBehavior.MaxUpgrade;
            downgradeCardButton.Disabled = selectedCard.card.data.QualityModifier <= 0;
        }
        else
            upgradeCardButton.Disabled = downgradeCardButton.Disabled = true;
    }
    

    public override void _ExitTree()
    {
        // Tears down the systems and the shared context, which `_Ready` took from
        // `Contexts.sharedInstance`.
        fixedSystems.TeardownContextAndSystems();
    }

    /// <summary>
    /// On each `Execute`, if the touch-pressed flag is set and the pressed entity has a board
    /// location, passes it to the callback from `_Ready`.
    /// </summary>
    private class HandleUIInputSystem : IExecuteSystem
    {
        private readonly GameContext context;
        private readonly Action<GameEntity> clickOnBoard;

        public HandleUIInputSystem(GameContext context, Action<GameEntity> clickOnBoard)
        {
            this.context = context;
            this.clickOnBoard = clickOnBoard;
        }

        public void Execute()
        {
            if (context.isUITouchPressed)
            {
                var pressedEntity = context.uITouchPressedEntity;
                if (pressedEntity != null && pressedEntity.hasBoardLocation)
                {
                    clickOnBoard(pressedEntity);
                }
            }
        }
    }
}
