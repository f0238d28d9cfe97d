/*
 * Draws one board tile as a Godot control linked to a board-location entity and centred on that
 * entity's position. _Process does nothing until Link sets the entity and context. After that, it
 * caches the four neighbours and re-lays out when Invariants.Hash changes. It then passes
 * reachability and teleport flags to the background node and adds or removes the hover, pick and
 * queued overlays. OnAnimationTrigger spawns particle scenes for effect IDs, flashes red on
 * heroHurt and adds a selection animation on uiPick. Link writes to bg, so it needs _Ready to have
 * run first.
 */
using Godot;
using System.Linq;
using System;
using Base.Board;
using Base.Utils;
using CardStuff.Nodes;

public class BoardLocationNode : Godot.Control, ILinkable, IAnimationTriggerListener {
  GameEntity entity;
  GameContext context;

  CardStuff.Nodes.BoardLocationBGNode bg;
  UISelectionHoverNode UISelectionHover;
  UISelectionPickNode UISelectionPick;
  UISelectionQueuedNode UISelectionQueued;

  public override void _Ready() {
    this.bg = GetNode<CardStuff.Nodes.BoardLocationBGNode>("%BG");
  }

  /// <summary>
  /// Compares with the linked entity's location and therefore needs a linked entity.
  /// </summary>
  bool cog(BoardLocation l) {
    return l == this.entity.boardLocation.location;
  }

  GameEntity[] neighbors = null;

  int invariantHash = 0;

  public override void _Process(float delta) {
    if (this.entity == null || this.context == null) { return; }
    // Neighbors are looked up once and kept. A missing neighbor at the board edge is replaced by
    // this tile itself, so the array always has four entries in North, East, South, West order.
    if (this.neighbors == null) {
      // A neighbour that does not exist resolves to this tile, so an edge side reports the tile's
      // own reachability.
      this.neighbors = new[] {
        this.context._GetBoardLocationEntity(this.entity.boardLocation.location + BoardDirection.North) as GameEntity ?? this.entity,
        this.context._GetBoardLocationEntity(this.entity.boardLocation.location + BoardDirection.East) as GameEntity ?? this.entity,
        this.context._GetBoardLocationEntity(this.entity.boardLocation.location + BoardDirection.South) as GameEntity ?? this.entity,
        this.context._GetBoardLocationEntity(this.entity.boardLocation.location + BoardDirection.West) as GameEntity ?? this.entity,
      };
    }

    if (this.invariantHash != Invariants.Hash) {
      this.RectSize = Invariants.CardSizeScreen + Invariants.CardMarginScreen;
      // The size is a card plus its margin, and subtracting half of it centres the tile on the
      // entity position.
      this.RectPosition = this.entity.position.value - this.RectSize / 2;
      this.invariantHash = Invariants.Hash;
    }

    // Reachability is shown only while a hero exists and is face up; otherwise every flag is
    // false.
    if (this.context.heroEntity != null && this.context.heroEntity.isCardFlipped) {
      this.bg.targetIsReachable = this.entity.hasReachableVia;
      this.bg.targetReachableNeighbors = this.neighbors.Select(n => n != null && n.hasReachableVia).ToArray();
    } else {
      this.bg.targetIsReachable = false;
      this.bg.targetReachableNeighbors = new[] { false, false, false, false };
    }

    if (this.entity.isTeleportableLocation) {
      this.bg.showIndicator = true;
    } else {
      this.bg.showIndicator = false;
    }

    const bool ENABLE_MOUSE_INTERACTIONS = true;
    if (ENABLE_MOUSE_INTERACTIONS) {
      bool hoverPresent = false;
      // Hover is never shown on mobile.
      if (!Invariants.IsMobile() && this.entity.isUIMouseHovered) {
        hoverPresent = true;
      }
      // The overlay's z index is set to 10 only when this call returns true.
      if (this.MemoizedAddRemoveNode(this, ref this.UISelectionHover, hoverPresent, "ui_selection_hover")) {
        Godot.VisualServer.CanvasItemSetZIndex(this.UISelectionHover.GetCanvasItem(), 10);
      }
      if (this.UISelectionHover != null) {
        // Greyed when the tile is neither reachable, a spell target nor a teleport location.
        this.UISelectionHover.SetGreyedOut(!this.entity.hasReachableVia && !this.entity.isSpellInteractable && !this.entity.isTeleportableLocation);
        if (this.entity.isSpellInteractable || this.entity.isTeleportableLocation) {
          this.UISelectionHover.SetCenter("cast");
        } else {
          this.UISelectionHover.SetCenter(null);
        }
      }


      bool pickPresent = this.entity.isCurrentUIAction;
      if (this.MemoizedAddRemoveNode(this, ref this.UISelectionPick, pickPresent, "ui_selection_pick")) {
        Godot.VisualServer.CanvasItemSetZIndex(this.UISelectionPick.GetCanvasItem(), 10);
      }

      var queueNumVisible = 0;
      if (this.context.uIActionQueueEntity != null) {
        // Counts every queue entry equal to this location, so a location queued twice shows 2.
        queueNumVisible = this.context.uIActionQueueEntity.uIActionQueue.queue.Where(l => l == this.entity.boardLocation.location).Count();
      }
      if (this.MemoizedAddRemoveNode(this, ref this.UISelectionQueued, queueNumVisible > 0, "ui_selection_queued")) {
        Godot.VisualServer.CanvasItemSetZIndex(this.UISelectionQueued.GetCanvasItem(), 10);
      }
      if (this.UISelectionQueued != null) {
        this.UISelectionQueued.SetNumVisible(queueNumVisible);
      }

    }

  }

  public void Link(GameEntity entity, GameContext context) {
    this.entity = entity;
    this.context = context;
    this.entity.AddAnimationTriggerListener(this);

    this.bg.type = this.entity.boardLocationEntity.type;
    // The sort-index parity gives the background a checkerboard pattern, and the location hash
    // seeds it.
    this.bg.isEven = this.entity.boardLocation.location.GetSortIndex() % 2 == 0;
    this.bg.seed = this.entity.boardLocation.location.GetHashCode();
  }

  /// <summary>
  /// After this, _Process returns at its first check until the tile is linked again.
  /// </summary>
  public GameEntity Unlink() {
    var currentEntity = this.entity;
    this.entity.RemoveAnimationTriggerListener(this);
    this.entity = null;
    this.context = null;
    return currentEntity;
  }

  public void OnAnimationTrigger(GameEntity entity, System.Collections.Generic.ISet<AnimationTrigger> triggers) {
    foreach (var t in triggers) {
      if (t.AnimationID == "burn") {
        // Each effect loads its scene, adds it as a child at the tile centre and restarts it, with
        // z index 7 under the overlays at 10. Burn and holy sit lower by a fifth of the card
        // height.
        CPUParticles2D instance = ResourceLoader.Load<PackedScene>("res://scenes/particles_burn.tscn").Instance<CPUParticles2D>();
        this.AddChild(instance);
        instance.Position = (Invariants.CardSizeScreen + Invariants.CardMarginScreen) / 2 + new Vector2(0, (Invariants.CardSizeScreen.y) / 5);
        instance.EmissionShape = CPUParticles2D.EmissionShapeEnum.Point;
        instance.ScaleAmount = Invariants.PixelartScale * 2;
        instance.Restart();
        Godot.VisualServer.CanvasItemSetZIndex(instance.GetCanvasItem(), 7);
      } else if (t.AnimationID == "holy") {
        CPUParticles2D instance = ResourceLoader.Load<PackedScene>("res://scenes/particles_holy.tscn").Instance<CPUParticles2D>();
        this.AddChild(instance);
        instance.Position = (Invariants.CardSizeScreen + Invariants.CardMarginScreen) / 2 + new Vector2(0, (Invariants.CardSizeScreen.y) / 5);
        instance.EmissionShape = CPUParticles2D.EmissionShapeEnum.Point;
        instance.ScaleAmount = Invariants.PixelartScale * 2;
        instance.Restart();
        Godot.VisualServer.CanvasItemSetZIndex(instance.GetCanvasItem(), 7);
      } else if (t.AnimationID == "lightning") {
        CPUParticles2D instance = ResourceLoader.Load<PackedScene>("res://scenes/particles_lightning.tscn").Instance<CPUParticles2D>();
        this.AddChild(instance);
        instance.Position = (Invariants.CardSizeScreen + Invariants.CardMarginScreen) / 2;
        instance.EmissionShape = CPUParticles2D.EmissionShapeEnum.Point;
        instance.ScaleAmount = Invariants.PixelartScale * 2;
        instance.Restart();
        Godot.VisualServer.CanvasItemSetZIndex(instance.GetCanvasItem(), 7);
      } else if (t.AnimationID == "poison") {
        CPUParticles2D instance = ResourceLoader.Load<PackedScene>("res://scenes/particles_poison.tscn").Instance<CPUParticles2D>();
        this.AddChild(instance);
        instance.Position = (Invariants.CardSizeScreen + Invariants.CardMarginScreen) / 2;
        instance.EmissionShape = CPUParticles2D.EmissionShapeEnum.Point;
        instance.ScaleAmount = Invariants.PixelartScale * 2;
        instance.Restart();
        Godot.VisualServer.CanvasItemSetZIndex(instance.GetCanvasItem(), 7);
      } else if (t.AnimationID == "stealth") {
        CPUParticles2D instance = ResourceLoader.Load<PackedScene>("res://scenes/particles_stealth.tscn").Instance<CPUParticles2D>();
        this.AddChild(instance);
        instance.Position = (Invariants.CardSizeScreen + Invariants.CardMarginScreen) / 2;
        instance.EmissionShape = CPUParticles2D.EmissionShapeEnum.Point;
        instance.ScaleAmount = Invariants.PixelartScale * 2;
        instance.Restart();
        Godot.VisualServer.CanvasItemSetZIndex(instance.GetCanvasItem(), 7);
      } else if (t.AnimationID == "lightningSource") {
        CPUParticles2D instance = ResourceLoader.Load<PackedScene>("res://scenes/particles_lightning_source.tscn").Instance<CPUParticles2D>();
        this.AddChild(instance);
        instance.Position = (Invariants.CardSizeScreen + Invariants.CardMarginScreen) / 2;
        instance.EmissionShape = CPUParticles2D.EmissionShapeEnum.Point;
        instance.ScaleAmount = Invariants.PixelartScale * 2;
        instance.Restart();
        Godot.VisualServer.CanvasItemSetZIndex(instance.GetCanvasItem(), 7);
      } else if (t.AnimationID == "meleeAttack") {
        // The direction parameter is treated as radians and converted to degrees for Angle.
        var dir = (float)t.Parameters["direction"];
        CPUParticles2D instance = ResourceLoader.Load<PackedScene>("res://scenes/particles_melee_attack.tscn").Instance<CPUParticles2D>();
        this.AddChild(instance);
        instance.Position = (Invariants.CardSizeScreen + Invariants.CardMarginScreen) / 2;
        instance.EmissionShape = CPUParticles2D.EmissionShapeEnum.Point;
        instance.ScaleAmount = Invariants.PixelartScale * 2;
        instance.Angle = dir * 180 / Mathf.Pi;
        instance.Restart();
        Godot.VisualServer.CanvasItemSetZIndex(instance.GetCanvasItem(), 7);
      } else if (t.AnimationID == "heroHurt") {
        this.bg.TriggerRedFlash();
      } else if (t.AnimationID == "uiPick") {
        try {

          // The reference is local, so each uiPick passes null and no field overlay is affected.
          // Any exception while adding the animation is discarded.
          CardStuff.Nodes.UISelectionAnimationNode UISelectionAnimation = null;
          var gotUISelectionAnimationPresent = this.MemoizedAddRemoveNode(this, ref UISelectionAnimation, true, "ui_selection_animation");
          if (gotUISelectionAnimationPresent) {
            Godot.VisualServer.CanvasItemSetZIndex(UISelectionAnimation.GetCanvasItem(), 10);
          }
        } catch (Exception) { }
      }
    }
  }
}
