/*
 * Fire spell that must target the hero: it sets a quick turn, then burns each card with health on
 * the eight cells around the hero. The description, its placeholders, its keywords and its tags
 * are built from the same Damage formula, so the text and the effect stay in step. Cast effects
 * come from _OnCast as a lazy sequence of actions.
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
    /// Quick spell cast on the hero: fire damage to every card with health on the hero's 8
    /// neighbours.
    /// </summary>
    public class FlameDanceCardBehavior : BasicSpellCardBehavior
    {
        public override SpellTarget SpellTarget => SpellTarget.Hero;
        public override bool IsQuickCast => true;

        /// <summary>
        /// Damage grows by one per quality step. For example, quality 0 gives 3 and quality 2 gives
        /// 5. The same formula fills the {damage} placeholder and the hurt actions.
        /// </summary>
        public int Damage(int quality) => 3 + quality;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "[b]Quick Cast[/b], deal [b]{damage} damage[/b] to 8-neighbors";
        }

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("damage", Damage(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.QuickCast;
            yield return KeywordID.ValidSpellTargetHero;
            yield return KeywordID.EightNeighbor;
        }

        public override IEnumerable<CardTag> ProvidesTags()
        {
            yield return CardTag.Spell;
            yield return CardTag.FireDamage;
        }

        public override bool IsValidTarget(IGameOrSimEntity hero, IGameOrSimEntity spell, IGameOrSimEntity target,
            BoardLocation targetLocation, IGameOrSimContext context)
        {
            // Only the hero is a valid target. Because of this, targetLocation in _OnCast is the
            // hero's own cell.
            return target != null && target.isHero;
        }

        public override IEnumerable<IActionData> _OnCast(GameEntity hero, IGameOrSimEntity spell, BoardLocation targetLocation, GameContext context)
        {
            // The quick-turn flag is yielded before any damage, so it is in effect whatever the
            // hits lead to.
            yield return new SetQuickTurnAction(true);
            // ToList takes a snapshot of the neighbours before any hurt action is yielded. Cards
            // that die or move partway through therefore don't change the set being iterated.
            // Cards without health, such as contraptions with no health component, are skipped.
            foreach (var c in BoardUtils.Get8Neighbors(targetLocation)
                         .SelectMany(l => context._GetCardsWithBoardLocation(l)).Where(c => c.hasHealth).ToList())
            {
                // Quality is read from the spell card's own data at cast time, not passed in.
                yield return new HurtTargetAction(c.iD.value, Damage(spell.card.data.QualityModifier), HurtSource.Spell, HurtType.Fire);
            }
        }
    }
}
