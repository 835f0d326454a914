/*
 * Runs the main window of a desktop uploader. At start it hides the account and drop-area
 * controls, waits two seconds, and awaits an automatic login through Account. It then polls every
 * 500 ms to switch between a logged-in view and a licence-and-sign-in view, based on
 * Globals.isLoggedIn and the licence checkbox. Display data is bound to collections held by a
 * single ContentCache, which each poll refreshes. Dropped files and folders are expanded into a
 * list of paths and handed to the cache one at a time on background threads.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.IO;
using System.Threading.Tasks;
using CredentialManagement;
using UglyToad.PdfPig;
using System.Security;
using System.Reflection;
using System.ComponentModel;
using ByteSizeLib;
using System.Timers;
namespace ZalnoNo
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The constructor bindings, the layout poll and the drop handler all share this one cache.
        /// The bindings capture its collections once, so replacing this field would leave the
        /// controls bound to the old objects.
        /// </summary>
        ContentCache contentCache = new ContentCache();
        Account account = new Account();
        /// <summary>
        /// Repeats every 500 ms once setStartup starts it. Its Elapsed handler runs on a
        /// thread-pool thread, so it must marshal to the dispatcher before touching controls.
        /// </summary>
        private System.Timers.Timer timerScreenLayout = new System.Timers.Timer();
        /// <summary>
        /// Gives a single delay before the automatic login; its handler disables it first, so the
        /// delay does not repeat.
        /// </summary>
        private System.Timers.Timer timerStartup = new System.Timers.Timer();
        /// <summary>
        /// Set only by the licence checkbox handlers. The layout poll reads it to show the login
        /// button, and only while nobody is logged in.
        /// </summary>
        private Boolean userHasAcceptedLicence = false;

        public MainWindow()
        {
            InitializeComponent();

            // Every control of the logged-in view starts hidden. The first layout tick comes no
            // sooner than about 2.5 seconds after construction: two seconds of delay, then the
            // awaited login, then 500 ms.
            dropArea.Visibility = System.Windows.Visibility.Hidden;         
            dropAreaText.Visibility = System.Windows.Visibility.Hidden;
            dropAreaVersion.Visibility = System.Windows.Visibility.Hidden;
            dropAreaImage1.Visibility = System.Windows.Visibility.Hidden;
            dropAreaImage3.Visibility = System.Windows.Visibility.Hidden;
            ListViewCurrentItems.Visibility = System.Windows.Visibility.Hidden;
            LabelAccountInformationTitle.Visibility = System.Windows.Visibility.Hidden;
            LabelEmailTitle.Visibility = System.Windows.Visibility.Hidden;
            LabelEmail.Visibility = System.Windows.Visibility.Hidden;
            LabelAccountSinceTitle.Visibility = System.Windows.Visibility.Hidden;
            LabelAccountSince.Visibility = System.Windows.Visibility.Hidden;
            LabelSubscriptionStatusTitle.Visibility = System.Windows.Visibility.Hidden;
            LabelSubscriptionStatus.Visibility = System.Windows.Visibility.Hidden;
            LabelSubscriptionMessage.Visibility = System.Windows.Visibility.Hidden;
            LabelUsageDetailsTitle.Visibility = System.Windows.Visibility.Hidden;
            LabelDataStoredTitle.Visibility = System.Windows.Visibility.Hidden;
            LabelDataStored.Visibility = System.Windows.Visibility.Hidden;
            LabelAccountActionsTitle.Visibility = System.Windows.Visibility.Hidden;
            buttonLoginAccount.Visibility = System.Windows.Visibility.Hidden;
            buttonLogoutAccount.Visibility = System.Windows.Visibility.Hidden;
            ListViewSummaryItems.Visibility = System.Windows.Visibility.Hidden;  
            
            // These bindings are never reassigned, so later updates reach the lists and labels
            // only through these same cache objects.
            ListViewCurrentItems.DataContext = contentCache.listCurrentItems;
            ListViewSummaryItems.DataContext = contentCache.listSummaryItems;
            
            LabelEmail.DataContext = contentCache.statusAccountDetailsData;
            LabelAccountSince.DataContext = contentCache.statusAccountDetailsData;
            LabelDataStored.DataContext = contentCache.statusAccountDetailsData;
            LabelSubscriptionStatus.DataContext = contentCache.statusAccountDetailsData;
            LabelSubscriptionMessage.DataContext = contentCache.statusAccountDetailsData;

            // The null-forgiving operators assume an entry assembly and a version are present; if
            // either is missing, this line throws during construction.
            dropAreaVersion.Text = "Version " + Assembly.GetEntryAssembly()!.GetName().Version!.ToString();
            // Refreshes the cache once on the UI thread, before any timer starts or a login is
            // attempted.
            contentCache.refreshData();

            // Two seconds after construction, setStartup runs on a thread-pool thread, not the UI
            // thread.
            timerStartup.Elapsed += setStartup;
            timerStartup.Interval = 2000; //2 seconds
            timerStartup.Enabled = true;
        }

        /// <summary>
        /// Attaches and starts the layout poll only after the awaited login has finished. As a
        /// result, the first view decision always follows the login attempt.
        /// </summary>
        private async void setStartup(Object? source, ElapsedEventArgs e)
        {
            timerStartup.Enabled = false;           
            await account.loginAutomaticallyAsync();
            // The poll handler is attached here rather than in the constructor, so it cannot run
            // before the automatic login has been awaited.
            timerScreenLayout.Elapsed += setScreenLayout;
            timerScreenLayout.Interval = 500; 
            timerScreenLayout.Enabled = true;
        }

        /// <summary>
        /// Each tick moves to the UI thread with a blocking Invoke, refreshes the cache, and then
        /// sets every control's visibility from scratch. A change in login state or in the licence
        /// box therefore shows on screen within about 500 ms. Because Invoke waits, a slow refresh
        /// holds the timer's thread for that long.
        /// </summary>
        private void setScreenLayout(Object? source, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(() =>
            {
                contentCache.refreshData();

                if (Globals.isLoggedIn == true)
                {
                    dropArea.Visibility = System.Windows.Visibility.Visible;
                    dropAreaText.Visibility = System.Windows.Visibility.Visible;
                    dropAreaVersion.Visibility = System.Windows.Visibility.Visible;
                    dropAreaImage1.Visibility = System.Windows.Visibility.Visible;
                    dropAreaImage3.Visibility = System.Windows.Visibility.Visible;
                    ListViewCurrentItems.Visibility = System.Windows.Visibility.Visible;
                    LabelAccountInformationTitle.Visibility = System.Windows.Visibility.Visible;
                    LabelEmailTitle.Visibility = System.Windows.Visibility.Visible;
                    LabelEmail.Visibility = System.Windows.Visibility.Visible;
                    LabelAccountSinceTitle.Visibility = System.Windows.Visibility.Visible;
                    LabelAccountSince.Visibility = System.Windows.Visibility.Visible;
                    LabelSubscriptionStatusTitle.Visibility = System.Windows.Visibility.Visible;
                    LabelSubscriptionStatus.Visibility = System.Windows.Visibility.Visible;
                    LabelSubscriptionMessage.Visibility = System.Windows.Visibility.Visible;
                    LabelUsageDetailsTitle.Visibility = System.Windows.Visibility.Visible;
                    LabelDataStored.Visibility = System.Windows.Visibility.Visible;
                    LabelDataStoredTitle.Visibility = System.Windows.Visibility.Visible;
                    LabelAccountActionsTitle.Visibility = System.Windows.Visibility.Visible;
                    buttonLogoutAccount.Visibility = System.Windows.Visibility.Visible;
                    ListViewSummaryItems.Visibility = System.Windows.Visibility.Visible;
                    buttonLoginAccount.Visibility = System.Windows.Visibility.Hidden;

                    // The error notice and its reset button follow the cache on every tick, so
                    // they vanish on the first tick after filesHadErrors returns false.
                    if (contentCache.filesHadErrors()== true)
                    {
                        textFilesHadErrors.Visibility = System.Windows.Visibility.Visible;
                        buttonFilesHadErrors.Visibility = System.Windows.Visibility.Visible;
                    } else
                    {
                        textFilesHadErrors.Visibility = System.Windows.Visibility.Hidden;
                        buttonFilesHadErrors.Visibility = System.Windows.Visibility.Hidden;
                    }

                    textLicenceHeader.Visibility = System.Windows.Visibility.Hidden;
                    textLicenceDetails.Visibility = System.Windows.Visibility.Hidden;
                    cbAcceptLicence.Visibility = System.Windows.Visibility.Hidden;
                    buttonCreateAccount.Visibility = System.Windows.Visibility.Hidden;

                }
                else
                {
                    // For example, ticking the licence box sets userHasAcceptedLicence, and the
                    // next tick, at most 500 ms later, shows the login button. Unticking it hides
                    // the button again on the following tick.
                    if (userHasAcceptedLicence == false){ 
                        buttonLoginAccount.Visibility = System.Windows.Visibility.Hidden;
                    }
                    else{
                        buttonLoginAccount.Visibility = System.Windows.Visibility.Visible;
                    }

                    dropArea.Visibility = System.Windows.Visibility.Hidden;
                    dropAreaText.Visibility = System.Windows.Visibility.Hidden;
                    dropAreaVersion.Visibility = System.Windows.Visibility.Hidden;
                    dropAreaImage1.Visibility = System.Windows.Visibility.Hidden;
                    dropAreaImage3.Visibility = System.Windows.Visibility.Hidden;
                    ListViewCurrentItems.Visibility = System.Windows.Visibility.Hidden;
                    LabelAccountInformationTitle.Visibility = System.Windows.Visibility.Hidden;
                    LabelEmailTitle.Visibility = System.Windows.Visibility.Hidden;
                    LabelEmail.Visibility = System.Windows.Visibility.Hidden;
                    LabelAccountSinceTitle.Visibility = System.Windows.Visibility.Hidden;
                    LabelAccountSince.Visibility = System.Windows.Visibility.Hidden;
                    LabelSubscriptionStatusTitle.Visibility = System.Windows.Visibility.Hidden;
                    LabelSubscriptionStatus.Visibility = System.Windows.Visibility.Hidden;
                    LabelSubscriptionMessage.Visibility = System.Windows.Visibility.Hidden;
                    LabelUsageDetailsTitle.Visibility = System.Windows.Visibility.Hidden;
                    LabelDataStoredTitle.Visibility = System.Windows.Visibility.Hidden;
                    LabelDataStored.Visibility = System.Windows.Visibility.Hidden;
                    LabelAccountActionsTitle.Visibility = System.Windows.Visibility.Hidden;
                    buttonLogoutAccount.Visibility = System.Windows.Visibility.Hidden;
                    ListViewSummaryItems.Visibility = System.Windows.Visibility.Hidden;
                    textFilesHadErrors.Visibility = System.Windows.Visibility.Hidden;
                    buttonFilesHadErrors.Visibility = System.Windows.Visibility.Hidden;
                    // While logged out, the licence text, checkbox and create-account button are
                    // shown whatever the checkbox state.
                    textLicenceHeader.Visibility = System.Windows.Visibility.Visible;
                    textLicenceDetails.Visibility = System.Windows.Visibility.Visible;
                    cbAcceptLicence.Visibility = System.Windows.Visibility.Visible;
                    buttonCreateAccount.Visibility = System.Windows.Visibility.Visible;


                }
            });
        }

        /// <summary>
        /// Stops the layout poll so that no further tick invokes on this window's dispatcher after
        /// it closes.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            timerScreenLayout.Stop();
        }


        /// <summary>
        /// Being async void, this handler returns control to WPF at its first await, so the window
        /// stays responsive while the files are handed to the cache.
        /// </summary>
        private async void FileCollection_Drop(object sender, DragEventArgs e)
        {
            // These patterns filter only the files found inside dropped folders.
            var allowedExtensions = new[] { "*.m4a", "*.mp3", "*.pdf"};
            List<String> filteredFiles = new List<String>();

            // Drops that carry no file list, such as plain text, are ignored.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                var files = (string[])e.Data.GetData(DataFormats.FileDrop);

                foreach (var file in files) 
                {
                    // For example, dropping a folder and then notes.txt yields the folder's .m4a
                    // matches, then its .mp3 matches, then its .pdf matches, then notes.txt. A
                    // directly dropped file is added as is, with no extension or duplicate check.
                    if (Directory.Exists(file))
                    {
                        // Setting AttributesToSkip to 0 overrides the default of skipping hidden
                        // and system entries, so hidden media files inside the folder are also
                        // collected.
                        foreach (var ext in allowedExtensions)
                        {
                            // A folder is searched once per pattern, including every subfolder
                            // but those it may not read, and Contains keeps a file from being
                            // added twice across patterns.
                            foreach (var selectedFile in Directory.EnumerateFiles(file, ext, new EnumerationOptions { RecurseSubdirectories = true, IgnoreInaccessible = true, AttributesToSkip = 0, MatchType = MatchType.Win32 }))
                            {
                                if (!filteredFiles.Contains(selectedFile))
                                {
                                    filteredFiles.Add(selectedFile);
                                }
                            }
                        }
                    }
                    else
                    {
                        filteredFiles.Add(file);
                    }
                }

                // Each Task.Run moves one addition off the UI thread, and awaiting it before
                // starting the next keeps additions in list order and never concurrent within a
                // single drop.
                foreach (var file in filteredFiles) 
                    {                       
                        await Task.Run(() => {
                            contentCache.addNewItemToMediaItemsList(file);                           
                        });  
                    }
                }
            }

        /// <summary>
        /// ShowDialog holds this handler until the login window closes. The method changes no state
        /// itself; a login made there reaches the view only through Globals.isLoggedIn on a later
        /// poll.
        /// </summary>
        private async void buttonLoginAccount_Click(object sender, RoutedEventArgs e)
        {
            LoginAccount loginWindow = new LoginAccount();
            loginWindow.ShowDialog();
        }

        /// <summary>
        /// Shows an information box and does nothing else; no account is created from this window.
        /// </summary>
        private async void buttonCreateAccount_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.MessageBox.Show(
                        "To be added later.  Create your account in the iOS app if you need.",
                        "Create account",
                        MessageBoxButton.OK,
                        MessageBoxImage.Information);
        }

        /// <summary>
        /// Only a Yes answer removes the stored credentials and clears the login flag, after which
        /// the next poll switches back to the licence view. Answering No changes nothing.
        /// </summary>
        private async void buttonLogoutAccount_Click(object sender, RoutedEventArgs e)
        {
            if (System.Windows.MessageBox.Show(
                "Do you wish to logout from this account? - You will no longer be able to upload any music or choreography from this machine.",
                "Logout from account",
                MessageBoxButton.YesNo,
                MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                CredentialUtil.RemoveCredentials(Constants.keychainServiceName);
                Globals.isLoggedIn = false;
            }

        }

        /// <summary>
        /// The error notice hides on a later poll only if filesHadErrors returns false after this
        /// reset.
        /// </summary>
        private async void buttonFilesHadErrors_Click(object sender, RoutedEventArgs e)
        {
            contentCache.resetErrorItems();
        }

        /// <summary>
        /// Both checkbox handlers only set the flag; the layout poll applies it on its next tick.
        /// </summary>
        private void cbAcceptLicence_Checked(object sender, RoutedEventArgs e)
        {
            userHasAcceptedLicence = true;
        }

        private void cbAcceptLicence_Unchecked(object sender, RoutedEventArgs e)
        {
            userHasAcceptedLicence = false;
        }
    }
}
