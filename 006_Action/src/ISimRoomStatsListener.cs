public partial interface ISimRoomStatsListener {
	/// <summary>
	/// Simulation-entity callback receiving room stats: props, dungeon and hero counts.
	/// </summary>
	void OnRoomStats(SimEntity entity, int numProps, int numDungeon, int numHero);
}
