/*
 * Lets an entity hold, replace or drop an inscription text string.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IInscriptionEntity{
	InscriptionComponent inscription { get; }
	bool hasInscription { get; }

	void AddInscription(string newText);
	void ReplaceInscription(string newText);
	void RemoveInscription();
}
