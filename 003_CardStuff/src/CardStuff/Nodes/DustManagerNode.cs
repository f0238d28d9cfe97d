/*
 * Draws short-lived dust puffs when cards move across the board and when they land on it. Init
 * hooks into the CardMove group with collectors for entities gaining and losing that component,
 * and _Process does nothing until Init has run. Each frame _Process ages and removes existing
 * particles. It then spawns a ring of Place particles for entities whose MoveToBoard movement just
 * ended, spawns Move trail particles behind entities still early in a MoveOnBoard movement, and
 * requests a redraw. _Draw paints every particle twice: a dark, enlarged pass first, then a light
 * pass on top.
 */
using CardStuff.Utils;
using Godot;
using System;
using System.Collections.Generic;

namespace CardStuff.Nodes
{
	[Tool]
	public class DustManagerNode : Control
	{
		private AtlasTexture dustParticle;

		private GameContext context;
		private Entitas.IGroup<GameEntity> group;
		private Entitas.ICollector<GameEntity> cardMoveRemovedCollector;
		private Entitas.ICollector<GameEntity> cardMoveAddedCollector;

		private readonly Random random = new Random();
		private List<DustParticle> dustParticles = new List<DustParticle>(); 
		/// <summary>
		/// Holds the last move name seen for each entity ID. The removal handler needs it because,
		/// once CardMove is removed, the entity no longer carries the name.
		/// </summary>
		private Dictionary<EntityID, CardMoveComponent.MoveName> cardMovements = new Dictionary<EntityID, CardMoveComponent.MoveName>();

		public override void _Ready()
		{
			dustParticle = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/particleDust.tres");

			VisualServer.CanvasItemSetZIndex(GetCanvasItem(), 5);
		}

		public void Init(GameContext context)
		{
			this.context = context;
			group = context.GetGroup(GameMatcher.CardMove);
			// The collectors record entities entering or leaving the group between frames;
			// _Process clears them after reading.
			cardMoveRemovedCollector = group.CreateCollector(Entitas.GroupEvent.Removed);
			cardMoveAddedCollector = group.CreateCollector(Entitas.GroupEvent.Added);
		}

		public override void _ExitTree()
		{
			// Null-conditional because Init may never have run.
			cardMoveRemovedCollector?.Deactivate();
			cardMoveAddedCollector?.Deactivate();
		}

		public override void _Process(float delta)
		{
			if (context != null)
			{
				// Walks backwards so that RemoveAt does not shift items that have not been visited
				// yet.
				for (int i = dustParticles.Count - 1; i >= 0; i--)
				{
					DustParticle dustParticle = dustParticles[i];
					
					// fraction runs from 1 at spawn down to 0 at expiry. Velocity is scaled by an
					// ease of that fraction, so the distance travelled per frame changes over the
					// particle's life.
					float fraction = dustParticle.ttl / dustParticle.startTTL;
					float easedFraction = EasingFunction.EaseInQuint(0f, 1f, fraction);

					dustParticle.pos += dustParticle.vel * easedFraction * global::Base.Utils.Invariants.PixelartScale * delta;
					if (dustParticle.type == DustParticleType.Move)
					{
						// During the first tenth of life (fraction above 0.9) the particle grows
						// from 0 to baseScale; fraction 0.95, for example, gives half of
						// baseScale. After that it shrinks back to 0 along an ease as fraction
						// falls to 0.
						if (fraction > 0.9f)
						{
							dustParticle.scale = dustParticle.baseScale * Mathf.RangeLerp(fraction, 0.9f, 1f, 1f, 0f);
						}
						else
						{
							dustParticle.scale = dustParticle.baseScale * EasingFunction.EaseInOutCubic(0f, 1f, Mathf.RangeLerp(fraction, 0, 0.9f, 0f, 1f));
						}
					}
					else
					{
						// Place particles use the same pop-in but a different easing for the
						// shrink.
						if (fraction > 0.9f)
						{
							dustParticle.scale = dustParticle.baseScale * Mathf.RangeLerp(fraction, 0.9f, 1f, 1f, 0f);
						}
						else
						{
							dustParticle.scale = dustParticle.baseScale * EasingFunction.EaseOutQuad(0f, 1f, Mathf.RangeLerp(fraction, 0, 0.9f, 0f, 1f));
						}
					}
					dustParticle.alpha = 1f;
					dustParticle.ttl -= delta;
					if (dustParticle.ttl <= 0)
					{
						dustParticles.RemoveAt(i);
					}
				}

				// Spawning depends on the player's option, while the ageing above runs either way.
				if (OptionsService.GetOrDefault().FlashesAndParticles)
				{
					// Corners of a unit square in the order top-left, top-right, bottom-right,
					// bottom-left, with screen y growing downward. Consecutive pairs form the
					// edges.
					Vector2[] points = new Vector2[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };

					foreach (var entity in cardMoveRemovedCollector.collectedEntities)
					{
						if (entity.hasID && cardMovements.TryGetValue(entity.iD.value, out CardMoveComponent.MoveName moveName))
						{
							// A landing puff is made only for movements that were MoveToBoard;
							// other removed movements just drop their stored name.
							if (entity.hasPosition && moveName == CardMoveComponent.MoveName.MoveToBoard)
							{
								Vector2 referencePosition = entity.position.value;

								for (int i = 0; i < points.Length; i++)
								{
									Vector2 start = points[i];
									Vector2 end = points[(i + 1) % 4];
									// Each edge fans its particles between 45 and 135 degrees off
									// the direction from its end corner to its start corner.
									float baseAngle = (start - end).Angle() + Mathf.Pi / 4;
									float baseAngle2 = (start - end).Angle() + 3 * Mathf.Pi / 4;

									// Ten particles per edge, 40 per landing in total, spread
									// evenly along the edge from its start corner to its end
									// corner.
									for (int j = 0; j < 10; j++)
									{
										Vector2 randomOffset = new Vector2((float)random.NextDouble() * 0.2f - 0.1f, (float)random.NextDouble() * 0.2f - 0.1f);
										Vector2 pointOffset = start.LinearInterpolate(end, (float)j / (10 - 1));

										float angle = Mathf.LerpAngle(baseAngle, baseAngle2, (float)j / (10 - 1));
										Vector2 vel = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));

										// referencePosition is treated as the card centre. The
										// unit offset is shifted by half and scaled to card size,
										// with up to a tenth of a card of jitter each way.
										Vector2 pos = referencePosition + (pointOffset - new Vector2(0.5f, 0.5f) + randomOffset) * global::Base.Utils.Invariants.CardSizeScreen;

										// Lifetimes run from 0.6 to 1 seconds, sizes from 0.6 to
										// 1.5 and speeds from 40 to 80.
										float ttl = Mathf.RangeLerp((float)random.NextDouble(), 0, 1, 0.6f, 1f);

										dustParticles.Add(new DustParticle
										{
											startTTL = ttl,
											ttl = ttl,
											baseScale = Mathf.RangeLerp((float)random.NextDouble(), 0, 1, 0.6f, 1.5f),
											alpha = 1f,
											pos = pos,
											vel = vel * Mathf.RangeLerp((float)random.NextDouble(), 0f, 1f, 40f, 80f),
											type = DustParticleType.Place,
										});
									}
								}
							}

							cardMovements.Remove(entity.iD.value);
						}
					}
					// Both collectors are cleared after reading. The added collector's contents
					// are not read, because the full group is rescanned below.
					cardMoveRemovedCollector.ClearCollectedEntities();
					cardMoveAddedCollector.ClearCollectedEntities();
					// Rescanning the whole group each frame refreshes cardMovements and emits
					// trail particles, so a trail keeps spawning on every frame of a move.
					foreach (var entity in group.AsEnumerable())
					{
						CardMoveComponent.MoveName moveName = entity.cardMove.Name;
						if (entity.hasID)
						{
							cardMovements[entity.iD.value] = moveName;
						}
						if (entity.hasPosition && moveName == CardMoveComponent.MoveName.MoveOnBoard)
						{
							float fraction = entity.cardMove.Inter.CalculateFraction((int)context.ingameTick.tick, entity.cardMove.StartTick, entity.cardMove.Start, entity.cardMove.End);
							// The last tenth of a board move gets no trail.
							if (fraction > 0.9f)
							{
								continue;
							}

							Vector2 dir = (entity.cardMove.End.Position - entity.cardMove.Start.Position).Normalized();
							float angle = dir.Angle();

							// This is the distance in board cells. A move spanning two card widths
							// plus two margins gives 2, and therefore 2 particles per chosen
							// corner.
							float distance = ((entity.cardMove.End.Position - entity.cardMove.Start.Position) / (global::Base.Utils.Invariants.CardSizeScreen + global::Base.Utils.Invariants.CardMarginScreen)).Length();


							Vector2 referencePosition = entity.position.value;

							for (int i = 0; i < points.Length; i++)
							{
								Vector2 point = points[i];
								// Chooses which corners emit according to the quadrant of the move
								// direction's angle, which lies in (-π, π].
								if (((i == 0 || i == 3) && angle >= -Mathf.Pi / 2 && angle < 0) ||
										((i == 0 || i == 1) && angle > Mathf.Pi / 2 && angle <= Mathf.Pi) ||
										((i == 1 || i == 0) && angle >= 0 && angle < Mathf.Pi / 2) ||
										((i == 1 || i == 2) && angle > -Mathf.Pi && angle <= -Mathf.Pi / 2) ||
										((i == 2 || i == 1) && angle >= Mathf.Pi / 2 && angle < Mathf.Pi) ||
										((i == 2 || i == 3) && angle > -Mathf.Pi / 2 && angle <= 0) ||
										((i == 3 || i == 2) && (angle >= Mathf.Pi || angle >= -Mathf.Pi && angle < -Mathf.Pi / 2)) ||
										(i == 3 || i == 0) && (angle > 0 && angle <= Mathf.Pi / 2)
									)
								{
									int max = Mathf.Max(1, Mathf.RoundToInt(distance));
									for (int j = 0; j < max; j++)
									{
										// A weight between -0.2 and 0 pushes the corner away from
										// the card centre by up to a fifth. travelOffset then
										// places each later particle a further fifth of a card
										// back along the move.
										Vector2 pointOffset = point.LinearInterpolate(new Vector2(0.5f, 0.5f), (float)random.NextDouble() * -0.2f);
										Vector2 travelOffset = j * dir * -0.2f;

										Vector2 randomOffset = new Vector2((float)random.NextDouble() * 0.1f - 0.05f, (float)random.NextDouble() * 0.1f - 0.05f);
										Vector2 pos = referencePosition + (pointOffset - new Vector2(0.5f, 0.5f) + randomOffset + travelOffset) * global::Base.Utils.Invariants.CardSizeScreen;
										// Trail particles drift along the move direction at 100
										// units per second, before easing is applied.
										Vector2 vel = dir;

										float ttl = Mathf.RangeLerp((float)random.NextDouble(), 0, 1, 0.6f, 1f);

										dustParticles.Add(new DustParticle
										{
											startTTL = ttl,
											ttl = ttl,
											baseScale = Mathf.RangeLerp((float)random.NextDouble(), 0, 1, 0.8f, 1f),
											alpha = 1f,
											pos = pos,
											vel = vel * 100,
											type = DustParticleType.Move,
										});
									}
								}
							}
						}
					}

					Update();
				}
			}
		}

		private class DustParticle
		{
			public float startTTL;
			public float ttl;
			public float baseScale;
			public float scale;
			public float alpha;
			public Vector2 pos;
			public Vector2 vel;
			public DustParticleType type;
		}
		private enum DustParticleType
		{
			Move,
			Place,
		}

		public override void _Draw()
		{
			int pixelartScale = global::Base.Utils.Invariants.PixelartScale;

			foreach (DustParticle p in dustParticles)
			{
				// The dark pass is a quarter larger so its rim shows around each light sprite, and
				// the second loop draws all light sprites after every dark one.
				float scale = p.scale * pixelartScale * 1.25f;
				float size = 16f * scale;

				// Subtracting half of 16 scaled pixels centres a 16-pixel sprite on pos.
				DrawSetTransform(p.pos - new Vector2(size, size) / 2f, 0, new Vector2(scale, scale));
				DrawTexture(dustParticle, Vector2.Zero, new Color(0.1f, 0.1f, 0.1f, p.alpha));
			}
			foreach (DustParticle p in dustParticles)
			{
				float scale = p.scale * pixelartScale;
				float size = 16f * scale;

				DrawSetTransform(p.pos - new Vector2(size, size) / 2f, 0, new Vector2(scale, scale));
				DrawTexture(dustParticle, Vector2.Zero, new Color(0.96f, 0.96f, 0.96f, p.alpha));
			}
		}
	}
}
