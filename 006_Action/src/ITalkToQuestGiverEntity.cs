/*
 * Lets an entity hold, replace or drop IQuestDetails for talking to a quest giver.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;
using Base.Utils;

public interface ITalkToQuestGiverEntity{
	TalkToQuestGiverComponent talkToQuestGiver { get; }
	bool hasTalkToQuestGiver { get; }

	void AddTalkToQuestGiver(IQuestDetails newQuestDetails);
	void ReplaceTalkToQuestGiver(IQuestDetails newQuestDetails);
	void RemoveTalkToQuestGiver();
}
