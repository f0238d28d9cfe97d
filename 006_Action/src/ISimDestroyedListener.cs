public partial interface ISimDestroyedListener {
	/// <summary>
	/// Simulation-entity callback for destruction; it receives only the entity.
	/// </summary>
	void OnDestroyed(SimEntity entity);
}
