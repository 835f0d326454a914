namespace ZalnoNo
{
    public class Constants
    {
        public const string UserAgent = "CdRipper.net/0.1 (https://cdripper.example)";
        public const string accountChangeAccessToken = "<SECURITY_TOKEN>";
        public const string serverDomain = "https://mediaservice.example/api";
        /// <summary>
        /// Values of the server's indicator flag. Account maps 1 to 4 and treats 5 or any other
        /// value as expired.
        /// </summary>
        public const int uploadAccountStatusTrialNotStarted = 1;
        public const int uploadAccountStatusTrialStarted = 2;
        public const int uploadAccountStatusNoFurtherUploads = 3;
        public const int uploadAccountStatusSubscriptionActive = 4;
        public const int uploadAccountStatusSubscriptionEnded = 5;

        /// <summary>
        /// The credential store target that the login window saves to, Account reads from and
        /// logout removes.
        /// </summary>
        public const string keychainServiceName = "calrolia";
        public const int syncIdentifierUserAccount = 51;


    }
}
