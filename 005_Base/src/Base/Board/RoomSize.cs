namespace Base.Board
{
    /// <summary>
    /// Room size categories.
    /// </summary>
    public enum RoomSize
    {
        Small,
        Medium,
        Large,
        Tiny,
        XL,
        OneByThree,
        TwoByThree,
        ThreeByThree,
        Normal = Medium,
        Big = Large,
    }
}
