using System;

namespace qAP9
{
	internal class uq3J
	{
		private sealed class IdentityMapper : tA3v
		{
			public override object sjEN(object item)
			{
				return item;
			}
		}

		private sealed class FallbackMapper : tA3v
		{
			private readonly IAMR inner;

			public FallbackMapper(IAMR inner)
			{
				this.inner = inner;
			}

			public override object sjEN(object item)
			{
				if (inner != null && inner.sjEN(item) != null)
				{
					return inner.sjEN(item);
				}
				return item;
			}
		}

		private sealed class NodeIndexComparer : System.Collections.Generic.IComparer<object>
		{
			private readonly NqCc indices;

			public NodeIndexComparer(NqCc indices)
			{
				this.indices = indices;
			}

			public int Compare(object x, object y)
			{
				return aA0I.a(indices.FjE7(x), indices.FjE7(y));
			}
		}

		private sealed class EdgeOrderComparer : System.Collections.Generic.IComparer<object>
		{
			private readonly XqXT order;

			public EdgeOrderComparer(XqXT order)
			{
				this.order = order;
			}

			public int Compare(object x, object y)
			{
				return aA0I.a(order.FjE7(x), order.FjE7(y));
			}
		}

		private sealed class OtherEdgeOrderComparer : System.Collections.Generic.IComparer<object>
		{
			private readonly XqXT order;

			public OtherEdgeOrderComparer(XqXT order)
			{
				this.order = order;
			}

			public int Compare(object x, object y)
			{
				return aA0I.a(order.FjE7(x), order.FjE7(y));
			}
		}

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

		private IAMR keepLayersProvider;

		private IAMR nodeMapper;

		private LqyC graph;

		private pVhg layoutData;

		private NqCc groupTop;

		private NqCc groupBottom;

		private NqCc borderLayer;

		public virtual void a(LqyC layoutGraph, TVhJ layers, pVhg itemData)
		{
			IAMR monitorProvider = layoutGraph.ijb7(Rl8D.IlIj);
			if (monitorProvider == null)
			{
				return;
			}
			nodeMapper = new IdentityMapper();
			graph = layoutGraph;
			layoutData = itemData;
			wqYi monitor = (wqYi)monitorProvider.sjEN(layoutGraph);
			monitor.d();
			if (!monitor.t() || klQi.XlQN(layoutGraph))
			{
				monitor.c();
				return;
			}
			keepLayersProvider = layoutGraph.ijb7("y.layout.hierarchic.incremental.LayerCompactor.KEEP_LAYERS_DPKEY");
			groupTop = layoutGraph.IjbT();
			groupBottom = layoutGraph.IjbT();
			NqCc nodeIndices = layoutGraph.IjbT();
			XqXT firstListOrder = layoutGraph.Cjb0();
			XqXT secondListOrder = layoutGraph.Cjb0();
			Cqsf[] layerNodes = new Cqsf[layers.Size()];
			for (int i = 0; i < layers.Size(); i++)
			{
				Cqsf layerList = layers.Hjgy(i).fj5h;
				layerNodes[i] = layerList;
				gqJh cursor = layerList.iqsw();
				while (cursor.vj5N())
				{
					rAp6 node = cursor.qjnJ;
					nodeIndices.JjEd(node, node.mApJ());
					int position = 0;
					for (zaldaNia.Algorithms.Edge edge = node.GApt; edge != null; edge = edge.gAyd)
					{
						firstListOrder.JjEd(edge, position);
						position++;
					}
					position = 0;
					for (zaldaNia.Algorithms.Edge edge = node.CApn; edge != null; edge = edge.cAyg)
					{
						secondListOrder.JjEd(edge, position);
						position++;
					}
					cursor.fj57();
				}
			}
			WqA9 solver = new WqA9();
			WqA9.JqAW constraints = WqA9.a((zaldaNia.Algorithms.Graph)layoutGraph);
			Cqsf groupDummies = new Cqsf();
			borderLayer = layoutGraph.IjbT();
			IAMR previousProvider = layoutGraph.ijb7(LlQv.QlQB);
			IAMR fallbackProvider = new FallbackMapper(previousProvider);
			layoutGraph.ujeh(LlQv.QlQB, fallbackProvider);
			AddGroupConstraints(constraints, null, groupDummies);
			AddEdgeConstraints(constraints);
			AddGroupEdgeConstraints(constraints);
			rAp6[] partitionDummies = AddPartitionConstraints(constraints);
			AddSequenceConstraints(constraints);
			layoutGraph.ujeh(LlQv.QlQB, previousProvider);
			monitor.c();
			NqCc layerMap = layoutGraph.IjbT();
			Phhn reversedEdges = new Phhn();
			solver.a(true);
			IAMR previousMapper = layoutGraph.ijb7(ElHJ.FlHK);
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
			fqJR reversedCursor = reversedEdges.thhs();
			while (reversedCursor.vj5N())
			{
				zaldaNia.Algorithms.Edge reversedEdge = reversedCursor.SjnK;
				layoutGraph.ReverseEdge(reversedEdge);
				reversedCursor.fj57();
			}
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
			int layerCount = new rlDZ().RYON(layoutGraph, layerMap, normalizedLayers);
			int oldLayerCount = layers.Size();
			for (int i = 0; i < oldLayerCount; i++)
			{
				layers.Remove(0);
			}
			for (int i = 0; i < layerCount; i++)
			{
				layers.HjgS(olD3.Normal, 0);
			}
			for (int i = 0; i < layerNodes.Length; i++)
			{
				gqJh cursor = layerNodes[i].iqsw();
				while (cursor.vj5N())
				{
					rAp6 node = cursor.qjnJ;
					int layer = normalizedLayers.FjE7(node);
					layers.Hjgy(layer).Add(node);
					cursor.fj57();
				}
			}
			constraints.PjrY();
			layoutGraph.Djb6(layerMap);
			layoutGraph.Djb6(normalizedLayers);
			layoutGraph.Djb6(borderLayer);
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
			graph = null;
			layoutData = null;
			groupTop = null;
			groupBottom = null;
			borderLayer = null;
		}

		private void AddGroupEdgeConstraints(WqA9.JqAW constraints)
		{
			klQi grouping = new klQi(graph);
			XqXT handled = graph.Cjb0();
			gqJh nodeCursor = graph.Vjbm();
			while (nodeCursor.vj5N())
			{
				rAp6 group = nodeCursor.qjnJ;
				if (grouping.vYUD(group))
				{
					rAp6 top = (rAp6)groupTop.sjEN(group);
					rAp6 bottom = (rAp6)groupBottom.sjEN(group);
					if (top != null && bottom != null)
					{
						int topLayer = borderLayer.FjE7(top);
						int bottomLayer = borderLayer.FjE7(bottom);
						Phhn groupEdges = new Phhn(group.QApv());
						fqJR edgeCursor = groupEdges.thhs();
						while (edgeCursor.vj5N())
						{
							zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
							if (!handled.VjEc(edge))
							{
								rAp6 other = edge.jAye(group);
								rAp6 ancestor = FindCommonAncestor(group, other, grouping);
								if (ancestor != group && ancestor != other
									&& (!KeepsLayers(grouping.MYUt(group), graph, grouping) || !KeepsLayers(grouping.MYUt(other), graph, grouping)))
								{
									rAp6 otherTop = other;
									rAp6 otherBottom = other;
									int otherTopLayer;
									int otherBottomLayer;
									if (grouping.vYUD(other))
									{
										rAp6 border = (rAp6)groupTop.sjEN(other);
										if (border == null)
										{
											otherTopLayer = layoutData.rjgw(other).JjgX();
										}
										else
										{
											otherTop = border;
											otherTopLayer = borderLayer.FjE7(otherTop);
										}
										border = (rAp6)groupBottom.sjEN(other);
										if (border == null)
										{
											otherBottomLayer = layoutData.rjgw(other).JjgX();
										}
										else
										{
											otherBottom = border;
											otherBottomLayer = borderLayer.FjE7(otherBottom);
										}
									}
									else
									{
										otherTopLayer = layoutData.rjgw(otherTop).JjgX();
										otherBottomLayer = layoutData.rjgw(otherBottom).JjgX();
									}
									if (bottomLayer < otherTopLayer)
									{
										constraints.Tjr3(nodeMapper.sjEN(bottom), nodeMapper.sjEN(otherTop), 1);
									}
									else if (otherBottomLayer < topLayer)
									{
										constraints.Tjr3(nodeMapper.sjEN(otherBottom), nodeMapper.sjEN(top), 1);
									}
									else
									{
										if (topLayer < otherTopLayer)
										{
											constraints.Tjr3(nodeMapper.sjEN(top), nodeMapper.sjEN(otherTop), 0);
										}
										else if (topLayer > otherTopLayer)
										{
											constraints.Fjrm(nodeMapper.sjEN(top), nodeMapper.sjEN(otherTop), 0);
										}
										if (bottomLayer < otherBottomLayer)
										{
											constraints.Tjr3(nodeMapper.sjEN(bottom), nodeMapper.sjEN(otherBottom), 0);
										}
										else if (bottomLayer > otherBottomLayer)
										{
											constraints.Fjrm(nodeMapper.sjEN(bottom), nodeMapper.sjEN(otherBottom), 0);
										}
									}
								}
								handled.EjEg(edge, true);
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
			rAp6 top = graph.tjbA();
			graph.Mjem(top, 0.0, 0.0);
			rAp6 bottom = graph.tjbA();
			graph.Mjem(bottom, 0.0, 0.0);
			groupTop.Set(group, top);
			groupBottom.Set(group, bottom);
			dummies.Add(top);
			dummies.Add(bottom);
			int minLayer = int.MaxValue;
			int maxLayer = 0;
			gqJh cursor = grouping.aYUs(group).iqsw();
			while (cursor.vj5N())
			{
				rAp6 child = cursor.qjnJ;
				if (grouping.vYUD(child))
				{
					rAp6 childTop = (rAp6)groupTop.sjEN(child);
					constraints.Tjr3(nodeMapper.sjEN(top), nodeMapper.sjEN(childTop), 0);
					rAp6 childBottom = (rAp6)groupBottom.sjEN(child);
					constraints.Fjrm(nodeMapper.sjEN(bottom), nodeMapper.sjEN(childBottom), 0);
					minLayer = Math.Min(minLayer, borderLayer.FjE7(childTop));
					maxLayer = Math.Max(maxLayer, borderLayer.FjE7(childBottom));
				}
				else
				{
					constraints.Tjr3(nodeMapper.sjEN(top), nodeMapper.sjEN(child), 0);
					constraints.Fjrm(nodeMapper.sjEN(bottom), nodeMapper.sjEN(child), 0);
					minLayer = Math.Min(minLayer, layoutData.rjgw(child).JjgX());
					maxLayer = Math.Max(maxLayer, layoutData.rjgw(child).JjgX());
				}
				cursor.fj57();
			}
			constraints.ijrO(nodeMapper.sjEN(top), nodeMapper.sjEN(bottom), 0, graph.E * 1000);
			borderLayer.JjEd(top, minLayer);
			borderLayer.JjEd(bottom, maxLayer);
		}

		private void AddKeptLayerConstraints(WqA9.JqAW constraints, klQi grouping, rAp6 group)
		{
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
						constraints.Qjr9(nodeMapper.sjEN(representative), nodeMapper.sjEN(node));
					}
				}
				cursor.fj57();
			}
			if (firstInLayer.Count > 0)
			{
				System.Collections.Generic.ICollection<object> values = firstInLayer.Values;
				rAp6[] representatives = (rAp6[])mqf8.a(values, new rAp6[values.Count]);
				Mqfm.a((Array)representatives, new LayerComparer(this));
				for (int i = 1; i < representatives.Length; i++)
				{
					constraints.ijrO(nodeMapper.sjEN(representatives[i - 1]), nodeMapper.sjEN(representatives[i]), 1, Math.Min(1000 * graph.E, 2147483646));
				}
			}
		}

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
					childTop = (rAp6)groupTop.sjEN(child);
					childBottom = (rAp6)groupBottom.sjEN(child);
					if (childTop == null)
					{
						cursor.fj57();
						continue;
					}
					childTopLayer = borderLayer.FjE7(childTop);
					childBottomLayer = borderLayer.FjE7(childBottom);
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
			if (group != null && topNode != null)
			{
				groupTop.Set(group, topNode);
				groupBottom.Set(group, bottomNode);
				borderLayer.JjEd(topNode, topLayer);
				borderLayer.JjEd(bottomNode, bottomLayer);
			}
		}

		private int[] GetLayerRange(rAp6 node, klQi grouping)
		{
			if (node == null)
			{
				return null;
			}
			if (grouping != null && grouping.vYUD(node))
			{
				object top = groupTop.sjEN(node);
				object bottom = groupBottom.sjEN(node);
				if (top == null || bottom == null)
				{
					return null;
				}
				return new int[2]
				{
					borderLayer.FjE7(top),
					borderLayer.FjE7(bottom)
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
			IAMR cellProvider = graph.ijb7(TlzK.slza);
			for (int i = 0; i < nodes.Length; i++)
			{
				rAp6 node = nodes[i];
				if ((ihHA)cellProvider.sjEN(node) == null)
				{
					continue;
				}
				Fq1H span = Fq1H.a(node, graph);
				if (span.b() > 0)
				{
					object upper = grouping.vYUD(node) ? groupTop.sjEN(node) : node;
					constraints.Fjrm(upper, separators[span.b() - 1], 1);
				}
				if (span.a() < rowCount - 1)
				{
					object lower = grouping.vYUD(node) ? groupBottom.sjEN(node) : node;
					constraints.Tjr3(lower, separators[span.a()], 1);
				}
			}
			grouping.TjeK();
			return separators;
		}

		private void AddSequenceConstraints(WqA9.JqAW constraints)
		{
			IAMR constraintHolder = graph.ijb7(wqu7.Uquk);
			if (constraintHolder == null)
			{
				return;
			}
			IAMR constraintProvider = (IAMR)constraintHolder.sjEN(graph);
			if (constraintProvider == null)
			{
				return;
			}
			IAMR idProvider = graph.ijb7(ElHJ.FlHK);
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
					object id = idProvider.sjEN(node) != null ? idProvider.sjEN(node) : node;
					nodesById[id] = node;
					cursor.fj57();
				}
			}
			klQi grouping = new klQi(graph);
			gqJh nodeCursor = graph.Vjbm();
			while (nodeCursor.vj5N())
			{
				rAp6 node = nodeCursor.qjnJ;
				object nodeId = (idProvider != null && idProvider.sjEN(node) != null) ? idProvider.sjEN(node) : node;
				qqOh nodeConstraints = (qqOh)constraintProvider.sjEN(nodeId);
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
								rAp6 reference = (rAp6)nodesById[referenceId];
								int[] referenceRange = GetLayerRange(reference, grouping);
								sbyte type = constraint.b();
								switch (type)
								{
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
								case -1:
									if (referenceRange == null)
									{
										break;
									}
									if (grouping.vYUD(node) && grouping.vYUD(reference))
									{
										int nodeBottomLayer = range[1];
										int referenceTopLayer = referenceRange[0];
										rAp6 nodeBottom = (rAp6)groupBottom.sjEN(node);
										rAp6 referenceTop = (rAp6)groupTop.sjEN(reference);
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
										rAp6 nodeBottom = (rAp6)groupBottom.sjEN(node);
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
										rAp6 referenceTop = (rAp6)groupTop.sjEN(reference);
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
								case 1:
									if (referenceRange == null)
									{
										break;
									}
									if (grouping.vYUD(node) && grouping.vYUD(reference))
									{
										int nodeTopLayer = range[0];
										int referenceBottomLayer = referenceRange[1];
										rAp6 nodeTop = (rAp6)groupTop.sjEN(node);
										rAp6 referenceBottom = (rAp6)groupBottom.sjEN(reference);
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
										rAp6 nodeTop = (rAp6)groupTop.sjEN(node);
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
										rAp6 referenceBottom = (rAp6)groupBottom.sjEN(reference);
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

		private void ConstrainOverlappingGroups(rAp6 group, int[] range, rAp6 otherGroup, int[] otherRange, WqA9.JqAW constraints)
		{
			int topLayer = range[0];
			int bottomLayer = range[1];
			int otherTopLayer = otherRange[0];
			int otherBottomLayer = otherRange[1];
			if (topLayer <= otherBottomLayer && bottomLayer >= otherTopLayer)
			{
				rAp6 top = (rAp6)groupTop.sjEN(group);
				rAp6 otherTop = (rAp6)groupTop.sjEN(otherGroup);
				rAp6 bottom = (rAp6)groupBottom.sjEN(group);
				rAp6 otherBottom = (rAp6)groupBottom.sjEN(otherGroup);
				constraints.Fjrm(otherBottom, top, 0);
				constraints.Tjr3(otherTop, bottom, 0);
			}
		}

		private void ConstrainNodeInGroup(rAp6 group, int[] range, rAp6 node, int layer, WqA9.JqAW constraints)
		{
			if (layer >= range[0] && layer <= range[1])
			{
				constraints.Tjr3(node, groupBottom.sjEN(group), 0);
				constraints.Fjrm(node, groupTop.sjEN(group), 0);
			}
		}

		private void ConstrainAgainstSiblings(rAp6 node, int[] range, sbyte type, WqA9.JqAW constraints, klQi grouping, IAMR constraintProvider, IAMR idProvider)
		{
			bool towardsBottom = type == 2;
			rAp6 anchor = node;
			if (grouping.vYUD(node))
			{
				anchor = towardsBottom ? ((rAp6)groupBottom.sjEN(node)) : ((rAp6)groupTop.sjEN(node));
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
							siblingBorder = towardsBottom ? ((rAp6)groupTop.sjEN(sibling)) : ((rAp6)groupBottom.sjEN(sibling));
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

		private bool HasConstraintOfType(rAp6 node, IAMR idProvider, IAMR constraintProvider, sbyte type)
		{
			object id = (idProvider != null && idProvider.sjEN(node) != null) ? idProvider.sjEN(node) : node;
			qqOh nodeConstraints = (qqOh)constraintProvider.sjEN(id);
			if (nodeConstraints == null)
			{
				return false;
			}
			for (uV1w cell = nodeConstraints.b(); cell.fh(); cell = cell.b())
			{
				if (((kq0M)cell.qjo3()).b() == type)
				{
					return true;
				}
			}
			return false;
		}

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
					object from = nodeMapper.sjEN(source);
					object to = nodeMapper.sjEN(target);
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

		private bool KeepsLayers(rAp6 group, zaldaNia.Algorithms.Graph layoutGraph, klQi grouping)
		{
			if (keepLayersProvider != null)
			{
				if (group != null)
				{
					if (!keepLayersProvider.VjEc(group))
					{
						return KeepsLayers(grouping.MYUt(group), layoutGraph, grouping);
					}
					return true;
				}
				return keepLayersProvider.VjEc(layoutGraph);
			}
			return false;
		}
	}
}
