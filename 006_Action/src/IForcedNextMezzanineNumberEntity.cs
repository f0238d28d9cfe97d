/*
 * Lets an entity hold, replace or drop a forced next mezzanine number, stored as a single integer.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IForcedNextMezzanineNumberEntity{
	ForcedNextMezzanineNumberComponent forcedNextMezzanineNumber { get; }
	bool hasForcedNextMezzanineNumber { get; }

	void AddForcedNextMezzanineNumber(int newNextMezzanineNumber);
	void ReplaceForcedNextMezzanineNumber(int newNextMezzanineNumber);
	void RemoveForcedNextMezzanineNumber();
}
