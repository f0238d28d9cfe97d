/*
 * Builds a one-copy trinket that installs an interceptor watching equip requests when it is
 * activated. After each request finishes, the interceptor looks up the equipped card. It checks
 * that the pendant still sits in the trinket area and that the equipped card's behavior is armor.
 * If both hold, it deals 1 damage to each monster on the board, between activating and
 * deactivating the pendant.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Card;
using Core.Action;
using Core.Card;

namespace CardStuff.Card
{
    /// <summary>
    /// Trinket: each time the hero equips Armor, every monster on the board takes 1 damage.
    /// </summary>
    public class ArthursPendantTrinketCardBehavior : BasicTrinketCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Equip[/b] Armor: deal 1 damage to each Monster";
        public override bool CanGetMultiple() => false;
        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context) { yield return KeywordID.Equip; }

        protected override void OnActivate(IGameOrSimEntity card)
        {
            // Replace rather than add, so activating again keeps a single interceptor on the card.
            card.ReplaceActionInterceptorSource(new IActionInterceptor[] { new ArthursPendantTrinketActionInterceptor(card.iD.value) });
        }
    }

    public class ArthursPendantTrinketActionInterceptor : IActionInterceptor
    {
        public readonly EntityID cardID;

        public ArthursPendantTrinketActionInterceptor(EntityID cardID)
        {
            this.cardID = cardID;
        }

        public bool Prefilter(IActionData a, IGameOrSimEntity self, ActionExecutionContext context) => a is RequestEquipCardAction;

        public IEnumerable<IActionData> OnEndAction(IActionData a, IGameOrSimEntity self, ActionExecutionContext context)
        {
            var equipped = context.GameOrSimContext._GetEntityWithID(((RequestEquipCardAction)a).CardID);
            // Stops if the equipped card's ID no longer resolves to an entity, or if the pendant
            // has left the trinket area.
            if (equipped == null || !self.hasCardArea || self.cardArea.Area != CardArea.Trinkets) yield break;
            if (!(CardRepository.GenerateCardBehaviorFromData(equipped.card.data) is BasicArmorCardBehavior)) yield break;
            yield return new ActivateCardAction(cardID);
            // ToList snapshots the monsters before any damage is produced, so the set being walked
            // stays fixed even if a monster dies during the loop.
            foreach (var monster in context.GameOrSimContext._GetEnemyCardsOnBoard(true).ToList())
            {
                yield return new HurtTargetAction(monster.iD.value, 1, HurtSource.Trinket);
            }
            yield return new DeactivateCardAction(cardID);
        }
    }
}
