/*
 * Maps a hero class and deck ID to a display name and to the card IDs a run starts with. Each
 * class's deck IDs come from one fixed table. Counting and cycling keep the "default" deck plus
 * whichever other decks the meta save state marks as unlocked, in table order. Build picks a list
 * of repeated card IDs for the class and deck, flattens it, and passes it through the difficulty
 * adjustment. It then adds the debug-only cards, or returns only those cards in a debug build.
 */
namespace CardStuff.Utils
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::Base.Card;
    using Godot;
    using CardModifier = CardStuff.Base.Card.CardModifier;

    public static class StartingDeckBuilder
    {
        /// <summary>
        /// Table order is the cycling order used by GetNextUnlockedDeckFromIndex, and "default" is
        /// first in every class. Looking up a class that is not a key here throws
        /// KeyNotFoundException in both the counting and the cycling methods.
        /// </summary>
        private static IDictionary<string, string[]> DeckIDs = new Dictionary<string, string[]>()
        {
            ["knight"] = new string[]
            {
                "default",
                "shieldMaiden",
                "minimalist",
                "gourmand",
            },
            ["rogue"] = new string[]
            {
                "default",
                "courtJester",
                "thief",
                "joker",
            },
            ["mage"] = new string[]
            {
                "default",
                "volatileSorcerer",
                "aristocrat",
                "theorist",
            },
        };

        public static string GetDeckName(string heroClass, string deckID)
        {
            // Any deck ID not listed for a class, including "default", gets that class's default
            // deck name. An unknown class returns the fallback string. The returned names include
            // literal double-quote characters.
            return heroClass switch
            {
                "knight" => deckID switch
                {
                    "shieldMaiden" => "\"The Shield Maiden\"",
                    "minimalist" => "\"The Minimalist\"",
                    "gourmand" => "\"The Gourmand\"",
                    _ => "\"The Rust Bucket\"",
                },
                "rogue" => deckID switch
                {
                    "courtJester" => "\"The Court Jester\"",
                    "thief" => "\"The Thief\"",
                    "joker" => "\"The Joker\"",
                    _ => "\"What Rogues Like\"",
                },
                "mage" => deckID switch
                {
                    "volatileSorcerer" => "\"The Volatile Sorcerer\"",
                    "aristocrat" => "\"The Aristocrat\"",
                    "theorist" => "\"The Theorist\"",
                    _ => "\"Scholar Of Magic\"",
                },
                _ => "TO-DO"
            };
        }

        public static string GetDefaultDeckID(string heroClass)
        {
            // The heroClass argument is ignored, so every class shares the same default ID.
            return "default";
        }

        public static int GetNumUnlockedDecks(string heroClass, Service.MetaSaveStateV10 m)
        {
            // Counts the table entries that are the default deck or unlocked in the save. For
            // example, a knight with only "minimalist" unlocked gives 2.
            return
              DeckIDs[heroClass]
                .Where((deckID) => deckID == GetDefaultDeckID(heroClass) || m.IsDeckUnlocked(deckID))
                .Count();
        }

        /// <summary>
        /// Get the next unlocked deck, moving n steps from the current deck index.
        /// Wraps around. If the current deck is not unlocked, then starts from the only unlocked deck (default).
        /// </summary>
        internal static string GetNextUnlockedDeckFromIndex(string heroClass, string deckID, int deckIndexChange, Service.MetaSaveStateV10 m)
        {
            // Uses the same filter as GetNumUnlockedDecks, so the list length matches that count
            // and keeps table order.
            var unlockedDeckIDs =
              DeckIDs[heroClass]
                .Where(a => a == GetDefaultDeckID(heroClass) || m.IsDeckUnlocked(a))
                .ToList();
            // IndexOf returns -1 when the current deck is locked or unknown. Index 0 is then
            // "default", because it is first in the table and is never filtered out.
            var currIndex = unlockedDeckIDs.IndexOf(deckID);
            if (currIndex == -1)
                currIndex = 0;
            // Adding Count keeps the dividend non-negative for negative steps, because C# % keeps
            // the sign of the dividend. With 3 unlocked decks, from index 0 a step of -1 gives
            // (0-1+3)%3=2, the last deck, and from index 2 a step of +1 gives (2+1+3)%3=0. Steps
            // below -Count would still produce a negative index.
            var nextIndex = (currIndex + deckIndexChange + unlockedDeckIDs.Count) % unlockedDeckIDs.Count;
            return unlockedDeckIDs[nextIndex];
        }

        public static CardDataID[] Build(string heroClass, string deckID, int difficulty)
        {
            // Each entry is Enumerable.Repeat(id, n), meaning n copies of one card. For example,
            // the knight default deck is 1+4+4 = 9 cards. A deck ID not listed for a class falls
            // to that class's default list, and an unknown class yields an empty list.
            var deckDecksIn = heroClass switch
            {
                "knight" => deckID switch
                {
                    "shieldMaiden" => new List<IEnumerable<CardDataID>>()
                        {
                            Enumerable.Repeat(new CardDataID("knife"), 1),
                            Enumerable.Repeat(new CardDataID("shieldSlam"), 1),
                            Enumerable.Repeat(new CardDataID("woodenShield"), 1),
                            Enumerable.Repeat(new CardDataID("gauntlet"), 1),
                            Enumerable.Repeat(new CardDataID("brokenShield"), 4),
                            Enumerable.Repeat(new CardDataID("wound"), 1),
                        },
                    "minimalist" => new List<IEnumerable<CardDataID>>()
                        {
                            Enumerable.Repeat(new CardDataID("knife"), 1),
                            Enumerable.Repeat(new CardDataID("clericsShield"), 1),
                            Enumerable.Repeat(new CardDataID("heavyHand"), 1),
                            Enumerable.Repeat(new CardDataID("adamophobia"), 1),
                        },
                    "gourmand" => new List<IEnumerable<CardDataID>>()
                        {
                            Enumerable.Repeat(new CardDataID("hungrySword"), 3),
                            Enumerable.Repeat(new CardDataID("heavyHand"), 2),
                            Enumerable.Repeat(new CardDataID("brewmastersTunic"), 1),
                            Enumerable.Repeat(new CardDataID("greaterHeal"), 1),
                            Enumerable.Repeat(new CardDataID("fatigue"), 2),
                        },
                    _ => new List<IEnumerable<CardDataID>>()
                        {
                            Enumerable.Repeat(new CardDataID("knife"), 1),
                            Enumerable.Repeat(new CardDataID("rustySword"), 4),
                            Enumerable.Repeat(new CardDataID("brokenShield"), 4),
                        },
                },
                "rogue" => deckID switch
                {
                    "courtJester" => new List<IEnumerable<CardDataID>>()
                        {
                            Enumerable.Repeat(new CardDataID("pushingDagger"), 3),
                            Enumerable.Repeat(new CardDataID("poorJestersTop"), 2),
                            Enumerable.Repeat(new CardDataID("whip"), 1),
                            Enumerable.Repeat(new CardDataID("jestersBottoms"), 1),
                            Enumerable.Repeat(new CardDataID("pushInBoots"), 1),
                            Enumerable.Repeat(new CardDataID("blasphemy"), 1),
                        },
                    "thief" => new List<IEnumerable<CardDataID>>()
                        {
                            Enumerable.Repeat(new CardDataID("whip"), 1),
                            Enumerable.Repeat(new CardDataID("hiddenBlade"), 1),
                            Enumerable.Repeat(new CardDataID("repossession"), 1),
                            Enumerable.Repeat(new CardDataID("quartermastersBelt"), 1),
                            Enumerable.Repeat(new CardDataID("pushInBoots"), 1),
                            Enumerable.Repeat(new CardDataID("claustrophobia"), 1),
                        },
                    "joker" => new List<IEnumerable<CardDataID>>()
                        {
                            Enumerable.Repeat(new CardDataID("boosterPack"), 1),
                        },
                    _ => new List<IEnumerable<CardDataID>>()
                        {
                            Enumerable.Repeat(new CardDataID("makeshiftDagger"), 3),
                            Enumerable.Repeat(new CardDataID("shuriken"), 3),
                            Enumerable.Repeat(new CardDataID("whip"), 1),
                            Enumerable.Repeat(new CardDataID("leatherCap"), 2),
                        },
                },
                "mage" => deckID switch
                {
                    "volatileSorcerer" => new List<IEnumerable<CardDataID>>()
                        {
                            Enumerable.Repeat(new CardDataID("chainLightning"), 2),
                            Enumerable.Repeat(new CardDataID("lightningStrike"), 1),
                            Enumerable.Repeat(new CardDataID("owlVision"), 1),
                            Enumerable.Repeat(new CardDataID("apothecaryList"), 1),
                            Enumerable.Repeat(new CardDataID("vandalsCape"), 2),
                            Enumerable.Repeat(new CardDataID("noviceWand"), 1),
                            Enumerable.Repeat(new CardDataID("blasphemy"), 1),
                        },
                    "aristocrat" => new List<IEnumerable<CardDataID>>()
                        {
                            Enumerable.Repeat(new CardDataID("noviceWand"), 1),
                            Enumerable.Repeat(new CardDataID("sorcerersGloves"), 2),
                            Enumerable.Repeat(new CardDataID("wandOfMammon"), 2),
                            Enumerable.Repeat(new CardDataID("taxCollectorsBoots"), 2),
                        },
                    "theorist" => new List<IEnumerable<CardDataID>>()
                        {
                            Enumerable.Repeat(new CardDataID("thinkersHat"), 2),
                            Enumerable.Repeat(new CardDataID("meticulousStudy"), 1),
                            Enumerable.Repeat(new CardDataID("preparation"), 1),
                            Enumerable.Repeat(new CardDataID("ringOfFire"), 2),
                            Enumerable.Repeat(new CardDataID("blasphemy"), 2),
                        },
                    _ => new List<IEnumerable<CardDataID>>()
                        {
                            Enumerable.Repeat(new CardDataID("magicMissile"), 3),
                            Enumerable.Repeat(new CardDataID("imbuedStaff"), 2),
                            Enumerable.Repeat(new CardDataID("apprenticeRobe"), 3),
                            Enumerable.Repeat(new CardDataID("noviceWand"), 1),
                        },
                },
                _ => new List<IEnumerable<CardDataID>>(),
            };

            // Flattens the groups in list order. The result is lazy until ToArray runs at the end.
            var deckIn = deckDecksIn.SelectMany(d => d);

            // Starts empty, so the final Concat adds nothing when the debug branch does not run.
            var debugExtraCards = new List<CardDataID>();
            var isDebugBuild = false;
            // Any exception from the engine call is swallowed. That leaves isDebugBuild false and
            // the extra list empty, so the normal deck is returned.
            try
            {
                if (OS.IsDebugBuild())
                {
                    isDebugBuild = true;
                    // Five copies of a single card.
                    debugExtraCards = new List<IEnumerable<CardDataID>>()
                    {
                        Enumerable.Repeat(new CardDataID("conjureFlames"), 5),
                    }.SelectMany(d => d).ToList();
                }
            }
            catch (Exception) {}

            // The difficulty adjustment sees only the flattened class deck, never the debug cards.
            deckIn = DifficultyUtils.ModifyStartingDeck(deckIn, difficulty);

            // In a debug build the result is just the five debug cards, and the class deck is not
            // used.
            if (isDebugBuild)
                return debugExtraCards.ToArray();

            // Outside a debug build debugExtraCards is empty, so this returns the
            // difficulty-adjusted deck alone.
            return deckIn.Concat(debugExtraCards).ToArray();
        }
    }
}
