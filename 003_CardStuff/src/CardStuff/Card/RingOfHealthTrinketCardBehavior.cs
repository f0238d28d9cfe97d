/*
 * An equipped trinket that heals the hero by 2 when the room is exited. The heal is bracketed by
 * activating and then deactivating the card. The card must be in the trinket area for anything to
 * happen.
 */
using System.Collections.Generic;
using Action;
using Base.Card;
using Core.Action;

namespace CardStuff.Card
{
    public class RingOfHealthTrinketCardBehavior : BasicTrinketCardBehavior
    {
        /// <summary>
        /// The heal amount passed to HealTargetAction.
        /// </summary>
        const int Heal = 2;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Exit Room[/b]: [b]heal 2[/b]";

        /// <summary>
        /// Marked as a trinket the hero can get only once.
        /// </summary>
        public override bool CanGetMultiple() => false;

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.ExitRoom;
            yield return KeywordID.Heal;
        }

        public override IEnumerable<IActionData> OnExitRoomWhileOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Only an equipped ring heals; one lying on the board does nothing.
            if (!card.hasCardArea || card.cardArea.Area != CardArea.Trinkets)
                yield break;
            // Activation, heal and deactivation are queued in that order, so the ring shows as
            // active during the heal.
            yield return new ActivateCardAction(card.iD.value, true);
            yield return new HealTargetAction(hero.iD.value, Heal, true);
            yield return new DeactivateCardAction(card.iD.value);
        }
    }
}
