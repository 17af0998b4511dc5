/*
 * Bit flags for table parts that can be combined with bitwise OR; None is 0.
 */
using System;
using System.Windows;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.Canvas.Model;

namespace zaldaNia.jalsaTro.UI.Model
{
	#region TablePart
	#region Interfaces


	/// <summary>
	/// Identifies the parts of a table.
	/// </summary>
	[Flags]
    public enum TablePart {
		#region Properties
		None = 0,
		Stripe = 1,

		LeadingHeader = 2,
		TrailingHeader = 4,
		/// <summary>
		/// Combined value: LeadingHeader (2) OR TrailingHeader (4) = 6.
		/// </summary>
		Header = (LeadingHeader | TrailingHeader),

		NearBorder = 8,
		FarBorder = 16,
		/// <summary>
		/// Combined value: 2 | 4 | 8 | 16 | 1 = 31, which sets every single-bit member.
		/// </summary>
		All = (LeadingHeader | TrailingHeader | NearBorder | FarBorder | Stripe)
		#endregion
	}
	#endregion

	#endregion
}
