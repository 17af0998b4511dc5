using zaldaNia.jalsaTro.Layout.Hierarchic;
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	/// <summary> This enumeration stores the allowed routing styles that
	/// can be applied to automatically re-routed self-loops.
	/// </summary>
	public enum EdgeRoutingStyle: sbyte
	{
		/// <summary>
		/// This option specifies a polyline routing style.
		/// </summary>
		Polyline = 0,
		/// <summary>
		/// This option specifies an orthogonal routing style.
		/// </summary>
		Orthogonal = 1
	}
}
