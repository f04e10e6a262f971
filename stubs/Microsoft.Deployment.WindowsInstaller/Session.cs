// Stand-in for Microsoft.Deployment.WindowsInstaller, the managed interface of Windows Installer, which
// works only against msi.dll inside a running Windows install: the members the custom actions use, and
// the indexer's setter that the host's part needs.
using System;
using System.Collections.Generic;

namespace Microsoft.Deployment.WindowsInstaller
{
    public enum ActionResult
    {
        Success,
        Failure
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CustomActionAttribute : Attribute
    {
    }

    public class Session
    {
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>();

        // A property never set reads as "", as Windows Installer answers.
        public string this[string property]
        {
            get
            {
                string value;
                return properties.TryGetValue(property, out value) ? value : "";
            }
            set
            {
                properties[property] = value;
            }
        }

        public void Log(string msg)
        {
            // Console here; Windows Installer writes these to its log.
            Console.WriteLine(msg);
        }
    }
}
