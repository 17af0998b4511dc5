/*
 * Only values 2 and 3 are defined, so the default 0 matches no member.
 */
namespace zaldaNia.jalsaTro.Layout.Partial
{
	public enum PartialPlacementStrategy : sbyte
	{
		Barycenter = 2,
		FromSketch = 3,
	}
}
