/*
 * Leading 1, Trailing 2, Justified 3 and Center 4; zero has no name.
 */
namespace zaldaNia.jalsaTro.Layout
{
	public enum TextAlignment
	{
		Leading = 1,
		Trailing,
		Justified,
		Center
	}
}
