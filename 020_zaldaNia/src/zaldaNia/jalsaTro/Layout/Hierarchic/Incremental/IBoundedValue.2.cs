/*
 * An int value paired with a test of whether it is currently satisfied.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IBoundedValue
	{
		int Value
		{ get; set; }
		
		bool IsSatisfied();
	}
}
