using System;
using Microsoft.Deployment.WindowsInstaller;
using UninstallGP;

namespace Example
{
    // Plays Windows Installer's part: Example.exe ACTION APPDIR calls the custom action ACTION.
    public class Program
    {
        public static int Main(string[] args)
        {
            Session session = new Session();
            // Fewer than two arguments throws here, before any action runs.
            session["APPDIR"] = args[1];
            ActionResult result = (ActionResult)typeof(CustomActions).GetMethod(args[0]).Invoke(null, new object[] { session });
            Console.WriteLine(result);
            // Exit code 0 only for Success.
            return result == ActionResult.Success ? 0 : 1;
        }
    }
}
