/*
 * Lets an entity hold, replace or drop an integer run difficulty.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IRunDifficultyEntity{
	RunDifficultyComponent runDifficulty { get; }
	bool hasRunDifficulty { get; }

	void AddRunDifficulty(int newDifficulty);
	void ReplaceRunDifficulty(int newDifficulty);
	void RemoveRunDifficulty();
}
