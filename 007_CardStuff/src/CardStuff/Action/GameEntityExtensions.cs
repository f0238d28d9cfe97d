/*
 * Adds an animation trigger to an entity, creating the component on first use and otherwise
 * replacing it with a new set that holds the old triggers plus this one.
 */
using MoreLinq;

namespace CardStuff.Action
{
  public static class GameEntityExtensions
  {
    public static void AppendAnimationTrigger(this GameEntity e, AnimationTrigger t)
    {
      if(!e.hasAnimationTrigger)
      {
        e.AddAnimationTrigger(new[] { t }.ToHashSet());
        return;
      }
      
      e.ReplaceAnimationTrigger(e.animationTrigger.triggers.Append(t).ToHashSet());
    }
  }
}
