/*
 * Defines mage spells and one scroll. Each is a behavior that states what it may target, which
 * description placeholders and tags it exposes, and which actions a cast yields. Static
 * placeholders fill the description from quality alone, while Magic Missile also supplies dynamic
 * ones from active buffs. Spells cast through _OnCast with the chosen target location. The Ring of
 * Fire scroll instead casts through OnCast, working from its own board location, and Owl Vision
 * calls that OnCast to cast a scroll from afar. Two spells read the hero's previous board location
 * as the Origin and act there only when that spot is empty.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using Core.Action;
using Core.Card;
using Core.Service;

namespace CardStuff.Card
{
    /// <summary>
    /// Health-targeting spell. Its damage grows with Magic Missile damage buffs, and it becomes a
    /// quick cast while any quick-cast buff is active.
    /// </summary>
    public class MagicMissileSpellCardBehavior : BasicSpellCardBehavior
    {
        public override SpellTarget SpellTarget => SpellTarget.Health;

        int Damage(int quality) => 3 + quality;
        /// <summary>
        /// Sum of Modifier over every active MagicMissileDamageBuff; zero when there are none.
        /// </summary>
        static int DamageBonus(IGameOrSimContext context) => context.FilterBuffs<MagicMissileDamageBuff>().Sum(b => b.Modifier);
        /// <summary>
        /// True as soon as a single MagicMissileQuickCastBuff is active.
        /// </summary>
        static bool QuickCast(IGameOrSimContext context) => context.FilterBuffs<MagicMissileQuickCastBuff>().Any();

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "Deal [b]{damage} damage[/b]{quickCast}";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("damage", Damage(quality));
            // The quick-cast placeholder is empty in the static text, so the base description
            // reads as a damage line only.
            yield return ("quickCast", "");
        }

        public override IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang)
        {
            // Quality 1 with damage buffs of +2 and +1 shows 4 + 3 = 7, the same sum _OnCast
            // deals.
            yield return ("damage", Damage(card.card.data.QualityModifier) + DamageBonus(context));
            if (QuickCast(context))
                yield return ("quickCast", ", [b]Quick Cast[/b]");
        }

        public override IEnumerable<CardStuff.Utils.CardTag> ProvidesTags()
        {
            yield return CardStuff.Utils.CardTag.Spell;
            yield return CardStuff.Utils.CardTag.MagicMissiles;
        }

        /// <summary>
        /// Only face-up, non-hero cards with health can be chosen.
        /// </summary>
        public override bool IsValidTarget(IGameOrSimEntity hero, IGameOrSimEntity spell, IGameOrSimEntity target, BoardLocation targetLocation, IGameOrSimContext context) =>
            target != null && target.hasCard && target.hasHealth && target.isCardFlipped && !target.isHero;

        public override IEnumerable<IActionData> _OnCast(GameEntity hero, IGameOrSimEntity spell, BoardLocation targetLocation, GameContext context)
        {
            // A missile buffed to cast quickly lets the monsters skip their turn.
            if (QuickCast(context))
                yield return new SetQuickTurnAction(true);
            // Damage is computed once and applied to every non-hero entity with health at the
            // target spot. ToList fixes that set before any hurt is yielded.
            var damage = Damage(spell.card.data.QualityModifier) + DamageBonus(context);
            foreach (var target in context._GetCardsWithBoardLocation(targetLocation).Where(e => e.hasHealth && !e.isHero).ToList())
                yield return new HurtTargetAction(target.iD.value, damage, HurtSource.Spell);
        }
    }

    /// <summary>
    /// Cast on the Hero: the lightning starts at the Hero, who is immune to it.
    /// </summary>
    public class ChainLightningSpellCardBehavior : BasicSpellCardBehavior
    {
        /// <summary>
        /// Targets the Hero. Damage is 3 plus quality, and StickyBase is 1.
        /// </summary>
        public override SpellTarget SpellTarget => SpellTarget.Hero;

        int Damage(int quality) => 3 + quality;
        protected override int StickyBase(IGameOrSimEntity card, IGameOrSimContext context) => 1;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "Trigger [b]Lightning {damage}[/b]";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("damage", Damage(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.LightningX;
        }

        public override IEnumerable<CardStuff.Utils.CardTag> ProvidesTags()
        {
            yield return CardStuff.Utils.CardTag.Spell;
            yield return CardStuff.Utils.CardTag.Lightning;
        }

        public override bool IsValidTarget(IGameOrSimEntity hero, IGameOrSimEntity spell, IGameOrSimEntity target, BoardLocation targetLocation, IGameOrSimContext context) =>
            target != null && target.isHero;

        /// <summary>
        /// The hero is passed both as the start of the lightning and as the final argument.
        /// </summary>
        public override IEnumerable<IActionData> _OnCast(GameEntity hero, IGameOrSimEntity spell, BoardLocation targetLocation, GameContext context) =>
            CombatService.TriggerLightning(hero, Damage(spell.card.data.QualityModifier), context, HurtSource.Spell, hero);
    }

    /// <summary>
    /// Cast on an empty spot: a Lightning Rod is placed there and the lightning starts from it.
    /// </summary>
    public class LightningStrikeSpellCardBehavior : BasicSpellCardBehavior
    {
        /// <summary>
        /// Targets empty spots only and is a slow cast.
        /// </summary>
        public override SpellTarget SpellTarget => SpellTarget.Empty;
        public override bool IsSlowCast => true;

        /// <summary>
        /// Quality 1 gives 3 lightning damage.
        /// </summary>
        int Damage(int quality) => 2 + quality;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) =>
            "[b]Slow Cast[/b], place [b]{lightningRod}[/b], trigger [b]Lightning {damage}[/b]";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("lightningRod", CardNames.Generate(new CardDataID("lightningRod")));
            yield return ("damage", Damage(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.SlowCast;
            yield return KeywordID.LightningX;
        }

        public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new CardDataID("lightningRod");
        }

        public override IEnumerable<CardStuff.Utils.CardTag> ProvidesTags()
        {
            yield return CardStuff.Utils.CardTag.Spell;
            yield return CardStuff.Utils.CardTag.Lightning;
        }

        /// <summary>
        /// Valid only when no entity at all has that board location.
        /// </summary>
        public override bool IsValidTarget(IGameOrSimEntity hero, IGameOrSimEntity spell, IGameOrSimEntity target, BoardLocation targetLocation, IGameOrSimContext context) =>
            !context._GetCardsWithBoardLocation(targetLocation).Any();

        public override IEnumerable<IActionData> _OnCast(GameEntity hero, IGameOrSimEntity spell, BoardLocation targetLocation, GameContext context)
        {
            // Damage is worked out before the create action, so the callback captures a plain
            // number. Once the rod exists, the callback wraps the lightning that starts from the
            // rod in a single SequenceAction.
            var damage = Damage(spell.card.data.QualityModifier);
            yield return new CreateCardAtBoardLocationAction(new CardDataID("lightningRod"), targetLocation, true, false,
                rod => new SequenceAction(CombatService.TriggerLightning(rod, damage, context, HurtSource.Spell)));
        }
    }

    /// <summary>
    /// A Scroll, as the name tables list it; the cards around the scroll burn.
    /// </summary>
    public class RingOfFireScrollCardBehavior : BasicScrollCardBehavior
    {
        /// <summary>
        /// Slow cast. Damage is 6 plus quality, so quality 1 deals 7 to each neighbour.
        /// </summary>
        public override bool IsSlowCast => true;

        int Damage(int quality) => 6 + quality;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) =>
            "[b]Slow Cast[/b], [b]flip[/b] 8-neighboring cards, deal [b]{damage} damage[/b] to each";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("damage", Damage(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.SlowCast;
            yield return KeywordID.EightNeighbor;
            yield return KeywordID.FireDamage;
        }

        public override IEnumerable<CardStuff.Utils.CardTag> ProvidesTags()
        {
            yield return CardStuff.Utils.CardTag.Scroll;
            yield return CardStuff.Utils.CardTag.FireDamage;
        }

        /// <summary>
        /// Takes the scroll entity itself, which lets Owl Vision call it with a scroll still on the
        /// board. A scroll with no board location does nothing.
        /// </summary>
        public override IEnumerable<IActionData> OnCast(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            if (!card.hasBoardLocation)
                yield break;
            var damage = Damage(card.card.data.QualityModifier);
            // Neighbouring spots are handled in board sort index order. On each spot, face-down
            // cards are flipped before the spot is affected.
            foreach (var l in BoardUtils.Get8Neighbors(card.boardLocation.location).OrderBy(l => l.GetSortIndex()).ToList())
            {
                foreach (var c in context._GetCardsWithBoardLocation(l).Where(c => c.hasCard && !c.isCardFlipped).ToList())
                    yield return new FlipCardAction(c.iD.value);
                // Non-hero entities with health on the spot take fire damage from the Scroll
                // source; any other entity gets a no-op action.
                yield return new AffectCardAndLocationAction(l, false, e => e.hasHealth && !e.isHero,
                    e => new HurtTargetAction(e.iD.value, damage, HurtSource.Scroll, HurtType.Fire), e => NoopAction.Instance);
            }
        }
    }

    /// <summary>
    /// Preparing flips the room's Scrolls; casting it on one casts that Scroll from afar.
    /// </summary>
    public class OwlVisionSpellCardBehavior : BasicSpellCardBehavior
    {
        /// <summary>
        /// Targets a Scroll and is always a quick cast.
        /// </summary>
        public override SpellTarget SpellTarget => SpellTarget.Scroll;
        public override bool IsQuickCast => true;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) =>
            "[b]Prepare[/b]: [b]flip[/b] all Scrolls, [b]Quick Cast[/b]: cast the target Scroll";

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Prepare;
            yield return KeywordID.QuickCast;
        }

        public override IEnumerable<CardStuff.Utils.CardTag> RequiresTags()
        {
            yield return CardStuff.Utils.CardTag.Scroll;
        }

        public override IEnumerable<IActionData> OnPrepare(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Face-up Scrolls are skipped. The rest are sorted by board sort index so the flips
            // come in a fixed order.
            foreach (var scroll in context._GetCardsWithCardArea(CardArea.Board)
                         .Where(c => !c.isCardFlipped && CardUtils.GetCardType(c) == CardType.Scroll)
                         .OrderBy(c => c.boardLocation.location.GetSortIndex()).ToList())
                yield return new FlipCardAction(scroll.iD.value);
        }

        /// <summary>
        /// The Scroll must already be face-up, which the prepare step provides.
        /// </summary>
        public override bool IsValidTarget(IGameOrSimEntity hero, IGameOrSimEntity spell, IGameOrSimEntity target, BoardLocation targetLocation, IGameOrSimContext context) =>
            target != null && target.hasCard && target.isCardFlipped && CardUtils.GetCardType(target) == CardType.Scroll;

        public override IEnumerable<IActionData> _OnCast(GameEntity hero, IGameOrSimEntity spell, BoardLocation targetLocation, GameContext context)
        {
            // The quick-turn flag is set before the scroll lookup, so it is yielded even when no
            // Scroll is found at the target.
            yield return new SetQuickTurnAction(true);
            // Only a Scroll among the entities at the spot is taken; the first match is used.
            var scroll = context._GetCardsWithBoardLocation(targetLocation).FirstOrDefault(c => CardUtils.GetCardType(c) == CardType.Scroll);
            if (scroll == null)
                yield break;
            // A CastScrollPlaceholderAction comes first. The Scroll's own OnCast then runs with
            // the scroll entity, so its effect centers on the Scroll's spot rather than on the
            // hero.
            yield return new CastScrollPlaceholderAction();
            foreach (var action in ((BasicScrollCardBehavior)CardRepository.GenerateCardBehaviorFromData(scroll.card.data)).OnCast(hero, scroll, context))
                yield return action;
            // The Scroll is removed with the CastScroll reason, after all of its cast actions.
            yield return new TryToRemoveFromBoardAction(scroll.iD.value, RemoveFromBoardReason.CastScroll);
        }
    }

    /// <summary>
    /// Cast on the Hero; the Origin is where the Hero stood before the last interaction.
    /// </summary>
    public class MeticulousStudySpellCardBehavior : BasicSpellCardBehavior
    {
        /// <summary>
        /// Targets the Hero and is a quick cast.
        /// </summary>
        public override SpellTarget SpellTarget => SpellTarget.Hero;
        public override bool IsQuickCast => true;
        /// <summary>
        /// Always reports the Origin as relevant while casting.
        /// </summary>
        public override bool IsOriginRelevantWhenCasting(IGameOrSimContext context) => true;

        const int Exert = 2;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) =>
            "[b]Quick Cast[/b]: draw card at [b]Origin[/b], [b]Exert {exert}[/b]: +1 Use";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("exert", Exert);
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.QuickCast;
            yield return KeywordID.Origin;
            yield return KeywordID.ExertX;
            yield return KeywordID.MultipleSpellUses;
        }

        public override IEnumerable<CardStuff.Utils.CardTag> ProvidesTags()
        {
            yield return CardStuff.Utils.CardTag.Spell;
            yield return CardStuff.Utils.CardTag.Exert;
        }

        public override bool IsValidTarget(IGameOrSimEntity hero, IGameOrSimEntity spell, IGameOrSimEntity target, BoardLocation targetLocation, IGameOrSimContext context) =>
            target != null && target.isHero;

        public override IEnumerable<IActionData> _OnCast(GameEntity hero, IGameOrSimEntity spell, BoardLocation targetLocation, GameContext context)
        {
            // The quick turn is set first, before the draw and the exert.
            yield return new SetQuickTurnAction(true);
            // Nothing is drawn onto an Origin that is taken.
            if (hero.hasPreviousBoardLocation && !context._GetCardsWithBoardLocation(hero.previousBoardLocation.location).Any())
                yield return new DrawCardAction(hero.previousBoardLocation.location, CardArea.HeroDrawPile);
            // Each exert action is passed on. A successful one adds 1 to this spell's sticky
            // offset, which the description calls +1 Use.
            foreach (var (action, success) in CombatService.TryExert(Exert, context))
            {
                yield return action;
                if (success)
                    yield return new ModifyStickyOffsetAction(spell.iD.value, 1);
            }
        }
    }

    /// <summary>
    /// Cast on the Hero; the flame is placed on the Origin, where the Hero stood before the last
    /// interaction, if that spot is empty. The flame has no upgrades, so neither has the spell.
    /// </summary>
    public class ConjureFlamesSpellCardBehavior : BasicSpellCardBehavior
    {
        public override SpellTarget SpellTarget => SpellTarget.Hero;
        public override bool IsOriginRelevantWhenCasting(IGameOrSimContext context) => true;
        /// <summary>
        /// With no upgrades allowed, quality stays at its base.
        /// </summary>
        public override int MaxUpgrade => 0;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "Place [b]{lingeringFlame}[/b] at [b]Origin[/b]";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("lingeringFlame", CardNames.Generate(new CardDataID("lingeringFlame")));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Origin;
        }

        public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new CardDataID("lingeringFlame");
        }

        public override IEnumerable<CardStuff.Utils.CardTag> ProvidesTags()
        {
            yield return CardStuff.Utils.CardTag.Spell;
            yield return CardStuff.Utils.CardTag.LingeringFlame;
        }

        public override bool IsValidTarget(IGameOrSimEntity hero, IGameOrSimEntity spell, IGameOrSimEntity target, BoardLocation targetLocation, IGameOrSimContext context) =>
            target != null && target.isHero;

        public override IEnumerable<IActionData> _OnCast(GameEntity hero, IGameOrSimEntity spell, BoardLocation targetLocation, GameContext context)
        {
            // Without a previous board location, or when that spot is taken, the cast yields
            // nothing.
            if (hero.hasPreviousBoardLocation && !context._GetCardsWithBoardLocation(hero.previousBoardLocation.location).Any())
                yield return new CreateCardAtBoardLocationAction(new CardDataID("lingeringFlame"), hero.previousBoardLocation.location, true);
        }
    }
}
