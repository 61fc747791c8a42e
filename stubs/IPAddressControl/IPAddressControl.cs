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
