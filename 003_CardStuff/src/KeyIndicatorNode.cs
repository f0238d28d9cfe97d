/*
 * Shows the key count on a nine-patch panel and pulses it when the number changes. Set updates the
 * label and restarts a timer. _Process eases the scale from 1.5 back to 1 over 0.7 s, and reruns
 * UpdateVariants once whenever a hash of the layout inputs changes.
 */
using Godot;
using Base.Utils;
using Entitas;
using Base.Board;
using Base.MyFont;
using CardStuff.Nodes;

[Tool]
public class KeyIndicatorNode : Control
{
    /// <summary>
    /// 999 keeps the first frames out of the 0.7 s pulse window.
    /// </summary>
    private float latestChangeTime = 999f;
    private int latestNum = -1;

    private Label numLabel;
    private ScalableNinepatchWrapperNode ninePatchWrapper;
    private int invariantHash = 0;
    [Export] public int EditorScale = 1;
    public override void _Ready()
    {
        this.numLabel = this.GetNode<Label>("%NumKeys");
        this.ninePatchWrapper = this.GetNode<ScalableNinepatchWrapperNode>("%NinePatchWrapper");
        this.UpdateVariants(1);
    }

    public override void _Process(float delta)
    {

        this.latestChangeTime += (float)delta;
        float scale = 1;
        float watchTime = 0.7f;
        // Starts at 1.5 and eases out to 1; e.g. 0.35 s gives ratio 0.5 and a scale between the
        // two.
        if (this.latestChangeTime < watchTime)
        {
            var ltRatio = this.latestChangeTime / watchTime;
            scale = 1.5f - EasingFunction.EaseOutQuad(0, 1, ltRatio) * 0.5f;
        }
        // The layout reruns once per change of Invariants.Hash, EditorScale or the pulse scale.
        int hash = System.HashCode.Combine(Invariants.Hash, scale, this.EditorScale);
        if (this.invariantHash != hash)
        {
            this.UpdateVariants(scale);
            this.invariantHash = hash;
        }
    }

    private void UpdateVariants(float scale)
    {
        // e.g. PixelartScale 2 gives a 62×44 panel, with the pivot centred so the pulse grows it
        // around the middle.
        var size = new Vector2(31 * Invariants.PixelartScale * this.EditorScale, 22 * Invariants.PixelartScale * this.EditorScale);
        this.RectMinSize = size;
        this.RectSize = size;
        this.RectPivotOffset = this.RectSize / 2;
        this.RectScale = new Vector2(scale, scale);
        this.ninePatchWrapper.ScaleFactor = Invariants.PixelartScale * this.EditorScale;

        // The label collapses to its new text's minimum size, then sits 21 scaled pixels left of
        // the parent's right edge, vertically centred.
        this.numLabel.RectSize = new Vector2(0, 0);
        FontUtils.Scale(this.numLabel, Invariants.PixelartScale * this.EditorScale);
        this.numLabel.RectPosition = new Vector2(
            this.numLabel.GetParent<Control>().RectSize.x - this.numLabel.RectSize.x - 21 * Invariants.PixelartScale * this.EditorScale,
            (this.numLabel.GetParent<Control>().RectSize/2 - this.numLabel.RectSize/2).y + Invariants.PixelartScale);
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
