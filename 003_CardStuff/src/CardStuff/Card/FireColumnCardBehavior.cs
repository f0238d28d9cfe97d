/*
 * Slow-cast spell that must target the hero. When cast, it collects every non-hero board card in
 * the target location's column in sort order. It flips the face-down ones and then deals fire
 * damage to those with health. Damage is 5 plus the card's quality and feeds both the description
 * placeholder and the cast.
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
    /// Slow spell cast on the hero: flips the other cards of the hero's column and burns those
    /// with health.
    /// </summary>
    public class FireColumnCardBehavior : BasicSpellCardBehavior
    {
        public override SpellTarget SpellTarget => SpellTarget.Hero;
        public override bool IsSlowCast => true;

        /// <summary>
        /// Example: quality 0 gives 5 damage, and quality 2 gives 7.
        /// </summary>
        public int Damage(int quality) => 5 + quality;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "[b]Slow Cast[/b], [b]flip[/b] cards in this column and deal [b]{damage} damage[/b] to each";
        }

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("damage", Damage(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.SlowCast;
            yield return KeywordID.ValidSpellTargetHero;
            yield return KeywordID.FireDamage;
        }

        public override IEnumerable<CardTag> ProvidesTags()
        {
            yield return CardTag.Spell;
            yield return CardTag.FireDamage;
        }

        public override bool IsValidTarget(IGameOrSimEntity hero, IGameOrSimEntity spell, IGameOrSimEntity target,
            BoardLocation targetLocation, IGameOrSimContext context)
        {
            // Null targets and every non-hero card are rejected.
            return target != null && target.isHero;
        }

        public override IEnumerable<IActionData> _OnCast(GameEntity hero, IGameOrSimEntity spell, BoardLocation targetLocation, GameContext context)
        {
            var damage = Damage(spell.card.data.QualityModifier);
            // Uses targetLocation's column and skips the hero. The list is fixed before anything
            // is yielded.
            var cards = context._GetCardsWithCardArea(CardArea.Board)
                .Where(c => c.hasBoardLocation && c.boardLocation.location.Col == targetLocation.Col && !c.isHero)
                .OrderBy(c => c.boardLocation.location.GetSortIndex()).ToList();
            // All flips are yielded before any damage, so face-down cards are revealed before they
            // burn.
            foreach (var c in cards.Where(c => !c.isCardFlipped))
            {
                yield return new FlipCardAction(c.iD.value);
            }
            // hasHealth is read as this loop reaches each card, after the flip actions have been
            // yielded. A card with health takes damage whether it started face-up or face-down.
            foreach (var c in cards.Where(c => c.hasHealth))
            {
                yield return new HurtTargetAction(c.iD.value, damage, HurtSource.Spell, HurtType.Fire);
            }
        }
    }
}
