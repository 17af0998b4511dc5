/*
 * For the edge end chosen by isSource, this yields a Phdo in the given context, or null.
 */
namespace jhp8
{
	public interface whCl
	{
		[CanBeNull]
		Phdo aYbk([Lh03] qhNH context, [Lh03] Thdi edge, bool isSource);
	}
}
