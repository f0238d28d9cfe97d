/*
 * Extension helpers for Godot Control and Node: drawing a texture as a nine-patch, drawing text
 * split into lines with an optional character budget, setting focus neighbors by path or by node,
 * finding the first focusable descendant, and adding or removing a scene instance cached in a
 * caller-owned variable. None of the methods keeps state of its own. The drawing methods issue
 * DrawTextureRectRegion or DrawString calls on the given control, so they belong in that control's
 * draw pass, such as its _Draw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Godot;
using StringExtensions = Godot.StringExtensions;

namespace Base.Utils
{
    public static class ControlExtensions
    {
        /**
         * targetWidth and targetHeight are in screen space and
         * pml (patch-margin-left) , pmr, pmt and pmb are in Texture space.
         */
        public static void DrawNinePatch(
            this Control control,
            Texture texture,
            float targetWidth, float targetHeight,
            float targetScale,
            int pml, int pmr, int pmt, int pmb,
            bool drawCenter = true,
            Color? modulate = null,
            Color[] outerPatchesModulate = null)
        {
            // Corners keep their texture size times targetScale, the four sides stretch along one
            // axis, and the center stretches along both to fill targetWidth by targetHeight.
            // Example: a 16x16 texture, all margins 4, targetScale 3 and a 100x60 target give a
            // top-left corner of (0,0,12,12) from source (0,0,4,4), a top side at x 12 with width
            // 100-24=76 from source (4,0,8,4), and a center of (12,12,76,36) from source
            // (4,4,8,8). The target must be at least the scaled margin sums in each direction, or
            // the sides and center get negative sizes.
            int tw = texture.GetWidth();
            int th = texture.GetHeight();

            // top left corner.
            control.DrawTextureRectRegion(texture,
                new Rect2(0, 0, pml * targetScale, pmt * targetScale),
                             new Rect2(0, 0, pml, pmt), outerPatchesModulate != null ? outerPatchesModulate[0] : modulate );
            // top side.
            control.DrawTextureRectRegion(texture,
                new Rect2(pml * targetScale, 0, targetWidth - (pml + pmr) * targetScale, pmt * targetScale),
                new Rect2(pml, 0, tw - pml - pmr, pmt),outerPatchesModulate != null ? outerPatchesModulate[1] : modulate);
            // top right corner.
            control.DrawTextureRectRegion(texture,
                new Rect2(targetWidth - pmr * targetScale, 0, pmr * targetScale, pmt * targetScale),
                             new Rect2(tw - pmr, 0, pmr, pmt), outerPatchesModulate != null ? outerPatchesModulate[2] : modulate);
            // right side.
            control.DrawTextureRectRegion(texture,
                new Rect2(targetWidth - pmr * targetScale, pmt * targetScale, pmr * targetScale,
                             targetHeight - (pmt + pmb) * targetScale),
                new Rect2(tw - pmr, pmt, pmr, th - pmt - pmb),
                outerPatchesModulate != null ? outerPatchesModulate[3] : modulate);
            // bottom right corner.
            control.DrawTextureRectRegion(texture,
                new Rect2(targetWidth - pmr * targetScale, targetHeight - pmb * targetScale, pmr * targetScale, pmb * targetScale),
                             new Rect2(tw - pmr, th - pmb, pmr, pmb), outerPatchesModulate != null ? outerPatchesModulate[4] : modulate);
            // bottom side.
            control.DrawTextureRectRegion(texture,
                new Rect2(pml * targetScale, targetHeight - pmb * targetScale,
                            targetWidth - (pml + pmr) * targetScale, pmb * targetScale),
                new Rect2(pml, th - pmb, tw - pml - pmr, pmb),
                outerPatchesModulate != null ? outerPatchesModulate[5] : modulate);
            // bottom left corner.
            control.DrawTextureRectRegion(texture,
                new Rect2(0, targetHeight - pmb * targetScale, pml * targetScale, pmb * targetScale),
                             new Rect2(0, th - pmb, pml, pmb), outerPatchesModulate != null ? outerPatchesModulate[6] : modulate);
            // left side.
            control.DrawTextureRectRegion(texture,
                new Rect2(0, pmt * targetScale, pml * targetScale, targetHeight - (pmt + pmb) * targetScale),
                new Rect2(0, pmt, pml, th - pmt - pmb),
                outerPatchesModulate != null ? outerPatchesModulate[7] : modulate);

            // center.
            if (drawCenter) {
                // The center always uses modulate, even when outerPatchesModulate is given. That
                // array is read at indices 0 to 7 clockwise from the top-left corner (0 top-left,
                // 1 top, 2 top-right, 3 right, 4 bottom-right, 5 bottom, 6 bottom-left, 7 left),
                // so it needs at least eight entries.
                control.DrawTextureRectRegion(texture,
                    new Rect2(pml * targetScale, pmt * targetScale,
                        targetWidth - (pml + pmr) * targetScale, targetHeight - (pmt + pmb) * targetScale),
                    new Rect2(pml, pmt, tw - pml - pmr, th - pmt - pmb), modulate);
            }
        }

        /// <summary>
        /// Same layout as the overload above, but the patches come from the source rectangle inside
        /// the texture, for example one region of an atlas. Margins are measured inward from the
        /// edges of source, and a single modulate colors all nine patches.
        /// </summary>
        public static void DrawNinePatch(
            this Control control,
            Texture texture,
            float targetWidth, float targetHeight,
            float targetScale,
            int pml, int pmr, int pmt, int pmb,
            bool drawCenter,
            Rect2 source,
            Color? modulate = null)
        {
            // tw and th are the region size, and every source rectangle adds source.Position. With
            // source (32,0,16,16) and pml 4, the top side reads from x 36 with width 16-4-pmr.
            float tw = source.Size.x;
            float th = source.Size.y;

            // top left corner.
            control.DrawTextureRectRegion(texture,
                new Rect2(0, 0, pml * targetScale, pmt * targetScale),
                new Rect2(source.Position.x, source.Position.y, pml, pmt), modulate);
            // top side.
            control.DrawTextureRectRegion(texture,
                new Rect2(pml * targetScale, 0, targetWidth - (pml + pmr) * targetScale, pmt * targetScale),
                new Rect2(source.Position.x + pml, source.Position.y, tw - pml - pmr, pmt), modulate);
            // top right corner.
            control.DrawTextureRectRegion(texture,
                new Rect2(targetWidth - pmr * targetScale, 0, pmr * targetScale, pmt * targetScale),
                new Rect2(source.Position.x + tw - pmr, source.Position.y, pmr, pmt), modulate);
            // right side.
            control.DrawTextureRectRegion(texture,
                new Rect2(targetWidth - pmr * targetScale, pmt * targetScale, pmr * targetScale ,
                    targetHeight - (pmt + pmb) * targetScale),
                new Rect2(source.Position.x + tw - pmr, source.Position.y + pmt, pmr, th - pmt - pmb), modulate);
            // bottom right corner.
            control.DrawTextureRectRegion(texture,
                new Rect2(targetWidth - pmr * targetScale, targetHeight - pmb * targetScale,
                    pmr * targetScale, pmb * targetScale),
                new Rect2(source.Position.x + tw - pmr, source.Position.y + th - pmb, pmr, pmb), modulate);
            // bottom side.
            control.DrawTextureRectRegion(texture,
                new Rect2(pml * targetScale, targetHeight - pmb * targetScale,
                    targetWidth - (pml + pmr) * targetScale, pmb * targetScale),
                new Rect2(source.Position.x + pml, source.Position.y + th - pmb, tw - pml - pmr, pmb), modulate);
            // bottom left corner.
            control.DrawTextureRectRegion(texture,
                new Rect2(0, targetHeight - pmb * targetScale, pml * targetScale, pmb * targetScale),
                new Rect2(source.Position.x, source.Position.y + th - pmb, pml, pmb), modulate);
            // left side.
            control.DrawTextureRectRegion(texture,
                new Rect2(0, pmt * targetScale, pml * targetScale,
                    targetHeight - (pmt + pmb) * targetScale),
                new Rect2(source.Position.x, source.Position.y + pmt, pml, th - pmt - pmb), modulate);

            // center.
            if (drawCenter) {
                control.DrawTextureRectRegion(texture,
                    new Rect2(pml * targetScale, pmt * targetScale,
                        targetWidth - (pml + pmr) * targetScale, targetHeight - (pmt + pmb) * targetScale),
                    new Rect2(source.Position.x + pml, source.Position.y + pmt, tw - pml - pmr, th - pmt - pmb), modulate);
            }
        }

        /**
         * NOTE: You need to use \n and not \\n. For that reason
         *   you need the triple-quoted string syntax in C#
         *   that is off by default in godot and automatically
         *   converts '\n' characters again.
         */
        public static void DrawMultilineString(
            this Control control,
            Font font,
            string str,
            Vector2 pos,
            Color? modulate = null,
            int drawCharacterLimit = -1)
        {
              // StringSplitOptions.None keeps empty entries, so consecutive newlines produce blank
              // lines that still take vertical space.
              string[] split = str.Split(
                new string[]{"\n"},
                StringSplitOptions.None
            );

             // lineNumber starts at 1, so the first line is already shifted by one font height.
             // charactersDisplayed sums earlier line lengths and does not count the newlines
             // removed by the split.
             int lineNumber = 1;
             int charactersDisplayed = 0;
              foreach(string s in split) {
                   // A negative drawCharacterLimit means no limit. Once earlier lines hold more
                   // characters than the limit, the remaining lines are not drawn.
                   if (drawCharacterLimit >= 0 && charactersDisplayed > drawCharacterLimit) {
                       break;
                   }

                  var pos2 = pos - new Vector2(0f, font.GetAscent()) + new Vector2(0f, lineNumber * font.GetHeight());
                   // A line that fits the remaining budget is drawn whole; otherwise only its
                   // first (limit - charactersDisplayed) characters are drawn. Example: limit 5
                   // with lines "abc" and "defg" draws "abc", then "de", and the third iteration
                   // stops because 7 > 5.
                   if (drawCharacterLimit < 0 || s.Length <= drawCharacterLimit - charactersDisplayed) {
                       control.DrawString(
                           font,
                           pos2,
                           s,
                           modulate
                       );
                   } else {
                       control.DrawString(
                           font,
                           pos2,
                           StringExtensions.Substr(s, 0, drawCharacterLimit - charactersDisplayed),
                           modulate
                       );
                   }
                   // The full length is added even for a cut line, which pushes the count past the
                   // limit and ends the loop on the next iteration.
                   charactersDisplayed += s.Length;
                   lineNumber++;
               }
         }

        /// <summary>
        /// Every name is resolved relative to root, and the neighbor's absolute path is stored. All
        /// four sides are written on each call, so a side passed as null is cleared to an empty
        /// NodePath rather than kept. Each non-null name must resolve to a Control under root.
        /// </summary>
        public static void SetFocusNeighbors(
            this Control root,
            string baseControl,
            string topNeighbor = null,
            string bottomNeighbor = null,
            string leftNeighbor = null,
            string rightNeighbor = null)
        {
            var baseNode = root.GetNode<Control>(baseControl);
            baseNode.FocusNeighbourTop = topNeighbor != null ? root.GetNode<Control>(topNeighbor).GetPath() : new NodePath();
            baseNode.FocusNeighbourBottom = bottomNeighbor != null ? root.GetNode<Control>(bottomNeighbor).GetPath() : new NodePath();
            baseNode.FocusNeighbourLeft = leftNeighbor != null ? root.GetNode<Control>(leftNeighbor).GetPath() : new NodePath();
            baseNode.FocusNeighbourRight = rightNeighbor != null ? root.GetNode<Control>(rightNeighbor).GetPath() : new NodePath();
        }

        /// <summary>
        /// Node-based variant with the same rule: all four sides are overwritten, and a null
        /// neighbor clears that side.
        /// </summary>
        public static void SetFocusNeighbors(
            this Control control,
            Control topNeighbor,
            Control bottomNeighbor,
            Control leftNeighbor,
            Control rightNeighbor)
        {
            control.FocusNeighbourTop = topNeighbor != null ? topNeighbor.GetPath() : new NodePath();
            control.FocusNeighbourBottom = bottomNeighbor != null ? bottomNeighbor.GetPath() : new NodePath();
            control.FocusNeighbourLeft = leftNeighbor != null ? leftNeighbor.GetPath() : new NodePath();
            control.FocusNeighbourRight = rightNeighbor != null ? rightNeighbor.GetPath() : new NodePath();
        }

        /// <summary>
        /// Links two controls both ways. When vertical is true, B becomes A's bottom neighbor and A
        /// becomes B's top neighbor; otherwise B goes to A's right and A to B's left. All other
        /// sides of both controls are left as they were.
        /// </summary>
        public static void SetFocusNeighborsBetween(
            this Control root,
            string controlA,
            string controlB,
            bool vertical = true)
        {
            var nA = root.GetNode<Control>(controlA);
            var nB = root.GetNode<Control>(controlB);

            if (vertical) {
                nA.FocusNeighbourBottom = nB.GetPath();
                nB.FocusNeighbourTop = nA.GetPath();
            } else {
                nA.FocusNeighbourRight = nB.GetPath();
                nB.FocusNeighbourLeft = nA.GetPath();
            }
        }

        /// <summary>
        /// Depth-first search that checks root before its children, in child order, then focuses
        /// and returns the first Control whose FocusMode is All. Controls with any other focus mode
        /// are passed over, but their children are still searched. Non-Control children are not
        /// descended into, so Controls below them are never reached. Returns null when nothing
        /// qualifies.
        /// </summary>
        public static Control GrabFocusRecursive(this Control root, int iteration = 0)
        {
            // iteration is the current depth. A branch deeper than 100 levels is abandoned and
            // returns null.
            if (iteration > 100) {
                return null;
            }

            if (root.FocusMode == Control.FocusModeEnum.All) {
                root.GrabFocus();
                return root;
            } else {
                foreach (var child in root.GetChildren()) {
                    if (child is Control) {
                        var childAsControl = (Control)child;
                        var res = childAsControl.GrabFocusRecursive(iteration + 1);

                        if (res != null) {
                            return res;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Disabling also sets FocusMode to None, so focus navigation skips the button. Enabling
        /// restores focusModeWhenEnabled, which is All unless given.
        /// </summary>
        public static void SetDisabledAndNotFocusable(
            this Button root,
            bool disabled,
            Control.FocusModeEnum focusModeWhenEnabled=Control.FocusModeEnum.All)
        {
            if (disabled) {
                root.Disabled = true;
                root.FocusMode = Control.FocusModeEnum.None;
            } else {
                root.Disabled = false;
                root.FocusMode = focusModeWhenEnabled;
            }
        }

        /// <summary>
        /// Any index outside 0 to child count minus one, including negative ones, returns null
        /// instead of being passed to GetChild.
        /// </summary>
        public static Node GetChildOrNullStrict(this Node node, int index)
        {
            if (index < 0 || index >= node.GetChildCount()) {
                return null;
            }

            return node.GetChild(index);
        }

        /// <summary>
        /// Lazily yields only the children of type T, in child order. The filtering runs while the
        /// result is enumerated, not when the method is called.
        /// </summary>
        public static IEnumerable<T> GetChildren<T>(this Node node)
        {
            foreach (var child in node.GetChildren()) {
                if (child is T typedChild) {
                    yield return typedChild;
                }
            }
        }

        public static bool MemoizedAddRemoveNode<I>(
            this Node node,
            Node parent,
            ref I pick,
            bool add,
            string sceneName) where I : Node
        {
            if (add) {
                if ((object)pick == null) {
                    pick = ResourceLoader.Load<PackedScene>("res://scenes/" + sceneName + ".tscn").Instance<I>();
                    parent.AddChild(pick);
                    return true;
                }
            } else if ((object)pick != null) {
                parent.RemoveChild(pick);
                pick.QueueFree();
                pick = null;
            }

            return false;
        }
    }
}
