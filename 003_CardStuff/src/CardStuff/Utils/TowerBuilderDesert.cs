/*
 * Sets up an eight-floor desert tower run. For the current looping floor it picks the monster
 * deck, the mezzanines after the floor, the room count, room sizes, monster caps and which room
 * changes give the special loot. Each per-floor method works out the floor index from drs the same
 * way, so the methods agree with each other without any shared state. The last floor (index 7) is
 * a single large room whose deck holds rahotep, and it is the only floor that reports boss phases.
 */
using System.Collections.Generic;
using System.Linq;
using Base.Board;
using Base.Card;
using CardStuff.Base.Card;
using CardStuff.Card;
using Godot;
using static Godot.Control;

namespace CardStuff.Utils {
	public class TowerBuilderDesert : ISpecificDungeonRunBuilder {
		/// <summary>
		/// A new DefaultRoomLootBuilder is made on every read, so two callers never share one.
		/// </summary>
		public IRoomLootBuilder RoomLootBuilder => new DefaultRoomLootBuilder();
		
		public CardDataID[] BuildMonsterDeck(DungeonRunState drs) {
			// Floor index from LoopingFloor, given the floor count DungeonRunBuilder reports for
			// the run's target; every switch below keys off this value.
			var loopFloor = drs.LoopingFloor(DungeonRunBuilder.NumFloors(drs.TargetID));
			// Each entry is a run of identical cards; the default arm covers floor 7 and any index
			// not listed.
			List<IEnumerable<CardDataID>> monsterDeckInfo = loopFloor switch {
				0 => new List<IEnumerable<CardDataID>> {
					Enumerable.Repeat(new CardDataID("mummy") ,7)
				},
				1 => new List<IEnumerable<CardDataID>> {
					Enumerable.Repeat(new CardDataID("mummy") ,7),
					Enumerable.Repeat(new CardDataID("pitati") ,3)
				},
				2 => new List<IEnumerable<CardDataID>> {
					Enumerable.Repeat(new CardDataID("mummy") ,7),
					Enumerable.Repeat(new CardDataID("pitati") ,3),
					Enumerable.Repeat(new CardDataID("hekaPriest") ,2)
				},
				3 => new List<IEnumerable<CardDataID>> {
					Enumerable.Repeat(new CardDataID("mummy") ,8),
					Enumerable.Repeat(new CardDataID("protector") ,1),
					Enumerable.Repeat(new CardDataID("pitati") ,3),
					Enumerable.Repeat(new CardDataID("hekaPriest") ,2)
				},
				4 => new List<IEnumerable<CardDataID>> {
					Enumerable.Repeat(new CardDataID("mummy") ,5),
					Enumerable.Repeat(new CardDataID("medjay") ,4),
					Enumerable.Repeat(new CardDataID("pitati") ,3),
					Enumerable.Repeat(new CardDataID("hekaPriest") ,2)
				},
				5 => new List<IEnumerable<CardDataID>> {
					Enumerable.Repeat(new CardDataID("medjay") ,8),
					Enumerable.Repeat(new CardDataID("protector") ,2),
					Enumerable.Repeat(new CardDataID("pitati") ,3),
					Enumerable.Repeat(new CardDataID("hekaPriest") ,2)
				},
				6 => new List<IEnumerable<CardDataID>> {
					Enumerable.Repeat(new CardDataID("medjay") ,4),
					Enumerable.Repeat(new CardDataID("zealot") ,3),
					Enumerable.Repeat(new CardDataID("protector") ,3),
					Enumerable.Repeat(new CardDataID("pitati") ,3),
					Enumerable.Repeat(new CardDataID("hekaPriest") ,2)
				},
				_ => new List<IEnumerable<CardDataID>> {
					Enumerable.Repeat(new CardDataID("medjay") ,2),
					Enumerable.Repeat(new CardDataID("zealot")  ,2),
					Enumerable.Repeat(new CardDataID("protector") ,1),
					Enumerable.Repeat(new CardDataID("pitati") ,1),
					Enumerable.Repeat(new CardDataID("rahotep") ,1)
				},
			 };
			// Joins the runs in the order listed, without shuffling; floor 3 gives 8 mummy, 1
			// protector, 3 pitati and 2 hekaPriest, 14 cards in all.
			return monsterDeckInfo.SelectMany(d=>d).ToArray();
		}
		/// <summary>
		/// This is an iterator: nothing runs, not even the floor-5 coin flip, until the result is
		/// enumerated, and floor 7 yields no mezzanine.
		/// </summary>
		public IEnumerable<MezzanineData> GetPostMezzanines(MyRandom runRandom, DungeonRunState drs) {
			var loopFloor = drs.LoopingFloor(DungeonRunBuilder.NumFloors(drs.TargetID));
			var loop = LoopingUtils.LoopIndex(drs);
			if (loopFloor == 0) {
				yield return new MezzanineDataPrison(null, false, true, new CardDataID("cardsmith"), new CardDataID("trader"));
			} else if (loopFloor == 1) {
				yield return new MezzanineDataRegularBinary();
			} else if (loopFloor == 2) {
				yield return new MezzanineDataPrison(null, true, false, new CardDataID("cardsmith"), new CardDataID("pyromaniac"));
			} else if (loopFloor == 3) {
				yield return new MezzanineDataMerchant(true, false);
				yield return new MezzanineDataRegularBinary();
			} else if (loopFloor == 4) {
				yield return new MezzanineDataApothecary();
				yield return new MezzanineDataPrison(null, false, false, new CardDataID("cardsmith"), new CardDataID("pyromaniac"));
			} else if (loopFloor == 5) {
				// Takes one draw from runRandom on each enumeration, so enumerating twice can pick
				// differently and shifts later draws.
				if (runRandom.Chance(0.5f)) {
					yield return new MezzanineDataGauntlet();
				} else {
					yield return new MezzanineDataDoubleCellDoor();
				}
				yield return new MezzanineDataNPCOnly(new CardDataID("healer"));
				// The second merchant flag is true only in the first loop, when LoopIndex is 0.
				yield return new MezzanineDataMerchant(true, loop == 0);
			} else if (loopFloor == 6) {
				yield return new MezzanineDataPrison(null, false, false, new CardDataID("cardsmith"), new CardDataID("pyromaniac"));
				yield return new MezzanineDataApothecary();
				yield return new MezzanineDataEndRunBinary();
			}
		}
		/// <summary>
		/// Floor 0 opens with a small room; the last floor (7) is all large; other floors start
		/// medium and then go large.
		/// </summary>
		public RoomSize GetRoomSize(DungeonRunState drs, int room) {
			var loopFloor = drs.LoopingFloor(DungeonRunBuilder.NumFloors(drs.TargetID));
			if (loopFloor == 0) {
				return room == 0 ? RoomSize.Small : RoomSize.Medium;
			} else if (loopFloor == NumFloors()-1) {
				return RoomSize.Large;
			} else {
				return room == 0 ? RoomSize.Medium : RoomSize.Large;
			}
		}
		/// <summary>
		/// Room 0, room 1 and every later room are capped at 2, 3 and 7 on floor 0, and at 5, 6 and
		/// 7 on all other floors.
		/// </summary>
		public int MaxMonsters(DungeonRunState drs, int room) {
			var loopFloor = drs.LoopingFloor(DungeonRunBuilder.NumFloors(drs.TargetID));
			if (loopFloor == 0) {
				return room == 0 ? 2 : (room == 1 ? 3 : 7);
			} else if (loopFloor == NumFloors() - 1) {
				return room == 0 ? 5 : (room == 1 ? 6 : 7);
			} else {
				return room == 0 ? 5 : (room == 1 ? 6 : 7);
			}
		}
		public int NumFloors() { return 8; }
		/// <summary>
		/// One room on floor 7 and three elsewhere, matching the three room cases in the size and
		/// cap methods.
		/// </summary>
		public int NumRooms(DungeonRunState drs) {
		   return drs.LoopingFloor(DungeonRunBuilder.NumFloors(drs.TargetID)) == NumFloors()-1 ? 1 : 3;
		}
		
		/// <summary>
		/// The first flag is true only when leaving room 0 on floors 1, 3 or 5; the second is true
		/// for every room of floor 3.
		/// </summary>
		public (bool, bool) RoomChangeLootIsTrinket(DungeonRunState drs, int roomFrom) {
			var loopFloor = drs.LoopingFloor(DungeonRunBuilder.NumFloors(drs.TargetID));
			var isItem = (loopFloor == 1 && roomFrom == 0) || (loopFloor == 3 && roomFrom == 0) || (loopFloor == 5 && roomFrom == 0);
			return (isItem, loopFloor == 3);
		}
		/// <summary>
		/// Counts the thresholds the raw floor argument has passed: floors 0-1 give 0, 2-3 give 1,
		/// 4-5 give 2, and 6 or higher give 3.
		/// </summary>
		public int LootLevel(int floor) {
			int count = 0;
			if(floor >= 2) count++;
			if(floor >= 4) count++;
			if(floor >= 6) count++;
			return count;
		}
		/// <summary>
		/// Only floor 7, whose deck holds rahotep, reports RahotepBehavior's phase count.
		/// </summary>
		public int NumBossPhasesOnFloor(int floor) => floor == NumFloors() - 1 ? RahotepBehavior.NumPhasesStatic : 0;
	}
}
