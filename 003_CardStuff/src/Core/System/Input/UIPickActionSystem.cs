/*
 * Turns taps on board positions into hero turns, and builds the action sequences that run a whole
 * turn: the hero's move, the enemy phase, end-of-turn effects, leaving a room and setting up the
 * next one. Each Execute call either starts an interaction at once or, while queued actions are
 * still executing, stores the tap as a QueuedUIAction entity and replays the earliest stored tap
 * once the queue is idle. TriggerInteraction picks a spell cast, a card interaction, a move or a
 * teleport. Each of these is an iterator of actions that ActionService receives wrapped in a
 * SequenceAction. Those iterators share MonsterTurn and EndOfTurnActions, which hand over to
 * OnPreRoundStartActions, FillRoomAction and OnPostRoundStartActions when the hero leaves a room.
 * Many steps are WrapperActions, so their work happens when the action runs and not when the
 * sequence is built.
 */
using Action;
using Base.Board;
using Base.Card;
using Base.Utils;
using CardStuff.Action;
using CardStuff.Card;
using CardStuff.Service;
using CardStuff.Utils;
using Core.Action;
using Core.Card;
using Core.Service;
using Entitas;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.System.Input
{
    using static MoreLinq.Extensions.MinByExtension;
    /// <summary>
    /// Entitas execute system that reads the touch flags and the QueuedUIAction entities on every
    /// Execute call. Apart from its group it keeps no turn state of its own; phase, turn and hero
    /// state all live on entities in the game context.
    /// </summary>
    public class UIPickActionSystem : IExecuteSystem
    {
        private readonly Contexts contexts;
        /// <summary>
        /// Handed to the undo snapshot and to SaveIngameState when a spell or teleport turn is
        /// built, since those iterators are instance methods.
        /// </summary>
        private readonly IGameState gameState;

        /// <summary>
        /// Holds the taps that wait for replay. Entities flagged destroyed fall out of this group,
        /// so setting isDestroyed is how an entry is removed from the queue.
        /// </summary>
        private IGroup<GameEntity> _queuedUIActions;

        public UIPickActionSystem(Contexts contexts, CardStuff.Utils.IGameState gameState)
        {
            this.contexts = contexts;
            this.gameState = gameState;

            // The group is created once here and Entitas keeps it updated as QueuedUIAction and
            // Destroyed change, so Execute always sees the current queue without rebuilding it.
            _queuedUIActions = contexts.game.GetGroup(GameMatcher
                .AllOf(GameMatcher.QueuedUIAction)
                .NoneOf(GameMatcher.Destroyed));
        }


        /// <summary>
        /// Has two branches. With queued taps, it appends new taps and replays at most one old tap
        /// per call. With an empty queue, it runs a tap at once when idle, or queues it while
        /// actions are executing.
        /// </summary>
        public void Execute()
        {
            // When taps are already waiting, a new tap is appended rather than run. This keeps
            // taps in the order they were made and stops a later tap from overtaking an earlier
            // one.
            if (_queuedUIActions.count > 0)
            {
                bool clearQueue = false;
                if (contexts.game.isUITouchPressed)
                {
                    GameEntity pressedEntity = contexts.game.uITouchPressedEntity;
                    if (pressedEntity != null && pressedEntity.hasBoardLocation)
                    {
                        // A tap outside the Main phase discards the whole queue instead of being
                        // stored, because the room is being set up or torn down.
                        if (contexts.game.roomPhase.phase != RoomPhase.Main)
                        {
                            clearQueue = true;
                        }
                        else
                        {
                            QueueFutureAction(pressedEntity, contexts.game);
                        }
                    }
                    // The pressed flag is reset whether or not the tap was used, so each tap is
                    // handled in exactly one Execute call.
                    contexts.game.uITouchPressedEntity.isUITouchPressed = false;
                }
                // Losing the run or moving to the next floor also throws away every queued tap, so
                // no stored tap can fire on a board that no longer matches it.
                if (contexts.game.isRunLost || contexts.game.isMoveToNextFloor)
                {
                    clearQueue = true;
                }
                if (contexts.game.roomPhase.phase != RoomPhase.Main)
                {
                    clearQueue = true;
                }
                // Replays only when ActionService has nothing queued running and nothing has asked
                // for a clear. At most one queued entry is used per call, so the next one waits
                // until this turn's actions have finished.
                if (!ActionService.AreQueueActionsExecuting(contexts.game) && !clearQueue)
                {
                    // MoreLinq's MinBy returns every entry that shares the smallest atTick, and
                    // First takes one of them. The oldest tap is therefore replayed first; for
                    // example, ticks 40, 42 and 45 replay in that order over three idle calls.
                    GameEntity queuedEntity = _queuedUIActions.AsEnumerable().MinBy(e => e.queuedUIAction.atTick).First();
                    // Looked up by ID at replay time. A target destroyed since the tap gives null,
                    // or an entity without a board location, and the whole queue is then dropped.
                    GameEntity target = contexts.game.GetEntityWithID(queuedEntity.queuedUIAction.target);
                    if (target == null || !target.hasBoardLocation)
                    {
                        clearQueue = true;
                    }
                    else
                    {
                        // A queued tile tap is replayed only if that tile still holds no card. A
                        // card that has moved onto the tile since the tap clears the queue instead
                        // of being walked into.
                        if (target.hasBoardLocationEntity)
                        {

                            if (contexts.game._GetCardsWithBoardLocation(target.boardLocation.location).Any())
                            {
                                clearQueue = true;
                            }
                            else
                            {
                                // Passes delayed as true because QueueFutureAction already
                                // appended the uiPick animation when the tap was stored, so it is
                                // not played twice. If no interaction fits any more,
                                // TriggerInteraction returns false and the rest of the queue is
                                // discarded.
                                clearQueue = !TriggerInteraction(target, target.boardLocation.location, true);
                            }

                        }
                        else
                        {
                            // An entity that is neither a tile nor a card cannot be acted on, so
                            // the queue is cleared.
                            if (target.hasCard)
                            {
                                clearQueue = !TriggerInteraction(target, target.boardLocation.location, true);
                            }
                            else
                            {
                                clearQueue = true;
                            }
                        }
                    }
                    // The replayed entry is removed whether or not it started anything, so one
                    // entry can never be replayed twice.
                    queuedEntity.isDestroyed = true;
                }
                if (clearQueue)
                {
                    // Clearing marks every remaining entry destroyed, including entries newer than
                    // the one just replayed.
                    foreach (GameEntity entity in _queuedUIActions.GetEntities())
                    {
                        entity.isDestroyed = true;
                    }
                }
            }
            else
            {
                // Empty queue. A tap runs at once when no action is executing. While actions run,
                // it is stored, but only in the Main phase; otherwise it is dropped.
                if (contexts.game.isUITouchPressed)
                {
                    GameEntity pressedEntity = contexts.game.uITouchPressedEntity;
                    GameEntity hero = contexts.game.heroEntity;
                    if (pressedEntity != null && pressedEntity.hasBoardLocation && hero != null)
                    {
                        if (!ActionService.AreQueueActionsExecuting(contexts.game))
                        {
                            var cardOnBoard = contexts.game._GetCardsWithBoardLocation(pressedEntity.boardLocation.location);
                            // A card tap always passes this check. A tile tap passes only when no
                            // card stands on that tile, so tapping the tile under a card does
                            // nothing here. Delayed is false, so the uiPick animation plays as
                            // part of the action.
                            if (!pressedEntity.hasBoardLocationEntity || !cardOnBoard.Any())
                            {
                                TriggerInteraction(pressedEntity, pressedEntity.boardLocation.location, false);
                            }
                        }
                        else
                        {
                            if (contexts.game.roomPhase.phase == RoomPhase.Main)
                            {
                                QueueFutureAction(pressedEntity, contexts.game);
                            }
                        }
                    }
                    contexts.game.uITouchPressedEntity.isUITouchPressed = false;
                }
                else if (!ActionService.AreQueueActionsExecuting(contexts.game))
                {
                    if (contexts.game.currentUIActionEntity != null)
                    {
                        contexts.game.currentUIActionEntity.isCurrentUIAction = false;
                    }
                }
            }
        }



        /// <summary>
        /// Tries the options in a fixed order and returns true as soon as one adds an action: a
        /// valid target for the active hero spell, then an interactable card, then a reachable
        /// tile, then a teleportable tile. For example, a tile that is both reachable and
        /// teleportable is walked to, and the teleport counter is not spent.
        /// </summary>
        private bool TriggerInteraction(GameEntity target, BoardLocation targetLocation, bool delayed)
        {
            IGameOrSimEntity spell = CombatService.GetTopHeroSpell(contexts.game, true);
            if (spell != null)
            {
                // Only spells whose behaviour is a BasicSpellCardBehavior can take a target here.
                // Any other active spell falls through to the normal card, move or teleport
                // handling.
                var behavior = CardRepository.GenerateCardBehaviorFromData(spell.card.data) as BasicSpellCardBehavior;
                if (behavior != null)
                {
                    if (behavior.IsValidTarget(contexts.game.heroEntity, spell, target, targetLocation, contexts.game))
                    {
                        ActionService.AddAction(contexts.game, contexts.game, new SequenceAction(ChooseSpellTargetActions(spell, targetLocation, contexts.game.heroEntity, contexts.game)));
                        return true;
                    }
                }
            }
            // A tapped card never reaches the move or teleport branches. Without CardInteractable
            // the tap is refused even when the card's tile could be reached.
            if (target.hasCard)
            {
                if (target.hasCardInteractable)
                {
                    ActionService.AddAction(contexts.game, contexts.game, new SequenceAction(InteractWithCardActions(target, contexts.game.heroEntity, delayed, gameState, contexts.game)));
                    return true;
                }

                return false;
            }
            else if (target.hasBoardLocationEntity)
            {
                if (target.hasReachableVia)
                {
                    ActionService.AddAction(contexts.game, contexts.game, new SequenceAction(MoveToBoardLocationActions(target, contexts.game.heroEntity, delayed)));
                    return true;
                }

                if (target.isTeleportableLocation)
                {
                    ActionService.AddAction(contexts.game, contexts.game, new SequenceAction(TeleportActions(targetLocation, contexts.game.heroEntity, contexts.game)));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs the enemy side of a turn and the end-of-turn work, and reruns both while the hero
        /// is sleeping. Being an iterator, each condition is read when the enumeration reaches it
        /// and not when MonsterTurn is called, so it sees whatever the earlier yielded actions have
        /// changed by then.
        /// </summary>
        private static IEnumerable<IActionData> MonsterTurn(GameEntity hero, GameContext context, CardStuff.Utils.IGameState gameState, Func<IEnumerable<IActionData>> onSlowInteraction)
        {
            bool slowInteractionHasBeenDone = false;
            bool rerun = false;
            do
            {
                // Quick turns skip the enemy phase, but card flips, the slow interaction and
                // end-of-turn handling still run.
                if (!context.TurnEntity.isQuickTurn)
                {
                    foreach (var a in EnemyTurnCardActions(hero, context))
                    {
                        yield return a;
                    }
                }
                if (hero.heroRoomState.state == HeroRoomState.InRoom)
                {
                    yield return CardFlipActions();
                }
                // The slow-interaction callback runs only on the first pass. A sleep rerun
                // therefore repeats enemy turns and end-of-turn effects but never the card's slow
                // effect.
                if (hero != null && !slowInteractionHasBeenDone)
                {
                    foreach(var a in onSlowInteraction())
                    {
                        yield return a;
                    }
                    slowInteractionHasBeenDone = true;
                }
                foreach (var a in EndOfTurnActions(hero, context, gameState))
                {
                    yield return a;
                }
                rerun = false;
                // A sleeping hero gets a TrySleepAction with -1 and a 15-tick delay, and then a
                // whole further pass. The loop keeps going for as long as hasSleeping is still set
                // when this check is reached.
                if (hero != null && hero.hasSleeping)
                {
                    yield return new TrySleepAction(hero.iD.value, -1);
                    yield return new DelayAction(15);
                    rerun = true;
                }
            } while (rerun);
            // Soaring shields are recalculated once, after the last pass, and not after each sleep
            // rerun.
            foreach (var a in CombatService.RecalculateSoaringShields(context))
            {
                yield return a;
            }
        }

        /// <summary>
        /// Only spells cast on the hero can make the hero's origin relevant.
        /// </summary>
        public static bool IsOriginRelevantBecauseOfActiveSpell(IGameOrSimContext context)
        {
            // Returns true only when the top hero spell is a basic spell aimed at the hero and
            // that spell reports origin relevance. Every other case, including no spell at all,
            // gives false.
            IGameOrSimEntity spell = CombatService.GetTopHeroSpell(context, true);
            if(spell != null && spell.hasCard)
            {
                var behavior = CardRepository.GenerateCardBehaviorFromData(spell.card.data) as BasicSpellCardBehavior;
                if (behavior != null)
                {
                    if(behavior.SpellTarget == SpellTarget.Hero)
                    {
                        return behavior.IsOriginRelevantWhenCasting(context);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the full turn for tapping an interactable card, in this order: undo snapshot, UI
        /// highlight, pick animation, origin bookkeeping, the card's OnInteraction, room-exit
        /// handling, MonsterTurn with the card's slow interaction, then a save. The statements
        /// before the first yield run when enumeration starts and not when the method is called.
        /// </summary>
        public static IEnumerable<IActionData> InteractWithCardActions(GameEntity card, GameEntity hero, bool delayed, IGameState gameState, GameContext context)
        {
            // Taken before anything of the turn has run, so an undo returns to the board as it was
            // before this tap.
            UndoService.SetUndoState(gameState, context);
            // Moves the single current-UI-action highlight from whatever held it onto this card.
            if(context.currentUIActionEntity != null)
            {
                context.currentUIActionEntity.isCurrentUIAction = false;
            }
            card.isCurrentUIAction = true;


            EntityID cardID = card.iD.value;
            BoardLocation cardLocation = card.boardLocation.location;
            // The animation plays on the board location entity under the card, the same entity
            // QueueFutureAction animates, and not on the card itself.
            IGameOrSimEntity cardEntity = context._GetBoardLocationEntity(cardLocation);
            if (!delayed)
            {
                yield return new TriggerAnimationAction(cardEntity.iD.value, new AnimationTrigger("uiPick"));
            }
            // BoardLocation (0,0) is the value used when the hero has no board location; the same
            // default appears before the enemy turn and before a cast.
            BoardLocation heroLocationBeforeInteraction = BoardLocation.Create(0, 0);
            if(hero.hasBoardLocation)
            {
                heroLocationBeforeInteraction = hero.boardLocation.location;
            }

            ICardBehavior sourceCardBehavior = CardRepository.GenerateCardBehaviorFromData(card.card.data);

            hero.ReplacePreviousBoardLocation(heroLocationBeforeInteraction);
            // Set true when either the card interaction or an active hero-targeted spell needs the
            // hero's origin. It is narrowed again after the turn.
            hero.isOriginRelevant = sourceCardBehavior.IsOriginRelevantWhenInteracting(context) || IsOriginRelevantBecauseOfActiveSpell(context);

            yield return new StartTurnPlaceholderAction();

            // The card's own effects run before reachability is recalculated, so pathing reflects
            // the board after the interaction.
            foreach (var action in sourceCardBehavior.OnInteraction(hero, card, context))
            {
                yield return action;
            }

            if (hero.heroRoomState.state == HeroRoomState.InRoom)
            {
                yield return RecalculateReachableViaActions();
            }

            // Leaving the room or floor: board cards in sort-index order, then trinkets by BaseID,
            // get their exit hook. Living enemies are then healed by the difficulty amount, and
            // the hero receives a FlipCardAction with false.
            if (hero.heroRoomState.state == HeroRoomState.ExitFloor || hero.heroRoomState.state == HeroRoomState.ExitRoom)
            {
                List<IGameOrSimEntity> cardsOnBoardOrTrinkets = context._GetCardsWithCardArea(CardArea.Board)
                    .Where(c => c.hasBoardLocation)
                    .OrderBy(c => c.boardLocation.location.GetSortIndex())
                    .Concat(context._GetCardsWithCardArea(CardArea.Trinkets)
                    .OrderBy(c => c.card.data.BaseID)).ToList();
                foreach (var entity in cardsOnBoardOrTrinkets)
                {
                    if (entity.hasCard)
                    {
                        // A null result means the card has nothing to do on exit, and no
                        // SequenceAction is added for it.
                        var stateChangeActions = CardRepository.GenerateCardBehaviorFromData(entity.card.data).OnExitRoomWhileOnBoardOrTrinket(hero, entity, context);
                        if (stateChangeActions != null)
                        {
                            yield return new SequenceAction(stateChangeActions);
                        }
                    }
                }
                // The heal comes from difficulty; zero or less skips the heal loop altogether.
                int enemyHeal = CardStuff.Utils.DifficultyUtils.GetMonsterHealAtRoomExit(context);
                if(enemyHeal > 0)
                {
                    var cardsOnBoard = context._GetCardsWithCardArea(CardArea.Board)
                        .Where(c => c.hasBoardLocation && c.isEnemy && c.hasHealth)
                        .OrderBy(c => c.boardLocation.location.GetSortIndex()).ToList();
                    foreach(var enemy in cardsOnBoard)
                    {
                        yield return new HealTargetAction(enemy.iD.value, enemyHeal, false);
                    }
                }
                yield return new FlipCardAction(hero.iD.value, false);
            }

            // Read only after the interaction's actions have been yielded, so it holds the hero's
            // position after the interaction and before the enemy phase. OnSlowInteraction
            // receives it.
            BoardLocation heroLocationBeforeEnemyTurn = BoardLocation.Create(0, 0);
            if (hero.hasBoardLocation)
            {
                heroLocationBeforeEnemyTurn = hero.boardLocation.location;
            }

            // The lambda passes cardID and cardLocation as they were taken before the interaction.
            // The slow effect therefore refers to the card's original ID and tile, whatever has
            // happened to the card since.
            foreach (var a in MonsterTurn(hero, context, gameState, () => { return sourceCardBehavior.OnSlowInteraction(hero, cardID, heroLocationBeforeEnemyTurn, cardLocation, context); }))
            {
                yield return a;
            }

            // Recomputed without the card's part, so only an active hero-targeted spell keeps
            // origin relevance into the next turn.
            hero.isOriginRelevant = IsOriginRelevantBecauseOfActiveSpell(context);

            // Saved last, so the stored in-game state includes the enemy phase and all end-of-turn
            // effects.
            yield return SaveIngameState(gameState);

        }

        /// <summary>
        /// Builds a turn that casts the active spell at targetLocation. It runs OnCast, then
        /// OnAfterCast with the hero's position from before the cast, then a reaction from a
        /// surviving target, then MonsterTurn with no slow interaction, then a save.
        /// </summary>
        private IEnumerable<IActionData> ChooseSpellTargetActions(IGameOrSimEntity spell, BoardLocation targetLocation, GameEntity hero, GameContext context)
        {
            // Undo snapshot before the cast, taken when enumeration starts, as in
            // InteractWithCardActions.
            UndoService.SetUndoState(gameState, contexts.game);

            yield return new StartTurnPlaceholderAction();

            BoardLocation heroLocationBeforeCast = BoardLocation.Create(0, 0);
            if (hero.hasBoardLocation)
            {
                heroLocationBeforeCast = hero.boardLocation.location;
            }
            hero.isOriginRelevant = IsOriginRelevantBecauseOfActiveSpell(context);
            var behavior = CardRepository.GenerateCardBehaviorFromData(spell.card.data);
            var basicSpellBehavior = behavior as BasicSpellCardBehavior;
            // A spell whose behaviour is not a BasicSpellCardBehavior casts nothing, yet still
            // gets the reachability step, the monster turn and the save.
            if (basicSpellBehavior != null)
            {
                foreach (var action in basicSpellBehavior.OnCast(hero, spell, targetLocation, contexts.game))
                {
                    yield return action;
                }

                foreach(var action in basicSpellBehavior.OnAfterCast(hero, spell, targetLocation, heroLocationBeforeCast, contexts.game))
                {
                    yield return action;
                }

                // Looked up after the cast actions were yielded. A target brought to 0 health or
                // removed gets no OnAfterGettingAttackedByHero reaction.
                var entity = contexts.game._GetCardsWithBoardLocation(targetLocation).FirstOrDefault();
                if (entity != null && entity.hasHealth && entity.health.value > 0)
                {
                    var a_behavior = CardRepository.GenerateCardBehaviorFromData(entity.card.data) as IAttackableByHeroCardBehavior;
                    if (a_behavior != null)
                    {
                        // Marks the target as attacked this turn before its reaction.
                        // EndOfTurnActions clears that flag again.
                        entity.hasBeenAttackedThisTurn = true;
                        foreach (var action in a_behavior.OnAfterGettingAttackedByHero(hero, entity, contexts.game))
                        {
                            yield return action;
                        }
                    }
                }
            }

            if (hero.heroRoomState.state == HeroRoomState.InRoom)
            {
                yield return RecalculateReachableViaActions();
            }

            foreach (var a in MonsterTurn(hero, context, gameState, () => { return Enumerable.Empty<IActionData>(); }))
            {
                yield return a;
            }

            hero.isOriginRelevant = IsOriginRelevantBecauseOfActiveSpell(context);
            yield return SaveIngameState(gameState);

        }

        /// <summary>
        /// Builds a teleport turn: an undo snapshot, one teleport charge spent with -1, a move
        /// marked MoveReason.Teleport, reachability recalculated, then a full MonsterTurn and a
        /// save.
        /// </summary>
        private IEnumerable<IActionData> TeleportActions(BoardLocation targetLocation, GameEntity hero, GameContext context)
        {
            UndoService.SetUndoState(gameState, contexts.game);

            yield return new StartTurnPlaceholderAction();

            hero.isOriginRelevant = IsOriginRelevantBecauseOfActiveSpell(context);
            yield return new ModifyTeleportCounterAction(hero.iD.value, -1);
            yield return new MoveCardOnBoardAction(hero.iD.value, targetLocation, MoveReason.Teleport);
            if (hero.heroRoomState.state == HeroRoomState.InRoom)
            {
                yield return RecalculateReachableViaActions();
            }
            foreach (var a in MonsterTurn(hero, context, gameState, () => { return Enumerable.Empty<IActionData>(); }))
            {
                yield return a;
            }

            hero.isOriginRelevant = IsOriginRelevantBecauseOfActiveSpell(context);

            yield return SaveIngameState(gameState);

        }

        /// <summary>
        /// Walking to a reachable tile. This sequence itself yields no undo snapshot, no
        /// MonsterTurn and no save. It moves the hero with CombatService, then recalculates
        /// reachability and interactability.
        /// </summary>
        private IEnumerable<IActionData> MoveToBoardLocationActions(GameEntity boardLocationEntity, GameEntity hero, bool delayed)
        {
            if (contexts.game.currentUIActionEntity != null)
            {
                contexts.game.currentUIActionEntity.isCurrentUIAction = false;
            }
            // Takes over the current-UI-action highlight from whatever entity held it, as card
            // interactions do.
            boardLocationEntity.isCurrentUIAction = true;
            if (!delayed)
            {
                yield return new TriggerAnimationAction(boardLocationEntity.iD.value, new AnimationTrigger("uiPick"));
            }


            if (hero.hasBoardLocation)
            {
                // The previous location is set to where the hero stands before the move.
                hero.ReplacePreviousBoardLocation(hero.boardLocation.location);
            }
            hero.isOriginRelevant = IsOriginRelevantBecauseOfActiveSpell(contexts.game);
            yield return CombatService.MoveHeroOntoActions(contexts.game, boardLocationEntity);
            yield return RecalculateReachableViaActions();
            yield return RecalculateInteractableActions();

        }

        /// <summary>
        /// Stores the tap with the current tick and the tapped entity's ID for later replay. The
        /// uiPick animation goes on the tile's board location entity now, so the player sees the
        /// tap register at once; that is why replay passes delayed as true.
        /// </summary>
        private void QueueFutureAction(GameEntity pressedEntity, GameContext context)
        {
            contexts.game.CreateEntity().AddQueuedUIAction((int)context.IngameTick, pressedEntity.iD.value);
            var boardEntity = contexts.game._GetBoardLocationEntity(pressedEntity.boardLocation.location) as GameEntity;
            boardEntity.AppendAnimationTrigger(new AnimationTrigger("uiPick"));
        }

        /// <summary>
        /// Two steps run in order. The first checks hero health at 0 or below, sets isHeroDied only
        /// on a real GameContext, and plays the death sound with a 70-tick delay. The second issues
        /// RunLostAction only when that flag is set, so simulation contexts never lose the run.
        /// </summary>
        public static IActionData UpdateLossActions()
        {
            return new SequenceAction(
                            new WrapperAction((context, payload) =>
                            {
                                if (context.GameOrSimContext.HeroEntity.health.value <= 0)
                                {
                                    if (context.GameOrSimContext as GameContext != null)
                                    {
                                        (context.GameOrSimContext as GameContext).isHeroDied = true;
                                    }
                                    return new ActionResultFinished(new SequenceAction(new TriggerSoundAction("heroDie"), new DelayAction(70)));
                                }
                                return ActionResultFinished.Simple;
                            }),
                            new WrapperAction((context, payload) =>
                            {
                                if (context.GameOrSimContext as GameContext != null && (context.GameOrSimContext as GameContext).isHeroDied)
                                {
                                    return new ActionResultFinished(new RunLostAction());
                                }
                                return ActionResultFinished.Simple;
                            })
                        );
        }

        /// <summary>
        /// Checks for a floor win once per turn while the floor is not yet won. On a dungeon boss
        /// floor the win needs HasAliveBoss to return null. On any other floor, no alive enemy
        /// cards is enough. Any other case finishes with no follow-up.
        /// </summary>
        public static IActionData UpdateWinActions(IGameState gameState)
        {
            return new WrapperAction((context, payload) =>
            {
                if (!context.GameOrSimContext.IsFloorWon)
                {
                    if(gameState as DungeonRunState != null && DungeonRunBuilder.IsBossFloor(gameState as DungeonRunState))
                    {
                        var aliveBosses = GameStateService.HasAliveBoss(context.GameOrSimContext);
                        if (aliveBosses == null)
                        {
                            return new ActionResultFinished(new WonFloorAction());
                        }

                    }
                    else if (!context.GameOrSimContext._GetAliveEnemyCards().Any())
                    {
                        return new ActionResultFinished(new WonFloorAction());
                    }

                }
                return ActionResultFinished.Simple;
            });
        }



        /// <summary>
        /// Flips every face-down board card that has a path, nearest first, by the length of
        /// unsmoothedOnTargetPath, staggered 10 apart. For example, path lengths 1 and 3 flip the
        /// first card at once and the second 10 later.
        /// </summary>
        public static IActionData CardFlipActions()
        {
            return new WrapperAction((context, payload) =>
            {
                List<IActionData> actions = new List<IActionData>();
                var cardsOnBoard = context.GameOrSimContext._GetCardsWithCardArea(CardArea.Board)
                    .Where(card => !card.isCardFlipped && card.hasReachableVia)
                    .OrderBy(c => c.reachableVia.unsmoothedOnTargetPath.Length);
                foreach (var card in cardsOnBoard)
                {
                    actions.Add(new FlipCardAction(card.iD.value, true));
                }
                return new ActionResultFinished(ActionService.CreateStaggeredParallelAction(actions, 10));
            });
        }

        /// <summary>
        /// pathingGrid defaults to null. EnemyTurnCardActions passes the grid it already built for
        /// hashing, and all other callers pass nothing.
        /// </summary>
        public static IActionData RecalculateReachableViaActions(TilePathNode[,] pathingGrid = null)
        {
            return new WrapperAction((context, payload) =>
            {
                PathService.RecalculateReachableVia(context.GameOrSimContext, pathingGrid);
                return ActionResultFinished.Simple;
            });
        }

        /// <summary>
        /// Clears every telegraphed move, then gives each enemy whose behaviour moves by AI a new
        /// telegraphed move from its movement type. A null result leaves that enemy without one.
        /// Casts the context to GameContext.
        /// </summary>
        public static IActionData CalculateTelegraphedMovesAction()
        {
            return new WrapperAction((context, payload) =>
            {
                var contextTelegraphedMoves = (context.GameOrSimContext as GameContext).GetGroup(GameMatcher.TelegraphedMove);
                foreach(var tMove in contextTelegraphedMoves.GetEntities())
                {
                    tMove.RemoveTelegraphedMove();
                }

                var enemies = (context.GameOrSimContext as GameContext).GetGroup(GameMatcher.Enemy).AsEnumerable();
                foreach(var enemy in enemies)
                {
                    var enemyBehavior = CardRepository.GenerateCardBehaviorFromData(enemy.card.data) as IAIMovingCardBehavior;
                    if(enemyBehavior != null)
                    {
                        var telegraphedMove = BasicMonsterCardBehavior.CalculateTelegraphedMove(enemyBehavior.MovementType, context.GameOrSimContext.HeroEntity, enemy, context.GameOrSimContext);
                        if(telegraphedMove != null)
                        {
                            enemy.AddTelegraphedMove(telegraphedMove.Value);
                        }
                    }
                }

                return ActionResultFinished.Simple;
            });
        }

        /// <summary>
        /// Rebuilds three sets of flags from scratch: CardInteractable on flipped board cards,
        /// SpellInteractable on valid spell targets, and TeleportableLocation on empty unreachable
        /// positions. Each set is cleared before it is rebuilt, so flags never pile up from earlier
        /// turns.
        /// </summary>
        public static IActionData RecalculateInteractableActions()
        {
            return new WrapperAction((context, payload) =>
            {
                foreach (var c in (context.GameOrSimContext as GameContext).GetGroup(GameMatcher.CardInteractable).GetEntities())
                {
                    c.RemoveCardInteractable();
                }
                // Once the run is lost this returns right after the CardInteractable flags are
                // cleared, so no card stays interactable. The spell and teleport flags are not
                // touched in that case.
                if (context.GameOrSimContext as GameContext != null && (context.GameOrSimContext as GameContext).isRunLost)
                {
                    return ActionResultFinished.Simple;
                }

                var cards = (context.GameOrSimContext as GameContext).GetEntitiesWithCardArea(CardArea.Board).Where(e => e.hasCard && e.hasBoardLocation && e.isCardFlipped);
                IGameOrSimEntity equippedWeapon = CombatService.GetTopHeroWeapon(context.GameOrSimContext, true);
                IGameOrSimEntity activeSpell = CombatService.GetTopHeroSpell(context.GameOrSimContext, true);
                foreach (var card in cards)
                {
                    var cardBehavior = CardRepository.GenerateCardBehaviorFromData(card.card.data);
                    var typeOfCard = cardBehavior.CardType;
                    // A null result means the card cannot be interacted with and gets no
                    // component. Otherwise the returned tiles are stored with the flag from
                    // InteractionByTeleport.
                    BoardLocation[] cardInteractionTiles = cardBehavior.AllowsInteractionVia(card, equippedWeapon, activeSpell, context.GameOrSimContext);

                    if (cardInteractionTiles != null)
                    {
                        bool canInteractWithNoMovement = cardBehavior.InteractionByTeleport(card, equippedWeapon, activeSpell, context.GameOrSimContext);
                        card.AddCardInteractable(cardInteractionTiles, canInteractWithNoMovement);
                    }
                }

                foreach (var g in (context.GameOrSimContext as GameContext).GetGroup(GameMatcher.SpellInteractable).GetEntities())
                {
                    g.isSpellInteractable = false;
                }

                if (activeSpell != null)
                {
                    var sBehavior = CardRepository.GenerateCardBehaviorFromData(activeSpell.card.data) as BasicSpellCardBehavior;
                    if (sBehavior != null)
                    {
                        // Every entity with a board location that is a card or a tile is tested
                        // against the active spell, so both cards and empty tiles can become spell
                        // targets.
                        foreach (var sTarget in (context.GameOrSimContext as GameContext).GetEntities().Where(e => e.hasBoardLocation && (e.hasCard || e.hasBoardLocationEntity)))
                        {
                            if (sBehavior.IsValidTarget(context.GameOrSimContext.HeroEntity, activeSpell, sTarget, sTarget.boardLocation.location, context.GameOrSimContext))
                            {
                                sTarget.isSpellInteractable = true;
                            }
                        }
                    }
                }

                foreach (var g in (context.GameOrSimContext as GameContext).GetGroup(GameMatcher.TeleportableLocation).GetEntities())
                {
                    g.isTeleportableLocation = false;
                }


                // Teleport targets exist only while the hero has a teleport counter above zero.
                // They are positions with no path to them and no card on them.
                if (context.GameOrSimContext.HeroEntity != null && context.GameOrSimContext.HeroEntity.hasTeleportCounter && context.GameOrSimContext.HeroEntity.teleportCounter.value > 0)
                {
                    foreach (var g in (context.GameOrSimContext as GameContext).GetEntities().Where(e => e.hasBoardLocation && !e.hasReachableVia && !context.GameOrSimContext._GetCardsWithBoardLocation(e.boardLocation.location).Any()))
                    {
                        g.isTeleportableLocation = true;
                    }
                }
                return ActionResultFinished.Simple;
            });
        }

        /// <summary>
        /// Saves only in a real GameContext. In a simulation the action finishes and writes
        /// nothing.
        /// </summary>
        public static IActionData SaveIngameState(IGameState gameState)
        {
            return new WrapperAction((context, payload) =>
            {
                if (context.GameOrSimContext as GameContext != null)
                {
                    IngameState state = IngameSaveSystem.MarshalIngameState(context.GameOrSimContext as GameContext);
                    SaveSystem.Save(gameState, state);
                }
                return ActionResultFinished.Simple;
            });
        }

        /// <summary>
        /// Collects the distinct card data from flipped board cards, the weapon and armor piles,
        /// trinkets, the hero draw pile and quests, then writes the card levels for heroClass into
        /// the meta save. It runs at the end of every turn that does not leave the floor.
        /// </summary>
        public static IActionData UpdateCardLevels(string heroClass)
        {
            return new WrapperAction((context, payload) =>
            {
                var dataIds = context.GameOrSimContext._GetCardsWithCardArea(CardArea.Board).Where(c => c.isCardFlipped).Concat(context.GameOrSimContext._GetCardsWithCardArea(CardArea.HeroGearWeapon)).Concat(context.GameOrSimContext._GetCardsWithCardArea(CardArea.HeroGearArmor)).Concat(context.GameOrSimContext._GetCardsWithCardArea(CardArea.Trinkets)).Concat(context.GameOrSimContext._GetCardsWithCardArea(CardArea.HeroDrawPile)).Concat(context.GameOrSimContext._GetCardsWithCardArea(CardArea.Quests)).Select(c => c.card.data).Distinct();
                MetaSaveSystem.Save(MetaSaveSystem.LoadOrDefault().EnsureCardLevel(dataIds, heroClass));
                return ActionResultFinished.Simple;
            });
        }


        /// <summary>
        /// For each NightmareBuff, hurts every flipped, sleeping card that has health by the
        /// smaller of the buff's modifier and the card's sleeping value, with a 20-tick delay after
        /// each hit. For example, modifier 3 on a card with sleeping 2 deals 2 Aura damage.
        /// </summary>
        private static IEnumerable<IActionData> NightmareActions(IGameOrSimContext context)
        {
            // The card array is fetched once, but the Where and OrderBy run again for each buff,
            // so each buff sees the sleeping and health state left by the buffs before it.
            var cards = context.ContextAware<IGameOrSimEntity[]>(ga => ga.GetGroup(GameMatcher.Card).GetEntities(), ga => ga.GetGroup(SimMatcher.Card).GetEntities())
                .Where(c => c.hasBoardLocation)
                .OrderBy(c => c.boardLocation.location.GetSortIndex());
            var buffs = context.FilterBuffs<NightmareBuff>();
            foreach (NightmareBuff buff in buffs)
            {
                bool activated = false;
                foreach (var card in cards)
                {
                    if (card.hasSleeping && card.hasHealth && card.isCardFlipped)
                    {
                        // The buff's source is activated only before its first hit and deactivated
                        // only if something was hit, so a buff with no targets shows nothing.
                        if (!activated)
                        {
                            yield return new ActivateCardAction(buff.Source, true);
                            activated = true;
                        }

                        int lastSleepingValue = card.sleeping.value;
                        EntityID cardId = card.iD.value;
                        int damage = Math.Min(buff.Modifier, lastSleepingValue);
                        yield return new HurtTargetAction(cardId, damage, HurtSource.Aura);
                        yield return new DelayAction(20);
                    }
                }
                if (activated)
                {
                    yield return new DeactivateCardAction(buff.Source);
                }
            }
        }

        /// <summary>
        /// Runs the enemy phase in two passes, then adds one to the turn counter. First, every
        /// flipped board card gets its before-enemy-turn hook. Then every card at each board
        /// position, in sort-index order, takes its turn between activate and deactivate actions.
        /// </summary>
        private static IEnumerable<IActionData> EnemyTurnCardActions(GameEntity hero, GameContext context)
        {
            // The first pass works on a fixed list, so cards that appear or flip during these
            // hooks are not included.
            var cards = context._GetCardsWithCardArea(CardArea.Board)
                .Where(c => c.hasBoardLocation && c.isCardFlipped)
                .OrderBy(c => c.boardLocation.location.GetSortIndex()).ToList();
            foreach (var card in cards)
            {
                if (card.hasCard)
                {
                    var actions = CardRepository.GenerateCardBehaviorFromData(card.card.data).OnBeforeEnemyTurnWhileOnBoardAndFlipped(hero, card, context);
                    if (actions != null)
                    {
                        yield return new SequenceAction(actions);
                    }
                }
            }
            // Each position must have exactly one board location entity, because First throws when
            // there is none. The query is lazy: OrderBy reads all positions when the second pass
            // starts, so each position's card list is taken at that moment, after the first pass's
            // actions were yielded.
            var boardPositions = BoardUtils.GetAll()
                .Select(l => {
                    var entityList = context._GetEntitiesWithBoardLocation(l);
                    var cardEntities = entityList.Where(e => e.hasCard).ToArray();
                    var boardLocEntity = entityList.Where(e => e.hasBoardLocationEntity).First();
                    return (cardEntities, boardLocEntity);
                })
                .OrderBy(t => t.Item2.boardLocation.location.GetSortIndex());
            // Starts at -1, so the first card triggers a reachability recalculation unless its
            // hash happens to be -1. After that, paths are recalculated only when a card's turn
            // actually changes the path grid.
            int pathHash = -1;
            foreach (var t in boardPositions)
            {
                var cardEntities = t.Item1;
                foreach (var card in cardEntities)
                {
                    // Unlike the first pass, this loop does not check isCardFlipped, so face-down
                    // cards at a position also take their turn.
                    if (card.hasCard)
                    {
                        // IngameTick is read again after the card's actions were yielded. If more
                        // than 5 ticks passed, a 15-tick pause follows: start 100 and now 108
                        // gives 103 > 100 and a delay, while now 104 gives 99 and none.
                        long startTick = context.IngameTick;
                        yield return new ActivateCardAction(card.iD.value);
                        var cardBehavior = CardRepository.GenerateCardBehaviorFromData(card.card.data);
                        foreach (var action in cardBehavior.OnEnemyTurn(hero, card, context))
                        {
                            yield return action;
                        }
                        var grid = PathService.CreatePathGrid(context, hero.boardLocation.location);
                        int newPathHash = PathService.CreatePathHash(grid);
                        if(pathHash != newPathHash)
                        {
                            yield return RecalculateReachableViaActions(grid);
                            pathHash = newPathHash;
                        }
                        if(card != null && card.hasID)
                        {
                            yield return new DeactivateCardAction(card.iD.value);
                        }
                        if (context.IngameTick - 5 > startTick)
                        {
                            yield return new DelayAction(15);
                        }
                    }

                }
            }

            // Runs when enumeration reaches the end of the enemy phase, so the turn number rises
            // once per enemy phase, and again on each sleep rerun.
            context.ReplaceTurn(context.turn.turn + 1);
        }

        /// <summary>
        /// Ends a turn. Unless the turn is quick, it first runs gear, trinket and board end-of-turn
        /// effects, poison, nightmare damage and stealth decay. Then it either moves to the next
        /// floor, or, after any room exit and new-room setup, checks win and loss, grants
        /// room-cleared rewards, recalculates board state and resets the per-turn flags.
        /// </summary>
        public static IEnumerable<IActionData> EndOfTurnActions(GameEntity hero, IGameOrSimContext context, IGameState gameState)
        {
            if (!context.TurnEntity.isQuickTurn)
            {
                // Weapon and armor pile cards run highest pile index first, with their effects
                // staggered 4 ticks apart.
                var gear = context._GetCardsWithCardArea(CardArea.HeroGearWeapon).OrderByDescending(c => c.cardInPileIndex.index);
                var loot = context._GetCardsWithCardArea(CardArea.HeroGearArmor).OrderByDescending(c => c.cardInPileIndex.index);
                var cardsEquippedOrTrinket = gear.Concat(loot);

                IEnumerable<IActionData> parallel = new List<IActionData>();
                foreach (var c in cardsEquippedOrTrinket)
                {
                    var behavior = CardRepository.GenerateCardBehaviorFromData(c.card.data) as IEquipableGearCardBehavior;
                    // This dereferences without a null check, so every card in the weapon and
                    // armor piles must have gear behaviour.
                    var afterMoveBehaviors = behavior.OnEndTurnWhileEquipped(hero, c, context);
                    if (afterMoveBehaviors != null)
                    {
                        parallel = parallel.Append(new SequenceAction(afterMoveBehaviors));
                    }
                }
                yield return ActionService.CreateStaggeredParallelAction(parallel, 4);

                var cardsOnBoard = context._GetCardsWithCardArea(CardArea.Board)
                    .Where(c => c.hasBoardLocation && c.isCardFlipped)
                    .OrderBy(c => c.boardLocation.location.GetSortIndex());
                // Trinkets come first in natural order, then flipped board cards in sort-index
                // order. Although the list is reused, its effects run inside a plain
                // SequenceAction, one after another and not staggered.
                var gearCardsOnBoardOrTrinkets = CardUtils.CardEntitiesInNaturalOrder(
                    context._GetCardsWithCardArea(CardArea.Trinkets))
                    .Concat(cardsOnBoard)
                    .ToList();
                // gear on board and trinkets
                parallel = new List<IActionData>();
                foreach (var c in gearCardsOnBoardOrTrinkets)
                {
                    var afterMoveBehaviors = CardRepository.GenerateCardBehaviorFromData(c.card.data).OnTurnEndWhileOnBoardAndFlippedOrTrinket(hero, c, context);
                    if (afterMoveBehaviors != null)
                    {
                        parallel = parallel.Append(new SequenceAction(afterMoveBehaviors));
                    }
                }
                yield return new SequenceAction(parallel);


                // Poison damage
                yield return new TryToTriggerPoisonAction();
                // Each ModifyPoisonStrengthBuff adds Modifier more poison triggers while its
                // source is shown active. For example, buffs with modifiers 1 and 2 give 1 + 1 + 2
                // = 4 TryToTriggerPoison actions.
                var modifyPoisonStrengthBuffs = context.FilterBuffs<ModifyPoisonStrengthBuff>();
                foreach (var childBuff in modifyPoisonStrengthBuffs)
                {
                    yield return new ActivateCardAction(childBuff.Source, true);
                    for (int i = 0; i < childBuff.Modifier; ++i)
                    {
                        yield return new TryToTriggerPoisonAction();
                    }
                    yield return new DeactivateCardAction(childBuff.Source);
                }
                foreach (var a in NightmareActions(context))
                {
                    yield return a;
                }


                // Every card on the board with stealth loses one point of it per turn, in
                // sort-index order.
                var stealthCards = context.ContextAware<IGameOrSimEntity[]>(ga => ga.GetGroup(GameMatcher.Card).GetEntities(), ga => ga.GetGroup(SimMatcher.Card).GetEntities())
                    .Where(c => c.hasBoardLocation && c.hasStealth)
                    .OrderBy(c => c.boardLocation.location.GetSortIndex());
                foreach (var c in stealthCards)
                {
                    yield return new ModifyStealthAction(c.iD.value, -1);
                }
            }
            // On ExitFloor the curtain closes and the run moves to the next floor. No room is
            // rebuilt here.
            if (hero.heroRoomState.state == HeroRoomState.ExitFloor)
            {
                yield return new DelayAction(30);
                // The 60 ticks are passed to the animation and waited out as a delay, so
                // MoveToNextFloorAction starts only after the curtain has fully closed.
                int curtainTicks = 60;
                yield return new TriggerSoundAction("curtainClose");
                yield return new TriggerAnimationAction(hero.iD.value, new AnimationTrigger("curtainClose", new Dictionary<string, object>() { { "ticks", curtainTicks } }));
                yield return new DelayAction(curtainTicks);
                yield return new MoveToNextFloorAction();
            }
            else
            {
                // Any state other than InRoom or ExitFloor means the hero left the room. The fight
                // phase ends, the board is cleared, equipment and discards are returned, and
                // pathing, telegraphs and teleport state are reset before the next room is built.
                if (hero.heroRoomState.state != HeroRoomState.InRoom)
                {
                    if (context is GameContext gameContext)
                    {
                        // Pre phase makes Execute drop queued taps and refuse new ones until
                        // OnPostRoundStartActions sets Main again.
                        gameContext.ReplaceRoomPhase(RoomPhase.Pre);
                    }
                    var cardsOnBoard = context._GetCardsWithCardArea(CardArea.Board)
                        .Where(c => c.hasBoardLocation)
                        .OrderBy(c => c.boardLocation.location.GetSortIndex()).ToList();
                    IEnumerable<IActionData> allActionsRemove = new List<IActionData>();
                    foreach (var card in cardsOnBoard)
                    {
                        // Every board card is removed with reason EndOfRound, staggered 4 apart,
                        // in sort-index order.
                        allActionsRemove = allActionsRemove.Append(new TryToRemoveFromBoardAction(card.iD.value, RemoveFromBoardReason.EndOfRound));
                    }
                    yield return ActionService.CreateStaggeredParallelAction(allActionsRemove, 4);

                    var cards = context._GetCardsWithCardArea(CardArea.HeroGearWeapon);
                    var discards = context._GetCardsWithCardArea(CardArea.HeroGearArmor);
                    // The weapon pile, then the armor pile, each in ascending pile index, are
                    // asked to drop with reason EndOfRoom.
                    var cardsDrawOrDiscard = cards.OrderBy(c => c.cardInPileIndex.index).Concat(discards.OrderBy(c => c.cardInPileIndex.index)).ToList();

                    IEnumerable<IActionData> allActionsRequest = new List<IActionData>();
                    foreach (var card in cardsDrawOrDiscard)
                    {
                        allActionsRequest = allActionsRequest.Append(new RequestDropCardAction(card.iD.value, RequestDropReason.EndOfRoom));
                    }
                    yield return ActionService.CreateStaggeredParallelAction(allActionsRequest, 4);


                    // These direct state changes run when enumeration reaches them, between the
                    // yielded actions around them, and not as actions of their own.
                    PathService.ResetReachableVia(context);
                    foreach (var g in (context as GameContext).GetGroup(GameMatcher.TelegraphedMove).GetEntities())
                    {
                        g.RemoveTelegraphedMove();
                    }
                    yield return new ModifyTeleportCounterAction(hero.iD.value, 0, true);
                    foreach (var g in (context as GameContext).GetGroup(GameMatcher.TeleportableLocation).GetEntities())
                    {
                        g.isTeleportableLocation = false;
                    }
                    if (hero.isUIMouseHovered)
                    {
                        hero.isUIMouseHovered = false;
                    }

                    RoomChoiceData chosenRoom = null;
                    if (gameState as DungeonRunState != null)
                    {
                        // The room number is raised before the checks below. If numRooms is 5,
                        // leaving room 4 makes it 5, so the punishment is found. Leaving room 2
                        // makes it 3, and loot for index 2 is found.
                        if (context as GameContext != null)
                        {
                            (context as GameContext).ReplaceRoom((context as GameContext).room.room + 1, (context as GameContext).room.numRooms, (context as GameContext).room.isBossRoom);
                        }
                        if (hero.heroRoomState.state == HeroRoomState.ExitRoom)
                        {
                            if (context.RoomEntity.room.room >= context.RoomEntity.room.numRooms)
                            {
                                yield return new FindPunishmentAction();
                            }
                            else
                            {
                                var (doReward, gameplayReward) = DungeonRunBuilder.RoomChangeLootIsTrinket(gameState as DungeonRunState, context.RoomEntity.room.room - 1);
                                yield return new FindLootAction(doReward, 0, gameplayReward);
                            }
                        }
                        else if (hero.heroRoomState.state != HeroRoomState.BossPhaseChange)
                        {
                            // Only ExitRoom and BossPhaseChange may reach this point in a
                            // dungeon run. Any other state ends the turn with an exception.
                            throw new Exception("unexpected room state");
                        }
                        int lootPileCount = context._GetCardsWithCardArea(CardArea.EnemyDrawPile).Count;
                        // Counts hero draw pile cards that are not auto-equipping gear. Cards
                        // without gear behaviour count as well.
                        int numTrinkets = context._GetCardsWithCardArea(CardArea.HeroDrawPile).Where(c =>
                        {
                            var equippableBehavior = CardRepository.GenerateCardBehaviorFromData(c.card.data) as IEquipableGearCardBehavior;
                            if (equippableBehavior != null)
                            {
                                return !equippableBehavior.IsAutoEquip();
                            }
                            return true;
                        }).Count();
                        RoomChoiceData[] roomData = DungeonRunBuilder.BuildRoomChoices(gameState as DungeonRunState, context.RoomEntity.room.room, lootPileCount, numTrinkets, context.IsFloorWon).ToArray();
                        // One choice is taken at once. Two create a ChooseRoom entity and wait,
                        // with DelayUntilAction, until the player's choice is set. Any other count
                        // leaves chosenRoom null for the setup steps below.
                        if (roomData.Length == 1)
                        {
                            chosenRoom = roomData[0];
                        }
                        else if (roomData.Length == 2)
                        {
                            var entity = context._CreateEntity();
                            entity.AddChooseRoom(roomData);
                            yield return new TriggerSoundAction("roomChoice");
                            yield return new DelayUntilAction(() => { return entity.hasChosenRoom; });
                            yield return new TriggerSoundAction("doorOpen");
                            chosenRoom = entity.chosenRoom.choice;
                            entity.isDestroyed = true;
                        }

                    }

                    // Each new room starts with one undo available.
                    if(context as GameContext != null)
                    {
                        (context as GameContext).ReplaceUndosLeft(1);
                    }
                    // New-room setup runs in a fixed order: pre-round, room fill, post-round. The
                    // post-round step is the one that gives back the Main phase.
                    foreach (var a in OnPreRoundStartActions(gameState, context, chosenRoom))
                    {
                        yield return a;
                    }
                    foreach (var a in FillRoomAction(gameState, context as GameContext, chosenRoom))
                    {
                        yield return a;
                    }
                    foreach (var a in OnPostRoundStartActions(context))
                    {
                        yield return a;
                    }
                }
                // Win and loss are checked at the end of every turn, whether or not the room
                // changed.
                yield return UpdateWinActions(gameState);
                yield return UpdateLossActions();

                var drs = gameState as DungeonRunState;
                if (drs != null)
                {
                    // Runs once per room, when no enemy cards are on the board and the room is not
                    // yet marked cleared. It records the clear, flips face-down loot, collects
                    // flipped loot, and fills empty board entries with bonus emerald cards.
                    if (!context._GetEnemyCardsOnBoard(false).Any() && !context.IsRoomCleared(context.RoomEntity.room.room))
                    {
                        context._CreateEntity().AddRoomCleared(context.RoomEntity.room.room);
                        var unflippedLootOnBoard = context._GetCardsWithCardArea(CardArea.Board)
                            .Where(c => c.hasBoardLocation && !c.isCardFlipped && c.GetCardType() == CardType.Loot)
                            .OrderBy(c => c.boardLocation.location.GetSortIndex()).ToList();
                        yield return ActionService.CreateStaggeredParallelAction(unflippedLootOnBoard.Select(card =>
                        {
                            return new FlipCardAction(card.iD.value, true);
                        }), 4);
                        // Paths and a short delay follow only when something was flipped, because
                        // newly flipped loot can change reachability.
                        if (unflippedLootOnBoard.Count > 0)
                        {
                            yield return RecalculateReachableViaActions();
                            yield return new DelayAction(10);
                        }

                        if (!drs.OnMezzanine)
                        {
                            var flippedLoot = context._GetCardsWithCardArea(CardArea.Board)
                                .Where(c => c.hasBoardLocation && c.isCardFlipped && c.GetCardType() == CardType.Loot)
                                .OrderBy(c => c.boardLocation.location.GetSortIndex());

                            yield return ActionService.CreateStaggeredParallelAction(flippedLoot.Select<IGameOrSimEntity, IActionData>(card =>
                            {
                                // Only BasicLootCardBehavior loot collects. Any other flipped loot
                                // becomes NoopAction.
                                var loot = CardRepository.GenerateCardBehaviorFromData(card.card.data) as BasicLootCardBehavior;
                                if (loot != null)
                                {
                                    return new SequenceAction(loot.OnCollect(hero, card, context));
                                }
                                return NoopAction.Instance;
                            }), 12);
                        }

                        // Bonus cards are created only off the mezzanine and while another room
                        // follows. In room 3 of 5, 4 is at most 5, so they are created.
                        if (!drs.OnMezzanine && context.RoomEntity.room.room + 1 <= context.RoomEntity.room.numRooms)
                        {
                            var unusedHeroCardsOnBoard = context._GetCardsWithCardArea(CardArea.Board)
                                .Where(c => c.hasBoardLocation && !c.hasCard)
                                .OrderBy(c => c.boardLocation.location.GetSortIndex()).Select(c => new CreateCardAtBoardLocationAction(new CardDataID("emerald01"), c.boardLocation.location, true, true, (card) =>
                                {
                                    // The creation callback collects each new card at once, with a
                                    // bonus animation, so the reward goes straight to the hero.
                                    if (card != null)
                                    {
                                        var loot = CardRepository.GenerateCardBehaviorFromData(card.card.data) as BasicLootCardBehavior;
                                        if (loot != null)
                                        {
                                            return new SequenceAction(
                                                new TriggerAnimationAction(card.iD.value, new AnimationTrigger("bonus")),
                                                new SequenceAction(loot.OnCollect(context.HeroEntity, card, context))
                                            );
                                        }
                                    }

                                    return NoopAction.Instance;
                                })).ToList();

                            yield return ActionService.CreateStaggeredParallelAction(unusedHeroCardsOnBoard, 14);
                            if (unusedHeroCardsOnBoard.Count > 0)
                            {
                                yield return new DelayAction(10);
                            }
                        }
                    }
                }
                else if (gameState as PuzzleGameState != null)
                {
                    // Puzzle states only record the room as cleared once no alive enemies remain.
                    // There are no loot rewards here.
                    if (!context._GetAliveEnemyCards().Any() && !context.IsRoomCleared(context.RoomEntity.room.room))
                    {
                        context._CreateEntity().AddRoomCleared(context.RoomEntity.room.room);
                    }
                }
                // Telegraphs are skipped on quick turns; reachability, flips and interactability
                // are still recalculated.
                if (!context.TurnEntity.isQuickTurn)
                {
                    yield return CalculateTelegraphedMovesAction();
                }
                yield return RecalculateReachableViaActions();

                yield return CardFlipActions();
                yield return RecalculateInteractableActions();
                yield return UpdateCardLevels(gameState.HeroClass);

                // Quick turn lasts one turn only. The attacked, been-attacked and moved flags are
                // reset so every turn starts clean.
                context.TurnEntity.isQuickTurn = false;
                foreach (var c in (context as GameContext).GetGroup(GameMatcher.AttackedThisTurn).GetEntities())
                {
                    c.hasAttackedThisTurn = false;
                }
                foreach (var c in (context as GameContext).GetGroup(GameMatcher.BeenAttackedThisTurn).GetEntities())
                {
                    c.hasBeenAttackedThisTurn = false;
                }
                foreach (var c in (context as GameContext).GetGroup(GameMatcher.MovedThisTurn).GetEntities())
                {
                    c.isMovedThisTurn = false;
                }
                yield return new TriggerSoundAction("resetEscalation");
            }
        }


        /// <summary>
        /// Prepares the hero for a new room. It sets InRoom, moves the hero to the chosen room's
        /// start tile when that differs (not on the mezzanine), and turns the hero face up. It then
        /// runs each hero draw pile card's room-start hook, and shuffles both draw piles unless on
        /// the mezzanine.
        /// </summary>
        public static IEnumerable<IActionData> OnPreRoundStartActions(IGameState gameState, IGameOrSimContext context, RoomChoiceData roomData)
        {
            IGameOrSimEntity hero = context.HeroEntity;
            var drs = gameState as DungeonRunState;
            bool isMezzanine = drs != null && drs.OnMezzanine;
            yield return new ModifyHeroRoomStateAction(hero.iD.value, HeroRoomState.InRoom);
            // Skipped when there is no chosen room, which is the case whenever BuildRoomChoices
            // did not return exactly one or two choices.
            if (!isMezzanine && roomData != null && roomData.BaseRoomConfig.HeroLocation != hero.boardLocation.location)
            {
                yield return new MoveCardOnBoardAction(hero.iD.value, roomData.BaseRoomConfig.HeroLocation, MoveReason.Reposition);
            }
            if (!hero.isCardFlipped)
            {
                yield return new FlipCardAction(hero.iD.value, true);
            }


            var cards = context._GetCardsWithCardArea(CardArea.HeroDrawPile);
            var passive = cards.Where(c => c.GetCardType() == CardType.Trinket);
            var rest = cards.Where(c => c.GetCardType() != CardType.Trinket);
            // The room's own seed makes the shuffle of the remaining hero gear repeat for the same
            // room. Trinkets keep a fixed BaseID order ahead of it.
            MyRandom rng = new MyRandom(context.GetRandomSeedForIngameRoom());
            var newOrder = passive.OrderBy(c => c.card.data.BaseID).Concat(rest.ToList().Shuffle(rng));
            List<IEnumerable<IActionData>> trinketRoomStartActions = new List<IEnumerable<IActionData>>();

            foreach (var gear in newOrder)
            {
                var actions = CardRepository.GenerateCardBehaviorFromData(gear.card.data).OnStartRoomInPile(context.HeroEntity, gear, context, isMezzanine);
                trinketRoomStartActions.Add(actions);
            }
            // The stagger shortens as trinkets grow in number: more than 10 gives 4, 6 to 10 gives
            // 8, otherwise 16. For example, 7 trinkets use 8.
            int speed = 16;
            if(passive.Count() > 10)
            {
                speed = 4;
            }
            else if (passive.Count() > 5)
            {
                speed = 8;
            }
            yield return new ParallelStaggeredAction(trinketRoomStartActions, speed);

            if (!isMezzanine)
            {
                yield return new ShufflePileCardAction(CardArea.HeroDrawPile, false);
                yield return new ShufflePileCardAction(CardArea.EnemyDrawPile, false);
            }
        }



        /// <summary>
        /// Deals a new dungeon room, off the mezzanine only. Bosses go nearest to (1,2). Base-room
        /// props, then loot, take positions away from the hero's neighbours. Enemies draw into
        /// capped free spots, and hero gear fills the hero's neighbours first. Everything is placed
        /// from one room-seeded random order. Video states deal their own deck instead.
        /// </summary>
        public static IEnumerable<IActionData> FillRoomAction(IGameState gameState, GameContext context, RoomChoiceData roomData)
        {
            var drs = gameState as DungeonRunState;
            if (drs != null)
            {
                int room = context.RoomEntity.room.room;
                int floor = context.FloorEntity.floor.floor;
                // Seeded from the room, so the same room lays out the same positions each time it
                // is built.
                MyRandom rng = new MyRandom(context.GetRandomSeedForIngameRoom());

                IGameOrSimEntity hero = context.HeroEntity;

                if (!drs.OnMezzanine)
                {
                    var decks = context._GetCardsWithCardArea(CardArea.EnemyDrawPile);
                    var bosses = decks.Where(e => e.isBoss).ToList();
                    var enemies = decks.Where(e => !e.isBoss).ToHashSet();
                    var heroCardsInDrawPile = context._GetCardsWithCardArea(CardArea.HeroDrawPile).Count;
                    // Select locations
                    var availableLocations = BoardUtils.GetAll().ToList().ShuffleInPlace(rng);
                    availableLocations.Remove(hero.boardLocation.location);
                    var bossDraws = new List<(IActionData, BoardLocation)>();
                    if (bosses.Count > 0)
                    {
                        // Distance is measured to the fixed location (1,2). Zip stops at the
                        // shorter sequence, so each boss gets one location, nearest first.
                        var sortByDistToHero = BoardUtils.GetAll().OrderBy(l => BoardUtils.GetManhattenDistance(l, BoardLocation.Create(1, 2)));
                        foreach (var (loc, boss) in sortByDistToHero.Zip(bosses, (l, b) => (l, b)))
                        {
                            bossDraws.Add((new DrawCardAction(loc, CardArea.EnemyDrawPile, boss.iD.value), loc));
                            availableLocations.Remove(loc);
                        }
                    }

                    var fillActionsPropsAndLoot = new List<(IActionData, BoardLocation)>();
                    foreach (var (cardId, location) in DungeonRunBuilder.BuildBaseRoom(rng, drs, roomData, availableLocations))
                    {
                        // An empty entry places no card but still uses up its location.
                        if (cardId.BaseID != "empty")
                        {
                            var spawnCardId = cardId;
                            // While AllBarrelsAreXBarrelsBuff is active, the three barrel kinds
                            // spawn as xBarrel instead.
                            if(context.FilterBuffs<AllBarrelsAreXBarrelsBuff>().Any())
                            {
                                if(cardId.BaseID == "barrel" || cardId.BaseID == "oBarrel" || cardId.BaseID == "iBarrel")
                                {
                                    spawnCardId = new CardDataID("xBarrel");
                                }
                            }
                            fillActionsPropsAndLoot.Add((new CreateCardAtBoardLocationStartingFromPositionAction(spawnCardId, ScreenPositionUtils.CalculateOffScreenDealCardPosition(), location), location));
                        }
                        availableLocations.Remove(location);
                    }
                    // Free tiles next to the hero, diagonals included, are held back from loot and
                    // enemies and offered first to hero gear.
                    var heroPositions = availableLocations.Where(l => BoardUtils.Are8Neighbors(hero.boardLocation.location, l)).ToArray();
                    availableLocations = availableLocations.Except(heroPositions).ToList();

                    foreach (var lootCardId in roomData.Loot)
                    {
                        // Loot takes the next free tile in shuffled order. When no tile is left,
                        // that loot card is not placed at all.
                        var location = availableLocations.TryRemoveFirst(l => true);
                        if (location != null)
                        {
                            fillActionsPropsAndLoot.Add((new CreateCardAtBoardLocationStartingFromPositionAction(lootCardId, ScreenPositionUtils.CalculateOffScreenDealCardPosition(), location.Value), location.Value));
                            availableLocations.Remove(location.Value);
                        }
                    }
                    // The enemy count is the smaller of the enemy cards in the pile and the room's
                    // monster limit. Take can lower it further: a limit of 4 with 6 enemies but 3
                    // free tiles gives 3.
                    int maxEnemyCards = Math.Min(enemies.Count, roomData.MaxNumMonsterCards);
                    var remainingEnemySpawnLocations = availableLocations.Take(maxEnemyCards);
                    availableLocations = availableLocations.Except(remainingEnemySpawnLocations).ToList();

                    Func<IGameOrSimEntity, bool> enemyDrawFilter = (e) =>
                    {
                        // On the first room of the first floor, lackey cards are filtered out of
                        // enemy draws.
                        if (room == 0 && floor == 0 && e.card.data.BaseID == "lackey")
                        {
                            return false;
                        }
                        return true;
                    };

                    var fillActionsEnemies = remainingEnemySpawnLocations.Select<BoardLocation, (IActionData, BoardLocation)>(l => (new DrawCardAction(l, CardArea.EnemyDrawPile, filter: enemyDrawFilter), l)).ToList();

                    // Capped the same way. Hero neighbours are filled before any other free tile.
                    int maxHeroCards = Math.Min(heroCardsInDrawPile, roomData.MaxNumHeroCards);
                    var remainingHeroSpawnLocations = heroPositions.Concat(availableLocations).Take(maxHeroCards);
                    availableLocations = availableLocations.Except(remainingHeroSpawnLocations).ToList();

                    IList<(IActionData, BoardLocation)> fillActionsHeroGear = remainingHeroSpawnLocations.Select<BoardLocation, (IActionData, BoardLocation)>(l => (new DrawCardAction(l, CardArea.HeroDrawPile), l)).ToList().Shuffle(rng);
                    // Records props and loot, enemies including bosses, and hero gear, counted
                    // from the actions built above.
                    context.ReplaceRoomStats(fillActionsPropsAndLoot.Count, fillActionsEnemies.Count + bossDraws.Count, fillActionsHeroGear.Count);

                    // Bosses are dealt first, followed by a 12-tick pause. Then props, loot,
                    // enemies and the shuffled hero gear go out as one batch, staggered 3 apart.
                    yield return ActionService.CreateStaggeredParallelAction(bossDraws.Select(t => t.Item1), 3);
                    yield return new DelayAction(12);
                    yield return ActionService.CreateStaggeredParallelAction(fillActionsPropsAndLoot.Concat(fillActionsEnemies).Concat(fillActionsHeroGear).Select(t => t.Item1), 3);
                }
            }
            else
            {
                // A video state deals its own deck and zeroes the stats. A custom level leaves the
                // stats untouched, and any other state zeroes them.
                var videoState = gameState as VideoGameState;
                if (videoState != null)
                {
                    foreach (var a in VideoBuilder.FillDeck(videoState, context))
                    {
                        yield return a;
                    }
                    context.ReplaceRoomStats(0,0,0);
                }
                else if (gameState as PlayCustomLevelGameState == null)
                {
                    context.ReplaceRoomStats(0, 0, 0);
                }
            }
        }
    

        /// <summary>
        /// Runs every board card in sort-index order, then trinkets by BaseID, through the
        /// room-start hook, staggered 8 apart. It then resets the turn number to 0 and sets the
        /// Main phase.
        /// </summary>
        public static IEnumerable<IActionData> OnPostRoundStartActions(IGameOrSimContext context)
        {
            IGameOrSimEntity hero = context.HeroEntity;

            var cards = context._GetCardsWithCardArea(CardArea.Board)
                .Where(c => c.hasBoardLocation)
                .OrderBy(c => c.boardLocation.location.GetSortIndex()).Concat(
                context._GetCardsWithCardArea(CardArea.Trinkets)
                .OrderBy(c => c.card.data.BaseID))
                .ToList();
            var roomStartParallelActions = new List<IEnumerable<IActionData>>();
            foreach (var c in cards)
            {
                var onStartRoomActions = CardRepository.GenerateCardBehaviorFromData(c.card.data).OnStartRoomOnBoardOrTrinket(hero, c, context);
                roomStartParallelActions.Add(onStartRoomActions);
            }
            yield return new ParallelStaggeredAction(roomStartParallelActions, 8);

            // Main is set last. Until then Execute clears any queued taps and refuses new
            // ones.
            if (context as GameContext != null)
            {
                (context as GameContext).ReplaceTurn(0);
            }
            if (context as GameContext != null)
            {
                (context as GameContext).ReplaceRoomPhase(RoomPhase.Main);
            }
        }



    }
}
