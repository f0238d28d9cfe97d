/*
 * Supplies the per-floor layout rules for two tower variants, with each class implementing
 * ISpecificDungeonRunBuilder through fixed tables keyed by floor. Most members first fold the
 * run's floor through drs.LoopingFloor, using the floor count that DungeonRunBuilder reports for
 * drs.TargetID. They then compare the result with hard-coded indices, and with their own
 * NumFloors() - 1 to single out the final floor. The two classes share no state, and each call
 * reads only the DungeonRunState passed in, plus runRandom in GetPostMezzanines. On the final
 * floor each variant gives one room, a deck with one styx or avoozlIntro card, no following
 * mezzanines and the phase count from the matching behavior class.
 */
namespace CardStuff.Utils
{
    using global::Base.Board;
    using global::Base.Card;
    using global::System.Collections.Generic;
    using global::System.Linq;

    /// <summary>
    /// Cemetery variant with eight floors, indexed 0 to 7; floor 7 is the one treated as the last
    /// floor everywhere NumFloors() - 1 is compared.
    /// </summary>
    public class TowerBuilderCemetery : ISpecificDungeonRunBuilder
    {
        /// <summary>
        /// A new DefaultRoomLootBuilder is built on every read of this property, so two reads never
        /// return the same instance.
        /// </summary>
        public IRoomLootBuilder RoomLootBuilder => new DefaultRoomLootBuilder();

        /// <summary>
        /// Builds the monster deck for the current floor by picking a list of repeated card IDs and
        /// flattening it into one array.
        /// </summary>
        public CardDataID[] BuildMonsterDeck(DungeonRunState drs)
        {
            // The discard arm catches floor 7 and also any other value the switch does not list,
            // including negatives, so an out-of-range floor gets the styx deck rather than an
            // exception.
            var prepared = drs.LoopingFloor(DungeonRunBuilder.NumFloors(drs.TargetID)) switch
            {
                0 => new List<IEnumerable<CardDataID>>
                 {                
                        Enumerable.Repeat(new CardDataID("zombie"), 7)
                 },
                 1 => new List<IEnumerable<CardDataID>>
                 {
                        Enumerable.Repeat(new CardDataID("zombie"), 5),
                        Enumerable.Repeat(new CardDataID("packRat"), 8)
                 },
                 2 => new List<IEnumerable<CardDataID>>
                 {
                        Enumerable.Repeat(new CardDataID("zombie"), 5),
                        Enumerable.Repeat(new CardDataID("packRat"), 8),
                        Enumerable.Repeat(new CardDataID("ratConjurer"), 2)
                 },
                 3 => new List<IEnumerable<CardDataID>>
                 {
                        Enumerable.Repeat(new CardDataID("zombie"), 5),
                        Enumerable.Repeat(new CardDataID("packRat"), 6),
                        Enumerable.Repeat(new CardDataID("ratConjurer"), 2),
                        Enumerable.Repeat(new CardDataID("brute"), 2)
                 },
                 4 => new List<IEnumerable<CardDataID>>
                 {
                        Enumerable.Repeat(new CardDataID("zombie"), 5),
                        Enumerable.Repeat(new CardDataID("packRat"), 6),
                        Enumerable.Repeat(new CardDataID("ratConjurer"), 2),
                        Enumerable.Repeat(new CardDataID("stalker"), 3)
                 },
                 5 => new List<IEnumerable<CardDataID>>
                 {
                        Enumerable.Repeat(new CardDataID("brute"), 5),
                        Enumerable.Repeat(new CardDataID("packRat"), 3),
                        Enumerable.Repeat(new CardDataID("ratConjurer"), 2),
                        Enumerable.Repeat(new CardDataID("stalker"), 3)
                 },
                 6 => new List<IEnumerable<CardDataID>>
                 {
                        Enumerable.Repeat(new CardDataID("brute"), 4),
                        Enumerable.Repeat(new CardDataID("ghoul"), 3),
                        Enumerable.Repeat(new CardDataID("ratConjurer"), 2),
                        Enumerable.Repeat(new CardDataID("stalker"), 3)
                 },
                _ => new List<IEnumerable<CardDataID>>
                 {
                        Enumerable.Repeat(new CardDataID("ghoul"), 4),
                        Enumerable.Repeat(new CardDataID("stalker"), 2),
                        Enumerable.Repeat(new CardDataID("styx"), 1),
                 }
            };

            // SelectMany concatenates the groups in list order and nothing here shuffles them; for
            // example floor 1 gives 5 zombie entries followed by 8 packRat entries, 13 cards in
            // all.
            return prepared.SelectMany(d => d).ToArray();
        }

        /// <summary>
        /// This is an iterator, so nothing runs until the result is enumerated, and enumerating it
        /// again reruns the body. Floors 0 to 6 each end with yield break after their own
        /// mezzanines, while floor 7 or any other value falls through every test and yields an
        /// empty sequence.
        /// </summary>
        public IEnumerable<MezzanineData> GetPostMezzanines(MyRandom runRandom, DungeonRunState drs)
        {
            int floor = drs.LoopingFloor(DungeonRunBuilder.NumFloors(drs.TargetID));
            // The loop index is read here but only used on floor 5, where it sets the merchant's
            // second argument.
            int loop = LoopingUtils.LoopIndex(drs);

            if (floor == 0)
            {
                //Floor 0
                yield return new MezzanineDataPrison(null, false, true, new CardDataID("cardsmith"), new CardDataID("trader"));
                yield break;
            }

            if (floor == 1)
            {
                //Floor 1
                yield return new MezzanineDataRegularBinary();
                yield break;
            }

            if (floor == 2)
            {
                //Floor 2
                yield return new MezzanineDataPrison(null, true, false, new CardDataID("cardsmith"), new CardDataID("pyromaniac"));
                yield break;
            }

            if (floor == 3)
            {
                //Floor 3
                yield return new MezzanineDataMerchant(true, false);
                yield return new MezzanineDataRegularBinary();
                yield break;
            }

            if (floor == 4)
            {
                //Floor 4
                yield return new MezzanineDataApothecary();
                yield return new MezzanineDataPrison(null, false, false, new CardDataID("cardsmith"), new CardDataID("pyromaniac"));
                yield break;
            }

            if (floor == 5)
            {
                // The random draw happens during enumeration and not when the method is called, so
                // each enumeration of the sequence consumes one more Chance call and may choose
                // differently.
                if (runRandom.Chance(0.5f))
                {
                    yield return new MezzanineDataGauntlet();
                }
                else
                {
                    yield return new MezzanineDataDoubleCellDoor();
                }

                yield return new MezzanineDataNPCOnly(new CardDataID("healer"));
                // The second argument is true only on the first pass through the tower, when loop
                // is 0.
                yield return new MezzanineDataMerchant(true, (loop == 0));
                yield break;
            }

            if (floor == 6)
            {
                // Maps the hero class to an ID that is passed as the prison's first argument; any
                // class not listed gives null, which is what every other prison call here passes.
                string winner = drs.HeroClass switch
                {
                    "knight" => "minimalist",
                    "rogue" => "thief",
                    "mage" => "aristocrat",
                    _ => null,
                };

                yield return new MezzanineDataPrison(winner, false, false, new CardDataID("cardsmith"), new CardDataID("pyromaniac"));
                yield return new MezzanineDataApothecary();                
                // Floor 6 is the last floor in this class that yields anything, and it ends with
                // the end-run choice.
                yield return new MezzanineDataEndRunBinary();
                yield break;
            }
        }

        /// <summary>
        /// Only room 0 of floor 0 is Medium; every other floor and room resolves to Large.
        /// </summary>
        public RoomSize GetRoomSize(DungeonRunState drs, int room)
        {
            int floor = drs.LoopingFloor(DungeonRunBuilder.NumFloors(drs.TargetID));

            if (floor == 0)
            {
                return room switch
                {
                    0 => RoomSize.Medium,
                    _ => RoomSize.Large
                };
            }
            else if (floor == NumFloors() - 1)
            {
                // Reached when the looped floor is 7, which has a single room according to
                // NumRooms.
                return RoomSize.Large;
            }

            // Both arms return Large, so every room on floors 1 to 6 is Large.
            return room switch
            {
                0 => RoomSize.Large,
                _ => RoomSize.Large
            };
        }

        /// <summary>
        /// Caps the monsters per room. Floor 0 ramps up through 2, 3 and 7, while every other floor
        /// uses 5, 6 and 7 for rooms 0, 1 and later.
        /// </summary>
        public int MaxMonsters(DungeonRunState drs, int room)
        {
            int floor = drs.LoopingFloor(DungeonRunBuilder.NumFloors(drs.TargetID));

            if (floor == 0)
            {
                return room switch
                {
                    0 => 2,
                    1 => 3,
                    _ => 7
                };
            }
            else if (floor == NumFloors() - 1)
            {
                // This table matches the general case. Because NumRooms gives floor 7 a single
                // room, only the room 0 value of 5 is normally reached.
                return room switch
                {
                    0 => 5,
                    1 => 6,
                    _ => 7
                };
            }

            return room switch
            {
                0 => 5,
                1 => 6,
                _ => 7
            };
        }

        /// <summary>
        /// Fixed count used for the last-floor tests as NumFloors() - 1 = 7; the looped floor
        /// itself is computed from DungeonRunBuilder.NumFloors instead.
        /// </summary>
        public int NumFloors()
        {
            return 8;
        }

        public int NumRooms(DungeonRunState drs)
        {
            // For example, a looped floor of 7 gives one room and floors 0 to 6 give three.
            return (drs.LoopingFloor(DungeonRunBuilder.NumFloors(drs.TargetID)) == NumFloors() - 1) ? 1 : 3;
        }

        /// <summary>
        /// Returns a pair of flags for the loot offered when leaving room roomFrom on the current
        /// floor.
        /// </summary>
        public (bool, bool) RoomChangeLootIsTrinket(DungeonRunState drs, int roomFrom)
        {
            int floor = drs.LoopingFloor(DungeonRunBuilder.NumFloors(drs.TargetID));

            bool convertRoomOne;

            // The first flag is true only when leaving room 0 on floors 1, 3 or 5; leaving room 1
            // on those floors, or room 0 on any other floor, leaves it false.
            if ((floor == 1 && roomFrom == 0) || (floor == 3 && roomFrom == 0) || ((floor == 5) && roomFrom == 0))
            {
                convertRoomOne = true;
            }
            else
            {
                convertRoomOne = false;
            }

            // The second flag ignores roomFrom and is true for every room on floor 3, so floor 3
            // with roomFrom 1 returns (false, true).
            return (convertRoomOne, floor == 3);
        }

        /// <summary>
        /// Counts how many of the thresholds 2, 4 and 6 the floor reaches: floors 0 to 1 give 0, 2
        /// to 3 give 1, 4 to 5 give 2, and 6 or more give 3. The floor is taken as given, not
        /// looped, and negative values give 0.
        /// </summary>
        public int LootLevel(int floor)
        {
            int level = 0;

            if (floor >= 2)
            {
                ++level;
            }

            if (floor >= 4)
            {
                ++level;
            }

            if (floor >= 6)
            {
                ++level;
            }

            return level;
        }

        /// <summary>
        /// The when guard matches only floor 7 (NumFloors() - 1) and returns the styx behavior's
        /// static phase count; any other floor returns 0.
        /// </summary>
        public int NumBossPhasesOnFloor(int floor)
        {
            return floor switch
            {
                var _ when floor == NumFloors() - 1 => global::CardStuff.Card.StyxBehavior.NumPhasesStatic,
                _ => 0,
            };
        }
    }

    /// <summary>
    /// Dark variant with ten floors, indexed 0 to 9, built the same way as the cemetery tower;
    /// floor 9 is the one treated as the last floor.
    /// </summary>
    public class TowerBuilderDark : ISpecificDungeonRunBuilder
    {
        public IRoomLootBuilder RoomLootBuilder => new DefaultRoomLootBuilder();

        /// <summary>
        /// Deck sizes by floor are 6, 10, 12, 14, 15, 15, 17, 19 and 18 for floors 0 to 8, and 9
        /// cards for the discard arm.
        /// </summary>
        public CardDataID[] BuildMonsterDeck(DungeonRunState drs)
        {
            int floor = drs.LoopingFloor(DungeonRunBuilder.NumFloors(drs.TargetID));

            // The discard arm covers floor 9 and any unlisted value, and it is the only deck that
            // contains avoozlIntro.
            var prepared = floor switch
            {
                0 => new List<IEnumerable<CardDataID>>
                 {                
                        Enumerable.Repeat(new CardDataID("mercenary"), 6)
                 },
                 1 => new List<IEnumerable<CardDataID>>
                 {
                        Enumerable.Repeat(new CardDataID("mercenary"), 7),
                        Enumerable.Repeat(new CardDataID("ranger"), 3)
                 },
                 2 => new List<IEnumerable<CardDataID>>
                 {
                        Enumerable.Repeat(new CardDataID("mercenary"), 7),
                        Enumerable.Repeat(new CardDataID("bandit"), 2),
                        Enumerable.Repeat(new CardDataID("ranger"), 3)
                 },
                 3 => new List<IEnumerable<CardDataID>>
                 {
                        Enumerable.Repeat(new CardDataID("mercenary"), 6),
                        Enumerable.Repeat(new CardDataID("bandit"), 3),
                        Enumerable.Repeat(new CardDataID("ranger"), 3),
                        Enumerable.Repeat(new CardDataID("medusa"), 2)
                 },
                 4 => new List<IEnumerable<CardDataID>>
                 {
                        Enumerable.Repeat(new CardDataID("mercenary"), 3),
                        Enumerable.Repeat(new CardDataID("trenchRat"), 2),
                        Enumerable.Repeat(new CardDataID("bandit"), 5),
                        Enumerable.Repeat(new CardDataID("ranger"), 3),
                        Enumerable.Repeat(new CardDataID("medusa"), 2)
                 },
                 5 => new List<IEnumerable<CardDataID>>
                 {
                        Enumerable.Repeat(new CardDataID("protector"), 2),
                        Enumerable.Repeat(new CardDataID("trenchRat"), 3),
                        Enumerable.Repeat(new CardDataID("bandit"), 5),
                        Enumerable.Repeat(new CardDataID("ranger"), 3),
                        Enumerable.Repeat(new CardDataID("medusa"), 2)
                 },
                 6 => new List<IEnumerable<CardDataID>>
                 {
                        Enumerable.Repeat(new CardDataID("trenchRat"), 6),
                        Enumerable.Repeat(new CardDataID("bandit"), 6),
                        Enumerable.Repeat(new CardDataID("voidPriest"), 2),
                        Enumerable.Repeat(new CardDataID("medusa"), 3)
                 },
                 7 => new List<IEnumerable<CardDataID>>
                 {
                        Enumerable.Repeat(new CardDataID("guardian"), 2),
                        Enumerable.Repeat(new CardDataID("trenchRat"), 6),
                        Enumerable.Repeat(new CardDataID("bandit"), 6),
                        Enumerable.Repeat(new CardDataID("voidPriest"), 2),
                        Enumerable.Repeat(new CardDataID("medusa"), 3)
                 },
                 8 => new List<IEnumerable<CardDataID>>
                 {
                        Enumerable.Repeat(new CardDataID("guardian"), 5),
                        Enumerable.Repeat(new CardDataID("trenchRat"), 5),
                        Enumerable.Repeat(new CardDataID("bandit"), 2),
                        Enumerable.Repeat(new CardDataID("voidPriest"), 3),
                        Enumerable.Repeat(new CardDataID("medusa"), 3)
                 },
                 _ => new List<IEnumerable<CardDataID>>
                 {
                        Enumerable.Repeat(new CardDataID("guardian"), 2),
                        Enumerable.Repeat(new CardDataID("trenchRat"), 2),
                        Enumerable.Repeat(new CardDataID("voidPriest"), 2),
                        Enumerable.Repeat(new CardDataID("medusa"), 2),
                        Enumerable.Repeat(new CardDataID("avoozlIntro"), 1),
                 }
            };

            // Groups are concatenated in list order; for example floor 2 yields 7 mercenary, 2
            // bandit and 3 ranger entries, 12 in all.
            return prepared.SelectMany(d => d).ToArray();
        }

        /// <summary>
        /// Lazy iterator like the cemetery version. Floors 0 to 8 each yield their own mezzanines,
        /// and floor 9 or any other value yields none.
        /// </summary>
        public IEnumerable<MezzanineData> GetPostMezzanines(MyRandom runRandom, DungeonRunState drs)
        {
            int floor = drs.LoopingFloor(DungeonRunBuilder.NumFloors(drs.TargetID));
            // Used only on floor 6 to decide the merchant's second argument.
            int loop = LoopingUtils.LoopIndex(drs);

            if (floor == 0)
            {
                //Floor 0
                yield return new MezzanineDataPrison(null, false, true, new CardDataID("cardsmith"), new CardDataID("trader"));
                yield break;
            }

            if (floor == 1)
            {
                //Floor 1
                yield return new MezzanineDataMerchant(true, false);
                yield return new MezzanineDataRegularBinary();
                yield break;
            }

            if (floor == 2)
            {
                //Floor 2
                yield return new MezzanineDataPrison(null, true, false, new CardDataID("cardsmith"), new CardDataID("pyromaniac"));
                yield return new MezzanineDataApothecary();
                yield break;
            }

            if (floor == 3)
            {
                //Floor 3
                yield return new MezzanineDataRegularBinary();
                yield break;
            }

            if (floor == 4)
            {
                //Floor 4
                yield return new MezzanineDataMerchant(true, false);
                yield return new MezzanineDataPrison(null, false, false, new CardDataID("cardsmith"), new CardDataID("pyromaniac"));
                yield break;
            }

            if (floor == 5)
            {
                // As in the cemetery tower, a fair coin picks gauntlet or double cell door at
                // enumeration time, so each enumeration draws again.
                if (runRandom.Chance(0.5f))
                {
                    yield return new MezzanineDataGauntlet();
                }
                else
                {
                    yield return new MezzanineDataDoubleCellDoor();
                }

                yield return new MezzanineDataNPCOnly(new CardDataID("healer"));
                yield return new MezzanineDataApothecary();
                yield break;
            }

            if (floor == 6)
            {
                // The merchant's second argument is true only on the first loop.
                yield return new MezzanineDataMerchant(true, (loop == 0));
                yield return new MezzanineDataPrison(null, false, false, new CardDataID("cardsmith"), new CardDataID("pyromaniac"));
                yield break;
            }

            if (floor == 7)
            {
                // Floor 7 is the only floor in either class that yields a peddler.
                yield return new MezzanineDataNPCOnly(new CardDataID("healer"));
                yield return new MezzanineDataPeddler();
                yield break;
            }

            if (floor == 8)
            {
                yield return new MezzanineDataPrison(null, false, false, new CardDataID("cardsmith"), new CardDataID("pyromaniac"));
                // Floor 8 is the last floor that yields mezzanines, so the end-run choice comes
                // before the one-room final floor 9.
                yield return new MezzanineDataEndRunBinary();
                yield break;
            }
        }

        /// <summary>
        /// Gives Medium only for room 0 of floor 0, and Large everywhere else.
        /// </summary>
        public RoomSize GetRoomSize(DungeonRunState drs, int room)
        {
            int floor = drs.LoopingFloor(DungeonRunBuilder.NumFloors(drs.TargetID));

            if (floor == 0)
            {
                return room switch
                {
                    0 => RoomSize.Medium,
                    _ => RoomSize.Large
                };
            }
            else if (floor == NumFloors() - 1)
            {
                // The last floor has one room and always gets Large.
                return RoomSize.Large;
            }

            return room switch
            {
                0 => RoomSize.Large,
                _ => RoomSize.Large
            };
        }

        /// <summary>
        /// Floor 0 uses caps of 2, 3 and 7, floor 9 uses 7, and all other floors use 5, 6 and 7 by
        /// room.
        /// </summary>
        public int MaxMonsters(DungeonRunState drs, int room)
        {
            int floor = drs.LoopingFloor(DungeonRunBuilder.NumFloors(drs.TargetID));

            if (floor == 0)
            {
                return room switch
                {
                    0 => 2,
                    1 => 3,
                    _ => 7
                };
            }
            else if (floor == NumFloors() - 1)
            {
                // A lone discard arm, so any room on floor 9 is capped at 7, including the single
                // room 0 that NumRooms allows there.
                return room switch
                {
                    _ => 7
                };
            }

            return room switch
            {
                0 => 5,
                1 => 6,
                _ => 7
            };
        }

        /// <summary>
        /// Gives a last-floor index of 9 for the NumFloors() - 1 tests.
        /// </summary>
        public int NumFloors()
        {
            return 10;
        }

        public int NumRooms(DungeonRunState drs)
        {
            // Floor 9 gets one room and floors 0 to 8 get three.
            return (drs.LoopingFloor(DungeonRunBuilder.NumFloors(drs.TargetID)) == NumFloors() - 1) ? 1 : 3;
        }

        public (bool, bool) RoomChangeLootIsTrinket(DungeonRunState drs, int roomFrom)
        {
            int floor = drs.LoopingFloor(DungeonRunBuilder.NumFloors(drs.TargetID));

            bool convertRoomOne;

            // The first flag is set only when leaving room 0 on floors 1, 3, 5 or 7.
            if ((floor == 1 && roomFrom == 0) || (floor == 3 && roomFrom == 0) || ((floor == 5) && roomFrom == 0) || ((floor == 7) && roomFrom == 0))
            {
                convertRoomOne = true;
            }
            else
            {
                convertRoomOne = false;
            }

            // The second flag depends only on the floor and is true for every room on floor 5; for
            // example floor 5 with roomFrom 0 returns (true, true).
            return (convertRoomOne, floor == 5);
        }

        /// <summary>
        /// Uses the same thresholds as the cemetery tower, so floors 6 to 9 all share level 3.
        /// </summary>
        public int LootLevel(int floor)
        {
            int level = 0;

            if(floor >= 2)
            {
                ++level;
            }

            if (floor >= 4)
            {
                ++level;
            }

            if(floor >= 6)
            {
                ++level;
            }

            return level;
        }

        /// <summary>
        /// Only floor 9 returns the avoozl behavior's static phase count; every other floor returns
        /// 0.
        /// </summary>
        public int NumBossPhasesOnFloor(int floor)
        {
            return floor switch
            {
                var _ when floor == NumFloors() - 1 => global::CardStuff.Card.AvoozlBaseBehavior.NumPhasesStatic,
                _ => 0,
            };
        }
    }
}
