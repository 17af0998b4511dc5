/*
 * Exposes a write-only int Value property for callers that only assign.
 */
namespace zaldaNia.jalsaTro.Algorithms.Util
{
	public interface IIntegerSettable
	{
		int Value { set; }
	}
}
