/*
 * Orders the edges at one node by the first leg of each path leaving that node. The end point and
 * the next point are taken from the node's side of the path, and a third point is read when the
 * path has more than two. Paths of exactly two points count as straight. Every path must have at
 * least two points.
 */
using zaldaNia.Algorithms;

namespace qAP9
{
	internal class NodeEdgeOrderComparer : System.Collections.Generic.IComparer<object>
	{
		internal LqyC graph;
		internal rAp6 node;

		public NodeEdgeOrderComparer(LqyC graph, rAp6 node)
		{
			this.graph = graph;
			this.node = node;
		}

		public virtual int Compare(object x, object y)
		{
			Edge firstEdge = (Edge)x;
			Edge secondEdge = (Edge)y;
			bool firstAtSource = (object)node == firstEdge.Source;
			bool secondAtSource = (object)node == secondEdge.Source;
			qqOh firstPath = graph.njav(firstEdge);
			int firstCount = firstPath.Count;
			bool firstStraight = firstCount == 2;
			int index = firstAtSource ? 0 : (firstCount - 1);
			fhpl firstEnd = (fhpl)firstPath.nqO0(index);
			index += firstAtSource ? 1 : (-1);
			fhpl firstBend = (fhpl)firstPath.nqO0(index);
			bool firstVertical = IsVertical(firstEnd, firstBend);
			bool firstTurnsLower = false;
			if (!firstStraight)
			{
				index += firstAtSource ? 1 : (-1);
				fhpl firstNext = (fhpl)firstPath.nqO0(index);
				firstTurnsLower = TurnsTowardsLower(firstEnd, firstBend, firstNext);
			}
			qqOh secondPath = graph.njav(secondEdge);
			int secondCount = secondPath.Count;
			bool secondStraight = secondCount == 2;
			index = secondAtSource ? 0 : (secondCount - 1);
			fhpl secondEnd = (fhpl)secondPath.nqO0(index);
			index += secondAtSource ? 1 : (-1);
			fhpl secondBend = (fhpl)secondPath.nqO0(index);
			bool secondVertical = IsVertical(secondEnd, secondBend);
			bool secondTurnsLower = false;
			if (!secondStraight)
			{
				index += secondAtSource ? 1 : (-1);
				fhpl secondNext = (fhpl)secondPath.nqO0(index);
				secondTurnsLower = TurnsTowardsLower(secondEnd, secondBend, secondNext);
			}
			// Two straight edges compare as equal when their orientations differ. Otherwise
			// vertical ones compare by end rhp3 and others by end LhpO.
			if (firstStraight & secondStraight)
			{
				if (firstVertical != secondVertical)
				{
					return 0;
				}
				double firstCoordinate = (firstVertical ? firstEnd.rhp3 : firstEnd.LhpO);
				double secondCoordinate = (secondVertical ? secondEnd.rhp3 : secondEnd.LhpO);
				if (firstCoordinate < secondCoordinate)
				{
					return -1;
				}
				if (firstCoordinate > secondCoordinate)
				{
					return 1;
				}
				return 0;
			}
			// A straight edge comes before a bent one unless the bent one turns lower, and it
			// comes after when it does.
			if (firstStraight)
			{
				if (!secondTurnsLower)
				{
					return -1;
				}
				return 1;
			}
			if (secondStraight)
			{
				if (!firstTurnsLower)
				{
					return 1;
				}
				return -1;
			}
			// Among bent edges, one turning lower sorts first. If both turn lower, the bend nearer
			// the node centre comes first; if neither does, the farther bend comes first.
			if (firstTurnsLower && !secondTurnsLower)
			{
				return -1;
			}
			if (!firstTurnsLower && secondTurnsLower)
			{
				return 1;
			}
			double firstDistance = DistanceToCenter(firstBend, firstVertical);
			double secondDistance = DistanceToCenter(secondBend, secondVertical);
			if (firstTurnsLower)
			{
				if (firstDistance < secondDistance)
				{
					return -1;
				}
				if (firstDistance > secondDistance)
				{
					return 1;
				}
				return 0;
			}
			if (secondDistance < firstDistance)
			{
				return -1;
			}
			if (secondDistance > firstDistance)
			{
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// Uses the coordinate along the leg: LhpO against EjKF for vertical legs, rhp3 against
		/// ajKU otherwise.
		/// </summary>
		private double DistanceToCenter(fhpl point, bool vertical)
		{
			if (vertical)
			{
				return System.Math.Abs(point.LhpO - graph.EjKF(node));
			}
			return System.Math.Abs(point.rhp3 - graph.ajKU(node));
		}

		/// <summary>
		/// For a vertical leg it checks rhp3, otherwise LhpO. Ties count as lower: end (0,0), bend
		/// (0,10), next (-5,10) gives -5 &lt;= 0, so true.
		/// </summary>
		private bool TurnsTowardsLower(fhpl start, fhpl bend, fhpl next)
		{
			if (System.Math.Abs(start.rhp3 - bend.rhp3) < System.Math.Abs(start.LhpO - bend.LhpO))
			{
				return next.rhp3 <= bend.rhp3;
			}
			return next.LhpO <= bend.LhpO;
		}

		private bool IsVertical(fhpl start, fhpl end)
		{
			return System.Math.Abs(start.rhp3 - end.rhp3) < System.Math.Abs(start.LhpO - end.LhpO);
		}
	}
}
