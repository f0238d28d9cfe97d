/*
 * Plays the victory sequence after a target is cleared. It builds its own Entitas systems,
 * including the action executor, and creates hero, enemy and reward entities linked to card nodes
 * in the scene. It then queues one action sequence: the curtains open, the hero strikes, the enemy
 * falls, and the reward card and falling deck cards appear. The systems run in _PhysicsProcess,
 * which also lays out the UI again for two frames after the invariants change. Once no actions are
 * executing, a click or accept closes the curtains and changes scene. Curtain triggers reach the
 * CurtainsNode through OnAnimationTrigger, because this scene registers itself as the hero's
 * listener.
 */
using System;
using System.Collections.Generic;
using Action;
using CardStuff.Action;
using CardStuff.Base.Card;
using CardStuff.Nodes;
using CardStuff.Service;
using CardStuff.Utils;
using Base.Card;
using Base.Utils;
using Entitas;
using Godot;

namespace CardStuff.Scene {
    public class WinTargetScene : Control, IAnimationTriggerListener {
        protected Systems systems;
        private GameEntity hero;
        private GameEntity enemy;
        private GameEntity presentedCardEntity;

        private CardNode heroCard;
        private CardNode enemyCard;
        private CardNode presentedCard;

        private Contexts contexts;
        /// <summary>
        /// Meta save, used for the selected hero and for looking up the embark target.
        /// </summary>
        private MetaSaveStateV10 m;
        /// <summary>
        /// Becomes true after the first continue input, so the closing sequence is queued only
        /// once.
        /// </summary>
        private bool clickedContinue;
        private DungeonRunState gameState;
        private EmbarkTarget t;
        private int hash;
        /// <summary>
        /// Layout passes still to run. UpdateUI also reads it: a value above 1 marks the first of
        /// the two passes, which resets sizes.
        /// </summary>
        private int uiUpdate;

        public override void _Ready() {
            Nodes.Portraits.Load();
            contexts = Contexts.sharedInstance;
            PackedScene cardScene = (PackedScene)ResourceLoader.Load("res://scenes/card.tscn");
            m = MetaSaveSystem.LoadOrDefault();
            gameState = GameStateService._GetDungeonRunOrDefault();
            string tID = gameState.TargetID;
            var difficulty = gameState.Difficulty;
            t = EmbarkTarget.GetEmbarkTarget(m.SelectedHero, tID);
            VisualServer.SetDefaultClearColor(LevelClearColor.GetFromTargetID(tID));

            // Systems run in the order added: queued actions first, then card positioning, ticks,
            // sound, events and animation triggers, and entity destruction last.
            systems = new Systems()
            .Add(new global::Action.ExecuteActionSystem(contexts))
            .Add(new StaticCardPositionSystem(contexts))
            .Add(new MovingCardPositionSystem(contexts))
            .Add(new CardStuff.System.IngameTickSystem(contexts.game))
            .Add(new SoundTriggerSystem(contexts, GetNode<SoundManager>("/root/SoundManager")))
            .Add(new GameEventSystems(contexts))
            .Add(new AnimationTriggerSystem(contexts))
            .Add(new DestroyEntitySystem(contexts));
            systems.Initialize();

            // The ID creators are set up before the entities below are created, because the action
            // sequence refers to every card by its iD value.
            ContextIDCreator<GameEntity, GameContext>.Setup(contexts.game);
            ContextIDCreator<SimEntity, SimContext>.Setup(contexts.sim);
            ContextIDCreator<InputEntity, InputContext>.Setup(contexts.input);

            GetNode<Label>("%ClickToContinue").Text = TranslationServer.Translate(Invariants.IsMobile() ? "Tap to continue..." : "Click to continue...");
            GetNode<Label>("%ClickToContinue").Visible = false;

            VisualServer.SetDefaultClearColor(LevelClearColor.GetFromTargetID(tID));
            contexts.game.SetIngameTick(0);
            contexts.game.SetUIActionQueue(new global::Base.Board.BoardLocation[0]);

            heroCard = GetNode<CardNode>("%HeroCard");
            heroCard.ForceFlippedUp = true;
            heroCard.ForcePortraitFlip = true;
            heroCard.RectSize = Invariants.CardSizeScreen;

            enemyCard = GetNode<CardNode>("%EnemyCard");
            enemyCard.ForceFlippedUp = true;
            enemyCard.ForcePortraitFlip = true;
            enemyCard.ForceHideMovementIndicator = true;
            enemyCard.ForceDescription = "";
            enemyCard.RectSize = Invariants.CardSizeScreen;

            presentedCard = GetNode<CardNode>("%LostSwordCard");
            presentedCard.ForceFlippedUp = true;
            presentedCard.ForcePortraitFlip = true;
            presentedCard.RectSize = Invariants.CardSizeScreen;
            presentedCard.ForceSparkle = true;

            // The hero starts as a knight card, but UpdateHero then replaces it with the selected
            // hero.
            hero = contexts.game.CreateEntity();
            hero.AddCard(new CardDataID("knight"));
            hero.AddPosition(new Vector2(0, 0));
            hero.AddScale(1);
            hero.isCardFlipped = true;
            hero.isHero = true;
            // Animation triggers aimed at the hero entity reach OnAnimationTrigger through this
            // listener.
            hero.AddAnimationTriggerListener(this);

            enemy = contexts.game.CreateEntity();
            enemy.AddCard(new CardDataID("skeleton"));
            enemy.AddPosition(new Vector2(0, 0));
            enemy.AddScale(1);
            enemy.isCardFlipped = true;
            enemy.isEnemy = true;

            presentedCardEntity = contexts.game.CreateEntity();
            // The reward card depends on the lost-sword flag. The card stays hidden until the
            // reward step of the sequence.
            presentedCardEntity.AddCard(TmpWinTargetSceneData.FoundLostSword ? new CardDataID("lostSword") : new CardDataID("sealOfFate"));
            presentedCardEntity.AddPosition(new Vector2(0, 0));
            presentedCardEntity.AddScale(1);
            presentedCardEntity.isCardFlipped = true;
            presentedCard.Link(presentedCardEntity, Contexts.sharedInstance.game);
            presentedCard.Visible = false;

            // Needs the hero and enemy entities and their card nodes assigned above, so it has to
            // come after them.
            UpdateHero();
            UpdateEmbarkTarget();
            UpdateUI();

            Vector2 enterPosition = Invariants.SizeScreen / 2;
            // The hover point is one card height plus 3 scaled pixels above the centre. For
            // example, with a card height of 200 and scale 3 it sits 209 pixels above the centre.
            Vector2 hoverPosition = enterPosition - new Vector2(0, Invariants.CardSizeScreen.y + 3 * Invariants.PixelartScale);

            // The point where the hero's lunge ends, one card width to the right of the centre.
            MoveState outPosition = new MoveState(enterPosition + new Vector2(Invariants.CardSizeScreen.x, 0), 0, 0.5f, 1);
            // Off the screen: half a card left of the left edge and half a card below the bottom
            // edge.
            Vector2 exitPosition = new Vector2(-Invariants.CardSizeScreen.x / 2, Invariants.SizeScreen.y + Invariants.CardSizeScreen.y / 2);

            // The same tick count goes into the curtain animation and into the following delay, so
            // the sequence waits for the curtain to finish opening.
            int curtaintTicks = 60;
            ActionService.AddAction(contexts.game, contexts.game, new SequenceAction(
                new VisualOnlyMoveCardAction(hero.iD.value, new MoveState(enterPosition)),
                new VisualOnlyMoveCardAction(enemy.iD.value, new MoveState(enterPosition)),
                new VisualOnlyMoveCardAction(presentedCardEntity.iD.value, new MoveState(hoverPosition)),
                new TriggerSoundAction("curtainOpen"),
                new TriggerAnimationAction(contexts.game.heroEntity.iD.value, new AnimationTrigger("curtainOpen", new Dictionary<string, object>() {
                    { "ticks", curtaintTicks },
                })),
                new DelayAction(curtaintTicks),
                new DelayAction(60),
                new VisualOnlyMoveCardAction(hero.iD.value, outPosition, new FixedInterpolation(13, EasingFunction.EaseInOutCubic)),
                new TriggerSoundAction("heroAttack"),
                new DelayAction(10),
                new VisualOnlyMoveCardAction(hero.iD.value, new MoveState(enterPosition), new FixedInterpolation(7, EasingFunction.EaseInCubic), CardMoveComponent.MoveName.Reposition, outPosition),
                new TriggerSoundAction("enemyDie"),
                new VisualOnlyMoveCardAction(enemy.iD.value, new MoveState(exitPosition, 0, -10), new FixedInterpolation(60, EasingFunction.Linear)),
                new TriggerSoundAction("floorWon"),
                new WrapperAction(c => {
                    // The lost-sword flag is cleared once the card is shown. The loop flag is left
                    // set here because _Process reads it and clears it at continue time.
                    heroCard.ForcePortraitAnimation = "cheer";
                    if (TmpWinTargetSceneData.FoundLostSword) {
                        presentedCard.Visible = true;
                        TmpWinTargetSceneData.FoundLostSword = false;
                    } else if (TmpWinTargetSceneData.Loop) {
                        presentedCard.Visible = true;
                    }
                    GetNode<FallingCardsNode>("%FallingCards").Start(gameState.Deck);
                }),
                new DelayAction(120),
                new WrapperAction(c => {
                    GetNode<Godot.Label>("%ClickToContinue").Visible = true;
                })
            )
        );
        }

        /// <summary>
        /// The card entity is replaced before the node is unlinked and linked again, so the node
        /// shows the selected hero's card.
        /// </summary>
        protected void UpdateHero() {
            string heroID = m.SelectedHero;
            double heroMaxHealth = GameStateService.GetHeroBaseHealthForTowers(heroID);
            hero.ReplaceCard(new CardDataID(heroID));

            heroCard.Unlink();
            heroCard.Link(hero, Contexts.sharedInstance.game);
        }

        protected void UpdateEmbarkTarget() {
            GetNode<TextureRect>("%TowerTop").Visible = true;

            enemy.ReplaceCard(t.Enemy);
            enemyCard.Visible = true;
            enemyCard.Unlink();
            enemyCard.Link(enemy, Contexts.sharedInstance.game);
        }

        /// <summary>
        /// Systems advance once per physics tick, so the tick counts in the sequence follow the
        /// physics rate.
        /// </summary>
        public override void _PhysicsProcess(float delta) {
            systems.Execute();
            systems.Cleanup();

            int newHash = HashCode.Combine(Invariants.Hash);
            if (hash != newHash) {
                uiUpdate = 2;

                hash = newHash;
            }
            if (uiUpdate > 0) {
                UpdateUI();
                uiUpdate--;
            }
        }

        public override void _Process(float delta) {
            // Input is polled as a held state, so holding the button also counts as a continue.
            if (Input.IsMouseButtonPressed((int)ButtonList.Left) || Input.IsActionJustPressed("ui_accept")) {
                // Input is ignored while any action runs, so the intro sequence must finish first,
                // and also after the first continue.
                if (clickedContinue || ActionService.AreActionsExecuting(contexts.game)) {
                    return;
                }
                int curtaintTicks = 60;
                ActionService.AddAction(contexts.game, contexts.game, new SequenceAction(
                    new TriggerSoundAction("curtainClose"),
                    new TriggerAnimationAction(contexts.game.heroEntity.iD.value, new AnimationTrigger("curtainClose", new Dictionary<string, object>() {
                        { "ticks", curtaintTicks },
                    })),
                    new DelayAction(curtaintTicks),
                    new WrapperAction(c => {
                        // Loop runs go to the floor transition and clear the flag. Otherwise a run
                        // state leads to the win scene, and no run state leads to the unlock
                        // scene, which is then told to continue to the map.
                        if (TmpWinTargetSceneData.Loop) {
                            TmpWinTargetSceneData.Loop = false;
                            GetTree().ChangeScene("res://scenes/floor_transition.tscn");
                        } else if (gameState != null) {
                            GetTree().ChangeScene("res://scenes/win.tscn");
                        } else {
                            UnlockScene.TmpUnlockSceneData.ContinueWithAfterwards = "map";
                            GetTree().ChangeScene("res://scenes/unlock.tscn");
                        }
                    })
                ));

                clickedContinue = true;
            }
        }

        /// <summary>
        /// Centres the tower top horizontally and places it 8 scaled pixels above the screen's
        /// centre line. For example, on a 1920×1080 screen with a tower 64 wide at scale 3, it
        /// lands at (864, 516).
        /// </summary>
        public static Vector2 CalculateTowerTopPosition(Node root) {
            return Invariants.SizeScreen / 2 - root.GetNode<TextureRect>("%TowerTop").RectSize * new Vector2(0.5f, 0) * (float)Invariants.PixelartScale - new Vector2(0, 8) * (float)Invariants.PixelartScale;
        }

        private void UpdateUI() {
            int scale = Invariants.PixelartScale;
            GetNode<TextureRect>("%TargetImage").RectScale = new Vector2(scale, scale);
            // The target image is centred using its scaled size, then moved by the shared target
            // offset.
            GetNode<TextureRect>("%TargetImage").RectPosition = (Invariants.SizeScreen / 2) - (GetNode<TextureRect>("%TargetImage").RectSize / 2 * scale) + ChooseScene.CalculateTargetOffset() * Invariants.PixelartScale;
            GetNode<TextureRect>("%TargetImage/BG").RectPosition = ChooseScene.CalculateTargetBGOffset();
            // On the first of the two passes only, the image size is taken again from its texture,
            // and ChooseBar is set to zero size so that it falls back to its minimum size before
            // being centred.
            if (uiUpdate > 1) {
                if (GetNode<TextureRect>("%TargetImage").Texture != null) {
                    GetNode<TextureRect>("%TargetImage").RectSize = GetNode<TextureRect>("%TargetImage").Texture.GetSize();
                }

                GetNode<Control>("%ChooseBar").RectSize = new Vector2(0, 0);
            }
            if (Invariants.PortraitMode) {
                var w = GetNode<Control>("%ChooseBar");
                // In portrait mode the bar spans the screen minus 20 scaled pixels. In landscape
                // it is at least two thirds of the screen width.
                w.RectMinSize = w.RectSize = new Vector2(Invariants.SizeScreen.x - Invariants.PixelartScale * 20, 0);
            } else {
                GetNode<Control>("%ChooseBar").RectMinSize = new Vector2(Invariants.SizeScreen.x / 3 * 2, 0);
            }
            // Centring uses the bar's current size, so it relies on the size reset and minimum
            // size set above.
            GetNode<Control>("%ChooseBar").RectPosition = (Invariants.SizeScreen / 2) - (GetNode<Control>("%ChooseBar").RectSize / 2);

            if (GetNode<TextureRect>("%TowerTop").Visible) {
                GetNode<TextureRect>("%TowerTop").RectScale = new Vector2(scale, scale);
                GetNode<TextureRect>("%TowerTop").RectPosition = CalculateTowerTopPosition(this);
            }
        }

        public override void _ExitTree() {
            // Tears down the systems and the shared contexts when the scene leaves the tree.
            systems.TeardownContextAndSystems();
        }

        public void OnAnimationTrigger(GameEntity entity, ISet<AnimationTrigger> triggers) {
            foreach (var t in triggers) {
                if (t.AnimationID == "curtainClose") {
                    // Curtains centre on the hero's current position and move over the tick count
                    // carried by the trigger.
                    int ticks = (int)t.Parameters["ticks"];
                    GetNode<CurtainsNode>("%Curtains").SetTargetOpen(false, hero.position.value, ticks, CurtainsNode.Mode.Shutter);
                } else if (t.AnimationID == "curtainOpen") {
                    int ticks = (int)t.Parameters["ticks"];
                    GetNode<CurtainsNode>("%Curtains").SetTargetOpen(true, hero.position.value, ticks, CurtainsNode.Mode.Shutter);
                }
            }
        }
    }
}
