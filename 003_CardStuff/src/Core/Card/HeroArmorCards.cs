/*
 * Defines the heroes' armor behaviors. Each sets its defense from the card's quality modifier, and
 * most add an equip or end-of-turn hook that yields actions: heals, defense or attack modifiers,
 * cards placed on empty neighbouring spots, or effects on each monster in board sort order. Ice
 * Shield and Jester's Bottoms share LoseOneDefense, which lowers the card's defense by one each
 * turn end and drops it once it is used up. Leather Cap reuses the helmet's quick equip and text
 * with less defense.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Action;
using CardStuff.Card;
using Core.Action;
using Core.Service;

namespace Core.Card
{
    /// <summary>
    /// The heroes' helmets, shields, gloves, tunics, boots and belts.
    /// </summary>
    public class HelmetCardBehavior : BasicArmorCardBehavior
    {
        public override bool IsQuickEquip => true;
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Quick Equip[/b]";

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.QuickEquip;
        }

        protected override int GetSimpleDefenseValue(IGameOrSimEntity card) => 3 + card.card.data.QualityModifier;
    }

    /// <summary>
    /// Inherits the quick equip, keyword and text; only the defense is one lower, 2 + quality.
    /// </summary>
    public class LeatherCapCardBehavior : HelmetCardBehavior
    {
        protected override int GetSimpleDefenseValue(IGameOrSimEntity card) => 2 + card.card.data.QualityModifier;
    }

    /// <summary>
    /// No effect beyond defense: 3 + quality.
    /// </summary>
    public class BrokenShieldCardBehavior : BasicShieldCardBehavior
    {
        protected override int GetSimpleDefenseValue(IGameOrSimEntity card) => 3 + card.card.data.QualityModifier;
    }

    public class WoodenShieldCardBehavior : BasicShieldCardBehavior
    {
        /// <summary>
        /// Quality 0 gives +2, quality 2 gives +4.
        /// </summary>
        int AdditionalArmor(int quality) => 2 + quality;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) =>
            "[b]Equip[/b]: +{additionalArmor} Defense if it is the only equipped Shield";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("additionalArmor", AdditionalArmor(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Equip;
        }

        public override IEnumerable<IActionData> OnAfterEquip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Any other card in the armor gear whose behavior is a shield cancels the bonus; c !=
            // card keeps this shield from counting itself.
            if (context._GetCardsWithCardArea(CardArea.HeroGearArmor)
                .Any(c => c != card && CardRepository.GenerateCardBehaviorFromData(c.card.data) is BasicShieldCardBehavior))
                yield break;
            // Sound and animation only play when the bonus applies.
            yield return new TriggerSoundAction("heroUpgrade");
            yield return new TriggerAnimationAction(card.iD.value, new AnimationTrigger("upgrade"));
            // The bonus is added to this card's defense modifier: at quality 1, base 4 plus 3.
            yield return new ModifyDefenseValueModifierAction(card.iD.value, AdditionalArmor(card.card.data.QualityModifier));
        }

        /// <summary>
        /// Its own defense, 3 + quality, counts whether or not the bonus applied.
        /// </summary>
        protected override int GetSimpleDefenseValue(IGameOrSimEntity card) => 3 + card.card.data.QualityModifier;
    }

    public class ClericsShieldCardBehavior : BasicShieldCardBehavior
    {
        /// <summary>
        /// Quality 0 heals 3.
        /// </summary>
        int Heal(int quality) => 3 + quality;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Equip[/b]: [b]heal {heal}[/b]";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("heal", Heal(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Equip;
            yield return KeywordID.Heal;
        }

        public override IEnumerable<IActionData> OnAfterEquip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Heals the hero by 3 + quality when this shield is equipped.
            yield return new HealTargetAction(hero.iD.value, Heal(card.card.data.QualityModifier), true);
        }

        protected override int GetSimpleDefenseValue(IGameOrSimEntity card) => 3 + card.card.data.QualityModifier;
    }

    /// <summary>
    /// Sturdy: blocking does not lower its defense, the end of each turn does; at 0 it is dropped.
    /// </summary>
    public class IceShieldCardBehavior : BasicShieldCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Sturdy[/b]\n-1 Defense each turn";

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Sturdy;
        }

        public override IActionData OnDefend(int blockedDamage, IGameOrSimEntity hero, IGameOrSimEntity armor, IGameOrSimContext context) => NoopAction.Instance;

        /// <summary>
        /// Shares the turn-end wear with Jester's Bottoms through LoseOneDefense.
        /// </summary>
        public override IEnumerable<IActionData> OnEndTurnWhileEquipped(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) =>
            HeroArmorCards.LoseOneDefense(card);

        /// <summary>
        /// Twice the quality counts: quality 2 gives 8, which with no other defense changes lasts 8
        /// turn ends before the drop.
        /// </summary>
        protected override int GetSimpleDefenseValue(IGameOrSimEntity card) => 4 + card.card.data.QualityModifier * 2;
    }

    public class GauntletCardBehavior : BasicArmorCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Equip[/b]: [b]equip[/b] first Weapon from Deck";

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Equip;
        }

        public override IEnumerable<IActionData> OnAfterEquip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Takes the topmost Weapon-type card in the draw pile and only requests its equip;
            // with none there, equipping does nothing more.
            var weapon = CombatService.GetTopCardInPile(context, CardArea.HeroDrawPile, c => CardUtils.GetCardType(c) == CardType.Weapon);
            if (weapon != null)
                yield return new RequestEquipCardAction(weapon.iD.value);
        }

        protected override int GetSimpleDefenseValue(IGameOrSimEntity card) => 2 + card.card.data.QualityModifier;
    }

    /// <summary>
    /// The tables' text also adds Sloth to the Deck; no Sloth card is in the catalogue.
    /// </summary>
    public class HeavyHandCardBehavior : BasicArmorCardBehavior
    {
        /// <summary>
        /// Quality 0 gives +3, quality 2 gives +5.
        /// </summary>
        int AdditionalAttack(int quality) => 3 + quality;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Equip[/b]: top Weapon gets +{additionalAttack} Attack";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("additionalAttack", AdditionalAttack(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Equip;
        }

        public override IEnumerable<IActionData> OnAfterEquip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // With no top hero weapon, no sound, animation or bonus follows.
            var weapon = CombatService.GetTopHeroWeapon(context, false);
            if (weapon == null)
                yield break;
            yield return new TriggerSoundAction("heroUpgrade");
            // The upgrade animation plays on the weapon, not on this armor.
            yield return new TriggerAnimationAction(weapon.iD.value, new AnimationTrigger("upgrade"));
            // The bonus goes to the weapon's attack modifier, not to this armor.
            yield return new ModifyAttackValueModifierAction(weapon.iD.value, AdditionalAttack(card.card.data.QualityModifier));
        }

        protected override int GetSimpleDefenseValue(IGameOrSimEntity card) => 2 + card.card.data.QualityModifier;
    }

    public class BrewmastersTunicCardBehavior : BasicArmorCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Equip[/b]: place [b]Barrel[/b] on 4-neighboring spots";

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Equip;
            yield return KeywordID.FourNeighbor;
        }

        public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new CardDataID("barrel");
        }

        public override IEnumerable<IActionData> OnAfterEquip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // A hero without a board location has no neighbours to fill.
            if (!hero.hasBoardLocation)
                yield break;
            // Only empty spots get a barrel.
            foreach (var l in hero.boardLocation.location.Get4Neighbors().Where(l => !context._GetCardsWithBoardLocation(l).Any()).ToList())
                yield return new CreateCardAtBoardLocationAction(new CardDataID("barrel"), l, true);
        }

        protected override int GetSimpleDefenseValue(IGameOrSimEntity card) => 4 + card.card.data.QualityModifier;
    }

    public class PoorJestersTopCardBehavior : BasicArmorCardBehavior
    {
        /// <summary>
        /// Integer division: qualities 0 to 2 give 1 Sleep, 3 to 5 give 2.
        /// </summary>
        int Sleep(int quality) => 1 + quality / 3;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Equip[/b]: apply [b]{sleep} Sleep[/b] to every Monster";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("sleep", Sleep(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Equip;
            yield return KeywordID.Sleep;
        }

        public override IEnumerable<CardStuff.Utils.CardTag> ProvidesTags()
        {
            yield return CardStuff.Utils.CardTag.Sleep;
        }

        public override IEnumerable<IActionData> OnAfterEquip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Monsters are visited in board sort order and ToList fixes the list before any sleep
            // attempt is yielded.
            foreach (var monster in context._GetEnemyCardsOnBoard(false).OrderBy(e => e.boardLocation.location.GetSortIndex()).ToList())
                yield return new TrySleepAction(monster.iD.value, Sleep(card.card.data.QualityModifier));
        }

        protected override int GetSimpleDefenseValue(IGameOrSimEntity card) => 2 + card.card.data.QualityModifier;
    }

    public class JestersBottomsCardBehavior : BasicArmorCardBehavior
    {
        /// <summary>
        /// Amount passed to each DisarmAction.
        /// </summary>
        const int Disarm = 1;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]End of Turn[/b]: -1 Defense, each Monster gets {disarm} Attack";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            // Negated so the text reads gets -1 Attack.
            yield return ("disarm", -Disarm);
        }

        public override IEnumerable<CardStuff.Utils.CardTag> ProvidesTags()
        {
            yield return CardStuff.Utils.CardTag.Disarm;
        }

        public override IEnumerable<IActionData> OnEndTurnWhileEquipped(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // The defense loss comes first, then one disarm per monster in board sort order.
            foreach (var a in HeroArmorCards.LoseOneDefense(card))
                yield return a;
            foreach (var monster in context._GetEnemyCardsOnBoard(false).OrderBy(e => e.boardLocation.location.GetSortIndex()).ToList())
                yield return new DisarmAction(monster.iD.value, Disarm);
        }

        /// <summary>
        /// The highest base here, 5 + quality, set against the turn-end loss.
        /// </summary>
        protected override int GetSimpleDefenseValue(IGameOrSimEntity card) => 5 + card.card.data.QualityModifier;
    }

    public class PushInBootsCardBehavior : BasicArmorCardBehavior
    {
        /// <summary>
        /// Same steps as Sleep: 1 at qualities 0 to 2, 2 at 3 to 5.
        /// </summary>
        int Push(int quality) => 1 + quality / 3;

        public override bool IsQuickEquip => true;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Quick Equip[/b]: [b]push[/b] 8-neighboring Monsters [b]for {push}[/b]";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("push", Push(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.QuickEquip;
            yield return KeywordID.Push;
            yield return KeywordID.EightNeighbor;
        }

        public override IEnumerable<CardStuff.Utils.CardTag> ProvidesTags()
        {
            yield return CardStuff.Utils.CardTag.Push;
        }

        public override IEnumerable<IActionData> OnAfterEquip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Without a board location there is nothing to push from.
            if (!hero.hasBoardLocation)
                yield break;
            var from = hero.boardLocation.location;
            // Only monsters on the 8 spots around the hero count, visited in board sort order;
            // each is pushed along the direction from the hero to it.
            foreach (var monster in context._GetEnemyCardsOnBoard(false).Where(e => BoardUtils.Are8Neighbors(from, e.boardLocation.location))
                         .OrderBy(e => e.boardLocation.location.GetSortIndex()).ToList())
                yield return new PushAction(monster.iD.value, Push(card.card.data.QualityModifier),
                    BoardUtils.GetCardinalOrDiagonalDirection(from, monster.boardLocation.location));
        }

        protected override int GetSimpleDefenseValue(IGameOrSimEntity card) => 2 + card.card.data.QualityModifier;
    }

    /// <summary>
    /// The tables' text adds 2 Oil Of Sharpness to the Deck on equip; no such card is in the
    /// catalogue, so the belt is plain armor.
    /// </summary>
    public class QuartermastersBeltCardBehavior : BasicArmorCardBehavior
    {
        protected override int GetSimpleDefenseValue(IGameOrSimEntity card) => 4 + card.card.data.QualityModifier;
    }

    /// <summary>
    /// Shared by the armors that wear down at each turn end.
    /// </summary>
    static class HeroArmorCards
    {
        /// <summary>
        /// The drop is decided from the defense before the loss, as the new value is only computed
        /// on the next tick.
        /// </summary>
        public static IEnumerable<IActionData> LoseOneDefense(IGameOrSimEntity card)
        {
            // Final defense 1 means this loss uses the card up, so it is dropped; 2 only falls to
            // 1; a card without a final defense value is never dropped here.
            var usedUp = card.hasFinalDefenseValue && card.finalDefenseValue.value <= 1;
            yield return new ModifyDefenseValueModifierAction(card.iD.value, -1);
            // The drop request follows the modifier change, with Used as its reason.
            if (usedUp)
                yield return new RequestDropCardAction(card.iD.value, RequestDropReason.Used);
        }
    }
}
