public partial interface ISimCollectedKeysListener {
	/// <summary>
	/// Simulation-entity callback receiving the integer collected keys value.
	/// </summary>
	void OnCollectedKeys(SimEntity entity, int value);
}
