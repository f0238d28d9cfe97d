/*
 * Contraption left behind by Flame Wall. On each enemy turn, while on the board and flipped, it
 * deals quality-scaled fire damage to enemies with health on its four neighbouring cells. Creation
 * sets its channelling counter to Time. Each turn then either lowers the counter by one or, at 1,
 * destroys the card, so the burn repeats for Time turns. It has no health and cannot be interacted
 * with.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using Core.Action;
using Core.Card;

namespace CardStuff.Card
{
    /// <summary>
    /// A flame left on the board: each enemy turn it burns the monsters on its 4 neighbours, and
    /// its timer (the channelling counter) destroys it when it runs out.
    /// </summary>
    public class LingeringFlameBehavior : BasicContraptionCardBehavior
    {
        public override InteractionType InteractionType => InteractionType.None;

        /// <summary>
        /// Two plus quality. For example, quality 1 burns each adjacent monster for 3.
        /// </summary>
        public int Damage(int quality) => 2 + quality;

        /// <summary>
        /// With Time 3 the flame burns on three enemy turns. The counter goes 3 to 2 to 1, and on
        /// the third turn the flame is destroyed.
        /// </summary>
        public int Time => 3;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "Deal [b]{damage} damage[/b] to 4-neighbor Monsters, [b]Timer[/b]: [b]destroyed[/b]";
        }

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("damage", Damage(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.FourNeighbor;
            yield return KeywordID.Timer;
            yield return KeywordID.FireDamage;
        }

        public override BoardLocation[] AllowsInteractionVia(IGameOrSimEntity card, IGameOrSimEntity currentWeapon,
            IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext) => null;

        public override void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
            // Only a channelling counter is added, no health. Effects that filter on hasHealth,
            // such as Flame Wall's row damage, skip the flame.
            e.AddChannelling(Time);
        }

        protected override IEnumerable<IActionData> OnActivate(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public override IEnumerable<IActionData> OnEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // A face-down flame or one off the board does nothing, and its timer doesn't run
            // either.
            if (!card.hasBoardLocation || !card.isCardFlipped) yield break;
            var damage = Damage(card.card.data.QualityModifier);
            // Only enemies are hurt, so the hero next to a flame takes no damage. Targets are
            // snapshot with ToList before any damage is yielded.
            foreach (var monster in card.boardLocation.location.Get4Neighbors()
                         .SelectMany(l => context._GetCardsWithBoardLocation(l))
                         .Where(c => c.isEnemy && c.hasHealth).ToList())
            {
                yield return new HurtTargetAction(monster.iD.value, damage, HurtSource.Contraption, HurtType.Fire);
            }

            // The timer check comes after the damage, so the flame still burns on the turn it
            // expires. A missing counter leads to destruction.
            if (card.hasChannelling && card.channelling.value > 1)
            {
                yield return new ModifyChannelingAction(card.iD.value, -1);
            }
            else
            {
                yield return new DestroyCardAction(card.iD.value, DestroyCardReason.Other, false, true, false);
            }
        }
    }
}
