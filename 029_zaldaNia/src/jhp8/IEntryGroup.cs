/*
 * A group entry that is itself an entry and enumerates its children; First and Last may be null,
 * and children or nested groups are added through it.
 */
using System.Collections.Generic;

namespace jhp8
{
	public interface IEntryGroup : BGYs, zaldaNia.Utils.IListEnumerable<BGYs>, IEnumerable<BGYs>, System.Collections.IEnumerable
	{
		[CanBeNull]
		BGYs First { get; }

		[CanBeNull]
		BGYs Last { get; }

		[Lh03]
		BGYs AddChild([CanBeNull] object userObject, [CanBeNull] QGYn descriptor = null);

		[Lh03]
		IEntryGroup AddGroup();
	}
}
