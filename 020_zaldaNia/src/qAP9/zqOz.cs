/*
 * Public contract in which most methods take non-null object ids: a reference id with a below,
 * above or same-layer id, or a single node id.
 */
using zaldaNia.Annotations;

namespace qAP9
{
	public interface zqOz
	{
		void TjeK();
		[NotNull]
		kq0X cjeC([NotNull] object referenceId, [NotNull] object belowId);
		/// <summary>
		/// The last int defaults to 0, so callers may pass only p2.
		/// </summary>
		[NotNull]
		kq0X cjeC([NotNull] object referenceId, [NotNull] object belowId, int p2, int p3 = 0);
		[NotNull]
		kq0X Jjer([NotNull] object referenceId, [NotNull] object aboveId);
		/// <summary>
		/// As with cjeC, p3 defaults to 0 when only p2 is given.
		/// </summary>
		[NotNull]
		kq0X Jjer([NotNull] object referenceId, [NotNull] object aboveId, int p2, int p3 = 0);
		[NotNull]
		kq0X ijet([NotNull] object referenceId, [NotNull] object sameLayerId);
		[NotNull]
		kq0X IjeL([NotNull] object nodeId);
		void kjes([NotNull] object nodeId);
		[NotNull]
		kq0X gjen([NotNull] object nodeId);
	}
}
