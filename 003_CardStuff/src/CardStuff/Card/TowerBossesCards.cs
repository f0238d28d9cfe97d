/*
 * Shared boss logic for the tower bosses and the concrete bosses built on it. Each boss sets its
 * stats through the constructor and names a phase monster. A boss that sets TimerTurns also gets a
 * Timer effect. With TimerTurns set, OnCreate seeds the entity's channelling with a LoopingUtils
 * modifier, and each active enemy turn first tries a melee attack and then ticks that timer
 * through TimerUtils, running OnTimer when the tick fires it. Difficulty and loop scaling of
 * attack and defense are overridden here for every tower boss. Styx alone adds an interceptor that
 * brings it back to the board after it hides in the draw pile.
 */
using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using CardStuff.Utils;
using Core.Action;
using Core.Card;
using Core.Service;

namespace CardStuff.Card
{
    /// <summary>
    /// Bosses of the gathering, cemetery, desert, shifting and dark towers: three phases, a melee
    /// attack on a 4-neighbouring hero and, with TimerTurns above 0, a Timer effect. Each new phase
    /// adds PhaseMonster to the deck once per phase reached.
    /// </summary>
    public abstract class BasicTowerBossCardBehavior : BasicBossCardBehavior
    {
        protected BasicTowerBossCardBehavior(int baseHealth, int baseAttack, int baseDefense = 0) : base(baseHealth, baseAttack, baseDefense)
        {
        }

        /// <summary>
        /// The card added to the deck when the boss advances a phase; see AddedMonstersForPhase.
        /// </summary>
        protected abstract CardDataID PhaseMonster { get; }

        /// <summary>
        /// 0 turns the Timer off completely: no keyword, no channelling component, and no tick in
        /// the enemy turn.
        /// </summary>
        protected virtual int TimerTurns => 0;

        protected virtual IEnumerable<IActionData> OnTimer(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public override IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            if (TimerTurns > 0)
                yield return KeywordID.Timer;
        }

        public override void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
            base.OnCreate(e, context);
            // OnActiveEnemyTurn passes the same LoopingUtils modifier to TimerUtils.Tick, so the
            // arguments here and there must stay the same.
            if (TimerTurns > 0)
                e.ReplaceChannelling(LoopingUtils.GetMonsterTimerModifier(TimerTurns, 1, context));
        }

        protected override IEnumerable<IActionData> OnActiveEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // The melee attack needs the boss on the board, orthogonally adjacent to the hero, and
            // the hero targetable. The timer tick below runs whether or not the attack happened.
            if (card.hasBoardLocation && BoardUtils.Are4Neighbors(card.boardLocation.location, hero.boardLocation.location)
                && CombatService.CanHeroBeTargetedByMonster(hero))
                yield return new EnemyAttackAction(CalculateFinalAttackValue(card), card.iD.value, hero.iD.value, AttackType, ProjectileType);
            if (TimerTurns <= 0)
                yield break;
            // OnTimer is a lazy iterator, so its body runs only if Tick enumerates the sequence it
            // is given.
            foreach (var action in TimerUtils.Tick(card, LoopingUtils.GetMonsterTimerModifier(TimerTurns, 1, context), OnTimer(hero, card, context)))
                yield return action;
        }

        /// <summary>
        /// Greeting, defeat and retreat yield no actions for any tower boss.
        /// </summary>
        protected override IEnumerable<IActionData> OnGreetHero(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        protected override IEnumerable<IActionData> OnDefeated(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public override IEnumerable<IActionData> OnHeroRetreat(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        /// <summary>
        /// Difficulty adds bossStrength flat: a base attack of 3 at strength 2 becomes 5.
        /// </summary>
        protected override int ModifyBossAttackBasedOnDifficulty(int @base, int bossStrength) => @base + bossStrength;
        protected override int ModifyBossDefenseBasedOnDifficulty(int @base, int bossStrength) => @base + bossStrength;
        // The same growth per loop as LoopingUtils gives regular monsters.
        protected override int ModifyBossAttackBasedOnLoop(int @base, int loop) => loop > 0 ? (@base + 1) * (loop * 2) : @base;
        /// <summary>
        /// At loop 0 both values keep their base. At loop 1, a defense base of 0 becomes (0+2)*2 =
        /// 4, and at loop 2 it becomes (0+2)*4 = 8. An attack base of 3 at loop 1 becomes (3+1)*2 =
        /// 8.
        /// </summary>
        protected override int ModifyBossDefenseBasedOnLoop(int @base, int loop) => loop > 0 ? (@base + 2) * (loop * 2) : @base;

        protected override IEnumerable<IActionData> OnAdvancedPhase(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        /// <summary>
        /// Reaching phase 2 yields two copies of PhaseMonster, and phase 3 yields three.
        /// </summary>
        protected override IEnumerable<CardDataID> AddedMonstersForPhase(int targetPhase, IGameOrSimContext context) =>
            Enumerable.Repeat(PhaseMonster, targetPhase);
    }

    public class BansheeCardBehavior : BasicTowerBossCardBehavior
    {
        public const int NumPhasesStatic = 3;
        public override int NumPhases => NumPhasesStatic;
        protected override CardDataID PhaseMonster => new CardDataID("armoredOrc");
        protected override int TimerTurns => 2;

        public BansheeCardBehavior() : base(25, 3)
        {
        }

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Timer[/b]: attacks, then [b]swaps place[/b]";

        protected override IEnumerable<IActionData> OnTimer(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // An untargetable hero skips the whole Timer effect, swap included. This attack is
            // ranged, unlike the adjacent-only melee attack.
            if (!CombatService.CanHeroBeTargetedByMonster(hero))
                yield break;
            yield return new EnemyAttackAction(CalculateFinalAttackValue(card), card.iD.value, hero.iD.value, AttackType.Ranged, ProjectileType);
            // Both locations are read while the ParallelAction is built, before either move runs,
            // so each card goes to the other's old spot.
            if (card.hasBoardLocation && hero.hasBoardLocation)
                yield return new ParallelAction(
                    new MoveCardOnBoardAction(card.iD.value, hero.boardLocation.location, MoveReason.Swap),
                    new MoveCardOnBoardAction(hero.iD.value, card.boardLocation.location, MoveReason.Swap));
        }
    }

    /// <summary>
    /// Its Timer sends it to the deck and leaves a Zombie in its place; StyxActionInterceptor brings
    /// it back onto the spot of the next Monster defeated.
    /// </summary>
    public class StyxBehavior : BasicTowerBossCardBehavior
    {
        public const int NumPhasesStatic = 3;
        public override int NumPhases => NumPhasesStatic;
        protected override CardDataID PhaseMonster => new CardDataID("ghoul");
        protected override int TimerTurns => 3;

        public StyxBehavior() : base(30, 3)
        {
        }

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Timer[/b]: swap with a [b]Zombie[/b], returns when the Monster is defeated";

        public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new CardDataID("zombie");
        }

        public override void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
            base.OnCreate(e, context);
            // The interceptor is attached at creation. It does nothing while Styx is on the board,
            // because OnEndAction checks hasBoardLocation.
            e.AddActionInterceptorSource(new IActionInterceptor[] { new StyxActionInterceptor() });
        }

        protected override IEnumerable<IActionData> OnTimer(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // The spot is captured before the card leaves the board, so the zombie lands where
            // Styx stood.
            var location = card.boardLocation.location;
            yield return new MoveCardToDrawPileAction(card.iD.value);
            yield return new CreateCardAtBoardLocationAction(new CardDataID("zombie"), location, true);
        }
    }

    public class StyxActionInterceptor : IActionInterceptor
    {
        /// <summary>
        /// Only monster destructions that recorded a last board location are handled.
        /// </summary>
        public bool Prefilter(IActionData a, IGameOrSimEntity self, ActionExecutionContext context) =>
            a is AfterCardDestroyedPlaceholderAction d && d.cardType == CardType.Monster && d.LastBoardLocation.HasValue;

        public IEnumerable<IActionData> OnEndAction(IActionData a, IGameOrSimEntity self, ActionExecutionContext context)
        {
            var location = ((AfterCardDestroyedPlaceholderAction)a).LastBoardLocation.Value;
            // Styx returns only if it still exists, has no board location, and the freed spot is
            // still empty. Otherwise the destruction is ignored and Styx stays where it is.
            if (self.isDestroyed || self.hasBoardLocation || context.GameOrSimContext._GetCardsWithBoardLocation(location).Any())
                yield break;
            yield return new MoveCardToBoardAction(self.iD.value, location, true);
        }
    }

    public class RahotepBehavior : BasicTowerBossCardBehavior
    {
        public const int NumPhasesStatic = 3;
        public override int NumPhases => NumPhasesStatic;
        protected override CardDataID PhaseMonster => new CardDataID("medjay");
        protected override int TimerTurns => 3;

        public RahotepBehavior() : base(30, 4)
        {
        }

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Timer[/b]: other Monsters [b]flip[/b], get +1 Attack and [b]heal 3[/b]";

        protected override IEnumerable<IActionData> OnTimer(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // The boss excludes itself by ID. Each other enemy, in board sort order, gets its
            // flip, +1 attack and heal of 3 before the next enemy starts.
            foreach (var e in context._GetEnemyCardsOnBoard(false).Where(e => e.iD.value != card.iD.value).OrderBy(e => e.boardLocation.location.GetSortIndex()))
            {
                yield return new FlipCardAction(e.iD.value, true);
                yield return new IncreaseAttackAction(e.iD.value, 1, false);
                yield return new HealTargetAction(e.iD.value, 3, true);
            }
        }
    }

    public class CoelescusCardBehavior : BasicTowerBossCardBehavior
    {
        public const int NumPhasesStatic = 3;
        public override int NumPhases => NumPhasesStatic;
        protected override CardDataID PhaseMonster => new CardDataID("stalker");
        protected override int TimerTurns => 3;

        public CoelescusCardBehavior() : base(30, 4)
        {
        }

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Timer[/b]: place [b]{tacticalRegroup}[/b] on Hero's 4-Neighbor spots";

        public override IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality)
        {
            yield return ("tacticalRegroup", CardNames.Generate(new CardDataID("tacticalRegroup")));
        }

        public override IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return new CardDataID("tacticalRegroup");
        }

        protected override IEnumerable<IActionData> OnTimer(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Only empty orthogonal neighbours of the hero get a tacticalRegroup. A hero with all
            // four sides occupied gets none.
            foreach (var l in BoardUtils.Get4Neighbors(hero.boardLocation.location).Where(l => !context._GetCardsWithBoardLocation(l).Any()))
                yield return new CreateCardAtBoardLocationAction(new CardDataID("tacticalRegroup"), l, true);
        }
    }

    /// <summary>
    /// Base of the dark tower's bosses.
    /// </summary>
    public abstract class AvoozlBaseBehavior : BasicTowerBossCardBehavior
    {
        /// <summary>
        /// Sets the phase count and phase monster for the dark tower's bosses. TimerTurns stays at
        /// the base value of 0, so AvoozlIntroBehavior has no Timer.
        /// </summary>
        public const int NumPhasesStatic = 3;
        public override int NumPhases => NumPhasesStatic;
        protected override CardDataID PhaseMonster => new CardDataID("guardian");

        protected AvoozlBaseBehavior(int baseHealth, int baseAttack, int baseDefense = 0) : base(baseHealth, baseAttack, baseDefense)
        {
        }
    }

    public class AvoozlIntroBehavior : AvoozlBaseBehavior
    {
        public AvoozlIntroBehavior() : base(40, 5)
        {
        }
    }
}
