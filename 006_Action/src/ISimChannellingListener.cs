public partial interface ISimChannellingListener {
	/// <summary>
	/// Simulation-entity callback receiving an integer channelling value.
	/// </summary>
	void OnChannelling(SimEntity entity, int value);
}
