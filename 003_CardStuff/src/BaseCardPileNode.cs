/*
 * Displays one card pile as a Godot control: a nine-patch background with up to three stacked card
 * backs drawn in _Draw, count indicators for ordinary cards, potions and sins, and a preview card
 * when a hovered card's cantrip would draw from this pile. Link subscribes it to a game entity,
 * which then delivers the pile contents through OnCardsInPile and shuffle events through
 * OnAnimationTrigger. Those callbacks set the timestamps and counters that _Process turns into a
 * scale pulse and a rotation wiggle. _Process also re-runs Resize for two frames whenever the
 * layout hash or the number of resolved cards changes.
 */
using Base.Board;
using Base.Utils;
using CardStuff.Utils;
using System;
using System.Linq;
using Core.Card;
using CardStuff.Nodes;

public class BaseCardPileNode : Godot.Control, ILinkable, IGameCardsInPileListener, IAnimationTriggerListener {
  protected GameEntity entity;
  DefaultIndicatorNode indicator;
  DefaultIndicatorNode indicatorPotions;
  DefaultIndicatorNode indicatorSins;
  CardNode shownCardNode;
  Godot.Control topCardWrapperNode;

  Godot.AtlasTexture bgTexture;
  Godot.AtlasTexture cardBGTexture;
  Godot.AtlasTexture whiteTexture;

  /// <summary>
  /// Seconds accumulated in _Process; lastScaleTrigger is compared against this clock.
  /// </summary>
  float time = 0;

  /// <summary>
  /// Starts at -1 so the first OnCardsInPile always counts as a change, even for an empty pile, and
  /// fills the indicators.
  /// </summary>
  int latestNumCards = -1;

  /// <summary>
  /// Far in the past, so time minus this exceeds the 0.6 second pulse window and no pulse plays at
  /// startup.
  /// </summary>
  float lastScaleTrigger = -999f;

  /// <summary>
  /// Read once in _Ready; changing it later does not show or hide the label.
  /// </summary>
  [Godot.Export]
  public bool HideLabel = false;

  Godot.PackedScene floatingTextScene;

  public override void _Ready() {
    this.bgTexture = (Godot.AtlasTexture)Godot.ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardPileBG.tres");
    this.cardBGTexture = (Godot.AtlasTexture)Godot.ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardBGBorderBack.tres");
    this.whiteTexture = (Godot.AtlasTexture)Godot.ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/white.tres");

    this.floatingTextScene = (Godot.PackedScene)Godot.ResourceLoader.Load("res://scenes/floating_text.tscn");

    this.indicator = GetNode<DefaultIndicatorNode>("%Indicator");
    // The potions and sins indicators are optional in the scene, and every later use checks them
    // for null.
    this.indicatorPotions = GetNodeOrNull<DefaultIndicatorNode>("%IndicatorPotions");
    this.indicatorSins = GetNodeOrNull<DefaultIndicatorNode>("%IndicatorSins");
    this.shownCardNode = GetNode<CardNode>("%ShownCard");
    this.topCardWrapperNode = GetNode<Godot.Control>("%ShownCardWrapper");

    // Must follow the GetNode calls above, because Resize writes margins on the indicators, the
    // shown card and its wrapper.
    this.Resize();

    GetNode<Godot.Control>("%InputCatcher").Connect("mouse_entered", this, "MouseEntered");
    GetNode<Godot.Control>("%InputCatcher").Connect("mouse_exited", this, "MouseExited");

    ((Godot.Control)GetNode<Godot.Control>("%Label")).Visible = !this.HideLabel;

    // The preview card is placed by this node's layout rather than its entity, is always face up
    // and ignores animation triggers.
    shownCardNode.PositionControlledByEntity = false;
    shownCardNode.ForceFlippedUp = true;
    shownCardNode.ScaleControlledByEntity = false;
    shownCardNode.ForceDisableAnimationTriggers = true;
    shownCardNode.ForceInteractibleGlow = false;
  }

  /// <summary>
  /// Remaining wiggle time in seconds; a shuffle sets it to 1 and _Process counts it down.
  /// </summary>
  protected float wiggle = 0;
  /// <summary>
  /// Selects the indicator side and the card-back colour, and the cantrip preview only runs while
  /// it is true.
  /// </summary>
  protected bool indicatorLeftAligned = true;

  /// <summary>
  /// Resolved entities of the pile, empty until the first OnCardsInPile.
  /// </summary>
  IGameOrSimEntity[] cardEntities = new IGameOrSimEntity[] {};

  public override void _Process(float delta) {
    time += delta;
    if (this.wiggle > 0) {
      this.wiggle -= delta;
    }
    float targetWiggle = 0;
    if (this.wiggle > 0) {
      // Frequency and amplitude both shrink with the remaining time, and (cos + 1) / 2 lies in
      // 0..1, so the rotation stays between 0 and the amplitude in degrees and settles at 0.
      var wigglePower = EasingFunction.EaseInCubic(0.0f, 1.0f, this.wiggle) * 20;
      var wiggleAmplitude = EasingFunction.EaseInCubic(0.0f, 1.0f, this.wiggle) * 15;
      targetWiggle = ((Godot.Mathf.Cos((this.wiggle) * wigglePower) + 1) / 2.0f) * wiggleAmplitude;
    }
    this.RectRotation = targetWiggle;

    var scaleTriggerDiff = time - lastScaleTrigger;
    var scaleTriggerDur = 0.6f;
    // With EaseInQuad(0, 1, v) = v squared, the scale is 1.3 at the trigger; 0.3 s later v = 0.5
    // and the scale is 1.075. At 0.6 s it returns to 1.
    if (scaleTriggerDiff <= scaleTriggerDur) {
      var diffPercent = scaleTriggerDiff / scaleTriggerDur;
      var scaleAmount = 1f + EasingFunction.EaseInQuad(0.0f, 1.0f, 1.0f - diffPercent)*0.3f;
      this.RectScale = new Godot.Vector2(scaleAmount, scaleAmount);
    } else {
      this.RectScale = new Godot.Vector2(1f, 1f);
    }


    bool draw = false;
    // The preview needs a non-empty pile, a hovered face-up card, and no actions executing.
    if (indicatorLeftAligned && this.cardEntities.Length > 0 && Contexts.sharedInstance.game.isUIMouseHovered) {
      var mouseEntity = Contexts.sharedInstance.game.uIMouseHoveredEntity;
      if (mouseEntity != null && mouseEntity.hasCard && mouseEntity.isCardFlipped && !ActionService.AreActionsExecuting(Contexts.sharedInstance.game)) {
        // The hero's top spell is tried first. When the hovered entity can take a spell and that
        // spell has an active CastSpell cantrip, the first pile card passing its draw filter is
        // picked. spellCantripFound then skips the hovered card's own cantrip even when no pile
        // card matched.
        var availableSpell = Core.Service.CombatService.GetTopHeroSpell(Contexts.sharedInstance.game, true);
        IGameOrSimEntity cantrippableEntity = null;
        bool spellCantripFound = false;
        if (
            mouseEntity.isSpellInteractable
            && availableSpell != null
        ) {
          var spellCard = CardStuff.Card.CardRepository.GenerateCardBehaviorFromData(availableSpell.card.data);
          var spellBehavior = spellCard as Core.Card.ICantrippingCardBehavior;
          if (spellBehavior != null && spellBehavior.IsCantripActive() && spellBehavior.GetCantripTrigger() == Core.Card.ICantrippingCardBehavior.CantripTrigger.CastSpell) {
            cantrippableEntity = this.cardEntities.FirstOrDefault(entity => {
              return spellBehavior.ApplyDrawFilter(entity);
            });
            spellCantripFound = true;
          }
        }
        // Otherwise the hovered card's own Interact cantrip chooses the first pile card its draw
        // filter accepts.
        if (!spellCantripFound) {
          var mouseEntityCard = CardStuff.Card.CardRepository.GenerateCardBehaviorFromData(mouseEntity.card.data);
          var mouseEntityCantrip = mouseEntityCard as Core.Card.ICantrippingCardBehavior;
          if (mouseEntityCantrip != null && mouseEntityCantrip.IsCantripActive() && mouseEntityCantrip.GetCantripTrigger() == Core.Card.ICantrippingCardBehavior.CantripTrigger.Interact) {
            cantrippableEntity = this.cardEntities.FirstOrDefault(entity => {
              return mouseEntityCantrip.ApplyDrawFilter(entity);
            });
          }
        }
        var showCantripEntity = cantrippableEntity as GameEntity;
        if (showCantripEntity != null && showCantripEntity != null) {
          draw = true;
          // The preview is relinked only when the target changes, not on every frame.
          if (shownCardNode.Entity != cantrippableEntity) {
            shownCardNode.Unlink();
            shownCardNode.Link(showCantripEntity, Contexts.sharedInstance.game);
          }
        }
      }
    }
    // The hover wiggle is started only on the frame the preview becomes visible.
    if ((!this.topCardWrapperNode.Visible) && draw) {
      this.shownCardNode.ForceHoverWiggle(1.5f);
    }
    if (this.topCardWrapperNode.Visible != draw) {
      this.topCardWrapperNode.Visible = draw;

      // While the preview is shown, the indicators get z index 1; they return to 0 when it hides.
      var depth = draw ? 1 : 0;

      Godot.VisualServer.CanvasItemSetZIndex(this.indicator.GetCanvasItem(), (int)depth);
      if (this.indicatorPotions != null) {
        Godot.VisualServer.CanvasItemSetZIndex(this.indicatorPotions.GetCanvasItem(), (int)depth);
      }
      if (this.indicatorSins != null) {
        Godot.VisualServer.CanvasItemSetZIndex(this.indicatorSins.GetCanvasItem(), (int)depth);
      }
    }

    // Also mixes in the resolved card count. After OnCardsInPile changes the pile size, Resize
    // re-runs and picks up the potions indicator's new visibility for the sins offset.
    var invariantHash = HashCode.Combine(Invariants.Hash, cardEntities.Length);
    if (this.invariantHash != invariantHash) {
      // Resize then runs on this frame and the next.
      this.uiUpdate = 2;
      this.invariantHash = invariantHash;
    }
    if (this.uiUpdate > 0) {
      this.Resize();
      this.uiUpdate -= 1;
    }
  }

  public override void _Draw() {
    // Card width plus 4 pixel-art units on each side, rounded to whole units. For example, a scale
    // of 3 and a card width of 100 give (100 + 24) / 3 = 41.33, rounded to 41, so 123 pixels. The
    // height is 12 units. Resize computes the same size, and the two must stay in step.
    var bgSizeScreen = new Godot.Vector2(
        ((float)(Godot.Mathf.Round((Invariants.CardSizeScreen.x + (Invariants.PixelartScale * 4 * 2)) / Invariants.PixelartScale)) * Invariants.PixelartScale),
        (float)(12 * Invariants.PixelartScale)
    );

    var actualX = GetNode<Godot.Control>("%Base").RectPosition.x;
    const int h = 9;
    var actualY = h * Invariants.PixelartScale;

    DrawSetTransform(
        new Godot.Vector2(actualX, (float)actualY),
        0,
        Godot.Vector2.One
    );
    ControlExtensions.DrawNinePatch(this, bgTexture, bgSizeScreen.x, bgSizeScreen.y, (float)Invariants.PixelartScale, 6, 6, 4, 4, true, null, null);

    var finalCardType = this.indicatorLeftAligned ? Base.Card.CardType.Monster : Base.Card.CardType.Spell;
    const int cardVisualHeight = 9;

    float setY = (float)(actualY + cardVisualHeight * Invariants.PixelartScale);

    // Draws min(count, 3) backs, with -1 clamped to none. Back i is (9 + 3i) units tall and ends
    // at setY, so all bottoms line up and each taller back pokes 3 units higher. i counts down, so
    // the tallest back is drawn first and the shorter ones land in front. Five cards give heights
    // of 18, 15 and 12 units.
    for (int i = Math.Max(0, Math.Min(3, this.latestNumCards)); i > 0; i-- ) {
      float actualCardX = actualX + 4 * Invariants.PixelartScale;

      float actualCardHeight = ((h + i * 3) * Invariants.PixelartScale);
      float cardOffset = setY - actualCardHeight;

      DrawSetTransform(
          new Godot.Vector2(actualCardX, cardOffset),
          0,
          Godot.Vector2.One
      );
      // A white fill tinted with the type's back colour, inset one unit on each side, sits under
      // the border nine-patch.
      DrawTextureRect(
          whiteTexture,
          new Godot.Rect2(Invariants.PixelartScale, Invariants.PixelartScale, Invariants.CardSizeScreen.x - 2*Invariants.PixelartScale, actualCardHeight - Invariants.PixelartScale),
          false,
          CardResourcesAutoloader.BackBGColors[finalCardType]
      );
      ControlExtensions.DrawNinePatch(this, cardBGTexture, Invariants.CardSizeScreen.x, (float)actualCardHeight, (float)Invariants.PixelartScale, 2, 2, 2, 0, true, new Godot.Rect2(0, 0, 12, 10), null);
    }
  }

  void Resize() {
    var bgSizeScreen = new Godot.Vector2(
        ((float)(Godot.Mathf.Round((Invariants.CardSizeScreen.x + (Invariants.PixelartScale * 4 * 2)) / Invariants.PixelartScale)) * Invariants.PixelartScale),
        (float)(12 * Invariants.PixelartScale)
    );

    GetNode<Godot.Control>("%Base").RectSize = GetNode<Godot.Control>("%Base").RectMinSize = bgSizeScreen;

    indicator.MarginTop = Invariants.PixelartScale * 5;
    if (indicatorLeftAligned) {
      indicator.MarginLeft = Invariants.PixelartScale * 5;
    } else {
      indicator.MarginLeft = bgSizeScreen.x - Invariants.PixelartScale * 5;
    }

    if (indicatorPotions != null) {
      indicatorPotions.MarginTop = Invariants.PixelartScale * 5;
      indicatorPotions.MarginLeft = Invariants.PixelartScale * 25;
    }
    if (indicatorSins != null) {
      indicatorSins.MarginTop = Invariants.PixelartScale * 5;
      // The sins indicator moves to 42 units when the potions indicator is visible; otherwise it
      // takes the 25-unit slot.
      var offset = this.indicatorPotions != null && this.indicatorPotions.Visible ? 42 : 25;
      indicatorSins.MarginLeft = Invariants.PixelartScale * offset;
    }

    GetNode<Godot.Control>("%VBoxContainer").MarginTop = 9 * Invariants.PixelartScale;
    GetNode<Godot.Control>("%VBoxContainer").AddConstantOverride("separation", Invariants.PixelartScale * 2);

    // The height is the background plus 9 units, plus the label height when the label is visible.
    // The width is at least the label width.
    var rectSize = bgSizeScreen + new Godot.Vector2(0, 9 * Invariants.PixelartScale);
    if (GetNode<Godot.Control>("%Label").Visible) {
      rectSize += new Godot.Vector2(0, GetNode<Godot.Control>("%Label").RectSize.y);
    }
    rectSize = new Godot.Vector2(Godot.Mathf.Max(rectSize.x, GetNode<Godot.Control>("%Label").RectSize.x), rectSize.y);

    this.RectMinSize = this.RectSize = rectSize;
    // Centring the pivot makes the pulse scale and the wiggle rotation act around the middle.
    this.RectPivotOffset = this.RectSize / 2;

    this.shownCardNode.MarginLeft = 7 * Invariants.PixelartScale + Invariants.PixelartScale * 5;
    this.shownCardNode.MarginRight = 0;
    this.shownCardNode.MarginTop = 0;
    this.shownCardNode.MarginBottom = 0;

    this.topCardWrapperNode.MarginLeft = -(Invariants.PixelartScale * 7);
    this.topCardWrapperNode.MarginRight = Invariants.PixelartScale * 7;
    this.topCardWrapperNode.MarginTop = -(Invariants.PixelartScale * 10);
    this.topCardWrapperNode.MarginBottom = Invariants.PixelartScale * 18;
  }

  public virtual void Link(GameEntity entity, GameContext context) {
    this.entity = entity;
    this.entity.AddGameCardsInPileListener(this);
    this.entity.AddAnimationTriggerListener(this);
  }

  /// <summary>
  /// Requires a linked entity, since it dereferences entity before clearing it.
  /// </summary>
  public virtual GameEntity Unlink() {
    var currentEntity = this.entity;
    this.entity.RemoveAnimationTriggerListener(this);
    this.entity.RemoveGameCardsInPileListener(this);
    this.entity = null;
    return currentEntity;
  }

  int invariantHash = 0;
  int uiUpdate = 0;

  public void OnCardsInPile(GameEntity entity, EntityID[] cardEntityIDs) {
    // IDs with no entity are dropped here, but latestCount below still counts them, so remaining
    // is all IDs minus potions and sins.
    this.cardEntities = IEnumeratorExtensions.WhereNotNull(cardEntityIDs.Select(e => Contexts.sharedInstance.game.GetEntityWithID(e))).ToArray();
    var latestCount = cardEntityIDs.Count();
    // Indicators, greying and the pulse change only when the count changes; a swap that keeps the
    // size updates only cardEntities.
    if (this.latestNumCards != latestCount) {
      this.latestNumCards = latestCount;

      var numPotions = cardEntities.Where(e => e.GetCardType() == Base.Card.CardType.Potion).Count();
      var numSins = cardEntities.Where(e => e.GetCardType() == Base.Card.CardType.Sin).Count();
      var remaining = latestCount - numPotions - numSins;

      if (latestCount == 0) {
        // An empty pile is drawn at half brightness.
        this.Modulate = new Godot.Color(0.5f, 0.5f, 0.5f, 1);
      } else {
        this.Modulate = Godot.Colors.White;
      }
      indicator.SetValue(remaining);

      if (indicatorPotions != null) {
        if (numPotions > 0) {
          indicatorPotions.SetValue(numPotions);
          indicatorPotions.Visible = true;
        } else {
          indicatorPotions.Visible = false;
        }
      }

      if (indicatorSins != null) {
        if (numSins > 0) {
          indicatorSins.SetValue(numSins);
          indicatorSins.Visible = true;
        } else {
          indicatorSins.Visible = false;
        }
      }

      lastScaleTrigger = time;
    }
  }

  void MouseEntered() {
    GetNode<Godot.Control>("%UISelectionHover").Visible = true;
  }

  void MouseExited() {
    GetNode<Godot.Control>("%UISelectionHover").Visible = false;
  }

  public void OnAnimationTrigger(GameEntity entity, System.Collections.Generic.ISet<AnimationTrigger> triggers) {
    foreach (var t in triggers) {
      if (t.AnimationID == "shuffle") {
        // GetTree needs the node inside the tree. Outside it, a shuffle shows neither text nor
        // wiggle.
        if (this.IsInsideTree()) {
          var floating = FloatingNode.SpawnFloating(this.GetTree(), this.RectGlobalPosition + this.RectSize / 2, floatingTextScene, 1f);
          floating.SetText(CardStuff.Card.Floatings.Translate("shuffle"));
          this.wiggle = 1;
        }
      }
    }
  }
}
