public partial interface ISimQuestStateListener {
	/// <summary>
	/// Simulation-entity callback receiving completed and failed quests as string arrays.
	/// </summary>
	void OnQuestState(SimEntity entity, string[] completedQuests, string[] failedQuests);
}
