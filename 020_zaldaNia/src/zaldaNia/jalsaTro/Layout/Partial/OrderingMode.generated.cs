/*
 * Only the values 2 and 3 are declared, so zero names no member.
 */
namespace zaldaNia.jalsaTro.Layout.Partial
{
	public enum OrderingMode : sbyte
	{
		Barycenter = 2,
		FromSketch = 3
	}
}
