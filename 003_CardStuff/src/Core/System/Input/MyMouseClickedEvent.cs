
/*
 * Input event holding one GameEntity reference, fixed once at construction.
 */
namespace Core.System.Input
{
    public class MyMouseClickedEvent : IMyInputEvent
    {
        public readonly GameEntity entity;
        public MyMouseClickedEvent(GameEntity entity)
        {
            this.entity = entity;
        }
    }
}
