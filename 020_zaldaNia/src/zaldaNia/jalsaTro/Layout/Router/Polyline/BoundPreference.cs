/*
 * Sign-coded preference: Min -1, Any 0, Max 1, so Any is the default value.
 */
namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	public enum BoundPreference : sbyte
	{
		Min = -1,
		Max = 1,
		Any = 0
	}
}
