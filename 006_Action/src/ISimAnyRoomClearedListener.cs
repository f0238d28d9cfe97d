public partial interface ISimAnyRoomClearedListener {
	/// <summary>
	/// Simulation-entity callback giving the entity and the number of a cleared room.
	/// </summary>
	void OnAnyRoomCleared(SimEntity entity, int room);
}
