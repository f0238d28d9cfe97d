/*
 * A monster that shields its 8-neighbouring monsters. When the card flips, it applies a global
 * ProtectorBuff carrying its ID. WouldTakeDamageInstead hands the redirect check to that buff.
 * TakeDamageInstead re-aims the hurt at the protector with the original damage, source, type and
 * armor flag. When the card moves to a pile, the base actions run first and then the buff is
 * removed.
 */
using System.Collections.Generic;
using Action;
using Core.Action;
using Core.Card;

namespace CardStuff.Card
{
    /// <summary>
    /// Monster that takes the damage of its 8-neighbouring monsters. While face up on the board it
    /// holds a ProtectorBuff, which HurtTargetAction reads.
    /// </summary>
    public class ProtectorCardBehavior : BasicMonsterCardBehavior
    {
        protected override int BaseBaseHealth => 14;
        protected override int BaseBaseAttack => 2;
        protected override int BaseBaseDefense => 2;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) =>
            "If an 8-Neighbor Monster would take damage, take it instead";

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.EightNeighbor;
        }

        /// <summary>
        /// The redirect rule lives only in ProtectorBuff, so the behavior and the buff cannot
        /// disagree.
        /// </summary>
        public bool WouldTakeDamageInstead(IGameOrSimEntity protector, IGameOrSimEntity target, IGameOrSimContext context) =>
            ProtectorBuff.WouldTakeDamageInstead(protector, target, context);

        public IEnumerable<IActionData> TakeDamageInstead(IGameOrSimEntity protector, IGameOrSimEntity target,
            IGameOrSimContext context, int damage, HurtSource source, HurtType hurtType, bool ignoreArmor)
        {
            // Only the target changes; damage, source, hurt type and ignoreArmor are passed on
            // unchanged.
            yield return new HurtTargetAction(protector.iD.value, damage, source, hurtType, ignoreArmor);
        }

        public override IEnumerable<IActionData> OnAfterFlip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // The buff is tied to the card's ID, which is how it is removed later.
            yield return new ApplyGlobalBuff(new ProtectorBuff(card.iD.value));
        }

        public override IEnumerable<IActionData> OnAfterMovedToPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // The base pile-move actions come first; the buff removal follows them.
            foreach (var action in base.OnAfterMovedToPile(hero, card, context))
                yield return action;
            // Once the protector leaves for a pile, no redirected damage can reach it.
            yield return new RemoveGlobalBuffsFromSource(card.iD.value);
        }
    }
}
