/*
 * Unlockable hero cards of three kinds: trinkets that add a buff or an action interceptor, an
 * aura, and a prepared spell. Buff-based trinkets return buffs from GetBuffs tied to the source
 * entity. Interceptor-based trinkets install an interceptor in OnActivate using Replace, so a
 * second activation swaps the interceptor instead of stacking it. Each interceptor pairs a
 * Prefilter, which picks matching actions, with an OnEndAction that yields follow-up actions after
 * the matched action. Triggered effects are wrapped in Activate/Deactivate actions on the card.
 * Every trinket here returns false from CanGetMultiple.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using Core.Action;
using Core.Card;
using Core.Service;

namespace CardStuff.Card
{
    /// <summary>
    /// Trinkets, the aura and the spell that HeroXPUtils unlocks for the heroes.
    /// </summary>
    public class KnightsHeirloomBehavior : BasicTrinketCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) =>
            "Hero gains: [b]drop[/b] top Weapon, [b]equip[/b] Armor from Deck";

        /// <summary>
        /// The heirloom behaviour lives in KnightsHeirloomBuff. This class only supplies the text
        /// and hands the buff its source ID.
        /// </summary>
        public override bool CanGetMultiple() => false;

        protected override IEnumerable<IBuff> GetBuffs(EntityID source)
        {
            // The source ID ties the buff to this trinket's entity.
            yield return new KnightsHeirloomBuff(source);
        }
    }

    public class RoguesHeirloomBehavior : BasicTrinketCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) =>
            "Hero gains: [b]drop[/b] top 2 Armor, [b]equip[/b] Weapon from Deck";

        public override bool CanGetMultiple() => false;

        protected override IEnumerable<IBuff> GetBuffs(EntityID source)
        {
            // The heirloom behaviour is carried entirely by RoguesHeirloomBuff.
            yield return new RoguesHeirloomBuff(source);
        }
    }

    public class MagesHeirloomBehavior : BasicTrinketCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) =>
            "Hero gains: [b]drop[/b] top 2 Arcana, [b]prepare[/b] Spell from Deck";

        public override bool CanGetMultiple() => false;

        protected override IEnumerable<IBuff> GetBuffs(EntityID source)
        {
            // The heirloom behaviour is carried entirely by MagesHeirloomBuff.
            yield return new MagesHeirloomBuff(source);
        }
    }

    public class VicariousShameBehavior : BasicTrinketCardBehavior
    {
        /// <summary>
        /// These constants are public because the interceptor reads them directly and never builds
        /// a behaviour.
        /// </summary>
        public const int SelfDamage = 5;
        public const int OtherDamage = 2;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) =>
            "Monster attacks for 0: it takes [b]{selfDamage} damage[/b], other Monsters take [b]{otherDamage} damage[/b]";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("selfDamage", SelfDamage);
            yield return ("otherDamage", OtherDamage);
        }

        public override bool CanGetMultiple() => false;

        protected override void OnActivate(IGameOrSimEntity card)
        {
            // Replace rather than Add keeps exactly one interceptor on the card even if OnActivate
            // runs again.
            card.ReplaceActionInterceptorSource(new IActionInterceptor[] { new VicariousShameActionInterceptor() });
        }
    }

    public class VicariousShameActionInterceptor : IActionInterceptor
    {
        /// <summary>
        /// Only enemy attacks whose attack value is exactly 0 match. Any attack with a positive
        /// value is ignored.
        /// </summary>
        public bool Prefilter(IActionData a, IGameOrSimEntity self, ActionExecutionContext context) =>
            a is EnemyAttackAction attack && attack.attackValue == 0;

        public IEnumerable<IActionData> OnEndAction(IActionData a, IGameOrSimEntity self, ActionExecutionContext context)
        {
            // The attacker is looked up again after the attack has finished, because it may have
            // been destroyed or moved off the board in the meantime.
            var enemy = context.GameOrSimContext._GetEntityWithID(((EnemyAttackAction)a).enemyID);
            if (enemy == null || enemy.isDestroyed || !enemy.hasBoardLocation)
                yield break;
            // The attacker takes 5, then every other enemy on the board takes 2, in board sort
            // order. For example, with three monsters, the attacker takes 5 and the other two take
            // 2 each.
            yield return new ActivateCardAction(self.iD.value);
            yield return new HurtTargetAction(enemy.iD.value, VicariousShameBehavior.SelfDamage, HurtSource.Trinket);
            // The attacker is excluded by comparing IDs, so it is not hit a second time.
            foreach (var other in context.GameOrSimContext._GetEnemyCardsOnBoard(true).Where(e => e.iD.value != enemy.iD.value)
                         .OrderBy(e => e.boardLocation.location.GetSortIndex()))
                yield return new HurtTargetAction(other.iD.value, VicariousShameBehavior.OtherDamage, HurtSource.Trinket);
            yield return new DeactivateCardAction(self.iD.value);
        }
    }

    public class BreakMoraleBehavior : BasicTrinketCardBehavior
    {
        public const int Damage = 3;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "Monster [b]retreats[/b]: [b]{damage} Deck Damage[/b]";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("damage", Damage);
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Retreat;
            yield return KeywordID.DeckDamage;
        }

        public override bool CanGetMultiple() => false;

        protected override void OnActivate(IGameOrSimEntity card)
        {
            card.ReplaceActionInterceptorSource(new IActionInterceptor[] { new BreakMoraleActionInterceptor() });
        }
    }

    public class BreakMoraleActionInterceptor : IActionInterceptor
    {
        /// <summary>
        /// Only removal attempts for the Retreat reason match. Other removal reasons pass through.
        /// </summary>
        public bool Prefilter(IActionData a, IGameOrSimEntity self, ActionExecutionContext context) =>
            a is TryToRemoveFromBoardAction remove && remove.reason == RemoveFromBoardReason.Retreat;

        public IEnumerable<IActionData> OnEndAction(IActionData a, IGameOrSimEntity self, ActionExecutionContext context)
        {
            // If the retreating entity can no longer be found or isn't an enemy, the trinket stays
            // silent.
            var target = context.GameOrSimContext._GetEntityWithID(((TryToRemoveFromBoardAction)a).targetID);
            if (target == null || !target.isEnemy)
                yield break;
            yield return new ActivateCardAction(self.iD.value);
            // Deck Damage goes to the monsters in the deck, not to the retreating monster. The
            // amount is a flat 3 with no quality scaling.
            yield return new HurtMonstersInDeckAction(BreakMoraleBehavior.Damage, HurtSource.Trinket);
            yield return new DeactivateCardAction(self.iD.value);
        }
    }

    public class TriboelectricityBehavior : BasicTrinketCardBehavior
    {
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) =>
            "Loot conducts Lightning, [b]End of Turn[/b]: trigger [b]Lightning[/b] equal to the number of Loot cards";

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.LightningX;
            yield return KeywordID.Loot;
        }

        public override bool CanGetMultiple() => false;

        protected override IEnumerable<IBuff> GetBuffs(EntityID source)
        {
            // The "Loot conducts Lightning" part is handled by TriboElectricityBuff. The
            // end-of-turn trigger below is separate.
            yield return new TriboElectricityBuff(source);
        }

        public override IEnumerable<IActionData> OnTurnEndWhileOnBoardAndFlippedOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // The trigger fires only while the card is in the Trinkets area and the hero is on the
            // board, since Lightning starts from the hero.
            if (!card.hasCardArea || card.cardArea.Area != CardArea.Trinkets || hero == null || !hero.hasBoardLocation)
                yield break;
            // Only flipped Loot cards on the board count. For example, three face-up Loot cards
            // trigger Lightning 3 from the hero.
            var loot = context._GetCardsWithCardArea(CardArea.Board).Count(c => c.isCardFlipped && c.GetCardType() == CardType.Loot);
            // With no Loot there is no activation and no Lightning.
            if (loot == 0)
                yield break;
            yield return new ActivateCardAction(card.iD.value);
            foreach (var action in CombatService.TriggerLightning(hero, loot, context, HurtSource.Trinket, hero))
                yield return action;
            yield return new DeactivateCardAction(card.iD.value);
        }
    }

    public class BlessedHammerBehavior : BasicAuraCardBehavior
    {
        /// <summary>
        /// Two per quality step on a base of 4. For example, quality 1 deals 6 to each neighbour.
        /// </summary>
        private int Damage(int quality) => 4 + quality * 2;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) =>
            "[b]Before Monster Turn[/b], top Weapon is a Hammer: deal {damage} damage to 4-Neighbor cards";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("damage", Damage(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.FourNeighbor;
        }

        protected override IEnumerable<IBuff> GetBuffs(EntityID source, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // The aura provides no buffs. Its whole effect is the before-enemy-turn trigger.
            yield break;
        }

        public override IEnumerable<IActionData> OnBeforeEnemyTurnWhileOnBoardAndFlipped(GameEntity hero, IGameOrSimEntity card, GameContext context)
        {
            // The top hero weapon is checked each time. The behaviour is rebuilt from the weapon's
            // card data and tested for being a hammer.
            var weapon = CombatService.GetTopHeroWeapon(context);
            if (weapon == null || !(CardRepository.GenerateCardBehaviorFromData(weapon.card.data) is BasicHammerCardBehavior))
                return null;
            // Quality comes from the aura card, not from the hammer.
            var damage = Damage(card.card.data.QualityModifier);
            // The neighbours are the aura card's own 4 neighbours. The hero is excluded, and so is
            // any cell content without health. The list is built eagerly, with the hurt actions
            // wrapped between Activate and Deactivate. Activate/Deactivate are still emitted even
            // when no neighbour is hit.
            return BoardUtils.Get4Neighbors(card.boardLocation.location)
                .SelectMany(l => context._GetCardsWithBoardLocation(l))
                .Where(c => c.hasHealth && !c.isHero)
                .Select(c => (IActionData)new HurtTargetAction(c.iD.value, damage, HurtSource.Aura))
                .Prepend(new ActivateCardAction(card.iD.value))
                .Append(new DeactivateCardAction(card.iD.value))
                .ToList();
        }
    }

    /// <summary>
    /// While prepared, each teleport of the hero draws a card from the Deck onto the spot left.
    /// </summary>
    public class RearrangementBehavior : BasicSpellCardBehavior
    {
        /// <summary>
        /// Charges scale as 2 plus quality. For example, quality 1 grants 3 teleport charges.
        /// </summary>
        private int Teleport(int quality) => 2 + quality;

        public override SpellTarget SpellTarget => SpellTarget.Hero;

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) =>
            "[b]Prepare[/b]: gain [b]{teleport} Teleport Charges[/b], [b]Teleport[/b]: draw card at source";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("teleport", Teleport(quality));
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.Prepare;
            yield return KeywordID.TeleportCharge;
        }

        public override bool IsValidTarget(IGameOrSimEntity hero, IGameOrSimEntity spell, IGameOrSimEntity target, BoardLocation targetLocation, IGameOrSimContext context) =>
            target != null && target.isHero;

        public override IEnumerable<IActionData> _OnCast(GameEntity hero, IGameOrSimEntity spell, BoardLocation targetLocation, GameContext context)
        {
            // Casting itself does nothing. The charges come from OnPrepare, and the draw on
            // teleport comes from the interceptor.
            yield break;
        }

        public override IEnumerable<IActionData> OnPrepare(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Charges are added to the hero's teleport counter through a
            // ModifyTeleportCounterAction.
            yield return new ModifyTeleportCounterAction(hero.iD.value, Teleport(card.card.data.QualityModifier));
        }

        public override void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
            // The interceptor is added at creation, so it exists from the start. OnEndAction then
            // gates it on the card's area.
            e.AddActionInterceptorSource(new IActionInterceptor[] { new Interceptor() });
        }

        public class Interceptor : IActionInterceptor
        {
            /// <summary>
            /// Only teleports of the current hero match. Teleports of any other entity are ignored.
            /// </summary>
            public bool Prefilter(IActionData a, IGameOrSimEntity self, ActionExecutionContext context) =>
                a is AfterTeleportPlaceholderAction teleport && context.GameOrSimContext.HeroEntity != null
                && context.GameOrSimContext.HeroEntity.iD.value == teleport.EntityID;

            public IEnumerable<IActionData> OnEndAction(IActionData a, IGameOrSimEntity self, ActionExecutionContext context)
            {
                // The cell the hero left is read from the teleport placeholder action.
                var source = ((AfterTeleportPlaceholderAction)a).locationBeforeTeleport;
                // The draw happens only while this card is in CardArea.HeroGearWeapon and only if
                // the vacated cell is still empty. Nothing is drawn when something already moved
                // onto it.
                if (!self.hasCardArea || self.cardArea.Area != CardArea.HeroGearWeapon
                    || context.GameOrSimContext._GetCardsWithBoardLocation(source).Any())
                    yield break;
                yield return new ActivateCardAction(self.iD.value);
                // One card is drawn from the hero's draw pile onto the vacated cell.
                yield return new DrawCardAction(source, CardArea.HeroDrawPile);
                yield return new DeactivateCardAction(self.iD.value);
            }
        }
    }
}
