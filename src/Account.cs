/*
 * Reads the saved credential, checks that it looks like an email address and a password, and only
 * then posts a login request through WebServices. A parsed reply whose status code equals
 * commonCodes.codeSucceed fills the static Globals with the access token, storage total,
 * creation-date strings, expiry text and a subscription message chosen by the reply's indicator
 * flag. Any other parsed status shows a message box and marks the user signed out. Globals is the
 * only state shared with the rest of the program, so callers read the result there rather than
 * from a return value.
 */
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.RegularExpressions;
using System.Windows;
using System.Net.Http.Headers;

namespace ZalnoNo
{
    /// <summary>
    /// Signs in with the credential stored under "calrolia" and copies the account, storage and
    /// subscription details from the server into Globals.
    /// </summary>
    internal class Account
    {

        private readonly WebServices webService = new WebServices();

        public Account()
        {
        }

        /// <summary>
        /// Without a stored credential, email stays empty, fails the pattern, and no request is
        /// sent; a password of three characters such as "abc" also stops here.
        /// </summary>
        public async Task loginAutomaticallyAsync()
        {
            // This will attempt to automatically log into the account and set most of the profile with details from the server
            CredentialUtil.UserPass cred = CredentialUtil.GetCredential(Constants.keychainServiceName);

            // Check if the username looks like an actual email address
            Regex emailIsValid = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,})+)$");

            // Check that the username is valid and the password is long enough
            bool needToLogin = true;
            var email = "";
            var password = "";
            // Both values start empty, so a missing credential flows into the same rejection path
            // as a malformed one.
            if(cred!=null)
            {
                email = cred.userName;
                password = cred.password;
            }

            if (emailIsValid.Match(email).Success == false)
            {
                needToLogin = false;
            }
            else if (password.Length < 4)
            {
                needToLogin = false;
            }

            // This path leaves Globals.loggedInEmail untouched, unlike the rejected-login branch
            // further down.
            if(needToLogin == false)
            {
                // The keychain did not have valid credential details
                Globals.isCurrentlyLoggingIn = false;
                Globals.isLoggedIn = false;
            }
            else
            {
                var loginRequest = new accountLoginInput();
                loginRequest.securityToken = "<SECURITY_TOKEN>";
                loginRequest.securityEmail = email;
                loginRequest.securityPassword = password;

                // A failed request, an error status or a body that is not JSON leaves the result
                // null, like a body that deserialises to null, and none of the login flags are
                // changed.
                accountLoginOutput? resultLogin = null;
                try
                {
                    // The inner await yields the HTTP response, and its Content is parsed as
                    // accountLoginOutput.
                    resultLogin = await (await webService.webServiceRequestAsync("fendetiaAccountLogin", loginRequest)).Content.ReadFromJsonAsync<accountLoginOutput>();
                }
                catch (Exception)
                {
                }

                if (resultLogin != null)
                {
                    // Only codeSucceed (1) counts as a login; every other status code goes to the
                    // else branch.
                    if (resultLogin.status.statusCode == commonCodes.codeSucceed)
                    {
                        Globals.itemAccessToken = resultLogin!.security!.accessToken!;
                        Globals.loggedInEmail = email;
                        Globals.isCurrentlyLoggingIn = false;
                        Globals.isLoggedIn = true;
                        Globals.totalDataStored = resultLogin.totalDataStored / 1.024f;
                        var accountStartDate = DateTime.Parse(resultLogin.whenCreated!);
                        // Produces fourteen digits, from year down to seconds, with no separators.
                        Globals.metadataExtension = $"{accountStartDate:yyyyMMddHHmmss}";
                        Globals.accountSince = $"{accountStartDate:d MMM yyyy}";
                        // RoundtripKind keeps the kind written in the string: a trailing Z gives
                        // UTC, which ToLocalTime then converts; a string without an offset is
                        // Unspecified, and ToLocalTime treats that as UTC.
                        var expiryTimeStamp = DateTime.Parse(resultLogin.subscriptionExpiry!, null, System.Globalization.DateTimeStyles.RoundtripKind);
                        Globals.expiryDate = $"{expiryTimeStamp.ToLocalTime():dddd d MMMM yyyy HH:mm:ss}";

                        // Flags 1 to 4 have their own cases; 5 (subscription ended) and any
                        // unknown value take the default expired text.
                        switch (resultLogin.indicatorFlag)
                        {
                            case Constants.uploadAccountStatusTrialNotStarted:
                                Globals.subscriptionStatus = "Free trial available";
                                Globals.subscriptionMessage = "Your free trial will automatically begin when you upload your first media file to your account. It will continue as a free trial until you have uploaded 1GB of files.  After that you can use the in-app purchase options to upload a greater number of your files.";
                                Globals.subscriptionStatusColour = "LightPink";
                                Globals.showSubscriptionButton = false;
                                break;
                            case Constants.uploadAccountStatusTrialStarted:
                                Globals.subscriptionStatus = "Free trial has started";
                                Globals.subscriptionMessage = "Your free trial will continue until you have uploaded 1GB of your media.  After that you can use the in-app purchase options to upload a greater number of your files.";
                                Globals.subscriptionStatusColour = "LightPink";
                                Globals.showSubscriptionButton = false;
                                break;
                            case Constants.uploadAccountStatusNoFurtherUploads:
                                // This text and the next one read Globals.expiryDate, so the
                                // assignment above must come first.
                                Globals.subscriptionStatus = $"Free trial will end on " + Globals.expiryDate;
                                Globals.subscriptionMessage = "You have reached your 1GB upload limit for the free trial. You can continue to use all the media currently existing on your devices but no further items can be downloaded after " + Globals.expiryDate;
                                Globals.subscriptionStatusColour = "Red";
                                Globals.showSubscriptionButton = true;
                                break;
                            case Constants.uploadAccountStatusSubscriptionActive:
                                // TimeSpan.Days truncates toward zero, so an expiry 36 hours away
                                // shows 1 day, and a past expiry shows zero or a negative count.
                                Globals.subscriptionStatus = "Your subscription is active for another " + $"{(expiryTimeStamp - DateTime.Now).Days}" + " days";
                                Globals.subscriptionMessage = "You can add your media to your account and transfer it between your devices until " + Globals.expiryDate;
                                Globals.subscriptionStatusColour = "LightPink";
                                Globals.showSubscriptionButton = true;
                                break;
                            default:
                                Globals.subscriptionStatus = "Expired on " + Globals.expiryDate;
                                Globals.subscriptionMessage = "You cannot add any more of your media to your account until the subscription is renewed. You can continue to use all the media currently present on your devices but no further items can be downloaded.";
                                Globals.subscriptionStatusColour = "Red";
                                Globals.showSubscriptionButton = true;
                                break;
                        }
                    }
                    else
                    {
                        if(email.Length > 0)
                        {
                            // Reached only when the server answered with a non-success status, not
                            // when the request or parsing failed.
                            MessageBox.Show("Unable to log in using " + email + ".  Please ensure the email address and password are correct.", "Login Issue", MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                        // Clearing the email here keeps a failed login from leaving the previous
                        // account's address in place.
                        Globals.loggedInEmail = "";
                        Globals.isCurrentlyLoggingIn = false;
                        Globals.isLoggedIn = false;
                    }
                }
            }
        }

    }
}
