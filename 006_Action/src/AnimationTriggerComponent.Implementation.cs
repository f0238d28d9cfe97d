/*
 * A struct pairing an animation ID with optional parameters, and a Game-only component that keeps
 * a set of such triggers and raises events both for its own entity and for any listener.
 */
using System.Collections.Generic;
using System.Linq;
using Godot;
using Entitas.CodeGeneration.Attributes;

public struct AnimationTrigger {
    public readonly string AnimationID;
    public readonly IDictionary<string, object> Parameters;

    public AnimationTrigger(string animationID, IDictionary<string, object> parameters = null) {
        this.AnimationID = animationID;
        this.Parameters = parameters;
    }
}

[Event(EventTarget.Self)]
[Event(EventTarget.Any)]
[Game]
public class AnimationTriggerComponent : Entitas.IComponent {
    public ISet<AnimationTrigger> triggers = new HashSet<AnimationTrigger>();

}
