/*
 * Starts and closes quests as series of sub-actions. Starting adds the quest card permanently to
 * the deck and spawns a copy at the source location with the quest details attached. That copy is
 * then moved into the quest area, any start actions from its card behavior run, and, unless
 * silent, an animation and a sound play on the hero. Closing finds the quest card by base ID in
 * the quest area. If the quest is still open, its details are replaced with a completed or failed
 * copy, and only success is announced.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using Base.Utils;
using CardStuff.Action;
using CardStuff.Card;
using CardStuff.Utils;
using Core.Action;
using Core.Card;

namespace Action
{
    public class StartQuestAction : SimpleAction
    {
        private readonly IQuestDetails questDetails;
        private readonly BoardLocation sourceLocation;
        private readonly bool silent;

        public StartQuestAction(IQuestDetails questDetails, BoardLocation sourceLocation, bool silent = false)
        {
            this.questDetails = questDetails;
            this.sourceLocation = sourceLocation;
            this.silent = silent;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            // The quest ID is used as the card data ID; TryCloseQuestAction later finds the card
            // by comparing its BaseID with a quest ID.
            CardDataID cardID = new CardDataID(questDetails.QuestID);

            yield return new PermanentlyAddCardToDeckAction(cardID);
            
            IGameOrSimEntity card = CardUtils.CreateCard(context.GameOrSimContext, cardID);
            card.AddQuestDetails(questDetails);
            // The card is placed straight onto the board at the source location and held there for
            // a one-unit delay. Its move to the quest area therefore starts from the place where
            // the quest was triggered.
            card.MoveCardToBoard(context.GameOrSimContext, sourceLocation);
            yield return new DelayAction(1);

            yield return new MoveCardToQuestsAction(card.iD.value, 20);

            // Start actions run only for cards whose generated behavior is a
            // BasicQuestCardBehavior; any other behavior adds nothing here.
            if (CardRepository.GenerateCardBehaviorFromData(cardID) is BasicQuestCardBehavior cb)
            {
                foreach (IActionData action in cb.OnStartQuest(card, sourceLocation, context.GameOrSimContext))
                {
                    yield return action;
                }
            }

            if (!silent)
            {
                yield return new TriggerAnimationAction(context.GameOrSimContext.HeroEntity.iD.value,
                    new AnimationTrigger("questStarted"));
                yield return new TriggerSoundAction("roomCleared");
            }
        }
    }

    public class TryCloseQuestAction : SimpleAction
    {
        private readonly string questID;
        private readonly bool successful;
        private readonly bool silent;

        public TryCloseQuestAction(string questID, bool successful, bool silent = false)
        {
            this.questID = questID;
            this.successful = successful;
            this.silent = silent;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            // Only the first matching card in the quest area is considered. A missing card, or one
            // without quest details, ends the action with no effect.
            IGameOrSimEntity card = context.GameOrSimContext._GetCardsWithCardArea(CardArea.Quests)
                .FirstOrDefault(c => c.card.data.BaseID == questID);
            if (card == null || !card.hasQuestDetails)
            {
                yield break;
            }

            IQuestDetails details = card.questDetails.details;
            // Only quests still Open change, so closing the same quest twice has no
            // further effect.
            if (details.State != QuestState.Open)
            {
                yield break;
            }

            if (successful)
            {
                IQuestDetails newDetails = details.Complete();
                card.ReplaceQuestDetails(newDetails);
                if (!silent)
                {
                    yield return new TriggerAnimationAction(context.GameOrSimContext.HeroEntity.iD.value,
                        new AnimationTrigger("questCompleted"));
                    yield return new TriggerSoundAction("roomCleared");
                }
            }
            else
            {
                // A failure plays no animation or sound, whatever silent is set to.
                IQuestDetails newDetails = details.Fail();
                card.ReplaceQuestDetails(newDetails);
            }
        }
    }
}
