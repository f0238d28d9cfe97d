/*
 * Card helpers for drop rates, tags, hero-class membership and card types, and for moving card
 * entities between board, piles, gear and graveyard. Every move helper first calls
 * RemoveCardFromCurrentArea, which strips the location and area, hands UI hover to a neighbour and
 * renumbers the pile the card left. The caller then sets the new area and, for ordered piles, an
 * index that RebalancePileIndices turns into a dense 0-based order. Creation helpers build an
 * entity from card data, run the behavior's OnCreate and then place it. Card behavior is fetched
 * from CardRepository by card data on every call.
 */
using System;
using Component;
using System.Linq;
using System.Collections.Generic;
using CardStuff.Card;
using Base.Card;
using Base.Board;
using Godot;
using Base.Utils;
using CardStuff.Utils;

namespace Core.Card {
public static class CardUtils {


    /// <summary>
    /// Cards with any non-zero quality modifier never drop. Other cards use the entry for their
    /// base ID in CardRepository.DropRates, and fall back to a rate that drops from floor 0 on,
    /// paltry included.
    /// </summary>
    public static IDropRate GetDropRate(CardDataID cardID) {
        if (cardID.QualityModifier != 0) {
            return DropRateZero.Instance;
        }

        string targetID = cardID.BaseID;

        if (CardRepository.DropRates.TryGetValue(targetID, out IDropRate curve)) {
            return curve;
        }

        // hard-coded default
        return new DropRateRightOpenRectangle(0, dropInPaltry: true);
    }


    /// <summary>
    /// Yields nothing when the behavior does not implement ITaggedCardBehavior.
    /// </summary>
    public static IEnumerable<CardTag> GetProvidedTags(CardDataID cardID) {
        ICardBehavior gear = CardRepository.GenerateCardBehaviorFromData(cardID);

        if (gear is ITaggedCardBehavior taggedGear) {
            foreach (CardTag tag in taggedGear.ProvidesTags()) {
                yield return tag;
            }
        }
    }


    /// <summary>
    /// Same pattern as GetProvidedTags, for required tags.
    /// </summary>
    public static IEnumerable<CardTag> GetRequiredTags(CardDataID cardID) {
        ICardBehavior gear = CardRepository.GenerateCardBehaviorFromData(cardID);

        if (gear is ITaggedCardBehavior taggedGear) {
            foreach (CardTag tag in taggedGear.RequiresTags()) {
                yield return tag;
            }
        }
    }

    /// <summary>
    /// Membership is checked by base ID, so upgraded copies still count as class gear; an unknown
    /// class name returns false.
    /// </summary>
    public static bool IsClassGear(string heroClass, CardDataID cardID) {
        return heroClass switch {
            "knight" => CardRepository.KnightCards.Contains(cardID.BaseID),
            "rogue" => CardRepository.RogueCards.Contains(cardID.BaseID),
            "mage" => CardRepository.MageCards.Contains(cardID.BaseID),
            _ => false,
        };
    }

    public static IEnumerable<string> GetHeroClassesForGear(CardDataID cardID) {
        // Classes are tested in the fixed order knight, rogue, mage, so a card in several lists
        // yields them in that order.
        CardDataID cardIDUnupgraded = new CardDataID(cardID.BaseID, 0);

        foreach (string heroClass in new string[] { "knight", "rogue", "mage" }) {
            if (IsClassGear(heroClass, cardIDUnupgraded)) {
                yield return heroClass;
            }
        }
    }

    public static CardType GetCardType(IGameOrSimEntity cardEntity) {
        ICardBehavior card = CardRepository.GenerateCardBehaviorFromData(cardEntity.card.data);

        return card.CardType;
    }

    public static CardType GetCardType(CardDataID id) {
        ICardBehavior card = CardRepository.GenerateCardBehaviorFromData(id);

        return card.CardType;
    }

    /// <summary>
    /// Draw-pile types go to Deck and NPC types to NPCPile. Gear, stance, hint, corpse and
    /// countdown types throw because they must never enter a draw pile, and any unlisted type also
    /// throws.
    /// </summary>
    public static CardArea GetCorrectDrawPile(IGameOrSimEntity cardEntity) {
        switch (GetCardType(cardEntity)) {
            case CardType.Material:
            case CardType.Attack:
            case CardType.AttackOrDefend:
            case CardType.AttackAndDefend:
            case CardType.Defend:
            case CardType.Buff:
            case CardType.Quest:
            case CardType.Blessing:
            case CardType.Curse:
            case CardType.Trinket:
            case CardType.Pet:
            case CardType.Paltry:
                return CardArea.Deck;
            case CardType.NPC:
            case CardType.MonsterNPC:
                return CardArea.NPCPile;
            case CardType.HeroGear:
            case CardType.Hint:
            case CardType.Bloodthirst:
            case CardType.PatientStance:
            case CardType.RecklessStance:
            case CardType.HeroicStance:
            case CardType.WildStance:
            case CardType.Corpse:
            case CardType.TurnBasedCountdown:
                throw new Exception($"Must not put card of type {GetCardType(cardEntity)} into a draw pile");
            default:
                throw new Exception("Invalid CardType to return to draw pile");
        }
    }

    /// <summary>
    /// Gear, hint, bloodthirst and stance types count as hero gear. So do a GoldReward card whose
    /// base ID is climbingRope and an NPC card whose behavior is BasicInCombatNPCCardBehavior.
    /// </summary>
    public static bool IsHeroGear(IGameOrSimEntity cardEntity) {
        switch (GetCardType(cardEntity)) {
            case CardType.HeroGear:
            case CardType.Hint:
            case CardType.Bloodthirst:
            case CardType.PatientStance:
            case CardType.RecklessStance:
            case CardType.HeroicStance:
            case CardType.WildStance:
                return true;
            case CardType.GoldReward:
                return cardEntity.card.data.BaseID == "climbingRope";
            case CardType.NPC: {
                    ICardBehavior gear = CardRepository.GenerateCardBehaviorFromData(cardEntity.card.data);
                    return gear is BasicInCombatNPCCardBehavior;
                }
            default:
                return false;
        }
    }

    /// <summary>
    /// Covers only the types that IsHeroGear accepts by type alone. The climbingRope and NPC cases
    /// fall to default and throw here.
    /// </summary>
    public static CardArea GetCorrectHeroGearArea(IGameOrSimEntity cardEntity) {
        switch (GetCardType(cardEntity)) {
            case CardType.HeroGear:
            case CardType.Hint:
            case CardType.Bloodthirst:
                return CardArea.Gear;
            case CardType.PatientStance:
            case CardType.RecklessStance:
            case CardType.HeroicStance:
            case CardType.WildStance:
                return CardArea.StanceBar;
            default:
                throw new Exception("Invalid CardType");
        }
    }

    /// <summary>
    /// Must run before a card gets its new area. The old area is read first because its component
    /// is removed below and is still needed afterwards to renumber that pile.
    /// </summary>
    static void RemoveCardFromCurrentArea(IGameOrSimEntity cardEntity, IGameOrSimContext gameContext) {

        CardArea? area = cardEntity.hasCardArea ? cardEntity.cardArea?.Area : default(CardArea?);

        Component.EntitasUtils.RemoveComponentIfExists(cardEntity, ComponentIds.BoardPosition);
        if (cardEntity is IBoardLocationEntity boardLocationEntity && boardLocationEntity.hasBoardLocation) {
            // If the pointer was over this card, hover passes to another card at the same
            // location, or else to the location entity, so hover does not stay on a card that is
            // leaving.
            if (cardEntity is GameEntity gameEntity && gameEntity.isUIMouseHovered) {
                GameEntity otherCardAtLocation = gameContext._GetCardsWithBoardLocation((cardEntity as IBoardLocationEntity).boardLocation.location)
                    .Where(c => c != cardEntity).OfType<GameEntity>().FirstOrDefault();

                if (otherCardAtLocation != null) {
                    gameEntity.isUIMouseHovered = false;
                    otherCardAtLocation.isUIMouseHovered = true;
                } else {
                    // there must be a location card then, if there is one

                    GameEntity locEnt = gameContext._GetBoardLocationEntity(boardLocationEntity.boardLocation.location) as GameEntity;

                    gameEntity.isUIMouseHovered = false;
                    locEnt.isUIMouseHovered = true;
                }

            }
        }

        Component.EntitasUtils.RemoveComponentIfExists(cardEntity, ComponentIds.BoardLocation);
        Component.EntitasUtils.RemoveComponentIfExists(cardEntity, ComponentIds.CardArea);

        // A card that had no area leaves no pile to renumber.
        if (area != null) {
            RebalancePileIndices(area.Value, gameContext);
        }

    }

    /// <summary>
    /// Sorts a pile by current index, with a missing index counting as 0, and rewrites the indices
    /// as 0, 1, 2 and so on. Board and Graveyard are skipped, and so is any area not listed.
    /// Example: indices -1, 0, 1 become 0, 1, 2, so a card given -1 comes first and one given
    /// 9999999 comes last.
    /// </summary>
    static void RebalancePileIndices(CardArea cardArea, IGameOrSimContext gameContext) {

        switch (cardArea) {
            case CardArea.NPCPile:
            case CardArea.Deck:
            case CardArea.Trinkets:
            case CardArea.Quests:
            case CardArea.Gear:
            case CardArea.StanceBar: {
                    int i = 0;

                    var cs = gameContext._GetCardsWithCardArea(cardArea).OrderBy(c => c.hasCardInPileIndex ? c.cardInPileIndex.index : 0).ToList();

                    foreach (var cc in cs) {
                        cc.ReplaceCardInPileIndex(i++);
                    }
                    break;
                }
            case CardArea.Board:
            case CardArea.Graveyard:
                break;
        }

    }

    public static void MoveCardToHeroGear(IGameOrSimEntity cardEntity, IGameOrSimContext gameContext, bool atBottom = false) {
        RemoveCardFromCurrentArea(cardEntity, gameContext);

        // After rebalancing, indices are 0 and up, so -1 sorts before all of them and 9999999
        // after all of them.
        int index = atBottom ? 9999999 : -1;

        // Any unlisted type throws after the card has already left its old area.
        switch (GetCardType(cardEntity)) {
            case CardType.HeroGear: {
                    cardEntity.ReplaceCardArea(CardArea.Gear);
                    cardEntity.ReplaceCardInPileIndex(index);
                    RebalancePileIndices(CardArea.Gear, gameContext);
                    break;
                }
            case CardType.Hint:
            case CardType.Bloodthirst: {
                    cardEntity.ReplaceCardArea(CardArea.Gear);
                    cardEntity.ReplaceCardInPileIndex(index);
                    RebalancePileIndices(CardArea.Gear, gameContext);
                    break;
                }
            case CardType.PatientStance:
            case CardType.RecklessStance:
            case CardType.HeroicStance:
            case CardType.WildStance: {
                    cardEntity.ReplaceCardArea(CardArea.StanceBar);
                    cardEntity.ReplaceCardInPileIndex(index);
                    RebalancePileIndices(CardArea.StanceBar, gameContext);
                    break;
                }
            default:
                throw new Exception("Invalid CardType for moving to hero");
        }

    }

    /// <summary>
    /// AddBoardLocation relies on the old location having just been removed. If the pointer was
    /// over the location entity, hover moves onto the new card, the reverse of the hand-off done on
    /// removal.
    /// </summary>
    internal static void MoveCardToBoard(IGameOrSimEntity cardEntity, IGameOrSimContext gameContext, BoardLocation location) {
        RemoveCardFromCurrentArea(cardEntity, gameContext);

        cardEntity.ReplaceCardArea(CardArea.Board);
        cardEntity.AddBoardLocation(location);

        if (gameContext._GetBoardLocationEntity(location) is GameEntity boardLocationEntity && boardLocationEntity.isUIMouseHovered) {
            boardLocationEntity.isUIMouseHovered = false;
            (cardEntity as GameEntity).isUIMouseHovered = true;
        }
    }

    /// <summary>
    /// No pile index is set, so the card keeps its old index, or counts as 0 if it has none, when
    /// Trinkets is renumbered; MoveCardToQuests works the same way.
    /// </summary>
    internal static void MoveCardToTrinkets(IGameOrSimEntity cardEntity, IGameOrSimContext gameContext) {
        RemoveCardFromCurrentArea(cardEntity, gameContext);

        cardEntity.ReplaceCardArea(CardArea.Trinkets);
        RebalancePileIndices(CardArea.Trinkets, gameContext);
    }

    public static void MoveCardToQuests(IGameOrSimEntity cardEntity, IGameOrSimContext gameContext) {
        RemoveCardFromCurrentArea(cardEntity, gameContext);

        cardEntity.ReplaceCardArea(CardArea.Quests);
        RebalancePileIndices(CardArea.Quests, gameContext);
    }

    public static void MoveCardToDrawPile(IGameOrSimEntity cardEntity, CardArea pile, IGameOrSimContext gameContext, bool atBottom) {
        RemoveCardFromCurrentArea(cardEntity, gameContext);

        cardEntity.ReplaceCardArea(pile);
        int index = atBottom ? 9999999 : -1;
        cardEntity.ReplaceCardInPileIndex(index);

        RebalancePileIndices(pile, gameContext);
    }

    /// <summary>
    /// Graveyard has no pile order, so no renumbering follows.
    /// </summary>
    public static void MoveCardToGraveyard(IGameOrSimEntity cardEntity, IGameOrSimContext gameContext) {

        RemoveCardFromCurrentArea(cardEntity, gameContext);

        cardEntity.ReplaceCardArea(CardArea.Graveyard);
    }

    /// <summary>
    /// The new entity gets no area. A GameEntity also gets position (-100, -100), scale 1 and
    /// identity rotation.
    /// </summary>
    public static IGameOrSimEntity CreateCard(IGameOrSimContext context, CardDataID cardData) {
        ICardBehavior card = CardRepository.GenerateCardBehaviorFromData(cardData);

        IGameOrSimEntity cardEntity = context._CreateEntity();

        if (cardEntity is GameEntity gameEntity) {
            gameEntity.AddPosition(new Vector2(-100, -100));
            gameEntity.AddScale(1);
            gameEntity.AddRotation(Quat.Identity);
        }

        CardDataID cardDataToAdd = cardData;

        // change to rashness if we're in the right upgrade
        if (context.FilterBuffs<AllSinsAreRashnessBuff>().Any() && card.CardType == CardType.Sin) {
            // While AllSinsAreRashnessBuff is active, any Sin card is created as rashness at
            // quality 0, and that card's behavior runs OnCreate instead.
            cardDataToAdd = new CardDataID("rashness", 0);
            card = CardRepository.GenerateCardBehaviorFromData(cardDataToAdd);
        }

        cardEntity.AddCard(cardDataToAdd);
        card.OnCreate(cardEntity, context);

        return cardEntity;
    }

    /// <summary>
    /// Natural order is card type, then base ID, then quality modifier; the two entity overloads
    /// apply the same keys to each entity's card data.
    /// </summary>
    public static IEnumerable<CardDataID> InNaturalOrder(this IEnumerable<CardDataID> cards) {
        return cards.OrderBy(c => GetCardType(c)).
        ThenBy(c => c.BaseID).
        ThenBy(c => c.QualityModifier);
    }


    public static IEnumerable<GameEntity> CardEntitiesInNaturalOrder(this IEnumerable<GameEntity> cards) {
        return cards.OrderBy(c => GetCardType(c.card.data)).
ThenBy(c => c.card.data.BaseID).
ThenBy(c => c.card.data.QualityModifier);
    }

    public static IEnumerable<IGameOrSimEntity> CardEntitiesInNaturalOrder(this IEnumerable<IGameOrSimEntity> cards) {
        return cards.OrderBy(c => GetCardType(c.card.data)).
ThenBy(c => c.card.data.BaseID).
ThenBy(c => c.card.data.QualityModifier);
    }

    /// <summary>
    /// The pile comes from GetCorrectDrawPile, so a gear or stance card created this way throws
    /// after it has been created.
    /// </summary>
    public static IGameOrSimEntity CreateCardInDrawPile(GameContext context, CardDataID cardData, bool toBottom = false) {
        IGameOrSimEntity card = CreateCard(context, cardData);

        CardArea pile = CardUtils.GetCorrectDrawPile(card);

        MoveCardToDrawPile(card, pile, context, toBottom);

        return card;
    }

    public static IGameOrSimEntity CreateCardOnBoard(GameContext context, CardDataID cardData, BoardLocation location) {
        IGameOrSimEntity card = CreateCard(context, cardData);

        MoveCardToBoard(card, context, location);

        return card;
    }

    /// <summary>
    /// Sets health to health out of a max of baseHealth. The hero is placed directly with
    /// AddBoardLocation and AddCardArea, bypassing the move helpers and their hover handling.
    /// </summary>
    public static GameEntity CreateHero(GameContext context, int health, int baseHealth, string heroClass, BoardLocation location) {
        GameEntity heroCardEntity = (GameEntity)CreateCard(context, new CardDataID(heroClass));

        heroCardEntity.ReplaceHealth(health, baseHealth);

        heroCardEntity.AddBoardLocation(location);
        heroCardEntity.AddCardArea(CardArea.Board);

        return heroCardEntity;
    }

    /// <summary>
    /// A location entity carries a location and a location type but no card component.
    /// </summary>
    public static IGameOrSimEntity CreateBoardLocation(GameContext context, BoardLocation l, BoardLocationEntityComponent.Type type) {
        IGameOrSimEntity locationEntity = context._CreateEntity();

        locationEntity.AddBoardLocation(l);
        locationEntity.AddBoardLocationEntity(type);

        return locationEntity;
    }

    /// <summary>
    /// Cost rises by 10 per upgrade level: quality 0 costs 20 and quality 2 costs 40.
    /// </summary>
    public static int GetUpgradeCost(CardDataID id) {
        return 20 + (id.QualityModifier * 10);
    }
}

}
