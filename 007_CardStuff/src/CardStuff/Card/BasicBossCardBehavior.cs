/*
 * Base behaviour for multi-phase boss cards. OnCreate builds the boss's stats from the base
 * values: attack and defence pass first through the subclass's difficulty modifier and then its
 * loop modifier, and health is scaled by loop. On the enemy turn, the sleeping hook or the active
 * hook runs depending on the sleeping component. When HP reaches zero, OnHPReducedToZero either
 * advances to the next phase or runs the defeat sequence. A phase advance increments bossPhase,
 * heals and cleanses the boss, and runs OnAdvancedPhase. It then shuffles the phase's extra
 * monsters into the draw pile and sends every boss card back to the pile. Defeat destroys the
 * other enemies, runs OnDefeated and destroys the bosses. Subclasses supply the phase count and
 * the per-phase hooks.
 */
using System.Collections.Generic;
using System.Linq;
using FSMShared.Context;
using Action;
using Base.Board;
using Base.Card;
using Base.Utils;
using CardStuff.Action;
using CardStuff.Utils;
using Core.Action;
using Core.Card;
using Core.Service;
using Godot;

namespace CardStuff.Card {
    public abstract class BasicBossCardBehavior : IBossCardBehavior {
        /// <summary>
        /// Base stats before modifiers; OnCreate derives the actual entity values from them.
        /// </summary>
        public readonly int BaseHealth;
        public readonly int BaseAttack;
        protected readonly int BaseDefense;

        public BasicBossCardBehavior(int baseHealth, int baseAttack, int baseDefense = 0) {
            BaseHealth = baseHealth;
            BaseAttack = baseAttack;
            BaseDefense = baseDefense;
        }

        /// <summary>
        /// Defaults to 0 unless overridden. With 0, the phase check in OnHPReducedToZero (0 &lt;
        /// -1) fails, so the first time HP reaches zero runs the defeat sequence.
        /// </summary>
        public virtual int NumPhases { get; }

        /// <summary>
        /// A finalAttackValue component, when present, takes precedence over the plain attackValue.
        /// </summary>
        protected int CalculateFinalAttackValue(IGameOrSimEntity card) {
            var total = card.attackValue.value;
            if (card.hasFinalAttackValue) {
                total = card.finalAttackValue.value;
            }


            return total;
        }

        protected abstract IEnumerable<IActionData> OnActiveEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context);

        protected abstract IEnumerable<IActionData> OnGreetHero(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context);

        protected abstract IEnumerable<IActionData> OnDefeated(IGameOrSimEntity card, IGameOrSimContext context);
        public abstract IEnumerable<IActionData> OnHeroRetreat(IGameOrSimEntity card, IGameOrSimContext context);
        protected abstract int ModifyBossAttackBasedOnDifficulty(int @base, int bossStrength);
        protected abstract int ModifyBossDefenseBasedOnDifficulty(int @base, int bossStrength);
        protected abstract int ModifyBossAttackBasedOnLoop(int @base, int loop);
        protected abstract int ModifyBossDefenseBasedOnLoop(int @base, int loop);

        protected abstract IEnumerable<IActionData> OnAdvancedPhase(IGameOrSimEntity card, IGameOrSimContext context);

        protected abstract IEnumerable<CardDataID> AddedMonstersForPhase(int targetPhase,  IGameOrSimContext context);

        public virtual string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "";

        public virtual IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(
            int quality, int loopIndex, string lang) {
            yield break;
        }


        public IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(
            IGameOrSimEntity card, IGameOrSimContext context, string lang) => null;

        public virtual IEnumerable<KeywordID> GenerateKeywords(
            IGameOrSimEntity card, IGameOrSimContext context) {
            yield break;
        }

        public virtual IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context) {
            yield break;

        }

        public CardType CardType => CardType.Monster;
        public InteractionType InteractionType => InteractionType.Attack;
        public CardGlowType CardGlowType => CardGlowType.Attack;
        /// <summary>
        /// Ordinary removal is refused; OnTryToRemoveFromBoard acts only on EndOfRound.
        /// </summary>
        public bool ImmuneToBeingRemovedFromBoard => true;

        public bool IsOriginRelevantWhenInteracting(IGameOrSimContext context) => false;

        public virtual AttackType AttackType => AttackType.Normal;

        public virtual ProjectileType ProjectileType => ProjectileType.Immediate;

        public virtual MovementType MovementType => MovementType.None;

        public BoardLocation[] AllowsInteractionVia(
            IGameOrSimEntity card, IGameOrSimEntity currentWeapon, IGameOrSimEntity currentSpell,
            IGameOrSimContext gameOrSimContext) =>
            CombatService.CanBeAttackedVia(card, currentWeapon, gameOrSimContext);


        public bool InteractionByTeleport(IGameOrSimEntity card, IGameOrSimEntity currentWeapon,
            IGameOrSimEntity currentSpell,
            IGameOrSimContext gameOrSimContext) =>
            false;

        /// <summary>
        /// Each regular attack also consumes one stealth point if the hero has any, and counts an
        /// attack in the run stats when the enumerator reaches that line.
        /// </summary>
        public IEnumerable<IActionData> OnInteraction(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context) {
            yield return new HeroAttackRegularSpeed(hero.iD.value, card.iD.value);

            if (hero.hasStealth && hero.stealth.value > 0) {
                yield return new ModifyStealthAction(hero.iD.value, -1, false);
            }

            context.UpdateDungeonRunStats((old) => old.Update("attackedMonster", 1));
        }

        public IEnumerable<IActionData> OnSlowInteraction(
            IGameOrSimEntity hero, EntityID cardID, BoardLocation heroLocationBeforeEnemyTurn,
            BoardLocation cardLocationAtStartOfTurn, IGameOrSimContext context) {
            yield return new HeroAttackSlowSpeed(hero.iD.value, cardID, heroLocationBeforeEnemyTurn,
                cardLocationAtStartOfTurn);
        }

        public virtual IEnumerable<IActionData> OnPostHeroRegularAttack(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context) {
            yield break;
        }

        public virtual IEnumerable<IActionData> OnAfterGettingAttackedByHero(IGameOrSimEntity hero,
            IGameOrSimEntity card, IGameOrSimContext context) {
            yield break;
        }

        public IEnumerable<IActionData> OnBeforeEnemyTurnWhileOnBoardAndFlipped(IGameOrSimEntity hero,
            IGameOrSimEntity card,
            IGameOrSimContext context) => null;

        /// <summary>
        /// The boss acts only while it has an ID, is flipped and is on the board.
        /// </summary>
        public IEnumerable<IActionData> OnEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context) {
            if (!card.hasID || !card.isCardFlipped || !card.hasBoardLocation) {
                yield break;
            }

            // A sleeping boss skips its active behaviour, gets the subclass's sleeping hook, then
            // a TrySleepAction with -1 and a short delay.
            if (card.hasSleeping) {
                foreach (var action in OnSleepingEnemyTurn(hero, card, context)) {
                    yield return action;
                }

                yield return new TrySleepAction(card.iD.value, -1);
                yield return new DelayAction(15);
            }
            else {
                foreach (var action in OnActiveEnemyTurn(hero, card, context)) {
                    yield return action;
                }
            }
        }

        protected virtual IEnumerable<IActionData> OnSleepingEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context) {
            yield break;
        }


        public IEnumerable<IActionData> OnTurnEndWhileOnBoardAndFlippedOrTrinket(IGameOrSimEntity hero,
            IGameOrSimEntity card, IGameOrSimContext context) => null;

        /// <summary>
        /// Room index 0 counts as the first room. There the flip is padded with delays and followed
        /// by the subclass greeting; in any other room the boss just flips.
        /// </summary>
        public virtual IEnumerable<IActionData> OnStartRoomOnBoardOrTrinket(IGameOrSimEntity hero,
            IGameOrSimEntity card, IGameOrSimContext context) {
            var isFirstRoom = context.RoomEntity != null && context.RoomEntity.room.room == 0;
            if (isFirstRoom) {
                yield return new DelayAction(40);
            }

            yield return new FlipCardAction(card.iD.value, true);
            if (isFirstRoom) {
                yield return new DelayAction(60);
                foreach (var action in OnGreetHero(hero, card, context)) {
                    yield return action;
                }

                yield return new DelayAction(30);
            }
        }

        public IEnumerable<IActionData> OnStartRoomInPile(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext gameOrSimContext, bool onMezzanine) {
            yield break;
        }

        public IEnumerable<IActionData> OnExitRoomWhileOnBoardOrTrinket(IGameOrSimEntity hero,
            IGameOrSimEntity card, IGameOrSimContext context) => null;

        /// <summary>
        /// For any other reason nothing is yielded, which matches ImmuneToBeingRemovedFromBoard.
        /// The defence modifier is removed immediately when the enumerator runs, before the move
        /// action executes.
        /// </summary>
        public IEnumerable<IActionData> OnTryToRemoveFromBoard(IGameOrSimEntity card, IGameOrSimContext context,
            RemoveFromBoardReason reason) {
            if (reason == RemoveFromBoardReason.EndOfRound) {
                if (card.hasDefenseValueModifier) {
                    card.RemoveDefenseValueModifier();
                }

                yield return new MoveCardToDrawPileAction(card.iD.value, true,
                    20);
            }
        }

        public virtual IEnumerable<IActionData> OnAfterFlip(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context) {
            yield break;
        }

        /// <summary>
        /// Clearing the attack modifier here means a boss returning from the pile starts without
        /// its earlier attack adjustment.
        /// </summary>
        public virtual IEnumerable<IActionData> OnAfterMovedToPile(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context) {
            if (card.hasAttackValueModifier) {
                card.RemoveAttackValueModifier();
            }

            yield break;
        }

        /// <summary>
        /// Example: with base attack 5, the value goes through ModifyBossAttackBasedOnDifficulty(5,
        /// bossStrength), and that result goes through ModifyBossAttackBasedOnLoop(…, loop). Health
        /// ignores difficulty: with base 20 it is 20 at loop 0, 60 at loop 1 and 120 at loop 2.
        /// </summary>
        public virtual void OnCreate(IGameOrSimEntity e, IGameOrSimContext context) {
            var bossStrength = DifficultyUtils.GetBossStrengthIncrease(context);
            var loop = LoopingUtils.LoopIndex(context);

            var attack = ModifyBossAttackBasedOnLoop(
                ModifyBossAttackBasedOnDifficulty(BaseAttack, bossStrength),
                loop);
            var defense = ModifyBossDefenseBasedOnLoop(
                ModifyBossDefenseBasedOnDifficulty(BaseDefense, bossStrength),
                loop);
            var health = ModifyBossHealthBasedOnLoop(BaseHealth, loop);


            // Current and max health start equal, and the boss begins in phase 0.
            e.AddHealth(health, health);
            e.AddAttackValue(attack, AttackType);
            e.AddDefenseValue(defense);
            e.AddBossPhase(0);
            // we set these two flags right away as we might have already added some hidden/uiOnly monsters before
            // as part of the bosses starting phases
            e.isEnemy = true;
            e.isBoss = true;
        }

        /// <summary>
        /// The multiplier is loop * 3, so it grows linearly: ×3 at loop 1, ×6 at loop 2, ×9 at loop
        /// 3.
        /// </summary>
        private int ModifyBossHealthBasedOnLoop(int @base, int loop) => loop > 0
            ? @base * (loop * 3) // the health should scale for the bosses each loop by x3
            : @base;

        public virtual IActionData OnAfterDestroy(BoardLocation? lastBoardLocation, IGameOrSimContext context)
            => NoopAction.Instance;

        public IEnumerable<IActionData> OnBeforeDestroy(IGameOrSimEntity hero, IGameOrSimEntity card,
            IGameOrSimContext context) {
            yield break;
        }


        public virtual bool RequiresAttention(IGameOrSimEntity card) => false;

        public IEnumerable<IActionData> OnHPReducedToZero(IGameOrSimEntity card, HurtType hurtType,
            IGameOrSimContext context) {
            // A phase advance happens only while phases remain. With NumPhases 3, HP reaching zero
            // in phases 0 and 1 advances the phase, and in phase 2 it runs the defeat branch.
            if (card.bossPhase.phase < NumPhases - 1) {
                yield return new DelayAction(30);

                BoardLocation? bossCardLocation = default;
                if (card.hasBoardLocation) {
                    bossCardLocation = card.boardLocation.location;
                }

                // The objective animation targets the boss's board cell when it has one; otherwise
                // it falls back to the entity's position component.
                var target = bossCardLocation.HasValue
                    ? ScreenPositionUtils.CalculateBoardPositionScreen(bossCardLocation.Value)
                    : ((GameEntity) card).position.value;
                yield return new AnimateObjectiveCollectionAction(1, target);

                var targetPhase = card.bossPhase.phase + 1;
                // The phase is updated before ResetBossStats and OnAdvancedPhase run, so those
                // hooks and AddedMonstersForPhase see the new phase.
                card.ReplaceBossPhase(targetPhase);
                yield return new TriggerSoundAction("bossPhaseCompleted");

                yield return new DelayAction(120);

                foreach (var action in ResetBossStats(card, context)) {
                    yield return action;
                }

                foreach (var action in OnAdvancedPhase(card, context)) {
                    yield return action;
                }

                // Falls back to "knight" when there is no hero entity.
                var heroClass = context.HeroEntity != null ? context.HeroEntity.card.data.BaseID : "knight";

                // Each added monster is adjusted for loop index and hero class, with a seed taken
                // from its index so each card gets its own seed. It is created flying from the
                // boss's cell when the boss is on the board, or directly in the draw pile
                // otherwise. Creations start staggered by 10.
                var addActions = AddedMonstersForPhase(targetPhase, context)
                    .Select((addedCardID, i) => {
                        var modifiedCardId = LoopingUtils.ModifyMonsterCard(
                            addedCardID, LoopingUtils.LoopIndex(context), heroClass,
                            context.GetRandomSeedForIngameRoom(i));
                        return bossCardLocation.HasValue
                            ? new CreateCardInDrawPileStartingFromBoardAction(modifiedCardId,
                                bossCardLocation.Value, false, 0, true)
                            : new CreateCardInDrawPileAction(modifiedCardId) as IActionData;
                    });
                yield return ActionService.CreateStaggeredParallelAction(addActions, 10);


                yield return new DelayAction(60);
                // we have to preemptively move the boss cards left on the board
                // otherwise we might have things move unexpectedly
                var heroEntity = context.HeroEntity;
                // The run animation is set before the bosses move because the hero's remaining
                // travel to the boss's new location is not known here.
                if (heroEntity != null) {
                    // we set the hero to run animation
                    // because we dont know how much more he needs to move
                    // then we move this card right away so that he will approach the boss' new location
                    yield return new ModifyHeroRoomStateAction(heroEntity.iD.value, HeroRoomState.Run);
                }

                yield return new SetQuickTurnAction(true);
                
                // Every boss card on the board goes back to the draw pile, this one included, so
                // the next phase starts from the pile.
                var bosses = context._GetEnemyCardsOnBoard()
                    .Where(c => c.isBoss);

                foreach (var boss in bosses) {
                    yield return new MoveCardToDrawPileAction(boss.iD.value, true,
                        20);
                }
            }
            else {
                yield return new DelayAction(60);

                // Defeat first destroys every other living enemy, keeping only this card, before
                // the defeat hook runs.
                foreach (var e in context._GetAliveEnemyCards().Where(e => e.iD.value != card.iD.value)) {
                    yield return new DestroyCardAction(e.iD.value);
                }

                yield return new DelayAction(60);
                foreach (var action in OnDefeated(card, context)) {
                    yield return action;
                }

                yield return new DelayAction(180);
                yield return new AdvanceToDeadBossPhaseAction();


                yield return new TriggerSoundAction("bossDie");
                // This includes this card, so the defeated boss is destroyed after the death sound
                // and the dead-boss phase.
                var bosses = context._GetEnemyCardsOnBoard()
                    .Where(c => c.isBoss);
                foreach (var boss in bosses) {
                    // We need this yield since we cannot destroy the card immediately
                    // because the animation for the death hasn't triggered before we destroy the card
                    yield return new DestroyCardAction(boss.iD.value);
                }

                yield return new DelayAction(120);
            }
        }

        /// <summary>
        /// Runs between phases. The heal amount is the max health read when that line is reached,
        /// and the cleanse follows it. Subclasses can override the whole reset.
        /// </summary>
        protected virtual IEnumerable<IActionData> ResetBossStats(IGameOrSimEntity card, IGameOrSimContext context) {
            yield return new TriggerAnimationAction(card.iD.value, new AnimationTrigger("heal"));
            yield return new TriggerSoundAction("heroHeal");
            yield return new ModifyHealthAction(card.iD.value, card.health.max);
            yield return new CleanseAction(card.iD.value);
            yield return new DelayAction(90);
        }
    }
}
