/*
 * Three sbyte move modes: Layout 0, Fixed 1 and Ignore 2.
 */
namespace zaldaNia.jalsaTro.Layout.Organic
{
	public enum NodeMoveMode : sbyte
	{
		Layout = 0,
		Fixed = 1,
		Ignore = 2,
	}
}
