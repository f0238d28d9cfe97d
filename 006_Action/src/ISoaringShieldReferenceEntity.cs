/*
 * Lets an entity hold, replace or drop a soaring shield reference, stored as an EntityID named
 * shield.
 */
using Base.Utils;
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface ISoaringShieldReferenceEntity{
	SoaringShieldReferenceComponent soaringShieldReference { get; }
	bool hasSoaringShieldReference { get; }

	void AddSoaringShieldReference(EntityID newShield);
	void ReplaceSoaringShieldReference(EntityID newShield);
	void RemoveSoaringShieldReference();
}
