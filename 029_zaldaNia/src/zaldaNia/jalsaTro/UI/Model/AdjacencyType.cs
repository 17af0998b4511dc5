using System;

namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// Specifies which kind of adjacency is of interest.
	/// </summary>
	[Flags]
	public enum AdjacencyType {
		/// <summary>
		/// This is a flags enum, so All equals Incoming | Outgoing (1 | 2 = 3). Test with HasFlag
		/// or a bitwise AND, not with equality.
		/// </summary>
		None = 0,
		Incoming = 1,
		Outgoing = 2,
		All = 3,
	}
}
