/*
 * Names four level orderings; with no explicit values they map to integers 0 through 3.
 */
namespace APIBase.DTO
{
    public enum LevelSortOrder
    {
        CreationDate,
        RatingsOverall,
        CompletionsOverall,
        DifficultyHighest,
    }
}
