/*
 * Provides a popup of buttons that write unlocks into the meta save. Each handler loads the save
 * state, chains Add or Ensure calls and assigns each result back, saves, and plays one sound. What
 * gets added depends on IsFullVersion and the app type, and for difficulties and cards on what the
 * loaded state already unlocks. While visible, the popup consumes released navigation, accept,
 * inspect and cancel actions, hides on a go-back request, and refits itself to the full rect on
 * two frames after Invariants change.
 */
using Godot;
using static CardStuff.Service.MetaSaveSystem;
using static CardStuff.Service.MetaProgressionService;

namespace CardStuff.Nodes
{
    public class UnlockContentPopupNode : PopupPanel
    {
        int hash = 0;
        /// <summary>
        /// Frames still due an InvariantsWereUpdated call.
        /// </summary>
        int numInvariantUpdates = 0;

        public override void _Ready()
        {
            base._Ready();
            // Z index 100 draws the popup over canvas items that have a lower z index.
            VisualServer.CanvasItemSetZIndex(GetCanvasItem(), 100);

            GetNode<Button>("%UnlockHeroesButton").Connect("pressed", this, nameof(ClickUnlockHeroes));
            GetNode<Button>("%UnlockTowersButton").Connect("pressed", this, nameof(ClickUnlockTowers));
            GetNode<Button>("%UnlockDifficultiesButton").Connect("pressed", this, nameof(ClickUnlockDifficulties));
            GetNode<Button>("%UnlockStartingDecksButton").Connect("pressed", this, nameof(ClickUnlockStartingDecks));
            GetNode<Button>("%UnlockCardsButton").Connect("pressed", this, nameof(ClickUnlockCards));
        }

        /// <summary>
        /// Adds rogue always and mage only in the full version, and marks the quartermaster intro
        /// as played.
        /// </summary>
        void ClickUnlockHeroes()
        {
            var metaSaveState = LoadOrDefault();
            metaSaveState = metaSaveState.AddUnlockedHero("rogue");
            if (Utils.UnlockUtils.IsFullVersion())
            {
                metaSaveState = metaSaveState.AddUnlockedHero("mage");
            }
            metaSaveState = metaSaveState.AddPlayedQuartermasterIntroCutscene();
            Save(metaSaveState);

            GetNode<Utils.SoundManager>("/root/SoundManager").Play("res://assets/Sounds/roomClearedEnh.FG.mp3");
        }

        /// <summary>
        /// Marks towers beaten at difficulty 0 in tiers. The tutorials and paltryTower count for
        /// knight and rogue always, and for mage in the full version. gatheringTower also counts
        /// for the IAP app type, though for mage only in the full version. desertTower,
        /// cemeteryTower, shiftingTower and the king and dark tower cutscenes count for all three
        /// heroes only in the full version.
        /// </summary>
        void ClickUnlockTowers()
        {
            var metaSaveState = LoadOrDefault();
            metaSaveState = metaSaveState
                .AddBeatTarget("knight", "tutorialKnightA", 0)
                .AddBeatTarget("knight", "fortOfChange", 0)
                .AddBeatTarget("knight", "paltryTower", 0)     
                .AddBeatTarget("rogue", "tutorialRogueA", 0)
                .AddBeatTarget("rogue", "tutorialRogueB", 0)
                .AddBeatTarget("rogue", "paltryTower", 0);
            if (Utils.UnlockUtils.IsFullVersion())
            {
                metaSaveState = metaSaveState
                    .AddBeatTarget("mage", "tutorialMageA", 0)
                    .AddBeatTarget("mage", "tutorialMageB", 0)
                    .AddBeatTarget("mage", "paltryTower", 0);
            }
            if (Utils.UnlockUtils.IsFullVersion() || Utils.UnlockUtils.GetAppType() == Utils.AppType.IAP)
            {
                metaSaveState = metaSaveState.AddBeatTarget("knight", "gatheringTower", 0);
                metaSaveState = metaSaveState.AddBeatTarget("rogue", "gatheringTower", 0);
                if (Utils.UnlockUtils.IsFullVersion())
                {
                    metaSaveState = metaSaveState.AddBeatTarget("mage", "gatheringTower", 0);
                }
            }
            if (Utils.UnlockUtils.IsFullVersion())
            {
                metaSaveState = metaSaveState.AddBeatTarget("knight", "desertTower", 0);
                metaSaveState = metaSaveState.AddBeatTarget("rogue", "desertTower", 0);
                metaSaveState = metaSaveState.AddBeatTarget("mage", "desertTower", 0);
                metaSaveState = metaSaveState.AddBeatTarget("knight", "cemeteryTower", 0);
                metaSaveState = metaSaveState.AddBeatTarget("rogue", "cemeteryTower", 0);
                metaSaveState = metaSaveState.AddBeatTarget("mage", "cemeteryTower", 0);
                metaSaveState = metaSaveState.AddBeatTarget("knight", "shiftingTower", 0);
                metaSaveState = metaSaveState.AddBeatTarget("rogue", "shiftingTower", 0);
                metaSaveState = metaSaveState.AddBeatTarget("mage", "shiftingTower", 0);
            }
            metaSaveState = metaSaveState.AddPlayedQuartermasterIntroCutscene();
            if (Utils.UnlockUtils.IsFullVersion())
            {
                metaSaveState = metaSaveState.AddPlayedKingDestoneCutscene("knight");
                metaSaveState = metaSaveState.AddPlayedKingDestoneCutscene("rogue");
                metaSaveState = metaSaveState.AddPlayedKingDestoneCutscene("mage");
                metaSaveState = metaSaveState.AddPlayedDarkTowerCutscene("knight");
                metaSaveState = metaSaveState.AddPlayedDarkTowerCutscene("rogue");
                metaSaveState = metaSaveState.AddPlayedDarkTowerCutscene("mage");
            }
            Save(metaSaveState);

            GetNode<Utils.SoundManager>("/root/SoundManager").Play("res://assets/Sounds/roomClearedEnh.FG.mp3");
        }

        /// <summary>
        /// Reads unlocks from the loaded state, so it only reaches heroes and towers unlocked
        /// before the click, for example by the hero and tower buttons. For each such pair, every
        /// difficulty below MaxUnlockableDifficulty is marked beaten: a maximum of 3 adds 0, 1 and
        /// 2, and a maximum of 0 adds none.
        /// </summary>
        void ClickUnlockDifficulties()
        {
            var metaSaveState = LoadOrDefault();
            foreach (var hero in new string[] { "knight", "rogue", "mage" })
            {
                if (Service.MetaProgressionService.IsHeroUnlocked(metaSaveState, hero))
                {
                    foreach (var tower in new string[] { "paltryTower", "gatheringTower", "cemeteryTower", "desertTower", "darkTower", "shiftingTower" })
                    {
                        if (Service.MetaProgressionService.IsEmbarkTargetUnlocked(metaSaveState, hero, tower))
                        {
                            for (int i = 0; i < Utils.DifficultyUtils.MaxUnlockableDifficulty(tower); ++i)
                            {
                                metaSaveState = metaSaveState.AddBeatTarget(hero, tower, i);
                            }
                        }
                    }
                }
            }
            Save(metaSaveState);

            GetNode<Utils.SoundManager>("/root/SoundManager").Play("res://assets/Sounds/roomClearedEnh.FG.mp3");
        }

        void ClickUnlockStartingDecks()
        {
            var metaSaveState = LoadOrDefault();
            metaSaveState = metaSaveState.AddUnlockedDeck("shieldMaiden").AddUnlockedDeck("courtJester");
            if (Utils.UnlockUtils.IsFullVersion())
            {
                metaSaveState = metaSaveState
                    .AddUnlockedDeck("thief")
                    .AddUnlockedDeck("joker")
                    .AddUnlockedDeck("volatileSorcerer")
                    .AddUnlockedDeck("aristocrat")
                    .AddUnlockedDeck("theorist")
                    .AddUnlockedDeck("minimalist")
                    .AddUnlockedDeck("gourmand");
            }
            Save(metaSaveState);

            GetNode<Utils.SoundManager>("/root/SoundManager").Play("res://assets/Sounds/roomClearedEnh.FG.mp3");
        }

        /// <summary>
        /// Knight always gets the XP level threshold for all its unlocks, rogue only when the
        /// loaded state unlocks it, and mage whenever the full version runs, whether or not mage is
        /// unlocked.
        /// </summary>
        public void ClickUnlockCards()
        {
            var metaSaveState = LoadOrDefault();
            metaSaveState = metaSaveState.EnsureHeroXPLevel("knight", Utils.HeroXPUtils.GetXPLevelThresholdForAllUnlocks("knight"));
            if (Service.MetaProgressionService.IsHeroUnlocked(metaSaveState, "rogue"))
            {
                metaSaveState = metaSaveState.EnsureHeroXPLevel("rogue", Utils.HeroXPUtils.GetXPLevelThresholdForAllUnlocks("rogue"));
            }
            if (Utils.UnlockUtils.IsFullVersion())
            {
                metaSaveState = metaSaveState.EnsureHeroXPLevel("mage", Utils.HeroXPUtils.GetXPLevelThresholdForAllUnlocks("mage"));
            }
            Save(metaSaveState);

            GetNode<Utils.SoundManager>("/root/SoundManager").Play("res://assets/Sounds/roomClearedEnh.FG.mp3");
        }

        /// <summary>
        /// Only released events are consumed, and only while visible, so these actions do not reach
        /// unhandled-input handlers after the popup, while pressed events pass through. Cancel is
        /// consumed but does not close the popup.
        /// </summary>
        public override void _UnhandledInput(InputEvent @event)
        {
            if (Visible)
            {
                if (@event.IsActionReleased("ui_accept") || @event.IsActionReleased("ui_inspect"))
                {
                    AcceptEvent();
                    return;
                }
                if (@event.IsActionReleased("ui_left") || @event.IsActionReleased("ui_right") ||
                    @event.IsActionReleased("ui_up") || @event.IsActionReleased("ui_down"))
                {
                    AcceptEvent();
                    return;
                }
                if (@event.IsActionReleased("ui_cancel"))
                {
                    AcceptEvent();
                }
            }
        }

        public override void _Notification(int what)
        {
            if (Visible)
            {
                // A go-back request from the window manager hides the popup, but only while it is
                // shown.
                if (what == MainLoop.NotificationWmGoBackRequest)
                {
                    Hide();
                }
            }
        }

        public override void _Process(float delta)
        {
            base._Process(delta);

            if (Visible)
            {
                // Two passes, this frame and the next, rerun the full-rect fit after an Invariants
                // change; the hash is only refreshed while visible, so a change made while hidden
                // is applied on the first shown frame.
                if (hash != global::Base.Utils.Invariants.Hash)
                {
                    numInvariantUpdates = 2;

                    hash = global::Base.Utils.Invariants.Hash;
                }

                if (numInvariantUpdates > 0)
                {
                    InvariantsWereUpdated();
                    numInvariantUpdates--;
                }
            }
        }

        /// <summary>
        /// Applies SceneUtils' full-rect margins and anchors to the popup.
        /// </summary>
        void InvariantsWereUpdated()
        {
            Utils.SceneUtils.SetMarginsAndAnchorsToFullRect(this);
        }
    }
}
