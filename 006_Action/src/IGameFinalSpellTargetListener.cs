/*
 * Game-entity callback receiving final spell target plus quick-cast and slow-cast flags.
 */
using Base.Card;
using Godot;

public partial interface IGameFinalSpellTargetListener {
	void OnFinalSpellTarget(GameEntity entity, Base.Card.SpellTarget spellTarget, bool quickCast, bool slowCast);
}
