/// <summary>
/// Bundles the Sim-prefixed event systems into one Entitas Feature, running them in the order they
/// are added, each built from the same Contexts. The list follows the game Feature's stat and card
/// entries in the same relative order, but it has no action-data, animation, card-move, position,
/// rotation, scale, sound or UI-queue systems. As in the game Feature, the added system for
/// CardActive comes before its removed system, and the any-room-cleared broadcaster sits between
/// quest state and room stats.
/// </summary>
public sealed class SimEventSystems : Feature {

    public SimEventSystems(Contexts contexts) {
        Add(new global::SimAttackValueEventSystem(contexts));
        Add(new global::SimAttackValueModifierEventSystem(contexts));
        Add(new global::SimBoardLocationEventSystem(contexts));
        Add(new global::SimCardActiveEventSystem(contexts));
        Add(new global::SimCardActiveRemovedEventSystem(contexts));
        Add(new global::SimCardAreaEventSystem(contexts));
        Add(new global::SimCardsInPileEventSystem(contexts));
        Add(new global::SimChannellingEventSystem(contexts));
        Add(new global::SimCollectedGoldEventSystem(contexts));
        Add(new global::SimCollectedKeysEventSystem(contexts));
        Add(new global::SimDefenseValueEventSystem(contexts));
        Add(new global::SimDefenseValueModifierEventSystem(contexts));
        Add(new global::SimDestroyedEventSystem(contexts));
        Add(new global::SimDungeonRunStatsEventSystem(contexts));
        Add(new global::SimEnemiesDefeatedEventSystem(contexts));
        Add(new global::SimFinalAttackValueEventSystem(contexts));
        Add(new global::SimFinalDefenseValueEventSystem(contexts));
        Add(new global::SimFinalSpellTargetEventSystem(contexts));
        Add(new global::SimHealthEventSystem(contexts));
        Add(new global::SimQuestStateEventSystem(contexts));
        Add(new global::SimAnyRoomClearedEventSystem(contexts));
        Add(new global::SimRoomStatsEventSystem(contexts));
        Add(new global::SimTeleportCounterEventSystem(contexts));
        Add(new global::SimTurnEventSystem(contexts));
    }
}
