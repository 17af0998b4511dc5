/*
 * Lists node movement modes with explicit sbyte values 0 to 2; Layout is zero.
 */
namespace zaldaNia.jalsaTro.Layout.Organic
{
	public enum MovementMode : sbyte
	{
		Layout = 0,
		Fixed = 1,
		Ignore = 2
	}
}
