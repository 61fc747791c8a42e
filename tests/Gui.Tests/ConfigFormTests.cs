/*
 * Exercises the configuration dialog. Each test writes a known settings file with SaveSettings,
 * opens the dialog on a newly loaded settings object, edits controls found by reflection and
 * presses OK, Cancel or a binding button. OK must write the file and close the dialog. Cancel must
 * leave the file byte for byte and reload the in-memory settings from it. A validation failure
 * must raise one message box and save nothing. UsedNIC holds a comma-separated subnet list
 * followed by ":All" or ":First".
 */
using System.IO;
using System.Windows.Forms;
using DataStorage;
using TFTPServer.GUI;
using ValteMex.Logging;
using Xunit;

namespace Gui.Tests
{
    /// <summary>The Configure dialog.</summary>
    public class ConfigFormTests : GuiTest
    {
        readonly Form _parent = new Form();
        readonly NotifyIcon _tray = new NotifyIcon();
        TFTPSettings _settings;
        ConfigForm _form;

        void Open()
        {
            _settings = new TFTPSettings();
            _form = new ConfigForm(_settings, false, _tray, _parent);
            _form.SetLogger(new Log());
            _form.Show();
        }

        T C<T>(string name)
        {
            return Get<T>(_form, name);
        }

        void Click(string tab, string button)
        {
            // Button.PerformClick does nothing unless the button can be selected, so its tab page
            // is made current first.
            C<TabControl>("tabControlTFTPConfig").SelectedTab = C<TabPage>(tab);
            C<Button>(button).PerformClick();
        }

        void AddBinding(string subnet)
        {
            C<TextBox>("txtServerBinding").Text = subnet;
            Click("tabServerBindings", "btnAddSubnet");
        }

        public override void Dispose()
        {
            // OK or Cancel may already have disposed the form, so only a live one is closed before
            // the tray icon and parent are released.
            if (_form != null && !_form.IsDisposed)
                _form.Close();
            _tray.Dispose();
            _parent.Dispose();
            base.Dispose();
        }

        [Fact]
        public void OkSavesTheRootFolderBindingsAndPermitList()
        {
            SaveSettings(s => { s.RootDir = "/"; s.UsedNIC = "Any"; s.AllowAll = true; });
            Open();
            C<TextBox>("textBoxRootDir").Text = Root;
            C<RadioButton>("optBindCustom").Checked = true;
            AddBinding("127.0.0.1");
            C<RadioButton>("rdbtnAllowFromList").Checked = true;
            // The add-range dialog opens modally; the answer callback fills and submits it instead
            // of the default OK result.
            Answering(() => Click("tabPageTFTPSecurity", "btnAddRangeIp"), dialog =>
            {
                Get<Control>(dialog, "ipStart").Text = "10.0.0.1";
                Get<Control>(dialog, "ipEnd").Text = "10.0.0.20";
                Get<Button>(dialog, "btnAddRange").PerformClick();
            });

            Assert.Empty(Answering(() => C<Button>("btnOK").PerformClick()));

            // A second settings object loads from the file, so these checks see what was written,
            // not the form's in-memory copy.
            TFTPSettings saved = new TFTPSettings();
            Assert.Equal(Root, saved.RootDir);
            // The single custom subnet gains its /32 prefix, and the ":All" suffix follows from
            // the custom option without bind-to-first.
            Assert.Equal("127.0.0.1/32:All", saved.UsedNIC);
            Assert.False(saved.AllowAll);
            Assert.True(saved.CheckIPRange("10.0.0.1", "10.0.0.20"));
            Assert.True(_form.IsDisposed);
        }

        [Fact]
        public void CancelLeavesTheFileAndTakesTheSettingsBackFromIt()
        {
            SaveSettings(s => { s.RootDir = Root; s.Timeout = 3; });
            byte[] before = File.ReadAllBytes(SettingsFile);
            Open();
            C<TextBox>("textBoxRootDir").Text = "/";
            C<NumericUpDown>("nudTimeout").Value = 7;

            C<Button>("btnCancel").PerformClick();

            Assert.Equal(before, File.ReadAllBytes(SettingsFile));
            Assert.Equal(Root, _settings.RootDir);
            Assert.Equal(3, _settings.Timeout);
            Assert.True(_form.IsDisposed);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void OkRefusesAnEmptyCustomBindingOrAMissingRootFolderAndSavesNothing(bool emptyBinding)
        {
            SaveSettings(s => { s.RootDir = Root; s.UsedNIC = "Any"; });
            byte[] before = File.ReadAllBytes(SettingsFile);
            Open();
            if (emptyBinding)
                C<RadioButton>("optBindCustom").Checked = true;
            else
                C<TextBox>("textBoxRootDir").Text = Path.Combine(Root, "missing");

            Form box = Assert.Single(Answering(() => C<Button>("btnOK").PerformClick()));

            // Only the missing-folder message is expected to contain the path ending in "missing",
            // which tells the two refusals apart.
            Assert.Equal(emptyBinding, !MessageOf(box).Contains("missing"));
            Assert.Equal(before, File.ReadAllBytes(SettingsFile));
            Assert.False(_form.IsDisposed);
        }

        [Fact]
        public void OpensWhenTheSettingsHoldNoServerBinding()
        {
            SaveSettings(s => s.UsedNIC = "");
            Open();
            Assert.True(C<RadioButton>("optBindCustom").Checked);
            Assert.Empty(C<ListBox>("lstServerBindings").Items);
            Assert.NotEmpty(C<ComboBox>("cbDisplayLanguage").Items); // the rest of the dialog loaded
        }

        [Fact]
        public void BindingEditsGoToUsedNicAndBadOrDuplicateSubnetsAreRefused()
        {
            SaveSettings(s => s.UsedNIC = "Any");
            Open();
            C<RadioButton>("optBindCustom").Checked = true;
            AddBinding("127.0.0.1");
            AddBinding("10.1.2.3/8");
            Assert.Equal("127.0.0.1/32,10.0.0.0/8:All", _settings.UsedNIC);

            C<ListBox>("lstServerBindings").SelectedIndex = 0;
            C<Button>("btnMoveDown").PerformClick();
            C<RadioButton>("optBindToFirst").Checked = true;
            // Moving the first entry down swaps the two; switching to bind-to-first changes only
            // the suffix.
            Assert.Equal("10.0.0.0/8,127.0.0.1/32:First", _settings.UsedNIC);

            foreach (string refused in new[] { "10.9.9.9/8", "10.0.0.300", "10.0.0.1/33" })
            {
                C<TextBox>("txtServerBinding").Text = refused;
                Assert.Single(Answering(() => C<Button>("btnAddSubnet").PerformClick()));
            }

            C<ListBox>("lstServerBindings").SelectedIndex = 0;
            C<Button>("btnRemoveSubnet").PerformClick();
            Assert.Equal("127.0.0.1/32:First", _settings.UsedNIC);
        }

        [Theory]
        [InlineData("", "Any")]
        [InlineData("Any", "Any")]
        [InlineData("{L}", "{L}")]
        [InlineData("{L}/24:All", "{L}")]
        [InlineData("{L}/32:First", "First of: {L}")]
        [InlineData("{L}/33", "")]
        [InlineData("fe80::1,{L}", "{L}")]           // the last part of an IPv6 address is no option
        [InlineData("192.0.2.254,203.0.113.9", "")]
        public void BindingSummaryNamesTheBoundLocalAddresses(string usedNic, string summary)
        {
            // {L} becomes a real IPv4 address of this host, so bound local addresses can be named;
            // the two fixed addresses in the last case are expected not to be held by the host and
            // give an empty summary.
            Assert.Equal(summary.Replace("{L}", LocalIPv4), ConfigForm.GetIpDisplayString(usedNic.Replace("{L}", LocalIPv4)));
        }
    }
}
