using System.Collections.Generic;
using CardStuff.Utils;

namespace Core.Card
{
    /// <summary>
    /// Plain staff: its rule sets off the attack effects of the Weapons equipped below it, and the
    /// built attack actions keep no attack effects apart from the damage.
    /// </summary>
    public class MimicStaffCardBehavior : BasicWeaponCardBehavior
    {
        public override int GetSimpleAttackValue(IGameOrSimEntity card) => 2 + card.card.data.QualityModifier;

        public override IEnumerable<CardTag> ProvidesTags()
        {
            yield return CardTag.Staff;
        }
    }
}
