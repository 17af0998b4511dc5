/*
 * Places nodes on a circle around center. ApplyLayout sets the radius from the farthest node or
 * from a fixed value. It then lays candidate points on a circle enlarged by nVs7 and, in order,
 * gives each candidate the nearest still-free node under an angle-weighted distance. Unless oVsN
 * is set, the chosen nodes are then sorted by their points and spread evenly. The order is kept
 * for d(), and placed nodes are marked in the map given to a(NqCc).
 */
using System.Collections.Generic;

namespace qAP9
{
	internal class QVs2 : jAYF
	{
		private NqCc markedNodes;

		private fhpl center = new fhpl();

		/// <summary>
		/// When true, ApplyLayout only picks and orders nodes and leaves every position as it was.
		/// </summary>
		internal bool oVsN;

		internal double nVs7;

		private double fixedRadius;

		private Cqsf orderedNodes;

		internal double aVsd;

		/// <summary>
		/// True derives the radius from node positions; false uses the value set through b(double).
		/// </summary>
		internal bool sVsM = true;

		public virtual fhpl a()
		{
			return center;
		}

		public virtual void a(fhpl value)
		{
			center = value;
		}

		internal virtual bool b()
		{
			return sVsM;
		}

		internal virtual void a(bool value)
		{
			sVsM = value;
		}

		public virtual double c()
		{
			return nVs7;
		}

		public virtual void a(double value)
		{
			nVs7 = value;
		}

		internal virtual void b(double value)
		{
			fixedRadius = value;
		}

		public virtual Cqsf d()
		{
			return orderedNodes;
		}

		private qqOh CreateCandidatePoints(LqyC graph, double radius, double centerX, double centerY)
		{
			qqOh points = new qqOh();
			points.Add(GetPointOnCircle(centerX, centerY, radius, 0, 0));
			rAp6[] nodes = graph.DAmL();
			// Bisects the circle repeatedly while divisions < 2n. After angle 0 come pi, then pi/2
			// and 3pi/2, then the four odd multiples of pi/4, and so on; 3 nodes give 1+1+2+4 = 8
			// candidates.
			for (int divisions = 1; divisions < 2 * nodes.Length; divisions <<= 1)
			{
				for (int step = 1; step < 2 * divisions; step += 2)
				{
					fhpl point = GetPointOnCircle(centerX, centerY, radius, step, divisions);
					points.Add(point);
				}
			}
			return points;
		}

		private double CosineOfAngle(double x1, double y1, double x2, double y2, double x3, double y3)
		{
			double dx1 = x2 - x1;
			double dy1 = y2 - y1;
			double dx2 = x3 - x1;
			double dy2 = y3 - y1;
			double dotProduct = dx1 * dx2 + dy1 * dy2;
			double lengths = System.Math.Sqrt(dx1 * dx1 + dy1 * dy1) * System.Math.Sqrt(dx2 * dx2 + dy2 * dy2);
			return dotProduct / lengths;
		}

		private rAp6 FindClosestNode(fhpl point, LqyC graph, rAp6[] nodes, NqCc assigned, double centerX, double centerY)
		{
			rAp6 result = null;
			double minDistance = double.MaxValue;
			for (int i = 0; i < nodes.Length; i++)
			{
				rAp6 node = nodes[i];
				if (assigned.GetBool(node))
				{
					continue;
				}
				double x = graph.ajKU(node);
				double y = graph.EjKF(node);
				// The cosine of the angle at the candidate point between the node and the center;
				// near 1 means the node lies toward the center from that point.
				double cosine = CosineOfAngle(point.rhp3, point.LhpO, x, y, centerX, centerY);
				double distance = a(point.rhp3, point.LhpO, x, y, cosine);
				if (distance < minDistance)
				{
					minDistance = distance;
					result = node;
				}
			}
			return result;
		}

		private double GetDistance(LqyC graph, rAp6 node, fhpl point)
		{
			return point.Ohph(graph.ajKU(node), graph.EjKF(node));
		}

		internal virtual double a(double x1, double y1, double x2, double y2, double cosine)
		{
			double distance = fhpl.Distance(x1, y1, x2, y2);
			if (distance == 0.0)
			{
				return distance;
			}
			if (cosine == -1.0)
			{
				return distance;
			}
			if (cosine == 0.0)
			{
				return 65537.0;
			}
			if (cosine == 1.0)
			{
				return distance;
			}
			// The penalty grows only when the cosine is near zero, and the even power treats
			// negative cosines the same. At 0.5 the factor is about 1, at 0.04 it is 2 and at 0.02
			// it is 257; an exact 0 returns 65537 directly.
			return distance * (1.0 + System.Math.Pow(4.0 / (cosine * 100.0), 8.0));
		}

		private fhpl GetPointOnCircle(double centerX, double centerY, double radius, int step, int divisions)
		{
			double angle = (step != 0) ? (System.Math.PI * (double)step / (double)divisions) : 0.0;
			double cos = System.Math.Cos(angle);
			double sin = System.Math.Sin(angle);
			return new fhpl(centerX + cos * radius, centerY + sin * radius);
		}

		public virtual double e()
		{
			return aVsd;
		}

		public virtual bool f()
		{
			return oVsN;
		}

		public virtual void b(bool value)
		{
			oVsN = value;
		}

		public virtual void ApplyLayout([NotNull] LqyC graph)
		{
			double centerX = center.X;
			double centerY = center.Y;
			if (sVsM)
			{
				// The largest distance from center to any node's current location, or zero for an
				// empty graph.
				aVsd = GetMaxDistance(graph, centerX, centerY);
			}
			else
			{
				aVsd = fixedRadius;
			}
			qqOh candidates = CreateCandidatePoints(graph, aVsd + nVs7, centerX, centerY);
			NqCc assigned = graph.IjbT();
			NqCc points = graph.IjbT();
			rAp6[] nodes = graph.DAmL();
			int assignedCount = 0;
			orderedNodes = new Cqsf();
			khli abortHandler = khli.shl7(graph);
			WVYw candidateCursor = candidates.Cursor();
			while (candidateCursor.vj5N())
			{
				abortHandler.nYq9();
				if (assignedCount > nodes.Length)
				{
					break;
				}
				fhpl point = (fhpl)candidateCursor.sj55;
				rAp6 node = FindClosestNode(point, graph, nodes, assigned, centerX, centerY);
				if (node != null)
				{
					points.Set(node, point);
					orderedNodes.Add(node);
					if (markedNodes != null)
					{
						markedNodes.SetBool(node, true);
					}
					assignedCount++;
					assigned.SetBool(node, true);
				}
				candidateCursor.fj57();
			}
			if (!oVsN)
			{
				for (gqJh nodeCursor = graph.Vjbm(); nodeCursor.vj5N(); nodeCursor.fj57())
				{
					rAp6 node = nodeCursor.qjnJ;
					fhpl point = (fhpl)points.Get(node);
					if (point != null)
					{
						graph.djKu(node, point);
					}
				}
				// Sorts by candidate point, taking the leftmost point of the candidate circle as
				// reference; see NodeOrderComparer for the resulting sweep.
				orderedNodes.iqOg(new NodeOrderComparer(points, centerX - (aVsd + nVs7), centerY));
				rAp6 first = orderedNodes.CqsZ();
				gqJh orderedCursor = orderedNodes.iqsw();
				// Even spacing starts at the angle of the first ordered node as seen from the
				// center. The step is 360 divided by the node count, passed through ih1s.kh1w.
				double startAngle = System.Math.Atan2(graph.rjaO(first) - centerY, graph.nja3(first) - centerX);
				double step = ih1s.kh1w(360.0 / orderedCursor.lj5o);
				double angle = startAngle;
				orderedCursor.nj5c();
				while (orderedCursor.vj5N())
				{
					// Final positions use aVsd, not aVsd + nVs7, so nodes land on the inner
					// circle.
					double x = centerX + System.Math.Cos(angle) * aVsd;
					double y = centerY + System.Math.Sin(angle) * aVsd;
					graph.djKu(orderedCursor.qjnJ, x, y);
					angle += step;
					orderedCursor.fj57();
				}
			}
			// Both temporary maps from IjbT are handed back to Djb6 here, including when oVsN
			// skipped the placement.
			graph.Djb6(points);
			graph.Djb6(assigned);
		}

		private double GetHalfMaxPairDistance(LqyC graph)
		{
			double maxDistance = 0.0;
			rAp6[] nodes = graph.DAmL();
			for (int i = 0; i < nodes.Length; i++)
			{
				rAp6 node = nodes[i];
				fhpl location = graph.JjK9(node);
				for (int j = i + 1; j < nodes.Length; j++)
				{
					rAp6 other = nodes[j];
					maxDistance = System.Math.Max(maxDistance, GetDistance(graph, other, location));
				}
			}
			return maxDistance / 2.0;
		}

		private double GetMaxDistance(LqyC graph, double centerX, double centerY)
		{
			double maxDistance = 0.0;
			for (gqJh nodeCursor = graph.Vjbm(); nodeCursor.vj5N(); nodeCursor.fj57())
			{
				fhpl location = graph.JjK9(nodeCursor.qjnJ);
				maxDistance = System.Math.Max(maxDistance, location.Ohph(centerX, centerY));
			}
			return maxDistance;
		}

		public virtual void a(NqCc value)
		{
			markedNodes = value;
		}

		private class NodeOrderComparer : IComparer<object>
		{
			private NqCc points;

			private readonly double referenceX;

			private readonly double referenceY;

			public NodeOrderComparer(NqCc points, double referenceX, double referenceY)
			{
				this.points = points;
				this.referenceX = referenceX;
				this.referenceY = referenceY;
			}

			private fhpl GetPoint(object node)
			{
				return (fhpl)points.Get(node);
			}

			/// <summary>
			/// Splits points by y against the reference. Points at or below it come first, in
			/// ascending distance from the leftmost point; points above it follow in descending
			/// distance. The order therefore runs across one half of the circle and back along the
			/// other.
			/// </summary>
			public virtual int Compare(object first, object second)
			{
				fhpl firstPoint = GetPoint(first);
				fhpl secondPoint = GetPoint(second);
				if (firstPoint.LhpO <= referenceY && secondPoint.LhpO > referenceY)
				{
					return -1;
				}
				if (firstPoint.LhpO > referenceY && secondPoint.LhpO <= referenceY)
				{
					return 1;
				}
				double firstDistance = fhpl.Distance(firstPoint.rhp3, firstPoint.LhpO, referenceX, referenceY);
				double secondDistance = fhpl.Distance(secondPoint.rhp3, secondPoint.LhpO, referenceX, referenceY);
				if (firstPoint.LhpO > referenceY && secondPoint.LhpO > referenceY)
				{
					if (firstDistance > secondDistance)
					{
						return -1;
					}
					return firstDistance < secondDistance ? 1 : 0;
				}
				if (firstDistance > secondDistance)
				{
					return 1;
				}
				if (firstDistance < secondDistance)
				{
					return -1;
				}
				return 0;
			}
		}
	}
}
