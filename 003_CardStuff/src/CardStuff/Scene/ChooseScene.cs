/*
 * Runs the pre-run screen for the tower stored in the meta save, where the player picks a hero, a
 * starting deck and a difficulty, then embarks. _Ready filters the eligible heroes, builds an
 * Entitas systems pipeline and creates the stock pile plus hero, enemy and quartermaster entities,
 * then queues a curtain-opening action. _PhysicsProcess runs the systems every frame and re-lays
 * out the controls whenever a size or difficulty hash changes. Button handlers save each choice to
 * the meta save, then call UpdateEmbarkTarget, UpdateHero and UpdateDifficulty, which share the
 * difficulty and ao fields. Embark queues a walk-out sequence that builds the dungeon run and
 * changes scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Action;
using Component;
using Core.Card;
using static Core.Card.CardUtils;
using Entitas;
using Godot;
using CardStuff.Service;
using CardStuff.Utils;
using CardStuff.System;
using Base.Utils;
using Base.Board;
using Base.Card;
using CardStuff.Action;
using CardStuff.Base.Card;
using CardStuff.Nodes;
using CardStuff.Analytics;
using static Base.Utils.StringFormatter;

namespace CardStuff.Scene
{
    class ChooseScene : Control, IAnimationTriggerListener
    {
        /// <summary>
        /// The order here sets the order in which the hero arrows cycle. It also decides the
        /// fallback hero, because index 0 of the filtered list is used when the saved hero cannot
        /// embark.
        /// </summary>
        public static string[] AllHeroClasses = new string[] { "knight", "rogue", "mage" };
        /// <summary>
        /// Built and initialized in _Ready, then executed and cleaned up in _PhysicsProcess, and
        /// torn down in _ExitTree together with the shared contexts.
        /// </summary>
        protected Systems systems;

        private GameEntity hero;
        private GameEntity enemy;
        private GameEntity quartermaster;

        private CardNode heroCard;
        private CardNode enemyCard;
        private CardNode quartermasterCard;
        private Control difficultyControl;

        private CardPileHeroNode drawPileHero;
        private Control heroDeck;

        private CardFocusHelper cardFocusHelper;
        private HeroDeckPopupNode heroDrawPilePopup;

        private RunAccessibilityOptionsPopupNode aoPopup;

        private Contexts contexts;
        /// <summary>
        /// The difficulty shown and used for the run. It starts at the highest unlocked level.
        /// ChangeDifficulty clamps it to zero through that maximum, while the accessibility popup
        /// sets it directly through ClickOnCloseAOPopupButton.
        /// </summary>
        private int difficulty;
        /// <summary>
        /// Null means no custom accessibility options. While it is set, UpdateDifficulty keeps the
        /// up button enabled. Embark falls back to RunAccessibilityOptions.Default when it is still
        /// null.
        /// </summary>
        private RunAccessibilityOptions? ao;
        /// <summary>
        /// Holds only heroes that have an embark target for the selected tower, have that target
        /// unlocked, and are themselves unlocked. It is computed once in _Ready and read by
        /// ChangeHero.
        /// </summary>
        string[] HeroClassesThatCanEmbark;

        /// <summary>
        /// Last combined value of the layout inputs checked in _PhysicsProcess. It starts at zero,
        /// so the first frame that yields any other value triggers a layout pass.
        /// </summary>
        int hash;
        /// <summary>
        /// Count of frames that still need UpdateUI. It is set to 3 on a hash change and
        /// decremented after each pass.
        /// </summary>
        int uiUpdate;
        public override void _Ready()
        {
            // This save state is reused for the whole setup and may be replaced below if the
            // selected hero has to change.
            var saveState = MetaSaveSystem.LoadOrDefault();
            O11YHelper.Breadcrumb(this, "Entering scene choose with target " + saveState.SelectedTargetID + ", hero: " + saveState.SelectedHero);

            contexts = Contexts.sharedInstance;

            var cardScene = GD.Load<PackedScene>("res://scenes/card.tscn");

            heroDrawPilePopup = GetNode<HeroDeckPopupNode>("%HeroDrawPilePopup");
            // Signals are bound by method name as a string, so renaming the handler silently
            // breaks the connection.
            heroDrawPilePopup.GetNode<Button>("%CloseButton").Connect("pressed", this, "ClickOnCloseHeroDrawPilePopupButton");

            aoPopup = GetNode<RunAccessibilityOptionsPopupNode>("%RunAccessibilityOptionsPopup");
            aoPopup.GetNode<Button>("%CloseButton").Connect("pressed", this, "ClickOnCloseAOPopupButton");

            cardFocusHelper = new CardFocusHelper(this);
            VisualServer.SetDefaultClearColor(LevelClearColor.GetFromTargetID(saveState.SelectedTargetID));

            // A hero qualifies only if all three checks pass. For example, a hero whose own unlock
            // is missing is dropped even if the tower is unlocked for them.
            HeroClassesThatCanEmbark = AllHeroClasses.Where(hero => EmbarkTarget.HasEmbarkTarget(hero, saveState.SelectedTargetID) && MetaProgressionService.IsEmbarkTargetUnlocked(saveState, hero, saveState.SelectedTargetID) && MetaProgressionService.IsHeroUnlocked(saveState, hero)).ToArray();
            // If the saved hero cannot embark at this tower, the first eligible hero is saved
            // instead. When no hero qualifies, the scene goes straight to the unlock scene, which
            // continues to the map. The early return then skips all of the setup below.
            if (!MetaProgressionService.IsEmbarkTargetUnlocked(saveState, saveState.SelectedHero, saveState.SelectedTargetID))
            {
                if (HeroClassesThatCanEmbark.Length > 0)
                {
                    saveState = saveState.SetSelectedHero(HeroClassesThatCanEmbark[0]);
                    MetaSaveSystem.Save(saveState);
                }
                else
                {
                    TmpMapSceneData.ComingFromTargetID = saveState.SelectedTargetID;
                    UnlockScene.TmpUnlockSceneData.ContinueWithAfterwards = "map";
                    this.GetTree().ChangeScene("res://scenes/unlock.tscn");
                    return;
                }
            }

            var selectedEmbarkTarget = EmbarkTarget.GetEmbarkTarget(saveState.SelectedHero, saveState.SelectedTargetID);
            // The initial difficulty is the highest one unlocked for this hero and tower, and it
            // is read later by UpdateEmbarkTarget and UpdateHero.
            difficulty = DifficultyUtils.MaxUnlockedDifficulty(saveState, saveState.SelectedHero, saveState.SelectedTargetID);
            difficultyControl = GetNode<Control>("%Difficulty");

            cardFocusHelper = new CardFocusHelper(this);

            // Factory for the node of each card entity that appears in the Choose pile. Every card
            // is forced face up with no selection interaction and made focusable. Its input
            // catcher passes mouse events on, so the hover signals reach MouseEnteredOnCard and
            // MouseExitedOnCard together with the node and the wrapped entity. Each node is
            // parented into the popup's InDeck container, not into this scene.
            var linkSystem = new LinkingCardOnDrawPileSystem(contexts, CardArea.Choose, deferred: false,
                (e) =>
                {
                    var card = cardScene.Instance<CardNode>();
                    card.PositionControlledByEntity = false;
                    card.ForceFlippedUp = true;
                    card.ForceSelectionInteractionType = InteractionType.None;
                    card.FocusMode = Control.FocusModeEnum.All;

                    card.GetNode<Control>("%InputCatcher").MouseFilter = Control.MouseFilterEnum.Pass;
                    card.GetNode<Control>("%InputCatcher").Connect("mouse_entered", this, "MouseEnteredOnCard", SignalUtils.BindParams(new object[] { card, new W(e) }));
                    card.GetNode<Control>("%InputCatcher").Connect("mouse_exited", this, "MouseExitedOnCard", SignalUtils.BindParams(new object[] { card, new W(e) }));

                    cardFocusHelper.Bind(card, e);
                    card.Link(e, contexts.game);

                    heroDrawPilePopup.GetNode<Node>("%InDeck").AddChild(card);
                    return card;
                }
                );

            // Systems run in the order they are added. The link system therefore follows the card
            // pile system, and entity destruction runs last in each Execute pass.
            systems = new Systems()
                .Add(new CardPileSystem(contexts, relyOnCardInPileOrdering: false))
                .Add(new CardStuff.System.SpeechbubbleSystem(contexts.game, GetNode<Control>("%SpeechBubbles")))
                .Add(linkSystem)
                .Add(new ExecuteActionSystem(contexts))
                .Add(new IngameTickSystem(contexts.game))
                .Add(new SoundTriggerSystem(contexts, GetNode<SoundManager>("/root" + "/" + nameof(SoundManager))))
                .Add(new GameEventSystems(contexts))
                .Add(new AnimationTriggerSystem(contexts))
                .Add(new DestroyEntitySystem(contexts));

            // The ID creators are set up before any entity below is created. The queued animation
            // and speech-bubble actions read iD.value from the hero and quartermaster entities.
            systems.Initialize();
            ContextIDCreator<GameEntity, GameContext>.Setup(contexts.game);
            ContextIDCreator<SimEntity, SimContext>.Setup(contexts.sim);
            ContextIDCreator<InputEntity, InputContext>.Setup(contexts.input);
            // Starts the tick counter at zero with an empty UI action queue for this scene's fresh
            // context.
            contexts.game.SetIngameTick(0);
            contexts.game.SetUIActionQueue(new BoardLocation[0]);

            GetNode<Button>("%Embark").Connect("pressed", this, "Embark");
            GetNode<Button>("%BackButton").Connect("pressed", this, "Back");

            // Each button passes a wrapped direction. ChangeHero, ChangeDifficulty and ChangeDeck
            // cast dd.r back to int to step by -1 or +1.
            GetNode<Button>("%LeftButton").Connect("pressed", this, "ChangeHero", SignalUtils.BindParams(new object[] { new W(-1) }));
            GetNode<Button>("%RightButton").Connect("pressed", this, "ChangeHero", SignalUtils.BindParams(new object[] { new W(1) }));
            // With only one eligible hero there is nothing to cycle, so both arrows are hidden.
            GetNode<Button>("%LeftButton").Visible = GetNode<Button>("%RightButton").Visible = HeroClassesThatCanEmbark.Length > 1;
            GetNode<Button>("%DifficultyUpButton").Connect("pressed", this, "ChangeDifficulty", SignalUtils.BindParams(new object[] { new W(1) }));
            GetNode<Button>("%DifficultyDownButton").Connect("pressed", this, "ChangeDifficulty", SignalUtils.BindParams(new object[] { new W(-1) }));
            GetNode<Button>("%LeftDeckButton").Connect("pressed", this, "ChangeDeck", SignalUtils.BindParams(new object[] { new W(-1) }));
            GetNode<Button>("%RightDeckButton").Connect("pressed", this, "ChangeDeck", SignalUtils.BindParams(new object[] { new W(1) }));

            // The stock pile has to exist before the draw pile hero node links to it. First() on
            // the next lines throws if no Choose pile entity is found.
            var stockPile = contexts.game.CreateEntity();
            stockPile.isCardPile = true;
            stockPile.AddCardsInPile(new EntityID[0]);
            stockPile.AddCardArea(CardArea.Choose);

            heroDeck = GetNode<Control>("%HeroDeck");
            drawPileHero = GetNode<CardPileHeroNode>("%DrawPileHero");
            drawPileHero.Link(contexts.game.GetGroup(GameMatcher.CardPile).AsEnumerable().First(e => e.cardArea.Area == CardArea.Choose), contexts.game);
            // Releasing any mouse button over the draw pile opens the deck popup, as handled in
            // InputOnDrawPileHero.
            drawPileHero.GetNode<Control>("%InputCatcher").Connect("gui_input", this, "InputOnDrawPileHero");

            heroCard = GetNode<CardNode>("%HeroCard");
            // UpdateUI places the three display cards itself, so their positions must not follow
            // their entities.
            heroCard.PositionControlledByEntity = false;
            heroCard.ForceFlippedUp = true;

            enemyCard = GetNode<CardNode>("%EnemyCard");
            enemyCard.PositionControlledByEntity = false;
            enemyCard.ForceFlippedUp = true;
            enemyCard.ForcePortraitFlip = true;
            enemyCard.ForceHideMovementIndicator = true;
            // The enemy and quartermaster cards show no description text. The enemy card also
            // hides its movement indicator.
            enemyCard.ForceDescription = "";

            quartermasterCard = GetNode<CardNode>("%QuartermasterCard");
            quartermasterCard.PositionControlledByEntity = false;
            quartermasterCard.ForceFlippedUp = true;
            quartermasterCard.ForcePortraitFlip = true;
            quartermasterCard.ForceDescription = "";

            // The hero starts as a knight with 10 of 10 health, but UpdateHero replaces both right
            // away from the saved hero. Marking it as the hero makes it the context's heroEntity,
            // which the curtain action targets. Registering this scene as listener routes its
            // curtain triggers to OnAnimationTrigger.
            hero = contexts.game.CreateEntity();
            hero.AddHealth(10, 10);
            hero.AddCard(new CardDataID("knight"));
            hero.isCardFlipped = true;
            hero.isHero = true;
            hero.AddAnimationTriggerListener(this);

            enemy = contexts.game.CreateEntity();
            enemy.AddCard(new CardDataID("skeleton"));
            enemy.isCardFlipped = true;
            enemy.isEnemy = true;

            // The quartermaster gets no position here. Embark adds one so that its speech bubbles
            // have an anchor.
            quartermaster = contexts.game.CreateEntity();
            quartermaster.AddCard(new CardDataID("quartermaster"));
            quartermaster.isCardFlipped = true;

            // Only the quartermaster card is linked once. The hero and enemy cards are unlinked
            // and relinked whenever their cards change.
            quartermasterCard.Link(quartermaster, Contexts.sharedInstance.game);

            // UpdateEmbarkTarget and UpdateHero both read the difficulty field set above.
            // UpdateHero passes it to the starting deck builder.
            UpdateEmbarkTarget(saveState);
            UpdateHero(saveState);
            UpdateDifficulty(saveState, difficulty);

            var actions = new List<IActionData>();

            // Curtains
            int curtainTime = 40;
            actions.Add(new SequenceAction(
                new TriggerSoundAction("curtainOpen"),
                new TriggerAnimationAction(contexts.game.heroEntity.iD.value, new AnimationTrigger("curtainOpen", new Dictionary<string, object>
                {
                    {"ticks", curtainTime}
                })),
                new DelayAction(curtainTime)
            ));

            // On the first visit to paltryTower before the quartermaster cutscene has played, the
            // quartermaster and deck chooser stay hidden. Embark then plays the cutscene that
            // introduces them.
            if (saveState.SelectedTargetID == "paltryTower" && !saveState.PlayedQuartermasterIntroCutscene())
            {
                quartermasterCard.Visible = false;
                heroDeck.Visible = false;
            }
            else
            {
                quartermasterCard.Visible = true;
                heroDeck.Visible = true;
            }

            if (saveState.SelectedTargetID == "shiftingTower")
            {
                // The subtitle shows the seed from the same call that Embark uses to build a
                // shiftingTower run.
                GetNode<HeaderFancyNode>("%TargetName").SubTitle = string.Format("{0}", TowerBuilderShifting.CalculateTodaysShiftingTowerSeed());
            }
            else
            {
                GetNode<HeaderFancyNode>("%TargetName").SubTitle = "";
            }

            ActionService.AddAction(contexts.game, contexts.game, new SequenceAction(actions));
            GetNode<Button>("%Embark").GrabFocus();
            // Pushes the back button below the top safe area, for example 20 + 44 = 64 when that
            // margin is 44.
            GetNode<Button>("%BackButton").MarginTop = 20 + Invariants.TopSafeAreaMargin;
        }

        /// <summary>
        /// Brings the hero entity, the hero card and the Choose-area deck in line with the saved
        /// hero and starting deck. Health is reset to that hero's base tower health on every call.
        /// </summary>
        protected void UpdateHero(MetaSaveStateV10 saveState)
        {
            var newHeroHealth = GameStateService.GetHeroBaseHealthForTowers(saveState.SelectedHero);
            hero.ReplaceHealth(newHeroHealth, newHeroHealth);
            var newCardData = new CardDataID(saveState.SelectedHero);
            // A hero without a card counts as a knight, so the wiggle below plays only when the
            // card data really changes.
            var oldCardData = hero.hasCard ? hero.card.data : new CardDataID("knight");
            hero.ReplaceCard(newCardData);

            // The card node is relinked after ReplaceCard so that it rebinds to the entity with
            // its new card.
            heroCard.Unlink();
            heroCard.Link(hero, Contexts.sharedInstance.game);
            if (hero.card.data != oldCardData)
            {
                heroCard.ForceHoverWiggle();
            }

            var deckSelected = saveState.GetSelectedStartingDeck(saveState.SelectedHero);

            // Collects all card entities in the Choose area, which are the current deck cards. The
            // hero, enemy and quartermaster have no CardArea and are not matched.
            var oldHeroCards = Contexts.sharedInstance.game.GetEntities(GameMatcher.AllOf(GameMatcher.Card, GameMatcher.CardArea)).Where(c => c.cardArea.Area == CardArea.Choose).ToArray();
            var newCards = StartingDeckBuilder.Build(saveState.SelectedHero, deckSelected, difficulty).InNaturalOrder().ToArray();
            // Both sides are sorted into natural order, so the comparison ignores order. Old cards
            // [b, a] against new cards [a, b] count as unchanged and are kept, while a length
            // difference is caught before the sort.
            var didDeckChange = oldHeroCards.Length != newCards.Length || !oldHeroCards.Select(e => e.card.data).InNaturalOrder().SequenceEqual(newCards);

            // On a change, the old cards are only flagged as destroyed and are removed later by
            // the systems. The new entities are put in the Choose area face up, and the link
            // system then builds their nodes in the popup.
            if (didDeckChange)
            {
                foreach (var item in oldHeroCards)
                {
                    item.isDestroyed = true;
                }

                foreach (var item in newCards)
                {
                    var card = Core.Card.CardUtils.CreateCard(Contexts.sharedInstance.game, item);
                    card.ReplaceCardArea(CardArea.Choose);
                    card.isCardFlipped = true;
                }
            }

            GetNode<Label>("%HeroDeckName").Text = StartingDeckBuilder.GetDeckName(saveState.SelectedHero, deckSelected);
            var numUnlocked = StartingDeckBuilder.GetNumUnlockedDecks(saveState.SelectedHero, saveState);
            // With one or no unlocked deck, both deck arrows are disabled and taken out of focus.
            GetNode<Button>("%LeftDeckButton").SetDisabledAndNotFocusable(numUnlocked <= 1);
            GetNode<Button>("%RightDeckButton").SetDisabledAndNotFocusable(numUnlocked <= 1);
        }

        /// <summary>
        /// Refreshes the difficulty text, the up and down buttons and the header for the given
        /// difficulty. Because a disabled button cannot keep focus, focus moves to the other
        /// difficulty button.
        /// </summary>
        protected void UpdateDifficulty(MetaSaveStateV10 saveState, int difficulty)
        {
            // Focus is read before the buttons change so that it can be handed over if its button
            // becomes disabled.
            var currentFocus = GetFocusOwner();
            var lang = OptionsService.GetOrDefault().Language;
            GetNode<RichTextLabel>("%DifficultyExplanation").BbcodeText = "[center]" + DifficultyUtils.GetDifficultyExplanation(difficulty, lang) + "[/center]";
            // Up is disabled only at or above the max unlocked difficulty and only when no
            // accessibility options are set. With options active, up stays usable and
            // ChangeDifficulty clears them.
            GetNode<Button>("%DifficultyUpButton").SetDisabledAndNotFocusable(ao == null && difficulty >= DifficultyUtils.MaxUnlockedDifficulty(saveState, saveState.SelectedHero, saveState.SelectedTargetID));
            // Down is never disabled, because stepping below zero opens the accessibility popup
            // instead of lowering the difficulty.
            GetNode<Button>("%DifficultyDownButton").SetDisabledAndNotFocusable(false);
            GetNode<HeaderFancyNode>("%TargetName").DifficultySetting = difficulty;

            if (currentFocus == GetNode<Button>("%DifficultyUpButton") && GetNode<Button>("%DifficultyUpButton").Disabled)
            {
                GetNode<Button>("%DifficultyDownButton").GrabFocus();
            }
            else if (currentFocus == GetNode<Button>("%DifficultyDownButton") && GetNode<Button>("%DifficultyDownButton").Disabled)
            {
                GetNode<Button>("%DifficultyUpButton").GrabFocus();
            }
        }

        /// <summary>
        /// Updates the tower image, background, name banner, floor count, enemy card and highscore
        /// and streak labels for the saved hero, target and current difficulty.
        /// </summary>
        protected void UpdateEmbarkTarget(MetaSaveStateV10 saveState)
        {
            // Beaten status is looked up for the exact hero, tower and difficulty, and it decides
            // whether the highscore and streak labels are shown.
            bool isBeat = saveState.IsBeat(saveState.SelectedHero, saveState.SelectedTargetID, difficulty);
            var selectedEmbarkTarget = EmbarkTarget.GetEmbarkTarget(saveState.SelectedHero, saveState.SelectedTargetID);

            GetNode<TextureRect>("%TowerTop").Visible = true;
            GetNode<TextureRect>("%TargetImage").Texture = CalculateTargetImage(selectedEmbarkTarget);
            // Any target not listed here, such as paltryTower, gets the default background.
            if (saveState.SelectedTargetID == "gatheringTower")
            {
                GetNode<TextureRect>("%TargetImage/BG").Texture = GD.Load<Texture>("res://assets/Textures/towerBG02.png");
            }
            else if (saveState.SelectedTargetID == "desertTower")
            {
                GetNode<TextureRect>("%TargetImage/BG").Texture = GD.Load<Texture>("res://assets/Textures/towerBGSand.png");
            }
            else if (saveState.SelectedTargetID == "cemeteryTower")
            {
                GetNode<TextureRect>("%TargetImage/BG").Texture = GD.Load<Texture>("res://assets/Textures/towerBGCemetery.png");
            }
            else if (saveState.SelectedTargetID == "darkTower")
            {
                GetNode<TextureRect>("%TargetImage/BG").Texture = GD.Load<Texture>("res://assets/Textures/towerBGDark.png");
            }
            else if (saveState.SelectedTargetID == "shiftingTower")
            {
                GetNode<TextureRect>("%TargetImage/BG").Texture = GD.Load<Texture>("res://assets/Textures/towerBGShifting.png");
            }
            else
            {
                GetNode<TextureRect>("%TargetImage/BG").Texture = GD.Load<Texture>("res://assets/Textures/towerBG01.png");
            }

            GetNode<HeaderFancyNode>("%TargetName").Text = TranslationServer.Translate(selectedEmbarkTarget.Name);
            if (saveState.SelectedTargetID == "darkTower")
            {
                GetNode<HeaderFancyNode>("%TargetName").SetBannerBG("bannerPurple");
            }
            else
            {
                GetNode<HeaderFancyNode>("%TargetName").SetBannerBGFromGameType(GameType.DungeonRun);
            }

            GetNode<Label>("%Subtext").Text = StringFormatter.MyFormat(TranslationServer.Translate("{num} Floors"), ("num", DungeonRunBuilder.NumFloors(selectedEmbarkTarget.ID)));

            // The displayed enemy follows the embark target, and the card is relinked to pick up
            // the new card data.
            enemy.ReplaceCard(selectedEmbarkTarget.Enemy);
            enemyCard.Visible = true;

            enemyCard.Unlink();
            enemyCard.Link(enemy, Contexts.sharedInstance.game);
            // The Completed control is hidden on every update, and only highscore and streak
            // visibility follow the beaten status.
            GetNode<Control>("%Completed").Visible = false;
            GetNode<Label>("%Highscore").Visible = isBeat;
            GetNode<Label>("%Streak").Visible = isBeat;
            GetNode<Label>("%Highscore").Text = StringFormatter.MyFormat(TranslationServer.Translate("Highscore: {highscore}"), ("highscore", saveState.GetHighscore(saveState.SelectedTargetID, saveState.SelectedHero, difficulty)));
            GetNode<Label>("%Streak").Text = StringFormatter.MyFormat(TranslationServer.Translate("Win Streak: {winStreak}"), ("winStreak", saveState.GetStreak(saveState.SelectedTargetID, saveState.SelectedHero, difficulty)));

            difficultyControl.Visible = true;
        }

        /// <summary>
        /// Picks the tower texture by target ID, with tower.png for any other ID. This mapping
        /// differs from the background one, so gatheringTower uses the default tower with its own
        /// background.
        /// </summary>
        public static Texture CalculateTargetImage(EmbarkTarget t)
        {
            if (t.ID == "darkTower")
            {
                return GD.Load<Texture>("res://assets/Textures/towerDark.png");
            }
            else if (t.ID == "cemeteryTower")
            {
                return GD.Load<Texture>("res://assets/Textures/towerCemetery.png");
            }
            else if (t.ID == "shiftingTower")
            {
                return GD.Load<Texture>("res://assets/Textures/towerShifting.png");
            }
            else if (t.ID == "desertTower")
            {
                return GD.Load<Texture>("res://assets/Textures/towerDesert.png");
            }

            return GD.Load<Texture>("res://assets/Textures/tower.png");
        }

        public override void _PhysicsProcess(float delta)
        {
            // Execute and Cleanup run once per physics frame. Actions queued through ActionService
            // advance by one tick on each call, and MoveCardAction is built around that.
            systems.Execute();
            systems.Cleanup();
            cardFocusHelper.Update();

            // Layout depends on global invariants, the draw pile's size and the difficulty. A
            // change in any of them schedules three UpdateUI passes.
            var newHash = HashCode.Combine(Invariants.Hash, GetNode<Control>("%DrawPileHero").RectSize, difficulty);
            if (hash != newHash)
            {
                // With 3, UpdateUI runs with counts 3, 2 and 1. The first two passes also reset
                // sizes, and the last pass only positions, so positions computed from one
                // control's size or position see values settled by the earlier passes.
                uiUpdate = 3;
                hash = newHash;
            }

            if (uiUpdate > 0)
            {
                UpdateUI();
                uiUpdate--;
            }
        }

        /// <summary>
        /// Centers the scaled tower top on screen and adds a scaled offset. In landscape at scale 2
        /// the offset is (190, -220). In portrait only the x of the centered sum with the (55,
        /// -150) offset is kept, and y is pinned at -10 times the scale, for example -20 at scale
        /// 2.
        /// </summary>
        public static Vector2 CalculateTowerTopPosition(Node root)
        {
            if (Invariants.PortraitMode)
            {
                return new Vector2((Invariants.SizeScreen / 2 - root.GetNode<TextureRect>("%TowerTop").RectSize / 2 * Invariants.PixelartScale + new Vector2(55, -150) * Invariants.PixelartScale).x, -10 * Invariants.PixelartScale);
            }

            return Invariants.SizeScreen / 2 - root.GetNode<TextureRect>("%TowerTop").RectSize / 2 * Invariants.PixelartScale + new Vector2(95, -110) * Invariants.PixelartScale;
        }

        /// <summary>
        /// Offset of the tower image from screen center, multiplied by the pixel scale in UpdateUI.
        /// </summary>
        public static Vector2 CalculateTargetOffset()
        {
            return new Vector2(-0.5f, -233f);
        }

        /// <summary>
        /// Places the enemy card so its bottom-center sits at the tower top, then moves it by (80,
        /// 110) times the pixel scale.
        /// </summary>
        public static Vector2 CalculateEnemyPosition(Control root, Vector2 towerTopPosition)
        {
            return towerTopPosition - root.GetNode<Control>("%EnemyCard").RectSize * new Vector2(0.5f, 1) + new Vector2(80, 110) * Invariants.PixelartScale;
        }

        /// <summary>
        /// Applied unscaled as the local position of the BG child of the tower image.
        /// </summary>
        public static Vector2 CalculateTargetBGOffset()
        {
            return new Vector2(-170f, 425f);
        }

        /// <summary>
        /// Centers the name header horizontally and raises it 210 pixels above center in portrait
        /// or 110 in landscape.
        /// </summary>
        private static Vector2 CalculateHeaderPosition(Control root)
        {
            if (Invariants.PortraitMode)
            {
                return Invariants.SizeScreen / 2 - root.GetNode<Control>("%TargetName").RectSize / 2 - new Vector2(0, 210f);
            }

            return Invariants.SizeScreen / 2 - root.GetNode<Control>("%TargetName").RectSize / 2 - new Vector2(0, 110f);
        }

        /// <summary>
        /// Anchors the hero card's bottom-center to the bottom-center of the scaled tower image,
        /// shifted 150 scaled pixels left and 20 down. The x is floored at 10, so a computed -40
        /// becomes 10 and the card never leaves the left edge.
        /// </summary>
        public static Vector2 CalculateHeroPosition(Control root)
        {
            var x = -150;
            var pos = root.GetNode<Control>("%TargetImage").RectPosition + Invariants.PixelartScale * root.GetNode<Control>("%TargetImage").RectSize * new Vector2(0.5f, 1) + Invariants.PixelartScale * new Vector2(x, 20) - Invariants.CardSizeScreen * new Vector2(0.5f, 1);
            pos = new Vector2(Math.Max(10, pos.x), pos.y);
            return pos;
        }

        /// <summary>
        /// Mirrors CalculateHeroPosition 150 scaled pixels to the right. The x is capped so the
        /// card's right edge stays at least 30 pixels inside the screen.
        /// </summary>
        public static Vector2 CalculateQuartermasterPosition(Control root)
        {
            var x = 150;
            var pos = root.GetNode<Control>("%TargetImage").RectPosition + Invariants.PixelartScale * root.GetNode<Control>("%TargetImage").RectSize * new Vector2(0.5f, 1) + Invariants.PixelartScale * new Vector2(x, 20) - Invariants.CardSizeScreen * new Vector2(0.5f, 1);
            pos = new Vector2(Math.Min(Invariants.SizeScreen.x - 30 - root.GetNode<Control>("%QuartermasterCard").RectSize.x, pos.x), pos.y);
            return pos;
        }

        /// <summary>
        /// The point centered under the tower image where the hero card walks to during Embark.
        /// </summary>
        public static Vector2 CalculateDoorPosition(Control root)
        {
            return root.GetNode<Control>("%TargetImage").RectPosition + Invariants.PixelartScale * root.GetNode<Control>("%TargetImage").RectSize * new Vector2(0.5f, 1) + Invariants.PixelartScale * new Vector2(0, 10) - Invariants.CardSizeScreen * new Vector2(0.5f, 1);
        }

        /// <summary>
        /// True when both widths plus 30 pixels of spacing reach the screen width, for example 400
        /// + 350 + 30 = 780 against a 720-wide screen.
        /// </summary>
        static bool IsDifficultyAndHeroDeckTooWide(Control root)
        {
            return root.GetNode<Control>("%HeroDeck").RectSize.x + root.GetNode<Control>("%Difficulty").RectSize.x + 30 >= Invariants.SizeScreen.x;
        }

        /// <summary>
        /// In portrait the deck chooser sits bottom-right, lifted 120 instead of 20 pixels when it
        /// would collide with the difficulty control at bottom-left. In landscape it is centered
        /// under the quartermaster card's global x, 180 pixels above the bottom.
        /// </summary>
        public static Vector2 CalculateHeroDeckChooserPosition(Control root)
        {
            if (Invariants.PortraitMode)
            {
                if (IsDifficultyAndHeroDeckTooWide(root))
                {
                    return new Vector2(Invariants.SizeScreen.x - root.GetNode<Control>("%HeroDeck").RectSize.x - 20, Invariants.SizeScreen.y - root.GetNode<Control>("%HeroDeck").RectSize.y - 120);
                }
                return new Vector2(Invariants.SizeScreen.x - root.GetNode<Control>("%HeroDeck").RectSize.x - 20, Invariants.SizeScreen.y - root.GetNode<Control>("%HeroDeck").RectSize.y - 20);
            }

            return new Vector2(root.GetNode<Control>("%QuartermasterCard").RectGlobalPosition.x + root.GetNode<Control>("%QuartermasterCard").RectSize.x * 0.5f - root.GetNode<Control>("%HeroDeck").RectSize.x * 0.5f, Invariants.SizeScreen.y - 180);
        }

        /// <summary>
        /// In portrait the control sits at the bottom-left. In landscape its y follows the hero
        /// deck's current y, which UpdateUI sets only after this call, so each pass uses the deck
        /// position from the previous pass.
        /// </summary>
        public static Vector2 CalculateDifficultyPosition(Control root)
        {
            if (Invariants.PortraitMode)
            {
                return new Vector2(20, Invariants.SizeScreen.y - root.GetNode<Control>("%Difficulty").RectSize.y - 20);
            }

            return new Vector2(
                        root.GetNode<Control>("%TargetImage").RectPosition.x
                        + Invariants.PixelartScale * root.GetNode<Control>("%TargetImage").RectSize.x
                        - Invariants.PixelartScale * 220
                        - Invariants.CardSizeScreen.x * 0.5f
                        - root.GetNode<Control>("%Difficulty").RectSize.x * 0.5f
                        + Invariants.CardSizeScreen.x / 2
                        ,
                        root.GetNode<Control>("%HeroDeck").RectPosition.y + 37f - 7
                        );
        }

        /// <summary>
        /// Always centered horizontally. In portrait it goes 80 pixels below the quartermaster
        /// card, at pixel scale 2 or less 270 pixels above the bottom, and otherwise level with the
        /// difficulty control.
        /// </summary>
        public static Vector2 CalculateEmbarkButtonPosition(Control root)
        {
            var x = Invariants.SizeScreen.x / 2 - root.GetNode<Control>("%Embark").RectSize.x / 2;
            if (Invariants.PortraitMode)
            {
                return new Vector2(x, CalculateQuartermasterPosition(root).y + Invariants.CardSizeScreen.y + 80);
            }
            else if (Invariants.PixelartScale <= 2)
            {
                return new Vector2(x, Invariants.SizeScreen.y - 270);
            }

            return new Vector2(x, root.GetNode<Control>("%Difficulty").RectPosition.y);
        }

        /// <summary>
        /// Lays out every control in dependency order. The tower image comes first because the
        /// hero, quartermaster, door and difficulty positions derive from it, and the quartermaster
        /// comes before the hero deck because landscape layout reads its position.
        /// </summary>
        void UpdateUI()
        {
            var saveState = MetaSaveSystem.LoadOrDefault();

            int pixelScale = Invariants.PixelartScale;
            GetNode<TextureRect>("%TargetImage").RectScale = new Vector2(pixelScale, pixelScale);
            GetNode<TextureRect>("%TargetImage").RectPosition = Invariants.SizeScreen / 2 - GetNode<TextureRect>("%TargetImage").RectSize / 2 * pixelScale + CalculateTargetOffset() * Invariants.PixelartScale;
            GetNode<TextureRect>("%TargetImage/BG").RectPosition = CalculateTargetBGOffset();

            // Only in the first two passes of a burst are sizes reset. The tower image takes its
            // texture size, and the labels are zeroed so they can be recomputed from their
            // content.
            if (uiUpdate > 1)
            {
                if (GetNode<TextureRect>("%TargetImage").Texture != null)
                {
                    GetNode<TextureRect>("%TargetImage").RectSize = GetNode<TextureRect>("%TargetImage").Texture.GetSize();
                }
                GetNode<Control>("%Subtext").RectSize = new Vector2(0, 0);
                GetNode<Control>("%Completed").RectSize = new Vector2(0, 0);
                GetNode<Control>("%Highscore").RectSize = new Vector2(0, 0);
                GetNode<Control>("%Hero").RectSize = new Vector2(0, 0);
            }

            if (GetNode<TextureRect>("%TowerTop").Visible)
            {
                GetNode<TextureRect>("%TowerTop").RectScale = new Vector2(pixelScale, pixelScale);
                GetNode<TextureRect>("%TowerTop").RectPosition = CalculateTowerTopPosition(this);
            }

            GetNode<Control>("%Hero").RectPosition = CalculateHeroPosition(this);
            GetNode<Control>("%TargetName").RectPosition = CalculateHeaderPosition(this);
            GetNode<Label>("%Subtext").RectPosition = new Vector2(Invariants.SizeScreen.x / 2 - GetNode<Control>("%Subtext").RectSize.x / 2 * 2, GetNode<Control>("%TargetName").RectPosition.y + GetNode<Control>("%TargetName").RectSize.y * 1.3f);
            GetNode<Control>("%Highscore").RectPosition = new Vector2(Invariants.SizeScreen.x / 2 - GetNode<Control>("%Highscore").RectSize.x / 2 * 3, GetNode<Control>("%Subtext").RectPosition.y + GetNode<Control>("%Subtext").RectSize.y * 2.3f);
            GetNode<Control>("%Streak").RectPosition = new Vector2(Invariants.SizeScreen.x / 2 - GetNode<Control>("%Streak").RectSize.x / 2 * 3, GetNode<Control>("%Highscore").RectPosition.y + GetNode<Control>("%Highscore").RectSize.y * 3.3f);
            GetNode<Control>("%EnemyCard").RectPosition = CalculateEnemyPosition(this, CalculateTowerTopPosition(this));
            GetNode<Control>("%QuartermasterCard").RectPosition = CalculateQuartermasterPosition(this);
            GetNode<Control>("%Difficulty").RectPosition = CalculateDifficultyPosition(this);
            GetNode<Control>("%HeroDeck").RectPosition = CalculateHeroDeckChooserPosition(this);

            // The deck chooser is shrunk on each pass so it fits its content. Its row spacing
            // scales with the pixel art, for example 21 pixels at scale 3.
            GetNode<VBoxContainer>("%HeroDeck").RectSize = Vector2.Zero;
            GetNode<VBoxContainer>("%HeroDeck").GetNode<HBoxContainer>("HBoxContainer").AddConstantOverride("separation", Invariants.PixelartScale * 7);

            GetNode<Control>("%Embark").RectPosition = CalculateEmbarkButtonPosition(this);
        }

        /// <summary>
        /// Returns through the unlock scene with the current tower recorded and the map set as the
        /// next step, the same route _Ready takes when no hero can embark.
        /// </summary>
        void Back()
        {
            var saveState = MetaSaveSystem.LoadOrDefault();
            TmpMapSceneData.ComingFromTargetID = saveState.SelectedTargetID;
            UnlockScene.TmpUnlockSceneData.ContinueWithAfterwards = "map";
            this.GetTree().ChangeScene("res://scenes/unlock.tscn");
        }

        void ChangeHero(W dd)
        {
            // Hero changes are ignored while any action runs, such as the opening curtain or the
            // embark sequence.
            if (!contexts.game.AreActionsExecuting())
            {
                var dir = (int)dd.r;
                var saveState = MetaSaveSystem.LoadOrDefault();
                // The cycle wraps around. With three heroes, going left from index 0 gives (0 - 1
                // + 3) % 3 = 2. If the saved hero is not in the list, index 0 is chosen whatever
                // the direction, and an empty list does nothing.
                var currentIndex = Array.FindIndex(HeroClassesThatCanEmbark, h => h == saveState.SelectedHero);
                if (currentIndex == -1)
                {
                    if (HeroClassesThatCanEmbark.Length > 0)
                    {
                        currentIndex = 0;
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    currentIndex = (currentIndex + dir + HeroClassesThatCanEmbark.Length) % HeroClassesThatCanEmbark.Length;
                }


                var newHero = HeroClassesThatCanEmbark[currentIndex];

                saveState = saveState.SetSelectedHero(newHero);
                MetaSaveSystem.Save(saveState);

                // Switching heroes resets the difficulty to that hero's highest unlocked level.
                // Accessibility options are dropped only when that level is zero or more.
                difficulty = DifficultyUtils.MaxUnlockedDifficulty(saveState, saveState.SelectedHero, saveState.SelectedTargetID);
                if (difficulty >= 0)
                {
                    ao = null;
                }
                UpdateEmbarkTarget(saveState);
                UpdateHero(saveState);
                UpdateDifficulty(saveState, difficulty);
            }
        }

        /// <summary>
        /// Going below zero opens the accessibility popup and leaves the difficulty as it is, and
        /// the popup's close handler applies the result. Any other step is clamped to zero through
        /// the max unlocked level, so 2 plus 1 with a max of 2 stays 2, and clears the options.
        /// </summary>
        void ChangeDifficulty(W dd)
        {
            var dir = (int)dd.r;
            var nextDifficulty = difficulty + dir;
            if (nextDifficulty < 0)
            {
                aoPopup.BeforeShow(ao);
                aoPopup.PopupCentered();
                aoPopup.GetNode<Button>("%CloseButton").GrabFocus();
                return;
            }

            var saveState = MetaSaveSystem.LoadOrDefault();
            var clampedToWon = Mathf.Clamp(nextDifficulty, 0, DifficultyUtils.MaxUnlockedDifficulty(saveState, saveState.SelectedHero, saveState.SelectedTargetID));
            difficulty = clampedToWon;
            ao = null;
            UpdateEmbarkTarget(saveState);
            UpdateDifficulty(saveState, difficulty);
            // UpdateHero runs after the difficulty changes because the starting deck is built from
            // it, and a different deck is rebuilt.
            UpdateHero(saveState);
        }

        /// <summary>
        /// Steps to the next unlocked deck in the given direction, saves it, rebuilds the
        /// Choose-area deck and wiggles the quartermaster as feedback.
        /// </summary>
        void ChangeDeck(W dd)
        {
            var dir = (int)dd.r;
            var saveState = MetaSaveSystem.LoadOrDefault();

            var oldDeck = saveState.GetSelectedStartingDeck(saveState.SelectedHero);
            var newDeck = StartingDeckBuilder.GetNextUnlockedDeckFromIndex(saveState.SelectedHero, oldDeck, dir, saveState);

            saveState = saveState.SetStartingDeck(saveState.SelectedHero, newDeck);
            MetaSaveSystem.Save(saveState);

            UpdateHero(saveState);
            quartermasterCard.ForceHoverWiggle();
        }

        void Embark()
        {
            // The guard together with hiding every control stops a second embark or further
            // choices while the sequence plays.
            if (!contexts.game.AreActionsExecuting())
            {
                var actions = new List<IActionData>();
                GetNode<Button>("%Embark").Visible = false;
                difficultyControl.Visible = false;
                heroDeck.Visible = false;
                GetNode<Button>("%BackButton").Visible = false;
                GetNode<Button>("%LeftButton").Visible = false;
                GetNode<Button>("%RightButton").Visible = false;


                // Quartermaster intro cutscene
                var saveState = MetaSaveSystem.LoadOrDefault();
                if (saveState.SelectedTargetID == "paltryTower" && !saveState.PlayedQuartermasterIntroCutscene())
                {
                    // The quartermaster starts just past the right screen edge, 3 scaled pixels
                    // out. MoveCardAction captures its start position when constructed below, so
                    // this line must come first.
                    quartermasterCard.RectPosition = new Vector2(Invariants.SizeScreen.x + Invariants.PixelartScale * 3, quartermasterCard.RectPosition.y);
                    quartermasterCard.Visible = true;
                    // The entity's position only anchors the speech bubble, 10 scaled pixels left
                    // of the card.
                    quartermaster.AddPosition(quartermasterCard.RectPosition - new Vector2(Invariants.PixelartScale * 10, 0));
                    actions.Add(new TriggerAnimationAction(quartermaster.iD.value, new AnimationTrigger("speechbubble", new Dictionary<string, object>
                    {
                        {"text", "WAIT!"},
                        {"ttl", 2f},
                        {"flipV", false},
                    })));
                    // Delays count ticks of the action system, so 120 is 120 physics frames.
                    actions.Add(new DelayAction(120));
                    actions.Add(new TriggerSoundAction("heroWalk"));
                    actions.Add(new MoveCardAction(1f, CalculateQuartermasterPosition(this), quartermasterCard, quickAccell: false));
                    actions.Add(new WrapperAction(context =>
                    {
                        // After the walk, the bubble anchor moves to the card center so the next
                        // lines appear over the card.
                        quartermaster.ReplacePosition(quartermasterCard.RectPosition + Invariants.CardSizeScreen / 2);
                    }));
                    actions.Add(new DelayAction(30));
                    actions.Add(new TriggerAnimationAction(quartermaster.iD.value, new AnimationTrigger("speechbubble", new Dictionary<string, object>
                    {
                        {"text", "For a tower, you\nneed your own cards!"},
                        {"ttl", 3f},
                    })));
                    actions.Add(new DelayAction(210));
                    actions.Add(new TriggerAnimationAction(quartermaster.iD.value, new AnimationTrigger("speechbubble", new Dictionary<string, object>
                    {
                        {"text", "Take this!"},
                        {"ttl", 2f},
                    })));
                    actions.Add(new DelayAction(150));
                    actions.Add(new TriggerSoundAction("floorWon"));
                    actions.Add(new WrapperAction(context =>
                    {
                        OpenHeroDrawPilePopup();
                    }));
                    // The sequence waits here until the player closes the deck popup.
                    actions.Add(new DelayUntilAction(() => !heroDrawPilePopup.Visible));
                    actions.Add(new DelayAction(30));
                    actions.Add(new TriggerAnimationAction(quartermaster.iD.value, new AnimationTrigger("speechbubble", new Dictionary<string, object>
                    {
                        {"text", "Good luck!"},
                        {"ttl", 3f},
                    })));
                    actions.Add(new DelayAction(120));
                    // The cutscene is marked as played only when the sequence reaches this point,
                    // after the final line.
                    actions.Add(new WrapperAction(context =>
                    {
                        saveState = saveState.AddPlayedQuartermasterIntroCutscene();
                        MetaSaveSystem.Save(saveState);
                    }));
                }
                else
                {
                    // Without the cutscene the quartermaster stays in place, and only the bubble
                    // anchor is set, at the card center.
                    quartermaster.AddPosition(quartermasterCard.RectPosition + Invariants.CardSizeScreen / 2);
                    actions.Add(new TriggerAnimationAction(quartermaster.iD.value, new AnimationTrigger("speechbubble", new Dictionary<string, object>
                    {
                        {"text", "Good luck!"},
                        {"ttl", 3f},
                    })));
                }

                var curtainTime = 40;
                actions.Add(new SequenceAction(
                    new TriggerSoundAction("heroWalk"),
                    new MoveCardAction(0.8f, CalculateDoorPosition(this) - GetNode<Control>("%Hero").RectGlobalPosition, heroCard, quickAccell: true),
                    new TriggerSoundAction("curtainClose"),
                    new TriggerAnimationAction(hero.iD.value, new AnimationTrigger("curtainClose", new Dictionary<string, object>
                    {
                        {"ticks", curtainTime}
                    })),
                    new DelayAction(curtainTime),
                    new WrapperAction(context =>
                    {
                        // The save is loaded again inside the action, so it includes the cutscene
                        // flag saved earlier in the same sequence.
                        var saveState = MetaSaveSystem.LoadOrDefault();
                        var embarkTarget = EmbarkTarget.GetEmbarkTarget(saveState.SelectedHero, saveState.SelectedTargetID);
                        var ao = this.ao ?? RunAccessibilityOptions.Default;
                        var startingDeck = saveState.GetSelectedStartingDeck(saveState.SelectedHero);
                        int? shiftingTowerSeed = null;
                        if (embarkTarget.ID == "shiftingTower")
                        {
                            shiftingTowerSeed = TowerBuilderShifting.CalculateTodaysShiftingTowerSeed();
                        }
                        // An unset accessibility option falls back to the default, and the seed is
                        // passed only for shiftingTower.
                        var dungeonRun = GameStateService.CreateDungeonRunDefault(saveState.SelectedHero, embarkTarget.ID, difficulty, ao, startingDeck, shiftingTowerSeed);
                        // The run starts at the negated count of pre-mezzanine floors for floor 0.
                        // A count of 2 gives -2 and leads to the root scene, while 0 goes to the
                        // floor transition.
                        var initialRun = dungeonRun.SetMezzanineNumber(-DungeonRunBuilder.NumPreMezzanineNumberForFloor(dungeonRun, 0, saveState));
                        GameStateService.SetDungeonRun(initialRun);
                        // Removes the saved DungeonRun game state once the new run has been set.
                        SaveSystem.DeleteSave(GameType.DungeonRun);

                        O11YHelper.Breadcrumb(this, "Enter tower " + embarkTarget.ID + " from choose scene");
                        GodotAnalyticsHelper.DungeonRunStarted(this, saveState.SelectedHero, embarkTarget.ID);

                        if (initialRun.MezzanineNumber == 0)
                        {
                            this.GetTree().ChangeScene("res://scenes/floor_transition.tscn");
                        }
                        else
                        {
                            this.GetTree().ChangeScene("res://scenes/root.tscn");
                        }
                    })
                ));
                ActionService.AddAction(contexts.game, contexts.game, new SequenceAction(actions));
            }
        }

        public override void _Notification(int what)
        {
            // The platform back request behaves like the Back button.
            if (what == MainLoop.NotificationWmGoBackRequest)
            {
                Back();
            }
        }

        public override void _UnhandledInput(InputEvent @event)
        {
            if (@event.IsActionReleased("ui_cancel"))
            {
                // The cancel action is marked as handled before leaving the scene.
                this.AcceptEvent();
                Back();
            }
            else if (@event is InputEventKey key && !key.Pressed && key.Scancode == (uint)KeyList.Key5)
            {
                // In debug builds and on HTML5, releasing 5 toggles the beaten state for the
                // current hero, tower and difficulty, saves it and reloads the scene so all labels
                // refresh.
                if (OS.IsDebugBuild() || OS.GetName() == "HTML5")
                {
                    var saveState = MetaSaveSystem.LoadOrDefault();
                    if (saveState.IsBeat(saveState.SelectedHero, saveState.SelectedTargetID, difficulty))
                    {
                        saveState = saveState.RemoveBeatTarget(saveState.SelectedHero, saveState.SelectedTargetID, difficulty);
                    }
                    else
                    {
                        saveState = saveState.AddBeatTarget(saveState.SelectedHero, saveState.SelectedTargetID, difficulty);
                    }

                    MetaSaveSystem.Save(saveState);
                    GetTree().ReloadCurrentScene();
                }
            }
            else if (@event is InputEventKey key2 && !key2.Pressed && key2.Scancode == (uint)KeyList.F12 && OS.IsDebugBuild())
            {
                // F12 saves a screenshot in debug builds, and any exception from it is discarded.
                try
                {
                    ScreenshotUtils.Save(this);
                }
                catch (Exception)
                {
                }
            }
        }

        public override void _ExitTree()
        {
            // Tears down the systems together with the shared context, so the entities created by
            // this scene do not outlive it.
            systems.TeardownContextAndSystems();
        }

        /// <summary>
        /// Receives the hero entity's animation triggers. Each trigger carries its duration in
        /// ticks as an int under "ticks".
        /// </summary>
        public void OnAnimationTrigger(GameEntity entity, ISet<AnimationTrigger> triggers)
        {
            foreach (var trigger in triggers)
            {
                if (trigger.AnimationID == "curtainClose")
                {
                    var ticks = (int)trigger.Parameters["ticks"];
                    // Closing shuts the curtains toward the screen center.
                    GetNode<CurtainsNode>("%Curtains").SetTargetOpen(false, Invariants.SizeScreen / 2, ticks, CurtainsNode.Mode.Shutter);
                }
                else if (trigger.AnimationID == "curtainOpen")
                {
                    var ticks = (int)trigger.Parameters["ticks"];
                    // Opening starts from the hero card's center.
                    GetNode<CurtainsNode>("%Curtains").SetTargetOpen(true, heroCard.RectGlobalPosition + heroCard.RectSize / 2, ticks, CurtainsNode.Mode.Shutter);
                }
            }
        }

        private void MouseEnteredOnCard(CardNode node, W w)
        {
            var e = (GameEntity)w.r;
            // Only one entity is hover-flagged at a time, so the previous one is cleared first.
            // Grabbing focus keeps keyboard focus on the hovered card.
            if (Contexts.sharedInstance.game.uIMouseHoveredEntity != null)
            {
                Contexts.sharedInstance.game.uIMouseHoveredEntity.isUIMouseHovered = false;
            }

            e.isUIMouseHovered = true;
            node.GrabFocus();
        }

        private void MouseExitedOnCard(CardNode node, W w)
        {
            var e = (GameEntity)w.r;
            // Exiting clears the flag only on the entity that was left.
            e.isUIMouseHovered = false;

        }

        private void ClickOnCloseHeroDrawPilePopupButton()
        {
            heroDrawPilePopup.Hide();
        }

        private void ClickOnCloseAOPopupButton()
        {
            (ao, difficulty) = aoPopup.GetFinalAOAndDifficulty();
            var saveState = MetaSaveSystem.LoadOrDefault();
            UpdateEmbarkTarget(saveState);
            UpdateDifficulty(saveState, difficulty);
            aoPopup.Hide();
        }

        void InputOnDrawPileHero(InputEvent ie)
        {
            // Opens on the release of any mouse button, not on the press.
            if (ie is InputEventMouseButton mb && !mb.Pressed)
            {
                OpenHeroDrawPilePopup();
            }
        }

        void OpenHeroDrawPilePopup()
        {
            heroDrawPilePopup.PopupCentered();
            // The popup is shown first, then filled through OnBeforeOpen with the shared focus
            // helper, and focus goes to its close button.
            heroDrawPilePopup.OnBeforeOpen(false, cardFocusHelper);
            heroDrawPilePopup.GetNode<Button>("%CloseButton").GrabFocus();
        }

        /// <summary>
        /// Moves a card node from the position it had when the action was constructed to a target
        /// position over a given duration in seconds. It eases the path and assumes one Act call
        /// per 1/60 second.
        /// </summary>
        class MoveCardAction : IActionData
        {
            private readonly Vector2 targetPos;
            private readonly Vector2 startPos;
            private readonly CardNode target;
            private readonly bool quickAccel;
            private float time;
            private readonly float baseTime;

            public MoveCardAction(float duration, Vector2 targetPos, CardNode target, bool quickAccell = false)
            {
                this.time = baseTime = duration;
                this.targetPos = targetPos;
                this.startPos = target.RectPosition;
                this.target = target;
                this.quickAccel = quickAccell;
            }

            /// <summary>
            /// Each call takes 1/60 second off the remaining time, and progress is 1 minus
            /// remaining over total. With a duration of 1, after 30 calls progress is 0.5, and
            /// EaseInOutQuad is halfway there. After about 60 calls the time reaches zero, and the
            /// card is snapped exactly to the target so rounding cannot leave it short.
            /// </summary>
            public IActionResult Act(ActionExecutionContext context, object payload)
            {
                time -= 1f / 60;

                float v;
                if (quickAccel)
                {
                    // Quick acceleration uses an exponential ease-out that covers most of the
                    // distance early. Otherwise a quadratic ease-in-out is used.
                    v = EasingFunction.EaseOutExpo(0f, 1f, 1f - Mathf.Max(0, time / baseTime));
                }
                else
                {
                    v = EasingFunction.EaseInOutQuad(0f, 1f, 1f - Mathf.Max(0, time / baseTime));
                }

                target.RectPosition = startPos.LinearInterpolate(targetPos, v);

                if (time <= 0)
                {
                    target.RectPosition = targetPos;
                    return ActionResultFinished.Simple;
                }

                return ActionResultContinue.Simple;
            }
        }
    }
}
