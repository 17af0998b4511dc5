/*
 * Inserts helper nodes and edge segments into a layered graph, attaches a layout data object to
 * each of them, and later removes the helpers and puts the original edges back. Every created node
 * or edge gets its data in nodeDataMap or edgeDataMap. ojr5 handles each edge by how many layers
 * it spans: self-loops, same-layer edges, one-layer edges and longer edges each take their own
 * path. Longer edges are split through edgeSplitter and endpointHandler. qjrW and GjrX insert a
 * new layer and route the edges of a neighbouring layer through it. The handler fields are filled
 * by the a overloads after construction and must be set before the methods that use them run.
 */
namespace qAP9
{
	using System;
	using System.Collections.Generic;
	using zaldaNia.Algorithms;
	/// <summary>
	/// Most public methods allocate a node from graph.tjbA and register it with a data object, or
	/// connect two nodes with graph.fjbV and register an edge data object. The matching removal
	/// methods (Xjrd, njrg, Ajtj, Djtu, ejtU) read that data back to rebuild the original geometry.
	/// </summary>
	internal sealed class NqVt : Iqqv
	{
		/// <summary>
		/// Divisor used by njrg for staircase bends; for example, a value of 10 from Rl8D.a gives
		/// an offset of about 7.07 on each axis.
		/// </summary>
		private static readonly double SquareRootOfTwo = Math.Sqrt(2d);
		private readonly LqyC graph;
		private readonly TVhJ layers;
		private readonly pVhg layoutData;
		private XqAZ edgeReverser;
		private readonly NqCc nodeDataMap;
		private readonly XqXT edgeDataMap;
		/// <summary>
		/// The five handler fields below are null until the matching a overload is called. ojr5,
		/// RemoveLayer, CreateEdgeDummy, ajrI, b and mjrS dereference them without a null check.
		/// </summary>
		private yqPO edgeSplitter;
		private hqVN endpointHandler;
		private wq0J sameLayerEdgeHandler;
		private Nq0S selfLoopHandler;
		private wqYi partitionGrid;
		/// <summary>
		/// These providers are fetched once from the graph in the constructor and may be null.
		/// Every read in ljra and the helper getters checks them first.
		/// </summary>
		private readonly IDataProvider sourcePortConstraintMap;
		private readonly IDataProvider targetPortConstraintMap;
		private readonly IDataProvider sourcePortCandidateMap;
		private readonly IDataProvider targetPortCandidateMap;
		private readonly IDataProvider sourceGroupMap;
		private readonly IDataProvider targetGroupMap;
		private readonly IDataProvider sourcePortGroupMap;
		private readonly IDataProvider targetPortGroupMap;
		private readonly IDataProvider nodeAlignmentMap;
		private readonly IDataProvider edgeDescriptorMap;
		private readonly IDataProvider nodeDescriptorMap;
		private readonly IDataProvider nodeCellMap;
		private readonly IDataProvider nodeKindMap;
		private readonly IDataProvider edgeMinimumLengthMap;
		private readonly IDataProvider edgeWeightMap;
		private readonly IDataProvider nodeSpacingMap;
		private readonly IDataProvider edgePriorityMap;
		private readonly XqXT splitEdgeLabelMap;
		private readonly gqDh edgeLabelMap;
		private readonly Bqu6 routingPolicy;
		/// <summary>
		/// qjrx stores an edge's end port here before resetting it, and njrg reads it back by edge
		/// to restore the port when the dummy is removed.
		/// </summary>
		private readonly Vqa3 savedSourcePorts;
		private readonly Vqa3 savedTargetPorts;
		/// <summary>
		/// These comparers are created on first use in a(UVhs, bool, UVhs, IDataProvider) and
		/// reused for every later call.
		/// </summary>
		internal IComparer<object> jqq0;
		internal IComparer<object> Lqq6;
		public NqVt(LqyC graph, TVhJ layers, pVhg layoutData, XqAZ edgeReverser, NqCc nodeDataMap, XqXT edgeDataMap, IDataProvider nodeDescriptorMap, IDataProvider edgeDescriptorMap, IDataProvider nodeCellMap, IDataProvider nodeKindMap, XqXT splitEdgeLabelMap, gqDh edgeLabelMap, Bqu6 routingPolicy)
		{
			savedSourcePorts = new Vqa3();
			savedTargetPorts = new Vqa3();
			this.graph = graph;
			this.layers = layers;
			this.layoutData = layoutData;
			this.edgeReverser = edgeReverser;
			this.edgeDataMap = edgeDataMap;
			this.nodeDataMap = nodeDataMap;
			// Each key is looked up through graph.ijb7 at construction, so the field keeps
			// whatever provider the graph held at that moment.
			sourcePortConstraintMap = graph.ijb7(Ulh1.Wlhm);
			targetPortConstraintMap = graph.ijb7(Ulh1.Rlhp);
			sourcePortCandidateMap = graph.ijb7(LllN.dllK);
			targetPortCandidateMap = graph.ijb7(LllN.sllC);
			sourceGroupMap = graph.ijb7(Ulh1.ylh9);
			targetGroupMap = graph.ijb7(Ulh1.qlhU);
			sourcePortGroupMap = graph.ijb7(Ulh1.RlhF);
			targetPortGroupMap = graph.ijb7(Ulh1.vlhT);
			nodeAlignmentMap = graph.ijb7(Wlql.LlqP);
			this.nodeKindMap = nodeKindMap;
			edgeMinimumLengthMap = graph.ijb7(rlDQ.El8l);
			edgeWeightMap = graph.ijb7(rlDQ.ql8A);
			nodeSpacingMap = graph.ijb7(rlDQ.Ol8V);
			edgePriorityMap = graph.ijb7(rlDQ.fl8q);
			this.nodeDescriptorMap = nodeDescriptorMap;
			this.edgeDescriptorMap = edgeDescriptorMap;
			this.nodeCellMap = nodeCellMap;
			this.splitEdgeLabelMap = splitEdgeLabelMap;
			this.edgeLabelMap = edgeLabelMap;
			this.routingPolicy = routingPolicy;
		}

		/// <summary>
		/// These overloads differ only by parameter type; each one stores a collaborator used by
		/// the layering and splitting methods.
		/// </summary>
		internal void a(yqPO splitter)
		{
			edgeSplitter = splitter;
		}

		internal void a(hqVN handler)
		{
			endpointHandler = handler;
		}

		internal void a(wqYi grid)
		{
			partitionGrid = grid;
		}

		internal void a(wq0J handler)
		{
			sameLayerEdgeHandler = handler;
		}

		internal void a(Nq0S handler)
		{
			selfLoopHandler = handler;
		}

		/// <summary>
		/// Returns null if the self-loop handler was never set.
		/// </summary>
		internal Nq0S a()
		{
			return selfLoopHandler;
		}

		/// <summary>
		/// Delegates to d, which wraps the node's current data from nodeDataMap in an lqpO.CqpW.
		/// </summary>
		public void Ijr7(rAp6 node)
		{
			d(node);
		}

		/// <summary>
		/// Reverses a wrapping done by d: when layoutData reports a CqpW for the node, the value
		/// returned by its a() replaces it in nodeDataMap. Data of any other type is left
		/// unchanged.
		/// </summary>
		public void ijrk(rAp6 node)
		{
			var data = layoutData.rjgw(node);
			if (!(data is lqpO.CqpW)) return;
			data = ((lqpO.CqpW) data).a();
			nodeDataMap.Set(node, data);
		}

		/// <summary>
		/// The new node is placed at the port at the node's end of the edge. Any node other than
		/// edge.Source is treated as the target end. Its data comes from b, which also resolves the
		/// owner through partitionGrid.
		/// </summary>
		public rAp6 sjrc(UVhs layer, rAp6 node, Edge edge, NlyK cell = null)
		{
			rAp6 dummy = graph.tjbA();
			graph.Mjem(dummy, 0d, 0d);
			bool atSource = node == edge.Source;
			fhpl port = atSource ? graph.ajbS(edge) : graph.wjaN(edge);
			graph.Hje1(dummy, port.rhp3, port.LhpO);
			b(dummy, atSource ? edge.Source : edge.Target, edge, cell);
			layer.Add(dummy);
			return dummy;
		}

		/// <summary>
		/// Removes a dummy made by sjrc and folds its position into the edge path. At the source
		/// end, the path is shifted right by one slot, then point 0 is set to (dummy x, source port
		/// y). For example, [p0,p1] becomes [p0,p1,_], then [p0,p0,p1], then [n,p0,p1]. At the
		/// target end, one point (dummy x, target port y) is appended.
		/// </summary>
		public void Xjrd(rAp6 node)
		{
			var data = layoutData.rjgw(node);
			UVhs layer = layers.Hjgy(data.JjgX());
			rAp6 owner = data.ujgg();
			Edge edge = data.Yjgo();
			RAY7 path = graph.Pj2h(edge);
			if (edge.Source == owner)
			{
				path.ojeF(0d, 0d);
				for (int index = path.Jjep() - 1; index >= 1; index--)
				{
					fhpl point = path.kje9(index - 1);
					path.YjeU(index, point.rhp3, point.LhpO);
				}

				path.YjeU(0, graph.ajKU(node), graph.ajbS(edge).Y);
			}
			else
			{
				path.ojeF(graph.ajKU(node), graph.wjaN(edge).Y);
			}

			layer.Remove(node);
			graph.ejbq(node);
		}

		public rAp6 qjrx(Edge edge, bool atSource, NlyK cell = null)
		{
			// The layer index is read from the endpoint before the edge is reconnected to the
			// dummy, so the dummy joins that endpoint's layer.
			int layerIndex = layoutData.rjgw(atSource ? edge.Source : edge.Target).JjgX();
			rAp6 dummy = graph.tjbA();
			graph.Mjem(dummy, 0d, 0d);
			fhpl port = atSource ? graph.ajbS(edge) : graph.wjaN(edge);
			graph.Hje1(dummy, port.rhp3, port.LhpO);
			this.a(dummy, atSource ? edge.Source : edge.Target, edge, cell);
			layers.Hjgy(layerIndex).Add(dummy);
			// The old port is saved before it is reset to fhpl.qhp1, because njrg needs it to
			// restore the edge. The edge is then reconnected so the dummy takes the place of the
			// original endpoint.
			if (atSource)
			{
				savedSourcePorts.a(edge, graph.Fja2(edge));
				graph.sjai(edge, fhpl.qhp1);
				graph.xjbG(edge, dummy, edge.Target);
			}
			else
			{
				savedTargetPorts.a(edge, graph.Wjab(edge));
				graph.PjaM(edge, fhpl.qhp1);
				graph.xjbG(edge, edge.Source, dummy);
			}

			return dummy;
		}

		/// <summary>
		/// Removes a dummy made by qjrx and reconnects its single edge to the owner stored in the
		/// dummy's data (ujgg), restoring the saved port. A positive XApW selects the GApt edge and
		/// the source side; otherwise the CApn edge and the target side are used. The restored edge
		/// is returned.
		/// </summary>
		public Edge njrg(rAp6 node)
		{
			var data = layoutData.rjgw(node);
			UVhs layer = layers.Hjgy(data.JjgX());
			Edge edge;
			if (node.XApW() > 0)
			{
				graph.xjbG(edge = node.GApt, data.ujgg(), node.GApt.Target);
				graph.sjai(edge, (fhpl) savedSourcePorts.b(edge));
				RAY7 path = graph.Pj2h(edge);
				EqhX edgeData = layoutData.Ajgf(edge);
				var descriptor = edgeData.SjtE();
				double offset = Rl8D.a(edgeData)/SquareRootOfTwo;
				// For staircase edges, two bend points are prepended: the path is shifted right by
				// two slots, then point 0 is set offset horizontally toward the source port x, and
				// point 1 is set offset vertically below the port y.
				if (descriptor.zj7c.HYpM() == alDJ.StairCase)
				{
					path.ojeF(0d, 0d);
					path.ojeF(0d, 0d);
					for (int index = path.Jjep() - 1; index >= 2; index--)
					{
						fhpl point = path.kje9(index - 2);
						path.YjeU(index, point.rhp3, point.LhpO);
					}

					// The horizontal offset sign points from the dummy toward the port. For
					// example, with dummy x 50, port x 80 and offset 7.07, point 0 lands at x
					// 57.07.
					if (graph.ajKU(node) < graph.ajbS(edge).X)
						path.YjeU(0, graph.ajKU(node) + offset, graph.ajbS(edge).Y);
					else path.YjeU(0, graph.ajKU(node) - offset, graph.ajbS(edge).Y);
					path.YjeU(1, graph.ajKU(node), graph.ajbS(edge).Y + offset);
				}
				else
				{
					path.ojeF(0d, 0d);
					for (int index = path.Jjep() - 1; index >= 1; index--)
					{
						fhpl point = path.kje9(index - 1);
						path.YjeU(index, point.rhp3, point.LhpO);
					}

					path.YjeU(0, graph.ajKU(node), graph.ajbS(edge).Y);
				}
			}
			else
			{
				graph.xjbG(edge = node.CApn, node.CApn.Source, data.ujgg());
				graph.PjaM(edge, (fhpl) savedTargetPorts.b(edge));
				RAY7 path = graph.Pj2h(edge);
				EqhX edgeData = layoutData.Ajgf(edge);
				var descriptor = edgeData.SjtE();
				double offset = Rl8D.a(edgeData)/SquareRootOfTwo;
				// At the target end, the staircase pair is appended: first a point above the port
				// at the dummy's x, then one offset horizontally toward the port x at the port's
				// y.
				if (descriptor.zj7c.HYpM() == alDJ.StairCase)
				{
					path.ojeF(graph.ajKU(node), graph.wjaN(edge).Y - offset);
					if (graph.ajKU(node) < graph.wjaN(edge).X)
						path.ojeF(graph.ajKU(node) + offset, graph.wjaN(edge).Y);
					else path.ojeF(graph.ajKU(node) - offset, graph.wjaN(edge).Y);
				}
				else
				{
					path.ojeF(graph.ajKU(node), graph.wjaN(edge).Y);
				}
			}

			layer.Remove(node);
			graph.ejbq(node);
			return edge;
		}

		/// <summary>
		/// Builds and stores the edge's data through ljra before any change to the edge. Self-loops
		/// and same-layer edges go to their handlers and return null.
		/// </summary>
		public Phhn ojr5(Edge edge)
		{
			graph.Ajbj(edge);
			EqhX edgeData = ljra(edge);
			rAp6 source = edge.Source;
			rAp6 target = edge.Target;
			if (source == target)
			{
				selfLoopHandler.a(graph, edge);
				return null;
			}

			oVhv sourceData = layoutData.rjgw(source);
			// The span is the target layer minus the source layer. For example, layers 5 and 2
			// give -3, so the edge is passed to edgeReverser and the span becomes 3, which leads
			// to splitting.
			int span = layoutData.rjgw(target).JjgX() - sourceData.JjgX();
			if (span < 0)
			{
				edgeReverser.yjr6(graph, layoutData, edge);
				span = -span;
			}

			if (span == 0)
			{
				sameLayerEdgeHandler.a(graph, edge);
				return null;
			}
			else if (span == 1)
			{
				return new Phhn(edge);
			}

			// After splitting, endpointHandler receives the first segment's source node and the
			// last segment's target node, each with its own layer and the data computed before
			// reversal.
			Phhn chain = edgeSplitter.a(graph, edge, layers, layoutData, this, true);
			Edge first = chain.Vhha();
			rAp6 firstSource = first.Source;
			endpointHandler.JjrM(graph, layers.Hjgy(layoutData.rjgw(firstSource).JjgX()), edgeData, this, firstSource, first);
			Edge last = chain.RhhD();
			rAp6 lastTarget = last.Target;
			endpointHandler.JjrM(graph, layers.Hjgy(layoutData.rjgw(lastTarget).JjgX()), edgeData, this, lastTarget, last);
			return chain;
		}

		/// <summary>
		/// When cell is null, jjrL falls back to the cell of the edge's source or target, depending
		/// on njtM.
		/// </summary>
		public rAp6 bjro(UVhs layer, Edge edge, NlyK cell = null)
		{
			rAp6 dummy = graph.tjbA();
			graph.Mjem(dummy, 0d, 0d);
			if (cell != null)
			{
				jjrL(dummy, edge, cell);
			}
			else
			{
				jjrL(dummy, edge, null);
			}

			layer.Add(dummy);
			return dummy;
		}

		/// <summary>
		/// Inserts an Arc layer at index and routes the outgoing edges of layer index-1 through it,
		/// or inserts a BackArc layer and routes the incoming edges of layer index+1. An index of 0
		/// or less with fromPrevious, or an index of at least Size() without it, throws
		/// ArgumentException.
		/// </summary>
		public UVhs qjrW(bool fromPrevious, int index)
		{
			if (fromPrevious)
			{
				UVhs inserted;
				if (index <= 0)
				{
					throw new ArgumentException();
				}

				inserted = layers.HjgS(olD3.Arc, index);
				FillLayer(layers.Hjgy(index - 1), false, inserted);
				return inserted;
			}

			if (index >= layers.Size())
			{
				throw new ArgumentException();
			}

			UVhs created = layers.HjgS(olD3.BackArc, index);
			FillLayer(layers.Hjgy(index + 1), true, created);
			return created;
		}

		/// <summary>
		/// Unlike qjrW, this performs no bounds check, and the incoming flag is set the opposite
		/// way: true when filling from the previous layer.
		/// </summary>
		public UVhs GjrX(bool fromPrevious, int index)
		{
			if (fromPrevious)
			{
				UVhs inserted = layers.HjgS(olD3.Label, index);
				FillLayer(layers.Hjgy(index - 1), true, inserted);
				return inserted;
			}

			UVhs created = layers.HjgS(olD3.Label, index);
			FillLayer(layers.Hjgy(index + 1), false, created);
			return created;
		}

		/// <summary>
		/// The fromPrevious argument is not used by RemoveLayer.
		/// </summary>
		public void CjrJ(UVhs layer, bool fromPrevious)
		{
			RemoveLayer(layer, fromPrevious);
		}

		/// <summary>
		/// Inserts an empty group layer: a SourceGroup layer at index-1 or a TargetGroup layer at
		/// index. No edges are routed through it here.
		/// </summary>
		public UVhs CjrK(bool fromPrevious, int index)
		{
			if (fromPrevious)
			{
				return layers.HjgS(olD3.SourceGroup, index - 1);
			}

			return layers.HjgS(olD3.TargetGroup, index);
		}

		public void NjrC(UVhs layer, bool fromPrevious)
		{
			RemoveLayer(layer, fromPrevious);
		}

		/// <summary>
		/// The layer is removed from the layer list first. Its node list is then walked from the
		/// head, and each node is passed to edgeSplitter.a together with this instance.
		/// </summary>
		private void RemoveLayer(UVhs layer, bool fromPrevious)
		{
			layers.Remove(layer.jjg4());
			for (HhGx listCell = layer.fj5h.kqOD; listCell != null; listCell = listCell.ShGg())
			{
				rAp6 node = (rAp6) listCell.AhGX;
				edgeSplitter.a(graph, layers, node, layoutData, this);
			}
		}

		/// <summary>
		/// Passes a null skip filter, so every edge of each node is routed through the target
		/// layer.
		/// </summary>
		private void FillLayer(UVhs sourceLayer, bool incoming, UVhs targetLayer)
		{
			a(sourceLayer, incoming, targetLayer, null);
		}

		/// <summary>
		/// Walks the source layer's nodes in list order. For each node it applies the cached
		/// comparer and splits each of the node's incoming (or outgoing) edges with a new dummy
		/// placed in targetLayer. An edge whose flag in skippedEdges is true is left untouched.
		/// Each split edge yields one NqqB record, and the records are returned in processing
		/// order.
		/// </summary>
		internal qqOh a(UVhs sourceLayer, bool incoming, UVhs targetLayer, IDataProvider skippedEdges)
		{
			qqOh result = new qqOh();
			if (incoming)
			{
				if (jqq0 == null)
				{
					jqq0 = new aqqy.Rqhe(graph, layers, layoutData);
				}

				for (HhGx listCell = sourceLayer.fj5h.kqOD; listCell != null; listCell = listCell.ShGg())
				{
					rAp6 node = (rAp6) listCell.AhGX;
					node.RApk(jqq0);
					// The edges are copied into an array first, so the loop runs over the edges
					// present when the node was reached, even though SplitEdge reconnects them.
					Edge[] edges = new Phhn(node.BApE(null)).QhhI();
					for (int index = 0; index < edges.Length; index++)
					{
						Edge edge = edges[index];
						if (skippedEdges != null && skippedEdges.GetBool(edge))
							continue;
						// The record is created before SplitEdge so that it captures the edge's
						// data and endpoints as they were before the split.
						NqqB record = new NqqB(edge, edgeDataMap);
						rAp6 dummy = SplitEdge(edge, targetLayer, incoming);
						record.a(dummy);
						result.Add(record);
					}
				}
			}
			else
			{
				if (Lqq6 == null)
				{
					Lqq6 = new aqqy.kqhT(graph, layers, layoutData);
				}

				for (HhGx listCell = sourceLayer.fj5h.kqOD; listCell != null; listCell = listCell.ShGg())
				{
					rAp6 node = (rAp6) listCell.AhGX;
					node.sAp7(Lqq6);
					Edge[] edges = new Phhn(node.mApB(null)).QhhI();
					for (int index = 0; index < edges.Length; index++)
					{
						Edge edge = edges[index];
						if (skippedEdges != null && skippedEdges.GetBool(edge))
							continue;
						NqqB record = new NqqB(edge, edgeDataMap);
						rAp6 dummy = SplitEdge(edge, targetLayer, incoming);
						record.a(dummy);
						result.Add(record);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// When the source of the edge belongs to a left or right channel, the given cell is
		/// ignored. The dummy instead takes the partitionGrid cell of the channel's owner (c for
		/// left, d for right).
		/// </summary>
		private rAp6 CreateEdgeDummy(UVhs layer, Edge edge, NlyK cell)
		{
			oVhv sourceData = (oVhv) nodeDataMap.Get(edge.Source);
			NlyK dummyCell;
			if (sourceData.Wjg7 == HierarchicNodeType.ChannelLeft || sourceData.Wjg7 == HierarchicNodeType.ChannelRight)
			{
				rAp6 owner = sourceData.kjge();
				var channelCell = sourceData.Wjg7 == HierarchicNodeType.ChannelLeft ? partitionGrid.c(owner) : partitionGrid.d(owner);
				dummyCell = channelCell;
			}
			else
			{
				dummyCell = cell;
			}

			return bjro(layer, edge, dummyCell);
		}

		/// <summary>
		/// Places one dummy in layer on the edge. When an endpoint is itself a NodeDummy, the
		/// dummy's data and cell refer to that endpoint's original edge (Yjgo), and the existing
		/// edge is reused as one segment. When neither end is a NodeDummy, new segments replace the
		/// edge, and the edge is passed to graph.kjbl.
		/// </summary>
		private rAp6 SplitEdge(Edge edge, UVhs layer, bool incoming)
		{
			oVhv sourceData = (oVhv) nodeDataMap.Get(edge.Source);
			oVhv targetData = (oVhv) nodeDataMap.Get(edge.Target);
			bool sourceIsDummy = sourceData.Wjg7 == HierarchicNodeType.NodeDummy;
			bool targetIsDummy = targetData.Wjg7 == HierarchicNodeType.NodeDummy;
			rAp6 dummy = null;
			// With a dummy at the target (or at both ends), the edge is reconnected to end at the
			// new dummy. A new middle segment then runs from the dummy to the old target.
			if (sourceIsDummy && targetIsDummy)
			{
				NlyK cell = yqPO.a(sourceData.Yjgo(), graph, layoutData, layers);
				dummy = CreateEdgeDummy(layer, sourceData.Yjgo(), cell);
				rAp6 target = edge.Target;
				Edge previous = edge.YAyo;
				if (previous == null)
				{
					graph.xjbG(edge, edge.Source, edge.gAyd, WhRH.Before, dummy, null, WhRH.After);
				}
				else
				{
					graph.xjbG(edge, edge.Source, previous, WhRH.After, dummy, null, WhRH.After);
				}

				njtV(dummy, target, edge, false, false);
				UpdatePartitionCell(dummy);
			}
			else if (sourceIsDummy)
			{
				NlyK cell = yqPO.a(sourceData.Yjgo(), graph, layoutData, layers);
				dummy = CreateEdgeDummy(layer, sourceData.Yjgo(), cell);
				rAp6 source = edge.Source;
				if (edge.vAyX != null)
				{
					graph.xjbG(edge, dummy, null, WhRH.After, edge.Target, edge.vAyX, WhRH.After);
				}
				else
				{
					graph.xjbG(edge, dummy, null, WhRH.After, edge.Target, edge.cAyg, WhRH.Before);
				}

				njtV(source, dummy, edge, false, false);
				UpdatePartitionCell(dummy);
			}
			else if (targetIsDummy)
			{
				NlyK cell = yqPO.a(targetData.Yjgo(), graph, layoutData, layers);
				dummy = CreateEdgeDummy(layer, targetData.Yjgo(), cell);
				rAp6 target = edge.Target;
				Edge previous = edge.YAyo;
				if (previous != null)
				{
					graph.xjbG(edge, edge.Source, previous, WhRH.After, dummy, null, WhRH.After);
				}
				else
				{
					graph.xjbG(edge, edge.Source, edge.gAyd, WhRH.Before, dummy, null, WhRH.After);
				}

				njtV(dummy, target, edge, false, false);
				UpdatePartitionCell(dummy);
			}
			else
			{
				Edge sourceSegment = null;
				// Multi-source crossing edges get a channel dummy from ajrI instead of an edge
				// dummy. ajrI does not add it to a layer, so it is added here. It is joined to
				// both ends by plain vjry edges.
				if (((EqhX) edgeDataMap.Get(edge)).Wjg7 == EdgeDataType.MultiSourceCrossing)
				{
					dummy = ajrI(sourceData.kjge(), layer, sourceData.Wjg7);
					layer.Add(dummy);
					vjry(edge.Source, dummy);
					vjry(dummy, edge.Target);
				}
				else
				{
					NlyK cell = yqPO.a(edge, graph, layoutData, layers);
					dummy = CreateEdgeDummy(layer, edge, cell);
					// The source segment keeps the original source port, and xjbG reorders it
					// directly after the original edge. The target segment keeps the target port.
					sourceSegment = njtV(edge.Source, dummy, edge, true, false);
					graph.xjbG(sourceSegment, sourceSegment.Source, edge, WhRH.After, sourceSegment.Target, null, WhRH.Before);
					njtV(dummy, edge.Target, edge, false, true);
					UpdatePartitionCell(dummy);
				}

				graph.kjbl(edge);
			}

			return dummy;
		}

		/// <summary>
		/// Copies the cell of the dummy's CApn predecessor into the dummy's data. This happens only
		/// when YAp5 is non-zero, the predecessor has data, the dummy's data is an xq33, and the
		/// cell is not null.
		/// </summary>
		private void UpdatePartitionCell(rAp6 dummy)
		{
			if (dummy.YAp5() != 0)
			{
				if (layoutData.rjgw(dummy.CApn.Source) == null)
					return;
				if (layoutData.rjgw(dummy) is xq33)
				{
					NlyK cell = layoutData.rjgw(dummy.CApn.Source).qjgI();
					if (cell != null)
						((xq33) layoutData.rjgw(dummy)).GjMK(cell);
				}
			}
		}

		public EqhX Ljrr(Edge edge)
		{
			throw new NotSupportedException();
		}

		public EqhX ajrt(Edge edge)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// A null cell is taken from the source's data when the edge data's njtM is true, otherwise
		/// from the target's data.
		/// </summary>
		public oVhv jjrL(rAp6 node, Edge edge, NlyK cell = null)
		{
			oVhv data;
			if (cell == null)
			{
				EqhX edgeData = layoutData.Ajgf(edge);
				cell = (edgeData.njtM() ? layoutData.rjgw(edge.Source) : layoutData.rjgw(edge.Target)).qjgI();
			}

			data = new lqpO.hqpN(edge, cell);
			nodeDataMap.Set(node, data);
			return data;
		}

		/// <summary>
		/// The wrapper also receives the reversed flag through Ojt6 after construction.
		/// </summary>
		public EqhX Djrn(Edge edge, EqhX original, bool reversed)
		{
			EqhX data = new rqhM.iqRp(original, reversed);
			data.Ojt6(reversed);
			edgeDataMap.Set(edge, data);
			return data;
		}

		public oVhv njrs(rAp6 node, Edge edge, NlyK cell)
		{
			oVhv data = new lqpO.Wqpk(edge, cell);
			nodeDataMap.Set(node, data);
			return data;
		}

		/// <summary>
		/// Collects every per-edge setting from the providers, treating a missing provider as null
		/// (or 0 for the minimum length). Descriptors of any type other than ula6 are ignored.
		/// </summary>
		public EqhX ljra(Edge edge)
		{
			Jlly sourceConstraint = null;
			Jlly targetConstraint = null;
			ICollection<object> sourceCandidates = null, targetCandidates = null;
			object sourceGroup = null, targetGroup = null, sourcePortGroup = null, targetPortGroup = null;
			EqhX data = null;
			ula6 descriptor = null;
			if (sourcePortConstraintMap != null)
			{
				sourceConstraint = (Jlly) sourcePortConstraintMap.Get(edge);
			}

			if (targetPortConstraintMap != null)
			{
				targetConstraint = (Jlly) targetPortConstraintMap.Get(edge);
			}

			if (sourcePortCandidateMap != null)
			{
				// Candidate collections are copied into a new Lqf3 so later expansion does not
				// work on the provider's value.
				var candidates = mqfE.a(sourcePortCandidateMap.Get(edge));
				if (candidates != null)
					sourceCandidates = new Lqf3(candidates);
			}

			if (targetPortCandidateMap != null)
			{
				var candidates = mqfE.a(targetPortCandidateMap.Get(edge));
				if (candidates != null)
					targetCandidates = new Lqf3(candidates);
			}

			double minimumLength = edgeMinimumLengthMap != null ? edgeMinimumLengthMap.GetDouble(edge) : 0d;
			if (sourceGroupMap != null)
			{
				sourceGroup = sourceGroupMap.Get(edge);
			}

			if (targetGroupMap != null)
			{
				targetGroup = targetGroupMap.Get(edge);
			}

			if (sourcePortGroupMap != null)
			{
				sourcePortGroup = sourcePortGroupMap.Get(edge);
			}

			if (targetPortGroupMap != null)
			{
				targetPortGroup = targetPortGroupMap.Get(edge);
			}

			if (edgeDescriptorMap != null && edgeDescriptorMap.Get(edge) is ula6)
			{
				descriptor = (ula6) edgeDescriptorMap.Get(edge);
			}

			// This provider is keyed by node. Expansion happens separately for each end whose node
			// flag is true.
			var candidateExpansionMap = graph.ijb7(LlQv.KlQe);
			if (candidateExpansionMap != null)
			{
				if (candidateExpansionMap.GetBool(edge.Source))
					sourceCandidates = ExpandPortCandidates(sourceCandidates);
				if (candidateExpansionMap.GetBool(edge.Target))
					targetCandidates = ExpandPortCandidates(targetCandidates);
			}

			double weight = GetEdgeWeight(edge);
			int priority = GetEdgePriority(edge);
			// The data class is chosen by what is present. Port constraints or candidates together
			// with a group give AqhI; ports alone give SqhC; groups alone give gqha; otherwise
			// fqhN is used. Port groups are passed through but never affect the choice.
			if (sourceConstraint != null || targetConstraint != null || sourceCandidates != null || targetCandidates != null)
			{
				if (sourceGroup != null || targetGroup != null)
				{
					data = new rqhM.AqhI(edge, descriptor, sourceGroup, targetGroup, sourceConstraint, sourceCandidates, targetConstraint, targetCandidates, sourcePortGroup, targetPortGroup, minimumLength, weight, priority);
				}
				else
				{
					data = new rqhM.SqhC(edge, descriptor, sourceConstraint, sourceCandidates, targetConstraint, targetCandidates, sourcePortGroup, targetPortGroup, minimumLength, weight, priority);
				}
			}
			else if (sourceGroup != null || targetGroup != null)
			{
				data = new rqhM.gqha(descriptor, sourceGroup, targetGroup, sourcePortGroup, targetPortGroup, minimumLength, weight, priority);
			}
			else
			{
				data = new rqhM.fqhN(descriptor, minimumLength, sourcePortGroup, targetPortGroup, weight, priority);
			}

			edgeDataMap.Set(edge, data);
			return data;
		}

		/// <summary>
		/// Negative weights fall back to 1. For example, -2 gives 1, 0 stays 0, and 3.5 stays 3.5.
		/// </summary>
		private double GetEdgeWeight(Edge edge)
		{
			if (edgeWeightMap != null)
			{
				double weight = edgeWeightMap.GetDouble(edge);
				if (weight >= 0d)
				{
					return weight;
				}
			}

			return 1d;
		}

		/// <summary>
		/// Negative or missing spacing falls back to 5. vjry uses this value for its edge data.
		/// </summary>
		private double GetNodeSpacing(rAp6 node)
		{
			if (nodeSpacingMap != null)
			{
				double spacing = nodeSpacingMap.GetDouble(node);
				if (spacing >= 0d)
				{
					return spacing;
				}
			}

			return 5d;
		}

		/// <summary>
		/// Negative or missing priority falls back to 0.
		/// </summary>
		private int GetEdgePriority(Edge edge)
		{
			if (edgePriorityMap != null)
			{
				int priority = edgePriorityMap.GetInt(edge);
				if (priority >= 0)
				{
					return priority;
				}
			}

			return 0;
		}

		/// <summary>
		/// Replaces each candidate whose XjIk is true with LllN.wllk(WjI7(), EjIW()) and moves the
		/// others after them. For example, [A*, B, C*] becomes [A', C', B]. If no candidate is
		/// flagged, or the input is null or mqf8.b reports true, the original collection is
		/// returned as is.
		/// </summary>
		private static ICollection<object> ExpandPortCandidates(ICollection<object> candidates)
		{
			qqOh expanded = null;
			qqOh others = null;
			if (candidates != null && !mqf8.b<object>(candidates))
			{
				for (IIterator cursor = mqf8.c<object>(candidates); cursor.HasNext(); )
				{
					LllN candidate = (LllN) cursor.Next();
					if (candidate.XjIk)
					{
						if (expanded == null)
						{
							expanded = new qqOh();
						}

						expanded.Add(LllN.wllk(candidate.WjI7(), candidate.EjIW()));
					}
					else
					{
						if (others == null)
						{
							others = new qqOh();
						}

						others.Add(candidate);
					}
				}
			}

			if (expanded == null)
			{
				return candidates;
			}

			if (others != null)
			{
				expanded.sqOo(others);
			}

			return expanded;
		}

		/// <summary>
		/// Each provider value is used only when it has the expected type. Otherwise that part
		/// stays null, and the alignment defaults to Wlql.Alqj.
		/// </summary>
		public oVhv FjrD(rAp6 node)
		{
			llfP descriptor = null;
			NlyK cell = null;
			Rl8D.hlI2 kind = null;
			if (nodeDescriptorMap != null)
			{
				var value = nodeDescriptorMap.Get(node);
				if (value is llfP)
				{
					descriptor = (llfP) value;
				}
			}

			if (nodeCellMap != null)
			{
				var value = nodeCellMap.Get(node);
				if (value is NlyK)
				{
					cell = (NlyK) value;
				}
			}

			if (nodeKindMap != null)
			{
				var value = nodeKindMap.Get(node);
				if (value is Rl8D.hlI2)
				{
					kind = (Rl8D.hlI2) value;
				}
			}

			Wlql alignment = GetNodeAlignment(node);
			oVhv data = new lqpO.Aqpv(descriptor, cell, kind, alignment);
			nodeDataMap.Set(node, data);
			return data;
		}

		/// <summary>
		/// Stores the position the node had when created. ejtU later compares it with the node's
		/// current center.
		/// </summary>
		public oVhv a(rAp6 node, double x, double y, Edge[] edges)
		{
			oVhv data = new lqpO.HqpK(x, y, edges, null);
			nodeDataMap.Set(node, data);
			return data;
		}

		public oVhv Kjr8(rAp6 node, rAp6 owner, Edge edge)
		{
			return a(node, owner, edge, null);
		}

		public oVhv a(rAp6 node, rAp6 owner, Edge edge, NlyK cell)
		{
			oVhv data = new lqpO.Tqpb(owner, edge, cell);
			nodeDataMap.Set(node, data);
			return data;
		}

		/// <summary>
		/// The owner must already have data in nodeDataMap. For channel owners, the owner's kjge is
		/// mapped through partitionGrid.Kj26 before it is passed to fjbI.
		/// </summary>
		public oVhv b(rAp6 node, rAp6 owner, Edge edge, NlyK cell)
		{
			xq33 data = new lqpO.NqpZ(owner, edge, cell);
			HierarchicNodeType ownerType = ((oVhv) nodeDataMap.Get(owner)).Wjg7;
			if (ownerType == HierarchicNodeType.ChannelLeft || ownerType == HierarchicNodeType.ChannelRight || ownerType == HierarchicNodeType.ChannelConnector)
			{
				rAp6 channelOwner = partitionGrid.Kj26(layoutData.rjgw(owner).kjge());
				data.fjbI(channelOwner);
			}
			else
			{
				data.fjbI(layoutData.rjgw(owner).kjge());
			}

			nodeDataMap.Set(node, data);
			return data;
		}

		/// <summary>
		/// The cell comes from the opposite end of the edge: from the target when atSource is true,
		/// from the source otherwise.
		/// </summary>
		public oVhv a(bool atSource, rAp6 node, Edge edge, rAp6 owner)
		{
			oVhv data;
			if (atSource)
			{
				data = new lqpO.iqp4(edge, owner, layoutData.rjgw(edge.Target).qjgI());
			}
			else
			{
				data = new lqpO.rq9A(edge, owner, layoutData.rjgw(edge.Source).qjgI());
			}

			nodeDataMap.Set(node, data);
			return data;
		}

		/// <summary>
		/// The dummy's cell is the owner's left or right grid cell for ChannelLeft or ChannelRight,
		/// and null for any other type. The dummy is registered with the owner's partitionGrid
		/// entry but not added to layer, so callers must add it themselves.
		/// </summary>
		public rAp6 ajrI(rAp6 owner, UVhs layer, HierarchicNodeType type)
		{
			rAp6 dummy = graph.tjbA();
			graph.Mjem(dummy, 1d, 1d);
			NlyK cell = null;
			oVhv data;
			if (type == HierarchicNodeType.ChannelLeft)
			{
				cell = partitionGrid.c(owner);
			}
			else if (type == HierarchicNodeType.ChannelRight)
			{
				cell = partitionGrid.d(owner);
			}

			data = new lqpO.qqp8(cell, owner, layer, (sbyte) type, GetNodeAlignment(owner));
			nodeDataMap.Set(dummy, data);
			partitionGrid.BjeZ(owner).c(dummy);
			return dummy;
		}

		private Wlql GetNodeAlignment(rAp6 node)
		{
			Wlql alignment = Wlql.Alqj;
			if (nodeAlignmentMap != null)
			{
				var value = nodeAlignmentMap.Get(node);
				if (value is Wlql)
				{
					alignment = (Wlql) value;
				}
			}

			return alignment;
		}

		/// <summary>
		/// The node gets ChannelLeftRight data with no cell or owner, and it is not placed in any
		/// layer.
		/// </summary>
		public rAp6 fjrf()
		{
			rAp6 dummy = graph.tjbA();
			graph.Mjem(dummy, 1d, 1d);
			oVhv data = new lqpO.rqpT((sbyte) HierarchicNodeType.ChannelLeftRight, null, null, null);
			nodeDataMap.Set(dummy, data);
			return dummy;
		}

		public rAp6 yjrw(UVhs layer, object value)
		{
			rAp6 dummy = graph.tjbA();
			graph.Mjem(dummy, 1d, 1d);
			ajrZ(dummy, value, layer.Wjg7 == olD3.Arc);
			layer.Add(dummy);
			return dummy;
		}

		/// <summary>
		/// Arc layers get Jq9P data; every other layer type gets Hq9Y.
		/// </summary>
		public oVhv ajrZ(rAp6 node, object value, bool arcLayer)
		{
			oVhv data;
			if (arcLayer)
			{
				data = new lqpO.Jq9P(value, null);
			}
			else
			{
				data = new lqpO.Hq9Y(value, null);
			}

			nodeDataMap.Set(node, data);
			return data;
		}

		public oVhv a(rAp6 node, Edge edge)
		{
			oVhv data = new lqpO.tq9h(edge, layoutData.rjgw(edge.Source).qjgI());
			nodeDataMap.Set(node, data);
			return data;
		}

		public oVhv d(rAp6 node)
		{
			oVhv data = new lqpO.CqpW((oVhv) nodeDataMap.Get(node));
			nodeDataMap.Set(node, data);
			return data;
		}

		/// <summary>
		/// The edge data holds the node spacing of the source's kjge owner, with a default of 5.
		/// </summary>
		public Edge vjry(rAp6 source, rAp6 target)
		{
			Edge edge = graph.fjbV(source, target);
			rAp6 owner = layoutData.rjgw(source).kjge();
			EqhX data = new rqhM.Bqhz(GetNodeSpacing(owner));
			edgeDataMap.Set(edge, data);
			return edge;
		}

		/// <summary>
		/// The cell starts as that of the node across the edge, taken from its data or from
		/// nodeCellMap. It is then clamped into the owner's left to right grid range: below left
		/// becomes left, above right becomes right, and missing becomes left. If either grid cell
		/// is missing, the cell is null.
		/// </summary>
		public rAp6 mjrS(rAp6 owner, object value, UVhs layer, Edge edge)
		{
			rAp6 opposite = edge.jAye(owner);
			NlyK cell = null;
			if (nodeDataMap.Get(opposite) is oVhv)
			{
				cell = ((oVhv) nodeDataMap.Get(opposite)).qjgI();
			}
			else if (nodeCellMap.Get(opposite) is NlyK)
			{
				cell = (NlyK) nodeCellMap.Get(opposite);
			}

			NlyK leftCell = partitionGrid.c(owner);
			NlyK rightCell = partitionGrid.d(owner);
			if (leftCell != null && rightCell != null)
			{
				if (cell != null)
				{
					if (leftCell.CompareTo(cell) > 0)
					{
						cell = leftCell;
					}

					if (rightCell.CompareTo(cell) < 0)
					{
						cell = rightCell;
					}
				}
				else
				{
					cell = leftCell;
				}
			}
			else
			{
				cell = null;
			}

			rAp6 dummy = graph.tjbA();
			graph.Mjem(dummy, 0d, 0d);
			oVhv data = new lqpO.wqpL(cell, owner, layer, edge);
			nodeDataMap.Set(dummy, data);
			layer.Add(dummy);
			return dummy;
		}

		/// <summary>
		/// Same as mjrS, followed by a call to a() on the new wqpL data.
		/// </summary>
		public rAp6 cjr4(rAp6 owner, object value, UVhs layer, Edge edge)
		{
			rAp6 dummy = mjrS(owner, value, layer, edge);
			((lqpO.wqpL) nodeDataMap.Get(dummy)).a();
			return dummy;
		}

		/// <summary>
		/// The node is registered with the owner's grid entry only when partitionGrid.t() is true.
		/// It is always added to layer.
		/// </summary>
		public rAp6 ujrQ(UVhs layer, rAp6 owner, NlyK cell)
		{
			rAp6 dummy = graph.tjbA();
			graph.Mjem(dummy, 4d, 4d);
			Vjrz(dummy, owner, cell);
			if (partitionGrid.t())
				partitionGrid.BjeZ(owner).c(dummy);
			layer.Add(dummy);
			return dummy;
		}

		public oVhv Vjrz(rAp6 node, rAp6 owner, NlyK cell)
		{
			lqpO.Pq93 data = new lqpO.Pq93(owner, cell);
			nodeDataMap.Set(node, data);
			return data;
		}

		public Edge CjtH(rAp6 source, rAp6 target, ula6 descriptor, object group, bool isSourceGroup)
		{
			Edge edge = graph.fjbV(source, target);
			gjtA(edge, descriptor, group, isSourceGroup);
			return edge;
		}

		/// <summary>
		/// The group fills the source slot when isSourceGroup is true, and the target slot
		/// otherwise.
		/// </summary>
		public EqhX gjtA(Edge edge, ula6 descriptor, object group, bool isSourceGroup)
		{
			rqhM.XqRg data = new rqhM.XqRg(descriptor, isSourceGroup ? group : null, isSourceGroup ? null : group);
			edgeDataMap.Set(edge, data);
			return data;
		}

		/// <summary>
		/// A segment created at the source end copies the original source port, one at the target
		/// end copies the target port, and a middle segment copies neither. When both flags are
		/// true, atSource wins.
		/// </summary>
		public Edge njtV(rAp6 source, rAp6 target, Edge original, bool atSource, bool atTarget)
		{
			Edge segment = graph.fjbV(source, target);
			EqhX data;
			EqhX originalData = layoutData.Ajgf(original);
			if (atSource)
			{
				data = new rqhM.zqhQ(original, originalData);
				graph.sjai(segment, graph.Fja2(original));
			}
			else if (atTarget)
			{
				data = new rqhM.lqRq(original, originalData);
				graph.PjaM(segment, graph.Wjab(original));
			}
			else
			{
				data = new rqhM.qqhy(original, originalData);
			}

			edgeDataMap.Set(segment, data);
			return segment;
		}

		/// <summary>
		/// Reversed counterpart of njtV: the ends are swapped, so the segment's source port comes
		/// from the original's target port and its target port from the original's source port.
		/// Middle segments are marked with cjtN(true).
		/// </summary>
		public Edge ojtq(rAp6 source, rAp6 target, Edge original, bool atSource, bool atTarget)
		{
			Edge segment = graph.fjbV(source, target);
			EqhX data;
			EqhX originalData = layoutData.Ajgf(original);
			if (atSource)
			{
				data = new rqhM.kqRl(original, originalData);
				graph.sjai(segment, graph.Wjab(original));
			}
			else if (atTarget)
			{
				data = new rqhM.gqRh(original, originalData);
				graph.PjaM(segment, graph.Fja2(original));
			}
			else
			{
				rqhM.qqhy reversedData = new rqhM.qqhy(original, originalData);
				reversedData.cjtN(true);
				data = reversedData;
			}

			edgeDataMap.Set(segment, data);
			return segment;
		}

		public Edge njtl(rAp6 source, rAp6 target, Edge original, bool atSource, bool atTarget)
		{
			Edge segment = graph.fjbV(source, target);
			EqhX data;
			EqhX originalData = layoutData.Ajgf(original);
			if (atSource)
			{
				data = new rqhM.RqR6(original, originalData);
				graph.sjai(segment, graph.Fja2(original));
			}
			else if (atTarget)
			{
				data = new rqhM.kqRE(original, originalData);
				graph.PjaM(segment, graph.Wjab(original));
			}
			else
			{
				data = new rqhM.NqhJ(original, originalData);
			}

			edgeDataMap.Set(segment, data);
			return segment;
		}

		/// <summary>
		/// Both ports are swapped relative to the original edge.
		/// </summary>
		public Edge Pjth(rAp6 source, rAp6 target, Edge original)
		{
			Edge edge = graph.fjbV(source, target);
			graph.sjai(edge, graph.Wjab(original));
			graph.PjaM(edge, graph.Fja2(original));
			EqhX originalData = layoutData.Ajgf(original);
			EqhX data = new rqhM.rqRF(original, originalData);
			edgeDataMap.Set(edge, data);
			return edge;
		}

		/// <summary>
		/// When original is null, the data is built with null references, thickness 0, bjtB 1 and
		/// sjtv 0. These last two match the defaults of GetEdgeWeight and GetEdgePriority.
		/// </summary>
		public Edge jjtR(rAp6 source, rAp6 target, Edge original)
		{
			Edge edge = graph.fjbV(source, target);
			oVhv sourceData = (oVhv) nodeDataMap.Get(source);
			oVhv targetData = (oVhv) nodeDataMap.Get(target);
			EqhX originalData = original == null ? null : layoutData.Ajgf(original);
			EqhX data = new rqhM.mqRR(sourceData.Jjgd(), targetData.Jjgd(), originalData != null ? originalData.vjte() : null, originalData != null ? originalData.Fjt2() : null, original, originalData != null ? originalData.SjtE() : null, originalData != null ? originalData.Thickness : 0d, originalData != null ? originalData.bjtB() : 1d, originalData != null ? originalData.sjtv() : 0);
			edgeDataMap.Set(edge, data);
			return edge;
		}

		/// <summary>
		/// Both end nodes must carry xq33 data. The edge is handed to n on each of them and to cj5q
		/// of the target's layer.
		/// </summary>
		public void njtG(Edge edge)
		{
			((xq33) nodeDataMap.Get(edge.Source)).n(edge);
			xq33 targetData = (xq33) nodeDataMap.Get(edge.Target);
			targetData.n(edge);
			layers.Hjgy(targetData.JjgX()).cj5q(edge);
		}

		/// <summary>
		/// Cuts a dummy off the node's end of the edge. A new segment joins node and dummy and
		/// takes over the node-side port, while the original edge is reset to fhpl.qhp1 and
		/// reconnected to the dummy. Returns the new segment, not the dummy.
		/// </summary>
		public Edge djtP(UVhs layer, Edge edge, rAp6 node)
		{
			bool atSource = edge.Source == node;
			rAp6 dummy = graph.tjbA();
			graph.Mjem(dummy, 0d, 0d);
			Edge segment;
			EqhX data;
			if (atSource)
			{
				segment = graph.fjbV(node, dummy);
				graph.sjai(segment, graph.Fja2(edge));
				graph.sjai(edge, fhpl.qhp1);
				graph.xjbG(edge, dummy, edge.Target);
				data = new rqhM.zqhQ(edge, layoutData.Ajgf(edge));
			}
			else
			{
				segment = graph.fjbV(dummy, node);
				graph.PjaM(segment, graph.Wjab(edge));
				graph.PjaM(edge, fhpl.qhp1);
				graph.xjbG(edge, edge.Source, dummy);
				data = new rqhM.lqRq(edge, layoutData.Ajgf(edge));
			}

			edgeDataMap.Set(segment, data);
			a(atSource, dummy, edge, node);
			layer.Add(dummy);
			return segment;
		}

		/// <summary>
		/// Merges the edge with the neighbouring segment through the dummy at one of its ends and
		/// removes that dummy. The case is picked by whether the original edge starts at
		/// edge.Target. The surviving segment is returned.
		/// </summary>
		public Edge Ajtj(Edge edge)
		{
			RAY7 path = graph.Pj2h(edge);
			if (layoutData.Ajgf(edge).Yjgo().Source == edge.Target)
			{
				rAp6 dummy = edge.Target;
				rAp6 source = edge.Source;
				Edge next = dummy.GApt;
				fhpl targetPort = graph.wjaN(edge);
				RAY7 nextPath = graph.Pj2h(next);
				// The target port point is added first so that it is part of the block prepended
				// to the next path.
				path.ojeF(targetPort.rhp3, targetPort.LhpO);
				graph.sjai(next, graph.Fja2(edge));
				// Prepending works by appending as many placeholders as the block has points,
				// shifting the old points right, then copying the block in. For example, block
				// [a,b,t] and next path [c] become [c,0,0,0], then [c,0,0,c], then [a,b,t,c].
				for (int index = 0; index < path.Jjep(); index++)
				{
					nextPath.ojeF(0d, 0d);
				}

				for (int index = nextPath.Jjep() - 1; index >= path.Jjep(); index--)
				{
					fhpl point = nextPath.kje9(index - path.Jjep());
					nextPath.YjeU(index, point.rhp3, point.LhpO);
				}

				for (int index = 0; index < path.Jjep(); index++)
				{
					fhpl point = path.kje9(index);
					nextPath.YjeU(index, point.rhp3, point.LhpO);
				}

				graph.xjbG(edge = next, source, next.Target);
				graph.ejbq(dummy);
			}
			else
			{
				rAp6 dummy = edge.Source;
				rAp6 target = edge.Target;
				Edge previous = dummy.CApn;
				fhpl sourcePort = graph.ajbS(edge);
				RAY7 previousPath = graph.Pj2h(previous);
				// At the source end, the source port point and then this edge's points are
				// appended to the previous segment's path, which also takes over this edge's
				// target port.
				previousPath.ojeF(sourcePort.rhp3, sourcePort.LhpO);
				graph.PjaM(previous, graph.Wjab(edge));
				for (int index = 0; index < path.Jjep(); index++)
				{
					fhpl point = path.kje9(index);
					previousPath.ojeF(point.rhp3, point.LhpO);
				}

				graph.xjbG(edge = previous, previous.Source, target);
				graph.ejbq(dummy);
			}

			return edge;
		}

		/// <summary>
		/// Labels whose mj2H.Sjfb() is true go to the target segment, and the rest go to the source
		/// segment. Each segment keeps the original port on its side.
		/// </summary>
		public rAp6 fjtY(UVhs layer, Edge edge)
		{
			var dummy = graph.tjbA();
			graph.Mjem(dummy, 0d, 0d);
			var sourceLabels = new Lqf3();
			var targetLabels = new Lqf3();
			if (edgeLabelMap != null)
			{
				var labels = (YlAN[]) edgeLabelMap.Get(edge);
				if (labels != null)
				{
					foreach (YlAN label in labels)
					{
						if (label.mj2H.Sjfb())
							targetLabels.Add(label);
						else sourceLabels.Add(label);
					}
				}
			}

			EqhX edgeData = layoutData.Ajgf(edge);
			// This changes the descriptor shared with the original edge's data, not a copy.
			if (routingPolicy.d() && routingPolicy.h(rlDQ.MlDz(edge, layoutData)))
				edgeData.SjtE().zj7c.kYpc(alDJ.Orthogonal);
			Edge sourceSegment = graph.fjbV(edge.Source, dummy);
			graph.sjai(sourceSegment, graph.Fja2(edge));
			EqhX segmentData = new rqhM.zqhQ(edge, edgeData);
			if (splitEdgeLabelMap != null) splitEdgeLabelMap.Set(sourceSegment, sourceLabels.ru(new YlAN[sourceLabels.Count]));
			edgeDataMap.Set(sourceSegment, segmentData);
			Edge targetSegment = graph.fjbV(dummy, edge.Target);
			graph.PjaM(targetSegment, graph.Wjab(edge));
			segmentData = new rqhM.lqRq(edge, edgeData);
			if (splitEdgeLabelMap != null) splitEdgeLabelMap.Set(targetSegment, targetLabels.ru(new YlAN[targetLabels.Count]));
			edgeDataMap.Set(targetSegment, segmentData);
			a(dummy, edge);
			layer.Add(dummy);
			graph.kjbl(edge);
			return dummy;
		}

		/// <summary>
		/// Inverse of a split: the original edge's ends are re-added to the graph if they left it,
		/// positioned at the neighbouring segments' ends. Its path becomes the incoming segment's
		/// points, the dummy center, then the outgoing segment's points, and it takes both
		/// segments' ports.
		/// </summary>
		public Edge Djtu(rAp6 node)
		{
			Edge edge = layoutData.rjgw(node).Yjgo();
			if (edge.Source.Graph == null)
			{
				graph.Ijbh(edge.Source);
				graph.djKu(edge.Source, graph.JjK9(node.CApn.Source));
			}

			if (edge.Target.Graph == null)
			{
				graph.Ijbh(edge.Target);
				graph.djKu(edge.Target, graph.JjK9(node.GApt.Target));
			}

			graph.hjbR(edge);
			RAY7 path = graph.Pj2h(edge);
			path.tjeT();
			Edge segment = node.CApn;
			graph.sjai(edge, graph.Fja2(segment));
			RAY7 segmentPath = graph.Pj2h(segment);
			for (int index = 0; index < segmentPath.Jjep(); index++)
			{
				fhpl point = segmentPath.kje9(index);
				path.ojeF(point.rhp3, point.LhpO);
			}

			fhpl center = graph.JjK9(node);
			path.ojeF(center.rhp3, center.LhpO);
			segment = node.GApt;
			segmentPath = graph.Pj2h(segment);
			for (int index = 0; index < segmentPath.Jjep(); index++)
			{
				fhpl point = segmentPath.kje9(index);
				path.ojeF(point.rhp3, point.LhpO);
			}

			graph.PjaM(edge, graph.Wjab(segment));
			graph.ejbq(node);
			return edge;
		}

		/// <summary>
		/// Existing MqhW data applies the constraint through Ajtd. Other existing data is rebuilt
		/// as AqhI from its own fields. With no data, a new SqhC is built, with the constraint in
		/// the source or target slot and a fresh ula6 when the provider has no descriptor.
		/// </summary>
		public EqhX jjt3(Edge edge, bool atSource, Jlly constraint)
		{
			EqhX data = (EqhX) edgeDataMap.Get(edge);
			if (data is MqhW)
			{
				data = ((MqhW) data).Ajtd(atSource, constraint);
			}
			else if (data != null)
			{
				data = new rqhM.AqhI(edge, data.SjtE(), data.Gjtb(), data.Pjti(), data.yjt7(), data.Oj7z(), data.yjtk(), data.rjkA(), data.vjte(), data.Fjt2(), data.Thickness, data.bjtB(), data.sjtv());
			}
			else
			{
				double minimumLength = edgeMinimumLengthMap == null ? 0d : edgeMinimumLengthMap.GetDouble(edge);
				object sourcePortGroup = sourcePortGroupMap == null ? null : sourcePortGroupMap.Get(edge);
				object targetPortGroup = targetPortGroupMap == null ? null : targetPortGroupMap.Get(edge);
				if (edgeDescriptorMap != null && edgeDescriptorMap.Get(edge) is ula6)
				{
					data = new rqhM.SqhC(edge, (ula6) edgeDescriptorMap.Get(edge), atSource ? constraint : null, null, atSource ? null : constraint, null, sourcePortGroup, targetPortGroup, minimumLength, GetEdgeWeight(edge), GetEdgePriority(edge));
				}
				else
				{
					data = new rqhM.SqhC(edge, new ula6(), atSource ? constraint : null, null, atSource ? null : constraint, null, sourcePortGroup, targetPortGroup, minimumLength, GetEdgeWeight(edge), GetEdgePriority(edge));
				}
			}

			edgeDataMap.Set(edge, data);
			return data;
		}

		/// <summary>
		/// This and the next two methods wrap the current data in a new layer and replace the map
		/// entry, so repeated calls stack wrappers.
		/// </summary>
		public EqhX ajtO(Edge edge, double value)
		{
			EqhX data = (EqhX) edgeDataMap.Get(edge);
			data = new rqhM.UqRM(data, value);
			edgeDataMap.Set(edge, data);
			return data;
		}

		public EqhX qjt1(Edge edge, double value)
		{
			EqhX data = (EqhX) edgeDataMap.Get(edge);
			data = new rqhM.rqRk(data, value);
			edgeDataMap.Set(edge, data);
			return data;
		}

		public EqhX Xjtm(Edge edge, int value)
		{
			EqhX data = (EqhX) edgeDataMap.Get(edge);
			data = new rqhM.vqRd(data, value);
			edgeDataMap.Set(edge, data);
			return data;
		}

		/// <summary>
		/// When njtM is true, the constraint and candidate pairs are read in swapped order, so that
		/// the new grouped data is built with source and target taken from the opposite slots.
		/// </summary>
		public EqhX djtp(Edge edge, object sourceGroup, object targetGroup)
		{
			EqhX data = (EqhX) edgeDataMap.Get(edge);
			Jlly sourceConstraint;
			if (data.njtM())
			{
				sourceConstraint = data.yjtk();
			}
			else
			{
				sourceConstraint = data.yjt7();
			}

			Jlly targetConstraint;
			if (data.njtM())
			{
				targetConstraint = data.yjt7();
			}
			else
			{
				targetConstraint = data.yjtk();
			}

			ICollection<object> sourceCandidates;
			if (data.njtM())
			{
				sourceCandidates = data.rjkA();
			}
			else
			{
				sourceCandidates = data.Oj7z();
			}

			ICollection<object> targetCandidates;
			if (data.njtM())
			{
				targetCandidates = data.Oj7z();
			}
			else
			{
				targetCandidates = data.rjkA();
			}

			rqhM.AqhI groupedData = new rqhM.AqhI(edge, data.SjtE(), sourceGroup, targetGroup, sourceConstraint, sourceCandidates, targetConstraint, targetCandidates, data.vjte(), data.Fjt2(), data.Thickness, data.bjtB(), data.sjtv(), false, data.njtM());
			edgeDataMap.Set(edge, groupedData);
			return groupedData;
		}

		/// <summary>
		/// The node's size and position come from the box, and the same position is stored in its
		/// HqpK data for ejtU.
		/// </summary>
		public rAp6 vjt9(UVhs layer, DqDb box, Edge[] edges)
		{
			rAp6 dummy = graph.tjbA();
			graph.Mjem(dummy, box.oqDk, box.DqDc);
			graph.Hje1(dummy, box.LqDN, box.xqD7);
			a(dummy, box.LqDN, box.xqD7, edges);
			layer.Add(dummy);
			return dummy;
		}

		/// <summary>
		/// Shifts every point of the stored edges by how far the node moved since vjt9. For
		/// example, stored (10,20) and a current center of (15,18) move each point by (+5,-2). The
		/// node is then removed.
		/// </summary>
		public void ejtU(rAp6 node)
		{
			lqpO.HqpK data = (lqpO.HqpK) nodeDataMap.Get(node);
			UVhs layer = layers.Hjgy(data.JjgX());
			eAYX center = graph.yj2l(node);
			double deltaX = center.X - data.Tqpt;
			double deltaY = center.Y - data.Rqpr;
			for (int edgeIndex = 0; edgeIndex < data.JqpC.Length; edgeIndex++)
			{
				Edge edge = data.JqpC[edgeIndex];
				RAY7 path = graph.Pj2h(edge);
				for (int pointIndex = 0; pointIndex < path.Jjep(); pointIndex++)
				{
					fhpl point = path.kje9(pointIndex);
					path.YjeU(pointIndex, point.rhp3 + deltaX, point.LhpO + deltaY);
				}
			}

			layer.Remove(node);
			graph.ejbq(node);
		}

		/// <summary>
		/// The edge's data must already be an MqhW; it is replaced by a wqR7 wrapping it.
		/// </summary>
		public void PjtF(Edge edge)
		{
			MqhW data = (MqhW) edgeDataMap.Get(edge);
			data = new rqhM.wqR7(data);
			edgeDataMap.Set(edge, data);
		}

		public rAp6 KjtT(UVhs layer, Edge edge, NlyK cell)
		{
			rAp6 dummy = graph.tjbA();
			graph.Mjem(dummy, 0d, 0d);
			njrs(dummy, edge, cell);
			layer.Add(dummy);
			return dummy;
		}

		/// <summary>
		/// Record of one edge split in a(UVhs, bool, UVhs, IDataProvider). The edge, its data and
		/// its ends are captured at construction, before the edge is reconnected, so d() and e()
		/// still return the original endpoints. f() is null until a(rAp6) stores the dummy.
		/// </summary>
		internal class NqqB
		{
			private readonly Edge edge;
			private readonly EqhX edgeData;
			private readonly XqXT edgeDataMap;
			private readonly rAp6 source;
			private readonly rAp6 target;
			private rAp6 dummy;
			internal NqqB(Edge edge, XqXT edgeDataMap)
			{
				this.edge = edge;
				edgeData = (EqhX) edgeDataMap.Get(edge);
				this.edgeDataMap = edgeDataMap;
				source = edge.Source;
				target = edge.Target;
			}

			internal void a(rAp6 node)
			{
				dummy = node;
			}

			public virtual XqXT a()
			{
				return edgeDataMap;
			}

			public virtual Edge b()
			{
				return edge;
			}

			public virtual EqhX c()
			{
				return edgeData;
			}

			public virtual rAp6 d()
			{
				return source;
			}

			public virtual rAp6 e()
			{
				return target;
			}

			public virtual rAp6 f()
			{
				return dummy;
			}
		}
	}
}
