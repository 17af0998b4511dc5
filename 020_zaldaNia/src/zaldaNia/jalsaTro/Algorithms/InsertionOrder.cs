/*
 * A two-valued choice: After is 0 and Before is 1.
 */
namespace zaldaNia.jalsaTro.Algorithms
{
	public enum InsertionOrder
	{
		After,
		Before
	}
}
