/*
 * A prop with 5 HP and a three-turn timer kept in the channelling component. Each enemy turn while
 * it is flipped and on the board, the timer ticks down. When the timer is up, the sarcophagus is
 * destroyed with its own reason and a Zealot is created on the same tile. Breaking it first by
 * damage stops this.
 */
using System.Collections.Generic;
using Action;
using Base.Card;
using Core.Card;

namespace CardStuff.Card
{
    /// <summary>
    /// Prop with a timer (the channelling counter): when the time is up it is replaced by a
    /// Zealot, unless the hero breaks it first.
    /// </summary>
    public class SarcophagusBehavior : BasicPropCardBehavior
    {
        /// <summary>
        /// The timer's starting value, given to the channelling component at creation.
        /// </summary>
        public int Time => 3;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "[b]Timer[/b]: place [b]Zealot[/b] on this spot";
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Timer;
        }

        public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new CardDataID("zealot");
        }

        public override void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
            // Both current and maximum HP are set to 5, so the hero can break it before the timer
            // ends.
            e.AddHealth(5, 5);
            e.AddChannelling(Time);
        }

        public override IEnumerable<IActionData> OnEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // A face-down, off-board or counterless sarcophagus does nothing.
            if (!card.hasBoardLocation || !card.isCardFlipped || !card.hasChannelling) yield break;
            // Starting at 3, turns one and two lower the counter to 2 and then 1; on turn three it
            // reads 1, fails this check, and the Zealot appears.
            if (card.channelling.value > 1)
            {
                yield return new ModifyChannelingAction(card.iD.value, -1);
                yield break;
            }
            // The tile is read before destruction so the Zealot can be placed there.
            var location = card.boardLocation.location;
            // Destroyed with SarcophagusTrigger as the reason rather than through damage.
            yield return new DestroyCardAction(card.iD.value, DestroyCardReason.SarcophagusTrigger, false, false, false);
            // The Zealot takes the sarcophagus's tile.
            yield return new CreateCardAtBoardLocationAction(new CardDataID("zealot"), location, true);
        }
    }
}
