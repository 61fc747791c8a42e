/*
 * Opens a URL in the system's default web browser and exposes this to COM through IBrowser. Browse
 * asks GetDefaultBrowser for the executable path read from the registry, then picks a launch route
 * by its file name: iexplore.exe goes through a WebBrowser control that opens a new window,
 * firefox.exe gets a -new-window argument, and any other path is started with the quoted URL as
 * its argument. Each failure falls back to the generic Open, and the last fallback starts the URL
 * through the shell with no browser path. Current hands out one shared instance, created on first
 * use.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;

namespace ValteMex.BrowserLib
{
    [Guid("DCE80E9A-6687-4bf1-A8A7-116139FBE79E"),
    ClassInterface(ClassInterfaceType.None),
    ProgId("ValteMex.Browser")]
    public class Browser : IBrowser
    {
        /// <summary>
        /// Lowercase, because Browse lowercases the file name before comparing against these.
        /// </summary>
        public const string IE_EXE = "iexplore.exe";
        public const string FF_EXE = "firefox.exe";

        /// <summary>
        /// Stays null until Current is first read.
        /// </summary>
        private static IBrowser __instance;

        public static IBrowser Current
        {
            get
            {
                if (__instance == null)
                {
                    __instance = new Browser();
                }
                return __instance;
            }
        }
        /// <summary>
        /// An empty browser path skips the switch and reaches Open with an empty path, which starts
        /// the URL through the shell.
        /// </summary>
        void IBrowser.Browse(string url)
        {
            try
            {
                string browser = ((IBrowser)this).GetDefaultBrowser();
                if (browser.Length > 0)
                {
                    try
                    {
                        // Only the two known executables return here; any other file name drops
                        // out of the switch to the generic Open below.
                        switch (Path.GetFileName(browser).ToLower())
                        {
                            case IE_EXE:
                                OpenIE(url,browser);
                                return;
                            case FF_EXE:
                                OpenFF(url,browser);
                                return;
                        }
                    }
                    catch
                    {
                        // If the IE or Firefox route throws, the same browser path is retried with
                        // the quoted URL as a plain argument.
                        Open(QuoteString(url),browser);
                        return;
                    }
                }
                Open(QuoteString(url),browser);
            }
            catch
            {
                // Reached when GetDefaultBrowser, the Open above or the inner catch throws; it
                // hands the URL to the shell with no browser path.
                Open(QuoteString(url), string.Empty);
            }
        }
        /// <summary>
        /// Joins the parameters as a query string without escaping them, e.g. url "page" with "a=1"
        /// and "b=2" gives "page?a=1&amp;b=2"; an empty url drops the parameters.
        /// </summary>
        void IBrowser.BrowseWithParams(string url, params string[] parameters)
        {
            string urlRequestString = url;
            if (parameters != null)
            {
                if (urlRequestString.Length > 0)
                {
                    urlRequestString = urlRequestString + "?" + parameters[0];
                    if (parameters.Length > 1)
                    {
                        for (int i = 1; i < parameters.Length; i++)
                        {
                            urlRequestString = urlRequestString + "&" + parameters[i];
                        }
                    }
                }
            }
            ((IBrowser)this).Browse(urlRequestString);
        }

        /// <summary>
        /// Takes the HTTP open command from the registry, lowercases it, strips double quotes and
        /// cuts it after the last ".exe", e.g. "C:\App\app.exe" -url "%1" becomes c:\app\app.exe.
        /// </summary>
        string IBrowser.GetDefaultBrowser()
        {
            try
            {
                string browserLocation = string.Empty;
                Microsoft.Win32.RegistryKey registryKey = null;
                #region get default browser
                try
                {
                    registryKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"HTTP\shell\open\command", false);
                    browserLocation = registryKey.GetValue(null).ToString().ToLower().Replace("\"", "");

                    // The cut keeps everything up to and including the last ".exe", dropping any
                    // arguments after it.
                    if (!browserLocation.EndsWith(".exe"))
                        browserLocation = browserLocation.Substring(0, browserLocation.LastIndexOf(".exe") + 4);
                    registryKey.Close();
                }
                catch
                {
                    // On failure the key is closed, and the method returns whatever
                    // browserLocation held at that point, which is empty if the read itself
                    // failed.
                    if (registryKey != null)
                        registryKey.Close();
                }
                #endregion

                return browserLocation;
            }
            catch
            {
                return IE_EXE;
            }
        }

        /// <summary>
        /// Navigate with true opens the URL in a new window; the first iexplore.exe process found
        /// is then restored and brought to the front, and any error from that is ignored.
        /// </summary>
        private void OpenIE(string url, string browser)
        {
            using (WebBrowser webBrowser = new WebBrowser())
            {
                webBrowser.Navigate(url,true);
                try
                {
                    Win32Helper.FindAndActivate(IE_EXE);
                }
                catch
                {
                }
            }
        }
        private void OpenFF(string url, string browser)
        {
            // The argument string becomes " -new-window " followed by the quoted URL.
            Open(" -new-window " + QuoteString(url), browser);
        }
        /// <summary>
        /// The url parameter is the full argument string, which may already include switches, as
        /// OpenFF passes.
        /// </summary>
        private void Open(string url, string browser)
        {
            if (browser.Length > 0)
            {
                // Process.Start can return null when no new process is started; the handle read
                // then throws inside the try below, and the ?. on dispose skips it.
                Process browserProcess = Process.Start(new ProcessStartInfo() 
                                                  { Arguments = url, FileName = browser });
                try
                {
                    // MainWindowHandle is zero while the new window does not exist yet, in which
                    // case ActivateWindow does nothing.
                    Win32Helper.ActivateWindow(browserProcess.MainWindowHandle);
                }
                catch
                {
                }
                browserProcess?.Dispose();
            }
            else
            {
                // With no browser path, the argument string itself is handed to the shell to open.
                Process.Start(url);
            }
        }
        /// <summary>
        /// Adds a double quote at either end only where missing, so "a" becomes a quoted a and an
        /// already quoted value is unchanged; null or empty is returned as is.
        /// </summary>
        private string QuoteString(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                if (!value.StartsWith(@"""")) value = @"""" + value;
                if (!value.EndsWith(@"""")) value = value + @"""";
            }
            return value;
        }
    }
}
