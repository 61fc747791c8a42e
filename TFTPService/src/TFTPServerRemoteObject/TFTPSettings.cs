/*
 * Keeps TFTP server settings in two stages: setters write into a DataStorage.TFTPSettings store,
 * while getters read private fields that change only when ReloadSettings or ApplySettings copies
 * the store into them. ReloadSettings loads the store first and then copies everything;
 * ApplySettings copies what setters staged, makes sure the root directory exists and then saves
 * the store. The class also holds protocol constants and a static ForceAsciiErrors flag.
 */
using System;
using System.Collections;
using ValteMex.Logging;

namespace TFTPServer.Service
{
    internal class TFTPSettings
    {
        private static readonly Log __log = new Log();

        /// <summary>
        /// Standard TFTP server port on which requests arrive.
        /// </summary>
        public const int MAIN_PORT_NUMBER = 69;
        public const int MAX_TFTP_PACKET_SIZE = 65536;
        public const int MIN_TFTP_PACKET_SIZE = 4; // 2 bytes of opcode + 2 bytes of block number
        public const int MAX_SIMULTANEOUS_CONNECTIONS = 1024;
        public const int UDP_RECEIVE_SEND_BUFFER_SIZE = 65536;
        public const int DEFAULT_TIMEOUT = 3; // in seconds
        public const int MAX_SENDING_RETRIES = 6;
        /// <summary>
        /// GetLogItems trims the log history back to this many items once it exceeds it by more
        /// than 100.
        /// </summary>
        public const int MAX_LOG_ITEMS = 1024;

        /// <summary>
        /// Fields hold the values in effect; they keep the defaults above until a reload or apply
        /// copies stored values in.
        /// </summary>
        private int mTimeout = TFTPSettings.DEFAULT_TIMEOUT;
        private int mRetries = TFTPSettings.MAX_SENDING_RETRIES;
        private bool mReceiveOnly;
        private bool mTransmitOnly;

        private bool mAllowAllIP;
        private ArrayList mSIPList = new ArrayList();
        private ArrayList mEIPList = new ArrayList();
        private string mDir = string.Empty;
        private string mSelectedLanguage = string.Empty;
        private string mUsedNIC = string.Empty;
        private bool mRenameExistingFiles;
        private bool mAllowDirectoryJunctions;
        private bool mForceAsciiErrorMessages;
        /// <summary>
        /// Store that setters write into; ReloadSettings and ApplySettings copy from it, and
        /// ApplySettings saves it.
        /// </summary>
        private readonly DataStorage.TFTPSettings mTFTPSettings = new DataStorage.TFTPSettings();

        /// <summary>
        /// Reloads the stored settings and copies them into the fields.
        /// </summary>
        public void ReloadSettings()
        {
            using (__log.Block())
            {
                // A failure at any step is logged and swallowed: fields copied before it keep
                // their new values, the rest keep their old ones, and callers such as the
                // TFTPServer constructor carry on as if the reload succeeded.
                try
                {
                    // Loading must come first, since every following copy reads from the store it
                    // fills.
                    this.mTFTPSettings.LoadSettings();

                    // Unlike ApplySettings, a reload takes RootDir without checking that the
                    // directory exists; the TFTPServer constructor does that check itself
                    // afterwards.
                    this.mDir = this.mTFTPSettings.RootDir;
                    __log.InfoFormat("RootDir: '{0}'", this.mDir);
                    this.mSelectedLanguage = this.mTFTPSettings.SelectedLanguage;
                    __log.InfoFormat("SelectedLanguage: '{0}'", this.mSelectedLanguage);
                    this.mReceiveOnly = this.mTFTPSettings.ReceiveOnly;
                    __log.InfoFormat("IsReceiveAllowed: {0}", this.mReceiveOnly);
                    this.mTransmitOnly = this.mTFTPSettings.TransmitOnly;
                    __log.InfoFormat("IsTransmitAllowed: {0}", this.mTransmitOnly);
                    this.mAllowAllIP = this.mTFTPSettings.AllowAll;
                    __log.InfoFormat("AllowAll: {0}", this.mAllowAllIP);
                    this.mSIPList = this.mTFTPSettings.SIPList;
                    // The cast to string[] needs every list element to be a string; otherwise
                    // ToArray throws, the catch logs it and the remaining settings are not copied.
                    __log.InfoFormat("SIPList: {0}", string.Join(", ", (string[])this.mSIPList.ToArray(typeof(string))));
                    this.mEIPList = this.mTFTPSettings.EIPList;
                    __log.InfoFormat("EIPList: {0}", string.Join(", ", (string[])this.mEIPList.ToArray(typeof(string))));
                    this.mUsedNIC = this.mTFTPSettings.UsedNIC;
                    __log.InfoFormat("UsedNIC: {0}", this.mUsedNIC);
                    this.mRenameExistingFiles = this.mTFTPSettings.RenameExistingFiles;
                    __log.InfoFormat("RenameExistingFiles: {0}", this.mRenameExistingFiles);
                    // Assigning through the property setter also updates the static
                    // ForceAsciiErrors flag and writes the same value back into the store.
                    this.ForceAsciiErrorMessages = this.mForceAsciiErrorMessages = this.mTFTPSettings.ForceAsciiErrorMessages;
                    __log.InfoFormat("ForceAsciiErrorMessages: {0}", this.mForceAsciiErrorMessages);
                    this.mTimeout = this.mTFTPSettings.Timeout;
                    __log.InfoFormat("Timeout: {0}", this.mTimeout);
                    this.mRetries = this.mTFTPSettings.Retries;
                    __log.InfoFormat("Retries: {0}", this.mRetries);
                    this.mAllowDirectoryJunctions = this.mTFTPSettings.AllowDirectoryJunctions;
                    __log.InfoFormat("AllowDirectoryJunctions: {0}", this.mAllowDirectoryJunctions);
                }
                catch (Exception ex)
                {
                    __log.Error("Can not Reload Settings, because of error:", ex);
                }
            }
        }

        /// <summary>
        /// Copies the pending settings into the fields, ensures the root directory and saves the settings.
        /// </summary>
        public void ApplySettings()
        {
            using (__log.Block())
            {
                // None of these copies is guarded, so an exception here reaches the caller before
                // the store is saved.
                this.mReceiveOnly = this.mTFTPSettings.ReceiveOnly;
                __log.InfoFormat("IsReceiveAllowed: {0}", this.mReceiveOnly);
                this.mTransmitOnly = this.mTFTPSettings.TransmitOnly;
                __log.InfoFormat("IsTransmitAllowed: {0}", this.mTransmitOnly);
                this.mAllowAllIP = this.mTFTPSettings.AllowAll;
                __log.InfoFormat("AllowAll: {0}", this.mAllowAllIP);
                this.mSIPList = this.mTFTPSettings.SIPList;
                __log.InfoFormat("SIPList: {0}", string.Join(", ", (string[])this.mSIPList.ToArray(typeof(string))));
                this.mEIPList = this.mTFTPSettings.EIPList;
                __log.InfoFormat("EIPList: {0}", string.Join(", ", (string[])this.mEIPList.ToArray(typeof(string))));
                this.mUsedNIC = this.mTFTPSettings.UsedNIC;
                __log.InfoFormat("UsedNIC: {0}", this.mUsedNIC);
                this.mRenameExistingFiles = this.mTFTPSettings.RenameExistingFiles;
                __log.InfoFormat("RenameExistingFiles: {0}", this.mRenameExistingFiles);
                // Only the field is set here; the static ForceAsciiErrors flag catches up on the
                // next read of ForceAsciiErrorMessages, whose getter copies the field into it.
                this.mForceAsciiErrorMessages = this.mTFTPSettings.ForceAsciiErrorMessages;
                __log.InfoFormat("ForceAsciiErrorMessages: {0}", this.mForceAsciiErrorMessages);
                this.mTimeout = this.mTFTPSettings.Timeout;
                __log.InfoFormat("Timeout: {0}", this.mTimeout);
                this.mRetries = this.mTFTPSettings.Retries;
                __log.InfoFormat("Retries: {0}", this.mRetries);
                this.mSelectedLanguage = this.mTFTPSettings.SelectedLanguage;
                __log.InfoFormat("SelectedLanguage: '{0}'", this.mSelectedLanguage);
                this.mAllowDirectoryJunctions = this.mTFTPSettings.AllowDirectoryJunctions;
                __log.InfoFormat("AllowDirectoryJunctions: {0}", this.mAllowDirectoryJunctions);

                // RootDir is handled last and only takes effect when the directory can be ensured;
                // on failure the store's RootDir is reset to the current directory, so the save
                // below keeps the old root while every other change is still applied and saved.
                try
                {
                    __log.InfoFormat("Ensure TFTP root directory and setting permissions...");
                    DirectoryHelper.EnsureTftpRootDir(this.mTFTPSettings.RootDir);
                    this.mDir = this.mTFTPSettings.RootDir;
                    __log.InfoFormat("RootDir: '{0}'", this.mDir);
                }
                catch (Exception ex)
                {
                    __log.WarnFormat("The directory '{0}' couldn't be created, because of error:{1}{2}", this.mTFTPSettings.RootDir, Environment.NewLine, ex.ToString());
                    this.mTFTPSettings.RootDir = this.mDir;
                    __log.WarnFormat("Rolling back directory change. Setting the root directory to '{0}'.", this.mDir);
                }

                this.mTFTPSettings.SaveSettings();
            }
        }

        public string UsedNIC
        {
            get
            {
                return this.mUsedNIC;
            }

            set
            {
                this.mTFTPSettings.UsedNIC = value;
            }
        }

        public string RootDir
        {
            get
            {
                return this.mDir;
            }

            set
            {
                this.mTFTPSettings.RootDir = value;
            }
        }

        public string SelectedLanguage
        {
            get
            {
                return this.mSelectedLanguage;
            }

            set
            {
                this.mTFTPSettings.SelectedLanguage = value;
            }
        }

        /// <summary>
        /// TFTPServer exposes this as ReceiveOnly, and CheckPermision uses it for write requests.
        /// </summary>
        public bool IsReceiveAllowed
        {
            get
            {
                return this.mReceiveOnly;
            }

            set
            {
                this.mTFTPSettings.ReceiveOnly = value;
            }
        }
        /// <summary>
        /// TFTPServer exposes this as TransmitOnly, and CheckPermision uses it for read requests.
        /// </summary>
        public bool IsTransmitAllowed
        {
            get
            {
                return this.mTransmitOnly;
            }
            set
            {
                this.mTFTPSettings.TransmitOnly = value;
            }
        }
        public bool RenameExistingFiles
        {
            get
            {
                return this.mRenameExistingFiles;
            }
            set
            {
                this.mTFTPSettings.RenameExistingFiles = value;
            }
        }
        public bool AllowAllIP
        {
            get
            {
                return this.mAllowAllIP;
            }
            set
            {
                this.mTFTPSettings.AllowAll = value;
            }
        }
        public ArrayList SIPList
        {
            get
            {
                return this.mSIPList;
            }
            set
            {
                this.mTFTPSettings.SIPList = value;
            }
        }
        public ArrayList EIPList
        {
            get
            {
                return this.mEIPList;
            }
            set
            {
                this.mTFTPSettings.EIPList = value;
            }
        }
        /// <summary>
        /// Unlike the other properties, both accessors also refresh the static ForceAsciiErrors:
        /// after a set the flag holds the staged value while the getter would still return the
        /// applied one, until the next read copies the applied value back.
        /// </summary>
        public bool ForceAsciiErrorMessages
        {
            get
            {
                ForceAsciiErrors = this.mForceAsciiErrorMessages; // do not remove, used in other assemblies
                return this.mForceAsciiErrorMessages;
            }
            set
            {
                ForceAsciiErrors = value; // do not remove, used in other assemblies
                this.mTFTPSettings.ForceAsciiErrorMessages = value;
            }
        }

        /// <summary>
        /// Example of the staging: with 3 in effect, setting Timeout to 5 still reads 3 until
        /// ApplySettings copies 5 from the store.
        /// </summary>
        public int Timeout
        {
            get
            {
                return this.mTimeout;
            }
            set
            {
                this.mTFTPSettings.Timeout = value;
            }
        }
        public int Retries
        {
            get
            {
                return this.mRetries;
            }
            set
            {
                this.mTFTPSettings.Retries = value;
            }
        }

        public bool AllowDirectoryJunctions
        {
            get
            {
                return this.mAllowDirectoryJunctions;
            }
            set
            {
                this.mTFTPSettings.AllowDirectoryJunctions = value;
            }
        }

        /// <summary>
        /// Static mirror written only by the ForceAsciiErrorMessages accessors above.
        /// </summary>
        public static bool ForceAsciiErrors { get; private set; }
    }
}
