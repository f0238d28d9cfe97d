public partial interface ISimTurnListener {
	/// <summary>
	/// Simulation-entity callback receiving the current integer turn.
	/// </summary>
	void OnTurn(SimEntity entity, int turn);
}
