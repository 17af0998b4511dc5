/*
 * Recomputes the layering of an already layered graph. The current layers, group nesting,
 * partition-grid rows and per-node sequence constraints are turned into constraints for a WqA9
 * solver, and the TVhJ layer list is rebuilt from the solver's answer. Method a drives the whole
 * run: it records node and edge-list order, fills the shared fields, calls the Add* builders in a
 * fixed order, runs the solver, reverses the edges the solver reports and passes the extra nodes
 * it obtained from tjbA to ejbq. AddGroupConstraints must run first, because the later builders
 * read the groupTop, groupBottom and borderLayer maps it fills. Most shared fields hold values
 * only during a call to a and are set to null at its end.
 */
using System;

namespace qAP9
{
	internal class uq3J
	{
		/// <summary>
		/// Maps every item to itself. Method a installs it as nodeMapper, so each constraint is
		/// keyed by the node object itself.
		/// </summary>
		private sealed class IdentityMapper : DataProviderBase
		{
			public override object Get(object item)
			{
				return item;
			}
		}

		/// <summary>
		/// Returns the inner provider's value for an item when that value is non-null, and
		/// otherwise the item itself. With a null inner provider it therefore acts as an identity
		/// mapping.
		/// </summary>
		private sealed class FallbackMapper : DataProviderBase
		{
			private readonly IDataProvider inner;

			public FallbackMapper(IDataProvider inner)
			{
				this.inner = inner;
			}

			public override object Get(object item)
			{
				// inner.Get is called twice, once for the null test and once for the result, so
				// the inner provider must return the same value both times.
				if (inner != null && inner.Get(item) != null)
				{
					return inner.Get(item);
				}
				return item;
			}
		}

		/// <summary>
		/// Orders nodes by the index that method a stored for them before the solve. Passing it to
		/// WjbF puts the node sequence back into that recorded order.
		/// </summary>
		private sealed class NodeIndexComparer : System.Collections.Generic.IComparer<object>
		{
			private readonly NqCc indices;

			public NodeIndexComparer(NqCc indices)
			{
				this.indices = indices;
			}

			public int Compare(object x, object y)
			{
				return aA0I.a(indices.GetInt(x), indices.GetInt(y));
			}
		}

		/// <summary>
		/// Orders edges by their position in a node's GApt/gAyd chain, as recorded in
		/// firstListOrder before the graph was changed.
		/// </summary>
		private sealed class EdgeOrderComparer : System.Collections.Generic.IComparer<object>
		{
			private readonly XqXT order;

			public EdgeOrderComparer(XqXT order)
			{
				this.order = order;
			}

			public int Compare(object x, object y)
			{
				return aA0I.a(order.GetInt(x), order.GetInt(y));
			}
		}

		/// <summary>
		/// Same comparison as EdgeOrderComparer, but it is built over secondListOrder, the
		/// positions recorded along the CApn/cAyg chain.
		/// </summary>
		private sealed class OtherEdgeOrderComparer : System.Collections.Generic.IComparer<object>
		{
			private readonly XqXT order;

			public OtherEdgeOrderComparer(XqXT order)
			{
				this.order = order;
			}

			public int Compare(object x, object y)
			{
				return aA0I.a(order.GetInt(x), order.GetInt(y));
			}
		}

		/// <summary>
		/// Orders nodes by the layer value JjgX of their layoutData entry. AddKeptLayerConstraints
		/// uses it to sort its per-layer representatives from top to bottom.
		/// </summary>
		private sealed class LayerComparer : System.Collections.Generic.IComparer<object>
		{
			private readonly uq3J owner;

			public LayerComparer(uq3J owner)
			{
				this.owner = owner;
			}

			public int Compare(object x, object y)
			{
				return aA0I.a(owner.layoutData.rjgw((rAp6)x).JjgX(), owner.layoutData.rjgw((rAp6)y).JjgX());
			}
		}

		/// <summary>
		/// Provider read under the keep-layers key; KeepsLayers consults it. When it is null, no
		/// group keeps its layers.
		/// </summary>
		private IDataProvider keepLayersProvider;

		/// <summary>
		/// Maps nodes to the keys used in constraint calls. It is also installed under ElHJ.FlHK
		/// while the solver runs.
		/// </summary>
		private IDataProvider nodeMapper;

		private LqyC graph;

		private pVhg layoutData;

		/// <summary>
		/// For each group node, the node that bounds it from above. This is either an extra node
		/// from AddGroupBorderConstraints or a real descendant chosen by AssignGroupExtremes.
		/// </summary>
		private NqCc groupTop;

		/// <summary>
		/// Lower counterpart of groupTop. It is filled by the same two methods.
		/// </summary>
		private NqCc groupBottom;

		/// <summary>
		/// Layer value of every border node stored in groupTop and groupBottom. For extra nodes it
		/// is the minimum or maximum layer of the group's children.
		/// </summary>
		private NqCc borderLayer;

		public virtual void a(LqyC layoutGraph, TVhJ layers, pVhg itemData)
		{
			// The whole run depends on this provider. Without it the method returns and the layers
			// are left unchanged.
			IDataProvider monitorProvider = layoutGraph.ijb7(Rl8D.IlIj);
			if (monitorProvider == null)
			{
				return;
			}
			nodeMapper = new IdentityMapper();
			graph = layoutGraph;
			layoutData = itemData;
			wqYi monitor = (wqYi)monitorProvider.Get(layoutGraph);
			// Calls d() here. Each later exit path, including the early return just below, calls
			// c() before the solver runs.
			monitor.d();
			if (!monitor.t() || klQi.XlQN(layoutGraph))
			{
				monitor.c();
				return;
			}
			// Read once per run. KeepsLayers then resolves per-group and graph-level flags from
			// it.
			keepLayersProvider = layoutGraph.ijb7("y.layout.hierarchic.incremental.LayerCompactor.KEEP_LAYERS_DPKEY");
			groupTop = layoutGraph.IjbT();
			groupBottom = layoutGraph.IjbT();
			NqCc nodeIndices = layoutGraph.IjbT();
			XqXT firstListOrder = layoutGraph.Cjb0();
			XqXT secondListOrder = layoutGraph.Cjb0();
			// The layer node lists are kept in layerNodes because the layers are removed from the
			// TVhJ later. These arrays are the only record of which original nodes to put back.
			Cqsf[] layerNodes = new Cqsf[layers.Size()];
			for (int i = 0; i < layers.Size(); i++)
			{
				Cqsf layerList = layers.Hjgy(i).fj5h;
				layerNodes[i] = layerList;
				gqJh cursor = layerList.iqsw();
				while (cursor.vj5N())
				{
					rAp6 node = cursor.qjnJ;
					// Records the node's current mApJ index so the node order can be restored
					// after edges are reversed and extra nodes are removed.
					nodeIndices.SetInt(node, node.mApJ());
					int position = 0;
					// Numbers the edges in each of the node's two edge chains, starting at 0 in
					// each chain. A node with three edges in its GApt chain gets positions 0, 1,
					// 2. The comparers at the end use these positions to restore the chain order.
					for (zaldaNia.Algorithms.Edge edge = node.GApt; edge != null; edge = edge.gAyd)
					{
						firstListOrder.SetInt(edge, position);
						position++;
					}
					position = 0;
					for (zaldaNia.Algorithms.Edge edge = node.CApn; edge != null; edge = edge.cAyg)
					{
						secondListOrder.SetInt(edge, position);
						position++;
					}
					cursor.fj57();
				}
			}
			WqA9 solver = new WqA9();
			// The constraint set is created for the whole graph. Every Add* builder writes into
			// it, and it is passed to PjrY once the new layers are built.
			WqA9.JqAW constraints = WqA9.a((zaldaNia.Algorithms.Graph)layoutGraph);
			Cqsf groupDummies = new Cqsf();
			borderLayer = layoutGraph.IjbT();
			IDataProvider previousProvider = layoutGraph.ijb7(LlQv.QlQB);
			IDataProvider fallbackProvider = new FallbackMapper(previousProvider);
			// While the constraints are built, the LlQv.QlQB provider is wrapped so that items
			// without a value map to themselves. The original provider is put back right after
			// AddSequenceConstraints.
			layoutGraph.ujeh(LlQv.QlQB, fallbackProvider);
			// Must run first. It recurses from the root (null group) and fills groupTop,
			// groupBottom and borderLayer, which the following builders read.
			AddGroupConstraints(constraints, null, groupDummies);
			AddEdgeConstraints(constraints);
			AddGroupEdgeConstraints(constraints);
			// Returns the separator nodes created for grid rows, or null when the graph has no
			// partition grid. They are removed after the solve.
			rAp6[] partitionDummies = AddPartitionConstraints(constraints);
			AddSequenceConstraints(constraints);
			layoutGraph.ujeh(LlQv.QlQB, previousProvider);
			monitor.c();
			NqCc layerMap = layoutGraph.IjbT();
			Phhn reversedEdges = new Phhn();
			// Calls a(true) on the solver just before solving.
			solver.a(true);
			IDataProvider previousMapper = layoutGraph.ijb7(ElHJ.FlHK);
			// nodeMapper is installed under ElHJ.FlHK only for the solve. The finally block
			// removes it and reinstalls the previous provider, so the key stays unset if it had
			// none.
			layoutGraph.ujeh(ElHJ.FlHK, nodeMapper);
			try
			{
				((MqA5)solver).njrP(layoutGraph, layerMap, reversedEdges);
			}
			finally
			{
				layoutGraph.Ijbk(ElHJ.FlHK);
				if (previousMapper != null)
				{
					layoutGraph.ujeh(ElHJ.FlHK, previousMapper);
				}
			}
			// The solver lists edges in reversedEdges. Each one is reversed in the graph so edge
			// direction matches the new layering.
			fqJR reversedCursor = reversedEdges.thhs();
			while (reversedCursor.vj5N())
			{
				zaldaNia.Algorithms.Edge reversedEdge = reversedCursor.SjnK;
				layoutGraph.ReverseEdge(reversedEdge);
				reversedCursor.fj57();
			}
			// The border nodes created by AddGroupBorderConstraints are only there for the solve.
			// They are passed to ejbq before the layers are rebuilt, so they never enter a layer.
			gqJh dummyCursor = groupDummies.iqsw();
			while (dummyCursor.vj5N())
			{
				rAp6 dummy = dummyCursor.qjnJ;
				layoutGraph.ejbq(dummy);
				dummyCursor.fj57();
			}
			if (partitionDummies != null)
			{
				for (int i = 0; i < partitionDummies.Length; i++)
				{
					layoutGraph.ejbq(partitionDummies[i]);
				}
			}
			NqCc normalizedLayers = layoutGraph.IjbT();
			// Turns the solver's raw layer values in layerMap into normalizedLayers and returns
			// how many layers result.
			int layerCount = new rlDZ().RYON(layoutGraph, layerMap, normalizedLayers);
			int oldLayerCount = layers.Size();
			// Removing index 0 once per old layer empties the layer list. The new layers are then
			// inserted at index 0, layerCount times.
			for (int i = 0; i < oldLayerCount; i++)
			{
				layers.Remove(0);
			}
			for (int i = 0; i < layerCount; i++)
			{
				layers.HjgS(olD3.Normal, 0);
			}
			// Only the nodes that were in the layers before the run are placed again, each in the
			// layer given by normalizedLayers. Nodes created during the run are not part of these
			// lists.
			for (int i = 0; i < layerNodes.Length; i++)
			{
				gqJh cursor = layerNodes[i].iqsw();
				while (cursor.vj5N())
				{
					rAp6 node = cursor.qjnJ;
					int layer = normalizedLayers.GetInt(node);
					layers.Hjgy(layer).Add(node);
					cursor.fj57();
				}
			}
			constraints.PjrY();
			layoutGraph.Djb6(layerMap);
			layoutGraph.Djb6(normalizedLayers);
			layoutGraph.Djb6(borderLayer);
			// Restores the node order recorded at the start. Then, for every node, both edge
			// chains are sorted back into their recorded order, undoing changes from edge
			// reversal.
			layoutGraph.WjbF(new NodeIndexComparer(nodeIndices));
			gqJh nodeCursor = layoutGraph.Vjbm();
			while (nodeCursor.vj5N())
			{
				rAp6 node = nodeCursor.qjnJ;
				node.RApk(new EdgeOrderComparer(firstListOrder));
				node.sAp7(new OtherEdgeOrderComparer(secondListOrder));
				nodeCursor.fj57();
			}
			layoutGraph.Djb6(nodeIndices);
			layoutGraph.Fjbv(firstListOrder);
			layoutGraph.Fjbv(secondListOrder);
			layoutGraph.Djb6(groupBottom);
			layoutGraph.Djb6(groupTop);
			// These fields point to per-run data, so they are cleared. keepLayersProvider and
			// nodeMapper keep their values until the next call.
			graph = null;
			layoutData = null;
			groupTop = null;
			groupBottom = null;
			borderLayer = null;
		}

		/// <summary>
		/// For every group that has both borders, and for every adjacent edge to a node outside its
		/// own subtree, adds constraints that keep the group's current vertical relation to the
		/// other endpoint. The relation can be entirely above, entirely below or overlapping.
		/// </summary>
		private void AddGroupEdgeConstraints(WqA9.JqAW constraints)
		{
			klQi grouping = new klQi(graph);
			// Marks edges already processed. An edge between two groups is seen from both
			// endpoints but gets constraints only once.
			XqXT handled = graph.Cjb0();
			gqJh nodeCursor = graph.Vjbm();
			while (nodeCursor.vj5N())
			{
				rAp6 group = nodeCursor.qjnJ;
				if (grouping.vYUD(group))
				{
					rAp6 top = (rAp6)groupTop.Get(group);
					rAp6 bottom = (rAp6)groupBottom.Get(group);
					if (top != null && bottom != null)
					{
						int topLayer = borderLayer.GetInt(top);
						int bottomLayer = borderLayer.GetInt(bottom);
						// The group's edges are copied into a list before they are walked.
						Phhn groupEdges = new Phhn(group.QApv());
						fqJR edgeCursor = groupEdges.thhs();
						while (edgeCursor.vj5N())
						{
							zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
							if (!handled.GetBool(edge))
							{
								rAp6 other = edge.jAye(group);
								rAp6 ancestor = FindCommonAncestor(group, other, grouping);
								// The edge is skipped when one endpoint contains the other (the
								// common ancestor is an endpoint) or when both endpoints' parents
								// keep their layers. Either way it is still marked as handled
								// below.
								if (ancestor != group && ancestor != other
									&& (!KeepsLayers(grouping.MYUt(group), graph, grouping) || !KeepsLayers(grouping.MYUt(other), graph, grouping)))
								{
									rAp6 otherTop = other;
									rAp6 otherBottom = other;
									int otherTopLayer;
									int otherBottomLayer;
									// A group endpoint without a border falls back to its own
									// layer value and to the group node itself as the constraint
									// key.
									if (grouping.vYUD(other))
									{
										rAp6 border = (rAp6)groupTop.Get(other);
										if (border == null)
										{
											otherTopLayer = layoutData.rjgw(other).JjgX();
										}
										else
										{
											otherTop = border;
											otherTopLayer = borderLayer.GetInt(otherTop);
										}
										border = (rAp6)groupBottom.Get(other);
										if (border == null)
										{
											otherBottomLayer = layoutData.rjgw(other).JjgX();
										}
										else
										{
											otherBottom = border;
											otherBottomLayer = borderLayer.GetInt(otherBottom);
										}
									}
									else
									{
										otherTopLayer = layoutData.rjgw(otherTop).JjgX();
										otherBottomLayer = layoutData.rjgw(otherBottom).JjgX();
									}
									// Example: the group spans layers 2..4 and the other endpoint
									// sits in layer 6. Since 4 < 6, the group's bottom is tied to
									// the other's top with value 1.
									if (bottomLayer < otherTopLayer)
									{
										constraints.Tjr3(nodeMapper.Get(bottom), nodeMapper.Get(otherTop), 1);
									}
									else if (otherBottomLayer < topLayer)
									{
										constraints.Tjr3(nodeMapper.Get(otherBottom), nodeMapper.Get(top), 1);
									}
									else
									{
										if (topLayer < otherTopLayer)
										{
											constraints.Tjr3(nodeMapper.Get(top), nodeMapper.Get(otherTop), 0);
										}
										else if (topLayer > otherTopLayer)
										{
											constraints.Fjrm(nodeMapper.Get(top), nodeMapper.Get(otherTop), 0);
										}
										if (bottomLayer < otherBottomLayer)
										{
											constraints.Tjr3(nodeMapper.Get(bottom), nodeMapper.Get(otherBottom), 0);
										}
										else if (bottomLayer > otherBottomLayer)
										{
											constraints.Fjrm(nodeMapper.Get(bottom), nodeMapper.Get(otherBottom), 0);
										}
									}
								}
								handled.SetBool(edge, true);
							}
							edgeCursor.fj57();
						}
					}
				}
				nodeCursor.fj57();
			}
			graph.Fjbv(handled);
			grouping.TjeK();
		}

		/// <summary>
		/// Marks the whole parent chain of first in an array indexed by mApJ, then walks up from
		/// second and returns the first marked node. Example: A in G1 in G0, and B in G0. A, G1 and
		/// G0 are marked, B is not, so G0 is returned. Returns null when the chains share no node,
		/// for example when both are top-level nodes.
		/// </summary>
		private static rAp6 FindCommonAncestor(rAp6 first, rAp6 second, klQi grouping)
		{
			if (first == second)
			{
				return first;
			}
			if (first == null || second == null)
			{
				return null;
			}
			int[] marks = new int[first.Graph.qAm8()];
			for (rAp6 current = first; current != null; current = grouping.MYUt(current))
			{
				marks[current.mApJ()]++;
			}
			for (rAp6 current = second; current != null; current = grouping.MYUt(current))
			{
				if (marks[current.mApJ()] > 0)
				{
					return current;
				}
			}
			return null;
		}

		/// <summary>
		/// Recursive step over the group tree, starting at the root (null). A group that keeps its
		/// layers is handled as one unit, subtree included. Any other group gets border nodes after
		/// its child groups are processed.
		/// </summary>
		private void AddGroupConstraints(WqA9.JqAW constraints, rAp6 group, Cqsf dummies)
		{
			klQi grouping = new klQi(graph);
			if (KeepsLayers(group, graph, grouping))
			{
				AddKeptLayerConstraints(constraints, grouping, group);
			}
			else
			{
				AddGroupBorderConstraints(grouping, group, constraints, dummies);
			}
			grouping.TjeK();
		}

		/// <summary>
		/// Child groups are handled first, so their border nodes and layers exist when this group
		/// links its own borders to them. The root gets no borders.
		/// </summary>
		private void AddGroupBorderConstraints(klQi grouping, rAp6 group, WqA9.JqAW constraints, Cqsf dummies)
		{
			gqJh childCursor = grouping.aYUs(group).iqsw();
			while (childCursor.vj5N())
			{
				rAp6 child = childCursor.qjnJ;
				if (grouping.vYUD(child))
				{
					AddGroupConstraints(constraints, child, dummies);
				}
				childCursor.fj57();
			}
			if (group == null)
			{
				return;
			}
			// Each group gets two new nodes as its top and bottom borders. They are recorded in
			// groupTop and groupBottom and added to the list that method a removes after solving.
			rAp6 top = graph.tjbA();
			graph.Mjem(top, 0.0, 0.0);
			rAp6 bottom = graph.tjbA();
			graph.Mjem(bottom, 0.0, 0.0);
			groupTop.Set(group, top);
			groupBottom.Set(group, bottom);
			dummies.Add(top);
			dummies.Add(bottom);
			// With no children, minLayer stays int.MaxValue and maxLayer stays 0, and these values
			// are stored for the borders.
			int minLayer = int.MaxValue;
			int maxLayer = 0;
			gqJh cursor = grouping.aYUs(group).iqsw();
			while (cursor.vj5N())
			{
				rAp6 child = cursor.qjnJ;
				if (grouping.vYUD(child))
				{
					rAp6 childTop = (rAp6)groupTop.Get(child);
					// Each child, or each child group's borders, is placed between this group's
					// top and bottom with value 0.
					constraints.Tjr3(nodeMapper.Get(top), nodeMapper.Get(childTop), 0);
					rAp6 childBottom = (rAp6)groupBottom.Get(child);
					constraints.Fjrm(nodeMapper.Get(bottom), nodeMapper.Get(childBottom), 0);
					minLayer = Math.Min(minLayer, borderLayer.GetInt(childTop));
					maxLayer = Math.Max(maxLayer, borderLayer.GetInt(childBottom));
				}
				else
				{
					constraints.Tjr3(nodeMapper.Get(top), nodeMapper.Get(child), 0);
					constraints.Fjrm(nodeMapper.Get(bottom), nodeMapper.Get(child), 0);
					minLayer = Math.Min(minLayer, layoutData.rjgw(child).JjgX());
					maxLayer = Math.Max(maxLayer, layoutData.rjgw(child).JjgX());
				}
				cursor.fj57();
			}
			// Links top and bottom with value 0 and graph.E * 1000 as the fourth argument.
			constraints.ijrO(nodeMapper.Get(top), nodeMapper.Get(bottom), 0, graph.E * 1000);
			borderLayer.SetInt(top, minLayer);
			borderLayer.SetInt(bottom, maxLayer);
		}

		/// <summary>
		/// For a group that keeps its layers: all non-group descendants in the same layer are tied
		/// to the first such node found in that layer. Those first nodes are then chained in layer
		/// order with value 1. Example: descendants in layers 3, 3 and 5 give one Qjr9 constraint
		/// for the second layer-3 node and one ijrO from the layer-3 node to the layer-5 node.
		/// </summary>
		private void AddKeptLayerConstraints(WqA9.JqAW constraints, klQi grouping, rAp6 group)
		{
			// Group borders here are real descendants rather than new nodes, so no extra nodes are
			// created for kept groups.
			AssignGroupExtremes(group, grouping);
			Cqsf descendants = grouping.wYUa(group);
			Bqwq firstInLayer = new Bqwq();
			gqJh cursor = descendants.iqsw();
			while (cursor.vj5N())
			{
				rAp6 node = cursor.qjnJ;
				if (!grouping.vYUD(node))
				{
					int? layer = layoutData.rjgw(node).JjgX();
					rAp6 representative = (rAp6)firstInLayer[layer];
					if (representative == null)
					{
						firstInLayer[layer] = node;
					}
					else
					{
						constraints.Qjr9(nodeMapper.Get(representative), nodeMapper.Get(node));
					}
				}
				cursor.fj57();
			}
			if (firstInLayer.Count > 0)
			{
				System.Collections.Generic.ICollection<object> values = firstInLayer.Values;
				// The representatives are sorted by layer before chaining, so each ijrO links
				// consecutive used layers from top to bottom.
				rAp6[] representatives = (rAp6[])mqf8.a(values, new rAp6[values.Count]);
				Mqfm.a((Array)representatives, new LayerComparer(this));
				for (int i = 1; i < representatives.Length; i++)
				{
					// The fourth argument is capped at 2147483646.
					constraints.ijrO(nodeMapper.Get(representatives[i - 1]), nodeMapper.Get(representatives[i]), 1, Math.Min(1000 * graph.E, 2147483646));
				}
			}
		}

		/// <summary>
		/// Picks, among the group's children and recursively their subgroups, the node in the
		/// smallest layer as the top border and the node in the largest layer as the bottom border.
		/// The strict comparisons keep the first child found at an extreme layer.
		/// </summary>
		private void AssignGroupExtremes(rAp6 group, klQi grouping)
		{
			rAp6 topNode = null;
			rAp6 bottomNode = null;
			int topLayer = int.MaxValue;
			int bottomLayer = -1;
			gqJh cursor = grouping.aYUs(group).iqsw();
			while (cursor.vj5N())
			{
				rAp6 child = cursor.qjnJ;
				rAp6 childTop;
				rAp6 childBottom;
				int childTopLayer;
				int childBottomLayer;
				if (grouping.vYUD(child))
				{
					AssignGroupExtremes(child, grouping);
					childTop = (rAp6)groupTop.Get(child);
					childBottom = (rAp6)groupBottom.Get(child);
					// A child group that has no border of its own adds nothing to this group's
					// extremes.
					if (childTop == null)
					{
						cursor.fj57();
						continue;
					}
					childTopLayer = borderLayer.GetInt(childTop);
					childBottomLayer = borderLayer.GetInt(childBottom);
				}
				else
				{
					childTop = childBottom = child;
					childTopLayer = childBottomLayer = layoutData.rjgw(child).JjgX();
				}
				if (childBottomLayer > bottomLayer)
				{
					bottomNode = childBottom;
					bottomLayer = childBottomLayer;
				}
				if (childTopLayer < topLayer)
				{
					topNode = childTop;
					topLayer = childTopLayer;
				}
				cursor.fj57();
			}
			// The root (null) never gets borders. A group with no usable descendants keeps none,
			// and the later builders test for that with null checks.
			if (group != null && topNode != null)
			{
				groupTop.Set(group, topNode);
				groupBottom.Set(group, bottomNode);
				borderLayer.SetInt(topNode, topLayer);
				borderLayer.SetInt(bottomNode, bottomLayer);
			}
		}

		/// <summary>
		/// Returns the [top, bottom] layers of a node. A group gives the layers of its two borders.
		/// A plain node gives its own layer twice. Null is returned for a null node, a group
		/// without borders or a node without layout data.
		/// </summary>
		private int[] GetLayerRange(rAp6 node, klQi grouping)
		{
			if (node == null)
			{
				return null;
			}
			if (grouping != null && grouping.vYUD(node))
			{
				object top = groupTop.Get(node);
				object bottom = groupBottom.Get(node);
				if (top == null || bottom == null)
				{
					return null;
				}
				return new int[2]
				{
					borderLayer.GetInt(top),
					borderLayer.GetInt(bottom)
				};
			}
			oVhv data = layoutData.rjgw(node);
			if (data == null)
			{
				return null;
			}
			return new int[2]
			{
				data.JjgX(),
				data.JjgX()
			};
		}

		/// <summary>
		/// Adds one separator node between each pair of adjacent grid rows and chains the
		/// separators with Wjru. Each node that has a cell is then tied to the separators around
		/// its span with value 1. Example: with 3 rows, there are separators 0 and 1. A node whose
		/// span has b() = 1 and a() = 1 gets Fjrm to separator 0 and Tjr3 to separator 1.
		/// </summary>
		private rAp6[] AddPartitionConstraints(WqA9.JqAW constraints)
		{
			TlzK grid = TlzK.qlzC(graph);
			if (grid == null)
			{
				return null;
			}
			klQi grouping = new klQi(graph);
			rAp6[] nodes = graph.DAmL();
			int rowCount = grid.eYFs().Count;
			rAp6[] separators = new rAp6[rowCount - 1];
			for (int i = 0; i < separators.Length; i++)
			{
				separators[i] = graph.tjbA();
				if (i > 0)
				{
					constraints.Wjru(separators[i - 1], separators[i]);
				}
			}
			IDataProvider cellProvider = graph.ijb7(TlzK.slza);
			for (int i = 0; i < nodes.Length; i++)
			{
				rAp6 node = nodes[i];
				if ((ihHA)cellProvider.Get(node) == null)
				{
					continue;
				}
				Fq1H span = Fq1H.a(node, graph);
				if (span.b() > 0)
				{
					// Group nodes are constrained through their top or bottom border, so the whole
					// group stays within its rows.
					object upper = grouping.vYUD(node) ? groupTop.Get(node) : node;
					constraints.Fjrm(upper, separators[span.b() - 1], 1);
				}
				if (span.a() < rowCount - 1)
				{
					object lower = grouping.vYUD(node) ? groupBottom.Get(node) : node;
					constraints.Tjr3(lower, separators[span.a()], 1);
				}
			}
			grouping.TjeK();
			return separators;
		}

		/// <summary>
		/// Applies per-node sequence constraints. It builds an id-to-node lookup, then, for every
		/// node with a constraint list, adds solver constraints according to each entry's type. For
		/// types 0, -1 and 1, a constraint is added only when the current layers already satisfy
		/// the requested relation. Types 2 and -2 are passed to ConstrainAgainstSiblings.
		/// </summary>
		private void AddSequenceConstraints(WqA9.JqAW constraints)
		{
			IDataProvider constraintHolder = graph.ijb7(wqu7.Uquk);
			if (constraintHolder == null)
			{
				return;
			}
			IDataProvider constraintProvider = (IDataProvider)constraintHolder.Get(graph);
			if (constraintProvider == null)
			{
				return;
			}
			// At this point ElHJ.FlHK still holds the original provider; nodeMapper is installed
			// under it only later, for the solve. Nodes without an id are keyed by themselves.
			IDataProvider idProvider = graph.ijb7(ElHJ.FlHK);
			Bqwq nodesById = new Bqwq();
			if (idProvider == null)
			{
				gqJh cursor = graph.Vjbm();
				while (cursor.vj5N())
				{
					rAp6 node = cursor.qjnJ;
					nodesById[node] = node;
					cursor.fj57();
				}
			}
			else
			{
				gqJh cursor = graph.Vjbm();
				while (cursor.vj5N())
				{
					rAp6 node = cursor.qjnJ;
					object id = idProvider.Get(node) != null ? idProvider.Get(node) : node;
					nodesById[id] = node;
					cursor.fj57();
				}
			}
			klQi grouping = new klQi(graph);
			gqJh nodeCursor = graph.Vjbm();
			while (nodeCursor.vj5N())
			{
				rAp6 node = nodeCursor.qjnJ;
				object nodeId = (idProvider != null && idProvider.Get(node) != null) ? idProvider.Get(node) : node;
				qqOh nodeConstraints = (qqOh)constraintProvider.Get(nodeId);
				if (nodeConstraints != null)
				{
					int[] range = GetLayerRange(node, grouping);
					if (range != null)
					{
						WVYw constraintCursor = nodeConstraints.Cursor();
						while (constraintCursor.vj5N())
						{
							object item = constraintCursor.sj55;
							if (item is kq0M)
							{
								kq0M constraint = (kq0M)item;
								object referenceId = constraint.c();
								// A reference id that matches no node gives null here.
								// GetLayerRange then returns null, and types 0, -1 and 1 skip the
								// entry.
								rAp6 reference = (rAp6)nodesById[referenceId];
								int[] referenceRange = GetLayerRange(reference, grouping);
								sbyte type = constraint.b();
								switch (type)
								{
								// Type 0 keeps node and reference together: overlapping groups
								// stay overlapping, a node stays within a group's span, and two
								// plain nodes in the same layer get Qjr9. Plain nodes in different
								// layers get nothing.
								case 0:
									if (referenceRange == null)
									{
										break;
									}
									if (grouping.vYUD(node) && grouping.vYUD(reference))
									{
										ConstrainOverlappingGroups(node, range, reference, referenceRange, constraints);
									}
									else if (grouping.vYUD(node))
									{
										ConstrainNodeInGroup(node, range, reference, referenceRange[0], constraints);
									}
									else if (grouping.vYUD(reference))
									{
										ConstrainNodeInGroup(reference, referenceRange, node, range[0], constraints);
									}
									else if (range[0] == referenceRange[0])
									{
										constraints.Qjr9(reference, node);
									}
									break;
								// Type -1 requires the node above the reference. Example: node in
								// layer 2 and reference in layer 5 gives bjrp(reference, node, 3,
								// weight), where the weight comes from constraint.a().
								case -1:
									if (referenceRange == null)
									{
										break;
									}
									if (grouping.vYUD(node) && grouping.vYUD(reference))
									{
										int nodeBottomLayer = range[1];
										int referenceTopLayer = referenceRange[0];
										rAp6 nodeBottom = (rAp6)groupBottom.Get(node);
										rAp6 referenceTop = (rAp6)groupTop.Get(reference);
										if (nodeBottomLayer < referenceTopLayer && nodeBottom != null && referenceTop != null)
										{
											int distance = referenceTopLayer - nodeBottomLayer;
											constraints.bjrp(referenceTop, nodeBottom, distance, constraint.a());
										}
									}
									else if (grouping.vYUD(node))
									{
										int nodeBottomLayer = range[1];
										int referenceLayer = referenceRange[0];
										rAp6 nodeBottom = (rAp6)groupBottom.Get(node);
										if (nodeBottomLayer < referenceLayer && nodeBottom != null)
										{
											int distance = referenceLayer - nodeBottomLayer;
											constraints.bjrp(reference, nodeBottom, distance, constraint.a());
										}
									}
									else if (grouping.vYUD(reference))
									{
										int nodeLayer = range[0];
										int referenceTopLayer = referenceRange[0];
										rAp6 referenceTop = (rAp6)groupTop.Get(reference);
										if (nodeLayer < referenceTopLayer && referenceTop != null)
										{
											int distance = referenceTopLayer - nodeLayer;
											constraints.bjrp(referenceTop, node, distance, constraint.a());
										}
									}
									else
									{
										int nodeLayer = range[0];
										int referenceLayer = referenceRange[0];
										if (nodeLayer < referenceLayer)
										{
											int distance = referenceLayer - nodeLayer;
											constraints.bjrp(reference, node, distance, constraint.a());
										}
									}
									break;
								// Type 1 mirrors type -1. Example: node in layer 6 and reference
								// in layer 4 gives ijrO(reference, node, 2, weight).
								case 1:
									if (referenceRange == null)
									{
										break;
									}
									if (grouping.vYUD(node) && grouping.vYUD(reference))
									{
										int nodeTopLayer = range[0];
										int referenceBottomLayer = referenceRange[1];
										rAp6 nodeTop = (rAp6)groupTop.Get(node);
										rAp6 referenceBottom = (rAp6)groupBottom.Get(reference);
										if (nodeTopLayer > referenceBottomLayer && nodeTop != null && referenceBottom != null)
										{
											int distance = nodeTopLayer - referenceBottomLayer;
											constraints.ijrO(referenceBottom, nodeTop, distance, constraint.a());
										}
									}
									else if (grouping.vYUD(node))
									{
										int nodeTopLayer = range[0];
										int referenceLayer = referenceRange[0];
										rAp6 nodeTop = (rAp6)groupTop.Get(node);
										if (nodeTopLayer > referenceLayer && nodeTop != null)
										{
											int distance = nodeTopLayer - referenceLayer;
											constraints.ijrO(reference, nodeTop, distance, constraint.a());
										}
									}
									else if (grouping.vYUD(reference))
									{
										int nodeLayer = range[0];
										int referenceBottomLayer = referenceRange[1];
										rAp6 referenceBottom = (rAp6)groupBottom.Get(reference);
										if (nodeLayer > referenceBottomLayer && referenceBottom != null)
										{
											int distance = nodeLayer - referenceBottomLayer;
											constraints.ijrO(referenceBottom, node, distance, constraint.a());
										}
									}
									else
									{
										int nodeLayer = range[0];
										int referenceLayer = referenceRange[0];
										if (nodeLayer > referenceLayer)
										{
											int distance = nodeLayer - referenceLayer;
											constraints.ijrO(reference, node, distance, constraint.a());
										}
									}
									break;
								case 2:
								case -2:
									ConstrainAgainstSiblings(node, range, type, constraints, grouping, constraintProvider, idProvider);
									break;
								}
							}
							constraintCursor.fj57();
						}
					}
				}
				nodeCursor.fj57();
			}
			grouping.TjeK();
		}

		/// <summary>
		/// When the two layer ranges overlap, adds 0-valued constraints between each group's top
		/// and the other's bottom. Example: [2,4] and [3,6] overlap because 2 &lt;= 6 and 4 &gt;=
		/// 3.
		/// </summary>
		private void ConstrainOverlappingGroups(rAp6 group, int[] range, rAp6 otherGroup, int[] otherRange, WqA9.JqAW constraints)
		{
			int topLayer = range[0];
			int bottomLayer = range[1];
			int otherTopLayer = otherRange[0];
			int otherBottomLayer = otherRange[1];
			if (topLayer <= otherBottomLayer && bottomLayer >= otherTopLayer)
			{
				rAp6 top = (rAp6)groupTop.Get(group);
				rAp6 otherTop = (rAp6)groupTop.Get(otherGroup);
				rAp6 bottom = (rAp6)groupBottom.Get(group);
				rAp6 otherBottom = (rAp6)groupBottom.Get(otherGroup);
				constraints.Fjrm(otherBottom, top, 0);
				constraints.Tjr3(otherTop, bottom, 0);
			}
		}

		/// <summary>
		/// Adds constraints only when the node's layer lies inside the group's range, tying the
		/// node to the group's bottom and top with value 0. Example: range [2,5] and layer 3.
		/// </summary>
		private void ConstrainNodeInGroup(rAp6 group, int[] range, rAp6 node, int layer, WqA9.JqAW constraints)
		{
			if (layer >= range[0] && layer <= range[1])
			{
				constraints.Tjr3(node, groupBottom.Get(group), 0);
				constraints.Fjrm(node, groupTop.Get(group), 0);
			}
		}

		/// <summary>
		/// Type 2 uses the node's bottom side and type -2 its top side. Every sibling under the
		/// same parent that lacks a constraint of the same type and already lies entirely past that
		/// side is tied to the node's border with value 0. Siblings on the other side, or
		/// overlapping, are left alone. Example, type 2: node [1,3] and sibling [5,5] gives
		/// Fjrm(sibling, anchor, 0).
		/// </summary>
		private void ConstrainAgainstSiblings(rAp6 node, int[] range, sbyte type, WqA9.JqAW constraints, klQi grouping, IDataProvider constraintProvider, IDataProvider idProvider)
		{
			bool towardsBottom = type == 2;
			rAp6 anchor = node;
			if (grouping.vYUD(node))
			{
				anchor = towardsBottom ? ((rAp6)groupBottom.Get(node)) : ((rAp6)groupTop.Get(node));
			}
			rAp6 parent = grouping.MYUt(node);
			gqJh cursor = grouping.aYUs(parent).iqsw();
			while (cursor.vj5N())
			{
				rAp6 sibling = cursor.qjnJ;
				if (sibling != node && !HasConstraintOfType(sibling, idProvider, constraintProvider, type))
				{
					int[] siblingRange = GetLayerRange(sibling, grouping);
					if (siblingRange != null)
					{
						rAp6 siblingBorder = sibling;
						if (grouping.vYUD(sibling))
						{
							siblingBorder = towardsBottom ? ((rAp6)groupTop.Get(sibling)) : ((rAp6)groupBottom.Get(sibling));
						}
						bool separated = towardsBottom ? (siblingRange[0] > range[1]) : (siblingRange[1] < range[0]);
						if (separated)
						{
							if (towardsBottom)
							{
								constraints.Fjrm(siblingBorder, anchor, 0);
							}
							else
							{
								constraints.Tjr3(siblingBorder, anchor, 0);
							}
						}
					}
				}
				cursor.fj57();
			}
		}

		/// <summary>
		/// Resolves the node's id the same way AddSequenceConstraints does and reports whether any
		/// entry in its constraint list has the given type.
		/// </summary>
		private bool HasConstraintOfType(rAp6 node, IDataProvider idProvider, IDataProvider constraintProvider, sbyte type)
		{
			object id = (idProvider != null && idProvider.Get(node) != null) ? idProvider.Get(node) : node;
			qqOh nodeConstraints = (qqOh)constraintProvider.Get(id);
			if (nodeConstraints == null)
			{
				return false;
			}
			for (IIterator cell = nodeConstraints.b(); cell.HasNext(); cell = cell.b())
			{
				if (((kq0M)cell.Next()).b() == type)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// For each edge between two non-group nodes with layout data, keeps the current layer
		/// order of its endpoints. Same layer gives Qjr9. Otherwise the upper endpoint comes first,
		/// whatever the edge direction. Example: source in layer 5 and target in layer 3 gives
		/// ijrO(to, from, 1, 100 * graph.E).
		/// </summary>
		private void AddEdgeConstraints(WqA9.JqAW constraints)
		{
			klQi grouping = new klQi(graph);
			fqJR edgeCursor = graph.Cjbp();
			while (edgeCursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
				rAp6 source = edge.Source;
				rAp6 target = edge.Target;
				oVhv sourceData = layoutData.rjgw(source);
				oVhv targetData = layoutData.rjgw(target);
				if (sourceData != null && targetData != null && !grouping.vYUD(source) && !grouping.vYUD(target))
				{
					int sourceLayer = sourceData.JjgX();
					int targetLayer = targetData.JjgX();
					rAp6 sourceParent = grouping.MYUt(source);
					rAp6 targetParent = grouping.MYUt(target);
					object from = nodeMapper.Get(source);
					object to = nodeMapper.Get(target);
					// Edges inside a parent that keeps its layers get nothing here, because
					// AddKeptLayerConstraints already covers that parent.
					if (sourceParent == targetParent)
					{
						if (!KeepsLayers(sourceParent, graph, grouping))
						{
							if (sourceLayer < targetLayer)
							{
								constraints.ijrO(from, to, 1, 100 * graph.E);
							}
							else if (sourceLayer == targetLayer)
							{
								constraints.Qjr9(from, to);
							}
							else
							{
								constraints.ijrO(to, from, 1, 100 * graph.E);
							}
						}
					}
					else if (!KeepsLayers(sourceParent, graph, grouping) || !KeepsLayers(targetParent, graph, grouping))
					{
						if (sourceLayer < targetLayer)
						{
							constraints.Tjr3(from, to, 1);
						}
						else if (sourceLayer == targetLayer)
						{
							constraints.Qjr9(from, to);
						}
						else
						{
							constraints.Tjr3(to, from, 1);
						}
					}
				}
				edgeCursor.fj57();
			}
			grouping.TjeK();
		}

		/// <summary>
		/// A group keeps its layers when its own flag or any ancestor's flag is set. Otherwise the
		/// graph-level flag decides, and that flag is also the answer for the root (null). Example:
		/// G2 inside flagged G1 reads false for G2, then true for G1.
		/// </summary>
		private bool KeepsLayers(rAp6 group, zaldaNia.Algorithms.Graph layoutGraph, klQi grouping)
		{
			if (keepLayersProvider != null)
			{
				if (group != null)
				{
					if (!keepLayersProvider.GetBool(group))
					{
						return KeepsLayers(grouping.MYUt(group), layoutGraph, grouping);
					}
					return true;
				}
				return keepLayersProvider.GetBool(layoutGraph);
			}
			return false;
		}
	}
}
