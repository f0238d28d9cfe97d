/*
 * Lets an entity hold, replace or drop a string quest ID.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IQuestIDEntity{
	QuestIDComponent questID { get; }
	bool hasQuestID { get; }

	void AddQuestID(string newQuestID);
	void ReplaceQuestID(string newQuestID);
	void RemoveQuestID();
}
