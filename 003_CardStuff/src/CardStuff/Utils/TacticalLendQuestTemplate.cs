/*
 * A goblin quest that takes the hero's best deck card away for one floor and then hands it back
 * with rewards. When the quest details are created, the card to lend is picked from the deck. When
 * the quest starts, that card is removed from the deck for good, and any copy on the board is
 * moved to the goblin and destroyed. A successful check puts it back in the deck and the draw
 * pile, then places a cell key and unidentified loot. Details objects are never mutated: each
 * state change returns a new instance.
 */
using System;
using System.Collections.Generic;
using Base.Card;
using Base.Utils;
using Core.Card;
using System.Linq;
using Base.Board;
using Action;
using CardStuff.Service;
using CardStuff.Card;
using CardStuff.Base.Card;
using CardStuff.Action;

namespace CardStuff.Utils
{
    public class TacticalLendQuestTemplate : GoblinQuestTemplate
    {
        /// <summary>
        /// Used as the span when the description's target floor placeholder is filled in.
        /// </summary>
        public static int FloorSpanStatic => 1;
        protected override int FloorSpan => TacticalLendQuestTemplate.FloorSpanStatic;

        public static string QuestIDStatic => "tacticalLend";
        public override string QuestID => TacticalLendQuestTemplate.QuestIDStatic;
        protected override IQuestDetails CreateInitialQuestDetails(DungeonRunState drs)
        {
            // The lent card is null when the deck has no eligible card.
            var lendedCard = ChooseCardToLend(drs);
            return new Details(QuestState.Open, drs.Floor, lendedCard);
        }

        /// <summary>
        /// Skips Quest, Affliction and Trinket cards. Highest QualityModifier wins, and ties go to
        /// the lowest BaseID, so the same deck always lends the same card.
        /// </summary>
        private CardDataID? ChooseCardToLend(DungeonRunState drs)
        {
            var cardID = drs.Deck
                .Where(cd => CardUtils.GetCardType(cd) != CardType.Quest && CardUtils.GetCardType(cd) != CardType.Affliction && CardUtils.GetCardType(cd) != CardType.Trinket)
                .OrderByDescending(cd => cd.QualityModifier)
                .ThenBy(cd => cd.BaseID)
                .FirstOrDefault();

            // FirstOrDefault returns the default value when no card passes the filter, and that
            // case becomes null.
            if (cardID == default)
            {
                return null;
            }
            return cardID;
        }

        public class Details : BaseQuestDetails
        {
            /// <summary>
            /// Null means nothing was lent. Complete and Fail carry it over so the card can still
            /// be identified afterwards.
            /// </summary>
            public readonly CardDataID? LendedCard;

            public Details(QuestState state, int startFloor, CardDataID? lendedCard) : base(state, startFloor) {
                LendedCard = lendedCard;
            }

            public override string QuestID => TacticalLendQuestTemplate.QuestIDStatic;

            public override IQuestDetails Complete()
            {
                return new Details(QuestState.Completed, StartFloor, LendedCard);
            }

            public override IQuestDetails Fail()
            {
                return new Details(QuestState.Failed, StartFloor, LendedCard);
            }

            /// <summary>
            /// Replaces only the card and keeps the current state and start floor.
            /// </summary>
            public IQuestDetails SetLendedCard(CardDataID card)
            {
                return new Details(State, StartFloor, card);
            }
        }

        public class Behavior : GoblinQuestCardBehavior
        {
            public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
            {
                return "[b]Lose {card}[/b]. Get it back after [b]Floor {targetFloor}[/b]";
            }

            public override IEnumerable<ValueTuple<string, object>> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang)
            {
                yield return GetQuestTargetPlaceholder(card, lang, FloorSpanStatic);

                // Missing details or no lent card fall back to the text "a card".
                var lendedCard = BasicQuestCardBehavior.GetQuestDetails<TacticalLendQuestTemplate.Details>(card)?.LendedCard;

                yield return new("card", lendedCard.HasValue ? CardNames.Generate(lendedCard.Value, true) : "a card");
            }

            public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
            {
                var cd = BasicQuestCardBehavior.GetQuestDetails<TacticalLendQuestTemplate.Details>(card)?.LendedCard;
                if (cd != null)
                {
                    yield return cd.Value;
                }
            }

            public override IEnumerable<IActionData> OnStartQuest(IGameOrSimEntity card, BoardLocation sourceLocation, IGameOrSimContext context)
            {
                // The details must exist here, because LendedCard is read without a null check.
                var details = BasicQuestCardBehavior.GetQuestDetails<TacticalLendQuestTemplate.Details>(card);
                if (details.LendedCard != null)
                {
                    foreach (var action in TakeCard(details.LendedCard.Value, sourceLocation, context))
                    {
                        yield return action;
                    }
                }
            }

            /// <summary>
            /// The deck removal is yielded first. After that, only the first non-destroyed board
            /// card with this data is moved onto the goblin's square and destroyed after a 30-unit
            /// delay. Reachability is recomputed during enumeration, between yielding the move and
            /// the delay.
            /// </summary>
            private IEnumerable<IActionData> TakeCard(CardDataID cardID, BoardLocation goblinLocation, IGameOrSimContext context)
            {
                // Remove card from deck
                yield return new PermanentlyRemoveCardFromDeckAction(cardID);
                // Destroy card on board (if present)
                var cardToRemove = context._GetCardsWithCardArea(CardArea.Board).FirstOrDefault(a => a.card.data == cardID && !a.isDestroyed);
                if (cardToRemove != null)
                {
                    yield return new MoveCardToBoardAction(cardToRemove.iD.value, goblinLocation, true, true);
                    PathService.RecalculateReachableVia(context);
                    yield return new DelayAction(30);
                    yield return new DestroyCardAction(cardToRemove.iD.value);
                }
            }

            /// <summary>
            /// Adds the card back to the deck and, with a creation sound, creates it in the draw
            /// pile from the goblin's square.
            /// </summary>
            private IEnumerable<IActionData> ReturnCard(CardDataID cardID, BoardLocation goblinLocation)
            {
                // First move it back to deck
                yield return new PermanentlyAddCardToDeckAction(cardID);
                // Create a sound effect for card appearing
                yield return new TriggerSoundAction("cardCreateOnBoard");
                // Create the card in the draw pile, starting from the goblin's location
                yield return new CreateCardInDrawPileStartingFromBoardAction(cardID, goblinLocation, true, 30);
            }


            public override string QuestIcon => "questIconTacticalLend";
            public override bool IsCorrespondingQuestDetails(IQuestDetails qd)
            {
                return qd is TacticalLendQuestTemplate.Details;
            }

            public override IEnumerable<IActionData> OnSuccessfulCheck(IGameOrSimEntity goblin, IGameOrSimEntity quest, IGameOrSimEntity hero, IGameOrSimContext context)
            {
                var details = BasicQuestCardBehavior.GetQuestDetails<TacticalLendQuestTemplate.Details>(quest);
                if (details?.LendedCard != null)
                {
                    // If the goblin is not on the board, the card is created from location (1, 2)
                    // instead.
                    foreach (var reward in ReturnCard(details.LendedCard.Value, goblin.hasBoardLocation ? goblin.boardLocation.location : BoardLocation.Create(1, 2)))
                    {
                        yield return reward;
                    }
                }

                yield return new DelayAction(30);

                // SafeRewardBoardLocations must supply at least two locations, because both are
                // indexed directly. The rewards are given even when no card was lent.
                var locations = SafeRewardBoardLocations().Take(2).ToArray();
                yield return new CreateCardAtBoardLocationAction(new CardDataID("cellKey"), locations[0]);
                yield return new CreateCardAtBoardLocationAction(new CardDataID("unidentifiedLoot"), locations[1]);
            }

            /// <summary>
            /// Failure yields nothing, so a lent card is not added back.
            /// </summary>
            public override IEnumerable<IActionData> OnFailedCheck(IGameOrSimEntity goblin, IGameOrSimEntity hero, IGameOrSimContext context)
            {
                yield break;
            }

            /// <summary>
            /// Reports the quest as completed whatever the details hold.
            /// </summary>
            public override QuestState ForceQuestStateCompletion(IQuestDetails qd, IGameOrSimContext context)
            {
                return QuestState.Completed;
            }
        }
    }
}
