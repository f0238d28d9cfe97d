/*
 * Lets an entity hold, replace or drop quest state as arrays of completed and failed quests.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IQuestStateEntity{
	QuestStateComponent questState { get; }
	bool hasQuestState { get; }

	void AddQuestState(string[] newCompletedQuests, string[] newFailedQuests);
	void ReplaceQuestState(string[] newCompletedQuests, string[] newFailedQuests);
	void RemoveQuestState();
}
