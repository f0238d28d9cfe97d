public partial interface ISimCollectedGoldListener {
	/// <summary>
	/// Simulation-entity callback receiving the integer collected gold value.
	/// </summary>
	void OnCollectedGold(SimEntity entity, int value);
}
