/*
 * Drives an in-app purchase plugin object by calling its methods by name and awaiting its Godot
 * signals for the results. Init connects, then stores details for the single unlock item in
 * productDetails, which GetDetails reads later. Buy starts a purchase and acknowledges it, and
 * HasBought queries existing purchases. Each step creates awaiters for a success and an error
 * signal before making the call, then races them with Task.WhenAny. An error handler writes a
 * status code and message shared with its method, which checks them after the race.
 */
using System;
using System.Collections.Generic;
using Godot;
using System.Threading.Tasks;

namespace CardStuff.Utils
{
    class IAPManagerAndroid
    {


        /// <summary>
        /// The plugin whose methods are invoked by string name; node turns its signals into
        /// awaiters and is also passed to O11YHelper.Notify when reporting exceptions.
        /// </summary>
        readonly Godot.Object payment;
        readonly Godot.Node node;

        public IAPManagerAndroid(Godot.Object payment, Godot.Node node)
        {
            this.payment = payment;
            this.node = node;
        }

        /// <summary>
        /// Returns 0 when both connecting and the product query succeed, and -1 otherwise.
        /// </summary>
        public async Task<int> Init()
        {
            int statusCode;
            string statusMessage;
            Godot.SignalAwaiter signalConnected;
            Godot.SignalAwaiter signalConnectError;
            Godot.SignalAwaiter signalQueryProductDetailsCompleted;
            Godot.SignalAwaiter signalQueryProductDetailsError;

            try
            {
                // Only the error handlers change statusCode, so a value of 0 after a race means
                // the success signal won.
                statusCode = 0;
                statusMessage = "no error";

                payment.Call("setLogLevel", 1);
                // The awaiters are created before startConnection is called, so a signal raised in
                // response to that call already has an awaiter attached.
                signalConnected = node.ToSignal(payment, "connected");
                signalConnectError = node.ToSignal(payment, "connect_error");
                payment.Call("startConnection");
                await Task.WhenAny(Task.Run(AwaitConnected), Task.Run(AwaitConnectError));
                if (statusCode != 0)
                {
                    // Code 3 returns -1 directly, without the exception, so it is not reported
                    // through O11YHelper.Notify.
                    if (statusCode == 3)
                        return -1;
                    else
                        throw new Exception($"Error connecting IAPManager: code: {statusCode}, message: {statusMessage}");
                }
                signalQueryProductDetailsCompleted = node.ToSignal(payment, "product_details_query_completed");
                signalQueryProductDetailsError = node.ToSignal(payment, "product_details_query_error");
                // Asks for details of just the unlock item, as an "inapp" product type.
                payment.Call("queryProductDetails", new string[] { IAPManager.UnlockItemID }, "inapp");
                await Task.WhenAny(Task.Run(AwaitQueryProductDetailsResponse), Task.Run(AwaitQueryProductDetailsError));
                if (statusCode != 0)
                {
                    throw new Exception($"Error querying product details: code: {statusCode}, message: {statusMessage}");
                }

                return 0;
            }
            catch (Exception e)
            {
                // Any thrown failure, including a product query error, is reported and then
                // reduced to -1.
                O11YHelper.Notify(node, e);
                return -1;
            }

            async Task<object[]> AwaitConnected()
            {
                var data = (object[]) await signalConnected;
                return data;
            }

            async Task AwaitConnectError()
            {
                var data = (object[]) await signalConnectError;
                // The error payload carries an int code first and a string message second.
                statusCode = (int) data[0];
                statusMessage = (string) data[1];
            }

            async Task AwaitQueryProductDetailsResponse()
            {
                var data = (object[]) await signalQueryProductDetailsCompleted;
                var propertyList = data[0] as Godot.Collections.Array;
                // Clearing first means a repeated Init replaces the old entries instead of hitting
                // duplicate keys in Add.
                productDetails.Clear();
                foreach (var entry in propertyList)
                {
                    var d = entry as Godot.Collections.Dictionary;
                    // Only the entry matching UnlockItemID is stored; other returned products are
                    // ignored.
                    if ((d["productId"] as String) == IAPManager.UnlockItemID)
                    {
                        productDetails.Add(
                            (String) d["productId"],
                            new ProductDetailsAndroid(
                                d["title"] as String,
                                d["description"] as String,
                                d["formattedPrice"] as String
                            )
                        );
                    }
                }
            }

            async Task AwaitQueryProductDetailsError()
            {
                var data = (object[]) await signalQueryProductDetailsError;
                statusCode = (int) data[0];
                statusMessage = (String) data[1];
            }
        }

        /// <summary>
        /// Returns (0, "Success") once the purchase is acknowledged, the plugin's code with a
        /// prefixed message on a purchase or acknowledgement error, and -1 otherwise.
        /// </summary>
        public async Task<( int code, string description )> Buy(string productID)
        {
            int statusCode;
            string statusMessage;
            Godot.SignalAwaiter signalUpdated;
            Godot.SignalAwaiter signalError;

            try
            {
                signalUpdated = node.ToSignal(payment, "purchases_updated");
                signalError = node.ToSignal(payment, "purchase_error");
                payment.Call("purchase", productID, "inapp", "", "");
                // Preset to -1 so that if purchases_updated arrives without the unlock item, Buy
                // returns (-1, "unknown error").
                statusCode = -1;
                statusMessage = "unknown error";
                await Task.WhenAny(Task.Run(AwaitPurchaseUpdate), Task.Run(AwaitPurchaseUpdateError));
                return (statusCode, statusMessage);
            }
            catch (Exception e)
            {
                O11YHelper.Notify(node, e);
                return (-1, "unknown error");
            }

            async Task AwaitPurchaseUpdate()
            {
                var data = (object[]) await signalUpdated;
                var purchasesV3 = data[0] as Godot.Collections.Array;

                foreach (var entry in purchasesV3) {
                    Godot.Collections.Dictionary purchase = entry as Godot.Collections.Dictionary;
                    if ((purchase["productId"] as String) == IAPManager.UnlockItemID) {
                        var signalPurchaseAcknowledged = node.ToSignal(payment, "purchase_acknowledged");
                        var signalPurchaseAcknowledgementError = node.ToSignal(payment, "purchase_acknowledgement_error");
                        // Each matching purchase is acknowledged with its token; whichever
                        // acknowledgement signal arrives first sets the status, and a later
                        // matching entry overwrites it.
                        payment.Call("acknowledgePurchase", purchase["purchaseToken"]);
                        await Task.WhenAny(Task.Run(AwaitSuccess), Task.Run(AwaitFailure));
                        async Task AwaitSuccess() {
                            await signalPurchaseAcknowledged;
                            statusCode = 0;
                            statusMessage = "Success";
                        }
                        async Task AwaitFailure() {
                            var ackData = (object[]) await signalPurchaseAcknowledgementError;
                            statusCode = (int) ackData[0];
                            statusMessage = "Error acknowledging purchase: " + (String) ackData[1];
                        }
                    }
                }
            }

            async Task AwaitPurchaseUpdateError()
            {
                var data = (object[]) await signalError;
                statusCode = (int) data[0];
                // The plugin's message is prefixed so callers can tell a purchase error from an
                // acknowledgement error.
                statusMessage = "Error purchasing: " + (String) data[1];
            }
        }

        /// <summary>
        /// Only the first entry whose productId matches decides the result: purchaseState 1 gives
        /// true and any other state gives false. Status 1 gives false, and any other status throws,
        /// which this method does not catch.
        /// </summary>
        public async Task<bool> HasBought(string productID)
        {
            Godot.SignalAwaiter response = node.ToSignal(payment, "query_purchases_response");
            payment.Call("queryPurchases", "inapp");
            // The first signal argument is a dictionary holding a "status" value and, on success,
            // a "purchases" array.
            Godot.Collections.Dictionary result = (Godot.Collections.Dictionary) (await response)[0];
            if ((result["status"] is int status) && (status == 0))
            {
                Godot.Collections.Array purchases = (Godot.Collections.Array)result["purchases"];
                foreach (Godot.Collections.Dictionary entry in purchases)
                {
                    if ((entry["productId"] as String) == productID)
                    {
                        if ((int) entry["purchaseState"] == 1)
                            return true;
                        else 
                            return false;
                    }
                }
                return false;
            }
            else if ((result["status"] is int statusValue) && (statusValue == 1))
            {
                // Nothing to do about this
                return false;
            }
            else
                throw new Exception($"Could not get status of purchases. Error code: {result["status"]}");
        }

        /// <summary>
        /// Returns null until Init has stored details; only the UnlockItemID entry is ever stored.
        /// </summary>
        public ProductDetailsAndroid GetDetails(string productID)
        {
            if (productDetails.TryGetValue(productID, out var result))
                return result;
            else
                return null;
        }

        /// <summary>
        /// Filled only when the product details query completes during Init, and read by
        /// GetDetails.
        /// </summary>
        readonly IDictionary<string, ProductDetailsAndroid> productDetails = new Dictionary<string, ProductDetailsAndroid>();
            
        public class ProductDetailsAndroid
        {
            /// <summary>
            /// The empty defaults are always overwritten by the constructor, and the as String
            /// casts in Init pass null when a value is not a string.
            /// </summary>
            public readonly string title = "";
            public readonly string description = "";
            public readonly string formattedPrice = "";
            public ProductDetailsAndroid(string title, string description, string formattedPrice)
            {
                this.title = title;
                this.description = description;
                this.formattedPrice = formattedPrice;
            }
        }
    }
}
