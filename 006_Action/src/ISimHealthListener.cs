public partial interface ISimHealthListener {
	/// <summary>
	/// Simulation-entity callback receiving current health and its maximum.
	/// </summary>
	void OnHealth(SimEntity entity, int value, int max);
}
