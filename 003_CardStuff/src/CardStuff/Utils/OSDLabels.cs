/*
 * Returns the display text for a label ID from a single English table.
 */
using System.Collections.Generic;

namespace CardStuff.Utils
{
    public static class OSDLabels
    {
        public static string GetLabel(string id)
        {
            var language = OptionsService.GetOrDefault().Language;
            // An ID missing from the table makes the indexer throw KeyNotFoundException.
            return en[id];
        }

        /// <summary>
        /// Its keys are the IDs that GetLabel accepts.
        /// </summary>
        private static IDictionary<string, string> en = new Dictionary<string, string>()
        {
            {"weapons", "Weapons"},
            {"armor", "Armor"},
            {"magic", "Magic"},
            {"arcana", "Arcana"}
        };
    }
}
