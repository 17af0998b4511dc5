/*
 * Turns an edge's intermediate points into small obstacles and routes the edge through them. The
 * static a splits each edge's first segment at the obstacle for every point. The instance hooks
 * then price the route. FjNU records the final direction of the previous segment's path, and cjNi
 * charges a port-violation or bend penalty against that direction. bjNT charges 1000 for a cell
 * that yYhN rejects but that holds a point obstacle of the same edge.
 */
using System.Collections.Generic;
using zaldaNia.Layout.Router.Polyline;
namespace qAP9
{
	internal class dAs6 : qAoN
	{
		internal class IntermediatePointData
		{
			internal fhpl Location;

			internal aACe EdgeInfo;

			public IntermediatePointData(fhpl location, aACe edgeInfo)
			{
				Location = location;
				EdgeInfo = edgeInfo;
			}

			public override string ToString()
			{
				string text = "IntermediatePointData{location=";
				fhpl location = Location;
				return text + ((location != null) ? location.ToString() : null) + "}";
			}
		}

		private hqSe lastSegmentDirection;

		protected internal override void FjNU(DlNB context)
		{
			base.FjNU(context);
			lastSegmentDirection = null;
			IList<object> segments = context.CYhF().b();
			// IndexOf gives -1 for an unknown segment and 0 for the first one. Both leave
			// lastSegmentDirection null, so cjNi adds nothing.
			int index = segments.IndexOf(context.gYh9());
			if (index > 0)
			{
				Path path = ((iACM)segments[index - 1]).wjkh();
				if (path != null)
				{
					// This is the direction of the last entrance of that path, at index bjxM() -
					// 1.
					lastSegmentDirection = path.nYlK(path.bjxM() - 1).VYAw();
				}
			}
		}

		protected internal override double cjNi(JleK entrance)
		{
			double cost = 0.0;
			if (lastSegmentDirection != null)
			{
				JleK previous = entrance.sYAs();
				// Only entrances whose predecessor cell passes wYhE are priced.
				if (previous != null && HjNB.wYhE(previous.HYAt))
				{
					// If HqSk of the new direction equals the old direction, the port-violation
					// penalty applies. Any other change costs the bend penalty, and keeping the
					// same direction costs 0.
					if (entrance.VYAw().HqSk == lastSegmentDirection)
					{
						cost = HjNB.NYh0().xj7x.GetPortViolationPenalty();
					}
					else if (entrance.VYAw() != lastSegmentDirection)
					{
						cost = HjNB.NYh0().xj7x.GetBendPenalty();
					}
				}
			}
			return cost;
		}

		protected override double bjNT(JleK entrance, wlMu cell, QlMh interval, ulb3 info, double maxCost)
		{
			aACe edgeInfo = HjNB.CYhF();
			if (!HjNB.yYhN(cell) && edgeInfo.e() != null && !mqf8.b<object>(edgeInfo.e()))
			{
				IIterator cursor = mqf8.c<object>(XjNv().AjcI.ijcp.HYq3(cell));
				while (cursor.HasNext())
				{
					YlMA obstacle = (YlMA)cursor.Next();
					if (obstacle.tYlv() is IntermediatePointData data && data.EdgeInfo == edgeInfo)
					{
						return 1000.0;
					}
				}
			}
			return 0.0;
		}

		private static IList<object> CreatePortCandidates()
		{
			return new Lqf3
			{
				LllN.nllc(0.0, 0.0, (lqzF)255, 0.0)
			};
		}

		internal static void a(LqyC graph, eAsJ edgeData, bALm configuration)
		{
			zaldaNia.Algorithms.Edge[] edges = graph.yAmn();
			Bqwq obstacleByPoint = new Bqwq();
			Plic partition = configuration.ijcp;
			El27 grid = partition.Ujc9() as El27;
			// Without an El27 grid, no obstacles are created and no edge is split.
			if (grid == null)
			{
				return;
			}
			double margin = partition.eYlR();
			IList<object> portCandidates = CreatePortCandidates();
			for (int i = 0; i < edges.Length; i++)
			{
				zaldaNia.Algorithms.Edge edge = edges[i];
				if (!edgeData.fjbI(edge))
				{
					continue;
				}
				aACe edgeInfo = edgeData.a(edge, partition);
				IList<object> points = edgeInfo.e();
				// Edges without points keep their segments unchanged.
				if (points == null || mqf8.b<object>(points))
				{
					continue;
				}
				iACM segment = (iACM)edgeInfo.b()[0];
				fhpl previousPoint = null;
				IIterator cursor = mqf8.c<object>(points);
				while (cursor.HasNext())
				{
					fhpl point = (fhpl)cursor.Next();
					// Points closer than 0.1 to the last accepted point are dropped. previousPoint
					// only advances on accepted points.
					if (previousPoint != null && previousPoint.XhpR(point) < 0.1)
					{
						continue;
					}
					// Edges passing through the same point share one obstacle through
					// obstacleByPoint.
					YlMA obstacle = (YlMA)obstacleByPoint[point];
					if (obstacle == null)
					{
						// The obstacle is a 1 by 1 box centred on the point: a point at (4, 6)
						// gives the corner (3.5, 5.5).
						obstacle = partition.uYlP(new vAxE(point.X - 0.5, point.Y - 0.5, 1.0, 1.0), new IntermediatePointData(point, edgeInfo));
						grid.MYq1(obstacle, margin);
						obstacleByPoint[point] = obstacle;
					}
					// The current segment is split at the obstacle, and both sides get the shared
					// port candidates. OjNS(0.0) and IjNQ(0.0) are called, and the loop continues
					// from the new segment.
					iACM nextSegment = edgeInfo.a(segment, obstacle);
					segment.Nj7L(portCandidates);
					nextSegment.Jj7t(portCandidates);
					nextSegment.lj74().OjNS(0.0);
					segment.lj74().IjNQ(0.0);
					segment = nextSegment;
					previousPoint = point;
				}
			}
		}
	}
}
