/*
 * Keeps one process-wide language setting in static state. ApplyLocalization sets the calling
 * thread's UI culture, records the code in LastAppliedThreadLocalization and matches
 * SelectedLocalizationInfo against AvailableLanguages. The three-argument overload first refills
 * AvailableLanguages from the satellite folders beside a resource assembly. It should therefore
 * run before GetLanguageSelectionForm, because the dialog lists only what that dictionary holds.
 * The user's choice is saved under a current-user registry key, and the parameterless overload
 * reads it back so that any thread can take the same language. Registry reads never throw: a
 * failure is logged at debug level and treated as no value.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using ValteMex.Logging;

namespace TranslationManager
{
    /// <summary>
    /// Applies the user's language to the threads of a program and keeps the user's choice across runs.
    /// </summary>
    public static class TranslationHelper
    {
        private const string DefaultLanguage = "en";
        private const string LanguageValueName = "Language";
        private const string SelectionKey = @"Software\ValteMex.Net\TranslationManager";
        private static readonly Log __log = new Log();
        /// <summary>
        /// Keys are culture names compared without case, so "en" and "EN" find the same entry; only
        /// the three-argument ApplyLocalization refills it.
        /// </summary>
        private static readonly Dictionary<string, LanguageInfo> __availableLanguages = new Dictionary<string, LanguageInfo>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Null until the first ApplyLocalization(string) call, which replaces it every time.
        /// </summary>
        private static LanguageInfo __selected;

        /// <summary>
        /// The language code that was applied last; worker threads apply it again.
        /// </summary>
        public static string LastAppliedThreadLocalization { get; private set; }

        public static Dictionary<string, LanguageInfo> AvailableLanguages
        {
            get { return __availableLanguages; }
        }

        public static LanguageInfo SelectedLocalizationInfo
        {
            get { return __selected; }
        }

        /// <summary>
        /// True once the user has chosen a language.
        /// </summary>
        public static bool LanguageSelected
        {
            // Only the current-user selection key counts; a missing key, a non-string value or an
            // empty string all read as not selected.
            get { return !string.IsNullOrEmpty(ReadLanguage(Registry.CurrentUser, SelectionKey)); }
        }

        public static void SetSelectedLanguage(string code)
        {
            // CreateSubKey opens the key or creates it when absent, so the first save also works
            // on a fresh profile.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SelectionKey))
            {
                key.SetValue(LanguageValueName, code);
            }
        }

        /// <summary>
        /// The language recorded under the given registry key (local machine, else current user), else the default one.
        /// </summary>
        public static string GetPrimaryLanguageCode(string registryPath)
        {
            // The local machine wins whenever it holds a string, even an empty one, since ?? falls
            // through only on null; an empty result then becomes "en" below.
            string code = ReadLanguage(Registry.LocalMachine, registryPath) ?? ReadLanguage(Registry.CurrentUser, registryPath);
            return string.IsNullOrEmpty(code) ? DefaultLanguage : code;
        }

        /// <summary>
        /// Applies the language that the user has selected, else the one applied last.
        /// </summary>
        public static void ApplyLocalization()
        {
            // When there is neither a saved choice nor an earlier call, null is passed on and the
            // overload below falls back to "en".
            ApplyLocalization(ReadLanguage(Registry.CurrentUser, SelectionKey) ?? LastAppliedThreadLocalization);
        }

        /// <summary>
        /// Applies the language to the calling thread and remembers it.
        /// </summary>
        public static void ApplyLocalization(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                code = DefaultLanguage;
            }
            CultureInfo culture;
            try
            {
                // GetCultureInfo throws CultureNotFoundException for a name it does not know; the
                // catch logs the given code and uses "en" instead.
                culture = CultureInfo.GetCultureInfo(code);
            }
            catch (CultureNotFoundException)
            {
                __log.WarnFormat("Unknown language '{0}', applying '{1}'", code, DefaultLanguage);
                code = DefaultLanguage;
                culture = CultureInfo.GetCultureInfo(code);
            }
            // Only the calling thread changes; other threads keep their culture until they call
            // ApplyLocalization themselves.
            Thread.CurrentThread.CurrentUICulture = culture;
            LastAppliedThreadLocalization = code;
            LanguageInfo info;
            // The exact code is tried first, then the two-letter language, so "de-AT" picks a
            // listed "de" entry. If neither is listed, a new entry named by the culture's native
            // name is made, but it is not added to AvailableLanguages.
            __selected = __availableLanguages.TryGetValue(code, out info) || __availableLanguages.TryGetValue(culture.TwoLetterISOLanguageName, out info)
                ? info
                : new LanguageInfo(code, culture.NativeName);
        }

        /// <summary>
        /// Reads the languages that the resource holds into AvailableLanguages, then applies the language.
        /// </summary>
        public static void ApplyLocalization(string code, string resourceAssemblyName, string resourceBaseName)
        {
            try
            {
                Assembly assembly = Assembly.Load(resourceAssemblyName);
                ResourceManager resources = new ResourceManager(resourceBaseName, assembly);
                // English is listed even when it has no satellite folder, as the default language.
                List<CultureInfo> cultures = new List<CultureInfo> { CultureInfo.GetCultureInfo(DefaultLanguage) };
                // A subfolder counts as a language only when it holds "<assembly>.resources.dll";
                // a folder whose name is not a culture is skipped silently.
                foreach (string dir in Directory.GetDirectories(Path.GetDirectoryName(assembly.Location)))
                {
                    if (File.Exists(Path.Combine(dir, resourceAssemblyName + ".resources.dll")))
                    {
                        try
                        {
                            cultures.Add(CultureInfo.GetCultureInfo(Path.GetFileName(dir)));
                        }
                        catch (CultureNotFoundException)
                        {
                        }
                    }
                }
                // Reached only after loading and scanning succeed, so if either throws, the
                // previous list stays.
                __availableLanguages.Clear();
                foreach (CultureInfo culture in cultures)
                {
                    // The shown name is the "LanguageNameString" resource in that culture, else
                    // the culture's native name; a repeated culture name overwrites the earlier
                    // entry.
                    __availableLanguages[culture.Name] = new LanguageInfo(culture.Name, resources.GetString("LanguageNameString", culture) ?? culture.NativeName);
                }
            }
            catch (Exception ex)
            {
                // The failure is only logged, and the language is still applied below, so the
                // thread always ends with a UI culture set.
                __log.Error("Cannot read the languages of " + resourceBaseName, ex);
            }
            // Runs after the list is rebuilt, so SelectedLocalizationInfo can match one of the new
            // entries.
            ApplyLocalization(code);
        }

        /// <summary>
        /// A dialog to pick one of AvailableLanguages; OK selects and applies it.
        /// </summary>
        public static Form GetLanguageSelectionForm(string title, string label, string ok, string cancel, Icon icon)
        {
            Form form = new Form
            {
                Text = title,
                Icon = icon,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                StartPosition = FormStartPosition.CenterParent,
                MinimizeBox = false,
                MaximizeBox = false,
                ClientSize = new Size(300, 110)
            };
            Label prompt = new Label { Text = label, Location = new Point(12, 12), AutoSize = true };
            ComboBox languages = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(12, 36), Width = 276 };
            foreach (LanguageInfo language in __availableLanguages.Values)
            {
                languages.Items.Add(language);
            }
            // The combo box finds the item through Equals, which LanguageInfo does not override.
            // An entry made by ApplyLocalization outside the list therefore leaves nothing
            // selected, and OK then changes nothing.
            languages.SelectedItem = __selected;
            Button okButton = new Button { Text = ok, DialogResult = DialogResult.OK, Location = new Point(132, 74) };
            Button cancelButton = new Button { Text = cancel, DialogResult = DialogResult.Cancel, Location = new Point(213, 74) };
            okButton.Click += delegate
            {
                LanguageInfo chosen = languages.SelectedItem as LanguageInfo;
                if (chosen != null)
                {
                    // Saved before applying, so a later parameterless ApplyLocalization on any
                    // thread gets the same language; only the clicking thread switches now.
                    SetSelectedLanguage(chosen.Code);
                    ApplyLocalization(chosen.Code);
                }
            };
            form.Controls.AddRange(new Control[] { prompt, languages, okButton, cancelButton });
            form.AcceptButton = okButton;
            form.CancelButton = cancelButton;
            return form;
        }

        private static string ReadLanguage(RegistryKey hive, string path)
        {
            try
            {
                using (RegistryKey key = hive.OpenSubKey(path))
                {
                    // A missing key and a non-string value both give null.
                    return key == null ? null : key.GetValue(LanguageValueName) as string;
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as denied access, is treated as no value.
                __log.Debug("Cannot read the language under " + path + ": " + ex.Message);
                return null;
            }
        }
    }
}
