/*
 * Defines unlocked hero gear: one armor, three weapons and three scrolls, each overriding hooks of
 * its base behavior to queue extra actions. Hooks that extend a base hook yield the base actions
 * first and their own actions after them. Damage and bonus values come from the card's quality
 * modifier at the moment the hook runs. Several hooks read live board or pile state to pick
 * targets, and they stop early or fizzle when the cards they need are absent.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Card;
using CardStuff.Utils;
using Core.Action;
using Core.Service;

namespace Core.Card
{
    /// <summary>
    /// Gear, weapons and scrolls that HeroXPUtils unlocks for the heroes.
    /// </summary>
    public class MajesticArmorCardBehavior : BasicArmorCardBehavior
    {
        protected override int GetSimpleDefenseValue(IGameOrSimEntity card)
        {
            // Quality 0 gives 10 defense and quality 2 gives 16.
            return 10 + card.card.data.QualityModifier * 3;
        }

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Equip[/b]: place [b]Vanity[/b] on 4-Neighbor spots";

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Equip;
            yield return KeywordID.Sins;
        }

        public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new CardDataID("vanity");
        }

        public override IEnumerable<IActionData> OnAfterEquip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // The base equip actions come before any vanity is placed.
            foreach (var action in base.OnAfterEquip(hero, card, context))
                yield return action;
            // A spot that holds any card is skipped, so an occupied neighbor keeps its card; if
            // every neighbor is filled, nothing is created.
            foreach (var l in BoardUtils.Get4Neighbors(hero.boardLocation.location).Where(l => !context._GetCardsWithBoardLocation(l).Any()))
                yield return new CreateCardAtBoardLocationAction(new CardDataID("vanity"), l, true);
        }
    }

    public class SamsonsSwordCardBehavior : BasicSwordCardBehavior
    {
        /// <summary>
        /// The same count is both the number of sins required and the number destroyed.
        /// </summary>
        private const int NumSins = 2;

        /// <summary>
        /// Quality 0 adds 6 attack and quality 1 adds 8.
        /// </summary>
        private int AttackIncrease(int quality) => 6 + quality * 2;

        public override int GetSimpleAttackValue(IGameOrSimEntity card)
        {
            // Quality 0 attacks for 8 and quality 3 for 14.
            return 8 + card.card.data.QualityModifier * 2;
        }

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) =>
            "[b]Attack[/b]: {numSins} Sins in Deck: [b]destroy[/b] these Sins, +{attackIncrease} Attack, +1 use";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("numSins", NumSins);
            yield return ("attackIncrease", AttackIncrease(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Sins;
            yield return KeywordID.MultipleWeaponUses;
        }

        public override IEnumerable<IActionData> OnBeforeAttack(IGameOrSimEntity hero, IGameOrSimEntity weapon, IGameOrSimEntity target, IGameOrSimContext context)
        {
            // The first two sins in draw-pile order are taken. With fewer than two, the attack
            // goes on with no bonus and no sin is destroyed.
            var sins = CombatService.GetCardsInPileOrdered(context, CardArea.HeroDrawPile, c => c.GetCardType() == CardType.Sin).Take(NumSins).ToList();
            if (sins.Count < NumSins)
                yield break;
            foreach (var sin in sins)
                yield return new DestroyCardAction(sin.iD.value);
            // The attack increase and the extra use are queued only after both destroy actions.
            yield return new IncreaseAttackAction(weapon.iD.value, AttackIncrease(weapon.card.data.QualityModifier));
            // The +1 sticky offset on the weapon matches the "+1 use" in the description.
            yield return new ModifyStickyOffsetAction(weapon.iD.value, 1);
        }
    }

    public class NightmareBladeCardBehavior : BasicDaggerCardBehavior
    {
        public override bool IsQuickAttack => true;

        public override int GetSimpleAttackValue(IGameOrSimEntity card)
        {
            // Quality 0 attacks for 2 and quality 2 for 4.
            return 2 + card.card.data.QualityModifier;
        }

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Quick Attack[/b], deals 5x damage if target is [b]sleeping[/b]";

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.QuickAttack;
            yield return KeywordID.Sleep;
        }

        public override IEnumerable<IActionData> OnPreAttack(IGameOrSimEntity hero, IGameOrSimEntity weapon, IGameOrSimEntity target, IGameOrSimContext context)
        {
            // The base pre-attack actions come first, then the quick-turn actions shared with the
            // quick weapon behavior.
            foreach (var action in base.OnPreAttack(hero, weapon, target, context)) yield return action;
            foreach (var action in BasicQuickWeaponCardBehavior.QuickTurnActions(hero)) yield return action;
        }

        public override IEnumerable<IActionData> OnAttackHits(IGameOrSimEntity hero, IGameOrSimEntity weapon, IGameOrSimEntity target, IGameOrSimContext context, AttackType attackType)
        {
            // The hook does not call its base, so this single hurt action is the whole hit. It
            // uses the hero's current attack, multiplied by 5 against a sleeping target: attack 3
            // hits for 15.
            yield return CreateHurtTargetAction(target, hero.attackValue.value * (target.hasSleeping ? 5 : 1), false, context);
        }
    }

    public class FocusStaffCardBehavior : BasicWeaponCardBehavior
    {
        /// <summary>
        /// This threshold is compared with the hero's defense value.
        /// </summary>
        private const int Focus = 3;

        public override int GetSimpleAttackValue(IGameOrSimEntity card)
        {
            return 4 + card.card.data.QualityModifier;
        }

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Focus {focus}[/b]: attack damages all Monsters";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("focus", Focus);
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.FocusX;
        }

        public override IEnumerable<CardTag> ProvidesTags()
        {
            yield return CardTag.Staff;
        }

        public override IEnumerable<IActionData> OnAttackHits(IGameOrSimEntity hero, IGameOrSimEntity weapon, IGameOrSimEntity target, IGameOrSimContext context, AttackType attackType)
        {
            foreach (var action in base.OnAttackHits(hero, weapon, target, context, attackType))
                yield return action;
            // With hero defense below 3, only the base hit happens; at 3 or more, the extra hits
            // follow.
            if (hero.defenseValue.value < Focus)
                yield break;
            // The target is left out of this loop, and every other enemy returned takes the hero's
            // full attack value, in board sort order.
            foreach (var e in context._GetEnemyCardsOnBoard(true).Where(e => e.iD.value != target.iD.value).OrderBy(e => e.boardLocation.location.GetSortIndex()))
                yield return CreateHurtTargetAction(e, hero.attackValue.value, false, context);
        }
    }

    public class HammerAndAnvilScrollCardBehavior : BasicScrollCardBehavior
    {
        /// <summary>
        /// Quality 0 adds 3 defense.
        /// </summary>
        private int Defense(int quality) => 3 + quality;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Equip[/b] first Hammer from Deck, top Armor gets +{defense} Defense";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("defense", Defense(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Equip;
            yield return KeywordID.Armor;
        }

        public override IEnumerable<IActionData> OnCast(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // The first draw-pile card whose generated behavior is a hammer is taken; with none,
            // no equip is requested but the armor bonus still applies.
            var hammer = CombatService.GetCardsInPileOrdered(context, CardArea.HeroDrawPile,
                c => CardRepository.GenerateCardBehaviorFromData(c.card.data) is BasicHammerCardBehavior).FirstOrDefault();
            if (hammer != null)
                yield return new RequestEquipCardAction(hammer.iD.value);
            // The armor is looked up only when the iterator reaches this line, after the hammer
            // request is yielded; with no armor, the bonus is skipped.
            var armor = CombatService.GetTopHeroArmor(context);
            if (armor != null)
                yield return new ModifyDefenseValueModifierAction(armor.iD.value, Defense(card.card.data.QualityModifier));
        }
    }

    public class AtonementScrollCardBehavior : BasicScrollCardBehavior
    {
        /// <summary>
        /// Quality 0 gives 4 damage per sin.
        /// </summary>
        private int Damage(int quality) => 4 + quality * 2;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) =>
            "Flip all Sins and [b]destroy[/b] them. For each, deal [b]{damage} damage[/b] to every Monster";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("damage", Damage(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Sins;
        }

        public override IEnumerable<IActionData> OnCast(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Sins are gathered from board cards that have a location, sorted by sort index, and
            // snapshotted before any flip or destroy.
            var sins = context._GetCardsWithCardArea(CardArea.Board).Where(c => c.hasBoardLocation && c.GetCardType() == CardType.Sin)
                .OrderBy(c => c.boardLocation.location.GetSortIndex()).ToList();
            // With no sins on the board, the cast fizzles on the hero and deals no damage.
            if (sins.Count == 0)
            {
                yield return new FizzleAction(hero.iD.value);
                yield break;
            }
            foreach (var sin in sins)
            {
                // Each sin is flipped before it is destroyed.
                yield return new FlipCardAction(sin.iD.value, true);
                yield return new DestroyCardAction(sin.iD.value);
            }
            // The damage is multiplied by the sin count and dealt as one hit per monster: three
            // sins at quality 1 give 6 times 3 = 18 to each monster.
            var damage = Damage(card.card.data.QualityModifier) * sins.Count;
            // Enemies are read after all sin actions are yielded.
            foreach (var e in context._GetEnemyCardsOnBoard(false).OrderBy(e => e.boardLocation.location.GetSortIndex()))
                yield return new HurtTargetAction(e.iD.value, damage, HurtSource.Scroll);
        }
    }

    public class DoublecastScrollCardBehavior : BasicScrollCardBehavior
    {
        /// <summary>
        /// Quality 0 upgrades the copy once and quality 2 three times.
        /// </summary>
        private int Times(int quality) => 1 + quality;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) =>
            "[b]Prepare[/b] a copy of the top [b]prepared[/b] Spell, [b]upgrade[/b] the copy {times}x";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("times", Times(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Prepare;
            yield return KeywordID.Spell;
        }

        public override IEnumerable<IActionData> OnCast(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            var spell = CombatService.GetTopHeroSpell(context, false);
            // With no top prepared spell, the cast fizzles on the hero.
            if (spell == null)
            {
                yield return new FizzleAction(hero.iD.value);
                yield break;
            }
            var times = Times(card.card.data.QualityModifier);
            // The copy is built from the spell's card data, and the upgrade runs in the callback
            // on the new copy's id, so the original spell is left unchanged.
            yield return new CreateCardOnHeroAction(spell.card.data, false, copy => new UpgradeCardAction(copy.iD.value, times), true);
        }
    }
}
