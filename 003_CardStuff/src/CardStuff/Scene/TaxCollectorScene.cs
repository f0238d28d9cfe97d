/*
 * Sets up a screen where the selected hero card faces a tax collector card and the player can buy
 * the full-game unlock. _Ready builds an Entitas system pipeline, creates one game entity per card
 * node, and queues a single action sequence: the curtain opens, then either a first-visit dialogue
 * that records in the meta save that it played, or a short greeting. _PhysicsProcess advances the
 * systems every physics tick and redoes the layout whenever Invariants.Hash changes. Buy awaits
 * the in-app purchase and queues a success or refusal sequence. OnAnimationTrigger turns curtain
 * triggers sent to the hero into curtain movement.
 */
namespace CardStuff.Scene
{
    using global::System.Collections.Generic;
    using global::Action;
    using global::Base.Board;
    using global::Base.Card;
    using global::Base.Utils;
    using CardStuff.Action;
    using CardStuff.Analytics;
    using CardStuff.Base.Card;
    using CardStuff.Nodes;
    using CardStuff.Service;
    using CardStuff.System;
    using CardStuff.Utils;
    using Entitas;
    using Godot;

    /// <summary>
    /// Implements IAnimationTriggerListener so that curtain triggers aimed at the hero entity reach
    /// OnAnimationTrigger.
    /// </summary>
    internal class TaxCollectorScene : Control, IAnimationTriggerListener
    {
        /// <summary>
        /// Built in _Ready, ticked in _PhysicsProcess and torn down in _ExitTree, so queued actions
        /// only advance while the scene is in the tree.
        /// </summary>
        protected Systems systems;
        private GameEntity hero;
        private GameEntity collector;
        private CardNode heroCard;
        private CardNode collectorCard;
        /// <summary>
        /// Last Invariants.Hash the layout was computed for; it starts at 0, so the first physics
        /// tick lays out the scene whenever the hash differs from 0.
        /// </summary>
        private int hash;

        public override void _Ready()
        {
            Portraits.Load();

            Contexts contexts = Contexts.sharedInstance;
            var cardPrefab = (PackedScene)ResourceLoader.Load("res://scenes/card.tscn");

            // Execute and Cleanup visit these systems in the order they are added, so
            // DestroyEntitySystem comes last on every tick.
            this.systems = new Systems()
                .Add(new CardPileSystem(contexts))
                .Add(new SpeechbubbleSystem(contexts.game, this.GetNode<Control>("%SpeechBubbles")))
                .Add(new ExecuteActionSystem(contexts))
                .Add(new IngameTickSystem(contexts.game))
                .Add(new SoundTriggerSystem(contexts, this.GetNode<SoundManager>("/root/SoundManager")))
                .Add(new GameEventSystems(contexts))
                .Add(new AnimationTriggerSystem(contexts))
                .Add(new DestroyEntitySystem(contexts));

            this.systems.Initialize();

            // The ID creators are set up before any entity is created below, because the queued
            // actions address the hero and collector through iD.value.
            ContextIDCreator<GameEntity, GameContext>.Setup(contexts.game);
            ContextIDCreator<SimEntity, SimContext>.Setup(contexts.sim);
            ContextIDCreator<InputEntity, InputContext>.Setup(contexts.input);

            contexts.game.SetIngameTick(0);
            contexts.game.SetUIActionQueue(new BoardLocation[0]);

            this.GetNode<Button>("%Buy").Connect("pressed", this, nameof(this.Buy));
            this.GetNode<Button>("%BackButton").Connect("pressed", this, nameof(this.Back));

            // Loaded once and read for the selected hero and the cutscene flag; the intro's last
            // action reassigns this captured local before saving it.
            MetaSaveStateV10 saveState = MetaSaveSystem.LoadOrDefault();

            this.heroCard = this.GetNode<CardNode>("%HeroCard");
            this.heroCard.PositionControlledByEntity = false;
            this.heroCard.ForceFlippedUp = true;
            this.heroCard.ForcePortraitFlip = true;

            var heroData = new CardDataID(saveState.SelectedHero, 0);
            this.hero = contexts.game.CreateEntity();
            // isHero lets contexts.game.heroEntity find this entity for the curtain trigger, and
            // registering the listener routes that trigger back to this scene.
            this.hero.AddHealth(10, 10);
            this.hero.AddHeroRoomState(HeroRoomState.InRoom);
            this.hero.AddCard(heroData);
            this.hero.isCardFlipped = true;
            this.hero.isHero = true;
            this.hero.AddAnimationTriggerListener(this);
            this.heroCard.Link(this.hero, Contexts.sharedInstance.game);

            this.collectorCard = this.GetNode<CardNode>("%CollectorCard");
            this.collectorCard.PositionControlledByEntity = false;
            // The collector gets no Position or BoardLocation here; both are added inside the
            // queued sequence after the curtain delay, so they read the card position the
            // physics-tick layout has already set rather than the one at _Ready.
            this.collectorCard.ForceFlippedUp = true;

            var collectorData = new CardDataID("taxCollector", 0);
            this.collector = contexts.game.CreateEntity();
            this.collector.AddCard(collectorData);
            this.collector.isCardFlipped = true;
            this.collectorCard.Link(this.collector, Contexts.sharedInstance.game);

            this.GetNode<Button>("%Buy").GrabFocus();

            // The same value sets the curtain animation length and the delay that follows it, so
            // the next action starts just as the curtain finishes opening.
            int curtainTime = 40;
            SequenceAction openCurtain = new SequenceAction(
                new TriggerSoundAction("curtainOpen"),
                new TriggerAnimationAction(contexts.game.heroEntity.iD.value, new AnimationTrigger("curtainOpen", new Dictionary<string, object>
                {
                    { "ticks", curtainTime },
                })),
                new DelayAction(curtainTime));

            var actions = new List<IActionData>();
            actions.Add(openCurtain);

            // First visit only: once the flag is saved at the end of this branch, later visits
            // take the short greeting instead.
            if (!saveState.PlayedTaxCollectorIntroCutscene())
            {
                // Hidden so the player can neither leave nor buy during the dialogue; they are
                // shown again just before the flag is saved.
                this.GetNode<Control>("%BackButton").Visible = false;
                this.GetNode<Control>("%BuyWrapper").Visible = false;

                // Each DelayAction sets the gap before the next bubble (for example 3 * 90 = 270),
                // while ttl is passed separately to the bubble itself, so the two can be tuned
                // apart.
                actions.Add(new SequenceAction(
                    new DelayAction(60),
                    new WrapperAction((ActionExecutionContext context) =>
                    {
                        this.collectorCard.ForceHoverWiggle(1.5f);
                    }),
                    new DelayAction(60),
                    new WrapperAction((ActionExecutionContext context) =>
                    {
                        // RectPosition is the card's top-left corner, so adding half of
                        // CardSizeScreen gives its centre; speech bubbles for the collector start
                        // only after this step has run.
                        this.collector.AddPosition(this.collectorCard.RectPosition + Invariants.CardSizeScreen / 2);
                        this.collector.AddBoardLocation(BoardLocation.Create(0, 0));
                    }),
                    new TriggerAnimationAction(this.collector.iD.value, new AnimationTrigger("speechbubble", new Dictionary<string, object>
                    {
                        { "text", "Stop... in the name\nof law!" },
                        { "ttl", 3f },
                    })),
                    new DelayAction(3 * 70),
                    new TriggerAnimationAction(this.collector.iD.value, new AnimationTrigger("speechbubble", new Dictionary<string, object>
                    {
                        { "text", "Adventuring without\na permission is\nstrictly forbidden!" },
                        { "ttl", 3f },
                    })),
                    new DelayAction(3 * 90),
                    new TriggerAnimationAction(this.collector.iD.value, new AnimationTrigger("speechbubble", new Dictionary<string, object>
                    {
                        { "text", "King's order..." },
                        { "ttl", 2f },
                    })),
                    new DelayAction(150),
                    new TriggerAnimationAction(this.collector.iD.value, new AnimationTrigger("speechbubble", new Dictionary<string, object>
                    {
                        { "text", "Luckily for you,\nI am permitted to\nissue permissions..." },
                        { "ttl", 3f },
                    })),
                    new DelayAction(3 * 90),
                    new TriggerAnimationAction(this.collector.iD.value, new AnimationTrigger("speechbubble", new Dictionary<string, object>
                    {
                        { "text", "Please aquire one\nbefore continuing\nyour adventure!" },
                        { "ttl", 3f },
                    })),
                    new DelayAction(3 * 90),
                    new TriggerAnimationAction(this.collector.iD.value, new AnimationTrigger("speechbubble", new Dictionary<string, object>
                    {
                        { "text", "Thank you for\nyour cooperation!" },
                        { "ttl", 3f },
                    })),
                    new DelayAction(240),
                    new WrapperAction((ActionExecutionContext context) =>
                    {
                        this.GetNode<Control>("%BackButton").Visible = true;
                        this.GetNode<Control>("%BuyWrapper").Visible = true;
                    }),
                    new WrapperAction((ActionExecutionContext context) =>
                    {
                        // Reassigning the captured saveState keeps the local in step with what was
                        // written to disk.
                        saveState = saveState.AddPlayedTaxCollectorIntroCutscene();
                        MetaSaveSystem.Save(saveState);
                    })
                    ));
            }
            else
            {
                // Position comes first so the greeting bubble has a location; there are no delays
                // and the buttons stay visible.
                actions.Add(new SequenceAction(
                    new WrapperAction((ActionExecutionContext context) =>
                    {
                        this.collector.AddPosition(this.collectorCard.RectPosition + Invariants.CardSizeScreen / 2);
                        this.collector.AddBoardLocation(BoardLocation.Create(0, 0));
                    }),
                    new WrapperAction((ActionExecutionContext context) =>
                    {
                        this.collectorCard.ForceHoverWiggle(1.5f);
                    }),
                    new TriggerAnimationAction(this.collector.iD.value, new AnimationTrigger("speechbubble", new Dictionary<string, object>
                    {
                        { "text", "Thank you for\nyour cooperation!" },
                        { "ttl", 3f },
                    }))));
            }

            // Everything runs as one sequence on the Game queue, so the curtain opens before
            // the dialogue starts.
            ActionService.AddAction(contexts.game, contexts.game, new SequenceAction(actions), ActionQueueName.Game);
        }

        public override void _Notification(int what)
        {
            // The platform's go-back request, such as a hardware back button, takes the same route
            // as the back button.
            if (what == MainLoop.NotificationWmGoBackRequest)
            {
                this.Back();
            }
        }

        public override void _PhysicsProcess(float delta)
        {
            // Queued actions, including the curtain and dialogue, only advance inside this Execute
            // call.
            this.systems.Execute();
            this.systems.Cleanup();

            // The layout is recomputed only when Invariants.Hash changes, not on every tick.
            if (this.hash != Invariants.Hash)
            {
                this.GetNode<Control>("%HeroCard").RectSize = new Vector2(0, 0);

                int pixelartScale = Invariants.PixelartScale;

                this.GetNode<TextureRect>("%BG").RectScale = new Vector2(pixelartScale, pixelartScale);
                // Centres the scaled background: with scale 3, a 200x100 texture and a 1280x720
                // screen, the scaled size is 600x300 and the position is (640, 360) - (300, 150) =
                // (340, 210).
                this.GetNode<TextureRect>("%BG").RectPosition = Invariants.SizeScreen / 2 - this.GetNode<TextureRect>("%BG").RectSize / 2 * pixelartScale;

                // The centre of the scaled background, which by the previous line equals the
                // screen centre.
                Vector2 tavernCenter = this.GetNode<Control>("%BG").RectPosition + Invariants.PixelartScale * this.GetNode<Control>("%BG").RectSize / 2;

                // Each card sits 65 art pixels left or right of centre, times the scale;
                // subtracting half the card width and its full height places the card's bottom
                // centre on that point.
                this.GetNode<Control>("%CollectorCard").RectPosition = tavernCenter + pixelartScale * new Vector2(-65, 0) - Invariants.CardSizeScreen * new Vector2(.5f, 1);
                this.GetNode<Control>("%HeroCard").RectPosition = tavernCenter + pixelartScale * new Vector2(65, 0) - Invariants.CardSizeScreen * new Vector2(.5f, 1);

                this.hash = Invariants.Hash;
            }
        }

        private void Back()
        {
            // Plain scene change with no save or curtain; Buy's success path ends at the same map
            // scene.
            this.GetTree().ChangeScene("res://scenes/map.tscn");
        }

        /// <summary>
        /// Being async void, nothing awaits this method, so every exception has to be caught here.
        /// </summary>
        private async void Buy()
        {
            // Covers the screen while the purchase is pending; the finally block hides it on
            // success, refusal and exception alike.
            this.GetNode<ColorRect>("%WaitingOverlay").Visible = true;

            try
            {
                (int status, string message) result = await this.GetNode<IAPManager>("/root/IapManager").Buy(IAPManager.UnlockItemID);

                // A status of 0 counts as success; any other status takes the refusal path and is
                // reported together with the message.
                if (result.status == 0)
                {
                    GodotAnalyticsHelper.FullGameUnlocked(this);

                    // Hidden so no second purchase or exit can start while the success sequence
                    // runs, because that sequence ends by changing the scene.
                    this.GetNode<Control>("%BackButton").Visible = false;
                    this.GetNode<Control>("%BuyWrapper").Visible = false;

                    SequenceAction success = new SequenceAction(
                        new WrapperAction((ActionExecutionContext context) =>
                        {
                            // Loads the save again because saveState is a local of _Ready, then
                            // writes it back after ForceRecalculateUnlockTargets.
                            var save = MetaSaveSystem.LoadOrDefault();
                            MetaSaveSystem.Save(save.ForceRecalculateUnlockTargets());
                        }),
                        new WrapperAction((ActionExecutionContext context) =>
                        {
                            this.collectorCard.ForceHoverWiggle(1.5f);
                        }),
                        new WrapperAction((ActionExecutionContext context) =>
                        {
                            this.GetNode<SoundManager>("/root/SoundManager").Play("res://assets/Sounds/roomClearedEnh.FG.mp3", 1);
                        }),
                        new TriggerAnimationAction(this.collector.iD.value, new AnimationTrigger("speechbubble", new Dictionary<string, object>
                        {
                            { "text", "Permission... granted!" },
                            { "ttl", 3f },
                        })),
                        new DelayAction(3 * 70),
                        new WrapperAction((ActionExecutionContext context) =>
                        {
                            this.GetTree().ChangeScene("res://scenes/map.tscn");
                        }));

                    ActionService.AddAction(Contexts.sharedInstance.game, Contexts.sharedInstance.game, success, ActionQueueName.Game);
                }
                else
                {
                    // On refusal the buttons stay visible, so the player can retry or leave.
                    GodotAnalyticsHelper.FullGameUnlockError(this, result.status, result.message);

                    SequenceAction error = new SequenceAction(
                        new WrapperAction((ActionExecutionContext context) =>
                        {
                            this.collectorCard.ForceHoverWiggle(1.5f);
                        }),
                        new TriggerAnimationAction(this.collector.iD.value, new AnimationTrigger("speechbubble", new Dictionary<string, object>
                        {
                            { "text", "Permission denied!" },
                            { "ttl", 3f },
                        })));

                    ActionService.AddAction(Contexts.sharedInstance.game, Contexts.sharedInstance.game, error, ActionQueueName.Game);
                }
            }
            catch (global::System.Exception e)
            {
                // Exceptions are only reported; no bubble is shown, and the overlay is still
                // cleared below.
                O11YHelper.Notify(this, e);
            }
            finally
            {
                this.GetNode<ColorRect>("%WaitingOverlay").Visible = false;
            }
        }

        public override void _ExitTree()
        {
            // Balances the systems.Initialize call made in _Ready.
            this.systems.TeardownContextAndSystems();
        }

        /// <summary>
        /// Only curtainClose and curtainOpen are handled and any other trigger is ignored; both
        /// centre the shutter on the hero card's global position.
        /// </summary>
        public void OnAnimationTrigger(GameEntity entity, ISet<AnimationTrigger> triggers)
        {
            foreach (AnimationTrigger trigger in triggers)
            {
                if (trigger.AnimationID == "curtainClose")
                {
                    // Unboxing with (int) needs the parameter stored as a boxed int, as
                    // curtainTime is in _Ready; a float or long value would throw.
                    int ticks = (int)trigger.Parameters["ticks"];
                    this.GetNode<CurtainsNode>("%Curtains").SetTargetOpen(false, this.heroCard.RectGlobalPosition, ticks, CurtainsNode.Mode.Shutter);
                }
                else if (trigger.AnimationID == "curtainOpen")
                {
                    int ticks = (int)trigger.Parameters["ticks"];
                    this.GetNode<CurtainsNode>("%Curtains").SetTargetOpen(true, this.heroCard.RectGlobalPosition, ticks, CurtainsNode.Mode.Shutter);
                }
            }
        }
    }
}
