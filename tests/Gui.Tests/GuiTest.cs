using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using DataStorage;
using Xunit;

// The forms share one display and the settings file: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Gui.Tests
{
    /// <summary>
    /// Base of the GUI tests: puts the settings file back as it was, and drives the forms.
    /// </summary>
    public abstract class GuiTest : IDisposable
    {
        /// <summary>
        /// The same file the service and the GUI read, so tests change the real settings and must
        /// put them back.
        /// </summary>
        protected static readonly string SettingsFile = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ValteMex", "TFTPSettings.xml");
        protected static readonly string Root = Path.Combine(Path.GetTempPath(), "vmx-guitests-root");
        readonly byte[] _savedSettings;

        protected GuiTest()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
            Directory.CreateDirectory(Root);
            // Saved before any test writes. Null means there was no file, so Dispose deletes the
            // one the test made.
            _savedSettings = File.Exists(SettingsFile) ? File.ReadAllBytes(SettingsFile) : null;
        }

        public virtual void Dispose()
        {
            if (_savedSettings != null)
                File.WriteAllBytes(SettingsFile, _savedSettings);
            else
                File.Delete(SettingsFile);
        }

        /// <summary>Writes settings to the file, as the service and the GUI read them.</summary>
        protected static TFTPSettings SaveSettings(Action<TFTPSettings> change)
        {
            TFTPSettings settings = new TFTPSettings();
            change(settings);
            settings.SaveSettings();
            return settings;
        }

        protected static T Get<T>(object owner, string field)
        {
            // Reaches private controls by field name. A renamed field makes GetField return null
            // and this throws.
            return (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        protected static void Call(object owner, string method, params object[] args)
        {
            owner.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, args);
        }

        /// <summary>
        /// Runs action; every modal window it opens (message box or dialog) is handed to answer (else closed with OK), so none is left waiting.
        /// Returns those windows in the order they opened.
        /// </summary>
        protected static List<Form> Answering(Action action, Action<Form> answer = null)
        {
            List<Form> opened = new List<Form>();
            // A Windows Forms timer ticks on this thread's message loop. A modal window's own loop
            // keeps pumping while action blocks, so the ticks still come.
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    // Copied with ToList because closing a form changes OpenForms during the loop.
                    // Forms already in opened are skipped, so one that is still closing is not
                    // answered twice.
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !opened.Contains(f)).ToList())
                    {
                        opened.Add(form);
                        if (answer != null)
                            answer(form);
                        else
                            form.DialogResult = DialogResult.OK;
                    }
                };
                timer.Start();
                action();
            }
            return opened;
        }

        /// <summary>An IPv4 address of this host as the GUI's binding summary finds them (Dns.GetHostEntry).</summary>
        protected static string LocalIPv4
        {
            // An empty host name gives this host's own addresses. First throws when the host has
            // no IPv4 address.
            get { return Dns.GetHostEntry(string.Empty).AddressList.First(a => a.AddressFamily == AddressFamily.InterNetwork).ToString(); }
        }

        /// <summary>The text of a message box (Mono's MessageBoxForm keeps it in msgbox_text).</summary>
        protected static string MessageOf(Form box)
        {
            return Get<string>(box, "msgbox_text");
        }
    }
}
