using System;
using Godot;


namespace CardStuff.Utils {
    /// <summary>
    /// Hooks a click sound and hover-to-focus onto every button in the tree, both those present at
    /// startup and any added later.
    /// </summary>
    public class ButtonSoundAutoloader : Node {
        public override void _Ready() {
            // Use Godot to connect all buttons


            ConnectButtons(GetTree().Root);
            // connect the signal to the function itself
            GetTree().Connect("node_added", this, nameof(OnNodeAdded));
        }

        public override void _ExitTree() {
            if (OS.GetName() == "Android")
                // This generates log spam on android because the object wasn't allocated with new.
                throw new Exception();
        }

        protected void OnNodeAdded(Node n) {
            if (n is BaseButton c)
                ConnectToButton(c);
        }

        /// <summary>
        /// Recursive depth-first walk; every node in the subtree is visited, not only direct
        /// children.
        /// </summary>
        private void ConnectButtons(Node root) {
            foreach (var child in root.GetChildren()) {
                if (child is BaseButton c)
                    ConnectToButton(c);
                if (child is Node n)
                    ConnectButtons(n);
            }
        }

        // Connect should happen when child is added
        private void ConnectToButton(BaseButton b) {
            // On HTML5 the sound plays on release instead of press, so the click lands in the
            // browser's user-gesture handler.
            if (OS.GetName() == "HTML5")
                b.Connect("button_up", this, nameof(OnButtonPressed));
            else
                b.Connect("button_down", this, nameof(OnButtonPressed));

            b.Connect("mouse_entered", this, nameof(OnMouseEntered), SignalUtils.BindParams(b));
            b.Connect("focus_entered", this, nameof(OnFocus), SignalUtils.BindParams(b));
        }

        // Send sound effect
        private void OnButtonPressed() {
            var soundManager = GetNode<SoundManager>("/root/SoundManager");
            soundManager.Play("res://assets/Sounds/click2Enh.FG.mp3", 1f);
        }

        /// <summary>
        /// Hovering moves keyboard focus to the button, so hover and focus effects stay in step;
        /// buttons that cannot take focus are left alone.
        /// </summary>
        private void OnMouseEntered(BaseButton b) {
            // HACK: Ideally we would just compare (Control)b != GetViewport.GUIGetFocusOwner()
            // But this does not get updated when hovering a button and there is no getter.
            if (b.FocusMode == Control.FocusModeEnum.All) b.GrabFocus();
        }

        private void OnFocus(BaseButton b) {
        }
    }
}
