namespace TFTPServer.Service
{
	/// <summary>
	/// Transfer modes to read packet.
	/// </summary>
	public enum TransferMode : int
	{
		/// <summary>
		/// Using Net ascii transfer mode.
		/// </summary>
		netascii = 0,

		/// <summary>
		/// Using binary transfer mode.
		/// </summary>
		binary = 1,

		/// <summary>
		/// Using octet transfer mode.
		/// </summary>
		octet = 1,
	}
}
