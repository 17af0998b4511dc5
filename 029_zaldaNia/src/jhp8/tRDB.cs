/*
 * Four lookups that resolve an item by string id within a UhTa context, and each may return null.
 */
using zaldaNia.Graph;

namespace jhp8
{
	public interface tRDB
	{
		[CanBeNull]
		INode GY5R([Lh03] UhTa context, [Lh03] string id);

		[CanBeNull]
		fhXg KY5G([Lh03] UhTa context, [Lh03] string id);

		/// <summary>
		/// Besides its own id, this lookup also takes an owner id.
		/// </summary>
		[CanBeNull]
		ohEX qY5P([Lh03] UhTa context, [Lh03] string ownerId, [Lh03] string id);

		[CanBeNull]
		Thdi BY5j([Lh03] UhTa context, [Lh03] string id);
	}
}
