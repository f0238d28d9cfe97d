/*
 * Supplies the shared behavior for prop cards, board objects with hit points that the hero attacks
 * rather than uses. Interaction is routed through the combat service. Reach is decided by
 * CanBeAttackedVia with the current weapon, a normal interaction yields a regular-speed hero
 * attack, and a slow interaction yields a slow attack using locations captured before the enemy
 * turn. When hit points reach zero the prop is destroyed after a delay, and CalculateDamage lets
 * subclasses combine loop scaling with prop damage buffs. Subclasses must implement OnCreate and
 * the English description.
 */
using System.Collections.Generic;
using System.Linq;
using static Base.Utils.DungeonRunStatsV1;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Utils;
using Core.Action;
using Core.Card;
using Core.Service;

namespace CardStuff.Card
{
    public abstract class BasicPropCardBehavior : IPropCardBehavior, ICardBehaviorWithHP
    {
        public CardType CardType => CardType.Prop;
        public virtual InteractionType InteractionType => InteractionType.Attack;
        public virtual CardGlowType CardGlowType => CardGlowType.Attack;
        public bool ImmuneToBeingRemovedFromBoard => false;

        public bool IsOriginRelevantWhenInteracting(IGameOrSimContext context) => false;

        public virtual BoardLocation[] AllowsInteractionVia(
            IGameOrSimEntity card,
            IGameOrSimEntity? currentWeapon,
            IGameOrSimEntity? currentSpell,
            IGameOrSimContext gameOrSimContext)
        {
            // Unlike the potion and sin behaviors, reach depends on the equipped weapon and is
            // delegated entirely to the combat service.
            return CombatService.CanBeAttackedVia(card, currentWeapon, gameOrSimContext);
        }

        public bool InteractionByTeleport(
            IGameOrSimEntity card, 
            IGameOrSimEntity? currentWeapon,
            IGameOrSimEntity? currentSpell,
            IGameOrSimContext gameOrSimContext) => false;

        /// <summary>
        /// Adds the loop-based modifier result to the sum of every active PropDamageBuff modifier.
        /// For example, if GetPropDamageModifier returns 5 and two buffs carry 1 and 2, the result
        /// is 8; with no buffs the sum adds 0.
        /// </summary>
        protected int CalculateDamage(int baseDamage, IGameOrSimContext context)
        {
            return LoopingUtils.GetPropDamageModifier(baseDamage, context) + context.FilterBuffs<PropDamageBuff>().Sum(b => b.Modifier);
        }

        public virtual IEnumerable<IActionData> OnInteraction(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new HeroAttackRegularSpeed(hero.iD.value, card.iD.value);
            // Counted when enumeration passes the yielded attack action, not when that attack
            // resolves.
            context.UpdateDungeonRunStats(old => old.Update("attackedProp", 1));
        }

        public IEnumerable<IActionData> OnSlowInteraction(IGameOrSimEntity hero, EntityID cardID,
            BoardLocation heroLocationBeforeEnemyTurn, BoardLocation cardLocationAtStartOfTurn, IGameOrSimContext context)
        {
            // Passes the hero and card locations captured before the enemy turn instead of reading
            // current board positions.
            yield return new HeroAttackSlowSpeed(hero.iD.value, cardID, heroLocationBeforeEnemyTurn, cardLocationAtStartOfTurn);
        }

        public IEnumerable<IActionData> OnPostHeroRegularAttack(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnAfterGettingAttackedByHero(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public virtual IEnumerable<IActionData> OnBeforeDestroy(IGameOrSimContext gameOrSimContext)
        {
            yield break;
        }

        public virtual IEnumerable<IActionData> OnAfterDestroy(BoardLocation? lastBoardLocation, DestroyCardReason reason, IGameOrSimContext context)
        {
            yield break;
        }

        public virtual IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield break;
        }

        public virtual IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang = "en")
        {
            return null;
        }

        public virtual IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public abstract string GenerateBaseDescriptionEN(int quality, bool isEthereal);

        public virtual IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        /// <summary>
        /// Returns null, not an empty sequence, unless a subclass overrides it.
        /// </summary>
        public virtual IEnumerable<IActionData> OnTurnEndWhileOnBoardAndFlippedOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            return null;
        }

        public IEnumerable<IActionData> OnBeforeEnemyTurnWhileOnBoardAndFlipped(GameEntity hero, IGameOrSimEntity card, GameContext context)
        {
            return null;
        }

        public virtual IEnumerable<IActionData> OnEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public virtual IEnumerable<IActionData> OnStartRoomOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnStartRoomInPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext gameOrSimContext, bool onMezzanine)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnExitRoomWhileOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            return null;
        }

        public virtual IEnumerable<IActionData> OnTryToRemoveFromBoard(IGameOrSimEntity card, IGameOrSimContext context, RemoveFromBoardReason reason)
        {
            // Props are destroyed on removal, never returned to a pile. End of round passes reason
            // value 0 and a false fourth flag; anything else passes value 1 and true.
            yield return new DestroyCardAction(card.iD.value, (DestroyCardReason) (reason == RemoveFromBoardReason.EndOfRound ? 0 : 1), false,
                reason != RemoveFromBoardReason.EndOfRound, false);
        }

        public virtual IEnumerable<IActionData> OnAfterFlip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public virtual IEnumerable<IActionData> OnAfterMovedToPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        /// <summary>
        /// Abstract, so every prop subclass has to define its own creation-time setup.
        /// </summary>
        public abstract void OnCreate(IGameOrSimEntity e, IGameOrSimContext context);

        public virtual bool RequiresAttention(IGameOrSimEntity card) => false;

        /// <summary>
        /// A DelayAction of 30 is yielded before destruction. Fire damage selects reason value 2
        /// and every other hurt type value 1, and the third and fourth flags are both true.
        /// </summary>
        public virtual IEnumerable<IActionData> OnHPReducedToZero(IGameOrSimEntity card, HurtType hurtType, IGameOrSimContext context)
        {
            yield return new DelayAction(30);
            yield return new DestroyCardAction(card.iD.value, (DestroyCardReason)(hurtType == HurtType.Fire ? 2 : 1), true, true);
        }
    }
}
