/*
 * The sign encodes the preference: Min is -1, Any is 0 and Max is 1.
 */
namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	public enum ExtremumPreference : sbyte
	{
		Min = -1,
		Max = 1,
		Any = 0,
	}
}
