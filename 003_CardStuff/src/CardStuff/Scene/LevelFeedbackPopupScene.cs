/*
 * A yes/no popup that asks the player about a level and reports the answer to the server as a
 * completion flag. The opener must call Link first to give it the level ID and the root node used
 * for the API call. Either button closes the popup and sends the answer through
 * APIClient.MarkLevelAsCompleted; errors are reported, not shown. _Process reapplies the full-rect
 * layout whenever Invariants.Hash changes.
 */
using System;
using Base;
using Base.Board;
using Base.Card;
using Base.Utils;
using CardStuff.Nodes;
using CardStuff.Service;
using CardStuff.Utils;
using Godot;

namespace CardStuff.Scene
{
    public class LevelFeedbackPopupScene : PopupPanel
    {
        /// <summary>
        /// The Invariants.Hash value the layout was last applied for.
        /// </summary>
        private int invariantHash = 0;

        private Guid levelID;
        private Node root;

        public override void _Ready()
        {
            base._Ready();
            GetNode<Button>("%NoButton").Connect("pressed", this, nameof(ClickButton), SignalUtils.BindParams(new W(false)));
            GetNode<Button>("%YesButton").Connect("pressed", this, nameof(ClickButton), SignalUtils.BindParams(new W(true)));
            var headerFancy = GetNode<HeaderFancyNode>("%HeaderFancy");
            headerFancy.SetBannerBGFromGameType(GameType.Puzzle);
        }
        
        public void Link(Guid levelID, Node root)
        {
            this.levelID = levelID;
            this.root = root;
        }

        private async void ClickButton(W wb)
        {
            // Close is deferred before the request starts, so the popup goes away whether the
            // request succeeds, fails, or takes a while.
            CallDeferred(nameof(Close));
            
            try
            {
                // The bound value is true for the Yes button and false for the No button.
                var wasCompleted = (bool)wb.r;
                var apiClient = new APIClient();
                var metaSaveState = MetaSaveSystem.LoadOrDefault();
                await apiClient.MarkLevelAsCompleted(root, metaSaveState, levelID, wasCompleted, 5000);
            }
            catch (Exception e)
            {
                O11YHelper.Notify(this, e);
            }
        }
        
        public override void _Process(float delta)
        {
            base._Process(delta);
            
            var newHash = Invariants.Hash;
            if (invariantHash != newHash)
            {
                SceneUtils.SetMarginsAndAnchorsToFullRect(this);
                invariantHash = newHash;
            }
        }
        
        private void Close()
        {
            // The popup is hidden, detached from its parent if it has one, and then freed.
            Hide();
            var parent = GetParent();
            parent?.RemoveChild(this);
            QueueFree();
        }
    }
}
