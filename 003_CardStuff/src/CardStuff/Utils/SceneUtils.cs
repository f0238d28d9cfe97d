/*
 * Layout helpers for Godot Controls plus a depth-tagged walk of the node tree. The anchor setters
 * zero all four margins first, so the Control's rectangle comes purely from its anchors, which are
 * fractions of the parent's rectangle.
 */
using Godot;
using System;
using System.Collections;
using System.Collections.Generic;

namespace CardStuff.Utils
{
    public static class SceneUtils
    {
        /// <summary>
        /// Pre-order depth-first walk. Each node is paired with its depth, where the root gets the
        /// given level and each child gets one more.
        /// </summary>
        private static IEnumerable<ValueTuple<Node, int>> GetAllNodes(Node root, int level)
        {
            yield return new(root, level);
            foreach (var child in root.GetChildren())
            {
                // GetChildren returns untyped objects, so only Node entries are recursed into.
                if (child is Node c)
                {
                    foreach (var y in GetAllNodes(c, level + 1))
                    {
                        yield return y;
                    }
                }
            }
        }

        public static void PrintAllObjects(Node root)
        {
            foreach (var x in GetAllNodes(root, 0))
            {
            }
        }

        public static void SetMargins(this Control c, float marginLeft, float marginRight, float marginTop, float marginBottom)
        {
            c.MarginBottom = marginBottom;
            c.MarginTop = marginTop;
            c.MarginLeft = marginLeft;
            c.MarginRight = marginRight;
        }

        public static void SetMargins(this Control c, float margin)
        {
            c.MarginBottom = margin;
            c.MarginTop = margin;
            c.MarginLeft = margin;
            c.MarginRight = margin;
        }

        public static void SetMarginsAndAnchorsToFullRect(this Control c)
        {
            // Anchors span 0 to 1 with no margins, so the Control fills its parent.
            c.MarginBottom = c.MarginTop = c.MarginLeft = c.MarginRight = 0;
            c.AnchorBottom = c.AnchorRight = 1;
            c.AnchorLeft = c.AnchorTop = 0;
        }

        /// <summary>
        /// Insets evenly from the outside. For example, leftRight 0.1 and topBottom 0.2 give
        /// anchors of left 0.1, right 0.9, top 0.2 and bottom 0.8.
        /// </summary>
        public static void SetAnchorsFromOutside(this Control c, float leftRight, float topBottom)
        {
            c.MarginBottom = c.MarginTop = c.MarginLeft = c.MarginRight = 0;
            c.AnchorBottom = 1 - topBottom;
            c.AnchorRight = 1 - leftRight;
            c.AnchorTop = topBottom;
            c.AnchorLeft = leftRight;
        }

        /// <summary>
        /// Here each side is a distance from its own edge, so right 0.25 puts the right anchor at
        /// 0.75.
        /// </summary>
        public static void SetAnchorsFromOutside(this Control c, float left, float right, float top, float bottom)
        {
            c.MarginBottom = c.MarginTop = c.MarginLeft = c.MarginRight = 0;
            c.AnchorBottom = 1 - bottom;
            c.AnchorRight = 1 - right;
            c.AnchorTop = top;
            c.AnchorLeft = left;
        }

        /// <summary>
        /// Unlike SetAnchorsFromOutside, right and bottom are taken as raw anchor positions.
        /// </summary>
        public static void SetAnchors(this Control c, float left, float right, float top, float bottom)
        {
            c.MarginBottom = c.MarginTop = c.MarginLeft = c.MarginRight = 0;
            c.AnchorBottom = bottom;
            c.AnchorRight = right;
            c.AnchorTop = top;
            c.AnchorLeft = left;
        }
    }
}
