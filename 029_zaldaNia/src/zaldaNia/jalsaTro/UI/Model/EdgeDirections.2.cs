using System;
using zaldaNia.Canvas;

namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// Enumerates the edge directions.
	/// </summary>
	[Flags]
	public enum EdgeDirections
	{
		/// <summary>
		/// Marker to declare that no adjacent edges are needed.
		/// </summary>
		None = 0,

		/// <summary>
		/// Marker to declare that only incoming edges are to be considered.
		/// </summary>
		Incoming = 1,

		/// <summary>
		/// Marker to declare that only outgoing edges are to be considered.
		/// </summary>
		Outgoing = 2,

		/// <summary>
		/// Marker to declare that both incoming and outgoing edges are to be taken into account.
		/// </summary>
		All = Incoming | Outgoing
	}
}
