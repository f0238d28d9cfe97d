/*
 * Builds each part of a dungeon run by looking up a per-target builder by the run's target ID and
 * combining its answers with room, loot, quest, difficulty and looping rules. A builder must be
 * registered for a target before any other call uses that target, because the lookup falls back to
 * null and every caller uses the result directly. BuildRoomChoices yields the one or two door
 * options offered at the end of a room. BuildBaseRoom then lays out a chosen room: the door first,
 * then the shuffled base props, then extra props placed only where a path from hero to door
 * survives. Mezzanine helpers number pre-main mezzanines negatively and post-main ones positively,
 * recomputing both lists on every call.
 */
using CardStuff.Base.Loot;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Collections;
using System.Runtime.CompilerServices;
using CardStuff.Card;
using Base.Card;
using CardStuff.Service;
using Base.DataDefs;
using Base.Utils;
using Base.Board;
using CardStuff.Base;
using Pathfinding;
using MoreLinq.Extensions;


namespace CardStuff.Utils
{
	public static class DungeonRunBuilder
	{
		/// <summary>
		/// Registry shared by every method here, keyed by target ID and filled only through
		/// RegisterBuilder.
		/// </summary>
		private static IDictionary<string,ISpecificDungeonRunBuilder> specificBuilders = new Dictionary<string,ISpecificDungeonRunBuilder>();
		
		public static void RegisterBuilder(string name, ISpecificDungeonRunBuilder builder)
		{
			// Dictionary.Add throws on a duplicate key, so each name can be registered only once.
			DungeonRunBuilder.specificBuilders.Add(name, builder);
		}
		
		private static ISpecificDungeonRunBuilder BuildBuilder(string targetID)
		{
			// An unregistered ID gives the null fallback, so the first member call on it fails in
			// the caller.
			return specificBuilders.GetOr(targetID, null);
		}

		///////////////////////////////////
		
		public static IEnumerable<RoomChoiceData> BuildRoomChoices(DungeonRunState drs, int room, int monstersLeftInDeck, int heroCardsInDeckWithoutAutoEquip, bool isFloorWon)
		{
			// On a mezzanine the sequence is empty, so no room choices are offered.
			if (drs.OnMezzanine)
			{
				yield break;
			}
			
			// The seed comes from the floor seed and room index, so the same floor and room always
			// give the same configs; as an iterator, nothing here runs until the result is
			// enumerated.
			var random = new MyRandom(GameOrSimContextExtensions.GetRandomSeedForIngameRoom(drs.FloorSeed, room));
			
			var builder = BuildBuilder(drs.TargetID);

			var numRooms = NumRooms(drs);
			var maxMonsterCards = builder.MaxMonsters(drs, room);
			var isBossFloor = IsBossFloor(drs);

			// With NumRooms 5, room 5 is the last room and room 4 is second-to-last; the last room
			// also satisfies the second-to-last test, which is why the last-room branch below is
			// checked first.
			var isLastRoomOfFloor = room + 1 > numRooms;
			var isSecondToLastRoomOfFloor = room + 1 >= numRooms;
			
			var roomSize = GetRoomSize(drs, room);

			// Outside boss floors, the last room shrinks to fit a thin deck: 1 monster left gives
			// 1x1, 3 left gives 1x2, and 5 left keeps the builder's size.
			if (isLastRoomOfFloor && !isBossFloor)
			{
				if(monstersLeftInDeck <= 1)
				{
					roomSize = RoomSize._1x1;
				}
				else if (monstersLeftInDeck <= 4)
				{
					roomSize = RoomSize._1x2;
				}
			}

			// Config A backs the first yielded choice and config B the second.
			var (roomConfigA, roomConfigB) = BaseRoomConfigs.Take2(roomSize, random);
			// The hero-card budget depends on room size; any size not listed gets a budget of 0.
			var finalHeroCards = roomSize switch
			{
				RoomSize._1x1 => 7,
				RoomSize._1x2 => 9,
				RoomSize._2x2 => 10,
				_=> 0
			};

			CardDataID[] baseLoot = Array.Empty<CardDataID>();
			CardDataID[] altLoot = Array.Empty<CardDataID>();
			// Loot is built only for in-range rooms on non-boss floors, so boss rooms and the room
			// at index NumRooms get empty loot.
			if (!isBossFloor && room >= 0 && room < numRooms)
			{
				var roomLootBuilder = builder.RoomLootBuilder;
				
				baseLoot = roomLootBuilder.BuildBaseLoot(drs, room, monstersLeftInDeck).ToArray();
				// Alt loot starts from the base loot and adds BuildAdditionalAltLoot's result, so
				// the second choice's richer loot pays for its harder terms below.
				altLoot = baseLoot
					.Append(roomLootBuilder.BuildAdditionalAltLoot(drs, room, monstersLeftInDeck))
					.ToArray();
			}
			
			// Once the floor is won, the exit door becomes lockedWingDoor instead of backtrack.
			var backtrackCard = isFloorWon ? new CardDataID("lockedWingDoor") : new CardDataID("backtrack");

			// Monsters beyond this room's cap, e.g. 10 left with a cap of 6 gives 4; zero or
			// negative when the deck fits.
			var excessMonstersLeft = monstersLeftInDeck - maxMonsterCards;
			if (isBossFloor)
			{
				// Boss floors always use the large config and a tacticalRegroup door, offered as a
				// single choice.
				roomConfigA = BaseRoomConfigs.Configs["roomLarge"];
				var finalMonsterCards = Math.Min(monstersLeftInDeck, maxMonsterCards);
				var finalHeroCardsWithoutAutoEquip = Math.Min(heroCardsInDeckWithoutAutoEquip, finalHeroCards);
				yield return new RoomChoiceData(finalMonsterCards, finalHeroCardsWithoutAutoEquip, baseLoot, roomConfigA, new CardDataID("tacticalRegroup"));
			}
			else if(isLastRoomOfFloor)
			{
				var finalMonsterCards = Math.Min(monstersLeftInDeck, maxMonsterCards);
				var finalHeroCardsWithoutAutoEquip = Math.Min(heroCardsInDeckWithoutAutoEquip, finalHeroCards);
				// The last room offers one choice taking the rest of the deck up to the cap.
				yield return new RoomChoiceData(finalMonsterCards, finalHeroCardsWithoutAutoEquip, baseLoot, roomConfigA, backtrackCard);
			}
			else if(isSecondToLastRoomOfFloor)
			{
				// Second-to-last room with surplus: choice A takes exactly the cap, and choice B
				// absorbs up to 3 extra monsters, losing one hero card per extra monster.
				if (excessMonstersLeft > 0)
				{
					var finalHeroCardsWithoutAutoEquip = Math.Min(heroCardsInDeckWithoutAutoEquip, finalHeroCards);
					
					yield return new RoomChoiceData(maxMonsterCards, finalHeroCardsWithoutAutoEquip, baseLoot, roomConfigA, backtrackCard, true);
					
					if(excessMonstersLeft <= 3)
					{
						// Example: cap 6, 8 left, 10 heroes gives excess 2, so B has 8 monsters
						// and 8 hero cards with base loot.
						yield return new RoomChoiceData(maxMonsterCards + excessMonstersLeft, Math.Max(0, finalHeroCardsWithoutAutoEquip - excessMonstersLeft), baseLoot, roomConfigB, backtrackCard);
					}
					else
					{
						// Example: cap 6, 12 left gives excess 6, so B takes 9 monsters and 3
						// fewer hero cards but gets the alt loot.
						yield return new RoomChoiceData(maxMonsterCards + 3, Math.Max(0, finalHeroCardsWithoutAutoEquip - 3), altLoot, roomConfigB, backtrackCard, true);
					}
				}
				else if(monstersLeftInDeck <= 0)
				{
					var finalHeroCardsWithoutAutoEquip = Math.Min(heroCardsInDeckWithoutAutoEquip, finalHeroCards);
					// With no monsters left there is a single monster-free choice with alt loot,
					// and its door is lockedWingDoor whatever isFloorWon says.
					yield return new RoomChoiceData(0, finalHeroCardsWithoutAutoEquip, altLoot, roomConfigA, new CardDataID("lockedWingDoor"));
				}
				else
				{
					var finalMonsterCardsA = Math.Min(monstersLeftInDeck, maxMonsterCards);
					var finalHeroCardsWithoutAutoEquipA = Math.Min(heroCardsInDeckWithoutAutoEquip, finalHeroCards);
					// When the deck fits under the cap, both choices hold the same monsters and B
					// trades 2 hero cards for the alt loot.
					var finalHeroCardsWithoutAutoEquipB = Math.Max(0, Math.Min(heroCardsInDeckWithoutAutoEquip, finalHeroCards) - 2);
					yield return new RoomChoiceData(finalMonsterCardsA, finalHeroCardsWithoutAutoEquipA, baseLoot, roomConfigA, backtrackCard);
					yield return new RoomChoiceData(finalMonsterCardsA, finalHeroCardsWithoutAutoEquipB, altLoot, roomConfigB, backtrackCard);
				}
			}
			else
			{
				var primaryDoorID = new CardDataID("hallway");
				var finalMonsterCardsA = Math.Min(monstersLeftInDeck, maxMonsterCards);
				// Ordinary rooms lead to a hallway; choice B adds one monster and drops one hero
				// card for the alt loot, e.g. cap 5, 20 left, 9 heroes gives A 5/9 and B 6/8.
				var finalMonsterCardsB = Math.Min(monstersLeftInDeck, maxMonsterCards + 1);
				var finalHeroCardsWithoutAutoEquipA = Math.Min(heroCardsInDeckWithoutAutoEquip, finalHeroCards);
				var finalHeroCardsWithoutAutoEquipB = Math.Max(0, Math.Min(heroCardsInDeckWithoutAutoEquip, finalHeroCards) - 1);
				yield return new RoomChoiceData(finalMonsterCardsA, finalHeroCardsWithoutAutoEquipA, baseLoot, roomConfigA, primaryDoorID);
				yield return new RoomChoiceData(finalMonsterCardsB, finalHeroCardsWithoutAutoEquipB, altLoot, roomConfigB, primaryDoorID);
			}
		}
		
		public static IEnumerable<(CardDataID, BoardLocation)> BuildBaseRoom(MyRandom random, DungeonRunState drs, RoomChoiceData roomData, IList<BoardLocation> emptyBoardLocations)
		{
			// Working copy of the free cells; each placed item's cell is removed, and the path
			// check reads its current contents.
			var availableLocations = emptyBoardLocations.ToList();
			
			// Cells whose orthogonal neighbours extra props may not occupy; only the door is
			// added.
			var offLimits4Neighbor = new List<BoardLocation>();
			
			var heroLocation = roomData.BaseRoomConfig.HeroLocation;
			var primaryDoorLocation = roomData.BaseRoomConfig.PrimaryDoorLocation;
			
			// The door is always the first placement.
			yield return (roomData.PrimaryDoorID, primaryDoorLocation);
			offLimits4Neighbor.Add(primaryDoorLocation);
			availableLocations.Remove(primaryDoorLocation);
			
			// These flags are drawn up front, and each is used at most once by the wall/pillar
			// loop; the floor test short-circuits first, so how many random draws occur depends on
			// the floor, which shifts every later draw for a given seed.
			var doShrines = drs.NonLoopingFloor > 1 && random.Chance(0.5f);
			var pushShrineDown = drs.NonLoopingFloor > 2 && random.Chance(0.1f);
			var potionShelf = drs.NonLoopingFloor > 2 && random.Chance(0.3f);
			var bagOfProps = roomData.BaseRoomConfig.Props.Shuffle(random);
			// The void temple is not random: it depends only on target and floor.
			var doVoidTemple = drs.TargetID == "darkTower" && drs.NonLoopingFloor > 2;
			var doIllusoryWall = drs.NonLoopingFloor > 1 && random.Chance(0.3f);
			
			// Rejects a cell next to the door orthogonally or next to the hero in any of 8
			// directions, or one whose blocking would leave no path from hero to door. The path
			// grid treats the candidate and every cell no longer in availableLocations as blocked.
			bool AreNotTooCloseToNeighbor(BoardLocation candidate)
			{
				if (offLimits4Neighbor.Any(ol => BoardUtils.Are4Neighbors(candidate, ol)))
				{
					return false;
				}
				
				if (candidate.Are8Neighbors(heroLocation))
				{
					return false;
				}
				
				var pfNodes = PathService.SetupPathingNodes(l =>
				{
					if (l == candidate)
					{
						return false;
					}
					
					if (!availableLocations.Contains(l))
					{
						return false;
					}
					
					return true;
				});
				
				var pfFinder = new SpatialAStar<TilePathNode, PathfinderContext>(pfNodes);
				
				var pfCtx = new PathfinderContext(heroLocation, primaryDoorLocation);
				var path = pfFinder.Search(pfCtx.Start.Col, pfCtx.Start.Row, pfCtx.Finish.Col, pfCtx.Finish.Row, pfCtx, true);
				if (path == null) return false;
				
				return true;
			}
			
			// Each wall or pillar takes at most one pending special, in priority order void root,
			// sacred statue, potion shelf, shrine, illusory wall; if both potionShelf and
			// doShrines are set, the first wall becomes the shelf and the next one a shrine.
			foreach (var (prop, location) in bagOfProps)
			{
				CardDataID finalProp = prop;
				if (prop.BaseID == "wall" || prop.BaseID == "pillar")
				{
					if (doVoidTemple)
					{
						finalProp = new CardDataID("voidRoot");
						// Clearing this flag means the later darkTower extra void root is placed
						// only when no wall or pillar took it.
						doVoidTemple = false;
					}
					else if (pushShrineDown)
					{
						finalProp = new CardDataID("sacredStatue");
						pushShrineDown = false;
					}
					else if (potionShelf)
					{
						finalProp = new CardDataID("potionShelf");
						potionShelf = false;
					}
					else if (doShrines)
					{
						finalProp = new CardDataID(CardRepository.Shrines.GetRandom(random));
						doShrines = false;
					}
					else if (doIllusoryWall)
					{
						finalProp = new CardDataID("illusoryWall");
						doIllusoryWall = false;
					}
				}
				
				yield return (finalProp, location);
				// The removal runs when enumeration resumes after the yield, before any extra prop
				// is placed.
				availableLocations.Remove(location);
			}
			
			// Counts all base props, so with a 1x2 room holding 5 props there are 2 extra slots;
			// 2x2 rooms fill up to 4 and every other size gets exactly 1.
			var numRemaining = roomData.BaseRoomConfig.Props.Length;
			
			var numExtraProps = 0;
			if (roomData.BaseRoomConfig.Size == RoomSize._2x2)
			{
				var allSlots = 4;
				numExtraProps = Math.Max(0, allSlots - numRemaining);
			}
			else if (roomData.BaseRoomConfig.Size == RoomSize._1x2)
			{
				var allSlots = 7;
				numExtraProps = Math.Max(0, allSlots - numRemaining);
			}
			else
			{
				numExtraProps = 1;
			}
			
			if (drs.TargetID == "gatheringTower")
			{
				// The random draw comes before the other tests, so this target always consumes one
				// draw here; a slot is spent only if a non-border cell passes the path check.
				if (random.Range(0, 6) == 0 && drs.NonLoopingFloor > 1 && numExtraProps > 0) // put mirage on
				{
					var mdLocation = availableLocations.TryRemoveRandom(random, l => !BoardUtils.IsOnBorder(l) && AreNotTooCloseToNeighbor(l));
					if (mdLocation != null)
					{
						yield return (new CardDataID("mirage"), mdLocation.Value);
						numExtraProps--;
					}
				}
			}
			
			// Gravestones have no random gate and may sit on the border.
			if (drs.TargetID == "cemeteryTower" && drs.NonLoopingFloor > 0 && numExtraProps > 0) // gravestone in graveyard
			{
				var gsLocation = availableLocations.TryRemoveRandom(random, AreNotTooCloseToNeighbor);
				if (gsLocation != null)
				{
					yield return (new CardDataID("gravestone"), gsLocation.Value);
					numExtraProps--;
				}
			}
			
			// The random draw is taken on every desert call, even when no slot is left.
			if (drs.TargetID == "desertTower" && random.Range(0, 2) == 0 && drs.NonLoopingFloor > 0 && numExtraProps > 0) // secret tunnels in desert
			{
				var stLocation = availableLocations.TryRemoveRandom(random, AreNotTooCloseToNeighbor);
				if (stLocation != null)
				{
					yield return (new CardDataID("secretTunnel"), stLocation.Value);
					numExtraProps--;
				}
			}
			
			// Places the void root here only if doVoidTemple survived the wall/pillar loop.
			if (drs.TargetID == "darkTower" && doVoidTemple && numExtraProps > 0)
			{
				var vrLocation = availableLocations.TryRemoveRandom(random, AreNotTooCloseToNeighbor);
				if (vrLocation != null)
				{
					yield return (new CardDataID("voidRoot"), vrLocation.Value);
					numExtraProps--;
				}
			}
			
			// For push, moving and old-pillar walls the random gate is evaluated first for every
			// target, so each call consumes those draws in this fixed order.
			if (random.Range(0, 5) == 0 && drs.NonLoopingFloor > 0 && numExtraProps > 0) // add push wall
			{
				var pushWallLocation = availableLocations.TryRemoveRandom(random, l => !BoardUtils.IsOnBorder(l) && AreNotTooCloseToNeighbor(l));
				if (pushWallLocation != null)
				{
					yield return (new CardDataID("pushWall"), pushWallLocation.Value);
					numExtraProps--;
				}
			}
			
			if (random.Range(0, 5) == 0 && drs.NonLoopingFloor > 0 && numExtraProps > 0) // add moving wall
			{
				var movingWallLocation = availableLocations.TryRemoveRandom(random, l => !BoardUtils.IsOnBorder(l) && AreNotTooCloseToNeighbor(l));
				if (movingWallLocation != null)
				{
					// One of the four directions is picked with a further draw.
					var directionOptions = new[] { new CardDataID("movingWallUp"), new CardDataID("movingWallDown"), new CardDataID("movingWallLeft"), new CardDataID("movingWallRight") };
					yield return (directionOptions.GetRandom(random), movingWallLocation.Value);
					numExtraProps--;
				}
			}
			
			if (random.Range(0, 3) == 0 && drs.NonLoopingFloor > 0 && numExtraProps > 0) // add old pillar
			{
				var oldPillarLocation = availableLocations.TryRemoveRandom(random, l => !BoardUtils.IsOnBorder(l) && AreNotTooCloseToNeighbor(l));
				if (oldPillarLocation != null)
				{
					yield return (new CardDataID("oldPillar"), oldPillarLocation.Value);
					numExtraProps--;
				}
			}
			
			// This gate passes for every draw except 0, so it fires far more often than the
			// others; a second draw picks the barrel variant.
			if (random.Range(0, 7) > 0 && drs.NonLoopingFloor > 0 && numExtraProps > 0) // add barrels, mor often
			{
				var oldPillarLocation = availableLocations.TryRemoveRandom(random, AreNotTooCloseToNeighbor);
				if (oldPillarLocation != null)
				{
					var o = random.Range(0, 3);
					if (o == 0)
					{
						yield return (new CardDataID("xBarrel"), oldPillarLocation.Value);
						numExtraProps--;
					}
					else if (o == 1)
					{
						yield return (new CardDataID("oBarrel"), oldPillarLocation.Value);
						numExtraProps--;
					}
					else
					{
						yield return (new CardDataID("iBarrel"), oldPillarLocation.Value);
						numExtraProps--;
					}
				}
			}
			
			// Leftover slots become plain barrels until they run out or no cell passes the check.
			if (numExtraProps > 0)
			{
				for (var i = numExtraProps; i > 0; i--)
				{
					var barrelLocation = availableLocations.TryRemoveRandom(random, AreNotTooCloseToNeighbor);
					if (barrelLocation != null)
					{
						yield return (new CardDataID("barrel"), barrelLocation.Value);
						numExtraProps--;
					}
					else
					{
						break;
					}
				}
			}
		}

		///////////////////////////////////
		
		private static QuestBuilder PickQuestBuilder(string targetID)
		{
			// Asked of the registered builder on every call, including twice within one
			// post-mezzanine calculation.
			return BuildBuilder(targetID).BuildQuestBuilder();
		}
		
		public static CardDataID[] BuildMonsterDeck(DungeonRunState drs)
		{
			// Each stage takes the previous stage's deck: target deck, then quest changes, then
			// difficulty and accessibility, then looping, so reordering them changes the result.
			var baseMons = BuildBuilder(drs.TargetID).BuildMonsterDeck(drs);
			baseMons = PickQuestBuilder(drs.TargetID).ModifyMonsterDeck(baseMons, drs);
			baseMons = DifficultyUtils.ModifyMonsterDeck(baseMons, drs.Difficulty, drs.RunAccessibilityOptions);
			baseMons = LoopingUtils.ModifyMonsterDeck(baseMons, drs);
			
			return baseMons;
		}
		
		///////////////////////////////////

		public static bool IsOnLastMezzanineOfCurrentFloor(DungeonRunState drs)
		{
			var buildBuilder = BuildBuilder(drs.TargetID);
			var postFloorMezz = CalculatePostMainMezzanines(buildBuilder, drs).Count();
			// Post-main mezzanines are numbered 1 to the list length, so the last one matches the
			// list count.
			return drs.MezzanineNumber == postFloorMezz;
		}

		public static int NumPreMezzanineNumberForFloor(DungeonRunState drs, int floor, MetaSaveStateV10 m)
		{
			var buildBuilder = BuildBuilder(drs.TargetID);
			var preFloorMezz = CalculatePreMainMezzanines(buildBuilder, drs, m, floor).Count();
			return preFloorMezz;
		}
		
		public static MezzanineData GetCurrentMezzanineData(DungeonRunState drs, MetaSaveStateV10 m)
		{
			var buildBuilder = BuildBuilder(drs.TargetID);
			
			// Negative numbers count back from the end of the pre-main list: with 3 entries, -3
			// maps to index 0 and -1 to index 2. Positive numbers index the post-main list from 1.
			// Zero or out-of-range values give null.
			if (drs.MezzanineNumber < 0)
			{
				var preMezzDatas = CalculatePreMainMezzanines(buildBuilder, drs, m, drs.NonLoopingFloor).ToArray();
				var index = preMezzDatas.Length - -drs.MezzanineNumber;
				if (index >= 0 && index < preMezzDatas.Length)
				{
					return preMezzDatas[index];
				}
			}
			else if (drs.MezzanineNumber > 0)
			{
				var postMezzDatas = CalculatePostMainMezzanines(buildBuilder, drs).ToArray();
				var index = drs.MezzanineNumber - 1;
				if (index >= 0 && index < postMezzDatas.Length)
				{
					return postMezzDatas[index];
				}
			}
			
			return null;
		}
		
		private static IEnumerable<MezzanineData> CalculatePreMainMezzanines(ISpecificDungeonRunBuilder b, DungeonRunState drs, MetaSaveStateV10 m, int forFloor)
		{
			// Pre-main mezzanines come only from the quest builder, for the floor passed in.
			return PickQuestBuilder(drs.TargetID).GetPreMainMezzanines(drs, m, forFloor);
		}
		
		private static IEnumerable<MezzanineData> CalculatePostMainMezzanines(ISpecificDungeonRunBuilder b, DungeonRunState drs)
		{
			// Seeding from the run seed makes the target builder's post mezzanines the same on
			// every recomputation, which keeps IsOnLastMezzanineOfCurrentFloor and
			// GetCurrentMezzanineData in agreement.
			var mezzRandom = new MyRandom(drs.RunSeed);
			// Order: quest after-main mezzanines, then the target's own, then the quest's trailing
			// ones.
			return PickQuestBuilder(drs.TargetID).GetAfterMainMezzanines(drs)
				.Concat(b.GetPostMezzanines(mezzRandom, drs))
				.Concat(PickQuestBuilder(drs.TargetID).GetTrailingMezzanines(drs));
		}
		
		public static IEnumerable<IQuestTemplate> CalculateStartingQuests(DungeonRunState drs)
		{
			return PickQuestBuilder(drs.TargetID).CalculateStartingQuests(drs);
		}

		///////////////////////////////////
		
		public static RoomSize GetRoomSize(DungeonRunState drs, int room)
		{
			return BuildBuilder(drs.TargetID).GetRoomSize(drs, room);
		}

		public static (bool isCursedTrinket, bool knifeDrop) RoomChangeLootIsTrinket(DungeonRunState drs, int roomFrom)
		{
			return BuildBuilder(drs.TargetID).RoomChangeLootIsTrinket(drs, roomFrom);
		}

		public static int NumRooms(DungeonRunState drs)
		{
			return BuildBuilder(drs.TargetID).NumRooms(drs);
		}

		#region SLOW!

		public static int NumFloors(string targetID)
		{
			// Any failure, including a missing registration, is rethrown with the target ID; the
			// inner exception survives only as text in the message.
			try
			{
				return BuildBuilder(targetID).NumFloors();
			}
			catch (Exception e)
			{
				throw new Exception($"Could not build builder for target {targetID}: {e}");
			}
		}

		public static int LootLevel(string targetID, int floor)
		{
			return BuildBuilder(targetID).LootLevel(floor);
		}
		
		public static bool IsBossFloor(DungeonRunState drs)
		{
			// A floor counts as a boss floor when its looped floor index has any boss phases; each
			// call repeats the builder lookup and floor count.
			return BuildBuilder(drs.TargetID).NumBossPhasesOnFloor(drs.LoopingFloor(NumFloors(drs.TargetID))) > 0;
		}
		
		public static int NumBossPhasesOnFloor(DungeonRunState drs)
		{
			return BuildBuilder(drs.TargetID).NumBossPhasesOnFloor(drs.LoopingFloor(NumFloors(drs.TargetID)));
		}
		
		#endregion SLOW!
	}
}
