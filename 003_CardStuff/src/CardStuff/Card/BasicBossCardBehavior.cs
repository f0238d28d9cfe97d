/*
 * Provides a shared base for boss cards, turning each game hook into a lazily produced sequence of
 * action data for the engine to run. OnCreate sets the boss's health, attack and defense from base
 * values scaled by difficulty and loop, then starts the boss at phase 0. Each room start flips the
 * card, and the first room adds a greeting. Each enemy turn runs either the sleeping branch or the
 * subclass's active logic. When health hits zero, the boss either moves to its next phase (stats
 * restored, monsters added to the draw pile) or, on its last phase, plays the defeat sequence;
 * subclasses supply turn logic, phase additions and scaling formulas.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using Base.Utils;
using CardStuff.Action;
using CardStuff.Utils;
using Core;
using Core.Action;
using Core.Card;
using Core.Service;

namespace CardStuff.Card
{
	public abstract class BasicBossCardBehavior : IBossCardBehavior, ICardBehaviorWithHP
	{
		/// <summary>
		/// Unscaled stats given to the constructor; within this class they are read only in
		/// OnCreate, which applies the scaling.
		/// </summary>
		public readonly int BaseHealth;
		public readonly int BaseAttack;
		protected readonly int BaseDefense;

		protected abstract IEnumerable<IActionData> OnActiveEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card,
			IGameOrSimContext context);

		protected abstract IEnumerable<IActionData> OnGreetHero(IGameOrSimEntity hero, IGameOrSimEntity card,
			IGameOrSimContext context);

		protected abstract IEnumerable<IActionData> OnDefeated(IGameOrSimEntity card, IGameOrSimContext context);
		public abstract IEnumerable<IActionData> OnHeroRetreat(IGameOrSimEntity card, IGameOrSimContext context);

		/// <summary>
		/// OnCreate applies the difficulty modifier first and passes its result to the loop
		/// modifier, so a subclass's loop formula works on an already difficulty-scaled value.
		/// </summary>
		protected abstract int ModifyBossAttackBasedOnDifficulty(int @base, int bossStrength);
		protected abstract int ModifyBossDefenseBasedOnDifficulty(int @base, int bossStrength);
		protected abstract int ModifyBossAttackBasedOnLoop(int @base, int loop);
		protected abstract int ModifyBossDefenseBasedOnLoop(int @base, int loop);

		protected abstract IEnumerable<IActionData> OnAdvancedPhase(IGameOrSimEntity card, IGameOrSimContext context);

		/// <summary>
		/// Receives the phase just entered, so the first transition asks for phase 1.
		/// </summary>
		protected abstract IEnumerable<CardDataID> AddedMonstersForPhase(int targetPhase, IGameOrSimContext context);

		/// <summary>
		/// Default description hooks produce nothing; subclasses override them to supply text,
		/// placeholders, keywords and related cards.
		/// </summary>
		public virtual string GenerateBaseDescriptionEN(int quality, bool isEthereal)
		{
			return "";
		}

		public virtual IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
		{
			yield break;
		}

		public IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity? card,
			IGameOrSimContext context, string lang)
		{
			return null;
		}

		public virtual IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
		{
			yield break;
		}

		public virtual IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
		{
			yield break;
		}

		public CardType CardType => CardType.Boss;
		public InteractionType InteractionType => InteractionType.Attack;
		public CardGlowType CardGlowType => CardGlowType.Attack;
		
		public bool ImmuneToBeingRemovedFromBoard => true;
		/// <summary>
		/// OnCreate stores this value with the attack, so an override changes the attack type the
		/// entity is created with.
		/// </summary>
		public virtual AttackType AttackType => AttackType.CloseRange;
		public virtual ProjectileType ProjectileType => ProjectileType.WizardBall;
		public virtual MovementType MovementType => MovementType.None;

		/// <summary>
		/// Defense defaults to 0 when a subclass passes only health and attack.
		/// </summary>
		public BasicBossCardBehavior(int baseHealth, int baseAttack, int baseDefense = 0)
		{
			BaseHealth = baseHealth;
			BaseAttack = baseAttack;
			BaseDefense = baseDefense;
		}


		/// <summary>
		/// Has no setter and is 0 unless overridden; with 0 or 1, OnHPReducedToZero goes straight
		/// to the defeat branch.
		/// </summary>
		public virtual int NumPhases { get; }

		/// <summary>
		/// Prefers the finalAttackValue component when present, else falls back to the plain attack
		/// value.
		/// </summary>
		protected int CalculateFinalAttackValue(IGameOrSimEntity card)
		{
			var damage = card.attackValue.value;
			if (card.hasFinalAttackValue)
			{
				damage = card.finalAttackValue.value;
			}

			return damage;
		}

		public bool IsOriginRelevantWhenInteracting(IGameOrSimContext context) => false;

		public BoardLocation[] AllowsInteractionVia(IGameOrSimEntity card, IGameOrSimEntity currentWeapon,
			IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext)
		{
			// Only the current weapon is passed on; the spell argument is ignored for bosses.
			return CombatService.CanBeAttackedVia(card, currentWeapon, gameOrSimContext);
		}

		public bool InteractionByTeleport(IGameOrSimEntity card, IGameOrSimEntity currentWeapon,
			IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext)
		{
			return false;
		}

		public IEnumerable<IActionData> OnInteraction(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
		{
			// Stealth drops by one only when the hero has a positive stealth value.
			yield return new HeroAttackRegularSpeed(hero.iD.value, card.iD.value);
			if (hero.hasStealth && hero.stealth.value > 0)
			{
				yield return new ModifyStealthAction(hero.iD.value, -1);
			}

			// In an iterator this update runs only if the caller enumerates past the last yield,
			// so partial enumeration skips the run statistic.
			context.UpdateDungeonRunStats(old => old.Update("attackedMonster", 1));
		}

		public IEnumerable<IActionData> OnSlowInteraction(IGameOrSimEntity hero, EntityID cardID,
			BoardLocation heroLocationBeforeEnemyTurn, BoardLocation cardLocationAtStartOfTurn, IGameOrSimContext context)
		{
			yield return new HeroAttackSlowSpeed(hero.iD.value, cardID, heroLocationBeforeEnemyTurn,
				cardLocationAtStartOfTurn);
		}

		public virtual IEnumerable<IActionData> OnPostHeroRegularAttack(IGameOrSimEntity hero, IGameOrSimEntity card,
			IGameOrSimContext context)
		{
			yield break;
		}

		public virtual IEnumerable<IActionData> OnAfterGettingAttackedByHero(IGameOrSimEntity hero, IGameOrSimEntity card,
			IGameOrSimContext context)
		{
			yield break;
		}

		public IEnumerable<IActionData> OnBeforeEnemyTurnWhileOnBoardAndFlipped(GameEntity hero, IGameOrSimEntity card,
			GameContext context)
		{
			return null;
		}

		public IEnumerable<IActionData> OnEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
		{
			// Cards that are face down, off the board or lacking an ID produce no actions on the
			// enemy turn.
			if (card.hasID && card.isCardFlipped && card.hasBoardLocation)
			{
				if (card.hasSleeping)
				{
					// A sleeping boss never runs OnActiveEnemyTurn on the same turn; the
					// subclass's sleeping actions come first, then the sleep action and a pause.
					foreach (var actionData in OnSleepingEnemyTurn(hero, card, context))
					{
						yield return actionData;
					}
					
					yield return new TrySleepAction(card.iD.value, -1);
					
					yield return new DelayAction(15);
				}
				else
				{
					foreach (var actionData in OnActiveEnemyTurn(hero, card, context))
					{
						yield return actionData;
					}
				}
			}
		}

		protected virtual IEnumerable<IActionData> OnSleepingEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
		{
			yield break;
		}

		public IEnumerable<IActionData> OnTurnEndWhileOnBoardAndFlippedOrTrinket(IGameOrSimEntity hero,
			IGameOrSimEntity card, IGameOrSimContext context)
		{
			return null;
		}

		public virtual IEnumerable<IActionData> OnStartRoomOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
		{
			// A missing room entity counts as not the first room, so the boss flips without the
			// greeting or extra delays.
			var isFirstRoom = context.RoomEntity != null && context.RoomEntity.room.room == 0;

			if (isFirstRoom)
			{
				yield return new DelayAction(40);
			}

			// The flip happens in every room; only room 0 wraps it with delays and the greeting.
			yield return new FlipCardAction(card.iD.value, true);

			if (isFirstRoom)
			{
				yield return new DelayAction(60);

				foreach (var actionData in OnGreetHero(hero, card, context))
				{
					yield return actionData;
				}

				yield return new DelayAction(30);
			}
		}

		public IEnumerable<IActionData> OnStartRoomInPile(IGameOrSimEntity hero, IGameOrSimEntity card,
			IGameOrSimContext gameOrSimContext, bool onMezzanine)
		{
			yield break;
		}

		public IEnumerable<IActionData> OnExitRoomWhileOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
		{
			return null;
		}

		public IEnumerable<IActionData?> OnTryToRemoveFromBoard(IGameOrSimEntity card, IGameOrSimContext context,
			RemoveFromBoardReason reason)
		{
			// Only the end-of-round reason yields an action (a return to the draw pile); any other
			// reason yields nothing.
			if (reason == RemoveFromBoardReason.EndOfRound)
			{
				yield return new MoveCardToDrawPileAction(card.iD.value);
			}
		}

		public virtual IEnumerable<IActionData> OnAfterFlip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
		{
			yield break;
		}

		public virtual IEnumerable<IActionData> OnAfterMovedToPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
		{
			// The modifiers are removed directly on the entity rather than through an action, and
			// only once the caller starts enumerating this sequence.
			if (card.hasDefenseValueModifier)
			{
				card.RemoveDefenseValueModifier();
			}
			
			if (card.hasAttackValueModifier)
			{
				card.RemoveAttackValueModifier();
			}

			yield break;
		}

		public virtual IActionData OnAfterAttack(IGameOrSimEntity target,
			IGameOrSimEntity card, IGameOrSimContext context)
		{
			return NoopAction.Instance;
		}
		
		/// <summary>
		/// Example: base attack 5 goes through the difficulty modifier with the boss strength
		/// increase, and that result through the loop modifier with the loop index; defense follows
		/// the same two steps.
		/// </summary>
		public virtual void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
		{
			var difficultyIncrease = DifficultyUtils.GetBossStrengthIncrease(context);
			var loop = LoopingUtils.LoopIndex(context);
			
			var modifiedAttack = ModifyBossAttackBasedOnLoop(ModifyBossAttackBasedOnDifficulty(BaseAttack, difficultyIncrease), loop);
			var modifiedDefense = ModifyBossDefenseBasedOnLoop(ModifyBossDefenseBasedOnDifficulty(BaseDefense, difficultyIncrease), loop);
			// Health is scaled by loop only; difficulty does not affect it.
			var modifiedHealth = ModifyBossHealthBasedOnLoop(BaseHealth, loop);

			// Both health arguments get the same scaled value.
			e.AddHealth(modifiedHealth, modifiedHealth);
			e.AddAttackValue(modifiedAttack, AttackType, false, false);
			e.AddDefenseValue(modifiedDefense);
			// The phase starts at 0 and OnHPReducedToZero compares it against NumPhases.
			e.AddBossPhase(0);
			e.isEnemy = true;
			e.isBoss = true;
		}
			
		/// <summary>
		/// Loop 0 or below returns the base; otherwise the base is multiplied by three times the
		/// loop, e.g. 20 health at loop 2 gives 20 * 6 = 120.
		/// </summary>
		private int ModifyBossHealthBasedOnLoop(int @base, int loop)
		{
			if (loop > 0)
			{
				return @base * (loop * 3);
			}
			
			return @base;
		}

		public virtual IActionData OnAfterDestroy(BoardLocation? lastBoardLocation, IGameOrSimContext context)
		{
			return NoopAction.Instance;
		}

		public IEnumerable<IActionData> OnBeforeDestroy(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
		{
			yield break;
		}

		public virtual bool RequiresAttention(IGameOrSimEntity card)
		{
			return false;
		}

		public IEnumerable<IActionData> OnHPReducedToZero(IGameOrSimEntity card, HurtType hurtType,
			IGameOrSimContext context)
		{
			// Example with NumPhases 3: phases 0 and 1 advance (0 < 2, 1 < 2), while phase 2 fails
			// the test and runs the defeat branch.
			if (card.bossPhase.phase < NumPhases - 1)
			{
				yield return new DelayAction(30);
				
				// The objective animation starts from the boss's board slot converted to screen
				// space, or from the entity's stored position when it is off the board.
				var bossCardLocation = card.hasBoardLocation ? (BoardLocation?) card.boardLocation.location : null;
				var objectivePos = bossCardLocation.HasValue ? ScreenPositionUtils.CalculateBoardPositionScreen(bossCardLocation.Value): ((GameEntity)card).position.value;
					
				yield return new AnimateObjectiveCollectionAction(1, objectivePos);
				
				var targetPhase = card.bossPhase.phase + 1;
				// The phase is replaced before ResetBossStats and OnAdvancedPhase run, so those
				// hooks see the new phase.
				card.ReplaceBossPhase(targetPhase);
				
				yield return new TriggerSoundAction("bossPhaseCompleted");
				
				yield return new DelayAction(120); 
				
				foreach (var actionData in ResetBossStats(card, context))
				{
					yield return actionData;	
				}
				
				foreach (var actionData in OnAdvancedPhase(card, context))
				{
					yield return actionData;
				}
				
				// Falls back to "knight" as the hero class when no hero entity exists.
				var heroClass = context.HeroEntity != null ? context.HeroEntity.card.data.BaseID : "knight";
				// Each added card is passed through the loop modifier with a seed taken from its
				// index, so every add gets its own seed; cards start from the boss's slot when it
				// had one.
				var staggeredAdds = AddedMonstersForPhase(targetPhase, context).Select((addedCardID, i) =>
				{
					var cardID = LoopingUtils.ModifyMonsterCard(addedCardID, LoopingUtils.LoopIndex(context), heroClass, context.GetRandomSeedForIngameRoom(i)); 
					if (bossCardLocation != null)
					{
						return new CreateCardInDrawPileStartingFromBoardAction(cardID, bossCardLocation.Value);
					}
					return (IActionData)new CreateCardInDrawPileAction(cardID); 
				});
				
				yield return ActionService.CreateStaggeredParallelAction(staggeredAdds, 10);
				
				yield return new DelayAction(60);
				
				var hero = context.HeroEntity;
				if (hero != null)
				{
					yield return new ModifyHeroRoomStateAction(hero.iD.value, HeroRoomState.BossPhaseChange);
				}
				
				yield return new SetQuickTurnAction(true);
				
				// The filter keeps every enemy card flagged as a boss and does not exclude this
				// card's ID, unlike the destroy loop in the final branch.
				var cardsThatAreBossesOnBoardButDifferent =
					context._GetEnemyCardsOnBoard(false).Where(c => c.isBoss);
				
				foreach (var cardsThatIsBossOnBoardButDifferent in cardsThatAreBossesOnBoardButDifferent)
				{
					yield return new MoveCardToDrawPileAction(cardsThatIsBossOnBoardButDifferent.iD.value);
				}
			}
			else
			{
				yield return new DelayAction(60);
				
				// destroy other enemies if they're still around.
				foreach (var e in context._GetAliveEnemyCards().Where(e => e.iD.value != card.iD.value))
				{
					yield return new DestroyCardAction(e.iD.value);
				}
	
				yield return new DelayAction(60);
				
				foreach (var actionData in OnDefeated(card, context)) {
					yield return actionData;
				}
	
				yield return new DelayAction(180);
				
				// The dead-boss phase is entered only after the subclass's defeat actions and a
				// long pause.
				yield return new AdvanceToDeadBossPhaseAction();
				
				yield return new TriggerSoundAction("bossDie");

				var cardsThatAreBossesOnBoardButDifferentAlso =
					context._GetEnemyCardsOnBoard(false).Where(c => c.isBoss);
				
				// Every boss-flagged enemy on the board is destroyed after the death sound.
				foreach (var e in cardsThatAreBossesOnBoardButDifferentAlso)
				{
					yield return new DestroyCardAction(e.iD.value);
				}
	                
				yield return new DelayAction(120);
			}
		}

		/// <summary>
		/// Restores the boss between phases by healing to its maximum health and cleansing it;
		/// subclasses can override this to change what a phase change restores.
		/// </summary>
		protected virtual IEnumerable<IActionData> ResetBossStats(IGameOrSimEntity card, IGameOrSimContext context)
		{
			yield return new TriggerAnimationAction(card.iD.value, new AnimationTrigger("heal"));
			yield return new TriggerSoundAction("heroHeal");
			yield return new ModifyHealthAction(card.iD.value, card.health.max, true);
			yield return new CleanseAction(card.iD.value);
			yield return new DelayAction(90);
		}
	}
}
