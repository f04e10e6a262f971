/*
 * Tests the printer custom actions by running them against a copied executable placed first on
 * PATH and checking the arguments it writes to its log, plus the Failure result when no installer
 * is found.
 */
using System;
using System.IO;
using Microsoft.Deployment.WindowsInstaller;
using UninstallGP;
using Xunit;

public class PrinterTests
{
    // Lays out a folder where Mono finds \Ralvira\InstallPDFPrinter.exe, puts it first on PATH while the action runs, and returns the installer's log.
    private static string Run(Func<Session, ActionResult> action)
    {
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        string stub = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InstallPDFPrinter.exe");
        Directory.CreateDirectory(Path.Combine(folder, "Ralvira"));
        File.Copy(stub, Path.Combine(folder, "Ralvira", "InstallPDFPrinter.exe"));
        // Where backslash is not a path separator, this second copy is a single file inside folder
        // whose name is the whole backslashed string.
        File.Copy(stub, Path.Combine(folder, "\\Ralvira\\InstallPDFPrinter.exe"));
        string path = Environment.GetEnvironmentVariable("PATH");
        Environment.SetEnvironmentVariable("PATH", folder + Path.PathSeparator + path);
        try
        {
            Session session = new Session();
            session["APPDIR"] = "C:\\GP\\";
            Assert.Equal(ActionResult.Success, action(session));
        }
        finally
        {
            // Restored even when the assertion throws, so later tests see the original PATH.
            Environment.SetEnvironmentVariable("PATH", path);
        }
        return File.ReadAllText(Path.Combine(folder, "Ralvira", "InstallPDFPrinter.log"));
    }

    [Fact]
    public void InstallPrinterStartsTheInstallerWithAppdir()
    {
        // APPDIR ends in a backslash, yet the expected argument has none.
        Assert.Equal("-p:C:\\GP\n", Run(CustomActions.InstallPrinter));
    }

    [Fact]
    public void UninstallPrinterStartsTheInstallerToUninstall()
    {
        Assert.Equal("-u -p:C:\\GP\n", Run(CustomActions.UninstallPrinter));
    }

    [Fact]
    public void FailsWhenTheInstallerIsNotFound()
    {
        // Without Run's PATH change, the action is expected to find no installer and report
        // Failure.
        Session session = new Session();
        session["APPDIR"] = "C:\\GP";
        Assert.Equal(ActionResult.Failure, CustomActions.InstallPrinter(session));
    }
}
