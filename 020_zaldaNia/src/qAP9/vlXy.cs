/*
 * Runs a wrapped layout on a graph whose selected edges have been cut into chains of nodes spaced
 * evenly along their paths. Afterwards each chain is merged back into its original edge, with the
 * collected points as that edge's path. ApplyLayout fixes the order of steps: split, publish the
 * split nodes under rYjz, run the wrapped layout, restore the earlier provider, join, and release
 * the origin maps.
 */
using System;
using zaldaNia.Algorithms;

namespace qAP9
{
	public class vlXy : mqZr, jAYF
	{
		internal object qlXS;
		internal object MlX4;
		internal jAYF PlXz;
		/// <summary>
		/// Width and height of each split node; tlJH is the target spacing along an edge.
		/// </summary>
		internal double XlXQ = 1d;
		internal double tlJH = 100d;

		public vlXy()
		{
			qlXS = ElHJ.hlHr;
			MlX4 = ElHJ.FlHt;
		}

		[NotNull]
		public virtual object PjkK
		{
			get
			{
				return MlX4;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentException("Split edges key must not be null!");
				}
				MlX4 = value;
			}
		}

		[NotNull]
		public virtual object rYjz
		{
			get
			{
				return qlXS;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentException("Split nodes key must not be null!");
				}
				qlXS = value;
			}
		}

		public virtual double eYYq()
		{
			return tlJH;
		}

		/// <summary>
		/// Must be positive, since SplitEdge divides the path length by it.
		/// </summary>
		public virtual void GYYl(double length)
		{
			if (length <= 0d)
			{
				throw new ArgumentException("Split segment length must be positive");
			}
			tlJH = length;
		}

		public virtual double vYYR()
		{
			return XlXQ;
		}

		public virtual void mYYG(double size)
		{
			if (size < 0d)
			{
				throw new ArgumentException("Negative node size: " + size.ToString());
			}
			XlXQ = size;
		}

		public virtual void ApplyLayout([NotNull] LqyC graph)
		{
			if (PlXz != null)
			{
				NqCc nodeOrigins = graph.IjbT();
				XqXT edgeOrigins = graph.Cjb0();
				SplitEdges(graph, nodeOrigins, edgeOrigins, eYYq());
				object splitNodesKey = rYjz;
				// The provider already registered under this key is saved here and put back after
				// the wrapped layout runs.
				IDataProvider previousProvider = graph.ijb7(splitNodesKey);
				IDataProvider splitNodesProvider = new SplitNodeFilter(nodeOrigins);
				graph.ujeh(splitNodesKey, splitNodesProvider);
				PlXz.ApplyLayout(graph);
				graph.Ijbk(splitNodesKey);
				if (previousProvider != null)
				{
					graph.ujeh(splitNodesKey, previousProvider);
				}
				JoinSplitEdges(graph, nodeOrigins);
				graph.Djb6(nodeOrigins);
				graph.Fjbv(edgeOrigins);
			}
		}

		private void SplitEdges(LqyC graph, NqCc nodeOrigins, XqXT edgeOrigins, double segmentLength)
		{
			// Without a selection provider every edge is split. The array is taken first, so
			// segments created along the way are never split again.
			IDataProvider selection = graph.ijb7(PjkK);
			Edge[] edges = graph.yAmn();
			for (int i = 0; i < edges.Length; i++)
			{
				Edge edge = edges[i];
				if (selection == null || selection.GetBool(edge))
				{
					SplitEdge(graph, edge, nodeOrigins, edgeOrigins, segmentLength);
				}
			}
		}

		private void SplitEdge(LqyC graph, Edge edge, NqCc nodeOrigins, XqXT edgeOrigins, double segmentLength)
		{
			double pathLength = VlAI.TlA4(graph, edge);
			// A count of at most one leaves the edge alone. Otherwise the spacing is evened out,
			// so a TlA4 length of 300 with count 3 gives exactly 100.
			int segmentCount = gqw7.a(pathLength / segmentLength);
			if (segmentCount <= 1)
			{
				return;
			}
			segmentLength = pathLength / segmentCount;
			qqOh points = graph.njav(edge);
			fhpl end = (fhpl)points.WqO9();
			rAp6 previous = edge.Source;
			object storedOrigin = edgeOrigins.Get(edge);
			Edge origin = storedOrigin == null ? edge : (Edge)storedOrigin;
			// covered is the distance since the last split node, and offset is where the next
			// split falls inside the current piece. With pieces of 100 and 200 and spacing 100,
			// the first piece gives offset 100, which is not below 100, so covered becomes 100.
			// The second piece places nodes at offsets 0 and 100 and leaves covered at 100.
			double covered = 0d;
			while (!points.kqOp())
			{
				fhpl start = end;
				end = (fhpl)points.WqO9();
				double distance = fhpl.Distance(start, end);
				double dx = (end.rhp3 - start.rhp3) / distance;
				double dy = (end.LhpO - start.LhpO) / distance;
				double offset = segmentLength - covered;
				if (offset < distance)
				{
					while (offset < distance)
					{
						double x = start.rhp3 + offset * dx;
						double y = start.LhpO + offset * dy;
						rAp6 splitNode = graph.tjbA();
						graph.Mjem(splitNode, XlXQ, XlXQ);
						graph.djKu(splitNode, x, y);
						nodeOrigins.Set(splitNode, origin);
						Edge segment = graph.fjbV(previous, splitNode);
						edgeOrigins.Set(segment, origin);
						previous = splitNode;
						offset += segmentLength;
					}
					covered = distance - (offset - segmentLength);
				}
				else
				{
					covered += distance;
				}
			}
			// The last segment reaches the real target before xjbP is applied to the edge.
			Edge lastSegment = graph.fjbV(previous, edge.Target);
			edgeOrigins.Set(lastSegment, origin);
			graph.xjbP(edge);
		}

		private void JoinSplitEdges(LqyC graph, NqCc nodeOrigins)
		{
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				Edge origin = (Edge)nodeOrigins.Get(node);
				// From a split node whose origin fails SjbO, incoming edges are followed back to
				// the chain's first split node.
				if (origin != null && !graph.SjbO(origin))
				{
					rAp6 first = node;
					rAp6 source = first.mApB(null).SjnK.Source;
					while (nodeOrigins.Get(source) != null)
					{
						first = source;
						source = first.mApB(null).SjnK.Source;
					}
					graph.Ajbj(origin);
					Edge segment = first.CApn;
					qqOh points = new qqOh();
					fhpl lastPoint = null;
					while (true)
					{
						bool continues = nodeOrigins.Get(segment.Target) != null;
						fhpl sourcePoint = graph.ajbS(segment);
						// Joints are not listed twice: a segment's ajbS point equal to the
						// previous wjaN point is skipped, and so is a wjaN point equal to its own
						// ajbS point.
						if (!sourcePoint.Equals((object)lastPoint))
						{
							points.Add(sourcePoint);
						}
						points.sqOo(graph.tja0(segment));
						lastPoint = graph.wjaN(segment);
						if (!lastPoint.Equals((object)sourcePoint))
						{
							points.Add(lastPoint);
						}
						if (!continues)
						{
							break;
						}
						segment = segment.Target.GApt;
					}
					graph.HjaB(origin, points);
				}
				nodes.fj57();
			}
			// ejbq is applied only in this second pass, after every chain has been walked through
			// the split nodes.
			gqJh remaining = graph.Vjbm();
			while (remaining.vj5N())
			{
				if (nodeOrigins.Get(remaining.qjnJ) != null)
				{
					graph.ejbq(remaining.qjnJ);
				}
				remaining.fj57();
			}
		}

		internal virtual double aYYP(LqyC graph)
		{
			double total = 0d;
			fqJR edges = graph.Cjbp();
			while (edges.vj5N())
			{
				total += kYYj(graph, edges.SjnK);
				edges.fj57();
			}
			// With no edges and E zero, the double division yields NaN.
			return total / graph.E;
		}

		internal virtual double kYYj(LqyC graph, Edge edge)
		{
			return VlAI.llAS(graph, edge.Source, edge.Target);
		}

		public virtual jAYF jjMd()
		{
			return PlXz;
		}

		public virtual void cjMx(jAYF layout)
		{
			PlXz = layout;
		}

		private sealed class SplitNodeFilter : DataProviderBase
		{
			private readonly NqCc nodeOrigins;

			public SplitNodeFilter(NqCc origins)
			{
				nodeOrigins = origins;
			}

			/// <summary>
			/// True for nodes with an entry in nodeOrigins, which SplitEdge gives to each node it
			/// creates.
			/// </summary>
			public override bool GetBool(object item)
			{
				return nodeOrigins.Get(item) != null;
			}
		}
	}
}
