/*
 * Wraps an analytics event name with its parameters, swapping a null parameter map for an empty
 * one so Parameters is never null.
 */
using System.Collections.Generic;

namespace CardStuff.Analytics {
    public class AnalyticsEvent {
        public string Name { get; }
        public IDictionary<string, object> Parameters { get; }

        public AnalyticsEvent(string name, Dictionary<string, object> parameters = null) {
            Name = name;
            Parameters = parameters ?? new Dictionary<string, object>();
        }
    }
}
