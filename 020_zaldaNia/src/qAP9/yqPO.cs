using System;
using zaldaNia.Algorithms;

namespace qAP9
{

	/// <summary>
	/// Splits edges that span several layers into chains of dummy nodes and restores them afterwards.
	/// </summary>
	internal sealed class yqPO
	{
		public yqPO()
		{
		}

		/// <summary>
		/// Replaces all edges of the layout graph that span more than one logical layer
		/// by series of edge segments that only span one logical layer.
		/// </summary>
		/// <param name="graph">the layout graph</param>
		/// <param name="layers">the layers of the layout</param>
		/// <param name="nodeInfos">holds the layer information of the nodes</param>
		/// <param name="itemFactory">creates the dummy nodes and edge segments</param>
		public void a(LqyC graph, TVhJ layers, pVhg nodeInfos, Iqqv itemFactory)
		{
			Edge[] array = graph.yAmn();
			for (int i = 0; i < array.Length; i++)
			{
				Edge edge = array[i];
				oVhv sourceInfo = nodeInfos.rjgw(edge.Source);
				oVhv targetInfo = nodeInfos.rjgw(edge.Target);
				if (targetInfo.JjgX() - sourceInfo.JjgX() <= 1)
				{
					continue;
				}
				a(graph, edge, layers, nodeInfos, itemFactory, false);
			}
		}

		/// <summary>
		/// Restores the original edges of chains of bend dummy nodes.
		/// </summary>
		/// <remarks>
		/// The path along each chain is assigned to the original edge of the chain.
		/// Afterwards all bend dummy nodes are removed from the graph.
		/// </remarks>
		/// <param name="graph">The layout graph.</param>
		/// <param name="nodeInfos">holds the type information of the nodes</param>
		/// <param name="chainInfo">state dependent information about edge chains</param>
		public void a(LqyC graph, pVhg nodeInfos, Bqu6 chainInfo)
		{
			gqJh nodeCursor = graph.Vjbm();
			while (nodeCursor.vj5N())
			{
				rAp6 node = nodeCursor.qjnJ;
				oVhv nodeInfo = nodeInfos.rjgw(node);
				if (nodeInfo.Wjg7 == (HierarchicNodeType)1 && !graph.SjbO(nodeInfo.Yjgo()))
				{
					rAp6 source = node.CApn.Source;
					while (nodeInfos.rjgw(source).Wjg7 == (HierarchicNodeType)1)
					{
						node = source;
						source = node.CApn.Source;
					}
					Edge originalEdge = nodeInfo.Yjgo();
					graph.Ajbj(originalEdge);
					Edge firstInSegment = null;
					if (chainInfo.d())
					{
						Edge candidate = rlDQ.MlDz(originalEdge, nodeInfos);
						if (chainInfo.h(candidate))
						{
							firstInSegment = candidate;
						}
					}
					Edge segment = node.CApn;
					qqOh points = new qqOh();
					while (nodeInfos.rjgw(segment.Target).Wjg7 == (HierarchicNodeType)1)
					{
						AppendSegment(graph, firstInSegment, segment, points, chainInfo);
						segment = segment.Target.GApt;
					}
					AppendSegment(graph, firstInSegment, segment, points, chainInfo);
					graph.HjaB(originalEdge, points);
				}
				nodeCursor.fj57();
			}
			gqJh cursor = graph.Vjbm();
			while (cursor.vj5N())
			{
				if (nodeInfos.rjgw(cursor.qjnJ).Wjg7 == (HierarchicNodeType)1)
				{
					graph.ejbq(cursor.qjnJ);
				}
				cursor.fj57();
			}
		}

		/// <summary>
		/// Adds the points of an edge segment to the given point list.
		/// </summary>
		/// <param name="graph">the layout graph</param>
		/// <param name="firstInSegment">
		/// the first edge in the edge chain currently processed, may be <c>null</c>
		/// </param>
		/// <param name="edge">the current edge</param>
		/// <param name="points">the point list to which the segment's points are appended</param>
		/// <param name="chainInfo">state dependent information about edge chains</param>
		private void AppendSegment(LqyC graph, Edge firstInSegment, Edge edge, qqOh points, Bqu6 chainInfo)
		{
			fhpl sourcePoint = graph.ajbS(edge);
			NqCc spacings = chainInfo.a();
			points.Add(sourcePoint);
			points.sqOo(graph.tja0(edge));
			fhpl targetPoint = graph.wjaN(edge);
			if (!targetPoint.Equals(sourcePoint))
			{
				if (firstInSegment != null && spacings != null && spacings.GetDouble(edge.Target) > 0.0)
				{
					double num = spacings.GetDouble(edge.Target) - 30.0;
					fhpl data = new fhpl(targetPoint.rhp3, targetPoint.LhpO - num * 0.5);
					chainInfo.a(firstInSegment, data);
					fhpl data2 = new fhpl(targetPoint.rhp3, targetPoint.LhpO + num * 0.5);
					chainInfo.a(firstInSegment, data2);
				}
				points.Add(targetPoint);
			}
		}

		/// <summary>
		/// Joins the incoming and the outgoing edge of the given node into one edge
		/// and removes the node.
		/// </summary>
		/// <param name="graph">the layout graph</param>
		/// <param name="layers">the layers of the layout</param>
		/// <param name="node">the node to be removed</param>
		/// <param name="nodeInfos">holds the layer information of the nodes</param>
		/// <param name="itemFactory">creates the dummy nodes and edge segments</param>
		public void a(LqyC graph, TVhJ layers, rAp6 node, pVhg nodeInfos, Iqqv itemFactory)
		{
			Edge inEdge = node.CApn;
			Edge outEdge = node.GApt;
			RAY7 inPath = graph.Pj2h(inEdge);
			RAY7 outPath = graph.Pj2h(outEdge);
			fhpl targetPoint = graph.wjaN(inEdge);
			inPath.ojeF(targetPoint.rhp3, targetPoint.LhpO);
			fhpl sourcePoint = graph.ajbS(outEdge);
			if (sourcePoint.rhp3 != targetPoint.rhp3 || sourcePoint.LhpO != targetPoint.LhpO)
			{
				inPath.ojeF(sourcePoint.rhp3, sourcePoint.LhpO);
			}
			for (int i = 0; i < outPath.Jjep(); i++)
			{
				fhpl bend = outPath.kje9(i);
				inPath.ojeF(bend.rhp3, bend.LhpO);
			}
			inPath.TargetPoint = outPath.TargetPoint;
			graph.xjbG(inEdge, inEdge.Source, outEdge.Target);
			graph.kjbl(outEdge);
			graph.ejbq(node);
		}

		/// <summary>
		/// Determines the lane of the source or the target node of the given edge
		/// from the layer alignment of both nodes. If no information could be obtained,
		/// <c>null</c> is returned.
		/// </summary>
		/// <param name="edge">the edge to return the lane for</param>
		/// <param name="layers">the layers of the layout</param>
		/// <param name="nodeInfos">holds the layer information of the nodes</param>
		/// <returns>the lane of the source or target node of the specified edge or <c>null</c></returns>
		private static NlyK FindLaneBySpan(Edge edge, TVhJ layers, pVhg nodeInfos)
		{
			oVhv sourceInfo = nodeInfos.rjgw(edge.Source);
			oVhv targetInfo = nodeInfos.rjgw(edge.Target);
			NlyK.ilyw sourceSpan = GetSpan(sourceInfo, layers);
			NlyK.ilyw targetSpan = GetSpan(targetInfo, layers);
			if (sourceSpan == null || targetSpan == null)
			{
				return null;
			}
			if (IsFirstGreater(sourceSpan) || IsFirstGreater(targetSpan))
			{
				if (sourceSpan.b() < targetSpan.b())
				{
					return targetInfo.qjgI();
				}
				return sourceInfo.qjgI();
			}
			return null;
		}

		private static bool IsFirstGreater(NlyK.ilyw span)
		{
			return span.a() > span.b();
		}

		private static NlyK.ilyw GetSpan(oVhv nodeInfo, TVhJ layers)
		{
			if (nodeInfo == null)
			{
				return null;
			}
			if (nodeInfo.qjgI() == null)
			{
				return null;
			}
			zhHu bj5G = layers.Hjgy(nodeInfo.JjgX()).Bj5G;
			if (bj5G == null)
			{
				return null;
			}
			return nodeInfo.qjgI().iYUH(bj5G);
		}

		/// <summary>
		/// Splits the given edge into a chain of edge segments by introducing one dummy node
		/// in each layer between the layers of the edge's source and target node.
		/// The original edge is removed from the graph afterwards.
		/// </summary>
		/// <param name="graph">the layout graph</param>
		/// <param name="edge">the edge to be split</param>
		/// <param name="layers">the layers of the layout</param>
		/// <param name="nodeInfos">holds the layer information of the nodes</param>
		/// <param name="itemFactory">creates the dummy nodes and edge segments</param>
		/// <param name="collectEdges">whether the created edges are to be returned</param>
		/// <returns>
		/// the created edges, or <c>null</c> if they are not collected or the edge spans at most one layer
		/// </returns>
		public Phhn a(LqyC graph, Edge edge, TVhJ layers, pVhg nodeInfos, Iqqv itemFactory, bool collectEdges)
		{
			oVhv sourceInfo = nodeInfos.rjgw(edge.Source);
			oVhv targetInfo = nodeInfos.rjgw(edge.Target);
			int i = sourceInfo.JjgX() + 1;
			if (i >= targetInfo.JjgX())
			{
				return null;
			}
			Phhn result = null;
			if (collectEdges)
			{
				result = new Phhn();
			}
			rAp6 source = edge.Source;
			NlyK lane = a(edge, graph, nodeInfos, layers);
			int num = i;
			while (num < targetInfo.JjgX())
			{
				rAp6 node = itemFactory.bjro(layers.Hjgy(num), edge, lane);
				Edge data = itemFactory.njtV(source, node, edge, source == edge.Source, false);
				if (result != null)
				{
					result.XqOG(data);
				}
				source = node;
				num++;
			}
			Edge lastEdge = itemFactory.njtV(source, edge.Target, edge, false, true);
			if (result != null)
			{
				result.XqOG(lastEdge);
			}
			if (graph.SjbO(edge))
			{
				graph.xjbP(edge);
			}
			return result;
		}

		/// <summary>
		/// Returns the lane the dummy nodes of the given edge are to be assigned to.
		/// </summary>
		/// <returns>
		/// the lane of the edge's source or target node, or <c>null</c> if none could be determined.
		/// </returns>
		internal static NlyK a(Edge edge, LqyC graph, pVhg nodeInfos, TVhJ layers)
		{
			if (edge == null)
			{
				return null;
			}
			IDataProvider assignToSourceLane = graph.ijb7("com.zaldania.jalsatro.bpmn.layout.BpmnLayouter.ASSIGN_DUMMIES_TO_SOURCE_LANE");
			lqT7 constraints = lqT7.a(graph);
			Edge data = nodeInfos.Ajgf(edge).Yjgo();
			bool flag = constraints != null && constraints.a(data);
			if (flag)
			{
				NlyK lane = FindDummyLane(edge, nodeInfos);
				if (lane != null)
				{
					return lane;
				}
			}
			if (assignToSourceLane != null)
			{
				EqhX edgeInfo =
					nodeInfos.Ajgf(edge)
					;
				oVhv sourceInfo =
					nodeInfos.rjgw(edge.Source)
					;
				oVhv targetInfo =
					nodeInfos.rjgw(edge.Target)
					;
				if (assignToSourceLane.GetBool(edge))
				{
					if (edgeInfo.njtM())
					{
						return targetInfo.qjgI();
					}
					return sourceInfo.qjgI();
				}
				if (edgeInfo.njtM())
				{
					return sourceInfo.qjgI();
				}
				return targetInfo.qjgI();
			}
			return FindLaneBySpan(edge, layers, nodeInfos);
		}

		private static NlyK FindDummyLane(Edge edge, pVhg nodeInfos)
		{
			rAp6 source = edge.Source;
			rAp6 target = edge.Target;
			oVhv sourceInfo = nodeInfos.rjgw(source);
			oVhv targetInfo = nodeInfos.rjgw(target);
			NlyK lane = null;
			if (sourceInfo.Wjg7 == (HierarchicNodeType)17)
			{
				lane = sourceInfo.qjgI();
			}
			else if (targetInfo.Wjg7 == (HierarchicNodeType)17)
			{
				lane = targetInfo.qjgI();
			}
			return lane;
		}
	}
}
