/*
 * Integer with a settable Value and a check of whether it is satisfied.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IScalarValue
	{
		int Value { get; set; }
		bool IsSatisfied();
	}
}
