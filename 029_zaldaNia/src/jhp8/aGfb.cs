namespace jhp8
{
	/// <summary>
	/// The context may be null; item is required.
	/// </summary>
	public interface aGfb
	{
		bool JYrP([yhJC] WGfi context, [Lh03] mhE5 item);

		bool zYrj([yhJC] WGfi context, [Lh03] mhE5 item);

		/// <summary>
		/// userData is handed to Paste, so what Cut or uYcN returns may be passed back there.
		/// </summary>
		bool JYrY([yhJC] WGfi context, [Lh03] mhE5 item, [yhJC] object userData);

		[yhJC]
		object uYcN([yhJC] WGfi context, [Lh03] mhE5 item);

		[yhJC]
		object Cut([yhJC] WGfi context, [Lh03] mhE5 item);

		void Paste([yhJC] WGfi context, [Lh03] mhE5 item, [yhJC] object userData);
	}
}
