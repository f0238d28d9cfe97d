/*
 * Draws one card onto a board location from the hero or enemy draw pile. The card is either the
 * one named by an explicit ID or the top card of the pile that passes an optional filter. Drawing
 * queues a move onto the board and then an after-draw placeholder that carries the source pile.
 */
using System;
using System.Collections.Generic;
using Base.Board;
using Base.Card;
using Core.Action;
using Core.Service;


namespace Action;
public class DrawCardAction : SimpleAction
{
    public readonly BoardLocation boardLocation;
    public readonly CardArea pile;
    /// <summary>
    /// When set, this entity is drawn directly; the pile and filter are not used to choose the
    /// card.
    /// </summary>
    private readonly EntityID? id;
    private readonly Func<IGameOrSimEntity, bool> filter;

    public DrawCardAction(BoardLocation boardLocation, CardArea pile = CardArea.HeroDrawPile, EntityID? id = null, Func<IGameOrSimEntity, bool> filter = null)
    {
        this.boardLocation = boardLocation;
        this.pile = pile;
        this.id = id;
        this.filter = filter;
        // Only the hero and enemy draw piles are valid sources; any other area throws at
        // construction.
        if (pile != CardArea.HeroDrawPile && pile != CardArea.EnemyDrawPile)
        {
            throw new Exception("Can only draw from a pile");
        }
    }

    public override IEnumerable<IActionData> Act(ActionExecutionContext context)
    {
        // An explicit ID wins over the pile lookup. If nothing is found, no actions are yielded.
        var entity = id.HasValue
            ? context.GameOrSimContext._GetEntityWithID(id.Value)
            : CombatService.GetTopCardInPile(context.GameOrSimContext, pile, filter);
        if (entity == null)
        {
            yield break;
        }

        var entityID = entity.iD.value;

        yield return new MoveCardToBoardAction(entityID, boardLocation);
        // Comes after the move, so anything reacting to the draw sees the card already on the
        // board.
        yield return new AfterCardDrawnPlaceholderAction(boardLocation, entityID, pile);
    }
}
