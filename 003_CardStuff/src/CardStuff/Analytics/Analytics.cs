/*
 * Buffers analytics events and posts them as JSON to an analytics collect endpoint. Track only
 * enqueues. Send drains the whole queue, building one HTTP POST per event through a Godot
 * HTTPRequest node added under the given node. Each request is bound to the completion callback so
 * it can be removed afterwards. Subclasses supply the client and user IDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Godot;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CardStuff.Analytics {
    public abstract class Analytics {
        protected abstract string GetClientID();

        protected abstract string GetUserID();

        private readonly Queue<AnalyticsEvent> events = new Queue<AnalyticsEvent>();

        public void Track(AnalyticsEvent e) {
            events.Enqueue(e);
        }

        /// <summary>
        /// n must have a RequestCompleted method that takes the signal's arguments plus the bound
        /// request, as GodotAnalyticsSingleton does, because the connection is made by that name.
        /// </summary>
        public void Send(Node n) {
            try {
                if (events.Count > 0) {
                    // Debug builds discard the queued events without sending them.
                    if (OS.IsDebugBuild()) {
                        events.Clear();

                        return;
                    }

                    string measurement_id = "YOUR_GA_MEASUREMENT_ID";
                    string api_secret = "YOUR_GA_API_SECRET";
                    string clientID = GetClientID();
                    string userID = GetUserID();

                    // Any error for one event, including a failed Request call, drops that event
                    // and moves on to the next.
                    while (events.Count > 0) {
                        try {
                            AnalyticsEvent @event = events.Dequeue();

                            string eventName = SanitizeEventName(@event.Name);

                            JObject o = JObject.FromObject(new {
                                client_id = clientID,
                                user_id = userID,
                                events = new[] {
                                    new {
                                        // Copies the event parameters into a new dictionary for
                                        // the params field.
                                        name = eventName,
                                        @params = new Dictionary<string, object>().Concat(@event.Parameters).ToDictionary(kv => kv.Key, kv => kv.Value),
                                    },
                                },
                            });

                            Godot.HTTPRequest r = new Godot.HTTPRequest();
                            n.AddChild(r);
                            r.Connect("request_completed", n, nameof(GodotAnalyticsSingleton.RequestCompleted), CardStuff.Utils.SignalUtils.BindParams(r));
                            Godot.Error error = r.Request("https://www.google-analytics.com/mp/collect?measurement_id=" + measurement_id + "&api_secret=" + api_secret,
                                    null,
                                    true,
                                    Godot.HTTPClient.Method.Post,
                                    o.ToString(Newtonsoft.Json.Formatting.None));

                            if (error != Error.Ok) {
                                throw new Exception(error.ToString());
                            }
                        } catch (Exception) {
                        }
                    }
                }
            } catch {
                // Ignore any potential errors
            }
        }

        /// <summary>
        /// Replaces every character that is not a letter, digit or underscore, then keeps at most
        /// 40 characters; for example, "card add-x" becomes "card_add_x".
        /// </summary>
        private string SanitizeEventName(string name) {
            Regex r = new Regex("[^a-zA-Z0-9_]");
            name = r.Replace(name, "_");

            if (name.Length > 40) {
                name = name.Substring(0, 40);
            }

            return name;
        }
    }
}
