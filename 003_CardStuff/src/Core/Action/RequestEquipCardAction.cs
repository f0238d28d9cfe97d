/*
 * Equips a card according to its behavior type. It picks a sound, updates run statistics, runs the
 * behavior's before-equip hook, plays a prepare or equip animation flagged with whether the turn
 * is quick, moves the card to trinkets or hero gear, and finally runs the after-equip hook. A
 * missing entity yields nothing. A card whose behavior is not equipable gear throws instead.
 */
using System;
using System.Collections.Generic;
using Action;
using Base.Utils;
using CardStuff;
using CardStuff.Action;
using CardStuff.Card;
using CardStuff.Utils;
using Core.Card;
using Godot;

namespace Core.Action
{
    public class RequestEquipCardAction : SimpleAction
    {
        public readonly EntityID CardID;
        private readonly bool atBottom;

        public RequestEquipCardAction(EntityID cardID, bool atBottom = false)
        {
            CardID = cardID;
            this.atBottom = atBottom;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            var card = context.GameOrSimContext._GetEntityWithID(CardID);
            if (card == null)
            {
                yield break;
            }

            var behavior = CardRepository.GenerateCardBehaviorFromData(card.card.data);

            if (!(behavior is IEquipableGearCardBehavior ecb))
            {
                // This is an iterator, so the exception is raised when the action is executed and
                // enumerated, not when it is constructed.
                throw new Exception("Cannot request equip for a non-equipable card");
            }

            // Weapon is tested before spell and trinket. Every other equipable behavior, armor or
            // not, gets the armor sound.
            if (ecb is IWeaponCardBehavior)
            {
                yield return new TriggerSoundAction("equipWeapon");
            }
            else if (ecb is BasicSpellCardBehavior)
            {
                yield return new TriggerSoundAction("prepareSpell");
            }
            else if (ecb is BasicTrinketCardBehavior)
            {
                yield return new TriggerSoundAction("equipTrinket");
            }
            else
            {
                yield return new TriggerSoundAction("equipArmor");
            }

            // Statistics are counted only for weapons, spells and armor; trinkets and other gear
            // add no entry.
            if (ecb is IWeaponCardBehavior)
            {
                context.GameOrSimContext.UpdateDungeonRunStats(old => old.Update("equipWeapon", 1));
            }
            else if (ecb is BasicSpellCardBehavior)
            {
                context.GameOrSimContext.UpdateDungeonRunStats(old => old.Update("prepareSpell", 1));
            }
            else if (ecb is BasicArmorCardBehavior)
            {
                context.GameOrSimContext.UpdateDungeonRunStats(old => old.Update("equipArmor", 1));
            }

            foreach (var before in ecb.OnBeforeEquip(context.GameOrSimContext.HeroEntity, card,
                context.GameOrSimContext))
            {
                yield return before;
            }

            var quick = context.GameOrSimContext.TurnEntity.isQuickTurn;
            // Spells use the prepare animation and all other gear uses equip, and both carry the
            // quick-turn flag under the key quick.
            if (ecb is BasicSpellCardBehavior)
            {
                yield return new TriggerAnimationAction(card.iD.value,
                    new AnimationTrigger("prepare", new Dictionary<string, object>() {{"quick", quick}}));
            }
            else
            {
                yield return new TriggerAnimationAction(card.iD.value,
                    new AnimationTrigger("equip", new Dictionary<string, object>() {{"quick", quick}}));
            }

            // Only trinket behaviors go to the trinkets area. Everything else goes to hero gear,
            // where atBottom applies.
            if (ecb is BasicTrinketCardBehavior)
            {
                yield return new MoveCardToTrinketsAction(CardID);
            }
            else
            {
                yield return new MoveCardToHeroGearAction(CardID, atBottom);
            }


            // Runs after the move action is yielded, so the hook's actions follow the card's
            // placement.
            foreach (var after in ecb.OnAfterEquip(context.GameOrSimContext.HeroEntity, card,
                context.GameOrSimContext))
            {
                yield return after;
            }
        }
    }
}
