/*
 * A fire spell cast on a card with health. It hits everything with health on the target spot and
 * on the 8 neighbouring spots, and the center takes more damage. Both amounts come from quality:
 * quality 1 gives 7 at the center and 4 around it.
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
    /// Spell cast on a card with health: heavy fire damage to it and less to every card with
    /// health on its 8 neighbours.
    /// </summary>
    public class MeteorCardBehavior : BasicSpellCardBehavior
    {
        public override SpellTarget SpellTarget => SpellTarget.Health;

        public int DamageCenter(int quality) => 6 + quality;
        public int DamageOthers(int quality) => 3 + quality;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "Deal [b]{damageCenter} damage[/b] to the target and [b]{damageOthers} damage[/b] to its 8-neighbors";
        }

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("damageCenter", DamageCenter(quality));
            yield return ("damageOthers", DamageOthers(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.ValidSpellTargetHealth;
            yield return KeywordID.EightNeighbor;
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
            // The target must have health and a board location and must not be the hero.
            return target != null && target.hasHealth && !target.isHero && target.hasBoardLocation;
        }

        public override IEnumerable<IActionData> _OnCast(GameEntity hero, IGameOrSimEntity spell, BoardLocation targetLocation, GameContext context)
        {
            var quality = spell.card.data.QualityModifier;
            // Neighbours with health are listed before any hurt is yielded, so that set is fixed
            // at cast time.
            var neighbours = BoardUtils.Get8Neighbors(targetLocation)
                .SelectMany(l => context._GetCardsWithBoardLocation(l)).Where(c => c.hasHealth).ToList();
            // Every entity with health on the target spot takes the center damage, not only the
            // chosen target. They are all hit before any neighbour.
            foreach (var c in context._GetCardsWithBoardLocation(targetLocation).Where(c => c.hasHealth).ToList())
            {
                yield return new HurtTargetAction(c.iD.value, DamageCenter(quality), HurtSource.Spell, HurtType.Fire);
            }
            foreach (var c in neighbours)
            {
                // Neighbour hurts follow the order Get8Neighbors returns the spots, with no extra
                // sorting.
                yield return new HurtTargetAction(c.iD.value, DamageOthers(quality), HurtSource.Spell, HurtType.Fire);
            }
        }
    }
}
