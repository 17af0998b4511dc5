/*
 * Three sbyte-backed per-node movement modes, with Layout as the default value 0.
 */
namespace zaldaNia.jalsaTro.Layout.Organic
{
	public enum NodeMovementMode : sbyte
	{
		Layout,
		Fixed,
		Ignore
	}
}
