/*
 * Makes every button in the scene tree wiggle briefly when it gains focus. `_Ready` walks the tree
 * once and also listens for `node_added`, so buttons created later are hooked up the same way. The
 * focus handler only records a start time in `wiggles`, and `_Process` turns each entry into a
 * rotation every frame. `_Process` also drops the entry once its half second has passed or its
 * button has been freed.
 */
using System;
using System.Collections.Generic;
using Godot;

namespace CardStuff.Utils {
    public class ButtonWiggleAutoloader : Node {
        /// <summary>
        /// Maps each button that is currently wiggling to the `Time.GetTicksMsec` value at which it
        /// gained focus. Entries are added in `OnFocus` and removed only in `_Process`.
        /// </summary>
        private readonly IDictionary<BaseButton, ulong> wiggles = new Dictionary<BaseButton, ulong>();

        public override void _Ready() {
            ConnectButtons(GetTree().Root);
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

        private void ConnectButtons(Node root) {
            foreach (var child in root.GetChildren()) {
                if (child is BaseButton c)
                    ConnectToButton(c);
                if (child is Node n)
                    ConnectButtons(n);
            }
        }

        /// <summary>
        /// Only focus drives the wiggle, so a button with a focus mode of None never wiggles.
        /// </summary>
        private void ConnectToButton(BaseButton b) {
            b.Connect("focus_entered", this, nameof(OnFocus), SignalUtils.BindParams(b));
        }

        public override void _Process(float delta) {
            var now = Time.GetTicksMsec();
            var left = true;
            // Collect finished buttons and remove them after the loop, the dictionary can't change while iterating.
            var toDelete = new List<BaseButton>();
            foreach (var kv in wiggles)
                // could have been freed in the meantime
                if (!IsInstanceValid(kv.Key)) {
                    toDelete.Add(kv.Key);
                } else {
                    // Make the effect limited for longer buttons (from a version of Kenney.nl's Onscreen Controls)
                    var scale = Mathf.Clamp(kv.Key.RectSize.x / Mathf.Max(1, kv.Key.RectSize.y), 0, 20);
                    // Maps the 0..20 ratio onto an amplitude of 50..0. For example, a 100×50
                    // button has ratio 2 and factor 45, while a 400×20 button has ratio 20 and
                    // factor 0, so it does not move at all.
                    var easing_factor = 50f - Mathf.RangeLerp(scale, 0, 20, 0, 50);

                    // The wiggle only lasts for half a second:
                    var duration = .5f;
                    // Seconds of wiggle still left: 0.5 at the moment of focus, and 0.2 after 300
                    // ms.
                    var durationlocal = duration - (now - kv.Value) / 1000f;
                    var rot = 0f;
                    // On the frame the time runs out, `rot` stays 0, so the assignment below puts
                    // the button back upright before its entry is removed.
                    if (durationlocal <= 0)
                        toDelete.Add(kv.Key);
                    else {
                        var v = 0f;
                        if (durationlocal > 0) {
                            var easing1 = EasingFunction.EaseInCubic(0, duration, durationlocal) * 50;
                            var easing2 = EasingFunction.EaseInCubic(0, duration, durationlocal) * easing_factor;

                            v = Mathf.Cos((left ? Mathf.Pi : 0) + durationlocal / duration * easing1) * easing2;
                        }

                        rot = v;
                    }

                    kv.Key.RectRotation = rot;
                    // Rotation is applied around the pivot, so the pivot is recentred every frame
                    // to follow any size change.
                    kv.Key.RectPivotOffset = kv.Key.RectSize / 2;
                }

            foreach (var btn in toDelete) wiggles.Remove(btn);
        }


        private void OnFocus(BaseButton b) {
            // Using the indexer instead of `Add` means that refocusing a button still wiggling
            // restarts its timer rather than throwing.
            wiggles[b] = Time.GetTicksMsec();
        }
    }
}
