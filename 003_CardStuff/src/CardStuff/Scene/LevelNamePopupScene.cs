/*
 * A popup for renaming a level. The caller uses Link to fill the text field with the current name,
 * focus it and select all of it. Link also stores a callback that receives the new name. Pressing
 * Change passes the text to the callback and closes the popup, but only when
 * APIBase.Utils.IsValidLevelName accepts it. An invalid name leaves the popup open with nothing
 * changed, while Cancel closes it without calling back. _Process reapplies the full-rect layout
 * whenever Invariants.Hash changes.
 */
using System;
using APIBase;
using APIBase.DTO;
using Base;
using Base.Board;
using Base.Card;
using Base.Utils;
using CardStuff.Nodes;
using CardStuff.Utils;
using Godot;

namespace CardStuff.Scene
{
    public class LevelNamePopupScene : PopupPanel
    {
        private int invariantHash = 0;
        
        /// <summary>
        /// Set by Link; Change must not be pressed before Link has run.
        /// </summary>
        Action<string> updateNameF;
        Node root;

        public override void _Ready()
        {
            base._Ready();
            GetNode<Button>("%CancelButton").Connect("pressed", this, nameof(ClickButton), SignalUtils.BindParams(new W(false)));
            GetNode<Button>("%ChangeButton").Connect("pressed", this, nameof(ClickButton), SignalUtils.BindParams(new W(true)));
            var headerFancy = GetNode<HeaderFancyNode>("%HeaderFancy");
            headerFancy.SetBannerBGFromGameType(GameType.Puzzle);
        }
        
        public void Link(string currentName, Action<string> updateNameF, Node root)
        {
            // Selecting all the text lets the player type over the old name right away.
            GetNode<LineEdit>("%LevelName").Text = currentName;
            GetNode<LineEdit>("%LevelName").GrabFocus();
            GetNode<LineEdit>("%LevelName").SelectAll();
            
            this.updateNameF = updateNameF;
            this.root = root;
        }
        
        private void ClickButton(W wb)
        {
            // The bound value is true for the Change button and false for the Cancel button.
            if ((bool)wb.r)
            {
                var newName = GetNode<LineEdit>("%LevelName").Text;

                // An invalid name neither calls back nor closes, so the player can correct the
                // text.
                if (APIBase.Utils.IsValidLevelName(newName))
                {
                    updateNameF(newName);
                    CallDeferred(nameof(Close));
                }
            }
            else
            {
                CallDeferred(nameof(Close));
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
