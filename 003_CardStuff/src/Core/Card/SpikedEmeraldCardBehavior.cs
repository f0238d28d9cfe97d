/*
 * Defines a loot card that, when collected, hurts every entity on the board that has health and is
 * an enemy by Damage, awards one unit through CollectGoldAction, then destroys itself. OnCollect
 * yields these actions in order. The damage step runs only when the card has a board location, and
 * the gold step only when the card is a GameEntity, so other entities skip it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using CardStuff.Action;
using Core.Action;
using Godot;
using Action = Core.Action;

namespace Core.Card
{
    public class SpikedEmeraldCardBehavior : BasicLootCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal)
        {
            return "Deal [b]{damage} damage[/b] to all Monsters, gain 1 Emerald";
        }

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("damage", Damage);
        }
        
        /// <summary>
        /// Fixed at 1. The description placeholder and each HurtTargetAction both read it, so
        /// changing it updates the text and the damage together.
        /// </summary>
        private int Damage => 1;

        public override IEnumerable<IActionData> OnCollect(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            if (card.hasBoardLocation)
            {
                // Despite its name, this is the card's own location, captured once and used as the
                // origin of every attack animation's direction.
                var heroLocation = card.boardLocation.location;
                var actions = BoardUtils.GetAll().OrderBy(l => BoardUtils.GetSortIndex(l)).Select(l => (AffectCardAndLocationAction) new AffectCardAndLocationAction(l, false,
                    e => e.hasHealth && e.isEnemy,
                    e => new HurtTargetAction(e.iD.value, Damage, HurtSource.Loot, HurtType.Regular, false),
                    e =>
                    {
                        var direction = BoardUtils.GetVectorDistance(heroLocation, l);
                        // This is the angle between the direction and the positive x axis, so a
                        // target directly to the card's right gives 0.
                        var angle = direction.AngleTo(new Vector2(1, 0));
                        return new SequenceAction(
                            new TriggerSoundAction("heroAttack"),
                            new TriggerAnimationAction(context._GetBoardLocationEntity(l).iD.value, new AnimationTrigger("meleeAttack", new Dictionary<string, object>
                            {
                                {"direction", angle}
                            })),
                            new DelayAction(10)
                        );
                    }, true));
                yield return new SequenceAction(actions);
            }
            if (card is GameEntity e)
            {
                var point = e.position.value;
                yield return new CollectGoldAction(1, point);
            }
            // Runs last and unconditionally, after the damage and gold steps, with destroy
            // triggers enabled.
            yield return new DestroyCardAction(card.iD.value, DestroyCardReason.Other, runDestroyTriggers: true);
        }
    }
}
