/*
 * Game-entity callback receiving completed and failed quests as string arrays.
 */
using Godot;

public partial interface IGameQuestStateListener {
	void OnQuestState(GameEntity entity, string[] completedQuests, string[] failedQuests);
}
