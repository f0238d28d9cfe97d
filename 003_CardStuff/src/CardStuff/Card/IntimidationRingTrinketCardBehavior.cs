/*
 * Trinket that converts overkill damage into periodic retaliation. The trinket counter stores
 * leftover overkill between events. OnActivate resets it to 0 and installs the interceptor. On
 * each overkill placeholder action, the interceptor adds the amount, keeps the remainder modulo
 * Amount, and fires one round per full Amount. Each round hurts every enemy on the board and heals
 * the hero.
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
    /// Trinket: overkill damage is counted on the trinket counter; each time it reaches the
    /// amount, every monster is hurt and the hero healed.
    /// </summary>
    public class IntimidationRingTrinketCardBehavior : BasicTrinketCardBehavior
    {
        public int Amount => 5;
        public int Damage => 2;
        public int Heal => 2;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) =>
            "After {amount} [b]Overkill[/b] damage: deal [b]{damage} damage[/b] to all Monsters and [b]heal {heal}[/b]";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("amount", Amount);
            yield return ("damage", Damage);
            yield return ("heal", Heal);
        }

        public override bool CanGetMultiple() => false;
        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context) { yield return KeywordID.OverkillX; yield return KeywordID.Heal; }

        protected override void OnActivate(IGameOrSimEntity card)
        {
            // The counter is reset on activation, so stale overkill from an earlier activation
            // never carries over.
            card.ReplaceTrinketCounter(0);
            card.ReplaceActionInterceptorSource(new IActionInterceptor[] { new IntimidationRingActionInterceptor(card.iD.value) });
        }
    }

    public class IntimidationRingActionInterceptor : IActionInterceptor
    {
        /// <summary>
        /// This ID is used for the Activate/Deactivate visuals. The counter itself is kept on self.
        /// </summary>
        public readonly EntityID cardID;

        public IntimidationRingActionInterceptor(EntityID cardID)
        {
            this.cardID = cardID;
        }

        public bool Prefilter(IActionData a, IGameOrSimEntity self, ActionExecutionContext context) => a is OverkillMonsterPlaceholderAction;

        public IEnumerable<IActionData> OnEndAction(IActionData a, IGameOrSimEntity self, ActionExecutionContext context)
        {
            // Overkill counts only while the card is in the Trinkets area.
            if (!self.hasCardArea || self.cardArea.Area != CardArea.Trinkets) yield break;
            // The constants are read from a behaviour rebuilt from the card's data, not from the
            // interceptor.
            var behavior = (IntimidationRingTrinketCardBehavior)CardRepository.GenerateCardBehaviorFromData(self.card.data);
            // A missing counter counts as 0. For example, a counter of 3 plus an overkill of 8
            // gives a total of 11.
            var total = (self.hasTrinketCounter ? self.trinketCounter.counter : 0) + ((OverkillMonsterPlaceholderAction)a).Amount;
            // The remainder is stored before any round is yielded. In the example, 11 % 5 stores
            // 1.
            self.ReplaceTrinketCounter(total % behavior.Amount);
            var hero = context.GameOrSimContext.HeroEntity;
            // Integer division gives the number of full rounds. In the example, 11 / 5 is 2
            // rounds.
            for (var i = 0; i < total / behavior.Amount; i++)
            {
                yield return new ActivateCardAction(cardID);
                // The enemy list is taken again for each round and snapshot with ToList, so
                // monsters killed in the first round are not hit in the second.
                foreach (var monster in context.GameOrSimContext._GetEnemyCardsOnBoard(true).ToList())
                {
                    yield return new HurtTargetAction(monster.iD.value, behavior.Damage, HurtSource.Trinket);
                }
                // Without a hero the damage still happens and only the heal is skipped.
                if (hero != null) yield return new HealTargetAction(hero.iD.value, behavior.Heal, true);
                yield return new DeactivateCardAction(cardID);
            }
        }
    }
}
