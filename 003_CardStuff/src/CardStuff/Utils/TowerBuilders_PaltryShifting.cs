/*
 * Supplies two tower layouts through ISpecificDungeonRunBuilder: a five-floor tower with fixed
 * monster decks, and an eight-floor tower whose decks are drawn at random per floor. Nearly every
 * method first reduces the run state to a floor index with drs.LoopingFloor, passing the floor
 * count that DungeonRunBuilder reports for drs.TargetID, and then branches on that index. In each
 * tower the last floor differs throughout: it has one room, it is Large, and it reports boss
 * phases from that boss's card behavior. LootLevel and NumBossPhasesOnFloor take a floor number
 * directly instead of reading the run state.
 */
using Action;
using Base.Board;
using Base.Card;
using Entitas;
using Godot;
using System.Collections.Generic;
using System.Linq;
using CardStuff.Base.Card;

namespace CardStuff.Utils
{
    /// <summary>
    /// Five-floor tower (floors 0 to 4) whose monster deck for each floor is a fixed list, so every
    /// run on a given floor gets the same cards.
    /// </summary>
    public class TowerBuilderPaltry : ISpecificDungeonRunBuilder
    {
        #region ==================== deck
        /// <summary>
        /// Builds the deck by concatenating groups of repeated IDs in the order written, with no
        /// shuffling here. Floor 0 gives 7 cards (6+1), floor 1 gives 9, floor 2 gives 9 and floor
        /// 3 gives 10. Floor 4 gives 6, including one orok, the boss whose phases
        /// NumBossPhasesOnFloor reports. Any other floor index yields an empty array.
        /// </summary>
        public CardDataID[] BuildMonsterDeck(DungeonRunState drs)
        {
            int LFloor = drs.LoopingFloor(DungeonRunBuilder.NumFloors(drs.TargetID));
            switch (LFloor)
            {
                case 0:
                    return (new[] {
                        Enumerable.Repeat<CardDataID>(new CardDataID("skelegnon"   ), 6),
                        Enumerable.Repeat<CardDataID>(new CardDataID("lackey"), 1),
                    }).SelectMany(d => d).ToArray();
                case 1:
                    return (new[] {
                        Enumerable.Repeat<CardDataID>(new CardDataID("skelegnon"   ), 6),
                        Enumerable.Repeat<CardDataID>(new CardDataID("lackey"), 3),
                    }).SelectMany(d => d).ToArray();
                case 2:
                    return (new[] {
                        Enumerable.Repeat<CardDataID>(new CardDataID("skelegnon" ), 3),
                        Enumerable.Repeat<CardDataID>(new CardDataID("lackey"), 4),
                        Enumerable.Repeat<CardDataID>(new CardDataID("archer"), 2),
                    }).SelectMany(d => d).ToArray();
                case 3:
                    return (new[] {
                        Enumerable.Repeat<CardDataID>(new CardDataID("sentry"), 3),
                        Enumerable.Repeat<CardDataID>(new CardDataID("lackey"), 4),
                        Enumerable.Repeat<CardDataID>(new CardDataID("archer"), 3),
                    }).SelectMany(d => d).ToArray();
                case 4:
                    return (new[] {
                        Enumerable.Repeat<CardDataID>(new CardDataID("sentry"), 2),
                        Enumerable.Repeat<CardDataID>(new CardDataID("lackey"), 1),
                        Enumerable.Repeat<CardDataID>(new CardDataID("archer"), 2),
                        Enumerable.Repeat<CardDataID>(new CardDataID("orok"), 1),
                    }).SelectMany(d => d).ToArray();
                default:
                    return (new List<IEnumerable<CardDataID>>()).SelectMany(d => d).ToArray();
            }
        }
        /// <summary>
        /// Caps the monsters per room by floor and room index. Floors 0 and 1 ramp across rooms (2,
        /// 3, 4 and 3, 3, 4). The last floor returns 3, because NumRooms gives it only room 0.
        /// Floors 2 and 3 allow 4 in every room.
        /// </summary>
        public int MaxMonsters(DungeonRunState drs, int room)
        {
            int LFloor = drs.LoopingFloor(DungeonRunBuilder.NumFloors(drs.TargetID));

            if (LFloor == 0)
            {
                if (room == 0) return 2;
                else if (room == 1) return 3;
                else return 4;
            }
            else if (LFloor == 1)
            {
                if (room == 0) return 3;
                else if (room == 1) return 3;
                else return 4;
            }
            else if (LFloor == NumFloors() - 1)
            {
                if (room == 0) return 3;
                else return 4;
            }
            else
            {
                return 4;
            }
        }
        #endregion
        #region ==================== mexxanines/ rooms
        /// <summary>
        /// Yields the mezzanines that follow a floor, in order. Floors 0, 2 and 4 get a prison with
        /// cardsmith plus trader (floor 0) or pyromaniac (later floors). Floor 3 puts a merchant
        /// before its prison, floor 4 follows its prison with an apothecary, and floor 1 gets a
        /// regular binary. A floor index outside 0 to 4 yields nothing.
        /// </summary>
        public IEnumerable<MezzanineData> GetPostMezzanines(MyRandom runRandom, DungeonRunState drs)
        {
            int LFloor = drs.LoopingFloor(DungeonRunBuilder.NumFloors(drs.TargetID));
            if (LFloor == 0)
            {
                yield return new MezzanineDataPrison(null, false, true, new CardDataID("cardsmith"), new CardDataID("trader"));
            }
            else if (LFloor == 1)
            {
                yield return new MezzanineDataRegularBinary();
            }
            else if (LFloor == 2)
            {
                yield return new MezzanineDataPrison(null, false, false, new CardDataID("cardsmith"), new CardDataID("pyromaniac"));
            }
            else if (LFloor == 3)
            {
                yield return new MezzanineDataMerchant(true, true);
                yield return new MezzanineDataPrison(null, false, false, new CardDataID("cardsmith"), new CardDataID("pyromaniac"));
            }
            else if (LFloor == 4)
            {
                yield return new MezzanineDataPrison(null, false, false, new CardDataID("cardsmith"), new CardDataID("pyromaniac"));
                yield return new MezzanineDataApothecary();
            }
        }
        public RoomSize GetRoomSize(DungeonRunState drs, int room)
        {
            int LFloor = drs.LoopingFloor(DungeonRunBuilder.NumFloors(drs.TargetID));
            // Only the first room of the first floor is Small.
            if (room == 0 && LFloor == 0) return RoomSize.Small;
            // Index 4, the boss floor, is Large; rooms 1 and 2 of floor 0 and every room of floors
            // 1 to 3 fall through to Medium.
            if (LFloor == NumFloors() - 1) return RoomSize.Large;
            return RoomSize.Medium;
        }
        #endregion
        #region =================================== other
        public int NumFloors() { return 5; }
        /// <summary>
        /// Gives the last floor a single room and every other floor three.
        /// </summary>
        public int NumRooms(DungeonRunState drs)
        {
            if (drs.LoopingFloor(DungeonRunBuilder.NumFloors(drs.TargetID)) == NumFloors() - 1) return 1;
            return 3;
        }
        /// <summary>
        /// The first element is the loot-screen flag for leaving roomFrom, and the second is the
        /// trinket flag. Here a loot screen appears only when leaving room 0 of floor 2 or room 1
        /// of floor 3, and the trinket flag is always false.
        /// </summary>
        public (bool, bool) RoomChangeLootIsTrinket(DungeonRunState drs, int roomFrom)
        {
            int LFloor = drs.LoopingFloor(DungeonRunBuilder.NumFloors(drs.TargetID));
            bool willHaveLootScreen =
                LFloor == 2 && roomFrom == 0 ||
                LFloor == 3 && roomFrom == 1 ||
                false;
            bool isTrinket = false;
            return (willHaveLootScreen, isTrinket);
        }
        /// <summary>
        /// Takes a raw floor number rather than the looping floor: floors 0 and 1 give loot level
        /// 0, and floor 2 and above give 1.
        /// </summary>
        public int LootLevel(int floor)
        {
            int lootlevel = 0;
            if (floor >= 2) lootlevel++;
            return lootlevel;
        }
        /// <summary>
        /// Constructs a new DefaultRoomLootBuilder on every read, so no instance is shared between
        /// reads.
        /// </summary>
        public IRoomLootBuilder RoomLootBuilder { get { return new DefaultRoomLootBuilder(); } }
        /// <summary>
        /// Only floor 4, the last, reports boss phases, taken from the orok behavior's static
        /// count; every other floor returns 0.
        /// </summary>
        public int NumBossPhasesOnFloor(int floor) { return floor == NumFloors() - 1 ? CardStuff.Card.OrokCardBehavior.NumPhasesStatic : 0; }
        #endregion
    }
    /// <summary>
    /// Eight-floor tower (floors 0 to 7) whose decks pick two monsters from each tier using a
    /// generator seeded from the floor seed, ending on a floor with a coelescus boss.
    /// </summary>
    public class TowerBuilderShifting : ISpecificDungeonRunBuilder
    {
        #region ==================== seed
        /// <summary>
        /// Builds a seed from the system's local date as year*10000 + month*100 + day, so the
        /// digits read year, month, day. The value stays the same for a whole calendar day and
        /// changes at local midnight.
        /// </summary>
        public static int CalculateTodaysShiftingTowerSeed()
        {
            var dict = Godot.Time.GetDateDictFromSystem(false);
            return (int)dict["year"] * 10000 + (int)dict["month"] * 100 + (int)dict["day"];
        }
        #endregion
        #region ==================== deck
        public CardDataID[] BuildMonsterDeck(DungeonRunState drs)
        {
            // Five tiers of candidate monsters. Each cqm call below picks two distinct entries
            // from one tier, so every tier needs at least two entries.
            var L_1monsters = new[] {
                new CardDataID("skeleton"),
                new CardDataID("sentry"),
                new CardDataID("mummy"),
                new CardDataID("zombie"),
            };
            var L_2monsters = new[] {
                new CardDataID("pitati"),
                new CardDataID("archer"),
                new CardDataID("packRat"),
            };
            var L_3monsters = new[] {
                new CardDataID("ratConjurer"),
                new CardDataID("hekaPriest"),
                new CardDataID("shaman"),
            };
            var L_4monsters = new[] {
                new CardDataID("protector"),
                new CardDataID("brute"),
                new CardDataID("ghoul"),
            };
            var L_5monsters = new[] {
                new CardDataID("medjay"),
                new CardDataID("zealot"),
                new CardDataID("stalker"),
            };

            // One generator, created from drs.FloorSeed, feeds every cqm call on this floor in the
            // order the calls appear. Reordering or adding calls therefore changes which monsters
            // get picked.
            MyRandom runRandom = new MyRandom(drs.FloorSeed);
            int LFloor = drs.LoopingFloor(DungeonRunBuilder.NumFloors(drs.TargetID));
            // Deck sizes before packRat doubling: floor 0 has 7 cards, floor 1 has 10, floor 2 has
            // 12, floor 3 has 14, floor 4 has 15, floor 5 has 14 and floor 6 has 17.
            switch (LFloor)
            {
                case 0:
                    return (new[] {
                        cqm(L_1monsters, 4, 3, runRandom),
                    }).SelectMany(d => d).ToArray();
                case 1:
                    return (new[] {
                        cqm(L_1monsters, 4, 3, runRandom),
                        cqm(L_2monsters, 2, 1, runRandom),
                    }).SelectMany(d => d).ToArray();
                case 2:
                    return (new[] {
                        cqm(L_1monsters, 4, 3, runRandom),
                        cqm(L_2monsters, 2, 1, runRandom),
                        cqm(L_3monsters, 1, 1, runRandom),
                    }).SelectMany(d => d).ToArray();
                // A count of 0 still draws two monsters but adds only the first, as with the
                // single L_4monsters pick on this floor.
                case 3:
                    return (new[] {
                        cqm(L_4monsters, 1, 0, runRandom),
                        cqm(L_1monsters, 4, 4, runRandom),
                        cqm(L_2monsters, 2, 1, runRandom),
                        cqm(L_3monsters, 1, 1, runRandom),
                    }).SelectMany(d => d).ToArray();
                case 4:
                    return (new[] {
                        cqm(L_4monsters, 3, 0, runRandom),
                        cqm(L_1monsters, 3, 2, runRandom),
                        cqm(L_2monsters, 2, 1, runRandom),
                        cqm(L_3monsters, 1, 1, runRandom),
                        cqm(L_5monsters, 2, 0, runRandom),
                    }).SelectMany(d => d).ToArray();
                case 5:
                    return (new[] {
                        cqm(L_4monsters, 3, 3, runRandom),
                        cqm(L_2monsters, 2, 1, runRandom),
                        cqm(L_3monsters, 2, 1, runRandom),
                        cqm(L_5monsters, 2, 0, runRandom),
                    }).SelectMany(d => d).ToArray();
                case 6:
                    return (new[] {
                        cqm(L_4monsters, 4, 3, runRandom),
                        cqm(L_2monsters, 2, 0, runRandom),
                        cqm(L_3monsters, 2, 1, runRandom),
                        cqm(L_5monsters, 3, 2, runRandom),
                    }).SelectMany(d => d).ToArray();
                // Covers floor 7, the last, and any index above 6. It adds 2+2 from L_4monsters,
                // 2+2 from L_5monsters and one coelescus, for 9 cards. The coelescus is the boss
                // whose phases NumBossPhasesOnFloor reports.
                default:
                    return (new[] {
                        cqm(L_4monsters, 2, 2, runRandom),
                        cqm(L_5monsters, 2, 2, runRandom),
                        Enumerable.Repeat<CardDataID>(new CardDataID("coelescus"), 1),
                    }).SelectMany(d => d).ToArray();
            }
        }
        /// <summary>
        /// Floor 0 ramps 2, 3, 7 by room index, and every other floor gives 5, 6, 7. The last floor
        /// returns 5, because NumRooms gives it only room 0.
        /// </summary>
        public int MaxMonsters(DungeonRunState drs, int room)
        {
            int LFloor = drs.LoopingFloor(DungeonRunBuilder.NumFloors(drs.TargetID));

            if (LFloor == 0)
            {
                if (room == 0) return 2;
                else if (room == 1) return 3;
                else return 7;
            }
            else if (LFloor == NumFloors() - 1)
            {
                if (room == 0) return 5;
                else if (room == 1) return 6;
                else return 7;
            }
            else
            {
                if (room == 0) return 5;
                else if (room == 1) return 6;
                else return 7;
            }
        }
        #endregion
        #region ==================== mexxanines/ rooms
        /// <summary>
        /// Yields the mezzanines that follow each floor, in order. Floors above 6 get none, and
        /// floor 6 ends with the end-run binary.
        /// </summary>
        public IEnumerable<MezzanineData> GetPostMezzanines(MyRandom runRandom, DungeonRunState drs)
        {
            int LFloor = drs.LoopingFloor(DungeonRunBuilder.NumFloors(drs.TargetID));
            int loop = LoopingUtils.LoopIndex(drs);
            if (LFloor == 0)
            {
                yield return new MezzanineDataPrison(null, false, true, new CardDataID("cardsmith"), new CardDataID("trader"));
            }
            else if (LFloor == 1)
            {
                yield return new MezzanineDataRegularBinary();
            }
            else if (LFloor == 2)
            {
                yield return new MezzanineDataPrison(null, true, false, new CardDataID("cardsmith"), new CardDataID("pyromaniac"));
            }
            else if (LFloor == 3)
            {
                yield return new MezzanineDataMerchant(true, false);
                yield return new MezzanineDataRegularBinary();
            }
            else if (LFloor == 4)
            {
                yield return new MezzanineDataApothecary();
                yield return new MezzanineDataPrison(null, false, false, new CardDataID("cardsmith"), new CardDataID("pyromaniac"));
            }
            else if (LFloor == 5)
            {
                // Consumes a value from the caller's runRandom, which shifts any later draws the
                // caller makes from it.
                if (runRandom.Chance(0.5f))
                    yield return new MezzanineDataGauntlet();
                else
                    yield return new MezzanineDataDoubleCellDoor();
                yield return new MezzanineDataNPCOnly(new CardDataID("healer"));
                // loop comes from LoopingUtils.LoopIndex; the merchant's second argument is true
                // only when loop is 0.
                yield return new MezzanineDataMerchant(true, loop == 0);
            }
            else if (LFloor == 6)
            {
                // Picks the prisoner NPC by hero class. Any class other than knight, rogue or mage
                // leaves it null, the same value the other prisons pass.
                string prisonerNPC = null;
                switch (drs.HeroClass)
                {
                    case "knight": prisonerNPC = "gourmand"; break;
                    case "rogue": prisonerNPC = "joker"; break;
                    case "mage": prisonerNPC = "theorist"; break;
                }
                yield return new MezzanineDataPrison(prisonerNPC, false, false, new CardDataID("cardsmith"), new CardDataID("pyromaniac"));
                yield return new MezzanineDataApothecary();
                yield return new MezzanineDataEndRunBinary();
            }
        }
        /// <summary>
        /// Floor 0 is Small for room 0 and Medium after that; the last floor's single room is
        /// Large.
        /// </summary>
        public RoomSize GetRoomSize(DungeonRunState drs, int room)
        {
            int LFloor = drs.LoopingFloor(DungeonRunBuilder.NumFloors(drs.TargetID));

            if (LFloor == 0)
            {
                if (room == 0) return RoomSize.Small;
                return RoomSize.Medium;
            }
            if (LFloor == NumFloors() - 1) return RoomSize.Large;
            // After floor 0, only the first room is Medium and the later rooms are Large.
            if (room == 0) return RoomSize.Medium;
            return RoomSize.Large;
        }
        #endregion
        #region =================================== other
        /// <summary>
        /// Shuffles input with random, keeps the first two entries as x_monster and y_monster, and
        /// yields x copies of the first followed by y of the second. input needs at least two
        /// entries, or indexing xy[1] throws. A packRat pick doubles its own count: with x=2, y=1
        /// and packRat first, the result is four packRats and then one other monster.
        /// </summary>
        internal static IEnumerable<CardDataID> cqm(CardDataID[] input, int x, int y, MyRandom random)
        {
            CardDataID[] xy = input.Shuffle(random).Take(2).ToArray();
            var x_monster = xy[0];
            var y_monster = xy[1];
            if (x_monster.BaseID == "packRat")
                x *= 2;
            if (y_monster.BaseID == "packRat")
                y *= 2;
            for (int i = 0; i < x; i++)
            {
                yield return x_monster;
            }
            for (int i = 0; i < y; i++)
            {
                yield return y_monster;
            }
        }
        /// <summary>
        /// Floors run from 0 to 7. Index 7 (NumFloors()-1) is the single-room boss floor checked in
        /// MaxMonsters, GetRoomSize, NumRooms and NumBossPhasesOnFloor.
        /// </summary>
        public int NumFloors() { return 8; }
        public int NumRooms(DungeonRunState drs)
        {
            if (drs.LoopingFloor(DungeonRunBuilder.NumFloors(drs.TargetID)) == NumFloors() - 1) return 1;
            return 3;
        }
        /// <summary>
        /// Loot screens appear when leaving room 0 of floors 1, 3 and 5. The trinket flag is true
        /// for every room on floor 3, so floor 3's screen is the only one paired with true.
        /// </summary>
        public (bool, bool) RoomChangeLootIsTrinket(DungeonRunState drs, int roomFrom)
        {
            int LFloor = drs.LoopingFloor(DungeonRunBuilder.NumFloors(drs.TargetID));
            bool willHaveLootScreen =
                LFloor == 1 && roomFrom == 0 ||
                LFloor == 3 && roomFrom == 0 ||
                LFloor == 5 && roomFrom == 0 ||
                false;
            bool isTrinket = LFloor == 3;
            return (willHaveLootScreen, isTrinket);
        }
        /// <summary>
        /// Takes a raw floor number and adds one level per two floors: floors 0-1 give 0, 2-3 give
        /// 1, 4-5 give 2, and 6 and up give 3. Floor 5, for example, passes the first two checks
        /// and returns 2.
        /// </summary>
        public int LootLevel(int floor)
        {
            int lootlevel = 0;
            if (floor >= 2) lootlevel++;
            if (floor >= 4) lootlevel++;
            if (floor >= 6) lootlevel++;
            return lootlevel;
        }
        public IRoomLootBuilder RoomLootBuilder { get { return new DefaultRoomLootBuilder(); } }
        /// <summary>
        /// Only floor 7 reports boss phases, taken from the coelescus behavior's static count,
        /// matching the coelescus card in the default deck.
        /// </summary>
        public int NumBossPhasesOnFloor(int floor) { return floor == NumFloors() - 1 ? CardStuff.Card.CoelescusCardBehavior.NumPhasesStatic : 0; }
        #endregion
    }
}
