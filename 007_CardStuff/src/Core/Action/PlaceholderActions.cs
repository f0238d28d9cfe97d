using System.Collections.Generic;
using Action;
using Base.Board;
using Base.Card;
using Core.Card;

namespace Core.Action
{
    /// <summary>
    /// These placeholders do nothing when run. Their fields carry event details for the cards that
    /// react to them.
    /// </summary>
    public class AtoneSinPlaceholderAction : SimpleAction
    {
        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }

    public class BeforeActivateContraptionPlaceholderAction : SimpleAction
    {
        public readonly EntityID contraptionID;

        public BeforeActivateContraptionPlaceholderAction(EntityID contraptionID)
        {
            this.contraptionID = contraptionID;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }

    public class AfterLoseHPPlaceholderAction : SimpleAction
    {
        /// <summary>
        /// The entity that lost HP, how much it lost, and what hurt it.
        /// </summary>
        public readonly EntityID EntityID;
        public readonly int Amount;
        public readonly HurtType HurtType;

        public AfterLoseHPPlaceholderAction(EntityID entityID, int amount, HurtType hurtType)
        {
            EntityID = entityID;
            Amount = amount;
            HurtType = hurtType;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }

    public class AfterTeleportPlaceholderAction : SimpleAction
    {
        public readonly EntityID EntityID;
        /// <summary>
        /// Kept because the entity's board location already holds its destination once this fires.
        /// </summary>
        public readonly BoardLocation locationBeforeTeleport;

        public AfterTeleportPlaceholderAction(EntityID entityID, BoardLocation previousBoardLocation)
        {
            EntityID = entityID;
            this.locationBeforeTeleport = previousBoardLocation;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }
    
    public class AfterSwapPlacePlaceholderAction : SimpleAction
    {
        public readonly EntityID EntityID;

        public AfterSwapPlacePlaceholderAction(EntityID entityID)
        {
            EntityID = entityID;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }

    public class AfterCardDestroyedPlaceholderAction : SimpleAction
    {
        /// <summary>
        /// Only the card data id is kept, since the entity may no longer exist; the last location
        /// is null when it was not on the board.
        /// </summary>
        public readonly CardDataID CardID;
        public readonly BoardLocation? LastBoardLocation;
        public readonly CardType cardType;
        public readonly DestroyCardReason reason;

        public AfterCardDestroyedPlaceholderAction(CardDataID cardID, BoardLocation? lastBoardLocation,
            CardType cardType, DestroyCardReason reason)
        {
            CardID = cardID;
            LastBoardLocation = lastBoardLocation;
            this.cardType = cardType;
            this.reason = reason;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }

    public class AfterCardDrawnPlaceholderAction : SimpleAction
    {
        public readonly BoardLocation boardLocation;
        public readonly EntityID cardID;
        /// <summary>
        /// The pile the card was drawn from, so reactions can tell draw sources apart.
        /// </summary>
        public readonly CardArea fromPile;

        public AfterCardDrawnPlaceholderAction(BoardLocation boardLocation, EntityID cardID, CardArea fromPile)
        {
            this.boardLocation = boardLocation;
            this.cardID = cardID;
            this.fromPile = fromPile;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }

    public class BeforeCardDropPlaceholderAction : SimpleAction
    {
        public readonly EntityID cardID;
        public readonly RequestDropReason reason;

        public BeforeCardDropPlaceholderAction(EntityID cardID, RequestDropReason reason)
        {
            this.cardID = cardID;
            this.reason = reason;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }

    public class OverkillMonsterPlaceholderAction : SimpleAction
    {
        public readonly EntityID EntityID;
        /// <summary>
        /// Damage dealt beyond what was needed to kill.
        /// </summary>
        public readonly int Amount;

        public OverkillMonsterPlaceholderAction(EntityID entityID, int amount)
        {
            EntityID = entityID;
            Amount = amount;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }

    public class OverhealPlaceholderAction : SimpleAction
    {
        public readonly EntityID EntityID;
        /// <summary>
        /// Healing beyond the entity's maximum health.
        /// </summary>
        public readonly int Amount;

        public OverhealPlaceholderAction(EntityID entityID, int amount)
        {
            EntityID = entityID;
            Amount = amount;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }

    public class SuccessfulExertPlaceholderAction : SimpleAction
    {
        /// <summary>
        /// The exert value in play; a matching failed placeholder signals the other outcome.
        /// </summary>
        public readonly int Exert;

        public SuccessfulExertPlaceholderAction(int exert)
        {
            this.Exert = exert;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }

    public class FailedExertPlaceholderAction : SimpleAction
    {
        public readonly int Exert;

        public FailedExertPlaceholderAction(int exert)
        {
            this.Exert = exert;
        }

        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }

    public class StartTurnPlaceholderAction : SimpleAction
    {
        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }

    public class ExitRoomPlaceholderAction : SimpleAction
    {
        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }
    
    public class ExitStealthPlaceholderAction : SimpleAction
    {
        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }

    public class OnAfterCollectLootPlaceholderAction : SimpleAction
    {
        public override IEnumerable<IActionData> Act(ActionExecutionContext context)
        {
            yield break;
        }
    }
}
