/*
 * Renders one card offscreen into its own viewport and saves the result as a PNG. It instances the
 * viewport card scene under the given control and builds a game entity for the card. The card node
 * is then linked to that entity, with entity-driven position, scale and rotation and the UI
 * elements turned off. It then waits idle frames until the name, the description and every
 * indicator present report settled. Finally it reads the viewport texture, writes the file and
 * tears the node and entity down again.
 */
using Godot;

namespace CardStuff.Utils {
    using global::System.Threading.Tasks;
    using Card;
    using global::Base.Utils;
    using Nodes;
    using global::Base.Card;


    public static class CardFileRenderer {
        /// <summary>
        /// `delay` is a number of extra idle frames to wait before the settle checks start.
        /// `overrideName`, when set, replaces `cardID.BaseID` as the file name.
        /// </summary>
        public static async Task<bool> SaveCard(
            CardDataID cardID,
            Control root,
            int delay,
            bool flipped,
            string overrideName = null) {
            var cardNodeContainer = (PackedScene) ResourceLoader.Load("res://scenes/viewport_card.tscn");
            var baseNode = cardNodeContainer.Instance<Control>();
            var viewportNode = baseNode.GetNode<Viewport>("%Viewport");
            var cardNode = baseNode.GetNode<CardNode>("%Card");
            // The scene must be in the tree for its viewport to draw and for the idle-frame awaits
            // below to advance.
            root.AddChild(baseNode);
            baseNode.Name = "RenderCard";
            var cardEntity = Contexts.sharedInstance.game.CreateEntity();
            // The entity's ID is derived from the card ID's hash code, so rendering the same card
            // ID always gives the same entity ID.
            cardEntity.AddID(new EntityID(cardID.GetHashCode()));
            cardEntity.AddCard(cardID);
            // The behaviour's `OnCreate` runs before `Link`, so the node sees the entity's state
            // after creation.
            CardRepository.GenerateCardBehaviorFromData(cardID).OnCreate(cardEntity, Contexts.sharedInstance.game);
            cardEntity.isCardFlipped = flipped;
            cardNode.PositionControlledByEntity = false;
            cardNode.ScaleControlledByEntity = false;
            cardNode.RotationControlledByEntity = false;
            cardNode.ForceHideUIElements = true;


            cardNode.Link(cardEntity, Contexts.sharedInstance.game);
            // With a `PixelartScale` of 2, for example, the border is 6 and the margin 8. The
            // viewport is then card size + (12, 10), and the card at (6, 8) has 6 px free on each
            // side, 8 px above and 2 px below.
            var extraPixelartBorder = Invariants.PixelartScale * 3;
            var extraPixelartMargin = Invariants.PixelartScale * 4;
            var extraSizeJust = Invariants.PixelartScale * 1;
            var extraPixelartMarginVector = new Vector2(extraPixelartBorder * 2, extraPixelartMargin + extraSizeJust);
            var viewportSize = Invariants.CardSizeScreen + extraPixelartMarginVector;
            cardNode.RectPosition = new Vector2(extraPixelartBorder, extraPixelartMargin);
            viewportNode.Size = viewportSize;
            var tree = root.GetTree();

            for (int i = 0; i < delay; i++)
                await tree.ToSignal(tree, "idle_frame");

            // Each loop polls once per idle frame. There is no timeout, so the task completes only
            // after every check has passed.
            while (!cardNode.GetNode<CardNameNode>("%NameWrapper").IsSettled)
                await tree.ToSignal(tree, "idle_frame");
            while (!cardNode.GetNode<CardDescriptionNode>("%Description").IsSettled)
                await tree.ToSignal(tree, "idle_frame");

            // Indicators are looked up with `GetNodeOrNull`. For one that is absent, `?.IsSettled`
            // gives null, which is not `false`, so its loop is skipped.
            while (cardNode
                       .GetNodeOrNull<SpellTargetIndicatorNode>("Front/Foreground/Indicators/SpellTargetIndicator")
                       ?.IsSettled == false)
                await tree.ToSignal(tree, "idle_frame");
            while (cardNode.GetNodeOrNull<AttackIndicatorNode>("Front/Foreground/Indicators/AttackIndicator")
                       ?.IsSettled == false)
                await tree.ToSignal(tree, "idle_frame");

            while (cardNode
                       .GetNodeOrNull<DefaultIndicatorNode>("Front/Foreground/Indicators/ReplaceableIndicator")
                       ?.IsSettled == false)
                await tree.ToSignal(tree, "idle_frame");


            while (cardNode.GetNodeOrNull<DefaultIndicatorNode>("Front/Foreground/Indicators/MovementIndicator")
                       ?.IsSettled == false)
                await tree.ToSignal(tree, "idle_frame");

            while (cardNode
                       .GetNodeOrNull<DefaultIndicatorNode>("Front/Foreground/Indicators/ChannelingIndicator")
                       ?.IsSettled == false)
                await tree.ToSignal(tree, "idle_frame");
            while (cardNode
                       .GetNodeOrNull<DefaultIndicatorNode>("Front/Foreground/Indicators/ActiveEffectIndicator")
                       ?.IsSettled == false)
                await tree.ToSignal(tree, "idle_frame");

            while (cardNode.GetNodeOrNull<DefaultIndicatorNode>("Front/Foreground/Indicators/FinalIndicator")
                       ?.IsSettled == false)
                await tree.ToSignal(tree, "idle_frame");

            while (cardNode.GetNodeOrNull<DefaultIndicatorNode>("Front/Foreground/Indicators/StickyIndicator")
                       ?.IsSettled == false)
                await tree.ToSignal(tree, "idle_frame");

            var img = viewportNode.GetTexture().GetData();
            img.Convert(Image.Format.Rgba8);
            img.SavePng("user://cards/" + (overrideName ?? cardID.BaseID) + ".png");
            root.RemoveChild(baseNode);
            cardEntity.Destroy();
            baseNode.QueueFree();
            // One more idle frame lets `QueueFree` take effect before the caller continues, for
            // example before it renders the next card. The method returns true on every path
            // shown.
            await root.GetTree().ToSignal(root.GetTree(), "idle_frame");
            return true;
        }
    }
}
