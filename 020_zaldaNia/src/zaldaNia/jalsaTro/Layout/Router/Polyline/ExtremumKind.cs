/*
 * Encodes the kind by sign: Min is -1, Max is 1 and Any is 0.
 */
namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	public enum ExtremumKind : sbyte
	{
		Min = -1,
		Max = 1,
		Any = 0
	}
}
