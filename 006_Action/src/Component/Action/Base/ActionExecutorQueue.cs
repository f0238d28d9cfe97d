/*
 * Holds a stack of action sequences and hands out their actions one at a time, always draining the
 * most recently prepended sequence first.
 */
using System.Collections.Generic;

namespace Component.Action.Base
{
    public class ActionExecutorQueue
    {
        LinkedList<IEnumerator<global::Action.IActionData>> queue = new LinkedList<IEnumerator<global::Action.IActionData>>();

        /// <summary>
        /// Only the enumerator is stored, so a lazy sequence is read as GetNext pulls from it.
        /// </summary>
        public void Prepend(IEnumerable<global::Action.IActionData> actions)
        {
            queue.AddFirst(actions.GetEnumerator());
        }

        /// <summary>
        /// Example: Prepend [a, b] then Prepend [c] gives c, a, b, then null; a null element inside
        /// a sequence is also returned as null.
        /// </summary>
        public global::Action.IActionData GetNext()
        {
            while (true)
            {
                if (queue.Count == 0)
                    return null;

                var top = queue.First.Value;
                    
                if (top.MoveNext())
                    return top.Current;
                    
                queue.RemoveFirst();
            }
        }
    }
}
