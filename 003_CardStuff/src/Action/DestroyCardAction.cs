/*
 * Destroys one card entity in stages: before-destroy hooks, an objective animation when the last
 * boss is gone, sound, and a move-off-board animation. It then marks the card destroyed, moves it
 * to the graveyard, runs after-destroy hooks and buff reactions, and ends with an
 * AfterCardDestroyedPlaceholderAction. Because Act is an iterator, each state change runs only
 * when enumeration reaches it, after the actions yielded before it. The board location and card
 * type are read before the graveyard move, so later steps still have them. The constructor flags
 * can skip the sound, both hook passes, or the move animation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using Base.Utils;
using CardStuff;
using CardStuff.Action;
using CardStuff.Card;
using Core.Action;
using Core.Card;
using Core.Service;
using Entitas;
using Godot;

namespace Action {
    public class DestroyCardAction : SimpleAction {
        /// <summary>
        /// Identifies the card by entity ID and is resolved again on each run. If the entity is
        /// missing, the action is a no-op.
        /// </summary>
        public readonly EntityID cardID;
        /// <summary>
        /// Passed on to prop after-destroy hooks and to the final placeholder.
        /// </summary>
        private readonly DestroyCardReason reason;
        private readonly bool silent;
        /// <summary>
        /// When false, neither the before-destroy pass nor the after-destroy pass runs, including
        /// the poison and lightning buff reactions.
        /// </summary>
        private readonly bool runDestroyTriggers;
        private readonly bool unanimated;

        public DestroyCardAction(EntityID cardID, DestroyCardReason reason = DestroyCardReason.Other, bool silent = false,
            bool runDestroyTriggers = true, bool unanimated = false) {
            this.cardID = cardID;
            this.reason = reason;
            this.silent = silent;
            this.runDestroyTriggers = runDestroyTriggers;
            this.unanimated = unanimated;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
            // A simulation context fails this cast, so the action yields nothing there.
            var gameContext = context.GameOrSimContext as GameContext;
            if (gameContext != null) {
                GameEntity card = gameContext.GetEntityWithID(this.cardID);
                if (card != null) {
                    // This guard stops a second destroy of the same card from replaying hooks,
                    // animations and placeholders. The flag is set further down.
                    if (card.isDestroyed) {
                        yield break;
                    }

                    if (!card.hasCard) {
                        yield break;
                    }

                    // Read now because the graveyard move can strip the card component, which the
                    // check after the move handles. The placeholder still needs the type.
                    CardType cardType = card.GetCardType();
                    if (this.runDestroyTriggers) {
                        // The behavior is rebuilt from the card's data. Only the first matching
                        // kind gets OnBeforeDestroy, checked in this order: prop, boss, trinket,
                        // contraption. Any other behavior gets no hook.
                        ICardBehavior baseBehavior =
                            CardStuff.Card.CardRepository.GenerateCardBehaviorFromData(card.card.data);
                        if (baseBehavior is IPropCardBehavior propCardBehavior) {
                            foreach (IActionData actionData in propCardBehavior.OnBeforeDestroy(context
                                .GameOrSimContext)) {
                                yield return actionData;
                            }
                        }
                        else if (baseBehavior is IBossCardBehavior bossCardBehavior) {
                            foreach (IActionData actionData in bossCardBehavior.OnBeforeDestroy(
                                context.GameOrSimContext.HeroEntity, card, context.GameOrSimContext)) {
                                yield return actionData;
                            }
                        }
                        else {
                            if (baseBehavior is BasicTrinketCardBehavior trinketCardBehavior) {
                                foreach (IActionData actionData in trinketCardBehavior.OnBeforeDestroy(
                                    context.GameOrSimContext.HeroEntity, card, context.GameOrSimContext)) {
                                    yield return actionData;
                                }
                            }
                            else {
                                if (baseBehavior is BasicContraptionCardBehavior contraptionCardBehavior) {
                                    foreach (IActionData actionData in contraptionCardBehavior.OnBeforeDestroy(
                                        card, context.GameOrSimContext)) {
                                        yield return actionData;
                                    }
                                }
                            }
                        }
                    }

                    // Captured before the graveyard move so the objective animation, the
                    // after-destroy hooks and the placeholder still know where the card was.
                    BoardLocation? lastBoardLocation = null;
                    if (card.hasBoardLocation) {
                        lastBoardLocation = card.boardLocation.location;
                    }

                    if (card.isEnemy) {
                        // A null result is treated as no boss being alive. Only then do the 2-unit
                        // delay and the objective-collection animation play.
                        var alive = CardStuff.Service.GameStateService.HasAliveBoss(context.GameOrSimContext);
                        if (alive == null) {
                            yield return new DelayAction(2);
                            // The animation starts from the board cell's screen position when the
                            // card was on the board, and otherwise from its current position.
                            Vector2 startPosition = lastBoardLocation != null
                                ? lastBoardLocation.Value.CalculateBoardPositionScreen()
                                : card.position.value;
                            yield return new AnimateObjectiveCollectionAction(1, startPosition);
                        }
                    }

                    if (!silent) {
                        yield return new CardStuff.Action.TriggerSoundAction("cardDestroy");
                    }

                    // This is visual only. It needs a position component and is skipped when
                    // unanimated is set. The card stays at its current position with a MoveState
                    // built from 0, 0 and 2, interpolated over 20 steps with ease-out-quad.
                    if (card.hasPosition && !unanimated) {
                        Func<float, float, float, float> easingFunc = EasingFunction.EaseOutQuad;
                        var destination = new MoveState(card.position.value, 0f, 0f, 2f);
                        yield return new VisualOnlyMoveCardAction(cardID,
                            destination, new FixedInterpolation(20, easingFunc), CardMoveComponent.MoveName.MoveOffBoard,
                            null);
                    }

                    // A disabled card stops after the sound and animation. It is never flagged
                    // destroyed, never moved to the graveyard, and yields no placeholder.
                    if (!card.isEnabled) {
                        yield break;
                    }

                    // The flag is set before the move, so any re-entry while the move runs hits
                    // the early exit above.
                    card.isDestroyed = true;
                    card.MoveCardToGraveyard(context.GameOrSimContext);
                    // If the graveyard move removed the card component, the after-destroy hooks
                    // and the placeholder are skipped.
                    if (!card.hasCard) {
                        yield break;
                    }

                    if (runDestroyTriggers) {
                        // After-destroy dispatch goes to the first match only: monster, then prop
                        // (plus poisonous-props buffs), then contraption, then mana orb (plus
                        // unstable-mana-orb buffs).
                        ICardBehavior baseBehavior = CardStuff.Card.CardRepository.GenerateCardBehaviorFromData(card.card.data);
                        if (baseBehavior is BasicMonsterCardBehavior monsterCardBehavior) {
                            foreach (IActionData actionData in monsterCardBehavior.OnAfterDestroy(lastBoardLocation, context.GameOrSimContext)) {
                                yield return actionData;
                            }
                        }
                        else {
                            if (baseBehavior is IPropCardBehavior propCardBehavior) {
                                foreach (IActionData actionData in propCardBehavior.OnAfterDestroy(lastBoardLocation, reason, context.GameOrSimContext)) {
                                    yield return actionData;
                                }

                                // Each PoisonousPropsBuff reacts once per destroyed prop. Its
                                // source is activated, then every board location is visited in
                                // sort-index order and each enemy with health there gets poison
                                // equal to the buff modifier, with sound, animation and a 10-unit
                                // delay. A 10-unit delay and TryToTriggerPoisonAction follow, and
                                // then the source is deactivated.
                                IEnumerable<PoisonousPropsBuff> poisonousPropsBuffs = context.GameOrSimContext.FilterBuffs<PoisonousPropsBuff>();
                                foreach (PoisonousPropsBuff poisonousPropsBuff in poisonousPropsBuffs) {
                                    yield return new ActivateCardAction(poisonousPropsBuff.Source);
                                    // Copied into a local so the lambdas below capture this buff's
                                    // modifier.
                                    int poison = poisonousPropsBuff.Modifier;
                                    IEnumerable<IActionData> poisonActions = from l in BoardUtils.GetAll().OrderBy(l => l.GetSortIndex())
                                        select new AffectCardAndLocationAction(l, false,
                                            (IGameOrSimEntity e) => e.hasHealth && e.isEnemy,
                                            (IGameOrSimEntity e) => new ApplyPoisonAction(e.iD.value, poison),
                                            (IGameOrSimEntity e) => new SequenceAction(new CardStuff.Action.TriggerSoundAction("poison"), new CardStuff.Action.TriggerAnimationAction(context.GameOrSimContext._GetBoardLocationEntity(l).iD.value, new AnimationTrigger("poison", null)), new DelayAction(10)),
                                            true
                                        );
                                    foreach (var poisonAction in poisonActions) {
                                        yield return poisonAction;
                                    }
                                    yield return new DelayAction(10);
                                    yield return new TryToTriggerPoisonAction();
                                    yield return new DeactivateCardAction(poisonousPropsBuff.Source);
                                }
                            }
                            else {
                                if (baseBehavior is BasicContraptionCardBehavior contraptionCardBehavior) {
                                    foreach (IActionData actionData in contraptionCardBehavior.OnAfterDestroy(lastBoardLocation, context.GameOrSimContext)) {
                                        yield return actionData;
                                    }
                                }
                                else {
                                    // Mana orbs react only to UnstableManaOrbsBuff, and only while
                                    // the hero exists and is on the board. Each buff fires
                                    // lightning from the hero with the buff modifier as the Aura
                                    // amount, then waits 20 units.
                                    if (baseBehavior is ManaOrbCardBehavior) {
                                        IEnumerable<UnstableManaOrbsBuff> unstableManaOrbsBuffs = context.GameOrSimContext.FilterBuffs<UnstableManaOrbsBuff>();
                                        foreach (UnstableManaOrbsBuff unstableManaOrbsBuff in unstableManaOrbsBuffs) {
                                            IGameOrSimEntity hero = context.GameOrSimContext.HeroEntity;
                                            if (hero != null && hero.hasBoardLocation) {
                                                yield return new ActivateCardAction(unstableManaOrbsBuff.Source);
                                                IEnumerable<IActionData> afterDeathActions =
                                                    CombatService.TriggerLightning(hero, unstableManaOrbsBuff.Modifier, context.GameOrSimContext, HurtSource.Aura, hero);
                                                foreach (IActionData actionData in afterDeathActions) {
                                                    yield return actionData;
                                                }
                                                yield return new DelayAction(20);
                                                yield return new DeactivateCardAction(unstableManaOrbsBuff.Source);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Reached by every card that got past the disabled and card-component checks,
                    // whether or not hooks ran. It reports the last location, the type read before
                    // the move, and the reason.
                    yield return new AfterCardDestroyedPlaceholderAction(lastBoardLocation, cardType, reason);
                }
            }
        }
    }
}
