/// <summary>
/// Bundles the game-context event systems into one Entitas Feature; running the Feature executes
/// them in the order they are added here, each built from the same Contexts. That order decides
/// which callbacks come first within a frame: ActionData listeners fire before animation-trigger
/// ones, and the per-entity AnimationTrigger system runs before its any-listener counterpart,
/// although both react to the same component. An added system and its removed partner, as for
/// CardActive, never both fire for one entity in a pass, because their filters require the
/// component to be present and absent respectively.
/// </summary>
public sealed class GameEventSystems : Feature {

    public GameEventSystems(Contexts contexts) {
        Add(new global::ActionDataEventSystem(contexts));
        Add(new global::AnimationTriggerEventSystem(contexts));
        Add(new global::AnyAnimationTriggerEventSystem(contexts));
        Add(new global::GameAttackValueEventSystem(contexts));
        Add(new global::GameAttackValueModifierEventSystem(contexts));
        Add(new global::GameBoardLocationEventSystem(contexts));
        Add(new global::GameCardActiveEventSystem(contexts));
        Add(new global::GameCardActiveRemovedEventSystem(contexts));
        Add(new global::GameCardAreaEventSystem(contexts));
        Add(new global::CardMoveEventSystem(contexts));
        Add(new global::CardMoveRemovedEventSystem(contexts));
        Add(new global::GameCardsInPileEventSystem(contexts));
        Add(new global::GameChannellingEventSystem(contexts));
        Add(new global::GameCollectedGoldEventSystem(contexts));
        Add(new global::GameCollectedKeysEventSystem(contexts));
        Add(new global::GameDefenseValueEventSystem(contexts));
        Add(new global::GameDefenseValueModifierEventSystem(contexts));
        Add(new global::GameDestroyedEventSystem(contexts));
        Add(new global::GameDungeonRunStatsEventSystem(contexts));
        Add(new global::GameEnemiesDefeatedEventSystem(contexts));
        Add(new global::GameFinalAttackValueEventSystem(contexts));
        Add(new global::GameFinalDefenseValueEventSystem(contexts));
        Add(new global::GameFinalSpellTargetEventSystem(contexts));
        Add(new global::GameHealthEventSystem(contexts));
        Add(new global::PositionEventSystem(contexts));
        Add(new global::GameQuestStateEventSystem(contexts));
        Add(new global::GameAnyRoomClearedEventSystem(contexts));
        Add(new global::GameRoomStatsEventSystem(contexts));
        Add(new global::RotationEventSystem(contexts));
        Add(new global::ScaleEventSystem(contexts));
        Add(new global::SoundTriggerEventSystem(contexts));
        Add(new global::GameTeleportCounterEventSystem(contexts));
        Add(new global::GameTurnEventSystem(contexts));
        Add(new global::UIActionQueueEventSystem(contexts));
    }
}
