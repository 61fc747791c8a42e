using System;
using ValteMex.Logging;
using Microsoft.Win32;
using System.IO;

namespace ValteMex.BrowserLib
{
    public static class Help
    {
        private const string TOOLSET_REGISTRY_KEY = "Software\\Valtemex.Net\\Toolset";
        private const string HELP_LOCATION_KEY = "HelpDirectory";
        private static readonly Log logger = new Log();

        private static string GetHelpTopicURL(string context, string topic)
        {
            string url;
            string helplocation = string.Empty;
                        
            RegistryKey install = Registry.CurrentUser.OpenSubKey(TOOLSET_REGISTRY_KEY);
            if (install != null)
            {
                helplocation = (string)install.GetValue(HELP_LOCATION_KEY, String.Empty);
                install.Close();
            }

            // A missing key and a missing or empty value both end here, so the folder beside the
            // executable is used.
            if (helplocation == string.Empty)
            {
                // Using the application directory
                string helpDir = Path.Combine(DirectoryHelper.ExeLocation, "Help\\default.htm?context=");
                url = "file://" + helpDir + context + "&topic=" + topic;
            }
            else
            {
                // Using Registry
                string helpDir = Path.Combine(helplocation, "default.htm?context=");
                url = "file://" + helpDir + context + "&topic=" + topic;
            }

            return url;
        }

        /// <summary>
        /// Always uses the ToolsetDoc context; an exception from Browse is logged with its message
        /// and stack trace and not rethrown.
        /// </summary>
        public static void DisplayTopic(string topic)
        {
            string url = GetHelpTopicURL("ToolsetDoc", topic);
            try
            {
                Browser.Current.Browse(url);
            }
            catch (Exception ex)
            {
                logger.Error("Unable to launch Help:  " + ex.Message);
                logger.Error(ex.StackTrace);
            }
        }
        
        /// <summary>
        /// Returns the default browser's ".exe" path as registered on the system,
        /// or an empty string if it can not be read
        /// </summary>
        public static string GetDefaultWebBrowser()
        {
            return Browser.Current.GetDefaultBrowser();
        }
    }
}
