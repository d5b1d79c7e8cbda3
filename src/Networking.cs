/*
 * Extends WebClient with a per-request timeout and turns the asynchronous file download into a
 * blocking call. downloadFile resets a wait handle, starts DownloadFileAsync and blocks until the
 * completion handler sets the flag and the handle. That handler runs on success, error and
 * cancellation alike, so a return does not mean the file arrived. Callers check the result by
 * File.Exists or checksum.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Net;
using System.Net.Sockets;
using System.Threading;
namespace Launcher
{
    class Networking : WebClient
    {
        /// <summary>
        /// Static, so it is shared by every Networking instance rather than held per client.
        /// </summary>
        public static bool isCompleted;
        // Time in milliseconds

        private int timeout;
        private EventWaitHandle asyncWait = new ManualResetEvent(false);
        /// <summary>
        /// Chains to the int constructor with 60000 ms, then sets TLS 1.2 process-wide through
        /// ServicePointManager, which affects every later request in the process.
        /// </summary>
        public Networking() : this(60000)
        {
            // nullifier to authenticate uri 
            // if not set then downloader will throw an error
            ServicePointManager.Expect100Continue = true;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }

        public int Timeout
        {
            get
            {
                return timeout;
            }
            set
            {
                timeout = value;
            }
        }
        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            // Applies the configured milliseconds to each request this client creates.
            request.Timeout = timeout;
            return request;
        }

        private void Networking_ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            Console.WriteLine("{0} / {1} bytes. {2} % completed", e.BytesReceived, e.TotalBytesToReceive, e.ProgressPercentage);
        }

        private void Networking_DownloadCompleted(object sender, AsyncCompletedEventArgs e)
        {
            Console.WriteLine("Download completed.");
            isCompleted = true;
            asyncWait.Set();
        }

        public Networking(int timeout = 60000)
        {
            //1 minute initial timeout if not set otherwise
            this.timeout = timeout;
            DownloadProgressChanged += new DownloadProgressChangedEventHandler(Networking_ProgressChanged);
            DownloadFileCompleted += new AsyncCompletedEventHandler(Networking_DownloadCompleted);

        }

        public string downloadString(string url)
        {
            return DownloadString(url);
        }

        public void downloadFile(string url, string path)
        {
            // force complete download
            asyncWait.Reset();

            isCompleted = false;
            DownloadFileAsync(new Uri(url), path);
            // Blocks the calling thread until Networking_DownloadCompleted calls Set, which means
            // the download ended but not that it succeeded.
            asyncWait.WaitOne();

            // stop continue if not completed
            while (!isCompleted) { Console.WriteLine("Waiting for download to complete.."); }

        }

        /// <summary>
        /// Reads the whole response into memory as a string, then writes it to path, replacing any
        /// existing file.
        /// </summary>
        public void downloadTextFile(string url, string path)
        {
            string text = this.downloadString(url);
            using (System.IO.StreamWriter file = new StreamWriter(path))
            {
                file.Write(text);
                file.Flush();
                file.Close();
            }
        }
    }
}
