/*
 * Lets an entity hold, replace or drop an integer count of undos left.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IUndosLeftEntity{
	UndosLeftComponent undosLeft { get; }
	bool hasUndosLeft { get; }

	void AddUndosLeft(int newNum);
	void ReplaceUndosLeft(int newNum);
	void RemoveUndosLeft();
}
