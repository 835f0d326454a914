/*
 * Wraps the CredentialManagement library's Credential object to read, save and delete one stored
 * entry per target name. Each call builds a fresh Credential and sets Target before asking the
 * library to do the work, so nothing is kept between calls.
 */
using CredentialManagement;

namespace ZalnoNo
{ 
    public static class CredentialUtil
    {
        public class UserPass
        {
            public string userName { get; set; }
            public string password { get; set; }
            public UserPass() { userName = ""; password = ""; }
        }

        public static UserPass GetCredential(string target)
        {
            Credential c = new Credential();
            c.Target = target;
            // A failed Load returns null, not an empty UserPass, so callers must check for null
            // before reading userName or password.
            if (!c.Load())
            {
                // user sees this when app 1st run as there is no existing credentials.
                return null;
            }
            return new UserPass()
            {
                userName = c.Username,
                password = c.Password
            };
        }

        public static bool SetCredentials(string target, string username, string password, PersistanceType persistenceType)
        {
            Credential c = new Credential();
            c.Target = target;
            c.Username = username;
            c.Password = password;
            c.PersistanceType = persistenceType;

            return c.Save();
        }

        public static bool RemoveCredentials(string target)
        {
            Credential c = new Credential();
            c.Target = target;

            return c.Delete();
        }
    }
}
