/*
 * Assembles a card's displayed description. It picks a translation table from the saved language
 * option and falls back to the behaviour's English text. It then fills {name} placeholders from
 * the behaviour's static and dynamic values and wraps bold spans in a gold colour tag. A separate
 * helper maps card types to label colours.
 */
using System.Collections.Generic;
using System.Linq;
using Base.Card;
using Base.Utils;
using CardStuff.Utils;
using Core.Card;
using Godot;

namespace CardStuff.Card
{
    /// <summary>
    /// Builds a card's description in the option language: the translated table entry or the
    /// English text, with placeholders filled and bold parts coloured.
    /// </summary>
    public static class CardDescriptions
    {
        public static string Generate(ICardBehavior behavior, GameEntity card, GameContext context)
        {
            var lang = OptionsService.GetOrDefault().Language;
            var data = card.card.data;
            var table = GetTable(lang);
            string text = null;
            // The English fallback covers two cases: the language has no table, or the table lacks
            // the card's BaseID. The English text is built from the card's quality and ethereal
            // flag.
            if (table == null || !table.TryGetValue(data.BaseID, out text))
            {
                text = behavior.GenerateBaseDescriptionEN(data.QualityModifier, card.isEthereal);
            }

            var values = new Dictionary<string, object>();
            // Static pairs come first and dynamic pairs second, so on a duplicate key the dynamic
            // value overwrites the static one. A null sequence from either source counts as empty.
            foreach (var (k, v) in (behavior.GenerateStaticDescriptionPlaceholders(data.QualityModifier) ?? Enumerable.Empty<(string, object)>())
                     .Concat(behavior.GenerateDynamicDescriptionPlaceholders(card, context, lang) ?? Enumerable.Empty<(string, object)>()))
            {
                values[k] = v;
            }

            // Null text becomes empty before formatting, so a missing description yields an empty
            // string rather than null.
            return EnrichTextColors((text ?? "").MyFormat(values), lang);
        }

        /// <summary>
        /// Any language other than these five, English included, gets null and therefore the
        /// English text.
        /// </summary>
        private static IDictionary<string, string> GetTable(string lang) => lang switch
        {
            "de" => CardDescriptionsDE.Descriptions,
            "ja" => CardDescriptionsJP.Descriptions,
            "zh" => CardDescriptionsCN.Descriptions,
            "zh_Hant" => CardDescriptionsCNTrad.Descriptions,
            "pt_BR" => CardDescriptionsPTBR.Descriptions,
            _ => null
        };

        public static string EnrichTextColors(string text, string lang)
        {
            // Example: "[b]Skip Floor I[/b]" becomes "[b][color=#f0d080]Skip Floor I[/color][/b]".
            // Null text stays null.
            return text?.Replace("[b]", "[b][color=#f0d080]").Replace("[/b]", "[/color][/b]");
        }

        /// <summary>
        /// Monster and Boss share the same red, and Spell and Scroll share the same green. Unlisted
        /// types are white.
        /// </summary>
        public static Color GetTextColorForCardType(CardType cardType) => cardType switch
        {
            CardType.Monster => new Color("e05050"),
            CardType.Boss => new Color("e05050"),
            CardType.Weapon => new Color("f0d080"),
            CardType.Armor => new Color("80b0f0"),
            CardType.Spell => new Color("68b155"),
            CardType.Scroll => new Color("68b155"),
            CardType.Aura => new Color("53b19c"),
            CardType.Loot => new Color("f0c040"),
            CardType.Trinket => new Color("c450a7"),
            CardType.Potion => new Color("d35630"),
            _ => Colors.White
        };
    }
}
