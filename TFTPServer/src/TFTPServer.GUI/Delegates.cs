/*
 * Delegate types for log-message and parameterless callbacks of the server window.
 */
namespace TFTPServer.GUI
{
    public delegate void AddLogItemHandler(string msg);

    public delegate void VoidMethodDelegate();

    public delegate void AddLogItemsDelegate(LogInfo[] messages);
}
