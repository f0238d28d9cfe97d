/*
 * Changes a card entity's health, either by a delta or to an absolute value, capped at its maximum
 * but never floored, so health can go negative. A drop with a hurt type yields an after-lose-HP
 * placeholder. Crossing from positive to zero or below records defeated monsters and bosses,
 * yields an overkill placeholder for negative results, and runs the behavior's OnHPReducedToZero
 * hooks. Entities that are missing, destroyed, or lack health or a card are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Card;
using CardStuff.Action;
using Core.Action;
using Core.Card;
using Entitas;

namespace Action {
    public class ModifyHealthAction : SimpleAction {
        public readonly EntityID entityID;
        /// <summary>
        /// A delta in relative mode and the target health in absolute mode.
        /// </summary>
        public readonly int d;
        private readonly bool absolute;
        /// <summary>
        /// When null, no lose-HP placeholder is yielded, and the HP-zero hook receives the enum's
        /// default value.
        /// </summary>
        private readonly HurtType? hurtType;

        public ModifyHealthAction(EntityID entityID, int d, bool absolute = false, 
            HurtType? hurtType = null) {
            this.entityID = entityID;
            this.d = d;
            this.absolute = absolute;
            this.hurtType = hurtType;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
            IGameOrSimEntity entity = context.GameOrSimContext._GetEntityWithID(this.entityID);
            if (entity != null && entity.hasHealth && entity.hasCard) {
                if (entity.isDestroyed) {
                    yield break;
                }

                var oldHealth = entity.health.value;
                var maxHealth = entity.health.max;
                // For example, health 3 with max 5: d = -5 gives -2, and d = +4 gives 7, capped to
                // 5.
                var targetHealth = this.absolute ? d : entity.health.value + d;
                targetHealth = Math.Min(maxHealth, targetHealth);
                entity.ReplaceHealth(targetHealth, maxHealth);

                // Healing and unchanged health yield nothing here. The amount passed is -d, so
                // relative d = -5 reports 5.
                if (targetHealth < oldHealth && hurtType != null) {
                    yield return new AfterLoseHPPlaceholderAction(entityID, -d, hurtType.Value);
                }

                // This fires only on the transition, so hitting an entity already at zero or below
                // does not defeat it again.
                if (targetHealth <= 0 && oldHealth > 0) {
                    CardType cardType = entity.GetCardType();
                    if (cardType == CardType.Monster || cardType == CardType.Boss) {
                        // Deferred into a WrapperAction, so the defeated list is updated when that
                        // action runs, and only on a real GameContext. The list can contain the
                        // same card data more than once.
                        yield return new WrapperAction((i, payload) => {
                            var gameContext = i.GameOrSimContext as GameContext;
                            if (gameContext != null) {
                                var cardDataIDs = (gameContext.hasEnemiesDefeated ? gameContext.enemiesDefeated.enemies : new CardDataID[]{}).Append(entity.card.data);
                                gameContext.ReplaceEnemiesDefeated(cardDataIDs.ToArray());
                            }
                            return ActionResultFinished.Simple;
                        });
                        if (oldHealth > 0 && targetHealth < 0) {
                            // Reports how far past zero health went. For example, a target of -2
                            // gives an overkill of 2.
                            yield return new OverkillMonsterPlaceholderAction(entityID, -targetHealth);
                        }
                    }

                    if (entity != null && entity.hasCard) {
                        ICardBehavior cardBehavior = CardStuff.Card.CardRepository.GenerateCardBehaviorFromData(entity.card.data);
                        if (cardBehavior is ICardBehaviorWithHP cardBehaviorWithHP) {
                            foreach (IActionData actionData in cardBehaviorWithHP
                                .OnHPReducedToZero(entity, hurtType.GetValueOrDefault(), context.GameOrSimContext)) {
                                yield return actionData;
                            }
                        }
                    }
                }
            }
        }
    }
}
