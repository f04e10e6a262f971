/*
 * Windows Installer custom actions that each read the APPDIR property from the installer session.
 * Uninstall writes two entries to the Application event log and deletes a PDF working folder and
 * several dictionary and log files under APPDIR. It also edits a set file to drop one module's
 * entries. InstallPrinter and UninstallPrinter start the same helper executable from a fixed
 * folder under the 32-bit Program Files directory, passing APPDIR; only the -u flag differs, and
 * each waits for the helper to exit.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.IO;

using Microsoft.Deployment.WindowsInstaller;

namespace UninstallGP
{
    public class CustomActions
    {
        [CustomAction]
        public static ActionResult Uninstall(Session session)
        {
            const string eventSource = "Ralvira Installer";
            const string eventSourceApp = "Application";

            // Create event source for testing
            if (!EventLog.SourceExists(eventSource))
            {
                // The source is registered under the Application log before the first WriteEntry
                // that uses it.
                EventLog.CreateEventSource(eventSource, eventSourceApp);
            }
            EventLog.WriteEntry(eventSource, "Uninstalling Ralvira", EventLogEntryType.Information);

            // Every path below is built from this value by plain string concatenation.
            String APPDIR = session["APPDIR"];

            // Create event source for testing
            if (!EventLog.SourceExists(eventSource))
            {
                EventLog.CreateEventSource(eventSource, eventSourceApp);
            }
            EventLog.WriteEntry(eventSource, APPDIR, EventLogEntryType.Information);

            session.Log("Begin Uninstall");

            // delete temporary directory (for unused file clean up)
            if (System.IO.Directory.Exists(APPDIR + "\\Fid_PDF"))
            {
                // Passing true deletes the folder with all of its contents; the Exists check skips
                // the call when there is no folder.
                System.IO.Directory.Delete(APPDIR + "\\Fid_PDF",true);
            }

            // delete files
            string filepath = APPDIR + "\\ralvira.dic";
            // Each file is deleted only if present, so a missing file is simply skipped.
            if (System.IO.File.Exists(filepath))
            {
                System.IO.File.Delete(filepath);
            }
            filepath = APPDIR + "\\rpts2703.dic";
            if (System.IO.File.Exists(filepath))
            {
                System.IO.File.Delete(filepath);
            }
            filepath = APPDIR + "\\frms2703.dic";
            if (System.IO.File.Exists(filepath))
            {
                System.IO.File.Delete(filepath);
            }
            filepath = APPDIR + "\\ralvira.log";
            if (System.IO.File.Exists(filepath))
            {
                System.IO.File.Delete(filepath);
            }
            filepath = APPDIR + "\\dynamics.set";
            if (System.IO.File.Exists(filepath))
            {
                // there is only on dynamics.set file sitting at the root as last uploaded
               string[] savedlines = File.ReadAllLines(filepath);
               //if einvoice is installed when uninstalling pdfcreator, remove the company and remove the module
               if (savedlines.Any(a => a.Contains("eInvoice and ePay")))
               {
                   // The first line holds a count that is lowered by one, so "3" becomes "2". A
                   // non-numeric first line makes int.Parse throw, and the exception leaves the
                   // method.
                   savedlines[0] = (int.Parse(savedlines[0]) - 1).ToString(); //expects a string
                   // Drops lines exactly equal to "2703" or the module name, and any line
                   // containing one of the three upper-case dictionary names. Contains is
                   // case-sensitive, so lower-case entries stay. The count at index 0 was set
                   // before filtering.
                   savedlines = savedlines.Where(a => a != "2703").Where(a => a != "eInvoice and ePay").Where(a => !(a).Contains("RALVIRA.DIC")) .Where(a => !(a).Contains("FRMS2703.DIC")).Where(a => !(a).Contains("RPTS2703.DIC")).ToArray();
                   // The file is rewritten only when the module line was found; otherwise it is
                   // left untouched.
                   System.IO.File.WriteAllLines(filepath, savedlines);
               }
            }
            // Any I/O exception above propagates instead of reaching this return.
            return ActionResult.Success;
        }
        
        [CustomAction]
        public static ActionResult InstallPrinter(Session session)
        {
            session.Log("Begin InstallPrinter");
            String INSTALLDIR = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86).TrimEnd('\\');
            String RootDriveFolder = INSTALLDIR + "\\" + "Ralvira";
            String EXE = RootDriveFolder + "\\" + "InstallPDFPrinter.exe";
            String APPDIR = session["APPDIR"];
            // With APPDIR "C:\App\" the argument becomes -p:"C:\App". Trimming the trailing
            // backslash keeps it from escaping the closing quote.
            String ARGS = " -p:\"" + APPDIR.TrimEnd('\\') + "\"";

            try
            {
                ProcessStartInfo si = new ProcessStartInfo()
                {
                    Arguments = ARGS,
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    FileName = EXE,
                    UseShellExecute = false
                };
                Process p = Process.Start(si);
                // The helper's exit code is not checked, so only an exception while starting or
                // waiting yields Failure.
                p.WaitForExit();

            }
            catch
            {
                return ActionResult.Failure;
            }

            return ActionResult.Success;
        }

        [CustomAction]
        public static ActionResult UninstallPrinter(Session session)
        {
            session.Log("Begin UninstallPrinter");
            String APPDIR = session["APPDIR"];
            String INSTALLDIR = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86).TrimEnd('\\');
            String RootDriveFolder = INSTALLDIR + "\\" + "Ralvira";
            String EXE = RootDriveFolder + "\\" + "InstallPDFPrinter.exe";

            // Same arguments as InstallPrinter with -u added in front.
            String ARGS = " -u -p:\"" + APPDIR.TrimEnd('\\') + "\"";

            try
            {
                ProcessStartInfo si = new ProcessStartInfo()
                {
                    Arguments = ARGS,
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    FileName = EXE,
                    UseShellExecute = false
                };
                Process p = Process.Start(si);
                p.WaitForExit();
            }
            catch 
            {
                // Any exception, such as a missing executable, is reported to the installer as
                // Failure.
                return ActionResult.Failure;
            }

            return ActionResult.Success;
        }




    }
}
