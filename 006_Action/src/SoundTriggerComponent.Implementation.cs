/*
 * Sound cues, each a name with a pitch that defaults to 1, collected in a set on the single Game
 * entity that owns it, which raises self events.
 */
using System.Collections.Generic;
using Godot;
using Entitas.CodeGeneration.Attributes;

public struct SoundTrigger {
    public string Name;
    public float Pitch;

    public SoundTrigger(string name, float pitch = 1f) {
        this.Name = name;
        this.Pitch = pitch;
    }
}

[Event(EventTarget.Self)]
[Game]
[Unique]
public class SoundTriggerComponent : Entitas.IComponent {
    public ISet<SoundTrigger> triggers = new HashSet<SoundTrigger>();

}
