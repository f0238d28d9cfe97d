using Godot;
using System;
using CardStuff.Utils;
using Base.Utils;
using Base.MyFont;
using Core.Card;

namespace CardStuff.Nodes {
	/// <summary>
	/// Description text that shrinks its font until it fits the node's height, hiding the
	/// characters while it searches.
	/// </summary>
	class CardDescriptionNode : Control {
		RichTextLabel label;
		Control container;
		private int crispScale = 1;
		string text = "setme";
		bool forceLarge = false;
		int sizeReduction = 0;
		string pretext;
		int hash;
		int numRelayouts;
		private bool haveAppliedSizeHack;

		public override void _Ready() {
			this.label = this.GetNode<RichTextLabel>("%Description");
			this.container = this.GetNode<Control>("VBoxContainer");
			if (this.pretext != null) {
				label.BbcodeText = this.pretext;
				this.text = this.pretext;
				this.pretext = null;
			}
			var lang = OptionsService.GetOrDefault().Language;
			if (lang == "ja") {
				this.label.AddFontOverride("normal_font", ((DynamicFont)GD.Load<DynamicFont>("res://assets/DynamicFonts/card_description_normal_jp.tres").Duplicate()));
				this.label.AddFontOverride("bold_font", ((DynamicFont)GD.Load<DynamicFont>("res://assets/DynamicFonts/card_description_bold_jp.tres").Duplicate()));
			}
			if (lang == "zh") {
				this.label.AddFontOverride("normal_font", ((DynamicFont)GD.Load<DynamicFont>("res://assets/DynamicFonts/card_description_normal_cn.tres").Duplicate()));
				this.label.AddFontOverride("bold_font", ((DynamicFont)GD.Load<DynamicFont>("res://assets/DynamicFonts/card_description_bold_cn.tres").Duplicate()));
			}
		}

		/// d is BbCode
		public void SetText(string d, int crispScale, bool forceLarge = false, bool forceVisible = false) {
			if (this.label != null) {
				if (d != this.text) {
					this.label.BbcodeText = d;
					this.text = d;
				}
			} else {
				// Text set before _Ready is kept and applied when the label node exists.
				this.pretext = d;
			}

			// Empty text hides the node unless forceVisible is set.
			var shouldBeVisible = d != "" | forceVisible;
			if (this.Visible != shouldBeVisible) {
				this.Visible = shouldBeVisible;
			}

			this.crispScale = crispScale;
			this.forceLarge = forceLarge;
		}

		public void SetMargins(int marginLeft, int marginRight) {
			container.MarginLeft = marginLeft;
			container.MarginRight = marginRight;
		}

		private int CalculateSize(int reduction) {
			// The size never drops below 2, whatever the reduction.
			return Math.Max(2, ((forceLarge ? Invariants.CardDescriptionFontSizeLarge : Invariants.CardDescriptionFontSizeRegular) * crispScale) - reduction);
		}

		public override void _Process(float delta) {
			// Any change to the text, size, scale, margins or global invariants restarts the
			// fitting, but only once the node has a nonzero size.
			var newHash = HashCode.Combine(
				Invariants.Hash, text, RectSize.x, RectSize.y, crispScale, forceLarge, container.MarginLeft, container.MarginRight);
			if (newHash != hash && RectSize.x > 0f && RectSize.y > 0f) {
				sizeReduction = 0;
				// Two frames per attempt: one to set the font size, one to measure the label after
				// Godot relayouts it.
				numRelayouts = 2;
				label.VisibleCharacters = 0;
				hash = newHash;
			}

			if (numRelayouts > 0) {
				// Important: Keep visible characters 0 until text size was corrected!
				// Cached sizes are keyed by the container width (which reflects the margins) and the node height.
				var cacheSize = new Vector2(container.RectSize.x, RectSize.y);
				if (CardTextSizeAutoloader.GetDescriptionSize(text, cacheSize, crispScale, forceLarge, out var correctSize)) {
					label.SetFontSize(correctSize);
					numRelayouts = 0;
				} else {
					var currentFontSize = CalculateSize(sizeReduction);

					if (numRelayouts == 2) {
						label.SetFontSize(currentFontSize);
					} else {
						if (numRelayouts == 1) {
							if (this.label.RectSize.y > this.RectSize.y) {
								// Range from fontsize 2 to 48, otherwiee allow overflow
								var newSizeReduction = Math.Min(40, sizeReduction + 1);
								if (newSizeReduction != sizeReduction) {
									numRelayouts = 2; // so we do more relayout attempts
									sizeReduction = newSizeReduction;
									currentFontSize = CalculateSize(sizeReduction);
									label.SetFontSize(currentFontSize);
								}
							} else {
								// fits, useful time to try caching it
								CardTextSizeAutoloader.SetDescriptionSize(text, cacheSize, crispScale, forceLarge, currentFontSize);
							}
						}
					}
					numRelayouts--;
				}
			}

			if (numRelayouts <= 0 && label.VisibleCharacters == 0) { // settled?
				label.VisibleCharacters = -1;
				// Hack: If we exceed range for the size (2 .. 48) unhide as is - might overflow the node.
				if (!haveAppliedSizeHack && CalculateSize(sizeReduction) <= 2) {
					// Resetting the hash forces one more full fitting pass on the next frame.
					hash = 0;
					haveAppliedSizeHack = true;
					return;
				}

				// Since this isn't a Control that can control its size we have to do all this manually.
				this.label.RectSize = new Vector2(this.label.RectSize.x, 0);
			}
		}

		public bool IsSettled { get => numRelayouts <= 0; }
	}
}
