/*
 * Runs a startup sequence on a background worker while the form shows progress. The worker creates
 * the home folder, downloads and parses Bootstrap.xml into entries, and then handles each entry by
 * name. For each one it compares the local file's checksum, re-downloads on a mismatch and
 * verifies the result. A launcher update hands off to a separate updater and exits. Afterwards it
 * unpacks the JRE if needed and starts the client jar with javaw. The worker writes a shared
 * static stage number, and a UI timer polls it to update the label and progress bar.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Xml;
using System.IO.Compression;

namespace Launcher
{
    public partial class Main : Form
    {
        /// <summary>
        /// Every path below lives under this folder in local application data, and worker_DoWork
        /// creates it before any download.
        /// </summary>
        public static string homePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\JalledexLite";
        private static string bootstrapUri = Properties.Settings.Default.BootstrapUri;
        private static string bootstrapPath = homePath + "\\Bootstrap.xml";
        private static string updaterPath = homePath + "\\Updtr.exe";
        private static string jrePath = homePath + "\\jre";
        private static string zipPath = homePath + "\\jre.zip";
        private static string javawPath = homePath + "\\jre\\bin\\javaw.exe";
        private static string clientPath = homePath + "\\Client.jar";
        /// <summary>
        /// readBootstrap fills this in document order and worker_DoWork then walks it. Entries are
        /// only ever appended.
        /// </summary>
        private List<Bootstrap> bootstraps = new List<Bootstrap>();
       private static string quote = "\"";
        //status stages
        private static int stage = 0;

        public Main()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets stage 1 and then blocks until the download of bootstrapUri into bootstrapPath
        /// finishes, because downloadFile waits for completion.
        /// </summary>
        private static void getBootstrap()
        {
            stage = 1;
            Networking net = new Networking();
            net.downloadFile(bootstrapUri, bootstrapPath);
        }

        /// <summary>
        /// Always downloads and reads bootstrapPath. It returns false when the file is absent after
        /// the download or when parsing throws, and true otherwise, even if the document holds no
        /// object elements.
        /// </summary>
        private bool readBootstrap(string path)
        {
            getBootstrap();
            if (!File.Exists(bootstrapPath))
            {
                return false;
            }

            try
            {

                using (XmlReader reader = XmlReader.Create(bootstrapPath))
                {
                    // Parse the file and read each of the objects.
                    while (reader.ReadToFollowing("object"))
                    {
                        if (reader.IsStartElement())
                        {
                            Bootstrap bs = new Bootstrap();

                            // Children are read forward in the order name, path, checksum. Each
                            // ReadElementContentAsString also moves the reader past the element it
                            // has just read.
                            reader.ReadToFollowing("name");
                            bs.Name = reader.ReadElementContentAsString();
                            reader.ReadToFollowing("path");
                            bs.Path = reader.ReadElementContentAsString();
                            reader.ReadToFollowing("checksum");
                            bs.Checksum = reader.ReadElementContentAsString();
                            bootstraps.Add(bs);
                        }
                    }
                    reader.Close();
                }

                 // The XML is removed after parsing so the next run fetches a fresh copy. A failed
                 // delete is ignored, and the method still returns true.
                 try
                {
                    if (File.Exists(bootstrapPath))
                    {
                        File.Delete(bootstrapPath);

                    }

                }catch
                {
                    //failed to delete or not found
                }


                return true;
            }catch(Exception e)
            {
                Console.WriteLine(e.Message);
                return false;
            }
           
        }

        /// <summary>
        /// Extracts into homePath, not jrePath, so javawPath only resolves if the archive's entries
        /// start with a jre folder. Nothing happens when there is no zip or the jre folder already
        /// exists.
        /// </summary>
        private static void Unzip()
        {
            if (File.Exists(zipPath))
            {
                stage = 9;
                if (!Directory.Exists(jrePath))
                {
                    ZipFile.ExtractToDirectory(zipPath, homePath);
                }
            }
            
        }
        /// <summary>
        /// Compares hashes ignoring case. On any mismatch, or when no hash could be computed, it
        /// deletes the file so a bad download does not stay on disk, and returns false.
        /// </summary>
        private static bool verifyDownload(string path, string expected)
        {
            string actual = Checksum.SHA256CheckSum(path);
            if (!actual.Equals(string.Empty) && string.Equals(actual, expected, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            try
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch
            {
                Console.WriteLine("Failed to remove " + path);
            }
            return false;
        }

        /// <summary>
        /// Sets stage 4 only when a file is actually there to delete. Delete failures are logged
        /// and otherwise ignored.
        /// </summary>
        private static void clearCache(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    //update stage
                    stage = 4;
                    //delete
                    File.Delete(path);
                }
              
            }catch
            {
                Console.WriteLine("Failed to clear catch");
            }
        }

        /// <summary>
        /// The client path is wrapped in quotes so a home path with spaces reaches javaw as one
        /// argument. Whether or not javaw exists, it sets stage 10 and ends the whole process after
        /// three seconds, which also closes the form.
        /// </summary>
        private static void startClient()
        {
            if (File.Exists(javawPath))
            {
                Process.Start(javawPath, "-jar " + quote + clientPath + quote);

            }else
            {
                Console.WriteLine("JRE Doesn't Exist!");

            }

            stage = 10;

            // closing in 3 seconds
            Thread.Sleep(3000);
            Environment.Exit(0);


        }

        /// <summary>
        /// The work runs off the UI thread so the form can paint, and stageTimer reports progress
        /// from the shared stage value.
        /// </summary>
        private void Main_Load(object sender, EventArgs e)
        {
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the UI thread. Stages with no case here, such as 2, 3 and 6, leave the previous
        /// label text in place.
        /// </summary>
        private void stageTimer_Tick(object sender, EventArgs e)
        {
            if (stage > 0)
            {
                switch (stage)
                {
                    case 1:
                        stageLbl.Text = "Fetching bootstrap.xml";
                        break;
                    case 4:
                        stageLbl.Text = "Clearing cache";
                        break;
                    case 5:
                        stageLbl.Text = "Downloading client";
                        break;
                    case 7:
                        stageLbl.Text = "Updating launcher";
                        break;
                    case 8:
                        stageLbl.Text = "Downloading JRE";
                        break;
                    case 9:
                        stageLbl.Text = "Unpacking JRE";
                        break;
                    case 10:
                        stageLbl.Text = "Starting client";
                        break;
                }

                // The designer does not set Maximum, so it keeps the ProgressBar default of 100.
                // That gives a step of 100/10 = 10: stage 4 shows 40 and stage 10 shows 100. The
                // clamp keeps Value from exceeding Maximum.
                int value = (stage * (statusBar.Maximum / 10));
                if (value > statusBar.Maximum)
                {
                    value = statusBar.Maximum;
                    statusBar.Value = value;
                }
                else
                {
                    statusBar.Value = value;
                }

                // The bar reaches Maximum only at stage 10. The timer then stops, so "Starting
                // client" stays shown until the process exits.
                if (statusBar.Value.Equals(statusBar.Maximum))
                {
                    stageTimer.Stop();
                }
            }

            
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (!Directory.Exists(homePath))
            {
                Directory.CreateDirectory(homePath);
            }

            // Without bootstrap data nothing can be checked, so the process ends right after the
            // message box.
            if (!readBootstrap(bootstrapPath))
            {
                MessageBox.Show("Failed to fetch bootstrap data.");
                Environment.Exit(0);
            }

            // file download stuff
            Networking net = new Networking();

            if (bootstraps.Count > 0)
            {
                
                
                // Entries are handled in the order they appear in the bootstrap file. Names other
                // than client, launcher and jre fall through the switch and are ignored.
                foreach (Bootstrap b in bootstraps)
                {

                    switch (b.Name)
                    {
                        case "client":
                            string clientChecksum = Checksum.SHA256CheckSum(clientPath);
                            
                            //checks if client exists and if checksum is correct
                            //if it's not correct then it deletes & re-downloads
                            if (!clientChecksum.Equals(string.Empty) && clientChecksum.Equals(b.Checksum))
                            {
                                continue;
                            }
                            //deletes client
                            clearCache(clientPath);
                            //update stage
                            stage = 5;
                            //downloads 
                            net.downloadFile(b.Path, clientPath);
                            // A mismatched download has already been deleted by verifyDownload, so
                            // the later File.Exists(clientPath) check skips the launch.
                            if (!verifyDownload(clientPath, b.Checksum))
                            {
                                Console.WriteLine("Client checksum mismatch.");
                            }
                            break;
                        case "launcher":
                        
                            // Hashes the running executable itself. A mismatch with the entry
                            // means a different launcher build is published.
                            string launcherChecksum = Checksum.SHA256CheckSum(Application.ExecutablePath);
                            
                            //same for the launcher
                            if (!launcherChecksum.Equals(string.Empty) && launcherChecksum.Equals(b.Checksum))
                            {
                                continue;
                            }
                            //update stage
                            stage = 7;
                            //Delete possible cachings
                            clearCache(updaterPath);
                            //downloads but replaces currently to updater
                            net.downloadFile(b.Path, updaterPath);
                            // start updater process
                            if (File.Exists(updaterPath) && verifyDownload(updaterPath, b.Checksum))
                            {
                                // The running executable is locked, so the new build goes to
                                // updaterPath and is started with -update, this executable and its
                                // process name. This process then exits to release its file.
                                Process.Start(updaterPath, "-update " + quote + Application.ExecutablePath + quote + " " + Process.GetCurrentProcess().ProcessName);
                                // close current process
                                Environment.Exit(0);
                            }
                            // Reached only when the updater file is missing or fails verification.
                            // The current build then carries on with the remaining entries.
                            break;
                        case "jre":
                            string zipChecksum = Checksum.SHA256CheckSum(zipPath);
                                
                            // Only the cached zip is checked. Unzip skips extraction when jrePath
                            // already exists, so a newly downloaded zip only takes effect where no
                            // jre folder is present.
                            if (zipChecksum.Equals(string.Empty) || !zipChecksum.Equals(b.Checksum))
                            {
                                //Delete possible cachings
                                clearCache(zipPath);

                                //update stage
                                stage = 8;
                                net.downloadFile(b.Path, zipPath);
                                // A mismatched zip is deleted, so unless a jre folder already
                                // exists, the code below takes the "JRE does not exist" branch.
                                if (!verifyDownload(zipPath, b.Checksum))
                                {
                                    Console.WriteLine("JRE checksum mismatch.");
                                }
                            }
                            break;
                    }
                }
            }
               
            // extracts jre if it exists
            if (!Directory.Exists(jrePath) && File.Exists(zipPath))
            {
                
                Console.WriteLine("Unpacking jre...");
                Unzip();
            }else if (!Directory.Exists(jrePath) && !File.Exists(zipPath))
            {
                // With neither an extracted JRE nor a zip there is nothing to run the client with,
                // so the process ends.
                MessageBox.Show("Error JRE does not exist.");
                Environment.Exit(0);
            }
            // runs the client
            if (Directory.Exists(jrePath) && File.Exists(clientPath))
            {
                startClient();
            }
            
        }
    }
}
