/*
 * Fire spell aimed at an empty cell. It hurts every card with health on the board in that cell's
 * row, then creates a Lingering Flame on the chosen cell. The related-card entry, the tag and the
 * {lingeringFlame} placeholder all point at the same "lingeringFlame" card data. So the tooltip,
 * the card links and the effect refer to one card.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Utils;
using Core.Action;

namespace CardStuff.Card
{
    /// <summary>
    /// Spell cast on an empty spot: burns every card with health in that row, the hero included,
    /// and leaves a Lingering Flame on the spot.
    /// </summary>
    public class FlameWallCardBehavior : BasicSpellCardBehavior
    {
        public override SpellTarget SpellTarget => SpellTarget.Empty;

        /// <summary>
        /// Same scale as Flame Dance, 3 plus quality. For example, quality 1 deals 4 to each card
        /// in the row.
        /// </summary>
        public int Damage(int quality) => 3 + quality;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "Deal [b]{damage} damage[/b] to cards in this row and place [b]{lingeringFlame}[/b]";
        }

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("damage", Damage(quality));
            yield return ("lingeringFlame", CardNames.Generate(new CardDataID("lingeringFlame")));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.ValidSpellTargetEmpty;
            yield return KeywordID.FireDamage;
        }

        public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new CardDataID("lingeringFlame");
        }

        public override IEnumerable<CardTag> ProvidesTags()
        {
            yield return CardTag.Spell;
            yield return CardTag.FireDamage;
            yield return CardTag.LingeringFlame;
        }

        public override bool IsValidTarget(IGameOrSimEntity hero, IGameOrSimEntity spell, IGameOrSimEntity target,
            BoardLocation targetLocation, IGameOrSimContext context)
        {
            // A cell counts as valid only if no card of any kind sits on it. That cell is where
            // the Lingering Flame is placed afterwards.
            return !context._GetCardsWithBoardLocation(targetLocation).Any();
        }

        public override IEnumerable<IActionData> _OnCast(GameEntity hero, IGameOrSimEntity spell, BoardLocation targetLocation, GameContext context)
        {
            // The damage is computed once from the spell's quality and reused for every hit in the
            // row.
            var damage = Damage(spell.card.data.QualityModifier);
            // The filter matches only on Row and has no hero check, so the hero takes damage too
            // if it stands in that row. Targets are sorted by GetSortIndex so the hit order is
            // fixed. They are then snapshot with ToList so removals during the hits don't disturb
            // the loop.
            foreach (var c in context._GetCardsWithCardArea(CardArea.Board)
                         .Where(c => c.hasBoardLocation && c.hasHealth && c.boardLocation.location.Row == targetLocation.Row)
                         .OrderBy(c => c.boardLocation.location.GetSortIndex()).ToList())
            {
                yield return new HurtTargetAction(c.iD.value, damage, HurtSource.Spell, HurtType.Fire);
            }
            // The flame is created only after all the hurt actions, so it is never among the
            // damaged cards.
            yield return new CreateCardAtBoardLocationAction(new CardDataID("lingeringFlame"), targetLocation, true);
        }
    }
}
