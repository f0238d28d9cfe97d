/*
 * Lets an entity hold room number, room count and a boss-room flag.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IRoomEntity{
	RoomComponent room { get; }
	bool hasRoom { get; }

	void AddRoom(int newRoom, int newNumRooms, bool newIsBossRoom);
	void ReplaceRoom(int newRoom, int newNumRooms, bool newIsBossRoom);
	void RemoveRoom();
}
