using System.Collections.Generic;
using Action;
using Base.Card;
using CardStuff.Utils;
using Core.Action;
using Core.Card;
using Core.Service;

namespace CardStuff.Card
{
    /// <summary>
    /// Arcana that wears away while it is the top armor, one Focus per turn. A used-up orb is
    /// destroyed rather than dropped on the board.
    /// </summary>
    public class ManaOrbCardBehavior : BasicMageArcana
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "[b]End of Turn[/b]: -1 Defense if top Arcana";
        }

        public override IEnumerable<CardTag> ProvidesTags()
        {
            yield return CardTag.ManaOrb;
        }

        protected override int GetSimpleDefenseValue(IGameOrSimEntity card)
        {
            return 2 + card.card.data.QualityModifier;
        }

        public override IEnumerable<IActionData> OnEndTurnWhileEquipped(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            if (CombatService.GetTopHeroArmor(context) != card) yield break;
            // The orb that had its last point of Focus left is used up.
            var usedUp = card.hasFinalDefenseValue && card.finalDefenseValue.value <= 1;
            yield return new ModifyDefenseValueModifierAction(card.iD.value, -1);
            if (usedUp)
            {
                yield return new RequestDropCardAction(card.iD.value, RequestDropReason.Used);
            }
        }

        public override IActionData OnDropRequest(IGameOrSimEntity card, RequestDropReason reason, IGameOrSimContext context)
        {
            return new DestroyCardAction(card.iD.value, DestroyCardReason.Other, false, true, false);
        }
    }
}
