/*
 * Draws a dotted trail along a Path2D curve, optionally only up to the offset a PathFollow2D has
 * reached, so the trail grows as the follower advances. _Ready resolves the exported node paths
 * and sizes the control to the curve. _Process requests a redraw when the follower moves, or on
 * every frame in the editor, and _Draw places the dots.
 */
using System.Linq;
using Godot;

namespace CardStuff.Nodes {
  [Tool]
  public class MapPathNode : Control {
    [Export]
    public Color Color;

    [Export]
    protected Texture DotTexture;

    [Export]
    protected Vector2 DotOffset;

    [Export]
    private NodePath PathNode;
    private Path2D path;

    [Export]
    private NodePath PathFollowNode;
    private PathFollow2D pathFollow;

    private float renderedPathOffset;

    public override void _Ready() {
      if (PathNode != null) {
        path = GetNode<Path2D>(PathNode);
      }

      if (PathFollowNode != null) {
        pathFollow = GetNode<PathFollow2D>(PathFollowNode);
      }

      if (path != null) {
        float left = float.MaxValue;
        float right = float.MinValue;
        float top = float.MaxValue;
        float bottom = float.MinValue;
        foreach (Vector2 point in Enumerable.Range(0, path.Curve.GetPointCount()).Select(i => path.Curve.GetPointPosition(i))) {
          left = Mathf.Min(left, point.x);
          right = Mathf.Max(right, point.x);
          top = Mathf.Min(top, point.y);
          bottom = Mathf.Max(bottom, point.y);
        }

        this.RectPosition = new Vector2(0, 0);
        // The size spans from the origin to the largest x and y of the curve points.
        this.RectSize = new Vector2(right - 0, bottom - 0);
      }
    }

    public override void _Process(float delta) {
      if (Engine.EditorHint || (pathFollow != null && pathFollow.Offset != renderedPathOffset)) {
        Update();
        if (pathFollow != null) {
          renderedPathOffset = pathFollow.Offset;
        }
      }
    }

    public override void _Draw() {
      if (DotTexture != null && path != null) {
        int pixelart = 8;

        global::System.Collections.Generic.HashSet<int> renderedPositions = new global::System.Collections.Generic.HashSet<int>();
        int i = 0;

        float maxOffset = float.MaxValue;
        if (pathFollow != null) {
          maxOffset = pathFollow.Offset;
        }

        foreach (Vector2 point in path.Curve.GetBakedPoints()) {
          // Baked points come in path order, so the first one past the follower's offset ends the
          // trail; with no follower the whole curve is drawn.
          if (path.Curve.GetClosestOffset(point) > maxOffset) {
            break;
          }

          int x = Mathf.RoundToInt(point.x / pixelart) * pixelart;
          int y = Mathf.RoundToInt(point.y / pixelart) * pixelart;
          // Points are snapped to an 8-pixel grid and keyed by x + y × 1000; for example, (13, 21)
          // snaps to (16, 24) with key 24016.
          int hash = x + y * 1000;

          if (!renderedPositions.Contains(hash)) {
            // Only every second newly reached grid cell gets a dot, which spaces the dots out;
            // repeated cells neither draw nor advance the count.
            if (i % 2 == 0) {
              DrawSetTransform(new Vector2(x, y) - new Vector2(2, 2) - RectPosition + DotOffset, 0, Vector2.One);
              DrawTexture(DotTexture, new Vector2(0, 0), Color);
            }
            i += 1;
          }
          renderedPositions.Add(hash);
        }
      }
    }
  }
}
