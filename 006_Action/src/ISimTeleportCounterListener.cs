public partial interface ISimTeleportCounterListener {
	/// <summary>
	/// Simulation-entity callback receiving an integer teleport counter value.
	/// </summary>
	void OnTeleportCounter(SimEntity entity, int value);
}
