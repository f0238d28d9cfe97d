/*
 * Raises a card's quality by a given amount, capped at its behavior's MaxUpgrade, and plays the
 * upgrade sound and animation. It acts only on entities with a card whose behavior is
 * IUpgradeableCardBehavior. Any other card, or an increase that does not change the quality, does
 * nothing.
 */
using System;
using System.Collections.Generic;
using Action;
using Base.Card;
using Core.Card;
using Entitas;

namespace Action {
    public class UpgradeCardAction : SimpleAction {
        public readonly EntityID entityID;
        private readonly int qualityIncrease;

        public UpgradeCardAction(EntityID entityID, int qualityIncrease) {
            this.entityID = entityID;
            this.qualityIncrease = qualityIncrease;
        }
        
        public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
            IGameOrSimEntity entity = context.GameOrSimContext._GetEntityWithID(entityID);
            if (entity == null || !entity.hasCard) {
                yield break;
            }

            object baseBehavior = CardStuff.Card.CardRepository.GenerateCardBehaviorFromData(entity.card.data);
            if (baseBehavior is IUpgradeableCardBehavior upgradeable) {
                int maxUpgrade = upgradeable.MaxUpgrade;
                // For example, quality 1 plus an increase of 2 with a maximum of 2 gives 2. A card
                // already at 2 gives 2 again, so the check below skips it.
                int finalQuality = Math.Min(maxUpgrade, entity.card.data.QualityModifier + qualityIncrease);
                if (finalQuality > entity.card.data.QualityModifier) {
                    yield return new CardStuff.Action.TriggerSoundAction("heroUpgrade");
                    yield return new CardStuff.Action.TriggerAnimationAction(entity.iD.value, new AnimationTrigger("upgrade", null));
                    // The card data is replaced only after both effects are yielded, because
                    // iterator code runs as enumeration reaches it. The new ID keeps the base ID
                    // and gets the new quality with null as the third argument.
                    entity.ReplaceCard(new CardDataID(entity.card.data.BaseID, finalQuality, null));
                }
            }
        }
    }
}
