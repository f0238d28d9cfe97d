/*
 * Holds a card ID array on the one Sim entity carrying BanishedCards and exposes it as a
 * context-level value. Each accessor re-queries the group, so Set, Replace and Remove act on the
 * current holder.
 */
using Entitas;
using Entitas.CodeGeneration.Attributes;

public sealed partial class SimContext : Context<SimEntity> {
    /// <summary>
    /// Null when no entity has the component; GetSingleEntity throws if more than one does.
    /// </summary>
    public SimEntity banishedCardsEntity => GetGroup(SimMatcher.BanishedCards).GetSingleEntity();
    public BanishedCardsComponent banishedCards => banishedCardsEntity.banishedCards;
    public bool hasBanishedCards => banishedCardsEntity != null;

    public SimEntity SetBanishedCards(Base.Card.CardDataID[] newCards) {
        if (hasBanishedCards) {
            throw new EntitasException("Could not set BanishedCards!\n" + this + " already has an entity with BanishedCardsComponent!",
                "You should check if the context already has a banishedCardsEntity before setting it or use context.ReplaceBanishedCards().");
        }
        var entity = CreateEntity();
        entity.AddBanishedCards(newCards);
        return entity;
    }

    /// <summary>
    /// Falls back to SetBanishedCards when the holder is absent, so it never hits the
    /// duplicate-entity exception.
    /// </summary>
    public void ReplaceBanishedCards(Base.Card.CardDataID[] newCards) {
        var entity = banishedCardsEntity;
        if (entity == null) {
            entity = SetBanishedCards(newCards);
        } else {
            entity.ReplaceBanishedCards(newCards);
        }
    }

    public void RemoveBanishedCards() {
        banishedCardsEntity.Destroy();
    }
}
