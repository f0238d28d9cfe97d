/*
 * Places orc, skeleton and zombie cards with isCardFlipped set, plus a knight hero, then records a
 * clip of the card nodes with their UI extras switched off. Run waits for the Game queue to go
 * idle, applies the node overrides and hides TelegraphedMoves. It then parks the mouse at (4,0)
 * and records 180 ticks before and 180 ticks after setting ForcePortraitFlip on every card node.
 */
using System.Collections.Generic;
using Action;
using Base.Board;
using Base.Card;
using Core.Card;
using CardStuff.Action;
using CardStuff.Nodes;
using Godot;
using MoreLinq;

namespace CardStuff.Utils;

public class VIntermediate : VideoInstanceBuilder
{
    public override void Build(VideoGameState vgs, GameContext context)
    {
        CardUtils.CreateCardOnBoard(context, new CardDataID("orc"), BoardLocation.Create(1, 2)).isCardFlipped = true;
        CardUtils.CreateCardOnBoard(context, new CardDataID("skeleton"), BoardLocation.Create(2, 1)).isCardFlipped = true;
        CardUtils.CreateCardOnBoard(context, new CardDataID("zombie"), BoardLocation.Create(2, 3)).isCardFlipped = true;
        CardUtils.CreateHero(context, 12, 12, "knight", BoardLocation.Create(4, 4));
    }

    internal override BoardLocationEntityComponent.Type BoardLocationType()
    {
        return BoardLocationEntityComponent.Type.Stone;
    }

    public override IEnumerable<IActionData> Run(VideoGameState vgs, GameContext context, Viewport viewport)
    {
        viewport.GetNode<PostProcessNode>("IngameScene/PostProcess").ForceInvisible = true;

        // Waiting first means the node overrides below are applied only once the Game queue is
        // idle.
        yield return WaitUntilTurnDone(context);

        // These loops change properties of the nodes under IngameScene/Cards, not of the entities
        // in the context. The type test skips any child that is not a CardNode.
        var cardsNode = viewport.GetNode<Control>("IngameScene/Cards");
        foreach (var child in cardsNode.GetChildren())
        {
            if (child is CardNode cardNode)
            {
                cardNode.ForceInteractibleGlow = false;
                cardNode.ForceDescription = "";
                cardNode.ForceHideMovementIndicator = true;
                cardNode.ForceHideAttackIndicator = true;

                cardNode.GetNode<PortraitNode>("%Portrait")._ForceAnimationSpeed(8);
                // SetPortrait receives the node's own current CID, together with "jam".
                cardNode.GetNode<PortraitNode>("%Portrait").SetPortrait(cardNode.GetNode<PortraitNode>("%Portrait").CID, "jam");
            }
        }
        viewport.GetNode<Control>("IngameScene/TelegraphedMoves").Visible = false;

        yield return new WarpMouseAction(viewport, GoodMouseHoverPositionForCard(4, 0));
        yield return new OBSStartRecording();

        yield return new DelayAction(180);

        // This second pass runs after the first 180-tick delay, so the flip starts partway through
        // the recording. It walks the children again rather than reusing a list from the first
        // loop.
        foreach (var child in cardsNode.GetChildren())
        {
            if (child is CardNode cardNode)
            {
                cardNode.ForcePortraitFlip = true;
            }
        }

        yield return new DelayAction(180);
        yield return new OBSStopRecording();
    }
}
