using CardStuff.Utils;
using Core.Service;
using Entitas;

namespace CardStuff.System
{
    /// <summary>
    /// Keeps the attack and defense values of the hero's gear, the hero and the monsters current
    /// every tick.
    /// </summary>
    public class WeaponAndArmorSystem : IExecuteSystem
    {
        private readonly GameContext context;
        private readonly IGameState gameState;

        public WeaponAndArmorSystem(Contexts contexts, IGameState gameState)
        {
            context = contexts.game;
            this.gameState = gameState;
        }

        public void Execute()
        {
            if (context.heroEntity == null) return;
            CombatService.RecalculateAttackAndDefenseValues(context);
            CombatService.RecalculateEnemyDefenseAndAttack(context);
            CombatService.RecalculateBossImmunity(context, gameState);
        }
    }
}
