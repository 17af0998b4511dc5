using System;
namespace zaldaNia.jalsaTro.Layout
{
	/// <summary>
	/// Identifies the possible `anchor' locations for edge labels.
	/// </summary>
	[Flags]
	public enum EdgeLabelPosition: sbyte
	{
		/// <summary>The label should be positioned at the start of the edge.</summary>
		AtSource = 0x01,
		/// <summary>The label should be positioned at the end of the edge.</summary>
		AtTarget = 0x02,
		/// <summary>The label should be positioned centrally along the edge.</summary>
		AtCenter = 0x04,
		/// <summary>Mask for compound parameter.</summary>
		AlongEdgeMask = AtSource + AtTarget + AtCenter,
		/// <summary>The label should be placed so it is centered over its edge.</summary>
		OnEdge = 0x08,
		/// <summary>The label should be placed to the left of the edge.</summary>
		LeftOfEdge = 0x10,
		/// <summary>The label should be placed to the right of the edge.</summary>
		RightOfEdge = 0x20,
		/// <summary>Mask for compound parameter.</summary>
		OnSideOfEdgeMask = OnEdge + LeftOfEdge + RightOfEdge,
		/// <summary>The label may be placed anywhere along the edge.</summary>
		Anywhere = 0x00
	}
}
