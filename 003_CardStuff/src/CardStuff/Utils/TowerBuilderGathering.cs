/*
 * Sets up an eight-floor gathering tower run. For the current looping floor it builds the monster
 * deck, lists the mezzanines shown after the floor, and sets the room count, sizes, monster caps
 * and which room changes give the special loot. It keeps no state, and each method derives the
 * floor from drs on its own, so the methods can be called in any order. It differs from the desert
 * builder in three places: floor 1 has two medium rooms before a large one, the floor-6 prison
 * depends on the hero class, and boss phases come from BansheeCardBehavior.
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
	public class TowerBuilderGathering : ISpecificDungeonRunBuilder {
		/// <summary>
		/// A new DefaultRoomLootBuilder is made on every read, so two callers never share one.
		/// </summary>
		public IRoomLootBuilder RoomLootBuilder => new DefaultRoomLootBuilder();
		
		public CardDataID[] BuildMonsterDeck(DungeonRunState drs) {
			// Floor index from LoopingFloor, given the floor count DungeonRunBuilder reports for
			// the run's target; every method in this class uses the same derivation.
			var loopFloor = drs.LoopingFloor(DungeonRunBuilder.NumFloors(drs.TargetID));
			// Each entry is a run of identical cards; the default arm covers floor 7 and any index
			// not listed, and it is the only deck with a banshee.
			List<IEnumerable<CardDataID>> monsterDeckInfo = loopFloor switch {
				0 => new List<IEnumerable<CardDataID>> {
					Enumerable.Repeat(new CardDataID("skeleton") ,7)
				},
				1 => new List<IEnumerable<CardDataID>> {
					Enumerable.Repeat(new CardDataID("skeleton") ,8),
					Enumerable.Repeat(new CardDataID("orc") ,1)
				},
				2 => new List<IEnumerable<CardDataID>> {
					Enumerable.Repeat(new CardDataID("skeleton") ,8),
					Enumerable.Repeat(new CardDataID("orc") ,3),
					Enumerable.Repeat(new CardDataID("archer") ,2)
				},
				3 => new List<IEnumerable<CardDataID>> {
					Enumerable.Repeat(new CardDataID("skeleton") ,7),
					Enumerable.Repeat(new CardDataID("orc") ,4),
					Enumerable.Repeat(new CardDataID("archer") ,2),
					Enumerable.Repeat(new CardDataID("shaman") ,1)
				},
				4 => new List<IEnumerable<CardDataID>> {
					Enumerable.Repeat(new CardDataID("orc") ,7),
					Enumerable.Repeat(new CardDataID("brute") ,2),
					Enumerable.Repeat(new CardDataID("archer") ,3),
					Enumerable.Repeat(new CardDataID("shaman") ,2)
				},
				5 => new List<IEnumerable<CardDataID>> {
					Enumerable.Repeat(new CardDataID("brute") ,3),
					Enumerable.Repeat(new CardDataID("orc") ,6),
					Enumerable.Repeat(new CardDataID("archer") ,3),
					Enumerable.Repeat(new CardDataID("wizard") ,2)
				},
				6 => new List<IEnumerable<CardDataID>> {
					Enumerable.Repeat(new CardDataID("brute") ,4),
					Enumerable.Repeat(new CardDataID("armoredOrc") ,4),
					Enumerable.Repeat(new CardDataID("archer") ,3),
					Enumerable.Repeat(new CardDataID("wizard") ,2)
				},
				_ => new List<IEnumerable<CardDataID>> {
					Enumerable.Repeat(new CardDataID("armoredOrc") ,3),
					Enumerable.Repeat(new CardDataID("brute") ,1),
					Enumerable.Repeat(new CardDataID("archer") ,1),
					Enumerable.Repeat(new CardDataID("shaman") ,1),
					Enumerable.Repeat(new CardDataID("banshee") ,1)
				},
			 };
			// Joins the runs in the order listed, without shuffling; floor 2 gives 8 skeleton, 3
			// orc and 2 archer, 13 cards in all.
			return monsterDeckInfo.SelectMany(d=>d).ToArray();
		}
		/// <summary>
		/// This is an iterator, so the branches run only when the result is enumerated; floor 7 and
		/// any unlisted floor yield nothing.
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
				// Takes one draw from runRandom on each enumeration, so enumerating twice can
				// choose a different mezzanine and shifts later draws.
				if (runRandom.Chance(0.5f)) {
					yield return new MezzanineDataGauntlet();
				} else {
					yield return new MezzanineDataDoubleCellDoor();
				}
				yield return new MezzanineDataNPCOnly(new CardDataID("healer"));
				// The second merchant flag is true only in the first loop, when LoopIndex is 0.
				yield return new MezzanineDataMerchant(true, loop == 0);
			} else if (loopFloor == 6) {
				// Maps the hero class to a prisoner class; any other class, including null, gives
				// null, the same value the other prisons pass.
				var prisonerClass = drs.HeroClass switch {
					"knight" => "shieldMaiden",
					"rogue" => "courtJester",
					"mage" => "volatileSorcerer",
					_ => null,
				};
				yield return new MezzanineDataPrison(prisonerClass, false, false, new CardDataID("cardsmith"), new CardDataID("pyromaniac"));
				yield return new MezzanineDataApothecary();
				yield return new MezzanineDataEndRunBinary();
			}
		}
		/// <summary>
		/// Floor 1 differs from the desert layout: rooms 0 and 1 are medium, and only room 2 and
		/// later are large.
		/// </summary>
		public RoomSize GetRoomSize(DungeonRunState drs, int room) {
			var loopFloor = drs.LoopingFloor(DungeonRunBuilder.NumFloors(drs.TargetID));
			if (loopFloor == 0) {
				return room == 0 ? RoomSize.Small : RoomSize.Medium;
			} else if (loopFloor == 1) {
				return (room == 0 || room == 1) ? RoomSize.Medium : RoomSize.Large;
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
		/// Uses the raw floor argument, not the looping floor: floor 5 passes the thresholds 2 and
		/// 4 and returns 2, and floor 6 or higher returns 3.
		/// </summary>
		public int LootLevel(int floor) {
			int count = 0;
			if(floor >= 2) count++;
			if(floor >= 4) count++;
			if(floor >= 6) count++;
			return count;
		}
		/// <summary>
		/// Only floor 7, whose deck holds the banshee, reports BansheeCardBehavior's phase count.
		/// </summary>
		public int NumBossPhasesOnFloor(int floor) => floor == NumFloors() - 1 ? BansheeCardBehavior.NumPhasesStatic : 0;
	}
}
