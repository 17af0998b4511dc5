/*
 * Label side alignment: center (0) or side (1).
 */
namespace zaldaNia.jalsaTro.Layout
{
	public enum LabelSideAlignment: sbyte
	{
		Center = 0,
		Side = 1
	}
}
