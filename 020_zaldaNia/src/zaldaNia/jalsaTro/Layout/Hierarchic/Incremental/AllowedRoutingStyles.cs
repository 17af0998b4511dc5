using System;
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	[Flags]
	public enum AllowedRoutingStyles: sbyte
	{
		/// <summary> Orthogonal incremental placement.</summary>
		Orthogonal = 0,
		/// <summary> Octilinear incremental placement.</summary>
		Octilinear = 1,
		/// <summary> Polyline incremental placement.</summary>
		Polyline = 2
	}
}
