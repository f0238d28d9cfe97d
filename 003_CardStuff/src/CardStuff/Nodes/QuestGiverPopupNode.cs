/*
 * Shows an NPC's quest offer as a flipped card and records whether the player accepts or declines
 * it. BeforeOpen reads the quest details from the trigger entity, fills the intro text, and
 * creates a temporary card entity that is linked to the card node and bound to the focus helper.
 * Both buttons close the popup, send an analytics event, remove the talk-to-NPC component from the
 * trigger entity and mark the temporary entity destroyed. _Ready must run before BeforeOpen,
 * because BeforeOpen uses the cardFocusHelper it creates.
 */
using Godot;
using Core.Card;
using CardStuff.Card;
using Base.Utils;
using CardStuff.Analytics;
using CardStuff.Utils;
using Base.Card;
using Core.Utils;
using Core;

namespace CardStuff.Nodes
{
    public class QuestGiverPopupNode : BaseIngamePopupNode
    {
        GameEntity questCardEntity;
        protected CardFocusHelper cardFocusHelper;
        private IQuestDetails questDetails;

        public override void _Ready()
        {
            base._Ready();
            GetNode<Button>("%AcceptButton").Connect("pressed", this, nameof(AcceptButton));
            GetNode<Button>("%DeclineButton").Connect("pressed", this, nameof(DeclineButton));
            cardFocusHelper = new CardFocusHelper(GetTree().CurrentScene, CardFocusHelper.EnteringMode.BothLeftAndRightClick);
        }

        public override void BeforeOpen()
        {
            questDetails = openedTriggerEntity.talkToQuestGiver.questDetails;
            // The intro text is only set when the NPC's behavior implements
            // IQuestGiverNPCBehavior; otherwise the Explanation label keeps the text it already
            // had.
            IQuestGiverNPCBehavior cb = CardRepository.GenerateCardBehaviorFromData(openedTriggerEntity.talkToNPC.npcCardID) as IQuestGiverNPCBehavior;
            if (cb != null)
            {
                string introText = cb.GetIntroTextEN();
                GetNode<RichTextLabel>("%Explanation").BbcodeText = "[center]" + TranslationServer.Translate(introText);
            }

            var questCardNode = GetNode<CardNode>("%QuestCard");
            // The scene layout places this card, not the entity, and the forced glow and sparkle
            // mark it as interactive even though it sits in no pile.
            questCardNode.PositionControlledByEntity = false;
            questCardNode.ForceInteractibleGlow = true;
            questCardNode.ForceBlueInteractibleGlow = true;
            questCardNode.ForceSparkle = true;
            // FocusMode All lets the card take keyboard and controller focus, which
            // _UnhandledInput relies on to open its popup.
            questCardNode.FocusMode = Control.FocusModeEnum.All;
            // Hovering the card gives it focus, so the mouse and ui_accept share one path to the
            // card popup.
            questCardNode.GetNode<Control>("%InputCatcher").Connect("mouse_entered", this, nameof(MouseEnteredOnGridCard), SignalUtils.BindParams(new object[] { questCardNode }));
            // The entity exists only for display; it carries the quest ID and details and is
            // flipped so the card shows its face.
            questCardEntity = context.CreateEntity();
            questCardEntity.AddCard(new CardDataID(questDetails.QuestID));
            questCardEntity.AddQuestDetails(questDetails);
            questCardEntity.isCardFlipped = true;
            questCardNode.Link(questCardEntity, context);
            cardFocusHelper.Bind(questCardNode, questCardEntity);
        }

        protected void MouseEnteredOnGridCard(CardNode node)
        {
            node.GrabFocus();
        }

        protected void DeclineButton()
        {
            // QueueFree inside Close only schedules deletion, so the analytics and entity updates
            // below still run on a live node.
            Close();
            GodotAnalyticsHelper.DeclineQuest(root, questDetails.QuestID);
            openedTriggerEntity.RemoveTalkToNPC();
            // Clearing the reference stops the popup from acting on the trigger entity a second
            // time.
            openedTriggerEntity = null;
            questCardEntity.isDestroyed = true;
        }

        private void Close()
        {
            Hide();
            var qGetParent = GetParent();
            if (qGetParent != null)
            {
                qGetParent.RemoveChild(this);
            }
            QueueFree();
        }

        protected void AcceptButton()
        {
            Close();
            GodotAnalyticsHelper.AcceptQuest(root, questDetails.QuestID);
            // Accepting differs from declining only in this flag; the rest of the teardown is the
            // same.
            openedTriggerEntity.isAcceptQuest = true;
            openedTriggerEntity.RemoveTalkToNPC();
            openedTriggerEntity = null;
            questCardEntity.isDestroyed = true;
        }

        public override void _UnhandledInput(InputEvent @event)
        {
            if (Visible)
            {
                // ui_accept opens the quest card's popup only when a CardNode holds focus, and the
                // event is consumed either way so nothing behind the popup reacts.
                if (@event.IsActionReleased("ui_accept", false))
                {
                    var focus = GetFocusOwner();
                    if (focus != null && focus is CardNode)
                    {
                        cardFocusHelper.OpenPopup(questCardEntity);
                    }
                    AcceptEvent();
                }
                else if (@event.IsActionReleased("ui_left", false) || @event.IsActionReleased("ui_right", false) || @event.IsActionReleased("ui_up", false) || @event.IsActionReleased("ui_down", false))
                {
                    // Just prevent the focus being changed here.
                    AcceptEvent();
                }
            }
        }
    }
}
