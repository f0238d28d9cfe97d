/*
 * Fits label text to an area by measuring it line by line at candidate sizes and writing the
 * chosen size onto the control's DynamicFont. SetBestFontSize passes text and area to
 * FindBestFontSize, which searches from 16 and caches answers statically; SetFontSize then applies
 * the size and rescales outline and shadow. Measuring sets the font's Size, so a search leaves the
 * font at the last size it tried until SetFontSize runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Godot;
using Base.Board;

namespace Base.MyFont
{
	public static class FontUtils
	{
		/// <summary>
		/// Shared across all calls and never cleared. startingSize and maxFontSize are not part of
		/// the key, so a cached answer is returned whatever values a later call passes for them.
		/// </summary>
		private static IDictionary<string, (int fontSize, Vector2 labelSize)> fontSizeCache = new Dictionary<string, (int, Vector2)>();

		public static void SetBestFontSize(this Label label, int maxFontSize, int minLines = 0, string str = null,
			Vector2? size = null, Func<int, int> modifier = null)
		{
			var font = label.GetFont("font");
			Vector2 areaSize = size ?? label.GetParentAreaSize();

			// The result of modifier, when given, replaces the fitted size and is applied without
			// being checked against the area.
			var size2 = FindBestFontSize(font as DynamicFont, 16, str ?? label.Text, areaSize.x, areaSize.y, maxFontSize, minLines);

			int fontSize = size2.fontSize;
			if (modifier != null)
			{
				fontSize = modifier(fontSize);
			}
			SetFontSize(label, fontSize);
		}

		public static int SetBestFontSize(this RichTextLabel label, int maxFontSize, int minLines = 0, string str = null,
			Vector2? size = null)
		{
			var font = label.GetFont("normal_font");
			Vector2 areaSize = size ?? label.GetParentAreaSize();

			var size2 = FindBestFontSize(font as DynamicFont, 16, str ?? label.Text, areaSize.x, areaSize.y, maxFontSize, minLines);

			SetFontSize(label, size2.fontSize);

			return size2.fontSize;
		}

		public static void SetFontSize(this RichTextLabel label, int size)
		{
			var font = label.GetFont("normal_font") as DynamicFont;

			// Writes to the font resource itself, so every control sharing this DynamicFont
			// instance changes too.
			font.Size = size;

			var boldFont = label.GetFont("bold_font") as DynamicFont;
			if (boldFont != null)
			{
				boldFont.Size = size;
			}

			// Outline and shadow follow the size only if already enabled. Size 24 gives an outline
			// of floor(2.4)=2 and shadow offsets of floor(3)=3; sizes below 8 still keep both at
			// 1.
			if (font.OutlineSize != 0)
			{
				font.OutlineSize = Math.Max(1, Mathf.FloorToInt(font.Size / 10f));
			}
			if (label.HasConstant("shadow_offset_x") &&
				label.GetConstant("shadow_offset_x") > 0)
			{
				label.AddConstantOverride("shadow_offset_x", Math.Max(1, Mathf.FloorToInt(font.Size / 8f)));
			}
			if (label.HasConstant("shadow_offset_y") &&
				label.GetConstant("shadow_offset_y") > 0)
			{
				label.AddConstantOverride("shadow_offset_y", Math.Max(1, Mathf.FloorToInt(font.Size / 8f)));
			}
		}

		public static void SetFontSize(this Label label, int size)
		{
			var font = label.GetFont("font") as DynamicFont;

			if (font.Size != size)
			{
				font.Size = size;

				if (font.OutlineSize != 0)
				{
					font.OutlineSize = Math.Max(1, Mathf.FloorToInt(font.Size / 10f));
				}
			}
		}

		public static int GetFontSize(this Label label)
		{
			var font = label.GetFont("font") as DynamicFont;
			return font.Size;
		}

		public static void Scale(this Label label, float scale)
		{
			label.RectPivotOffset = label.RectSize / 2;
			label.RectScale = new Vector2(scale, scale);
		}

		public static (int fontSize, Vector2 labelSize) FindBestFontSize(DynamicFont font, int startingSize, string str,
			float maxWidth, float maxHeight, int maxFontSize, int minLines = 0)
		{
			if (font.FontData == null)
			{
				throw new Exception("Can only set font size dynamically when font is explicitly set");
			}
			var key = $"{font.FontData.FontPath}-{str}-{maxWidth}-{maxHeight}-{minLines}";
			if (fontSizeCache.TryGetValue(key, out (int fontSize, Vector2 labelSize) entry))
			{
				return entry;
			}

			// Pads with "\nx" lines so the measured height covers minLines; for example, "Hi" with
			// minLines 3 becomes "Hi\nx\nx". The key above uses the unpadded text.
			int lines = 1 + str.Count(c => c.Equals('\n'));
			if (lines < minLines)
			{
				str += string.Join("", Enumerable.Repeat("\nx", minLines - lines));
			}

			if (startingSize > maxFontSize)
			{
				startingSize = maxFontSize;
			}

			var firstLabelSize = GenerateTextSize(font, startingSize, str);

			// If the text is too big at the start size, the search walks down to 2 and takes the
			// first size that fits. If none fits, it returns the start size with its oversize
			// measurement.
			if (firstLabelSize.x > maxWidth || firstLabelSize.y > maxHeight)
			{
				for (int size = startingSize - 1; size > 1; size--)
				{
					var labelSize = GenerateTextSize(font, size, str);
					if (labelSize.x <= maxWidth && labelSize.y <= maxHeight)
					{
						return fontSizeCache[key] = (size, labelSize);
					}
				}
				return fontSizeCache[key] = (startingSize, firstLabelSize);
			}

			var nextLabelSize = firstLabelSize;
			int increasedSize = 0;
			// Otherwise the size grows while the next one still fits, up to maxFontSize. Example:
			// start 16, max 20, 18 fits and 19 does not, so the result is 18 with its measured
			// size.
			for (increasedSize = startingSize; increasedSize < maxFontSize; increasedSize++)
			{
				var increasedLabelSize = GenerateTextSize(font, increasedSize + 1, str);
				if (increasedLabelSize.x > maxWidth || increasedLabelSize.y > maxHeight)
				{
					break;
				}
				nextLabelSize = increasedLabelSize;
			}
			return fontSizeCache[key] = (increasedSize, nextLabelSize);
		}

		public static Vector2 GenerateTextSize(DynamicFont font, int size, string str)
		{
			font.Size = size;
			// Height is the sum of per-line heights with no line spacing. An empty string splits
			// into one empty line, so Max always has an item.
			var sizes = str.Split(new[] { "\n" }, StringSplitOptions.None).Select(line => font.GetStringSize(line));
			float width = sizes.Select(xy => xy.x).Max();
			float height = sizes.Select(xy => xy.y).Sum();
			return new Vector2(width, height);
		}

		public static Vector2 GenerateTextSize(BitmapFont font, string str)
		{
			var sizes = str.Split(new[] { "\n" }, StringSplitOptions.None).Select(line => font.GetStringSize(line));
			float width = sizes.Select(xy => xy.x).Max();
			float height = sizes.Select(xy => xy.y).Sum();
			return new Vector2(width, height);
		}
	}
}
