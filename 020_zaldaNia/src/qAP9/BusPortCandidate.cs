/*
 * Places a node's bus ports and checks whether a port's extent collides with neighbouring edge
 * ends on the node. BusPortCandidate takes a port and its TopDownEdgeInfo and derives how far the
 * port reaches before and after that info's coordinate. BusPortCandidateSet records every
 * qualifying edge end of one node as a TopDownEdgeInfo, and keeps the x-coordinates of incoming
 * and outgoing ends in separate sorted arrays. hasConflict tests a candidate's extent against
 * those arrays. A caller sets Offset before calling apply, because apply reads it to compute the
 * port's y.
 */
namespace qAP9
{
	using System;
	using Edge = zaldaNia.Algorithms.Edge;

	internal class BusPortCandidate
	{
		private readonly double height;
		private readonly double extentBefore;
		private readonly double extentAfter;
		private readonly YlAN port;
		private readonly TopDownEdgeInfo info;
		private readonly LqyC graph;
		private readonly double weight;
		private readonly Edge edge;
		private double offset;

		internal BusPortCandidate(YlAN port, bool flipped, TopDownEdgeInfo info, double weight, Edge edge, LqyC graph)
		{
			this.port = port;
			this.info = info;
			this.edge = edge;
			this.graph = graph;
			this.weight = weight;
			height = port.Vj2V;
			YlRY constraint = port.mj2H;
			// When Ljfx() holds, the port's Aj2A is split evenly, so Aj2A 8 gives 4 before and 4
			// after. Otherwise the whole Aj2A plus KqGK.a(port) lies on one side only. Ujfc() XOR
			// flipped picks that side, so setting flipped moves the extent to the other side.
			if (constraint.Ljfx())
			{
				double half = port.Aj2A / 2d;
				extentAfter = half;
				extentBefore = half;
			}
			else if (constraint.Ujfc() ^ flipped)
			{
				extentAfter = port.Aj2A + KqGK.a(port);
				extentBefore = 0d;
			}
			else
			{
				extentAfter = 0d;
				extentBefore = port.Aj2A + KqGK.a(port);
			}
		}

		public virtual void apply()
		{
			fhpl nodeLocation = graph.JjK9(info.Node);
			// When the extent lies before the coordinate, the port starts extentBefore short of
			// it. Otherwise the port ends extentAfter past it. With node X 100, coordinate 20,
			// extentAfter 12 and Aj2A 10, x is 100 + 20 + 12 - 10 = 122. A centred port takes the
			// first branch, unless its Aj2A is 0.
			double x = extentBefore > 0d
				? nodeLocation.X + info.Coordinate - extentBefore
				: nodeLocation.X + info.Coordinate + extentAfter - port.Aj2A;
			// Subtracting half of Height centres the port's height on nodeLocation.Y + Offset.
			Port.Hje1(x, nodeLocation.Y + offset - Height * 0.5);
		}

		public virtual TopDownEdgeInfo Info
		{
			get { return info; }
		}

		public virtual Edge Edge
		{
			get { return edge; }
		}

		public virtual double Weight
		{
			get { return weight; }
		}

		public virtual YlAN Port
		{
			get { return port; }
		}

		public virtual double Offset
		{
			get { return offset; }
			set { offset = value; }
		}

		public virtual double Height
		{
			get { return height; }
		}

		public virtual double TotalExtent
		{
			get { return extentBefore + extentAfter; }
		}

		public virtual double ExtentBefore
		{
			get { return extentBefore; }
		}

		public virtual double ExtentAfter
		{
			get { return extentAfter; }
		}

		internal static BusPortCandidateSet createSet(rAp6 node, pVhg portAssignments, LqyC graph, double minimumDistance)
		{
			return new BusPortCandidateSet(node, portAssignments, graph, minimumDistance);
		}

		/// <summary>
		/// A null or vjIS() candidate set counts as compatible. Otherwise BjIn(), cast to sbyte,
		/// must equal expectedCount. The set's constructor passes 2 at the source end and 1 at the
		/// target end.
		/// </summary>
		internal static bool isCompatible(Jlly candidates, sbyte expectedCount)
		{
			if (candidates == null || candidates.vjIS())
			{
				return true;
			}
			return (sbyte)candidates.BjIn() == expectedCount;
		}

		internal class TopDownEdgeInfo
		{
			private readonly double coordinate;
			private readonly bool incoming;
			private readonly rAp6 node;

			internal TopDownEdgeInfo(rAp6 node, bool incoming, double coordinate)
			{
				this.node = node;
				this.incoming = incoming;
				this.coordinate = coordinate;
			}

			public virtual rAp6 Node
			{
				get { return node; }
			}

			public virtual bool IsIncoming
			{
				get { return incoming; }
			}

			public virtual double Coordinate
			{
				get { return coordinate; }
			}
		}

		internal class BusPortCandidateSet
		{
			private readonly rAp6 node;
			private double[] incomingCoordinates;
			private double[] outgoingCoordinates;
			private readonly double minimumDistance;
			private readonly XqXT edgeInfos;

			internal BusPortCandidateSet(rAp6 node, pVhg portAssignments, LqyC graph, double minimumDistance)
			{
				this.node = node;
				this.minimumDistance = minimumDistance;
				edgeInfos = uhOT.ahOd();
				oVhv assignment = portAssignments.rjgw(node);

				// The buffer is sized by XApW() plus DjgN(), because both the edge loop and the
				// assignment loop append to it. The trimmed copies at the end drop unused slots.
				int outgoingCount = 0;
				double[] outgoing = new double[node.XApW() + assignment.DjgN()];
				fqJR outEdges = node.BApE(null);
				while (outEdges.vj5N())
				{
					Edge edge = outEdges.SjnK;
					// Only edges whose source-side candidates pass isCompatible are recorded. An
					// outgoing end takes its coordinate from Fja2 and an incoming end from Wjab.
					if (isCompatible(portAssignments.Ajgf(edge).yjt7(), 2))
					{
						double x = graph.Fja2(edge).X;
						edgeInfos.Set(edge, new TopDownEdgeInfo(node, false, x));
						outgoing[outgoingCount++] = x;
					}
					outEdges.fj57();
				}

				int incomingCount = 0;
				double[] incoming = new double[node.YAp5() + assignment.DjgN()];
				fqJR inEdges = node.mApB(null);
				while (inEdges.vj5N())
				{
					Edge edge = inEdges.SjnK;
					if (isCompatible(portAssignments.Ajgf(edge).yjtk(), 1))
					{
						double x = graph.Wjab(edge).X;
						edgeInfos.Set(edge, new TopDownEdgeInfo(node, true, x));
						incoming[incomingCount++] = x;
					}
					inEdges.fj57();
				}

				// Each assignment edge that touches this node is filed by its candidate set, not
				// by which end it is: XjI8() files it as outgoing and JjIa() as incoming. Set
				// replaces any info already stored for that edge. Edges whose candidates are null
				// are skipped.
				for (HhGx cell = assignment.ljgM(); cell != null; cell = cell.ShGg())
				{
					Edge edge = (Edge)cell.AhGX;
					EqhX edgeData = portAssignments.Ajgf(edge);
					bool atSource = ReferenceEquals(edge.Source, node);
					if (!atSource && !ReferenceEquals(edge.Target, node))
					{
						continue;
					}
					Jlly candidates = atSource ? edgeData.yjt7() : edgeData.yjtk();
					if (candidates == null)
					{
						continue;
					}
					double x = atSource ? graph.Fja2(edge).X : graph.Wjab(edge).X;
					if (candidates.XjI8())
					{
						edgeInfos.Set(edge, new TopDownEdgeInfo(node, false, x));
						outgoing[outgoingCount++] = x;
					}
					else if (candidates.JjIa())
					{
						edgeInfos.Set(edge, new TopDownEdgeInfo(node, true, x));
						incoming[incomingCount++] = x;
					}
				}

				outgoingCoordinates = new double[outgoingCount];
				Array.Copy(outgoing, 0, outgoingCoordinates, 0, outgoingCount);
				incomingCoordinates = new double[incomingCount];
				Array.Copy(incoming, 0, incomingCoordinates, 0, incomingCount);
				// hasConflict searches these arrays and compares neighbouring entries, so it
				// relies on them being ordered.
				Mqfm.a(outgoingCoordinates);
				Mqfm.a(incomingCoordinates);
			}

			/// <summary>
			/// A candidate conflicts when its own coordinate is missing from the array. It also
			/// conflicts when the previous coordinate plus minimumDistance reaches past coordinate
			/// - ExtentBefore, or the next coordinate minus minimumDistance falls below coordinate
			/// + ExtentAfter. Example: coordinates {0, 30, 60}, minimumDistance 5, candidate at 30
			/// with extents 0 and 20. Then 5 &gt; 30 is false and 55 &lt; 50 is false, so there is
			/// no conflict. With ExtentAfter 26, 55 &lt; 56 gives a conflict.
			/// </summary>
			public virtual bool hasConflict(BusPortCandidate candidate)
			{
				TopDownEdgeInfo info = candidate.Info;
				double[] coordinates = info.IsIncoming ? IncomingCoordinates : OutgoingCoordinates;
				int index = Mqfm.a(coordinates, info.Coordinate);
				if (index < 0)
				{
					return true;
				}
				if (index > 0 && coordinates[index - 1] + minimumDistance > info.Coordinate - candidate.ExtentBefore)
				{
					return true;
				}
				if (index + 1 >= coordinates.Length)
				{
					return false;
				}
				return coordinates[index + 1] - minimumDistance < info.Coordinate + candidate.ExtentAfter;
			}

			public virtual TopDownEdgeInfo getInfo(Edge edge)
			{
				return (TopDownEdgeInfo)edgeInfos.Get(edge);
			}

			public virtual double[] OutgoingCoordinates
			{
				get { return outgoingCoordinates; }
			}

			public virtual rAp6 Node
			{
				get { return node; }
			}

			public virtual double[] IncomingCoordinates
			{
				get { return incomingCoordinates; }
			}
		}
	}
}
