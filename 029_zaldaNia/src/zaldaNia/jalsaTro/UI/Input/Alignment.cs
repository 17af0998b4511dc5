using System;

namespace zaldaNia.jalsaTro.UI.Input
{
	/// <summary>
	/// Enumeration type that represents alignment lines considered by the input mode.
	/// </summary>
	[System.Flags]
	public enum Alignment
	{
		/// <summary>
		/// The position is not fixed.
		/// </summary>
		None = 0,
		/// <summary>
		/// The position is fixed at the top side of the rectangle.
		/// </summary>
		Top = 0x01,
		/// <summary>
		/// The position is fixed at the bottom side of the rectangle.
		/// </summary>
		Bottom = 0x02,
		/// <summary>
		/// The position is fixed at the left side of the rectangle.
		/// </summary>
		Left = 0x04,
		/// <summary>
		/// The position is fixed at the right side of the rectangle.
		/// </summary>
		Right = 0x08,
		/// <summary>
		/// The position is fixed at the center of the rectangle.
		/// </summary>
		Center = 0x10,
		/// <summary>
		/// The position is fixed on a vertical line.
		/// </summary>
		Vertical = Left | Right | Center,
		/// <summary>
		/// The position is fixed on a horizontal line.
		/// </summary>
		Horizontal = Top | Bottom | Center,
		/// <summary>
		/// The position is fixed on all sides of the rectangle.
		/// </summary>
		All = Top | Bottom | Left | Right | Center
	}
}
