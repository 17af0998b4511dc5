/*
 * Write-only sink for a single int value.
 */
namespace zaldaNia.jalsaTro.Algorithms.Util
{
	public interface IIntValueSetter
	{
		int Value
		{ set; }
	}
}
