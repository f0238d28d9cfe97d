/*
 * Opens a quest-giver popup for the first entity carrying TalkToNPC, but only when that entity
 * also has TalkToQuestGiver.
 */
using System.Linq;
using CardStuff.Nodes;
using Core.System;
using Entitas;
using Godot;

namespace CardStuff.System
{
    public class TalkToQuestGiverSystem : BaseEntityEventTriggerSystem
    {
        private readonly Control root;
        protected readonly GameContext context;
        private readonly PackedScene scene;
        private readonly Control parent;

        public TalkToQuestGiverSystem(PackedScene scene, Control root, Control parent, Contexts contexts)
        {
            context = contexts.game;
            this.root = root;
            this.scene = scene;
            this.parent = parent;
        }

        protected override IGameOrSimEntity EventEntityFilter() =>
            context.GetGroup(GameMatcher.TalkToNPC).GetEntities().FirstOrDefault();

        protected override void Trigger(IGameOrSimEntity eventEntity)
        {
            if (!eventEntity.hasTalkToQuestGiver) return;

            var instance = scene.Instance<QuestGiverPopupNode>();
            // The popup is initialised with the entity and root before it enters the tree; once
            // shown, focus goes to the node with the unique name AcceptButton, found through
            // Godot's % path syntax.
            instance.Init(eventEntity, root);
            parent.AddChild(instance);
            instance.BeforeOpen();
            instance.Show();
            instance.GetNode<Button>("%AcceptButton").GrabFocus();
        }
    }
}
