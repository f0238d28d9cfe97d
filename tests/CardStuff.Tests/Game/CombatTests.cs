/*
 * World gathers the helpers the game tests share. NewGame makes a context with its ID creator set
 * up and tick 0, and Entity makes a bare card with full health. Hero and Monster add a knight at
 * (1,1) and a flipped enemy rat on the board, and Run plays actions to completion. CombatTests
 * then checks single actions: a weapon hit, armor absorbing damage, poison stacking, capped
 * healing and a push into another card.
 */
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using Core.Action;
using Core.Card;
using Xunit;

namespace CardStuff.Tests.Game
{
    static class World
    {
        public static GameContext NewGame()
        {
            var game = new Contexts().game;
            ContextIDCreator<GameEntity, GameContext>.Setup(game);
            game.SetIngameTick(0);
            return game;
        }

        public static IGameOrSimEntity Entity(IGameOrSimContext context, string cardID, int health)
        {
            var e = context._CreateEntity();
            e.AddCard(new CardDataID(cardID));
            e.AddHealth(health, health);
            // Only game entities get position, scale and rotation, placed at (-100,-100); an
            // entity from a sim context comes back with card and health only.
            if (e is GameEntity g)
            {
                g.AddPosition(new Godot.Vector2(-100, -100));
                g.AddScale(1);
                g.AddRotation(Godot.Quat.Identity);
            }
            return e;
        }

        public static IGameOrSimEntity Hero(IGameOrSimContext context, int health, int attack = 0)
        {
            // Every hero is a knight at (1,1), and its attack defaults to 0 close range.
            var hero = Entity(context, "knight", health);
            hero.isHero = true;
            hero.AddAttackValue(attack, AttackType.CloseRange, false, false);
            hero.AddBoardLocation(BoardLocation.Create(1, 1));
            return hero;
        }

        /// <summary>
        /// The defaults put the rat at (1,2), one column over from the hero.
        /// </summary>
        public static IGameOrSimEntity Monster(IGameOrSimContext context, int health, int row = 1, int col = 2)
        {
            var m = Entity(context, "rat", health);
            m.isEnemy = true;
            m.isCardFlipped = true;
            m.AddCardArea(CardArea.Board);
            m.AddBoardLocation(BoardLocation.Create(row, col));
            return m;
        }

        /// <summary>
        /// Wraps the actions in one SequenceAction on the Game queue and calls Exec until it
        /// returns true. Between calls it advances the ingame tick, sets every card move fraction
        /// to 1 and removes every projectile, so card moves count as finished and nothing is left
        /// in flight. The cast means the context must be a GameContext whenever the first Exec call
        /// does not finish.
        /// </summary>
        public static void Run(IGameOrSimContext context, params IActionData[] actions)
        {
            var executor = new ActionExecutor(new ActionExecutorStreamData(new SequenceAction(actions),
                new ActionExecutionContext(context, ActionQueueName.Game)), _ => false);
            for (var tick = 1; !executor.Exec(); tick++)
            {
                // Fails the test if the actions have not finished by tick 2000, so a stuck action
                // cannot loop forever.
                Assert.True(tick < 2000);
                var game = (GameContext)context;
                game.ReplaceIngameTick(tick);
                foreach (var e in game.GetEntities().Where(e => e.hasCardMove))
                    e.ReplaceCardMoveFraction(1);
                foreach (var e in game.GetEntities().Where(e => e.hasProjectile))
                    e.RemoveProjectile();
            }
        }
    }

    [Collection("ContextIDCreator")]
    public class CombatTests
    {
        [Fact]
        public void HeroWeaponAttackHurtsTheMonster()
        {
            var game = World.NewGame();
            var hero = World.Hero(game, 10, attack: 3);
            var monster = World.Monster(game, 5);
            var knife = new KnifeCardBehavior();

            // The rat's 5 health less the hero's attack of 3 leaves 2; the hero entity is passed
            // as the card as well.
            World.Run(game, knife.OnAttackHits(hero, hero, monster, game, AttackType.CloseRange).ToArray());

            Assert.Equal(2, monster.health.value);
        }

        [Fact]
        public void ArmourBlocksPartOfAnEnemyAttack()
        {
            var game = World.NewGame();
            var hero = World.Hero(game, 10);
            // Hero and armor card both carry a final defense of 2.
            hero.AddFinalDefenseValue(2);
            var armor = game.CreateCard(new CardDataID("bodyArmor"));
            armor.AddCardArea(CardArea.HeroGearArmor);
            armor.AddCardInPileIndex(0);
            armor.AddFinalDefenseValue(2);

            World.Run(game, new HurtTargetAction(hero.iD.value, 5, HurtSource.Enemy));

            // 5 damage less 2 blocked leaves the hero at 7 of 10, and the armor card takes a
            // defense modifier of -2.
            Assert.Equal(7, hero.health.value);
            Assert.Equal(-2, armor.defenseValueModifier.modifier);
        }

        [Fact]
        public void PoisonStacksOnMonsters()
        {
            var game = World.NewGame();
            var monster = World.Monster(game, 5);

            // Poison of 2 and then 1 adds up to 3.
            World.Run(game, new ApplyPoisonAction(monster.iD.value, 2), new ApplyPoisonAction(monster.iD.value, 1));

            Assert.Equal(3, monster.poison.value);
        }

        [Fact]
        public void HealingStopsAtMaxHealth()
        {
            var game = World.NewGame();
            var hero = World.Hero(game, 10);
            hero.ReplaceHealth(4, 10);

            // 4 + 3 gives 7; the next heal of 10 stops at the maximum of 10.
            World.Run(game, new HealTargetAction(hero.iD.value, 3, false));
            Assert.Equal(7, hero.health.value);

            World.Run(game, new HealTargetAction(hero.iD.value, 10, false));
            Assert.Equal(10, hero.health.value);
        }

        [Fact]
        public void PushSlidesTheCardUntilItHitsAnotherAndHurtsBoth()
        {
            var game = World.NewGame();
            World.Hero(game, 10);
            var pushed = World.Monster(game, 5, 2, 0);
            var wall = World.Monster(game, 5, 2, 4);
            // The wall card is switched to movingWallUp and made immune to falling.
            wall.ReplaceCard(new CardDataID("movingWallUp"));
            wall.hasImmunityToFalling = true;

            World.Run(game, new PushAction(pushed.iD.value, 2, BoardDirection.East));

            // The pushed rat slides from (2,0) to (2,3), stopping beside the wall at (2,4), and
            // both drop from 5 to 3 health.
            Assert.Equal(BoardLocation.Create(2, 3), pushed.boardLocation.location);
            Assert.Equal(BoardLocation.Create(2, 4), wall.boardLocation.location);
            Assert.Equal(3, pushed.health.value);
            Assert.Equal(3, wall.health.value);
        }
    }
}
