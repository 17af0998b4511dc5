/*
 * Four sbyte-backed partition modes, numbered 0 to 3; Single holds zero and is the default.
 */
using System;

namespace zaldaNia.jalsaTro.Layout.Partial {
	public enum PartitionMode : sbyte {
		Single = 0,
		Connected = 1,
		Clustering = 2,
		Customized = 3
	}
}
