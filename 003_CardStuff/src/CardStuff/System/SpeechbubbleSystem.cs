/*
 * Shows translated speech bubbles beside entities in response to "speechbubble" animation
 * triggers. OnAnyAnimationTrigger creates a hidden bubble under root and records it with its
 * entity. Each Execute drops stale pairs, then places and reveals the rest relative to the
 * entity's position. The listener entity is created on the first Execute.
 */
using CardStuff.Nodes;
using CardStuff.Utils;
using Entitas;
using Godot;
using System.Collections.Generic;
using Base.Card;

namespace CardStuff.System
{
	public class SpeechbubbleSystem : IExecuteSystem, IAnyAnimationTriggerListener
	{
		private GameEntity listener;

		private readonly GameContext context;
		private readonly Control root;
		private readonly PackedScene scene;
		private readonly IList<(SpeechbubbleNode, GameEntity)> activeBubbles 
			= new List<(SpeechbubbleNode, GameEntity)>();
		
		public SpeechbubbleSystem(GameContext context, Control root)
		{
			this.context = context;
			this.root = root;

			scene = ResourceLoader.Load("res://scenes/speech_bubble.tscn") as PackedScene;
		}

		public void Execute()
		{
			if (listener == null)
			{
				listener = context.CreateEntity();
				listener.AddAnyAnimationTriggerListener(this);
			}

			// Walking backwards lets RemoveAt drop entries without skipping the next one; removal
			// only forgets the pair and leaves the node itself alone.
			for (var i = activeBubbles.Count - 1; i >= 0; i--)
			{
				var (bubble, entity) = activeBubbles[i];
				if (!Godot.Object.IsInstanceValid(bubble)
				    || entity == null
				    || entity.isDestroyed
				    || !entity.hasPosition)
				{
					activeBubbles.RemoveAt(i);
					continue;
				}

				// Columns 0 and 1 count as left; entities with no board location are treated as
				// right of center.
				var isLeftOfCenterLine = entity.hasBoardLocation && !(entity.boardLocation.location.Col > 1);
				bubble.FlipH = isLeftOfCenterLine;

				var isBottom = true;
				if(entity.hasCardArea && entity.cardArea.Area == CardArea.Board)
				{
					isBottom = false;
					// FlipV is changed only for cards on the board. For other entities it keeps the
					// value set when the bubble was created.
					bubble.FlipV = isBottom;
				}

				var shift = bubble.RectSize * new Vector2(isLeftOfCenterLine ? 0 : 1, isBottom ? 0 : 1);
				var offset = global::Base.Utils.Invariants.CardSizeScreen.y * new Vector2(0, isBottom ? 0 : -0.25f);

				// For a board card left of center, shift is (0, bubble height) and offset is (0,
				// -0.25 card height), so the bubble's top-left sits that far above the entity
				// position. A bottom bubble on the right moves left by its full width instead.
				bubble.RectPosition = entity.position.value + offset - shift;
				bubble.Visible = true;
				
			}
		}

		public void OnAnyAnimationTrigger(GameEntity entity, ISet<AnimationTrigger> triggers)
		{
			foreach (var fat in triggers)
			{
				if (fat.AnimationID != "speechbubble")
				{
					continue;
				}

				// text and ttl must be present with exactly these types or the casts throw; flipV
				// is optional and defaults to true.
				var text = (string) fat.Parameters["text"];
				var ttl = (float) fat.Parameters["ttl"];

                var flipV = fat.Parameters.ContainsKey("flipV")
                    ? (bool) fat.Parameters["flipV"]
                    : true;

				var instance = scene.Instance<SpeechbubbleNode>();
				instance.TTL = instance.MaxTTL = ttl;
				instance.Text = TranslationServer.Translate(text);
				instance.Visible = false;
				instance.FlipV = flipV;
				root.AddChild(instance);

				VisualServer.CanvasItemSetZIndex(instance.GetCanvasItem(), 20);


				activeBubbles.Add((instance, entity));
			}
		}
	}
}
