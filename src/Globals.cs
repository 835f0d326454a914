/*
 * Holds the process-wide sign-in and subscription state as static fields, filled by Account after
 * a successful login; the initial values describe a signed-out user with nothing stored.
 */
namespace ZalnoNo
{
    public static class Globals
    {
        public static string metadataExtension = "";
        public static string itemAccessToken = "";
        public static string accountSince = "";
        public static bool isCurrentlyLoggingIn = false;
        public static bool isLoggedIn = false;
        public static string loggedInEmail = "";
        public static float totalDataStored = 0.0f;
        public static string expiryDate = "";
        public static string subscriptionStatus = "";
        public static string subscriptionMessage = "";
        /// <summary>
        /// Stays AntiqueWhite until a login sets LightPink or Red.
        /// </summary>
        public static string subscriptionStatusColour = "AntiqueWhite";
        public static bool showSubscriptionButton = false;
    }
}
