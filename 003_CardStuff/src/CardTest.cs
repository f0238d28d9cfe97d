/*
 * A stress scene: it creates one face-up knight card entity on board cell (1, 1) and links it to
 * 1000 card nodes in a flow container.
 */
using Godot;

public class CardTest : Control
{
    // Called when the node enters the scene tree for the first time.
    public override void _Ready()
    {
        var context = Contexts.sharedInstance;

        // Every node below is linked to this one entity.
        var cardEntity = (GameEntity)Core.Card.CardUtils.CreateCard(context.game, new Base.Card.CardDataID("knight", 0));
        cardEntity.AddCardArea(Base.Card.CardArea.Board);
        cardEntity.AddBoardLocation(Base.Board.BoardLocation.Create(1, 1));
        cardEntity.isCardFlipped = true;
        for (int i = 0; i < 1000; i++)
        {
            // The card scene is loaded again on each of the 1000 iterations.
            var scene = (PackedScene)ResourceLoader.Load("res://scenes/card.tscn");
            var cardNode = scene.Instance<CardNode>();
            cardNode.PositionControlledByEntity = false;
            cardNode.Link(cardEntity, context.game);
            GetNode<Control>("%HFlowContainer").AddChild(cardNode);
        }
    }

    public override void _Process(float delta)
    {
    }
}
