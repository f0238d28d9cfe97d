/*
 * Sound requests held in a set on a single unique entity, so equal name and pitch pairs collapse
 * into one entry.
 */
using System.Collections.Generic;
using Entitas;
using Entitas.CodeGeneration.Attributes;

public struct SoundTrigger {
    public string Name;
    public float Pitch;

    public SoundTrigger(string name, float pitch = 1f) {
        Name = name;
        Pitch = pitch;
    }
}

[Game]
[Unique]
[Event(EventTarget.Any)]
public class SoundTriggerComponent : IComponent {
    public ISet<SoundTrigger> triggers = new HashSet<SoundTrigger>();
}
