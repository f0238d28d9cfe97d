/*
 * Quest lifecycle states; Open is the zero member and so the default value.
 */
namespace Base.Utils
{
    public enum QuestState
    {
        Open,
        Completed,
        Failed
    }
}
