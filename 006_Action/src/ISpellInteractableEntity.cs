/*
 * Read-write bool flag that marks an entity as spell interactable.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface ISpellInteractableEntity{
	bool isSpellInteractable { get; set; }
}
