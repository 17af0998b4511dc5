using System.Collections.Generic;

namespace jhp8
{
	/// <summary>
	/// A group of entries that is itself an entry, with ordered children.
	/// </summary>
	public interface IEntryGroup : BGYs, zaldaNia.Utils.IListEnumerable<BGYs>, IEnumerable<BGYs>, System.Collections.IEnumerable
	{
		/// <summary>
		/// First and Last are null when the group is empty.
		/// </summary>
		[yhJC]
		BGYs First { get; }

		[yhJC]
		BGYs Last { get; }

		[Lh03]
		BGYs AddChild([yhJC] object userObject, [yhJC] QGYn descriptor = null);

		[Lh03]
		IEntryGroup AddGroup();
	}
}
