/*
 * Builds the rooms of a dungeon run for the tower named by the run state's TargetID. A static
 * table maps each tower ID to an ISpecificDungeonRunBuilder, and the public helpers pass their
 * work to that builder or to the QuestBuilder chosen for the same ID. BuildRoomChoices decides
 * which room options the player is offered. BuildBaseRoom then lays out one chosen room as a
 * stream of card and location pairs. The rest covers monster decks, mezzanine lookup and per-floor
 * facts such as room count, room size and boss phases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Base.Board;
using Base.Card;
using Base.Utils;
using CardStuff.Card;
using CardStuff.Service;

namespace CardStuff.Utils {
	public static class DungeonRunBuilder {
		/// <summary>
		/// Keyed by the tower IDs held in DungeonRunState.TargetID; each public helper that takes a
		/// target ID looks up its builder here.
		/// </summary>
		private static readonly IDictionary<string, ISpecificDungeonRunBuilder> specificBuilders = new Dictionary<string, ISpecificDungeonRunBuilder> {
			{"paltryTower", new TowerBuilderPaltry()},
			{"gatheringTower", new TowerBuilderGathering()},
			{"cemeteryTower", new TowerBuilderCemetery()},
			{"desertTower", new TowerBuilderDesert()},
			{"shiftingTower", new TowerBuilderShifting()},
			{"darkTower", new TowerBuilderDark()}
		};

		/// <summary>
		/// Passes null as the fallback, so an ID missing from the table yields a null builder
		/// rather than a default tower.
		/// </summary>
		private static ISpecificDungeonRunBuilder BuildBuilder(string targetID) => specificBuilders.GetOr(targetID, null);

		/// <summary>
		/// An iterator: nothing runs until the caller enumerates it, and it yields one or two
		/// RoomChoiceData options for the given room index.
		/// </summary>
		public static IEnumerable<RoomChoiceData> BuildRoomChoices(DungeonRunState drs, int room,
			int monstersLeftInDeck, int heroCardsInDeckWithoutAutoEquip, bool isFloorWon) {
			// While the run is on a mezzanine, no room choices are offered and the sequence is
			// empty.
			if (drs.OnMezzanine) {
				yield break;
			}

			// Seeded from the floor seed and the room index, so asking again for the same room
			// replays the same configs.
			var random = new MyRandom(drs.FloorSeed.GetRandomSeedForIngameRoom(room));
			var specific = BuildBuilder(drs.TargetID);

			var roomsThisFloor = NumRooms(drs);
			var monsterLimit = specific.MaxMonsters(drs, room);
			var isBossFloor = IsBossFloor(drs);
			// True once room reaches the room count: with 4 rooms, room 4 is the last room and
			// room 3 is the one before it.
			var isLastRoom = room + 1 > roomsThisFloor;
			// Also true for the last room, but the else-if order below means only room ==
			// roomsThisFloor - 1 reaches that branch.
			var isXBeforeLastRoom = room + 1 >= roomsThisFloor;
			//pick room size
			var roomSize = GetRoomSize(drs, room);
			//for the last room, special rules for size 
			if (isLastRoom && !isBossFloor) {
				// Shrink the final room to fit what is left: 0 or 1 monsters gives Small, 2 to 4
				// gives Medium, more keeps the tower's size.
				if (monstersLeftInDeck <= 1) {
					roomSize = RoomSize.Small;
				}
				else if (monstersLeftInDeck <= 4) {
					roomSize = RoomSize.Medium;
				}
			}
			// Config A goes with the first option and config B with the second, where a second
			// option exists.
			var (roomConfigA, roomConfigB) = BaseRoomConfigs.Take2(roomSize, random);

			var heroCardsPerSize = roomSize switch {
				RoomSize.Small => 7,
				RoomSize.Medium => 9,
				RoomSize.Large => 10,
				_ => 0
			};


			// Loot stays empty on boss floors and for any room index outside 0 to roomsThisFloor -
			// 1, which includes the last room.
			var baseLoot = Array.Empty<CardDataID>();
			var altLoot = Array.Empty<CardDataID>();
			if (!isBossFloor && room >= 0 && room < roomsThisFloor) {
				var lootBuilder = specific.RoomLootBuilder;
				var baseLoot2 = lootBuilder.BuildBaseLoot(drs, room, monstersLeftInDeck).ToArray();
				baseLoot = baseLoot2;
				// Alt loot is the base loot plus the tower's extra cards, so the second option
				// always offers at least the first option's loot.
				altLoot = baseLoot2.Append(lootBuilder.BuildAdditionalAltLoot(drs, room, monstersLeftInDeck)).ToArray();
			}

			// Once the floor is won, the exit card becomes a locked wing door instead of a
			// backtrack.
			var backtrackCard = isFloorWon
				? new CardDataID("lockedWingDoor")
				: new CardDataID("backtrack");

			// Negative when the deck holds fewer monsters than this room can take.
			var excessMonstersLeft = monstersLeftInDeck - monsterLimit;

			//Boss floor rules
			if (isBossFloor) {
				// Boss floors always use the large config and a tactical regroup exit, yielding a
				// single option.
				roomConfigA = BaseRoomConfigs.Configs["roomLarge"];
				var finalMonstersA = Math.Min(monstersLeftInDeck, monsterLimit);
				var finalHeroCards = Math.Min(heroCardsInDeckWithoutAutoEquip, heroCardsPerSize);

				yield return new RoomChoiceData(finalMonstersA, finalHeroCards, baseLoot,
					roomConfigA, new CardDataID("tacticalRegroup"), false);
			}
			else if (isLastRoom) {
				//Last room rules
				var finalMonsters = Math.Min(monstersLeftInDeck, monsterLimit);
				var finalHeroCards = Math.Min(heroCardsInDeckWithoutAutoEquip, heroCardsPerSize);
				yield return new RoomChoiceData(finalMonsters, finalHeroCards, baseLoot, roomConfigA, backtrackCard, false);
			}
			else if (isXBeforeLastRoom) {
				if (excessMonstersLeft > 0) {
					//There are monsters left, can't move on yet
					var finalHeroCards = Math.Min(heroCardsInDeckWithoutAutoEquip, heroCardsPerSize);
					// Option A takes a full room of monsters and leaves the excess in the deck.
					yield return new RoomChoiceData(monsterLimit, finalHeroCards, baseLoot, roomConfigA, backtrackCard,
						true);

					if (excessMonstersLeft <= 3) {
						// Small excess: option B clears the deck. With a limit of 4 and 6 monsters
						// left, the excess is 2, so B has 6 monsters and two fewer hero cards,
						// clamped at 0.
						yield return new RoomChoiceData(monsterLimit + excessMonstersLeft,
							Math.Max(0, finalHeroCards - excessMonstersLeft), baseLoot, roomConfigB, backtrackCard,
							false);
					}
					else {
						// Large excess: B takes only 3 extra monsters and 3 fewer hero cards, pays
						// with alt loot, and keeps the final flag true like option A.
						yield return new RoomChoiceData(monsterLimit + 3, Math.Max(0, finalHeroCards - 3), altLoot,
							roomConfigB,
							backtrackCard, true);
					}
				}
				else if (monstersLeftInDeck <= 0) {
					var finalHeroCards = Math.Min(heroCardsInDeckWithoutAutoEquip, heroCardsPerSize);
					// With no monsters left, the single option always exits through a locked wing
					// door and gives alt loot.
					yield return new RoomChoiceData(0, finalHeroCards, altLoot, roomConfigA, new CardDataID("lockedWingDoor")
						, false);
				}
				else {
					var finalMonstersA = Math.Min(monstersLeftInDeck, monsterLimit);
					var finalHeroCardsA = Math.Min(heroCardsInDeckWithoutAutoEquip, heroCardsPerSize);
					// The alt-loot option trades two hero cards for its extra loot, never going
					// below 0.
					var finalHeroCardsB = Math.Max(0, Math.Min(heroCardsInDeckWithoutAutoEquip, heroCardsPerSize) - 2);
					yield return new RoomChoiceData(finalMonstersA, finalHeroCardsA, baseLoot,
						roomConfigA, backtrackCard, false);
					yield return new RoomChoiceData(finalMonstersA, finalHeroCardsB, altLoot,
						roomConfigB, backtrackCard, false);
				}
			}
			else {
				// Earlier rooms always exit through a hallway. The second option adds one monster
				// if the deck has it and one fewer hero card, in exchange for alt loot.
				var primaryDoorID = new CardDataID("hallway");
				var firstMonsters = Math.Min(monstersLeftInDeck, monsterLimit);
				var secondMonsters = Math.Min(monstersLeftInDeck, monsterLimit + 1);
				var firstHeroCards = Math.Min(heroCardsInDeckWithoutAutoEquip, heroCardsPerSize);
				var secondHeroCards = Math.Max(0, Math.Min(heroCardsInDeckWithoutAutoEquip, heroCardsPerSize) - 1);
				yield return new RoomChoiceData(firstMonsters, firstHeroCards, baseLoot, roomConfigA,
					primaryDoorID,
					false);
				yield return new RoomChoiceData(secondMonsters, secondHeroCards, altLoot, roomConfigB, primaryDoorID, false);
			}
		}

		/// <summary>
		/// An iterator that yields the primary door first, then every prop, then special features.
		/// Each yielded location is dropped from a private copy of the empty cells, so later picks
		/// cannot reuse it.
		/// </summary>
		public static IEnumerable<(CardDataID, BoardLocation)> BuildBaseRoom(MyRandom random,
			DungeonRunState drs,
			RoomChoiceData roomData, IList<BoardLocation> emptyBoardLocations) {
			var availableLocations = emptyBoardLocations.ToList();
			var offLimits4Neighbor = new List<BoardLocation>();
			var heroLocation = roomData.BaseRoomConfig.HeroLocation;
			var primaryDoorLocation = roomData.BaseRoomConfig.PrimaryDoorLocation;
			yield return (roomData.PrimaryDoorID, primaryDoorLocation);
			offLimits4Neighbor.Add(primaryDoorLocation);
			availableLocations.Remove(primaryDoorLocation);

			// Rejects cells next to the door in the four directions, cells touching the hero in
			// the eight directions, and any cell whose blocking would leave no path from the hero
			// to the door.
			bool CanPlaceCandidate(BoardLocation candidate) {
				if (offLimits4Neighbor.Any(ol => BoardUtils.Are4Neighbors(candidate, ol)) ||
				    BoardUtils.Are8Neighbors(candidate, heroLocation)) {
					return false;
				}

				// The path grid treats the candidate and every cell no longer in
				// availableLocations as blocked, so it reflects everything yielded so far.
				var searcher = new Pathfinding.SpatialAStar<TilePathNode, PathfinderContext>(
					PathService.SetupPathingNodes(l =>
					{
						if (l == candidate) {
							return false;
						}

						if (!availableLocations.Contains(l)) {
							return false;
						}

						return true;
					})
				);
				var context = new PathfinderContext(heroLocation, primaryDoorLocation, true);
				var found = searcher.Search(context.Start.Col, context.Start.Row,
					context.Finish.Col, context.Finish.Row, context, true, false, Pathfinding.PathPreference.PreferVisuallyShortest);
				if (found == null) {
					return false;
				}

				return true;
			}

			// Each flag decides whether one wall or pillar prop gets swapped; deeper floors unlock
			// more kinds.
			var genPillar = drs.NonLoopingFloor > 1 && random.Chance(0.5f);
			var genSacredStatue = drs.NonLoopingFloor > 2 && random.Chance(0.10f);
			var genPotionShelf = drs.NonLoopingFloor > 2 && random.Chance(0.30f);
			// Shuffling the props makes the swapped wall or pillar a random one.
			var shuffledProps = roomData.BaseRoomConfig.Props.Shuffle(random);
			var genVoidRoot = drs.TargetID == "darkTower" && drs.NonLoopingFloor > 2;
			var addTextureWall = drs.NonLoopingFloor > 1 && random.Chance(0.3f);
			foreach (var (id, bl) in shuffledProps) {
				var idWithChanceForMirror = id;
				// Each replacement fires at most once, in this priority, and each wall or pillar
				// takes at most one. Any later walls keep their own ID.
				if ((id.BaseID == "wall" || id.BaseID == "pillar")) {
					if (genVoidRoot) {
						idWithChanceForMirror = new CardDataID("voidRoot");
						// Clearing this also stops the dark tower void root feature below, so that
						// feature is only placed when the room had no wall or pillar prop to swap.
						genVoidRoot = false;
					}
					else if (genSacredStatue) {
						idWithChanceForMirror = new CardDataID("sacredStatue");
						genSacredStatue = false;
					}
					else if (genPotionShelf) {
						idWithChanceForMirror = new CardDataID("potionShelf");
						genPotionShelf = false;
					}
					else if (genPillar) {
						idWithChanceForMirror = CardRepository.Shrines.GetRandom(random);
						genPillar = false;
					}
					else if (addTextureWall) {
						idWithChanceForMirror = new CardDataID("illusoryWall");
						addTextureWall = false;
					}
				}

				yield return (idWithChanceForMirror, bl);
				availableLocations.Remove(bl);
			}

			//special loot/traps
			var numPropsPlaced = roomData.BaseRoomConfig.Props.Length;
			var numSpecialFeaturesLeft = 0;
			if (roomData.BaseRoomConfig.Size == RoomSize.Large) {
				const int maxSpecialFeatures = 4;
				numSpecialFeaturesLeft = Math.Max(0, maxSpecialFeatures - numPropsPlaced);
			}
			else if (roomData.BaseRoomConfig.Size == RoomSize.Medium) {
				const int maxSpecialFeatures = 7;
				numSpecialFeaturesLeft = Math.Max(0, maxSpecialFeatures - numPropsPlaced);
			}
			else {
				// Small rooms always allow exactly one feature, however many props they hold.
				numSpecialFeaturesLeft = 1;
			}

			//towers with signature base/trap combos / special spawns
			if (drs.TargetID == "gatheringTower") {
				//Mirage guard
				if (random.Range(0, 6) == 0 && drs.NonLoopingFloor > 1 &&
				    numSpecialFeaturesLeft > 0) {
					// Border cells are excluded here and for the push wall, moving wall and old
					// pillar; the other features may sit on the border.
					var pickedLocation =
						availableLocations.TryRemoveRandom(random,
							l => !BoardUtils.IsOnBorder(l) && CanPlaceCandidate(l));
					if (pickedLocation.HasValue) {
						yield return (new CardDataID("mirage"), pickedLocation.Value);
						numSpecialFeaturesLeft--;
					}
				}
			}
			else if (drs.TargetID == "cemeteryTower") {
				//gravestone
				if (drs.NonLoopingFloor > 0 &&
				    numSpecialFeaturesLeft > 0) {
					var pickedLocation =
						availableLocations.TryRemoveRandom(random, l => CanPlaceCandidate(l));
					if (pickedLocation.HasValue) {
						yield return (new CardDataID("gravestone"), pickedLocation.Value);
						numSpecialFeaturesLeft--;
					}
				}
			}
			else if (drs.TargetID == "desertTower") {
				//secret tunnels
				if (random.Range(0, 2) == 0 && drs.NonLoopingFloor > 0 &&
				    numSpecialFeaturesLeft > 0) {
					var pickedLocation =
						availableLocations.TryRemoveRandom(random,
							l => CanPlaceCandidate(l));
					if (pickedLocation.HasValue) {
						yield return (new CardDataID("secretTunnel"), pickedLocation.Value);
						numSpecialFeaturesLeft--;
					}
				}
			}
			else if (drs.TargetID == "darkTower" && genVoidRoot && numSpecialFeaturesLeft > 0) {
				//void roots
				var pickedLocation =
					availableLocations.TryRemoveRandom(random,
						l => CanPlaceCandidate(l));
				if (pickedLocation.HasValue) {
					yield return (new CardDataID("voidRoot"), pickedLocation.Value);
					numSpecialFeaturesLeft--;
				}
			}


			// The chance features below run in a fixed order, each spending one unit of the shared
			// budget, so earlier successes can shut out later ones.
			if (random.Range(0, 5) == 0 && drs.NonLoopingFloor > 0 && numSpecialFeaturesLeft > 0) {
				var pickedLocation =
					availableLocations.TryRemoveRandom(random,
						l => !BoardUtils.IsOnBorder(l) && CanPlaceCandidate(l));
				if (pickedLocation.HasValue) {
					yield return (new CardDataID("pushWall"), pickedLocation.Value);
					numSpecialFeaturesLeft--;
				}
			}

			if (random.Range(0, 5) == 0 && drs.NonLoopingFloor > 0 && numSpecialFeaturesLeft > 0) {
				//moving wall four ways
				var pickedLocation =
					availableLocations.TryRemoveRandom(random,
						l => !BoardUtils.IsOnBorder(l) && CanPlaceCandidate(l));
				if (pickedLocation.HasValue) {
					var wallIDs = new[] {
						new CardDataID("movingWallUp"), new CardDataID("movingWallDown"),
						new CardDataID("movingWallLeft"),
						new CardDataID("movingWallRight")
					};
					// One of the four moving wall directions is chosen at random.
					yield return (wallIDs.GetRandom(random), pickedLocation.Value);
					numSpecialFeaturesLeft--;
				}
			}

			if (random.Range(0, 3) == 0 && drs.NonLoopingFloor > 0 && numSpecialFeaturesLeft > 0) {
				var pickedLocation =
					availableLocations.TryRemoveRandom(random,
						l => !BoardUtils.IsOnBorder(l) && CanPlaceCandidate(l));
				if (pickedLocation.HasValue) {
					yield return (new CardDataID("oldPillar"), pickedLocation.Value);
					numSpecialFeaturesLeft--;
				}
			}

			// This check passes unless Range returns 0, unlike the earlier ones, which need
			// exactly 0.
			if (random.Range(0, 7) > 0 && drs.NonLoopingFloor > 0 && numSpecialFeaturesLeft > 0) {
				//only neighbors that are empty
				var pickedLocation =
					availableLocations.TryRemoveRandom(random,
						l => CanPlaceCandidate(l));
				if (pickedLocation.HasValue) {
					// Range(0, 3) picks the barrel type: 0 gives xBarrel, 1 gives oBarrel and any
					// other value gives iBarrel.
					var barrelType = random.Range(0, 3);
					if (barrelType == 0) {
						yield return (new CardDataID("xBarrel"), pickedLocation.Value);
					}
					else if (barrelType == 1) {
						yield return (new CardDataID("oBarrel"), pickedLocation.Value);
					}
					else {
						yield return (new CardDataID("iBarrel"), pickedLocation.Value);
					}

					numSpecialFeaturesLeft--;
				}
			}

			if (numSpecialFeaturesLeft > 0) {
				// Spends what is left of the budget on plain barrels, stopping at the first cell
				// that cannot be placed.
				for (int i = numSpecialFeaturesLeft; i > 0; i--) {
					//only neighbors that are empty
					var pickedLocation =
						availableLocations.TryRemoveRandom(random,
							l => CanPlaceCandidate(l));
					if (pickedLocation.HasValue) {
						yield return (new CardDataID("barrel"), pickedLocation.Value);
						numSpecialFeaturesLeft--;
					}
					else {
						break;
					}
				}
			}
		}

		/// <summary>
		/// Order matters: the tower's deck is built first, then changed by the quest builder, then
		/// by difficulty and accessibility options, and last by the looping rules.
		/// </summary>
		public static CardDataID[] BuildMonsterDeck(DungeonRunState drs) {
			var n1 = BuildBuilder(drs.TargetID).BuildMonsterDeck(drs);
			n1 = QuestBuilder.PickQuestBuilder(drs.TargetID).ModifyMonsterDeck(n1, drs);
			n1 = DifficultyUtils.ModifyMonsterDeck(n1, drs.Difficulty, drs.RunAccessibilityOptions);
			n1 = LoopingUtils.ModifyMonsterDeck(n1, drs);
			return n1;
		}


		/// <summary>
		/// Compares against the count of post-main mezzanines, so with none, a MezzanineNumber of 0
		/// also counts as the last one.
		/// </summary>
		public static bool IsOnLastMezzanineOfCurrentFloor(DungeonRunState drs) {
			var mezz = CalculatePostMainMezzanines(BuildBuilder(drs.TargetID), drs).Count();
			return drs.MezzanineNumber == mezz;
		}

		public static int NumPreMezzanineNumberForFloor(DungeonRunState drs, int floor, MetaSaveStateV10 m) {
			return CalculatePreMainMezzanines(BuildBuilder(drs.TargetID), drs, m, floor).Count();
		}

		/// <summary>
		/// Negative numbers count back from the end of the pre-main list, and positive ones index
		/// the post-main list from 1. Zero or any out-of-range number gives null.
		/// </summary>
		public static MezzanineData GetCurrentMezzanineData(DungeonRunState drs, MetaSaveStateV10 m) {
			var builder = BuildBuilder(drs.TargetID);

			if (drs.MezzanineNumber < 0) {
				var pre = CalculatePreMainMezzanines(builder, drs, m, drs.NonLoopingFloor).ToArray();
				// With 3 pre-main mezzanines, MezzanineNumber -3 gives index 0 and -1 gives index
				// 2.
				var ind = pre.Length - -drs.MezzanineNumber;
				if (ind >= 0 && ind < pre.Length) {
					return pre[ind];
				}
			}
			else if (drs.MezzanineNumber > 0) {
				var post = CalculatePostMainMezzanines(builder, drs).ToArray();
				var ind = drs.MezzanineNumber - 1;
				if (ind >= 0 && ind < post.Length) {
					return post[ind];
				}
			}

			return null;
		}

		private static IEnumerable<MezzanineData> CalculatePreMainMezzanines(ISpecificDungeonRunBuilder b, DungeonRunState drs, MetaSaveStateV10 m, int forFloor) {
			return QuestBuilder.PickQuestBuilder(drs.TargetID).GetPreMainMezzanines(drs, m, forFloor);
		}

		/// <summary>
		/// The quest's after-main mezzanines come first, then the tower's own, then the quest's
		/// trailing ones. A new generator is built from RunSeed on each call, so the tower's part
		/// is drawn from the same seed every time.
		/// </summary>
		private static IEnumerable<MezzanineData> CalculatePostMainMezzanines(ISpecificDungeonRunBuilder b, DungeonRunState drs) {
			var random = new MyRandom(drs.RunSeed);
			return QuestBuilder.PickQuestBuilder(drs.TargetID)
				.GetAfterMainMezzanines(drs).Concat(b.GetPostMezzanines(random, drs)).Concat(QuestBuilder.PickQuestBuilder(drs.TargetID)
					.GetTrailingMezzanines(drs));
		}

		public static IEnumerable<IQuestTemplate> CalculateStartingQuests(DungeonRunState drs) {
			var builder = QuestBuilder.PickQuestBuilder(drs.TargetID);
			return builder.CalculateStartingQuests(drs);
		}

		public static RoomSize GetRoomSize(DungeonRunState drs, int room) {
			return BuildBuilder(drs.TargetID).GetRoomSize(drs, room);
		}

		public static (bool trinketFrom, bool trinketTo) RoomChangeLootIsTrinket(DungeonRunState drs, int roomFrom) {
			return BuildBuilder(drs.TargetID).RoomChangeLootIsTrinket(drs, roomFrom);
		}

		public static int NumRooms(DungeonRunState drs) {
			return BuildBuilder(drs.TargetID).NumRooms(drs);
		}

		public static int NumFloors(string targetID) {
			return BuildBuilder(targetID).NumFloors();
		}

		public static int LootLevel(string targetID, int floor) {
			return BuildBuilder(targetID).LootLevel(floor);
		}

		public static bool IsBossFloor(DungeonRunState drs) {
			// The run floor is first mapped through LoopingFloor with the tower's floor count, and
			// any boss phase on that floor makes it a boss floor.
			return BuildBuilder(drs.TargetID).NumBossPhasesOnFloor(drs.LoopingFloor(DungeonRunBuilder.NumFloors(drs.TargetID))) > 0;
		}

		public static int NumBossPhasesOnFloor(DungeonRunState drs) {
			return BuildBuilder(drs.TargetID).NumBossPhasesOnFloor(drs.LoopingFloor(DungeonRunBuilder.NumFloors(drs.TargetID)));
		}
	}
}
