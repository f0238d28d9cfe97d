/*
 * Displays one projectile entity as a textured portrait with an optional tail. Link stores the
 * entity and sets texture, size, rotation and tail from the projectile type. _Process moves the
 * node to the entity position and hides it once there is no entity or targetApproach reaches 1.
 * Unlink hands the entity back, clears it, and spawns coin particles for emerald projectiles. Link
 * reads the textures loaded in _Ready, so it has to come after _Ready.
 */
using Godot;
using CardStuff.Nodes;

public class ProjectileNode : Control, ILinkable {

	/// <summary>
	/// Null before Link and after Unlink; _Process hides the node while it is null.
	/// </summary>
	private GameEntity entity;
	private Texture shurikenTex;
	private Texture arrowTex;
	private Texture mageTex;
	private Texture wizardBallTex;
	private Texture enemyBuffTex;
	private PackedScene particlesCoin;
	private Texture objectiveTex;
	private Texture emeraldTex;
	private Texture keyTex;
	private Texture wingedKeyTex;
	private Texture bossKeyTex;
	private Texture roomKeyTex;

	public override void _Ready() {
		shurikenTex = ((AtlasTexture)ResourceLoader.Load($"res://assets/TexturePacker/pa.sprites/shurikenProjectile.tres"));
		mageTex = ((AtlasTexture)ResourceLoader.Load($"res://assets/TexturePacker/pa.sprites/mageProjectile.tres"));
		arrowTex = ((AtlasTexture)ResourceLoader.Load($"res://assets/TexturePacker/pa.sprites/arrow.tres"));
		wizardBallTex = ((AtlasTexture)ResourceLoader.Load($"res://assets/TexturePacker/pa.sprites/wizardBall.tres"));
		objectiveTex = ((AtlasTexture) ResourceLoader.Load($"res://assets/TexturePacker/pa.sprites/projectileObjective.tres"));
		emeraldTex = ((AtlasTexture) ResourceLoader.Load($"res://assets/TexturePacker/pa.sprites/projectileEmerald.tres"));
		keyTex = ((AtlasTexture) ResourceLoader.Load($"res://assets/TexturePacker/pa.sprites/key.tres"));
		wingedKeyTex = ((AtlasTexture) ResourceLoader.Load($"res://assets/TexturePacker/pa.sprites/wingedKeyCollected.tres"));
		bossKeyTex = ((AtlasTexture) ResourceLoader.Load($"res://assets/TexturePacker/pa.sprites/bossKey.tres"));
		roomKeyTex = ((AtlasTexture) ResourceLoader.Load($"res://assets/TexturePacker/pa.sprites/roomKeyCollected.tres"));
		
		enemyBuffTex = ((AtlasTexture)ResourceLoader.Load($"res://assets/TexturePacker/pa.sprites/enemyBuff.tres"));
		
		particlesCoin = ((PackedScene)ResourceLoader.Load("res://scenes/particles_coin.tscn"));

		// Z index 30 draws projectiles above canvas items with a lower z index.
		VisualServer.CanvasItemSetZIndex(GetCanvasItem(), 30);
	}

	public override void _Process(float delta) {
		// targetApproach of 1 or more means the projectile has arrived, so it is hidden rather
		// than drawn at its target.
		if (this.entity == null || entity.projectileMovement.targetApproach >= 1) {
			this.Visible = false;
			return;
		}
		this.RectPosition = entity.position.value;

	}

	public void Link(GameEntity entity, GameContext context) {
		this.entity = entity;

		TextureRect portrait = GetNode<TextureRect>("%Portrait");
		TextureRect tail = GetNode<TextureRect>("%Tail");
		if (portrait == null || tail == null) {
			return;
		}
		// Defaults for types not handled below: the tail is 2 px high with no shift and the
		// portrait turns with the flight direction; the portrait texture is left unchanged.
		float tailRotationAdjust = 0;
		int tailSizeY = 2;
		bool hasMovementInProjectileDirection = true;

		switch (entity.projectile.type) {
			case ProjectileType.Shuriken:
				portrait.Texture = shurikenTex;
				tailSizeY = 6;
				tailRotationAdjust = 6;
				break;
			case ProjectileType.Arrow:
				portrait.Texture = arrowTex;
				tailSizeY = 2;
				tailRotationAdjust = 0;
				break;
			case ProjectileType.MageAttack:
				portrait.Texture = mageTex;
				tailSizeY = 2;
				tailRotationAdjust = 6;
				break;
			case ProjectileType.WizardBall:
				portrait.Texture = wizardBallTex;
				tailSizeY = 0;
				tailRotationAdjust = 0;
				break;
			case ProjectileType.EnemyBuff:
				portrait.Texture = enemyBuffTex;
				tailSizeY = 0;
				tailRotationAdjust = 0;
				// Types with this flag cleared keep an upright portrait instead of turning toward
				// their direction of travel.
				hasMovementInProjectileDirection = false;
				break;
			case ProjectileType.Objective:
				portrait.Texture = objectiveTex;
				tailSizeY = 0;
				tailRotationAdjust = 0;
				hasMovementInProjectileDirection = false;
				break;
			case ProjectileType.EmeraldCollect:
			case ProjectileType.EmeraldSpend:
				portrait.Texture = emeraldTex;
				tailSizeY = 0;
				tailRotationAdjust = 0;
				hasMovementInProjectileDirection = false;
				break;
			case ProjectileType.Key:
				portrait.Texture = keyTex;
				tailSizeY = 0;
				tailRotationAdjust = 0;
				hasMovementInProjectileDirection = false;
				break;
			case ProjectileType.WingedKey:
				portrait.Texture = wingedKeyTex;
				tailSizeY = 0;
				tailRotationAdjust = 0;
				hasMovementInProjectileDirection = false;
				break;
			case ProjectileType.BossKey:
				portrait.Texture = bossKeyTex;
				tailSizeY = 0;
				tailRotationAdjust = 0;
				hasMovementInProjectileDirection = false;
				break;
			case ProjectileType.RoomKey:
				portrait.Texture = roomKeyTex;
				tailSizeY = 0;
				tailRotationAdjust = 0;
				hasMovementInProjectileDirection = false;
				break;
		}
		
		// Winged, room and boss keys use 32 px art; every other type is drawn at 16 px before
		// scaling.
		portrait.RectSize = entity.projectile.type == ProjectileType.WingedKey || entity.projectile.type == ProjectileType.RoomKey || entity.projectile.type == ProjectileType.BossKey ? new Vector2(32, 32) : new Vector2(16, 16);
		// A centred pivot makes rotation and scaling happen around the portrait's middle.
		portrait.RectPivotOffset = portrait.RectSize / 2;
		portrait.RectScale = new Vector2(Base.Utils.Invariants.PixelartScale, Base.Utils.Invariants.PixelartScale);
		portrait.AnchorLeft = portrait.AnchorRight = portrait.AnchorTop = portrait.AnchorBottom = 0;
		if (hasMovementInProjectileDirection) {
			// Angle from +x to the flight direction, in degrees; with Godot's y axis pointing
			// down, a direction of (0, 1) gives 90, pointing the portrait downward.
			portrait.RectRotation = Mathf.Rad2Deg(new Vector2(1, 0).AngleTo(entity.projectile.deltaUnit));
		}


		tail.RectSize = new Vector2(40, tailSizeY);
		// The 40 px tail sits left of the portrait and is centred vertically; for a shuriken it is
		// at x = -40 + 6 = -34, y = 8 - 3 = 5, overlapping the portrait by 6 px.
		tail.RectPosition = new Vector2(-tail.RectSize.x + tailRotationAdjust, portrait.RectSize.y / 2 - tail.RectSize.y / 2);
	}

	/// <summary>
	/// Collected and spent emeralds spawn coin particles at the last position; the particles are added to the
	/// parent so they outlive this node.
	/// </summary>
	public GameEntity Unlink() {
		if (entity.projectile.type == ProjectileType.EmeraldCollect || entity.projectile.type == ProjectileType.EmeraldSpend) {
			var particles = particlesCoin.Instance<CPUParticles2D>();
			particles.Position = this.RectPosition;
			// Velocity is 1000/6 (about 166.7) times PixelartScale, and damping is half of it; at
			// scale 3 the particle scale is 3 / 3 / 2 = 0.5.
			particles.InitialVelocity = 1000.0f/6 * Base.Utils.Invariants.PixelartScale;
			particles.ScaleAmount = Base.Utils.Invariants.PixelartScale / 3f / 2f;
			particles.Damping = particles.InitialVelocity / 2;
			particles.Gravity = new Vector2(0, 0);
			particles.Restart();
			this.GetParent().AddChild(particles, false);
		}
		// Clearing the field before returning makes _Process hide the node on the next frame.
		var e = entity;
		entity = null;
		return e;
	}

}
