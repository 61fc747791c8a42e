using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace TFTPServer.GUI.Utility
{
    public static class ToolLauncher
    {
        /// <summary>
        /// Starts the toolset tool when it is installed beside this program, else opens its product page.
        /// </summary>
        public static void LaunchTool(string exeName, string productUrl)
        {
            // Looks next to the running assembly, not in the current directory or on PATH.
            string toolPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), exeName);
            if (File.Exists(toolPath))
                Process.Start(toolPath);
            else
                ValteMex.BrowserLib.Browser.Current.Browse(productUrl);
        }
    }
}
