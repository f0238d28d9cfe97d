/*
 * Tracks in-app purchase ownership through whichever store plugin the engine exposes, iOS first,
 * then Google Play Billing. Init seeds the owned flags from the save file's cached values and, on
 * Android, refreshes them from the store; on iOS, purchases arrive later through _Process polling.
 * Each confirmed purchase is written back to the save file, so the static HasBought answers from
 * this cache.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Base.Utils;
using CardStuff.Service;
using Godot;

namespace CardStuff.Utils
{
    class IAPManager : Node
    {
        public static readonly string UnlockItemID = "full_game";

        /// <summary>
        /// Static, so HasBought works without an instance; Init clears and refills it.
        /// </summary>
        private static readonly IDictionary<string, bool> boughtProducts = new Dictionary<string, bool>();
        
        private IAPManagerAndroid android;
        private IAPManagerIOS ios;

        /// <summary>
        /// Must be awaited before HasBought reflects the store; until then it returns only what the
        /// save cached.
        /// </summary>
        public async Task Init()
        {
            boughtProducts.Clear();
            var save = MetaSaveSystem.LoadOrDefault();
            // Seeds the flag from the save so ownership is known even offline or if the store init
            // fails.
            boughtProducts[UnlockItemID] = save.TempCacheIAPBought(UnlockItemID);
            if (Engine.HasSingleton("InAppStore"))
            {
                ios = new IAPManagerIOS(Engine.GetSingleton("InAppStore"), this);
                ios.Init();
            }
            else if (Engine.HasSingleton("GodotGooglePlayBilling"))
            {
                android = new IAPManagerAndroid(Engine.GetSingleton("GodotGooglePlayBilling"), this);
                // Ownership is queried and saved only when the Android init returns 0.
                if (await android.Init() == 0)
                {
                    var hasBought = await android.HasBought(UnlockItemID);
                    boughtProducts[UnlockItemID] = hasBought;
                    save = save.SetTempCacheIAPBought(UnlockItemID, boughtProducts[UnlockItemID]);
                    MetaSaveSystem.Save(save);
                }
            }
        }

        /// <summary>
        /// Runs each frame; on iOS, each product key returned by ios.Process is marked bought and
        /// saved. Exceptions are reported through O11YHelper.Notify instead of escaping the frame
        /// loop.
        /// </summary>
        public override void _Process(float delta)
        {
            if(ios!=null)
                try
                {
                    foreach (var key in ios.Process(delta))
                    {
                        boughtProducts[key] = true;
                        MetaSaveSystem.Save(MetaSaveSystem.LoadOrDefault().SetTempCacheIAPBought(key, boughtProducts[key]));
                    }
                }
                catch (Exception e)
                {
                    O11YHelper.Notify(this, e);
                }
        }

        /// <summary>
        /// Returns the store's (code, description) pair; (-1, "not supported") means no store
        /// plugin was found.
        /// </summary>
        public async Task<(int code, string description)> Buy(string productID)
        {
            if (ios!=null)
            {
                // The iOS result is passed through without marking anything; ownership on iOS is
                // set only when _Process receives the key.
                var p = await ios.Buy(productID);
                return p;
            }
            if (android!=null)
            {
                // On Android a result code of 0 marks the product bought and persists it.
                var p = await android.Buy(productID);
                if (p.code == 0)
                {
                    boughtProducts[productID] = true;
                    MetaSaveSystem.Save(MetaSaveSystem.LoadOrDefault().SetTempCacheIAPBought(UnlockItemID, boughtProducts[productID]));
                }

                return p;
            }
            return (-1, "not supported");
        }

        /// <summary>
        /// Only iOS supports restoring, passing 10f to the plugin; on other platforms it returns
        /// -1.
        /// </summary>
        public async Task<int> RestorePurchases()
        {
            if (ios!=null)
            {
                return await ios.RestorePurchases(10f);
            }
            return -1;
        }

        /// <summary>
        /// Products never seen return false.
        /// </summary>
        public static bool HasBought(string productID)
        {
            return boughtProducts.GetOr(productID, false);
        }
    }
}
