/*
 * Draws the base indicator, then, if ShowExclamationMark is set, an exclamation mark scaled by
 * visualScale.
 */
using Godot;
using Core.Card;

// View for the indicator for stuff like "+3 uses per room" on cards.
namespace CardStuff.Nodes {
	public class CardNumberIndicator : DefaultIndicatorNode {
		AtlasTexture exclamationMarkTexture;
		[Export] public bool ShowExclamationMark = false;

		public override void _Ready() {
			base._Ready();
			this.exclamationMarkTexture = ResourceLoader.Load<AtlasTexture>("res://assets/TexturePacker/pa.sprites/indicatorExclamationMark.tres");
		}

		public override void _Draw() {
			base._Draw();
			if (this.ShowExclamationMark) {
				// Half the background size right and up from the origin, pulled back by (4, 5),
				// all scaled by visualScale.
				var exclamationPosOffset = this.baseBGSize * new Vector2(0.5f, -0.5f) * this.visualScale - new Vector2(4f, 5f) * this.visualScale;
				this.DrawSetTransform(exclamationPosOffset, 0f, this.visualScale);
				this.DrawTexture(this.exclamationMarkTexture, Vector2.Zero);
			}
		}
	}

}
