/*
 * Starts a quest. Unless trailer-making mode is on, it permanently adds the quest card to the deck
 * and creates a card carrying the quest details. It then places that card at the source location,
 * moves it to the quests area and runs the quest behavior's start hook. Finally, unless silent, it
 * plays the hero's quest-started animation and a sound.
 */
using System.Collections.Generic;
using Base.Board;
using Base.Card;
using Base.Utils;
using CardStuff.Base.Action;
using CardStuff.Card;
using CardStuff.Utils;
using Core.Card;
using Godot;

namespace Action {
    public class StartQuestAction : SimpleAction
    {
        readonly IQuestDetails questDetails;
        readonly BoardLocation sourceLocation;
        readonly bool silent;

        public StartQuestAction(IQuestDetails questDetails, BoardLocation sourceLocation, bool silent = false) {
            this.questDetails = questDetails;
            this.sourceLocation = sourceLocation;
            this.silent = silent;
        }
        
        public override IEnumerable<IActionData> Act(ActionExecutionContext context) {
            // In trailer-making mode no card is created or added, but the feedback below still
            // plays.
            if (!UnlockUtils.IsTrailerMaking()) {
                var cardID = new CardDataID(questDetails.QuestID);
                yield return new PermanentlyAddCardToDeckAction(cardID);
                var card = CardUtils.CreateCard(context.GameOrSimContext, cardID);
                
                card.AddQuestDetails(questDetails);
                
                // The card is placed on the board at the source location first, so the move to the
                // quests area, after a one-unit delay, starts from where the quest began.
                CardUtils.MoveCardToBoard(card, context.GameOrSimContext, sourceLocation);
                yield return new DelayAction(1);
                yield return new MoveCardToQuestsAction(card.iD.value, 20);
                if (CardRepository.GenerateCardBehaviorFromData(cardID) is BasicQuestCardBehavior questCardBehavior) {
                    foreach (var actionData in questCardBehavior.OnStartQuest(card, sourceLocation, context.GameOrSimContext)) {
                        yield return actionData;
                    }
                }
            }
            
            if (!silent) {
                yield return new CardStuff.Action.TriggerAnimationAction(context.GameOrSimContext.HeroEntity.iD.value, new AnimationTrigger("questStarted"));
                yield return new CardStuff.Action.TriggerSoundAction("roomCleared");
            }
        }
    }
}
