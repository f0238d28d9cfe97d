/*
 * Keeps two string arrays, completed and failed quests, together on one unique Sim entity, reached
 * through the QuestState group on every access.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public sealed partial class SimContext : Context<SimEntity> {
    public SimEntity questStateEntity => GetGroup(SimMatcher.QuestState).GetSingleEntity();
    public QuestStateComponent questState => questStateEntity.questState;
    public bool hasQuestState => questStateEntity != null;

    /// <summary>
    /// Both arrays go into a single component; throws if a QuestState holder already exists.
    /// </summary>
    public SimEntity SetQuestState(string[] newCompletedQuests, string[] newFailedQuests) {
        if (hasQuestState) {
            throw new EntitasException("Could not set QuestState!\n" + this + " already has an entity with QuestStateComponent!",
                "You should check if the context already has a questStateEntity before setting it or use context.ReplaceQuestState().");
        }
        var entity = CreateEntity();
        entity.AddQuestState(newCompletedQuests, newFailedQuests);
        return entity;
    }

    /// <summary>
    /// Both lists are replaced together, so updating one means passing the other unchanged; with no
    /// holder, SetQuestState creates it.
    /// </summary>
    public void ReplaceQuestState(string[] newCompletedQuests, string[] newFailedQuests) {
        var entity = questStateEntity;
        if (entity == null) {
            entity = SetQuestState(newCompletedQuests, newFailedQuests);
        } else {
            entity.ReplaceQuestState(newCompletedQuests, newFailedQuests);
        }
    }

    /// <summary>
    /// Needs an existing holder.
    /// </summary>
    public void RemoveQuestState() {
        questStateEntity.Destroy();
    }
}
