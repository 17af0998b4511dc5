/*
 * Two corner choices stored in an sbyte: Orthogonal 0 and Rounded 1.
 */
namespace zaldaNia.jalsaTro.Layout
{
	public enum CornerStyle : sbyte
	{
		Orthogonal,
		Rounded
	}
}
