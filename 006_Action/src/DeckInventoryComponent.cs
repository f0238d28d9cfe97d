/*
 * Meta-context component holding two strings, a hero class and a deck ID.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

[Meta]
public class DeckInventoryComponent : IComponent
{
    public string heroClass;
    public string deckID;
}
