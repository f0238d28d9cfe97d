/*
 * NPC that sells a fixed heal for emeralds when the hero interacts with it. The listed price of 10
 * goes through LoopingUtils' vendor price modifier before it is compared with the collected gold.
 * If the hero can't pay, the NPC fizzles and nothing is taken. Otherwise the gold is removed first
 * and the hero is healed.
 */
using System.Collections.Generic;
using Action;
using CardStuff.Utils;
using Core.Action;
using Core.Card;

namespace CardStuff.Card
{
    /// <summary>
    /// NPC that heals the hero for emeralds; without enough emeralds the talk fizzles.
    /// </summary>
    public class HealerBehavior : BasicInCombatNPCCardBehavior
    {
        private const int Heal = 10;
        private const int Gold = 10;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Heal {heal}[/b] for [b]{gold} Emeralds[/b]";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("heal", Heal);
            yield return ("gold", Gold);
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Heal;
        }

        protected override IEnumerable<IActionData> OnInteract(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // The actual price can differ from the Gold constant shown in the description, because
            // the modifier reads the context.
            var price = LoopingUtils.GetNPCVendorPriceModifier(Gold, context);
            // A missing CollectedGoldEntity is treated like having too little gold. Equal gold is
            // enough, since only a strictly smaller amount fails.
            if (context.CollectedGoldEntity == null || context.CollectedGoldEntity.collectedGold.value < price)
            {
                yield return new FizzleAction(card.iD.value);
                yield break;
            }
            // The gold loss is tied to the NPC's board location and is yielded before the heal.
            yield return new LoseGoldAction(price, card.boardLocation.location);
            yield return new HealTargetAction(hero.iD.value, Heal, true);
        }
    }
}
