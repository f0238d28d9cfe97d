/*
 * Lets an entity hold, replace or drop a dungeon-run deck of card data IDs.
 */
using Base.Card;
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IDungeonRunDeckEntity{
	DungeonRunDeckComponent dungeonRunDeck { get; }
	bool hasDungeonRunDeck { get; }

	void AddDungeonRunDeck(CardDataID[] newCards);
	void ReplaceDungeonRunDeck(CardDataID[] newCards);
	void RemoveDungeonRunDeck();
}
