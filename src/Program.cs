/*
 * Acts as the program's entry point. With no update arguments it runs the Main form. In update
 * mode, which Main starts with "-update", the old executable path and a process name, it kills
 * processes by that name. It then deletes the old executable, copies itself over it and starts the
 * copy. Any failure in that sequence shows a message and exits with code 1.
 */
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
            // Every process with this name is killed, not just the caller. Waiting for each exit
            // lets the file lock go before the delete that follows.
            foreach(Process pr in Process.GetProcessesByName(taskname))
            {
                pr.Kill();
                pr.WaitForExit();
            }
        }

        [STAThread]
        static void Main(string[] args)
        {
            bool updating = false;
            string fileToUpdate = string.Empty;
            string processToEnd= string.Empty;
            // Update mode needs three arguments: args[0] must be -update, args[1] the file to
            // replace and args[2] the process to end.
            if (args.Length > 2)
            {
                try
                {
                    // Only an exact, case-sensitive "-update" selects update mode. Any other first
                    // argument runs the form normally.
                    if (args[0].Equals("-update"))
                    {
                        fileToUpdate = args[1];
                        processToEnd = args[2];
                        updating = true;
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
                        EndTask(processToEnd);
                        File.Delete(fileToUpdate);
                        // ExecutablePath here is the updater's own file, so the downloaded build
                        // replaces the old launcher. It is then started without arguments and
                        // takes the form path.
                        File.Copy(Application.ExecutablePath, fileToUpdate);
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
