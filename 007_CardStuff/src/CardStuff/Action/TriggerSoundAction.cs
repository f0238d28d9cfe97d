/*
 * Queues a sound trigger on the game context and finishes in the same step; in a simulation
 * context nothing is queued.
 */
using Action;
using CardStuff;
using Core.Action;
using MoreLinq;

namespace CardStuff.Action
{
  public class TriggerSoundAction: IActionData
  {
    private readonly SoundTrigger st;

    public TriggerSoundAction(SoundTrigger st)
    {
      this.st = st;
    }
    
    public TriggerSoundAction(string name)
    {
      this.st = new SoundTrigger(name, 1f);
    }
    
    public IActionResult Act(ActionExecutionContext context, object payload)
    {
      if (context.GameOrSimContext is GameContext gameContext)
      {
        // The first trigger creates the component; later ones replace it with a new set holding
        // the old triggers plus this one.
        if(!gameContext.hasSoundTrigger)
          gameContext.SetSoundTrigger(new []{st}.ToHashSet());
        else
          gameContext.ReplaceSoundTrigger(gameContext.soundTrigger.triggers.Append(st).ToHashSet());
      }
      
      return ActionResultFinished.Simple;
    }
  }
}
