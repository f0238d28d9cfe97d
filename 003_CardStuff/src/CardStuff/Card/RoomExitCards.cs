using System.Collections.Generic;
using System.Linq;
using Action;
using Base.Board;
using Base.Card;
using Base.Utils;
using CardStuff.Action;
using CardStuff.Service;
using Core.Action;
using Core.Card;
using Core.Service;

namespace CardStuff.Card
{
    /// <summary>
    /// Base for the room's doors and exits: the hero walks onto the card and leaves the room. The
    /// end of the turn then builds the next room (ExitRoom) or moves on to the next floor or
    /// mezzanine (ExitFloor).
    /// </summary>
    public abstract class BasicDoorCardBehavior : ICardBehavior
    {
        public abstract CardType CardType { get; }
        protected virtual HeroRoomState ExitState => HeroRoomState.ExitFloor;
        public virtual InteractionType InteractionType => InteractionType.Move;
        public CardGlowType CardGlowType => CardGlowType.MoveOver;
        public bool ImmuneToBeingRemovedFromBoard => false;

        public virtual BoardLocation[] AllowsInteractionVia(IGameOrSimEntity card, IGameOrSimEntity currentWeapon, IGameOrSimEntity currentSpell, IGameOrSimContext context) =>
            card.hasReachableVia ? card.reachableVia.smoothedOnTargetPath : null;

        public bool InteractionByTeleport(IGameOrSimEntity card, IGameOrSimEntity currentWeapon, IGameOrSimEntity currentSpell, IGameOrSimContext context) => false;
        public bool IsOriginRelevantWhenInteracting(IGameOrSimContext context) => false;

        public virtual IEnumerable<IActionData> OnInteraction(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return CombatService.MoveHeroOntoActions(context, card);
            foreach (var a in OnEnter(hero, card, context)) yield return a;
            yield return new TriggerSoundAction("doorOpen");
            yield return new ExitRoomPlaceholderAction();
            yield return new ModifyHeroRoomStateAction(hero.iD.value, ExitState);
        }

        protected virtual IEnumerable<IActionData> OnEnter(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnSlowInteraction(IGameOrSimEntity hero, EntityID cardID, BoardLocation heroLocationBeforeEnemyTurn, BoardLocation cardLocationBeforeInteraction, IGameOrSimContext context)
        {
            yield break;
        }

        public IEnumerable<IActionData> OnBeforeEnemyTurnWhileOnBoardAndFlipped(GameEntity hero, IGameOrSimEntity card, GameContext context) => null;
        public IEnumerable<IActionData> OnEnemyTurn(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) => Enumerable.Empty<IActionData>();
        public IEnumerable<IActionData> OnTurnEndWhileOnBoardAndFlippedOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) => null;
        public IEnumerable<IActionData> OnStartRoomOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) => Enumerable.Empty<IActionData>();
        public IEnumerable<IActionData> OnStartRoomInPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context, bool onMezzanine) => Enumerable.Empty<IActionData>();
        public IEnumerable<IActionData> OnExitRoomWhileOnBoardOrTrinket(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) => null;

        public IEnumerable<IActionData> OnTryToRemoveFromBoard(IGameOrSimEntity card, IGameOrSimContext context, RemoveFromBoardReason reason)
        {
            yield return new DestroyCardAction(card.iD.value,
                reason == RemoveFromBoardReason.EndOfRound ? DestroyCardReason.EndOfRoom : DestroyCardReason.Other, true);
        }

        public IEnumerable<IActionData> OnAfterFlip(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) => Enumerable.Empty<IActionData>();
        public IEnumerable<IActionData> OnAfterMovedToPile(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context) => Enumerable.Empty<IActionData>();

        public virtual string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "";
        public virtual IEnumerable<(string, object)> GenerateStaticDescriptionPlaceholders(int quality) => null;
        public virtual IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang) => null;

        public virtual IEnumerable<KeywordID> GenerateKeywords(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield return KeywordID.ExitRoom;
        }

        public IEnumerable<CardDataID> GetRelatedCards(IGameOrSimEntity card, IGameOrSimContext context)
        {
            yield break;
        }

        public void OnCreate(IGameOrSimEntity e, IGameOrSimContext context)
        {
        }

        public bool RequiresAttention(IGameOrSimEntity card) => false;
    }

    /// <summary>
    /// The last mezzanine's exit: up to the next floor.
    /// </summary>
    public class StairsCardBehavior : BasicDoorCardBehavior
    {
        public override CardType CardType => CardType.Exit;
    }

    /// <summary>
    /// A mezzanine's exit to the next mezzanine, and a training room's exit to the next room.
    /// </summary>
    public class UnlockedDoorCardBehavior : BasicDoorCardBehavior
    {
        public override CardType CardType => CardType.Door;
    }

    /// <summary>
    /// A regular room's exit: the end of the turn finds the room's loot and fills the next room.
    /// </summary>
    public class HallwayCardBehavior : BasicDoorCardBehavior
    {
        public override CardType CardType => CardType.Hallway;
        protected override HeroRoomState ExitState => HeroRoomState.ExitRoom;
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Find Loot[/b], [b]refill room[/b]";
    }

    /// <summary>
    /// The boss room's way out before the boss falls: the room is filled again, and leaving past
    /// the floor's last room costs a punishment.
    /// </summary>
    public class TacticalRegroupCardBehavior : BasicDoorCardBehavior
    {
        public override CardType CardType => CardType.Backtrack;
        protected override HeroRoomState ExitState => HeroRoomState.ExitRoom;
        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]Refill room[/b], [b]pay the price[/b]";
    }

    /// <summary>
    /// Opens once the room's key is won (all monsters, or the boss, defeated): the key flies to
    /// the door and the hero leaves the floor.
    /// </summary>
    public class LockedDoorCardBehavior : BasicDoorCardBehavior
    {
        public override CardType CardType => CardType.LockedDoor;

        public override BoardLocation[] AllowsInteractionVia(IGameOrSimEntity card, IGameOrSimEntity currentWeapon, IGameOrSimEntity currentSpell, IGameOrSimContext context) =>
            context.IsFloorWon ? base.AllowsInteractionVia(card, currentWeapon, currentSpell, context) : null;

        protected override IEnumerable<IActionData> OnEnter(IGameOrSimEntity hero, IGameOrSimEntity card, IGameOrSimContext context)
        {
            var boss = context.RoomEntity != null && context.RoomEntity.room.isBossRoom;
            yield return new AnimateSpendWingedKeyAction(card.boardLocation.location.CalculateBoardPositionScreen(), boss ? ProjectileType.BossKey : ProjectileType.RoomKey);
            context.SpentWingedKey = true;
        }

        public override string GenerateBaseDescriptionEN(int quality, bool isEthereal) => "[b]{keyName}[/b] required";

        public override IEnumerable<(string, object)> GenerateDynamicDescriptionPlaceholders(IGameOrSimEntity card, IGameOrSimContext context, string lang)
        {
            yield return ("keyName", context.RoomEntity != null && context.RoomEntity.room.isBossRoom ? "Boss Key" : "Room Key");
        }
    }

    /// <summary>
    /// A room layout of BaseRoomConfigs as the room choice shows it, with the doors beside it.
    /// </summary>
    public class RoomCardBehavior : BasicDoorCardBehavior
    {
        public override CardType CardType => CardType.Hallway;
    }
}
