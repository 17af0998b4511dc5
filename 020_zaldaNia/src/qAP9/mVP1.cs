/*
 * Builds a temporary network from NVPm and the mV0i in zVPp, runs MVPX on it, and turns the
 * integer it writes for each network edge into a string of '>' and '<' for each graph edge, plus a
 * width total. eb must run before Oj5u so NVPm and zVPp are set. Oj5u calls BuildNetwork, which
 * fills edgeToNetworkEdge and edgeToSourceEdge. It then calls a, which reads those maps, and
 * releases them at the end. When clearBends is set, EdgeSelectionFilter chooses the edges passed
 * to bVi3.a.
 */
using System;
using System.Text;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Util;
using zaldaNia.Geometry;

namespace qAP9
{
	internal class mVP1 : rVPE
	{
		/// <summary>
		/// Added before flooring in AppendRepeated so a count just below a whole number, such as
		/// 2.9995, still gives 3.
		/// </summary>
		private static double Epsilon = 0.001;

		protected Graph NVPm;
		protected mV0i zVPp;

		private static readonly int? Zero = 0;
		private static readonly int? One = 1;
		private static readonly int? Three = 3;

		/// <summary>
		/// Maps each graph edge to its network edge between vertex nodes; BuildNetwork fills it, a
		/// reads it and Oj5u releases it.
		/// </summary>
		private XqXT edgeToNetworkEdge;
		/// <summary>
		/// Holds an entry only for graph edges whose source has YAp5() below 4, and a reads it only
		/// for those edges.
		/// </summary>
		private XqXT edgeToSourceEdge;

		/// <summary>
		/// Sum of the position string lengths from the last run of a, halved with integer division.
		/// </summary>
		private int width;

		private bool clearBends;

		public mVP1()
		{
		}

		public virtual int ea()
		{
			return width;
		}

		public virtual void eb(mV0i pEncoding)
		{
			zVPp = pEncoding;
			NVPm = zVPp.a();
		}

		public virtual void Oj5u()
		{
			// The network exists only during this call; dMap, delta and eqEdges are released on it
			// at the end.
			Graph graph = new Graph();
			NqCc dMap = graph.IjbT();

			XqXT delta = graph.Cjb0();
			XqXT eqEdges = graph.Cjb0();

			BuildNetwork(graph, dMap, delta, eqEdges);
			XqXT edgesToSort = NVPm.Cjb0();
			a(graph, dMap, delta, eqEdges, edgesToSort);

			// EdgeSelectionFilter reads edgesToSort, so this block must run after a has filled it.
			if (clearBends)
			{
				IDataProvider selectedEdges = NVPm.ijb7(YV2s.rV2a);
				eVYW enc = zVPp.b();
				bVi3.a(NVPm, zVPp,
					new EdgeSelectionFilter(edgesToSort, selectedEdges, enc), null);
			}

			// edgesToSort is released only after zVPp.a has used it.
			zVPp.a(edgesToSort, NVPm.Cjbp().SjnK, VVeD.rVe8);
			NVPm.Fjbv(edgesToSort);

			//dispose temporary stuff
			NVPm.Fjbv(edgeToSourceEdge);
			NVPm.Fjbv(edgeToNetworkEdge);
			graph.Djb6(dMap);
			graph.Fjbv(delta);
			graph.Fjbv(eqEdges);
		}

		private void BuildNetwork(Graph graph, NqCc dMap, XqXT delta, XqXT eqEdges)
		{
			// This is the eqEdges value for segment edges whose target is not flagged in segEdges;
			// if vAmy() returns 5, the value is 4 * 5 = 20.
			System.Nullable<int> maxNoOfEdgePositions =
				new System.Nullable<int>(4 * NVPm.vAmy());
			rAp6 v0 = graph.tjbA();
			rAp6 v1 = graph.tjbA();

			edgeToSourceEdge = NVPm.Cjb0();
			edgeToNetworkEdge = NVPm.Cjb0();

			NqCc nodeMap = NVPm.IjbT();
			BVuo nr2pos = zVPp.BjeZ();
			IDataProvider segEdges = NVPm.ijb7(YV2s.rV2a);
			gqJh nIt = NVPm.Vjbm();
			while (nIt.vj5N())
			{
				rAp6 v = nIt.qjnJ;
				// A node with YAp5() below 4 gets a network node fed from v0 with the shortfall,
				// so YAp5() of 1 gives an edge valued 3.
				if (v.YAp5() < 4)
				{
					rAp6 v2 = graph.tjbA();
					dMap.Set(v2, Zero);

					zaldaNia.Algorithms.Edge newEdge = graph.fjbV(v0, v2);
					delta.Set(newEdge, Zero);
					eqEdges.SetInt(newEdge, 4 - v.YAp5());
					nodeMap.Set(v, v2);
				}

				nIt.fj57();
			}

			FVuA vertexIt = zVPp.c();
			while (vertexIt.vj5N())
			{
				VVY4 vertex = vertexIt.eu();
				rAp6 vertexPos = graph.tjbA();
				dMap.Set(vertexPos, Zero);

				// The vertex returned by zVPp.d() skips both branches and is handled by the third
				// one.
				if (vertex.b().lj5o < 4 && zVPp.d() != vertex)
				{
					zaldaNia.Algorithms.Edge inEdge = graph.fjbV(v0, vertexPos);
					delta.Set(inEdge, Zero);
					eqEdges.SetInt(inEdge, 4 - vertex.b().lj5o);
				}

				if (vertex.b().lj5o > 4 && zVPp.d() != vertex)
				{
					zaldaNia.Algorithms.Edge outEdge = graph.fjbV(vertexPos, v1);
					delta.Set(outEdge, Zero);
					eqEdges.SetInt(outEdge, vertex.b().lj5o - 4);
				}

				// That vertex always gets an edge to v1 valued lj5o + 4, so lj5o of 2 gives 6.
				if (zVPp.d() == vertex)
				{
					zaldaNia.Algorithms.Edge outEdge = graph.fjbV(vertexPos, v1);
					delta.Set(outEdge, Zero);
					eqEdges.SetInt(outEdge, vertex.b().lj5o + 4);
				}

				// nr2pos lets the segment loop find the network node of each vertex.
				nr2pos.nj5K(vertex, vertexPos);
				vertexIt.fj57();
			}

			FVuA segments = zVPp.c();
			while (segments.vj5N())
			{
				VVY4 segment = segments.eu();
				rAp6 srcPos = (rAp6)nr2pos.Get(segment);

				fqJR eIt = segment.b();
				while (eIt.vj5N())
				{
					zaldaNia.Algorithms.Edge oldEdge = eIt.SjnK;
					// sn is the vertex reached through zVPp.c(oldEdge); its node must already be
					// in nr2pos from the previous loop.
					VVY4 sn = zVPp.d(zVPp.c(oldEdge));
					rAp6 snPos = (rAp6)nr2pos.Get(sn);

					zaldaNia.Algorithms.Edge newEdge = graph.fjbV(srcPos, snPos);
					// Only these segment edges carry delta 1; every other network edge carries 0.
					delta.Set(newEdge, One);
					edgeToNetworkEdge.Set(oldEdge, newEdge);
					// A target flagged in segEdges gets eqEdges 0 instead of maxNoOfEdgePositions.
					if (!segEdges.GetBool(sn))
					{
						eqEdges.Set(newEdge, maxNoOfEdgePositions);
					}
					else
					{
						eqEdges.Set(newEdge, Zero);
					}

					// nodeMap holds only nodes with YAp5() below 4, so edges from other sources
					// get no entry in edgeToSourceEdge.
					rAp6 origSrc = (rAp6)nodeMap.Get(oldEdge.Source);
					if (origSrc != null)
					{
						zaldaNia.Algorithms.Edge srcEdge = graph.fjbV(origSrc, srcPos);
						delta.Set(srcEdge, Zero);
						eqEdges.Set(srcEdge, Three);
						edgeToSourceEdge.Set(oldEdge, srcEdge);
					}

					eIt.fj57();
				}

				segments.fj57();
			}

			NVPm.Djb6(nodeMap);

			// Sums eqEdges over every edge leaving v0; a node with YAp5() 1 (value 3) plus a
			// vertex with lj5o 2 (value 2) gives 5.
			int noOfBends = 0;

			fqJR sourceIt = v0.BApE(null);
			while (sourceIt.vj5N())
			{
				noOfBends += eqEdges.GetInt(sourceIt.SjnK);
				sourceIt.fj57();
			}

			// v1 gets the negation, so the dMap values across the network add up to zero.
			dMap.SetInt(v0, noOfBends);
			dMap.SetInt(v1, -noOfBends);
		}

		protected virtual void a(Graph graph, NqCc dMap, XqXT delta,
			XqXT eqEdges, XqXT edgesToSort)
		{
			width = 0;

			XqXT nr = graph.Cjb0();
			// MVPX writes an integer for each network edge into nr, and the loop below reads those
			// values.
			new MVPX().a(graph, null, eqEdges, delta, dMap, nr, null);

			fqJR eIt = NVPm.Cjbp();
			while (eIt.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = eIt.SjnK;

				StringBuilder positions = new StringBuilder();
				// targetPos comes from this edge's network edge and sourcePos from that of
				// zVPp.c(edge); sourcePos 1 and targetPos 2 give "><<".
				int targetPos = nr.GetInt(edgeToNetworkEdge.Get(edge));
				int sourcePos = nr.GetInt(edgeToNetworkEdge.Get(zVPp.c(edge)));
				AppendRepeated(positions, sourcePos, '>');
				AppendRepeated(positions, targetPos, '<');

				// width sums every string length and is halved after the loop with integer
				// division, so a total of 7 gives 3.
				width += positions.Length;
				edgesToSort.Set(edge, positions.ToString());

				// Sources with YAp5() of 4 or more have no entry in edgeToSourceEdge and get 1;
				// the others get that edge's nr value plus one, so 2 becomes 3.
				if (edge.Source.YAp5() >= 4)
				{
					zVPp.a(edge, 1);
				}
				else
				{
					int srcPos = nr.GetInt(edgeToSourceEdge.Get(edge));
					zVPp.a(edge, srcPos + 1);
				}

				eIt.fj57();
			}

			//scale it down a bit 
			width /= 2;

			graph.Fjbv(nr);
		}

		private static void AppendRepeated(StringBuilder builder, double count, char symbol)
		{
			// A count of 3 floors to floor(3.001) = 3 symbols; if gqw7.a yields zero or less, the
			// loop appends nothing.
			int pos = gqw7.a(System.Math.Floor(count + Epsilon));
			for (int i = 0; i < pos; i++)
			{
				builder.Append(symbol);
			}
		}

		public virtual bool a()
		{
			return clearBends;
		}

		public virtual void a(bool pClearBends)
		{
			clearBends = pClearBends;
		}

		/// <summary>
		/// Selects an edge whose position string is non-empty; otherwise it selects the edge only
		/// when selectedEdges flags encoding.cjdR of the edge or of encoding.n(e).
		/// </summary>
		private sealed class EdgeSelectionFilter : DataProviderBase
		{
			private readonly XqXT positions;
			private readonly IDataProvider selectedEdges;
			private readonly eVYW encoding;

			public EdgeSelectionFilter(XqXT edgesToSort, IDataProvider selectedEdges, eVYW enc)
			{
				positions = edgesToSort;
				this.selectedEdges = selectedEdges;
				encoding = enc;
			}

			public override bool GetBool(object item)
			{
				zaldaNia.Algorithms.Edge e = (zaldaNia.Algorithms.Edge)item;
				// a stores a string for every edge of NVPm, so each edge passed here has one.
				if (((string)positions.Get(e)).Length <= 0)
				{
					if (!selectedEdges.GetBool(encoding.cjdR(e)))
					{
						return selectedEdges.GetBool(encoding.cjdR(encoding.n(e)));
					}
				}

				return true;
			}
		}
	}
}
