/*
 * Defines a sword with a fixed attack of 99 and a bold "???" description.
 */
using Base.Card;
using Core.Card;
using Core.Utils;
using Entitas;

namespace Core.Card
{
    public class LostSwordCardBehavior : BasicSwordCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return
                @"[b]???[/b]";
        }

        public override int GetSimpleAttackValue(IGameOrSimEntity card)
        {
            return 99;
        }
    }
}
