/*
 * Checks that the generated event systems deliver component changes to listeners registered on
 * entities. A health listener hears only changes on its own entity, while an any-room-cleared
 * listener hears them on every entity; each Execute delivers the changes made since the previous
 * call.
 */
using System.Collections.Generic;
using Xunit;

namespace CardStuff.Tests.Actions
{
    public class EventSystemTests
    {
        class Listener : IGameHealthListener, IGameAnyRoomClearedListener
        {
            public readonly List<string> Calls = new List<string>();
            public void OnHealth(GameEntity entity, int value, int max) => Calls.Add($"health {entity.iD.value} {value}/{max}");
            public void OnAnyRoomCleared(GameEntity entity, int room) => Calls.Add($"cleared {entity.iD.value} {room}");
        }

        [Fact]
        public void EventSystemsReachTheirListeners()
        {
            var contexts = new Contexts();
            var systems = new GameEventSystems(contexts);
            var listener = new Listener();
            var hero = contexts.game.CreateEntity();
            hero.AddID(new EntityID(1));
            var other = contexts.game.CreateEntity();
            other.AddID(new EntityID(2));
            hero.AddGameHealthListener(listener);
            hero.AddGameAnyRoomClearedListener(listener);

            // Only the hero's health reaches the listener and other's is ignored, but other's
            // room-cleared event is reported because that listener is an any-listener.
            hero.AddHealth(3, 5);
            other.AddHealth(1, 1);
            other.AddRoomCleared(4);
            systems.Execute();
            Assert.Equal(new[] { "health 1 3/5", "cleared 2 4" }, listener.Calls);

            // Once the listener is removed, the health replacement below goes unreported and the
            // count stays at 2.
            hero.RemoveGameHealthListener(listener);
            Assert.False(hero.hasGameHealthListener);
            hero.ReplaceHealth(2, 5);
            systems.Execute();
            Assert.Equal(2, listener.Calls.Count);
        }
    }
}
