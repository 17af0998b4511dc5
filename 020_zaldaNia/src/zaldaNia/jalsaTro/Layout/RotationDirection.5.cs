using System;
namespace zaldaNia.jalsaTro.Layout
{
	/// <summary>
	/// Enumeration of transformation types for individual label candidates.
	/// </summary>
	[Flags]
	public enum RotationDirection: sbyte
	{
		/// <summary>
		/// Individual bits.
		/// </summary>
		Clockwise = 0x01,
		CounterClockwise = 0x02
	}
}
