/*
 * Builds a gauntlet mezzanine: a narrow tunnel beside the exit, a spikes card and a paywall whose
 * positions swap on a coin flip, three emerald50 cards, a cell key, a secret tunnel and twelve
 * walls. The coin flip uses a generator seeded straight from the floor seed, so rebuilding the
 * same floor reproduces the same order.
 */
using Base.Board;
using Base.Card;

namespace CardStuff.Utils;

public class MezzanineDataGauntlet : MezzanineData
{
    public MezzanineDataGauntlet() : base("gauntlet")
    {
    }

    public override void Build(DungeonRunState drs, GameContext context, CardDataID exitCID)
    {
        AddCard(context, exitCID, BoardLocation.Create(0, 2));
        AddCard(context, new CardDataID("narrowTunnel"), BoardLocation.Create(1, 2));

        // Only the first draw is used. Seeding with the raw drs.FloorSeed, not a derived seed,
        // makes this generator start identically to any other built from the raw floor seed, such
        // as the prison's.
        var random = new MyRandom(drs.FloorSeed);
        // Heads puts spikes at (2, 2) and the paywall at (3, 2); tails swaps them.
        if (random.Chance(0.5f))
        {
            AddCard(context, new CardDataID("spikes"), BoardLocation.Create(2, 2));
            AddCard(context, new CardDataID("paywall"), BoardLocation.Create(3, 2));
        }
        else
        {
            AddCard(context, new CardDataID("spikes"), BoardLocation.Create(3, 2));
            AddCard(context, new CardDataID("paywall"), BoardLocation.Create(2, 2));
        }

        AddCard(context, new CardDataID("emerald50"), BoardLocation.Create(1, 0));
        AddCard(context, new CardDataID("emerald50"), BoardLocation.Create(1, 1));
        AddCard(context, new CardDataID("emerald50"), BoardLocation.Create(2, 4));
        AddCard(context, new CardDataID("cellKey"), BoardLocation.Create(3, 0));
        AddCard(context, new CardDataID("secretTunnel"), BoardLocation.Create(0, 4));

        AddCard(context, new CardDataID("wall"), BoardLocation.Create(0, 0));
        AddCard(context, new CardDataID("wall"), BoardLocation.Create(0, 1));
        AddCard(context, new CardDataID("wall"), BoardLocation.Create(1, 3));
        AddCard(context, new CardDataID("wall"), BoardLocation.Create(1, 4));
        AddCard(context, new CardDataID("wall"), BoardLocation.Create(2, 0));
        AddCard(context, new CardDataID("wall"), BoardLocation.Create(2, 1));
        AddCard(context, new CardDataID("wall"), BoardLocation.Create(3, 3));
        AddCard(context, new CardDataID("wall"), BoardLocation.Create(3, 4));
        AddCard(context, new CardDataID("wall"), BoardLocation.Create(4, 0));
        AddCard(context, new CardDataID("wall"), BoardLocation.Create(4, 1));
        AddCard(context, new CardDataID("wall"), BoardLocation.Create(4, 3));
        AddCard(context, new CardDataID("wall"), BoardLocation.Create(4, 4));
    }
}
