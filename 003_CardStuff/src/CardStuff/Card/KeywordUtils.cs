/*
 * Resolves a keyword ID to a localized name and a color-enriched description by choosing a
 * per-language table from a language code, then falling back when that lookup fails.
 */
using System.Collections.Generic;
using CardStuff.Utils;
using Godot;

namespace CardStuff.Card {
	public static class KeywordUtils {
		/// <summary>
		/// Returns null for an unrecognized language code or an ID absent from that table; codes
		/// match exactly, so "pt" does not select "pt_BR".
		/// </summary>
		public static KeywordData GetKeyword(KeywordID id, string lang) {
			Dictionary<KeywordID, KeywordData>? dict = null;
			if (lang == "de")
				dict = KeywordsDE.Keywords;
			else if (lang == "en")
				dict = KeywordsEN.Keywords;
			else if (lang == "zh_Hant")
				dict = KeywordsCNTrad.Keywords;
			else if (lang == "zh")
				dict = KeywordsCN.Keywords;
			else if (lang == "ja")
				dict = KeywordsJP.Keywords;
			else if (lang == "pt_BR")
				dict = KeywordsPTBR.Keywords;
			if (dict != null && dict.TryGetValue(id, out var data))
				return data;
			return null;
		}

		public static (string, string) GetKeyword(KeywordID id) {
			var lang = OptionsService.GetOrDefault().Language;

			var data = GetKeyword(id, lang);
			if (data == null) {
				if (OS.IsDebugBuild()) {
					data = new KeywordData(id, "TODO", "TODO");
				} else {
					data = GetKeyword(id, "en") ?? new KeywordData(id, "TODO", "TODO");
				}
			}

			return (data.Name, CardDescriptions.EnrichTextColors(data.Description, lang));
		}
	}
}
