/*
 * Opens an enlarged focus popup for a card. Which mouse gesture triggers it depends on the chosen
 * mode. `Bind` routes the card's input catcher to `InputOnCard` with the entity bound as an extra
 * argument. `InputOnCard` records presses, cancels them when the pointer drags away, and opens the
 * popup on a qualifying release. `Update` must be called every frame by the owner, because it
 * turns a left press held over 700 ms into a popup.
 */
using System;
using System.Linq;
using Base.Utils;
using CardStuff.Card;
using CardStuff.Nodes;
using Godot;

namespace CardStuff.Utils {
    /// <summary>
    /// Derives from `Reference` so that it can be the target of `Connect` calls.
    /// </summary>
    public class CardFocusHelper : Reference {
        public enum EnteringMode {
            RightClickOrLongTap,
            BothLeftAndRightClick
        }

        private readonly EnteringMode enteringMode;
        private readonly Node root;

        private bool pressed;
        private ulong pressTime;
        private GameEntity pressedEntity;
        private bool ffu;
        private bool showRequirements;
        private readonly bool showUpgradePreview;
        private bool pressedRight;

        // If you clicked with the mouse while moving just a bit, treat it as a click down.
        private Vector2 pressedPosition = new Vector2(0, 0);

        public CardFocusHelper(Node root, EnteringMode enteringMode = EnteringMode.RightClickOrLongTap, bool forceFlippedUp = false, bool showRequirements = false,
            bool showUpgradePreview = false) {
            this.root = root;
            this.enteringMode = enteringMode;
            ffu = forceFlippedUp;
            this.showRequirements = showRequirements;
            this.showUpgradePreview = showUpgradePreview;
        }

        public void Bind(CardNode node, GameEntity e) {
            var c = node.GetNode<Control>("%InputCatcher");
            // The entity is passed wrapped in `W`, and `InputOnCard` reads it back from `w.r` and
            // casts it to `GameEntity`.
            c.Connect("gui_input", this, nameof(InputOnCard), SignalUtils.BindParams(new W(e)));
        }

        public void Update() {
            // A left press held past 700 ms, without being released or dragged away, opens the
            // popup here and clears the press so that the later release does nothing. Right
            // presses wait for their release instead.
            if (pressed && OS.GetTicksMsec() - pressTime > 700) {
                if (!pressedRight) {
                    pressed = false;
                    pressTime = 0;
                    if (pressedEntity != null && pressedEntity.hasCard) OpenPopup(pressedEntity);
                    pressedEntity = null;
                }
            }
        }


        private void InputOnCard(InputEvent ie, W w) {
            if (ie is InputEventMouseMotion mmo) {
                // No need to treat click as drag if it's a bit further than just a tiny bit.
                var distanceConsideredDragging = Invariants.CardSizeScreen.x / 3;
                if (pressed) {
                    if (mmo.GlobalPosition.DistanceTo(pressedPosition) >
                        distanceConsideredDragging)
                        pressed = false;
                }
            } else if (ie is InputEventMouseButton mo) {
                // Button index 1 is the left mouse button and 2 is the right one.
                var rp = mo.ButtonIndex == 2 && mo.Pressed;
                var lp = mo.ButtonIndex == 1 && mo.Pressed;
                var rr = mo.ButtonIndex == 2 && !mo.Pressed;
                var lr = mo.ButtonIndex == 1 && !mo.Pressed;

                // Both modes start tracking on any left or right press, and the press time,
                // position and entity are recorded for `Update` and for the release checks.
                if ((enteringMode == EnteringMode.RightClickOrLongTap) & (lp | rp) ||
                    enteringMode == EnteringMode.BothLeftAndRightClick & (lp | rp)) {
                    pressed = true;
                    pressedRight = rp;
                    pressTime = OS.GetTicksMsec();
                    pressedPosition = mo.GlobalPosition;
                    pressedEntity = (GameEntity) w.r;
                }

                // In `RightClickOrLongTap`, only a right release after a right press opens the
                // popup. `BothLeftAndRightClick` opens it on either release.
                if (pressed)
                    if (enteringMode == EnteringMode.RightClickOrLongTap & rr && pressedRight ||
                        enteringMode == EnteringMode.BothLeftAndRightClick & (lr | rr)) {
                        pressed = false;
                        pressTime = 0;
                        if (pressedEntity != null && pressedEntity.hasCard) OpenPopup(pressedEntity);
                        pressedEntity = null;
                    }

                // In `RightClickOrLongTap`, a left release before 700 ms, such as a 200 ms tap,
                // just clears the press without a popup.
                if (pressed &&
                    enteringMode == EnteringMode.RightClickOrLongTap &
                    lr && !pressedRight) {
                    pressed = false;
                    pressTime = 0;
                    pressedEntity = null;
                }
            }
        }

        public void OpenPopup(GameEntity entity) {
            // Counts the popups already under `root`, so that each new one sits 3 z-levels above
            // the previous: the first at 150, the second at 153.
            var kk = root.GetChildren<CardFocusNode>().Count();
            var prefab = (PackedScene) ResourceLoader.Load("res://scenes/card_focus.tscn");
            var popup = prefab.Instance<CardFocusNode>();
            SceneUtils.SetAnchorsFromOutside(popup, 0.0f, 0.0f);
            // `BeforeReady` is called before `AddChild` because adding the node to the tree
            // triggers its `_Ready`.
            popup.BeforeReady(entity, ffu, showUpgradePreview, showRequirements);
            root.AddChild(popup);
            popup.PopupCentered();
            VisualServer.CanvasItemSetZIndex(popup.GetCanvasItem(), 150 + kk * 3);
        }
    }
}
