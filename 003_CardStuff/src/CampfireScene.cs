/*
 * Builds an end screen with three hero cards beside a campfire. Each hero is face up if that hero
 * has beaten the target on any difficulty, and is shown as a missing card otherwise. The thank-you
 * text and the visibility of the store wishlist button depend on the app type and on whether this
 * is the full version. Layout is done in Resize, which _Process re-runs whenever Invariants.Hash
 * changes. Continue moves on to the unlock scene.
 */
using Godot;
using System;
using Base.Card;
using Base.Utils;
using CardStuff.Utils;
using CardStuff.Nodes;
using CardStuff.Service;

public class CampfireScene : Control {
	/// <summary>
	/// Last layout hash seen. It starts at 0, so the first frame runs Resize again unless the
	/// combined hash is 0.
	/// </summary>
	int hash;

	public override void _Ready() {
		Portraits.Load();
		GetNode<Button>("%Continue").Connect("pressed", this, nameof(Continue));
		GetNode<TextureButton>("%SteamWishlist").Connect("pressed", this, nameof(SteamWishlistCallback));
		VisualServer.SetDefaultClearColor(LevelClearColor.GetDefault());

		// Each hero is shown through a new entity in the shared game context, created with its
		// card flipped face up.
		var knightEntity = Contexts.sharedInstance.game.CreateEntity();
		knightEntity.AddCard(new CardDataID("knight", 0));
		knightEntity.isCardFlipped = true;
		var knight = GetNode<CardNode>("%Knight");
		// Position, scale and rotation are set by Resize instead of by the entity.
		knight.PositionControlledByEntity = false;
		knight.ScaleControlledByEntity = false;
		knight.RotationControlledByEntity = false;
		knight.ForceHideUIElements = true;

		var rogueEntity = Contexts.sharedInstance.game.CreateEntity();
		rogueEntity.AddCard(new CardDataID("rogue", 0));
		rogueEntity.isCardFlipped = true;
		var rogue = GetNode<CardNode>("%Rogue");
		rogue.PositionControlledByEntity = false;
		rogue.ScaleControlledByEntity = false;
		rogue.RotationControlledByEntity = false;
		rogue.ForceHideUIElements = true;
		rogue.ForcePortraitFlip = true;

		var mageEntity = Contexts.sharedInstance.game.CreateEntity();
		mageEntity.AddCard(new CardDataID("mage", 0));
		mageEntity.isCardFlipped = true;
		var mage = GetNode<CardNode>("%Mage");
		mage.PositionControlledByEntity = false;
		mage.ScaleControlledByEntity = false;
		mage.RotationControlledByEntity = false;
		mage.ForceHideUIElements = true;

		var save = MetaSaveSystem.LoadOrDefault();

		// The full version checks progress against "darkTower"; all other builds check against
		// "gatheringTower".
		var targetClass = UnlockUtils.IsFullVersion() ? "darkTower" : "gatheringTower";
		var beatKnight = DifficultyUtils.IsTargetBeatOnAnyDifficulty(save, "knight", targetClass);
		if (beatKnight == false) {
			knight.ForceShowAsMissing = true;
			// An unbeaten hero becomes a face-down missing card; these flags are set before the
			// Link calls below.
			knightEntity.isCardFlipped = false;
		}
		var beatRogue = DifficultyUtils.IsTargetBeatOnAnyDifficulty(save, "rogue", targetClass);
		if (beatRogue == false) {
			rogue.ForceShowAsMissing = true;
			rogueEntity.isCardFlipped = false;
		}
		var beatMage = DifficultyUtils.IsTargetBeatOnAnyDifficulty(save, "mage", targetClass);
		if (beatMage == false) {
			mage.ForceShowAsMissing = true;
			mageEntity.isCardFlipped = false;
		}
		knight.Link(knightEntity, Contexts.sharedInstance.game);
		rogue.Link(rogueEntity, Contexts.sharedInstance.game);
		mage.Link(mageEntity, Contexts.sharedInstance.game);

		// Demo builds get the demo text; other builds get one of two texts, depending on whether
		// this is the full version.
		if (UnlockUtils.GetAppType() == AppType.Demo) {
			GetNode<Label>("%Label1").Text = TranslationServer.Translate("Thanks for playing the Lost For Swords demo!\nIf you enjoyed the game, consider wishlisting on Steam!");
		} else {
			if (UnlockUtils.IsFullVersion()) {
				GetNode<Label>("%Label1").Text = TranslationServer.Translate("Thanks for playing Lost For Swords!\nI hope you had as much fun playing the game as I had developing it! :)");
			} else {
				GetNode<Label>("%Label1").Text = TranslationServer.Translate("Thanks for playing Lost For Swords!\nIf you enjoyed the game, consider wishlisting on Steam!");
			}
		}

		if (UnlockUtils.IsFullVersion()) {
			GetNode<TextureButton>("%SteamWishlist").Visible = false;
		}

		Resize();

		// Opens the curtains from the screen centre over 60 ticks.
		GetNode<CurtainsNode>("%Curtains").SetTargetOpen(open: true, targetScreenPosition: Invariants.SizeScreen / 2, numTicks: 60, mode: CurtainsNode.Mode.Shutter);

		GetNode<Button>("%Continue").GrabFocus();
	}

	public override void _Process(float delta) {
		var newHash = HashCode.Combine(Invariants.Hash);
		if (newHash != hash) {
			Resize();
			hash = newHash;
		}
		// Called every frame while this scene is active.
		GetNode<MusicManager>("/root/MusicManager").MakeMusicDistant();
	}
	void Continue() {
		GetTree().ChangeScene("res://scenes/unlock.tscn");
	}

	public void SteamWishlistCallback() {
		OS.ShellOpen("https://store.steampowered.com/app/2638050/Lost_For_Swords");
	}

	void Resize() {
		var s = Invariants.PixelartScale;
		GetNode<TextureRect>("%BG").RectScale = new Vector2(s, s);
		// Centres the scaled background horizontally, with its centre at 60% of the screen height.
		GetNode<TextureRect>("%BG").RectPosition = Invariants.SizeScreen * new Vector2(0.5f, 0.6f) - GetNode<TextureRect>("%BG").RectSize / 2 * s;

		GetNode<AnimatedSprite>("%Campfire").Position = GetNode<Control>("%BG").RectPosition + s * new Vector2(112, 127);
		GetNode<AnimatedSprite>("%Campfire").Scale = new Vector2(s, s);

		// Offsets are in background pixels times the scale, minus half a card width and a full
		// card height, so each card stands bottom-centred on its spot; for example, with a scale
		// of 2 the knight's bottom centre sits at BG plus (80, 280).
		GetNode<Control>("%Knight").RectPosition = GetNode<Control>("%BG").RectPosition + s * new Vector2(40, 140) - Invariants.CardSizeScreen * new Vector2(0.5f, 1f);
		GetNode<Control>("%Mage").RectPosition = GetNode<Control>("%BG").RectPosition + s * new Vector2(80, 220) - Invariants.CardSizeScreen * new Vector2(0.5f, 1f);
		GetNode<Control>("%Rogue").RectPosition = GetNode<Control>("%BG").RectPosition + s * new Vector2(180, 170) - Invariants.CardSizeScreen * new Vector2(0.5f, 1f);

		GetNode<Control>("%Text").RectPosition = Invariants.SizeScreen * new Vector2(0.5f, 0.1f) - GetNode<Control>("%Text").RectSize * new Vector2(0.5f, 0f);
	}
	public override void _ExitTree() {
		// Only the contexts are torn down, because this scene creates no systems.
		MyContextsExtensions.TeardownContextsOnly();
	}
}
