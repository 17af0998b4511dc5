/*
 * A contract for items with a readable and writable integer value and a bound check.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IRankable
	{
		int Value { get; set; }
		bool IsBound();
	}
}
