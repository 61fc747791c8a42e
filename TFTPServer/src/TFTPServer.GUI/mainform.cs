/*
 * Hosts the main window of a desktop front end for a TFTP service: it starts, stops and restarts
 * the service through Instance, shows its state in the menus and status bar, and shows its log in
 * a list box. A background thread started on Load polls the service once a second and sends every
 * UI update back through Invoke, until OnClosing sets the shared quit event. Log lines go into
 * logLines first, newest at the top and capped near MAX_ITEMS_IN_LIST. The list box is then
 * rebuilt from that list in one pass. With the task-tray option on, a system close or Ctrl+C hides
 * the window instead of exiting, and the tray icon brings it back.
 */
using System;
using System.Net;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.Reflection;
using System.Net.Sockets;
using System.IO;
using System.Collections.Generic;
using DataStorage;
using System.Threading;
using TFTPServer.GUI.Utility;
using System.ComponentModel;
using ValteMex.Toolset.Forms;

namespace TFTPServer.GUI
{
	public partial class TFTPServerForm : Form
	{
		#region Variables

        /// <summary>
        /// Backing store for the log view, with the newest line at index 0. The list box is filled
        /// only from this list, so new lines must be added here and then pushed through
        /// CommitChangesToListBox.
        /// </summary>
        private readonly List<string> logLines = new List<string>();
        /// <summary>
        /// Loaded in the constructor before any control exists. The configuration dialog edits this
        /// same object, which is how a changed NIC or root folder reaches this form afterwards.
        /// </summary>
        private TFTPSettings mSettings;
        private string mPictureName = String.Empty;
        /// <summary>
        /// Shared with the checker thread. It stays unset while the window lives; OnClosing sets
        /// it, so the polling loop's wait returns true and the loop ends.
        /// </summary>
        private readonly ManualResetEvent _quitEvent = new ManualResetEvent(false);
		[NonSerialized()]
		private static ValteMex.Logging.Log mLogger = new ValteMex.Logging.Log();
		private const int mModeAuto = 2;
		private const int mModeManual = 3;
		/// <summary>
		/// Counts the log lines dropped past the cap and feeds the number shown in the trailing
		/// notice line. When above zero, it tells AddLogItemWithoutUpdate that an old notice sits
		/// at the end and must be replaced.
		/// </summary>
		private int mCountLogMsg;
		/// <summary>
		/// Last service state the checker thread reported, so a started or stopped message is
		/// logged once per transition rather than on every one-second poll; it is volatile because
		/// it is used off the UI thread.
		/// </summary>
		private volatile bool mServiceWasStarted;


		private static readonly IntPtr SC_MINIMIZE = new IntPtr(0xF020);
		private static readonly IntPtr SC_MAXIMIZE = new IntPtr(0xF030);
		private static readonly IntPtr SC_RESTORE = new IntPtr(0xF120);
		/// <summary>
		/// DefWndProc compares the WParam of WM_SYSCOMMAND messages against this value to catch the
		/// window's system close command.
		/// </summary>
		private static readonly IntPtr SC_CLOSE = new IntPtr(0xF060);
		private static readonly int WM_SYSCOMMAND = 0x112;
		/// <summary>
		/// Set when a system close only hid the window to the tray. The tray double-click reads it
		/// to decide to restore rather than minimize, then clears it.
		/// </summary>
		private	bool mIsClose = false;
		/// <summary>
		/// Threshold checked in AddLogItemWithoutUpdate; with its trimming, logLines settles at two
		/// entries more than this, i.e. 1026.
		/// </summary>
		private const int MAX_ITEMS_IN_LIST = 1024;

        /// <summary>
        /// Root for every web link and tool page built in this form. LocalizeStringsInControls may
        /// replace it with a regional site, and the handlers read it at click time, so the
        /// replacement applies to all of them.
        /// </summary>
        private string _swWebSiteRootUrl = "http://www.vendor.example";

		#endregion

		#region Initialization

		/// <summary>
		/// Order matters here. Settings must be loaded before LocalizeStringsInControls reads the
		/// saved language, and InitializeComponent must create the menu and other controls before
		/// SwitchMenuRenderMode and the localization touch them.
		/// </summary>
		public TFTPServerForm()
		{
			mSettings = new TFTPSettings();
		    mSettings.LoadSettings();
			InitializeComponent();
			SwitchMenuRenderMode();

            LocalizeStringsInControls();
		}
		
		/// <summary>
		/// Fills the status bar, starts the polling thread and, if no language has been chosen yet,
		/// asks for one. statusBarIP.Tag keeps the NIC the text was built from, so
		/// configureToolStripMenuItem_Click can later detect a change.
		/// </summary>
		private void TFTPServer_Load(object sender, EventArgs e)
		{
            trayIconTFTPServer.Visible = mSettings.ShowInTaskTray;

            this.Width = 507;
            this.Height = 250;

            panelBanner.Visible = false;

            statusBarRootDir.Text = mSettings.RootDir;
            statusBarIP.Tag = mSettings.UsedNIC;
            statusBarIP.Text = GetServerBindingSummaryText();
            statusBarBlock.Text = String.Empty;
			
            // The checker runs as a background thread so it cannot keep the process alive on exit.
            // It receives the quit event as its argument and loops until OnClosing sets it.
            _serviceChecker = new Thread(ServiceStateChecker);
            _serviceChecker.IsBackground = true;
            _serviceChecker.Start(_quitEvent);

			// The form starts in the stopped state, with Start enabled and Stop disabled, until
			// the first poll about a second later reports the real service state.
			IsConnected = false;

            // Call language selection form (if necessary)
		    if (!TranslationManager.TranslationHelper.LanguageSelected && TranslationManager.TranslationHelper.AvailableLanguages.Count > 0)
		    {
                // With a single language there is nothing to choose, so it is applied directly.
                // Several languages open the modal selection dialog, owned by this form.
                if (TranslationManager.TranslationHelper.AvailableLanguages.Count == 1)
                    TranslationManager.TranslationHelper.SetSelectedLanguage(TranslationManager.TranslationHelper.SelectedLocalizationInfo.Code);
                else
                    TranslationManager.TranslationHelper.GetLanguageSelectionForm(
                        TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_LanguageSelectionTitle,
                        TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_LanguageSelectionLabel,
                        TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_Ok,
                        TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_Cancel, 
                        this.Icon).ShowDialog(this);
		    }

		}

		/// <summary>
		/// The text comes from ConfigForm's formatter, so the status bar and the configuration
		/// dialog show the NIC the same way.
		/// </summary>
		private string GetServerBindingSummaryText()
		{
			return ConfigForm.GetIpDisplayString(mSettings.UsedNIC);
		}


		#endregion

		/// <summary>
		/// Sets the quit event before the base class raises Closing, which makes the checker thread
		/// leave its loop at its next wait.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			_quitEvent.Set();
			base.OnClosing(e);
		}

        /// <summary>
        /// Returns the first IPv4 address in this host's DNS entry. If there is none, it falls back
        /// to the first address of any family, and an empty list gives an empty string. For
        /// example, an entry with an IPv6 address followed by an IPv4 address yields the IPv4 one.
        /// </summary>
        private string GetIPAddress()
        {
            IPAddress[] serverIpAddresses = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
            for (int i = 0; i < serverIpAddresses.Length; ++i)
            {
                if (serverIpAddresses[i].AddressFamily == AddressFamily.InterNetwork)
                    return serverIpAddresses[i].ToString();
            }

            if (serverIpAddresses.Length == 0)
                return string.Empty;
            return serverIpAddresses[0].ToString();
        }

		#region Form events
		
		/// <summary>
		/// Ctrl+T and Ctrl+F click the start and stop items only while those are enabled, so the
		/// shortcuts follow the same state as the menus. Ctrl+X exits, Ctrl+C hides or minimizes,
		/// and F1 opens local help.
		/// </summary>
		private void TFTPServer_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.T:
					if (e.Control && startTFTPServerToolStripMenuItem.Enabled)
					{
						startTFTPServerToolStripMenuItem.PerformClick();
					}
					break;
				case Keys.F:
					if (e.Control && stopTFTPServerToolStripMenuItem.Enabled)
					{
						stopTFTPServerToolStripMenuItem.PerformClick();
					}
					break;
				case Keys.X:
					if (e.Control)
					{
						exitToolStripMenuItem.PerformClick();
					}
					break;
				case Keys.F1:
					try
					{
					    // F1 picks the help page by the two-letter code of the selected language;
					    // for example, de-DE gives "de" and so TFTPServer-de.htm. A code that
					    // CultureInfo rejects throws, and the empty catch leaves F1 doing nothing.
					    CultureInfo info = new CultureInfo(TranslationManager.TranslationHelper.SelectedLocalizationInfo.Code);
						if (info!= null)
							RunLocalHelp(info.TwoLetterISOLanguageName);
					}
					catch{}
					break;
				case Keys.C:
					if (e.Control)
					{
						// Same behaviour as the tray menu's close item: with the tray icon on, the
						// window is hidden and can be brought back from the tray; otherwise it is
						// only minimized.
						if(mSettings.ShowInTaskTray)
						{
							this.Hide();
						}
						else
						{
							WindowState = FormWindowState.Minimized;
						}
					}
					break;

			}		
			e.SuppressKeyPress = e.Control; // the form handles its Ctrl shortcuts; Mono's log list (SelectionMode.None) throws on key search
		}

		/// <summary>
		/// With the tray option on, the system close command only hides the window and sets
		/// mIsClose, so the form and its polling thread stay alive. Every other message, and the
		/// close itself when the option is off, goes to the default handling. The Exit items call
		/// Close(), which does not arrive as this system command.
		/// </summary>
		protected override void DefWndProc(ref Message m)
		{
			if((m.Msg == WM_SYSCOMMAND) && (m.WParam == SC_CLOSE))
			{
				if(mSettings.ShowInTaskTray)
				{
					this.Hide();
					mIsClose = true;
				}
				else
				{
					base.DefWndProc (ref m);
				}
				
			}
			else
			{
				base.DefWndProc (ref m);
			}

		}

		/// <summary>
		/// Batch path used by the checker. All messages go into logLines first, and the list box is
		/// rebuilt once inside BeginUpdate/EndUpdate, so a burst of N items costs one rebuild and
		/// one repaint instead of N. A null or empty array does nothing.
		/// </summary>
		private void AddLogItems(LogInfo[] messages)
		{
			if(messages != null && messages.Length != 0)
			{
				lstLogMsg.BeginUpdate();

			    foreach (LogInfo logInfo in messages)
			        AddLogItemWithoutUpdate(logInfo.ToString());

			    CommitChangesToListBox();

			    lstLogMsg.EndUpdate();
			}
		}


        /// <summary>
        /// Runs on the background thread. Each pass waits up to 1000 ms on the quit event: a
        /// timeout means poll again, and a set event ends the loop. Invoke blocks this thread until
        /// the UI thread has run each delegate, so the updates stay in order.
        /// </summary>
        void ServiceStateChecker(object context)
        {
            ManualResetEvent quitEvent = context as ManualResetEvent;
            while (!quitEvent.WaitOne(1000, false)) // a failed poll (e.g. the service still starting) must not end the checker
            {
                try
                {
                    if (Instance.Started)
                    {

                        // Logs the started message only on the transition from stopped, using the
                        // flag kept across polls.
                        if (!mServiceWasStarted)
                        {
                            this.Invoke(new AddLogItemHandler(AddLogItem),
                                TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_ServiceStarted);
                            mServiceWasStarted = true;
                        }

                        // IsConnected is pushed on every poll while running. This also re-enables
                        // the menus after the service was started from outside this window.
                        this.Invoke(new VoidMethodDelegate(delegate()
                    	{
                    		IsConnected = true;
                    	}));

                        // While the service runs, pending log items are fetched every second and
                        // handed to AddLogItems on the UI thread; nothing is fetched while it is
                        // stopped.
                        LogInfo[] logInfos = Instance.GetLogItems(true);
                        if (logInfos != null && logInfos.Length != 0)
                        {
                            this.Invoke(new AddLogItemsDelegate(AddLogItems), new object[] { logInfos });
                        }

                    }
                    else
                    {
                        if (mServiceWasStarted)
                        {
                            this.Invoke(new AddLogItemHandler(AddLogItem),
                                TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_ServiceStoped);
                            mServiceWasStarted = false;
                        }
                        this.Invoke(new VoidMethodDelegate(delegate()
                    	{
                    		IsConnected = false;
                    	}));
                    }
                }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                // Every failure goes to mLogger; it is echoed in the window only when debug
                // logging is enabled.
                if (mLogger.IsDebugEnabled)
                {
                    this.Invoke(new AddLogItemHandler(AddLogItem),
                        string.Format(TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_ServiceErrorFormatString, ex.Message));
                }
                mLogger.Error("ServiceStateChecker : " + ex);
            }
            }
        }

	    /// <summary>
	    /// Single-line path: one insert followed by a full rebuild of the list box. Callers with
	    /// many lines should use AddLogItems so the rebuild happens once. It must run on the UI
	    /// thread, which is why the checker calls it through Invoke.
	    /// </summary>
	    private void AddLogItem(string msg)
		{
            AddLogItemWithoutUpdate(msg);
		    CommitChangesToListBox();
		}

	    /// <summary>
	    /// Once the list exceeds the cap, the last entry is dropped, plus the previous notice if
	    /// one exists, and a new notice with the incremented count is appended. Trace: at 1025
	    /// lines with no notice yet, one removal gives 1024, the notice makes 1025 and the insert
	    /// makes 1026. On the next call, the notice and the oldest real line go, notice 2 is added,
	    /// and the insert brings it back to 1026.
	    /// </summary>
	    void AddLogItemWithoutUpdate(string msg)
	    {
	        if (logLines.Count > MAX_ITEMS_IN_LIST)
	        {
	            logLines.RemoveAt(logLines.Count - 1);
	            if (mCountLogMsg > 0)
	                logLines.RemoveAt(logLines.Count - 1);
	            logLines.Add(string.Format(TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_NotShownMessagesFormatString, ++mCountLogMsg));
	        }

	        // Inserting at index 0 keeps the newest line first, so trimming from the end always
	        // drops the oldest lines.
	        logLines.Insert(0, msg);
	    }

	    /// <summary>
	    /// Replaces the whole item list from logLines on every commit instead of editing the list
	    /// box in place. The cost grows with the list, up to the roughly 1026 lines the cap allows.
	    /// </summary>
	    void CommitChangesToListBox()
	    {
            lstLogMsg.Items.Clear();
	        lstLogMsg.Items.AddRange(logLines.ToArray());
	    }

        /// <summary>
        /// Clears the backing list as well as the view; clearing only the view would let the next
        /// commit bring the old lines back.
        /// </summary>
        private void ClearListBox()
        {
            logLines.Clear();
            lstLogMsg.Items.Clear();
        }

        #endregion

		#region Main menu

		/// <summary>
		/// Shows the configuration dialog modally with the current settings and service state. Once
		/// the dialog closes, a NIC that differs from the one stored in statusBarIP.Tag updates the
		/// status bar and triggers RestartTFTPService.
		/// </summary>
		private void configureToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ConfigForm cForm = new ConfigForm(
				mSettings, 
				IsConnected, 
                trayIconTFTPServer,
                this
				);
			cForm.SetLogger(mLogger);
			// Root folder changes are reported through this event and copied to the status bar.
			cForm.OnRootFolderChanged += new EventHandler(TFTPConfigForm_OnRootFolderChanged);
			cForm.ShowDialog();
			// The Tag is updated to the new NIC, so later dialogs restart the service only when
			// the NIC changes again.
			if(mSettings.UsedNIC != statusBarIP.Tag.ToString())
			{
				statusBarIP.Tag = mSettings.UsedNIC;
				statusBarIP.Text = GetServerBindingSummaryText();
				RestartTFTPService();
			}
		}

		/// <summary>
		/// Does nothing while the service is stopped. Otherwise, Stop then Start run on a
		/// thread-pool thread so the window stays responsive. Because bool &amp;= does not
		/// short-circuit, Start is called even when Stop returned false. The result is true only if
		/// both succeed; for example, Stop true and Start false gives false.
		/// </summary>
		private void RestartTFTPService()
		{
			if (Instance.Started)
			{
			    System.Threading.ThreadPool.QueueUserWorkItem(delegate(object x)
			    	{
						bool restarted = false;
                        try
                        {
                            restarted = Instance.Stop();
                            restarted &= Instance.Start();
                        }
                        catch (Exception ex)
                        {
                            if (mLogger.IsDebugEnabled)
                            {
                                this.Invoke(new AddLogItemHandler(AddLogItem), // a thread-pool thread: the list belongs to the UI thread
                                    string.Format(TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_RestartErrorFormatString, ex.Message));
                            }
                            mLogger.Warn("RestartTFTPService : " + ex);
                        }
						finally
						{
							// An unsuccessful restart is reported to the user in an error box.
							if (!restarted)
							{
                                MessageBox.Show(TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_Msg_CannotRestartService,
                                    TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_ConfigForm_Msg_Error, MessageBoxButtons.OK,
									MessageBoxIcon.Error);
							}
						}
			    	});
			}
		}

		private void TFTPConfigForm_OnRootFolderChanged(object sender, EventArgs e)
		{
			statusBarRootDir.Text = mSettings.RootDir;
		}

        /// <summary>
        /// Tray "open" item: makes the window visible again, restores it to normal size and
        /// activates it.
        /// </summary>
        private void valteMexNETTFTPServerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.BringToFront();
            this.Activate();
            this.Focus();
            this.Visible = true;
            this.WindowState = FormWindowState.Normal;
			this.Show();
        }

        /// <summary>
        /// With the tray icon on the window is hidden, otherwise only minimized, matching Ctrl+C.
        /// </summary>
        private void closeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (mSettings.ShowInTaskTray)
                this.Hide();
            else
                WindowState = FormWindowState.Minimized;
        }

        /// <summary>
        /// Both Exit items call Close(), which runs OnClosing and so stops the checker thread; they
        /// are not intercepted by the tray handling in DefWndProc.
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void exitToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            Close();
        }


        /// <summary>
        /// The wait cursor plus Refresh make the busy state visible while Start runs on the UI
        /// thread. The busy check comes first, and the finally block decides whether the generic
        /// error box is needed.
        /// </summary>
        private void startTFTPServerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.UseWaitCursor = true;
            this.Refresh();

            string processName = null;
            try
            {
                // After a start attempt, the status bar shows this host's address from
                // GetIPAddress instead of the binding summary shown in Load.
                statusBarIP.Text = this.GetIPAddress();

                // A non-null result is a process name reported by NetWorkUtility. The user is
                // warned with that name and the start is abandoned. The finally block still runs,
                // but since processName is set it skips the generic error box.
                processName = NetWorkUtility.GetTFTPProcessName();
                if (processName != null)
                {
                    this.UseWaitCursor = false;

                    MessageBox.Show(string.Format(Constants.TFTP_IS_BUSY_BODY, processName),
                        Constants.TFTP_IS_BUSY_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // IsConnected changes only when Start reports success; otherwise it stays false
                // and the finally block shows the failure box.
                if (Instance.Start())
                {
                    IsConnected = true;
                }
                statusBarRootDir.Text = mSettings.RootDir;
            }
            catch (Exception ex)
            {
                if (mLogger.IsDebugEnabled)
                {
                    AddLogItem(
                        string.Format(TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_StartErrorFormatString, ex.Message));
                }
                mLogger.Error("startTFTPServerToolStripMenuItem_Click : " + ex);
            }
            finally
            {
                this.UseWaitCursor = false;
                if (!IsConnected && processName == null) // the busy port has had its own warning
                {
                    MessageBox.Show(TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_Msg_CannotStartService,
                        TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_ConfigForm_Msg_Error, MessageBoxButtons.OK,
					MessageBoxIcon.Error);
                }
                this.Refresh();
            }
        }

        /// <summary>
        /// IsConnected is cleared only when Stop returns true. If Stop returns false or throws,
        /// IsConnected stays true and the finally block reports that the service could not be
        /// stopped.
        /// </summary>
        private void stopTFTPServerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (Instance.Stop())
                {
                    IsConnected = false;
                }
            }
            catch (Exception ex)
            {
                if (mLogger.IsDebugEnabled)
                {
                    AddLogItem(
                        string.Format(TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_StopErrorFormatString, ex.Message));
                }
                mLogger.Error("stopTFTPServerToolStripMenuItem_Click : " + ex);
            }
            finally
            {
                if (IsConnected)
                {
                    MessageBox.Show(TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_Msg_CannotStopService,
                        TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_ConfigForm_Msg_Error, 
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

		/// <summary>
		/// Restores the window when it is minimized or was hidden by a system close (mIsClose); in
		/// any other state, a double-click minimizes it.
		/// </summary>
		private void trayIconTFTPServer_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			if(this.WindowState == FormWindowState.Minimized || mIsClose)
			{
				this.BringToFront();
				this.Activate();
				this.Focus();
				this.Visible = true;
				this.WindowState = FormWindowState.Normal;
				this.Show();
				
				mIsClose = false;
			}
			else
			{
				this.WindowState = FormWindowState.Minimized;
			}
		}

		#endregion

		#region Other

		Thread _serviceChecker;
		

		/// <summary>
		/// There is no separate flag: the Stop item's Enabled state is the record of the
		/// connection. The setter keeps the start and stop items mutually exclusive and the status
		/// text in step. It touches controls, so it must run on the UI thread, which is why the
		/// checker uses Invoke.
		/// </summary>
		public bool IsConnected
		{
			get
			{
				return stopTFTPServerToolStripMenuItem.Enabled;
			}
			set
			{
				startTFTPServerToolStripMenuItem.Enabled = !value;
				stopTFTPServerToolStripMenuItem.Enabled = value;
				statusBarService.Text = value ? Constants.TFTP_STATUS_ON : Constants.TFTP_STATUS_OFF;
			}
		}


		private void tCheckBannerState_Tick(object sender, EventArgs e)
		{
		}


		/// <summary>
		/// Keeps the logo 10 pixels from the banner's right edge whenever the panel is resized.
		/// </summary>
		private void panelBanner_Resize(object sender, EventArgs e)
		{
			picSWLogo.Visible = true;
			if(picSWLogo.Visible)
			{
			    picSWLogo.Left = panelBanner.Width - picSWLogo.Width - 10;
			}
		}

		/// <summary>
		/// Uses the operating system's menu renderer when visual styles are supported, and the
		/// renderer chosen by ToolStripManager otherwise.
		/// </summary>
		private void SwitchMenuRenderMode()
		{
			if (System.Windows.Forms.VisualStyles.VisualStyleInformation.IsSupportedByOS)
			{
				menuMain.RenderMode = ToolStripRenderMode.System;
			}
			else
			{
				menuMain.RenderMode = ToolStripRenderMode.ManagerRenderMode;
			}
		}

		/// <summary>
		/// Only Yes clears the log; No and Cancel both leave it as is.
		/// </summary>
		private void clearTextToolStripMenuItem_Click(object sender, EventArgs e)
		{
		    if (MessageBox.Show(TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_Msg_ClearLogDesc,
		                        TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_Msg_ClearLog,
		                        MessageBoxButtons.YesNoCancel,
		                        MessageBoxIcon.Question) == DialogResult.Yes)
		    {
		        ClearListBox();
		    }
		}

        /// <summary>
        /// Each Tools item passes an executable name and a product page built on _swWebSiteRootUrl
        /// to ToolLauncher.LaunchTool, so the regional root chosen at startup applies to every
        /// page.
        /// </summary>
        private void bandiToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolLauncher.LaunchTool("Bandwidth-Gauges.exe",
                                    string.Format("{0}/products/toolsets/real-time-bandwidth-gauge.aspx", _swWebSiteRootUrl));
        }

        private void ciscoConfigEditorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolLauncher.LaunchTool("Cisco-Config-Viewer.exe",
                                    string.Format("{0}/products/toolsets/ConfigViewer.aspx", _swWebSiteRootUrl));
        }

        private void iPNetworkBrowserToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolLauncher.LaunchTool("IP-Network-Browser.exe",
                                    string.Format("{0}/products/toolsets/ip-network-browser.aspx", _swWebSiteRootUrl));
        }

        private void mIBBrowserToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolLauncher.LaunchTool("MIB-Browser.exe",
                                    string.Format("{0}/products/toolsets/MIBBrowser.aspx", _swWebSiteRootUrl));
        }

        private void networkPerformanceMonitorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolLauncher.LaunchTool("NetPerfMon.exe",
                                    string.Format("{0}/products/toolsets/network-performance-monitoring.aspx", _swWebSiteRootUrl));
        }

        private void pingSweepToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolLauncher.LaunchTool("PingSweep.exe",
                                    string.Format("{0}/products/toolsets/PingSweep.aspx", _swWebSiteRootUrl));
        }

        private void proxyPingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolLauncher.LaunchTool("Proxy-Ping.exe",
                                    string.Format("{0}/products/toolsets/proxyping_cisco.aspx", _swWebSiteRootUrl));
        }

        private void cPULoadToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolLauncher.LaunchTool("SWCPUGauge.exe",
                                   string.Format("{0}/products/toolsets/CPUGauge.aspx", _swWebSiteRootUrl));
        }

        private void sNMPGraphToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolLauncher.LaunchTool("SNMPGraph.exe",
                                    string.Format("{0}/products/toolsets/snmpgraph.aspx", _swWebSiteRootUrl));
        }

        private void networkDiscoveryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolLauncher.LaunchTool("Sonar.exe",
                                    string.Format("{0}/products/toolsets/NetworkSonar.aspx", _swWebSiteRootUrl));
        }

        private void switchPortMapperToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolLauncher.LaunchTool("SwitchPortMapper.exe",
                                    string.Format("{0}/products/toolsets/switch-port-mapper.aspx", _swWebSiteRootUrl));
        }

        private void syslogServerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolLauncher.LaunchTool("SysLog-Server.exe",
                                    string.Format("{0}/products/toolsets/SyslogServer.aspx", _swWebSiteRootUrl));
        }

        private void wanKillerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolLauncher.LaunchTool("WAN-Killer.exe",
                                    string.Format("{0}/products/toolsets/WANKiller.aspx", _swWebSiteRootUrl));
        }

		#endregion

        /// <summary>
        /// Applies the resources for the saved language first, because both the regional site
        /// choice and every string below read the result. The three code checks are mutually
        /// exclusive, so at most one override applies, and any other language keeps the default
        /// root.
        /// </summary>
        private void LocalizeStringsInControls()
        {
            TranslationManager.TranslationHelper.ApplyLocalization(
                mSettings.SelectedLanguage, "TFTPServerStringResources",
                "TFTPServerStringResources.TFTPServerStrings");

            if (TranslationManager.TranslationHelper.SelectedLocalizationInfo.Code.
                Equals("ja-jp", StringComparison.InvariantCultureIgnoreCase))
                _swWebSiteRootUrl = "http://www.vendor-jp.example";

            if (TranslationManager.TranslationHelper.SelectedLocalizationInfo.Code.
                StartsWith("de-", StringComparison.InvariantCultureIgnoreCase))
                _swWebSiteRootUrl = "http://www.vendor-de.example";

            if (TranslationManager.TranslationHelper.SelectedLocalizationInfo.Code.
                Equals("pt-br", StringComparison.InvariantCultureIgnoreCase))
                _swWebSiteRootUrl = "http://www.vendor-br.example";

            // Menu item
            Text = TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_ValteMexTftpServer;
            fileToolStripMenuItem.Text = TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_Menu_File;
            configureToolStripMenuItem.Text =
                TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_Menu_File_Configure;
            clearTextToolStripMenuItem.Text =
                TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_Menu_File_ClearLog;
            exitToolStripMenuItem.Text =
                TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_Menu_File_Exit;

            toolsToolStripMenuItem.Text = TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_Menu_Tools;
            bandiToolStripMenuItem.Text =
                TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_Menu_Tools_BandwidthGauges;
            ciscoConfigEditorToolStripMenuItem.Text =
                TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_Menu_Tools_CiscoConfigEditor;
            iPNetworkBrowserToolStripMenuItem.Text =
                TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_Menu_Tools_IPNetworkBrowser;
            mIBBrowserToolStripMenuItem.Text =
                TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_Menu_Tools_MIBBrowser;
            networkPerformanceMonitorToolStripMenuItem.Text =
                TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_Menu_Tools_NMP;
            pingSweepToolStripMenuItem.Text =
                TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_Menu_Tools_PingSweep;
            proxyPingToolStripMenuItem.Text =
                TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_Menu_Tools_ProxyPing;
            cPULoadToolStripMenuItem.Text =
                TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_Menu_Tools_CPULoad;
            sNMPGraphToolStripMenuItem.Text =
                TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_Menu_Tools_SNMPGraph;
            networkDiscoveryToolStripMenuItem.Text =
                TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_Menu_Tools_NetworkSonar;
            switchPortMapperToolStripMenuItem.Text =
                TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_Menu_Tools_SwitchPortMapper;
            syslogServerToolStripMenuItem.Text =
                TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_Menu_Tools_SyslogServer;
            wanKillerToolStripMenuItem.Text =
                TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_Menu_Tools_WanKiller;

            // The tray menu items are relabelled here too, including the start and stop items that
            // Ctrl+T and Ctrl+F click.
            valteMexNETTFTPServerToolStripMenuItem.Text =
                TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_TrayIcon_Open;
            startTFTPServerToolStripMenuItem.Text =
                TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_TrayIcon_StartTFTPService;
            stopTFTPServerToolStripMenuItem.Text =
                TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_TrayIcon_StopTFTPService;
            exitToolStripMenuItem1.Text =
                TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_TrayIcon_Exit;
            closeToolStripMenuItem.Text =
                TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_TrayIcon_Close;

            helpToolStripMenuItem.Text = TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_Menu_Help;
            helpOnTFTPServerToolStripMenuItem.Text =
                TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_Menu_Help_HelpOnTftp;
            valteMexToolStripMenuItem.Text =
                TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_Menu_Help_ValteMexWebSite;
            aboutTFTPServerToolStripMenuItem.Text =
                TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_MainForm_Menu_Help_About;
        }

		/// <summary>
		/// Each help-language item opens the bundled page for a fixed two-letter code through
		/// RunLocalHelp.
		/// </summary>
		private void japaneseToolStripMenuItem_Click(object sender, EventArgs e)
		{
			RunLocalHelp("ja");
		}

		private void englishToolStripMenuItem_Click(object sender, EventArgs e)
		{
			RunLocalHelp("en");
		}

		private void germanToolStripMenuItem_Click(object sender, EventArgs e)
		{
			RunLocalHelp("de");
		}

		private void brazilianToolStripMenuItem_Click(object sender, EventArgs e)
		{
			RunLocalHelp("pt");
		}

		private void RunLocalHelp(string languageCode)
		{
			string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			string fileName = "file://" + Path.Combine(path, "help", string.Format("TFTPServer-{0}.htm", languageCode));

			ValteMex.BrowserLib.Browser.Current.Browse(fileName);
		}

		private void contentsToolStripMenuItem_Click_1(object sender, EventArgs e)
		{
			ValteMex.BrowserLib.Help.DisplayTopic(@"ToolsetPHIntroducingTools");
		}

		/// <summary>
		/// The web help items open product links under _swWebSiteRootUrl that differ only in the id
		/// query value; Process.Start hands the URL to the shell to open.
		/// </summary>
		private void softwareUpdatesToolStripMenuItem_Click_1(object sender, System.EventArgs e)
		{
            System.Diagnostics.Process.Start(String.Format("{0}/embedded_in_products/productLink.aspx?id=Updates",_swWebSiteRootUrl));
		}

		private void onLineManualToolStripMenuItem_Click_1(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process.Start(String.Format("{0}/embedded_in_products/productLink.aspx?id=Documentation",_swWebSiteRootUrl));

		}

		private void frequentlyToolStripMenuItem_Click_1(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process.Start(String.Format("{0}/embedded_in_products/productLink.aspx?id=KnowledgeBase",_swWebSiteRootUrl));

		}

		private void softwareLicenseKeysToolStripMenuItem_Click_1(object sender, System.EventArgs e)
		{
            System.Diagnostics.Process.Start(String.Format("{0}/embedded_in_products/productLink.aspx?id=CustomerPortal",_swWebSiteRootUrl));

		}

		private void provideToolStripMenuItem_Click_1(object sender, System.EventArgs e)
		{
            System.Diagnostics.Process.Start(String.Format("{0}/embedded_in_products/productLink.aspx?id=Support", _swWebSiteRootUrl));
		}

		/// <summary>
		/// Always opens the English page, whereas F1 follows the selected language.
		/// </summary>
		private void helpOnTFTPServerToolStripMenuItem_Click(object sender, EventArgs e)
		{
			RunLocalHelp("en");
		}

		/// <summary>
		/// The version text puts the executing assembly's version into a localized format string.
		/// </summary>
		private void aboutTFTPServerToolStripMenuItem_Click_1(object sender, EventArgs e)
		{
            AboutBox aboutBox =
                new AboutBox {ToolName = TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_AboutBoxToolNameFree};

		    aboutBox.Version = string.Format(TFTPServerStringResources.TFTPServerStrings.TFTPServerGUI_AboutForm_VersionFormatString, Assembly.GetExecutingAssembly().GetName().Version.ToString());

		    aboutBox.ShowDialog();
		}

		private void tipOfThDayToolStripMenuItem_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// This menu item and the logo click both open the site root, which follows the regional
		/// choice made in LocalizeStringsInControls.
		/// </summary>
		private void valteMexToolStripMenuItem_Click(object sender, EventArgs e)
		{
            System.Diagnostics.Process.Start(_swWebSiteRootUrl);
		}

		private void picSWLogo_Click(object sender, EventArgs e)
		{
            System.Diagnostics.Process.Start(_swWebSiteRootUrl);
		}

		private void toolStripMenuItem2_Click(object sender, EventArgs e)
		{
            System.Diagnostics.Process.Start(String.Format("{0}/embedded_in_products/productLink.aspx?id=Home", _swWebSiteRootUrl));
		}
	}
}
