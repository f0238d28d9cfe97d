/*
 * Produces a card's display name in the language chosen in the options, optionally with its
 * quality modifier applied. Chinese and Japanese names come from per-language tables keyed by base
 * ID. Every other language uses the repository's English name.
 */
using System;
using Base.Card;
using CardStuff.Utils;
using Godot;

namespace CardStuff.Card
{
    public static class CardNames
    {
        public static string GetNonEN(CardDataID id, string lang, bool suffixQualityModifier)
        {
            string name = null;

            // Any language other than zh or ja leaves name null here.
            if (lang == "zh") {
                if (CardNamesCN.Names.TryGetValue(id.BaseID, out var n)) {
                    name = n;
                }
            }

            else if (lang == "ja") {
                if (CardNamesJP.Names.TryGetValue(id.BaseID, out var n)) {
                    name = n;
                }
            }

            // The modifier is applied only after a localized name is found, so null still tells
            // Generate that the translation is missing.
            if (name != null && suffixQualityModifier) {
                name = CardRepository.ApplyQualityModifierToName(name, id.QualityModifier);
            }

            return name;
        }

        private static string GetEN(CardDataID id, bool suffixQualityModifier)
        {
            var displayName = CardRepository.GetCardName(id);

            if (displayName != null) {
                if (suffixQualityModifier) {
                    displayName = CardRepository.ApplyQualityModifierToName(displayName, id.QualityModifier);
                }

                return displayName;
            }

            // An unknown ID throws here instead of returning null, so the English fallback in
            // Generate can throw too.
            throw new Exception($"Card with ID {id} does not exist");
        }

        public static string Generate(CardDataID id, bool suffixQualityModifier = true)
        {
            var lang = OptionsService.GetOrDefault().Language;

            if (lang == "zh" || lang == "ja") {
                var result = GetNonEN(id, lang, suffixQualityModifier);

                if (result == null) {
                    // In debug builds a missing translation shows the literal placeholder; release
                    // builds fall back to the English name instead.
                    return Godot.OS.IsDebugBuild() ? "TODO" : GetEN(id, suffixQualityModifier);
                }

                return result;
            }

            return GetEN(id, suffixQualityModifier);
        }
    }
}
