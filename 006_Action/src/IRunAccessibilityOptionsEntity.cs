/*
 * Lets an entity hold, replace or drop a RunAccessibilityOptions value, the same type
 * IGameOrSimContext exposes for the run.
 */
using Base.Utils;
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IRunAccessibilityOptionsEntity{
	 RunAccessibilityOptionsComponent runAccessibilityOptions { get; }
	 bool hasRunAccessibilityOptions { get; }

	 void AddRunAccessibilityOptions(RunAccessibilityOptions newAo);
	 void ReplaceRunAccessibilityOptions(RunAccessibilityOptions newAo);
	 void RemoveRunAccessibilityOptions();
}
