using System;
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
	/// <summary>
	/// Enum for available ways to assign newly inserted nodes to a layer.
	/// </summary>
	public enum InsertionMode : sbyte {
		/// <summary>
		/// The values 18, 34 and 66 in this enum are shared with NodeAlignment.
		/// </summary>
		AddBelow = 0,

		AddAbove = 1,

		AddRightTopAligned = 18,

		AddRightBottomAligned = 34,

		AddRightCenterAligned = 66,

		AddLeftTopAligned = 19,

		AddLeftBottomAligned = 35,

		AddLeftCenterAligned = 67
	}
}
