/*
 * Particle emitter that frees itself on the first frame it is not emitting.
 */
using Godot;

namespace CardStuff.Nodes {
  public class OneShotParticlesNode : CPUParticles2D {
    public override void _Ready() { }

    public override void _Process(float delta) {
      if (!Emitting) {
        QueueFree();
      }
    }
  }
}
