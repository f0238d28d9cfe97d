/*
 * Analytics that reports the fixed value "staticuser" as both the client ID and the user ID.
 */
namespace CardStuff.Analytics {
    public class NonGodotAnalytics : Analytics {
        protected override string GetClientID() {
            return "staticuser";
        }

        protected override string GetUserID() {
            return "staticuser";
        }
    }
}
