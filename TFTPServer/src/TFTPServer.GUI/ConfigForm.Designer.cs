namespace TFTPServer.GUI
{
    partial class ConfigForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigForm));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.tabPageTFTPSecurity = new System.Windows.Forms.TabPage();
            this.panel1 = new System.Windows.Forms.Panel();
            this.radioButtonBoth = new System.Windows.Forms.RadioButton();
            this.radioButtonReceive = new System.Windows.Forms.RadioButton();
            this.radioButtonTransmit = new System.Windows.Forms.RadioButton();
            this.lblIPAddrrestrictions = new System.Windows.Forms.Label();
            this.lblPermettedTypes = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.rdbtnAllowFromList = new System.Windows.Forms.RadioButton();
            this.rdbtnAllowAll = new System.Windows.Forms.RadioButton();
            this.btnAddRangeIp = new System.Windows.Forms.Button();
            this.btnDeleteRange = new System.Windows.Forms.Button();
            this.PermitList = new System.Windows.Forms.ListBox();
            this.lblPsvdSpliter = new System.Windows.Forms.Label();
            this.lblPsvdSpliter2 = new System.Windows.Forms.Label();
            this.tabPageTFTPDir = new System.Windows.Forms.TabPage();
            this.checkBoxAllowDirectoryJunctions = new System.Windows.Forms.CheckBox();
            this.lblTimes = new System.Windows.Forms.Label();
            this.lblSeconds = new System.Windows.Forms.Label();
            this.lblRetries = new System.Windows.Forms.Label();
            this.lblTimeOut = new System.Windows.Forms.Label();
            this.nudRetries = new System.Windows.Forms.NumericUpDown();
            this.nudTimeout = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.lblTrayIcon = new System.Windows.Forms.Label();
            this.lblStorage = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.checkBoxRenameExistingFile = new System.Windows.Forms.CheckBox();
            this.chbAddTrayIcon = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.lblDynamicTFTPStatus = new System.Windows.Forms.Label();
            this.btnStop = new System.Windows.Forms.Button();
            this.btnStart = new System.Windows.Forms.Button();
            this.lblTFTDir = new System.Windows.Forms.Label();
            this.lblSpliter5 = new System.Windows.Forms.Label();
            this.lblPsvdSpliter3 = new System.Windows.Forms.Label();
            this.buttonBrowseDir = new System.Windows.Forms.Button();
            this.textBoxRootDir = new System.Windows.Forms.TextBox();
            this.tabControlTFTPConfig = new System.Windows.Forms.TabControl();
            this.tabServerBindings = new System.Windows.Forms.TabPage();
            this.optBindCustom = new System.Windows.Forms.RadioButton();
            this.grpCurrentlyAvailabeAddresses = new System.Windows.Forms.GroupBox();
            this.lstAvailableAddresses = new System.Windows.Forms.ListBox();
            this.optBindAny = new System.Windows.Forms.RadioButton();
            this.grpCustomBinding = new System.Windows.Forms.GroupBox();
            this.btnMoveDown = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.btnMoveUp = new System.Windows.Forms.Button();
            this.lstServerBindings = new System.Windows.Forms.ListBox();
            this.btnRemoveSubnet = new System.Windows.Forms.Button();
            this.txtServerBinding = new System.Windows.Forms.TextBox();
            this.btnAddSubnet = new System.Windows.Forms.Button();
            this.grpBindToWhichAddresses = new System.Windows.Forms.GroupBox();
            this.optBindToFirst = new System.Windows.Forms.RadioButton();
            this.optBindToAll = new System.Windows.Forms.RadioButton();
            this.lblUsedNIC = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.tabPageLanguage = new System.Windows.Forms.TabPage();
            this.checkBoxForceASCII = new System.Windows.Forms.CheckBox();
            this.cbDisplayLanguage = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.lbDisplayLanguage = new System.Windows.Forms.Label();
            this.tStausTFTPService = new System.Windows.Forms.Timer(this.components);
            this.toolTipRename = new System.Windows.Forms.ToolTip(this.components);
            this.tabPageTFTPSecurity.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tabPageTFTPDir.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudRetries)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTimeout)).BeginInit();
            this.tabControlTFTPConfig.SuspendLayout();
            this.tabServerBindings.SuspendLayout();
            this.grpCurrentlyAvailabeAddresses.SuspendLayout();
            this.grpCustomBinding.SuspendLayout();
            this.grpBindToWhichAddresses.SuspendLayout();
            this.tabPageLanguage.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(405, 504);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(324, 504);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // tabPageTFTPSecurity
            // 
            this.tabPageTFTPSecurity.BackColor = System.Drawing.Color.Transparent;
            this.tabPageTFTPSecurity.Controls.Add(this.panel1);
            this.tabPageTFTPSecurity.Controls.Add(this.lblIPAddrrestrictions);
            this.tabPageTFTPSecurity.Controls.Add(this.lblPermettedTypes);
            this.tabPageTFTPSecurity.Controls.Add(this.panel2);
            this.tabPageTFTPSecurity.Controls.Add(this.btnAddRangeIp);
            this.tabPageTFTPSecurity.Controls.Add(this.btnDeleteRange);
            this.tabPageTFTPSecurity.Controls.Add(this.PermitList);
            this.tabPageTFTPSecurity.Controls.Add(this.lblPsvdSpliter);
            this.tabPageTFTPSecurity.Controls.Add(this.lblPsvdSpliter2);
            this.tabPageTFTPSecurity.Location = new System.Drawing.Point(4, 22);
            this.tabPageTFTPSecurity.Name = "tabPageTFTPSecurity";
            this.tabPageTFTPSecurity.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageTFTPSecurity.Size = new System.Drawing.Size(461, 460);
            this.tabPageTFTPSecurity.TabIndex = 1;
            this.tabPageTFTPSecurity.Text = "Security";
            this.tabPageTFTPSecurity.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.radioButtonBoth);
            this.panel1.Controls.Add(this.radioButtonReceive);
            this.panel1.Controls.Add(this.radioButtonTransmit);
            this.panel1.Location = new System.Drawing.Point(38, 40);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(179, 73);
            this.panel1.TabIndex = 2;
            // 
            // radioButtonBoth
            // 
            this.radioButtonBoth.AutoSize = true;
            this.radioButtonBoth.Checked = true;
            this.radioButtonBoth.Location = new System.Drawing.Point(8, 1);
            this.radioButtonBoth.Name = "radioButtonBoth";
            this.radioButtonBoth.Size = new System.Drawing.Size(135, 17);
            this.radioButtonBoth.TabIndex = 0;
            this.radioButtonBoth.TabStop = true;
            this.radioButtonBoth.Text = "Send and Receive files";
            this.radioButtonBoth.UseVisualStyleBackColor = true;
            this.radioButtonBoth.CheckedChanged += new System.EventHandler(this.radioButtonBoth_CheckedChanged);
            // 
            // radioButtonReceive
            // 
            this.radioButtonReceive.AutoSize = true;
            this.radioButtonReceive.Location = new System.Drawing.Point(8, 47);
            this.radioButtonReceive.Name = "radioButtonReceive";
            this.radioButtonReceive.Size = new System.Drawing.Size(86, 17);
            this.radioButtonReceive.TabIndex = 2;
            this.radioButtonReceive.Text = "Receive files";
            this.radioButtonReceive.UseVisualStyleBackColor = true;
            this.radioButtonReceive.CheckedChanged += new System.EventHandler(this.radioButtonReceive_CheckedChanged);
            // 
            // radioButtonTransmit
            // 
            this.radioButtonTransmit.AutoSize = true;
            this.radioButtonTransmit.Location = new System.Drawing.Point(8, 24);
            this.radioButtonTransmit.Name = "radioButtonTransmit";
            this.radioButtonTransmit.Size = new System.Drawing.Size(71, 17);
            this.radioButtonTransmit.TabIndex = 1;
            this.radioButtonTransmit.Text = "Send files";
            this.radioButtonTransmit.UseVisualStyleBackColor = true;
            this.radioButtonTransmit.CheckedChanged += new System.EventHandler(this.radioButtonTransmit_CheckedChanged);
            // 
            // lblIPAddrrestrictions
            // 
            this.lblIPAddrrestrictions.AutoSize = true;
            this.lblIPAddrrestrictions.Location = new System.Drawing.Point(6, 116);
            this.lblIPAddrrestrictions.Name = "lblIPAddrrestrictions";
            this.lblIPAddrrestrictions.Size = new System.Drawing.Size(116, 13);
            this.lblIPAddrrestrictions.TabIndex = 3;
            this.lblIPAddrrestrictions.Text = "IP Address Restrictions";
            // 
            // lblPermettedTypes
            // 
            this.lblPermettedTypes.AutoSize = true;
            this.lblPermettedTypes.Location = new System.Drawing.Point(6, 20);
            this.lblPermettedTypes.Name = "lblPermettedTypes";
            this.lblPermettedTypes.Size = new System.Drawing.Size(125, 13);
            this.lblPermettedTypes.TabIndex = 0;
            this.lblPermettedTypes.Text = "Permitted Transfer Types";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.rdbtnAllowFromList);
            this.panel2.Controls.Add(this.rdbtnAllowAll);
            this.panel2.Location = new System.Drawing.Point(38, 135);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(416, 48);
            this.panel2.TabIndex = 5;
            // 
            // rdbtnAllowFromList
            // 
            this.rdbtnAllowFromList.AutoSize = true;
            this.rdbtnAllowFromList.Location = new System.Drawing.Point(6, 24);
            this.rdbtnAllowFromList.Name = "rdbtnAllowFromList";
            this.rdbtnAllowFromList.Size = new System.Drawing.Size(298, 17);
            this.rdbtnAllowFromList.TabIndex = 1;
            this.rdbtnAllowFromList.Text = "Only allow the following IP addresses to send/receive files";
            this.rdbtnAllowFromList.UseVisualStyleBackColor = true;
            this.rdbtnAllowFromList.CheckedChanged += new System.EventHandler(this.rdbtnAllowFromList_CheckedChanged);
            // 
            // rdbtnAllowAll
            // 
            this.rdbtnAllowAll.AutoSize = true;
            this.rdbtnAllowAll.Location = new System.Drawing.Point(6, 2);
            this.rdbtnAllowAll.Name = "rdbtnAllowAll";
            this.rdbtnAllowAll.Size = new System.Drawing.Size(226, 17);
            this.rdbtnAllowAll.TabIndex = 0;
            this.rdbtnAllowAll.Text = "Allow all IP addresses to send/receive files";
            this.rdbtnAllowAll.UseVisualStyleBackColor = true;
            this.rdbtnAllowAll.CheckedChanged += new System.EventHandler(this.rdbtnAllowAll_CheckedChanged);
            // 
            // btnAddRangeIp
            // 
            this.btnAddRangeIp.Location = new System.Drawing.Point(368, 195);
            this.btnAddRangeIp.Name = "btnAddRangeIp";
            this.btnAddRangeIp.Size = new System.Drawing.Size(75, 23);
            this.btnAddRangeIp.TabIndex = 7;
            this.btnAddRangeIp.Text = "Add";
            this.btnAddRangeIp.UseVisualStyleBackColor = true;
            this.btnAddRangeIp.Click += new System.EventHandler(this.btnAddRangeIp_Click);
            // 
            // btnDeleteRange
            // 
            this.btnDeleteRange.Location = new System.Drawing.Point(368, 226);
            this.btnDeleteRange.Name = "btnDeleteRange";
            this.btnDeleteRange.Size = new System.Drawing.Size(75, 23);
            this.btnDeleteRange.TabIndex = 8;
            this.btnDeleteRange.Text = "Remove";
            this.btnDeleteRange.UseVisualStyleBackColor = true;
            this.btnDeleteRange.Click += new System.EventHandler(this.btnDeleteRange_Click);
            // 
            // PermitList
            // 
            this.PermitList.FormattingEnabled = true;
            this.PermitList.HorizontalScrollbar = true;
            this.PermitList.Location = new System.Drawing.Point(67, 195);
            this.PermitList.Name = "PermitList";
            this.PermitList.Size = new System.Drawing.Size(295, 251);
            this.PermitList.TabIndex = 6;
            this.PermitList.Tag = "PermitList";
            this.PermitList.SelectedIndexChanged += new System.EventHandler(this.PermitList_SelectedIndexChanged);
            // 
            // lblPsvdSpliter
            // 
            this.lblPsvdSpliter.AutoSize = true;
            this.lblPsvdSpliter.Font = new System.Drawing.Font("Courier New", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPsvdSpliter.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.lblPsvdSpliter.Location = new System.Drawing.Point(127, 9);
            this.lblPsvdSpliter.Name = "lblPsvdSpliter";
            this.lblPsvdSpliter.Size = new System.Drawing.Size(329, 21);
            this.lblPsvdSpliter.TabIndex = 1;
            this.lblPsvdSpliter.Text = "_____________________________";
            // 
            // lblPsvdSpliter2
            // 
            this.lblPsvdSpliter2.AutoSize = true;
            this.lblPsvdSpliter2.Font = new System.Drawing.Font("Courier New", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPsvdSpliter2.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.lblPsvdSpliter2.Location = new System.Drawing.Point(125, 104);
            this.lblPsvdSpliter2.Name = "lblPsvdSpliter2";
            this.lblPsvdSpliter2.Size = new System.Drawing.Size(329, 21);
            this.lblPsvdSpliter2.TabIndex = 4;
            this.lblPsvdSpliter2.Text = "_____________________________";
            // 
            // tabPageTFTPDir
            // 
            this.tabPageTFTPDir.BackColor = System.Drawing.Color.Transparent;
            this.tabPageTFTPDir.Controls.Add(this.checkBoxAllowDirectoryJunctions);
            this.tabPageTFTPDir.Controls.Add(this.lblTimes);
            this.tabPageTFTPDir.Controls.Add(this.lblSeconds);
            this.tabPageTFTPDir.Controls.Add(this.lblRetries);
            this.tabPageTFTPDir.Controls.Add(this.lblTimeOut);
            this.tabPageTFTPDir.Controls.Add(this.nudRetries);
            this.tabPageTFTPDir.Controls.Add(this.nudTimeout);
            this.tabPageTFTPDir.Controls.Add(this.label6);
            this.tabPageTFTPDir.Controls.Add(this.label5);
            this.tabPageTFTPDir.Controls.Add(this.lblTrayIcon);
            this.tabPageTFTPDir.Controls.Add(this.lblStorage);
            this.tabPageTFTPDir.Controls.Add(this.lblStatus);
            this.tabPageTFTPDir.Controls.Add(this.checkBoxRenameExistingFile);
            this.tabPageTFTPDir.Controls.Add(this.chbAddTrayIcon);
            this.tabPageTFTPDir.Controls.Add(this.label2);
            this.tabPageTFTPDir.Controls.Add(this.lblDynamicTFTPStatus);
            this.tabPageTFTPDir.Controls.Add(this.btnStop);
            this.tabPageTFTPDir.Controls.Add(this.btnStart);
            this.tabPageTFTPDir.Controls.Add(this.lblTFTDir);
            this.tabPageTFTPDir.Controls.Add(this.lblSpliter5);
            this.tabPageTFTPDir.Controls.Add(this.lblPsvdSpliter3);
            this.tabPageTFTPDir.Controls.Add(this.buttonBrowseDir);
            this.tabPageTFTPDir.Controls.Add(this.textBoxRootDir);
            this.tabPageTFTPDir.Location = new System.Drawing.Point(4, 22);
            this.tabPageTFTPDir.Name = "tabPageTFTPDir";
            this.tabPageTFTPDir.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageTFTPDir.Size = new System.Drawing.Size(461, 460);
            this.tabPageTFTPDir.TabIndex = 0;
            this.tabPageTFTPDir.Text = "General";
            this.tabPageTFTPDir.UseVisualStyleBackColor = true;
            // 
            // checkBoxAllowDirectoryJunctions
            // 
            this.checkBoxAllowDirectoryJunctions.AutoSize = true;
            this.checkBoxAllowDirectoryJunctions.Location = new System.Drawing.Point(47, 412);
            this.checkBoxAllowDirectoryJunctions.Name = "checkBoxAllowDirectoryJunctions";
            this.checkBoxAllowDirectoryJunctions.Size = new System.Drawing.Size(255, 17);
            this.checkBoxAllowDirectoryJunctions.TabIndex = 22;
            this.checkBoxAllowDirectoryJunctions.Text = "Allow using directory junctions and symbolic links";
            this.checkBoxAllowDirectoryJunctions.UseVisualStyleBackColor = true;
            this.checkBoxAllowDirectoryJunctions.CheckedChanged += new System.EventHandler(this.checkBoxAllowDirectoryJunctions_CheckedChanged);
            // 
            // lblTimes
            // 
            this.lblTimes.AutoSize = true;
            this.lblTimes.Location = new System.Drawing.Point(159, 260);
            this.lblTimes.Name = "lblTimes";
            this.lblTimes.Size = new System.Drawing.Size(210, 13);
            this.lblTimes.TabIndex = 21;
            this.lblTimes.Text = "times when a remote client doesn't respond";
            // 
            // lblSeconds
            // 
            this.lblSeconds.AutoSize = true;
            this.lblSeconds.Location = new System.Drawing.Point(159, 226);
            this.lblSeconds.Name = "lblSeconds";
            this.lblSeconds.Size = new System.Drawing.Size(47, 13);
            this.lblSeconds.TabIndex = 20;
            this.lblSeconds.Text = "seconds";
            // 
            // lblRetries
            // 
            this.lblRetries.AutoSize = true;
            this.lblRetries.Location = new System.Drawing.Point(44, 259);
            this.lblRetries.Name = "lblRetries";
            this.lblRetries.Size = new System.Drawing.Size(32, 13);
            this.lblRetries.TabIndex = 19;
            this.lblRetries.Text = "Retry";
            // 
            // lblTimeOut
            // 
            this.lblTimeOut.AutoSize = true;
            this.lblTimeOut.Location = new System.Drawing.Point(44, 226);
            this.lblTimeOut.Name = "lblTimeOut";
            this.lblTimeOut.Size = new System.Drawing.Size(45, 13);
            this.lblTimeOut.TabIndex = 18;
            this.lblTimeOut.Text = "Timeout";
            this.lblTimeOut.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // nudRetries
            // 
            this.nudRetries.Location = new System.Drawing.Point(106, 256);
            this.nudRetries.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.nudRetries.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudRetries.Name = "nudRetries";
            this.nudRetries.Size = new System.Drawing.Size(44, 20);
            this.nudRetries.TabIndex = 17;
            this.nudRetries.Value = new decimal(new int[] {
            6,
            0,
            0,
            0});
            this.nudRetries.ValueChanged += new System.EventHandler(this.nudRetries_ValueChanged);
            // 
            // nudTimeout
            // 
            this.nudTimeout.Location = new System.Drawing.Point(106, 223);
            this.nudTimeout.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.nudTimeout.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudTimeout.Name = "nudTimeout";
            this.nudTimeout.Size = new System.Drawing.Size(44, 20);
            this.nudTimeout.TabIndex = 16;
            this.nudTimeout.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.nudTimeout.ValueChanged += new System.EventHandler(this.nudTimeout_ValueChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(9, 192);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(99, 13);
            this.label6.TabIndex = 15;
            this.label6.Text = "TFTP Configuration";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Courier New", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.label5.Location = new System.Drawing.Point(9, 180);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(450, 21);
            this.label5.TabIndex = 14;
            this.label5.Text = "________________________________________";
            // 
            // lblTrayIcon
            // 
            this.lblTrayIcon.AutoSize = true;
            this.lblTrayIcon.Location = new System.Drawing.Point(9, 107);
            this.lblTrayIcon.Name = "lblTrayIcon";
            this.lblTrayIcon.Size = new System.Drawing.Size(52, 13);
            this.lblTrayIcon.TabIndex = 5;
            this.lblTrayIcon.Text = "Tray Icon";
            // 
            // lblStorage
            // 
            this.lblStorage.AutoSize = true;
            this.lblStorage.Location = new System.Drawing.Point(9, 296);
            this.lblStorage.Name = "lblStorage";
            this.lblStorage.Size = new System.Drawing.Size(44, 13);
            this.lblStorage.TabIndex = 8;
            this.lblStorage.Text = "Storage";
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(9, 11);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(37, 13);
            this.lblStatus.TabIndex = 0;
            this.lblStatus.Text = "Status";
            // 
            // checkBoxRenameExistingFile
            // 
            this.checkBoxRenameExistingFile.AutoSize = true;
            this.checkBoxRenameExistingFile.Location = new System.Drawing.Point(47, 388);
            this.checkBoxRenameExistingFile.Name = "checkBoxRenameExistingFile";
            this.checkBoxRenameExistingFile.Size = new System.Drawing.Size(177, 17);
            this.checkBoxRenameExistingFile.TabIndex = 12;
            this.checkBoxRenameExistingFile.Text = "Rename existing files on conflict";
            this.checkBoxRenameExistingFile.UseVisualStyleBackColor = true;
            this.checkBoxRenameExistingFile.CheckedChanged += new System.EventHandler(this.checkBoxRenameExistingFile_CheckedChanged);
            // 
            // chbAddTrayIcon
            // 
            this.chbAddTrayIcon.AutoSize = true;
            this.chbAddTrayIcon.Location = new System.Drawing.Point(47, 144);
            this.chbAddTrayIcon.Name = "chbAddTrayIcon";
            this.chbAddTrayIcon.Size = new System.Drawing.Size(229, 17);
            this.chbAddTrayIcon.TabIndex = 7;
            this.chbAddTrayIcon.Text = "Add TFTP Server to Windows System Tray";
            this.chbAddTrayIcon.UseVisualStyleBackColor = true;
            this.chbAddTrayIcon.CheckedChanged += new System.EventHandler(this.chbAddTrayIcon_CheckedChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Courier New", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.label2.Location = new System.Drawing.Point(9, 96);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(450, 21);
            this.label2.TabIndex = 6;
            this.label2.Text = "________________________________________";
            // 
            // lblDynamicTFTPStatus
            // 
            this.lblDynamicTFTPStatus.AutoSize = true;
            this.lblDynamicTFTPStatus.Location = new System.Drawing.Point(44, 49);
            this.lblDynamicTFTPStatus.Name = "lblDynamicTFTPStatus";
            this.lblDynamicTFTPStatus.Size = new System.Drawing.Size(0, 13);
            this.lblDynamicTFTPStatus.TabIndex = 2;
            this.lblDynamicTFTPStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnStop
            // 
            this.btnStop.Enabled = false;
            this.btnStop.Location = new System.Drawing.Point(378, 44);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(75, 23);
            this.btnStop.TabIndex = 4;
            this.btnStop.Text = "Stop";
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // btnStart
            // 
            this.btnStart.Location = new System.Drawing.Point(297, 44);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(75, 23);
            this.btnStart.TabIndex = 3;
            this.btnStart.Text = "Start";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // lblTFTDir
            // 
            this.lblTFTDir.AutoSize = true;
            this.lblTFTDir.Location = new System.Drawing.Point(44, 334);
            this.lblTFTDir.Name = "lblTFTDir";
            this.lblTFTDir.Size = new System.Drawing.Size(142, 13);
            this.lblTFTDir.TabIndex = 10;
            this.lblTFTDir.Text = "TFTP Server Root Directory:";
            // 
            // lblSpliter5
            // 
            this.lblSpliter5.AutoSize = true;
            this.lblSpliter5.Font = new System.Drawing.Font("Courier New", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSpliter5.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.lblSpliter5.Location = new System.Drawing.Point(9, 285);
            this.lblSpliter5.Name = "lblSpliter5";
            this.lblSpliter5.Size = new System.Drawing.Size(450, 21);
            this.lblSpliter5.TabIndex = 9;
            this.lblSpliter5.Text = "________________________________________";
            // 
            // lblPsvdSpliter3
            // 
            this.lblPsvdSpliter3.AutoSize = true;
            this.lblPsvdSpliter3.Font = new System.Drawing.Font("Courier New", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPsvdSpliter3.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.lblPsvdSpliter3.Location = new System.Drawing.Point(9, -2);
            this.lblPsvdSpliter3.Name = "lblPsvdSpliter3";
            this.lblPsvdSpliter3.Size = new System.Drawing.Size(450, 21);
            this.lblPsvdSpliter3.TabIndex = 1;
            this.lblPsvdSpliter3.Text = "________________________________________";
            // 
            // buttonBrowseDir
            // 
            this.buttonBrowseDir.Location = new System.Drawing.Point(362, 384);
            this.buttonBrowseDir.Name = "buttonBrowseDir";
            this.buttonBrowseDir.Size = new System.Drawing.Size(90, 23);
            this.buttonBrowseDir.TabIndex = 13;
            this.buttonBrowseDir.Text = "Browse...";
            this.buttonBrowseDir.UseVisualStyleBackColor = true;
            this.buttonBrowseDir.Click += new System.EventHandler(this.buttonBrowseDir_Click);
            // 
            // textBoxRootDir
            // 
            this.textBoxRootDir.Location = new System.Drawing.Point(47, 349);
            this.textBoxRootDir.Name = "textBoxRootDir";
            this.textBoxRootDir.Size = new System.Drawing.Size(406, 20);
            this.textBoxRootDir.TabIndex = 11;
            this.textBoxRootDir.TextChanged += new System.EventHandler(this.textBoxRootDir_TextChanged);
            // 
            // tabControlTFTPConfig
            // 
            this.tabControlTFTPConfig.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControlTFTPConfig.Controls.Add(this.tabPageTFTPDir);
            this.tabControlTFTPConfig.Controls.Add(this.tabServerBindings);
            this.tabControlTFTPConfig.Controls.Add(this.tabPageTFTPSecurity);
            this.tabControlTFTPConfig.Controls.Add(this.tabPageLanguage);
            this.tabControlTFTPConfig.Location = new System.Drawing.Point(12, 12);
            this.tabControlTFTPConfig.Name = "tabControlTFTPConfig";
            this.tabControlTFTPConfig.SelectedIndex = 0;
            this.tabControlTFTPConfig.Size = new System.Drawing.Size(469, 486);
            this.tabControlTFTPConfig.TabIndex = 0;
            // 
            // tabServerBindings
            // 
            this.tabServerBindings.Controls.Add(this.optBindCustom);
            this.tabServerBindings.Controls.Add(this.grpCurrentlyAvailabeAddresses);
            this.tabServerBindings.Controls.Add(this.optBindAny);
            this.tabServerBindings.Controls.Add(this.grpCustomBinding);
            this.tabServerBindings.Controls.Add(this.lblUsedNIC);
            this.tabServerBindings.Controls.Add(this.label3);
            this.tabServerBindings.Location = new System.Drawing.Point(4, 22);
            this.tabServerBindings.Name = "tabServerBindings";
            this.tabServerBindings.Padding = new System.Windows.Forms.Padding(3);
            this.tabServerBindings.Size = new System.Drawing.Size(461, 460);
            this.tabServerBindings.TabIndex = 2;
            this.tabServerBindings.Text = "Server Bindings";
            this.tabServerBindings.UseVisualStyleBackColor = true;
            // 
            // optBindCustom
            // 
            this.optBindCustom.AutoSize = true;
            this.optBindCustom.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.optBindCustom.Location = new System.Drawing.Point(31, 77);
            this.optBindCustom.Name = "optBindCustom";
            this.optBindCustom.Size = new System.Drawing.Size(150, 17);
            this.optBindCustom.TabIndex = 3;
            this.optBindCustom.Text = "Use custom server binding";
            this.optBindCustom.UseVisualStyleBackColor = true;
            this.optBindCustom.CheckedChanged += new System.EventHandler(this.optBindCustom_CheckedChanged);
            // 
            // grpCurrentlyAvailabeAddresses
            // 
            this.grpCurrentlyAvailabeAddresses.Controls.Add(this.lstAvailableAddresses);
            this.grpCurrentlyAvailabeAddresses.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.grpCurrentlyAvailabeAddresses.Location = new System.Drawing.Point(19, 330);
            this.grpCurrentlyAvailabeAddresses.Name = "grpCurrentlyAvailabeAddresses";
            this.grpCurrentlyAvailabeAddresses.Size = new System.Drawing.Size(430, 117);
            this.grpCurrentlyAvailabeAddresses.TabIndex = 5;
            this.grpCurrentlyAvailabeAddresses.TabStop = false;
            this.grpCurrentlyAvailabeAddresses.Text = "Currently Available Addresses";
            // 
            // lstAvailableAddresses
            // 
            this.lstAvailableAddresses.FormattingEnabled = true;
            this.lstAvailableAddresses.Location = new System.Drawing.Point(12, 24);
            this.lstAvailableAddresses.Name = "lstAvailableAddresses";
            this.lstAvailableAddresses.Size = new System.Drawing.Size(405, 82);
            this.lstAvailableAddresses.TabIndex = 0;
            this.lstAvailableAddresses.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lstAvailableAddresses_MouseDoubleClick);
            // 
            // optBindAny
            // 
            this.optBindAny.AutoSize = true;
            this.optBindAny.Checked = true;
            this.optBindAny.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.optBindAny.Location = new System.Drawing.Point(31, 54);
            this.optBindAny.Name = "optBindAny";
            this.optBindAny.Size = new System.Drawing.Size(180, 17);
            this.optBindAny.TabIndex = 2;
            this.optBindAny.TabStop = true;
            this.optBindAny.Text = "Bind to all addresses on machine";
            this.optBindAny.UseVisualStyleBackColor = true;
            this.optBindAny.CheckedChanged += new System.EventHandler(this.optBindAny_CheckedChanged);
            // 
            // grpCustomBinding
            // 
            this.grpCustomBinding.Controls.Add(this.btnMoveDown);
            this.grpCustomBinding.Controls.Add(this.btnMoveUp);
            this.grpCustomBinding.Controls.Add(this.lstServerBindings);
            this.grpCustomBinding.Controls.Add(this.btnRemoveSubnet);
            this.grpCustomBinding.Controls.Add(this.txtServerBinding);
            this.grpCustomBinding.Controls.Add(this.btnAddSubnet);
            this.grpCustomBinding.Controls.Add(this.grpBindToWhichAddresses);
            this.grpCustomBinding.Location = new System.Drawing.Point(19, 79);
            this.grpCustomBinding.Name = "grpCustomBinding";
            this.grpCustomBinding.Size = new System.Drawing.Size(430, 243);
            this.grpCustomBinding.TabIndex = 4;
            this.grpCustomBinding.TabStop = false;
            this.grpCustomBinding.Text = "    ";
            // 
            // btnMoveDown
            // 
            this.btnMoveDown.FlatAppearance.BorderSize = 0;
            this.btnMoveDown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMoveDown.ImageIndex = 6;
            this.btnMoveDown.ImageList = this.imageList1;
            this.btnMoveDown.Location = new System.Drawing.Point(393, 83);
            this.btnMoveDown.Name = "btnMoveDown";
            this.btnMoveDown.Size = new System.Drawing.Size(24, 24);
            this.btnMoveDown.TabIndex = 3;
            this.btnMoveDown.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnMoveDown.UseVisualStyleBackColor = true;
            this.btnMoveDown.Click += new System.EventHandler(this.btnMoveDown_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "icon_16x16_deletegrayed.png");
            this.imageList1.Images.SetKeyName(1, "icon_16x16_delete.png");
            this.imageList1.Images.SetKeyName(2, "ipnb_tb_add_grayed_16x16.png");
            this.imageList1.Images.SetKeyName(3, "ipnb_tb_add_16x16.png");
            this.imageList1.Images.SetKeyName(4, "MoveUpGrayed.gif");
            this.imageList1.Images.SetKeyName(5, "MoveUp.gif");
            this.imageList1.Images.SetKeyName(6, "MoveDownGrayed.gif");
            this.imageList1.Images.SetKeyName(7, "MoveDown.gif");
            // 
            // btnMoveUp
            // 
            this.btnMoveUp.FlatAppearance.BorderSize = 0;
            this.btnMoveUp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMoveUp.ImageIndex = 4;
            this.btnMoveUp.ImageList = this.imageList1;
            this.btnMoveUp.Location = new System.Drawing.Point(393, 59);
            this.btnMoveUp.Name = "btnMoveUp";
            this.btnMoveUp.Size = new System.Drawing.Size(24, 24);
            this.btnMoveUp.TabIndex = 2;
            this.btnMoveUp.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnMoveUp.UseVisualStyleBackColor = true;
            this.btnMoveUp.Click += new System.EventHandler(this.btnMoveUp_Click);
            // 
            // lstServerBindings
            // 
            this.lstServerBindings.FormattingEnabled = true;
            this.lstServerBindings.Location = new System.Drawing.Point(12, 19);
            this.lstServerBindings.Name = "lstServerBindings";
            this.lstServerBindings.Size = new System.Drawing.Size(376, 108);
            this.lstServerBindings.TabIndex = 0;
            this.lstServerBindings.SelectedIndexChanged += new System.EventHandler(this.lstServerBindings_SelectedIndexChanged);
            this.lstServerBindings.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lstServerBindings_KeyDown);
            // 
            // btnRemoveSubnet
            // 
            this.btnRemoveSubnet.FlatAppearance.BorderSize = 0;
            this.btnRemoveSubnet.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRemoveSubnet.ImageIndex = 0;
            this.btnRemoveSubnet.ImageList = this.imageList1;
            this.btnRemoveSubnet.Location = new System.Drawing.Point(393, 19);
            this.btnRemoveSubnet.Name = "btnRemoveSubnet";
            this.btnRemoveSubnet.Size = new System.Drawing.Size(24, 24);
            this.btnRemoveSubnet.TabIndex = 1;
            this.btnRemoveSubnet.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnRemoveSubnet.UseVisualStyleBackColor = true;
            this.btnRemoveSubnet.Click += new System.EventHandler(this.btnRemoveSubnet_Click);
            // 
            // txtServerBinding
            // 
            this.txtServerBinding.AcceptsReturn = true;
            this.txtServerBinding.Location = new System.Drawing.Point(12, 130);
            this.txtServerBinding.Name = "txtServerBinding";
            this.txtServerBinding.Size = new System.Drawing.Size(376, 20);
            this.txtServerBinding.TabIndex = 4;
            this.txtServerBinding.TextChanged += new System.EventHandler(this.txtServerBinding_TextChanged);
            // 
            // btnAddSubnet
            // 
            this.btnAddSubnet.FlatAppearance.BorderSize = 0;
            this.btnAddSubnet.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddSubnet.ImageIndex = 2;
            this.btnAddSubnet.ImageList = this.imageList1;
            this.btnAddSubnet.Location = new System.Drawing.Point(393, 127);
            this.btnAddSubnet.Name = "btnAddSubnet";
            this.btnAddSubnet.Size = new System.Drawing.Size(24, 24);
            this.btnAddSubnet.TabIndex = 5;
            this.btnAddSubnet.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnAddSubnet.UseVisualStyleBackColor = true;
            this.btnAddSubnet.Click += new System.EventHandler(this.btnAddSubnet_Click);
            // 
            // grpBindToWhichAddresses
            // 
            this.grpBindToWhichAddresses.Controls.Add(this.optBindToFirst);
            this.grpBindToWhichAddresses.Controls.Add(this.optBindToAll);
            this.grpBindToWhichAddresses.Location = new System.Drawing.Point(12, 157);
            this.grpBindToWhichAddresses.Name = "grpBindToWhichAddresses";
            this.grpBindToWhichAddresses.Size = new System.Drawing.Size(376, 74);
            this.grpBindToWhichAddresses.TabIndex = 6;
            this.grpBindToWhichAddresses.TabStop = false;
            this.grpBindToWhichAddresses.Text = "Bind to";
            // 
            // optBindToFirst
            // 
            this.optBindToFirst.AutoSize = true;
            this.optBindToFirst.Location = new System.Drawing.Point(6, 50);
            this.optBindToFirst.Name = "optBindToFirst";
            this.optBindToFirst.Size = new System.Drawing.Size(187, 17);
            this.optBindToFirst.TabIndex = 1;
            this.optBindToFirst.TabStop = true;
            this.optBindToFirst.Text = "First working address in binding list";
            this.optBindToFirst.UseVisualStyleBackColor = true;
            this.optBindToFirst.CheckedChanged += new System.EventHandler(this.optBindToFirst_CheckedChanged);
            // 
            // optBindToAll
            // 
            this.optBindToAll.AutoSize = true;
            this.optBindToAll.Location = new System.Drawing.Point(7, 22);
            this.optBindToAll.Name = "optBindToAll";
            this.optBindToAll.Size = new System.Drawing.Size(151, 17);
            this.optBindToAll.TabIndex = 0;
            this.optBindToAll.TabStop = true;
            this.optBindToAll.Text = "All Addresses in binding list";
            this.optBindToAll.UseVisualStyleBackColor = true;
            this.optBindToAll.CheckedChanged += new System.EventHandler(this.optBindToAll_CheckedChanged);
            // 
            // lblUsedNIC
            // 
            this.lblUsedNIC.AutoSize = true;
            this.lblUsedNIC.Location = new System.Drawing.Point(3, 25);
            this.lblUsedNIC.Name = "lblUsedNIC";
            this.lblUsedNIC.Size = new System.Drawing.Size(215, 13);
            this.lblUsedNIC.TabIndex = 1;
            this.lblUsedNIC.Text = "Server Bindings (IP Addresses and Subnets)";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Courier New", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.label3.Location = new System.Drawing.Point(7, 13);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(450, 21);
            this.label3.TabIndex = 0;
            this.label3.Text = "________________________________________";
            // 
            // tabPageLanguage
            // 
            this.tabPageLanguage.Controls.Add(this.checkBoxForceASCII);
            this.tabPageLanguage.Controls.Add(this.cbDisplayLanguage);
            this.tabPageLanguage.Controls.Add(this.label4);
            this.tabPageLanguage.Controls.Add(this.lbDisplayLanguage);
            this.tabPageLanguage.Location = new System.Drawing.Point(4, 22);
            this.tabPageLanguage.Name = "tabPageLanguage";
            this.tabPageLanguage.Size = new System.Drawing.Size(461, 460);
            this.tabPageLanguage.TabIndex = 3;
            this.tabPageLanguage.Text = "Language";
            this.tabPageLanguage.UseVisualStyleBackColor = true;
            // 
            // checkBoxForceASCII
            // 
            this.checkBoxForceASCII.AutoSize = true;
            this.checkBoxForceASCII.Location = new System.Drawing.Point(38, 83);
            this.checkBoxForceASCII.Name = "checkBoxForceASCII";
            this.checkBoxForceASCII.Size = new System.Drawing.Size(265, 17);
            this.checkBoxForceASCII.TabIndex = 15;
            this.checkBoxForceASCII.Text = "Send error messages to clients in English language";
            this.checkBoxForceASCII.UseVisualStyleBackColor = true;
            this.checkBoxForceASCII.CheckedChanged += new System.EventHandler(this.checkBoxForceASCII_CheckedChanged);
            // 
            // cbDisplayLanguage
            // 
            this.cbDisplayLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDisplayLanguage.FormattingEnabled = true;
            this.cbDisplayLanguage.Location = new System.Drawing.Point(38, 46);
            this.cbDisplayLanguage.Name = "cbDisplayLanguage";
            this.cbDisplayLanguage.Size = new System.Drawing.Size(266, 21);
            this.cbDisplayLanguage.TabIndex = 4;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Courier New", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.label4.Location = new System.Drawing.Point(94, 11);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(329, 21);
            this.label4.TabIndex = 3;
            this.label4.Text = "_____________________________";
            // 
            // lbDisplayLanguage
            // 
            this.lbDisplayLanguage.AutoSize = true;
            this.lbDisplayLanguage.Location = new System.Drawing.Point(6, 20);
            this.lbDisplayLanguage.Name = "lbDisplayLanguage";
            this.lbDisplayLanguage.Size = new System.Drawing.Size(92, 13);
            this.lbDisplayLanguage.TabIndex = 2;
            this.lbDisplayLanguage.Text = "Display Language";
            // 
            // tStausTFTPService
            // 
            this.tStausTFTPService.Interval = 200;
            this.tStausTFTPService.Tick += new System.EventHandler(this.tStausTFTPService_Tick);
            // 
            // toolTipRename
            // 
            this.toolTipRename.AutoPopDelay = 20000;
            this.toolTipRename.InitialDelay = 500;
            this.toolTipRename.IsBalloon = true;
            this.toolTipRename.ReshowDelay = 100;
            // 
            // ConfigForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(492, 535);
            this.Controls.Add(this.tabControlTFTPConfig);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfigForm";
            this.ShowInTaskbar = false;
            this.Text = "ValteMex TFTP Server";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ConfigForm_FormClosing);
            this.Load += new System.EventHandler(this.ConfigForm_Load);
            this.tabPageTFTPSecurity.ResumeLayout(false);
            this.tabPageTFTPSecurity.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.tabPageTFTPDir.ResumeLayout(false);
            this.tabPageTFTPDir.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudRetries)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTimeout)).EndInit();
            this.tabControlTFTPConfig.ResumeLayout(false);
            this.tabServerBindings.ResumeLayout(false);
            this.tabServerBindings.PerformLayout();
            this.grpCurrentlyAvailabeAddresses.ResumeLayout(false);
            this.grpCustomBinding.ResumeLayout(false);
            this.grpCustomBinding.PerformLayout();
            this.grpBindToWhichAddresses.ResumeLayout(false);
            this.grpBindToWhichAddresses.PerformLayout();
            this.tabPageLanguage.ResumeLayout(false);
            this.tabPageLanguage.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TabPage tabPageTFTPSecurity;
        private System.Windows.Forms.Button btnDeleteRange;
        private System.Windows.Forms.ListBox PermitList;
        private System.Windows.Forms.RadioButton radioButtonBoth;
        private System.Windows.Forms.RadioButton radioButtonTransmit;
        private System.Windows.Forms.RadioButton radioButtonReceive;
        private System.Windows.Forms.TabPage tabPageTFTPDir;
        private System.Windows.Forms.Button buttonBrowseDir;
        private System.Windows.Forms.TextBox textBoxRootDir;
        private System.Windows.Forms.TabControl tabControlTFTPConfig;
        private System.Windows.Forms.Label lblPsvdSpliter2;
        private System.Windows.Forms.Label lblIPAddrrestrictions;
        private System.Windows.Forms.Label lblPsvdSpliter;
        private System.Windows.Forms.Label lblPermettedTypes;
        private System.Windows.Forms.Button btnAddRangeIp;
        private System.Windows.Forms.RadioButton rdbtnAllowFromList;
        private System.Windows.Forms.RadioButton rdbtnAllowAll;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Label lblPsvdSpliter3;
        private System.Windows.Forms.Label lblSpliter5;
        private System.Windows.Forms.Label lblStorage;
        private System.Windows.Forms.Label lblTFTDir;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.Label lblDynamicTFTPStatus;
        private System.Windows.Forms.Timer tStausTFTPService;
        private System.Windows.Forms.CheckBox chbAddTrayIcon;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblTrayIcon;
        private System.Windows.Forms.CheckBox checkBoxRenameExistingFile;
        private System.Windows.Forms.ToolTip toolTipRename;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.TabPage tabServerBindings;
        private System.Windows.Forms.ListBox lstAvailableAddresses;
        private System.Windows.Forms.RadioButton optBindCustom;
        private System.Windows.Forms.GroupBox grpCustomBinding;
        private System.Windows.Forms.ListBox lstServerBindings;
        private System.Windows.Forms.Button btnRemoveSubnet;
        private System.Windows.Forms.TextBox txtServerBinding;
        private System.Windows.Forms.Button btnAddSubnet;
        private System.Windows.Forms.GroupBox grpBindToWhichAddresses;
        private System.Windows.Forms.RadioButton optBindToFirst;
        private System.Windows.Forms.RadioButton optBindToAll;
        private System.Windows.Forms.Label lblUsedNIC;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox grpCurrentlyAvailabeAddresses;
        private System.Windows.Forms.RadioButton optBindAny;
        private System.Windows.Forms.Button btnMoveDown;
        private System.Windows.Forms.Button btnMoveUp;
        private System.Windows.Forms.TabPage tabPageLanguage;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label lbDisplayLanguage;
        private System.Windows.Forms.ComboBox cbDisplayLanguage;
        private System.Windows.Forms.CheckBox checkBoxForceASCII;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown nudTimeout;
        private System.Windows.Forms.Label lblTimeOut;
        private System.Windows.Forms.NumericUpDown nudRetries;
        private System.Windows.Forms.Label lblTimes;
        private System.Windows.Forms.Label lblSeconds;
        private System.Windows.Forms.Label lblRetries;
        private System.Windows.Forms.CheckBox checkBoxAllowDirectoryJunctions;
    }
}
