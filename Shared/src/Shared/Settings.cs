/*
 * Stores the improvement program's settings as string values under a per-user registry key, which
 * OpenSettingsKey opens or creates on each access. Most getters and setters hold a named system
 * mutex around the registry access, so processes that use the same mutex name take turns reading
 * and writing. The two URL getters and DeleteRegistryValue do not take the mutex. Every accessor
 * catches its own errors, logs them at debug level and falls back to a default. The static
 * constructor adjusts the mutex's access list before any accessor runs.
 */
using System;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using Microsoft.Win32;
using ValteMex.Common.Utility;
using ValteMex.Logging;
using ValteMex.Net.ApplicationImprovementProgram;

namespace ValteMex.Net.ApplicationImprovementProgramLibrary
{
    /// <summary>
    /// Each member's ToString() is used as the registry value name, so renaming a member changes
    /// which value is read and leaves the old value unread.
    /// </summary>
    internal enum SettingNames
    {
        CollectionEnabled,
        DoNotSendTill,
        LastSendTime,
        SendFrequency,
        LastSendResult,
        LastFileSizeCheck,
        UploadURL,
        TestURL,
        MaxFileSize        
    }

    /// <summary>
    /// Stored as its integer, so NotSet is written as -1, Success as 0 and Failure as 1; changing
    /// these numbers changes the meaning of values already stored.
    /// </summary>
    public enum SendResultEnum
    {
        NotSet = -1,
        Success,
        Failure
    }

    /// <summary>
    /// Helper class for storing and retrieving the common settings for the ApplicationImprovementProgram
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Path relative to HKEY_CURRENT_USER, so each Windows user has separate settings.
        /// </summary>
        static string settingsKey = @"SOFTWARE\ValteMex\AppImprovementProgram\Settings";
        static Log _log = new Log();
        /// <summary>
        /// Name of the system-wide mutex; processes must use the same name for their registry
        /// access to be serialized.
        /// </summary>
        static string mutexName = "SW_APP_IMP_REGISTRY_MTX";
        /// <summary>
        /// Created without initial ownership; each guarded accessor acquires it with WaitOne and
        /// releases it in its finally block.
        /// </summary>
        static Mutex _mtx = new Mutex(false, mutexName);

        /// <summary>
        /// Static field initializers run first, so _mtx already exists when its access list is
        /// adjusted here.
        /// </summary>
        static Settings()
        {
            MutexHelper.CheckAccessToMutex(_mtx);
        }

        /// <summary>
        /// Gets or sets the registry settings key.
        /// This defaults to "SOFTWARE\ValteMex\AppImprovementProgram\Settings"
        /// Ony change this key if you absolutely don't have a choice
        /// </summary>
        /// <value>The settings key.</value>
        public static string SettingsKey
        {
            get { return settingsKey; }
            set { settingsKey = value; }
        }

        /// <summary>
        /// Gets or sets the Mutex used when writing to the registry.
        /// This defaults to 'SW_APP_IMP_REGISTRY_MTX'
        /// Only change if absolutely necessary
        /// </summary>
        /// <value>The name of the mutex.</value>
        public static string MutexName
        {
            get { return mutexName; }
            set
            {
                // Later accessors use the new mutex; it is not passed through
                // MutexHelper.CheckAccessToMutex the way the static constructor's mutex is.
                mutexName = value;
                _mtx = new Mutex(false, mutexName);
            }
        }

        /// <summary>
        /// Deletes one named value without taking the mutex. A missing value, or a null key from
        /// OpenSettingsKey, raises an exception that is only logged.
        /// </summary>
        internal static void DeleteRegistryValue(SettingNames keyToDelete)
        {
            try
            {
                using (RegistryKey key = OpenSettingsKey())
                {
                    key.DeleteValue(keyToDelete.ToString());
                    key.Close();
                }
            }
            catch (Exception ex)
            {
                _log.Debug(String.Format("Unable to open delete value: {0}'\r\n{1}", keyToDelete.ToString(), ex.ToString()));
            }
        }

		/// <summary>
		/// CreateSubKey opens the key writable and creates it if it is missing. Callers get either
		/// that key, which they must dispose, or null after a debug log entry.
		/// </summary>
		private static RegistryKey OpenSettingsKey()
		{
			try {
				return Registry.CurrentUser.CreateSubKey(SettingsKey);
			}
			catch (Exception ex) {
				_log.Debug(String.Format("Unable to open registry key 'CurrentUser\\{0}'\r\n{1}", SettingsKey, ex.ToString()));
			}

			return null;
		}

        /// <summary>
        /// Gets the max size of the file.
        /// </summary>
        /// <value>The max size of the file.</value>
        public static long MaxFileSize
        {
            get
            {
                // 100 * 1024 * 1024 = 104,857,600 bytes.
                const long DEFAULT_VAL = 100 * 1024 * 1024;
                try
                {
                    // Held across open, read and close, so a writer in another process using the
                    // same mutex name cannot interleave.
                    _mtx.WaitOne();
                        
                    using (RegistryKey key = OpenSettingsKey())
                    {
                        if (key == null) return DEFAULT_VAL;
                        // The default fills in for a missing value. Stored text must parse as a
                        // long, otherwise control falls through to DEFAULT_VAL; for example "abc"
                        // yields 104857600.
                        string val = key.GetValue(SettingNames.MaxFileSize.ToString(), DEFAULT_VAL).ToString();
                        key.Close();

                        long out_val = 0;
                        if (long.TryParse(val, out out_val))
                        {
                            return out_val;
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Debug(String.Format("Unable to get value {0}\r\n{1}", SettingNames.MaxFileSize.ToString(), ex.ToString()));
                }
                finally
                {
                    // A finally block also runs on the early returns inside the using block, so
                    // every exit path releases the mutex.
                    _mtx.ReleaseMutex();
                }
                return DEFAULT_VAL;
            }
        }

        /// <summary>
        /// Gets the upload URL.
        /// </summary>
        /// <value>The upload URL.</value>
        public static string UploadURL
        {
            get
            {
                // This getter takes no mutex. A missing value returns this default, and any stored
                // text is returned without validation.
                string defaultUrl = "https://stats.example/ApplicationImprovementProgram/default.ashx";
                try
                {
                    using (RegistryKey key = OpenSettingsKey())
                    {
                        if (key == null) return defaultUrl;
                        string val = key.GetValue(SettingNames.UploadURL.ToString(), defaultUrl).ToString();

                        return val;
                    }
                }
                catch (Exception ex)
                {
                    _log.Debug(String.Format("Unable to get value {0}\r\n{1}", SettingNames.UploadURL.ToString(), ex.ToString()));
                }
                return defaultUrl;
            }
        }

        /// <summary>
        /// Gets the test URL.
        /// </summary>
        /// <value>The test URL.</value>
        public static string TestURL
        {
            get
            {
				// Follows the same pattern as UploadURL: no mutex, and either the registry value
				// or this default.
				string defaultUrl = "https://stats.example/ApplicationImprovementProgram/Test.ashx";
                try
                {
                    using (RegistryKey key = OpenSettingsKey())
                    {
                        if (key == null) return defaultUrl;
                        string val = key.GetValue(SettingNames.TestURL.ToString(), defaultUrl).ToString();
                        key.Close();
                        return val;
                    }
                }
                catch (Exception ex)
                {
                    _log.Debug(String.Format("Unable to get value {0}\r\n{1}", SettingNames.TestURL.ToString(), ex.ToString()));
                }
                return defaultUrl;
            }

        }

        /// <summary>
        /// Gets or sets a value indicating whether [collection enabled].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [collection enabled]; otherwise, <c>false</c>.
        /// </value>
        public static bool CollectionEnabled
        {
            get
            {
                // The sentinel -1 also means enabled, so a missing registry value reads as "-1"
                // and returns true.
                const int DEFAULTVAL = -1;
                int val = DEFAULTVAL;

                try
                {
                    _mtx.WaitOne();

                    using (RegistryKey key = OpenSettingsKey())
                    {
                        // A key that cannot be opened disables collection, unlike a missing value,
                        // which enables it.
                        if (key == null) return false;
                        string strVal = key.GetValue(SettingNames.CollectionEnabled.ToString(), DEFAULTVAL).ToString();
                        key.Close();

                        // Any nonzero integer means enabled, for example "1" or "-1"; only "0"
                        // disables.
                        if (int.TryParse(strVal, out val))
                        {
                            return val != 0;
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Debug(String.Format("Unable to get value {0}\r\n{1}", SettingNames.CollectionEnabled.ToString(), ex.ToString()));
                }
                finally
                {
                    _mtx.ReleaseMutex();
                }

                // Reached only after a failed parse or an exception. A failed TryParse has set val
                // to 0, which gives false. An exception before parsing leaves val at -1, which
                // gives true.
                return val != 0;
            }
            set
            {
                try
                {
                    _mtx.WaitOne();

                    // Writes "-1" for true and "0" for false as strings, matching what the getter
                    // parses.
                    int val = value ? -1 : 0;

                    using (RegistryKey key = OpenSettingsKey())
                    {
                        if (key == null) return;
                        key.SetValue(SettingNames.CollectionEnabled.ToString(), val.ToString());
                        key.Close();
                    }
                }
                catch (Exception ex)
                {
                    _log.Debug(String.Format("Unable to set value {0}\r\n{1}", SettingNames.CollectionEnabled.ToString(), ex.ToString()));
                }
                finally
                {
                    _mtx.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Gets or sets the send frequency.
        /// </summary>
        /// <value>The send frequency.</value>
        public static TimeSpan SendFrequency
        {
            get
            {
                // Fourteen days, which TimeSpan.ToString() renders as "14.00:00:00".
                TimeSpan DEFAULTVAL = TimeSpan.FromDays(14);
                try
                {
                    _mtx.WaitOne();

                    using (RegistryKey key = OpenSettingsKey())
                    {
                        if (key == null) return DEFAULTVAL;                        
                        // The default is passed as text so that a missing value parses back to 14
                        // days; unparsable text also falls back to it.
                        string val = key.GetValue(SettingNames.SendFrequency.ToString(), DEFAULTVAL.ToString()).ToString();
                        key.Close();

                        TimeSpan time;
                        if (TimeSpan.TryParse(val, out time))
                        {
                            return time;
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Debug(String.Format("Unable to get value {0}\r\n{1}", SettingNames.SendFrequency.ToString(), ex.ToString()));
                }
                finally
                {
                    _mtx.ReleaseMutex();
                }

                return DEFAULTVAL;
            }
            set
            {
                try
                {
                    // Anything under one day, including zero and negative spans, is clamped to one
                    // day before writing; for example 6 hours is stored as "1.00:00:00".
                    if (value.TotalDays < 1)
                    {
                        value = TimeSpan.FromDays(1);
                    }
                    _mtx.WaitOne();
                    using (RegistryKey key = OpenSettingsKey())
                    {
                        if (key == null) return;
                        key.SetValue(SettingNames.SendFrequency.ToString(), value.ToString());
                        key.Close();
                    }
                }
                catch (Exception ex)
                {
                    _log.Debug(String.Format("Unable to set value {0}\r\n{1}", SettingNames.SendFrequency.ToString(), ex.ToString()));
                }
                finally
                {
                    _mtx.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Gets or sets the last send time.
        /// </summary>
        /// <value>The last send time.</value>
        public static DateTime LastSendTime
        {
            get
            {
                try
                {
                    _mtx.WaitOne();
                    using (RegistryKey key = OpenSettingsKey())
                    {
                        if (key == null) return DateTime.MinValue;                        
                        // A missing value reads as the text "0". Only text that DateTime.TryParse
                        // accepts under the current culture is returned; anything else yields
                        // DateTime.MinValue, which StatStorage.WriteLineToFile treats as no send
                        // recorded yet.
                        string val = key.GetValue(SettingNames.LastSendTime.ToString(), 0).ToString();
                        key.Close();                        
                        DateTime time;
                        if (DateTime.TryParse(val, out time))
                        {
                            return time;
                        }
                    }
                    
                }
                catch (Exception ex)
                {
                    _log.Debug(String.Format("Unable to get value {0}\r\n{1}", SettingNames.LastSendTime.ToString(), ex.ToString()));
                }
                finally
                {
                    _mtx.ReleaseMutex();
                }

                return DateTime.MinValue;
            }
            set
            {
                try
                {
                    _mtx.WaitOne();
                    using (RegistryKey key = OpenSettingsKey())
                    {
                        if (key == null) return;
                        // DateTime.ToString() writes the current culture's general format, which
                        // drops fractions of a second; the getter parses it back with the current
                        // culture.
                        key.SetValue(SettingNames.LastSendTime.ToString(), value.ToString());
                        key.Close();
                    }                    
                }
                catch (Exception ex)
                {
                    _log.Debug(String.Format("Unable to set value {0}\r\n{1}", SettingNames.LastSendTime.ToString(), ex.ToString()));
                }
                finally
                {
                    _mtx.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Gets or sets the "do not send till" time.
        /// </summary>
        /// <value>The "do not send till" time.</value>
        public static DateTime DoNotSendTill
        {
            get
            {
                try
                {
                    _mtx.WaitOne();
                    using (RegistryKey key = OpenSettingsKey())
                    {
                        if (key == null) return DateTime.MinValue;                        
                        // Storage and fallback match LastSendTime. Missing or unparsable text
                        // gives DateTime.MinValue, which never holds back a send in
                        // StatStorage.WriteLineToFile.
                        string val = key.GetValue(SettingNames.DoNotSendTill.ToString(), 0).ToString();
                        key.Close();
                        DateTime time;
                        if (DateTime.TryParse(val, out time))
                        {
                            return time;
                        }
                    }

                }
                catch (Exception ex)
                {
                    _log.Debug(String.Format("Unable to get value {0}\r\n{1}", SettingNames.DoNotSendTill.ToString(), ex.ToString()));
                }
                finally
                {
                    _mtx.ReleaseMutex();
                }

                return DateTime.MinValue;
            }
            set
            {
                try
                {
                    _mtx.WaitOne();
                    using (RegistryKey key = OpenSettingsKey())
                    {
                        if (key == null) return;
                        // Written in the current culture's general date format, like LastSendTime.
                        key.SetValue(SettingNames.DoNotSendTill.ToString(), value.ToString());
                        key.Close();
                    }                    
                }
                catch (Exception ex)
                {
                    _log.Debug(String.Format("Unable to set value {0}\r\n{1}", SettingNames.DoNotSendTill.ToString(), ex.ToString()));
                }
                finally
                {
                    _mtx.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Gets or sets the last send result.
        /// </summary>
        /// <value>The last send result.</value>
        public static SendResultEnum LastSendResult
        {
            get
            {
                int val = -1;
                try
                {
                    _mtx.WaitOne();
                    using (RegistryKey key = OpenSettingsKey())
                    {
                        if (key == null) return SendResultEnum.NotSet;                        
                        // A missing value reads as -1, which is NotSet. The text must first parse
                        // as an integer before it is handed to EnumHelper.ParseEnum; a failed
                        // parse returns NotSet.
                        string strVal = key.GetValue(SettingNames.LastSendResult.ToString(), (int)SendResultEnum.NotSet).ToString();
                        key.Close();
                        if (int.TryParse(strVal, out val))
                        {
                            return ValteMex.Common.Utility.EnumHelper.ParseEnum<SendResultEnum>(val.ToString());
                        }
                    }

                }
                catch (Exception ex)
                {
                    _log.Debug(String.Format("Unable to get value {0}\r\n{1}", SettingNames.LastSendResult.ToString(), ex.ToString()));
                }
                finally
                {
                    _mtx.ReleaseMutex();
                }
                return SendResultEnum.NotSet;
            }
            set
            {
                try
                {
                    _mtx.WaitOne();
                    using (RegistryKey key = OpenSettingsKey())
                    {
                        if (key == null) return;
                        // Stored as the enum's integer text; for example Failure becomes "1".
                        key.SetValue(SettingNames.LastSendResult.ToString(), ((int)value).ToString());
                        key.Close();
                    }                    
                }
                catch (Exception ex)
                {
                    _log.Debug(String.Format("Unable to set value {0}\r\n{1}", SettingNames.LastSendResult.ToString(), ex.ToString()));
                }
                finally
                {
                    _mtx.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Gets or sets the last file size check time.
        /// </summary>
        /// <value>The last file size check time.</value>
        public static DateTime LastFileSizeCheck
        {
            get
            {
                try
                {
                    _mtx.WaitOne();
                    using (RegistryKey key = OpenSettingsKey())
                    {
                        if (key == null) return DateTime.MinValue;                        
                        // Missing or unparsable text yields DateTime.MinValue, so StatStorage runs
                        // its ten-minute size check on the next per-user write.
                        string val = key.GetValue(SettingNames.LastFileSizeCheck.ToString(), 0).ToString();
                        key.Close();
                        DateTime time;
                        if (DateTime.TryParse(val, out time))
                        {
                            return time;
                        }
                    }

                }
                catch (Exception ex)
                {
                    _log.Debug(String.Format("Unable to get value {0}\r\n{1}", SettingNames.LastFileSizeCheck.ToString(), ex.ToString()));
                }
                finally
                {
                    _mtx.ReleaseMutex();
                }

                return DateTime.MinValue;
            }
            set
            {
                try
                {
                    _mtx.WaitOne();
                    using (RegistryKey key = OpenSettingsKey())
                    {
                        if (key == null) return;
                        // Written in the current culture's general format, like the other DateTime
                        // settings.
                        key.SetValue(SettingNames.LastFileSizeCheck.ToString(), value.ToString());
                        key.Close();
                    }
                }
                catch (Exception ex)
                {
                    _log.Debug(String.Format("Unable to set value {0}\r\n{1}", SettingNames.LastFileSizeCheck.ToString(), ex.ToString()));
                }
                finally
                {
                    _mtx.ReleaseMutex();
                }
            }
        }
    }
}
