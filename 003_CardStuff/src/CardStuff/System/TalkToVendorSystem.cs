/*
 * Opens a vendor popup for the first entity carrying TalkToNPC, choosing the popup scene by the
 * NPC card's base ID.
 */
using System.Collections.Generic;
using System.Linq;
using Base.Card;
using Base.Utils;
using CardStuff.Nodes;
using CardStuff.Utils;
using Core.System;
using Entitas;
using Godot;
using MoreLinq;

namespace CardStuff.System
{
    public class TalkToVendorSystem : BaseEntityEventTriggerSystem
    {
        protected readonly GameContext context;
        
        private readonly Control root;
        private readonly Control popupParent;
        /// <summary>
        /// Maps NPC base card IDs to vendor popup scenes; an NPC whose base ID has no entry opens
        /// nothing.
        /// </summary>
        private readonly IDictionary<string, PackedScene> links;

        public TalkToVendorSystem(
            Contexts contexts, 
            Control root,
            Control popupParent,
            IDictionary<string, PackedScene> links)
        {
            context = contexts.game;
            this.root =  root;
            this.popupParent = popupParent;
            this.links = links;
        }

        protected override IGameOrSimEntity EventEntityFilter() =>
            context.GetGroup(GameMatcher.TalkToNPC).GetEntities().FirstOrDefault();
        
        protected override void Trigger(IGameOrSimEntity eventEntity)
        {
            if (links.TryGetValue(eventEntity.talkToNPC.npcCardID.BaseID, out var scene))
            {
                // The scene's root must be a BaseCardVendorPopupNode or the cast in Instance<T>
                // throws; the popup receives the entity and root before it joins popupParent.
                var instance = scene.Instance<BaseCardVendorPopupNode>();
                instance.Init(eventEntity, root);

                popupParent.AddChild(instance);
                instance.BeforeOpen();
                instance.Show();
                instance.GrabFocusRecursive(0);
            }
        }
    }
}
