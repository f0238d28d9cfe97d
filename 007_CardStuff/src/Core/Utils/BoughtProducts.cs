/*
 * Keeps a shared per-product purchase flag table that HasBought reads.
 */
using System.Collections.Generic;
using Base.Utils;

namespace Core.Utils
{
    public static class BoughtProducts
    {
        public static readonly string UnlockItemID = "full_game";

        /// <summary>
        /// Static and mutable, so every caller shares one table; nothing in this class adds
        /// entries.
        /// </summary>
        public static readonly IDictionary<string, bool> boughtProducts = new Dictionary<string, bool>();

        public static bool HasBought(string productID)
        {
            return boughtProducts.GetOr(productID, false);
        }
    }
}
