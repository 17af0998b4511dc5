/*
 * A write-only int property lets a callee hand one integer back to its caller.
 */
namespace zaldaNia.jalsaTro.Algorithms.Util
{
	public interface IIntSink 
	{
		int Value { set; }
	}
}
