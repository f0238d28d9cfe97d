/*
 * Covers room layout for every tower and three presentation paths. The tower theory walks each
 * floor and room, checks that the offered room configs have the expected size, fills a fresh
 * context with each choice and counts props and barrels. The other tests step ProjectileSystem and
 * TelegraphedMoveIndicatorSystem by hand, and play one melee turn of a local rat behavior with 5
 * health and 3 attack.
 */
using System;
using System.Linq;
using Base.Board;
using Base.Card;
using Base.Utils;
using Core.Action;
using Core.Card;
using Core.System.Input;
using CardStuff.Utils;
using Godot;
using Xunit;

namespace CardStuff.Tests.Game
{
    [Collection("ContextIDCreator")]
    public class RoomAndAnimationTests
    {
        class Rat : BasicMonsterCardBehavior
        {
            protected override int BaseBaseHealth => 5;
            protected override int BaseBaseAttack => 3;
            protected override int BaseBaseDefense => 0;
        }

        [Theory]
        [InlineData("paltryTower")]
        [InlineData("gatheringTower")]
        [InlineData("cemeteryTower")]
        [InlineData("desertTower")]
        [InlineData("shiftingTower")]
        [InlineData("darkTower")]
        public void EveryRoomOfATowerIsLaidOutInItsSize(string tower)
        {
            for (var floor = 0; floor < DungeonRunBuilder.NumFloors(tower); floor++)
            {
                // Each floor gets its own run state with seed 5, so room counts, sizes and choices
                // come from that floor.
                var drs = new DungeonRunState("knight", 5, floor, 0, null, new DungeonRunStatsV1(), 0, 0, 30, 30,
                    new CardDataID[0], new CardDataID[0], tower, 0, RunAccessibilityOptions.Default, null);
                var rooms = DungeonRunBuilder.NumRooms(drs);
                for (var room = 0; room < rooms; room++)
                {
                    // Boss floors always expect a Large room; other floors ask the builder for
                    // each room.
                    var size = DungeonRunBuilder.IsBossFloor(drs) ? RoomSize.Large : DungeonRunBuilder.GetRoomSize(drs, room);
                    // IngameScene opens a floor's first room with the first choice; later rooms offer all.
                    foreach (var choice in DungeonRunBuilder.BuildRoomChoices(drs, room, 20, 10, false).Take(room == 0 ? 1 : 2))
                    {
                        // The ?. makes a choice without a config compare null against the size and
                        // fail, rather than throw.
                        Assert.Equal(size, choice.BaseRoomConfig?.Size);
                        var game = World.NewGame();
                        game.SetRoom(room, rooms, false);
                        game.SetFloor(floor, DungeonRunBuilder.NumFloors(tower));
                        game.SetFloorSeed(drs.FloorSeed);
                        game.SetGlobalBuffs(new IBuff[0]);
                        World.Hero(game, 10).ReplaceBoardLocation(choice.BaseRoomConfig.HeroLocation);

                        // ToList enumerates the returned actions, and that enumeration fills the
                        // room; the list itself is discarded.
                        UIPickActionSystem.FillRoomAction(drs, game, choice).ToList();

                        Assert.True(game.roomStats.numProps > 0, $"{tower} floor {floor} room {room}");
                        // Below floor 1 every feature slot left after the layout's props is a plain barrel.
                        if (floor == 0)
                        {
                            var config = choice.BaseRoomConfig;
                            // Small rooms have one slot; Large rooms have 4 and any other size 7,
                            // less the layout's props and not below zero. For example, a Large
                            // room with 3 props has 1 slot, and one with 6 props has 0.
                            var slots = config.Size == RoomSize.Small ? 1 : Math.Max(0, (config.Size == RoomSize.Large ? 4 : 7) - config.Props.Length);
                            // Every cell except the hero's is free for the base room.
                            var free = BoardUtils.GetAll().Where(l => l != config.HeroLocation).ToList();
                            // The barrels built must equal the free slots plus the barrels the
                            // layout already lists; BuildBaseRoom is seeded with the room index.
                            Assert.Equal(slots + config.Props.Count(p => p.Item1.BaseID == "barrel"),
                                DungeonRunBuilder.BuildBaseRoom(new MyRandom(room), drs, choice, free).Count(p => p.Item1.BaseID == "barrel"));
                        }
                    }
                }
            }
        }

        [Fact]
        public void EveryProjectileLandsOnItsTarget()
        {
            var contexts = new Contexts();
            ContextIDCreator<GameEntity, GameContext>.Setup(contexts.game);
            var system = new ProjectileSystem(contexts);
            var target = new Vector2(300, 40);
            // One projectile of each ProjectileType flies from (10,200) to (300,40).
            var projectiles = Enum.GetValues(typeof(ProjectileType)).Cast<ProjectileType>()
                .Select(t => ProjectileUtils.CreateProjectile(t, new Vector2(10, 200), target, contexts.game)).ToList();

            // Every projectile must be destroyed within these 300 frames.
            for (var frame = 0; frame < 300; frame++)
                system.Execute();

            Assert.All(projectiles, p => Assert.True(p.isDestroyed, p.projectile.type.ToString()));
            // Key projectiles must also end within 1 unit of the target.
            Assert.All(projectiles.Where(p => p.projectile.type == ProjectileType.Key), p => Assert.True(p.position.value.DistanceTo(target) < 1));
        }

        [Fact]
        public void PlannedMovesShowOnceTheRoomIsInPlay()
        {
            var contexts = new Contexts();
            ContextIDCreator<GameEntity, GameContext>.Setup(contexts.game);
            // The Control collects the indicator arrows, so its child count is the number of
            // arrows shown.
            var arrows = new Control();
            var system = new TelegraphedMoveIndicatorSystem(contexts, arrows);
            World.Hero(contexts.game, 10).isCardFlipped = true;
            ((GameEntity)World.Monster(contexts.game, 5)).AddTelegraphedMove(BoardDirection.West);

            // In the Pre phase the monster's westward move shows no arrow; after switching to Main
            // the same call adds one.
            contexts.game.SetRoomPhase(RoomPhase.Pre);
            system.Execute();
            Assert.Equal(0, arrows.GetChildCount());
            contexts.game.ReplaceRoomPhase(RoomPhase.Main);
            system.Execute();
            Assert.Equal(1, arrows.GetChildCount());
        }

        [Fact]
        public void AnAdjacentMonsterStrikesTheHeroInMelee()
        {
            var game = World.NewGame();
            var hero = World.Hero(game, 10);
            hero.isCardFlipped = true;
            var rat = World.Monster(game, 5);
            // The attack type comes from the Rat behavior, so the rat strikes the way that
            // behavior would.
            rat.AddAttackValue(3, new Rat().CalculateAttackType(rat), false, false);
            // A stone location on the hero's cell receives the animation trigger checked below.
            var spot = (GameEntity)CardUtils.CreateBoardLocation(game, hero.boardLocation.location, BoardLocationEntityComponent.Type.Stone);

            World.Run(game, new Rat().OnEnemyTurn(hero, rat, game).ToArray());

            // 3 damage takes the hero from 10 to 7; the melee animation plays on the hero's cell
            // and no projectile is made.
            Assert.Equal(7, hero.health.value);
            Assert.Contains(spot.animationTrigger.triggers, t => t.AnimationID == "meleeAttack");
            Assert.DoesNotContain(game.GetEntities(), e => e.hasProjectile);
        }
    }
}
