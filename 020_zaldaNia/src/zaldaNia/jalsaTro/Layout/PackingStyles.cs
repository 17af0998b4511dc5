using System;
using zaldaNia.jalsaTro.Layout.Circular;
namespace zaldaNia.jalsaTro.Layout
{
	/// <summary>
	/// Specifies the strategy of the main level compound layouter of the compound router.
	/// </summary>
	[Flags]
	public enum PackingStyles: sbyte
	{
		/// <summary>
		/// Specifies a arrangement of the children nodes (and/or node groups)
		/// in a left-to-right two dimensional grid structure.
		/// </summary>
		Rows = 0x1,
		/// <summary>
		/// Specifies that all children nodes (and/or node groups) of a specific node group
		/// are arranged in a single row.
		/// </summary>
		SingleRow = 0x2,
		/// <summary>
		/// Specifies that all children nodes (and/or node groups) of a specific node group
		/// are arranged in a single column.
		/// </summary>
		SingleColumn = 0x3,
		/// <summary>
		/// Specifies that the children nodes (and/or node groups) are arranged in a packed
		/// rectangle (line by line structure). 
		/// </summary>
		PackedRectangle = 0x4,
		/// <summary>
		/// Specifies that the children nodes (and/or node groups) are arranged in a packed
		/// rectangle (line by line structure). 
		/// The elements are placed in a more compact way than with plain <see cref="PackedRectangle"/>.
		/// </summary>
		PackedCompactRectangle = 0x5,
		/// <summary>
		/// Specifies that the children nodes (and/or node groups) are arranged in a packed
		/// circle. 
		/// </summary>
		PackedCircle = 0x6,
		/// <summary>
		/// Specifies that the children nodes (and/or node groups) are arranged in a packed
		/// circle. 
		/// The elements are placed in a more compact way than with plain <see cref="PackedCircle"/>.
		/// </summary>
		PackedCompactCircle = 0x7,
		/// <summary>
		/// Combined with 
		/// <see cref="PackedRectangle"/>,
		/// <see cref="PackedCompactRectangle"/>, 
		/// <see cref="PackedCircle"/>, or
		/// <see cref="PackedCompactCircle"/> 
		/// overlapped nodes are repaired during
		/// placements.
		/// Those node will be moved to free positions even if that requires a rearrangement of nodes 
		/// that had already been placed.
		/// </summary>
		/// <seealso cref="ModifierNoOverlap"/>
		/// <seealso cref="ModifierAsIs"/>
		/// <seealso cref="Mask"/>
		ModifierNoOverlap = 0x40,
		/// <summary>
		/// Combined with 
		/// <see cref="PackedRectangle"/>,
		/// <see cref="PackedCompactRectangle"/>, 
		/// <see cref="PackedCircle"/>, or
		/// <see cref="PackedCompactCircle"/> 
		/// overlapped nodes simply remain at their position
		/// during placements.
		/// </summary>
		/// <seealso cref="ModifierNoOverlap"/>
		/// <seealso cref="ModifierAsIs"/>
		/// <seealso cref="Mask"/>
		ModifierAsIs = 0x20,
		/// <summary>
		/// Mask that identifies the bits that store the layout strategy for placing
		/// child nodes (and/or node groups) (e.g. in grid layouts).
		/// This mask does not cover the bits for any modifier.
		/// </summary>
		/// <seealso cref="ModifierNoOverlap"/>
		/// <seealso cref="ModifierAsIs"/>
		Mask = 0x1F,
		/// <summary>
		/// None is 0. The strategy sits in the bits of Mask (0x1F); the modifiers 0x20 and 0x40 lie
		/// outside it. The strategies are numbered 1 to 7 and are not single bits, so (value &amp;
		/// Mask) must be compared for equality, not tested bitwise. Example:
		/// PackedCircle|ModifierNoOverlap is 0x46, and 0x46 &amp; Mask gives 6.
		/// </summary>
		None = 0
	}
}
