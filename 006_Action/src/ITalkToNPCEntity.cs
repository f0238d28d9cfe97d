/*
 * Lets an entity hold, replace or drop the CardDataID of an NPC to talk to.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;
using Base.Card;

public interface ITalkToNPCEntity{
	TalkToNPCComponent talkToNPC { get; }
	bool hasTalkToNPC { get; }

	void AddTalkToNPC(CardDataID newNpcCardID);
	void ReplaceTalkToNPC(CardDataID newNpcCardID);
	void RemoveTalkToNPC();
}
