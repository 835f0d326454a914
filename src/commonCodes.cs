/*
 * Integer codes shared with the server: result codes grouped by tens for general, SQL and
 * user-account errors, with 99 as internal error, then platform identifiers 1 to 4, then file
 * processing statuses numbered 0 to 7.
 */
using System.Diagnostics.Contracts;

namespace ZalnoNo
{
    internal class commonCodes
    {
        /// <summary>
        /// Account compares only against this value; any other code is treated as a failed login.
        /// </summary>
        public const int codeSucceed = 1;
        public const int codeRecordExists = 3;
        public const int codeRecordNotPresent = 4;
        public const int codeRecordNotChanged = 5;
        public const int codeInvalidPermissions = 6;

        public const int codeSqlConnectionError = 11;
        public const int codeSqlParameterError = 12;

        public const int codeUserValidationError = 21;

        public const int codeUserAccountDataError = 22;
        public const int codeUserAccountPasswordShort = 23;
        public const int codeUserMalformedInputError = 24;

        public const int codeInternalError = 99;

        public const int platformIdiOS = 1;
        public const int platformIdAndroid = 2;
        public const int platformIdMac = 3;
        public const int platformIdWindows = 4;

        /// <summary>
        /// Values rise from no action through hashing, existence checks, compressed generation,
        /// upload and registration to completed.
        /// </summary>
        public const int statusNoAction = 0;
        public const int statusPendingHashCodeGeneration = 1;
        public const int statusPendingCompressedExistenceCheck = 2;
        public const int statusPendingRawExistenceCheck = 3;
        public const int statusPendingCompressedVersionGeneration = 4;
        public const int statusPendingCompressedFileUpload = 5;
        public const int statusPendingFileRegistration = 6;
        public const int statusProcessingCompleted = 7;

    }
}
