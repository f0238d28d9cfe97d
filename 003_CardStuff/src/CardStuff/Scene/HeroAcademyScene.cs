/*
 * Shows the selected hero's card between two buttons that lead to the level editor or the level
 * browser, plus a back button that returns to the main menu or the map. _Ready builds a private
 * Entitas system list, creates a hero entity from the meta save, links it to the card node, and
 * queues a curtain-opening sequence. _PhysicsProcess runs those systems on every physics frame,
 * which is what advances queued actions, and lays out the controls again whenever Invariants.Hash
 * changes. Create and Play queue a closing sequence that ends in the scene change, and
 * OnAnimationTrigger turns curtain triggers aimed at the hero into CurtainsNode calls.
 */
using Action;
using Base.Board;
using Base.Card;
using Base.Utils;
using CardStuff;
using CardStuff.Action;
using CardStuff.Nodes;
using CardStuff.Service;
using CardStuff.System;
using CardStuff.Utils;
using Entitas;
using Godot;
using System;
using System.Collections.Generic;

namespace CardStuff.Scene
{
    /// Scene to configure a custom level
    internal class HeroAcademyScene : Godot.Control, IAnimationTriggerListener
    {
        /// <summary>
        /// Built once in _Ready, stepped in _PhysicsProcess and handed to the teardown helper in
        /// _ExitTree, so it must exist before the first physics frame.
        /// </summary>
        protected Entitas.Systems systems;
        private GameEntity hero;
        private CardNode heroCard;
        /// <summary>
        /// Invariants.Hash value the layout was last computed for. It starts at 0, so the layout
        /// runs on the first frame unless the hash is also 0.
        /// </summary>
        private int hash;

        public override void _Ready()
        {
            Portraits.Load();
            Contexts contexts = Contexts.sharedInstance;

            PackedScene cardScene = (PackedScene)ResourceLoader.Load("res://scenes/card.tscn");
            // Entitas runs these in the order they were added on each Execute and Cleanup.
            systems = new Entitas.Systems()
                .Add(new CardPileSystem(contexts))
                .Add(new ExecuteActionSystem(contexts))
                .Add(new IngameTickSystem(contexts.game))
                .Add(new SoundTriggerSystem(contexts, GetNode<SoundManager>("/root/SoundManager")))
                .Add(new GameEventSystems(contexts))
                .Add(new AnimationTriggerSystem(contexts))
                .Add(new DestroyEntitySystem(contexts));

            systems.Initialize();

            // ID creators are set up for each context before the hero entity is created below.
            ContextIDCreator<GameEntity, GameContext>.Setup(contexts.game);
            ContextIDCreator<SimEntity, SimContext>.Setup(contexts.sim);
            ContextIDCreator<InputEntity, InputContext>.Setup(contexts.input);

            contexts.game.SetIngameTick(0);
            // The scene starts with no queued UI board locations.
            contexts.game.SetUIActionQueue(new BoardLocation[0]);

            // Godot 3 connects signals by method name as a string, so renaming Create, Play or
            // Back breaks these buttons without a compile error.
            GetNode<Button>("%Create").Connect("pressed", this, "Create");
            GetNode<Button>("%Play").Connect("pressed", this, "Play");
            GetNode<Button>("%BackButton").Connect("pressed", this, "Back");

            var save = MetaSaveSystem.LoadOrDefault();

            heroCard = GetNode<CardNode>("%HeroCard");
            // The scene places the card itself instead of letting the entity drive its position,
            // and keeps the card face up and glowing.
            heroCard.PositionControlledByEntity = false;
            heroCard.ForceFlippedUp = true;
            heroCard.ForceInteractibleGlow = true;

            // isHero marks this as the entity that contexts.game.heroEntity reads in the curtain
            // action below. Registering this scene as its listener routes its animation triggers
            // to OnAnimationTrigger.
            hero = contexts.game.CreateEntity();
            hero.AddHeroRoomState(HeroRoomState.InRoom);
            // The card shown is whichever hero the meta save has selected.
            hero.AddCard(new CardDataID(save.SelectedHero));
            hero.isCardFlipped = true;
            hero.isHero = true;
            hero.AddAnimationTriggerListener(this);
            heroCard.Link(hero, Contexts.sharedInstance.game);

            GetNode<Button>("%Create").GrabFocus();

            var actions = new List<IActionData>();
            //curtain
            int curtainTicks = 40;
            // Plays the sound, fires the curtain-open trigger carrying its tick count, then waits
            // the same 40 ticks, so the sequence lasts as long as the curtain animation.
            actions.Add(new global::Action.SequenceAction(new IActionData[]
            {
                new CardStuff.Action.TriggerSoundAction("curtainOpen"),
                new CardStuff.Action.TriggerAnimationAction(contexts.game.heroEntity.iD.value, new AnimationTrigger("curtainOpen", new Dictionary<string, object>() { { "ticks", curtainTicks } })),
                new DelayAction(curtainTicks)
            }));

            ActionService.AddAction(contexts.game, new global::Action.SequenceAction(actions));
        }

        private IEnumerable<IActionData> CreateEnterTargetActions(bool create)
        {
            // Same 40-tick length as the opening curtain in _Ready.
            int curtainTicks = 40;

            yield return new TriggerSoundAction("curtainClose");
            // Unlike the opening, the close drives CurtainsNode directly and is centered on the
            // screen rather than on the hero card.
            yield return new WrapperAction(delegate (ActionExecutionContext e)
            {
                var center = Invariants.SizeScreen / 2;
                GetNode<CurtainsNode>("%Curtains").SetTargetOpen(false, center, curtainTicks, CurtainsNode.Mode.Shutter);
            });
            // Holds back the scene change until the shutter has had curtainTicks to close; without
            // it the next scene would load mid-animation.
            yield return new DelayAction(curtainTicks);
            // create picks the target: true for the level editor, false for the level browser.
            yield return new WrapperAction(delegate (ActionExecutionContext e)
            {
                if (create)
                    GetTree().ChangeScene("res://scenes/leveleditor.tscn");
                else
                    GetTree().ChangeScene("res://scenes/level_browser.tscn");
            });
        }

        public override void _PhysicsProcess(float delta)
        {
            // Executing on every physics frame is what advances queued actions such as the curtain
            // sequences.
            systems.Execute();
            systems.Cleanup();

            // Layout work is skipped until Invariants.Hash differs from the value stored in hash.
            if (hash != Invariants.Hash)
            {
                GetNode<Control>("%Hero").RectSize = new Vector2();
                var scale = Invariants.PixelartScale;
                GetNode<TextureRect>("%BG").RectScale = new Vector2(scale, scale);
                // Centers the scaled background. With scale 3 and a 200-wide texture, it spans 600
                // pixels and starts 300 pixels left of screen center.
                GetNode<TextureRect>("%BG").RectPosition = Invariants.SizeScreen / 2 - GetNode<TextureRect>("%BG").RectSize / 2 * scale;

                // center is the middle of the scaled background, which equals screen center. Every
                // control below is placed relative to it.
                var center = GetNode<Control>("%BG").RectPosition + Invariants.PixelartScale * GetNode<Control>("%BG").RectSize / 2;
                // Centers the card horizontally with its bottom edge 80 scaled pixels below
                // center, which is 160 pixels at scale 2.
                GetNode<Control>("%Hero").RectPosition = center + scale * new Vector2(0, 80) - Invariants.CardSizeScreen * new Vector2(0.5f, 1f);
                GetNode<Control>("%BackButton").RectPosition = center + scale * new Vector2(0, 100) - GetNode<Control>("%BackButton").RectSize * new Vector2(0.5f, 0);

                // Narrow portrait screens stack the buttons centered above the card. Create's
                // middle sits 10 pixels above one card height over center, and Play's middle sits
                // 110 pixels below Create's.
                if (Invariants.PortraitMode && Invariants.SizeScreen.x < 1000)
                {
                    GetNode<Control>("%Create").RectPosition = center - Invariants.CardSizeScreen * new Vector2(0, 1f) + new Vector2(0, -10) + GetNode<Control>("%Create").RectSize * new Vector2(-.5f, -.5f);
                    GetNode<Control>("%Play").RectPosition = center - Invariants.CardSizeScreen * new Vector2(0, 1f) + new Vector2(0, 100) + GetNode<Control>("%Play").RectSize * new Vector2(-.5f, -.5f);
                }
                else
                {
                    // Otherwise the buttons flank the card and are vertically centered on it.
                    // Create's right edge sits 0.85 card widths left of center, and Play's left
                    // edge sits 0.85 card widths right of it.
                    GetNode<Control>("%Create").RectPosition = center + scale * new Vector2(0, 80) + Invariants.CardSizeScreen * new Vector2(-0.85f, -0.5f) + GetNode<Control>("%Create").RectSize * new Vector2(-1f, -0.5f);
                    GetNode<Control>("%Play").RectPosition = center + scale * new Vector2(0, 80) + Invariants.CardSizeScreen * new Vector2(0.85f, -0.5f) + GetNode<Control>("%Play").RectSize * new Vector2(0f, -0.5f);
                }
                // Centers the header horizontally with its bottom edge 90 scaled pixels plus 70
                // pixels above center.
                GetNode<Control>("%HeaderFancy").RectPosition = center - GetNode<Control>("%HeaderFancy").RectSize * new Vector2(0.5f, 1f) - scale * new Vector2(0, 90) - new Vector2(0, 70);

                hash = Invariants.Hash;
            }
        }



        public override void _Notification(int what)
        {
            // The platform back request takes the same route as the back button.
            if (what == MainLoop.NotificationWmGoBackRequest)
                Back();
        }

        private void Back()
        {
            // If either a dungeon run or a puzzle save exists, the player goes to the main menu.
            // Otherwise the player goes to the map, which is told the hero academy was the origin.
            if (SaveSystem.HasSave(GameType.DungeonRun) || SaveSystem.HasSave(GameType.Puzzle))
            {
                GetTree().ChangeScene("res://scenes/main_menu.tscn");
            }
            else
            {
                TmpMapSceneData.ComingFromTargetID = "heroAcademy";
                GetTree().ChangeScene("res://scenes/map.tscn");
            }
        }

        private void Create()
        {
            // Both buttons only queue the sequence; the scene change happens once the actions run
            // through _PhysicsProcess.
            ActionService.AddAction(Contexts.sharedInstance.game, new global::Action.SequenceAction(CreateEnterTargetActions(true)));
        }

        private void Play()
        {
            ActionService.AddAction(Contexts.sharedInstance.game, new global::Action.SequenceAction(CreateEnterTargetActions(false)));
        }

        public override void _ExitTree()
        {
            // Tears down what _Ready set up when the node leaves the tree, including after the
            // scene changes above.
            MyContextsExtensions.TeardownContextAndSystems(systems);
        }

        public void OnAnimationTrigger(GameEntity entity, ISet<AnimationTrigger> triggers)
        {
            foreach (AnimationTrigger t in triggers)
            {

                if (t.AnimationID == "curtainClose")
                {
                    // The cast unboxes the value stored under ticks, so it must be an int, as the
                    // trigger in _Ready stores it. Any other type throws InvalidCastException, and
                    // a missing key throws KeyNotFoundException.
                    int ticks = (int)t.Parameters["ticks"];
                    // Both curtain ids anchor the shutter at the hero card's global position; any
                    // other id is ignored.
                    GetNode<CurtainsNode>("%Curtains").SetTargetOpen(false, heroCard.RectGlobalPosition, ticks, CurtainsNode.Mode.Shutter);
                }
                else if (t.AnimationID == "curtainOpen")
                {
                    int ticks = (int)t.Parameters["ticks"];
                    GetNode<CurtainsNode>("%Curtains").SetTargetOpen(true, heroCard.RectGlobalPosition, ticks, CurtainsNode.Mode.Shutter);
                }

            }
        }
    }
}
