/*
 * Marker action that yields nothing when run; TryToTriggerPoisonAction queues it once after a tick
 * in which any card was poisoned.
 */
using System.Collections.Generic;
using Action;
using CardStuff.Action;
using CardStuff.Utils;
using Core.Card;
using Godot;

namespace Core.Action
{
    public class PoisonTriggeredPlaceholderAction : SimpleAction
    {
         public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }
}
