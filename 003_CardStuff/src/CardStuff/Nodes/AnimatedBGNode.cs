/*
 * Drives a shader background each frame: it passes the seconds elapsed since the engine started,
 * and a scale one below the pixel-art scale with a floor of 1.
 */
using System;
using Base.Utils;
using Godot;

namespace CardStuff.Nodes {
    public class AnimatedBGNode : Control {
        public override void _Ready() {
        }

        public override void _Process(float delta) {
            ((ShaderMaterial)Material).SetShaderParam("time", (float)OS.GetTicksMsec() / 1000);
            ((ShaderMaterial)Material).SetShaderParam("scale", Math.Max(1, Invariants.PixelartScale - 1));
        }
    }
}
