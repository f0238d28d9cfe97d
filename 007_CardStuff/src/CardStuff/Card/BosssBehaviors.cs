using System;
using System.Collections.Generic;
using System.Linq;
using Action;
using Base;
using Base.Board;
using Base.Card;
using CardStuff.Base.Card;
using Core;
using Core.Card;
using Core.Combat;
using Core.Localization;
using Core.Service;


namespace CardStuff.Card
{
    /// <summary>
    /// Marker buff granted by a trinket; carries no data beyond the entity that granted it, so it
    /// can be traced or removed by source.
    /// </summary>
    public class KnightsHeirloomBuff: IBuff
    {
        public EntityID Source { get; }
        public KnightsHeirloomBuff(EntityID source)
        {
            Source = source;
        }
    }
    
    public class RoguesHeirloomBuff: IBuff
    {
        public EntityID Source { get; }
        public RoguesHeirloomBuff(EntityID source)
        {
            Source = source;
        }
    }
    
    public class MagesHeirloomBuff: IBuff
    {
        public EntityID Source { get; }
        public MagesHeirloomBuff(EntityID source)
        {
            Source = source;
        }
    }
    
    /// <summary>
    /// Buff carrying a signed modifier alongside the entity that granted it.
    /// </summary>
    public class AssassinsBaubleBuff : IBuff
    {
        public readonly int Modifier;
        public EntityID Source { get; }
        public AssassinsBaubleBuff(int modifier, EntityID source)
        {
            Modifier = modifier;
            Source = source;
        }
    }
    
    public class PlutusRingBuff : IBuff
    {
        public EntityID Source { get; }
        public PlutusRingBuff(EntityID source)
        {
            Source = source;
        }
    }
    
    public class SoaringShieldsBuff : IBuff
    {
        public readonly int Modifier;
        public EntityID Source { get; }
        public SoaringShieldsBuff(int modifier, EntityID source)
        {
            Modifier = modifier;
            Source = source;
        }
    }
    
    /// <summary>
    /// Buff whose strength depends on the granting card's quality level.
    /// </summary>
    public class SalvagingArmsBuff: IBuff
    {
        public readonly int Quality;
        public EntityID Source { get; }
        public SalvagingArmsBuff(int quality, EntityID source)
        {
            Quality = quality;
            Source = source;
        }
        
        /// <summary>
        /// Self-damage shrinks as quality rises: quality 0 gives 6, quality 2 gives 4; quality
        /// above 6 yields a negative value.
        /// </summary>
        public static int SelfDamage(int quality)
        {
            return 6 - quality;
        }
    }
    
    public class KindlingFlameBuff : IBuff
    {
        public EntityID Source { get; }
        public KindlingFlameBuff(EntityID source)
        {
            Source = source;
        }
        
    }
    
    public class HolyDamageBuff : IBuff
    {
        public readonly int Modifier;
        public EntityID Source { get; }
        public HolyDamageBuff(int modifier, EntityID source)
        {
            Modifier = modifier;
            Source = source;
        }
    }
    
    public class KramersPendantBuff : IBuff
    {
        public EntityID Source { get; }
        public KramersPendantBuff(EntityID source)
        {
            Source = source;
        }
    }
    
    public class SpreadingPlagueBuff : IBuff
    {
        public readonly int Modifier;
        public EntityID Source { get; }
        public SpreadingPlagueBuff(int modifier, EntityID source)
        {
            Modifier = modifier;
            Source = source;
        }
    }

    public class PlunderersRingBuff : IBuff
    {
        public EntityID Source { get; }
        public PlunderersRingBuff(EntityID source)
        {
            Source = source;
        }
    }

    /// <summary>
    /// Maps a card's modifier list onto the entity's immunity flags.
    /// </summary>
    class CardModifierUtils
    {
        /// <summary>
        /// Every flag is assigned, not only set, so flags absent from the array are cleared; an
        /// empty array removes all immunities and duplicates have no extra effect.
        /// </summary>
        internal static void ModifiersToComponents(IGameOrSimEntity e, CardModifier[] m)
        {
            var ms = m.ToHashSet();
            e.hasImmunityToWeaponAttacks = ms.Contains(CardModifier.ImmuneToWeaponAttacks);
            e.hasImmunityToPoison = ms.Contains(CardModifier.ImmuneToPoison);
            e.hasImmunityToTrinkets = ms.Contains(CardModifier.ImmuneToTrinkets);
            e.hasImmunityToAuras = ms.Contains(CardModifier.ImmuneToAuras);
            e.hasImmunityToFire = ms.Contains(CardModifier.ImmuneToFire);
            e.hasImmunityToScrolls = ms.Contains(CardModifier.ImmuneToScrolls);
            e.hasImmunityToHoly = ms.Contains(CardModifier.ImmuneToHoly);
            e.hasImmunityToLightning = ms.Contains(CardModifier.ImmuneToLightning);
            e.hasImmunityToPush = ms.Contains(CardModifier.ImmuneToPush);
            e.hasImmunityToSpells = ms.Contains(CardModifier.ImmuneToSpells);
            e.hasImmunityToSleep = ms.Contains(CardModifier.ImmuneToSleep);
        }
    }
    
    /// <summary>
    /// Static registry of every card, keyed per upgrade level; the category dictionaries and name
    /// sets are views that must be kept in step with AllCards.
    /// </summary>
    public static class CardRepository
    {
        public static IDictionary<CardDataID, (CardDataID, string, ICardBehavior)> TrinketCards = new Dictionary<CardDataID, (CardDataID, string, ICardBehavior)>();
        public static IDictionary<CardDataID, (CardDataID, string, ICardBehavior)> EnemyCards = new Dictionary<CardDataID, (CardDataID, string, ICardBehavior)>();
        public static IDictionary<CardDataID, (CardDataID, string, ICardBehavior)> OtherCards = new Dictionary<CardDataID, (CardDataID, string, ICardBehavior)>();
        public static IDictionary<CardDataID, (CardDataID, string, ICardBehavior)> GearCards = new Dictionary<CardDataID, (CardDataID, string, ICardBehavior)>();
        public static IDictionary<CardDataID, (CardDataID, string, ICardBehavior)> HeroCards = new Dictionary<CardDataID, (CardDataID, string, ICardBehavior)>();
        public static readonly ISet<string> KnightCards = new HashSet<string>();
        public static readonly ISet<string> RogueCards = new HashSet<string>();
        public static readonly ISet<string> MageCards = new HashSet<string>();
        public static readonly IList<string> RegularPotions = new List<string>();
        public static readonly IList<string> Shrines = new List<string>();
        public static readonly ISet<string> PreviewCards = new HashSet<string>();
        public static readonly ISet<string> ModCards = new HashSet<string>();
        public static Dictionary<string, IDropRate> DropRates = new Dictionary<string, IDropRate>();

        /// <summary>
        /// Keyed by base ID and quality, so each upgrade level of a card is its own entry.
        /// </summary>
        static IDictionary<(string, int), (CardDataID, string, ICardBehavior)> AllCards = new Dictionary<(string, int), (CardDataID, string, ICardBehavior)>();

        /// <summary>
        /// Removes a base card and all of its upgrade levels from every collection; unknown IDs are
        /// ignored.
        /// </summary>
        public static void UnregisterCard(string cardBaseID)
        {
            // Keys are copied into an array first because AllCards is modified inside the loop
            // below.
            var toRemove = AllCards.Keys.Where(t => t.Item1 == cardBaseID).ToArray();
            PreviewCards.Remove(cardBaseID);
            ModCards.Remove(cardBaseID);
            KnightCards.Remove(cardBaseID);
            RogueCards.Remove(cardBaseID);
            MageCards.Remove(cardBaseID);
            RegularPotions.Remove(cardBaseID);
            Shrines.Remove(cardBaseID);
            DropRates.Remove(cardBaseID);
            foreach (var key in toRemove) {
                var cardDataID = new CardDataID(key.Item1, key.Item2);
                GearCards.Remove(cardDataID);
                TrinketCards.Remove(cardDataID);
                EnemyCards.Remove(cardDataID);
                OtherCards.Remove(cardDataID);
                HeroCards.Remove(cardDataID);
                AllCards.Remove(key);
            }
        }
        
        public static IEnumerable<CardDataID> GetAllCardIDs()
        {
            return AllCards.Keys.Select(t => new CardDataID(t.Item1, t.Item2));
        }

        public static bool DoesCardExists(CardDataID id)
        {
            return AllCards.ContainsKey((id.BaseID, id.QualityModifier));
        }

        /// <summary>
        /// Throws for an unknown ID or an unregistered quality level, unlike GetCardName, which
        /// returns null.
        /// </summary>
        public static ICardBehavior GenerateCardBehaviorFromData(CardDataID id)
        {
            if (AllCards.TryGetValue((id.BaseID, id.QualityModifier), out var a))
            {
                return a.Item3;
            }
            throw new Exception(string.Format("Card with ID {0} does not exist", id));
        }
        
        public static string GetCardName(CardDataID id)
        {
            if (AllCards.TryGetValue((id.BaseID, id.QualityModifier), out var a))
            {
                return a.Item2;
            }
            return null;
        }

        /// <summary>
        /// Expands one upgradeable card into one entry per quality from 0 up to MaxUpgrade
        /// inclusive; MaxUpgrade 2 gives qualities 0, 1 and 2, all sharing the same behavior
        /// instance and name.
        /// </summary>
        static IEnumerable<(CardDataID, string, ICardBehavior)> MultiplyWithQualityModifiers((CardDataID, string, IUpgradeableCardBehavior) i)
        {
            for (var q = 0; q <= i.Item3.MaxUpgrade; q++) {
                yield return (new CardDataID(i.Item1.BaseID, q), i.Item2, i.Item3);
            }
        }

        /// <summary>
        /// Quality 0 or negative keeps the plain name; quality 2 turns "Sword" into "Sword +2".
        /// </summary>
        public static string ApplyQualityModifierToName(string baseName, int modifier)
        {
            if (modifier <= 0) {
                return baseName;
            }
            return string.Format("{0} +{1}", baseName, modifier);
        }

        public static IEnumerable<(CardDataID, string, ICardBehavior)> _GetAllCards()
        {
            return AllCards.Values;
        }
    }
    
    /// <summary>
    /// Immutable description of a card; every setter returns a new copy, so calls can be chained
    /// without affecting the original.
    /// </summary>
    public class CardDefinition
    {
        public readonly CardDataID ID;
        public readonly string Name;
        public readonly ICardBehavior Behavior;
        public readonly IDropRate DropRate;
        public readonly string[] ForHeroes;
        public readonly bool IsEtherealGear;
        public readonly bool IsRegularPotion;
        public readonly bool IsPreview;

        CardDefinition(CardDataID iD, string name, ICardBehavior behavior, IDropRate dropRate, string[] forHeroes, bool isEtherealGear, bool isRegularPotion, bool isPreview)
        {
            ID = iD;
            Name = name;
            Behavior = behavior;
            DropRate = dropRate;
            ForHeroes = forHeroes;
            IsEtherealGear = isEtherealGear;
            IsRegularPotion = isRegularPotion;
            IsPreview = isPreview;
        }
        
        /// <summary>
        /// Defaults: never drops, usable by no hero, and not ethereal gear, a regular potion or a
        /// preview.
        /// </summary>
        public CardDefinition(CardDataID iD, string name, ICardBehavior behavior)
            : this(iD, name, behavior, DropRateZero.Instance, new string[0], false, false, false)
        {
        }


        public CardDefinition SetDropRate(int distStart = 0, bool dropInPaltry = true)
        {
            return new CardDefinition(ID, Name, Behavior, new DropRateRightOpenRectangle(distStart, dropInPaltry: dropInPaltry), ForHeroes, IsEtherealGear, IsRegularPotion, IsPreview);
        }

        CardDefinition AddForHero(string hero)
        {
            // Distinct keeps the hero list free of duplicates when the same hero is added twice.
            return new CardDefinition(ID, Name, Behavior, DropRate, ForHeroes.Append(hero).Distinct().ToArray(), IsEtherealGear, IsRegularPotion, IsPreview);
        }
        
        public CardDefinition Knight()
        {
            return AddForHero("knight");
        }

        public CardDefinition Rogue()
        {
            return AddForHero("rogue");
        }
        
        public CardDefinition Mage()
        {
            return AddForHero("mage");
        }

        public CardDefinition SetEtherealGear()
        {
            return new CardDefinition(ID, Name, Behavior, DropRate, ForHeroes, isEtherealGear: true, isRegularPotion: IsRegularPotion, isPreview: IsPreview);
        }

        public CardDefinition RegularPotion()
        {
            return new CardDefinition(ID, Name, Behavior, DropRate, ForHeroes, IsEtherealGear, isRegularPotion: true, isPreview: IsPreview);
        }

        public CardDefinition SetPreview()
        {
            return new CardDefinition(ID, Name, Behavior, DropRate, ForHeroes, IsEtherealGear, IsRegularPotion, isPreview: true);
        }
    }

    /// <summary>
    /// Base for NPC cards that the hero walks up to and interacts with; most hooks are no-ops so
    /// subclasses only supply OnInteract and a description.
    /// </summary>
    public abstract class BasicInCombatNPCCardBehavior : ICardBehavior
    {
        protected abstract IEnumerable<IActionData> OnInteract(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context);
        
        
        public CardType CardType => CardType.CbNpc;
        public InteractionType InteractionType => InteractionType.None;
        public CardGlowType CardGlowType => CardGlowType.Interact;
        public bool ImmuneToBeingRemovedFromBoard => false;
        public bool IsOriginRelevantWhenInteracting(IGameOrSimContext context)
        {
            return false;
        }

        /// <summary>
        /// Without a computed reachable path the card cannot be interacted with, signalled by null.
        /// </summary>
        public virtual BoardLocation[] AllowsInteractionVia(IGameOrSimEntity card, IGameOrSimEntity currentWeapon, IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext)
        {
            if (card.hasReachableVia) {
                return card.reachableVia.smoothed4NeighborPath;
            }
            return null;
        }

        public bool InteractionByTeleport(IGameOrSimEntity card, IGameOrSimEntity currentWeapon,
            IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext)
        {
            return false;
        }


        /// <summary>
        /// The hero is always moved next to the card before the subclass's own actions run.
        /// </summary>
        public IEnumerable<IActionData> OnInteraction(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return CombatService.MoveHeroNextToActions(hero, card);
            foreach (var e in OnInteract(hero, card, context)) {
                yield return e;
            }
        }

        public IEnumerable<IActionData> OnSlowInteraction(IGameOrSimEntity hero, EntityID cardID,
            BoardLocation heroLocationBeforeEnemyTurn, BoardLocation cardLocationAtStartOfTurn, IGameOrSimContext context)
        {
            yield break;
        }

        public virtual IActionData OnAfterDestroy(IGameOrSimEntity card, BoardLocation lastBoardLocation, IGameOrSimContext context)
        {
            return NoopAction.Instance;
        }

        public abstract string GenerateBaseDescriptionEN(int quality, bool isEthereal);
        public virtual IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality, int loopIndex, string lang)
        {
            yield break;
        }

        public IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang)
        {
            return null;
        }
        public virtual IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public virtual IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        protected virtual bool IsSlowActivate => false;
        protected virtual bool IsQuickActivate => false;

        public virtual IEnumerable<IActionData> OnTurnEndWhileOnBoardAndFlippedOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            return null;
        }

        public IEnumerable<IActionData> OnBeforeEnemyTurnWhileOnBoardAndFlipped(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context)
        {
            return null;
        }

        public virtual IEnumerable<IActionData> OnEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnStartRoomOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnStartRoomInPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext gameOrSimContext, bool onMezzanine)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnExitRoomWhileOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            return null;
        }

        /// <summary>
        /// Instead of leaving the board, the card goes back onto the top of the draw pile.
        /// </summary>
        public IEnumerable<IActionData> OnTryToRemoveFromBoard(IGameOrSimEntity card, IGameOrSimContext context, RemoveFromBoardReason reason)
        {
            yield return new MoveCardToDrawPileAction(card.iD.value, isTopDeck: true, quality: 20);
        }

        public IEnumerable<IActionData> OnAfterFlip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnAfterMovedToPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public virtual void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
        }

        public bool RequiresAttention(IGameOrSimEntity card)
        {
            return false;
        }
    }

    /// <summary>
    /// Helper NPC who swaps places with the hero and becomes a Kidnapper when a flipped enemy is
    /// next to it.
    /// </summary>
    public class BrotherBehavior : BasicInCombatNPCCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "Monster is 4-Neighbor: replace with [b]Kidnapper[/b], [b]Interact[/b]: [b]swap place[/b]";
        }

        public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new CardDataID("kidnapper", 0);
        }

        protected override IEnumerable<IActionData> OnInteract(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Both moves run in parallel, each using the other's location from before the swap.
            yield return new ParallelAction(new MoveCardOnBoardAction(card.iD.value, hero.boardLocation.location, MoveReason.Swap), new MoveCardOnBoardAction(hero.iD.value, card.boardLocation.location, MoveReason.Swap));
        }

        public override IEnumerable<IActionData> OnTurnEndWhileOnBoardAndFlippedOrTrinket(IGameOrSimEntity hero,
            IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Checks only the four orthogonal neighbours, and only flipped enemy NPCs count.
            if (card.hasBoardLocation && BoardUtils.Get4Neighbors(card.boardLocation.location)
                    .Any(n =>
                    {
                        return context._GetCardsWithBoardLocation(n)
                            .Any(c => c.GetCardType() == CardType.CbNpcEnemy && c.isCardFlipped);
                    }))
            {
                // The Kidnapper is created in the same cell before this card is destroyed.
                yield return new CreateCardAtBoardLocationAction(new CardDataID("kidnapper", 0), card.boardLocation.location, true, false, null, false);
                yield return new DestroyCardAction(card.iD.value, DestroyCardReason.Other, false, true, false);
            }
        }

        /// <summary>
        /// Adds the brother to the run deck only once; the Contains check prevents duplicates when
        /// the card is created again.
        /// </summary>
        public override void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
            // Only the live game context is changed; simulation contexts leave the run deck alone.
            if (context is GameContext gc && gc.hasDungeonRunDeck) {
                var id = new CardDataID("brother", 0);
                if (!gc.dungeonRunDeck.cards.Contains(id)) {
                    gc.ReplaceDungeonRunDeck(gc.dungeonRunDeck.cards.Append(id).ToArray());
                    CardUtils.CreateCard(context, id).ReplaceCardArea(CardArea.BrotherOrSister);
                }
            }
        }
    }
}
