/*
 * Drop-rate types. One is a step rate that is 0 below a start floor and a fixed scale from that
 * floor on. Another is a shared rate that is always 0 and reports -1 as its first floor. The last
 * holds a scale multiplier and a center offset.
 */
namespace Core.Card
{
    /// <summary>
    /// absolute drop rates
    /// </summary>
    public class DropRateRightOpenRectangle : IDropRate
    {
        public readonly int DistributionStart;
        public readonly float DistributionScale;

        /// <summary>
        /// With start 3 and scale 0.5, floor 2 gives 0 and floors 3 and above give 0.5.
        /// </summary>
        public float AbsoluteDropRate(int floor)
        {
            var s = DistributionStart;
            if (floor >= s) { return 1f * DistributionScale; }
            return 0;
        }

        public DropRateRightOpenRectangle(int distributionStart, float distributionScale)
        {
            DistributionStart = distributionStart;
            DistributionScale = distributionScale;
        }

        public readonly bool DropInPaltry = true;

        /// <summary>
        /// Fixes the scale at 1 and records only whether the card drops in paltry.
        /// </summary>
        public DropRateRightOpenRectangle(int distributionStart, bool dropInPaltry = true) : this(distributionStart, 1f)
        {
            DropInPaltry = dropInPaltry;
        }

        public int StartsAppearingOnFloor()
            => DistributionStart;
    }

    public class DropRateZero : IDropRate
    {
        public static DropRateZero Instance = new DropRateZero();
        private DropRateZero() { }

        public float AbsoluteDropRate(int floor)
        {
            return 0;
        }

        public int StartsAppearingOnFloor()
        {
            return -1;
        }

        /// <summary>
        /// Any modifier leaves the zero rate as the same shared instance.
        /// </summary>
        public IDropRate Modify(DropRateModifier m)
            => Instance;
    }

    /// <summary>
    /// modify the drop rates proportional to the base drop rate
    /// </summary>
    public class DropRateModifier
    {
        public readonly float ScaleMultiplier;
        public readonly float CenterOffset;

        public DropRateModifier(float scaleMultiplier, float centerOffset)
        {
            ScaleMultiplier = scaleMultiplier;
            CenterOffset = centerOffset;
        }
    }
}
