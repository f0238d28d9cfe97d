/*
 * Destroys a card as a yielded sequence of actions. It runs the behavior's before-destroy hook,
 * plays objective, sound and shrink feedback, flags the card destroyed and moves it to the
 * graveyard. It then runs after-destroy hooks and ends with a placeholder carrying the card's
 * data, type, last location and reason. The behavior is rebuilt from card data at each hook point,
 * and only the first matching behavior kind in each chain runs.
 */
using System.Collections.Generic;
using System.Linq;
using Base.Board;
using Base.Card;
using Base.Utils;
using CardStuff.Base.Action;
using CardStuff.Utils;
using Core.Action;
using Core.Card;
using Core.Service;
using Entitas;
using Godot;

namespace Action {
    public class DestroyCardAction : SimpleAction {
        public readonly EntityID cardID;
        readonly DestroyCardReason reason;
        readonly bool silent = false;
        /// <summary>
        /// When false, neither the before- nor the after-destroy hooks run, and neither do the
        /// poisonous-prop buff effects.
        /// </summary>
        readonly bool runDestroyTriggers = true;
        readonly bool unanimated = false;

        public DestroyCardAction(EntityID cardID, DestroyCardReason reason, bool silent = false, bool runDestroyTriggers = true, bool unanimated = false) {
            this.cardID = cardID;
            this.reason = reason;
            this.silent = silent;
            this.runDestroyTriggers = runDestroyTriggers;
            this.unanimated = unanimated;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
            var card = context.GameOrSimContext._GetEntityWithID(cardID);
            // A missing, already destroyed or card-less entity ends the action with nothing
            // yielded, so once the destroyed flag below is set, a second destroy of the same card
            // does nothing.
            if (card == null) {
                yield break;
            }
            if (card.isDestroyed) {
                yield break;
            }
            if (!card.hasCard) {
                yield break;
            }
            // These are captured before the graveyard move, which may leave the entity without a
            // card component (checked again below), so the final placeholder still gets them.
            var cardDataID = card.card.data;
            var cardType = Core.Card.CardUtils.GetCardType(card);

            if (runDestroyTriggers) {
                var cardBehavior = CardStuff.Card.CardRepository.GenerateCardBehaviorFromData(card.card.data);
                if (cardBehavior is CardStuff.Card.IPropCardBehavior propBehavior) {
                    foreach (var actionData in propBehavior.OnBeforeDestroy(context.GameOrSimContext)) {
                        yield return actionData;
                    }
                } else if (cardBehavior is CardStuff.Card.IBossCardBehavior bossBehavior) {
                    foreach (var actionData in bossBehavior.OnBeforeDestroy(context.GameOrSimContext.HeroEntity, card, context.GameOrSimContext)) {
                        yield return actionData;
                    }
                } else if (cardBehavior is CardStuff.Card.BasicTrinketCardBehavior basicTrinketCardBehavior) {
                    foreach (var actionData in basicTrinketCardBehavior.OnBeforeDestroy(context.GameOrSimContext.HeroEntity, card, context.GameOrSimContext)) {
                        yield return actionData;
                    }
                } else  if (cardBehavior is CardStuff.Card.BasicContraptionCardBehavior contraption) {
                    foreach (var actionData in contraption.OnBeforeDestroy(card, context.GameOrSimContext)) {
                        yield return actionData;
                    }
                } 
            }

            // Recorded before the move to the graveyard so after-destroy hooks and the placeholder
            // know where the card stood; it stays null when the card was not on the board.
            BoardLocation? lastBoardLocation = null;

            if (card.hasBoardLocation) {
                lastBoardLocation = card.boardLocation.location;
            }

            // When an enemy dies and no living boss is found, an objective animation plays from
            // the card's board square, or from its screen position if it had no board location.
            if (card.isEnemy && CombatService.HasAliveBoss(context.GameOrSimContext) == null) {
                yield return new DelayAction(2);
                if (card is GameEntity gameCard) {
                    Vector2 objectivePosition = lastBoardLocation.HasValue ? ScreenPositionUtils.CalculateBoardPositionScreen(lastBoardLocation.Value) : gameCard.position.value;
                    yield return new CardStuff.Action.AnimateObjectiveCollectionAction(1, objectivePosition);
                }
            }
            
            if (!silent) {
                yield return new CardStuff.Action.TriggerSoundAction("cardDestroy");
            }
            
            // A visual-only move toward an end state at the card's current position, eased with
            // ease-out-quad. It is skipped when unanimated is set or the entity has no position.
            if (card is GameEntity cardGameEntity && cardGameEntity.hasPosition && !unanimated) {
                var cardPosition = cardGameEntity.position.value;
                var easingFunction = new System.Func<float, float, float, float>(EasingFunction.EaseOutQuad);
                var cardMoveEndState = new MoveState(cardPosition, 0, 0, 2f);
                yield return new VisualOnlyMoveCardAction(this.cardID, cardMoveEndState, new FixedInterpolation(20, easingFunction));
            }
            
            // A disabled card still gets the hooks and feedback above, but it is never flagged
            // destroyed or moved to the graveyard, and no after-destroy step or placeholder
            // follows.
            if (!card.isEnabled) {
                yield break;
            }
            
            // Set before the graveyard move so any later destroy of this entity stops at the guard
            // above.
            card.isDestroyed = true;
            CardUtils.MoveCardToGraveyard(card, context.GameOrSimContext);
            
            if (!card.hasCard) {
                yield break;
            }
            if (runDestroyTriggers) {
                var cardBehavior = CardStuff.Card.CardRepository.GenerateCardBehaviorFromData(card.card.data);
                if (cardBehavior is Core.Card.BasicMonsterCardBehavior basicMonsterCardBehavior) {
                    foreach (var actionData in basicMonsterCardBehavior.OnAfterDestroy(lastBoardLocation, context.GameOrSimContext)) {
                        yield return actionData;
                    }
                } else if (cardBehavior is CardStuff.Card.IPropCardBehavior propBehavior) {
                    foreach (var actionData in propBehavior.OnAfterDestroy(lastBoardLocation, reason, context.GameOrSimContext)) {
                        yield return actionData;
                    }
                    
                    // Each poisonous-props buff reacts to a destroyed prop. Its source card is
                    // activated, every board location is visited in sort-index order, and each
                    // enemy with health there gains poison equal to the buff's modifier. Poison is
                    // then tried and the source is deactivated.
                    foreach (var poisonousPropBuff in context.GameOrSimContext.FilterBuffs<CardStuff.Card.PoisonousPropsBuff>()) {
                        yield return new ActivateCardAction(poisonousPropBuff.Source, true);
                        int poison = poisonousPropBuff.Modifier;
                        foreach (var actionData in BoardUtils.GetAll()
                                     .OrderBy(l => l.GetSortIndex())
                                     .Select(l => new AffectCardAndLocationAction(l, false, e => e.hasHealth && e.isEnemy, e => new ApplyPoisonAction(e.iD.value, poison), e => new SequenceAction(new CardStuff.Action.TriggerSoundAction("poison"), new CardStuff.Action.TriggerAnimationAction(context.GameOrSimContext._GetBoardLocationEntity(l).iD.value, new AnimationTrigger("poison")), new DelayAction(10)), true)).Cast<IActionData>()) {
                            yield return actionData;
                        }
                        yield return new DelayAction(10);
                        yield return new TryToTriggerPoisonAction();
                        yield return new DeactivateCardAction(poisonousPropBuff.Source);
                    }
                }  else if (cardBehavior is CardStuff.Card.BasicContraptionCardBehavior contraption) {
                    foreach (var actionData in contraption.OnAfterDestroy(lastBoardLocation, context.GameOrSimContext)) {
                        yield return actionData;
                    }
                }  
            } 
            // Yielded on every path that passes the graveyard move, using the values captured
            // before destruction.
            yield return new AfterCardDestroyedPlaceholderAction(cardDataID, lastBoardLocation, cardType, reason);
        }
    }
}
