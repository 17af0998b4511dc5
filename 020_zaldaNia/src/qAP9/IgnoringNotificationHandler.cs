namespace qAP9
{
	/// <summary>
	/// A notification handler that ignores all notifications.
	/// </summary>
	internal class IgnoringNotificationHandler : hVqg
	{
		/// <summary>
		/// Does nothing.
		/// </summary>
		/// <param name="args"> the event sent to the notification handler </param>
		public virtual void xjxt(JVAE args)
		{
		}
	}
}
