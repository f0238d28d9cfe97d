/*
 * Action that closes an active quest card by replacing its details with a completed or failed
 * copy, then optionally yields a hero animation and a sound. It matches the first card in the
 * quest area by base ID. It yields nothing when there is no such card, the card has no quest
 * details, or the quest is no longer active, so a second call does nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Base.Card;
using Base.Utils;
using CardStuff.Action;

namespace Action
{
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

        /// <summary>
        /// Because Act is an iterator, none of this runs, state change included, until the caller
        /// enumerates the result.
        /// </summary>
        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            // FirstOrDefault gives null when nothing matches; the pattern check below covers that
            // case.
            var card = context.GameOrSimContext._GetCardsWithCardArea(CardArea.Quest)
                .FirstOrDefault(c => c.card.data.BaseID == this.questID);

            if (card is not { hasQuestDetails: true }) yield break;
            var details = card.questDetails.details;

            // Prevents closing a quest twice, for example failing one already completed.
            if (details.State != QuestState.Active) yield break;

            if (successful)
            {
                var completedDetail = details.Complete();
                card.ReplaceQuestDetails(completedDetail);

                // With silent set, the quest state still changes but no animation or sound actions
                // are yielded.
                if (!silent)
                {
                    yield return new TriggerAnimationAction(context.GameOrSimContext.HeroEntity.iD.value,
                        new AnimationTrigger("questCompleted"));
                    yield return new TriggerSoundAction("roomCleared");
                }
            }
            else
            {
                var failedDetail = details.Fail();
                card.ReplaceQuestDetails(failedDetail);

                if (!silent)
                {
                    yield return new TriggerAnimationAction(context.GameOrSimContext.HeroEntity.iD.value,
                        new AnimationTrigger("questFailed"));
                    yield return new TriggerSoundAction("debuff");
                }
            }
        }
    }
}
