#nullable disable

using System;
using System.Net;
using System.Text.Json;
using System.IO;
using System.Net.Http.Json;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Collections.Concurrent;
using static ZalnoNo.WebServices;
using System.Text;
using System.Collections.ObjectModel;
using System.ComponentModel;
using UglyToad.PdfPig;
using System.Net.Http;
using System.Text.Json.Nodes;
using UglyToad.PdfPig.Content;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZalnoNo
{
    /// <summary>
    /// Holds the upload queue and the data shown for the managed content.
    /// </summary>
    public class ContentCache
    {
        /// <summary>
        /// The declaration order matters here. refreshData sorts items by this enum, and the
        /// summary rows follow the same stage sequence. The value totalItemsAdded is used only as a
        /// key for the total row and is never assigned to an item.
        /// </summary>
        public enum ProcessingState
        {
            processingCompletedError,
            localGetFileDetails,
            serverVerifyChecksum,
            backblazeGetAuthorisation,
            backblazeGetBucketDetails,
            backblazeGetUploadUrl,
            backblazeUploadFile,
            serverWriteFileOwnership,
            processingCompletedOK,
            processingAlreadyUploaded,
            totalItemsAdded
        }

        /// <summary>
        /// This holds one queued file, keyed by its checksum. The storage fields are filled in
        /// stage by stage, and each stage depends on values written by the stage before it.
        /// </summary>
        public class mediaItemStatus
        {
            public string checksum { set; get; }
            public string fileLocation { set; get; }
            public bool isCurrentlyProcessing { set; get; }
            public ProcessingState currentStatus { set; get; }
            public long size { set; get; }
            public float runningTime { set; get; }
            public string itemMetadataTitle { set; get; }
            public string itemMetadataArtist { set; get; }
            public string itemMetadataAlbum { set; get; }            
            public int itemMetadataTrackNumber { set; get; }
            public int mediaType { set; get; }
            public string backblazeAccountApiUrlString { set; get; }
            public string backblazeAccountAuthorizationToken { set; get; }
            public string backblazeBucketId { set; get; }
            public string backblazeUploadUrlString { set; get; }
            public string backblazeUploadAuthorizationToken { set; get; }
            public string backblazeFileName { set; get; }
            public string errorMessage { set; get; }

            public mediaItemStatus()
            {
                checksum = "";
                fileLocation = "";
                isCurrentlyProcessing = false;
                currentStatus = ProcessingState.localGetFileDetails;
                size = 0;
                runningTime = 0;
                itemMetadataTitle = "";
                itemMetadataArtist = "";
                itemMetadataAlbum = "";                                
                itemMetadataTrackNumber = 0;
                // A new item defaults to the audio type. addNewItemToMediaItemsList overwrites
                // this with the type worked out from the file extension.
                mediaType = mediaTypeAudio;
                backblazeAccountApiUrlString = "";
                backblazeAccountAuthorizationToken = "";
                backblazeBucketId = "";
                backblazeUploadUrlString = "";
                backblazeUploadAuthorizationToken = "";
                backblazeFileName = "";
                errorMessage = "";
            }
        }

        public class mediaItemStatusDisplay
        {
            public string fileLocationAndSize { set; get; }
            public string currentStatus { set; get; }
            public string errorMessage { set; get; }
            public string errorMessageVisibility { set; get; }
            public string color { set; get; }
            public double opacity { set; get; }

            public mediaItemStatusDisplay()
            {
                fileLocationAndSize = "";
                currentStatus = "";
                errorMessage = "";
                errorMessageVisibility = "Collapsed";
                color = "Blue";
                opacity = 1.0;
            }
        }

        public class processingSummaryListItem
        {
            public string processingStatus { set; get; }
            public string fileCountAndSize { set; get; }
            
            public string color { set; get; }
            public double opacity { set; get; }

            public processingSummaryListItem()
            {
                processingStatus = "";
                fileCountAndSize = "";
                color = "Blue";
                opacity = 1.0;
            }
        }

        /// <summary>
        /// This class raises change notifications so that WPF bindings refresh. Each setter skips
        /// the notification when the value has not changed.
        /// </summary>
        public class statusAccountDetails : INotifyPropertyChanged
        {
            private string _loggedInEmail = "";
            private string _accountSince = "";
            private string _dataStored = "";
            private string _subscriptionStatus = "";
            private string _subscriptionMessage = "";
            private string _subscriptionStatusColour = "AntiqueWhite";
            private bool _showSubscriptionButton = false;

            public string loggedInEmail
            {
                get { return _loggedInEmail; }
                set
                {
                    if (_loggedInEmail == value) return; // prevents unnecessary updates
                    _loggedInEmail = value;
                    OnPropertyChanged(nameof(loggedInEmail)); // replaces "PropertyName"
                }
            }

            public string accountSince
            {
                get { return _accountSince; }
                set
                {
                    if (_accountSince == value) return; // prevents unnecessary updates
                    _accountSince = value;
                    OnPropertyChanged(nameof(accountSince)); // replaces "PropertyName"
                }
            }

            public string dataStored
            {
                get { return _dataStored; }
                set
                {
                    if (_dataStored == value) return; // prevents unnecessary updates
                    _dataStored = value;
                    OnPropertyChanged(nameof(dataStored)); // replaces "PropertyName"
                }
            }

            public string subscriptionStatus
            {
                get { return _subscriptionStatus; }
                set
                {
                    if (_subscriptionStatus == value) return; // prevents unnecessary updates
                    _subscriptionStatus = value;
                    OnPropertyChanged(nameof(subscriptionStatus)); // replaces "PropertyName"
                }
            }

            public string subscriptionMessage
            {
                get { return _subscriptionMessage; }
                set
                {
                    if (_subscriptionMessage == value) return; // prevents unnecessary updates
                    _subscriptionMessage = value;
                    OnPropertyChanged(nameof(subscriptionMessage)); // replaces "PropertyName"
                }
            }

            public string subscriptionStatusColour
            {
                get { return _subscriptionStatusColour; }
                set
                {
                    if (_subscriptionStatusColour == value) return; // prevents unnecessary updates
                    _subscriptionStatusColour = value;
                    OnPropertyChanged(nameof(subscriptionStatusColour)); // replaces "PropertyName"
                }
            }

            public bool showSubscriptionButton
            {
                get { return _showSubscriptionButton; }
                set
                {
                    if (_showSubscriptionButton == value) return; // prevents unnecessary updates
                    _showSubscriptionButton = value;
                    OnPropertyChanged(nameof(showSubscriptionButton)); // replaces "PropertyName"
                }
            }

            public statusAccountDetails()
            {
                loggedInEmail = "";
                accountSince = "";
                dataStored = "";
                subscriptionStatus = "";
                subscriptionMessage = "";
                subscriptionStatusColour = "AntiqueWhite";                
                showSubscriptionButton = false;
            }

            public event PropertyChangedEventHandler PropertyChanged;

            protected virtual void OnPropertyChanged(string propertyName)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }



        private class statusListItem
        {

            private string processingStatus { get; set; }
            private string filePath { get; set; }
            private string errorMessage { get; set; }
            private string mediaTypeIcon { get; set; }
            private string size { get; set; }
            private System.Drawing.Color colour { get; set; }

            private statusListItem()
            {
                processingStatus = "";
                filePath = "";
                errorMessage = "";
                mediaTypeIcon = "";
                size = "";
                colour = System.Drawing.Color.FromName("Blue");
            }            
        }

        // the list of currently observered media
        public ObservableCollection<mediaItemStatusDisplay> listCurrentItems { set; get; } = new ObservableCollection<mediaItemStatusDisplay>();
        public ObservableCollection<processingSummaryListItem> listSummaryItems { set; get; } = new ObservableCollection<processingSummaryListItem>();
        public statusAccountDetails statusAccountDetailsData = new statusAccountDetails();

        // the cache that holds the upload queue
        private ConcurrentDictionary<string, mediaItemStatus> dictMediaItems = new ConcurrentDictionary<string, mediaItemStatus>();

        // variables to hold what are known supported media types
        private string[] mediaTypeFileExtensionsMusic = { ".mp3", ".m4a" };
        private string[] mediaTypeFileExtensionsVideo = { };
        private string[] mediaTypeFileExtensionsChoreography = { ".pdf"};

        // some constants for the media type
        const int mediaTypeAudio = 0;
        const int mediaTypeVideo = 1;
        const int mediaTypeChoreography = 2;

        // stores the icons for each media type
        private Dictionary<int, string> dictMediaTypeIcons = new Dictionary<int, string>() {
                                                                                                {mediaTypeAudio, "Constant.toolbarIcons.music"},
                                                                                                {mediaTypeVideo, "Constant.toolbarIcons.video"},
                                                                                                {mediaTypeChoreography, "Constant.toolbarIcons.choreography"}
                                                                                            };
        // stores the status / process of each process
        private Dictionary<ProcessingState, string> dictProcessingState = new Dictionary<ProcessingState, string>() { 
                                                                                                                            {ProcessingState.processingCompletedError, "There is an error"},
                                                                                                                            {ProcessingState.localGetFileDetails, "Getting the details"},
                                                                                                                            {ProcessingState.serverVerifyChecksum, "Connecting to the server"},
                                                                                                                            {ProcessingState.backblazeGetAuthorisation, "Connecting to the storage area"},
                                                                                                                            {ProcessingState.backblazeGetBucketDetails, "Obtaining upload area"},
                                                                                                                            {ProcessingState.backblazeGetUploadUrl, "Obtaining upload target"},
                                                                                                                            {ProcessingState.backblazeUploadFile, "Uploading"},                                                                                                                            
                                                                                                                            {ProcessingState.serverWriteFileOwnership, "Assigning ownership"},
                                                                                                                            {ProcessingState.processingCompletedOK, "Successfully added"},
                                                                                                                            {ProcessingState.processingAlreadyUploaded, "Successfully added"},
                                                                                                                            {ProcessingState.totalItemsAdded, "Total items"}
                                                                                                                        };

        private Dictionary<ProcessingState, string> dictProcessingColour = new Dictionary<ProcessingState, string>() { 
                                                                                                                            {ProcessingState.processingCompletedError, "Salmon"},
                                                                                                                            {ProcessingState.localGetFileDetails, "ForestGreen"},
                                                                                                                            {ProcessingState.serverVerifyChecksum, "LightBlue"},
                                                                                                                            {ProcessingState.backblazeGetAuthorisation, "Indigo"},
                                                                                                                            {ProcessingState.backblazeGetBucketDetails, "LightPink"},
                                                                                                                            {ProcessingState.backblazeGetUploadUrl, "Lime"},
                                                                                                                            {ProcessingState.backblazeUploadFile, "MediumPurple"},                                                                                                                            
                                                                                                                            {ProcessingState.serverWriteFileOwnership, "Cyan"},
                                                                                                                            {ProcessingState.processingCompletedOK, "Gray"},
                                                                                                                            {ProcessingState.processingAlreadyUploaded, "Gray"},
                                                                                                                            {ProcessingState.totalItemsAdded, "Gray"}
                                                                                                                        };

        private Dictionary<ProcessingState, double> dictProcessingColourOpacity = new Dictionary<ProcessingState, double>() {
                                                                                                                            {ProcessingState.processingCompletedError, 0.8},
                                                                                                                            {ProcessingState.localGetFileDetails, 0.6},
                                                                                                                            {ProcessingState.serverVerifyChecksum, 0.6},
                                                                                                                            {ProcessingState.backblazeGetAuthorisation, 0.6},
                                                                                                                            {ProcessingState.backblazeGetBucketDetails, 0.6},
                                                                                                                            {ProcessingState.backblazeGetUploadUrl, 0.5},
                                                                                                                            {ProcessingState.backblazeUploadFile, 0.5},
                                                                                                                            {ProcessingState.serverWriteFileOwnership, 0.7},
                                                                                                                            {ProcessingState.processingCompletedOK, 0.5},
                                                                                                                            {ProcessingState.processingAlreadyUploaded, 0.5},
                                                                                                                            {ProcessingState.totalItemsAdded, 0.5}
                                                                                                                        };


        // URL for the method to authorise the backblaze account
        private readonly string serverBackblazeAuthenticateUrl = (Environment.GetEnvironmentVariable("ZALNONO_STORAGE_URL") ?? "https://api.backblazeb2.com") + "/b2api/v3/b2_authorize_account";

        // backblaze account and associated ids
        private const string backblazeAccountID = "YOUR_BACKBLAZE_ACCOUNT_ID";
        private const string backblazeMasterKey = "YOUR_BACKBLAZE_APPLICATION_KEY";
        private const string backblazeBucketAudio = "x3ppag2audio";
        private const string backblazeBucketVideo = "x3ppag2video";
        private const string backblazeBucketChoreography = "x3ppag2choreography";

        // define an instance of the web services class
        private WebServices webService = new WebServices();

        public ContentCache()
        {
            
        }

        /// <summary>
        /// This method has no body.
        /// </summary>
        public void getListDisplay()
        {
        }
        
        // method to refresh the contents
        public async Task refreshData()
        {
            // nothing to do unless the user is logged in
            if (!Globals.isLoggedIn)
            {
                return;
            }

            // update the account details
            statusAccountDetailsData.loggedInEmail = Globals.loggedInEmail;
            statusAccountDetailsData.accountSince = Globals.accountSince;
            // Globals.totalDataStored is treated as megabytes. For example, a value of 1536 is
            // shown as about 1.5 GB by ByteSize.
            statusAccountDetailsData.dataStored = ByteSizeLib.ByteSize.FromMegaBytes(Globals.totalDataStored).ToString();
            statusAccountDetailsData.subscriptionStatus = Globals.subscriptionStatus;
            statusAccountDetailsData.subscriptionMessage = Globals.subscriptionMessage;
            statusAccountDetailsData.subscriptionStatusColour = Globals.subscriptionStatusColour;
            statusAccountDetailsData.showSubscriptionButton = Globals.showSubscriptionButton;

            // don't show the data if there is nothing in the queue
            if (dictMediaItems.Count > 0)
            {

                // assign the current queue to a working variable
                ICollection<mediaItemStatus> currentQueue = dictMediaItems.Values;
                // The items are sorted by status enum order and then by size, so the detail list
                // groups items by stage with the smallest files first. Reordering the enum values
                // changes both this display order and the order of the summary rows.
                List<mediaItemStatus> sortedList = currentQueue
                                        .OrderBy(x => x.currentStatus)
                                        .ThenBy(x => x.size)
                                        .ToList();

                // create a list that we will assing to the display variable  so  we only update it once
                List<processingSummaryListItem> listSummaryItems_working = new List<processingSummaryListItem>();

                // create the total items display
                processingSummaryListItem totalItemDisplay = new processingSummaryListItem();
                totalItemDisplay.processingStatus = dictProcessingState[ProcessingState.totalItemsAdded];
                // The total row always comes first and counts every queued item, including
                // completed ones.
                totalItemDisplay.fileCountAndSize = currentQueue.Count.ToString("N0") + " (" + ByteSizeLib.ByteSize.FromBytes(currentQueue.Sum(x => x.size)).ToString() + ")";
                totalItemDisplay.color = dictProcessingColour[ProcessingState.totalItemsAdded];
                totalItemDisplay.opacity = dictProcessingColourOpacity[ProcessingState.totalItemsAdded];
                listSummaryItems_working.Add(totalItemDisplay);

                // create the summary counts
                // ProcessingState.processingCompletedError
                List<mediaItemStatus> listWithCompletedError = sortedList.FindAll(x => x.currentStatus == ProcessingState.processingCompletedError);
                // Each stage block below follows the same pattern. It starts work on at most one
                // item per stage on each refresh, choosing the smallest file among the items in
                // that stage, and only when no item in that stage is already marked as processing.
                // Because the lock flag is set before the work starts, a later refresh skips any
                // stage that is still busy.
                if (listWithCompletedError.Count > 0 && listWithCompletedError != null)
                {
                    // create the summary display
                    processingSummaryListItem listItem = new processingSummaryListItem();
                    listItem.processingStatus = dictProcessingState[ProcessingState.processingCompletedError];
                    listItem.fileCountAndSize = listWithCompletedError.Count.ToString("N0") + " (" + ByteSizeLib.ByteSize.FromBytes(listWithCompletedError.Sum(x => x.size)).ToString() + ")";
                    listItem.color = dictProcessingColour[ProcessingState.processingCompletedError];
                    listItem.opacity = dictProcessingColourOpacity[ProcessingState.processingCompletedError];
                    listSummaryItems_working.Add(listItem);
                }

                // ProcessingState.localGetFileDetails
                List<mediaItemStatus> getFileDetails = sortedList.FindAll(x => x.currentStatus == ProcessingState.localGetFileDetails);
                // Items in this stage are processed synchronously on the calling thread. Reading
                // the file tags or the PDF therefore blocks refreshData until it finishes.
                if (getFileDetails.Count > 0 && getFileDetails != null)
                {
                    // if there are some items with 0 processing, start a task to process the first (smallest) element (but not more than one).
                    if (getFileDetails.FindAll(x => x.isCurrentlyProcessing).Count == 0)
                    {
                        // set the current status to indicate this batch has been requested to start already
                        mediaItemStatus workingMediaItem = getFileDetails.OrderBy(x => x.size).First();
                        if (workingMediaItem != null)
                        {
                            setCurrentlyProcessingLock(workingMediaItem.checksum);
                            // A file that TagLib or PdfPig can't read ends in the error state, so
                            // the rest of the queue moves on.
                            try
                            {
                                processLocalGetFileDetails(workingMediaItem.checksum);
                            }
                            catch (Exception ex)
                            {
                                workingMediaItem.errorMessage = "Unable to read the details of the file: " + ex.Message;
                                workingMediaItem.currentStatus = ProcessingState.processingCompletedError;
                                workingMediaItem.isCurrentlyProcessing = false;
                            }
                        }
                    }

                    // create the summary display
                    processingSummaryListItem listItem = new processingSummaryListItem();
                    listItem.processingStatus = dictProcessingState[ProcessingState.localGetFileDetails];
                    listItem.fileCountAndSize = getFileDetails.Count.ToString("N0") + " (" + ByteSizeLib.ByteSize.FromBytes(getFileDetails.Sum(x => x.size)).ToString() + ")";
                    listItem.color = dictProcessingColour[ProcessingState.localGetFileDetails];
                    listItem.opacity = dictProcessingColourOpacity[ProcessingState.localGetFileDetails];
                    listSummaryItems_working.Add(listItem);
                }

                // ProcessingState.serverVerifyChecksum
                List<mediaItemStatus> serverVerifyChecksum = sortedList.FindAll(x => x.currentStatus == ProcessingState.serverVerifyChecksum);
                if (serverVerifyChecksum.Count > 0 && serverVerifyChecksum != null)
                {
                    // if there are some items with 0 processing, start a task to process the first (smallest) element (but not more than one).
                    if (serverVerifyChecksum.FindAll(x => x.isCurrentlyProcessing).Count == 0)
                    {
                        // set the current status to indicate this batch has been requested to start already
                        mediaItemStatus workingMediaItem = serverVerifyChecksum.OrderBy(x => x.size).First();
                        if (workingMediaItem != null)
                        {
                            setCurrentlyProcessingLock(workingMediaItem.checksum);
                            // The server stages are awaited directly, while the storage stages are
                            // run through Task.Run. Either way, refreshData does not reach the
                            // later stages or rebuild the lists until the awaited step completes.
                            // Because of this, an item can move forward by several stages in a
                            // single refresh. A request that fails ends the item in the error
                            // state, so the stage is free for the next item.
                            try
                            {
                                await processServerVerifyChecksum(workingMediaItem.checksum);
                            }
                            catch (Exception ex)
                            {
                                workingMediaItem.errorMessage = "Unable to access the server due to a severe problem: " + ex.Message;
                                workingMediaItem.currentStatus = ProcessingState.processingCompletedError;
                                workingMediaItem.isCurrentlyProcessing = false;
                            }
                        }
                    }

                    // create the summary display
                    processingSummaryListItem listItem = new processingSummaryListItem();
                    listItem.processingStatus = dictProcessingState[ProcessingState.serverVerifyChecksum];
                    listItem.fileCountAndSize = serverVerifyChecksum.Count.ToString("N0") + " (" + ByteSizeLib.ByteSize.FromBytes(serverVerifyChecksum.Sum(x => x.size)).ToString() + ")";
                    listItem.color = dictProcessingColour[ProcessingState.serverVerifyChecksum];
                    listItem.opacity = dictProcessingColourOpacity[ProcessingState.serverVerifyChecksum];
                    listSummaryItems_working.Add(listItem);
                }



                // ProcessingState.backblazeGetAuthorisation
                List<mediaItemStatus> backblazeGetAuthorisation = sortedList.FindAll(x => x.currentStatus == ProcessingState.backblazeGetAuthorisation);
                if (backblazeGetAuthorisation.Count > 0 && backblazeGetAuthorisation != null)
                {
                    // if there are some items with 0 processing, start a task to process the first (smallest) element (but not more than one).
                    if (backblazeGetAuthorisation.FindAll(x => x.isCurrentlyProcessing).Count == 0)
                    {
                        // set the current status to indicate this batch has been requested to start already
                        mediaItemStatus workingMediaItem = backblazeGetAuthorisation.OrderBy(x => x.size).First();
                        if (workingMediaItem != null)
                        {
                            setCurrentlyProcessingLock(workingMediaItem.checksum);
                            await Task.Run(() => processBackblazeGetAuthorisation(workingMediaItem.checksum));
                        }
                    }

                    // create the summary display
                    processingSummaryListItem listItem = new processingSummaryListItem();
                    listItem.processingStatus = dictProcessingState[ProcessingState.backblazeGetAuthorisation];
                    listItem.fileCountAndSize = backblazeGetAuthorisation.Count.ToString("N0") + " (" + ByteSizeLib.ByteSize.FromBytes(backblazeGetAuthorisation.Sum(x => x.size)).ToString() + ")";
                    listItem.color = dictProcessingColour[ProcessingState.backblazeGetAuthorisation];
                    listItem.opacity = dictProcessingColourOpacity[ProcessingState.backblazeGetAuthorisation];
                    listSummaryItems_working.Add(listItem);
                }

                // ProcessingState.backblazeGetBucketDetails
                List<mediaItemStatus> backblazeGetBucketDetails = sortedList.FindAll(x => x.currentStatus == ProcessingState.backblazeGetBucketDetails);
                if (backblazeGetBucketDetails.Count > 0 && backblazeGetBucketDetails != null)
                {
                    // if there are some items with 0 processing, start a task to process the first (smallest) element (but not more than one).
                    if (backblazeGetBucketDetails.FindAll(x => x.isCurrentlyProcessing).Count == 0)
                    {
                        // set the current status to indicate this batch has been requested to start already
                        mediaItemStatus workingMediaItem = backblazeGetBucketDetails.OrderBy(x => x.size).First();
                        if (workingMediaItem != null)
                        {
                            setCurrentlyProcessingLock(workingMediaItem.checksum);
                            await Task.Run(() => processBackblazeGetBucketDetails(workingMediaItem.checksum));
                        }
                    }

                    // create the summary display
                    processingSummaryListItem listItem = new processingSummaryListItem();
                    listItem.processingStatus = dictProcessingState[ProcessingState.backblazeGetBucketDetails];
                    listItem.fileCountAndSize = backblazeGetBucketDetails.Count.ToString("N0") + " (" + ByteSizeLib.ByteSize.FromBytes(backblazeGetBucketDetails.Sum(x => x.size)).ToString() + ")";
                    listItem.color = dictProcessingColour[ProcessingState.backblazeGetBucketDetails];
                    listItem.opacity = dictProcessingColourOpacity[ProcessingState.backblazeGetBucketDetails];
                    listSummaryItems_working.Add(listItem);
                }

                // ProcessingState.backblazeGetUploadUrl
                List<mediaItemStatus> backblazeGetUploadUrl = sortedList.FindAll(x => x.currentStatus == ProcessingState.backblazeGetUploadUrl);
                if (backblazeGetUploadUrl.Count > 0 && backblazeGetUploadUrl != null)
                {
                    // if there are some items with 0 processing, start a task to process the first (smallest) element (but not more than one).
                    if (backblazeGetUploadUrl.FindAll(x => x.isCurrentlyProcessing).Count == 0)
                    {
                        // set the current status to indicate this batch has been requested to start already
                        mediaItemStatus workingMediaItem = backblazeGetUploadUrl.OrderBy(x => x.size).First();
                        if (workingMediaItem != null)
                        {
                            setCurrentlyProcessingLock(workingMediaItem.checksum);
                            await Task.Run(() => processBackblazeGetUploadUrl(workingMediaItem.checksum));
                        }
                    }

                    // create the summary display
                    processingSummaryListItem listItem = new processingSummaryListItem();
                    listItem.processingStatus = dictProcessingState[ProcessingState.backblazeGetUploadUrl];
                    listItem.fileCountAndSize = backblazeGetUploadUrl.Count.ToString("N0") + " (" + ByteSizeLib.ByteSize.FromBytes(backblazeGetUploadUrl.Sum(x => x.size)).ToString() + ")";
                    listItem.color = dictProcessingColour[ProcessingState.backblazeGetUploadUrl];
                    listItem.opacity = dictProcessingColourOpacity[ProcessingState.backblazeGetUploadUrl];
                    listSummaryItems_working.Add(listItem);
                }




                // ProcessingState.backblazeUploadFile
                List<mediaItemStatus> backblazeUploadFile = sortedList.FindAll(x => x.currentStatus == ProcessingState.backblazeUploadFile);
                if (backblazeUploadFile.Count > 0 && backblazeUploadFile != null)
                {
                    // if there are some items with 0 processing, start a task to process the first (smallest) element (but not more than one).
                    if (backblazeUploadFile.FindAll(x => x.isCurrentlyProcessing).Count == 0)
                    {
                        // set the current status to indicate this batch has been requested to start already
                        mediaItemStatus workingMediaItem = backblazeUploadFile.OrderBy(x => x.size).First();
                        if (workingMediaItem != null)
                        {
                            setCurrentlyProcessingLock(workingMediaItem.checksum);
                            await Task.Run(() => processBackblazeUploadFile(workingMediaItem.checksum));
                        }
                    }

                    // create the summary display
                    processingSummaryListItem listItem = new processingSummaryListItem();
                    listItem.processingStatus = dictProcessingState[ProcessingState.backblazeUploadFile];
                    listItem.fileCountAndSize = backblazeUploadFile.Count.ToString("N0") + " (" + ByteSizeLib.ByteSize.FromBytes(backblazeUploadFile.Sum(x => x.size)).ToString() + ")";
                    listItem.color = dictProcessingColour[ProcessingState.backblazeUploadFile];
                    listItem.opacity = dictProcessingColourOpacity[ProcessingState.backblazeUploadFile];
                    listSummaryItems_working.Add(listItem);
                }

                // ProcessingState.serverWriteFileOwnership
                List<mediaItemStatus> serverWriteFileOwnership = sortedList.FindAll(x => x.currentStatus == ProcessingState.serverWriteFileOwnership);
                if (serverWriteFileOwnership.Count > 0 && serverWriteFileOwnership != null)
                {
                    // if there are some items with 0 processing, start a task to process the first (smallest) element (but not more than one).
                    if (serverWriteFileOwnership.FindAll(x => x.isCurrentlyProcessing).Count == 0)
                    {
                        // set the current status to indicate this batch has been requested to start already
                        mediaItemStatus workingMediaItem = serverWriteFileOwnership.OrderBy(x => x.size).First();
                        if (workingMediaItem != null)
                        {
                            setCurrentlyProcessingLock(workingMediaItem.checksum);
                            try
                            {
                                await processServerWriteFileOwnership(workingMediaItem.checksum);
                            }
                            catch (Exception ex)
                            {
                                workingMediaItem.errorMessage = "Unable to access the server due to a severe problem: " + ex.Message;
                                workingMediaItem.currentStatus = ProcessingState.processingCompletedError;
                                workingMediaItem.isCurrentlyProcessing = false;
                            }
                        }
                    }

                    // create the summary display
                    processingSummaryListItem listItem = new processingSummaryListItem();
                    listItem.processingStatus = dictProcessingState[ProcessingState.serverWriteFileOwnership];
                    listItem.fileCountAndSize = serverWriteFileOwnership.Count.ToString("N0") + " (" + ByteSizeLib.ByteSize.FromBytes(serverWriteFileOwnership.Sum(x => x.size)).ToString() + ")";
                    listItem.color = dictProcessingColour[ProcessingState.serverWriteFileOwnership];
                    listItem.opacity = dictProcessingColourOpacity[ProcessingState.serverWriteFileOwnership];
                    listSummaryItems_working.Add(listItem);
                }

                // ProcessingState.processingCompletedOK
                List<mediaItemStatus> processingCompletedOK = sortedList.FindAll(x => x.currentStatus == ProcessingState.processingCompletedOK);
                if (processingCompletedOK.Count > 0 && processingCompletedOK != null)
                {
                    // create the summary display
                    processingSummaryListItem listItem = new processingSummaryListItem();
                    listItem.processingStatus = dictProcessingState[ProcessingState.processingCompletedOK];
                    listItem.fileCountAndSize = processingCompletedOK.Count.ToString("N0") + " (" + ByteSizeLib.ByteSize.FromBytes(processingCompletedOK.Sum(x => x.size)).ToString() + ")";
                    listItem.color = dictProcessingColour[ProcessingState.processingCompletedOK];
                    listItem.opacity = dictProcessingColourOpacity[ProcessingState.processingCompletedOK];
                    listSummaryItems_working.Add(listItem);
                }

                // ProcessingState.processingAlreadyUploaded
                List<mediaItemStatus> processingAlreadyUploaded = sortedList.FindAll(x => x.currentStatus == ProcessingState.processingAlreadyUploaded);
                if (processingAlreadyUploaded.Count > 0 && processingAlreadyUploaded != null)
                {
                    // create the summary display
                    processingSummaryListItem listItem = new processingSummaryListItem();
                    // Both completion states share the same label and colour, so two rows with
                    // identical text appear when both kinds of completion are present.
                    listItem.processingStatus = dictProcessingState[ProcessingState.processingAlreadyUploaded];
                    listItem.fileCountAndSize = processingAlreadyUploaded.Count.ToString("N0") + " (" + ByteSizeLib.ByteSize.FromBytes(processingAlreadyUploaded.Sum(x => x.size)).ToString() + ")";
                    listItem.color = dictProcessingColour[ProcessingState.processingAlreadyUploaded];
                    listItem.opacity = dictProcessingColourOpacity[ProcessingState.processingAlreadyUploaded];
                    listSummaryItems_working.Add(listItem);
                }






                // populate the current detail list

                // get the items to be displayed in the list
                listCurrentItems.Clear();
                foreach (mediaItemStatus element in sortedList)
                {

                    // create the media item to be displayed
                    mediaItemStatusDisplay statusItem = new mediaItemStatusDisplay();
                    statusItem.fileLocationAndSize = element.fileLocation + " (" + ByteSizeLib.ByteSize.FromBytes(element.size).ToString() + ")";
                    statusItem.currentStatus = dictProcessingState[element.currentStatus];
                    statusItem.errorMessage = element.errorMessage;
                    statusItem.color = dictProcessingColour[element.currentStatus];
                    statusItem.opacity = dictProcessingColourOpacity[element.currentStatus];
                    // The error text is only shown when the item has a non-empty message.
                    // Resetting errors clears the message, so the text is hidden again.
                    if (element.errorMessage.Count() > 0)
                    {
                        statusItem.errorMessageVisibility = "Visible";
                    }

                    // add it to the list
                    listCurrentItems.Add(statusItem);
                }


                // assign the generated list to the display list
                listSummaryItems.Clear();
                foreach (processingSummaryListItem element in listSummaryItems_working)
                {
                    listSummaryItems.Add(element);
                }

            }
        }





        /// <summary>
        /// This marks the item as claimed so that the same stage is not started again on the next
        /// refresh. Each stage method clears the flag when it finishes.
        /// </summary>
        private void setCurrentlyProcessingLock(string checksum)
        {
            // get the current item from the dictionary
            mediaItemStatus currentElement = dictMediaItems[checksum];

            // stop if it doesn't exist
            if (currentElement == null)
            {
                return;
            }

            // return the status to indicate this item is now being processed
            currentElement.isCurrentlyProcessing = true;

            // update the dictionary to reflect the entry becoming locked
            dictMediaItems[checksum] = currentElement;
        }


        private void processLocalGetFileDetails(string checksum)
        {
            // get the current item from the dictionary
            mediaItemStatus currentElement = dictMediaItems[checksum];

            // stop if it doesn't exist
            if (currentElement == null)
            {
                return;
            }

            // a file that no longer exists ends in the error state
            if (File.Exists(currentElement.fileLocation))
            {

                // pdf files need to have meta data manually assigned.
                if (currentElement.mediaType == mediaTypeChoreography)
                {
                    // come up with a title
                    currentElement.itemMetadataTitle = Path.GetFileNameWithoutExtension(currentElement.fileLocation) + " (" + Globals.metadataExtension + ")";

                    // use pdfpig to get more info
                    using PdfDocument document = PdfDocument.Open(currentElement.fileLocation);
                    DocumentInformation documentInfo = document.Information;
                    // For PDFs, the document's Creator value is stored as the album and its
                    // Producer value as the artist. The PDF path does not set a running time or a
                    // track number.
                    if (documentInfo.Creator != null)
                    {
                        currentElement.itemMetadataAlbum = documentInfo.Creator;
                    }
                    if (documentInfo.Producer != null)
                    {
                        currentElement.itemMetadataArtist = documentInfo.Producer;
                    }

                    // we are done, move this item to the next step
                    currentElement.currentStatus = ProcessingState.serverVerifyChecksum;
                    currentElement.isCurrentlyProcessing = false;

                }
                else
                {
                    // read the tags with taglib-sharp
                    TagLib.File fileVariable = TagLib.File.Create(currentElement.fileLocation);

                    // get data we are interested in
                    float runningTimeValue = (float)fileVariable.Properties.Duration.TotalSeconds;

                    string itemMetadataTitleValue = fileVariable.Tag.Title;
                    string itemMetadataArtistValue = fileVariable.Tag.FirstPerformer;
                    // The extension text is always appended, so this value is never empty. That
                    // means the "unknown album" fallback below is never used.
                    string itemMetadataAlbumValue = fileVariable.Tag.Album + " (" + Globals.metadataExtension + ")";
                    // The tag's unsigned track number is cast to int. A missing track number comes
                    // through as 0.
                    int itemMetadataTrackNumberValue = ((int)fileVariable.Tag.Track);

                    // When the first performer is missing, the joined performers are tried before
                    // falling back to the default.
                    if (itemMetadataArtistValue == null || itemMetadataArtistValue.Length == 0)
                    {
                        // second option
                        itemMetadataArtistValue = fileVariable.Tag.JoinedPerformers;
                    }
                    if (itemMetadataTitleValue == null || itemMetadataTitleValue.Length == 0)
                    {
                        // use a default value
                        itemMetadataTitleValue = "unknown title";
                    }
                    if (itemMetadataArtistValue == null || itemMetadataArtistValue.Length == 0)
                    {
                        // use a default value - should not happen
                        itemMetadataArtistValue = "unknown artist";
                    }
                    if (itemMetadataAlbumValue == null || itemMetadataAlbumValue.Length == 0)
                    {
                        // use a default value - shoul not happan
                        itemMetadataAlbumValue = "unknown album";
                    }

                    // assign the values obtained to the media object
                    currentElement.itemMetadataTitle = itemMetadataTitleValue;
                    currentElement.itemMetadataArtist = itemMetadataArtistValue;
                    currentElement.itemMetadataAlbum = itemMetadataAlbumValue;
                    currentElement.itemMetadataTrackNumber = itemMetadataTrackNumberValue;
                    currentElement.runningTime = runningTimeValue;

                    // we are done, move this item to the next step
                    currentElement.currentStatus = ProcessingState.serverVerifyChecksum;
                    currentElement.isCurrentlyProcessing = false;
                }                
            
            }
            else
            {
                currentElement.errorMessage = "The file could not be found";
                currentElement.currentStatus = ProcessingState.processingCompletedError;
            }

            // we are done, set isCurrentlyProcessing to indicate this item is complete and ready for another process to process it
            currentElement.isCurrentlyProcessing = false;

            // update the dictionary entry
            dictMediaItems[checksum] = currentElement;
        }





        private async Task processServerVerifyChecksum(string checksum)
        {
            // get the current item from the dictionary
            mediaItemStatus currentElement = dictMediaItems[checksum];

            // stop if it doesn't exist
            if (currentElement == null)
            {
                return;
            }

            // this is the audio type
            if (currentElement.mediaType == mediaTypeAudio)
            {

                // create the web service security object
                commonSecurity securityObject = new commonSecurity();
                userStructureAudioHashcodeInput audioHashCodeInput = new userStructureAudioHashcodeInput();
                securityObject.accessToken = Globals.itemAccessToken;
                audioHashCodeInput.currentSecurity = securityObject;

                // add the variables for this method
                audioHashCodeInput.fileSize = currentElement.size;
                audioHashCodeInput.fileHashCode = currentElement.checksum;
                audioHashCodeInput.itemPlatform = commonCodes.platformIdWindows;

                // set the return value
                HttpResponseMessage returnItem = await webService.webServiceRequestAsync("fendetiaUserAudioHashcode", audioHashCodeInput);
                userStructureAudioHashcodeOutput? returnObject = await returnItem.Content.ReadFromJsonAsync<userStructureAudioHashcodeOutput>();

                // parse the returned data object
                if (returnObject != null)
                {
                    // If the server reports the hash as already uploaded, the item is finished
                    // without any storage step. A plain OK result moves the item on to storage
                    // authorisation.
                    if (returnObject.status.statusCode == commonCodes.codeRecordExists)
                    {
                        // the file is already in the database - update the status and we are done
                        currentElement.currentStatus = ProcessingState.processingAlreadyUploaded;

                        // update the dictionary with the changes
                        dictMediaItems[checksum] = currentElement;
                    }
                    else if (returnObject.status.statusCode == commonCodes.codeSucceed)
                    {
                        // this is a new file - we have a good status only, so we are okay to go ahead
                        currentElement.currentStatus = ProcessingState.backblazeGetAuthorisation;
                        dictMediaItems[checksum] = currentElement;
                    }
                    else
                    {
                        // mark an unexpected error
                        currentElement.currentStatus = ProcessingState.processingCompletedError;
                        currentElement.errorMessage = "Error received the server at checkpoint 1: code = " + string.Format("{0}", returnObject.status.statusCode) + ", message = " + returnObject.status.databaseErrors?.ToString();
                        dictMediaItems[checksum] = currentElement;
                    }
                }
            }

            // this is the video type
            else if (currentElement.mediaType == mediaTypeVideo)
            {
                // create the web service security object
                commonSecurity securityObject = new commonSecurity();
                userStructureVideoHashcodeInput videoHashCodeInput = new userStructureVideoHashcodeInput();
                securityObject.accessToken = Globals.itemAccessToken;
                videoHashCodeInput.currentSecurity = securityObject;

                // add the variables for this method
                videoHashCodeInput.fileSize = currentElement.size;
                videoHashCodeInput.fileHashCode = currentElement.checksum;
                videoHashCodeInput.itemPlatform = commonCodes.platformIdWindows;

                // set the return value
                HttpResponseMessage returnItem = await webService.webServiceRequestAsync("fendetiaUserVideoHashcode", videoHashCodeInput);
                userStructureVideoHashcodeOutput? returnObject = await returnItem.Content.ReadFromJsonAsync<userStructureVideoHashcodeOutput>();

                // parse the returned data object
                if (returnObject != null)
                {
                    if (returnObject.status.statusCode == commonCodes.codeRecordExists)
                    {
                        // the file is already in the database - update the status and we are done
                        currentElement.currentStatus = ProcessingState.processingAlreadyUploaded;

                        // update the dictionary with the changes
                        dictMediaItems[checksum] = currentElement;
                    }
                    else if (returnObject.status.statusCode == commonCodes.codeSucceed)
                    {
                        // this is a new file - we have a good status only, so we are okay to go ahead
                        currentElement.currentStatus = ProcessingState.backblazeGetAuthorisation;
                        dictMediaItems[checksum] = currentElement;
                    }
                    else
                    {
                        // mark an unexpected error
                        currentElement.currentStatus = ProcessingState.processingCompletedError;
                        currentElement.errorMessage = "Error received the server at checkpoint 2: code = " + string.Format("{0}", returnObject.status.statusCode) + ", message = " + returnObject.status.databaseErrors?.ToString();
                        dictMediaItems[checksum] = currentElement;
                    }
                }
            }

            // this is the choreography type
            else if (currentElement.mediaType == mediaTypeChoreography)
            {

                // create the web service security object
                commonSecurity securityObject = new commonSecurity();
                userStructureChoreographyHashcodeInput choreographyHashCodeInput = new userStructureChoreographyHashcodeInput();
                securityObject.accessToken = Globals.itemAccessToken;
                choreographyHashCodeInput.currentSecurity = securityObject;

                // add the variables for this method
                choreographyHashCodeInput.fileSize = currentElement.size;
                choreographyHashCodeInput.fileHashCode = currentElement.checksum;
                choreographyHashCodeInput.itemPlatform = commonCodes.platformIdWindows;

                // set the return value
                HttpResponseMessage returnItem = await webService.webServiceRequestAsync("fendetiaUserChoreographyHashcode", choreographyHashCodeInput);
                userStructureChoreographyHashcodeOutput? returnObject = await returnItem.Content.ReadFromJsonAsync<userStructureChoreographyHashcodeOutput>();

                // parse the returned data object
                if (returnObject != null)
                {
                    if (returnObject.status.statusCode == commonCodes.codeRecordExists)
                    {
                        // the file is already in the database - update the status and we are done
                        currentElement.currentStatus = ProcessingState.processingAlreadyUploaded;

                        // update the dictionary with the changes
                        dictMediaItems[checksum] = currentElement;
                    }
                    else if (returnObject.status.statusCode == commonCodes.codeSucceed)
                    {
                        // this is a new file - we have a good status only, so we are okay to go ahead
                        currentElement.currentStatus = ProcessingState.backblazeGetAuthorisation;
                        dictMediaItems[checksum] = currentElement;
                    }
                    else
                    {
                        // mark an unexpected error
                        currentElement.currentStatus = ProcessingState.processingCompletedError;
                        currentElement.errorMessage = "Error received from the server at checkpoint 3: code = " + string.Format("{0}", returnObject.status.statusCode) + ", message = " + returnObject.status.databaseErrors?.ToString();
                        dictMediaItems[checksum] = currentElement;
                    }
                }
            }

            // we are done, update the status
            currentElement.isCurrentlyProcessing = false;
            dictMediaItems[checksum] = currentElement;
        }

        private async Task processBackblazeGetAuthorisation(string checksum)
        {
            // get the current item from the dictionary
            mediaItemStatus currentElement = dictMediaItems[checksum];

            // stop if it doesn't exist
            if (currentElement == null)
            {
                return;
            }

            try
            {
                using (HttpClient client = new HttpClient())
                {
                    // create the authorization header
                    string credentials = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(backblazeAccountID + ":" + backblazeMasterKey));
                    client.DefaultRequestHeaders.Add("Authorization", "Basic " + credentials);

                    HttpResponseMessage response = await client.GetAsync(serverBackblazeAuthenticateUrl);
                    response.EnsureSuccessStatusCode();

                    // get the result
                    string responseContent = await response.Content.ReadAsStringAsync();

                    // parse the body of the message to return important metrics
                    JsonDocument remoteResult = JsonDocument.Parse(responseContent);

                    // track how many values were assigned - two are needed before moving ahead
                    int assignedItems = 0;

                    // get the authorisation token
                    JsonElement jsonAuthorizationToken = remoteResult.RootElement.GetProperty("authorizationToken");
                    if (jsonAuthorizationToken.ValueKind == JsonValueKind.String)
                    {
                        // assing it to the media item
                        currentElement.backblazeAccountAuthorizationToken = jsonAuthorizationToken.ToString();
                        assignedItems += 1;
                    }

                    // get the url
                    JsonElement jsonApiUrl = remoteResult.RootElement.GetProperty("apiInfo").GetProperty("storageApi").GetProperty("apiUrl");
                    if (jsonApiUrl.ValueKind == JsonValueKind.String)
                    {
                        // assing it to the media item
                        currentElement.backblazeAccountApiUrlString = jsonApiUrl.ToString();
                        assignedItems += 1;
                    }

                    // make sure all required items have been assigned, if so move the item to the next step in the process
                    if (assignedItems == 2)
                    {
                        currentElement.currentStatus = ProcessingState.backblazeGetBucketDetails;
                    }
                    else
                    {
                        currentElement.errorMessage = "Unable to connect to the media storage area";
                        currentElement.currentStatus = ProcessingState.processingCompletedError;
                    }
                }
            }
            catch (Exception ex)
            {
                currentElement.errorMessage = "Unable to upload the file due to a severe problem: " + ex.Message;
                currentElement.currentStatus = ProcessingState.processingCompletedError;
            }

            // we are done, update the status
            currentElement.isCurrentlyProcessing = false;
            dictMediaItems[checksum] = currentElement;
        }



        private async Task processBackblazeGetBucketDetails(string checksum)
        {
            // get the current item from the dictionary
            mediaItemStatus currentElement = dictMediaItems[checksum];

            // stop if it doesn't exist
            if (currentElement == null)
            {
                return;
            }

            try
            {
                using (HttpClient client = new HttpClient())
                {                   
                    // This depends on the API URL and token saved by the authorisation stage. If
                    // the item reaches this stage without them, the request fails and the item is
                    // marked as an error.
                    string apiUrl = currentElement.backblazeAccountApiUrlString + "/b2api/v3/b2_list_buckets";
                    client.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", currentElement.backblazeAccountAuthorizationToken ?? "");
                    var content = new StringContent("{\"accountId\": \"" + backblazeAccountID + "\"}", Encoding.UTF8, "application/json");

                    HttpResponseMessage response = await client.PostAsync(apiUrl, content);
                    response.EnsureSuccessStatusCode();

                    // get the result
                    string responseContent = await response.Content.ReadAsStringAsync();

                    // parse the body of the return to search for the bucket we want
                    JsonElement root = JsonDocument.Parse(responseContent).RootElement.GetProperty("buckets");

                    bool foundAssociatedBucket = false;

                    // look in the buckets element we returned for our bucket
                    foreach (JsonElement _bucket in root.EnumerateArray())
                    {

                        string bucketId = _bucket.GetProperty("bucketId").GetString();
                        string bucketName = _bucket.GetProperty("bucketName").GetString();
                        string bucketType = _bucket.GetProperty("bucketType").GetString();

                        if (currentElement.mediaType == mediaTypeAudio && bucketName == backblazeBucketAudio)
                        {
                            // found it
                            currentElement.backblazeBucketId = bucketId;
                            currentElement.currentStatus = ProcessingState.backblazeGetUploadUrl;
                            foundAssociatedBucket = true;
                            break;
                        }
                        else if (currentElement.mediaType == mediaTypeVideo && bucketName == backblazeBucketVideo)
                        {
                            // found it
                            currentElement.backblazeBucketId = bucketId;
                            currentElement.currentStatus = ProcessingState.backblazeGetUploadUrl;
                            foundAssociatedBucket = true;
                            break;
                        }
                        else if (currentElement.mediaType == mediaTypeChoreography && bucketName == backblazeBucketChoreography)
                        {
                            // found it
                            currentElement.backblazeBucketId = bucketId;
                            currentElement.currentStatus = ProcessingState.backblazeGetUploadUrl;
                            foundAssociatedBucket = true;
                            break;
                        }
                    }

                    // make sure all required items have been assigned, if so move the item to the next step in the process
                    if (foundAssociatedBucket == false)
                    {
                        currentElement.currentStatus = ProcessingState.processingCompletedError;
                        currentElement.errorMessage = "Error received from the server at checkpoint 4";
                    }

                }
            }
            catch (Exception ex)
            {
                currentElement.errorMessage = "Unable to access the server storage due to a severe problem: " + ex.Message;
                currentElement.currentStatus = ProcessingState.processingCompletedError;
            }

            // we are done, update the status
            currentElement.isCurrentlyProcessing = false;
            dictMediaItems[checksum] = currentElement;
        }



        private async Task processBackblazeGetUploadUrl(string checksum)
        {
            // get the current item from the dictionary
            mediaItemStatus currentElement = dictMediaItems[checksum];

            // stop if it doesn't exist
            if (currentElement == null)
            {
                return;
            }

            try
            {
                using (HttpClient client = new HttpClient())
                {                    
                    string apiUrl = currentElement.backblazeAccountApiUrlString + "/b2api/v3/b2_get_upload_url";
                    client.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", currentElement.backblazeAccountAuthorizationToken ?? "");                                        
                    // The bucket ID saved by the previous stage is placed directly into the JSON
                    // body.
                    var content = new StringContent("{\"bucketId\": \"" + currentElement.backblazeBucketId + "\"}", Encoding.UTF8, "application/json");

                    HttpResponseMessage response = await client.PostAsync(apiUrl, content);
                    response.EnsureSuccessStatusCode();

                    // get the result
                    string responseContent = await response.Content.ReadAsStringAsync();

                    // parse the body of the return to search for the fields we want
                    JsonDocument result = JsonDocument.Parse(responseContent);
                    JsonElement uploadUrl = result.RootElement.GetProperty("uploadUrl");
                    JsonElement authorizationToken = result.RootElement.GetProperty("authorizationToken");

                    // track how many values were assigned - two are needed before moving ahead
                    int assignedItems = 0;

                    // get the url
                    if (uploadUrl.ValueKind == JsonValueKind.String)
                    {
                        currentElement.backblazeUploadUrlString = uploadUrl.ToString();
                        assignedItems++;
                    }

                    // get the auth token
                    if (authorizationToken.ValueKind == JsonValueKind.String)
                    {
                        currentElement.backblazeUploadAuthorizationToken = authorizationToken.ToString();
                        assignedItems++;
                    }

                    // make sure all required items have been assigned, if so move the item to the next step in the process
                    if (assignedItems == 2)
                    {
                        currentElement.currentStatus = ProcessingState.backblazeUploadFile;
                    }
                    else
                    {
                        currentElement.errorMessage = "Invalid response received for the upload target";
                        currentElement.currentStatus = ProcessingState.processingCompletedError;
                    }
                }
            }
            catch (Exception ex)
            {
                currentElement.errorMessage = "Unable to access the server storage due to a severe problem: " + ex.Message;
                currentElement.currentStatus = ProcessingState.processingCompletedError;
            }

            // we are done, update the status
            currentElement.isCurrentlyProcessing = false;
            dictMediaItems[checksum] = currentElement;
        }

        private async Task processBackblazeUploadFile(string checksum)
        {
            // get the current item from the dictionary
            mediaItemStatus currentElement = dictMediaItems[checksum];

            // stop if it doesn't exist
            if (currentElement == null)
            {
                return;
            }

            try
            {
                using (HttpClient client = new HttpClient())
                {

                    // we assume audio, then try alternates
                    string contentType = "audio/mpeg4-generic";
                    if (currentElement.mediaType == mediaTypeVideo)
                    {
                        contentType = "video/mpeg4-generic";
                    }
                    else if (currentElement.mediaType == mediaTypeChoreography)
                    {
                        contentType = "application/pdf";
                    }

                    // obtain the correct data
                    string fileName = Uri.EscapeDataString(currentElement.backblazeFileName);
                    byte[] fileData = File.ReadAllBytes(currentElement.fileLocation);

                    // create the request object
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(currentElement.backblazeUploadUrlString);
                    request.Method = "POST";
                    request.Headers.Add("Authorization", currentElement.backblazeUploadAuthorizationToken);
                    request.Headers.Add("X-Bz-File-Name", fileName);
                    // The content hash is not supplied, so the upload is not checked against a
                    // hash here. Success is judged only from the response below.
                    request.Headers.Add("X-Bz-Content-Sha1", "do_not_verify");
                    request.Headers.Add("X-Bz-Info-Author", "unknown");
                    request.ContentType = contentType;

                    using (Stream requestStream = request.GetRequestStream())
                    {
                        await requestStream.WriteAsync(fileData, 0, fileData.Length);
                    }

                    // get the result
                    // parse the body of the return to search for the fields we want
                    using WebResponse response = request.GetResponse();
                    string body = await new StreamReader(response.GetResponseStream()).ReadToEndAsync();
                    response.Close();

                    JsonDocument result = JsonDocument.Parse(body);
                    JsonElement jsonAction = result.RootElement.GetProperty("action");
                    JsonElement jsonContentLength = result.RootElement.GetProperty("contentLength");

                    // defaults
                    string bodyAction = "";
                    long bodyContentLength = 0;

                    // action
                    if (jsonAction.ValueKind == JsonValueKind.String)
                    {
                        bodyAction = jsonAction.ToString();
                    }

                    // contentLength
                    if (jsonContentLength.ValueKind == JsonValueKind.Number)
                    {
                        bodyContentLength = Convert.ToInt64(jsonContentLength.ToString());
                    }

                    // two things should be right to indicate success
                    bool processingSuccess = false;
                    // The upload counts as successful only when the action is "upload" and the
                    // stored length equals the local size.
                    if (bodyAction == "upload" && bodyContentLength == currentElement.size)
                    {
                        processingSuccess = true;
                    }

                    // make sure all required items have been assigned, if so move the item to the next step in the process
                    if (processingSuccess)
                    {
                        currentElement.currentStatus = ProcessingState.serverWriteFileOwnership;
                    }
                    else
                    {
                        currentElement.errorMessage = "Invalid response received for the upload target";
                        currentElement.currentStatus = ProcessingState.processingCompletedError;
                    }

                }
            }
            catch (Exception ex)
            {
                currentElement.errorMessage = "Unable to upload the file due to a severe problem: " + ex.Message;
                currentElement.currentStatus = ProcessingState.processingCompletedError;
            }

            // we are done, update the status
            currentElement.isCurrentlyProcessing = false;
            dictMediaItems[checksum] = currentElement;
        }




        private async Task processServerWriteFileOwnership(string checksum)
        {
            // get the current item from the dictionary
            mediaItemStatus currentElement = dictMediaItems[checksum];

            // stop if it doesn't exist
            if (currentElement == null)
            {
                return;
            }

            // this is the audio type
            if (currentElement.mediaType == mediaTypeAudio)
            {

                // create the web service security object
                commonSecurity securityObject = new commonSecurity();
                userStructureAudioCreateInput fileContentAudioCreate = new userStructureAudioCreateInput();
                securityObject.accessToken = Globals.itemAccessToken;
                fileContentAudioCreate.currentSecurity = securityObject;
                fileContentAudioCreate.fileGuidName = currentElement.backblazeFileName;
                fileContentAudioCreate.fileHashCode = currentElement.checksum;
                fileContentAudioCreate.fileSize = currentElement.size;
                fileContentAudioCreate.uploadPlatform = commonCodes.platformIdWindows;

                // metadata section v03                
                fileContentAudioCreate.metadataTitle = currentElement.itemMetadataTitle;
                fileContentAudioCreate.metadataArtist = currentElement.itemMetadataArtist;
                fileContentAudioCreate.metadataAlbum = currentElement.itemMetadataAlbum;
                fileContentAudioCreate.metadataTrackNumber = currentElement.itemMetadataTrackNumber;
                fileContentAudioCreate.metadataFile = currentElement.fileLocation;

                // set the return value
                HttpResponseMessage returnItem = await webService.webServiceRequestAsync("fendetiaUserAudioCreate", fileContentAudioCreate);
                userStructureAudioCreateOutput? returnObject = await returnItem.Content.ReadFromJsonAsync<userStructureAudioCreateOutput>();

                // parse the returned data object
                if (returnObject != null)
                {
                    // Only codeRecordExists is treated as success.
                    if (returnObject.status.statusCode == commonCodes.codeRecordExists)
                    {
                        // status is good
                        // update the status to move this item to the next process step
                        currentElement.currentStatus = ProcessingState.processingCompletedOK;
                    }
                    else
                    {
                        // mark an unexpected error
                        currentElement.currentStatus = ProcessingState.processingCompletedError;
                        currentElement.errorMessage = "The file ownership was not able to be assigned.";
                    }

                }
                else
                {
                    // mark an unexpected error
                    currentElement.currentStatus = ProcessingState.processingCompletedError;
                    currentElement.errorMessage = "The file ownership was not able to be assigned.";
                }


                // we are done, update the status
                currentElement.isCurrentlyProcessing = false;
                dictMediaItems[checksum] = currentElement;

            }

            // this is the video type
            else if (currentElement.mediaType == mediaTypeVideo)
            {

                // we are currently not supported - there is nothing to do here
            }

            // this is the choreography type
            else if (currentElement.mediaType == mediaTypeChoreography)
            {

                // create the web service security object
                commonSecurity securityObject = new commonSecurity();
                userStructureChoreographyCreateInput fileContentchoreographyCreate = new userStructureChoreographyCreateInput();

                securityObject.accessToken = Globals.itemAccessToken;
                fileContentchoreographyCreate.currentSecurity = securityObject;
                fileContentchoreographyCreate.fileGuidName = currentElement.backblazeFileName;
                fileContentchoreographyCreate.fileHashCode = currentElement.checksum;
                fileContentchoreographyCreate.fileSize = currentElement.size;
                fileContentchoreographyCreate.uploadPlatform = commonCodes.platformIdWindows;

                // metadata section v03                
                fileContentchoreographyCreate.metadataTitle = currentElement.itemMetadataTitle;
                fileContentchoreographyCreate.metadataAuthor = currentElement.itemMetadataArtist;                
                fileContentchoreographyCreate.metadataFile = currentElement.fileLocation;

                // set the return value
                HttpResponseMessage returnItem = await webService.webServiceRequestAsync("fendetiaUserChoreographyCreate", fileContentchoreographyCreate);
                userStructureChoreographyCreateOutput? returnObject = await returnItem.Content.ReadFromJsonAsync<userStructureChoreographyCreateOutput>();

                // parse the returned data object
                if (returnObject != null)
                {
                    if (returnObject.status.statusCode == commonCodes.codeRecordExists)
                    {
                        // status is good
                        // update the status to move this item to the next process step
                        currentElement.currentStatus = ProcessingState.processingCompletedOK;
                    }
                    else
                    {
                        // mark an unexpected error
                        currentElement.currentStatus = ProcessingState.processingCompletedError;
                        currentElement.errorMessage = "The file ownership was not able to be assigned.";
                    }

                }
                else
                {
                    // mark an unexpected error
                    currentElement.currentStatus = ProcessingState.processingCompletedError;
                    currentElement.errorMessage = "The file ownership was not able to be assigned.";
                }

                // we are done, update the status
                currentElement.isCurrentlyProcessing = false;
                dictMediaItems[checksum] = currentElement;
            }

        }


        public void addNewItemToMediaItemsList(string fileUrl)
        {
            // make sure the file actually exists
            if (File.Exists(fileUrl))
            {

                // variable to help with hashing
                StringBuilder builder = new();

                // get the file extension
                string fileExtension = Path.GetExtension(fileUrl);

                // determine what type of file this is
                int mediaType = mediaTypeAudio;
                // The extension is compared in lower case, so ".MP3" or ".PDF" is recognised too. An
                // unknown extension returns before any hashing is done.
                if (mediaTypeFileExtensionsMusic.Contains(fileExtension.ToLowerInvariant()))
                {
                    // this is an audio file
                    mediaType = mediaTypeAudio;
                }
                else if (mediaTypeFileExtensionsVideo.Contains(fileExtension.ToLowerInvariant()))
                {
                    // this is a video file
                    mediaType = mediaTypeVideo;
                }
                else if (mediaTypeFileExtensionsChoreography.Contains(fileExtension.ToLowerInvariant()))
                {
                    // this is a choreography file
                    mediaType = mediaTypeChoreography;
                }
                else
                {
                    return;
                }

                // get the file size
                FileInfo fileInfo = new FileInfo(fileUrl);
                // The size is zero-padded to 16 digits and appended after the 64 hex characters of
                // the SHA-256, so every key is 80 characters long. For example, a 1,234-byte file
                // gets the hash followed by "0000000000001234". Two files with the same content
                // therefore share one queue entry, and a duplicate add is ignored.
                string checkSum_FileSize = string.Format("{0:D16}", fileInfo.Length);

                // read the file contents; a file that can't be read, such as one another program
                // holds open, is left out like a missing one
                byte[] bytesData;
                try
                {
                    bytesData = File.ReadAllBytes(fileUrl);
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    return;
                }

                // calcualte the checksum
                using (SHA256 sha256Hash = SHA256.Create())
                {
                    byte[] hashBytes = sha256Hash.ComputeHash(bytesData);
                    for (int i = 0; i < hashBytes.Length; i++)
                    {
                        builder.Append(hashBytes[i].ToString("x2"));
                    }
                }

                // calculate the checksum
                string sha256ChecksumValue = builder.ToString() + checkSum_FileSize;

                // store the path passed to begin processing                    
                if (!dictMediaItems.ContainsKey(sha256ChecksumValue))
                {
                    // get a random name for the file
                    string randomNameForFile = Guid.NewGuid().ToString();

                    // create the new item
                    mediaItemStatus newItem = new mediaItemStatus();

                    newItem.checksum = sha256ChecksumValue;
                    newItem.fileLocation = fileUrl;
                    newItem.size = fileInfo.Length;
                    newItem.mediaType = mediaType;
                    // The stored name is a fixed prefix, the GUID with its dashes removed, and the
                    // original extension. It is set once when the item is added, so the upload and
                    // the ownership record always use the same name, even across error resets.
                    newItem.backblazeFileName = "calrolia" + randomNameForFile.Replace("-", "") + fileExtension;

                    // The combined hash and size is both the dictionary key and the item's
                    // checksum. Every stage method looks the item up by this value, so the two
                    // must never differ.
                    dictMediaItems[sha256ChecksumValue] = newItem;

                }
            }
        }

        /// <summary>
        /// This returns true when at least one queued item is in the error state.
        /// </summary>
        public bool filesHadErrors()
        {
            // variable to store the return value
            bool _filesHaveErrors = false;

            // get the items with an error status
            List<mediaItemStatus> tempErrorObject = dictMediaItems.Values.ToList().FindAll(x => x.currentStatus == ProcessingState.processingCompletedError);
            if (tempErrorObject.Count > 0)
            {
                _filesHaveErrors = true;
            }

            // indicate if any errors were found
            return _filesHaveErrors;
        }

        /// <summary>
        /// This sends error items back to the first stage so that they are fully retried. Saved
        /// storage values are kept but get refreshed as the item passes through the stages again.
        /// </summary>
        public void resetErrorItems()
        {
            // Only existing entries are changed while enumerating, and ConcurrentDictionary allows
            // this.
            foreach (string key in dictMediaItems.Keys)
            {
                // get the current item from the dictionary
                mediaItemStatus currentElement = dictMediaItems[key];

                // reset the error items
                if (currentElement != null && currentElement.currentStatus == ProcessingState.processingCompletedError)
                {
                    // update the dictionary with the changes
                    currentElement.currentStatus = ProcessingState.localGetFileDetails;
                    currentElement.errorMessage = "";
                    currentElement.isCurrentlyProcessing = false;
                    dictMediaItems[key] = currentElement;
                }
            }
        }
    }
}
