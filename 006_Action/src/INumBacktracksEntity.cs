/*
 * Lets an entity hold, replace or drop an integer backtrack count.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface INumBacktracksEntity{
	NumBacktracksComponent numBacktracks { get; }
	bool hasNumBacktracks { get; }

	void AddNumBacktracks(int newNum);
	void ReplaceNumBacktracks(int newNum);
	void RemoveNumBacktracks();
}
