using zaldaNia.Graph;

namespace jhp8
{
	/// <summary>
	/// Resolves items by string id within a context; each lookup may return null.
	/// </summary>
	public interface tRDB
	{
		[yhJC]
		INode GY5R([Lh03] UhTa context, [Lh03] string id);

		[yhJC]
		fhXg KY5G([Lh03] UhTa context, [Lh03] string id);

		/// <summary>
		/// A port id is resolved relative to its owner's id, not globally.
		/// </summary>
		[yhJC]
		ohEX qY5P([Lh03] UhTa context, [Lh03] string ownerId, [Lh03] string id);

		[yhJC]
		Thdi BY5j([Lh03] UhTa context, [Lh03] string id);
	}
}
