public partial interface ISimBoardLocationListener {
	/// <summary>
	/// Simulation-entity callback receiving a board location for the entity.
	/// </summary>
	void OnBoardLocation(SimEntity entity, Base.Board.BoardLocation location);
}
