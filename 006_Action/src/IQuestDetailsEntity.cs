/*
 * Lets an entity hold, replace or drop quest details given through the IQuestDetails interface.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;
using Base.Utils;

public interface IQuestDetailsEntity{
	QuestDetailsComponent questDetails { get; }
	bool hasQuestDetails { get; }

	void AddQuestDetails(IQuestDetails newDetails);
	void ReplaceQuestDetails(IQuestDetails newDetails);
	void RemoveQuestDetails();
}
