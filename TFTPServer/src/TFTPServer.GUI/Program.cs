/*
 * Starts the Windows Forms message loop with the main server window.
 */
using System;
using System.Windows.Forms;

namespace TFTPServer.GUI
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new TFTPServerForm());
        }
    }
}
