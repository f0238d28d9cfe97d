public partial interface IGameAnyRoomClearedListener {
	/// <summary>
	/// Game-entity callback giving the entity and the number of a cleared room.
	/// </summary>
	void OnAnyRoomCleared(GameEntity entity, int room);
}
