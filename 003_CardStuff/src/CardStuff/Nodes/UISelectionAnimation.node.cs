/*
 * Scales the four corner particle emitters to PixelartScale and restarts them, then frees the node
 * once %TL stops emitting, so %TL alone decides when all four are removed.
 */
using System.Linq;
using Godot;

namespace CardStuff.Nodes
{
    public class UISelectionAnimationNode : Control
    {
        public override void _Ready()
        {
            foreach (var child in new string[]{"%TL", "%TR", "%BL", "%BR"}.Select(s => GetNode<CPUParticles2D>(s)))
            {
                child.ScaleAmount = global::Base.Utils.Invariants.PixelartScale;
                child.Restart();
            }
        }

        public override void _Process(float delta)
        {

            if (!GetNode<CPUParticles2D>("%TL").Emitting)
            {
                QueueFree();
            }
        }
    }
}
