/*
 * Caches the hero's defense, board location and health for code that reads them outside the entity
 * system. Process must be called repeatedly until the hero entity exists; it then registers this
 * object as a listener once and reads current values, after which the listener callbacks keep the
 * cache up to date.
 */
using Base.Utils;
using CardStuff.Utils;
using Core.Card;
using Entitas;
using Base.Board;
using Base.Card;

namespace CardStuff.Utils
{
    public class HeroObserver : IGameDefenseValueListener, IGameBoardLocationListener, IGameHealthListener
    {
        public bool IsActive { get; private set; } = false;
        public int DefenseValue { get; private set; } = 0;
        public BoardLocation Location { get; private set; }
        public int Health { get; private set; } = 0;

        public void Process(GameContext context)
        {
            // IsActive is never reset, so only the first hero entity seen is ever subscribed.
            if (!IsActive && context.heroEntity != null)
            {
                context.heroEntity.AddGameDefenseValueListener(this);
                context.heroEntity.AddGameBoardLocationListener(this);
                context.heroEntity.AddGameHealthListener(this);
                // Each value is read only if its component is present; absent ones keep their
                // defaults until a listener call.
                if(context.heroEntity.hasDefenseValue)
                    DefenseValue = context.heroEntity.defenseValue.value;
                if(context.heroEntity.hasBoardLocation)
                    Location = context.heroEntity.boardLocation.location;
                if(context.heroEntity.hasHealth)
                    Health = context.heroEntity.health.value;
                IsActive = true;
            }
        }

        public void OnDefenseValue(GameEntity entity, int value)
        {
            DefenseValue = value;
        }

        public void OnBoardLocation(GameEntity entity, BoardLocation location)
        {
            Location = location;
        }

        /// <summary>
        /// The max value is passed in but not stored.
        /// </summary>
        public void OnHealth(GameEntity entity, int value, int max)
        {
            Health = value;
        }
    }
}
