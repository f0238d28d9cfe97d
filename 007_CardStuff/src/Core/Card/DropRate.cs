/*
 * Per-floor drop-rate rules: a step that is 1 from its start floor on and 0 before it, and one
 * shared rate that is always 0.
 */
using Base.Card;


namespace Core.Card {
public class DropRateRightOpenRectangle : IDropRate {

    public readonly int DistributionStart;

    // Hacky
    public readonly bool DropInPaltry;

    public DropRateRightOpenRectangle(int distributionStart, bool dropInPaltry = true) {
        DistributionStart = distributionStart;
        DropInPaltry = dropInPaltry;
    }

    /// <summary>
    /// Example: with DistributionStart 3, floors 0 to 2 give 0 and floor 3 and up give 1. When
    /// DropInPaltry is false, target paltryTower always gives 0.
    /// </summary>
    public float AbsoluteDropRate(int floor, string targetID) {

        // Hacky; should be done some other way
        if (!DropInPaltry && targetID == "paltryTower") {
            return 0;
        }

        int startDist = DistributionStart;

        if (floor >= startDist) {
            return 1f;
        }

        return 0;
    }

    public int StartsAppearingOnFloor() {
        return DistributionStart;
    }
}


public class DropRateZero : IDropRate {

    public static DropRateZero Instance = new DropRateZero();


    private DropRateZero() {

    }

    public float AbsoluteDropRate(int floor, string targetID) {
        return 0;
    }

    public int StartsAppearingOnFloor() {
        return -1;
    }
}

}
