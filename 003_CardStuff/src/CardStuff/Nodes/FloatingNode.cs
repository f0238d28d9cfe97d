/*
 * A short-lived floating label, such as a damage number, that fades out and drifts with a damped
 * velocity and optional gravity before freeing itself. The static spawners instance the scene, add
 * it under the current scene's %Floatings node, and then set text, colour, size, lifetime and
 * motion. Adding the node to the tree must come before SetTTL, because _Ready resets the lifetime
 * to 700 ms.
 */
using Base.MyFont;
using Base.Utils;
using Godot;

namespace CardStuff.Nodes
{
    public class FloatingNode : Control
    {
        private Label label;

        private float timeAlive;
        private int ttlMS;

        private Vector2 movement;
        private float gravity;

        private int scale = 1;

        public override void _Ready()
        {
            base._Ready();

            label = GetNode<Label>("%Label");

            ttlMS = 700;
        }

        public void SetMovement(Vector2 movement, float gravity)
        {
            this.movement = movement;
            this.gravity = gravity;
        }

        public void SetTTL(int ttlMS)
        {
            this.ttlMS = ttlMS;
        }

        public void SetText(string t)
        {
            // Covers the case where the node was never added to the tree, so _Ready never fetched
            // the label.
            if (label != null && IsInstanceValid(label))
            {
                label.Text = t;
            }
        }

        public void SetSize(int scale)
        {
            this.scale = scale;
        }

        public override void _Process(float delta)
        {
            timeAlive += delta;

            if (timeAlive * 1000 > ttlMS)
            {
                // Freeing is only queued, so this frame still updates and draws.
                QueueFree();
            }

            FontUtils.Scale(label, Invariants.PixelartScale * scale);

            float fraction = Mathf.RangeLerp(timeAlive * 1000, 0, ttlMS, 0, 1f);

            // Opacity is 1 minus the square of the elapsed fraction: full at the start, 0.75 at
            // half life and 0 at the end.
            Modulate = new Color(1f, 1f, 1f, 1f - Mathf.Pow(fraction, 2f));

            movement += new Vector2(0, gravity) * delta;
            // Multiplying by 0.5 to the power of delta halves the speed every second, independent
            // of frame rate.
            movement *= Mathf.Pow(0.5f, delta);

            RectGlobalPosition += movement * delta;
        }

        internal void SetColor(Color color)
        {
            // Unlike SetText, this has no label check, so the node must already be in the tree.
            label.AddColorOverride("font_color", color);
        }

        public static FloatingNode SpawnFloating(SceneTree tree, Vector2 initialPosition, PackedScene floatingScene, float scale = 1)
        {
            float baseSpeed = Invariants.CardSizeScreen.y * 0.5f;
            // This angle points straight up, since screen y grows downward.
            float angle = -Mathf.Pi / 2;
            


            FloatingNode floatingNode = floatingScene.Instance<FloatingNode>();
            // When the current scene has no %Floatings node, the returned node stays outside the
            // tree and its _Ready never runs.
            if (tree?.CurrentScene?.GetNodeOrNull<Node>("%Floatings") is Node node)
            {
                tree.CurrentScene.GetNode<Node>("%Floatings").AddChild(floatingNode);
            }

            floatingNode.RectGlobalPosition = initialPosition;
            floatingNode.SetSize(1);
            floatingNode.SetMovement(new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * baseSpeed, 0f);

            VisualServer.CanvasItemSetZIndex(floatingNode.GetCanvasItem(), 30);

            return floatingNode;
        }

        public static FloatingNode SpawnDamageNumber(SceneTree tree, GameEntity entity, int amount, ulong seed, PackedScene floatingDamageNumberScene, Vector2? positionOverride = null)
        {
            RandomNumberGenerator random = new RandomNumberGenerator();
            random.Seed = seed;
            // amount is clamped to 3..20 and mapped to 4..6 card heights per second; an amount of
            // 10 gives about 4.8.
            float baseSpeed = Invariants.CardSizeScreen.y * Mathf.RangeLerp(Mathf.Clamp(amount, 3, 20), 3, 20, 4, 6);
            float gravity = Invariants.CardSizeScreen.y * 6;
            // In landscape, entities on board row 0 get three times the gravity, so their numbers
            // fall back sooner.
            if (!Invariants.PortraitMode && entity.hasBoardLocation && entity.boardLocation.location.Row == 0)
            {
                gravity *= 3;
            }
            float arc = Mathf.Pi / 3;
            // The launch angle lies within 30 degrees either side of straight up, and the seed
            // makes it repeatable.
            float angle = random.RandfRange(-Mathf.Pi / 2 - arc / 2, -Mathf.Pi / 2 + arc / 2);

            FloatingNode floatingNode = floatingDamageNumberScene.Instance<FloatingNode>();
            tree.CurrentScene.GetNode<Node>("%Floatings").AddChild(floatingNode);

            // Position uses the explicit override first, then the entity's board cell, then the
            // entity's own position.
            if (positionOverride != null)
            {
                floatingNode.RectGlobalPosition = positionOverride.Value;
            }
            else if (entity.hasBoardLocation)
            {
                floatingNode.RectGlobalPosition = global::Base.Utils.ScreenPositionUtils.CalculateBoardPositionScreen(entity.boardLocation.location);
            }
            else
            {
                floatingNode.RectGlobalPosition = entity.position.value; 
            }
            floatingNode.SetText($"{amount}");
            floatingNode.SetColor(entity.isHero ? Colors.Red : (entity.isEnemy ? new Color("ff683a") : Colors.Gray));
            // Size maps the same clamped range to 2..6. For example, amount 10 gives 3.65, rounded
            // to 4, and doubled to 8 for the hero.
            int scale = Mathf.RoundToInt(Mathf.RangeLerp(Mathf.Clamp(amount, 3, 20), 3, 20, 2, 6));
            if (entity.isHero)
            {
                scale *= 2;
            }
            floatingNode.SetSize(scale);
            floatingNode.SetTTL(1200);
            floatingNode.SetMovement(new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * baseSpeed, gravity);
            VisualServer.CanvasItemSetZIndex(floatingNode.GetCanvasItem(), 30);

            return floatingNode;
        }
    }
}
