/*
 * Tests TranslationHelper: the languages it lists from a string resource, applying a language code
 * to the UI culture of threads, the fallback to English, a stored language selection, and the
 * primary language read from the registry. Each instance snapshots the selection key under HKCU
 * and the localization key under both HKCU and HKLM, along with the thread's UI culture. Dispose
 * undoes these in reverse order, because ApplyLocalization changes the culture and the tests
 * rewrite the keys.
 */
using System;
using System.Globalization;
using System.Threading;
using Microsoft.Win32;
using TranslationManager;
using Xunit;

namespace Libraries.Tests
{
    public class TranslationTests : IDisposable
    {
        const string SelectionKey = @"Software\ValteMex.Net\TranslationManager";
        const string LocalizationKey = @"SOFTWARE\ValteMex.Net\TFTP Server\Localization";
        /// <summary>
        /// Captured when the instance is created, before any test applies a language.
        /// </summary>
        readonly CultureInfo _uiCulture = Thread.CurrentThread.CurrentUICulture;
        readonly RegistryRestore _selection = new RegistryRestore(Registry.CurrentUser, SelectionKey);
        readonly RegistryRestore _userLocalization = new RegistryRestore(Registry.CurrentUser, LocalizationKey);
        readonly RegistryRestore _machineLocalization = new RegistryRestore(Registry.LocalMachine, LocalizationKey);

        public void Dispose()
        {
            _machineLocalization.Dispose();
            _userLocalization.Dispose();
            _selection.Dispose();
            Thread.CurrentThread.CurrentUICulture = _uiCulture;
        }

        static void Apply(string code)
        {
            // The resource assembly and the base name of its strings. After Apply("en"), only "en"
            // is listed as available.
            TranslationHelper.ApplyLocalization(code, "TFTPServerStringResources", "TFTPServerStringResources.TFTPServerStrings");
        }

        [Fact]
        public void ApplyLocalization_ListsTheLanguagesOfTheStrings_AndAppliesTheCodeToThreads()
        {
            Apply("en");
            Assert.Equal(new[] { "en" }, TranslationHelper.AvailableLanguages.Keys);
            Assert.Equal("English", TranslationHelper.AvailableLanguages["en"].Name);
            Assert.Equal("English", TranslationHelper.SelectedLocalizationInfo.Name);
            Assert.Equal("en", Thread.CurrentThread.CurrentUICulture.Name);

            // Although only "en" is listed, applying "de" still sets the thread culture and the
            // selected code to "de".
            Apply("de");
            Assert.Equal("de", Thread.CurrentThread.CurrentUICulture.Name);
            Assert.Equal("de", TranslationHelper.SelectedLocalizationInfo.Code);
            string workerCulture = null;
            // The worker applies LastAppliedThreadLocalization, which holds the code last applied
            // ("de"), so the worker runs under the same UI culture.
            Thread worker = new Thread(() =>
            {
                TranslationHelper.ApplyLocalization(TranslationHelper.LastAppliedThreadLocalization);
                workerCulture = Thread.CurrentThread.CurrentUICulture.Name;
            });
            worker.Start();
            worker.Join();
            Assert.Equal("de", workerCulture);
        }

        /// <summary>
        /// Null, empty and unknown codes all end as "en", and LastAppliedThreadLocalization records
        /// "en" rather than the code passed in.
        /// </summary>
        [Theory]
        [InlineData(null)]
        [InlineData("")]
        [InlineData("no-such-language-xx")]
        public void ApplyLocalization_FallsBackToEnglish(string code)
        {
            Apply(code);
            Assert.Equal("en", Thread.CurrentThread.CurrentUICulture.Name);
            Assert.Equal("en", TranslationHelper.LastAppliedThreadLocalization);
            Assert.Equal("English", TranslationHelper.SelectedLocalizationInfo.Name);
        }

        [Fact]
        public void SetSelectedLanguage_IsKeptAndAppliedByApplyLocalization()
        {
            // With the selection key gone, LanguageSelected is false and the parameterless
            // ApplyLocalization keeps the last applied "de".
            Registry.CurrentUser.DeleteSubKeyTree(SelectionKey, false);
            Assert.False(TranslationHelper.LanguageSelected);
            Apply("de");
            TranslationHelper.ApplyLocalization();         // nothing selected: the last applied language
            Assert.Equal("de", Thread.CurrentThread.CurrentUICulture.Name);

            // Once a language is stored, the parameterless call applies it ("en") instead of the
            // last applied "de".
            TranslationHelper.SetSelectedLanguage("en");
            Assert.True(TranslationHelper.LanguageSelected);
            TranslationHelper.ApplyLocalization();
            Assert.Equal("en", Thread.CurrentThread.CurrentUICulture.Name);
            Assert.Equal("English", TranslationHelper.SelectedLocalizationInfo.Name);
        }

        /// <summary>
        /// With no keys the result is "en"; a user value alone is used; with both keys the HKLM
        /// value is used.
        /// </summary>
        [Theory]
        [InlineData(null, null, "en")]
        [InlineData(null, "de", "de")]
        [InlineData("fr", "de", "fr")]   // the machine-wide language wins
        public void GetPrimaryLanguageCode_ReadsTheRegistry(string machine, string user, string expected)
        {
            // Both keys are cleared first, so values from an earlier case cannot leak into this
            // one; RegistryRestore puts the originals back in Dispose.
            Registry.LocalMachine.DeleteSubKeyTree(LocalizationKey, false);
            Registry.CurrentUser.DeleteSubKeyTree(LocalizationKey, false);
            if (machine != null)
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(LocalizationKey))
                    key.SetValue("Language", machine);
            if (user != null)
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(LocalizationKey))
                    key.SetValue("Language", user);
            Assert.Equal(expected, TranslationHelper.GetPrimaryLanguageCode(LocalizationKey));
        }
    }
}
