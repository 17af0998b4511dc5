/*
 * This maps an item to an object id, and maps an id back to an item or null.
 */
namespace jhp8
{
	public interface zGfM
	{
		[Lh03]
		object CYYW([Lh03] WGfi context, [Lh03] mhE5 originalItem);

		[CanBeNull]
		mhE5 bYr9([Lh03] WGfi context, [Lh03] object id);
	}
}
