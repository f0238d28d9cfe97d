/*
 * Turns queued mouse events from UI nodes into hover and press flags on game entities. Events can
 * be queued with QueueMouseInputEvent at any time but only take effect in Execute, in arrival
 * order. Hover and press each act as a single-holder flag: entering or clicking an entity first
 * clears the flag on whichever entity holds it. Cleanup then clears every press flag, so a click
 * is visible to other systems for one cycle only.
 */
using CardStuff.System;
using Entitas;
using System;
using Base.Board;
using System.Collections.Generic;

namespace Core.System.Input
{
    public class UIInputSystem : IExecuteSystem, ICleanupSystem
    {
        private readonly Contexts contexts;
        private readonly IGroup<GameEntity> inputs;
        private readonly Queue<IMyInputEvent> inputMouseEventQueue = new Queue<IMyInputEvent>();

        public UIInputSystem(Contexts contexts)
        {
            this.contexts = contexts;
            // This group is used only by Cleanup, to find every entity still marked as pressed.
            inputs = contexts.game.GetGroup(GameMatcher
                .AnyOf(GameMatcher.UITouchPressed)
            );
        }

        public void Execute()
        {
            while (inputMouseEventQueue.Count > 0)
            {
                var inputEvent = inputMouseEventQueue.Dequeue();
                switch (inputEvent)
                {
                    case MyMouseEnteredEvent mouseEvent:
                        // Clearing the previous holder first keeps at most one hovered entity,
                        // which the unique hovered-entity accessor depends on.
                        if (contexts.game.isUIMouseHovered) contexts.game.uIMouseHoveredEntity.isUIMouseHovered = false;
                        mouseEvent.entity.isUIMouseHovered = true;

                        break;
                    case MyMouseExitedEvent mouseEvent:
                        // Only the exited entity is cleared. If a later enter already moved hover
                        // to another entity, that entity keeps it.
                        mouseEvent.entity.isUIMouseHovered = false;

                        break;
                    case MyMouseClickedEvent mouseEvent:
                        if (contexts.game.isUITouchPressed) contexts.game.uITouchPressedEntity.isUITouchPressed = false;
                        mouseEvent.entity.isUITouchPressed = true;

                        break;
                    default:
                        // Any other event type throws, and the events behind it stay in the queue.
                        throw new Exception("Unknown IMyMouseEvent");
                }
            }
        }

        public void Cleanup()
        {
            foreach (var entity in inputs.GetEntities())
            {
                entity.isUITouchPressed = false;
            }
        }

        internal void QueueMouseInputEvent(IMyInputEvent inputEvent)
        {
            inputMouseEventQueue.Enqueue(inputEvent);
        }
    }

    public class MyMouseEnteredEvent : IMyInputEvent
    {
        public readonly GameEntity entity;

        public MyMouseEnteredEvent(GameEntity entity)
        {
            this.entity = entity;
        }
    }

    public class MyMouseExitedEvent : IMyInputEvent
    {
        public readonly GameEntity entity;

        public MyMouseExitedEvent(GameEntity entity)
        {
            this.entity = entity;
        }
    }
}
