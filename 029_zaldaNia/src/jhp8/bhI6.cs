/*
 * Two method names, each overloaded with and without a QhfN argument, and all four overloads
 * return sequences of QhfN candidates.
 */
using System.Collections.Generic;
namespace jhp8
{
	public interface bhI6
	{
		[Lh03]
		IEnumerable<QhfN> tYMO([Lh03] qhNH context, [Lh03] QhfN target);

		[Lh03]
		IEnumerable<QhfN> GetTargetPortCandidates([Lh03] qhNH context, [Lh03] QhfN source);

		[Lh03]
		IEnumerable<QhfN> tYMO([Lh03] qhNH context);

		[Lh03]
		IEnumerable<QhfN> GetTargetPortCandidates([Lh03] qhNH context);
	}
}
