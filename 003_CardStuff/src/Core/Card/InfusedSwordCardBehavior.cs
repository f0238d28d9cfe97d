/*
 * Defines a sword whose description promises attack gained per Scroll cast. The amount comes from
 * AttackPerScroll and is shown through a description placeholder. The effect itself is carried by
 * an InfusedSwordActionInterceptor attached in OnCreate.
 */
using System.Collections.Generic;
using Base.Card;
using CardStuff.Utils;
using Core.Card;
using Core.Utils;
using Entitas;

namespace Core.Card
{
    public class InfusedSwordCardBehavior : BasicSwordCardBehavior, IActiveEffectCardBehavior
    {
        /// <summary>
        /// Example: quality 0 gives 3, and quality 2 gives 5.
        /// </summary>
        public int AttackPerScroll(int quality)
        {
            return 3 + quality;
        }

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            // The doubled braces in the interpolated string produce a literal {attackGain}, which
            // GenerateStaticDescriptionPlaceholders fills in.
            return
                $@"+{{attackGain}} Attack when a Scroll is cast";
        }

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("attackGain", AttackPerScroll(quality));
        }

        public override IEnumerable<CardStuff.Card.KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return CardStuff.Card.KeywordID.Scroll;
        }

        public override IEnumerable<CardTag> RequiresTags()
        {
            yield return CardTag.Scroll;
        }

        public override void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
            e.AddActionInterceptorSource(new IActionInterceptor[]
            {
                new InfusedSwordActionInterceptor(e.iD.value),
            });
        }

        public override int GetSimpleAttackValue(IGameOrSimEntity card)
        {
            // The base attack is fixed at 7 for every quality.
            return 7;
        }
    }
}
