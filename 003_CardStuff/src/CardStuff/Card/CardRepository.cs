using System.Collections.Generic;
using System.Linq;
using Base.Card;
using Core.Card;
using PlayerAction.Buff;
using PlayerAction.Other;
using PlayerAction.Passive;
using PlayerAction.Quest;
using PlayerAction.Room;
using PlayerAction.Skill;
using PlayerAction.Trinket;
using CardStuff.Base.Card;

namespace CardStuff.Card
{
    /// <summary>
    /// Central card catalogue. Everything here is static and shared, so lookups depend on the
    /// dictionaries being filled before first use.
    /// </summary>
    public static class CardRepository
    {
        /// <summary>
        /// テキスト編集用。
        /// </summary>
        private class CardDefinition
        {
            /// <summary>
            /// Each definition is immutable; every Set or Add method returns a new copy with one
            /// field changed, so calls can be chained without affecting the original.
            /// </summary>
            public readonly CardDataID ID;
            public readonly string Name;
            public readonly ICardBehavior Behavior;

            public readonly IDropRate DropRate;
            public readonly string[] ForHeroes;

            public readonly bool IsEtherealGear;
            public readonly bool IsRegularPotion;
            
            
            private CardDefinition(
                CardDataID iD,
                string name,
                ICardBehavior behavior,
                IDropRate dropRate,
                string[] forHeroes,
                bool isEtherealGear,
                bool isRegularPotion
            )
            {
                ID = iD;
                Name = name;
                Behavior = behavior;
                DropRate = dropRate;
                ForHeroes = forHeroes;
                IsEtherealGear = isEtherealGear;
                IsRegularPotion = isRegularPotion;
            }
            
            /// <summary>
            /// Default definition: zero drop rate, not tied to any hero, and neither ethereal gear
            /// nor regular potion.
            /// </summary>
            public CardDefinition(CardDataID iD, string name, ICardBehavior behavior):this(
                iD,
                name,
                behavior,
                DropRateZero.Instance,
                new string[0],
                false,
                false
                )
            {
                
            }

            /// <summary>
            /// 半開区間にする。
            /// </summary>
            public CardDefinition SetDropRate(
                int distStart = 0,
                int distScale = 1
                ) =>
                new CardDefinition(
                    ID, 
                    Name, 
                    Behavior, 
                    new DropRateRightOpenRectangle(distStart, distScale),
                    ForHeroes,
                    IsEtherealGear,
                    IsRegularPotion
                );

            /// <summary>
            /// Distinct keeps the list free of duplicates, so calling Knight() twice still lists
            /// the knight once.
            /// </summary>
            private CardDefinition AddForHero(string hero) =>
                new CardDefinition(
                    ID, 
                    Name, 
                    Behavior,
                    DropRate,
                    ForHeroes.Append(hero).Distinct().ToArray(),
                    IsEtherealGear,
                    IsRegularPotion
                );
            public CardDefinition Knight() => AddForHero("knight");
            public CardDefinition Rogue() => AddForHero("rogue");
            public CardDefinition Mage() => AddForHero("mage");
            /// <summary>
            /// Only sets the ethereal flag; drop rate and hero list are carried over unchanged.
            /// </summary>
            public CardDefinition SetEtherealGear() => new CardDefinition(
                ID,
                Name,
                Behavior,
                DropRate,
                ForHeroes,
                true,
                IsRegularPotion
            );
            public CardDefinition RegularPotion() => new CardDefinition(
                ID,
                Name,
                Behavior,
                DropRate,
                ForHeroes,
                IsEtherealGear,
                true
            );
        }
        #region テキスト編集用
        
        /// <summary>
        /// Each value is an (ID, name, behaviour) tuple keyed by card ID. These fields are public
        /// and not readonly, so any code can reassign or modify them.
        /// </summary>
        public static IDictionary<CardDataID, (CardDataID, string, ICardBehavior)> TrinketCards;
        public static IDictionary<CardDataID, (CardDataID, string, ICardBehavior)> EnemyCards;
        public static IDictionary<CardDataID, (CardDataID, string, ICardBehavior)> OtherCards;
        public static IDictionary<CardDataID, (CardDataID, string, ICardBehavior)> GearCards;

        public static IDictionary<CardDataID, (CardDataID, string, ICardBehavior)> HeroCards;

        /// <summary>
        /// Keyed by (BaseID, QualityModifier), so each upgrade level of a card is a separate entry.
        /// For example, ("sword", 0) and ("sword", 2) are looked up independently.
        /// </summary>
        private static IDictionary<(string, int), (CardDataID, string, ICardBehavior)> AllCards;
        #endregion
        
        #region フィルタリング用
        public static readonly ISet<string> KnightCards;
        public static readonly ISet<string> RogueCards;
        public static readonly ISet<string> MageCards;

        public static readonly IList<CardDataID> RegularPotions;

        public static readonly IList<CardDataID> Shrines; 
        public static Dictionary<string, IDropRate> DropRates;

        #endregion
        

        /// <summary>
        /// Returns a live view of AllCards rather than a snapshot, so adding cards while
        /// enumerating it throws.
        /// </summary>
        public static IEnumerable<(CardDataID, string, ICardBehavior)> _GetAllCards() => AllCards.Values;

        /// <summary>
        /// Rebuilds each ID from its key parts, so the IDs it yields compare equal to IDs built the
        /// same way elsewhere.
        /// </summary>
        public static IEnumerable<CardDataID> GetAllCardIDs() => AllCards.Keys.Select(t => new CardDataID(t.Item1, t.Item2));
        /// <summary>
        /// 完全に同じIDのカードがあるか。
        /// </summary>
        public static bool DoesCardExists(CardDataID id) => AllCards.ContainsKey((id.BaseID, id.QualityModifier));

        /// <summary>
        /// Unlike GetCardName, which returns null, this throws when the exact base ID and upgrade
        /// level are not registered.
        /// </summary>
        public static ICardBehavior GenerateCardBehaviorFromData(CardDataID id)
        {
            if(AllCards.TryGetValue((id.BaseID, id.QualityModifier), out var tuple))
                return tuple.Item3;

            throw new System.Exception($"Card with ID {id} does not exist");
        }

        /// <summary>
        /// Returns null for an unknown ID, so callers must handle null themselves.
        /// </summary>
        internal static string GetCardName(CardDataID id)
        {
            if(AllCards.TryGetValue((id.BaseID, id.QualityModifier), out var tuple))
                return tuple.Item2;
            return null;
        }

        public static int GlobalMaxUpgrade => 9;

        /// <summary>
        /// Expands one upgradeable card into one entry per level, from 0 through MaxUpgrade
        /// inclusive. Every level shares the same name and the same behaviour instance. For
        /// example, MaxUpgrade 2 yields levels 0, 1 and 2, which is three entries.
        /// </summary>
        private static IEnumerable<(CardDataID, string, ICardBehavior)> MultiplyWithQualityModifiers((CardDataID ID, string, IUpgradeableCardBehavior) tuple)
        {
            for (var q = 0; q <= tuple.Item3.MaxUpgrade; q++)
            {
                yield return (new CardDataID(tuple.ID.BaseID, q), tuple.Item2, tuple.Item3);
            }
        }

        /// <summary>
        /// The base name is returned unchanged for level 0 and for negative levels. For example,
        /// ("Sword", 3) gives "Sword +3".
        /// </summary>
        public static string ApplyQualityModifierToName(string baseName, int modifier) =>
            modifier > 0 ? $"{baseName} +{modifier}" : baseName;
    }
}
