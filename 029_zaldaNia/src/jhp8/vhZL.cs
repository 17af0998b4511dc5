/*
 * This produces a Ph0S path from an edge end, an optional arrow and the input path.
 */
namespace jhp8
{
	public interface vhZL
	{
		[Lh03]
		Ph0S hYNp([Lh03] Thdi edge, bool isSource, [CanBeNull] Thi0 arrow, [Lh03] Ph0S path);
	}
}
