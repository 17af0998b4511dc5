using zaldaNia.jalsaTro.Layout.Hierarchic;
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	/// <summary>
	/// This enumeration represents the positions of the node connectors
	/// for horizontal edge re-routing.
	/// </summary>
	public enum LabelVerticalPosition: sbyte
	{
		/// <summary>
		/// The values are 18, 66 and 34, not consecutive. Each is 2 plus a single bit: 16, 64 or
		/// 32.
		/// </summary>
		Top = 18,
		Center = 66,
		Bottom = 34
	}
}
