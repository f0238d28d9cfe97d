/*
 * Defines two doors that leave the room when the hero walks onto them. The backtrack door is
 * offered along the path that ends on the card. It moves the hero onto the door, yields an
 * exit-room placeholder and then sets the hero's room state to ExitTo. The locked wing door reuses
 * all of that but is offered and acts only once the floor is won. It also marks the winged key as
 * spent and switches the exit target from the room to the floor.
 */
using System.Collections.Generic;
using Action;
using Base.Board;
using Base.Card;
using Core.Action;
using Core.Card;
using Core.Service;

namespace CardStuff.Card
{
    /// <summary>
    /// The door of a floor's last room while monsters are left: the hero walks onto it and leaves
    /// the room; the next room is refilled and the punishment is picked (FindPunishmentAction).
    /// </summary>
    public class BacktrackCardBehavior : ICardBehavior
    {
        /// <summary>
        /// Virtual so that the locked wing door can report LockedDoor instead.
        /// </summary>
        public virtual CardType CardType => CardType.Backtrack;
        public InteractionType InteractionType => InteractionType.Move;
        public CardGlowType CardGlowType => CardGlowType.MoveOver;
        public bool ImmuneToBeingRemovedFromBoard => true;

        /// <summary>
        /// The room state set at the end of OnInteraction: ExitRoom here, ExitFloor for the wing
        /// door.
        /// </summary>
        protected virtual HeroRoomState ExitTo => HeroRoomState.ExitRoom;

        /// <summary>
        /// Uses the on-target path because the hero moves onto the door itself through
        /// MoveHeroOntoActions. Returns null when the card has no reachableVia component.
        /// </summary>
        public virtual BoardLocation[] AllowsInteractionVia(IGameOrSimEntity card, IGameOrSimEntity currentWeapon, IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext)
            => card.hasReachableVia ? card.reachableVia.smoothedOnTargetPath : null;
        public bool InteractionByTeleport(IGameOrSimEntity card, IGameOrSimEntity currentWeapon, IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext) => false;
        public bool IsOriginRelevantWhenInteracting(IGameOrSimContext context) => false;

        public virtual IEnumerable<IActionData> OnInteraction(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // Actions come in a fixed order: the hero moves onto the door first, the exit
            // placeholder follows, and the room state changes last, to ExitTo.
            yield return CombatService.MoveHeroOntoActions(context, card);
            yield return new ExitRoomPlaceholderAction();
            yield return new ModifyHeroRoomStateAction(hero.iD.value, ExitTo);
        }

        public IEnumerable<IActionData> OnSlowInteraction(IGameOrSimEntity hero, EntityID cardID, BoardLocation heroLocationBeforeEnemyTurn, BoardLocation cardLocationBeforeInteraction, IGameOrSimContext context) { yield break; }
        public IEnumerable<IActionData> OnBeforeEnemyTurnWhileOnBoardAndFlipped(GameEntity hero, IGameOrSimEntity card, GameContext context) => null;
        public IEnumerable<IActionData> OnEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) { yield break; }
        public IEnumerable<IActionData> OnTurnEndWhileOnBoardAndFlippedOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) => null;
        public IEnumerable<IActionData> OnStartRoomOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext gameOrSimContext) { yield break; }
        public IEnumerable<IActionData> OnStartRoomInPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext gameOrSimContext, bool onMezzanine) { yield break; }
        public IEnumerable<IActionData> OnExitRoomWhileOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) => null;

        /// <summary>
        /// Only the end of the room takes a door away; the next room brings its own.
        /// </summary>
        public IEnumerable<IActionData> OnTryToRemoveFromBoard(IGameOrSimEntity card, IGameOrSimContext context, RemoveFromBoardReason reason)
        {
            // The reason argument is not read, so every request yields an EndOfRoom destroy.
            yield return new DestroyCardAction(card.iD.value, DestroyCardReason.EndOfRoom, true);
        }

        public IEnumerable<IActionData> OnAfterFlip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) { yield break; }
        public IEnumerable<IActionData> OnAfterMovedToPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) { yield break; }

        public virtual string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Refill board[/b], [b]pay the price[/b]";
        public IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality) { yield break; }
        public virtual IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang) => null;
        public IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context) { yield break; }
        public IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context) { yield break; }
        public void OnCreate(IGameOrSimEntity e, IGameOrSimContext context) { }
        public bool RequiresAttention(IGameOrSimEntity card) => false;
    }

    /// <summary>
    /// Replaces the backtrack door once the floor is won: the winged key opens it and the hero
    /// leaves the floor. Before that it cannot be entered.
    /// </summary>
    public class LockedWingDoorCardBehavior : BacktrackCardBehavior
    {
        public override CardType CardType => CardType.LockedDoor;
        /// <summary>
        /// Once opened, this door leaves the floor rather than the room.
        /// </summary>
        protected override HeroRoomState ExitTo => HeroRoomState.ExitFloor;

        /// <summary>
        /// While the floor is not won, returns null whatever path the card has. After the floor is
        /// won, returns the base on-target path.
        /// </summary>
        public override BoardLocation[] AllowsInteractionVia(IGameOrSimEntity card, IGameOrSimEntity currentWeapon, IGameOrSimEntity currentSpell, IGameOrSimContext gameOrSimContext)
            => gameOrSimContext.IsFloorWon ? base.AllowsInteractionVia(card, currentWeapon, currentSpell, gameOrSimContext) : null;

        public override IEnumerable<IActionData> OnInteraction(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            // The check is repeated when acting. An interaction that reaches this point before the
            // floor is won yields no actions and leaves SpentWingedKey unset.
            if (!context.IsFloorWon)
                yield break;
            // The flag is set as soon as enumeration passes the check, before any base action is
            // yielded.
            context.SpentWingedKey = true;
            foreach (var action in base.OnInteraction(hero, card, context))
                yield return action;
        }

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]{keyName}[/b] required";

        /// <summary>
        /// This comes from the dynamic hook, so in CardDescriptions.Generate it fills {keyName} and
        /// would override a static value with the same key.
        /// </summary>
        public override IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang)
        {
            yield return ("keyName", "Winged Key");
        }
    }
}
