/*
 * Six operations on a single mhE5 item, each with an optional WGfi context: three bool-returning
 * methods, two that return objects, and Paste.
 */
namespace jhp8
{
	public interface aGfb
	{
		bool JYrP([CanBeNull] WGfi context, [Lh03] mhE5 item);

		bool zYrj([CanBeNull] WGfi context, [Lh03] mhE5 item);

		/// <summary>
		/// Takes the same userData parameter as Paste, which allows an object returned earlier to
		/// be passed back.
		/// </summary>
		bool JYrY([CanBeNull] WGfi context, [Lh03] mhE5 item, [CanBeNull] object userData);

		[CanBeNull]
		object uYcN([CanBeNull] WGfi context, [Lh03] mhE5 item);

		[CanBeNull]
		object Cut([CanBeNull] WGfi context, [Lh03] mhE5 item);

		void Paste([CanBeNull] WGfi context, [Lh03] mhE5 item, [CanBeNull] object userData);
	}
}
