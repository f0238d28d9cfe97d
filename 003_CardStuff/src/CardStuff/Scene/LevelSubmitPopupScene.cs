/*
 * A confirmation popup for uploading a custom level. The opener calls Link with the level state
 * and a root node for the API call. Yes disables both buttons and submits the board cards and name
 * through APIClient.SubmitLevel, with an empty board-location array. Once the await finishes it
 * switches to the level browser scene. No closes the popup, and exceptions are reported through
 * O11YHelper.Notify. _Process reapplies the full-rect layout whenever Invariants.Hash changes.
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
    public class LevelSubmitPopupScene : PopupPanel
    {
        private int invariantHash = 0;

        private PlayCustomLevelGameState state;
        private Node root;

        public override void _Ready()
        {
            base._Ready();
            GetNode<Button>("%NoButton").Connect("pressed", this, nameof(ClickButton), SignalUtils.BindParams(new W(false)));
            GetNode<Button>("%YesButton").Connect("pressed", this, nameof(ClickButton), SignalUtils.BindParams(new W(true)));
            var headerFancy = GetNode<HeaderFancyNode>("%HeaderFancy");
            headerFancy.SetBannerBGFromGameType(GameType.Puzzle);
        }
        
        public void Link(PlayCustomLevelGameState state, Node root)
        {
            this.state = state;
            this.root = root;
        }

        private async void ClickButton(W wb)
        {
            try
            {
                if ((bool)wb.r)
                {
                    // Both buttons are disabled before the await, so a second click cannot start
                    // another submission while the first is pending.
                    GetNode<Button>("%NoButton").Disabled = GetNode<Button>("%YesButton").Disabled = true;
                    var apiClient = new APIClient();
                    var metaSaveState = MetaSaveSystem.LoadOrDefault();
                    await apiClient.SubmitLevel(root, state.CardsOnBoard, state.Name, new BoardLocation[] { }, metaSaveState);
                    // The scene changes only after SubmitLevel completes without throwing; an
                    // exception skips this line.
                    GetTree().ChangeScene("res://scenes/level_browser.tscn");
                }
                else
                    CallDeferred(nameof(Close));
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
        
        /// <summary>
        /// The popup is hidden, detached from its parent if it has one, and then freed.
        /// </summary>
        private void Close()
        {
            Hide();
            var parent = GetParent();
            parent?.RemoveChild(this);
            QueueFree();
        }
    }
}
