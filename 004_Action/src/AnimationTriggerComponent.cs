/*
 * Animation requests kept as a set per entity. As a struct, two triggers with the same ID and
 * equal Parameters count as one set entry.
 */
using System.Collections.Generic;
using Entitas;
using Entitas.CodeGeneration.Attributes;

public struct AnimationTrigger {
    public readonly string AnimationID;
    public readonly IDictionary<string, object> Parameters;

    public AnimationTrigger(string animationID, IDictionary<string, object> parameters = null) {
        AnimationID = animationID;
        Parameters = parameters;
    }
}

[Game]
[Event(EventTarget.Any)]
[Event(EventTarget.Self)]
public class AnimationTriggerComponent : IComponent {
    public ISet<AnimationTrigger> triggers = new HashSet<AnimationTrigger>();
}
