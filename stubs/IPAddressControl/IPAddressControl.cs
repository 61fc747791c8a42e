// Stand-in for the third-party IPAddressControlLib.IPAddressControl, which no package registry serves;
// only the members that the Add IP range dialog and its designer code use.
using System.Windows.Forms;

namespace IPAddressControlLib
{
    /// <summary>
    /// A box where an IPv4 address is typed: it takes digits and dots, and ToString() returns the typed address.
    /// </summary>
    public class IPAddressControl : TextBox
    {
        public IPAddressControl()
        {
            MaxLength = 15;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            e.Handled = !(char.IsDigit(e.KeyChar) || e.KeyChar == '.' || char.IsControl(e.KeyChar));
            base.OnKeyPress(e);
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
