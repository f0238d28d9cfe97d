/*
 * A one-phase boss whose only enemy-turn behavior is a single attack on the hero. It attacks only
 * when the hero stands on an orthogonally adjacent tile and can be targeted by monsters. The
 * greeting, defeat, retreat, phase-advance and added-monster hooks all yield nothing. Difficulty
 * and loop scaling raise attack faster than defense.
 */
using System.Collections.Generic;
using Action;
using Base.Board;
using Base.Card;
using Core.Action;

namespace CardStuff.Card
{
    /// <summary>
    /// The paltry tower's boss: a plain boss with one phase that strikes a hero standing next to
    /// it.
    /// </summary>
    public class OrokCardBehavior : BasicBossCardBehavior
    {
        /// <summary>
        /// Readable without an instance, and NumPhases returns the same value.
        /// </summary>
        public const int NumPhasesStatic = 1;

        public OrokCardBehavior() : base(20, 4)
        {
        }

        public override int NumPhases => NumPhasesStatic;

        protected override IEnumerable<IActionData> OnActiveEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Both conditions must hold; otherwise the iterator yields nothing and the boss skips
            // its turn.
            if (BoardUtils.Are4Neighbors(card.boardLocation.location, hero.boardLocation.location) && Core.Service.CombatService.CanHeroBeTargetedByMonster(hero))
            {
                // The attack value comes from the inherited CalculateFinalAttackValue, and the
                // attack and projectile types come from inherited properties.
                yield return new EnemyAttackAction(CalculateFinalAttackValue(card), card.iD.value, hero.iD.value, AttackType, ProjectileType);
            }
        }

        protected override IEnumerable<IActionData> OnGreetHero(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        protected override IEnumerable<IActionData> OnDefeated(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public override IEnumerable<IActionData> OnHeroRetreat(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        /// <summary>
        /// Difficulty raises attack only: a base of 4 at strength 2 gives 6, while defense stays at
        /// its base.
        /// </summary>
        protected override int ModifyBossAttackBasedOnDifficulty(int @base, int bossStrength) => @base + bossStrength;
        protected override int ModifyBossDefenseBasedOnDifficulty(int @base, int bossStrength) => @base;
        /// <summary>
        /// Each loop adds 2 attack and 1 defense: at loop 3 a base attack of 4 becomes 10 and a
        /// base defense of 2 becomes 5.
        /// </summary>
        protected override int ModifyBossAttackBasedOnLoop(int @base, int loop) => @base + loop * 2;
        protected override int ModifyBossDefenseBasedOnLoop(int @base, int loop) => @base + loop;

        protected override IEnumerable<IActionData> OnAdvancedPhase(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        /// <summary>
        /// No monsters join in any phase.
        /// </summary>
        protected override IEnumerable<CardDataID> AddedMonstersForPhase(int targetPhase, IGameOrSimContext context)
        {
            yield break;
        }
    }
}
