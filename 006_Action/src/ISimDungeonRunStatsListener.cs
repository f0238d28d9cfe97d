public partial interface ISimDungeonRunStatsListener {
	/// <summary>
	/// Simulation-entity callback receiving dungeon-run statistics as DungeonRunStatsV1.
	/// </summary>
	void OnDungeonRunStats(SimEntity entity, Base.Utils.DungeonRunStatsV1 value);
}
