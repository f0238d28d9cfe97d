/*
 * Holds a fixed table of embark destinations per hero class, each pairing an ID and display name
 * with the enemy card met there. Every class gets two class-specific forts followed by the same
 * six shared towers, so each list holds eight entries in a fixed order. The three static lookups
 * all index the dictionary directly by hero class.
 */
using Base.Card;
using System.Linq;

namespace CardStuff.Utils
{
    public struct EmbarkTarget
    {
        public string ID;
        public string Name;
        public CardDataID Enemy;

        /// <summary>
        /// Shared tail of every class list. It must stay declared above EmbarkTargets, because
        /// static field initializers run in textual order and EmbarkTargets reads this array while
        /// it is being built.
        /// </summary>
        private static readonly EmbarkTarget[] Towers = new EmbarkTarget[]
        {
            new EmbarkTarget{ID="paltryTower", Name="Paltry Tower", Enemy=new CardDataID("orok")},
            new EmbarkTarget{ID="gatheringTower", Name="Gathering Tower", Enemy=new CardDataID("banshee")},
            new EmbarkTarget{ID="cemeteryTower", Name="Cemetery Tower", Enemy=new CardDataID("styx")},
            new EmbarkTarget{ID="desertTower", Name="Desert Tower", Enemy=new CardDataID("rahotep")},
            new EmbarkTarget{ID="shiftingTower", Name="Shifting Tower", Enemy=new CardDataID("coelescus")},
            new EmbarkTarget{ID="darkTower", Name="Dark Tower", Enemy=new CardDataID("avoozlIntro")}
        };

        /// <summary>
        /// Keyed by "knight", "rogue" and "mage"; Concat copies the towers after the two
        /// class-specific entries, so a lookup order such as tutorial fort, second fort, then
        /// towers is preserved.
        /// </summary>
        private static readonly global::System.Collections.Generic.IDictionary<string, EmbarkTarget[]> EmbarkTargets = new global::System.Collections.Generic.Dictionary<string, EmbarkTarget[]>
        {
            { "knight", new EmbarkTarget[]
                {
                    new EmbarkTarget{ID="tutorialKnightA", Name="Fort Of Dawn", Enemy=new CardDataID("skelegnon")},
                    new EmbarkTarget{ID="fortOfChange", Name="Fort Of Change", Enemy=new CardDataID("skeleton")}
                }.Concat(Towers).ToArray()
            },
            { "rogue", new EmbarkTarget[]
                {
                    new EmbarkTarget{ID="tutorialRogueA", Name="Sundown Fort", Enemy=new CardDataID("skeleton")},
                    new EmbarkTarget{ID="tutorialRogueB", Name="Tricky Fort", Enemy=new CardDataID("skeleton")}
                }.Concat(Towers).ToArray()
            },
            { "mage", new EmbarkTarget[]
                {
                    new EmbarkTarget{ID="tutorialMageA", Name="Fort Of Spells", Enemy=new CardDataID("skelegnon")},
                    new EmbarkTarget{ID="tutorialMageB", Name="Fort Of Teleportation", Enemy=new CardDataID("skelegnon")}
                }.Concat(Towers).ToArray()
            }
        };

        /// <summary>
        /// Returns the stored array itself, so writes into it change the shared table; an unknown
        /// class makes the dictionary indexer throw KeyNotFoundException.
        /// </summary>
        public static EmbarkTarget[] GetEmbarkTargets(string heroClass) => EmbarkTargets[heroClass];

        /// <summary>
        /// First throws InvalidOperationException when no entry has the ID; check with
        /// HasEmbarkTarget first if the ID may be absent.
        /// </summary>
        public static EmbarkTarget GetEmbarkTarget(string heroClass, string targetID) => EmbarkTargets[heroClass].First(tt => tt.ID == targetID);

        /// <summary>
        /// Still throws for an unknown hero class, since it uses the same indexer; only a missing
        /// target ID yields false.
        /// </summary>
        public static bool HasEmbarkTarget(string heroClass, string targetID) => global::System.Array.FindIndex(EmbarkTargets[heroClass], tt => tt.ID == targetID) != -1;
    }
}
