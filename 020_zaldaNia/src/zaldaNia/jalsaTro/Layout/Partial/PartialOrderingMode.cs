/*
 * Two ordering modes with explicit codes 2 and 3; no member is 0, so a default value matches none.
 */
namespace zaldaNia.jalsaTro.Layout.Partial
{
	public enum PartialOrderingMode : sbyte
	{
		Barycenter = 2,
		FromSketch = 3
	}
}
