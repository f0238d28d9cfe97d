/*
 * Draws a dotted path from the hero to whatever the mouse hovers. Each frame, _Process builds the
 * route from the hovered entity's data and prepends the hero's board location. It queues a redraw
 * only when the route differs from the stored one. _Draw then places evenly spaced dots along each
 * pair of consecutive locations and a footsteps icon at the destination.
 */
using System.Linq;
using Godot;
using Base.Utils;
using Base.Board;
using MoreLinq;

public class HeroMovePathNode : Control
{
    private AtlasTexture dotTexture;
    private AtlasTexture dotLargeTexture;

    /// <summary>
    /// Shows the path even while actions are executing.
    /// </summary>
    public static bool ForceShow;
    private BoardLocation[] _pathLocations;
    public override void _Ready()
    {
        this.dotTexture = (AtlasTexture)GD.Load("res://assets/TexturePacker/pa.sprites/moveDot.tres");
        this.dotLargeTexture = (AtlasTexture)GD.Load("res://assets/TexturePacker/pa.sprites/uiFootsteps.tres");
    }

    public override void _Process(float delta)
    {
        var g = Contexts.sharedInstance.game;
        var hero = g.heroEntity;
        var hovered = g.uIMouseHoveredEntity;
        BoardLocation[] newPath = null;

        // No path is shown on mobile, with no hero, with nothing hovered, or while actions run
        // unless ForceShow is set.
        if (
            hero != null &&
            hovered != null
            && (ForceShow || !ActionService.AreActionsExecuting(g))
            && !Invariants.IsMobile()
        )
        {
            // Spell targets show no path, card targets use their via route, and board tiles use
            // their smoothed reachable route.
            if (hovered.isSpellInteractable)
            {
                newPath = null;
            }
            else if (hovered.hasCardInteractable)
            {
                newPath = hovered.cardInteractable.via;
            }
            else if (hovered.hasBoardLocationEntity && hovered.hasReachableVia)
            {
                newPath = hovered.reachableVia.smoothedOnTargetPath;
            }

            if (newPath != null)
            {
                newPath = new[]{hero.boardLocation.location}.Concat(newPath).ToArray();
            }
        }
        else
        {
            newPath = null;
        }

        // Redraws when exactly one of the two paths is null, or when both exist but differ in
        // length or in any element by structural equality.
        if (newPath == null != (this._pathLocations == null) || (newPath != null && this._pathLocations != null && (newPath.Length != this._pathLocations.Length || !((System.Collections.IStructuralEquatable) newPath).Equals(this._pathLocations, System.Collections.StructuralComparisons.StructuralEqualityComparer))))
        {
            // Update only queues the redraw, so _Draw sees the path assigned on the next line.
            this.Update();
            this._pathLocations = newPath;
        }
    }

    public override void _Draw()
    {
        if (this._pathLocations != null && this._pathLocations.Length > 1)
        {
            var spacing = Invariants.PixelartScale * 16;
            // Window(2) yields each pair of consecutive locations, one segment per pair.
            foreach (var window in this._pathLocations.Window(2))
            {
                var start = window.First().CalculateBoardPositionScreen();
                var end = window.Last().CalculateBoardPositionScreen();
                var distance = start.DistanceTo(end);
                // The first segment starts half a card plus margin away from the hero, so no dots
                // sit on the hero's card.
                if (window.First() == this._pathLocations.First())
                {
                    start += (end-start).Normalized() * (Invariants.CardSizeScreen+Invariants.CardMarginScreen)/2;
                    distance = start.DistanceTo(end);
                }

                // e.g. PixelartScale 2 gives 32-pixel spacing, so a 100-pixel segment gets 4 dots
                // at 0, 1/3, 2/3 and the end.
                var amount = Mathf.CeilToInt(distance / spacing);

                int i = 0;

                for (; i < amount; ++i)
                {
                    // With amount equal to 1 the single dot is placed at the segment end.
                    var p = start.LinearInterpolate(end, amount > 1 ? i/(float)(amount-1) : 1f);
                    // Only the last dot of the final segment uses the 32×32 footsteps texture; the
                    // others use the 7×7 dot, each centred on its point and snapped to the pixel
                    // grid.
                    if (i == amount-1 && window.Last() == this._pathLocations.Last())
                    {
                        DrawSetTransform((p - new Vector2(32, 32) / 2 * Invariants.PixelartScale).RoundToPixelGrid(1), 0, Vector2.One * Invariants.PixelartScale);
                        this.DrawTexture(this.dotLargeTexture, Vector2.Zero);
                    }
                    else
                    {
                        DrawSetTransform((p - new Vector2(7, 7) / 2 * Invariants.PixelartScale).RoundToPixelGrid(1), 0, Vector2.One * Invariants.PixelartScale);
                        this.DrawTexture(this.dotTexture, Vector2.Zero);
                    }

                }


            }


        }
    }
}
