/*
 * An int value with a getter and a setter, plus a check of whether it is in range.
 */
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IBoundedValue
	{
		int Value { get; set; }

		bool IsInRange();
	}
}
