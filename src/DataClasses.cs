/*
 * Data classes that hold only values and defaults. Each userStructure…Input request carries a
 * commonSecurity token with its payload, and accountLoginOutput and each userStructure…Output
 * reply carry a commonStatus header; the backblaze classes hold tokens, URLs and listings instead.
 * userStructureChangesInput sends a list of commonLastAppUserChanges, and
 * userStructureChangesOutput returns one list for each of the eleven user and ops entity classes,
 * all of which carry a long updateRecord. Entity constructors set strings to empty text, numbers
 * to zero and Guids to Guid.Empty, while classes with empty constructors leave their reference
 * members null.
 */
using System;
using System.Collections.Generic;

namespace ZalnoNo
{
    /* -----------------------------------------------------------------------------------------------------------
     * common Request & Response Classes
     * ----------------------------------------------------------------------------------------------------------- */
    public class commonDatabaseError
    {
        /// <summary>
        /// The empty constructor leaves errorCode at 0 and errorMessage null, so a zero code cannot
        /// be told apart from one never set.
        /// </summary>
        public int errorCode { get; set; }
        public string errorMessage { get; set; }
        public commonDatabaseError() { }
    }
    /// <summary>
    /// The token is a string here, but userAccount.accessToken is a Guid, so moving a value between
    /// them needs Guid.ToString or Guid.Parse, and Parse throws FormatException on text that is not
    /// a Guid.
    /// </summary>
    public class commonSecurity
    {
        public string accessToken { get; set; }
        public commonSecurity() { }
    }
    /// <summary>
    /// Reply header used by accountLoginOutput, the hashcode and create replies and
    /// userStructureChangesOutput. Nothing is initialised, so databaseErrors stays null unless the
    /// sender fills it; check it for null before reading errorCode or errorMessage.
    /// </summary>
    public class commonStatus
    {
        public int statusCode { get; set; }
        /// <summary>
        /// An unfilled status reads as statusCode 0, dataRecordsReturned 0 and moreDataAvailable
        /// false, the default values of int and bool.
        /// </summary>
        public int dataRecordsReturned { get; set; }
        public bool moreDataAvailable { get; set; }
        public commonDatabaseError databaseErrors { get; set; }
        public commonStatus() { }
    }
    /// <summary>
    /// One entry of userStructureChangesInput.currentChanges. updateRecord is a long, the same type
    /// as the updateRecord on every entity class, so values copy across without narrowing, while
    /// syncIdentifier is only an int.
    /// </summary>
    public class commonLastAppUserChanges
    {
        public int syncIdentifier { get; set; }
        public long updateRecord { get; set; }
        public commonLastAppUserChanges() { }
    }

    /* ----------------------------------------------------------------------------------------------------------- */
    public class accountLoginInput
    {
        /// <summary>
        /// The empty constructor leaves all three strings null, so a member that is not assigned
        /// stays null rather than empty text.
        /// </summary>
        public string securityToken { get; set; }
        public string securityEmail { get; set; }
        public string securityPassword { get; set; }
        public accountLoginInput() { }
    }
    /// <summary>
    /// Login reply whose members after status and security repeat userAccount's, with email here in
    /// place of userEmail there. userAccount holds accessToken as a Guid, while this reply carries
    /// the token as security.accessToken, a string. status and security start null.
    /// </summary>
    public class accountLoginOutput
    {
        public commonStatus status { get; set; }
        public commonSecurity security { get; set; }
        public string email { get; set; }
        public int indicatorFlag { get; set; }
        public string userName { get; set; }
        public string userNamePublic { get; set; }
        public string userMobile { get; set; }
        public string subscriptionExpiry { get; set; }
        /// <summary>
        /// float keeps about seven significant digits: 1234567.89 is stored as 1234567.875, so
        /// large totals in totalDataStored or totalPaid lose fractional digits.
        /// </summary>
        public float totalDataStored { get; set; }
        public float totalPaid { get; set; }
        /// <summary>
        /// This statusCode is separate from status.statusCode; the two can hold different values
        /// and nothing here keeps them in step.
        /// </summary>
        public int statusCode { get; set; }
        public string whenCreated { get; set; }
        public long updateRecord { get; set; }
        public accountLoginOutput() { }
    }

    /* ----------------------------------------------------------------------------------------------------------- */
    public class userStructureAudioHashcodeInput
    {
        /// <summary>
        /// The audio, video and choreography hashcode inputs declare the same four members.
        /// fileSize is a long, so sizes above int.MaxValue (2,147,483,647) fit.
        /// </summary>
        public commonSecurity currentSecurity { get; set; }
        public string fileHashCode { get; set; }
        public long fileSize { get; set; }
        public int itemPlatform { get; set; }
        public userStructureAudioHashcodeInput() { }
    }
    public class userStructureAudioHashcodeOutput
    {
        /// <summary>
        /// Holds only status, which stays null until set; the video and choreography hashcode
        /// outputs and all three create outputs have this same shape.
        /// </summary>
        public commonStatus status { get; set; }
        public userStructureAudioHashcodeOutput() { }
    }

    /* ----------------------------------------------------------------------------------------------------------- */
    public class userStructureAudioCreateInput
    {
        /// <summary>
        /// The audio and video create inputs declare identical members; uploadPlatform here and
        /// itemPlatform on the hashcode inputs are both ints.
        /// </summary>
        public commonSecurity currentSecurity { get; set; }
        public string fileGuidName { get; set; }
        public string fileHashCode { get; set; }
        /// <summary>
        /// fileGuidName and fileHashCode are plain strings with no format check in this class, and
        /// fileSize is a long.
        /// </summary>
        public long fileSize { get; set; }
        public int uploadPlatform { get; set; }
        public string metadataTitle { get; set; }
        public string metadataArtist { get; set; }
        public string metadataAlbum { get; set; }
        /// <summary>
        /// metadataTrackNumber is an int that starts at 0, so an unset track number reads as 0.
        /// </summary>
        public int metadataTrackNumber { get; set; }
        public string metadataFile { get; set; }
        public userStructureAudioCreateInput() { }
    }
    public class userStructureAudioCreateOutput
    {
        public commonStatus status { get; set; }
        public userStructureAudioCreateOutput() { }
    }

    /* ----------------------------------------------------------------------------------------------------------- */
    public class userStructureVideoHashcodeInput
    {
        public commonSecurity currentSecurity { get; set; }
        public string fileHashCode { get; set; }
        public long fileSize { get; set; }
        public int itemPlatform { get; set; }
        public userStructureVideoHashcodeInput() { }
    }
    public class userStructureVideoHashcodeOutput
    {
        public commonStatus status { get; set; }
        public userStructureVideoHashcodeOutput() { }
    }

    /* ----------------------------------------------------------------------------------------------------------- */
    public class userStructureVideoCreateInput
    {
        public commonSecurity currentSecurity { get; set; }
        public string fileGuidName { get; set; }
        public string fileHashCode { get; set; }
        public long fileSize { get; set; }
        public int uploadPlatform { get; set; }
        public string metadataTitle { get; set; }
        public string metadataArtist { get; set; }
        public string metadataAlbum { get; set; }
        public int metadataTrackNumber { get; set; }
        public string metadataFile { get; set; }
        public userStructureVideoCreateInput() { }
    }
    public class userStructureVideoCreateOutput
    {
        public commonStatus status { get; set; }
        public userStructureVideoCreateOutput() { }
    }

    /* ----------------------------------------------------------------------------------------------------------- */
    public class userStructureChoreographyHashcodeInput
    {
        public commonSecurity currentSecurity { get; set; }
        public string fileHashCode { get; set; }
        public long fileSize { get; set; }
        public int itemPlatform { get; set; }
        public userStructureChoreographyHashcodeInput() { }
    }
    public class userStructureChoreographyHashcodeOutput
    {
        public commonStatus status { get; set; }
        public userStructureChoreographyHashcodeOutput() { }
    }

    /* ----------------------------------------------------------------------------------------------------------- */
    public class userStructureChoreographyCreateInput
    {
        /// <summary>
        /// Unlike the audio and video create inputs, this carries a single metadataAuthor instead
        /// of metadataArtist, metadataAlbum and metadataTrackNumber; the other seven members match.
        /// </summary>
        public commonSecurity currentSecurity { get; set; }
        public string fileGuidName { get; set; }
        public string fileHashCode { get; set; }
        public long fileSize { get; set; }
        public int uploadPlatform { get; set; }
        public string metadataTitle { get; set; }
        public string metadataAuthor { get; set; }
        public string metadataFile { get; set; }
        public userStructureChoreographyCreateInput() { }
    }
    public class userStructureChoreographyCreateOutput
    {
        public commonStatus status { get; set; }
        public userStructureChoreographyCreateOutput() { }
    }

    /* ----------------------------------------------------------------------------------------------------------- */
    public class backblazeAuthenticationOutput
    {
        /// <summary>
        /// authorizationToken, apiUrl and downloadUrl are plain strings, all null until set; no URL
        /// is validated or parsed here.
        /// </summary>
        public string authorizationToken { get; set; }
        public string apiUrl { get; set; }
        public string downloadUrl { get; set; }
        public backblazeAuthenticationOutput() { }
    }

    /* ----------------------------------------------------------------------------------------------------------- */
    public class backblazeGetTokenDataOutput
    {
        /// <summary>
        /// This authorizationToken is a property separate from
        /// backblazeAuthenticationOutput.authorizationToken; nothing in these classes links the
        /// two, so keep track of which reply a token came from.
        /// </summary>
        public string bucketId { get; set; }
        public string uploadUrl { get; set; }
        public string authorizationToken { get; set; }
        public backblazeGetTokenDataOutput() { }
    }

    /* ----------------------------------------------------------------------------------------------------------- */
    public class backblazeListFileItemOutput
    {
        /// <summary>
        /// Only bucketId is declared, so any other member an item carries has no property here to
        /// map to.
        /// </summary>
        public string bucketId { get; set; }
        public backblazeListFileItemOutput() { }
    }

    /* ----------------------------------------------------------------------------------------------------------- */
    public class backblazeListFilesOutput
    {
        /// <summary>
        /// files is a public field, not a property, and starts as an empty list, so callers can
        /// iterate or add without a null check.
        /// </summary>
        public List<backblazeListFileItemOutput> files;
        /// <summary>
        /// nextFileName has no initial value and stays null until set.
        /// </summary>
        public string nextFileName { get; set; }

        public backblazeListFilesOutput()
        {
            files = new List<backblazeListFileItemOutput>();
        }
    }

    // -----------------------------------------------------------------------------------------------------------
    public class backblazeListBucketItemOutput
    {
        public string bucketName { get; set; }
        public string bucketId { get; set; }
        public backblazeListBucketItemOutput() { }
    }

    // -----------------------------------------------------------------------------------------------------------
    public class backblazeListBucketsOutput
    {
        /// <summary>
        /// buckets is a public field created empty in the constructor, so an object built here
        /// iterates as zero buckets instead of throwing on null.
        /// </summary>
        public List<backblazeListBucketItemOutput> buckets;

        public backblazeListBucketsOutput()
        {
            buckets = new List<backblazeListBucketItemOutput>();
        }
    }

    // -----------------------------------------------------------------------------------------------------------
    public class userStructureChangesInput
    {
        /// <summary>
        /// currentChanges is not initialised and stays null until assigned; assign a list, even an
        /// empty one, before adding entries.
        /// </summary>
        public commonSecurity currentSecurity { get; set; }
        public List<commonLastAppUserChanges> currentChanges { get; set; }
        public userStructureChangesInput() { }
    }

    /* -----------------------------------------------------------------------------------------------------------
     * "user" entity classes : each carries the "updateRecord" field.
     * ----------------------------------------------------------------------------------------------------------- */
    
    public class userAccount
    {
        public string userEmail { get; set; }
        public int indicatorFlag { get; set; }
        public string userName { get; set; }
        public string userNamePublic { get; set; }
        public string userMobile { get; set; }
        public Guid accessToken { get; set; }
        /// <summary>
        /// subscriptionExpiry and whenCreated are strings, so no date parsing or format check
        /// happens in this class; comparing them as dates needs a parse step by the caller.
        /// </summary>
        public string subscriptionExpiry { get; set; }
        public float totalDataStored { get; set; }
        public float totalPaid { get; set; }
        public int statusCode { get; set; }
        public string whenCreated { get; set; }
        public long updateRecord { get; set; }
        public userAccount()
        {
            userEmail = "";
            indicatorFlag = 0;
            userName = "";
            userNamePublic = "";
            userMobile = "";
            accessToken = Guid.Empty;
            subscriptionExpiry = "";
            totalDataStored = 0.00f;
            totalPaid = 0.00f;
            whenCreated = "";
            statusCode = 0;
            updateRecord = 0;
        }
    }

    // -----------------------------------------------------------------------------------------------------------
    public class userConfiguration
    {
        /// <summary>
        /// Key and value each have slots of several types: configurationKeyNumber or
        /// configurationKeyUUID, and valueAsNumber, valueAsString or valueAsUUID. Each starts at 0,
        /// empty text or Guid.Empty, so an unset slot looks the same as one set to that value.
        /// </summary>
        public Guid entityKey { get; set; }
        public long entityType { get; set; }
        public long configurationKeyNumber { get; set; }
        public Guid configurationKeyUUID { get; set; }
        public long valueAsNumber { get; set; }
        public string valueAsString { get; set; }
        public Guid valueAsUUID { get; set; }
        public string lastUpdated { get; set; }
        public long updateRecord { get; set; }
        public userConfiguration()
        {
            entityKey = Guid.Empty;
            entityType = 0;
            configurationKeyNumber = 0;
            configurationKeyUUID = Guid.Empty;
            valueAsNumber = 0;
            valueAsString = "";
            valueAsUUID = Guid.Empty;
            lastUpdated = "";
            updateRecord = 0;
        }
    }

    // -----------------------------------------------------------------------------------------------------------
    public class userPlaylistDefinition
    {
        /// <summary>
        /// entityKey is a Guid while ppag_PlaylistDefinitionEntityKey is a long; across these
        /// classes the user_ keys are Guids and the ppag_ keys are longs, so the two kinds cannot
        /// be mixed without conversion.
        /// </summary>
        public Guid entityKey { get; set; }
        public long ppag_PlaylistDefinitionEntityKey { get; set; }
        public string title { get; set; }
        public string subtitle { get; set; }
        public int allowedLocations { get; set; }
        public int displayOrder { get; set; }
        public int entityType { get; set; }
        public int statusCode { get; set; }
        public long updateRecord { get; set; }
        public userPlaylistDefinition()
        {
            entityKey = Guid.Empty;
            ppag_PlaylistDefinitionEntityKey = 0;
            title = "";
            subtitle = "";
            allowedLocations = 0;
            displayOrder = 0;
            entityType = 0;
            statusCode = 0;
            updateRecord = 0;
        }
    }

    // -----------------------------------------------------------------------------------------------------------
    public class userPlaylistContent
    {
        /// <summary>
        /// A content row holds six long ppag_ keys and one Guid user_PlaylistDefinitionEntityKey,
        /// whose type matches userPlaylistDefinition.entityKey; keys not set stay 0, which reads
        /// the same as a key assigned 0.
        /// </summary>
        public Guid entityKey { get; set; }
        public long ppag_ContainerBlockEntityKey { get; set; }
        public long ppag_ContentBlockEntityKey { get; set; }
        public long ppag_AudioDefinitionEntityKey { get; set; }
        public long ppag_VideoDefinitionEntityKey { get; set; }
        public long ppag_ChoreographyDefinitionEntityKey { get; set; }
        public long ppag_AudioBonusBlockGroupEntityKey { get; set; }
        public Guid user_PlaylistDefinitionEntityKey { get; set; }
        /// <summary>
        /// containerBlockOrder and contentBlockOrder are two separate int positions, both 0 until
        /// set.
        /// </summary>
        public int containerBlockOrder { get; set; }
        public int contentBlockOrder { get; set; }
        public int statusCode { get; set; }
        public long updateRecord { get; set; }
        public userPlaylistContent()
        {
            entityKey = Guid.Empty;
            ppag_ContainerBlockEntityKey = 0;
            ppag_ContentBlockEntityKey = 0;
            ppag_AudioDefinitionEntityKey = 0;
            ppag_VideoDefinitionEntityKey = 0;
            ppag_ChoreographyDefinitionEntityKey = 0;
            ppag_AudioBonusBlockGroupEntityKey = 0;
            ppag_ContainerBlockEntityKey = 0;
            user_PlaylistDefinitionEntityKey = Guid.Empty;
            containerBlockOrder = 0;
            contentBlockOrder = 0;
            statusCode = 0;
            updateRecord = 0;
        }
    }

    // -----------------------------------------------------------------------------------------------------------
    public class userClassHistory
    {
        /// <summary>
        /// entityKey is a Guid, and userClassHistoryContents.user_ClassHistoryEntityKey has the
        /// same type, so a contents row can hold this value directly.
        /// </summary>
        public Guid entityKey { get; set; }
        public long ppag_ProgrammeEntityKey { get; set; }
        public long ppag_GymLocationEntityKey { get; set; }
        /// <summary>
        /// classStartTime and classEndTime are strings; nothing here parses either one or checks
        /// that the end follows the start.
        /// </summary>
        public string classStartTime { get; set; }
        public string classEndTime { get; set; }
        public int classAttendance { get; set; }
        /// <summary>
        /// The three rating ints and classAttendance start at 0 and have no range check in this
        /// class.
        /// </summary>
        public int teachingPerformanceRating { get; set; }
        public int teachingEnjoymentRating { get; set; }
        public int teachingClassEngagementRating { get; set; }
        public string teachingNotes { get; set; }
        /// <summary>
        /// isTestingOnly is an int, not a bool, so any integer is held as given; it starts at 0.
        /// </summary>
        public int isTestingOnly { get; set; }
        public long updateRecord { get; set; }
        public userClassHistory()
        {
            entityKey = Guid.Empty;
            ppag_ProgrammeEntityKey = 0;
            ppag_GymLocationEntityKey = 0;
            classStartTime = "";
            classEndTime = "";
            teachingPerformanceRating = 0;
            teachingEnjoymentRating = 0;
            teachingClassEngagementRating = 0;
            classAttendance = 0;
            teachingNotes = "";
            isTestingOnly = 0;
            updateRecord = 0;
        }
    }

    // -----------------------------------------------------------------------------------------------------------
    public class userClassHistoryContents
    {
        public Guid entityKey { get; set; }
        /// <summary>
        /// ops_UserAudioEntityKey is a long, the same type as opsUserAudio.entityKey, while
        /// user_ClassHistoryEntityKey is a Guid like userClassHistory.entityKey.
        /// </summary>
        public long ops_UserAudioEntityKey { get; set; }
        public Guid user_ClassHistoryEntityKey { get; set; }
        public string blockTitle { get; set; }
        public string songTitle { get; set; }
        public string artistTitle { get; set; }
        /// <summary>
        /// songNumber is an int and the song times are strings, starting at 0 and empty text.
        /// </summary>
        public int songNumber { get; set; }
        public string songStartTime { get; set; }
        public string songEndTime { get; set; }
        public long updateRecord { get; set; }
        public userClassHistoryContents()
        {
            entityKey = Guid.Empty;
            ops_UserAudioEntityKey = 0;
            user_ClassHistoryEntityKey = Guid.Empty;
            blockTitle = "";
            songTitle = "";
            artistTitle = "";
            songNumber = 0;
            songStartTime = "";
            songEndTime = "";
            updateRecord = 0;
        }
    }

    // -----------------------------------------------------------------------------------------------------------
    public class userReportPlaylistCounts
    {
        /// <summary>
        /// Unlike the other user entity classes that declare an entityKey, this one and
        /// userReportPlaylistTracks use a long, not a Guid.
        /// </summary>
        public long entityKey { get; set; }
        public long reportNumber { get; set; }
        public string userRegionCode { get; set; }
        public long itemType { get; set; }
        /// <summary>
        /// itemCount1 and itemCount2 are longs, so counts past int.MaxValue (2,147,483,647) still
        /// fit.
        /// </summary>
        public long itemCount1 { get; set; }
        public long itemCount2 { get; set; }
        public int statusCode { get; set; }
        public long updateRecord { get; set; }
        public userReportPlaylistCounts()
        {
            entityKey = 0;
            reportNumber = 0;
            userRegionCode = "";
            itemType = 0;
            itemCount1 = 0;
            itemCount2 = 0;
            statusCode = 0;
            updateRecord = 0;
        }
    }

    // -----------------------------------------------------------------------------------------------------------
    public class userReportPlaylistTracks
    {
        public long entityKey { get; set; }
        public long reportNumber { get; set; }
        public string userRegionCode { get; set; }
        public long itemType { get; set; }
        public long itemCount { get; set; }
        /// <summary>
        /// itemCount is a long and itemValue a float; a float holds whole numbers exactly only up
        /// to 16,777,216, so larger counts copied into itemValue come back rounded.
        /// </summary>
        public float itemValue { get; set; }
        public int statusCode { get; set; }
        public long updateRecord { get; set; }
        public userReportPlaylistTracks()
        {
            entityKey = 0;
            reportNumber = 0;
            userRegionCode = "";
            itemType = 0;
            itemCount = 0;
            itemValue = 0;
            statusCode = 0;
            updateRecord = 0;
        }
    }

    // -----------------------------------------------------------------------------------------------------------
    public class opsUserAudio
    {
        /// <summary>
        /// opsUserAudio and opsUserVideo share most members: audio adds beatsPerMinute and video
        /// adds entityType, and each has its own long ppag_ definition key. Both use a long
        /// entityKey and a string fileGuidName.
        /// </summary>
        public long entityKey { get; set; }
        public string fileGuidName { get; set; }
        public long fileSize { get; set; }
        public long ppag_AudioDefinitionEntityKey { get; set; }
        /// <summary>
        /// Track times and volume levels are floats starting at 0; nothing here checks that
        /// mediaTrackStart is below mediaTrackStop or that the peak is at least the start and end
        /// levels.
        /// </summary>
        public float mediaTrackTime { get; set; }
        public float mediaTrackStart { get; set; }
        public float mediaTrackStop { get; set; }
        public float mediaVolumeLevelStart { get; set; }
        public float mediaVolumeLevelPeak { get; set; }
        public float mediaVolumeLevelEnd { get; set; }
        public int beatsPerMinute { get; set; }
        public int allowedLocations { get; set; }
        /// <summary>
        /// mediaIsGaplessStart and mediaIsGaplessEnd are ints, not bools, and start at 0.
        /// </summary>
        public int mediaIsGaplessStart { get; set; }
        public int mediaIsGaplessEnd { get; set; }
        public string entityGroupTitle { get; set; }
        public string entityDescription1 { get; set; }
        public string entityDescription2 { get; set; }
        public int displayOrder { get; set; }
        public int statusCode { get; set; }
        public long updateRecord { get; set; }
        public opsUserAudio()
        {
            entityKey = 0;
            fileGuidName = "";
            fileSize = 0;
            ppag_AudioDefinitionEntityKey = 0;
            mediaTrackTime = 0;
            mediaTrackStart = 0;
            mediaTrackStop = 0;
            mediaVolumeLevelStart = 0;
            mediaVolumeLevelPeak = 0;
            mediaVolumeLevelEnd = 0;
            beatsPerMinute = 0;
            allowedLocations = 0;
            mediaIsGaplessStart = 0;
            mediaIsGaplessEnd = 0;
            entityGroupTitle = "";
            entityDescription1 = "";
            entityDescription2 = "";
            displayOrder = 0;
            statusCode = 0;
            updateRecord = 0;
        }
    }
    /// <summary>
    /// Same layout as opsUserAudio, with entityType in place of beatsPerMinute and
    /// ppag_VideoDefinitionEntityKey in place of the audio key; the constructor sets all twenty
    /// members.
    /// </summary>
    public class opsUserVideo
    {
        public long entityKey { get; set; }
        public string fileGuidName { get; set; }
        public int entityType { get; set; }
        public long fileSize { get; set; }
        public long ppag_VideoDefinitionEntityKey { get; set; }
        public float mediaTrackTime { get; set; }
        public float mediaTrackStart { get; set; }
        public float mediaTrackStop { get; set; }
        public float mediaVolumeLevelStart { get; set; }
        public float mediaVolumeLevelPeak { get; set; }
        public float mediaVolumeLevelEnd { get; set; }
        public int allowedLocations { get; set; }
        public int mediaIsGaplessStart { get; set; }
        public int mediaIsGaplessEnd { get; set; }
        public string entityGroupTitle { get; set; }
        public string entityDescription1 { get; set; }
        public string entityDescription2 { get; set; }
        public int displayOrder { get; set; }
        public int statusCode { get; set; }
        public long updateRecord { get; set; }
        public opsUserVideo()
        {
            entityKey = 0;
            fileGuidName = "";
            entityType = 0;
            fileSize = 0;
            ppag_VideoDefinitionEntityKey = 0;
            mediaTrackTime = 0;
            mediaTrackStart = 0;
            mediaTrackStop = 0;
            mediaVolumeLevelStart = 0;
            mediaVolumeLevelPeak = 0;
            mediaVolumeLevelEnd = 0;
            allowedLocations = 0;
            mediaIsGaplessStart = 0;
            mediaIsGaplessEnd = 0;
            entityGroupTitle = "";
            entityDescription1 = "";
            entityDescription2 = "";
            displayOrder = 0;
            statusCode = 0;
            updateRecord = 0;
        }
    }

    // -----------------------------------------------------------------------------------------------------------
    public class opsUserChoreography
    {
        /// <summary>
        /// Like the audio and video ops classes it has a long entityKey, fileGuidName, fileSize and
        /// a long ppag_ definition key, but no track times or volume levels.
        /// </summary>
        public long entityKey { get; set; }
        public string fileGuidName { get; set; }
        public long fileSize { get; set; }
        public long ppag_ChoreographyDefinitionEntityKey { get; set; }
        public int entityType { get; set; }
        public int displayOrder { get; set; }
        /// <summary>
        /// Start and end positions are each an int page number with float horizontal and vertical
        /// points; all start at 0, and no check keeps the end after the start.
        /// </summary>
        public int mediaPageStart { get; set; }
        public float mediaPageStartHorizontalPoint { get; set; }
        public float mediaPageStartVerticalPoint { get; set; }
        public int mediaPageEnd { get; set; }
        public float mediaPageEndHorizontalPoint { get; set; }
        public float mediaPageEndVerticalPoint { get; set; }
        public string entityGroupTitle { get; set; }
        public string entityDescription { get; set; }
        public int statusCode { get; set; }
        public long updateRecord { get; set; }
        public opsUserChoreography()
        {
            entityKey = 0;
            fileGuidName = "";
            fileSize = 0;
            ppag_ChoreographyDefinitionEntityKey = 0;
            entityType = 0;
            displayOrder = 0;
            mediaPageStart = 0;
            mediaPageStartHorizontalPoint = 0;
            mediaPageStartVerticalPoint = 0;
            mediaPageEnd = 0;
            mediaPageEndHorizontalPoint = 0;
            mediaPageEndVerticalPoint = 0;
            entityGroupTitle = "";
            entityDescription = "";
            statusCode = 0;
            updateRecord = 0;
        }
    }

    // -----------------------------------------------------------------------------------------------------------
    // The following entities are what the desktop app pulls from the server
    public class userStructureChangesOutput
    {
        /// <summary>
        /// status and all eleven lists are created in the constructor, so a freshly built reply has
        /// empty lists rather than nulls; assigning null to a list property, by code or by a
        /// deserializer, still leaves it null.
        /// </summary>
        public commonStatus status { get; set; }
        public List<userAccount> listUser_Account { get; set; }
        public List<userConfiguration> listUser_Configuration { get; set; }
        public List<userPlaylistDefinition> listUser_PlaylistDefinition { get; set; }
        public List<userPlaylistContent> listUser_PlaylistContent { get; set; }
        public List<userClassHistory> listUser_ClassHistory { get; set; }
        public List<userClassHistoryContents> listUser_ClassHistoryContents { get; set; }
        public List<userReportPlaylistCounts> listUser_ReportPlaylistCounts { get; set; }
        public List<userReportPlaylistTracks> listUser_ReportPlaylistTracks { get; set; }
        public List<opsUserAudio> listOps_UserAudio { get; set; }
        public List<opsUserVideo> listOps_UserVideo { get; set; }
        public List<opsUserChoreography> listOps_UserChoreography { get; set; }
        public userStructureChangesOutput()
        {
            // The lists are created in a different order from their declaration, which has no
            // effect because each assignment is independent.
            status = new commonStatus();
            listUser_Account = new List<userAccount>();
            listUser_Configuration = new List<userConfiguration>();
            listUser_PlaylistDefinition = new List<userPlaylistDefinition>();
            listUser_PlaylistContent = new List<userPlaylistContent>();
            listUser_ClassHistory = new List<userClassHistory>();
            listUser_ClassHistoryContents = new List<userClassHistoryContents>();
            listOps_UserAudio = new List<opsUserAudio>();
            listOps_UserVideo = new List<opsUserVideo>();
            listOps_UserChoreography = new List<opsUserChoreography>();
            listUser_ReportPlaylistCounts = new List<userReportPlaylistCounts>();
            listUser_ReportPlaylistTracks = new List<userReportPlaylistTracks>();
        }
    }

}
