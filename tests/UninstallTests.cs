/*
 * Tests the Uninstall action against a scratch APPDIR holding a dynamics.set file. The add-on's
 * files, folder and product entry must go while other content stays, and its messages must reach
 * the event log. A file that lacks the product must come back unchanged.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Deployment.WindowsInstaller;
using UninstallGP;
using Xunit;

public class UninstallTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so both fields name fresh folders unique to that
    /// test.
    /// </summary>
    private readonly string appdir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "GP");
    private readonly string eventlog = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

    private ActionResult Uninstall(string dynamicsSet)
    {
        Directory.CreateDirectory(appdir);
        File.WriteAllText(appdir + "\\dynamics.set", dynamicsSet);
        // Points Mono's event log at the per-test folder before the action writes, so the entries
        // read back later come only from this run.
        Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + eventlog);
        Session session = new Session();
        session["APPDIR"] = appdir;
        return CustomActions.Uninstall(session);
    }

    [Fact]
    public void RemovesTheAddOnsFilesAndProduct()
    {
        Directory.CreateDirectory(appdir + "\\Fid_PDF");
        File.WriteAllText(Path.Combine(appdir + "\\Fid_PDF", "report.pdf"), "");
        string[] removed = { "ralvira.dic", "rpts2703.dic", "frms2703.dic", "ralvira.log" };
        foreach (string name in removed.Concat(new[] { "other.dic" }))
        {
            File.WriteAllText(appdir + "\\" + name, "");
        }

        // Trace: the count 3 drops to 2, the 2703 and eInvoice and ePay lines go, and the RALVIRA,
        // FRMS2703 and RPTS2703 dictionary lines go, leaving DYNAMICS.DIC and OTHER.DIC.
        Assert.Equal(ActionResult.Success, Uninstall("3\n0\nMicrosoft Dynamics GP\n2703\neInvoice and ePay\n258\nOther\nWindows\n"
            + ":C:GP/DYNAMICS.DIC\n:C:GP/RALVIRA.DIC\n:C:GP/FRMS2703.DIC\n:C:GP/RPTS2703.DIC\n:C:GP/OTHER.DIC\n"));

        Assert.False(Directory.Exists(appdir + "\\Fid_PDF"));
        Assert.All(removed, name => Assert.False(File.Exists(appdir + "\\" + name)));
        Assert.True(File.Exists(appdir + "\\other.dic"));
        Assert.Equal(new[] { "2", "0", "Microsoft Dynamics GP", "258", "Other", "Windows", ":C:GP/DYNAMICS.DIC", ":C:GP/OTHER.DIC" },
            File.ReadAllLines(appdir + "\\dynamics.set"));
        string[] entries = new EventLog("Application").Entries.Cast<EventLogEntry>()
            .Where(entry => entry.Source == "Ralvira Installer").Select(entry => entry.Message).ToArray();
        Assert.Contains("Uninstalling Ralvira", entries);
        Assert.Contains(appdir, entries);
    }

    [Fact]
    public void LeavesADynamicsSetWithoutTheProductAsItWas()
    {
        // CRLF endings and no 2703 entry; the exact text must survive.
        string dynamicsSet = "1\r\n0\r\nMicrosoft Dynamics GP\r\nWindows\r\n:C:GP/DYNAMICS.DIC\r\n";

        Assert.Equal(ActionResult.Success, Uninstall(dynamicsSet));

        Assert.Equal(dynamicsSet, File.ReadAllText(appdir + "\\dynamics.set"));
    }
}
