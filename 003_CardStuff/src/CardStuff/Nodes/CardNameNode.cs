/*
 * Fits a card name into its node by shrinking the label's font, keeping characters hidden until
 * the fit settles. A change in text, alignment, node size or crisp scale, noticed through a hash
 * only while visible in the tree, restarts the fit from full size. A size cached in
 * CardTextSizeAutoloader ends the search at once, and a size found to fit is stored there. Each
 * attempt takes two frames: one sets the font size, the next compares the laid-out label with the
 * node and, on overflow, takes one point off. SetText may run before _Ready; the text is held in
 * preText until then.
 */
using Godot;
using System;
using CardStuff.Utils;
using Base.Utils;
using Base.MyFont;
using Core.Card;

namespace CardStuff.Nodes {
	class CardNameNode : Control {
		Label label;
		private int crispScale = 1;
		string text = "";
		int sizeReduction;
		string preText;
		private bool haveAppliedSizeHack;
		/// <summary>
		/// Caps how many points can be taken off the full size; CalculateSize also never returns
		/// less than 2.
		/// </summary>
		readonly int MaxSizeReduction = 16;
		int hash;
		int numRelayouts = 0;

		public override void _Ready() {
			this.label = this.GetNode<Label>("%Name");
			if (this.preText != null) {
				this.label.Text = this.preText;
				this.text = this.preText;
				this.preText = null;
			}
			var lang = OptionsService.GetOrDefault().Language;
			if (lang == "ja") {
				this.label.AddFontOverride("font", ((DynamicFont)GD.Load<DynamicFont>("res://assets/DynamicFonts/card_description_bold_jp.tres").Duplicate()));
			}
			if (lang == "zh") {
				this.label.AddFontOverride("font", ((DynamicFont)GD.Load<DynamicFont>("res://assets/DynamicFonts/card_description_bold_cn.tres").Duplicate()));
			}
		}

		public void SetText(string d, int crispScale) {
			if (this.label == null) {
				this.preText = d;
			} else if (this.text != d) {
				this.label.Text = d;
				this.text = d;
			}
			this.crispScale = crispScale;
		}

		private int CalculateSize() {
			// Example: if the short name size times crispScale is 20 and sizeReduction is 16, the
			// font becomes 4.
			return Math.Max(2, (Invariants.CardNameFontSizeShort * crispScale) - sizeReduction);
		}

		public override void _Process(float delta) {
			var newHash = HashCode.Combine(
				this.text, this.label.Align, this.RectSize.x, this.RectSize.y, crispScale);
			if (newHash != hash && this.IsVisibleInTree()) {
				sizeReduction = 0;
				numRelayouts = 2;
				hash = newHash;
				label.VisibleCharacters = 0;
			}

			if (numRelayouts > 0) {
				// Important: Keep visible characters 0 until text size was corrected!
				if (CardTextSizeAutoloader.GetNameSize(text, RectSize, crispScale, out var correctSize)) {
					label.SetFontSize(correctSize);
					numRelayouts = 0;
				} else {
					var currentFontSize = CalculateSize();

					// Count 2 means a size was just chosen and is applied now; the decrement below
					// leaves 1, so the label is measured next frame.
					if (numRelayouts == 2) {
						label.SetFontSize(currentFontSize);
					} else {
						if (numRelayouts == 1) {
							if (this.label.RectSize.x > this.RectSize.x || this.label.RectSize.y > this.RectSize.y) {
								// Range from fontsize 2 only, allows overflow
								var newSizeReduction = Math.Min(MaxSizeReduction, sizeReduction + 1);
								// At the cap the count is not reset, so it drops to 0 and the name
								// is shown even if it overflows.
								if (newSizeReduction != sizeReduction) {
									numRelayouts = 2; // so we do more relayout attempts
									sizeReduction = newSizeReduction;
									currentFontSize = CalculateSize();
									label.SetFontSize(currentFontSize);
								}
							} else {
								// fits, useful time to try caching it
								CardTextSizeAutoloader.SetNameSize(text, RectSize, crispScale, currentFontSize);
							}
						}
					}
					numRelayouts--;
				}
			}

			if (numRelayouts <= 0 && label.VisibleCharacters == 0) { // settled?
				label.VisibleCharacters = -1;
				// Hack: If we exceed range for the size (2 .. 16) unhide as is - might overflow the node.
				if (!haveAppliedSizeHack && sizeReduction >= MaxSizeReduction) {
					// Clearing the hash forces one more fit pass on the next frame;
					// haveAppliedSizeHack is never reset, so this happens once per node.
					hash = 0;
					haveAppliedSizeHack = true;
				}
			}
		}

		public bool IsSettled { get => numRelayouts <= 0; }

		/// <summary>
		/// Alignment is part of the hash, so changing it triggers a refit.
		/// </summary>
		internal void SetAlign(Label.AlignEnum align) {
			this.GetNode<Label>("%Name").Align = align;
		}
	}
}
