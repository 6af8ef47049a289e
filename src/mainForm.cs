/*
 * Runs a launcher window that updates its own executable, then compares a numbered game version
 * with a remote server, downloads the files listed for each missing version and offers to start
 * the game. On load it compares the launcher version in AutoUpdater.xml with a fetched
 * newLauncher.xml. The check button then reads version.xml and the remote currentVersion.xml to
 * choose between no update, one update or several. The download button builds downloadList from
 * per-version XML lists, and nextDownload starts one asynchronous download at a time; Completed
 * advances curFile and calls nextDownload again until the list is used up. The check must run
 * before downloading, because it creates myClient, attaches both event handlers and resets
 * curFile.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Net;
using System.Diagnostics;

namespace AutoUpdater
{
    public partial class mainForm : Form
    {
        /// <summary>
        /// Folder the process started in; every local file, including the settings and version
        /// files, is resolved against it.
        /// </summary>
        public string WORKING_DIRECTORY;
        /// <summary>
        /// Server base URL, taken from the remoteAddress attribute of the settings element; paths
        /// such as /version/ and /game/ are appended to it.
        /// </summary>
        public string remoteAddress;
        /// <summary>
        /// Zero-based index of the file being downloaded; it equals downloadList.Count once every
        /// file has been handled.
        /// </summary>
        public int curFile;
        public int currentVersion;
        public int newVersion;
        public int secondsPassed;
        /// <summary>
        /// Counts ticks of tTimer while a file downloads, and is reset to zero when each download
        /// completes.
        /// </summary>
        public double msPassed;
        /// <summary>
        /// Created in bCheckUpdate_Click with the progress and completion handlers attached, so
        /// downloading depends on that click having run first.
        /// </summary>
        public WebClient myClient;
        /// <summary>
        /// Filled by bDownload_Click and consumed in order by nextDownload; entries are only
        /// appended, so a file listed by several versions appears once per version.
        /// </summary>
        private List<downloadFile> downloadList = new List<downloadFile>();
        /// <summary>
        /// True when the remote version is not exactly one above the local one, so bDownload_Click
        /// walks every version in between.
        /// </summary>
        public bool multiUpdate;
        /// <summary>
        /// Set on each pass of the multi-update loop to record whether that version's list could be
        /// fetched.
        /// </summary>
        public bool fileExists;

        public mainForm()
        {
            InitializeComponent();
            WORKING_DIRECTORY = Directory.GetCurrentDirectory();
            // Read in the constructor, before mainForm_Load uses it for the launcher check.
            remoteAddress = readXML(WORKING_DIRECTORY + "/AutoUpdater.xml", "settings", "remoteAddress");
        }

        // This function reads a value from an attribute from an XML file

        public string readXML(string xmlName, string element, string attribName)
        {
            // Scans the whole document, so when several elements share the name, the attribute of
            // the last one wins; if none match, the empty string is returned. Example: two
            // settings elements with version 3 and then 4 yield "4".
            XmlReader reader = XmlReader.Create(xmlName);
            string value = "";
            try
            {
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element && reader.Name == element)
                    {
                        if (reader.HasAttributes)
                        {
                            value = reader.GetAttribute(attribName);
                        }
                        else
                        {
                            // A matching element with no attributes at all aborts the read instead
                            // of being skipped.
                            throw new Exception("Error - Element has no attributes");
                        }
                    }
                }
            }
            finally
            {
                // Closes the file even when the exception above is thrown.
                reader.Close();
            }
            return value;
        }

        // Starts the download
        public void bDownload_Click(object sender, EventArgs e)
        {
            tStatusText.Text = "Preparing update...";

            // Starts the download cycle
            if (!multiUpdate)
            {
                // Single update: only the list for newVersion is fetched, into update.xml in the
                // game folder.
                myClient.DownloadFile(remoteAddress + "/version/" + newVersion + ".xml", WORKING_DIRECTORY + "/update.xml");
                XmlReader reader = XmlReader.Create(WORKING_DIRECTORY + "/update.xml");
                try
                {
                    while (reader.Read())
                    {
                        // Each file element adds one entry: name is the file name, and path is its
                        // folder relative to the game root, which may be empty.
                        if (reader.NodeType == XmlNodeType.Element && reader.Name == "file")
                        {
                            if (reader.HasAttributes)
                            {
                                string fileName = reader.GetAttribute("name");
                                string filePath = reader.GetAttribute("path");
                                downloadList.Add(new downloadFile(fileName, filePath));
                            }
                            else
                            {
                                throw new Exception("Error - Element has no attributes");
                            }
                        }
                    }
                }
                finally
                {
                    reader.Close();
                }
            }
            else
            {
                // Walks every version after the installed one up to the newest, inclusive. With 3
                // installed and 6 newest, it fetches the lists for 4, 5 and 6 in that order, so
                // later versions' files are downloaded after earlier ones. If the newest is below
                // the installed one, the loop runs no times and the list stays empty.
                for (int i = currentVersion + 1; i <= newVersion; i++)
                {
                    try
                    {
                        // Each pass overwrites update.xml with that version's list before it is
                        // parsed.
                        myClient.DownloadFile(remoteAddress + "/version/" + i + ".xml", WORKING_DIRECTORY + "/update.xml");
                        fileExists = true;
                    }
                    catch (WebException ex)
                    {
                        // A missing version is skipped; any other failure, or no answer at all, stops the update
                        if ((ex.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.NotFound)
                        {
                            fileExists = false;
                        }
                        else
                        {
                            throw;
                        }
                    }
                    if (fileExists)
                    {
                        XmlReader reader = XmlReader.Create(WORKING_DIRECTORY + "/update.xml");
                        try
                        {
                            while (reader.Read())
                            {
                                if (reader.NodeType == XmlNodeType.Element && reader.Name == "file")
                                {
                                    if (reader.HasAttributes)
                                    {
                                        string fileName = reader.GetAttribute("name");
                                        string filePath = reader.GetAttribute("path");
                                        downloadList.Add(new downloadFile(fileName, filePath));
                                    }
                                    else
                                    {
                                        throw new Exception("Error - Element has no attributes");
                                    }
                                }
                            }
                        }
                        finally
                        {
                            reader.Close();
                        }
                    }
                    
                }
            }
            // Removes the temporary list once all versions are read; File.Delete does not throw
            // when the file is absent, as happens after every version was skipped.
            File.Delete(WORKING_DIRECTORY + "/update.xml");

            tStatusText.Text = "Downloading updates...";
            // Hidden so a second click cannot append the lists again while downloads run.
            bDownload.Hide();
            // Starts the next download in list
            nextDownload();
        }

        /// <summary>
        /// Downloads downloadList[curFile] asynchronously or, once curFile reaches the list's
        /// count, switches the window to its finished state. It is called first from
        /// bDownload_Click and then from Completed after each successful file, so downloads run
        /// strictly one after another. An empty list goes straight to the finished state, reporting
        /// zero files.
        /// </summary>
        public void nextDownload()
        {
            // Downloads the current file in list of updates

            // If the current file is the last file, hide progressbars and display options to launch client
            if (curFile == downloadList.Count)
            {
                tProgress.Hide();
                tProgressBar.Hide();
                tFileName.Hide(); 
                pbProgress.Hide();
                tFileName.Hide();
                tFileByteProgress.Hide();
                bDownload.Hide();
                groupBox1.Hide();
                b800.Show();
                b1024.Show();
                b1280.Show();

                // Shows newVersion as the version now in place.
                tVersionText.Text = "Version: " + newVersion;
                // At this point curFile equals the number of files downloaded.
                tStatusText.Text = "Done updating! " + curFile + " Files updated!";
                MessageBox.Show("Finished all " + curFile + " updates!");
                // Opens changelog.txt
                Process.Start("notepad.exe", WORKING_DIRECTORY + "/changelog.txt");
            }
            else
            {
                // Hide the launch client buttons, and display the progressbar, etc..
                b800.Hide();
                b1024.Hide();
                b1280.Hide();
                tProgress.Show();
                tProgressBar.Show();
                tFileName.Show();
                pbProgress.Show();
                tFileName.Show();
                tFileByteProgress.Show();
                tFileByteProgress.Text = "Bytes downloaded / filesize \n 0 / 0";
                groupBox1.Show();

                // Downloads the next file in downloadList
                downloadFile newDownload = downloadList.ElementAt(curFile);
                string fileName = newDownload.NAME;
                string filePath = newDownload.PATH;

                // Set the text of tFileName
                tFileName.Text = "File: " + fileName;

                // The remote URL is remoteAddress/game/path/name; an empty path yields a double
                // slash before the name.
                Uri download = new Uri(remoteAddress + "/game/" + filePath + "/" + fileName);
                // Throws before anything is written if the listed path leaves the game folder.
                string localFile = resolveGamePath(filePath, fileName);
                // Files with an empty path land directly in the game folder, which already exists,
                // so only files with a folder need it created.
                if (newDownload.PATH != "")
                {
                    string localFolder = Path.GetDirectoryName(localFile);
                    if (!Directory.Exists(localFolder))
                        Directory.CreateDirectory(localFolder);
                }

                // Starts the timer for statistics
                tTimer.Start();

                // Downloads the file async
                myClient.DownloadFileAsync(download, localFile);
            }
        }

        // Resolves the local target of a listed file and makes sure it lies within the game folder
        private string resolveGamePath(string filePath, string fileName)
        {
            // The trailing separator keeps a sibling folder from passing the prefix check: for a
            // game folder C:\Game the base is C:\Game\, so C:\GameOld\x.dat is rejected.
            string baseDir = Path.GetFullPath(WORKING_DIRECTORY).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // GetFullPath resolves .. segments. Path data with name a.dat gives C:\Game\data\a.dat
            // and passes, while path ..\other gives C:\other\a.dat and fails.
            string target = Path.GetFullPath(WORKING_DIRECTORY + "/" + filePath + "/" + fileName);
            // Compared without regard to case, because Windows paths are case-insensitive.
            if (!target.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
            {
                throw new Exception("Error - File path lies outside the game folder");
            }
            return target;
        }

        // When the progress of the download changes, update the statistics
        public void ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // ProgressPercentage runs from 0 to 100, matching the progress bar's default range.
            pbProgress.Value = e.ProgressPercentage;
            tProgressBar.Text = e.ProgressPercentage + " %";
            string speed = (((e.BytesReceived / 1024d) / (msPassed / 1000)).ToString());
            tFileByteProgress.Text = "Bytes downloaded / filesize \n "+e.BytesReceived + " / " + e.TotalBytesToReceive;
            // curFile is the zero-based index of the file in progress, so the first of three files
            // shows 0 / 3.
            tProgress.Text = "File progress: " + curFile + " / " + downloadList.Count.ToString();
        }

        // When the file is downloaded, go to the next file in downloadlist
        public void Completed(object sender, AsyncCompletedEventArgs e)
        {
            // Advanced before the error check, so a failed file has already moved curFile on.
            curFile++;
            // Resets the counters so the next file's statistics start from zero.
            secondsPassed = 0;
            msPassed = 0;
            // Stops the timer
            tTimer.Stop(); 
            // A file that failed or was cancelled stops the update instead of counting as updated
            if (e.Error != null || e.Cancelled)
            {
                // The chain stops here: nextDownload is not called, so the remaining files are not
                // fetched and the launch buttons stay hidden.
                tStatusText.Text = "Error - File could not be downloaded";
                return;
            }
            // Starting the next download from the completion handler is what chains the files in
            // order.
            nextDownload();
        }

        // Counts timer ticks
        private void tTimer_Tick(object sender, EventArgs e)
        {
            // Adds one per tick of tTimer, whose interval is left at the Windows Forms default, so
            // the value counts ticks rather than milliseconds.
            msPassed++;
        }

        // Launch the 800x600 client.. ?
        private void b800_Click(object sender, EventArgs e)
        {
            // Starts the 800x600 client executable from the game folder, then closes the launcher.
            string filename = WORKING_DIRECTORY + "/DarkorbitRemix_800x600.exe";
            Process.Start(filename);
            Application.Exit();

        }

        // Launch the 1024x768 client.. ?
        private void b1024_Click(object sender, EventArgs e)
        {
            // Starts the 1024x768 client executable, then closes the launcher.
            string filename = WORKING_DIRECTORY + "/DarkorbitRemix_1024x768.exe";
            Process.Start(filename);
            Application.Exit();
        }

        private void pbProgress_Click(object sender, EventArgs e)
        {

        }

        private void mainForm_Load(object sender, EventArgs e)
        {
            // Deletes AutoUpdater.old, the previous version of the autoupdater launcher
            if (File.Exists(WORKING_DIRECTORY + "/AutoUpdater.old"))
            {
                // Removes the executable left by a previous self-update, which renamed the running
                // launcher to AutoUpdater.old.
                File.Delete(WORKING_DIRECTORY + "/AutoUpdater.old");
            }

            tHeadText.Text = "Auto Updater - Beta";

            // This checks the user's autoupdater version with the newest one, and then updates autoupdater
            WebClient myClient = new WebClient();
            // Uses the version attribute of the local settings; int.Parse throws if it is missing
            // or not a number.
            int launcherVersion = int.Parse(readXML(WORKING_DIRECTORY + "/AutoUpdater.xml", "settings", "version"));
            myClient.DownloadFile(remoteAddress + "/Launcher/newVersion.xml", WORKING_DIRECTORY + "/newLauncher.xml");
            int newLauncherVersion = int.Parse(readXML(WORKING_DIRECTORY + "/newLauncher.xml", "settings", "newestVersion"));
            // Any difference, higher or lower, offers the update.
            if (launcherVersion != newLauncherVersion)
            {
                DialogResult mb = MessageBox.Show("There is a launcher update available, do you want to download it?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (mb == DialogResult.Yes)
                {
                    // Renames the running executable out of the way so the new one can be saved
                    // under the original name; the next start deletes the .old file.
                    File.Move(WORKING_DIRECTORY + "/AutoUpdater.exe", WORKING_DIRECTORY + "/AutoUpdater.old");
                    // The settings file is replaced too, so the new launcher starts with the
                    // server's settings, including remoteAddress.
                    File.Delete(WORKING_DIRECTORY + "/AutoUpdater.xml");
                    myClient.DownloadFile(remoteAddress + "/Launcher/AutoUpdater.xml", WORKING_DIRECTORY + "/AutoUpdater.xml");
                    myClient.DownloadFile(remoteAddress + "/Launcher/AutoUpdater.exe", WORKING_DIRECTORY + "/AutoUpdater.exe");
                    File.Delete(WORKING_DIRECTORY + "/newLauncher.xml");
                    // Starts the new launcher and then exits this one.
                    Process.Start(WORKING_DIRECTORY + "/AutoUpdater.exe");
                    Application.Exit();
                }
                
            }
            // Removes the fetched launcher version file when no update was taken.
            File.Delete(WORKING_DIRECTORY + "/newLauncher.xml");
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Forces the progress bar to repaint on each tick.
            pbProgress.Update();
        }

        private void bCheckUpdate_Click(object sender, EventArgs e)
        {
            
            // Hidden so the check runs only once per window.
            bCheckUpdate.Hide();
            // Creates a new webclient, and sets two delegates that gets called on ProgressChanged and Completed;
            myClient = new WebClient();
            // A WebClient created on the UI thread raises Completed and ProgressChanged there, so
            // these handlers can update controls directly.
            myClient.DownloadFileCompleted += new AsyncCompletedEventHandler(Completed);
            myClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(ProgressChanged);
            // Index of the file
            curFile = 0;

            // Reads the contents of version.xml to determine the version, and display it
            currentVersion = 0;
            newVersion = 0;

            tStatusText.Text = "Checking current version...";
            tStatusText.Show();
            // Local version from the game element of version.xml; int.Parse throws if it is
            // missing or not a number.
            currentVersion = int.Parse(readXML(WORKING_DIRECTORY + "/version.xml", "game", "version"));
            tVersionText.Text = "Current version: " + currentVersion.ToString();
            tVersionText.Show();
            tStatusText.Text = "Checking for updates...";

            // Downloads currentVersion.xml, to see if there's a new update available
            myClient.DownloadFile(remoteAddress+"/version/currentVersion.xml", WORKING_DIRECTORY + "/newVersion.xml");
            // Newest version from the server's list; the temporary copy is deleted right after it
            // is read.
            newVersion = int.Parse(readXML(WORKING_DIRECTORY + "/newVersion.xml", "game", "version"));
            File.Delete(WORKING_DIRECTORY + "/newVersion.xml");

            // If the newest update is the same as the last one
            if (newVersion == currentVersion)
            {
                tStatusText.Text = "Game is up-to-date!";
            }
            // If there's only a single updatte available
            else if (newVersion - currentVersion == 1)
            {
                // Exactly one step ahead means only newVersion's file list is needed.
                tStatusText.Text = "An update is available!";
                multiUpdate = false;
                bDownload.Show();
            }
            // There's multiple updates available
            else
            {
                tStatusText.Text = "Multiple updates available!";
                // Any other difference, including a remote version below the local one, takes the
                // multi-version route.
                multiUpdate = true;
                bDownload.Show();
            }
        }

        private void b1280_Click(object sender, EventArgs e)
        {
            // Starts the 1280x720 client executable, then closes the launcher.
            string filename = WORKING_DIRECTORY + "/DarkorbitRemix_1280x720.exe";
            Process.Start(filename);
            Application.Exit();
        }
    }
}
