/*
 * Edits a TFTPSettings object in place through a tabbed dialog and decides when those edits are
 * kept. ConfigForm_Load copies the settings into the controls, and from then on nearly every
 * change handler writes its control's value straight into mSettings, so the settings object
 * follows the form as it is edited. OK validates the server binding string and the root directory,
 * saves, asks a running Instance to reload and raises OnRootFolderChanged; Cancel calls
 * LoadSettings to throw the edits away. Server bindings are held as one string in
 * mSettings.UsedNIC: GetServerBindings rebuilds it after every list or option change, and
 * LoadServerBinding, IsBindingStringValid and GetIpDisplayString parse it back. A timer polls
 * Instance.Started so the Start and Stop buttons stay in step with the server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.IO;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using DataStorage;
using TFTPServer.GUI.Utility;
using TFTPServerStringResources;
using TranslationManager;

namespace TFTPServer.GUI
{
    public partial class ConfigForm : Form
    {

        /// <summary>
        /// Matches text that begins with two backslashes followed by at least two more characters,
        /// the first of which is not a backslash, such as \\host\share; btnOK_Click uses it to tell
        /// a UNC root directory apart from a drive path.
        /// </summary>
        private const string uncPathRegularExpressionPattern = @"^[\\]{2}([^\\]+)+(.)+$";

        /// <summary>
        /// Shared settings object that the handlers edit live; it is saved only on OK and reread
        /// from storage on Cancel.
        /// </summary>
        private TFTPSettings mSettings;

        /// <summary>
        /// Tray icon of the owning window; its Visible flag follows chbAddTrayIcon at once, not
        /// only on OK.
        /// </summary>
        NotifyIcon mParentTrayIcon;

        /// <summary>
        /// Owning window, sent to the back whenever the tray option changes.
        /// </summary>
        Form mParentForm;

        /// <summary>
        /// Root directory as loaded; btnOK_Click repeats the UNC and network drive checks only when
        /// the text box no longer equals it.
        /// </summary>
        string mCurrentRootFolder;

        /// <summary>
        /// Set through SetLogger; the catch blocks of the OK, Cancel, Start, Stop and timer
        /// handlers write to it without a null check.
        /// </summary>
        ValteMex.Logging.Log mLogger;

        /// <summary>
        /// Raised after every successful save on OK, whether or not the root directory text
        /// changed.
        /// </summary>
        public event EventHandler OnRootFolderChanged;

        /// <summary>
        /// Builds the controls only; mSettings and the parent references stay null, so
        /// ConfigForm_Load and most handlers need the other constructor.
        /// </summary>
        public ConfigForm()
        {
            InitializeComponent();
        }

        public ConfigForm(TFTPSettings TFTPSet, bool Connected, NotifyIcon ParentTrayIcon, Form ParentForm)
        {
            InitializeComponent();
            mSettings = TFTPSet;
            // Settings are reread from storage before LocalizeStringsInControls, which takes its
            // language from mSettings.SelectedLanguage.
            mSettings.LoadSettings();
            LocalizeStringsInControls();
            mParentTrayIcon = ParentTrayIcon;
            mParentForm = ParentForm;
            // Sets the buttons and status text from the state passed in, until the first timer
            // tick replaces them with Instance.Started.
            this.IsConnected = Connected;
        }



        /// <summary>
        /// Kept in the UI rather than in a field: it is true exactly when btnStop is enabled, which
        /// both this setter and tStausTFTPService_Tick update, so it tracks Instance.Started within
        /// one 200 ms tick.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return btnStop.Enabled;
            }
            set
            {
                btnStart.Enabled = !value;
                btnStop.Enabled = value;
                lblDynamicTFTPStatus.Text = (value) ? Constants.TFTP_STATUS_ON : Constants.TFTP_STATUS_OFF;
            }
        }

        /// <summary>
        /// Call this before the form handles events, because the catch blocks log through mLogger.
        /// </summary>
        public void SetLogger(ValteMex.Logging.Log logger)
        {
            mLogger = logger;
        }

        private void ConfigForm_Load(object sender, EventArgs e)
        {
            // Remembers the normal list background before greying this list, so SetEnableState can
            // restore it; the available-address list stays enabled for double clicks but looks
            // read-only.
            _activeListBackColor = lstAvailableAddresses.BackColor;
            lstAvailableAddresses.BackColor = BackColor;

            textBoxRootDir.Text = mSettings.RootDir;
            mCurrentRootFolder = textBoxRootDir.Text;
            chbAddTrayIcon.Checked = mSettings.ShowInTaskTray;
            // Starts the 200 ms status poll; ConfigForm_FormClosing stops it.
            tStausTFTPService.Start();
            // Both buttons start unchecked, so exactly one of these two assignments changes a
            // state, and its CheckedChanged handler writes AllowAll back and updates the IP edit
            // panel for the loaded value.
            rdbtnAllowAll.Checked = mSettings.AllowAll;
            rdbtnAllowFromList.Checked = !mSettings.AllowAll;
            // Both flags true selects the combined option; ReceiveOnly alone selects receive only,
            // and TransmitOnly alone selects send only.
            radioButtonReceive.Checked = mSettings.ReceiveOnly && !mSettings.TransmitOnly;
            radioButtonTransmit.Checked = mSettings.TransmitOnly && !mSettings.ReceiveOnly;
            radioButtonBoth.Checked = mSettings.TransmitOnly && mSettings.ReceiveOnly;
            // SIPList and EIPList are parallel lists of range starts and ends; index i-1 of each
            // forms one IpRangeDescriptor, so after loading, entry k of PermitList matches entry k
            // of both lists.
            for (int i = 1; i <= mSettings.SIPList.Count; i++)
            {
                PermitList.Items.Add
                (
                    new IpRangeDescriptor
                    (
                        mSettings.SIPList[i - 1].ToString(),
                        mSettings.EIPList[i - 1].ToString()
                    )
                );
            }

            // Fills the double-click source list with the machine's current addresses.
            LoadCurrentlyAvailableAddresses();

            //Write tooltips
            toolTipRename.SetToolTip(checkBoxRenameExistingFile, TFTPServerStrings.TFTPServerGUI_ConfigForm_RenameTooltip);

            // force ascii
            toolTipRename.SetToolTip(checkBoxForceASCII, TFTPServerStrings.TFTPServerGUI_ConfigForm_ForceUseAsciiTooltip);

            // The designer leaves these unchecked, so each stored true fires the matching handler,
            // which writes the same value back.
            checkBoxRenameExistingFile.Checked = mSettings.RenameExistingFiles;
            checkBoxForceASCII.Checked = mSettings.ForceAsciiErrorMessages;
            checkBoxAllowDirectoryJunctions.Checked = mSettings.AllowDirectoryJunctions;

            // timeout
            if (mSettings.Timeout >= nudTimeout.Minimum && mSettings.Timeout <= nudTimeout.Maximum)
            {
                // A stored timeout inside nudTimeout's 1 to 20 range is shown; otherwise the
                // control keeps its default of 3 and that value replaces the stored one, so a
                // stored 30 becomes 3.
                nudTimeout.Value = mSettings.Timeout;
            }
            else
                mSettings.Timeout = (int)nudTimeout.Value;

            // retries
            if (mSettings.Retries >= nudRetries.Minimum && mSettings.Retries <= nudRetries.Maximum)
            {
                // Same clamp for retries against 1 to 10, falling back to the designer value of 6.
                nudRetries.Value = mSettings.Retries;
            }
            else
                mSettings.Retries = (int)nudRetries.Value;

            // get used nic string
            string strBinding = mSettings.UsedNIC;
            // A null UsedNIC is treated as an empty binding, which LoadServerBinding shows as
            // custom mode with an empty list.
            if (strBinding == null)
            {
                strBinding = string.Empty;
            }
            LoadServerBinding(strBinding.Trim());

            LoadAvailableLocalizations();
        }

        private void LoadAvailableLocalizations()
        {
            // Lists every available language and then selects the current one; if that object is
            // not among the items, the combo box stays unselected and btnOK_Click falls back to
            // the current code.
            foreach (var language in TranslationHelper.AvailableLanguages.Values)
            {
                this.cbDisplayLanguage.Items.Add(language);
            }
            this.cbDisplayLanguage.SelectedItem = TranslationHelper.SelectedLocalizationInfo;
        }

        private void LoadCurrentlyAvailableAddresses()
        {
            // Cleared first, so repeated calls do not stack duplicate entries.
            lstAvailableAddresses.Items.Clear();
            foreach (IPAddress ip in Helpers.GetIPAddresses())
            {
                lstAvailableAddresses.Items.Add(ip.ToString());
            }
        }

        /// <summary>
        /// The Add button and the permit list are usable only in list mode; Remove starts disabled,
        /// and UpdateRangeGUI enables it once a range is selected.
        /// </summary>
        private void UpdateIPEditPanel()
        {
            btnAddRangeIp.Enabled =
            PermitList.Enabled = !(mSettings.AllowAll);
            btnDeleteRange.Enabled = false;
        }

        /// <summary>
        /// Resolves the host name through DNS and returns its IPv4 addresses as strings, leaving
        /// out IPv6 and other families.
        /// </summary>
        private ArrayList GetIPAddresses()
        {
            ArrayList ret = new ArrayList();
            IPAddress[] hostAddress = System.Net.Dns.GetHostEntry(Dns.GetHostName()).AddressList;
            for (int i = 0; i < hostAddress.Length; i++)
            {
                if (hostAddress[i].AddressFamily == AddressFamily.InterNetwork)
                {
                    ret.Add(hostAddress[i].ToString());
                }
            }
            return ret;
        }

        private void buttonBrowseDir_Click(object sender, EventArgs e)
        {
            // The dialog result is not checked; a non-empty SelectedPath is taken as the choice,
            // and writing the text box also fires textBoxRootDir_TextChanged.
            folderBrowserDialog1.ShowDialog();

            if (folderBrowserDialog1.SelectedPath != string.Empty)
            {
                textBoxRootDir.Text = folderBrowserDialog1.SelectedPath;
                mSettings.RootDir = textBoxRootDir.Text;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The checks run in order, and each failure shows a message and returns with the form
            // open and nothing saved: first the binding string, then the root directory, then, for
            // a changed root, its drive.
            try
            {
                // validate binding string
                if (!IsBindingStringValid(mSettings.UsedNIC))
                {
                    MessageBox.Show(TFTPServerStrings.TFTPServerGUI_ConfigForm_Msg_BindingError,
                                    TFTPServerStrings.TFTPServerGUI_ConfigForm_Msg_InvalidBinding, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                // The directory must pass the settings object's own check and must also exist on
                // disk.
                if (!(mSettings.IsValidRootDir() && Directory.Exists(mSettings.RootDir)))
                {
                    MessageBox.Show(string.Format(TFTPServerStrings.TFTPServerGUI_ConfigForm_Msg_InvalidDirectoryFormatString, mSettings.RootDir), TFTPServerStrings.TFTPServerGUI_ConfigForm_Msg_Error,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // Only a root that differs from the loaded one is checked here, so an unchanged
                // path passes without the drive test.
                if (!mCurrentRootFolder.Equals(textBoxRootDir.Text, StringComparison.InvariantCulture))
                {
                    Regex regex = new Regex(uncPathRegularExpressionPattern);
                    // A UNC path shows only an information message and saving continues; a drive
                    // path on a mapped network drive stops with a warning.
                    if (regex.IsMatch(textBoxRootDir.Text))
                    {
                        MessageBox.Show(TFTPServerStrings.TFTPServerGUI_ConfigForm_Msg_NoRWAccess, TFTPServerStrings.TFTPServerGUI_ConfigForm_Msg_Information, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        // DriveInfo is built from the root path, and DriveType.Network marks a
                        // mapped network drive letter.
                        DriveInfo drive = new DriveInfo(textBoxRootDir.Text);
                        if (drive.DriveType == DriveType.Network)
                        {
                            MessageBox.Show(TFTPServerStrings.TFTPServerGUI_ConfigForm_Msg_CantUseMappedDrive, TFTPServerStrings.TFTPServerGUI_ConfigForm_Msg_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                    }
                }

                // With no language selected, the stored code stays the one currently in use.
                TranslationManager.LanguageInfo selectedLanguage = cbDisplayLanguage.SelectedItem as TranslationManager.LanguageInfo;
                mSettings.SelectedLanguage = selectedLanguage != null ? selectedLanguage.Code : TranslationHelper.SelectedLocalizationInfo.Code;

                mSettings.SaveSettings();

                // IsConnected reflects the buttons and Instance.Started reflects the server
                // itself; the reload runs only when both are true.
                if (IsConnected && Instance.Started)
                {
                    Instance.ReloadSettings();
                }
                if (OnRootFolderChanged != null)
                    OnRootFolderChanged(this, EventArgs.Empty);
                // Runs after saving, so the new language code is already stored when the restart
                // notice appears.
                SelectLanguage(selectedLanguage);
                Close();
            }
            catch (Exception ex)
            {
                // Any exception from validation, saving or reloading leaves the form open, shows a
                // generic error and logs the details.
                MessageBox.Show(this, TFTPServerStrings.TFTPServerGUI_UnexpectedError, TFTPServerStrings.TFTPServerGUI_ValteMexTftpServer, MessageBoxButtons.OK, MessageBoxIcon.Error);
                mLogger.Error("btnOK_Click : " + ex.ToString());
                return;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // The handlers have already written edits into the shared settings object, so
                // rereading storage is what discards them; the form closes even if that read
                // fails.
                mSettings.LoadSettings();
            }
            catch (Exception ex)
            {
                mLogger.Error("btnCancel_Click : " + ex.ToString());
            }
            finally
            {
                Close();
            }
        }

        private void chbAddTrayIcon_CheckedChanged(object sender, EventArgs e)
        {
            // Applied to the tray icon at once rather than on OK.
            mSettings.ShowInTaskTray = chbAddTrayIcon.Checked;
            mParentTrayIcon.Visible = chbAddTrayIcon.Checked;
            mParentForm.SendToBack();
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            this.UseWaitCursor = true;
            // The status timer is paused so a tick cannot re-enable Start while the server is
            // starting, and Refresh repaints the disabled button before the blocking call.
            tStausTFTPService.Enabled = false;
            btnStart.Enabled = false;
            this.Refresh();
            string strClientName = null;
            try
            {
                // A non-null name means the port is busy (see the comment in finally); this return
                // still passes through finally, which re-enables Start and the timer without a
                // second error, because strClientName is set.
                strClientName = NetWorkUtility.GetTFTPProcessName();
                if (strClientName != null)
                {
                    this.UseWaitCursor = false;
                    MessageBox.Show(string.Format(Constants.TFTP_IS_BUSY_BODY, strClientName), Constants.TFTP_IS_BUSY_TITLE,
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                // IsConnected changes only on success; after a false return or an exception it
                // stays false, and finally reports the failure.
                if (Instance.Start())
                {
                    IsConnected = true;
                }
            }
            catch (Exception ex)
            {
                mLogger.Error("btnStart_Click : " + ex.ToString());
            }
            finally
            {
                this.UseWaitCursor = false;
                // Failure is judged by IsConnected, so a false return from Instance.Start and a
                // caught exception both end here.
                if (!IsConnected)
                {
                    if (strClientName == null) // the busy port has had its own warning
                        MessageBox.Show(TFTPServerStrings.TFTPServerGUI_ConfigForm_Msg_CannotStartService,
                                        TFTPServerStrings.TFTPServerGUI_ConfigForm_Msg_Error,
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    btnStart.Enabled = true;
                }
                // Polling resumes on every path, including the busy-port return.
                tStausTFTPService.Enabled = true;
                this.Refresh();
            }
        }


        private void btnStop_Click(object sender, EventArgs e)
        {
            this.UseWaitCursor = true;
            try
            {
                // A false return or an exception leaves IsConnected true, and finally turns that
                // into an error message; the still running timer then sets the buttons from
                // Instance.Started.
                if (Instance.Stop())
                {
                    IsConnected = false;
                }
            }
            catch (Exception ex)
            {
                mLogger.Error("btnStop_Click : " + ex.ToString());
            }
            finally
            {

                this.UseWaitCursor = false;
                if (IsConnected)
                {
                    MessageBox.Show(TFTPServerStrings.TFTPServerGUI_ConfigForm_Msg_CannotStopService, TFTPServerStrings.TFTPServerGUI_ConfigForm_Msg_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                this.Refresh();

            }
        }

        private void tStausTFTPService_Tick(object sender, EventArgs e)
        {
            // Every 200 ms, mirrors Instance.Started into the label and buttons, so changes made
            // outside this form also show up; errors are only logged.
            try
            {
                if (Instance.Started)
                {
                    lblDynamicTFTPStatus.Text = Constants.TFTP_STATUS_ON;
                    btnStop.Enabled = true;
                    btnStart.Enabled = false;
                }
                else
                {
                    lblDynamicTFTPStatus.Text = Constants.TFTP_STATUS_OFF;
                    btnStop.Enabled = false;
                    btnStart.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                mLogger.Error("tStausTFTPService_Tick : " + ex.ToString());
            }
        }

        /// <summary>
        /// This handler and the next two fire on both checking and unchecking and do not read
        /// Checked, so the flags end as written by whichever ran last; this one writes receive
        /// only.
        /// </summary>
        private void radioButtonReceive_CheckedChanged(object sender, EventArgs e)
        {
            mSettings.ReceiveOnly = true;
            mSettings.TransmitOnly = false;
        }

        private void radioButtonTransmit_CheckedChanged(object sender, EventArgs e)
        {
            mSettings.ReceiveOnly = false;
            mSettings.TransmitOnly = true;
        }

        /// <summary>
        /// The combined send-and-receive option is stored as both flags true.
        /// </summary>
        private void radioButtonBoth_CheckedChanged(object sender, EventArgs e)
        {
            mSettings.ReceiveOnly = true;
            mSettings.TransmitOnly = true;
        }

        /// <summary>
        /// Also fires on uncheck; AllowAll ends as written by whichever of this handler and
        /// rdbtnAllowFromList_CheckedChanged ran last.
        /// </summary>
        private void rdbtnAllowAll_CheckedChanged(object sender, EventArgs e)
        {
            mSettings.AllowAll = true;
            UpdateIPEditPanel();
        }

        /// <summary>
        /// Also recomputes Remove, because a range may already be selected when list mode is turned
        /// on.
        /// </summary>
        private void rdbtnAllowFromList_CheckedChanged(object sender, EventArgs e)
        {
            mSettings.AllowAll = false;
            UpdateIPEditPanel();
            UpdateRangeGUI();
        }

        /// <summary>
        /// Remove is enabled only in list mode with a selected range; outside list mode it keeps
        /// the state UpdateIPEditPanel gave it.
        /// </summary>
        private void UpdateRangeGUI()
        {
            if (rdbtnAllowFromList.Checked)
            {
                if (PermitList.Items.Count == 0 || PermitList.SelectedIndex == -1)
                {
                    btnDeleteRange.Enabled = false;
                }
                else
                {
                    btnDeleteRange.Enabled = true;
                }
            }
        }

        private void btnAddRangeIp_Click(object sender, EventArgs e)
        {
            // The dialog receives the settings object and the list box itself, and the Remove
            // state is recomputed after it closes.
            AddIPAddrRange frmAddRange = new AddIPAddrRange(mSettings, PermitList);

            frmAddRange.ShowDialog(this);
            // Disposed explicitly, because a form shown with ShowDialog is not disposed when it
            // closes.
            frmAddRange.Dispose();
            UpdateRangeGUI();
        }

        private void btnDeleteRange_Click(object sender, EventArgs e)
        {
            IpRangeDescriptor ipRange;
            if (PermitList.SelectedItem != null)
            {
                ipRange = (IpRangeDescriptor)PermitList.SelectedItem;
                // The range leaves the settings by its start and end addresses and leaves the list
                // box by index, so both drop the same entry.
                mSettings.DeleteIPRange(ipRange.StartAddress, ipRange.EndAddress);
                PermitList.Items.RemoveAt(PermitList.SelectedIndex);
            }
            else
            {
                MessageBox.Show(TFTPServerStrings.TFTPServerGUI_ConfigForm_Msg_SelectIpRange, TFTPServerStrings.TFTPServerGUI_ConfigForm_Msg_Information, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            UpdateRangeGUI();
        }

        private void ConfigForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stops polling, so the timer no longer touches controls of a closing form.
            tStausTFTPService.Stop();
        }

        private void textBoxRootDir_TextChanged(object sender, EventArgs e)
        {
            // Every keystroke updates RootDir; validation waits for OK.
            mSettings.RootDir = textBoxRootDir.Text;
        }

        private void checkBoxRenameExistingFile_CheckedChanged(object sender, EventArgs e)
        {
            mSettings.RenameExistingFiles = checkBoxRenameExistingFile.Checked;
        }

        private void checkBoxForceASCII_CheckedChanged(object sender, EventArgs e)
        {
            mSettings.ForceAsciiErrorMessages = checkBoxForceASCII.Checked;
        }

        private void PermitList_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateRangeGUI();
        }

        #region Server Binding

        /// <summary>
        /// Normal list background, captured in ConfigForm_Load; SetEnableState restores it on list
        /// boxes it enables.
        /// </summary>
        private Color _activeListBackColor = Color.White;

        /// <summary>
        /// The option ("All" or "First") after the last ':' of a server binding string, or an empty string
        /// when there is none or that part ends an IPv6 address.
        /// </summary>
        private static string GetBindingMode(string input)
        {
            string[] tokens = input.Split(new char[] { ':' });
            string mode = tokens.Length > 1 ? tokens[tokens.Length - 1].Trim() : string.Empty;
            return IPHelper.IsBindingOption(mode) ? mode : string.Empty;
        }

        /// <summary>
        /// Valid when at least one comma-separated entry before the mode is "any" in any case or is
        /// accepted by IPHelper.GetSubnetFromString; other, invalid entries do not fail the string.
        /// </summary>
        private bool IsBindingStringValid(string input)
        {
            string[] subnets = null;
            string mode = GetBindingMode(input);

            int stringLength = input.IndexOf(mode) - 1;

            input = (stringLength >= 0) ? input.Remove(stringLength) : input;
            if (input.Length > 0)
            {
                subnets = input.Split(new char[] { ',' });
            }
            // An empty remainder is invalid; the ":All" that GetServerBindings builds for an empty
            // custom list ends here and blocks OK.
            if (subnets == null)
            {
                return false;
            }

            foreach (string s in subnets)
            {
                if (s.ToLowerInvariant().Equals("any"))
                {
                    return true;
                }

                // an IPv4 or IPv6 address or subnet
                string subnet = IPHelper.GetSubnetFromString(s);
                if (!string.IsNullOrEmpty(subnet))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Parses the stored string like IsBindingStringValid, but lists each entry in the form
        /// returned by IPHelper.GetSubnetFromString and silently drops entries it rejects.
        /// </summary>
        private void LoadServerBinding(string input)
        {
            string[] subnets = new string[0];
            string mode = GetBindingMode(input);

            int stringLength = input.IndexOf(mode) - 1;

            input = (stringLength >= 0) ? input.Remove(stringLength) : input;
            if (input.Length > 0)
            {
                subnets = input.Split(new char[] { ',' });
            }
            bool bindAny = false;
            // An "any" entry sets Any mode, yet the other entries are still listed, so switching
            // to custom later brings them back.
            foreach (string s in subnets)
            {
                if (s.ToLowerInvariant().Equals("any"))
                {
                    bindAny = true;
                    continue;
                }
                string subnet = IPHelper.GetSubnetFromString(s);
                if (!string.IsNullOrEmpty(subnet))
                {
                    lstServerBindings.Items.Add(subnet);
                }
            }

            // The list is filled before these options change, because their CheckedChanged
            // handlers rebuild mSettings.UsedNIC from it; when an option flips here, the stored
            // string is rewritten from the parsed entries.
            optBindAny.Checked = bindAny;
            optBindCustom.Checked = !bindAny;
            SetEnableState(!bindAny,grpCustomBinding);

            bool bindFirst = false;
            // A mode containing "first" in any case selects the first-working option; anything
            // else selects all addresses.
            if (mode.ToLowerInvariant().Contains("first"))
            {
                bindFirst = true;
            }

            optBindToFirst.Checked = bindFirst;
            optBindToAll.Checked = !bindFirst;
        }

        /// <summary>
        /// Turns a binding string into status text: the local addresses it covers, joined by ", ",
        /// or the Any text for blank input or for an "any" entry reached in the loop.
        /// </summary>
        public static string GetIpDisplayString(string input)
        {
            if (string.IsNullOrEmpty(input) || input.Trim().Length <= 0)
            {
                return TFTPServerStrings.TFTPServerGUI_MainForm_StatusBar_Any;
            }
            string mode = GetBindingMode(input);

            int stringLength = input.IndexOf(mode) - 1;
            input = (stringLength >= 0) ? input.Remove(stringLength) : input;

            bool bindFirst = false;
            // Unlike LoadServerBinding, this needs the mode to equal "first" (ignoring case), not
            // merely contain it.
            if (mode.ToLowerInvariant().Equals("first"))
            {
                bindFirst = true;
            }

            // An empty host name makes Dns.GetHostEntry resolve the local computer, so only this
            // machine's addresses can appear.
            List<IPAddress> localList = new List<IPAddress>(Dns.GetHostEntry(string.Empty).AddressList);
            string[] tokens = input.Split(new char[] { ',' });
            string res = string.Empty;

            foreach (string str in tokens)
            {
                string[] subnetToken = str.Trim().Split(new char[] { '/' });
                // An entry with exactly one '/' is treated as a CIDR subnet and never reaches the
                // plain-address or "any" checks; an unparsable address or an out-of-range prefix
                // adds nothing.
                if (subnetToken.Length == 2)
                {
                    IPAddress subnetAddress;
                    int maskBitsNum = 32;
                    if (IPAddress.TryParse(subnetToken[0], out subnetAddress))
                    {
                        if (subnetAddress.AddressFamily == AddressFamily.InterNetworkV6)
                        {
                            maskBitsNum = 128;
                        }
                    }

                    int cidrMask;
                    if (int.TryParse(subnetToken[1], out cidrMask))
                    {
                        if (cidrMask >= 0 && cidrMask <= maskBitsNum)
                        {
                            if (IPAddress.TryParse(subnetToken[0].Trim(), out subnetAddress))
                            {
                                foreach (IPAddress currIP in localList)
                                {
                                    if (IPHelper.BelongsToSubnet(currIP, subnetAddress, cidrMask))
                                    {
                                        res += currIP.ToString() + ", ";
                                    }
                                }
                            }
                        }
                    }
                    continue;
                }
                // Returns at once and discards any addresses collected from earlier entries.
                if (str.Trim().ToLowerInvariant().Equals("any"))
                {
                    return TFTPServerStrings.TFTPServerGUI_MainForm_StatusBar_Any;
                }
                IPAddress address;
                if (IPAddress.TryParse(str.Trim(), out address))
                {
                    // A plain address is shown only if it belongs to this machine.
                    if (localList.Contains(address))
                    {
                        res += address.ToString() + ", ";
                    }
                }
            }
            res = res.TrimEnd(new char[] { ',', ' ' });
            if (bindFirst)
            {
                res = string.Format(TFTPServerStrings.TFTPServerGUI_MainForm_StatusBar_FirsOfFormatString, res);
            }
            return res;
        }

        private string GetServerBindings()
        {
            string res = string.Empty;
            if (optBindAny.Checked)
            {
                res = "Any,";
            }
            foreach (object o in lstServerBindings.Items)
            {
                res += o.ToString() + ",";
            }
            res = res.TrimEnd(new char[] { ',' });
            if (!optBindAny.Checked)
            {
                if (optBindToFirst.Checked)
                {
                    res += ":First";
                }
                else
                {
                    res += ":All";
                }
            }
            return res;
        }

        #region EventHandlers
        /// <summary>
        /// Toggling this pair runs both option handlers; each clears the selection, enables the
        /// custom group only in custom mode and stores the rebuilt string.
        /// </summary>
        private void optBindAny_CheckedChanged(object sender, EventArgs e)
        {
            lstServerBindings.SelectedItem = null;
            SetEnableState(!optBindAny.Checked,grpCustomBinding);
            ResetAddRemoveButtons();
            SetBindingString();
        }

        private void optBindCustom_CheckedChanged(object sender, EventArgs e)
        {
            lstServerBindings.SelectedItem = null;
            SetEnableState(!optBindAny.Checked, grpCustomBinding);
            ResetAddRemoveButtons();
            SetBindingString();
        }

        /// <summary>
        /// Images 0, 2, 4 and 6 are the greyed icons; the selection was just cleared, so no button
        /// has anything to act on.
        /// </summary>
        private void ResetAddRemoveButtons()
        {
            btnRemoveSubnet.Enabled = false;
            btnAddSubnet.Enabled = false;
            btnAddSubnet.ImageIndex = 2;
            btnRemoveSubnet.ImageIndex = 0;
            btnMoveDown.Enabled = false;
            btnMoveUp.Enabled = false;
            btnMoveDown.ImageIndex = 6;
            btnMoveUp.ImageIndex = 4;
        }

        private void lstServerBindings_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Remove shows image 1 when active and 0 when greyed; the arrow buttons are updated by
            // SetArrowButtonState.
            btnRemoveSubnet.Enabled = (lstServerBindings.SelectedItem != null);
            if (btnRemoveSubnet.Enabled)
            {
                btnRemoveSubnet.ImageIndex = 1;
            }
            else
                btnRemoveSubnet.ImageIndex = 0;

            SetArrowButtonState();
        }

        private void btnRemoveSubnet_Click(object sender, EventArgs e)
        {
            if (lstServerBindings.SelectedItem != null)
            {
                // The same position stays selected after removal, or the new last item if the last
                // one went. Example: removing index 2 of three items selects index 1; removing the
                // only item selects nothing.
                int new_index = lstServerBindings.SelectedIndex;
                lstServerBindings.Items.Remove(lstServerBindings.SelectedItem);
                SetBindingString();
                if (new_index >= lstServerBindings.Items.Count)
                {
                    new_index = lstServerBindings.Items.Count - 1;
                }
                if (new_index >= 0)
                {
                    lstServerBindings.SelectedIndex = new_index;
                }
                SetArrowButtonState();
            }
        }

        private void txtServerBinding_TextChanged(object sender, EventArgs e)
        {
            // Add reacts only to non-blank text; image 3 is the active icon and 2 the greyed one.
            if (txtServerBinding.Text.Trim().Length > 0)
            {
                btnAddSubnet.Enabled = true;
                btnAddSubnet.ImageIndex = 3;
            }
            else
            {
                btnAddSubnet.Enabled = false;
                btnAddSubnet.ImageIndex = 2;
            }
        }

        private void btnAddSubnet_Click(object sender, EventArgs e)
        {
            // Also reached from ProcessDialogKey when Enter is pressed in the text box.
            AddSubnet(txtServerBinding.Text.Trim());
        }

        private void AddSubnet(string subnet)
        {
            string str = subnet.Trim();
            // Entries are stored in the form returned by IPHelper.GetSubnetFromString, and the
            // duplicate check runs after that conversion.
            str = IPHelper.GetSubnetFromString(str);
            if (string.IsNullOrEmpty(str))
            {
                MessageBox.Show(TFTPServerStrings.TFTPServerGUI_ConfigForm_Msg_NotValidSubnetDesc,
                                TFTPServerStrings.TFTPServerGUI_ConfigForm_Msg_NotValidSubnet,
                                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (SubnetExists(str))
            {
                MessageBox.Show(TFTPServerStrings.TFTPServerGUI_ConfigForm_Msg_DuplicateSubnetDesc,
                                TFTPServerStrings.TFTPServerGUI_ConfigForm_Msg_DuplicateSubnet, MessageBoxButtons.OK,
                                MessageBoxIcon.Asterisk);
                return;
            }
            // Appended at the end of the list; clearing the text box disables Add again through
            // txtServerBinding_TextChanged.
            lstServerBindings.Items.Add(str);
            txtServerBinding.Text = string.Empty;
            SetBindingString();
            SetArrowButtonState();
        }

        /// <summary>
        /// Compares exact strings; blank input counts as already present, so it is never added.
        /// </summary>
        private bool SubnetExists(string input)
        {
            if (input == null || input.Trim().Length <= 0)
            {
                return true;
            }
            foreach (object o in lstServerBindings.Items)
            {
                if (o == null)
                {
                    continue;
                }
                if (input.Equals(o.ToString()))
                {
                    return true;
                }
            }
            return false;
        }

        private void optBindToAll_CheckedChanged(object sender, EventArgs e)
        {
            // The mode suffix is stored as soon as either option changes.
            SetBindingString();
        }

        private void optBindToFirst_CheckedChanged(object sender, EventArgs e)
        {
            SetBindingString();
        }

        private void nudTimeout_ValueChanged(object sender, EventArgs e)
        {
            // Stored live in seconds; the control limits it to 1 to 20.
            mSettings.Timeout = (int)nudTimeout.Value;
        }

        private void nudRetries_ValueChanged(object sender, EventArgs e)
        {
            // Stored live; the control limits it to 1 to 10.
            mSettings.Retries = (int)nudRetries.Value;
        }
        #endregion

        /// <summary>
        /// Enables or disables ctrl and all its descendants recursively; list boxes also switch
        /// between the remembered active background and the form background, so disabled lists look
        /// greyed. A null ctrl is ignored.
        /// </summary>
        private void SetEnableState(bool state, Control ctrl)
        {
            if (ctrl == null)
            {
                return;
            }
            if (ctrl is ListBox)
            {
                if (state)
                {
                    ctrl.BackColor = _activeListBackColor;
                }
                else
                {
                    ctrl.BackColor = this.BackColor;
                }
            }
            ctrl.Enabled = state;
            foreach (Control subCtrl in ctrl.Controls)
            {
                SetEnableState(state, subCtrl);
            }
        }

        /// <summary>
        /// Every change to the binding list or options goes through here, so mSettings.UsedNIC
        /// always equals GetServerBindings() after it.
        /// </summary>
        private void SetBindingString()
        {
            mSettings.UsedNIC = GetServerBindings();
        }

        /// <summary>
        /// Enter in the binding text box adds the entry and is consumed, so it does not reach the
        /// AcceptButton, btnOK, and close the dialog.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if ((keyData == Keys.Return) && (txtServerBinding.Focused))
            {
                btnAddSubnet_Click(this, EventArgs.Empty);
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        private void btnMoveUp_Click(object sender, EventArgs e)
        {
            if (lstServerBindings.SelectedItem == null)
            {
                return;
            }
            // RemoveAt and Insert lose the selection, so the moved item is selected again; list
            // order is the order written into UsedNIC.
            int selectedIndex = lstServerBindings.SelectedIndex;
            object selectedItem = lstServerBindings.SelectedItem;
            // The first item cannot move up; the string is rewritten either way.
            if ((selectedIndex != -1) && (selectedIndex - 1 >= 0))
            {
                lstServerBindings.Items.RemoveAt(selectedIndex);
                lstServerBindings.Items.Insert(selectedIndex - 1, selectedItem);
                // set selected item
                lstServerBindings.SelectedItem = selectedItem;
            }
            SetBindingString();
            SetArrowButtonState();
        }

        private void btnMoveDown_Click(object sender, EventArgs e)
        {
            if (lstServerBindings.SelectedItem == null)
            {
                return;
            }
            int selectedIndex = lstServerBindings.SelectedIndex;
            object selectedItem = lstServerBindings.SelectedItem;
            // The last item cannot move down.
            if ((selectedIndex != -1) && (selectedIndex + 1 < lstServerBindings.Items.Count))
            {
                lstServerBindings.Items.RemoveAt(selectedIndex);
                lstServerBindings.Items.Insert(selectedIndex + 1, selectedItem);
                // set selected item
                lstServerBindings.SelectedItem = selectedItem;
            }
            SetBindingString();
            SetArrowButtonState();
        }

        /// <summary>
        /// Adds the double-clicked local address through AddSubnet, with the same validation and
        /// duplicate checks, in either binding mode.
        /// </summary>
        private void lstAvailableAddresses_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (lstAvailableAddresses.SelectedItem != null)
            {
                AddSubnet(lstAvailableAddresses.SelectedItem.ToString());
            }
        }

        /// <summary>
        /// Delete removes the selected entry; Up or Down with Ctrl, Alt or Shift moves it, and
        /// plain arrows are left to normal list navigation.
        /// </summary>
        private void lstServerBindings_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                e.Handled = true;
                btnRemoveSubnet_Click(this, EventArgs.Empty);
                return;
            }
            if (e.KeyCode == Keys.Up)
            {
                if (e.Control || e.Alt || e.Shift)
                {
                    e.Handled = true;
                    btnMoveUp_Click(this, EventArgs.Empty);
                    return;
                }
            }
            if (e.KeyCode == Keys.Down)
            {
                if (e.Control || e.Alt || e.Shift)
                {
                    e.Handled = true;
                    btnMoveDown_Click(this, EventArgs.Empty);
                    return;
                }
            }
        }

        /// <summary>
        /// Arrows are active only in custom mode with at least two entries and a selection: up
        /// unless the first entry is selected, down unless the last is. Example: three items with
        /// index 2 selected enable up only.
        /// </summary>
        private void SetArrowButtonState()
        {
            bool moveUpState = false;
            bool moveDownState = false;
            if ((optBindCustom.Checked) && (lstServerBindings.Items.Count > 1)
                && (lstServerBindings.SelectedItem != null) && (lstServerBindings.SelectedIndex > -1))
            {
                if (lstServerBindings.SelectedIndex > 0)
                {
                    moveUpState = true;
                }
                if (lstServerBindings.SelectedIndex < (lstServerBindings.Items.Count - 1))
                {
                    moveDownState = true;
                }
            }
            // Images 5 and 7 are the active arrows, and 4 and 6 the greyed ones.
            btnMoveDown.Enabled = moveDownState;
            btnMoveUp.Enabled = moveUpState;

            // set image for move down button
            if (moveDownState)
                btnMoveDown.ImageIndex = 7;
            else
                btnMoveDown.ImageIndex = 6;

            // set image for move up button
            if (moveUpState)
                btnMoveUp.ImageIndex = 5;
            else
                btnMoveUp.ImageIndex = 4;

        }
        #endregion

        #region Localization

        /// <summary>
        /// Loads the stored language into TranslationHelper under the string resource names, then
        /// copies the localized texts into the controls; it needs mSettings loaded, which the
        /// constructor does first.
        /// </summary>
        private void LocalizeStringsInControls()
        {
            TranslationHelper.ApplyLocalization(mSettings.SelectedLanguage,
                "TFTPServerStringResources",
                "TFTPServerStringResources.TFTPServerStrings");

            btnOK.Text = TFTPServerStrings.TFTPServerGUI_Ok;
            btnCancel.Text = TFTPServerStrings.TFTPServerGUI_Cancel;
            //general tab
            this.tabPageTFTPDir.Text = TFTPServerStrings.TFTPServerGUI_ConfigForm_GeneralTab_TabText;
            this.lblStatus.Text = TFTPServerStrings.TFTPServerGUI_ConfigForm_GeneralTab_Status;
            this.btnStart.Text = TFTPServerStrings.TFTPServerGUI_ConfigForm_GeneralTab_Start;
            this.btnStop.Text = TFTPServerStrings.TFTPServerGUI_ConfigForm_GeneralTab_Stop;
            this.chbAddTrayIcon.Text = TFTPServerStrings.TFTPServerGUI_ConfigForm_GeneralTab_AddToTray;
            this.lblTFTDir.Text = TFTPServerStrings.TFTPServerGUI_ConfigForm_GeneralTab_RootDirectory;
            this.checkBoxRenameExistingFile.Text = TFTPServerStrings.TFTPServerGUI_ConfigForm_GeneralTab_RenameFilesOnConflict;
            this.buttonBrowseDir.Text = TFTPServerStrings.TFTPServerGUI_ConfigForm_GeneralTab_Browse;
            this.label6.Text = TFTPServerStrings.TFTPServerGUI_ConfigForm_GeneralTab_TftpConfiguration;
            this.lblTimeOut.Text = TFTPServerStrings.TFTPServerGUI_ConfigForm_GeneralTab_Timeout;
            this.lblRetries.Text = TFTPServerStrings.TFTPServerGUI_ConfigForm_GeneralTab_Retry;
            this.lblSeconds.Text = TFTPServerStrings.TFTPServerGUI_ConfigForm_GeneralTab_Seconds;
            this.lblTimes.Text = TFTPServerStrings.TFTPServerGUI_ConfigForm_GeneralTab_RetryAfter;
            this.lblStorage.Text = TFTPServerStrings.TFTPServerGUI_ConfigForm_GeneralTab_Storage;
            this.lblTrayIcon.Text = TFTPServerStrings.TFTPServerGUI_ConfigForm_GeneralTab_TrayIcon;
            this.checkBoxAllowDirectoryJunctions.Text = TFTPServerStrings.TFTPServerGUI_ConfigForm_GeneralTab_AllowDirectoryJunction;

            //Used NIC tab
            this.tabServerBindings.Text = TFTPServerStrings.TFTPServerGUI_ConfigForm_ServerBindingsTab_TabText;
            this.lblUsedNIC.Text = TFTPServerStrings.TFTPServerGUI_ConfigForm_ServerBindingsTab_UsedNics;
            this.optBindAny.Text = TFTPServerStrings.TFTPServerGUI_ConfigForm_ServerBindingsTab_BindAny;
            this.optBindCustom.Text = TFTPServerStrings.TFTPServerGUI_ConfigForm_ServerBindingsTab_CustomBinding;
            this.grpBindToWhichAddresses.Text = TFTPServerStrings.TFTPServerGUI_ConfigForm_ServerBindingsTab_BindTo;
            this.optBindToAll.Text = TFTPServerStrings.TFTPServerGUI_ConfigForm_ServerBindingsTab_BindToAll;
            this.optBindToFirst.Text = TFTPServerStrings.TFTPServerGUI_ConfigForm_ServerBindingsTab_BindToFirstWorking;
            this.grpCurrentlyAvailabeAddresses.Text = TFTPServerStrings.TFTPServerGUI_ConfigForm_ServerBindingsTab_AvailableAddresses;

            //Security 
            this.tabPageTFTPSecurity.Text = TFTPServerStrings.TFTPServerGUI_ConfigForm_SecurityTab_TabText;
            this.lblPermettedTypes.Text = TFTPServerStrings.TFTPServerGUI_ConfigForm_SecurityTab_PermitedTypes;
            this.radioButtonBoth.Text = TFTPServerStrings.TFTPServerGUI_ConfigForm_SecurityTab_SendAndReceive;
            this.radioButtonTransmit.Text = TFTPServerStrings.TFTPServerGUI_ConfigForm_SecurityTab_Send;
            this.radioButtonReceive.Text = TFTPServerStrings.TFTPServerGUI_ConfigForm_SecurityTab_Receive;
            this.lblIPAddrrestrictions.Text = TFTPServerStrings.TFTPServerGUI_ConfigForm_SecurityTab_IpRestrictions;
            this.rdbtnAllowAll.Text = TFTPServerStrings.TFTPServerGUI_ConfigForm_SecurityTab_AllowAllIp;
            this.rdbtnAllowFromList.Text = TFTPServerStrings.TFTPServerGUI_ConfigForm_SecurityTab_AllowFollowing;
            this.btnAddRangeIp.Text = TFTPServerStrings.TFTPServerGUI_ConfigForm_SecurityTab_Add;
            this.btnDeleteRange.Text = TFTPServerStrings.TFTPServerGUI_ConfigForm_SecurityTab_Remove;

            // localization tab
            this.tabPageLanguage.Text = TFTPServerStrings.TFTPServerGUI_ConfigForm_LanguageTab_TabText;
            this.lbDisplayLanguage.Text = TFTPServerStrings.TFTPServerGUI_ConfigForm_LanguageTab_DisplayLanguage;
            this.checkBoxForceASCII.Text = TFTPServerStrings.TFTPServerGUI_ConfigForm_ForceUseAscii;
        }

        #endregion Localization

        /// <summary>
        /// Switches TranslationHelper and shows a restart notice only when a different language
        /// code was chosen; a null or unchanged choice does nothing.
        /// </summary>
        private void SelectLanguage(TranslationManager.LanguageInfo language)
        {
            string currentCode = TranslationHelper.SelectedLocalizationInfo.Code;
            if (language != null && currentCode != language.Code)
            {
                TranslationHelper.SetSelectedLanguage(language.Code);
                TranslationHelper.ApplyLocalization();
                MessageBox.Show(this, TFTPServerStrings.TFTPServerGUI_ConfigForm_LanguageTab_RestartNotice,
                    TFTPServerStrings.TFTPServerGUI_ConfigForm_LanguageTab_RestartNotice_Title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Stored live like the other options and kept only if OK saves.
        /// </summary>
        private void checkBoxAllowDirectoryJunctions_CheckedChanged(object sender, EventArgs e)
        {
            mSettings.AllowDirectoryJunctions = checkBoxAllowDirectoryJunctions.Checked;
        }
    }
}
