/*
 * A per-element mode, valued 0 to 2: laid out, kept fixed, or ignored.
 */
namespace zaldaNia.jalsaTro.Layout.Organic
{
	public enum ElementLayoutMode : sbyte
	{
		Layout,
		Fixed,
		Ignore
	}
}
