/*
 * Lays out one fixed mezzanine board of walls, spikes, two cell doors, two emerald cards, a cell
 * key and the exit. Nothing is random, so every build gives the same arrangement, with coordinates
 * from 0 to 4 on each axis.
 */
using Base.Board;
using Base.Card;

namespace CardStuff.Utils;

public class MezzanineDataDoubleCellDoor : MezzanineData
{
    public MezzanineDataDoubleCellDoor() : base("doubleCellDoor")
    {
    }

    public override void Build(DungeonRunState drs, GameContext context, CardDataID exitCID)
    {
        // The exit card comes from the caller; only its position at (0, 2) is fixed here.
        AddCard(context, exitCID, BoardLocation.Create(0, 2));
        AddCard(context, new CardDataID("spikes"), BoardLocation.Create(1, 1));
        AddCard(context, new CardDataID("cellDoor"), BoardLocation.Create(3, 3));
        AddCard(context, new CardDataID("cellDoor"), BoardLocation.Create(2, 4));
        AddCard(context, new CardDataID("emerald50"), BoardLocation.Create(0, 4));
        AddCard(context, new CardDataID("emerald10"), BoardLocation.Create(4, 4));
        // There is a single cell key for two cell doors.
        AddCard(context, new CardDataID("cellKey"), BoardLocation.Create(2, 0));

        AddCard(context, new CardDataID("wall"), BoardLocation.Create(0, 0));
        AddCard(context, new CardDataID("wall"), BoardLocation.Create(0, 1));
        AddCard(context, new CardDataID("wall"), BoardLocation.Create(2, 1));
        AddCard(context, new CardDataID("wall"), BoardLocation.Create(3, 0));
        AddCard(context, new CardDataID("wall"), BoardLocation.Create(3, 1));
        AddCard(context, new CardDataID("wall"), BoardLocation.Create(1, 3));
        AddCard(context, new CardDataID("wall"), BoardLocation.Create(2, 3));
        AddCard(context, new CardDataID("wall"), BoardLocation.Create(4, 3));
    }
}
