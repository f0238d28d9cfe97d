/*
 * Builds a fixed mezzanine: five walls, a collector at (1, 1), a jeweler at (1, 3), two eitherDoor
 * cards at (3, 1) and (3, 3), and the caller's exit card at (0, 2). Nothing is random, so every
 * build matches.
 */
using Base.Card;
using Base.Board;
namespace CardStuff.Utils;


public class MezzanineDataEndRunBinary : MezzanineData
{
    public MezzanineDataEndRunBinary() : base("endRunBinary")
    {
    }

    public override void Build(DungeonRunState drs, GameContext context, CardDataID exitCID)
    {
        // The walls at (1, 2), (2, 2) and (3, 2) lie in one line between the collector's and
        // jeweler's positions.
        AddCard(context, new CardDataID("wall"), BoardLocation.Create(1, 2));
        AddCard(context, new CardDataID("wall"), BoardLocation.Create(2, 2));
        AddCard(context, new CardDataID("wall"), BoardLocation.Create(3, 2));
        AddCard(context, new CardDataID("wall"), BoardLocation.Create(3, 0));
        AddCard(context, new CardDataID("wall"), BoardLocation.Create(3, 4));
        AddCard(context, new CardDataID("collector"), BoardLocation.Create(1, 1));
        AddCard(context, new CardDataID("jeweler"), BoardLocation.Create(1, 3));
        AddCard(context, new CardDataID("eitherDoor"), BoardLocation.Create(3, 1));
        AddCard(context, new CardDataID("eitherDoor"), BoardLocation.Create(3, 3));
        AddCard(context, exitCID, BoardLocation.Create(0, 2));
    }
}
