/*
 * A plain hammer: a slow close-range weapon whose simple attack value is 16 plus 6 per quality
 * modifier. For example, modifier 1 gives 22 before any artisan bonus.
 */
using Base.Card;
using CardStuff.Card;
using System.Collections.Generic;

namespace Core.Card
{
    public class HammerCardBehavior : BasicHammerCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "[b]Slow Attack[/b]";
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.SlowAttack;
        }

        public override int GetSimpleAttackValue(IGameOrSimEntity card)
        {
            return 16 + card.card.data.QualityModifier * 6;
        }
    }
}
