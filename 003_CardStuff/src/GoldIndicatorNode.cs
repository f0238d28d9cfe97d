/*
 * Shows the gold count on a nine-patch panel and pulses it when the number changes. Set updates
 * the label and restarts the change timer, and _Process turns that timer into a scale. Whenever a
 * hash of the layout inputs changes, _Process reruns UpdateVariants for two frames. UpdateVariants
 * sizes the panel and label by the pixel-art factor and raises the z index while the panel is
 * enlarged.
 */
using Godot;
using Base.Utils;
using Entitas;
using Base.Board;
using Base.MyFont;
using CardStuff.Nodes;

[Tool]
public class GoldIndicatorNode : Control
{
    /// <summary>
    /// Starts far past the 0.8 s window, so nothing pulses before the first change.
    /// </summary>
    private float latestChangeTime = 999f;
    /// <summary>
    /// -1 marks "no value yet", so the first Set shows the number without a pulse.
    /// </summary>
    private int latestNum = -1;

    private Label numLabel;
    private ScalableNinepatchWrapperNode ninePatchWrapper;
    private int invariantHash = 0;
    private int numInvariantUpdates = 0;

    [Export] public int EditorScale = 1;
    public override void _Ready()
    {
        this.numLabel = this.GetNode<Label>("%NumGold");
        this.ninePatchWrapper = this.GetNode<ScalableNinepatchWrapperNode>("%NinePatchWrapper");
        this.UpdateVariants(1);
    }


    public override void _Process(float delta)
    {

        this.latestChangeTime += (float)delta;
        float scale = 1;
        float watchTime = 0.8f;
        float fadeoutThreshold = 0.1f;
        // Over 0.8 s, the first 10 percent (0.08 s) grows the scale from 1 to 1.5 and the
        // remaining 90 percent eases it back to 1; e.g. 0.44 s gives ratio 0.55, halfway through
        // the shrink.
        if (this.latestChangeTime < watchTime)
        {
            var ltRatio = this.latestChangeTime / watchTime;
            if (ltRatio < fadeoutThreshold)
            {
                scale = 1 + EasingFunction.EaseOutCubic(0, 1, ltRatio / fadeoutThreshold) * 0.5f;
            }
            else
            {
                scale = 1.5f - EasingFunction.EaseInOutCubic(0, 1, (ltRatio - fadeoutThreshold)/(1-fadeoutThreshold)) * 0.5f;
            }
        }
        // The scale changes every frame during a pulse, so the layout reruns each frame;
        // afterwards the hash settles and the updates stop.
        int hash = System.HashCode.Combine(Invariants.Hash, scale, this.EditorScale, this.latestNum);
        if (this.invariantHash != hash)
        {
            // Two passes, one on this frame and one on the next.
            this.numInvariantUpdates = 2;
            this.invariantHash = hash;
        }

        if (numInvariantUpdates > 0)
        {
            this.UpdateVariants(scale);
            this.numInvariantUpdates -= 1;
        }
    }

    private void UpdateVariants(float scale)
    {
        // e.g. PixelartScale 2 and EditorScale 1 give a 94×50 panel; the pivot at its centre makes
        // RectScale grow it around the middle.
        var size = new Vector2(47 * Invariants.PixelartScale * this.EditorScale, 25 * Invariants.PixelartScale * this.EditorScale);
        this.RectMinSize = size;
        this.RectSize = size;
        this.RectPivotOffset = this.RectSize / 2;
        this.RectScale = new Vector2(scale, scale);
        this.ninePatchWrapper.ScaleFactor = Invariants.PixelartScale * this.EditorScale;

        // Resetting to zero lets the label shrink to the minimum size of its new text. It is then
        // placed 27 scaled pixels left of the parent's right edge, vertically centred and one
        // PixelartScale lower.
        this.numLabel.RectSize = new Vector2(0, 0);
        FontUtils.Scale(this.numLabel, Invariants.PixelartScale * this.EditorScale);
        this.numLabel.RectPosition = new Vector2(
            this.numLabel.GetParent<Control>().RectSize.x - this.numLabel.RectSize.x - 27 * Invariants.PixelartScale * this.EditorScale,
            (this.numLabel.GetParent<Control>().RectSize/2 - this.numLabel.RectSize/2).y + Invariants.PixelartScale);

        // While the pulse enlarges the panel, it draws above items at z index 0.
        if (scale > 1)
        {
            Godot.VisualServer.CanvasItemSetZIndex(this.GetCanvasItem(), 1);
        }
        else
        {
            Godot.VisualServer.CanvasItemSetZIndex(this.GetCanvasItem(), 0);
        }
    }
    public void Set(int n)
    {
        if (n != this.latestNum)
        {
            this.numLabel.Text = $"{n}";
            if (latestNum != -1)
            {
                this.latestChangeTime = 0;
            }
            this.latestNum = n;
        }
    }
}
