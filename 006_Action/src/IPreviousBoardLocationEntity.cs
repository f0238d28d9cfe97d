/*
 * Lets an entity hold, replace or drop a single BoardLocation recorded as its previous board
 * location.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;
using Base.Board;

public interface IPreviousBoardLocationEntity{
	PreviousBoardLocationComponent previousBoardLocation { get; }
	bool hasPreviousBoardLocation { get; }

	void AddPreviousBoardLocation(BoardLocation newLocation);
	void ReplacePreviousBoardLocation(BoardLocation newLocation);
	void RemovePreviousBoardLocation();
}
