/*
 * Builds the prison mezzanine: twelve fixed walls, four loot cards behind four shuffled doors, an
 * optional cell key in the centre and the exit. One loot slot is a reward chosen from the meta
 * save: a captured hero, a deck inventory, or unidentified loot. One generator seeded with the
 * floor seed shuffles the loot first and the doors second, so the layout depends on that call
 * order as well as on the seed.
 */
using Base.Board;
using Base.Card;
using System.Linq;
using CardStuff.Service;
namespace CardStuff.Utils;


public class MezzanineDataPrison : MezzanineData
{
    /// <summary>
    /// Deck id offered through a deckInventory card, but only when it is non-null, not yet
    /// unlocked, and heroUnlockFloor is false.
    /// </summary>
    readonly string deckInventory;
    readonly bool heroUnlockFloor;
    readonly bool smallKey;
    readonly CardDataID prisoner1;
    readonly CardDataID prisoner2;
    public MezzanineDataPrison(string deckInventory, bool heroUnlockFloor, bool smallKey, CardDataID prisoner1, CardDataID prisoner2) : base("prison")
    {
        this.deckInventory = deckInventory;
        this.heroUnlockFloor = heroUnlockFloor;
        this.smallKey = smallKey;
        this.prisoner1 = prisoner1;
        this.prisoner2 = prisoner2;
    }

    public override void Build(DungeonRunState drs, GameContext context, CardDataID exitCID)
    {
        AddCard(context, new CardDataID("wall"), BoardLocation.Create(0, 1));
        AddCard(context, new CardDataID("wall"), BoardLocation.Create(2, 1));
        AddCard(context, new CardDataID("wall"), BoardLocation.Create(4, 1));
        AddCard(context, new CardDataID("wall"), BoardLocation.Create(0, 3));
        AddCard(context, new CardDataID("wall"), BoardLocation.Create(2, 3));
        AddCard(context, new CardDataID("wall"), BoardLocation.Create(4, 3));
        AddCard(context, new CardDataID("wall"), BoardLocation.Create(0, 0));
        AddCard(context, new CardDataID("wall"), BoardLocation.Create(2, 0));
        AddCard(context, new CardDataID("wall"), BoardLocation.Create(4, 0));
        AddCard(context, new CardDataID("wall"), BoardLocation.Create(0, 4));
        AddCard(context, new CardDataID("wall"), BoardLocation.Create(2, 4));
        AddCard(context, new CardDataID("wall"), BoardLocation.Create(4, 4));

        var meta = MetaSaveSystem.LoadOrDefault();

        string knightOrMageCapturedCID = null;
        string blockingInventoryDeck = null;
        // On a hero-unlock floor the deck inventory is never offered, even when no hero can be
        // freed. A knight missing the rogue gets rogueCaptured. A knight or rogue missing the mage
        // gets mageCaptured, and only in the full version.
        if (heroUnlockFloor)
        {
            if (drs.HeroClass == "knight" && !MetaProgressionService.IsHeroUnlocked(meta, "rogue"))
                knightOrMageCapturedCID = "rogueCaptured";
            else if ((drs.HeroClass == "knight" || drs.HeroClass == "rogue") && !MetaProgressionService.IsHeroUnlocked(meta, "mage") && UnlockUtils.IsFullVersion())
                knightOrMageCapturedCID = "mageCaptured";
        }
        else if (deckInventory != null && !meta.IsDeckUnlocked(deckInventory))
        {
            // Kept so the spawned deckInventory entity below knows which deck it holds; it stays
            // null for every other reward.
            blockingInventoryDeck = deckInventory;
            knightOrMageCapturedCID = "deckInventory";
        }

        // A wounded hero gets a health fountain, a hero at full health a vitality fountain.
        var lootCard = drs.Health < drs.MaxHealth ?
            new CardDataID("fountainOfHealth") :
            new CardDataID("fountainOfVitality");
        var prisonLoot = new[]
        {
            lootCard,
            knightOrMageCapturedCID != null ? new CardDataID(knightOrMageCapturedCID) : new CardDataID("unidentifiedLoot"),
            prisoner1, prisoner2
        };
        var random = new MyRandom(drs.FloorSeed);
        prisonLoot.ShuffleInPlace(random);
        var lootLocations = new[]
        {
            BoardLocation.Create(3, 4),
            BoardLocation.Create(3, 0),
            BoardLocation.Create(1, 4),
            BoardLocation.Create(1, 0)
        };
        // Zip pairs the shuffled loot with the four locations in order, one card per location.
        foreach (var (cid, loc) in prisonLoot.Zip(lootLocations, (a, b) => (a, b)))
        {
            var e = AddCard(context, cid, loc);
            if (cid.BaseID == "deckInventory")
                ((IDeckInventoryEntity)e).AddDeckInventory(drs.HeroClass, blockingInventoryDeck);
        }

        var cellDoors = new[]
        {
            new CardDataID("barredDoor"),
            new CardDataID("cellDoor"),
            new CardDataID("cellDoor"),
            new CardDataID("cellDoor"),
        };
        // Reuses the generator right after the loot shuffle, so reordering the two shuffles
        // changes both outcomes for a given seed. One of the four doors is barred.
        cellDoors.ShuffleInPlace(random);
        var locations = new[]
        {
            BoardLocation.Create(3, 3),
            BoardLocation.Create(3, 1),
            BoardLocation.Create(1, 3),
            BoardLocation.Create(1, 1),
        };
        foreach (var (cid, loc) in cellDoors.Zip(locations, (a, b) => (a, b)))
        {
            AddCard(context, cid, loc);
        }
        if (smallKey)
        {
            AddCard(context, new CardDataID("cellKey"), BoardLocation.Create(2, 2));
        }
        AddCard(context, exitCID, BoardLocation.Create(0, 2));
    }
}
