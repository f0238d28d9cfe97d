/*
 * Layout helpers for card grids. One sets a grid's gaps and its surrounding margin from the
 * pixel-art scale. The other wires keyboard and gamepad focus between the grid's children as rows
 * and columns.
 */
using System.Linq;
using Base.Utils;
using Godot;

namespace CardStuff.Utils {
    public static class CardGridUtils {
        public static void SetGridSeparations(this Node root, string gridContainerName, string marginContainerName,
            int scale = 16) {
            // Gaps are `PixelartScale * scale`, and each outer margin is half that. For example, a
            // `PixelartScale` of 2 with the default 16 gives 32 px gaps and 16 px margins.
            var size = Invariants.PixelartScale * scale;

            root.GetNode<GridContainer>(gridContainerName)
                .AddConstantOverride("hseparation", size);
            root.GetNode<GridContainer>(gridContainerName)
                .AddConstantOverride("vseparation", size);
            root.GetNode<MarginContainer>(marginContainerName)
                .AddConstantOverride("margin_top", size / 2);
            root.GetNode<MarginContainer>(marginContainerName)
                .AddConstantOverride("margin_bottom", size / 2);
            root.GetNode<MarginContainer>(marginContainerName)
                .AddConstantOverride("margin_left", size / 2);
            root.GetNode<MarginContainer>(marginContainerName)
                .AddConstantOverride("margin_right", size / 2);
        }

        /// <summary>
        /// Children are treated as laid out row-major with `columns` per row, which must be
        /// positive. Neighbours do not wrap past the start or end of a row.
        /// </summary>
        internal static void SetFocusNeighbors(this GridContainer cardContainer, int columns) {
            var children = cardContainer.GetChildren<Control>().ToArray();
            var rows = Mathf.CeilToInt(children.Length / (float) columns);


            // Returns -1 for any row or column outside the grid. Inside the grid it returns the
            // row-major index, which can still exceed the child count in a partly filled last row.
            int RowCol2Index(int r, int m) {
                if (r < 0 || r >= rows)
                    return -1;
                if (m < 0 || m >= columns)
                    return -1;
                return r * columns + m;
            }

            for (var i = 0; i < children.Length; i++) {
                var row = i / columns;
                var col = i % columns;
                var c = cardContainer.GetChild<Control>(i);

                var right = cardContainer.GetChildOrNullStrict(RowCol2Index(row, col + 1)) as Control;
                var left = cardContainer.GetChildOrNullStrict(RowCol2Index(row, col - 1)) as Control;
                var up = cardContainer.GetChildOrNullStrict(RowCol2Index(row - 1, col)) as Control;
                var down = cardContainer.GetChildOrNullStrict(RowCol2Index(row + 1, col)) as Control;
                // With 7 children in 3 columns, child 4 points below to index 7, past the last
                // child. If no control is found there, down falls back to the first card of the
                // next row, index 6.
                if (down == null)
                    down = cardContainer.GetChildOrNullStrict(RowCol2Index(row + 1, 0)) as Control;

                c.SetFocusNeighbors(up, down, left, right);
            }
        }
    }
}
