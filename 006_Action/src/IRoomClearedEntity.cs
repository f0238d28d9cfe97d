/*
 * Lets an entity hold, replace or drop the integer number of a cleared room.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IRoomClearedEntity{
	RoomClearedComponent roomCleared { get; }
	bool hasRoomCleared { get; }

	void AddRoomCleared(int newRoom);
	void ReplaceRoomCleared(int newRoom);
	void RemoveRoomCleared();
}
