/*
 * Draws an origin dot on the board at the hero's previous location while the hero entity is
 * flagged as origin-relevant. _Process compares that location with the cached one and calls Update
 * only on change, which makes Godot run _Draw again.
 */
using Godot;
using Base.Board;
using Base.Utils;

public class OriginIndicatorNode : Control {
	AtlasTexture originTexture;
	BoardLocation? _originLocation;

	public override void _Ready() {
		originTexture = (AtlasTexture)ResourceLoader.Load($"res://assets/TexturePacker/pa.sprites/originDot.tres");
	}

	public override void _Process(float delta) {
		var heroEntity = Contexts.sharedInstance.game.heroEntity;
		BoardLocation? originLocation = null;

		if (heroEntity.hasPreviousBoardLocation && heroEntity.isOriginRelevant) {
			originLocation = heroEntity.previousBoardLocation.location;
		}

		if (this._originLocation != originLocation) {
			this._originLocation = originLocation;

			Update();
		}
	}

	public override void _Draw() {
		if (_originLocation is BoardLocation originLocation) {
			var pos = ScreenPositionUtils.CalculateBoardPositionScreen(originLocation);
			// Shifts by half the 16 px dot times PixelartScale to centre it, snaps to the pixel
			// grid and scales the drawing by PixelartScale.
			DrawSetTransform(ScreenPositionUtils.RoundToPixelGrid(pos - new Vector2(16, 16) / 2 * Invariants.PixelartScale), 0, Vector2.One * Invariants.PixelartScale);
			DrawTexture(originTexture, Vector2.Zero);
		}
	}
}
