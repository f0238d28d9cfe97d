/*
 * Keeps the run difficulty integer on one unique Sim entity, with get, set, replace and remove
 * offered at context level.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public sealed partial class SimContext : Context<SimEntity> {
    public SimEntity runDifficultyEntity => GetGroup(SimMatcher.RunDifficulty).GetSingleEntity();
    public RunDifficultyComponent runDifficulty => runDifficultyEntity.runDifficulty;
    public bool hasRunDifficulty => runDifficultyEntity != null;

    /// <summary>
    /// Throws EntitasException when a holder already exists; use ReplaceRunDifficulty to update.
    /// </summary>
    public SimEntity SetRunDifficulty(int newDifficulty) {
        if (hasRunDifficulty) {
            throw new EntitasException("Could not set RunDifficulty!\n" + this + " already has an entity with RunDifficultyComponent!",
                "You should check if the context already has a runDifficultyEntity before setting it or use context.ReplaceRunDifficulty().");
        }
        var entity = CreateEntity();
        entity.AddRunDifficulty(newDifficulty);
        return entity;
    }

    /// <summary>
    /// ReplaceRunDifficulty(2) with no holder creates it; ReplaceRunDifficulty(3) then updates that
    /// entity instead of adding one.
    /// </summary>
    public void ReplaceRunDifficulty(int newDifficulty) {
        var entity = runDifficultyEntity;
        if (entity == null) {
            entity = SetRunDifficulty(newDifficulty);
        } else {
            entity.ReplaceRunDifficulty(newDifficulty);
        }
    }

    /// <summary>
    /// Requires a holder; destroys it.
    /// </summary>
    public void RemoveRunDifficulty() {
        runDifficultyEntity.Destroy();
    }
}
