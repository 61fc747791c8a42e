/*
 * Holds the TFTP server settings in fields exposed as properties, backed by an in-memory
 * XmlDocument that lives as long as the object. The constructor calls LoadSettings, which reads
 * the settings file, or the embedded default XML when the file is missing or fails to load, copies
 * each value into a field through GetSetting, and fills the two address lists from the IPRange
 * elements. Callers change properties and ranges in memory only. SaveSettings then writes every
 * field back into the config element through SetSetting, rebuilds the IPRanges element from the
 * lists, and writes the document to disk.
 */
using System;
using System.Collections;
using System.Xml;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using ValteMex.Logging;
using TranslationManager;

namespace DataStorage
{
	/// <summary>
	/// Save settings from TFTP (loaded and saved to xml)
	/// </summary>
	public class TFTPSettings
	{
		/// <summary>
		/// Kept between load and save and edited in place, so elements this class does not manage
		/// are carried through a save unchanged.
		/// </summary>
		private XmlDocument mXmlDataStore;
        /// <summary>
        /// Both pointers are set only by LoadSettings; SetSettingIPRange and SetSetting dereference
        /// them, so the loaded document must contain these paths.
        /// </summary>
        private XmlNode mNodePointerIPRanges = null;
        private XmlNode mNodePointerConfig = null;
		/// <summary>
		/// The list returned by GetElementsByTagName is live, and it is read only by
		/// LoadIPRangeList.
		/// </summary>
		private XmlNodeList mNodesIPRange;
        private ValteMex.Logging.Log mLogger = new Log();
		private const FileAttributes FileReadOnlyAttr = FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.System;
		/// <summary>
		/// SetAttributes replaces the whole attribute set, so applying this before loading or
		/// writing drops any read-only, hidden or system flag on the file.
		/// </summary>
		private const FileAttributes FileArchiveAttr = FileAttributes.Archive | FileAttributes.Normal;

        /// <summary>
        /// A machine-wide path under the common application data folder, shared by every instance
        /// because the field is static.
        /// </summary>
        static string settfile = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),"ValteMex", "TFTPSettings.xml");
        /// <summary>
        /// Handed to the translation helper only when no settings file exists, to pick the first
        /// language.
        /// </summary>
        private static string SWRootDirectoryLocalizationPath = @"SOFTWARE\ValteMex.Net\TFTP Server\Localization";
		private string mUsedNIC;
		private string mRootDir;
		private bool mReceiveOnly; // only receive files, v1.3
		private bool mAllowAll;
        private bool mTransmitOnly;
		private bool mAutoSystemStartup;
		private bool mShowInTaskTray;
		private bool mRenameExistingFiles;
		private bool mForceAsciiErrorMessages;
		private int mTimeout;
		private int mRetries;
        /// <summary>
        /// SIPList and EIPList are parallel: index i of each forms one start/end range, so every
        /// add or remove must touch both.
        /// </summary>
        private ArrayList mSIPList = new ArrayList();

        /// <summary>
        /// Starts empty so that LoadSettings can tell whether a language was already chosen before
        /// reading the file.
        /// </summary>
        private string mSelectedLanguage = string.Empty;
		private ArrayList mEIPList = new ArrayList();

        public string UsedNIC
		{
			get
			{
				return mUsedNIC;
			}
			set
			{
				mUsedNIC = value;
			}
		}

		public string RootDir
		{
			get
			{
				return mRootDir;
			}
			set
			{
				mRootDir = value;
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
                this.mSelectedLanguage = value;
            }
        }

		public bool ReceiveOnly
		{
			get
			{
				return this.mReceiveOnly;
			}
			set
			{
				this.mReceiveOnly = value;
			}
		}

        public bool TransmitOnly
        {
            get
            {
                return this.mTransmitOnly;
            }
            set
            {
                this.mTransmitOnly = value;
            }
        }

		public bool AllowAll
		{
			get
			{
				return mAllowAll;
			}
			set
			{
				mAllowAll = value;
			}
		}

		public ArrayList SIPList
		{
			get
			{
				return mSIPList;
			}
			set
			{
				mSIPList = value;
			}
		}

		public ArrayList EIPList
		{
			get 
			{
				return mEIPList;
			}
			set 
			{ 
				mEIPList = value; 
			}
		}

        public bool AutoSystemStartup
		{
			get
			{
				return mAutoSystemStartup;
			}
			set
			{
				mAutoSystemStartup = value;
			}		
		}

		public bool ShowInTaskTray
		{
			get 
			{
				return this.mShowInTaskTray;
			}
			set
			{
				this.mShowInTaskTray = value;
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
				this.mRenameExistingFiles = value;
			}
		}

		public bool ForceAsciiErrorMessages
		{
			get
			{
				return this.mForceAsciiErrorMessages;
			}
			set
			{
				this.mForceAsciiErrorMessages = value;
			}
		}

		public int Timeout
		{
			get
			{
				return this.mTimeout;
			}
			set
			{
				this.mTimeout = value;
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
				this.mRetries = value;
			}
		}

        public bool AllowDirectoryJunctions { get; set; }

		//constructor, create the object
		public TFTPSettings()
		{			
			// The document must exist before LoadSettings, which loads into it.
			mXmlDataStore = new XmlDocument();
			//load settings from the settings file to XmlDocument (=> in memory)
			LoadSettings();
		}

		public void LoadSettings()
		{
            try
            {
                if (System.IO.File.Exists(settfile))
                {
                    try
                    {
                        // Clears restrictive file flags first, so the load is not blocked by them.
                        System.IO.File.SetAttributes(settfile, FileArchiveAttr);
                        mXmlDataStore.Load(settfile);
                    }
                    catch (System.Exception e)
                    {
                        mLogger.ErrorFormat("Failed loading settings on initialize, because of error: {0}", e.ToString());
                        // A malformed or unreadable file is replaced in memory by the defaults.
                        // Here the language is not taken from the helper, so it comes from the
                        // default XML.
                        mXmlDataStore.LoadXml(StandartXML.TFTSettings);
                        mLogger.Info("Loading default settings");
                    }
                }
                else
                {
                    mXmlDataStore.LoadXml(StandartXML.TFTSettings);
                    // This runs only on first start, with no settings file. The value set here
                    // makes the file's SelectedLanguage check below skip.
                    mSelectedLanguage = TranslationHelper.GetPrimaryLanguageCode(TFTPSettings.SWRootDirectoryLocalizationPath);
                }
                mNodePointerConfig = mXmlDataStore.SelectSingleNode(@"root/tftp-settings/config");
                mNodePointerIPRanges = mXmlDataStore.SelectSingleNode(@"root/tftp-settings/IPRanges");
                // Any key that is missing or cannot be converted takes the default given here,
                // with a logged warning.
                mAllowAll = GetSetting("AllowAllIP", true);
                mReceiveOnly = GetSetting("ReceiveOnly", false);
                mTransmitOnly = GetSetting("TransmitOnly", false);
                mRootDir = GetSetting("RootDir", string.Empty);
                mAutoSystemStartup = GetSetting("AutoSystemStartUp", false);
                mShowInTaskTray = GetSetting("TaskTray", false);
                mNodesIPRange = mXmlDataStore.GetElementsByTagName("IPRange");
                // The stored language is taken only while the field is still empty. A second
                // LoadSettings call on the same object therefore keeps the language already in
                // memory.
                if (mXmlDataStore.GetElementsByTagName("SelectedLanguage")[0] != null && string.IsNullOrEmpty(mSelectedLanguage))
                {                    
                    this.mSelectedLanguage = mXmlDataStore.GetElementsByTagName("SelectedLanguage")[0].Attributes[0].Value;
                }
                // These presence checks avoid a GetSetting warning for keys absent from older
                // files. Each else branch sets the same value GetSetting would return as its
                // default.
                if (mXmlDataStore.GetElementsByTagName("ForceAsciiErrorMessages")[0] != null)
                {
                    mForceAsciiErrorMessages = GetSetting("ForceAsciiErrorMessages", false);
                }
                else
                {
                    this.mForceAsciiErrorMessages = false;
                }
                if (mXmlDataStore.GetElementsByTagName("Timeout")[0] != null)
                {
                    mTimeout = GetSetting("Timeout", 3);
                }
                else
                {
                    mTimeout = 3;
                }
                if (mXmlDataStore.GetElementsByTagName("Retries")[0] != null)
                {
                    mRetries = GetSetting("Retries", 6);
                }
                else
                {
                    mRetries = 6;
                }
                if (mXmlDataStore.GetElementsByTagName("RenameExistingFiles")[0] != null)
                {
                    mRenameExistingFiles = GetSetting("RenameExistingFiles", false);
                }
                else
                {
                    this.mRenameExistingFiles = false;
                }
                if (mXmlDataStore.GetElementsByTagName("UsedNIC")[0] != null)
                {
                    mUsedNIC = GetSetting("UsedNIC", "Any");
                }
                else
                {
                    this.mUsedNIC = "Any";
                }

                if (mXmlDataStore.GetElementsByTagName("AllowDirectoryJunctions")[0] != null)
                {
                    this.AllowDirectoryJunctions = GetSetting("AllowDirectoryJunctions", false);
                }
                else
                {
                    this.AllowDirectoryJunctions = false;
                }
                // This runs last, after mNodesIPRange is set. Any exception before this point
                // skips it and leaves the lists as they were.
                this.LoadIPRangeList();
            }
            catch (System.Exception err)
            {
                // Failures are only logged. Fields not reached yet keep their earlier values, and
                // those are the type defaults on the first load.
                mLogger.ErrorFormat("Failed loading settings, because of error: {0}", err.ToString());
            }
		}

        /// <summary>
        /// Reads the value of one setting; a missing or malformed value gives its default.
        /// </summary>
        private T GetSetting<T>(string keyName, T defaultValue)
        {
            try
            {
                // The search covers the whole document, not only the config element, and reads the
                // first attribute of the first match. For example, value="3" with an int default
                // becomes 3, and value="True" with a bool default becomes true. A missing element
                // throws, which is caught below.
                return (T)System.Convert.ChangeType(mXmlDataStore.GetElementsByTagName(keyName)[0].Attributes[0].Value, typeof(T));
            }
            catch (System.Exception e)
            {
                mLogger.WarnFormat("Failed loading setting {0}, using {1}, because of error: {2}", keyName, defaultValue, e.Message);
                return defaultValue;
            }
        }
		
        /// <summary>
        /// Clearing first lets a reload replace the lists rather than append duplicates. An IPRange
        /// lacking a start or end attribute throws, and the exception propagates to LoadSettings.
        /// </summary>
        private void LoadIPRangeList()
		{
			mSIPList.Clear();
			mEIPList.Clear();

			string StartAddr = "";
			string EndAddr = "";
			
			foreach (XmlNode ipRangeNode in mNodesIPRange)
			{
				StartAddr = ipRangeNode.Attributes["start"].Value;
				EndAddr = ipRangeNode.Attributes["end"].Value;
				
				mSIPList.Add(StartAddr);
				mEIPList.Add(EndAddr);	

			}
		}

		/// <summary>
		/// This adds no validation or duplicate check. Appending to both lists keeps each pair at
		/// the same index.
		/// </summary>
		public void AddIPRange(string SIP, string EIP)
		{
			mSIPList.Add(SIP.ToString());
			mEIPList.Add(EIP.ToString());
		}

		public bool CheckIPRange(string SIP, string EIP)
		{
			return this.FindIPRange(SIP, EIP) >= 0;
		}

		public void DeleteIPRange(string startAddr, string endAddr)
		{
			// Only the first matching pair is removed. An unknown pair leaves both lists
			// untouched.
			int iIndex = this.FindIPRange(startAddr, endAddr);
            if (iIndex < 0)
				return;

			mSIPList.RemoveAt(iIndex);
			mEIPList.RemoveAt(iIndex);
		}

		//--private helper functions--
		private int FindIPRange(string startIP, string endIP)
		{
			// Scans for the first index where both the start and the end text are equal.
			// String.Compare here is case-sensitive and culture-aware, not ordinal.
			if(mSIPList.Count > 0)
			{
				for(int i = 0; i < mSIPList.Count; i++)
				{
					if(String.Compare(startIP, mSIPList[i].ToString()) == 0 && String.Compare(endIP, mEIPList[i].ToString()) == 0)
					{
						return i; //lets return the index position
					}
				}
			}	
			
			return -1; //if we have a length = 0 or nothing was found, return -1, means not found at all
		}
		
		//--private helper functions--
		private void SetSettingIPRange()
		{          
			
            // RemoveAll also drops the node's own attributes. The element is then rebuilt from the
            // lists, so the in-memory lists fully replace the stored ranges.
            mNodePointerIPRanges.RemoveAll();
            
            XmlNode   newXmlNode;
            XmlAttribute startAttribute;
            XmlAttribute endAttribute;

			// The loop is bounded by SIPList alone, so EIPList must be at least as long.
			for( int i = 0; i < SIPList.Count; i++ )
			{				
				string tmpStartIpaddress = SIPList[i].ToString();
				string tmpEndIpAddress = EIPList[i].ToString();

				newXmlNode = mXmlDataStore.CreateNode(XmlNodeType.Element, "IPRange", String.Empty);
 				startAttribute = mXmlDataStore.CreateAttribute("start");
				endAttribute = mXmlDataStore.CreateAttribute("end");
	
				startAttribute.Value = tmpStartIpaddress;
				endAttribute.Value = tmpEndIpAddress;
	
				newXmlNode.Attributes.Append(startAttribute);
				newXmlNode.Attributes.Append(endAttribute);
				
                mNodePointerIPRanges.AppendChild(newXmlNode);
			}
		}

		/// <summary>
		/// KeyName is used as a relative XPath under config, so it must be a plain element name. A
		/// missing key is created as &lt;KeyName value=""/&gt;, and the value always goes into the
		/// element's first attribute. Convert.ToString writes a bool as "True" or "False", which
		/// GetSetting converts back.
		/// </summary>
		public void SetSetting(String KeyName, Object Value)
		{
			String val = System.Convert.ToString(Value);
            XmlNode container = mNodePointerConfig.SelectSingleNode(KeyName);
    
            //if we not got anything createnew
            if(container == null)
            {
                XmlAttribute attr = mXmlDataStore.CreateAttribute("value");
                container = mXmlDataStore.CreateElement(KeyName);
                container.Attributes.Append(attr);
                mNodePointerConfig.AppendChild(container);
            }
            container.Attributes[0].Value = val;
		}

		/// <summary>
		/// Every field is pushed into the document before it is written. Exceptions are logged, not
		/// thrown, so callers get no sign of failure.
		/// </summary>
		public void SaveSettings()
		{
            try
            {
                this.SetSetting("RootDir", this.mRootDir);
                this.SetSetting("AllowAllIP", this.mAllowAll);
                this.SetSetting("ReceiveOnly", this.mReceiveOnly);
                this.SetSetting("TransmitOnly", this.mTransmitOnly);
                this.SetSetting("AutoSystemStartUp", this.mAutoSystemStartup);
                this.SetSetting("TaskTray", this.mShowInTaskTray);
                this.SetSetting("UsedNIC", this.mUsedNIC);
                this.SetSetting("RenameExistingFiles", this.mRenameExistingFiles);
                this.SetSetting("ForceAsciiErrorMessages", this.mForceAsciiErrorMessages);
                this.SetSetting("Timeout", this.mTimeout);
                this.SetSetting("Retries", this.mRetries);
                this.SetSetting("SelectedLanguage", this.mSelectedLanguage);
                this.SetSetting("AllowDirectoryJunctions", this.AllowDirectoryJunctions);
                SetSettingIPRange();

                if(System.IO.File.Exists(TFTPSettings.settfile))
                    System.IO.File.SetAttributes(TFTPSettings.settfile, FileArchiveAttr);
                try {
                    // Creating the StreamWriter creates the file when it is missing and empties it
                    // otherwise, so the file exists before the access rule below is applied.
                    new StreamWriter(TFTPSettings.settfile).Close();
                }
                catch{}
                try
                {
                    // If the file still does not exist here, the method returns without writing
                    // the document.
                    if(!System.IO.File.Exists(settfile))
                        return;
                    FileInfo fInfo = new FileInfo(settfile);
                    FileSecurity fSecurity = fInfo.GetAccessControl();
                    // Adds an allow-Read rule for the well-known everyone group to the file's
                    // existing rules.
                    SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                    fSecurity.AddAccessRule(new FileSystemAccessRule(sid, FileSystemRights.Read, AccessControlType.Allow));
                    fInfo.SetAccessControl(fSecurity);
                }
                catch (System.Exception e)
                {
                    mLogger.WarnFormat("Failed applying file permissions, because of error: {0}", e.ToString());
                }
                // The in-memory document, including any elements added by SetSetting, overwrites
                // the file.
                mXmlDataStore.Save(TFTPSettings.settfile);
            }
            catch (System.Exception err)
            {
                mLogger.ErrorFormat("Failed saving settings, because of error: {0}", err.ToString());
            }
		}

        /// <summary>
        /// Checks that the root directory contains no "..." and is not
        /// just a backslash.
        /// </summary>
        /// <returns>true if the root directory is acceptable</returns>
        public bool IsValidRootDir()
        {
            bool valid = true;
            // This is a substring test, so "C:\a...b" is rejected as well. Only a lone backslash
            // is rejected exactly, so "\\" or ".." pass.
            if (mRootDir.Contains("...") || mRootDir == @"\")
                valid = false;
            return valid;
        }
	}
}
