/*
 * Shows a room-choice popup once for each entity in the ChooseRoom group, using the base class's
 * one-time trigger. The popup gets the game context, the hero and the entity's choices. When the
 * player picks a room, the result is stored on that same entity and the popup is torn down.
 */
using System.Linq;
using Base.Board;
using Godot;
using PackedScene = Godot.PackedScene;

namespace Core.System
{
    public class ChooseRoomSystem : BaseEntityEventTriggerSystem
    {
        private readonly PackedScene scene;
        private readonly Control parent;
        private readonly Contexts contexts;

        public ChooseRoomSystem(PackedScene scene, Control parent, Contexts contexts)
        {
            this.scene = scene;
            this.parent = parent;
            this.contexts = contexts;
        }

        protected override IGameOrSimEntity EventEntityFilter()
        {
            // Only the first entity in the group counts. While the group is empty, this returns
            // null and the base class forgets which entities already fired.
            return contexts.game.GetGroup(GameMatcher.ChooseRoom).AsEnumerable().FirstOrDefault();
        }

        protected override void Trigger(IGameOrSimEntity eventEntity)
        {
            var popup = scene.Instance<IngameChooseRoomPopupScene>();
            parent.AddChild(popup);
            popup.Link(contexts.game, contexts.game.heroEntity, eventEntity.chooseRoom.choices
                , (RoomChoiceData chosen) =>
                {
                    // The choice is written back before the popup is removed, so systems that read
                    // ChosenRoom see it on their next pass.
                    eventEntity.AddChosenRoom(chosen);
                    popup.Hide();
                    popup.Unlink();
                    parent.RemoveChild(popup);
                    popup.QueueFree();
                });
            popup.Show();
            popup.GrabFocus();
        }
    }
}
