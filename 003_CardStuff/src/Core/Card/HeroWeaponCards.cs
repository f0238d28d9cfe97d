/*
 * Defines the heroes' weapon behaviors. Most fix a base attack from their quality modifier and may
 * also override attack type, description, keywords and combat hooks. Where a hook calls its base,
 * the order matters: the pushing dagger pushes before the base hit, and the mammon wand collects
 * the spots between hero and target before the base hit and places emeralds after it. The two
 * auto-equip weapons request their own equip at room start unless on the mezzanine. The hungry
 * sword and the imbued staff change their resolved attack from live state: the sticky count and
 * the hero's defense.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Action;
using CardStuff.Card;
using CardStuff.Utils;
using Core.Action;

namespace Core.Card
{
    /// <summary>
    /// The heroes' plain and starting weapons.
    /// </summary>
    public class SwordCardBehavior : BasicSwordCardBehavior
    {
        /// <summary>
        /// Quality 0 attacks for 9 and quality 2 for 13.
        /// </summary>
        public override int GetSimpleAttackValue(IGameOrSimEntity card) => 9 + card.card.data.QualityModifier * 2;
    }

    public class RustySwordCardBehavior : BasicSwordCardBehavior
    {
        /// <summary>
        /// Quality 0 attacks for 6, and each quality step adds 1.
        /// </summary>
        public override int GetSimpleAttackValue(IGameOrSimEntity card) => 6 + card.card.data.QualityModifier;
    }

    public class BowCardBehavior : BasicWeaponCardBehavior
    {
        public override AttackType GetAttackType() => AttackType.Ranged;
        public override ProjectileType GetProjectileType() => ProjectileType.Arrow;
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Ranged[/b]";

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Ranged;
        }

        public override IEnumerable<CardTag> ProvidesTags()
        {
            yield return CardTag.Bow;
            yield return CardTag.Ranged;
        }

        /// <summary>
        /// Quality 0 attacks for 6 and quality 1 for 8.
        /// </summary>
        public override int GetSimpleAttackValue(IGameOrSimEntity card) => 6 + card.card.data.QualityModifier * 2;
    }

    /// <summary>
    /// The old whip that equips itself when a room starts.
    /// </summary>
    public class WhipCardBehavior : OldWhipCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) =>
            "[b]Auto-Equip[/b], [b]swap place[/b], apply [b]1 Sleep[/b]";

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.AutoEquip;
            yield return KeywordID.Sleep;
            yield return KeywordID.MultipleWeaponUses;
        }

        public override IEnumerable<IActionData> OnStartRoomInPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext gameOrSimContext, bool onMezzanine)
        {
            // On the mezzanine the whip stays in the pile; anywhere else it requests its own equip
            // when the room starts.
            if (!onMezzanine)
                yield return new RequestEquipCardAction(card.iD.value, false);
        }

        public override bool IsAutoEquip() => true;
    }

    public class MakeshiftDaggerCardBehavior : BasicDaggerCardBehavior
    {
        /// <summary>
        /// Quality 0 removes 1 attack; the placeholder is negated, so the text reads "gets -1
        /// Attack".
        /// </summary>
        int Disarm(int quality) => 1 + quality;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "Target gets {disarm} Attack";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("disarm", -Disarm(quality));
        }

        public override IEnumerable<CardTag> ProvidesTags()
        {
            yield return CardTag.Dagger;
            yield return CardTag.Disarm;
        }

        public override IEnumerable<IActionData> OnBeforeAttack(IGameOrSimEntity hero, IGameOrSimEntity weapon, IGameOrSimEntity target, IGameOrSimContext context)
        {
            // The disarm is queued before the attack; this hook yields no base before-attack
            // actions.
            yield return new DisarmAction(target.iD.value, Disarm(weapon.card.data.QualityModifier));
        }

        /// <summary>
        /// Quality 0 attacks for 3.
        /// </summary>
        public override int GetSimpleAttackValue(IGameOrSimEntity card) => 3 + card.card.data.QualityModifier;
    }

    public class PushingDaggerCardBehavior : BasicDaggerCardBehavior
    {
        /// <summary>
        /// Integer division: qualities 0 to 2 push 1, and qualities 3 to 5 push 2.
        /// </summary>
        int Push(int quality) => 1 + quality / 3;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Push for {push}[/b] before damage";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("push", Push(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Push;
        }

        public override IEnumerable<CardTag> ProvidesTags()
        {
            yield return CardTag.Dagger;
            yield return CardTag.Push;
        }

        public override IEnumerable<IActionData> OnAttackHits(IGameOrSimEntity hero, IGameOrSimEntity weapon, IGameOrSimEntity target, IGameOrSimContext context, AttackType attackType)
        {
            // The push goes away from the hero; a target that shares the hero's spot is not pushed.
            if (hero.hasBoardLocation && target.hasBoardLocation && hero.boardLocation.location != target.boardLocation.location)
                yield return new PushAction(target.iD.value, Push(weapon.card.data.QualityModifier),
                    BoardUtils.GetCardinalDirection(hero.boardLocation.location, target.boardLocation.location));
            // The base hit actions follow the push, so the damage comes after the target has
            // moved; a target with no board location gets only the hit.
            foreach (var a in base.OnAttackHits(hero, weapon, target, context, attackType))
                yield return a;
        }

        /// <summary>
        /// Quality 0 attacks for 2.
        /// </summary>
        public override int GetSimpleAttackValue(IGameOrSimEntity card) => 2 + card.card.data.QualityModifier;
    }

    /// <summary>
    /// Three uses; the bonus counts while the uses left are 3 or 1.
    /// </summary>
    public class HungrySwordCardBehavior : BasicSwordCardBehavior
    {
        /// <summary>
        /// Quality 0 adds 4 attack and quality 2 adds 6.
        /// </summary>
        int AttackIncrease(int quality) => 4 + quality;

        protected override int StickyBase(IGameOrSimEntity card, IGameOrSimContext context) => 2;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) =>
            "+{attackIncrease} Attack while use counter is odd";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("attackIncrease", AttackIncrease(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.MultipleWeaponUses;
        }

        public override (int value, AttackType type)? TryGetResolvedAttackValueAndType(IGameOrSimEntity card, IGameOrSimContext context)
        {
            var (value, type) = base.TryGetResolvedAttackValueAndType(card, context).Value;
            // The bonus applies when Sticky is even: 2 gives (2+1)%2 = 1, so bonus; 1 gives 0, so
            // none; 0 gives 1, so bonus. With base 4 at quality 0, the even counts resolve to 8.
            // Negative counts never qualify, because the C# remainder keeps the sign: (-2+1)%2 =
            // -1.
            return ((Sticky(card, context) + 1) % 2 == 1 ? value + AttackIncrease(card.card.data.QualityModifier) : value, type);
        }

        public override int GetSimpleAttackValue(IGameOrSimEntity card) => 4 + card.card.data.QualityModifier;
    }

    /// <summary>
    /// Its timer counts the turns it stays equipped on the card's channelling counter; every second
    /// turn the wand gains attack.
    /// </summary>
    public class NoviceWandCardBehavior : BasicWeaponCardBehavior
    {
        /// <summary>
        /// The counter value the timer is reset to after each gain.
        /// </summary>
        const int TimerTurns = 2;
        /// <summary>
        /// Integer division: qualities 0 to 1 gain 1 attack, and qualities 2 to 3 gain 2.
        /// </summary>
        int AttackGain(int quality) => 1 + quality / 2;

        /// <summary>
        /// The starting sticky count comes from the difficulty helper, which is given 3.
        /// </summary>
        protected override int StickyBase(IGameOrSimEntity card, IGameOrSimContext context) =>
            DifficultyUtils.GetStartingAutoEquipWeaponReuseModifier(3, context);

        public override AttackType GetAttackType() => AttackType.Ranged;
        public override ProjectileType GetProjectileType() => ProjectileType.MageAttack;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) =>
            "[b]Auto-Equip[/b], [b]Ranged[/b], [b]Timer[/b]: [b]+{attackGain} Attack[/b]";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("attackGain", AttackGain(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.AutoEquip;
            yield return KeywordID.Ranged;
            yield return KeywordID.Timer;
            yield return KeywordID.MultipleWeaponUses;
        }

        public override IEnumerable<CardTag> ProvidesTags()
        {
            yield return CardTag.Ranged;
        }

        public override IEnumerable<IActionData> OnStartRoomInPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext gameOrSimContext, bool onMezzanine)
        {
            if (!onMezzanine)
                yield return new RequestEquipCardAction(card.iD.value, false);
        }

        public override IEnumerable<IActionData> OnAfterEquip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Equipping starts the counter at TimerTurns, with the same call and flag used for the
            // reset after a gain.
            yield return new ModifyChannelingAction(card.iD.value, TimerTurns, true);
        }

        public override IEnumerable<IActionData> OnEndTurnWhileEquipped(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // A counter above 1 only ticks down: 2 becomes 1 at the first end of turn, and the
            // second end of turn takes the gain path below. A card with no counter goes straight
            // to the gain.
            if (card.hasChannelling && card.channelling.value > 1)
            {
                yield return new ModifyChannelingAction(card.iD.value, -1);
                yield break;
            }

            // The counter is reset before the gain so the next cycle starts again at 2; the sound
            // and animation are queued ahead of the attack modifier.
            yield return new ModifyChannelingAction(card.iD.value, TimerTurns, true);
            yield return new TriggerSoundAction("heroUpgrade");
            yield return new TriggerAnimationAction(card.iD.value, new AnimationTrigger("upgrade"));
            yield return new ModifyAttackValueModifierAction(card.iD.value, AttackGain(card.card.data.QualityModifier));
        }

        public override bool IsAutoEquip() => true;

        /// <summary>
        /// Quality 0 starts at 2, and each timer gain adds to the attack modifier.
        /// </summary>
        public override int GetSimpleAttackValue(IGameOrSimEntity card) => 2 + card.card.data.QualityModifier;
    }

    /// <summary>
    /// Focus is the hero's defense value.
    /// </summary>
    public class ImbuedStaffCardBehavior : BasicWeaponCardBehavior
    {
        /// <summary>
        /// The hero defense needed for the bonus.
        /// </summary>
        const int Focus = 3;
        /// <summary>
        /// Quality 0 gains 3 attack.
        /// </summary>
        int AttackGain(int quality) => 3 + quality;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Focus 3[/b]: +{attackGain} Attack";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("attackGain", AttackGain(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.FocusX;
        }

        public override IEnumerable<CardTag> ProvidesTags()
        {
            yield return CardTag.Staff;
        }

        public override int? TryGetResolvedAttackValue(IGameOrSimEntity card, IGameOrSimContext context)
        {
            var hero = context.HeroEntity;
            // No hero, or a hero without a defense value, counts as unfocused, so only the simple
            // attack is returned.
            var focused = hero != null && hero.hasDefenseValue && hero.defenseValue.value >= Focus;
            // The result is built from GetSimpleAttackValue plus the gain. At quality 1 with hero
            // defense 3 it is 4 + 4 = 8; at defense 2 it is 4.
            return GetSimpleAttackValue(card) + (focused ? AttackGain(card.card.data.QualityModifier) : 0);
        }

        public override int GetSimpleAttackValue(IGameOrSimEntity card) => 3 + card.card.data.QualityModifier;
    }

    public class WandOfMammonCardBehavior : BasicWeaponCardBehavior
    {
        public override AttackType GetAttackType() => AttackType.Ranged;
        public override ProjectileType GetProjectileType() => ProjectileType.MageAttack;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) =>
            "[b]Ranged[/b], [b]Attack[/b]: place [b]Spiked Emeralds[/b] between Hero and target";

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Ranged;
        }

        public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new CardDataID("spikedEmerald");
        }

        public override IEnumerable<CardTag> ProvidesTags()
        {
            yield return CardTag.Ranged;
        }

        public override IEnumerable<IActionData> OnAttackHits(IGameOrSimEntity hero, IGameOrSimEntity weapon, IGameOrSimEntity target, IGameOrSimContext context, AttackType attackType)
        {
            // The spots between are read before the hit, which may remove the target.
            var between = new List<BoardLocation>();
            // Emeralds are only considered when hero and target share a row or column and stand on
            // different spots; other attacks place none.
            if (hero.hasBoardLocation && target.hasBoardLocation && BoardUtils.AreOnSameRowOrCol(hero.boardLocation.location, target.boardLocation.location)
                && hero.boardLocation.location != target.boardLocation.location)
            {
                var to = target.boardLocation.location;
                var direction = BoardUtils.GetCardinalDirection(hero.boardLocation.location, to);
                // This walks from the spot next to the hero toward the target and stops before
                // reaching it. If hero and target are three steps apart, it collects the two spots
                // between them; adjacent cards collect nothing.
                for (var l = hero.boardLocation.location + direction; l != to; l += direction)
                    between.Add(l);
            }

            // The base hit runs after the spots are collected and before any emerald is placed.
            foreach (var a in base.OnAttackHits(hero, weapon, target, context, attackType))
                yield return a;
            // Only empty spots get an emerald.
            foreach (var l in between.Where(l => !context._GetCardsWithBoardLocation(l).Any()))
                yield return new CreateCardAtBoardLocationAction(new CardDataID("spikedEmerald"), l, true);
        }

        /// <summary>
        /// Quality 0 attacks for 3.
        /// </summary>
        public override int GetSimpleAttackValue(IGameOrSimEntity card) => 3 + card.card.data.QualityModifier;
    }

    /// <summary>
    /// The base class gives shuriken a ranged resolved attack type; the reach of the attack (who
    /// can be attacked from where) follows GetAttackType, so it is ranged here too.
    /// </summary>
    public class ShurikenCardBehavior : BasicShurikenCardBehavior
    {
        /// <summary>
        /// Only the attack type is overridden; everything else is inherited from the shuriken base
        /// class.
        /// </summary>
        public override AttackType GetAttackType() => AttackType.Ranged;
    }
}
