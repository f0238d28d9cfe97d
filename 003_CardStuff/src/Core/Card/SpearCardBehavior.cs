/*
 * A basic diagonal spear with no extra effects. Its simple attack value is 8 plus 3 per quality
 * modifier, so 8 at modifier 0 and 14 at modifier 2.
 */
using System.Collections.Generic;
using Base.Card;
using CardStuff.Card;

namespace Core.Card
{
    public class SpearCardBehavior : BasicWeaponCardBehavior
    {
        public override AttackType GetAttackType()
        {
            return AttackType.Diagonal;
        }

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "[b]Diagonal Attack[/b]";
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.DiagonalAttack;
        }

        public override int GetSimpleAttackValue(IGameOrSimEntity card)
        {
            return 8 + card.card.data.QualityModifier * 3;
        }
    }
}
