/*
 * Layers a graph with several components by layering each one alone and packing the results side
 * by side into shared layers. qjrj splits nodes by the ids from AhRC.qhRt, runs the single
 * component layerer per component, orders components by SquaredSize, and lets ComponentComposer
 * try vertical offsets, keeping the one whose bounds are nearest TargetAspectRatio. When HlLq
 * grouping support is active, GroupInfo then packs components whose nodes share a parent into that
 * group, and the resulting ids are compacted and written back. Sizes use a fixed 30.0 gap between
 * nodes and between layers.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace qAP9
{
	public class Jlt4 : UqAo
	{
		/// <summary>
		/// Set at the start of qjrj and read by GetInsets, GetWidth, GetHeight and
		/// ComponentComposer, so those need qjrj to have stored it first.
		/// </summary>
		private LqyC graph;
		private UqAo singleLayerer;
		/// <summary>
		/// Defaults to 1; IsCloserToTargetRatio compares against it by factor, not by difference.
		/// </summary>
		private double targetAspectRatio;
		/// <summary>
		/// When false, every node counts as 1 by 1, so packing weighs node counts instead of real
		/// sizes.
		/// </summary>
		private bool considerNodeSize;
		/// <summary>
		/// Zero insets returned for a null node or when no inset data is found.
		/// </summary>
		private static readonly Insets EmptyInsets;
		[NotNull]
		internal static readonly mhh5<wqYi> HlLq;

		public Jlt4([NotNull] UqAo singleComponentLayerer)
		{
			targetAspectRatio = 1;
			considerNodeSize = true;
			SingleComponentLayerer = singleComponentLayerer;
		}

		[NotNull]
		public virtual UqAo SingleComponentLayerer
		{
			get
			{
				return singleLayerer;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentException("Single component layerer must not be null!");
				}
				singleLayerer = value;
			}
		}

		public virtual bool ConsiderNodeSize
		{
			get
			{
				return considerNodeSize;
			}
			set
			{
				considerNodeSize = value;
			}
		}

		public virtual double TargetAspectRatio
		{
			get
			{
				return targetAspectRatio;
			}
			set
			{
				// Zero passes this check; only negative values are rejected.
				if (value < 0.0)
				{
					throw new System.ArgumentException("Negative aspect ration: " + value.ToString());
				}
				targetAspectRatio = value;
			}
		}

		/// <summary>
		/// True only when the HlLq provider exists, yields a non-null wqYi for the graph, and its
		/// t() returns true.
		/// </summary>
		private bool IsGroupingActive(LqyC graph)
		{
			IDataProvider provider = graph.ijb7(HlLq);
			if (provider != null)
			{
				wqYi support = (wqYi)provider.Get(graph);
				if (support != null)
				{
					return support.t();
				}
			}
			return false;
		}

		public virtual void qjrj([NotNull] LqyC graph, [NotNull] TVhJ layers, [NotNull] pVhg ldp)
		{
			this.graph = graph;
			bool grouped = IsGroupingActive(graph);
			UqAo layerer = SingleComponentLayerer;
			NqCc componentIds = graph.IjbT();
			// Component ids double as indices into the components array, so they must run from 0
			// to componentCount - 1.
			int componentCount = AhRC.qhRt(graph, componentIds);
			// With exactly one component the layerer works on the whole graph and all packing is
			// skipped.
			if (componentCount != 1)
			{
				Component[] components = new Component[componentCount];
				gqJh nodes = graph.Vjbm();
				while (nodes.vj5N())
				{
					rAp6 node = nodes.qjnJ;
					int id = componentIds.GetInt(node);
					// The first node seen with an id creates its Component; later nodes with that
					// id are appended to it.
					if (components[id] != null)
					{
						components[id].AddNode(node);
					}
					else
					{
						components[id] = new Component(this, node, id);
					}
					nodes.fj57();
				}
				GhOA hider = new GhOA(graph, componentIds);
				// Each component gets its own layer list from layers.DjgZ(), with hider.OY6v
				// called for its id just before layering; hider.xY6i runs once after the loop.
				for (int j = 0; j < componentCount; j++)
				{
					Component component = components[j];
					hider.OY6v(component.Id);
					component.Layers = layers.DjgZ();
					layerer.qjrj(graph, component.Layers, ldp);
				}
				hider.xY6i();
				// Sorted before composing, since the order of Add calls decides where each
				// component lands.
				Mqfm.a(components, new ComponentSizeComparer(this));

				ComponentComposer composer = new ComponentComposer(this);
				// Without grouping the composer fills the caller's layers directly; with grouping
				// it fills a separate list and the caller's layers are rebuilt from layer ids
				// further down.
				TVhJ composedLayers = layers;
				if (grouped)
				{
					composedLayers = layers.DjgZ();
				}
				for (int j = 0; j < componentCount; j++)
				{
					composer.Add(components[j], composedLayers);
				}
				if (grouped)
				{
					// Records each node's layer index in the composed result as the starting point
					// for group arrangement.
					NqCc layerIds = uhOT.chOk();
					for (int y = 0; y < composedLayers.Size(); y++)
					{
						gqJh layerNodes = composedLayers.Hjgy(y).fj5h.iqsw();
						while (layerNodes.vj5N())
						{
							layerIds.SetInt(layerNodes.qjnJ, y);
							layerNodes.fj57();
						}
					}

					// Snapshot of all nodes, taken before groupingSupport.d(); groupingSupport.c()
					// is called at the very end to pair with it.
					Cqsf allNodes = new Cqsf(graph.Vjbm());
					wqYi groupingSupport = (wqYi)graph.ijb7(HlLq).Get(graph);
					groupingSupport.d();
					klQi hierarchy = new klQi(graph);
					Cqsf groupNodes = GetGroupNodes(hierarchy);
					NqCc groupInfos = uhOT.chOk();
					gqJh groupCursor = groupNodes.iqsw();
					while (groupCursor.vj5N())
					{
						rAp6 group = groupCursor.qjnJ;
						groupInfos.Set(group, new GroupInfo(this, group, hierarchy));
						groupCursor.fj57();
					}
					GroupInfo rootInfo = new GroupInfo(this, hierarchy.kYUL, hierarchy);
					AssignComponents(components, hierarchy, rootInfo, groupInfos);
					// UpdateLayerRange reads child groups' finished ranges, so this relies on
					// groupNodes listing inner groups before their parents; the root is arranged
					// last for the same reason.
					gqJh arrangeCursor = groupNodes.iqsw();
					while (arrangeCursor.vj5N())
					{
						rAp6 group = arrangeCursor.qjnJ;
						((GroupInfo)groupInfos.Get(group)).Arrange(layerIds, groupInfos);
						arrangeCursor.fj57();
					}
					rootInfo.Arrange(layerIds, groupInfos);

					// Sorting by layer id and renumbering closes the gaps left by arrangement: ids
					// 0, 0, 3, 5 become 0, 0, 1, 2.
					allNodes.iqOg(new LayerIndexComparer(layerIds));
					int layerIndex = 0;
					int lastLayer = layerIds.GetInt(allNodes.CqsZ());
					gqJh sortedCursor = allNodes.iqsw();
					while (sortedCursor.vj5N())
					{
						rAp6 node = sortedCursor.qjnJ;
						int layer = layerIds.GetInt(node);
						if (layer != lastLayer)
						{
							layerIndex++;
							lastLayer = layer;
						}
						layerIds.SetInt(node, layerIndex);
						sortedCursor.fj57();
					}
					// Rebuilds layers 0 through layerIndex, reusing the type of the composed layer
					// at the same index when one exists and the default type otherwise.
					for (int i = 0; i <= layerIndex; i++)
					{
						olD3 layerType = i < composedLayers.Size() ? composedLayers.Hjgy(i).Wjg7 : default(olD3);
						layers.HjgS(layerType, i);
					}
					gqJh placeCursor = allNodes.iqsw();
					while (placeCursor.vj5N())
					{
						rAp6 node = placeCursor.qjnJ;
						int layer = layerIds.GetInt(node);
						layers.Hjgy(layer).Add(node);
						placeCursor.fj57();
					}
					hierarchy.TjeK();
					groupingSupport.c();
				}
			}
			else
			{
				layerer.qjrj(graph, layers, ldp);
			}
			// Component ids are handed back to the graph in both branches.
			graph.Djb6(componentIds);
		}

		/// <summary>
		/// Reads insets for a group node from the LlQv.TlQ2 provider; a null node, a missing
		/// provider or a null result from gqw7.a all give zero insets.
		/// </summary>
		internal Insets GetInsets(rAp6 node)
		{
			if (node == null)
			{
				return EmptyInsets;
			}
			Insets result = null;
			IDataProvider provider = graph.ijb7(LlQv.TlQ2);
			if (provider != null)
			{
				result = gqw7.a(provider.Get(node));
			}
			if (result == null)
			{
				result = EmptyInsets;
			}
			return result;
		}

		/// <summary>
		/// Collects every group node under the hierarchy root, in the order left by LqOx on the
		/// descendant list; Arrange depends on that order.
		/// </summary>
		private Cqsf GetGroupNodes(klQi hierarchy)
		{
			Cqsf result = new Cqsf();
			Cqsf descendants = hierarchy.wYUa(hierarchy.kYUL);
			descendants.LqOx();
			gqJh cursor = descendants.iqsw();
			while (cursor.vj5N())
			{
				rAp6 node = cursor.qjnJ;
				if (hierarchy.gYU8(node))
				{
					result.Add(node);
				}
				cursor.fj57();
			}
			return result;
		}

		/// <summary>
		/// A component goes to a group only when all its nodes have the same parent; with the root
		/// as parent it goes to rootInfo, and with mixed parents it stays where the composer put
		/// it.
		/// </summary>
		private void AssignComponents(Component[] components, klQi hierarchy, GroupInfo rootInfo, NqCc groupInfos)
		{
			for (int i = 0; i < components.Length; i++)
			{
				Component component = components[i];
				Cqsf nodes = component.Nodes;
				rAp6 parent = hierarchy.MYUt(nodes.CqsZ());
				bool sameParent = true;
				gqJh cursor = nodes.iqsw();
				while (cursor.vj5N())
				{
					rAp6 otherParent = hierarchy.MYUt(cursor.qjnJ);
					// A null first parent matches only nodes whose parent is also null.
					if (parent != null)
					{
						if (!parent.Equals(otherParent))
						{
							sameParent = false;
							break;
						}
					}
					else if (otherParent != null)
					{
						sameParent = false;
						break;
					}
					cursor.fj57();
				}
				if (sameParent)
				{
					if (!object.ReferenceEquals(parent, hierarchy.kYUL))
					{
						((GroupInfo)groupInfos.Get(parent)).AddComponent(component);
					}
					else
					{
						rootInfo.AddComponent(component);
					}
				}
			}
		}

		internal double GetWidth(rAp6 node)
		{
			if (!considerNodeSize)
			{
				return 1.0;
			}
			return graph.rjam(node);
		}

		internal double GetHeight(rAp6 node)
		{
			if (!considerNodeSize)
			{
				return 1.0;
			}
			return graph.Cjap(node);
		}

		/// <summary>
		/// Measures distance from the target as a factor of at least 1: with target 1, ratio 2
		/// gives 2 and ratio 0.25 gives 4, so 2 counts as closer.
		/// </summary>
		internal bool IsCloserToTargetRatio(double ratio, double otherRatio)
		{
			double deviation = ratio > targetAspectRatio ? (ratio / targetAspectRatio) : (targetAspectRatio / ratio);
			double otherDeviation = otherRatio > targetAspectRatio ? (otherRatio / targetAspectRatio) : (targetAspectRatio / otherRatio);
			return deviation < otherDeviation;
		}

		static Jlt4()
		{
			EmptyInsets = new Insets(0, 0, 0, 0);
			HlLq = new mhh5<wqYi>(typeof(Jlt4), "AspectRatioComponentLayerer", "GroupingSupportDpKey");
		}

		/// <summary>
		/// Orders nodes by their current layer id through aA0I.a.
		/// </summary>
		private sealed class LayerIndexComparer : IComparer<object>
		{
			private readonly NqCc layerIds;

			public LayerIndexComparer(NqCc layerIds)
			{
				this.layerIds = layerIds;
			}

			public int Compare(object x, object y)
			{
				return aA0I.a(layerIds.GetInt(x), layerIds.GetInt(y));
			}
		}

		/// <summary>
		/// Packs the components assigned to one group into the layer span already used by the
		/// group's other children and tracks the group's bounds; Arrange is the entry point.
		/// </summary>
		private class GroupInfo
		{
			/// <summary>
			/// One row per layer, counted from minLayer: [0] is the tallest height, [1] the total
			/// width including gaps.
			/// </summary>
			private double[][] layerDimensions;
			private int minLayer;
			private int maxLayer;
			private rAp6 groupNode;
			private double height;
			private double width;
			private qqOh components;
			private klQi hierarchy;
			private int descendantCount;
			private readonly Jlt4 owner;

			public GroupInfo(Jlt4 owner, rAp6 groupNode, klQi hierarchy)
			{
				this.owner = owner;
				this.groupNode = groupNode;
				this.hierarchy = hierarchy;
				descendantCount = hierarchy.wYUa(groupNode).Count;
				components = new qqOh();
			}

			public virtual void AddComponent(Component component)
			{
				components.Add(component);
			}

			/// <summary>
			/// Spans the layer ids of plain children and the ranges of child groups: children at 2
			/// and 4 plus a child group over 3 to 6 give 2 to 6. With no children the group node's
			/// own layer is used.
			/// </summary>
			private void UpdateLayerRange(NqCc layerIds, NqCc groupInfos)
			{
				minLayer = int.MaxValue;
				maxLayer = 0;
				gqJh children = hierarchy.aYUs(groupNode).iqsw();
				while (children.vj5N())
				{
					rAp6 child = children.qjnJ;
					if (!hierarchy.gYU8(child))
					{
						int layer = layerIds.GetInt(child);
						minLayer = System.Math.Min(minLayer, layer);
						maxLayer = System.Math.Max(maxLayer, layer);
					}
					else
					{
						GroupInfo childInfo = (GroupInfo)groupInfos.Get(child);
						minLayer = System.Math.Min(minLayer, childInfo.minLayer);
						maxLayer = System.Math.Max(maxLayer, childInfo.maxLayer);
					}
					children.fj57();
				}
				if (minLayer == int.MaxValue)
				{
					minLayer = layerIds.GetInt(groupNode);
					maxLayer = minLayer;
				}
			}

			private void ComputeLayerDimensions(NqCc layerIds, NqCc componentNodes, NqCc groupInfos)
			{
				// Rows are sized by graph.yAmf() + 1, so placement can extend past the current
				// range.
				int size = owner.graph.yAmf() + 1;
				layerDimensions = (double[][])gqw7.a(typeof(double), size, 2);
				gqJh children = hierarchy.aYUs(groupNode).iqsw();
				while (children.vj5N())
				{
					rAp6 child = children.qjnJ;
					// Nodes of assigned components are skipped here; Arrange places them
					// afterwards.
					if (!componentNodes.GetBool(child))
					{
						if (hierarchy.gYU8(child))
						{
							GroupInfo childInfo = (GroupInfo)groupInfos.Get(child);
							// A child group's rows start at its own minLayer, so they are shifted
							// into this group's numbering, and the child's whole width is added to
							// every row it spans.
							int shift = childInfo.minLayer - minLayer;
							for (int i = 0; i < childInfo.maxLayer + 1 - childInfo.minLayer; i++)
							{
								int index = i + shift;
								layerDimensions[index][0] = System.Math.Max(layerDimensions[index][0], childInfo.layerDimensions[i][0]);
								layerDimensions[index][1] += childInfo.width + ((layerDimensions[index][1] == 0.0) ? 0.0 : 30.0);
							}
						}
						else
						{
							int index = layerIds.GetInt(child) - minLayer;
							layerDimensions[index][0] = System.Math.Max(layerDimensions[index][0], owner.GetHeight(child));
							layerDimensions[index][1] += owner.GetWidth(child) + ((layerDimensions[index][1] == 0.0) ? 0.0 : 30.0);
						}
					}
					children.fj57();
				}
				// Width is the widest row; height sums the row heights with a 30.0 gap between
				// rows.
				for (int q = 0; q < maxLayer + 1 - minLayer; q++)
				{
					width = System.Math.Max(width, layerDimensions[q][1]);
					height += layerDimensions[q][0] + ((q == 0) ? 0.0 : 30.0);
				}
			}

			private void MarkComponentNodes(NqCc componentNodes)
			{
				WVYw cursor = components.Cursor();
				while (cursor.vj5N())
				{
					gqJh nodes = ((Component)cursor.sj55).Nodes.iqsw();
					while (nodes.vj5N())
					{
						rAp6 node = nodes.qjnJ;
						componentNodes.SetBool(node, true);
						nodes.fj57();
					}
					cursor.fj57();
				}
			}

			/// <summary>
			/// Marks component nodes, measures the rest of the group, then places each component;
			/// insets are added last, to the totals and to the first and last rows.
			/// </summary>
			public virtual void Arrange(NqCc layerIds, NqCc groupInfos)
			{
				NqCc componentNodes = uhOT.chOk();
				MarkComponentNodes(componentNodes);
				UpdateLayerRange(layerIds, groupInfos);
				ComputeLayerDimensions(layerIds, componentNodes, groupInfos);
				if (!components.kqOp())
				{
					WVYw cursor = components.Cursor();
					while (cursor.vj5N())
					{
						Component component = (Component)cursor.sj55;
						int bestOffset = 0;
						double bestRatio = 0.0;
						// Offsets run from 0 to one past the last row, so a component may also
						// start below the current span.
						int offsetCount = maxLayer + 2 - minLayer;
						for (int offset = 0; offset < offsetCount; offset++)
						{
							Bhm5 size = Evaluate(component, offset);
							if (size == null)
							{
								break;
							}
							// The first offset that fits inside the current bounds wins at once,
							// as it leaves the group size unchanged.
							if (size.EhmX <= width && size.rhmJ <= height)
							{
								bestOffset = offset;
								break;
							}
							double ratio = size.EhmX / size.rhmJ;
							// At offset 0 the ratio is taken unconditionally, so the initial
							// bestRatio of 0 is never compared.
							if (offset == 0 || owner.IsCloserToTargetRatio(ratio, bestRatio))
							{
								bestOffset = offset;
								bestRatio = ratio;
							}
						}
						Place(component, bestOffset, layerIds);
						cursor.fj57();
					}
					// Placement may push nodes to new layers, so the range is recomputed from the
					// updated ids.
					UpdateLayerRange(layerIds, groupInfos);
				}
				Insets insets = owner.GetInsets(groupNode);
				width += insets.Left + insets.Right;
				height += insets.Top + insets.Bottom;
				layerDimensions[0][0] += insets.Top;
				layerDimensions[maxLayer - minLayer][0] += insets.Bottom;
			}

			/// <summary>
			/// Commits what Evaluate measured: merges the component's rows into this group's rows,
			/// grows maxLayer for rows past the end, and sets each node's layer id to minLayer +
			/// offset + its layer within the component.
			/// </summary>
			private void Place(Component component, int offset, NqCc layerIds)
			{
				int lastIndex = maxLayer - minLayer;
				double[][] dimensions = component.GetLayerDimensions();
				for (int i = 0; i < dimensions.Length; i++)
				{
					int index = i + offset;
					layerDimensions[index][1] += dimensions[i][1] + ((layerDimensions[index][1] == 0.0) ? 0.0 : 30.0);
					width = System.Math.Max(width, layerDimensions[index][1]);
					double growth = dimensions[i][0] - layerDimensions[index][0];
					if (growth > 0.0)
					{
						height += growth;
						layerDimensions[index][0] += growth;
					}
					if (index > lastIndex)
					{
						height += 30.0;
						maxLayer++;
						lastIndex++;
					}
				}
				TVhJ componentLayers = component.Layers;
				for (int j = 0; j < componentLayers.Size(); j++)
				{
					gqJh nodes = componentLayers.Hjgy(j).fj5h.iqsw();
					while (nodes.vj5N())
					{
						layerIds.SetInt(nodes.qjnJ, minLayer + offset + j);
						nodes.fj57();
					}
				}
			}

			/// <summary>
			/// Same arithmetic as Place without changing any state; returns null when the component
			/// would run past the row array.
			/// </summary>
			private Bhm5 Evaluate(Component component, int offset)
			{
				int lastIndex = maxLayer - minLayer;
				double newHeight = height;
				double newWidth = width;
				double[][] dimensions = component.GetLayerDimensions();
				for (int i = 0; i < dimensions.Length; i++)
				{
					int index = i + offset;
					if (index >= layerDimensions.Length)
					{
						return null;
					}
					double layerWidth = layerDimensions[index][1] + dimensions[i][1] + ((layerDimensions[index][1] == 0.0) ? 0.0 : 30.0);
					newWidth = System.Math.Max(newWidth, layerWidth);
					double growth = dimensions[i][0] - layerDimensions[index][0];
					if (growth > 0.0)
					{
						newHeight += growth;
					}
					if (index > lastIndex)
					{
						newHeight += 30.0;
						lastIndex++;
					}
				}
				return new Bhm5(newWidth, newHeight);
			}
		}

		/// <summary>
		/// Nodes of one component plus the layers produced for it alone; row measurements are
		/// cached until Layers is set again.
		/// </summary>
		private class Component
		{
			private Cqsf nodes;
			private object id;
			private TVhJ layers;
			private double[][] layerDimensions = null;
			private bool dirty = true;
			private readonly Jlt4 owner;

			public Component(Jlt4 owner, rAp6 node, int id)
			{
				this.owner = owner;
				nodes = new Cqsf(node);
				this.id = id;
			}

			public virtual object Id
			{
				get
				{
					return id;
				}
			}

			public virtual TVhJ Layers
			{
				get
				{
					return layers;
				}
				set
				{
					layers = value;
					dirty = true;
				}
			}

			public virtual Cqsf Nodes
			{
				get
				{
					return nodes;
				}
			}

			public virtual void AddNode(rAp6 node)
			{
				nodes.Add(node);
			}

			/// <summary>
			/// Total height with gaps squared plus widest row squared: rows with heights 10 and 20
			/// and widths 60 and 40 give 60 squared plus 60 squared, 7200.
			/// </summary>
			public virtual double SquaredSize
			{
				get
				{
					double totalHeight = 0.0;
					double maxWidth = 0.0;
					GetLayerDimensions();
					if (layerDimensions != null)
					{
						for (int i = 0; i < layers.Size(); i++)
						{
							if (i > 0)
							{
								totalHeight += 30.0;
							}
							totalHeight += layerDimensions[i][0];
							maxWidth = System.Math.Max(maxWidth, layerDimensions[i][1]);
						}
					}
					return totalHeight * totalHeight + maxWidth * maxWidth;
				}
			}

			/// <summary>
			/// Returns null until Layers is set. Each row holds the tallest node and the summed
			/// widths plus 30.0 per gap: widths 10 and 20 give 60.
			/// </summary>
			public virtual double[][] GetLayerDimensions()
			{
				if (layers == null)
				{
					return null;
				}
				if (dirty)
				{
					layerDimensions = (double[][])gqw7.a(typeof(double), layers.Size(), 2);
					for (int i = 0; i < layers.Size(); i++)
					{
						UVhs layer = layers.Hjgy(i);
						double maxHeight = 0.0;
						double totalWidth = 0.0;
						gqJh cursor = layer.fj5h.iqsw();
						while (cursor.vj5N())
						{
							rAp6 node = cursor.qjnJ;
							maxHeight = System.Math.Max(maxHeight, owner.GetHeight(node));
							totalWidth += owner.GetWidth(node);
							cursor.fj57();
						}
						layerDimensions[i][0] = maxHeight;
						layerDimensions[i][1] = totalWidth + (double)(layer.fj5h.Count - 1) * 30.0;
					}
					dirty = false;
				}
				return layerDimensions;
			}
		}

		private class ComponentSizeComparer : IComparer<object>
		{
			private readonly Jlt4 owner;

			/// <summary>
			/// Passes y's size before x's, reversing the order aA0I.uA6H would give for x then y.
			/// </summary>
			public virtual int Compare(object x, object y)
			{
				Component first = (Component)x;
				return aA0I.uA6H(((Component)y).SquaredSize, first.SquaredSize);
			}

			internal ComponentSizeComparer(Jlt4 owner)
			{
				this.owner = owner;
			}
		}

		/// <summary>
		/// Packs components one at a time into a shared layer list, tracking per-layer widths and
		/// heights and the overall bounds.
		/// </summary>
		private class ComponentComposer
		{
			private double[] layerWidths;
			private double[] layerHeights;
			private double height;
			private double width;
			private int layerCount;
			private readonly Jlt4 owner;

			public ComponentComposer(Jlt4 owner)
			{
				this.owner = owner;
				// Per-layer arrays are sized by graph.yAmf(), so layer indices must stay below
				// that count.
				layerWidths = new double[owner.graph.yAmf()];
				layerHeights = new double[owner.graph.yAmf()];
			}

			public virtual Bhm5 Bounds
			{
				get
				{
					return new Bhm5(width, height);
				}
			}

			public virtual void Add(Component component, TVhJ target)
			{
				TVhJ componentLayers = component.Layers;
				// Components with no layers add nothing; the first component into an empty target
				// goes at offset 0 without measuring.
				if (componentLayers.Size() == 0)
				{
					return;
				}
				if (target.Size() == 0)
				{
					Place(componentLayers, target, 0);
					return;
				}
				double[][] dimensions = component.GetLayerDimensions();
				double bestRatio = 0.0;
				int bestOffset = 0;
				// Offsets run through target.Size(), so the component may also start just below
				// the existing layers.
				for (int offset = 0; offset <= target.Size(); offset++)
				{
					Bhm5 size = Evaluate(dimensions, target, offset);
					// An offset that leaves the bounds unchanged is taken at once.
					if (size.EhmX == width && size.rhmJ == height)
					{
						bestOffset = offset;
						break;
					}
					double ratio = size.EhmX / size.rhmJ;
					if (offset == 0 || owner.IsCloserToTargetRatio(ratio, bestRatio))
					{
						bestOffset = offset;
						bestRatio = ratio;
					}
				}
				Place(componentLayers, target, bestOffset);
			}

			private Bhm5 Evaluate(double[][] dimensions, TVhJ target, int offset)
			{
				double newHeight = height;
				double newWidth = width;
				int targetSize = target.Size();
				for (int i = 0; i < dimensions.Length; i++)
				{
					int index = i + offset;
					// Layers beyond the target's end count as new, each after the first adding a
					// 30.0 gap.
					while (targetSize <= index)
					{
						if (targetSize > 0)
						{
							newHeight += 30.0;
						}
						targetSize++;
					}
					// The 30.0 gap is added only when the slot already has a nonzero width or
					// height.
					double layerWidth = layerWidths[index] + dimensions[i][1] + ((layerHeights[index] == 0.0 && layerWidths[index] == 0.0) ? 0.0 : 30.0);
					newWidth = System.Math.Max(newWidth, layerWidth);
					double growth = dimensions[i][0] - layerHeights[index];
					if (growth > 0.0)
					{
						newHeight += growth;
					}
				}
				return new Bhm5(newWidth, newHeight);
			}

			/// <summary>
			/// Appends each source layer's nodes to target layer i + offset, creating missing
			/// target layers with the source layer's type, and grows the tracked widths, heights
			/// and bounds to match.
			/// </summary>
			private void Place(TVhJ source, TVhJ target, int offset)
			{
				for (int i = 0; i < source.Size(); i++)
				{
					UVhs layer = source.Hjgy(i);
					int index = i + offset;
					while (target.Size() <= index)
					{
						target.HjgS(layer.Wjg7, target.Size());
						if (layerCount > 0)
						{
							height += 30.0;
						}
						layerCount++;
					}
					UVhs targetLayer = target.Hjgy(index);
					double maxHeight = 0.0;
					gqJh cursor = layer.fj5h.iqsw();
					while (cursor.vj5N())
					{
						rAp6 node = cursor.qjnJ;
						maxHeight = System.Math.Max(maxHeight, owner.GetHeight(node));
						if (!targetLayer.fj5h.kqOp())
						{
							layerWidths[index] += 30.0;
						}
						layerWidths[index] += owner.GetWidth(node);
						targetLayer.Add(node);
						cursor.fj57();
					}
					double growth = maxHeight - layerHeights[index];
					if (growth > 0.0)
					{
						layerHeights[index] += growth;
						height += growth;
					}
					width = System.Math.Max(width, layerWidths[index]);
				}
			}
		}
	}
}
