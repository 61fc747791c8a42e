/*
 * A modal dialog that collects one IPv4 or IPv6 address range and, once it passes validation,
 * appends it to both the caller's permit list box and the shared settings object. The caller
 * passes in the settings and list box, and the form writes to both. Two radio buttons choose which
 * input group is active. Only the active group's values are read when OK is pressed. Any failed
 * check shows a warning and leaves the dialog open for correction.
 */
using System;
using System.Windows.Forms;
using TFTPServerStringResources;
using TranslationManager;

namespace TFTPServer.GUI
{
    public class AddIPAddrRange : Form
    {
        /// <summary>
        /// Supplies the UI language, the duplicate-range check and the store for new ranges.
        /// </summary>
        DataStorage.TFTPSettings mSettings = null;
        /// <summary>
        /// The caller's list box; a new IpRangeDescriptor is appended to it on success.
        /// </summary>
        ListBox mPermitList = null;

        private System.ComponentModel.IContainer components = null;
        private Button btnAddRange;
        private Button btnCancelAddIPRange;
        private GroupBox grbIPv4Range;
        private RadioButton rbIPv4Range;
        private IPAddressControlLib.IPAddressControl ipEnd;
        private IPAddressControlLib.IPAddressControl ipStart;
        private Label lblToV4;
        private Label lblFromV4;
        private GroupBox grbIPv6Range;
        private RadioButton rbIPv6Range;
        private TextBox txtIPv6To;
        private TextBox txtIPv6From;
        private Label lblToV6;
        private Label lblFromV6;

        /// <summary>
        /// Builds the controls only; the public constructor chains here first so the controls exist
        /// before LocalizeStringsInControls sets their text.
        /// </summary>
        private AddIPAddrRange()
        {
            InitializeComponent();
        }

        public AddIPAddrRange(DataStorage.TFTPSettings TFTPSet, ListBox lstbPermitList) : this()
        {
            mSettings = TFTPSet;
            mPermitList = lstbPermitList;
            LocalizeStringsInControls();
        }

        private void btnAddRange_Click(object sender, EventArgs e)
        {
            // The checked radio button picks the source: IPv4 takes the address controls'
            // ToString, IPv6 takes the raw text boxes.
            string strIPAddrRangeFrom = rbIPv4Range.Checked ? ipStart.ToString() : txtIPv6From.Text;
            string strIPAddrRangeTo = rbIPv4Range.Checked ? ipEnd.ToString() : txtIPv6To.Text;

            try
            {
                // The checks run in order, and the first failure throws with its localized
                // message, which the catch blocks show as a warning without closing the form.
                if (!DataStorage.IPHelper.ValidIP(strIPAddrRangeFrom))
                    throw new Exception(Errors.STARTIPNOTVALID);

                if (!DataStorage.IPHelper.ValidIP(strIPAddrRangeTo))
                    throw new Exception(Errors.ENDIPNOTVALID);

                if (!DataStorage.IPHelper.StartIPIsLessEndIP(strIPAddrRangeFrom, strIPAddrRangeTo))
                    throw new Exception(Errors.STARTIPISGREATERENDIP);
                
                // A true result from CheckIPRange is treated as an existing entry and rejected.
                if (mSettings.CheckIPRange(strIPAddrRangeFrom, strIPAddrRangeTo))
                    throw new Exception(Errors.STARTADDRESSALREADYEXIST);

                // The same range goes to the visible list and to the settings before the dialog
                // closes.
                mPermitList.Items.Add(new IpRangeDescriptor(strIPAddrRangeFrom, strIPAddrRangeTo));
                mSettings.AddIPRange(strIPAddrRangeFrom, strIPAddrRangeTo);

                Close();
            }
            catch (System.FormatException)
            {
                // A FormatException raised during the checks shows a general invalid-address
                // message instead of its own text.
                MessageBox.Show(Errors.IP_ADDRESS_INVALID, TFTPServerStrings.TFTPServerGUI_AddIPAddrRangeForm_IPRangeStatus, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (System.Exception err)
            {
                MessageBox.Show(err.Message, TFTPServerStrings.TFTPServerGUI_AddIPAddrRangeForm_IPRangeStatus, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void btnCancelAddIPRange_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void AddIPAddrRange_Load(object sender, EventArgs e)
        {
            SetGroups(true);
        }

        private void rbIPv4Range_CheckedChanged(object sender, EventArgs e)
        {
            SetGroups(true);
        }

        private void rbIPv6Range_CheckedChanged(object sender, EventArgs e)
        {
            SetGroups(false);
        }

        /// <summary>
        /// Exactly one input group is enabled at a time; the radio buttons sit on the form rather
        /// than inside the groups, so they stay usable.
        /// </summary>
        private void SetGroups(bool ipv4)
        {
            grbIPv4Range.Enabled = ipv4;
            grbIPv6Range.Enabled = !ipv4;
        }

        private void LocalizeStringsInControls()
        {
            // Localization is applied first so the resource strings read below come from the
            // selected language.
            TranslationHelper.ApplyLocalization(mSettings.SelectedLanguage, "TFTPServerStringResources", "TFTPServerStringResources.TFTPServerStrings");

            this.Text = TFTPServerStrings.TFTPServerGUI_AddIPAddrRangeForm_AddIpAddresses;
            // Both groups share the same From and To captions.
            lblFromV4.Text = lblFromV6.Text = TFTPServerStrings.TFTPServerGUI_AddIPAddrRangeForm_From;
            lblToV4.Text = lblToV6.Text = TFTPServerStrings.TFTPServerGUI_AddIPAddrRangeForm_To;
            rbIPv4Range.Text = TFTPServerStrings.TFTPServerGUI_AddIPAddrRangeForm_IPv4Range;
            rbIPv6Range.Text = TFTPServerStrings.TFTPServerGUI_AddIPAddrRangeForm_IPv6Range;
            btnAddRange.Text = TFTPServerStrings.TFTPServerGUI_Ok;
            btnCancelAddIPRange.Text = TFTPServerStrings.TFTPServerGUI_Cancel;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. IPv4 is checked by default, and AcceptButton and CancelButton map Enter
        /// to OK and Escape to Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddIPAddrRange));
            this.btnAddRange = new System.Windows.Forms.Button();
            this.btnCancelAddIPRange = new System.Windows.Forms.Button();
            this.grbIPv4Range = new System.Windows.Forms.GroupBox();
            this.ipEnd = new IPAddressControlLib.IPAddressControl();
            this.ipStart = new IPAddressControlLib.IPAddressControl();
            this.lblToV4 = new System.Windows.Forms.Label();
            this.lblFromV4 = new System.Windows.Forms.Label();
            this.rbIPv4Range = new System.Windows.Forms.RadioButton();
            this.grbIPv6Range = new System.Windows.Forms.GroupBox();
            this.txtIPv6To = new System.Windows.Forms.TextBox();
            this.txtIPv6From = new System.Windows.Forms.TextBox();
            this.lblToV6 = new System.Windows.Forms.Label();
            this.lblFromV6 = new System.Windows.Forms.Label();
            this.rbIPv6Range = new System.Windows.Forms.RadioButton();
            this.grbIPv4Range.SuspendLayout();
            this.grbIPv6Range.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnAddRange
            // 
            this.btnAddRange.Location = new System.Drawing.Point(176, 153);
            this.btnAddRange.Name = "btnAddRange";
            this.btnAddRange.Size = new System.Drawing.Size(75, 23);
            this.btnAddRange.TabIndex = 16;
            this.btnAddRange.Text = "OK";
            this.btnAddRange.UseVisualStyleBackColor = true;
            this.btnAddRange.Click += new System.EventHandler(this.btnAddRange_Click);
            // 
            // btnCancelAddIPRange
            // 
            this.btnCancelAddIPRange.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancelAddIPRange.Location = new System.Drawing.Point(264, 153);
            this.btnCancelAddIPRange.Name = "btnCancelAddIPRange";
            this.btnCancelAddIPRange.Size = new System.Drawing.Size(75, 23);
            this.btnCancelAddIPRange.TabIndex = 19;
            this.btnCancelAddIPRange.Text = "Cancel";
            this.btnCancelAddIPRange.UseVisualStyleBackColor = true;
            this.btnCancelAddIPRange.Click += new System.EventHandler(this.btnCancelAddIPRange_Click);
            // 
            // grbIPv4Range
            // 
            this.grbIPv4Range.Controls.Add(this.ipEnd);
            this.grbIPv4Range.Controls.Add(this.ipStart);
            this.grbIPv4Range.Controls.Add(this.lblToV4);
            this.grbIPv4Range.Controls.Add(this.lblFromV4);
            this.grbIPv4Range.Location = new System.Drawing.Point(9, 8);
            this.grbIPv4Range.Name = "grbIPv4Range";
            this.grbIPv4Range.Size = new System.Drawing.Size(330, 61);
            this.grbIPv4Range.TabIndex = 22;
            this.grbIPv4Range.TabStop = false;
            this.grbIPv4Range.Text = "groupBox1";
            // 
            // ipEnd
            // 
            this.ipEnd.BackColor = System.Drawing.SystemColors.Window;
            this.ipEnd.Location = new System.Drawing.Point(200, 19);
            this.ipEnd.MinimumSize = new System.Drawing.Size(115, 20);
            this.ipEnd.Name = "ipEnd";
            this.ipEnd.ReadOnly = false;
            this.ipEnd.Size = new System.Drawing.Size(115, 20);
            this.ipEnd.TabIndex = 25;
            // 
            // ipStart
            // 
            this.ipStart.BackColor = System.Drawing.SystemColors.Window;
            this.ipStart.Location = new System.Drawing.Point(45, 19);
            this.ipStart.MinimumSize = new System.Drawing.Size(115, 20);
            this.ipStart.Name = "ipStart";
            this.ipStart.ReadOnly = false;
            this.ipStart.Size = new System.Drawing.Size(115, 20);
            this.ipStart.TabIndex = 24;
            // 
            // lblToV4
            // 
            this.lblToV4.AutoSize = true;
            this.lblToV4.Location = new System.Drawing.Point(175, 22);
            this.lblToV4.Name = "lblToV4";
            this.lblToV4.Size = new System.Drawing.Size(26, 13);
            this.lblToV4.TabIndex = 23;
            this.lblToV4.Text = "To :";
            // 
            // lblFromV4
            // 
            this.lblFromV4.AutoSize = true;
            this.lblFromV4.Location = new System.Drawing.Point(9, 22);
            this.lblFromV4.Name = "lblFromV4";
            this.lblFromV4.Size = new System.Drawing.Size(36, 13);
            this.lblFromV4.TabIndex = 22;
            this.lblFromV4.Text = "From :";
            // 
            // rbIPv4Range
            // 
            this.rbIPv4Range.AutoSize = true;
            this.rbIPv4Range.Checked = true;
            this.rbIPv4Range.Location = new System.Drawing.Point(15, 5);
            this.rbIPv4Range.Name = "rbIPv4Range";
            this.rbIPv4Range.Size = new System.Drawing.Size(82, 17);
            this.rbIPv4Range.TabIndex = 27;
            this.rbIPv4Range.TabStop = true;
            this.rbIPv4Range.Text = "IPv4 Range";
            this.rbIPv4Range.UseVisualStyleBackColor = true;
            this.rbIPv4Range.CheckedChanged += new System.EventHandler(this.rbIPv4Range_CheckedChanged);
            // 
            // grbIPv6Range
            // 
            this.grbIPv6Range.Controls.Add(this.txtIPv6To);
            this.grbIPv6Range.Controls.Add(this.txtIPv6From);
            this.grbIPv6Range.Controls.Add(this.lblToV6);
            this.grbIPv6Range.Controls.Add(this.lblFromV6);
            this.grbIPv6Range.Location = new System.Drawing.Point(9, 78);
            this.grbIPv6Range.Name = "grbIPv6Range";
            this.grbIPv6Range.Size = new System.Drawing.Size(330, 61);
            this.grbIPv6Range.TabIndex = 26;
            this.grbIPv6Range.TabStop = false;
            // 
            // txtIPv6To
            // 
            this.txtIPv6To.BackColor = System.Drawing.SystemColors.Window;
            this.txtIPv6To.Location = new System.Drawing.Point(200, 19);
            this.txtIPv6To.MinimumSize = new System.Drawing.Size(115, 20);
            this.txtIPv6To.Name = "txtIPv6To";
            this.txtIPv6To.Size = new System.Drawing.Size(115, 20);
            this.txtIPv6To.TabIndex = 25;
            // 
            // txtIPv6From
            // 
            this.txtIPv6From.BackColor = System.Drawing.SystemColors.Window;
            this.txtIPv6From.Location = new System.Drawing.Point(45, 19);
            this.txtIPv6From.MinimumSize = new System.Drawing.Size(115, 20);
            this.txtIPv6From.Name = "txtIPv6From";
            this.txtIPv6From.Size = new System.Drawing.Size(115, 20);
            this.txtIPv6From.TabIndex = 24;
            // 
            // lblToV6
            // 
            this.lblToV6.AutoSize = true;
            this.lblToV6.Location = new System.Drawing.Point(175, 22);
            this.lblToV6.Name = "lblToV6";
            this.lblToV6.Size = new System.Drawing.Size(26, 13);
            this.lblToV6.TabIndex = 23;
            this.lblToV6.Text = "To :";
            // 
            // lblFromV6
            // 
            this.lblFromV6.AutoSize = true;
            this.lblFromV6.Location = new System.Drawing.Point(9, 22);
            this.lblFromV6.Name = "lblFromV6";
            this.lblFromV6.Size = new System.Drawing.Size(36, 13);
            this.lblFromV6.TabIndex = 22;
            this.lblFromV6.Text = "From :";
            // 
            // rbIPv6Range
            // 
            this.rbIPv6Range.AutoSize = true;
            this.rbIPv6Range.Location = new System.Drawing.Point(15, 75);
            this.rbIPv6Range.Name = "rbIPv6Range";
            this.rbIPv6Range.Size = new System.Drawing.Size(82, 17);
            this.rbIPv6Range.TabIndex = 28;
            this.rbIPv6Range.TabStop = true;
            this.rbIPv6Range.Text = "IPv6 Range";
            this.rbIPv6Range.UseVisualStyleBackColor = true;
            this.rbIPv6Range.CheckedChanged += new System.EventHandler(this.rbIPv6Range_CheckedChanged);
            // 
            // AddIPAddrRange
            // 
            this.AcceptButton = this.btnAddRange;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancelAddIPRange;
            this.ClientSize = new System.Drawing.Size(348, 187);
            this.Controls.Add(this.rbIPv6Range);
            this.Controls.Add(this.rbIPv4Range);
            this.Controls.Add(this.grbIPv6Range);
            this.Controls.Add(this.grbIPv4Range);
            this.Controls.Add(this.btnCancelAddIPRange);
            this.Controls.Add(this.btnAddRange);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddIPAddrRange";
            this.ShowInTaskbar = false;
            this.Text = "Add IP Addresses";
            this.Load += new System.EventHandler(this.AddIPAddrRange_Load);
            this.grbIPv4Range.ResumeLayout(false);
            this.grbIPv4Range.PerformLayout();
            this.grbIPv6Range.ResumeLayout(false);
            this.grbIPv6Range.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
