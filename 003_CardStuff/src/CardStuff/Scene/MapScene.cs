/*
 * Runs the world map, where the player picks a destination. An Entitas system pipeline runs timed
 * actions. Each named target node gets input signals, and an opening sequence of curtain, camera
 * and reveal animations is queued. Camera state is two static fields, a scale and a map-space
 * offset. The pan/zoom action, dragging, arrow keys and edge scrolling all write these fields, and
 * _Process clamps them to the background and applies them every frame. Entering a target saves the
 * selection, closes the curtains and then changes scene; every unlock decision goes through
 * IsUnlocked.
 */
using Action;
using Base.Board;
using Base.Utils;
using CardStuff.Action;
using CardStuff.Nodes;
using CardStuff.Service;
using CardStuff.System;
using CardStuff.Utils;
using Component;
using Entitas;
using Godot;
using MoreLinq;
using System.Collections.Generic;
using System.Linq;
using Array = Godot.Collections.Array;
using SignalUtils = CardStuff.Utils.SignalUtils;

namespace CardStuff.Scene
{
	public class MapScene : Control
	{
		private Contexts contexts;
		/// <summary>
		/// Built in _Ready, executed and cleaned up every frame in _Process, and torn down in
		/// _ExitTree.
		/// </summary>
		private Entitas.Systems systems;
		private TextureRect mapBG;
		/// <summary>
		/// Loaded from the save like mTarget, but newly unlocked targets are removed from it in
		/// _Ready, so it describes the map as it was before those unlocks.
		/// </summary>
		private MetaSaveStateV10 mVolatile;
		/// <summary>
		/// The saved state as loaded; display, hover, flags and mouse filters are all judged
		/// against it.
		/// </summary>
		private MetaSaveStateV10 mTarget;
		/// <summary>
		/// The target that ui_accept enters and that shows the hover highlight; set by the mouse,
		/// by arrow-key panning and at startup, and null after the pointer leaves it.
		/// </summary>
		private string hoveredTargetID;

		/// <summary>
		/// Each ID must be a unique-name node (%ID) with Header and Target children, since _Ready
		/// and _Process fetch them with GetNode; this order also breaks distance ties when arrow
		/// keys pick the nearest target.
		/// </summary>
		private string[] targets = new[]
		{
			"paltryTower",
			"gatheringTower",
			"cemeteryTower",
			"shiftingTower",
			"desertTower",
			"darkTower",
			"castle",
			"bestiary",
			"arsenal",
			"taxCollector"
		};

		/// <summary>
		/// Press position, compared at release so a drag that ends over a target is not taken as a
		/// click.
		/// </summary>
		private Vector2 pressCardPosition;
		private bool dragging;
		private Vector2 draggingPos = Vector2.Zero;

		/// <summary>
		/// Static so the nested PanAndZoomAction can write them through SetZoomAndPan; finalOffset
		/// is the map-space point shown at the screen center, as the last lines of _Process derive
		/// it.
		/// </summary>
		private static float finalScale;
		private static Vector2 finalOffset;
		/// <summary>
		/// Turned on by mouse movement and off by any arrow key; edge scrolling only runs while it
		/// is on.
		/// </summary>
		private bool mouseActive;

		public override void _Ready()
		{
			this.contexts = Contexts.sharedInstance;
			this.systems = new Entitas.Systems()
						   .Add(new global::Action.ExecuteActionSystem(contexts))
						   .Add(new IngameTickSystem(contexts.game))
						   .Add(new SoundTriggerSystem(contexts, GetNode<SoundManager>("/root/SoundManager")))
						   .Add(new GameEventSystems(contexts))
						   .Add(new AnimationTriggerSystem(contexts))
						   .Add(new DestroyEntitySystem(contexts));
			// Must run before any action is queued, since actions added at the end of _Ready are
			// executed by these systems.
			this.systems.Initialize();

			ContextIDCreator<GameEntity, GameContext>.Setup(contexts.game);
			ContextIDCreator<SimEntity, SimContext>.Setup(contexts.sim);
			ContextIDCreator<InputEntity, InputContext>.Setup(contexts.input);
			this.contexts.game.SetIngameTick(0);
			this.contexts.game.SetUIActionQueue(new BoardLocation[0]);

			this.mapBG = GetNode<TextureRect>("%BG");
			var parent = mapBG.GetParent();
			// Presses on the background's parent outside the targets start and end camera drags in
			// InputOnNonTarget.
			parent.Connect("gui_input", this, "InputOnNonTarget");

			mTarget = MetaSaveSystem.LoadOrDefault();
			mVolatile = MetaSaveSystem.LoadOrDefault();
			foreach (var targetID in targets)
			{
				var target = GetNode<Control>("%" + targetID);
				// The ID is bound to every handler inside W, and each handler casts r.r back to a
				// string.
				target.Connect("gui_input", this, "ClickOnTarget", SignalUtils.BindParams(new W(targetID)));
				target.Connect("mouse_entered", this, "MouseEntered", SignalUtils.BindParams(new W(targetID)));
				target.Connect("mouse_exited", this, "MouseExited", SignalUtils.BindParams(new W(targetID)));

				var isUnlocked = IsUnlocked(mTarget, targetID);
				target.GetNode<HeaderFancyNode>("Header").Visible = isUnlocked;
				target.GetNode<HeaderFancyNode>("Header").DifficultySetting = DifficultyUtils.MaxUnlockedDifficulty(mTarget, mTarget.SelectedHero, targetID);
				// Hidden here and then driven each frame by _Process.
				target.GetNode<Control>("Target/UISelectionHover").Visible = false;
			}

			var back = GetNode<Button>("%BackButton");
			back.Connect("pressed", this, "ToMainMenu");

			// Each entry maps a key to targets unlocked by it; removing them from mVolatile rolls
			// that copy back to before the unlocks, and clearing the map keeps a later visit from
			// repeating this.
			if (TmpMapSceneData.NewUnlockTargets.Count > 0)
			{
				foreach (var newUnlockTargetsOfTowerID in TmpMapSceneData.NewUnlockTargets)
				{
					var newUnlockTargetsOfTower = newUnlockTargetsOfTowerID.Value;
					foreach (var newUnlockTargetsOfTowerOfTarget in newUnlockTargetsOfTower)
						mVolatile = mVolatile._RemoveUnlockedTarget(newUnlockTargetsOfTowerID.Key, newUnlockTargetsOfTowerOfTarget);
				}

				TmpMapSceneData.NewUnlockTargets.Clear();
			}

			var showDarkTowerCutscene = mTarget.PlayedKingDestoneCutscene(mTarget.SelectedHero) && !mTarget.PlayedDarkTowerIntroCutscene(mTarget.SelectedHero);
			// Only shown when the map is not entered from a target and the cutscene has not been
			// played.
			var showQuartermasterCutscene = TmpMapSceneData.ComingFromTargetID == null && !mTarget.PlayedQuartermasterIntroCutscene();

			// Scale and resting camera point come from the pre-unlock state; setupTarget is where
			// the camera starts, which is the target just left or, for the quartermaster intro,
			// the castle.
			var (scale, zoomTarget) = CalculateTargetZoomAndPan(GetNextBestTarget(mVolatile));
			var setupTarget = zoomTarget;
			this.hoveredTargetID = GetNextBestTarget(mVolatile);
			if (TmpMapSceneData.ComingFromTargetID != null)
			{
				setupTarget = CalculateTargetZoomAndPan(TmpMapSceneData.ComingFromTargetID).target;
				this.hoveredTargetID = TmpMapSceneData.ComingFromTargetID;
			}
			else if (showQuartermasterCutscene)
			{
				setupTarget = this.GetTargetCenterInMapCoordinates("castle");
			}

			SetZoomAndPan(scale, setupTarget);

			var (unlockPaltryTower, unlockGatheringTower) = GetTargetUnlockConfig(this.mVolatile);
			// The gathering tower flags differ only when it was unlocked during this visit (false
			// in mVolatile, true in mTarget), which triggers its reveal below.
			var (_, unlockGatheringTowerPlayer) = GetTargetUnlockConfig(this.mTarget);

			var lateInitActions = new List<IActionData>();

			var curtainTicks = 40;
			// The curtain opens first; the delay holds the sequence for the same tick count the
			// curtain uses, so later steps start on an open map.
			lateInitActions.Add(new SequenceAction
				(
					new TriggerSoundAction("curtainOpen"),
					new WrapperAction(context =>
					{
						var curtainTraversalPoint = Invariants.SizeScreen / 2f;
						GetNode<CurtainsNode>("%Curtains").SetTargetOpen(true, curtainTraversalPoint, curtainTicks, CurtainsNode.Mode.Shutter);
					}),
					new DelayAction(curtainTicks)
				));

			// Pans to the paltry tower, fades in its header, waits, then runs the same steps as a
			// click, so the map is left for that tower.
			if (showQuartermasterCutscene)
			{
				var paltryTowerNode = GetNode<Control>("%paltryTower");
				paltryTowerNode.GetNode<HeaderFancyNode>("Header").Visible = false;

				var (paltryTowerScale, paltryTowerTarget) = CalculateTargetZoomAndPan("paltryTower");
				lateInitActions.Add(new SequenceAction
				(
					new PanAndZoomAction(1.5f, scale, setupTarget, paltryTowerScale, paltryTowerTarget),
					new ShowTargetHeaderAction(1f, paltryTowerNode.GetNode<HeaderFancyNode>("Header")),
					new DelayAction(60),

					new SequenceAction(this.CreateEnterTargetActions("paltryTower"))
				));
			}

			if (unlockGatheringTowerPlayer != unlockGatheringTower)
			{
				var gatheringTowerNode = GetNode<Control>("%gatheringTower");
				gatheringTowerNode.GetNode<HeaderFancyNode>("Header").Visible = false;

				var (gatheringTowerScale, gatheringTowerTarget) = CalculateTargetZoomAndPan("gatheringTower");
				// The pan and the delayed header fade run side by side, and the hover moves to the
				// newly unlocked tower.
				lateInitActions.Add(new ParallelAction(
					new PanAndZoomAction(1.5f, scale, setupTarget, gatheringTowerScale, gatheringTowerTarget),
					new SequenceAction
					(
						new DelayAction(90),
						new ShowTargetHeaderAction(1f, gatheringTowerNode.GetNode<HeaderFancyNode>("Header"))
					),
					new WrapperAction(context =>
					{
						this.hoveredTargetID = "gatheringTower";
					})));
			}

			// The tower starts hidden and clipped, then grows upward from its bottom edge while
			// the screen shakes.
			if (showDarkTowerCutscene)
			{
				var darkTowerNode = GetNode<Control>("%darkTower");
				var originalPos = darkTowerNode.RectPosition;
				var originalSize = darkTowerNode.RectSize;
				float darkTowerEnterTime = 4f;
				darkTowerNode.Visible = false;
				darkTowerNode.GetNode<HeaderFancyNode>("Header").Visible = false;
				darkTowerNode.RectClipContent = true;
				var initialOffset = finalOffset;

				lateInitActions.Add(new SequenceAction(
                    new ParallelAction(
							ChooseHeroScene.CreateScreenshake(this, (shake) =>
						    {
							    // The shake is scaled into map units and added to the offset
							    // captured before the cutscene, so each frame replaces the
							    // previous shake instead of adding to it.
							    finalOffset = initialOffset + shake / finalScale / 3f;
						    }),
						new WrapperAction((context, payload) =>
					{
						// The payload is treated as the time returned by the previous
						// ActionResultContinue; the first call has none, so it reveals the node
						// and starts at zero.
						float time = 0;
						if (payload is float tme)
							time = tme;
						else
							darkTowerNode.Visible = true;
						if (time <= darkTowerEnterTime)
						{
							// At time 2 of 4, t is 0.5: the top moves down by half the height and
							// the size is half, so the bottom half shows and the bottom edge stays
							// fixed.
							var t = time / darkTowerEnterTime;
							darkTowerNode.RectPosition = new Vector2(originalPos.x, originalPos.y + originalSize.y * (1 - t));
							darkTowerNode.RectSize = new Vector2(originalSize.x, originalSize.y * t);
							return new ActionResultContinue(time + (1f / 60f));
						}

						darkTowerNode.RectClipContent = false;
						return ActionResultFinished.Simple;
					}),
						    new DelayAction(60)),
                    new ShowTargetHeaderAction(1f, darkTowerNode.GetNode<HeaderFancyNode>("Header")),
					new DelayAction(60),
                    new WrapperAction(context =>
					{
						// Reloads the save rather than using mTarget, so writes made since _Ready
						// are kept.
						var meta = MetaSaveSystem.LoadOrDefault();
						MetaSaveSystem.Save(meta.AddPlayedDarkTowerCutscene(meta.SelectedHero));
                    })));
			}
			else
			{
				// Without the cutscene, the tower and the darkness overlay show only once the
				// tower is unlocked and the king cutscene has been played.
				var showDarkTowerSpread = IsUnlocked(mTarget, "darkTower") && mTarget.PlayedKingDestoneCutscene(mTarget.SelectedHero);
				GetNode<Control>("%darkTower").Visible = GetNode<Control>("%DarknessSpread").Visible = showDarkTowerSpread;
			}

			var showTaxCollector = IsUnlocked(mTarget, "taxCollector");
			GetNode<Control>("%taxCollector").Visible = showTaxCollector;

			// All opening steps run as one sequence; while it runs, entering targets, dragging and
			// key panning are blocked.
			ActionService.AddAction(contexts.game, contexts.game, new SequenceAction(lateInitActions));

			GetNode<Button>("%BackButton").MarginTop = 20f + Invariants.TopSafeAreaMargin;
		}

		/// <summary>
		/// Only stores the values; _Process clamps them to the map and applies them on its next
		/// run.
		/// </summary>
		private static void SetZoomAndPan(float scale, Vector2 offset)
		{
			finalScale = scale;
			finalOffset = offset;
		}

		private void ClickOnTarget(InputEvent ie, W r)
		{
			// Only the left button counts; a release is a click if the pointer moved less than a
			// third of a card width since the press.
			if (ie is InputEventMouseButton evm && evm.ButtonIndex == 1)
			{
				if (evm.Pressed)
					pressCardPosition = evm.GlobalPosition;
				if (!evm.Pressed)
				{
					var releaseCardPosition = evm.GlobalPosition;
					if (pressCardPosition.DistanceTo(releaseCardPosition) < Invariants.CardSizeScreen.x / 3f)
					{
						string targetID = (string)r.r;
						TryToEnterTarget(targetID);
					}
				}
			}
		}

		private void ToMainMenu()
		{
			GetTree().ChangeScene("res://scenes/main_menu.tscn");
		}

		private void TryToEnterTarget(string targetID)
		{
			// Refuses while any action runs, including the opening sequence and an entry already
			// under way, so entries cannot stack.
			if (ActionService.AreActionsExecuting(contexts.game))
				return;

			// Unlock state is rechecked against a fresh load of the save.
			var meta = MetaSaveSystem.LoadOrDefault();

			if (!this.IsUnlocked(meta, targetID))
				return;

			O11YHelper.Breadcrumb(this, "Trying to enter target " + targetID + " from map scene, hero: " + meta.SelectedHero);

			ActionService.AddAction(contexts.game, contexts.game, new SequenceAction(this.CreateEnterTargetActions(targetID)));
		}

		/// <summary>
		/// Steps are produced lazily; the selection is saved first, so the next scene can read it.
		/// </summary>
		private IEnumerable<IActionData> CreateEnterTargetActions(string targetID)
		{
			int curtainTicks = 40;
			yield return new WrapperAction(
				context =>
				{
					var meta = MetaSaveSystem.LoadOrDefault();
					var newMeta = meta.SetSelectedTargetID(targetID);
					MetaSaveSystem.Save(newMeta);
				});
			yield return new TriggerSoundAction("curtainClose");
			yield return new WrapperAction(context =>
			{
				var shutterCenter = Invariants.SizeScreen / 2f;
				var target = GetNodeOrNull<Control>("%" + targetID);
				if (target != null)
					shutterCenter = target.RectGlobalPosition + target.RectSize * mapBG.RectScale / 2f;
				GetNode<CurtainsNode>("%Curtains").SetTargetOpen(false, shutterCenter, curtainTicks, CurtainsNode.Mode.Shutter);
			});
			yield return new DelayAction(curtainTicks);
			yield return new WrapperAction(context =>
			{
				// The castle, bestiary, arsenal and tax collector have their own scenes; every
				// other ID goes to the choose scene.
				if (targetID == "castle")
					GetTree().ChangeScene("res://scenes/choose_hero.tscn");
				else if (targetID == "bestiary")
					GetTree().ChangeScene("res://scenes/bestiary.tscn");
				else if (targetID == "arsenal")
					GetTree().ChangeScene("res://scenes/arsenal.tscn");
				else if (targetID == "taxCollector")
					GetTree().ChangeScene("res://scenes/tax_collector.tscn");
				else
					GetTree().ChangeScene("res://scenes/choose.tscn");
			});
		}

		private void MouseEntered(W r)
		{
			string targetID = (string)r.r;
			this.hoveredTargetID = targetID;
		}

		private void MouseExited(W r)
		{
			string targetID = (string)r.r;
			// Clears the hover only if it still belongs to this target, so a target entered before
			// the old one was exited keeps it.
			if (this.hoveredTargetID == targetID)
				this.hoveredTargetID = null;
		}

		private void InputOnNonTarget(InputEvent ie)
		{
			// A press starts a drag only when no action runs; any release, or a press during
			// actions, ends it.
			if (ie is InputEventMouseButton evm)
			{
				if (evm.Pressed && !ActionService.AreActionsExecuting(contexts.game))
				{
					dragging = true;
					draggingPos = evm.Position;
				}
				else
				{
					dragging = false;
				}
			}
			else if (ie is InputEventMouseMotion mvm)
			{
				if (dragging && !ActionService.AreActionsExecuting(contexts.game))
				{
					var diff = mvm.Position - draggingPos;
					// The screen delta is divided by scale and subtracted: at scale 4, moving the
					// pointer 40 px right lowers the offset by 10 map units, so the map follows
					// the pointer.
					finalOffset -= diff / finalScale;
					draggingPos = mvm.Position;
				}
			}
		}

		private Vector2 GetTargetCenterInMapCoordinates(string targetID)
		{
			// RectPosition is relative to the map node, so the result is in map coordinates; a
			// missing node gives zero.
			var target = GetNodeOrNull<Control>("%" + targetID);
			if (target == null)
				return Vector2.Zero;
			var pos = target.RectPosition;
			return pos + target.RectSize / 2f;
		}

		/// <summary>
		/// Returns the furthest-progressed unlocked destination, with the later towers only in the
		/// full version; an unlocked dark tower points at the castle until the king cutscene is
		/// played, and paltryTower is the fallback.
		/// </summary>
		private string GetNextBestTarget(MetaSaveStateV10 m)
		{
			if (UnlockUtils.IsFullVersion() && IsUnlocked(m, "darkTower"))
			{
				if (m.PlayedKingDestoneCutscene(m.SelectedHero))
					return "darkTower";
				else
					return "castle";
			}

			if (UnlockUtils.IsFullVersion() && IsUnlocked(m, "shiftingTower"))
				return "shiftingTower";
			if (UnlockUtils.IsFullVersion() && IsUnlocked(m, "desertTower"))
				return "desertTower";
			if (UnlockUtils.IsFullVersion() && IsUnlocked(m, "cemeteryTower"))
				return "cemeteryTower";
			if (IsUnlocked(m, "taxCollector"))
				return "taxCollector";
			if (IsUnlocked(m, "gatheringTower"))
				return "gatheringTower";
			return "paltryTower";
		}

		private IEnumerable<string> GetUnlockedTargets(MetaSaveStateV10 m)
		{
			return targets.Where(t => IsUnlocked(m, t));
		}

		private (float scale, Vector2 target) CalculateTargetZoomAndPan(string targetID)
		{
			var castlePosition = this.GetTargetCenterInMapCoordinates("castle");
			var container = this.GetTargetCenterInMapCoordinates(targetID);
			// The camera aims between the castle and the target, 80% toward the target in portrait
			// mode and halfway otherwise.
			var weight = Invariants.PortraitMode ? 0.8f : 0.5f;
			var targetMix = castlePosition.LinearInterpolate(container, weight);
			// Scale ignores the target; with PixelartScale 3 it is round(3.9) = 4.
			return (scale: Mathf.RoundToInt(Invariants.PixelartScale * 1.3f), target: targetMix);
		}

		private bool IsUnlocked(MetaSaveStateV10 m, string targetID)
		{
			// The castle is always unlocked; bestiary and arsenal follow meta progression for the
			// selected hero.
			if (targetID == "castle")
				return true;
			if (targetID == "bestiary")
				return MetaProgressionService.IsBestiaryUnlocked(m, m.SelectedHero);
			if (targetID == "arsenal")
				return MetaProgressionService.IsArsenalUnlocked(m, m.SelectedHero);
			if (targetID == "taxCollector")
			{
				// The tax collector needs the IAP app type, gatheringTower beaten for the selected
				// hero (IsBeat with 0), and the unlock item not yet bought.
				if (UnlockUtils.GetAppType() != AppType.IAP)
					return false;
				if (!m.IsBeat(m.SelectedHero, "gatheringTower", 0))
					return false;
				if (IAPManager.HasBought(IAPManager.UnlockItemID))
					return false;
				return true;
			}
			// These four towers stay locked outside the full version, whatever the progression
			// says.
			if (targetID == "desertTower" && !UnlockUtils.IsFullVersion())
				return false;
			if (targetID == "cemeteryTower" && !UnlockUtils.IsFullVersion())
				return false;
			if (targetID == "shiftingTower" && !UnlockUtils.IsFullVersion())
				return false;
			if (targetID == "darkTower" && !UnlockUtils.IsFullVersion())
				return false;

			return MetaProgressionService.IsEmbarkTargetUnlocked(m, m.SelectedHero, targetID);
		}

		public override void _Process(float delta)
		{
			// Systems run first, so a pan/zoom action has set the camera before it is clamped and
			// applied below.
			this.systems.Execute();
			this.systems.Cleanup();

			var highlightedTargets = CalculateHighlightedTargets(this.mTarget);

			foreach (var targetID in targets)
			{
				var target = GetNode<Control>("%" + targetID);
				var aura = target.GetNodeOrNull<CPUParticles2D>("Target/AuraParticles");
				if (aura != null)
					target.GetNode<CPUParticles2D>("Target/AuraParticles").Emitting = highlightedTargets.Contains(targetID) && !ActionService.AreActionsExecuting(contexts.game);

				if (targetID != "castle" && targetID != "bestiary" && targetID != "arsenal" && targetID != "taxCollectpr")
				{
					// A flag per hero with this embark target shows only for the selected,
					// unlocked hero who has beaten the target.
					foreach (var hero in ChooseScene.AllHeroClasses.Where(hero => CardStuff.Utils.EmbarkTarget.HasEmbarkTarget(hero, targetID)).ToArray())
					{
						var flag = target.GetNodeOrNull<Control>("Target/Flag_" + hero);
						if (flag != null)
							flag.Visible = mTarget.SelectedHero == hero && mTarget.IsBeat(hero, targetID, 0) && MetaProgressionService.IsHeroUnlocked(mTarget, hero);
					}
				}

				var isUnlocked = IsUnlocked(this.mTarget, targetID);
				// Locked targets ignore the mouse, so they get no hover or clicks.
				target.MouseFilter = isUnlocked ? Control.MouseFilterEnum.Stop : Control.MouseFilterEnum.Ignore;
			}

			if (!ActionService.AreActionsExecuting(contexts.game))
			{
				if (Input.GetLastMouseSpeed().LengthSquared() > 0.01f)
					this.mouseActive = true;

				var directionalKeyPress = false;
				// Left/right and up/down are each exclusive, but one of each can combine into
				// diagonal panning of 150 map units per second.
				if (Input.IsActionPressed("ui_left"))
				{
					finalOffset += new Vector2(-150, 0) * delta;
					directionalKeyPress = true;
					this.mouseActive = false;
				}
				else if (Input.IsActionPressed("ui_right"))
				{
					finalOffset += new Vector2(150, 0) * delta;
					directionalKeyPress = true;
					this.mouseActive = false;
				}

				if (Input.IsActionPressed("ui_up"))
				{
					finalOffset += new Vector2(0, -150) * delta;
					directionalKeyPress = true;
					this.mouseActive = false;
				}
				else if (Input.IsActionPressed("ui_down"))
				{
					finalOffset += new Vector2(0, 150) * delta;
					directionalKeyPress = true;
					this.mouseActive = false;
				}

				if (this.mouseActive && !directionalKeyPress && !dragging)
				{
					// The camera scrolls while the pointer is within 30 px of a viewport edge.
					var MARGIN = 30;
					var mousePosition = GetViewport().GetMousePosition();
					if (mousePosition.x < MARGIN)
						finalOffset += new Vector2(-150, 0) * delta;
					if (mousePosition.y < MARGIN)
						finalOffset += new Vector2(0, -150) * delta;
					if (mousePosition.x > GetViewportRect().Size.x - MARGIN)
						finalOffset += new Vector2(150, 0) * delta;
					if (mousePosition.y > GetViewportRect().Size.y - MARGIN)
						finalOffset += new Vector2(0, 150) * delta;
				}

				if (directionalKeyPress)
				{
					// After key panning, the hover moves to the unlocked target whose center is
					// closest to the view center; ties go to the earliest in targets, and since
					// the castle is always unlocked, the candidate list is never empty.
					var closestTarget = MoreLinq.MoreEnumerable.MinBy(targets.Where(targetID => IsUnlocked(this.mTarget, targetID)), targetID =>
					{
						var target = GetNode<Control>("%" + targetID);
						var targetCenter = target.RectPosition + target.RectSize / 2f;
						var currentCenter = finalOffset;
						return targetCenter.DistanceSquaredTo(currentCenter);
					}).FirstOrDefault();
					if (closestTarget != null)
						hoveredTargetID = closestTarget;
				}

				foreach (var targetID in targets)
				{
					var target = GetNode<Control>("%" + targetID);
					var hover = hoveredTargetID == targetID && IsUnlocked(this.mTarget, hoveredTargetID);
					target.GetNode<Control>("Target/UISelectionHover").Visible = hover;
				}
			}

			foreach (var targetID in targets)
			{
				var target = GetNode<Control>("%" + targetID);
				// Centers the header horizontally over Target, with its bottom edge 3 px below
				// Target's top.
				target.GetNode<HeaderFancyNode>("Header").RectPosition =
					new Vector2(0, 3) + target.GetNode<Control>("Target").RectPosition * new Vector2(1, 1)
					+ target.GetNode<Control>("Target").RectSize * new Vector2(0.5f, 0)
					- target.GetNode<HeaderFancyNode>("Header").RectSize * new Vector2(0.5f, 1);
			}

			// Lock and head icons apply to every target except the castle, dark tower and tax
			// collector.
			foreach (var targetID in targets.Where(targetID => targetID != "castle" && targetID != "darkTower" && targetID != "taxCollector"))
			{
				var target = GetNode<Control>("%" + targetID);
				var isUnlocked = IsUnlocked(this.mTarget, targetID);
				var head = target.GetNodeOrNull<Control>("Target/Head");
				if (head != null)
					head.Visible = isUnlocked;
				target.GetNode<Control>("Target/Lock").Visible = !isUnlocked;
			}

			var MARGIN_X = Invariants.PortraitMode ? 0 : 0;
			var MARGIN_Y = Invariants.PortraitMode ? 0 : 0;

			// Camera here is the view's top-left in scaled texture pixels; it must stay between 0
			// and the scaled texture size minus the screen, and an axis smaller than the screen is
			// centered instead.
			var lowerBoundX = 0 - MARGIN_X * finalScale;
			var lowerBoundY = 0 - MARGIN_Y * finalScale;
			var upperBoundX = mapBG.RectSize.x * finalScale - Invariants.SizeScreen.x + MARGIN_X * finalScale;
			var upperBoundY = mapBG.RectSize.y * finalScale - Invariants.SizeScreen.y + MARGIN_Y * finalScale;
			var cameraCenterInTextureCoordinates = finalOffset * finalScale - Invariants.SizeScreen / 2;
			float cameraX, cameraY;
			if (lowerBoundX > upperBoundX)
			{
				cameraX = (lowerBoundX + upperBoundX) / 2;
			}
			else
			{
				cameraX = Mathf.Clamp(cameraCenterInTextureCoordinates.x, lowerBoundX, upperBoundX);
			}

			if (lowerBoundY > upperBoundY)
			{
				cameraY = (lowerBoundY + upperBoundY) / 2;
			}
			else
			{
				cameraY = Mathf.Clamp(cameraCenterInTextureCoordinates.y, lowerBoundY, upperBoundY);
			}

			// Example: texture width 400 at scale 4 is 1600, screen width 1280, offset 100; the
			// camera is 400 - 640 = -240, clamped to 0, so finalOffset becomes 640 / 4 = 160.
			cameraCenterInTextureCoordinates = new Vector2(cameraX, cameraY);

			// Writing the clamped value back stops drags and keys from piling up offset beyond the
			// edges.
			finalOffset = (cameraCenterInTextureCoordinates + Invariants.SizeScreen / 2) / finalScale;
			mapBG.RectScale = Vector2.One * finalScale;
			mapBG.RectGlobalPosition = -cameraCenterInTextureCoordinates;
		}

		public override void _Notification(int what)
		{
			// The platform back request goes to the main menu, like ui_cancel.
			if (what == MainLoop.NotificationWmGoBackRequest)
			{
				ToMainMenu();
			}
		}

		public override void _Input(InputEvent @event)
		{
			if (@event.IsActionReleased("ui_cancel"))
			{
				AcceptEvent();
				ToMainMenu();
			}
			else if (@event.IsActionReleased("ui_accept") || @event.IsActionReleased("ui_inspect"))
			{
				AcceptEvent();
				// TryToEnterTarget still checks the lock and running actions.
				if (this.hoveredTargetID != null)
					TryToEnterTarget(hoveredTargetID);
			}

			// In debug builds only, F5 reloads the scene and F12 saves a screenshot, and a failed
			// save is ignored.
			if (OS.IsDebugBuild())
			{
				if (@event is InputEventKey k && !k.Pressed)
				{
					if (k.Scancode == (uint)Godot.KeyList.F5)
						GetTree().ReloadCurrentScene();
					if (k.Scancode == (uint)Godot.KeyList.F12)
					{
						try
						{
							ScreenshotUtils.Save(this, true);
						}
						catch (global::System.Exception)
						{
						}
					}
				}
			}
		}

		/// <summary>
		/// Moves the camera from a start scale/offset to a target one with eased interpolation;
		/// each Act call advances 1/60 s, so 1.5 s takes about 90 calls, and time counts down
		/// inside the instance.
		/// </summary>
		class PanAndZoomAction : IActionData
		{
			private readonly float startScale;
			private readonly Vector2 startOffset;
			private readonly float targetScale;
			private readonly Vector2 targetOffset;
			private float time;
			private readonly float baseTime;

			public PanAndZoomAction(float time, float startScale, Vector2 startOffset, float targetScale, Vector2 targetOffset)
			{
				this.time = this.baseTime = time;
				this.startScale = startScale;
				this.startOffset = startOffset;
				this.targetScale = targetScale;
				this.targetOffset = targetOffset;
			}

			public IActionResult Act(ActionExecutionContext context, object payload)
			{
				time -= 1f / 60f;
				// Grows from 0 to 1 as time runs out; the Max keeps it from passing 1 on the final
				// call.
				var timeNormalized = 1f - Mathf.Max(0, time / baseTime);
				var t2 = EasingFunction.EaseInOutQuad(0, 1, timeNormalized);
				MapScene.SetZoomAndPan(
					Mathf.RangeLerp(t2, 0, 1, startScale, targetScale),
					startOffset.LinearInterpolate(targetOffset, t2));

				if (time <= 0)
				{
					// The last call snaps to the exact target values, whatever easing rounding
					// leaves.
					MapScene.SetZoomAndPan(targetScale, targetOffset);
					return ActionResultFinished.Simple;
				}

				return ActionResultContinue.Simple;
			}
		}

		/// <summary>
		/// Fades a header from transparent to opaque over the given seconds at 1/60 s per call; the
		/// first call makes it visible.
		/// </summary>
		class ShowTargetHeaderAction : IActionData
		{
			private float time;
			private float baseTime;
			private readonly HeaderFancyNode header;

			public ShowTargetHeaderAction(float time, HeaderFancyNode header)
			{
				this.time = this.baseTime = time;
				this.header = header;
			}

			public IActionResult Act(ActionExecutionContext context, object payload)
			{
				time -= 1f / 60f;
				var timeNormalized = 1f - Mathf.Max(0, time / baseTime);
				header.Visible = true;
				var t = Mathf.Clamp(EasingFunction.EaseInOutQuad(0, 1, timeNormalized), 0, 1);
				header.Modulate = new Color(1, 1, 1, t);
				if (time <= 0)
				{
					header.Modulate = Colors.White;
					return ActionResultFinished.Simple;
				}

				return ActionResultContinue.Simple;
			}
		}

		/// <summary>
		/// Produced lazily, so each Contains in _Process re-enumerates it: unbeaten unlocked
		/// towers, the tax collector whenever unlocked, and for an unbeaten dark tower either
		/// itself or, before the king cutscene, the castle.
		/// </summary>
		private IEnumerable<string> CalculateHighlightedTargets(MetaSaveStateV10 m)
		{
			if (!m.IsBeat(m.SelectedHero, "gatheringTower", 0) && this.IsUnlocked(m, "gatheringTower"))
				yield return "gatheringTower";
			if (!m.IsBeat(m.SelectedHero, "paltryTower", 0) && this.IsUnlocked(m, "paltryTower"))
				yield return "paltryTower";
			if (!m.IsBeat(m.SelectedHero, "cemeteryTower", 0) && this.IsUnlocked(m, "cemeteryTower"))
				yield return "cemeteryTower";
			if (!m.IsBeat(m.SelectedHero, "desertTower", 0) && this.IsUnlocked(m, "desertTower"))
				yield return "desertTower";
			if (!m.IsBeat(m.SelectedHero, "shiftingTower", 0) && this.IsUnlocked(m, "shiftingTower"))
				yield return "shiftingTower";
			if (this.IsUnlocked(m, "taxCollector"))
				yield return "taxCollector";
			if (!m.IsBeat(m.SelectedHero, "darkTower", 0) && this.IsUnlocked(m, "darkTower"))
			{
				if (m.PlayedKingDestoneCutscene(m.SelectedHero))
					yield return "darkTower";
				else
					yield return "castle";
			}
		}

		/// <summary>
		/// Returns the unlock flags for the paltry and gathering towers as a pair, so two save
		/// states can be compared.
		/// </summary>
		private (bool unlockPlatryTower, bool unlockGatheringTower) GetTargetUnlockConfig(MetaSaveStateV10 m)
		{
			var a = this.IsUnlocked(m, "paltryTower");
			var b = this.IsUnlocked(m, "gatheringTower");
			return (a, b);
		}

		public override void _ExitTree()
		{
			// Runs when the node leaves the tree, for example on ChangeScene, and tears down the
			// systems built in _Ready.
			MyContextsExtensions.TeardownContextAndSystems(this.systems);
		}
	}
}
