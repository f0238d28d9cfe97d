/*
 * Adds two particle effects to the base indicator, switched on and off through SetQuick and
 * SetSlow, and places and sizes them from bgSize. A change to Invariants.Hash, to either
 * particle's visibility or to tree visibility schedules the placement for two frames in a row.
 * Only particles that are emitting get placed.
 */
using System;
using Base.Card;
using Base.Utils;
using Godot;
using NodePath = Godot.NodePath;
using Vector2 = Godot.Vector2;

namespace CardStuff.Nodes
{
    public class SpellTargetIndicatorNode : DefaultIndicatorNode
    {
        private CPUParticles2D quickParticles;
        private CPUParticles2D slowParticles;

        private int invariantHash;
        private int numResizes;

        public override void _Ready()
        {
            base._Ready();
            quickParticles = GetNode<CPUParticles2D>("%QuickParticles");
            slowParticles = GetNode<CPUParticles2D>("%SlowParticles");
        }

        public void SetQuick(bool q)
        {
            // Only a real change of state writes the particles and animTime; a call with the
            // current state does nothing.
            if (q && !quickParticles.Emitting)
            {
                quickParticles.Emitting = true;
                quickParticles.Visible = true;
                animTime = animationDuration;
            }
            else if (!q && quickParticles.Emitting)
            {
                quickParticles.Emitting = false;
                quickParticles.Visible = false;
                animTime = animationDuration;
            }
        }

        public void SetSlow(bool s)
        {
            if (s && !slowParticles.Emitting)
            {
                slowParticles.Emitting = true;
                slowParticles.Visible = true;
                animTime = animationDuration;
            }
            else if (!s && slowParticles.Emitting)
            {
                slowParticles.Emitting = false;
                slowParticles.Visible = false;
                animTime = animationDuration;
            }
        }

        public override void _Process(float delta)
        {
            base._Process(delta);

            // The visibility flags are part of the hash, so turning particles on or showing the
            // node also triggers placement.
            int newHash = global::System.HashCode.Combine(Invariants.Hash, quickParticles.Visible, slowParticles.Visible,
                IsVisibleInTree());
            if (invariantHash != newHash)
            {
                numResizes = 2;
                invariantHash = newHash;
            }

            if (numResizes > 0)
            {
                if (quickParticles.Emitting)
                {
                    // Example: RectSize (100, 100) and bgSize (40, 60) put the quick particles at
                    // (35, 65) with radius 13.2 and initial velocity 40.
                    quickParticles.Position = RectSize / 2 + new Vector2(-bgSize.y / 4f, bgSize.y / 4f);
                    quickParticles.EmissionSphereRadius = bgSize.x * 0.33f;
                    quickParticles.InitialVelocity = bgSize.x * 1f;
                    quickParticles.ScaleAmount = Invariants.PixelartScale * CrispScale;
                }

                if (slowParticles.Emitting)
                {
                    // With the same sizes, the slow particles sit at (50, 42.5) with radius 20 and
                    // initial velocity 10.
                    slowParticles.Position = RectSize / 2 - new Vector2(0, bgSize.y / 8f);
                    slowParticles.EmissionSphereRadius = bgSize.x * 0.5f;
                    slowParticles.InitialVelocity = bgSize.x * 0.25f;
                    slowParticles.ScaleAmount = Invariants.PixelartScale * CrispScale;
                }

                numResizes--;
            }
        }
    }
}
