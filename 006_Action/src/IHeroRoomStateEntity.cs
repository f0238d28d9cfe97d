/*
 * Lets an entity hold, replace or drop a single HeroRoomState value, and check whether one is
 * present.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public interface IHeroRoomStateEntity{
	HeroRoomStateComponent heroRoomState { get; }
	bool hasHeroRoomState { get; }

	void AddHeroRoomState(HeroRoomState newState);
	void ReplaceHeroRoomState(HeroRoomState newState);
	void RemoveHeroRoomState();
}
