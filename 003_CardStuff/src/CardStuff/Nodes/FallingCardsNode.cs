/*
 * A decorative shower of greyed, face-up cards that drift down and spin. Start creates one card
 * entity and node per ID and gives each a random normalized position, spin and speed. _Process
 * moves them each frame and wraps them from bottom to top, and _ExitTree destroys the entities and
 * frees the nodes that Start created.
 */
using Base.Card;
using Base.Utils;
using Core.Card;
using Godot;
using System;
using System.Collections.Generic;

namespace CardStuff.Nodes
{
    public class FallingCardsNode : Control
    {
        /// <summary>
        /// Position is in normalized units of this control's size: x runs 0 to 1 across, y runs 0
        /// to 1 from one card above the top to one card below the bottom.
        /// </summary>
        private class FallingCard
        {
            public readonly CardNode Node;
            public Vector2 Position;
            public float Speed;
            public float Rotation;
            public float AngularVelocity;

            public FallingCard(CardNode card, Vector2 position, float rotation, float angularVelocity, float speed)
            {
                Node = card;
                Position = position;
                Rotation = rotation;
                AngularVelocity = angularVelocity;
                Speed = speed;
            }
        }

        [Export] public float BaseSpeed = 0.06f;

        private List<FallingCard> cards = new List<FallingCard>();

        public void Start(CardDataID[] cardIDs)
        {
            GameContext context = Contexts.sharedInstance.game;
            
            var cardScene = (PackedScene)ResourceLoader.Load("res://scenes/card.tscn");
            Random random = new Random();

            for (int i = 0; i < cardIDs.Length; i++)
            {
                GameEntity cardEntity = (GameEntity)CardUtils.CreateCard(context, cardIDs[i]);
                CardNode card = cardScene.Instance<CardNode>();
                // The node's transform is driven here rather than by the entity, and card UI,
                // shadow and complex z handling are turned off.
                card.PositionControlledByEntity = false;
                card.ScaleControlledByEntity = false;
                card.RotationControlledByEntity = false;
                card.ForceHideUIElements = true;
                card.ForceFlippedUp = true;
                card.ForceGreyedOut = true;
                card.ForceHideShadow = true;
                card.ComplexZIndexHandling = false;
                card.Link(cardEntity, context);
                AddChild(card);

                // Spin is 0.3 to 0.5 radians per second, in either direction with equal chance.
                float angularVelocity = (random.NextDouble() > 0.5f ? 1f : -1f) * (0.3f + (float)random.NextDouble() * 0.2f);

                // Cards start across the full width with y between -1 and 0, so they come into
                // view at staggered times. Speed is BaseSpeed plus up to 0.09 heights per second.
                cards.Add(new FallingCard(card, new Vector2((float)random.NextDouble(), -(float)random.NextDouble()), (float)random.NextDouble() * Mathf.Tau, angularVelocity, BaseSpeed + (float)random.NextDouble() * 0.09f));
            }
        }

        public override void _ExitTree()
        {
            foreach (var card in cards)
            {
                // The entity comes from Start, so it is destroyed here before the node is unlinked
                // and freed.
                card.Node.Entity.Destroy();
                card.Node.Unlink();
                card.Node.QueueFree();
            }
        }

        public override void _Process(float delta)
        {
            foreach (var card in cards)
            {
                // Portrait mode slows falling to 60 percent.
                card.Position += new Vector2(0, card.Speed * delta * (Invariants.PortraitMode ? 0.6f : 1));
                card.Rotation += card.AngularVelocity * delta;

                // Wrapping by subtracting 1 keeps the fractional overshoot, so the card reappears
                // at the top without a jump in spacing.
                if (card.Position.y > 1)
                {
                    card.Position -= new Vector2(0, 1);
                }

                // Height is extended by two card heights and shifted up by one. For example,
                // height 600 and card height 100 map y 0 to -100 and y 1 to 700, both just
                // off-screen.
                card.Node.RectPosition = new Vector2(card.Position.x, card.Position.y) * (RectSize + new Vector2(0, Invariants.CardSizeScreen.y * 2)) - new Vector2(0, Invariants.CardSizeScreen.y);
                card.Node.RectRotation = Mathf.Rad2Deg(card.Rotation);
            }
        }
    }
}
