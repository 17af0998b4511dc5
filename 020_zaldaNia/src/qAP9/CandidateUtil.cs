/*
 * Picks from a list of dq4m candidates the one whose FjDe NYl1 point is nearest a given point,
 * preferring candidates whose FjDe passes nhmK.Yhmn for that point. It also rebuilds an nhmK from
 * its Aj2A and Vj2V, then applies djKu at the old NYl1.
 */
using zaldaNia.Algorithms;

namespace qAP9 {
	internal class CandidateUtil {
		public static dq4m FindClosest(qqOh candidates, fhpl point)	{
			dq4m closest = null;
			dq4m closestContaining = null;
			double minDistance = double.MaxValue;
			double minContainingDistance = double.MaxValue;
			for (WVYw cursor = candidates.Cursor(); cursor.vj5N(); cursor.fj57())		{
				dq4m candidate = (dq4m)cursor.sj55;
				double distance = fhpl.Distance(point, candidate.FjDe.NYl1);
				if (distance < minDistance)			{
					minDistance = distance;
					closest = candidate;
				}
				if (distance < minContainingDistance && nhmK.Yhmn(candidate.FjDe, point, 0.0))
				{
					minContainingDistance = distance;
					closestContaining = candidate;
				}
			}
			// An empty list gives null. On equal distances the earlier candidate wins, because
			// both comparisons are strict.
			if (closestContaining != null)
			{
				return closestContaining;
			}
			return closest;
		}

		public static nhmK CreateAxisParallelCopy(nhmK rectangle)
		{
			fhpl center = rectangle.NYl1;
			nhmK copy = new nhmK(0.0, 0.0, rectangle.Aj2A, rectangle.Vj2V);
			copy.djKu(center.rhp3, center.LhpO);
			return copy;
		}
	}
}
