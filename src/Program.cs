using System;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace Launcher
{
    static class Program
    {
        /// <summary>
        /// Self updater change current renamed to current
        /// this works because currently renamed executable is not locked
        /// </summary>
        private static void EndTask(string taskname)
        {
            // ProcessName has no .exe extension. Every process with that name is killed, not just
            // one.
            foreach(Process pr in Process.GetProcesses().Where(pr => pr.ProcessName == taskname))
            {
                pr.Kill();
            }
        }

        [STAThread]
        static void Main(string[] args)
        {
            bool updating = false;
            string fileToUpdate = string.Empty;
            string processToEnd= string.Empty;
            // Update mode needs at least four arguments: args[1] must be -update, args[2] the file
            // to replace and args[3] the process to end.
            if (args.Length > 3)
            {
                try
                {
                    string arg = args[1];
                    if (arg.Equals("-update"))
                    {
                        fileToUpdate = args[2];
                        processToEnd = args[3];
                        
                    }
                }catch(Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }

            if (!updating) { 
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new Main());
            }
            else
            {
                try
                {
                    if (File.Exists(fileToUpdate))
                    {
                        // The old process must end before its file can be deleted and overwritten.
                        // The new copy is then started.
                        EndTask(processToEnd);
                        File.Delete(fileToUpdate);
                        File.Copy(Application.StartupPath, fileToUpdate);
                        Process.Start(fileToUpdate);
                    }
                }catch
                {
                    MessageBox.Show("Failed to update application.");
                    Environment.Exit(1);
                }
            }
        }
    }
}
