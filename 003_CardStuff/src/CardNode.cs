/*
 * Renders one game entity as a card on screen. Link ties the node to an entity and its context: it
 * subscribes to the entity's move, animation and active events, builds the card behaviour, and
 * loads textures, particles and modifier badges for that card type. _Process then runs every frame
 * and reads the entity's components to set position, rotation wiggles, scale, flashes, selection
 * overlays, stat indicators, the portrait and the grey or glow state. It re-runs the size and
 * margin layout in UpdateAfterInvariantsChanged whenever a hash of layout inputs changes. _Draw
 * paints the card background from the state _Process leaves behind, and OnAnimationTrigger spawns
 * floating text and particles. _Ready must run before _Process or _Draw, because it fetches the
 * child nodes they use, and _Process does nothing until Link has been called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Godot;
using Action;
using Base.Card;
using Base.Utils;
using CardStuff.Card;
using CardStuff.Nodes;
using CardStuff.Utils;
using Core.Card;
using Core.Service;
using Entitas;
using MoreLinq;
using MoreLinq.Extensions;

/// <summary>
/// The listener interfaces are registered on the entity in Link and removed again in Unlink.
/// Between those calls, the entity calls OnCardMove, OnAnimationTrigger, OnCardActive and the
/// related methods.
/// </summary>
public class CardNode : Godot.Control, ILinkable, ICardMoveListener, ICardMoveRemovedListener, IAnimationTriggerListener, IGameCardActiveListener, IGameCardActiveRemovedListener {
	/// <summary>
	/// Null until Link and reset to null by Unlink. While entity or context is null, _Process
	/// returns at once and UpdateAfterInvariantsChanged skips the portrait layout.
	/// </summary>
	private GameEntity? entity;
	private GameContext? context;
	/// <summary>
	/// Created in the constructor rather than in _Ready, so Link and _Ready can both look up child
	/// nodes through it, whichever runs first.
	/// </summary>
	private readonly CachedNodeAccessor cna;

	/// <summary>
	/// Loaded in _Ready. The null! initialiser means a trigger that arrives before _Ready would use
	/// a null scene.
	/// </summary>
	private PackedScene floatingDamageNumberScene = null!;
	private PackedScene floatingTextScene = null!;

	//Public to Editor
	public bool ForceFlippedUp = false;
	/// <summary>
	/// The nullable overrides follow one rule: null means use the value computed from the entity,
	/// and a value forces that result. ForceInteractibleGlow is stronger than that, because false
	/// switches the glow off even when the card is interactable.
	/// </summary>
	public bool? ForcePortraitFlip = null;
	public string? ForcePortrait = null;
	public string? ForcePortraitAnimation = null;
	public bool ForceBlueInteractibleGlow = false;
	public bool? ForceInteractibleGlow = null;
	public bool ForceHideUIElements = false;
	public bool ForceSparkle = false;
	public bool? ForceGreyedOut = null;
	/// <summary>
	/// When set, this text replaces the generated description and is passed to SetText without the
	/// wall and gear flags.
	/// </summary>
	public string? ForceDescription = null;
	public bool ForceHideMovementIndicator = false;
	public bool ForceHideAttackIndicator = false;
	public bool ForceDisableAnimationTriggers = false;
	public bool ForceShowAsMissing = false;
	public bool ForceHideShadow = false;
	/// <summary>
	/// When set, this chooses the centre icon of the hover overlay and bypasses the greyed, gear
	/// and spell rules in _Process.
	/// </summary>
	public InteractionType? ForceSelectionInteractionType = null;
	/// <summary>
	/// The wiggle fields are countdown timers in seconds. _Process subtracts delta every frame and
	/// adds a rotation only while the value is positive. A damage number sets hurtWiggle to 1,
	/// hovering sets hoverWiggle to 0.5, and activation sets activateWiggle to 0.8.
	/// </summary>
	private float hurtWiggle = 0;
	private float hoverWiggle = 0;
	private readonly float maxHoverWiggle = 0.5f;
	private float activateWiggle = 0;
	private readonly float maxActivateWiggle = 0.8f;
	/// <summary>
	/// When true, the hover and activate cosines start at phase pi, so the first swing goes the
	/// other way. It is chosen from the clock and the entity ID whenever a wiggle starts.
	/// </summary>
	private bool wiggleStartLeft;

	/// <summary>
	///   stat per card because the animations will end at different times afterwards
	/// </summary>
	private float lastCastTime = -999;

	/// <summary>
	/// Processed with the context every frame before the portrait facing is chosen. Monster cards
	/// read its IsActive and Location to turn towards the hero.
	/// </summary>
	private readonly HeroObserver heroObserver = new();

	public GameEntity? Entity => entity;
	/// <summary>
	/// When these are true, _Process overwrites RectPosition, RectScale and RectRotation from the
	/// entity every frame. Set them to false to let other code place the node.
	/// </summary>
	public bool PositionControlledByEntity = true;
	public bool ScaleControlledByEntity = true;
	public bool RotationControlledByEntity = true;
	/// <summary>
	/// Gates every z-index change this node makes: the relative z setup in _Ready, SetZIndex, and
	/// the z of the upgrade badge and the death and heal particles.
	/// </summary>
	[Export] public bool ComplexZIndexHandling = true;
	/// <summary>
	/// A multiplier applied to every layout size and position. It is part of the invariant hash, so
	/// changing it triggers a relayout. The health indicator also shows the maximum only when
	/// CrispScale is 2.
	/// </summary>
	public int CrispScale = 1;
	//Storage Types
	private ICardBehavior? cardBehavior;
	/// <summary>
	/// Set once per Link from the behaviour built out of the card data. Most layout and indicator
	/// choices in _Process and _Draw branch on it.
	/// </summary>
	private CardType cardType;
	//Set at Ready
	private AttackIndicatorNode attackIndicator = null!;
	private PortraitNode portrait = null!;
	/// <summary>
	/// The optional indicators stay null while hidden. AddRemoveIndicator instantiates one when it
	/// is needed and frees it when it is not.
	/// </summary>
	private DefaultIndicatorNode? sleepIndicator;
	private DefaultIndicatorNode? stealthIndicator;
	private PoisonIndicatorNode? poisonIndicator;
	private HealthIndicatorNode healthIndicator = null!;
	private QuestIconNode questIcon = null!;
	private HealthbarNode healthbar = null!;
	private DefenseIndicatorNode defenseIndicator = null!;
	private DefaultIndicatorNode? stickyIndicator;
	private DefaultIndicatorNode? channelingIndicator;
	private DefaultIndicatorNode? activeEffectIndicator;
	private DefaultIndicatorNode? movementIndicator;
	private DefaultIndicatorNode? modifierIndicator;
	private DefaultIndicatorNode? teleportableIndicator;
	private DefaultIndicatorNode? replaceableIndicator;
	private DefaultIndicatorNode? finalIndicator;
	private SpellTargetIndicatorNode? spellTargetIndicator;
	private DefaultIndicatorNode? upgradeIndicator;
	private CardNameNode name = null!;
	private CardDescriptionNode description = null!;
	private Control frontContainer = null!;
	/// <summary>
	/// Created and removed every frame through MemoizedAddRemoveNode. A non-null uiSelectionHover
	/// means the hover overlay was already shown on the previous frame.
	/// </summary>
	private UISelectionHoverNode? uiSelectionHover;
	private UISelectionPickNode? uiSelectionPick;
	/// <summary>
	/// Shine and attention particles are created on demand in StartStopShine and
	/// StartStopAttention. Link creates at most one of the aura, death, heal or heart emitters, and
	/// only _Process toggles them afterwards.
	/// </summary>
	private CPUParticles2D? shineParticles;
	private CPUParticles2D? auraParticles;
	private CPUParticles2D? attentionParticles;
	private CPUParticles2D? deathParticles;
	private CPUParticles2D? constantHealParticles;
	private CPUParticles2D? constantHeartParticles;
	/// <summary>
	/// One-shot effect scenes loaded in _Ready. OnAnimationTrigger instantiates a fresh copy for
	/// each trigger and parents it to this node's parent.
	/// </summary>
	private PackedScene particlesHit = null!;
	private PackedScene particlesBlock = null!;
	private PackedScene particlesUpgrade = null!;
	private PackedScene particlesDebuff = null!;
	private PackedScene particlesSparkleExplosion = null!;
	private PackedScene particlesHeal = null!;
	//Textures
	private Color whiteColor = Colors.White;
	/// <summary>
	/// frontContainer gets the half-grey colour when the card is greyed out. A stealthed portrait
	/// gets the half-opaque colour.
	/// </summary>
	private Color halfGreyColor = new Color(0.5f, 0.5f, 0.5f);
	private Color halfOpaqueColor = new Color(1, 1, 1, 0.5f);
	/// <summary>
	/// targetActiveFactor is only ever 0 or 1, set by OnCardActive and OnCardActiveRemoved.
	/// curActiveFactor moves towards it in _Process at 16 units per second, so a full change takes
	/// 62.5 ms.
	/// </summary>
	private float targetActiveFactor;
	private float curActiveFactor;
	/// <summary>
	/// _Ready or Link load these textures. _Draw skips every texture that is still null, and
	/// several are null for card types that have no decoration.
	/// </summary>
	private AtlasTexture? bgTexture;
	private AtlasTexture? bgTextureNoShadow;
	private AtlasTexture? bgMissingTexture;
	private AtlasTexture? bgBackTexture;
	private AtlasTexture? topDecoLeft;
	private AtlasTexture? topDecoCenter;
	private AtlasTexture? topDecoRight;
	private AtlasTexture? glowTexture;
	private AtlasTexture? glowTextureSpell;
	private AtlasTexture? headerBGTexture;
	private AtlasTexture? emblemTexture;
	private AtlasTexture? emblemTextureEmpty;
	private AtlasTexture? movementIndicatorTexture;
	private AtlasTexture? whiteTexture;
	//Storage
	private bool hasInteractibleGlow;
	private bool greyed;
	/// <summary>
	/// Starting at -1 makes the first SetZIndex(0) call in _Ready take effect. Effect particles are
	/// also layered 30 above this value.
	/// </summary>
	private int currentZIndex = -1;
	/// <summary>
	/// True means the front face shows. _Process recomputes it every frame, including the halfway
	/// switch during flip moves, and _Draw uses it to pick between the back face and nothing.
	/// </summary>
	private bool isVisuallyFlipped = false;
	/// <summary>
	/// _Process sets these flags for gear cards stacked under the top card. The attack, defense,
	/// channelling and sticky flags feed the invariant hash, so moving into or out of a stack
	/// triggers a relayout.
	/// </summary>
	private bool attackIndicatorInStackPosition = false;
	private bool defenseIndicatorInStackPosition = false;
	private bool channellingIndicatorInStackPosition = false;
	private bool activeEffectIndicatorInStackPosition = false;
	private bool stickyIndicatorInStackPosition = false;

	/// <summary>
	/// Counts how many more frames UpdateAfterInvariantsChanged must run. It is set to 2 when the
	/// hash changes while the card is visible.
	/// </summary>
	private int runUpdateAfterInvariantsChanged = 0;
	private int lastSeenInvariantHash = 0;

	/// <summary>
	/// Creates the node accessor early so that Link can use it even before the node has entered the
	/// tree.
	/// </summary>
	public CardNode() {
		cna = new CachedNodeAccessor(this);
	}

	/// <summary>
	/// Loads every shared scene and texture, caches the child nodes, and runs one layout pass
	/// before any entity is linked.
	/// </summary>
	public override void _Ready() {
		floatingDamageNumberScene = (PackedScene) ResourceLoader.Load("res://scenes/floating_damage_number.tscn");
		floatingTextScene = (PackedScene) ResourceLoader.Load("res://scenes/floating_text.tscn");
		particlesHit = (PackedScene)ResourceLoader.Load("res://scenes/particles_hit.tscn");
		particlesBlock = (PackedScene)ResourceLoader.Load("res://scenes/particles_block.tscn");
		particlesUpgrade = (PackedScene)ResourceLoader.Load("res://scenes/particles_upgrade.tscn");
		particlesDebuff = (PackedScene)ResourceLoader.Load("res://scenes/particles_debuff.tscn");
		particlesSparkleExplosion = (PackedScene)ResourceLoader.Load("res://scenes/particles_sparkle_explosion.tscn");
		particlesHeal = (PackedScene)ResourceLoader.Load("res://scenes/particles_heal.tscn");
		bgTexture = (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardBGBorder.tres");
		bgTextureNoShadow = (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardBGBorderNoShadow.tres");
		bgMissingTexture = (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardBGBorderMissing.tres");
		bgBackTexture = (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardBGBorderBack.tres");
		emblemTextureEmpty = (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardEmblemMissingAlt.tres");
		whiteTexture = (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/white.tres");

		frontContainer = cna.Get<Control>("%Front");
		portrait = cna.Get<PortraitNode>("%Portrait");
		attackIndicator = cna.Get<AttackIndicatorNode>("%AttackIndicator");
		healthIndicator = cna.Get<HealthIndicatorNode>("%HealthIndicator");
		questIcon = cna.Get<QuestIconNode>("%QuestIcon");
		healthbar = cna.Get<HealthbarNode>("%Healthbar");
		defenseIndicator = cna.Get<DefenseIndicatorNode>("%DefenseIndicator");
		name = cna.Get<CardNameNode>("%NameWrapper");
		description = cna.Get<CardDescriptionNode>("%Description");
		// Makes the z of the name, description label and white-out mask relative to the card.
		// SetZIndex can then give them fixed offsets of 1 to 3 that move with the card's own z.
		if (ComplexZIndexHandling) {
			VisualServer.CanvasItemSetZAsRelativeToParent(name.GetCanvasItem(), true);
			VisualServer.CanvasItemSetZAsRelativeToParent(description.GetNode<RichTextLabel>("%Description").GetCanvasItem(), true);
			VisualServer.CanvasItemSetZAsRelativeToParent(cna.Get<TextureRect>("%WhiteOutMask").GetCanvasItem(), true);
			// Applies z 0 right away, because currentZIndex starts at -1 and so never equals 0
			// here.
			SetZIndex(0);
		}

		// No entity is linked yet, so this pass takes the entity-free branches. The layout for the
		// linked card comes later from _Process, once the invariant hash changes.
		UpdateAfterInvariantsChanged();
	}

	/// <summary>
	/// Recomputes node sizes, margins and indicator positions from Invariants and CrispScale.
	/// pixelartScale is the size of one art pixel on screen: with PixelartScale 3 and CrispScale 2,
	/// it is 6, and a health card's name starts at 18 * 6 = 108.
	/// </summary>
	private void UpdateAfterInvariantsChanged() {
		RectSize = Invariants.CardSizeScreen * CrispScale;
		RectMinSize = Invariants.CardSizeScreen * CrispScale;
		// Centring the pivot makes the rotation and scale set in _Process act about the card's
		// middle.
		RectPivotOffset = RectSize * 0.5f;
		int pixelartScale = Invariants.PixelartScale * CrispScale;

		//Name setup, needs to line up with health.
		name.RectSize = new Vector2(Invariants.CardSizeScreen.x * CrispScale, 0);
		name.MarginTop = pixelartScale * 2;
		// Cards without health get two extra art pixels of bottom margin on the name. Health cards
		// use the header height alone.
		name.MarginBottom = Invariants.CardTopHeight * CrispScale + (entity is {hasHealth: true} ? 0 : pixelartScale * 2);
		// Quest cards use a smaller left margin than health cards. The quest icon takes the same
		// spot as the health indicator, at 7 pixel units from the left.
		if (entity is { hasHealth: true }) {
			name.MarginLeft = pixelartScale * 18;
		} else if (cardType == CardType.Quest) {
			name.MarginLeft = pixelartScale * 13;
		} else {
			name.MarginLeft = pixelartScale;
		}
		name.MarginRight = Invariants.CardSizeScreen.x * CrispScale - pixelartScale;
		
		if (entity is {hasCard: true} && portrait != null) {
			//Portrait margins
			portrait.MarginLeft = portrait.MarginRight = portrait.MarginBottom = portrait.MarginTop = 0;
			// Portrait margins depend on the card type and on a few specific BaseIDs. Adding a new
			// card that needs a different offset means adding it to these chains.
			portrait.RectSize = Invariants.CardSizeScreen * CrispScale;
			var cardDataId = entity.card.data.BaseID;
			//Typefixes
			if (cardType == CardType.Weapon || cardType == CardType.Armor || cardType == CardType.Trinket || cardType == CardType.Potion
				|| cardDataId == "statue" || cardDataId == "sacredStatue" || cardDataId == "sarcophagus" || cardDataId == "potionShelf") {
				portrait.MarginTop = Invariants.CardTopHeight * CrispScale - pixelartScale * 3;
			} else if (cardType == CardType.Door || cardType == CardType.Hallway || cardType == CardType.Exit || cardType == CardType.LockedDoor 
				|| cardDataId == "barredDoor" || cardDataId == "cellDoor" || cardDataId.StartsWith("shrine") || cardDataId.StartsWith("fountain") || cardDataId == "lightningRod" || cardDataId == "herotrap") {
				portrait.MarginTop = Invariants.CardTopHeight * CrispScale - pixelartScale;
			} else if (cardType == CardType.Monster || cardType == CardType.Boss || cardType == CardType.Hero || cardType == CardType.NPC) {
				portrait.MarginTop = Invariants.CardTopHeight * CrispScale - pixelartScale * 3;
			} else if (cardDataId == "oBarrel") {
				portrait.MarginTop = Invariants.CardTopHeight * CrispScale + pixelartScale;
			} else if (cardDataId == "iBarrel") {
				portrait.MarginTop = Invariants.CardTopHeight * CrispScale - pixelartScale * 2;
			} else if (cardDataId == "rahotep") {
				portrait.MarginTop = Invariants.CardTopHeight * CrispScale - pixelartScale * 2;
			} else {
				portrait.MarginTop = Invariants.CardTopHeight * CrispScale + pixelartScale * 2;
			}

			// This is the full card height minus 40 percent of it, snapped to the pixel grid and
			// scaled. With a height of 100 that snaps to 40 and CrispScale 1, the value is 60.
			var cutoffDescriptionHeight = Invariants.CardSizeScreen.y * CrispScale - ScreenPositionUtils.RoundToPixelGrid(Invariants.CardSizeScreen.y * 0.4f) * CrispScale;
			if (cardType == CardType.Backtrack || cardType == CardType.Punishment) {
				portrait.MarginBottom = cutoffDescriptionHeight;
			} else if (cardType == CardType.Aura || cardType == CardType.Sin || cardType == CardType.Scroll || cardType == CardType.Spell || cardType == CardType.Contraption || cardType == CardType.Affliction || cardType == CardType.Armor || cardType == CardType.Weapon) {
				portrait.MarginBottom = cutoffDescriptionHeight;
			} else if (cardType == CardType.Prop || cardType == CardType.Loot) {
				// Loot and props, apart from the plain wall, leave room only when the
				// generated description is not empty.
				portrait.MarginBottom = cardDataId != "wall" && CardStuff.Card.CardDescriptions.Generate(cardBehavior!, entity, context!).Length > 0 ? cutoffDescriptionHeight : Invariants.CardSizeScreen.y * CrispScale;
			} else if (cardType == CardType.Monster || cardType == CardType.Boss || cardType == CardType.Hero || cardType == CardType.CapturedHero || cardType == CardType.Quest) {
				// Characters and quests reserve only 15 percent instead of 40. With a height of
				// 100, assuming 15 stays on the grid, the bottom margin is 85.
				portrait.MarginBottom = Invariants.CardSizeScreen.y * CrispScale - ScreenPositionUtils.RoundToPixelGrid(Invariants.CardSizeScreen.y * 0.15f) * CrispScale;
			} else if (cardType == CardType.NPC) {
				portrait.MarginBottom = CardStuff.Card.CardDescriptions.Generate(cardBehavior!, entity, context!).Length > 0 ? cutoffDescriptionHeight : Invariants.CardSizeScreen.y * CrispScale - ScreenPositionUtils.RoundToPixelGrid(Invariants.CardSizeScreen.y * 0.15f) * CrispScale;
			} else {
				portrait.MarginBottom = cutoffDescriptionHeight;
			}
		}

		//Healthbar stuff
		healthbar.RectSize = new Vector2(Invariants.CardSizeScreen.x * CrispScale, healthbar.RectSize.y);
		// The healthbar spans the full card width, keeps its own height, and is placed two art
		// pixels above the header bottom.
		healthbar.RectMinSize = new Vector2(Invariants.CardSizeScreen.x * CrispScale, healthbar.RectMinSize.y);
		healthbar.CrispScale = CrispScale;
		healthbar.MarginTop = Invariants.CardTopHeight * CrispScale - pixelartScale * 2;
		
		// The health indicator and the quest icon share one position. A card shows one or the
		// other, since the quest icon is visible only on quest cards.
		healthIndicator.MarginLeft = questIcon.MarginLeft = 7 * pixelartScale;
		healthIndicator.MarginTop = questIcon.MarginTop = Invariants.CardTopHeight * CrispScale - pixelartScale * 6;

		if (uiSelectionHover != null) {
			uiSelectionHover.CrispScale = CrispScale;
		}

		//CardDescriptions
		var marginsSet = false;
		// Inscribed walls and quests get their own description margins. The same condition is
		// passed to CalculateCardDescriptionPositionAndSize so that position and margins agree.
		if (entity is { hasInscription: true } && entity.card.data.BaseID == "wall") {
			description.SetMargins(2 * pixelartScale, -1 * pixelartScale);
		} else if (entity is { } && cardType == CardType.Quest) {
			description.SetMargins(4 * pixelartScale, -3 * pixelartScale);
		} else if (marginsSet) {
			description.SetMargins(0, 0);
		} else {
			description.SetMargins(2 * pixelartScale, -2 * pixelartScale);
		}

		(description.RectPosition, description.RectSize) = ScreenPositionUtils.CalculateCardDescriptionPositionAndSize(
			entity is { } && (entity.hasInscription && entity.card.data.BaseID == "wall" || cardType == CardType.Quest)
			, CrispScale);

		//Illegal move indicator
		if (entity is { hasBoardLocation: true }) {
			// Cards on the board widen the input catcher by half the card margin on every side.
			// This way, clicks in the gap between two board cells still land on a card.
			cna.Get<Control>("%InputCatcher").MarginBottom = Invariants.CardMarginScreen.y / 2;
			cna.Get<Control>("%InputCatcher").MarginTop = -Invariants.CardMarginScreen.y / 2;
			cna.Get<Control>("%InputCatcher").MarginLeft = -Invariants.CardMarginScreen.x / 2;
			cna.Get<Control>("%InputCatcher").MarginRight = Invariants.CardMarginScreen.x / 2;
		} else {
			cna.Get<Control>("%InputCatcher").MarginBottom = 0;
			cna.Get<Control>("%InputCatcher").MarginTop = 0;
			cna.Get<Control>("%InputCatcher").MarginLeft = 0;
			cna.Get<Control>("%InputCatcher").MarginRight = 0;
		}
		
		//Indicators
		attackIndicator.CrispScale = CrispScale;
		defenseIndicator.CrispScale = CrispScale;
		healthIndicator.CrispScale = CrispScale;
		questIcon.CrispScale = CrispScale;

		// Stacked attack and defense indicators sit outside the card: attack 5 art pixels left of
		// it, defense 5 art pixels past its right edge, both at the shared in-stack height.
		attackIndicator.RectPosition = attackIndicatorInStackPosition ? new Vector2(-5 * Invariants.PixelartScale * CrispScale, inStackIndicatorY) : new Vector2(leftIndicatorX, bottomIndicatorY);
		defenseIndicator.RectPosition = defenseIndicatorInStackPosition ? new Vector2(Invariants.CardSizeScreen.x * CrispScale + 5 * Invariants.PixelartScale * CrispScale, inStackIndicatorY) : new Vector2(rightIndicatorX, bottomIndicatorY);
		// The particle emitters are reconfigured here because CrispScale or the card size may have
		// changed. The shine and attention references are in the hash, so creating them also
		// triggers this pass.
		if (shineParticles != null) {
			PlaceParticlesOnCardBorder(shineParticles);
		}
		if (auraParticles != null) {
			// Link creates at most one of these four emitters, so only one branch of this chain
			// ever applies.
			auraParticles.Position = (Invariants.CardSizeScreen / 2 - new Vector2(0, Invariants.CardSizeScreen.y * 0.07f)) * CrispScale;
			auraParticles.ScaleAmount = Invariants.PixelartScale;
			auraParticles.Scale = new Vector2(CrispScale, CrispScale);
		} else if (deathParticles != null) {
			deathParticles.Position = (Invariants.CardSizeScreen / 2 + new Vector2(0, Invariants.CardSizeScreen.y * 0.1f)) * CrispScale;
			deathParticles.EmissionShape = CPUParticles2D.EmissionShapeEnum.Rectangle;
			deathParticles.EmissionRectExtents = Invariants.CardSizeScreen / 2;
			deathParticles.ScaleAmount = Invariants.PixelartScale;
			deathParticles.Scale = new Vector2(CrispScale, CrispScale);
		} else if (constantHealParticles != null) {
			constantHealParticles.Position = (Invariants.CardSizeScreen / 2 + new Vector2(0, Invariants.CardSizeScreen.y * 0.0f)) * CrispScale;
			constantHealParticles.EmissionShape = CPUParticles2D.EmissionShapeEnum.Rectangle;
			constantHealParticles.EmissionRectExtents = Invariants.CardSizeScreen / 2 * new Vector2(1f, 0.5f);
			constantHealParticles.ScaleAmount = Invariants.PixelartScale;
			constantHealParticles.Scale = new Vector2(CrispScale, CrispScale);
		} else if (constantHeartParticles != null) {
			constantHeartParticles.Position = (Invariants.CardSizeScreen / 2 + new Vector2(0, Invariants.CardSizeScreen.y * 0.0f)) * CrispScale;
			constantHeartParticles.EmissionShape = CPUParticles2D.EmissionShapeEnum.Rectangle;
			constantHeartParticles.EmissionRectExtents = Invariants.CardSizeScreen / 2 * new Vector2(1f, 0.5f);
			constantHeartParticles.ScaleAmount = Invariants.PixelartScale;
			constantHeartParticles.Scale = new Vector2(CrispScale, CrispScale);
		}
		if (attentionParticles != null) {
			attentionParticles.Position = (Invariants.CardSizeScreen / 2) * CrispScale;
			// The attention particle size grows with card height: a card 120 high gives
			// ScaleAmount 1.
			attentionParticles.ScaleAmount = Invariants.CardSizeScreen.y / 120f;
			attentionParticles.Scale = new Vector2(CrispScale, CrispScale);
		}
	}

	/// <summary>
	/// These shared positions are used for the indicators. Take card height 100, PixelartScale 1,
	/// CrispScale 1, and assume 60 stays on the grid: bottomIndicatorY is 60 - 3 = 57, and
	/// topIndicatorY is max(57 - 15, 18) = 42.
	/// </summary>
	private float leftIndicatorX => (Invariants.PortraitMode ? 9 : 7) * Invariants.PixelartScale * CrispScale;
	private float rightIndicatorX => Invariants.CardSizeScreen.x * CrispScale - (Invariants.PortraitMode ? 9 : 6) * Invariants.PixelartScale * CrispScale;
	private float bottomIndicatorY => ScreenPositionUtils.RoundToPixelGrid(Invariants.CardSizeScreen.y * 0.6f) * CrispScale - 3 * Invariants.PixelartScale * CrispScale;
	private float topIndicatorY => Mathf.Max(bottomIndicatorY - 15 * Invariants.PixelartScale * CrispScale, 18 * Invariants.PixelartScale * CrispScale);
	private float inStackIndicatorY => 9 * Invariants.PixelartScale * CrispScale;

	/// <summary>
	/// Per-frame sync from entity to visuals. It returns early without a linked, live entity that
	/// has a card. The order matters: the flip state is decided first, then the transforms,
	/// overlays, indicators and front face, and the relayout check comes last.
	/// </summary>
	public override void _Process(float delta) {
		if (entity == null || entity.isDestroyed || context == null) {
			return;
		}
		if (!entity.hasCard) {
			return;
		}
		var visible = IsVisibleInTree();
		var cardDataId = entity.card.data.BaseID;
		var done = false;
		// Weapon or armour cards sitting at or beyond MaxVisibleCardsInStack in the hero's gear
		// pile count as cantrip-disabled. Their front is hidden and they get no hover overlay.
		var isCantripDisabled = entity is {hasCardArea: true, cardArea: {Area: CardArea.HeroGearWeapon or CardArea.HeroGearArmor}, hasCardInPileIndex: true} && entity.cardInPileIndex.index >= Invariants.MaxVisibleCardsInStack;
		isVisuallyFlipped = ForceFlippedUp || entity.isCardFlipped;
		// The hash covers every input that changes the layout. The nested HashCode.Combine is
		// needed because one call takes at most eight values. The particle references are
		// included, so creating or removing shine or attention particles triggers a relayout.
		var invariantsHash = HashCode.Combine(attackIndicatorInStackPosition, defenseIndicatorInStackPosition, channellingIndicatorInStackPosition, stickyIndicatorInStackPosition, attentionParticles, shineParticles, HashCode.Combine(Invariants.Hash, visible, isVisuallyFlipped, isCantripDisabled, CrispScale, ForceSparkle, entity.hasHealth));
		var invariantsChanged = invariantsHash != lastSeenInvariantHash;
		heroObserver.Process(context);

		//Move information from move gameComponent
		if (entity is { hasCardMove: true }) {
			// While a flip move runs, the visible face switches at the halfway point of the
			// interpolation. Flip shows the front once the fraction passes 0.5, and Unflip
			// shows it until then. This overrides the flip flag for the duration of the move.
			if (entity.cardMove.Name == CardMoveComponent.MoveName.Flip) {
				// The fraction runs from 0 to 1 over the move, computed from the current in-game
				// tick and the move's start tick.
				var value = entity.cardMove.Inter.CalculateFraction((int) context.ingameTick.tick, entity.cardMove.StartTick, entity.cardMove.Start, entity.cardMove.End);
				isVisuallyFlipped = value > 0.5f;
			} else if (entity.cardMove.Name == CardMoveComponent.MoveName.Unflip) {
				var value = entity.cardMove.Inter.CalculateFraction((int) context.ingameTick.tick, entity.cardMove.StartTick, entity.cardMove.Start, entity.cardMove.End);
				isVisuallyFlipped = value < 0.5f;
			}
		}
		var frontVisible = isVisuallyFlipped && !isCantripDisabled;
		frontContainer.Visible = frontVisible;

		//Position
		if (PositionControlledByEntity) {
			// entity.position holds the card's centre, so half the size is subtracted to get the
			// top-left corner of the control.
			RectPosition = entity.position.value - RectSize / 2;
		}

		//Rotation
		var euler = entity.hasRotation ? entity.rotation.value.GetEuler() : Vector3.Zero;
		var zRot = euler.y;
		if (RotationControlledByEntity) {
			if (hurtWiggle > 0) {
				hurtWiggle -= delta;
			}
			var wiggly = 0f;
			if (hurtWiggle > 0) {
				// The hurt wiggle's speed and amplitude fade through EaseInCubic of the remaining
				// time. Mapping the cosine through (cos + 1) / 2 keeps the angle between 0 and the
				// amplitude, so the card tips one way only.
				var maxRotationSpeed = EasingFunction.EaseInCubic(0, 1, hurtWiggle) * 20;
				var maxWiggleDegree = EasingFunction.EaseInCubic(0, 1, hurtWiggle) * 15;
				
				wiggly = ((Mathf.Cos(hurtWiggle * maxRotationSpeed) + 1)/2)* maxWiggleDegree;
			}
			if (hoverWiggle > 0) {
				hoverWiggle -= delta;
			}
			var hoveryWiggle = 0f;
			if (hoverWiggle > 0) {
				var maxRotationSpeed = EasingFunction.EaseInCubic(0, maxHoverWiggle, hoverWiggle) * 50;
				var maxWiggleDegree = EasingFunction.EaseInCubic(0, maxHoverWiggle, hoverWiggle) * 50;
				
				// Dividing by maxHoverWiggle turns the remaining time into a 0-to-1 phase. The
				// cosine then swings between plus and minus the amplitude, and the start phase
				// decides which side comes first.
				hoveryWiggle = Mathf.Cos((wiggleStartLeft ? Mathf.Pi : 0) + hoverWiggle / maxHoverWiggle * maxRotationSpeed) * maxWiggleDegree;
			}
			if (activateWiggle > 0) {
				activateWiggle -= delta;
			}
			var activateyWiggle = 0f;
			if (activateWiggle > 0) {
				var maxRotationSpeed = EasingFunction.EaseInCubic(0, maxActivateWiggle, activateWiggle) * 30;
				var maxWiggleDegree = EasingFunction.EaseInCubic(0, maxActivateWiggle, activateWiggle) * 20;
				
				activateyWiggle = Mathf.Cos((wiggleStartLeft ? Mathf.Pi : 0) + activateWiggle / maxActivateWiggle * maxRotationSpeed) * maxWiggleDegree;
			}
			// The z angle is converted from radians to degrees and the three wiggle offsets are
			// added.
			var targetValue = euler.z * 180 / Mathf.Pi + wiggly + hoveryWiggle + activateyWiggle;
			if (RectRotation != targetValue) {
				RectRotation = targetValue;
			}
		}

		//Scaling
		if (ScaleControlledByEntity) {
			// Moves curActiveFactor towards its 0-or-1 target at 16 per second and clamps it on
			// arrival so it cannot overshoot.
			if (targetActiveFactor > curActiveFactor) {
				curActiveFactor += delta * 16;
				if (curActiveFactor >= targetActiveFactor) {
					curActiveFactor = targetActiveFactor;
				}
			} else if (targetActiveFactor < curActiveFactor) {
				curActiveFactor -= delta * 16;
				if (curActiveFactor <= targetActiveFactor) {
					curActiveFactor = targetActiveFactor;
				}
			}

			var activeFactor1 = 1f;
			// A fully active card grows by 20 percent: with curActiveFactor 1, the eased factor 1
			// gives a scale of 1.2.
			if (curActiveFactor > 0) {
				var activeFactor = EasingFunction.EaseOutQuad(0, 1, curActiveFactor);
				activeFactor1 = 1 + activeFactor * 0.2f;
			} else {
				var activeFactor = EasingFunction.EaseInQuad(0, 1, curActiveFactor);
				activeFactor1 = 1 + activeFactor * 0.2f;
			}
			var totalActiveFactor = 1f * activeFactor1;
			
			// The |cos(zRot)| term squashes the width. With zRot 0 the card is full width, and at
			// pi/2 it is zero width, the edge-on frame of a turn. The entity scale and the active
			// factor multiply on top.
			var targetScale = new Vector2(Mathf.Abs(Mathf.Cos(zRot)), 1) * (entity.hasScale ? entity.scale.value : 1f) * totalActiveFactor;
			if (targetScale != RectScale) {
				RectScale = targetScale;
			}
		}

		// Entity scale above 1 is read as a flash amount: a scale of 1.3 gives a flash of 0.3. The
		// same scale also grows the card in the step above.
		var flashValue = entity.hasScale ? entity.scale.value - 1 : 0;
		//Transparency
		if (flashValue > 0) {
			if (OptionsService.GetOrDefault().FlashesAndParticles) {
				var whiteOutMask = cna.Get<TextureRect>("%WhiteOutMask");
				whiteOutMask.Visible = true;
				// A flash of 0.3 maps to a mask alpha of 0.15. If the mapped alpha reaches 1, the
				// front is hidden and the mask fades out by the second mapping instead.
				var targetAlpha = MyMathf.MapRange(flashValue, 0, 1, 0, 0.5f);
				if (targetAlpha >= 1) {
					frontContainer.Visible = false;
					whiteOutMask.Modulate = new Color(1, 1, 1, 1 - MyMathf.MapRange(flashValue, 0, 1, 0.5f, 1));
				} else {
					whiteOutMask.Modulate = new Color(1, 1, 1, targetAlpha);
				}
			} else {
				// With flashes disabled, the whole card fades instead: a flash of 0.3 gives alpha
				// 0.7, and a flash of 1 or more gives 0.
				Modulate = new Color(1, 1, 1, Mathf.Clamp(1 - (flashValue), 0, 1));
			}
			
		}

		//Over Lays
		var showUISelectionPick = entity.isCurrentUIAction && flashValue <= 0 && !ForceHideUIElements;
		// Each time the helper reports true, the overlay is put at z 4, one above the 1 to 3 that
		// SetZIndex gives the name, description and mask.
		if (this.MemoizedAddRemoveNode(this, ref uiSelectionPick, showUISelectionPick, "ui_selection_pick")) {
			VisualServer.CanvasItemSetZIndex(uiSelectionPick!.GetCanvasItem(), 4);
		}
		var showUISelectionHover = false;
		var greyHover = false;
		var effectGreyHover = false;
		// Mobile builds never show a hover. With FocusMode All, keyboard or gamepad focus decides
		// the hover instead of the mouse.
		if (Invariants.IsMobile() == false) {
			if (FocusMode == FocusModeEnum.All) {
				showUISelectionHover = HasFocus();
			} else {
				if (entity is {hasCardArea: true, cardArea: {Area: CardArea.Board}}) {
					// For cards on the board, the hover is greyed when the card is neither interactable
					// nor spell-interactable. effectGreyHover marks this case so the centre icon
					// can be cleared below.
					var uiGreyHover = entity.isUIMouseHovered && !ForceHideUIElements;
					// A board card hovered without any interaction, either card or spell, shows a
					// greyed hover. effectGreyHover lets the icon step below drop the centre icon
					// for it.
					var uiGreyHoverSin = !entity.hasCardInteractable && !entity.isSpellInteractable;
					effectGreyHover = true;
					greyHover = uiGreyHoverSin;
					showUISelectionHover = uiGreyHover;
				} else if (entity is {hasCardArea: true, cardArea: {Area: CardArea.Choose}}) {
					var uiGreyHover = entity.isUIMouseHovered && !ForceHideUIElements;
					greyHover = !entity.hasCardInteractable;
					showUISelectionHover = uiGreyHover;
				} else {
					// Other cards show a hover only if they are not hidden deep in a stack.
					showUISelectionHover = entity.isUIMouseHovered && !isCantripDisabled;
				}
			}
			

			// A flash or an active pick overlay suppresses the hover, so the two overlays never
			// show together.
			showUISelectionHover = showUISelectionHover && flashValue <= 0;
			showUISelectionHover = showUISelectionHover && !showUISelectionPick;
		}

		// The overlay is still null on the first hovered frame, so the wiggle starts only when
		// hovering begins. The direction is the XOR of the clock half-second (below 250 ms) and an
		// odd entity ID: at 100 ms with ID 3, true XOR true gives false, which means phase 0.
		if (showUISelectionHover && uiSelectionHover == null) {
			hoverWiggle = maxHoverWiggle;
			wiggleStartLeft = ((float) Time.GetTicksMsec() % 500) < 250 ^ entity.iD.value.ID % 2 == 1;
		}
		
		if (this.MemoizedAddRemoveNode(this, ref uiSelectionHover, showUISelectionHover, "ui_selection_hover")) {
			VisualServer.CanvasItemSetZIndex(uiSelectionHover!.GetCanvasItem(), 4);
		}
		if (uiSelectionHover != null) {
			// The centre icon starts from the behaviour's interaction type. Overrides apply in
			// order: the forced type, a greyed board hover, hero gear (no icon), then Cast for
			// spell-interactable cards.
			var selectHoverType = cardBehavior!.InteractionType;
			if (ForceSelectionInteractionType != null) {
				selectHoverType = ForceSelectionInteractionType.Value;
			} else if (effectGreyHover & greyHover) {
				selectHoverType = InteractionType.None;
			} else if (entity.hasCardArea && entity.cardArea.Area is CardArea.HeroGearArmor or CardArea.HeroGearWeapon) {
				selectHoverType = InteractionType.None;
			} else {
				if (entity.isSpellInteractable) {
					selectHoverType = InteractionType.Cast;
				}
			}

			// Interaction types not listed map to null, which leaves the overlay without a centre
			// icon.
			uiSelectionHover.SetCenter(selectHoverType switch {
				InteractionType.Attack => "attack",
				InteractionType.Collect => "collect",
				InteractionType.Activate => "activate",
				InteractionType.Move => "walk",
				InteractionType.Cast => "cast",
				InteractionType.Talk => "talk",
				_ => null,
			});
			uiSelectionHover.SetGreyedOut(greyHover);
		}

		if (ForceHideAttackIndicator) {
			attackIndicator.SetShow(false);
		} else {
			// For weapons, the indicator shows how far the final attack differs from the weapon's
			// simple attack. A final 5 against a simple 3 gives a high-low of +2. Without a final
			// value, the weapon's own text and flags are shown unchanged.
			if (cardType == CardType.Weapon && cardBehavior is IWeaponCardBehavior weapon) {
				if (entity.hasFinalAttackValue) {
					var sAttack = weapon.GetSimpleAttackValue(entity);
					var highLow = entity.finalAttackValue.value - sAttack;
					attackIndicator.SetHighLow(highLow);
					attackIndicator.SetQuick(entity.finalAttackValue.quickAttack);
					attackIndicator.SetSlow(entity.finalAttackValue.slowAttack);
					attackIndicator.SetText(entity.finalAttackValue.value.ToString());
					attackIndicator.SetAttackType(entity.finalAttackValue.attackType);
				} else {
					var highLow = 0;
					attackIndicator.SetHighLow(highLow);
					attackIndicator.SetQuick(weapon.IsQuickAttack);
					attackIndicator.SetSlow(weapon.IsSlowAttack);
					attackIndicator.SetText(weapon.GetTextualAttackValue(entity));
					attackIndicator.SetAttackType(weapon.GetAttackType());
				}
				attackIndicatorInStackPosition = false;
				// Weapons stacked under the top gear card, below MaxFullSizeCardsInStack, move the
				// indicator into the side position. Stacks in portrait mode or with hidden UI skip
				// this branch, and the next one hides their indicator at or beyond the limit.
				if (entity is { hasCardArea: true, cardArea: { Area: CardArea.HeroGearWeapon }, hasCardInPileIndex: true, cardInPileIndex: {index: > 0} } && !ForceHideUIElements && !Invariants.PortraitMode) {
					if (entity.cardInPileIndex.index < Invariants.MaxFullSizeCardsInStack) {
						attackIndicatorInStackPosition = true;
						attackIndicator.SetShow(true);
					} else {
						attackIndicator.SetShow(true);
					}
				} else if (entity is { hasCardArea: true, cardArea: { Area: CardArea.HeroGearWeapon }, hasCardInPileIndex: true } && entity.cardInPileIndex.index >= Invariants.MaxFullSizeCardsInStack) {
					attackIndicator.SetShow(false);
				} else {
					attackIndicator.SetShow(true);
				}
			} else if (entity is {hasAttackValue : true} && entity.attackValue.value > 0 || entity is {hasFinalAttackValue: true} && entity.finalAttackValue.value > 0) {
				// Other cards show attack only when it is positive. Final values replace the base
				// value and type where present. The high-low is measured against the monster's
				// base attack in this context or the boss's BaseAttack, and is 0 for other
				// behaviours.
				attackIndicator.SetShow(true);
				var bonus = entity is {hasAttackValue: true} && entity.attackValue.quickAttack;
				var slow = entity is {hasAttackValue: true} && entity.attackValue.slowAttack;
				var attackValue = entity is {hasAttackValue: true} ? entity.attackValue.value : 0;
				attackValue = entity is { hasFinalAttackValue: true } ? entity.finalAttackValue.value : attackValue;
				var attackType = entity is {hasAttackValue: true} ? entity.attackValue.attackType : AttackType.CloseRange;
				attackType = entity is { hasFinalAttackValue: true } ? entity.finalAttackValue.attackType : attackType;
				if (cardBehavior is BasicMonsterCardBehavior monsterCardBehavior) {
					attackIndicator.SetHighLow(attackValue - monsterCardBehavior.GetBaseAttack(context));
				} else if (cardBehavior is BasicBossCardBehavior bossCardBehavior) {
					attackIndicator.SetHighLow(attackValue - bossCardBehavior.BaseAttack);
				} else {
					attackIndicator.SetHighLow(0);
				}
				attackIndicator.SetValue(attackValue);
				attackIndicator.SetQuick(bonus);
				attackIndicator.SetSlow(slow);
				attackIndicator.SetAttackType(attackType);
			} else {
				attackIndicator.SetShow(false);
			}
		}

		if (cardType == CardType.Armor) {
			// Armour prefers the final defense value. Without one, it asks CombatService for the
			// text.
			var textualDefenseValue = entity.hasFinalDefenseValue ? entity.finalDefenseValue.value.ToString() : CombatService.GetTextualDefenseValue(entity);
			defenseIndicator.SetText(textualDefenseValue);
			// Stacked armour below the full-size limit shows a plus mark. The card exactly at the
			// limit shows a dot instead.
			var addedToStackState = entity is { hasCardArea: true, cardArea: { Area: CardArea.HeroGearArmor }, hasCardInPileIndex: true, cardInPileIndex: {index: > 0} } && entity.cardInPileIndex.index < Invariants.MaxFullSizeCardsInStack && !ForceHideUIElements;
			defenseIndicator.SetPlusIndicatorVisible(addedToStackState);
			var exceedingStackState = entity is { hasCardArea: true, cardArea: { Area: CardArea.HeroGearArmor }, hasCardInPileIndex: true } && entity.cardInPileIndex.index == Invariants.MaxFullSizeCardsInStack && !ForceHideUIElements;
			defenseIndicator.SetDotIndicatorVisible(exceedingStackState);
			defenseIndicatorInStackPosition = false;
			// Unlike the weapon branch, stacked armour at or beyond the limit hides its defense
			// indicator even outside portrait mode.
			if (entity is { hasCardArea: true, cardArea: { Area: CardArea.HeroGearArmor }, hasCardInPileIndex: true, cardInPileIndex: {index: > 0} } && !ForceHideUIElements && !Invariants.PortraitMode) {
				if (entity.cardInPileIndex.index < Invariants.MaxFullSizeCardsInStack) {
					defenseIndicatorInStackPosition = true;
					defenseIndicator.SetShow(true);
				} else {
					defenseIndicator.SetShow(false);
				}
			} else if (entity is { hasCardArea: true, cardArea: { Area: CardArea.HeroGearArmor }, hasCardInPileIndex: true } && entity.cardInPileIndex.index >= Invariants.MaxFullSizeCardsInStack) {
				defenseIndicator.SetShow(false);
			} else {
				defenseIndicator.SetShow(true);
			}
		} else {
			// Non-armour cards prefer the final defense over the base value. A value of zero or
			// less hides the indicator.
			if (entity.hasFinalDefenseValue) {
				if (entity.finalDefenseValue.value > 0) {
					defenseIndicator.SetShow(true);
					defenseIndicator.SetValue(entity.finalDefenseValue.value);
					defenseIndicator.SetPlusIndicatorVisible(false);
					defenseIndicator.SetDotIndicatorVisible(false);
				} else {
					defenseIndicator.SetShow(false);
				}
			} else if (entity.hasDefenseValue) {
				if (entity.defenseValue.value > 0) {
					defenseIndicator.SetShow(true);
					defenseIndicator.SetValue(entity.defenseValue.value);
					defenseIndicator.SetPlusIndicatorVisible(false);
					defenseIndicator.SetDotIndicatorVisible(false);
				} else {
					defenseIndicator.SetShow(false);
				}
			} else {
				defenseIndicator.SetShow(false);
			}
		}
	
		// The indicator and healthbar follow the health component directly, so a card that gains
		// or loses health shows or hides them in the same frame.
		healthIndicator.SetShow(entity.hasHealth);
		healthbar.SetShow(entity.hasHealth);
		
		if (entity.hasHealth) {
			healthIndicator.SetValue(entity.health.value);
			// The maximum appears next to the value only when the card is damaged or overhealed
			// and rendered at CrispScale 2.
			healthIndicator.SetMaxValue(entity.health.value != entity.health.max && CrispScale == 2? entity.health.max : null);
			healthIndicator.SetImmunity(entity.hasBossImmunity);
			// Pending poison is handed to the healthbar along with current and maximum health, so
			// the bar can show the poisoned share.
			var activePosion = entity.hasPoison ? entity.poison.value : 0;
			healthbar.Set(entity.health.value, entity.health.max, activePosion);
		}
		//Quest icon
		if (questIcon.Visible && entity.hasQuestDetails) {
			// The quest icon is made visible in Link only for quest cards, so only those reach
			// this branch.
			questIcon.SetDetails(entity.questDetails.details);
			// A quest counts as done once it is no longer Open. Done quests are greyed out
			// further down.
			done = entity.questDetails.details.State != QuestState.Open;
		}

		// AddRemoveIndicator returns true only while the indicator is shown, so the value is
		// refreshed every frame the component exists. Poison and stealth share the top-right slot.
		if (this.AddRemoveIndicator(ref poisonIndicator, entity.hasPoison, "poison_indicator", new Vector2(rightIndicatorX, topIndicatorY))) {
			poisonIndicator.SetValue(entity.poison.value);
		}
		if (this.AddRemoveIndicator(ref stealthIndicator, entity.hasStealth, "stealth_indicator", new Vector2(rightIndicatorX, topIndicatorY))) {
			stealthIndicator.SetValue(entity.stealth.value);
		}
		// The position uses the flag left from the previous frame, and the flag is updated inside
		// the branch below. A stack change therefore moves the indicator on the next frame. Armour
		// uses -5 pixel units, and other cards use -16.
		var channellingIndicatorPosition = channellingIndicatorInStackPosition ? new Vector2(((cardType == CardType.Armor ? -5 : -16) * Invariants.PixelartScale) * CrispScale, inStackIndicatorY) : new Vector2(leftIndicatorX, topIndicatorY);
		if (this.AddRemoveIndicator(ref channelingIndicator, entity is {hasChannelling: true} && entity.channelling.value > 0, "channelling_indicator", channellingIndicatorPosition)) {
			channelingIndicator.SetValue(entity.channelling.value);
			channellingIndicatorInStackPosition = false;
			if (entity is { hasCardArea: true, cardArea: { Area: CardArea.HeroGearWeapon }, hasCardInPileIndex: true, cardInPileIndex: {index: > 0} } && entity.cardInPileIndex.index < Invariants.MaxFullSizeCardsInStack && !ForceHideUIElements && !Invariants.PortraitMode) {
				channellingIndicatorInStackPosition = true;
			} else if (entity is { hasCardArea: true, cardArea: { Area: CardArea.HeroGearArmor }, hasCardInPileIndex: true, cardInPileIndex: {index: > 0} } && entity.cardInPileIndex.index < Invariants.MaxFullSizeCardsInStack && !ForceHideUIElements && !Invariants.PortraitMode) {
				channellingIndicatorInStackPosition = true;
			}
		}
		// Heroes show the movement indicator only with a positive teleport counter. Other cards
		// show it when Link found a movement texture for their behaviour.
		if (this.AddRemoveIndicator(ref movementIndicator, !ForceHideMovementIndicator && (cardType == CardType.Hero && entity is {hasTeleportCounter: true, teleportCounter: {value: > 0}} || cardType != CardType.Hero && movementIndicatorTexture != null), "movement_indicator", new Vector2(leftIndicatorX, topIndicatorY))) {
			movementIndicator.SetBGTexture(movementIndicatorTexture);
			if (cardType == CardType.Hero) {
				movementIndicator.SetValue(entity.teleportCounter.value);
			}
		}
		
		// The modifier badge is centred between the left and right columns. It sits under the
		// indicator row when the description is visible, and near the card bottom otherwise.
		if (modifierIndicator != null) {
			modifierIndicator.CrispScale = CrispScale;
			modifierIndicator.RectPosition = new Vector2((leftIndicatorX + rightIndicatorX) / 2, description.Visible ? bottomIndicatorY + 3 * Invariants.PixelartScale * CrispScale : (Invariants.CardSizeScreen.y - 8 * Invariants.PixelartScale) * CrispScale);
		}

		// The active-effect indicator uses the same stacked offsets as channelling, including the
		// one-frame lag of its position flag.
		var activeEffectPosition = activeEffectIndicatorInStackPosition ? new Vector2(((cardType == CardType.Armor ? -5 : -16) * Invariants.PixelartScale) * CrispScale, inStackIndicatorY) : new Vector2(leftIndicatorX, topIndicatorY);
		if (this.AddRemoveIndicator(ref activeEffectIndicator, cardBehavior is IActiveEffectCardBehavior, "active_effect_indicator", activeEffectPosition)) {
			activeEffectIndicatorInStackPosition = false;
			if (entity is { hasCardArea: true, cardArea: { Area: CardArea.HeroGearWeapon }, hasCardInPileIndex: true, cardInPileIndex: {index: > 0} } && entity.cardInPileIndex.index < Invariants.MaxFullSizeCardsInStack && !ForceHideUIElements && !Invariants.PortraitMode) {
				activeEffectIndicatorInStackPosition = true;
			} else if (entity is { hasCardArea: true, cardArea: { Area: CardArea.HeroGearArmor }, hasCardInPileIndex: true, cardInPileIndex: {index: > 0} } && entity.cardInPileIndex.index < Invariants.MaxFullSizeCardsInStack && !ForceHideUIElements && !Invariants.PortraitMode) {
				activeEffectIndicatorInStackPosition = true;
			}
		}
		// Passing false skips the move to child index 0, so the sleep indicator is drawn after its
		// siblings, on top of them.
		if (this.AddRemoveIndicator(ref sleepIndicator, entity.hasSleeping, "sleep_indicator", new Vector2(leftIndicatorX, topIndicatorY), false)) {
			sleepIndicator.SetValue(entity.sleeping.value);
		}
		// True for weapon or armour cards that sit under another card in the hero's gear pile.
		var addedInCardArea = entity is
		{
			hasCardArea: true,
			cardArea: {Area: CardArea.HeroGearArmor or CardArea.HeroGearWeapon},
			hasCardInPileIndex: true,
			cardInPileIndex: {index: > 0}
		};
		// The quality badge reads "+" followed by the modifier, so a modifier of 2 shows "+2".
		// Stacked gear hides it.
		var hasQuality = entity.card.data.QualityModifier > 0 && !addedInCardArea;
		if (this.AddRemoveIndicator(ref upgradeIndicator, hasQuality, "upgrade_indicator", new Vector2(Invariants.CardSizeScreen.x * CrispScale, Invariants.CardTopHeight * CrispScale + 6 * Invariants.PixelartScale * CrispScale))) {
			upgradeIndicator.SetText($"+{entity.card.data.QualityModifier}");
			if (ComplexZIndexHandling) {
				VisualServer.CanvasItemSetZIndex(upgradeIndicator.GetCanvasItem(), 1);
			}
		}
		// The sticky count is shown one higher than the behaviour reports. A report of 0 becomes 1
		// and is hidden, and a report of 2 shows 3. In the weapon gear pile, the pile rules
		// override this: portrait mode shows only the top card, and otherwise cards below the
		// full-size limit always show.
		if (cardBehavior is IStickyCardBehavior stickyCardBehavior) {
			var sticky = stickyCardBehavior.Sticky(entity, context);
			sticky += 1;
			var showIndicator = false;
			if (sticky > 0) {
				showIndicator = sticky > 1;
				stickyIndicatorInStackPosition = false;
				if (entity is { hasCardArea: true, cardArea: { Area: CardArea.HeroGearWeapon }, hasCardInPileIndex: true }) {
					if (Invariants.PortraitMode) {
						showIndicator = entity.cardInPileIndex.index == 0;
					} else if (entity.cardInPileIndex.index < Invariants.MaxFullSizeCardsInStack) {
						stickyIndicatorInStackPosition = entity.cardInPileIndex.index != 0;
						showIndicator = true;
					} else {
						showIndicator = false;
					}
				}
			}
			// The stacked sticky indicator uses the same spot to the right of the card as the
			// stacked defense indicator.
			var stickyIndicatorPosition = stickyIndicatorInStackPosition ? new Vector2(Invariants.CardSizeScreen.x * CrispScale + 5 * Invariants.PixelartScale * CrispScale, inStackIndicatorY) : new Vector2(rightIndicatorX, bottomIndicatorY);
			if (this.AddRemoveIndicator(ref stickyIndicator, showIndicator, "sticky_indicator", stickyIndicatorPosition)) {
				stickyIndicator.SetValue(sticky);
			}
		}
		SpellTarget? spellTarget = null;
		var isQuick = false;
		var isSlow = false;
		// Spell cards take the target and cast speed from their behaviour. Other cards use the
		// finalSpellTarget component when they have one.
		if (cardType == CardType.Spell && cardBehavior is BasicSpellCardBehavior spellCard) {
			spellTarget = spellCard.SpellTarget;
			isQuick = spellCard.IsQuickCast;
			isSlow = spellCard.IsSlowCast;
		} else if (entity is {hasFinalSpellTarget: true}) {
			spellTarget = entity.finalSpellTarget.spellTarget;
			isQuick = entity.finalSpellTarget.quickCast;
			isSlow = entity.finalSpellTarget.slowCast;
		}
		if (this.AddRemoveIndicator(ref spellTargetIndicator, spellTarget != null, "spell_target_indicator", new Vector2(leftIndicatorX, bottomIndicatorY))) {
			// Each spell target type has its own background texture. Any other target leaves the
			// indicator with a null texture.
			spellTargetIndicator.SetBGTexture(spellTarget switch {
				SpellTarget.Health => (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/indicatorSpellTargetHealth.tres"),
				SpellTarget.Empty => (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/indicatorSpellTargetEmpty.tres"),
				SpellTarget.Scroll => (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/indicatorSpellTargetScroll.tres"),
				SpellTarget.Hero => (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/indicatorSpellTargetHero.tres"),
				SpellTarget.Teleport => (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/indicatorSpellTargetTeleport.tres"),
				_ => null,
			});
			spellTargetIndicator.SetQuick(isQuick);
			spellTargetIndicator.SetSlow(isSlow);
		}
		// The teleportable marker sits at the centre of the indicator grid. It shows only for
		// cards that can be interacted with by teleport.
		this.AddRemoveIndicator(ref teleportableIndicator, entity is { hasCardInteractable: true, cardInteractable: { byTeleport: true } }, "teleportable_indicator", new Vector2((leftIndicatorX + rightIndicatorX) / 2, (topIndicatorY + bottomIndicatorY) / 2));
		#region "Front"
		// The front-face work runs only while the front is showing. Otherwise, the branch below
		// only handles shine and stops the continuous particles.
		if (frontVisible) {
			var text = "";
			// The description is regenerated only while the node is visible in the tree. When it
			// is hidden, text stays empty, so AlignAtTop below treats the card as having no
			// description.
			if (visible) {
				if (ForceDescription != null) {
					text = ForceDescription;
					description.SetText(text, CrispScale);
				} else {
					text = CardStuff.Card.CardDescriptions.Generate(cardBehavior!, entity, context);
					description.SetText(text, CrispScale, entity.hasInscription && entity.card.data.BaseID == "wall", cardType == CardType.Weapon || cardType == CardType.Armor);
				}
			}
			if (ForcePortrait != null) {
				portrait.SetPortrait(ForcePortrait, "default");
			} else if (cardType == CardType.Hero) {
				// Hero animation priority runs: forced animation, then death, running during a
				// board move, cheering within 800 ms of the last cast, and otherwise default.
				var walk = entity is { hasCardMove: true, cardMove: { Name: CardMoveComponent.MoveName.MoveOnBoard } };
				var recentlyCast = Time.GetTicksMsec() - lastCastTime < 800;
				var animation = "default";
				if (ForcePortraitAnimation != null) {
					animation = ForcePortraitAnimation;
				} else if (context.isHeroDied) {
					animation = "die";
				} else if (walk) {
					animation = "run";
				} else if (recentlyCast) {
					animation = "cheer";
				}
				portrait.SetPortrait(cardDataId, animation);
			} else {
				portrait.SetPortrait(cardDataId, "default");
			}
			portrait.IsEthereal = entity.isEthereal;
			portrait.CrispScale = CrispScale;
			// Fill is set for the spell-like types, for contraptions except the door and shrine
			// ones, and for walls, spikes and moving walls among props.
			portrait.Fill = cardType == CardType.Sin || cardType == CardType.Aura || cardType == CardType.Scroll || cardType == CardType.Spell || cardType == CardType.Affliction || cardType == CardType.Punishment
			        || cardType == CardType.Contraption && !(cardDataId == "barredDoor" || cardDataId == "cellDoor" || cardDataId.StartsWith("shrine"))
			        || cardType == CardType.Prop && (cardDataId == "wall" || cardDataId == "spikes" || cardDataId.StartsWith("movingWall"));
			// The portrait is aligned at the top unless the card is loot or a character/prop card
			// with no description text.
			portrait.AlignAtTop = !(
				cardType == CardType.Loot || (
					cardType == CardType.Hero && text == ""
				) || (
					cardType == CardType.Prop && text == ""
				) || (
					cardType == CardType.Monster && text == ""
				) || (
					cardType == CardType.Boss && text == ""
				) || (
					cardType == CardType.NPC && text == ""
				)
			);
			//Flipping
			if (ForcePortraitFlip != null) {
				portrait.SetFlipH((bool) ForcePortraitFlip);
			} else {
				// Monsters, bosses and captured heroes on the board turn towards the hero while
				// face up. The difference is the hero's column minus this card's column, and a
				// negative value flips the portrait. When both are in the same column, the last
				// facing is kept.
				if (cardType == CardType.Monster || cardType == CardType.Boss || cardType == CardType.CapturedHero) {
					if (heroObserver.IsActive && entity is { hasBoardLocation: true } && entity.isCardFlipped) {
						var difference = heroObserver.Location.Col - entity.boardLocation.location.Col;
						if (difference != 0) {
							portrait.SetFlipH(difference < 0);
						}
					}
				} else if (cardType == CardType.Hero) {
					if (entity.hasCardMove) {
						if (entity.cardMove.Name == CardMoveComponent.MoveName.MoveOnBoard) {
							// The hero faces the direction of its board move, and a vertical move
							// keeps the previous facing.
							var sign = entity.cardMove.End.Position.x - entity.cardMove.Start.Position.x;
							if (sign != 0) {
								portrait.SetFlipH(sign < 0);
							}
						} else if (entity.cardMove.Name == CardMoveComponent.MoveName.Combat) {
							// During combat and pre-combat moves, only fixed-interpolation moves
							// change the facing, and the two use opposite comparisons of end and
							// start x.
							if (entity.cardMove.End.RotationZ != 0 && entity.cardMove.Inter is FixedInterpolation) {
								portrait.SetFlipH(entity.cardMove.End.Position.x < entity.cardMove.Start.Position.x);
							}
						} else if (entity.cardMove.Name == CardMoveComponent.MoveName.PreCombat) {
							if (entity.cardMove.Inter is FixedInterpolation) {
								portrait.SetFlipH(entity.cardMove.End.Position.x > entity.cardMove.Start.Position.x);
							}
						}
					} else if (entity.hasBoardLocation && context.uIMouseHoveredEntity is { hasBoardLocation: true } && !ActionService.AreQueueActionsExecuting(context, ActionQueueName.Game)) {
						// When the hero is idle and no game action is running, it faces the board
						// card under the mouse.
						var difference = context.uIMouseHoveredEntity.boardLocation.location.Col - entity.boardLocation.location.Col;
						if (difference != 0) {
							portrait.SetFlipH(difference < 0);
						}
					}
				} else if (cardType == CardType.Weapon) {
					// A weapon's portrait is hidden only beyond MaxFullSizeCardsInStack in the
					// hero's weapon pile, unless the UI is hidden or portrait mode is on.
					portrait.SetShow(!entity.hasCardArea || entity.cardArea.Area != CardArea.HeroGearWeapon || !entity.hasCardInPileIndex || entity.cardInPileIndex.index <= Invariants.MaxFullSizeCardsInStack || ForceHideUIElements || Invariants.PortraitMode);
				} else if (cardType == CardType.Armor) {
					portrait.SetShow(!entity.hasCardArea || entity.cardArea.Area != CardArea.HeroGearArmor || !entity.hasCardInPileIndex || entity.cardInPileIndex.index <= Invariants.MaxFullSizeCardsInStack || ForceHideUIElements || Invariants.PortraitMode);
				}
			}

			// Quick and slow markers come from scrolls, from armour not yet worn in the hero's
			// armour slot, and from contraptions.
			if (cardBehavior is BasicScrollCardBehavior scrollCardBehavior) {
				var quick = scrollCardBehavior.IsQuickCast;
				var slow = scrollCardBehavior.IsSlowCast;
				portrait.SetQuickAndSlow(quick, slow);
			} else if (cardBehavior is BasicArmorCardBehavior armorCardBehavior && entity is {hasCardArea: true} && entity.cardArea.Area != CardArea.HeroGearArmor) {
				var quick = armorCardBehavior.IsQuickEquip;
				var slow = armorCardBehavior.IsSlowEquip;
				portrait.SetQuickAndSlow(quick, slow);
			} else if (cardBehavior is BasicContraptionCardBehavior trapCardBehavior) {
				var quick = trapCardBehavior.IsQuickActivate;
				var slow = trapCardBehavior.IsSlowActivate;
				portrait.SetQuickAndSlow(quick, slow);
			}
			// The replaceable marker sits one art pixel above the final marker's slot, so both can
			// show at once.
			this.AddRemoveIndicator(ref replaceableIndicator, cardBehavior is ICantrippingCardBehavior { } cantripping && cantripping.IsCantripActive() && cantripping.GetCantripType() == ICantrippingCardBehavior.CantripTarget.DrawOntoBoard, "replaceable_indicator", new Vector2(rightIndicatorX, bottomIndicatorY - Invariants.PixelartScale * CrispScale));
			this.AddRemoveIndicator(ref finalIndicator, cardBehavior is IFinalCardBehavior {IsFinal: true}, "final_indicator", new Vector2(rightIndicatorX, bottomIndicatorY));
			var hadInteractibleGlow = hasInteractibleGlow;
			// The glow needs interactivity and an idle game action queue, or ForceInteractibleGlow
			// set to true. ForceInteractibleGlow set to false vetoes it in every case.
			hasInteractibleGlow =
				((entity.hasCardInteractable || entity.isSpellInteractable) && !ActionService.AreQueueActionsExecuting(context, ActionQueueName.Game) || ForceInteractibleGlow == true) && ForceInteractibleGlow != false;
			// _Draw paints the glow, so a redraw is queued only when the flag flips.
			if (hadInteractibleGlow != hasInteractibleGlow) {
				Update();
			}
			var greyedForRemoteAbility = entity.hasReachableVia || entity.hasCardInteractable;
			var hadGrey = greyed;
			if (ForceGreyedOut != null) {
				greyed = (bool) ForceGreyedOut;
			} else {
				// A card is greyed in four cases. Board cards that are not hero or boss and that
				// cannot be reached or interacted with are greyed, and NPCs are exempt.
				// Weapons and armour stacked under another card are greyed. Completed quests are
				// greyed.
				greyed = (entity is {hasCardArea: true, cardArea: {Area: CardArea.Board}, isHero: false, isBoss: false} && !greyedForRemoteAbility && !ForceHideUIElements && cardType != CardType.NPC || entity is { hasCardArea: true, cardArea: { Area: CardArea.HeroGearWeapon }, hasCardInPileIndex: true, cardInPileIndex: {index: > 0} } && cardType == CardType.Weapon && !ForceHideUIElements || entity is { hasCardArea: true, cardArea: { Area: CardArea.HeroGearArmor }, hasCardInPileIndex: true, cardInPileIndex: {index: > 0} } && cardType == CardType.Armor && !ForceHideUIElements || (done && !ForceHideUIElements));
			}
			// This modulate also tints what _Draw paints, which is why a change in the grey state
			// calls Update.
			frontContainer.Modulate = greyed ? halfGreyColor : whiteColor;
			if (hadGrey != greyed) {
				Update();
			}			
			// && binds tighter than ||, so the locked doors shine only once the floor is won.
			// Exits, loot, unlocked doors, ropes and ForceSparkle always shine.
			StartStopShine(cardType == CardType.Exit || cardType == CardType.Loot || cardDataId is "lockedDoor" or "lockedWingDoor" && context.IsFloorWon || cardDataId is "unlockedDoor" or "rope" || ForceSparkle);
			if (auraParticles != null) {
				auraParticles.Emitting = auraParticles.Visible = true;
			}
			if (deathParticles != null) {
				deathParticles.Emitting = deathParticles.Visible = true;
			}
			if (constantHealParticles != null) {
				constantHealParticles.Emitting = constantHealParticles.Visible = true;
			}
			if (constantHeartParticles != null) {
				constantHeartParticles.Emitting = constantHeartParticles.Visible = true;
			}
		} else {
			// Face-down cards shine for the same cases except ropes and ForceSparkle. A card shown
			// as missing never shines.
			StartStopShine(!ForceShowAsMissing && (cardType == CardType.Exit || cardType == CardType.Loot || cardDataId is "lockedDoor" or "lockedWingDoor" && context.IsFloorWon || cardDataId is "unlockedDoor"));
			if (auraParticles != null) {
				auraParticles.Emitting = auraParticles.Visible = false;
			}
			if (deathParticles != null) {
				deathParticles.Emitting = deathParticles.Visible = false;
			}
			if (constantHealParticles != null) {
				constantHealParticles.Emitting = constantHealParticles.Visible = false;
			}
			if (constantHeartParticles != null) {
				constantHeartParticles.Emitting = constantHeartParticles.Visible = false;
			}
		}
		#endregion

		//See Stealth
		if (entity.hasStealth) {
			// Stealth halves the portrait's opacity whether or not the front is showing.
			portrait.Modulate = halfOpaqueColor;
		} else {
			portrait.Modulate = whiteColor;
		}
		// The behaviour decides every frame whether the attention particles exist.
		StartStopAttention(cardBehavior!.RequiresAttention(entity));

		// The hash is stored even while the card is hidden, so a change that happens out of sight
		// triggers no relayout. visible is part of the hash, though, so becoming visible does
		// trigger one.
		if (invariantsChanged) {
			if (visible) {
				runUpdateAfterInvariantsChanged = 2;
			}
			lastSeenInvariantHash = invariantsHash;
		}
		// After a change, the layout runs on this frame and on the next.
		if (runUpdateAfterInvariantsChanged > 0) {
			UpdateAfterInvariantsChanged();
			runUpdateAfterInvariantsChanged--;
		}
	}

	/// <summary>
	/// Creates the shine emitter on the first frame it is wanted, and removes and frees it as soon
	/// as it is not. The reference is cleared so that the next request creates a new one.
	/// </summary>
	private void StartStopShine(bool shouldShine) {
		if (shineParticles == null & shouldShine) {
			shineParticles = ((PackedScene)ResourceLoader.Load("res://scenes/particles_shine.tscn")).Instance<CPUParticles2D>();
			AddChild(shineParticles);
		} else if (shineParticles != null && !shouldShine) {
			RemoveChild(shineParticles);
			shineParticles.QueueFree();
			shineParticles = null;
		}
	}

	/// <summary>
	/// Works like StartStopShine, for the attention emitter.
	/// </summary>
	private void StartStopAttention(bool should) {
		if (attentionParticles == null & should) {
			attentionParticles = ((PackedScene)ResourceLoader.Load("res://scenes/particles_attention.tscn")).Instance<CPUParticles2D>();
			AddChild(attentionParticles);
		} else if (attentionParticles != null && !should) {
			RemoveChild(attentionParticles);
			attentionParticles.QueueFree();
			attentionParticles = null;
		}
	}

	private void AddIndicator<I>(ref I indicator, string indicatorSceneName, bool behind = true) where I : DefaultIndicatorNode {
		indicator = ((PackedScene) ResourceLoader.Load($"res://scenes/{indicatorSceneName}.tscn")).Instance<I>();
		GetNode<Control>("%Indicators").AddChild(indicator);
		if (behind) {
			GetNode<Control>("%Indicators").MoveChild(indicator, 0);
		}
		indicator.ForceAnim();
	}
	
	/// <summary>
	/// Shows or hides one optional indicator and returns true only when it is shown, after updating
	/// its scale and position. Callers put value updates inside the true branch. Hiding frees the
	/// node and nulls the reference, so the next show creates a new one.
	/// </summary>
	private bool AddRemoveIndicator<I>(ref I? indicator, bool add, string indicatorSceneName, Vector2 position, bool behind = true) where I : DefaultIndicatorNode {
		if (add) {
			if (indicator == null) {
				AddIndicator(ref indicator, indicatorSceneName, behind);
			}
			indicator.CrispScale = CrispScale;
			indicator.RectPosition = position;
			return true;
		} else {
			if (indicator != null) {
				GetNode<Control>("%Indicators").RemoveChild(indicator);
				indicator.QueueFree();
				indicator = null;
			}
		}

		return false;
	}

	/// <summary>
	/// Paints the card body under its children. A face-up card gets a fill, the optional glow, the
	/// border, the top decorations and the header. A face-down card gets the back fill or the
	/// missing frame, plus a centred emblem.
	/// </summary>
	public override void _Draw() {
		base._Draw();
		var normalPixel = Invariants.PixelartScale * CrispScale;
		if (frontContainer.Visible) {
			var frontContainerModulate = frontContainer.Modulate;
			DrawSetTransform(Vector2.Zero, 0, Vector2.One);
			// The fill is inset one art pixel on every side. With normalPixel 2 and a card of 100
			// by 140, it covers (2, 2) to 98 by 138 at size 96 by 136, tinted by the type colour
			// and the grey modulate.
			DrawTextureRect(whiteTexture, new Rect2(normalPixel, normalPixel, Invariants.CardSizeScreen * CrispScale - Vector2.One * 2 * normalPixel), false, CardResourcesAutoloader.FrontBGColors[cardType] * frontContainerModulate);
			if (hasInteractibleGlow) {
				// The glow starts 3 art pixels above and left of the card and is 6 art pixels
				// larger, so it rims the card by 3 on every side.
				DrawSetTransform(new Vector2(-3, -3) * normalPixel, 0, Vector2.One);
				if (entity!.isSpellInteractable && glowTextureSpell != null) {
					this.DrawNinePatch(glowTextureSpell, (Invariants.CardSizeScreen.x + 6 * Invariants.PixelartScale) * CrispScale, (Invariants.CardSizeScreen.y + 6 * Invariants.PixelartScale) * CrispScale, normalPixel, 6, 6, 6, 6);
				} else if (glowTexture != null) {
					this.DrawNinePatch(glowTexture, (Invariants.CardSizeScreen.x + 6 * Invariants.PixelartScale) * CrispScale, (Invariants.CardSizeScreen.y + 6 * Invariants.PixelartScale) * CrispScale, normalPixel, 6, 6, 6, 6);
				}
			}
			// The border without shadow is used while the glow shows or when ForceHideShadow is
			// set.
			var usedPortraitTexture = ForceHideShadow || hasInteractibleGlow ? bgTextureNoShadow : bgTexture;
			if (usedPortraitTexture != null) {
				DrawSetTransform(Vector2.Zero, 0, Vector2.One);
				this.DrawNinePatch(usedPortraitTexture, Invariants.CardSizeScreen.x * CrispScale + normalPixel, Invariants.CardSizeScreen.y * CrispScale + normalPixel, normalPixel, 3, 3, 3, 3, false, frontContainerModulate);
			}
			
			// The decorations are drawn with one texel per art pixel. Their top sits at 2 - 8 = -6
			// art pixels, above the card edge. baseTop, 24, is the width used to centre the middle
			// decoration and to place the right one.
			var baseTop = 24;
			var dumbScale = 8;
			var scaledBaseTop = normalPixel * baseTop;
			var scaledDumbScale = normalPixel * dumbScale;
			if (topDecoLeft != null) {
				var position = new Vector2(-normalPixel * 2, normalPixel * 2 - scaledDumbScale);
				DrawSetTransform(position, 0, new Vector2(normalPixel, normalPixel));
				DrawTexture(topDecoLeft, Vector2.Zero, frontContainerModulate);
			}
			if (topDecoCenter != null) {
				var position = new Vector2(Invariants.CardSizeScreen.x * CrispScale / 2 - scaledBaseTop / 2, normalPixel * 2 - scaledDumbScale);
				DrawSetTransform(position, 0, new Vector2(normalPixel, normalPixel));
				DrawTexture(topDecoCenter, Vector2.Zero, frontContainerModulate);
			}
			if (topDecoRight != null) {
				var position = new Vector2(Invariants.CardSizeScreen.x * CrispScale - scaledBaseTop + normalPixel * 2, normalPixel * 2 - scaledDumbScale);
				DrawSetTransform(position, 0, new Vector2(normalPixel, normalPixel));
				DrawTexture(topDecoRight, Vector2.Zero, frontContainerModulate);
			}

			if (headerBGTexture != null) {
				var headerHeight = Invariants.CardTopHeight * CrispScale;
				// The header starts 3 art pixels left of the card and is 6 wider, so it overhangs
				// both sides equally. It is tinted by the per-type header colour and the grey
				// modulate.
				DrawSetTransform(new Vector2(-3, 2) * normalPixel, 0, Vector2.One);
				this.DrawNinePatch(headerBGTexture, Invariants.CardSizeScreen.x * CrispScale + 6 * normalPixel, headerHeight + 2 * normalPixel, normalPixel, 4, 4, 4, 5, true, frontContainerModulate * CardResourcesAutoloader.HeaderColors[cardType]);
			}
		} else if (!isVisuallyFlipped) {
			//Background
			if (ForceShowAsMissing) {
				// A card shown as missing uses the missing frame and, below, the empty emblem
				// instead of its own.
				if (bgMissingTexture != null) {
					this.DrawNinePatch(bgMissingTexture, Invariants.CardSizeScreen.x * CrispScale, Invariants.CardSizeScreen.y * CrispScale, normalPixel, 6, 6, 6, 6, true);
				}
			} else {
				DrawSetTransform(Vector2.Zero, 0, Vector2.One);
				// The back fill uses the per-type back colour and ignores the grey modulate.
				DrawTextureRect(whiteTexture, new Rect2(normalPixel, normalPixel, Invariants.CardSizeScreen * CrispScale - Vector2.One * 2 * normalPixel), false, CardResourcesAutoloader.BackBGColors[cardType]);
				if (bgBackTexture != null) {
					this.DrawNinePatch(bgBackTexture, Invariants.CardSizeScreen.x * CrispScale, Invariants.CardSizeScreen.y * CrispScale, normalPixel, 2, 2, 2, 2);
				}
			}

			//Inner bordered area
			var emblem = ForceShowAsMissing ? emblemTextureEmpty : emblemTexture;
			if (emblem != null) {
				// The emblem's texel size is multiplied by normalPixel before centring, matching
				// the draw scale set on the next line.
				var emblemPosition = (Invariants.CardSizeScreen * CrispScale) / 2 - emblem.GetSize() / 2 * normalPixel;
				DrawSetTransform(emblemPosition, 0, new Vector2(normalPixel, normalPixel));
				DrawTexture(emblem, Vector2.Zero);
			}
		}
	}

	/// <summary>
	/// Binds the node to an entity. It registers the five listeners, builds the behaviour and its
	/// card type, picks decorations, header, glow, movement and emblem textures, creates the
	/// continuous particles, sets the name and adds the modifier badges. Layout follows in _Process
	/// through the hash.
	/// </summary>
	public void Link(GameEntity entity, GameContext context) {
		this.entity = entity;
		this.context = context;
		entity.AddCardMoveListener(this);
		entity.AddCardMoveRemovedListener(this);
		entity.AddAnimationTriggerListener(this);
		entity.AddGameCardActiveListener(this);
		entity.AddGameCardActiveRemovedListener(this);

		// The behaviour is rebuilt from the card data on each Link. Most later choices read
		// cardType and cardBehavior from here.
		cardBehavior = CardRepository.GenerateCardBehaviorFromData(entity.card.data);
		cardType = cardBehavior.CardType;
		// The decorations are cleared first, so a card type without decorations draws none.
		topDecoLeft = topDecoCenter = topDecoRight = null;
		if (cardType == CardType.Armor) {
			topDecoLeft = (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardDecoTopArmorLeft.tres");
			topDecoRight = (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardDecoTopArmorRight.tres");
		} else if (cardType == CardType.Weapon) {
			topDecoCenter = (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardDecoTopWeaponCenter.tres");
		} else if (cardType == CardType.Scroll) {
			topDecoRight = (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardDecoTopScrollRight.tres");
		} else if (cardType == CardType.Aura) {
			topDecoCenter = (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardDecoTopAuraCenter.tres");
		} else if (cardType == CardType.Affliction) {
			topDecoCenter = (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardDecoTopCurseCenter.tres");
		} else if (cardType == CardType.Contraption) {
			topDecoCenter = (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardDecoTopContraptionCenter.tres");
		} else if (cardType == CardType.Potion) {
			topDecoCenter = (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardDecoTopPotionCenter.tres");
		} else if (cardType == CardType.Spell) {
			topDecoLeft = (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardDecoTopSpellLeft.tres");
			topDecoRight = (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardDecoTopSpellRight.tres");
		}

		// Health cards and quests get a left-aligned name and the alternate header, leaving room
		// for the health or quest icon on the left.
		if (entity.hasHealth || cardType == CardType.Quest) {
			cna.Get<CardNameNode>("%NameWrapper").SetAlign(Label.AlignEnum.Left);
			headerBGTexture = (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardHeaderBGAlt.tres");
		} else {
			cna.Get<CardNameNode>("%NameWrapper").SetAlign(Label.AlignEnum.Center);
			headerBGTexture = (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardHeaderBG.tres");
		}
		
		// The quest icon texture is named by the behaviour's QuestIcon.
		if (cardType == CardType.Quest && cardBehavior is BasicQuestCardBehavior questCardBehavior) {
			cna.Get<QuestIconNode>("%QuestIcon").SetBGTexture((AtlasTexture) ResourceLoader.Load($"res://assets/TexturePacker/pa.sprites/{questCardBehavior.QuestIcon}.tres"));
			cna.Get<QuestIconNode>("%QuestIcon").Visible = true;
		} else {
			cna.Get<QuestIconNode>("%QuestIcon").Visible = false;
		}

		// The glow texture follows the behaviour's glow type, and ForceBlueInteractibleGlow forces
		// the MoveOver texture. Spell interactions always use the separate spell glow.
		if (cardBehavior.CardGlowType == CardGlowType.MoveOver || ForceBlueInteractibleGlow) {
			glowTexture = (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardInteractableGlow.tres");
		} else if (cardBehavior.CardGlowType == CardGlowType.Interact) {
			glowTexture = (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardInteractableGlowActivate.tres");
		} else {
			glowTexture = (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardInteractableGlowAlt.tres");
		}
		glowTextureSpell = (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardInteractableGlowSpell.tres");
		
		// AI movers get a texture per movement type. Unlisted types get null, which hides the
		// movement indicator in _Process.
		if (cardBehavior is IAIMovingCardBehavior aiMovingCardBehavior) {
			movementIndicatorTexture = aiMovingCardBehavior.MovementType switch {
				MovementType.WalkOnlyStraightTowardsHero4Neighbor => (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/movementTypeWalk.tres"),
				MovementType.WalkOnlyDiagonalTowardsHero8Neighbor => (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/movementTypeWalkDiagonal.tres"),
				MovementType.WalkStraightAndDiagonalTowardsHero4Neighbor => (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/movementTypeWalkStraightAndDiagonal.tres"),
				_ => null,
			};
		} else if (cardType == CardType.Hero) {
			movementIndicatorTexture = (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/indicatorBGTeleportAlt.tres");
		}
		// Arcana armour and the "mage" card use the alternate background on their defense
		// indicator.
		if (cardBehavior is BasicArmorCardBehavior { IsArcana: true } || (entity is { hasCard: true } && entity.card.data.BaseID == "mage")) {
			cna.Get<DefenseIndicatorNode>("%DefenseIndicator").SetBGTexture((AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/indicatorBGFocusAlt.tres"));
		}
		// Every card type must have an emblem. Any type missing from this switch throws
		// ArgumentOutOfRangeException, and Link stops before particles, name and modifiers are
		// set.
		emblemTexture = cardType switch {
			CardType.Armor => (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardEmblemArmorAlt.tres"),
			CardType.Scroll => (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardEmblemScrollAlt.tres"),
			CardType.Spell => (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardEmblemSpellAlt.tres"),
			CardType.Contraption => (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardEmblemContraptionAlt.tres"),
			CardType.Affliction => (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardEmblemCurseAlt.tres"),
			CardType.Aura => (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardEmblemAuraAlt.tres"),
			CardType.Sin => (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardEmblemSinAlt.tres"),
			CardType.Weapon => (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardEmblemWeaponAlt.tres"),
			CardType.Trinket => (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardEmblemTrinketAlt.tres"),
			CardType.Monster => (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardEmblemEnemyAlt.tres"),
			CardType.Boss => (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardEmblemEnemyAlt.tres"),
			CardType.Hallway => (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardEmblemDoorAlt.tres"),
			CardType.Door => entity.card.data.BaseID == "lockedWingDoor" ? (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardEmblemWingedDoorAlt.tres") : (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardEmblemDoorAlt.tres"),
			CardType.LockedDoor => (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardEmblemDoorAlt.tres"),
			CardType.Backtrack => (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardEmblemBacktrackAlt.tres"),
			CardType.Punishment => (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardEmblemBacktrackAlt.tres"),
			CardType.Exit => (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardEmblemDoorAlt.tres"),
			CardType.Loot => (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardEmblemLootAlt.tres"),
			CardType.Hero => (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardEmblemHeroAlt.tres"),
			CardType.CapturedHero => (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardEmblemHeroAlt.tres"),
			CardType.Quest => (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardEmblemPropAlt.tres"),
			CardType.Potion => (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardEmblemPotionAlt.tres"),
			CardType.Prop => (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardEmblemPropAlt.tres"),
			CardType.NPC => (AtlasTexture) ResourceLoader.Load("res://assets/TexturePacker/pa.sprites/cardEmblemNPCAlt.tres"),
			_ => throw new ArgumentOutOfRangeException(nameof(cardType), cardType, null),
		};

		// The else-if chain creates at most one continuous emitter per card. The death and heal
		// emitters are lifted to z 3, level with the white-out mask.
		if (cardType == CardType.Aura) {
			auraParticles = ((PackedScene)ResourceLoader.Load("res://scenes/particles_aura.tscn")).Instance<CPUParticles2D>();
			AddChild(auraParticles);
		} else if (cardType == CardType.Backtrack || cardType == CardType.Punishment) {
			deathParticles = ((PackedScene) ResourceLoader.Load("res://scenes/particles_death.tscn")).Instance<CPUParticles2D>();
			AddChild(deathParticles);
			if (ComplexZIndexHandling) {
				VisualServer.CanvasItemSetZIndex(deathParticles.GetCanvasItem(), 3);
			}
		} else if (entity.card.data.BaseID == "fountainOfHealth") {
			constantHealParticles = ((PackedScene) ResourceLoader.Load("res://scenes/particles_constant_heal.tscn")).Instance<CPUParticles2D>();
			AddChild(constantHealParticles);
			if (ComplexZIndexHandling) {
				VisualServer.CanvasItemSetZIndex(constantHealParticles.GetCanvasItem(), 3);
			}
		} else if (entity.card.data.BaseID == "fountainOfVitality") {
			constantHeartParticles = ((PackedScene) ResourceLoader.Load("res://scenes/particles_constant_heart.tscn")).Instance<CPUParticles2D>();
			AddChild(constantHeartParticles);
			if (ComplexZIndexHandling) {
				VisualServer.CanvasItemSetZIndex(constantHeartParticles.GetCanvasItem(), 3);
			}			
		}
		
		// The generated name is replaced for inscribed walls only when the language option is
		// English.
		var cardName = CardStuff.Card.CardNames.Generate(entity.card.data);
		if (entity.card.data.BaseID == "wall" && entity.hasInscription && OptionsService.GetOrDefault().Language == "en") {
			cardName = "Inscribed Wall";
		}	
		GetNode<CardNameNode>("%NameWrapper").SetText(cardName, CrispScale);

		// Each modifier adds its own badge scene through AddModifier, whose texture is named
		// cardModifier plus the given name.
		if (cardBehavior is BasicScrollCardBehavior {IsOneShot: true}) {
			AddModifier("Oneshot");
		}
		if (entity.isEthereal) {
			AddModifier("Ethereal");
		}
		if (entity.isTemporary) {
			AddModifier("Temporary");
		}
		if (entity.hasImmunityToWeaponAttacks) {
			AddModifier("ImmunityWeaponAttacks");
		}
		if (entity.hasImmunityToAuras) {
			AddModifier("ImmunityAuras");
		}
		if (entity.hasImmunityToFire) {
			AddModifier("ImmunityFire");
		}
		if (entity.hasImmunityToHoly) {
			AddModifier("ImmunityHoly");
		}
		if (entity.hasImmunityToLightning) {
			AddModifier("ImmunityLightning");
		}
		if (entity.hasImmunityToPoison) {
			AddModifier("ImmunityPoison");
		}
		if (entity.hasImmunityToPush) {
			AddModifier("ImmunityPush");
		}
		if (entity.hasImmunityToScrolls) {
			AddModifier("ImmunityScrolls");
		}
		if (entity.hasImmunityToSleep) {
			AddModifier("ImmunitySleep");
		}
		if (entity.hasImmunityToSpells) {
			AddModifier("ImmunitySpells");
		}
		if (entity.hasImmunityToTrinkets) {
			AddModifier("ImmunityTrinkets");
		}
		// Queues a redraw so that _Draw uses the textures just loaded.
		Update();
		return;

		// Reuses AddIndicator, so every badge goes to index 0 under the Indicators node.
		void AddModifier(string name) {
			AddIndicator(ref modifierIndicator, "modifier_indicator");
			modifierIndicator.SetBGTexture((AtlasTexture) ResourceLoader.Load($"res://assets/TexturePacker/pa.sprites/cardModifier{name}.tres"));
		}
	}

	/// <summary>
	/// Removes the five listeners and clears the entity and context, after which _Process returns
	/// early. It returns the entity that was linked, or null if none was. Indicators, particles and
	/// loaded textures stay in place.
	/// </summary>
	public GameEntity? Unlink() {
		if (entity != null) {
			var temp = entity;
			// Each removal is guarded by the matching listener component, and forceRemoval is
			// passed to the removal call each time.
			if (entity.hasCardMoveListener) {
				entity.RemoveCardMoveListener(this, forceRemoval: true);
			}
			if (entity.hasCardMoveRemovedListener) {
				entity.RemoveCardMoveRemovedListener(this, forceRemoval: true);
			}
			if (entity.hasAnimationTriggerListener) {
				entity.RemoveAnimationTriggerListener(this, forceRemoval: true);
			}
			if (entity.hasGameCardActiveListener) {
				entity.RemoveGameCardActiveListener(this, forceRemoval: true);
			}
			if (entity.hasGameCardActiveRemovedListener) {
				entity.RemoveGameCardActiveRemovedListener(this, forceRemoval: true);
			}
			entity = null;
			context = null;
			return temp;
		}
		return null;
	}

	/// <summary>
	/// Builds 40 emission points, 10 per side, walking the card border clockwise from the top-left
	/// corner. Each point's normal points outward, so shine particles fly away from the edge.
	/// </summary>
	private void PlaceParticlesOnCardBorder(CPUParticles2D p) {
		var positionLineCount = 4;
		var positionLocationsPerLine = 10;
		// The points are in unscaled card units. The emitter's Scale of CrispScale, set below,
		// enlarges them along with the card.
		var points = new Vector2[positionLineCount * positionLocationsPerLine];
		var normals = new Vector2[positionLineCount * positionLocationsPerLine];
		for (var i = 0; i < positionLineCount; i++) {
			Vector2 e1;
			switch (i) {
				case 0:
					e1 = new Vector2(1, 0);
					break;
				case 1:
					e1 = new Vector2(0, 1);
					break;
				case 2:
					e1 = new Vector2(-1, 0);
					break;
				default:
					e1 = new Vector2(0, -1);
					break;
			}
			var side1 = e1;
			// Turning the side direction by (y, -x) gives the outward normal. The top side (1, 0)
			// gets (0, -1), which is up in screen coordinates.
			var side2 = new Vector2(side1.y, -side1.x);
			float length;
			switch (i) {
				case 0:
				case 2:
					length = Invariants.CardSizeScreen.x;
					break;
				default:
					length = Invariants.CardSizeScreen.y;
					break;
			}
			Vector2 e;
			switch (i) {
				case 0:
					e = new Vector2(0, 0);
					break;
				case 1:
					e = new Vector2(Invariants.CardSizeScreen.x, 0);
					break;
				case 2:
					e = new Vector2(Invariants.CardSizeScreen.x, Invariants.CardSizeScreen.y);
					break;
				default:
					e = new Vector2(0, Invariants.CardSizeScreen.y);
					break;
			}
			var origin = e;
			for (var j = 0; j < positionLocationsPerLine; j++) {
				// particle(j) runs from 0 to 1 inclusive in ninths. A top side 100 wide gets
				// points at x = 0, 11.1 and so on up to 100, and each corner appears on two sides.
				points[i * positionLocationsPerLine + j] = origin + side1 * particle(j) * length;
				normals[i * positionLocationsPerLine + j] = side2;
			}
		}
		p.EmissionPoints = points;
		p.EmissionNormals = normals;
		p.EmissionShape = CPUParticles2D.EmissionShapeEnum.DirectedPoints;
		// The particle size scales with card width: a card 64 wide uses 1.
		p.ScaleAmount = Invariants.CardSizeScreen.x / 64;
		p.Scale = new Vector2(CrispScale, CrispScale);
		return;

		float particle(int i) {
			return (float) i / (positionLocationsPerLine - 1);
		}
	}

	/// <summary>
	/// Nothing happens on move events, because _Process reads the cardMove component directly every
	/// frame.
	/// </summary>
	public void OnCardMoveRemoved(GameEntity entity) {
	}

	public void OnCardMove(
		GameEntity entity, MoveState start, MoveState end, IInterpolation inter, CardMoveComponent.MoveName name, int startTick
	) {
	}

	/// <summary>
	/// Turns each animation trigger raised on the entity into floating text, particles, a flash or
	/// a wiggle. Unknown trigger IDs are ignored but still advance the counter.
	/// </summary>
	public void OnAnimationTrigger(GameEntity entity, ISet<AnimationTrigger> triggers) {
		if (ForceDisableAnimationTriggers) {
			return;
		}
		// Triggers can arrive after the node is freed, and this check stops them from touching a
		// dead node.
		if (!Godot.Object.IsInstanceValid(this)) {
			return;
		}
		// The counter offsets each damage number's timeout by its position in the batch. With
		// entity ID 7, the second trigger uses now + 7 + 1 milliseconds.
		var number = 0;
		foreach (var trigger in triggers) {
			if (trigger.AnimationID == "damageNumber") {
				var damage = (int) trigger.Parameters["amount"];
				var timeout = Time.GetTicksMsec() + (ulong) entity.iD.value.ID + (ulong) number;
				FloatingNode.SpawnDamageNumber(GetTree(), entity, damage, timeout, floatingDamageNumberScene);
				if (OptionsService.GetOrDefault().FlashesAndParticles) {
					GetNode<PortraitNode>("%Portrait").Flash();
				}
				// Starts a one-second hurt wiggle in _Process, even with flashes disabled.
				hurtWiggle = 1;
			} else if (trigger.AnimationID == "hurtRegular") {
				// Hit particles are skipped entirely when the flashes option is off.
				if (!OptionsService.GetOrDefault().FlashesAndParticles) {
					continue;
				}
				var particles = particlesHit.Instance<CPUParticles2D>();
				// Effect particles go to the parent at the card's centre in parent coordinates, so
				// they do not rotate or scale with the card. z 30 lifts them above the cards.
				particles.Position = RectPosition + Invariants.CardSizeScreen / 2;
				particles.EmissionShape = CPUParticles2D.EmissionShapeEnum.Rectangle;
				particles.EmissionRectExtents = new Vector2(Invariants.CardSizeScreen.x / 4, Invariants.CardSizeScreen.x / 4);
				particles.ScaleAmount = Invariants.PixelartScale;
				particles.InitialVelocity = 400 * Invariants.PixelartScale;
				particles.Damping = 1.5f * particles.InitialVelocity;
				particles.Restart();
				GetParent().AddChild(particles);
				VisualServer.CanvasItemSetZIndex(particles.GetCanvasItem(), 30);
			} else if (trigger.AnimationID == "blocked") {
				// The "blocked" text always shows, and only the particle burst depends on the
				// flashes option.
				FloatingNode.SpawnFloating(GetTree(), entity.position.value, floatingTextScene, 1.5f).SetText(Floatings.Translate("blocked"));
				if (!OptionsService.GetOrDefault().FlashesAndParticles) {
					continue;
				}
				var particles = particlesBlock.Instance<CPUParticles2D>();
				particles.Position = RectPosition + Invariants.CardSizeScreen / 2;
				particles.EmissionShape = CPUParticles2D.EmissionShapeEnum.Rectangle;
				particles.EmissionRectExtents = new Vector2(Invariants.CardSizeScreen.x / 4, Invariants.CardSizeScreen.x / 4);
				particles.InitialVelocity = 500 * Invariants.PixelartScale;
				particles.Damping = particles.InitialVelocity;
				particles.Gravity = new Vector2(0, 0);
				particles.Restart();
				GetParent().AddChild(particles);
				VisualServer.CanvasItemSetZIndex(particles.GetCanvasItem(), 30);
			} else if (trigger.AnimationID == "locked") {
				var f = FloatingNode.SpawnFloating(GetTree(), entity.position.value, floatingTextScene, 1f);
				// These texts are moved to the screen position of the entity's board cell, so they
				// need a boardLocation component.
				f.RectGlobalPosition = ScreenPositionUtils.CalculateBoardPositionScreen(entity.boardLocation.location);
				f.SetText(Floatings.Translate("locked"));
			} else if (trigger.AnimationID == "immune") {
				var f = FloatingNode.SpawnFloating(GetTree(), entity.position.value, floatingTextScene, 1f);
				f.RectGlobalPosition = ScreenPositionUtils.CalculateBoardPositionScreen(entity.boardLocation.location);
				f.SetText(Floatings.Translate("immune"));
			} else if (trigger.AnimationID == "interact") {
				// The quick and slow parameters are optional here. A missing dictionary or key
				// counts as false, and quick wins if both are set.
				var quick = trigger.Parameters != null && trigger.Parameters.ContainsKey("quick") && (bool) trigger.Parameters["quick"];
				var slow = trigger.Parameters != null && trigger.Parameters.ContainsKey("slow") && (bool) trigger.Parameters["slow"];
				var f = FloatingNode.SpawnFloating(GetTree(), entity.position.value, floatingTextScene, 1f);
				f.SetText(Floatings.Translate("interact"));
				if (quick) {
					f.SetText(Floatings.Translate("quick interact"));
				} else if (slow) {
					f.SetText(Floatings.Translate("slow interact"));
				}
			} else if (trigger.AnimationID == "activate") {
				FloatingNode.SpawnFloating(GetTree(), entity.position.value, floatingTextScene, 1f).SetText(Floatings.Translate("activate"));
			} else if (trigger.AnimationID == "deactivate") {
				FloatingNode.SpawnFloating(GetTree(), entity.position.value, floatingTextScene, 1f).SetText(Floatings.Translate("deactivate"));
			} else if (trigger.AnimationID == "unarmed") {
				var f = FloatingNode.SpawnFloating(GetTree(), entity.position.value, floatingTextScene, 1f);
				f.RectGlobalPosition = ScreenPositionUtils.CalculateBoardPositionScreen(entity.boardLocation.location);
				f.SetText(Floatings.Translate("unarmed"));
			} else if (trigger.AnimationID == "cancelAttack") {
				var f = FloatingNode.SpawnFloating(GetTree(), entity.position.value, floatingTextScene, 1f);
				f.RectGlobalPosition = ScreenPositionUtils.CalculateBoardPositionScreen(entity.boardLocation.location);
				f.SetText(Floatings.Translate("cancel attack"));
			} else if (trigger.AnimationID == "triggerPoison") {
				var f = FloatingNode.SpawnFloating(GetTree(), entity.position.value, floatingTextScene, 1f);
				f.RectGlobalPosition = ScreenPositionUtils.CalculateBoardPositionScreen(entity.boardLocation.location);
				f.SetText(Floatings.Translate("trigger poison"));
			} else if (trigger.AnimationID == "triggerLightning") {
				var f = FloatingNode.SpawnFloating(GetTree(), entity.position.value, floatingTextScene, 1f);
				f.RectGlobalPosition = ScreenPositionUtils.CalculateBoardPositionScreen(entity.boardLocation.location);
				f.SetText(Floatings.Translate("lightning"));
			} else if (trigger.AnimationID == "drop") {
				FloatingNode.SpawnFloating(GetTree(), entity.position.value, floatingTextScene, 1f).SetText(Floatings.Translate("drop"));
			} else if (trigger.AnimationID == "re-use") {
				FloatingNode.SpawnFloating(GetTree(), entity.position.value, floatingTextScene, 1f).SetText(Floatings.Translate("re-use"));
			} else if (trigger.AnimationID == "wait") {
				FloatingNode.SpawnFloating(GetTree(), entity.position.value, floatingTextScene, 1f).SetText(Floatings.Translate("wait"));
			} else if (trigger.AnimationID == "equip") {
				// The equip and prepare triggers read the quick parameter directly, without a key
				// check.
				var quick = (bool) trigger.Parameters["quick"];
				var f = FloatingNode.SpawnFloating(GetTree(), entity.position.value, floatingTextScene, 1f);
				if (quick) {
					f.SetText(Floatings.Translate("quick equip"));
				} else {
					f.SetText(Floatings.Translate("equip"));
				}
			} else if (trigger.AnimationID == "prepare") {
				var quick = (bool) trigger.Parameters["quick"];
				var f = FloatingNode.SpawnFloating(GetTree(), entity.position.value, floatingTextScene, 1f);
				if (quick) {
					f.SetText(Floatings.Translate("quick prepare"));
				} else {
					f.SetText(Floatings.Translate("prepare"));
				}
			} else if (trigger.AnimationID == "sleep") {
				FloatingNode.SpawnFloating(GetTree(), entity.position.value, floatingTextScene, 1.5f).SetText(Floatings.Translate("zZzZzZ"));
			} else if (trigger.AnimationID == "wakeUp") {
				FloatingNode.SpawnFloating(GetTree(), entity.position.value, floatingTextScene, 2.0f).SetText(Floatings.Translate("wake up"));
			} else if (trigger.AnimationID == "tick") {
				FloatingNode.SpawnFloating(GetTree(), entity.position.value, floatingTextScene, 1f).SetText(Floatings.Translate("tick"));
			} else if (trigger.AnimationID == "fizzled") {
				FloatingNode.SpawnFloating(GetTree(), entity.position.value, floatingTextScene, 1f).SetText(Floatings.Translate("fizzled"));
			} else if (trigger.AnimationID == "unlucky") {
				FloatingNode.SpawnFloating(GetTree(), entity.position.value, floatingTextScene, 1f).SetText(Floatings.Translate("unlucky"));
			} else if (trigger.AnimationID == "exert") {
				FloatingNode.SpawnFloating(GetTree(), entity.position.value, floatingTextScene, 1f).SetText(Floatings.Translate("exert"));
			} else if (trigger.AnimationID == "denied") {
				FloatingNode.SpawnFloating(GetTree(), entity.position.value, floatingTextScene, 1f).SetText(Floatings.Translate("denied"));
			} else if (trigger.AnimationID == "exertFailed") {
				FloatingNode.SpawnFloating(GetTree(), entity.position.value, floatingTextScene, 1f).SetText(Floatings.Translate("exert failed"));
			} else if (trigger.AnimationID == "retreat") {
				FloatingNode.SpawnFloating(GetTree(), entity.position.value, floatingTextScene, 1.5f).SetText(Floatings.Translate("retreat"));
			} else if (trigger.AnimationID == "exitStealth") {
				FloatingNode.SpawnFloating(GetTree(), entity.position.value, floatingTextScene, 1f).SetText(Floatings.Translate("exit stealth"));
			} else if (trigger.AnimationID == "quickAttack") {
				var f = FloatingNode.SpawnFloating(GetTree(), entity.position.value, floatingTextScene, 1f);
				f.RectGlobalPosition = ScreenPositionUtils.CalculateBoardPositionScreen(entity.boardLocation.location);
				f.SetText(Floatings.Translate("quick attack"));
				f.SetSize(1);
			} else if (trigger.AnimationID == "slowAttack") {
				var f = FloatingNode.SpawnFloating(GetTree(), entity.position.value, floatingTextScene, 1f);
				f.RectGlobalPosition = ScreenPositionUtils.CalculateBoardPositionScreen(entity.boardLocation.location);
				f.SetText(Floatings.Translate("slow attack"));
				f.SetSize(1);
			} else if (trigger.AnimationID == "bonus") {
				var f = FloatingNode.SpawnFloating(GetTree(), entity.position.value, floatingTextScene, 1f);
				f.RectGlobalPosition = ScreenPositionUtils.CalculateBoardPositionScreen(entity.boardLocation.location);
				f.SetText(Floatings.Translate("bonus"));
				f.SetSize(1);
			} else if (trigger.AnimationID == "cast") {
				var quick = trigger.Parameters != null && trigger.Parameters.ContainsKey("quick") && (bool) trigger.Parameters["quick"];
				var slow = trigger.Parameters != null && trigger.Parameters.ContainsKey("slow") && (bool) trigger.Parameters["slow"];
				var f = FloatingNode.SpawnFloating(GetTree(), entity.position.value, floatingTextScene, 1f);
				f.SetText(Floatings.Translate("cast"));
				if (quick) {
					f.SetText(Floatings.Translate("quick cast"));
				} else if (slow) {
					f.SetText(Floatings.Translate("slow cast"));
				}

				// The hero portrait reads this to play its cheer animation for 800 ms after the
				// cast.
				lastCastTime = Time.GetTicksMsec();
			} else if (trigger.AnimationID == "upgrade" || trigger.AnimationID == "gainBossImmunity") {
				var particles = particlesUpgrade.Instance<CPUParticles2D>();
				particles.Position = RectPosition + Invariants.CardSizeScreen / 2 * CrispScale;
				particles.EmissionShape = CPUParticles2D.EmissionShapeEnum.Rectangle;
				particles.EmissionRectExtents = Invariants.CardSizeScreen / 2 * CrispScale;
				particles.ScaleAmount = Invariants.CardSizeScreen.x / 96f * CrispScale;
				particles.Restart();
				GetParent().AddChild(particles);
				// The upgrade, debuff and heal particles are layered 30 above the card's own z
				// when that is positive, and at 30 otherwise.
				VisualServer.CanvasItemSetZIndex(particles.GetCanvasItem(), currentZIndex > 0 ? currentZIndex + 30 : 30);
			} else if (trigger.AnimationID == "debuff" || trigger.AnimationID == "loseBossImmunity") {
				var particles = particlesDebuff.Instance<CPUParticles2D>();
				particles.Position = RectPosition + Invariants.CardSizeScreen / 2 * CrispScale;
				particles.EmissionShape = CPUParticles2D.EmissionShapeEnum.Rectangle;
				particles.EmissionRectExtents = Invariants.CardSizeScreen / 2 * CrispScale;
				particles.ScaleAmount = Invariants.CardSizeScreen.x / 96f * CrispScale;
				particles.Restart();
				GetParent().AddChild(particles);
				VisualServer.CanvasItemSetZIndex(particles.GetCanvasItem(), currentZIndex > 0 ? currentZIndex + 30 : 30);
			} else if (trigger.AnimationID == "heal") {
				var particles = particlesHeal.Instance<CPUParticles2D>();
				particles.Position = RectPosition + Invariants.CardSizeScreen / 2 * CrispScale;
				particles.EmissionShape = CPUParticles2D.EmissionShapeEnum.Rectangle;
				particles.EmissionRectExtents = Invariants.CardSizeScreen / 2 * CrispScale;
				particles.ScaleAmount = Invariants.CardSizeScreen.x / 96f * CrispScale;
				particles.Restart();
				GetParent().AddChild(particles);
				VisualServer.CanvasItemSetZIndex(particles.GetCanvasItem(), currentZIndex > 0 ? currentZIndex + 30 : 30);
			} else if (trigger.AnimationID == "sparkleExplosion") {
				var particles = particlesSparkleExplosion.Instance<CPUParticles2D>();
				particles.Position = RectPosition + Invariants.CardSizeScreen / 2 * CrispScale;
				particles.EmissionShape = CPUParticles2D.EmissionShapeEnum.Rectangle;
				particles.EmissionRectExtents = Invariants.CardSizeScreen / 2 * CrispScale;
				particles.ScaleAmount = Invariants.CardSizeScreen.x / 96f * CrispScale;
				particles.Restart();
				GetParent().AddChild(particles);
				// The sparkle explosion goes to the parent's first child slot at z 0, so it
				// renders behind the cards.
				GetParent().MoveChild(particles, 0);
				VisualServer.CanvasItemSetZIndex(particles.GetCanvasItem(), 0);
			}
			number++;
		}
	}

	/// <summary>
	/// Sets the scale target to 1, which grows the card by up to 20 percent in _Process. It
	/// optionally starts a 0.8 second activate wiggle, with its direction chosen the same way as
	/// for hover.
	/// </summary>
	public void OnCardActive(GameEntity entity, bool includingWiggle) {
		targetActiveFactor = 1;
		if (includingWiggle) {
			activateWiggle = maxActivateWiggle;
			wiggleStartLeft = ((float) Time.GetTicksMsec() % 500) < 250 ^ entity.iD.value.ID % 2 == 1;
		}
	}

	/// <summary>
	/// Sets the target back to 0, so the card eases back to normal size.
	/// </summary>
	public void OnCardActiveRemoved(GameEntity entity) {
		targetActiveFactor = 0;
	}

	/// <summary>
	/// Lets other code start a hover wiggle: an amplitudeScale of 0.5 gives 0.25 seconds, and the
	/// eased amplitude is smaller to match.
	/// </summary>
	public void ForceHoverWiggle(float amplitudeScale = 1) {
		hoverWiggle = maxHoverWiggle * amplitudeScale;
	}

	/// <summary>
	/// Applies a new z index only with ComplexZIndexHandling on and a changed value. The name,
	/// description and white-out mask get offsets 1, 2 and 3, which _Ready made relative to the
	/// card's z.
	/// </summary>
	internal void SetZIndex(int targetZIndex) {
		if (ComplexZIndexHandling && currentZIndex != targetZIndex) {
			VisualServer.CanvasItemSetZIndex(GetCanvasItem(), targetZIndex);
			VisualServer.CanvasItemSetZIndex(name.GetCanvasItem(), 1);
			VisualServer.CanvasItemSetZIndex(description.GetNode<RichTextLabel>("%Description").GetCanvasItem(), 2);
			VisualServer.CanvasItemSetZIndex(cna.Get<TextureRect>("%WhiteOutMask").GetCanvasItem(), 3);
			currentZIndex = targetZIndex;
		}
	}
}
