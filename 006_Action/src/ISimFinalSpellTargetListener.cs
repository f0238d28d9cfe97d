/*
 * Simulation-entity callback receiving final spell target plus quick-cast and slow-cast flags.
 */
using Base.Card;

public partial interface ISimFinalSpellTargetListener {
	void OnFinalSpellTarget(SimEntity entity, Base.Card.SpellTarget spellTarget, bool quickCast, bool slowCast);
}
