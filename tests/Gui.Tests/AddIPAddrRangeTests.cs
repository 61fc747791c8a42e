/*
 * Drives the add-range dialog against a fresh settings object and a bare list box, reaching its
 * private controls by reflection. Each test fills the start and end boxes and clicks add inside
 * Answering, which closes and collects any message box. It then checks the settings, the list, and
 * whether the dialog closed.
 */
using System.Windows.Forms;
using DataStorage;
using TFTPServer.GUI;
using Xunit;

namespace Gui.Tests
{
    /// <summary>The Add IP range dialog.</summary>
    public class AddIPAddrRangeTests : GuiTest
    {
        readonly TFTPSettings _settings = new TFTPSettings();
        readonly ListBox _permitList = new ListBox();

        AddIPAddrRange Open()
        {
            // Show rather than ShowDialog keeps the test thread free to set fields and click
            // buttons directly.
            AddIPAddrRange dialog = new AddIPAddrRange(_settings, _permitList);
            dialog.Show();
            return dialog;
        }

        [Fact]
        public void AddsAnIPv4RangeToTheSettingsAndTheListAndCloses()
        {
            AddIPAddrRange dialog = Open();
            Get<Control>(dialog, "ipStart").Text = "10.0.0.1";
            Get<Control>(dialog, "ipEnd").Text = "10.0.0.20";

            Assert.Empty(Answering(() => Get<Button>(dialog, "btnAddRange").PerformClick()));

            Assert.True(_settings.CheckIPRange("10.0.0.1", "10.0.0.20"));
            Assert.Equal("From 10.0.0.1 to 10.0.0.20", _permitList.Items[0].ToString());
            Assert.True(dialog.IsDisposed);
        }

        [Theory]
        [InlineData("10.0.0.9", "10.0.0.2", "STARTIPISGREATERENDIP")]
        [InlineData("10.0.0.256", "10.0.0.2", "STARTIPNOTVALID")]
        [InlineData("10.0.0.1", "10.0.0.300", "ENDIPNOTVALID")]
        [InlineData("10.0.1.1", "10.0.1.9", "STARTADDRESSALREADYEXIST")]
        public void RefusesABadRangeWithItsMessageAndStaysOpen(string start, string end, string error)
        {
            // Stored first so the fourth case hits the duplicate-start check; it also puts one
            // entry in SIPList, which must still be the only one after a refusal.
            _settings.AddIPRange("10.0.1.1", "10.0.1.9");
            AddIPAddrRange dialog = Open();
            Get<Control>(dialog, "ipStart").Text = start;
            Get<Control>(dialog, "ipEnd").Text = end;

            Form box = Assert.Single(Answering(() => Get<Button>(dialog, "btnAddRange").PerformClick()));

            // The expected message is read by name from a static property of Errors, so each error
            // column names such a property.
            Assert.Equal(typeof(Errors).GetProperty(error).GetValue(null), MessageOf(box));
            Assert.Single(_settings.SIPList);
            Assert.Empty(_permitList.Items);
            Assert.False(dialog.IsDisposed);
            dialog.Close();
        }

        [Fact]
        public void TheIPv6ChoiceTakesTheRangeFromTheIPv6Boxes()
        {
            AddIPAddrRange dialog = Open();
            Get<RadioButton>(dialog, "rbIPv6Range").Checked = true;
            Get<Control>(dialog, "txtIPv6From").Text = "fd00::1";
            Get<Control>(dialog, "txtIPv6To").Text = "fd00::ff";

            // Choosing the IPv6 option is expected to disable the IPv4 group, and the add button
            // must then read the IPv6 boxes.
            Assert.False(Get<Control>(dialog, "grbIPv4Range").Enabled);
            Assert.Empty(Answering(() => Get<Button>(dialog, "btnAddRange").PerformClick()));
            Assert.True(_settings.CheckIPRange("fd00::1", "fd00::ff"));
        }
    }
}
