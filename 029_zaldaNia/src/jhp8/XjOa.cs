/*
 * Delegate that builds a Thdi edge from port candidates and a template; both the result and the
 * target candidate may be null.
 */
namespace jhp8
{
	[CanBeNull]
	public delegate Thdi XjOa([Lh03] qhNH context, [Lh03] fhXg graph, [Lh03] QhfN sourcePortCandidate, [CanBeNull] QhfN targetPortCandidate, [Lh03] Thdi templateEdge);
}
