/*
 * Lets an entity hold, replace or drop a final spell target together with its quick-cast and
 * slow-cast flags.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;
using Base.Card;
using Base;

public interface IFinalSpellTargetEntity{
	FinalSpellTargetComponent finalSpellTarget { get; }
	bool hasFinalSpellTarget { get; }

	void AddFinalSpellTarget(SpellTarget newSpellTarget, bool newQuickCast, bool newSlowCast);
	void ReplaceFinalSpellTarget(SpellTarget newSpellTarget, bool newQuickCast, bool newSlowCast);
	void RemoveFinalSpellTarget();
}
