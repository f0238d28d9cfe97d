/*
 * Carries out a hero's weapon attack in two stages. HeroAttackRegularSpeed resolves the attack at
 * once: without a weapon it only yields movement and visuals; with one it records the weapon on
 * the hero, yields the weapon's pre-attack and before-attack hooks, then either yields hits
 * (ranged via HeroProjectileAttackAction, melee as nested sequences inside the main visual) or,
 * for a slow attack, yields an animation and leaves the attack pending. HeroAttackSlowSpeed later
 * completes that pending attack from the weapon recorded on the hero, hitting only if hero and
 * target are still at the given locations.
 */
using System;
using System.Collections.Generic;
using Action;
using Base.Board;
using Base.Card;
using Base.Utils;
using CardStuff.Action;
using CardStuff.Card;
using Core.Card;
using Core.Service;

namespace Core.Action
{
    /// <summary>
    /// Resolves a hero attack immediately, except for slow attacks, where the hero's
    /// attacking-with-weapon record is left for HeroAttackSlowSpeed to consume.
    /// </summary>
    public class HeroAttackRegularSpeed : SimpleAction
    {
        private readonly EntityID heroID;
        public readonly EntityID targetID;

        public HeroAttackRegularSpeed(EntityID heroID, EntityID targetID)
        {
            this.heroID = heroID;
            this.targetID = targetID;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            var hero = context.GameOrSimContext._GetEntityWithID(heroID);
            var target = context.GameOrSimContext._GetEntityWithID(targetID);
            // Marked before any check, so the target counts as attacked even if the attack then
            // misses or no weapon is equipped.
            if (target != null) target.hasBeenAttackedThisTurn = true;
            
            var weapon = CombatService.GetTopHeroWeapon(context.GameOrSimContext,
                true)!;

            // Weaponless attack: only movement and animation actions are yielded, with NoopAction
            // as the payload, so no weapon hooks run and hasAttackedThisTurn stays unset.
            if (weapon is null)
            {
                if (target is {hasCard: true, hasBoardLocation: true})
                {
                    yield return CombatService.MoveHeroNextToActions(hero, target);
                    yield return new VisualHeroMeleeAttackAction(heroID, targetID, NoopAction.Instance,
                        true, VisualHeroMeleeAttackAction.Type.PreOnly);
                    yield return new BeforeHeroAttackPlaceholderAction(targetID);
                    yield return new VisualHeroMeleeAttackAction(heroID, targetID, NoopAction.Instance,
                        true, VisualHeroMeleeAttackAction.Type.Main);
                }
            }
            else
            {
                var targetType = CardType.Monster;
                // The target may already have been removed, so it is checked for null here.
                if (target != null && target.hasCard)
                {
                    targetType = target.card.data.GetCardType();
                }
                // The weapon ID recorded here is read again to confirm the weapon is still in the
                // hero area, and by HeroAttackSlowSpeed for a slow attack; every other exit below
                // removes it.
                hero.AddAttackingWithWeapon(weapon.iD.value);

                var weaponCardBehavior =
                    CardRepository.GenerateCardBehaviorFromData(weapon.card.data) as IWeaponCardBehavior;

                foreach (var actionData in weaponCardBehavior.OnPreAttack(hero, weapon, target,
                    context.GameOrSimContext))
                {
                    yield return actionData;
                }

                // A target without a card or board location skips everything below: only
                // OnPreAttack has been yielded, and the recorded weapon is removed.
                if (target is {hasCard: true, hasBoardLocation: true})
                {
                    // The weapon card is activated for the duration of the attack; the immediate
                    // path deactivates it after the hits, while the slow branch leaves that to
                    // HeroAttackSlowSpeed.
                    yield return new ActivateCardAction(weapon.iD.value, true);

                    var attackType = hero.attackValue.attackType;
                    // The pre-only melee visual is yielded for every type except Missile and
                    // Magic; ranged attacks get their visual later.
                    if (attackType != AttackType.Missile && attackType != AttackType.Magic)
                    {
                        yield return new VisualHeroMeleeAttackAction(heroID, targetID, NoopAction.Instance,
                            true, VisualHeroMeleeAttackAction.Type.PreOnly);
                    }

                    foreach (var actionData in weaponCardBehavior.OnBeforeAttack(hero, weapon, target,
                        context.GameOrSimContext))
                    {
                        yield return actionData;
                    }

                    // The weapon ID passed here is read from the hero's record, not from the local
                    // weapon variable.
                    yield return new BeforeHeroAttackPlaceholderAction(targetID, hero.attackingWithWeapon.withWeapon);

                    //hits
                    if (!hero.hasAttackValue || !hero.attackValue.slowAttack)
                    {
                        //make sure weapon didn't change
                        var attackWithWeapon = context.GameOrSimContext._GetEntityWithID(hero.attackingWithWeapon.withWeapon);
                        
                        if (target is { hasCard: true, hasBoardLocation: true } &&
                            attackWithWeapon != null &&
                            attackWithWeapon.hasCardArea && attackWithWeapon.cardArea.Area == CardArea.Hero &&
                            !hero.hasSleeping)
                        {
                            if (attackType == AttackType.Missile || attackType == AttackType.Magic)
                            {
                                // The projectile action is passed as a factory, so
                                // HeroProjectileAttackAction is only built when that lambda is
                                // invoked.
                                yield return new VisualHeroRangedAttackAction(heroID, targetID,
                                    () => new HeroProjectileAttackAction(heroID, targetID));
                            }
                            else
                            {
                                var targetLocation = target.boardLocation.location;

                                // Hit hooks, then after-hit and after-attack hooks, are grouped
                                // into one sequence handed to the melee visual as its payload, in
                                // the same order HeroProjectileAttackAction yields them; the hooks
                                // receive the weapon fetched at the start.
                                var actions1 = new SequenceAction(new IActionData[]
                                {
                                    new SequenceAction(weaponCardBehavior.OnPreAttackHits(hero, weapon, target,
                                        context.GameOrSimContext, attackType)),
                                    new SequenceAction(weaponCardBehavior.OnAttackHits(hero, weapon, target,
                                        context.GameOrSimContext, attackType)),
                                    new SequenceAction(weaponCardBehavior.OnPostAttackHits(hero, weapon, target,
                                        context.GameOrSimContext,
                                        attackType, targetLocation))
                                });
                                var actions2 = new SequenceAction(new IActionData[]
                                {
                                    new SequenceAction(weaponCardBehavior.OnAfterAttacksHaveHit(hero,
                                        weapon,
                                        targetID,
                                        context.GameOrSimContext, targetType)),
                                    new SequenceAction(weaponCardBehavior.OnAfterAttack(hero,
                                        weapon,
                                        context.GameOrSimContext, targetType))
                                });

                                yield return new VisualHeroMeleeAttackAction(heroID, targetID,
                                    new SequenceAction(new IActionData[]
                                    {
                                        actions1,
                                        actions2,
                                    }),
                                    false, VisualHeroMeleeAttackAction.Type.Main);
                            }

                            // Only targets whose card behavior implements
                            // IAttackableByHeroCardBehavior react; this follows the hit visual for
                            // both ranged and melee.
                            if (target.hasCard)
                            {
                                if (CardRepository.GenerateCardBehaviorFromData(target.card.data) is
                                    IAttackableByHeroCardBehavior c)
                                {
                                    foreach (var actionData in c.OnAfterGettingAttackedByHero(hero, target,
                                        context.GameOrSimContext))
                                    {
                                        yield return actionData;
                                    }
                                }
                            }

                            // Set only when the hit conditions held; a miss leaves it unchanged.
                            hero.hasAttackedThisTurn = true;
                        }
                        else
                        {
                            // The hit conditions failed, so a miss visual with no payload is
                            // yielded instead of any hit hooks.
                            yield return new VisualHeroMeleeAttackAction(heroID, targetID, NoopAction.Instance,
                                false, VisualHeroMeleeAttackAction.Type.MissPost);
                        }

                        if (weapon != null && weapon.hasID)
                        {
                            yield return new DeactivateCardAction(weapon.iD.value);
                        }

                        // Clears the recorded weapon once the immediate attack is done, hit or
                        // miss.
                        hero.RemoveAttackingWithWeapon();
                    }
                    else
                    {
                        // Slow attack: only an animation and a delay of 20 are yielded; the weapon
                        // stays activated and recorded on the hero, and no hit hooks run here.
                        yield return new TriggerAnimationAction(hero.iD.value,
                            new AnimationTrigger("slowAttack", null));
                        yield return new DelayAction(20);
                    }
                }
                else
                {
                    hero.RemoveAttackingWithWeapon();
                }
            }
        }
    }

    /// <summary>
    /// Completes the attack left pending by HeroAttackRegularSpeed's slow branch, using the weapon
    /// recorded on the hero.
    /// </summary>
    public class HeroAttackSlowSpeed : SimpleAction
    {
        private readonly EntityID heroID;
        private readonly EntityID targetID;
        /// <summary>
        /// Positions the hero and target must still hold for the attack to land; if either has
        /// moved, the attack becomes a miss.
        /// </summary>
        private readonly BoardLocation heroLocationBeforeEnemyTurn;
        private readonly BoardLocation targetLocationAtStartOfTurn;

        public HeroAttackSlowSpeed(EntityID heroID, EntityID targetID, BoardLocation heroLocationBeforeEnemyTurn,
            BoardLocation targetLocationAtStartOfTurn)
        {
            this.heroID = heroID;
            this.targetID = targetID;
            this.heroLocationBeforeEnemyTurn = heroLocationBeforeEnemyTurn;
            this.targetLocationAtStartOfTurn = targetLocationAtStartOfTurn;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            var hero = context.GameOrSimContext._GetEntityWithID(heroID);
            var target = context.GameOrSimContext._GetEntityWithID(targetID);

            // Without a pending weapon there is nothing to complete, so no miss visual and no
            // deactivation are yielded.
            if (!hero.hasAttackingWithWeapon) yield break;

            var weaponToAttackWith = context.GameOrSimContext._GetEntityWithID(hero.attackingWithWeapon.withWeapon);
            // The record is removed before any check, so the pending attack is consumed whether it
            // then hits, misses or finds no weapon.
            hero.RemoveAttackingWithWeapon();
            if (weaponToAttackWith == null) yield break;
            var targetType = CardType.Monster;
            if (target != null && target.hasCard)
            {
                targetType = target.card.data.GetCardType();
            }

            var weaponCardBehavior =
                CardRepository.GenerateCardBehaviorFromData(weaponToAttackWith.card.data) as IWeaponCardBehavior;

            // Example: the target was pushed one cell after its start-of-turn location was taken;
            // the location comparison fails and the MissPost visual is yielded instead of hits.
            if (weaponToAttackWith.hasCardArea &&
                weaponToAttackWith.cardArea.Area == CardArea.Hero &&
                target is { hasBoardLocation: true } &&
                target.boardLocation.location == targetLocationAtStartOfTurn &&
                hero.hasBoardLocation && hero.boardLocation.location == heroLocationBeforeEnemyTurn
                && !hero.hasSleeping)
            {
                // The attack type is read from the hero now, not taken from when the attack
                // started.
                var attackType = hero.attackValue.attackType;
                if (attackType == AttackType.Missile || attackType == AttackType.Magic)
                {
                    yield return new VisualHeroRangedAttackAction(heroID, targetID,
                        () => new HeroProjectileAttackAction(heroID, targetID));
                }
                else
                {
                    var targetLocation = target.boardLocation.location;

                    var actions1 = new SequenceAction(new IActionData[]
                    {
                        new SequenceAction(weaponCardBehavior.OnPreAttackHits(hero, weaponToAttackWith, target,
                            context.GameOrSimContext, attackType)),
                        new SequenceAction(weaponCardBehavior.OnAttackHits(hero, weaponToAttackWith, target,
                            context.GameOrSimContext, attackType)),
                        new SequenceAction(weaponCardBehavior.OnPostAttackHits(hero, weaponToAttackWith, target,
                            context.GameOrSimContext,
                            attackType, targetLocation))
                    });
                    var actions2 = new SequenceAction(new IActionData[]
                    {
                        new SequenceAction(weaponCardBehavior.OnAfterAttacksHaveHit(hero,
                            weaponToAttackWith,
                            targetID,
                            context.GameOrSimContext, targetType)),
                        new SequenceAction(weaponCardBehavior.OnAfterAttack(hero,
                            weaponToAttackWith,
                            context.GameOrSimContext, targetType))
                    });

                    yield return new VisualHeroMeleeAttackAction(heroID, targetID,
                        new SequenceAction(new IActionData[]
                        {
                            actions1,
                            actions2,
                        }),
                        false, VisualHeroMeleeAttackAction.Type.Main);
                }

                // Unlike the immediate path, the after-attacked reaction here only runs when the
                // target's behavior is a BasicMonsterCardBehavior.
                if (target is {hasCard: true})
                {
                    if (CardRepository.GenerateCardBehaviorFromData(target.card.data) is
                        BasicMonsterCardBehavior c)
                    {
                        foreach (var actionData in c.OnAfterGettingAttackedByHero(hero, target,
                            context.GameOrSimContext))
                        {
                            yield return actionData;
                        }
                    }
                }

                // Set only on a hit.
                hero.hasAttackedThisTurn = true;
            }
            else
            {
                yield return new VisualHeroMeleeAttackAction(heroID, targetID, NoopAction.Instance, false,
                    VisualHeroMeleeAttackAction.Type.MissPost);
            }

            // Deactivates the weapon that HeroAttackRegularSpeed activated and left active, on hit
            // and miss alike.
            if (weaponToAttackWith != null && weaponToAttackWith.hasID)
            {
                yield return new DeactivateCardAction(weaponToAttackWith.iD.value);
            }
        }
    }
}
