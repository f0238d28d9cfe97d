/*
 * Defines scroll cards the hero casts. Each card turns its quality modifier into a number with a
 * small formula, and that number feeds both the description placeholders and the actions the cast
 * produces. A cast yields a stream of action data rather than changing state directly. Some casts
 * fix their targets up front, and one defers a read inside a wrapper action so that it sees the
 * effects queued before it. The static helper at the end is shared by the two scrolls that add
 * cards to the run's deck; it moves each new card from the scroll's board spot into the draw pile.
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
    public class IncinerateScrollCardBehavior : BasicScrollCardBehavior
    {
        /// <summary>
        /// Quality 0 deals 3 and quality 2 deals 7; the same value fills the damage placeholder and
        /// the hurt actions.
        /// </summary>
        int Damage(int quality) => 3 + quality * 2;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "Deal [b]{damage} damage[/b] to every card";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("damage", Damage(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.FireDamage;
        }

        public override IEnumerable<CardTag> ProvidesTags()
        {
            yield return CardTag.Scroll;
            yield return CardTag.FireDamage;
        }

        /// <summary>
        /// Every flipped card with HP but the hero takes fire damage, in board order.
        /// </summary>
        public override IEnumerable<IActionData> OnCast(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // The damage is computed once and captured by the lambda, so each affected card is
            // hurt by the same amount.
            var damage = Damage(card.card.data.QualityModifier);
            // One affect action per board location is wrapped in a single sequence; a card that
            // fails the health-and-not-hero test gets a no-op instead of a hit.
            yield return new SequenceAction(BoardUtils.GetAll().Select(l => new AffectCardAndLocationAction(l, false,
                e => e.hasHealth && !e.isHero,
                e => new HurtTargetAction(e.iD.value, damage, HurtSource.Scroll, HurtType.Fire),
                e => NoopAction.Instance)));
        }
    }

    public class ShieldSlamScrollCardBehavior : BasicScrollCardBehavior
    {
        /// <summary>
        /// Integer division: qualities 0 to 2 equip 1 shield, and qualities 3 to 5 equip 2.
        /// </summary>
        int Num(int quality) => 1 + quality / 3;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) =>
            "[b]Equip[/b] {num} Shield(s) from Deck, deal Defense as damage to the Monsters with the most HP";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("num", Num(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Equip;
        }

        public override IEnumerable<CardTag> ProvidesTags()
        {
            yield return CardTag.Scroll;
            yield return CardTag.Shield;
        }

        public override IEnumerable<IActionData> OnCast(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // The draw pile is searched with the shield-behavior test for Num cards. ToList fixes
            // the selection before any equip request is yielded, so the query is not re-run while
            // the pile changes.
            var shields = CombatService.GetTopNCardsInPile(context, CardArea.HeroDrawPile, Num(card.card.data.QualityModifier),
                c => CardRepository.GenerateCardBehaviorFromData(c.card.data) is BasicShieldCardBehavior).ToList();
            foreach (var shield in shields)
                yield return new RequestEquipCardAction(shield.iD.value);
            // The defense is read once the shields are equipped and counted.
            yield return new WrapperAction((c, payload) =>
            {
                CombatService.RecalculateAttackAndDefenseValues(c.GameOrSimContext);
                var defense = c.GameOrSimContext.HeroEntity.defenseValue.value;
                // Each monster returned as highest-HP takes the full defense value, so tied
                // monsters each take the whole amount; if none are returned, the sequence is
                // empty.
                return new ActionResultFinished(new SequenceAction(CombatService.GetHighestHPMonsters(c.GameOrSimContext).ToList()
                    .Select(m => new HurtTargetAction(m.iD.value, defense, HurtSource.Scroll))));
            });
        }
    }

    /// <summary>
    /// The drawn Scroll takes the spot this one leaves; its upgrade lasts as long as its card.
    /// </summary>
    public class PreparationScrollCardBehavior : BasicScrollCardBehavior
    {
        /// <summary>
        /// Quality 0 upgrades the drawn scroll twice, and quality 1 three times.
        /// </summary>
        int UpgradeTimes(int quality) => 2 + quality;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) =>
            "Draw Scroll and temporarily [b]upgrade[/b] it {upgradeTimes}x";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("upgradeTimes", UpgradeTimes(quality));
        }

        public override IEnumerable<IActionData> OnCast(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // The cast itself yields nothing; the work happens in OnAfterCast, which receives the
            // spot that this card left.
            yield break;
        }

        public override IEnumerable<IActionData> OnAfterCast(IGameOrSimEntity hero, EntityID cardID, int qualityModifier, IGameOrSimContext context, BoardLocation? lastBoardLocation)
        {
            // Without a last board location there is no spot to draw into, so nothing happens.
            if (lastBoardLocation == null)
                yield break;
            // Excluding cardID keeps this card from picking itself if it sits in the draw pile.
            var scroll = CombatService.GetTopCardInPile(context, CardArea.HeroDrawPile,
                c => c.iD.value != cardID && CardUtils.GetCardType(c) == CardType.Scroll);
            if (scroll == null)
                yield break;
            // The scroll is drawn onto the vacated spot first, and the upgrade then targets it by
            // id.
            yield return new DrawCardAction(lastBoardLocation.Value, CardArea.HeroDrawPile, scroll.iD.value);
            yield return new UpgradeCardAction(scroll.iD.value, UpgradeTimes(qualityModifier));
        }
    }

    public class RepossessionScrollCardBehavior : BasicScrollCardBehavior
    {
        /// <summary>
        /// Quality 0 removes 1 attack from each monster; the placeholder is negated, so the text
        /// reads "gets -1 Attack".
        /// </summary>
        int Disarm(int quality) => 1 + quality;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) =>
            "Each Monster gets {disarm} Attack, [b]equip[/b] [b]{shuriken}[/b]";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("disarm", -Disarm(quality));
            // The shuriken name uses the scroll's own quality, which matches the card created on
            // cast.
            yield return ("shuriken", CardNames.Generate(new CardDataID("shuriken", quality)));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Equip;
        }

        public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new CardDataID("shuriken", card.card.data.QualityModifier);
        }

        public override IEnumerable<CardTag> ProvidesTags()
        {
            yield return CardTag.Scroll;
            yield return CardTag.Disarm;
            yield return CardTag.Shuriken;
        }

        public override IEnumerable<IActionData> OnCast(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            var quality = card.card.data.QualityModifier;
            // Enemies are ordered by board sort index and snapshotted with ToList before any
            // disarm action is yielded.
            foreach (var monster in context._GetEnemyCardsOnBoard(false).OrderBy(e => e.boardLocation.location.GetSortIndex()).ToList())
                yield return new DisarmAction(monster.iD.value, Disarm(quality));
            var shuriken = new CardDataID("shuriken", quality);
            // A scroll that is still on the board spawns the shuriken from its spot; otherwise the
            // shuriken is created on the hero without a start location.
            yield return card.hasBoardLocation
                ? new CreateCardOnHeroStartingFromBoardAction(shuriken, card.boardLocation.location)
                : new CreateCardOnHeroAction(shuriken);
        }
    }

    /// <summary>
    /// Adds random gear of the hero's class, then leaves the run's deck.
    /// </summary>
    public class BoosterPackScrollCardBehavior : BasicScrollCardBehavior
    {
        /// <summary>
        /// Quality 0 adds 3 cards and quality 2 adds 5.
        /// </summary>
        int Num(int quality) => 3 + quality;

        public override bool IsOneShot => true;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "Add {num} random cards to Deck and get removed";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("num", Num(quality));
        }

        public override IEnumerable<IActionData> OnCast(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            var heroClass = hero.card.data.BaseID;
            // The pool holds base-quality gear of the hero's class and leaves out this scroll's
            // own base id. InNaturalOrder sets the list order that the seeded picks draw from.
            var pool = CardRepository.GearCards.Keys
                .Where(id => id.QualityModifier == 0 && id.BaseID != card.card.data.BaseID && CardUtils.IsClassGear(heroClass, id))
                .InNaturalOrder().ToList();
            // A new generator is built on each cast from the room seed.
            var random = new MyRandom(context.GetRandomSeedForIngameRoom());
            for (var i = 0; i < Num(card.card.data.QualityModifier); i++)
                yield return HeroScrollCards.AddToDeck(pool.GetRandom(random), card);
            // The removal is yielded after all the add actions.
            yield return new PermanentlyRemoveCardFromDeckAction(card.card.data);
        }
    }

    public class ApothecaryListScrollCardBehavior : BasicScrollCardBehavior
    {
        /// <summary>
        /// Quality 0 adds 2 potions and quality 1 adds 3.
        /// </summary>
        int Num(int quality) => 2 + quality;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "Add {num} random Potions to Deck";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("num", Num(quality));
        }

        public override IEnumerable<CardTag> ProvidesTags()
        {
            yield return CardTag.Scroll;
            yield return CardTag.Potion;
        }

        public override IEnumerable<IActionData> OnCast(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // This is not an iterator: the seeded potion ids are chosen and turned into
            // add-to-deck actions as soon as OnCast is called, and the whole list is returned.
            return PotionUtils.GetRandomPotions(context.GetRandomSeedForIngameRoom(), Num(card.card.data.QualityModifier), 0)
                .Select(id => HeroScrollCards.AddToDeck(id, card)).ToList();
        }
    }

    /// <summary>
    /// The booster pack and the apothecary list both call this helper; it reads the scroll's board
    /// location, so the scroll must have one.
    /// </summary>
    static class HeroScrollCards
    {
        /// <summary>
        /// The card flies from the scroll into the draw pile and joins the run's deck.
        /// </summary>
        public static IActionData AddToDeck(CardDataID id, IGameOrSimEntity scroll) =>
            new CreateCardInDrawPileStartingFromBoardAction(id, scroll.boardLocation.location, true, 0, false,
                newCard => new PermanentlyAddCardToDeckAction(newCard.card.data));
    }
}
