/*
 * Shows an objective counter as a background sprite that empties with progress, a reward icon and
 * a number label, and turns into a "broken" sprite showing the reward name once done. SetLabel
 * updates the state and starts a short pop animation when the text changes. _Process re-runs
 * Resize only when a hash of the layout inputs changes, and animates the node's scale around its
 * centre.
 */
using Godot;
using System;

public class ObjectiveNode : Control {
	private TextureRect broken;
	private TextureRect bg;
	private TextureRect rewardBG;
	private TextureRect reward;
	private Sprite full;
	private Control wrapper;
	protected Label label;

	/// <summary>
	/// Text shown instead of the number once the count is 0 or below and the objective is broken.
	/// </summary>
	[Export] private string RewardName = "Emerald";

	/// <summary>
	/// Starting at 999 keeps the pop animation from playing until SetLabel resets it to 0; liveTime
	/// lets SetLabel skip the animation for changes made in the first 0.1 s.
	/// </summary>
	private float latestChangeTime = 999;
	private float liveTime = 0;

	[Export] public int CrispScale = 1;
	[Export] public Texture RewardTexture;

	public override void _Ready() {
		wrapper = this;
		bg = wrapper.GetNode<TextureRect>("BG");
		broken = wrapper.GetNode<TextureRect>("Broken");
		rewardBG = wrapper.GetNode<TextureRect>("RewardBG");
		reward = wrapper.GetNode<TextureRect>("Reward");
		full = wrapper.GetNode<Sprite>("Full");
		label = wrapper.GetNode<Label>("Label");

		if (RewardTexture != null) {
			rewardBG.Texture = RewardTexture;
			reward.Texture = RewardTexture;
		}
	}
	private int hash = 0;
	public override void _Process(float delta) {

		// Combines the shared screen hash, CrispScale, current size and label text; any change
		// among them triggers one Resize.
		int newHash = HashCode.Combine(Base.Utils.Invariants.Hash, CrispScale, wrapper.RectSize.x, wrapper.RectSize.y, label.Text);
		if (hash != newHash) {
			Resize();
			hash = newHash;
		}

		latestChangeTime += delta;
		liveTime += delta;

		float scaleAmount = 1;

		// The pop lasts 0.8 s: for the first 20% (0.16 s) scale eases from 1 toward 2, then eases
		// back to 1. At 0.08 s timePos is 0.1, so the first-phase input is 0.5.
		float animTime = 0.80f;
		float firstHalfAmount = 0.2f;
		if (latestChangeTime < animTime) {
			var timePos = latestChangeTime / animTime;
			if (timePos < firstHalfAmount) {
				scaleAmount = 1 + EasingFunction.EaseOutCubic(0, 1, timePos / firstHalfAmount);
			} else {
				scaleAmount = 2 - EasingFunction.EaseInOutCubic(0, 1, (timePos - firstHalfAmount) / (1 - firstHalfAmount));
			}
		}
		// The scale is only written when it differs, which avoids a needless write every frame.
		if (wrapper.RectScale.x != scaleAmount) {
			wrapper.RectScale = new Vector2(scaleAmount, scaleAmount);
		}
	}

	/// <summary>
	/// Scales all sprites by PixelartScale times CrispScale, sizes the node to the scaled
	/// background, and centres the reward and label over it. The pivot is set last so the pop
	/// scales around the centre.
	/// </summary>
	private void Resize() {
		Vector2 spriteSize = bg.Texture.GetSize();

		broken.RectScale = bg.RectScale = new Vector2(Base.Utils.Invariants.PixelartScale * CrispScale, Base.Utils.Invariants.PixelartScale * CrispScale);
		wrapper.RectMinSize = wrapper.RectSize = spriteSize * bg.RectScale;
		// Zero anchors make the explicit size and position below take effect instead of being
		// stretched by the parent.
		bg.AnchorLeft = bg.AnchorRight = bg.AnchorTop = bg.AnchorBottom = 0;
		broken.RectSize = bg.RectSize = spriteSize;
		broken.RectPosition = bg.RectPosition = spriteSize * bg.RectScale / 2 - bg.RectSize * bg.RectScale / 2;

		full.Scale = new Vector2(Base.Utils.Invariants.PixelartScale * CrispScale, Base.Utils.Invariants.PixelartScale * CrispScale);
		full.Position = spriteSize * bg.RectScale / 2 - spriteSize * full.Scale / 2;

		var rewardSpriteSize = rewardBG.Texture.GetSize();
		reward.RectScale = rewardBG.RectScale = new Vector2(Base.Utils.Invariants.PixelartScale * CrispScale, Base.Utils.Invariants.PixelartScale * CrispScale);
		reward.RectSize = rewardBG.RectSize = rewardSpriteSize;
		// Centres the reward over the main sprite; e.g. a 29 px main sprite and a 16 px reward at
		// scale 3 give (87 - 48) / 2 = 19.5.
		reward.RectPosition = rewardBG.RectPosition = spriteSize * rewardBG.RectScale / 2 - rewardBG.RectSize * rewardBG.RectScale / 2;

		Base.MyFont.FontUtils.Scale(label, Base.Utils.Invariants.PixelartScale * CrispScale);

		label.RectPosition = label.GetParent<Control>().RectSize * new Vector2(0.5f, 0) - label.RectSize / 2;

		wrapper.RectPivotOffset = wrapper.RectSize / 2;
	}

	/// <summary>
	/// l is the current count and full the total; inactive dims the whole node to half brightness.
	/// </summary>
	public void SetLabel(int l, int full, bool broken, bool inactive) {
		this.Modulate = inactive ? new Color(0.5f, 0.5f, 0.5f, 1) : Colors.White;
		string labelText = l <= 0 && broken ? RewardName : string.Format("{0}", l);
		if (label.Text != labelText) {
			label.Text = labelText;
			// Changes within the first 0.1 s of life count as initial setup and do not pop.
			if (liveTime > 0.1f) {
				latestChangeTime = 0;
			}

			if (l <= 0 && broken) {
				bg.Visible = false;
				this.full.Visible = false;
				this.broken.Visible = true;
			} else {
				bg.Visible = true;
				this.full.Visible = true;
				this.broken.Visible = false;

				// Example: l = 3, full = 6 gives progress 0.5, so the cut is 0.5 * (29 - 2 - 5) +
				// 2 = 13 px.
				float progress = (float) l / full;

				int spriteSizeFull = 29;
				int pixelOffsetTop = 2;
				int pixelOffsetBottom = 5;

				var sizeToCutOff = progress * (spriteSizeFull - pixelOffsetTop - pixelOffsetBottom) + pixelOffsetTop;

				// The region starts sizeToCutOff px down the 29 px sprite, and the matching offset
				// keeps the remaining lower part in place, so less remains drawn as progress
				// grows.
				this.full.RegionRect = new Rect2(0, sizeToCutOff, spriteSizeFull, spriteSizeFull);
				this.full.Offset = new Vector2(0, sizeToCutOff);
			}
		}
	}
}
