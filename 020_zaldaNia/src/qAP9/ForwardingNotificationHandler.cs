namespace qAP9
{
	/// <summary>
	/// A notification handler that forwards the data of each notification to a target.
	/// </summary>
	internal class ForwardingNotificationHandler : hVqg
	{
		private readonly YldG target;

		internal ForwardingNotificationHandler(YldG target)
		{
			this.target = target;
		}

		public virtual void xjxt(JVAE args)
		{
			target.djg3(args.a());
		}
	}
}
