/*
 * Shows a banner and two particle bursts for about four seconds. Each Set method sets the label
 * text, resets the TTL to maxTTL and restarts both emitters. _Process counts the TTL down by frame
 * delta and fades the banner in over the first 0.1 s. It then holds it at full opacity and fades
 * it out as the TTL falls from 2.8 to 2.3, hiding the node once the TTL is no longer positive. The
 * label rises along an ease-in curve, and the particles follow its position and size every frame.
 */
using Godot;
using Base.Utils;
using Base.MyFont;

namespace CardStuff.Nodes {
	public class ClearedOverlayNode : Control {
		float ttl = 0;
		float maxTTL = 4f;
		Label label;

		CPUParticles2D particlesA;
		CPUParticles2D particlesB;

		public override void _Ready() {
			base._Ready();
			this.label = this.GetNode<Label>("VBoxContainer/Label");
			this.particlesA = GetNode<CPUParticles2D>("ParticlesA");
			this.particlesB = GetNode<CPUParticles2D>("ParticlesB");

			// Z-index 100 draws the overlay above canvas items with lower z-indices.
			VisualServer.CanvasItemSetZIndex(GetCanvasItem(), 100);
		}

		public void SetRoomCleared() {
			this.label.Text = "Room Cleared!";
			this.ttl = maxTTL;
			particlesA.Restart();
			particlesB.Restart();
		}

		public void SetFloorCleared() {
			this.label.Text = "Floor Cleared!";
			this.ttl = maxTTL;
			particlesA.Restart();
			particlesB.Restart();
		}

		public void SetHeroUnlocked() {
			this.label.Text = "New Hero Unlocked!";
			this.ttl = maxTTL;
			particlesA.Restart();
			particlesB.Restart();
		}

		public void SetDeckUnlocked() {
			this.label.Text = "New Starting Deck Unlocked!";
			this.ttl = maxTTL;
			particlesA.Restart();
			particlesB.Restart();
		}

		public void SetQuestStarted() {
			this.label.Text = "Quest Started!";
			this.ttl = maxTTL;
			particlesA.Restart();
			particlesB.Restart();
		}

		public void SetQuestCompleted() {
			this.label.Text = "Quest Completed!";
			this.ttl = maxTTL;
			particlesA.Restart();
			particlesB.Restart();
		}

		public override void _Process(float delta) {
			if (this.ttl > 0) {
				this.Visible = true;

				// Fading in and out
				if (this.ttl > maxTTL - 0.1f) {
					// Example: at ttl 3.95 the alpha is RangeLerp(3.95, 4, 3.9, 0, 1) = 0.5.
					this.Modulate = new Color(1, 1, 1, Mathf.RangeLerp(this.ttl, maxTTL, (maxTTL - 0.1f), 0f, 1f));
				} else if (this.ttl < (2.8f)) {
					this.Modulate = new Color(1, 1, 1, Mathf.RangeLerp(this.ttl, 2.8f, 2.3f, 1f, 0f));
				} else {
					this.Modulate = Colors.White;
				}

				// Position
				var vbox = this.GetNode<Control>("VBoxContainer");
				vbox.RectScale = new Vector2(Invariants.PixelartScale, Invariants.PixelartScale);
				// Dividing the anchors by the scale keeps the scaled box covering the parent; with
				// scale 3, an anchor of 1/3 times 3 reaches the full width.
				vbox.AnchorRight = 1f / Invariants.PixelartScale;
				vbox.AnchorBottom = 1f / Invariants.PixelartScale;
				const float xPos = 0;
				const float yDistTravelled = 0.3f;
				// The upward offset is a fraction of 0.3 card heights, driven by ttl/maxTTL
				// through EaseInQuad.
				vbox.RectPosition = new Vector2(xPos, -(EasingFunction.EaseInQuad(1f, 0f, this.ttl / maxTTL) * Invariants.CardSizeScreen.y * yDistTravelled));

				// Particles
				this.particlesA.EmissionRectExtents = this.particlesB.EmissionRectExtents = this.label.RectSize * Invariants.PixelartScale / 2f;
				this.particlesA.Position = this.particlesB.Position = this.RectSize / 2f + vbox.RectPosition;

				this.particlesA.ScaleAmount = this.particlesB.ScaleAmount = Invariants.PixelartScale;



				this.ttl -= delta;
			}
			else {
				this.Visible = false;
			}
		}
	}
}
