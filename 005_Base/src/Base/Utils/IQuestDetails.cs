/*
 * Quest record with state, ID and start floor; Complete and Fail each return an IQuestDetails.
 */
namespace Base.Utils
{
    public interface IQuestDetails
    {
        QuestState State { get; }
        string QuestID { get; }
        int StartFloor { get; }

        IQuestDetails Complete();
        IQuestDetails Fail();
    }
}
