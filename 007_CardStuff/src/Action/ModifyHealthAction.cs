/*
 * Changes a card entity's health by a delta or to an absolute value, capped at its maximum but not
 * floored at zero. It then emits follow-up actions: a lose-HP placeholder when health fell and a
 * hurt type was given. On crossing from positive health to zero or below, it records a defeated
 * monster or enemy, reports overkill and runs the behavior's zero-HP hook.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CardStuff.Base.Action;
using Core.Action;
using Core.Card;
using Core.Service;

namespace Action {
    public class ModifyHealthAction : SimpleAction {
        public readonly EntityID entityID;
        public readonly int d;
        readonly bool absolute;
        readonly HurtType? hurtType;

        public ModifyHealthAction(EntityID entityID, int d, bool absolute=false, HurtType? hurtType=null) {
            this.entityID = entityID;
            this.d = d;
            this.absolute = absolute;
            this.hurtType = hurtType;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
            var entity = context.GameOrSimContext._GetEntityWithID(this.entityID);
            // An entity without health or a card component, or one already destroyed, is left
            // untouched.
            if (entity == null || !entity.hasHealth || !entity.hasCard) {
                yield break;
            }
            
            if (entity.isDestroyed) {
                yield break;
            }
            
            int oldHealth = entity.health.value;
            int max = entity.health.max;
            var targetHealth = absolute ? d : entity.health.value + d;
            // Health 6 of 8 with d = +5 ends at 8, while health 5 with d = -7 ends at -2.
            targetHealth = Math.Min(max, targetHealth);
            entity.ReplaceHealth(targetHealth, max);
            
            if (targetHealth < oldHealth && hurtType != null) {
                // The placeholder receives -d, the requested change, rather than the difference
                // actually applied.
                yield return new AfterLoseHPPlaceholderAction(entityID, -d, hurtType.Value);
            }

            // This requires oldHealth above zero, so hitting an entity already at zero or below
            // does not repeat the defeat handling.
            if (targetHealth <= 0 && oldHealth > 0) {
                var cardType = CardUtils.GetCardType(entity);
                if (cardType == Base.Card.CardType.Monster || cardType == Base.Card.CardType.Enemy) {
                    // The wrapped step runs later as its own action and appends the card data to
                    // the defeated list only in a full game context.
                    yield return new WrapperAction((n, payload) => {
                        if (n.GameOrSimContext is GameContext gameContext) {
                            var enemiesDefeated = (gameContext.hasEnemiesDefeated ? gameContext.enemiesDefeated.enemies : new Base.Card.CardDataID[0]).Append(entity.card.data).ToArray();
                            gameContext.ReplaceEnemiesDefeated(enemiesDefeated);
                        }

                        return ActionResultFinished.Simple;
                    });

                    if (oldHealth > 0 && targetHealth < 0) {
                        // Overkill is the amount below zero, for example 2 for a final health of
                        // -2.
                        yield return new OverkillMonsterPlaceholderAction(entityID, -targetHealth);
                    }
                }

                if (entity != null) {
                    if (entity.hasCard) {
                        var cardBehavior = CardStuff.Card.CardRepository.GenerateCardBehaviorFromData(entity.card.data);
                        if (cardBehavior is ICardBehaviorWithHP cardBehaviorWithHp) {
                            // A null hurt type reaches the hook as the enum's default value.
                            foreach (var actionData in cardBehaviorWithHp.OnHPReducedToZero(entity, hurtType.GetValueOrDefault(), context.GameOrSimContext)) {
                                yield return actionData;
                            }
                        }
                    }
                }
            }
        }
    }
}
