/*
 * Static helpers for card entities: they read a card's drop rate, tags, hero classes and type from
 * its data ID, map types to the pile or gear area they belong in, move entities between areas,
 * create card, hero and location entities, and sort cards. Every move first calls
 * RemoveCardFromCurrentArea, which strips the area, board location and pile index, passes on the
 * UI hover, and renumbers the pile the card left. The move then sets the new area. Pile moves also
 * set a top (-1) or bottom (9999999) index and renumber the pile to 0..n-1. Type lookups build a
 * fresh behavior from the card data on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CardStuff.Card;
using Godot;
using GDArray = Godot.Collections.Array;
using CardStuff.Utils;
using CardStuff.Base.Card;
using Base.Board;
using Component;
using Godot.Collections;
using Base.Card;

namespace Core.Card
{
    /// <summary>
    /// Loot behavior that changes only its worth, which is 50.
    /// </summary>
    public class Emerald50CardBehavior : BasicGoldLootCardBehavior
    {
        public override int Worth => 50;
    }

    public static class CardUtils
    {
        /// <summary>
        /// Upgraded cards (any nonzero QualityModifier) get the zero rate. Others use the
        /// repository entry for their base ID. A base ID with no entry falls back to a flat rate
        /// from floor 0, so AbsoluteDropRate(3) returns 1.
        /// </summary>
        public static IDropRate GetDropRate(this CardDataID cardID)
        {
            if (cardID.QualityModifier != 0)
            { return DropRateZero.Instance; }

            var baseID = cardID.BaseID;
            if (CardRepository.DropRates.TryGetValue(baseID, out IDropRate dropRate))
            { return dropRate; }

            return new DropRateRightOpenRectangle(0, 1f);
        }

        /// <summary>
        /// The body is a lazy iterator, so the behavior is built only when enumerated. It yields
        /// nothing when the behavior does not implement ITaggedCardBehavior.
        /// </summary>
        public static IEnumerable<CardTag> GetProvidedTags(this CardDataID cardID)
        {
            if (CardStuff.Card.CardRepository.GenerateCardBehaviorFromData(cardID) is ITaggedCardBehavior t)
            {
                foreach (var provided in t.ProvidesTags())
                {
                    yield return provided;
                }
            }
        }

        /// <summary>
        /// Mirrors GetProvidedTags but reads RequiresTags. It is empty for behaviors without tags.
        /// </summary>
        public static IEnumerable<CardTag> GetRequiredTags(this CardDataID cardID)
        {
            if (CardStuff.Card.CardRepository.GenerateCardBehaviorFromData(cardID) is ITaggedCardBehavior t)
            {
                foreach (var required in t.RequiresTags())
                {
                    yield return required;
                }
            }
        }

        /// <summary>
        /// Matches only the exact lowercase names "knight", "rogue" and "mage". Any other string
        /// gives false. Only BaseID is checked, so the upgrade level has no effect.
        /// </summary>
        public static bool IsClassGear(string heroClass, CardDataID cardID)
        =>
        heroClass switch
        {
            "knight" => CardStuff.Card.CardRepository.KnightCards.Contains(cardID.BaseID),
            "rogue" => CardStuff.Card.CardRepository.RogueCards.Contains(cardID.BaseID),
            "mage" => CardStuff.Card.CardRepository.MageCards.Contains(cardID.BaseID),
            _ => false,
        };

        /// <summary>
        /// Yields the matching classes in the fixed order knight, rogue, mage. A card may belong to
        /// several classes or to none.
        /// </summary>
        public static IEnumerable<string> GetHeroClassesForGear(this CardDataID cardID)
        {
            var cardIDUnupgraded = new CardDataID(cardID.BaseID, 0);
            foreach (var @class in new[] { "knight", "rogue", "mage" })
            {
                if (CardUtils.IsClassGear(@class, cardIDUnupgraded))
                { yield return @class; }
            }
        }

        /// <summary>
        /// Reads the type from a behavior built from the entity's card data.
        /// </summary>
        public static CardType GetCardType(this IGameOrSimEntity cardEntity)
        {
            var id = CardStuff.Card.CardRepository.GenerateCardBehaviorFromData(cardEntity.card.data).CardType;
            return id;
        }

        public static CardType GetCardType(this CardDataID id)
        {
            return CardStuff.Card.CardRepository.GenerateCardBehaviorFromData(id).CardType;
        }

        /// <summary>
        /// Gives the pile a card returns to: enemies go to the enemy draw pile, the hero's cards to
        /// the hero draw pile. Types that live off the piles throw, as do unlisted types.
        /// </summary>
        public static CardArea GetCorrectDrawPile(this IGameOrSimEntity cardEntity)
        =>
        GetCardType(cardEntity) switch
        {
            CardType.Monster => CardArea.EnemyDrawPile,
            CardType.Boss => CardArea.EnemyDrawPile,
            CardType.Weapon => CardArea.HeroDrawPile,
            CardType.Armor => CardArea.HeroDrawPile,
            CardType.Scroll => CardArea.HeroDrawPile,
            CardType.Spell => CardArea.HeroDrawPile,
            CardType.Potion => CardArea.HeroDrawPile,
            CardType.Trinket => CardArea.HeroDrawPile,
            CardType.Aura => CardArea.HeroDrawPile,
            CardType.NPC => CardArea.HeroDrawPile,
            CardType.Sin => CardArea.HeroDrawPile,
            CardType.Affliction => CardArea.HeroDrawPile,
            CardType.Punishment => CardArea.HeroDrawPile,
            CardType.Quest => CardArea.HeroDrawPile,

            CardType.Prop => throw new Exception("Must not put card of type " + GetCardType(cardEntity) + " into a draw pile"),
            CardType.Hero => throw new Exception("Must not put card of type " + GetCardType(cardEntity) + " into a draw pile"),
            CardType.Loot => throw new Exception("Must not put card of type " + GetCardType(cardEntity) + " into a draw pile"),
            _ => throw new Exception("Invalid CardType to return to draw pile"),
        };

        /// <summary>
        /// True for cards that can sit in the hero draw pile and be interacted with. NPC and Loot
        /// only count for specific behaviors.
        /// </summary>
        public static bool IsHeroGear(this IGameOrSimEntity cardEntity)
        =>
        GetCardType(cardEntity) switch
        {
            CardType.Weapon => true,
            CardType.Armor => true,
            CardType.Scroll => true,
            CardType.Spell => true,
            CardType.Potion => true,
            CardType.Trinket => true,
            CardType.Aura => true,
            CardType.Sin => true,
            CardType.Affliction => true,
            CardType.Punishment => true,

            CardType.NPC => CardRepository.GenerateCardBehaviorFromData(cardEntity.card.data) is BasicInCombatNPCCardBehavior,

             CardType.Loot => CardRepository.GenerateCardBehaviorFromData(cardEntity.card.data) is ClimbingRopeCardBehavior,
            _ => false,
        };

        /// <summary>
        /// Spells share the weapon pile with weapons. Types that are not gear throw.
        /// </summary>
        public static CardArea GetCorrectHeroGearArea(this IGameOrSimEntity cardEntity)
        =>
        GetCardType(cardEntity) switch
        {
            CardType.Weapon => CardArea.HeroGearWeapon,
            CardType.Armor => CardArea.HeroGearArmor,
            CardType.Spell => CardArea.HeroGearWeapon,
            _ => throw new Exception("Invalid CardType"),
        };

        /// <summary>
        /// Detaches a card from wherever it is. The previous area is captured first so that its
        /// pile can be renumbered once the components are gone. If the card is on the board and
        /// hovered in the UI, the hover passes to another GameEntity card at the same location.
        /// Failing that, it passes to the location entity, which must then exist as a GameEntity.
        /// </summary>
        private static void RemoveCardFromCurrentArea(IGameOrSimEntity cardEntity, IGameOrSimContext gameContext)
        {
            var prevCardArea = cardEntity.hasCardArea ? (CardArea?)cardEntity.cardArea.Area : default;
            EntitasUtils.RemoveComponentIfExists(cardEntity, GameComponentsLookup.CardArea);
            if (cardEntity.hasBoardLocation)
            {
                if (cardEntity is GameEntity game)
                {
                    if (game.isUIMouseHovered)
                    {
                        // set another entity of the same location to be hovered instead
                        var alternate = gameContext._GetCardsWithBoardLocation(cardEntity.boardLocation.location)
                            .OfType<GameEntity>()
                            .Where(c => c != cardEntity)
                            .FirstOrDefault();
                        if (alternate != null)
                        {
                            game.isUIMouseHovered = false;
                            alternate.isUIMouseHovered = true;
                        }
                        else
                        {
                            // no alternate card in this location, so maybe one of the location holders
                            var alternateLoc = gameContext._GetBoardLocationEntity(cardEntity.boardLocation.location) as GameEntity;
                            game.isUIMouseHovered = false;
                            alternateLoc.isUIMouseHovered = true;
                        }
                    }
                }
            }
            // The board location is removed only after the hover handoff, because the handoff
            // reads cardEntity.boardLocation.
            EntitasUtils.RemoveComponentIfExists(cardEntity, GameComponentsLookup.BoardLocation);
            EntitasUtils.RemoveComponentIfExists(cardEntity, GameComponentsLookup.CardInPileIndex);

            // Keeps the indices of the cards left behind contiguous after this card leaves.
            if (prevCardArea != null) { RebalancePileIndices(prevCardArea.Value, gameContext); }
        }

        /// <summary>
        /// For indexed areas, sorts cards by their current index (a missing index counts as 0) and
        /// reassigns 0, 1, 2 and so on. For example, indices -1, 0, 1 become 0, 1, 2, with the -1
        /// card first. Board, Graveyard and any unlisted area are left untouched.
        /// </summary>
        private static void RebalancePileIndices(CardArea cardArea, IGameOrSimContext gameContext)
        {
            switch (cardArea)
            {
                case CardArea.HeroDrawPile:
                case CardArea.EnemyDrawPile:
                case CardArea.Trinkets:
                case CardArea.Quests:
                case CardArea.HeroGearWeapon:
                case CardArea.HeroGearArmor:
                    var i = 0;
                    // OrderBy is stable, so cards with equal indices keep the group's enumeration
                    // order.
                    foreach (var card in gameContext._GetCardsWithCardArea(cardArea).OrderBy(c => c.hasCardInPileIndex ? c.cardInPileIndex.index : 0).ToList())
                    {
                        card.ReplaceCardInPileIndex(i++);
                    }
                    break;
                case CardArea.Board:
                case CardArea.Graveyard:
                    break;
            }
        }

        /// <summary>
        /// Weapons and spells go to the weapon gear area and armor to the armor area. Any other
        /// type throws, and by then the card has already been detached from its old area.
        /// </summary>
        public static void MoveCardToHeroGear(IGameOrSimEntity cardEntity, IGameOrSimContext gameContext, bool atBottom = false)
        {
            RemoveCardFromCurrentArea(cardEntity, gameContext);
            // After rebalancing, -1 sorts before index 0 and puts the card on top, while 9999999
            // sorts after any smaller existing index and puts it at the bottom.
            var bottom = atBottom ? 9999999 : -1;
            switch (GetCardType(cardEntity))
            {
                case CardType.Weapon:
                case CardType.Spell:
                    cardEntity.ReplaceCardArea(CardArea.HeroGearWeapon);
                    cardEntity.ReplaceCardInPileIndex(bottom);
                    RebalancePileIndices(CardArea.HeroGearWeapon, gameContext);
                    break;
                case CardType.Armor:
                    cardEntity.ReplaceCardArea(CardArea.HeroGearArmor);
                    cardEntity.ReplaceCardInPileIndex(bottom);
                    RebalancePileIndices(CardArea.HeroGearArmor, gameContext);
                    break;
                default: throw new Exception("Invalid CardType for moving to hero");
            }
        }

        /// <summary>
        /// Board cards get no pile index. If the location slot was hovered, the hover moves to the
        /// card.
        /// </summary>
        internal static void MoveCardToBoard(this IGameOrSimEntity cardEntity, IGameOrSimContext gameContext, BoardLocation location)
        {
            RemoveCardFromCurrentArea(cardEntity, gameContext);

            cardEntity.ReplaceCardArea(CardArea.Board);
            cardEntity.AddBoardLocation(location);
            if (gameContext._GetBoardLocationEntity(location) is GameEntity loc && loc.isUIMouseHovered)
            {
                loc.isUIMouseHovered = false;
                (cardEntity as GameEntity).isUIMouseHovered = true;
            }
        }

        /// <summary>
        /// No pile index is set, so the new card counts as 0 when rebalanced. It ties with the card
        /// already at 0, and enumeration order decides which comes first.
        /// </summary>
        internal static void MoveCardToTrinkets(IGameOrSimEntity cardEntity, IGameOrSimContext gameContext)
        {
            RemoveCardFromCurrentArea(cardEntity, gameContext);
            cardEntity.ReplaceCardArea(CardArea.Trinkets);
            RebalancePileIndices(CardArea.Trinkets, gameContext);
        }

        internal static void MoveCardToQuests(IGameOrSimEntity cardEntity, IGameOrSimContext gameContext)
        {
            RemoveCardFromCurrentArea(cardEntity, gameContext);
            cardEntity.ReplaceCardArea(CardArea.Quests);
            RebalancePileIndices(CardArea.Quests, gameContext);
        }

        /// <summary>
        /// The pile is taken as given and is not checked against GetCorrectDrawPile.
        /// </summary>
        public static void MoveCardToDrawPile(this IGameOrSimEntity cardEntity, CardArea pile, IGameOrSimContext gameContext, bool atBottom)
        {
            RemoveCardFromCurrentArea(cardEntity, gameContext);
            cardEntity.ReplaceCardArea(pile);
            var index = atBottom ? 9999999 : -1;
            cardEntity.ReplaceCardInPileIndex(index);
            RebalancePileIndices(pile, gameContext);
        }

        /// <summary>
        /// The graveyard keeps no pile indices, so no renumbering follows.
        /// </summary>
        public static void MoveCardToGraveyard(this IGameOrSimEntity cardEntity, IGameOrSimContext gameContext)
        {
            RemoveCardFromCurrentArea(cardEntity, gameContext);
            cardEntity.ReplaceCardArea(CardArea.Graveyard);
        }

        /// <summary>
        /// Only GameEntity instances get the visual components: an off-screen position, scale 1 and
        /// identity rotation. OnCreate runs after AddCard, using the behavior of the ID that was
        /// actually stored.
        /// </summary>
        public static IGameOrSimEntity CreateCard(this IGameOrSimContext context, CardDataID cardData)
        {
            var entity = context._CreateEntity();

            if (entity is GameEntity game)
            {
                game.AddPosition(new Vector2(-100, -100));
                game.AddScale(1);
                game.AddRotation(Quat.Identity);
            }

            var cardBehavior = CardStuff.Card.CardRepository.GenerateCardBehaviorFromData(cardData);
            var actualID = cardData;
            // While any AllSinsAreRashnessBuff is active, a card whose behavior is a Monster is
            // created as "rashness" instead.
            if (context.FilterBuffs<AllSinsAreRashnessBuff>().Any() && cardBehavior.CardType == CardType.Monster)
            {
                actualID = new CardDataID("rashness");
                cardBehavior = CardStuff.Card.CardRepository.GenerateCardBehaviorFromData(actualID);
            }
            entity.AddCard(actualID);
            cardBehavior.OnCreate(entity, context);
            
            return entity;
        }

        /// <summary>
        /// Sorts by the CardType enum order, then by base ID, then by quality level.
        /// </summary>
        public static IEnumerable<CardDataID> InNaturalOrder(this IEnumerable<CardDataID> cards)
            => cards
            .OrderBy(c => GetCardType(c))
            .ThenBy(c => c.BaseID)
            .ThenBy(c => c.QualityModifier)
            ;

        public static IEnumerable<GameEntity> CardEntitiesInNaturalOrder(this IEnumerable<GameEntity> cards)
            => cards
            .OrderBy(c => GetCardType(c.card.data))
            .ThenBy(c => c.card.data.BaseID)
            .ThenBy(c => c.card.data.QualityModifier)
            ;

        /// <summary>
        /// Same ordering for the interface type, reading each entity's card data.
        /// </summary>
        public static IEnumerable<IGameOrSimEntity> CardEntitiesInNaturalOrder(this IEnumerable<IGameOrSimEntity> cards)
            => cards
            .OrderBy(c => GetCardType(c.card.data))
            .ThenBy(c => c.card.data.BaseID)
            .ThenBy(c => c.card.data.QualityModifier)
            ;

        /// <summary>
        /// The pile comes from the card type, so Prop, Hero and Loot cards throw here after the
        /// entity has already been created.
        /// </summary>
        public static IGameOrSimEntity CreateCardInDrawPile(GameContext context, CardDataID cardData, bool toBottom = false)
        {
            var entity = CardUtils.CreateCard(context, cardData);
            var correctDrawPile = CardUtils.GetCorrectDrawPile(entity);
            CardUtils.MoveCardToDrawPile(entity, correctDrawPile, context, toBottom);
            return entity;
        }
        public static IGameOrSimEntity CreateCardOnBoard(GameContext context, CardDataID cardData, BoardLocation location)
        {
            var entity = CardUtils.CreateCard(context, cardData);
            CardUtils.MoveCardToBoard(entity, context, location);
            return entity;
        }

        /// <summary>
        /// The card ID is the class name. The location and area are added directly instead of
        /// through MoveCardToBoard, so no hover handoff or area cleanup happens.
        /// </summary>
        public static GameEntity CreateHero(GameContext context, int health, int baseHealth, string heroClass, BoardLocation location)
        {
            var heroEntity = (GameEntity)CardUtils.CreateCard(context, new CardDataID(heroClass));
            heroEntity.ReplaceHealth(health, baseHealth);
            heroEntity.AddBoardLocation(location);
            heroEntity.AddCardArea(CardArea.Board);
            return heroEntity;
        }

        /// <summary>
        /// Creates a board slot marker with a location and a slot type but no card component.
        /// </summary>
        public static IGameOrSimEntity CreateBoardLocation(GameContext context, BoardLocation l, BoardLocationEntityComponent.Type type)
        {
            var e = context._CreateEntity();
            e.AddBoardLocation(l);
            e.AddBoardLocationEntity(type);
            return e;
        }

        /// <summary>
        /// 20 plus 10 per quality level: quality 0 costs 20 and quality 2 costs 40.
        /// </summary>
        public static int GetUpgradeCost(CardDataID id)
        {
            return 20 + (id.QualityModifier * 10);
        }
    }
}
