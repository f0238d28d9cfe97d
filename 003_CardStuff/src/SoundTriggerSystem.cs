using CardStuff.Utils;
using Entitas;

/// <summary>
/// Plays the sound cues gathered on the game context this tick, then clears them.
/// </summary>
public class SoundTriggerSystem : IExecuteSystem
{
    private readonly GameContext context;
    private readonly SoundManager soundManager;

    public SoundTriggerSystem(Contexts contexts, SoundManager soundManager)
    {
        context = contexts.game;
        this.soundManager = soundManager;
    }

    public void Execute()
    {
        if (!context.hasSoundTrigger) return;
        foreach (var trigger in context.soundTrigger.triggers)
        {
            soundManager.Play($"res://assets/Sounds/{trigger.Name}Enh.FG.mp3", trigger.Pitch);
        }
        context.RemoveSoundTrigger();
    }
}
