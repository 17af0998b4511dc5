/*
 * Assigns layers to a graph by layering each connected component on its own with a wrapped
 * layerer, then merging the per-component layer lists so the estimated drawing extent comes as
 * close as possible to a desired width-to-height ratio. AssignLayers labels components, hides all
 * but one component at a time while the wrapped layerer runs, sorts the components by a size cost,
 * and lets LayerSizeTracker stack them into shared layers at the offset with the best ratio. When
 * grouping support is active, GroupBoundsCalculator2 instances re-place the components inside
 * their parent groups, innermost first, and the resulting layer ids are compacted and written back
 * into the caller's layer list.
 */
using System;
using System.Collections;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// This class aims at layering a graph such that its extent
	/// matches a given aspect ratio as closely as possible, given the
	/// single component layerer to use.
	/// </summary>
	/// <remarks>
	/// The graph is divided up in a set of connected components, each of which
	/// is layered by the single component layerer before the components are combined.
	/// </remarks>
	public class AspectRatioComponentLayerer : IIncrementalLayerer
	{
		/// <summary>
		/// Column indexes into the two-element rows of every size table used here: height first,
		/// width second.
		/// </summary>
		private const int HeightIndex = 0;
		private const int WidthIndex = 1;
		/// <summary>
		/// Spacing constants only feed the size estimates; no coordinates are assigned by this
		/// class.
		/// </summary>
		private const double LayerDistance = 30d;
		private const double NodeDistance = 30d;

		private static readonly Insets ZeroInsets = new Insets(0d, 0d, 0d, 0d);

		/// <summary>
		/// Set at the start of AssignLayers and read by the node size and inset helpers, so those
		/// helpers are only meaningful during an AssignLayers call.
		/// </summary>
		private LayoutGraph graph;
		private IIncrementalLayerer singleComponentLayerer;
		private double desiredAspectRatio = 1d;
		private bool considerNodeSize = true;

		/// <summary>
		/// Sole constructor taking the <see cref="SingleComponentLayerer"/>.
		/// </summary>
		public AspectRatioComponentLayerer(IIncrementalLayerer singleComponentLayerer)
		{
			this.singleComponentLayerer = singleComponentLayerer;
		}

		/// <summary>
		/// Gets or sets the single component <see cref="IIncrementalLayerer"/>.
		/// </summary>
		public virtual IIncrementalLayerer SingleComponentLayerer
		{
			get { return this.singleComponentLayerer; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				this.singleComponentLayerer = value;
			}
		}

		/// <summary>
		/// Gets or sets whether node sizes are to be considered.
		/// </summary>
		/// <remarks>
		/// If enabled, space will be calculated per node / group according to the actual node sizes.
		/// </remarks>
		public virtual bool ConsiderNodeSize
		{
			get { return considerNodeSize; }
			set { considerNodeSize = value; }
		}

		/// <summary>
		/// Gets or sets the desired aspect ratio.
		/// </summary>
		/// <remarks>
		/// This is given in terms of the desired ratio between width and height of
		/// the resulting drawing. A drawing which results in drawing dimensions
		/// that match this ratio perfectly will have best quality.
		/// </remarks>
		public virtual double DesiredAspectRatio
		{
			get { return desiredAspectRatio; }
			set { desiredAspectRatio = value; }
		}

		/// <summary>
		/// Grouping counts as active only when the graph has a data provider under this key, it
		/// yields a GroupLayeringManager, and that manager reports Active; a missing provider or a
		/// null manager gives false.
		/// </summary>
		private bool IsGroupingActive(LayoutGraph graph)
		{
			IDataAccessor provider = graph.GetDataProvider("AspectRatioComponentLayerer.GROUPING_SUPPORT");
			if (provider == null)
			{
				return false;
			}
			GroupLayeringManager groupingSupport = (GroupLayeringManager) provider.Get(graph);
			if (groupingSupport == null)
			{
				return false;
			}
			return groupingSupport.Active;
		}

		/// <summary>
		/// Layers each connected component separately and combines the components
		/// so that the prescribed aspect ratio is kept.
		/// </summary>
		public virtual void AssignLayers(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp)
		{
			this.graph = graph;
			bool groupingActive = IsGroupingActive(graph);
			IIncrementalLayerer coreLayerer = SingleComponentLayerer;
			INodeMap componentIds = graph.CreateNodeMap();
			int componentCount = ConnectivityAlgorithms.LabelComponents(graph, componentIds);
			// A single component needs no merging, so the wrapped layerer fills the caller's list
			// directly and the component map is released at once.
			if (componentCount == 1)
			{
				coreLayerer.AssignLayers(graph, layers, ldp);
				graph.DisposeNodeMap(componentIds);
				return;
			}

			// Array slots are indexed by component id; the first node seen for an id creates its
			// chain and later nodes are appended to it.
			ComponentChain[] components = new ComponentChain[componentCount];
			//distribute nodes to components
			for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next())
			{
				Node v = nc.Node;
				int componentId = componentIds.GetInt(v);
				if (components[componentId] == null)
				{
					components[componentId] = new ComponentChain(this, v, componentId);
				}
				else
				{
					components[componentId].AddNode(v);
				}
			}

			//layer each component on its own
			PartitionedGraphRemover remover = new PartitionedGraphRemover(graph, componentIds);
			// Before each run the remover is told to keep only the current component's partition,
			// so the wrapped layerer sees just that component and writes into a fresh layer list
			// owned by the chain.
			for (int i = 0; i < componentCount; i++)
			{
				ComponentChain component = components[i];
				remover.RemoveNodesOutsidePartition(component.GetIndex());
				component.SetLayers(layers.CreateInstance());
				coreLayerer.AssignLayers(graph, component.GetLayers(), ldp);
			}
			// The remover was built on componentIds, so it is flushed before that map is disposed.
			remover.FlushPendingCells();
			graph.DisposeNodeMap(componentIds);

			//combine the components, largest first
			ArrayHelper.Sort(components, new ComponentCostComparer(this));
			// Components are merged in descending cost order (see ComponentCostComparer), so the
			// largest ones fix the shape that smaller ones are fitted into.
			LayerSizeTracker tracker = new LayerSizeTracker(this);
			// With grouping active the merge goes into a scratch list, because the caller's list
			// is only filled after the group pass has changed the layer ids.
			ILayerList targetLayers = groupingActive ? layers.CreateInstance() : layers;
			for (int i = 0; i < componentCount; i++)
			{
				tracker.Accumulate(components[i], targetLayers);
			}
			if (!groupingActive)
			{
				return;
			}

			//grouping case: place components inside their group nodes
			INodeMap layerIds = MapFactory.CreateHashedNodeMap();
			// Records each node's merged layer index; the group pass reads and overwrites these
			// ids rather than the layer lists.
			for (int i = 0; i < targetLayers.Size(); i++)
			{
				for (INodeCursor nc = targetLayers.GetRow(i).List.Nodes(); nc.Ok; nc.Next())
				{
					layerIds.SetInt(nc.Node, i);
				}
			}
			NodeList allNodes = new NodeList(graph.GetNodeCursor());
			GroupLayeringManager groupingSupport = (GroupLayeringManager) graph.GetDataProvider("AspectRatioComponentLayerer.GROUPING_SUPPORT").Get(graph);
			// Group layering is released before the GroupHierarchy is built and initialized again
			// only after the caller's layers have been filled at the end.
			groupingSupport.ReleaseGroupLayering();
			GroupHierarchy hierarchy = new GroupHierarchy(graph);
			NodeList groupNodes = GetGroupNodes(hierarchy);
			INodeMap groupInfos = MapFactory.CreateHashedNodeMap();
			// The calculator of a group reads minLayer, maxLayer, width and layerSizes of its
			// child groups, so groupNodes must be walked with inner groups before the groups that
			// contain them; the root goes last.
			for (INodeCursor nc = groupNodes.Nodes(); nc.Ok; nc.Next())
			{
				Node group = nc.Node;
				groupInfos.Set(group, new GroupBoundsCalculator2(this, group, hierarchy));
			}
			GroupBoundsCalculator2 rootInfo = new GroupBoundsCalculator2(this, hierarchy.Root, hierarchy);
			AssignComponentsToGroups(components, hierarchy, rootInfo, groupInfos);
			for (INodeCursor nc = groupNodes.Nodes(); nc.Ok; nc.Next())
			{
				Node group = nc.Node;
				GroupBoundsCalculator2 info = (GroupBoundsCalculator2) groupInfos.Get(group);
				info.CalculateGroupBounds(layerIds, groupInfos);
			}
			rootInfo.CalculateGroupBounds(layerIds, groupInfos);

			//normalize layer ids
			allNodes.Sort(new IntValueComparer(layerIds));
			// Compacts the sorted ids into consecutive layers without gaps, for example ids 0, 0,
			// 3, 5 become 0, 0, 1, 2.
			int lastLayer = 0;
			int lastId = layerIds.GetInt(allNodes.FirstNode());
			for (INodeCursor nc = allNodes.Nodes(); nc.Ok; nc.Next())
			{
				Node v = nc.Node;
				int id = layerIds.GetInt(v);
				if (id != lastId)
				{
					lastLayer++;
					lastId = id;
				}
				layerIds.SetInt(v, lastLayer);
			}
			for (int i = 0; i <= lastLayer; i++)
			{
				// Each new layer takes the type of the scratch layer with the same index, or
				// Normal when compaction produced more layers than the scratch list has.
				LayerItemType type = i < targetLayers.Size() ? targetLayers.GetRow(i).Type : LayerItemType.Normal;
				layers.Insert(type, i);
			}
			for (INodeCursor nc = allNodes.Nodes(); nc.Ok; nc.Next())
			{
				Node v = nc.Node;
				layers.GetRow(layerIds.GetInt(v)).Add(v);
			}
			hierarchy.Dispose();
			groupingSupport.InitializeGroupLayering();
		}

		/// <summary>
		/// A null node gets ZeroInsets without touching the data provider; a provider value that
		/// AsInsets turns into null also falls back to ZeroInsets.
		/// </summary>
		internal Insets GetNodeInsets(Node node)
		{
			if (node == null)
			{
				return ZeroInsets;
			}
			IDataAccessor provider = this.graph.GetDataProvider(GroupingKeys.GroupNodeInsetsDpKey);
			Insets insets = provider == null ? null : zaldaNia.jalsaTro.Util.MathUtils.AsInsets(provider.Get(node));
			if (insets != null)
			{
				return insets;
			}
			return ZeroInsets;
		}

		/// <summary>
		/// Collects only group nodes, in the reverse of the hierarchy's descendant order of the
		/// root, which is the order AssignLayers evaluates group bounds in.
		/// </summary>
		private NodeList GetGroupNodes(GroupHierarchy hierarchy)
		{
			NodeList result = new NodeList();
			NodeList descendants = hierarchy.GetDescendants(hierarchy.Root);
			descendants.Reverse();
			for (INodeCursor nc = descendants.Nodes(); nc.Ok; nc.Next())
			{
				Node v = nc.Node;
				if (hierarchy.IsGroupNode(v))
				{
					result.Add(v);
				}
			}
			return result;
		}

		/// <summary>
		/// A component is handed to the calculator of its parent only when every node of it has the
		/// same parent; a component spread over several parents is skipped and keeps the layer ids
		/// from the merge step.
		/// </summary>
		private void AssignComponentsToGroups(ComponentChain[] components, GroupHierarchy hierarchy, GroupBoundsCalculator2 rootInfo, INodeMap groupInfos)
		{
			for (int i = 0; i < components.Length; i++)
			{
				ComponentChain component = components[i];
				NodeList nodes = component.GetNodes();
				Node parent = hierarchy.GetParent(nodes.FirstNode());
				bool sameParent = true;
				for (INodeCursor nc = nodes.Nodes(); nc.Ok; nc.Next())
				{
					Node nodeParent = hierarchy.GetParent(nc.Node);
					if (parent == null ? nodeParent != null : !parent.Equals(nodeParent))
					{
						sameParent = false;
						break;
					}
				}
				if (!sameParent)
				{
					continue;
				}
				if (parent != hierarchy.Root)
				{
					GroupBoundsCalculator2 info = (GroupBoundsCalculator2) groupInfos.Get(parent);
					info.AddComponent(component);
				}
				else
				{
					rootInfo.AddComponent(component);
				}
			}
		}

		/// <summary>
		/// With ConsiderNodeSize off every node counts as 1 by 1, so a layer of three nodes is
		/// estimated at 3 + 2 * 30 = 63 wide.
		/// </summary>
		internal double GetNodeWidth(Node node)
		{
			if (!considerNodeSize)
			{
				return 1d;
			}
			return this.graph.GetWidth(node);
		}

		internal double GetNodeHeight(Node node)
		{
			if (!considerNodeSize)
			{
				return 1d;
			}
			return this.graph.GetHeight(node);
		}

		/// <summary>
		/// Deviation is measured as a factor of at least 1 on either side of the desired ratio;
		/// with a desired ratio of 1, a ratio of 2 deviates by 2 and a ratio of 0.25 by 4, so 2
		/// counts as closer. Equal deviations return false.
		/// </summary>
		internal bool IsCloserToAspectRatio(double ratio, double otherRatio)
		{
			double deviation = ratio > desiredAspectRatio ? ratio / desiredAspectRatio : desiredAspectRatio / ratio;
			double otherDeviation = otherRatio > desiredAspectRatio ? otherRatio / desiredAspectRatio : desiredAspectRatio / otherRatio;
			return deviation < otherDeviation;
		}

		/// <summary>
		/// Builds a table of the given number of rows, each holding a height and a width, all
		/// starting at zero.
		/// </summary>
		private static double[][] CreateSizeTable(int rows)
		{
			double[][] table = new double[rows][];
			for (int i = 0; i < rows; i++)
			{
				table[i] = new double[2];
			}
			return table;
		}

		/// <summary>
		/// Orders nodes ascending by the int stored for them in the given node map.
		/// </summary>
		private sealed class IntValueComparer : IComparer
		{
			private readonly INodeMap values;

			public IntValueComparer(INodeMap values)
			{
				this.values = values;
			}

			public int Compare(object o1, object o2)
			{
				return SortHelper.Compare(this.values.GetInt(o1), this.values.GetInt(o2));
			}
		}

		/// <summary>
		/// Estimates the layer range, per-layer sizes and overall width and height of one group,
		/// and places the components attached to it at layer offsets inside the group. Results are
		/// read by the calculator of the enclosing group.
		/// </summary>
		private class GroupBoundsCalculator2
		{
			private double[][] layerSizes;
			private int minLayer;
			private int maxLayer;
			private Node groupNode;
			private double height;
			private double width;
			private DoublyLinkedList components;
			private GroupHierarchy hierarchy;
			private int descendantCount;
			private readonly AspectRatioComponentLayerer layerer;

			public GroupBoundsCalculator2(AspectRatioComponentLayerer layerer, Node groupNode, GroupHierarchy hierarchy)
			{
				this.layerer = layerer;
				this.groupNode = groupNode;
				this.hierarchy = hierarchy;
				this.descendantCount = hierarchy.GetDescendants(groupNode).Count;
				components = new DoublyLinkedList();
			}

			public virtual void AddComponent(ComponentChain component)
			{
				components.Add(component);
			}

			/// <summary>
			/// minLayer and maxLayer span the layer ids of all children, using the already computed
			/// range of child groups.
			/// </summary>
			private void CalculateLayerRange(INodeMap layerIds, INodeMap groupInfos)
			{
				// minLayer starts at int.MaxValue so that the first child sets it. A group with no
				// children takes the layer of its own group node.
				minLayer = int.MaxValue;
				this.maxLayer = 0;
				for (INodeCursor nc = hierarchy.GetChildren(this.groupNode).Nodes(); nc.Ok; nc.Next())
				{
					Node v = nc.Node;
					if (!hierarchy.IsGroupNode(v))
					{
						int id = layerIds.GetInt(v);
						minLayer = Math.Min(minLayer, id);
						this.maxLayer = Math.Max(this.maxLayer, id);
					}
					else
					{
						GroupBoundsCalculator2 info = (GroupBoundsCalculator2) groupInfos.Get(v);
						minLayer = Math.Min(minLayer, info.minLayer);
						this.maxLayer = Math.Max(this.maxLayer, info.maxLayer);
					}
				}
				if (minLayer == int.MaxValue)
				{
					minLayer = layerIds.GetInt(this.groupNode);
					this.maxLayer = minLayer;
				}
			}

			private void CalculateLayerSizes(INodeMap layerIds, INodeMap inComponent, INodeMap groupInfos)
			{
				// One row more than the node count is reserved so that components placed below the
				// current range still fit; rows are relative to minLayer.
				int rows = this.layerer.graph.NodeCount + 1;
				layerSizes = CreateSizeTable(rows);
				for (INodeCursor nc = hierarchy.GetChildren(this.groupNode).Nodes(); nc.Ok; nc.Next())
				{
					Node v = nc.Node;
					// Nodes belonging to an attached component are left out here and added by
					// PlaceComponent at the offset chosen for their component.
					if (inComponent.GetBool(v))
					{
						// placed later together with its component
						continue;
					}
					if (!hierarchy.IsGroupNode(v))
					{
						// A plain child widens its row by its width plus NodeDistance, unless the
						// row is still empty, and raises the row height to its own height if
						// taller.
						int row = layerIds.GetInt(v) - minLayer;
						layerSizes[row][HeightIndex] = Math.Max(layerSizes[row][HeightIndex], this.layerer.GetNodeHeight(v));
						bool isFirst = layerSizes[row][WidthIndex] == 0d;
						layerSizes[row][WidthIndex] += this.layerer.GetNodeWidth(v) + (isFirst ? 0d : NodeDistance);
					}
					else
					{
						GroupBoundsCalculator2 info = (GroupBoundsCalculator2) groupInfos.Get(v);
						// A child group contributes its whole width to every row it spans, shifted
						// by the difference between its minLayer and this group's minLayer.
						int offset = info.minLayer - minLayer;
						for (int i = 0; i < info.maxLayer + 1 - info.minLayer; i++)
						{
							int row = i + offset;
							layerSizes[row][HeightIndex] = Math.Max(layerSizes[row][HeightIndex], info.layerSizes[i][HeightIndex]);
							bool isFirst = layerSizes[row][WidthIndex] == 0d;
							layerSizes[row][WidthIndex] += info.width + (isFirst ? 0d : NodeDistance);
						}
					}
				}
				// Width is the widest row; height sums row heights plus LayerDistance between
				// rows, for example rows of 40 and 20 give 40 + 30 + 20 = 90.
				for (int i = 0; i < this.maxLayer + 1 - minLayer; i++)
				{
					this.width = Math.Max(this.width, layerSizes[i][WidthIndex]);
					this.height += layerSizes[i][HeightIndex] + (i == 0 ? 0d : LayerDistance);
				}
			}

			private void MarkComponentNodes(INodeMap inComponent)
			{
				for (ICursor cursor = components.Cursor(); cursor.Ok; cursor.Next())
				{
					ComponentChain component = (ComponentChain) cursor.Current;
					for (INodeCursor nc = component.GetNodes().Nodes(); nc.Ok; nc.Next())
					{
						Node v = nc.Node;
						inComponent.SetBool(v, true);
					}
				}
			}

			/// <summary>
			/// Call order matters: component nodes are marked before sizes are measured so they are
			/// not counted twice, and the layer range is recomputed after placement because
			/// PlaceComponent can move nodes and extend maxLayer.
			/// </summary>
			public virtual void CalculateGroupBounds(INodeMap layerIds, INodeMap groupInfos)
			{
				INodeMap inComponent = MapFactory.CreateHashedNodeMap();
				MarkComponentNodes(inComponent);
				CalculateLayerRange(layerIds, groupInfos);
				CalculateLayerSizes(layerIds, inComponent, groupInfos);
				if (!components.Empty)
				{
					for (ICursor cursor = components.Cursor(); cursor.Ok; cursor.Next())
					{
						ComponentChain component = (ComponentChain) cursor.Current;
						int bestOffset = 0;
						double bestRatio = 0d;
						// Offsets run from 0 to one past the last row, so a component may also
						// start directly below the current range.
						int offsetCount = this.maxLayer + 2 - minLayer;
						for (int offset = 0; offset < offsetCount; offset++)
						{
							Dimension2D bounds = MeasureAt(component, offset);
							if (bounds == null)
							{
								break;
							}
							// The first offset that fits inside the current width and height wins
							// outright; otherwise the offset whose bounds come closest to the
							// desired ratio is kept, with offset 0 always taken as the starting
							// candidate.
							if (bounds.WidthValue <= this.width && bounds.HeightValue <= this.height)
							{
								// fits without growing the group
								bestOffset = offset;
								break;
							}
							double ratio = bounds.WidthValue / bounds.HeightValue;
							if (offset == 0 || this.layerer.IsCloserToAspectRatio(ratio, bestRatio))
							{
								bestOffset = offset;
								bestRatio = ratio;
							}
						}
						PlaceComponent(component, bestOffset, layerIds);
					}
					CalculateLayerRange(layerIds, groupInfos);
				}
				// consider insets of the group node
				Insets insets = this.layerer.GetNodeInsets(this.groupNode);
				this.width += insets.left + insets.right;
				this.height += insets.top + insets.bottom;
				layerSizes[0][HeightIndex] += insets.top;
				layerSizes[this.maxLayer - minLayer][HeightIndex] += insets.bottom;
			}

			/// <summary>
			/// Adds the component's row sizes into layerSizes starting at offset, growing width,
			/// height and maxLayer as MeasureAt predicted, then moves every component node to layer
			/// minLayer + offset + its own layer index.
			/// </summary>
			private void PlaceComponent(ComponentChain component, int offset, INodeMap layerIds)
			{
				int lastRow = this.maxLayer - minLayer;
				double[][] sizes = component.GetSizes();
				for (int i = 0; i < sizes.Length; i++)
				{
					int row = i + offset;
					bool isFirst = layerSizes[row][WidthIndex] == 0d;
					layerSizes[row][WidthIndex] += sizes[i][WidthIndex] + (isFirst ? 0d : NodeDistance);
					this.width = Math.Max(this.width, layerSizes[row][WidthIndex]);
					double extraHeight = sizes[i][HeightIndex] - layerSizes[row][HeightIndex];
					if (extraHeight > 0d)
					{
						this.height += extraHeight;
						layerSizes[row][HeightIndex] += extraHeight;
					}
					// A row past the current last row adds a new layer below, which costs one
					// LayerDistance in height.
					if (row > lastRow)
					{
						this.height += LayerDistance;
						this.maxLayer++;
						lastRow++;
					}
				}
				ILayerList componentLayers = component.GetLayers();
				for (int i = 0; i < componentLayers.Size(); i++)
				{
					ILayer layer = componentLayers.GetRow(i);
					for (INodeCursor nc = layer.List.Nodes(); nc.Ok; nc.Next())
					{
						layerIds.SetInt(nc.Node, minLayer + offset + i);
					}
				}
			}

			/// <summary>
			/// Works like PlaceComponent on copies of width and height without changing any state,
			/// returning null once a row would fall outside layerSizes, which ends the offset
			/// search.
			/// </summary>
			private Dimension2D MeasureAt(ComponentChain component, int offset)
			{
				int lastRow = this.maxLayer - minLayer;
				double newHeight = this.height;
				double newWidth = this.width;
				double[][] sizes = component.GetSizes();
				for (int i = 0; i < sizes.Length; i++)
				{
					int row = i + offset;
					if (row >= layerSizes.Length)
					{
						return null;
					}
					bool isFirst = layerSizes[row][WidthIndex] == 0d;
					double rowWidth = layerSizes[row][WidthIndex] + sizes[i][WidthIndex] + (isFirst ? 0d : NodeDistance);
					newWidth = Math.Max(newWidth, rowWidth);
					double extraHeight = sizes[i][HeightIndex] - layerSizes[row][HeightIndex];
					if (extraHeight > 0d)
					{
						newHeight += extraHeight;
					}
					if (row > lastRow)
					{
						newHeight += LayerDistance;
						lastRow++;
					}
				}
				return new Dimension2D(newWidth, newHeight);
			}
		}

		/// <summary>
		/// Holds the nodes of one connected component, its id, the layer list the wrapped layerer
		/// produced for it and a cached table of per-layer sizes.
		/// </summary>
		private class ComponentChain
		{
			private NodeList nodes;
			private object index;
			private ILayerList layers;
			private double[][] sizes;
			private readonly AspectRatioComponentLayerer layerer;
			/// <summary>
			/// Set again by SetLayers so a new layer list gets its sizes recomputed; GetSizes
			/// clears it after filling the cache.
			/// </summary>
			private bool sizesDirty = true;

			public ComponentChain(AspectRatioComponentLayerer layerer, Node node, int index)
			{
				this.layerer = layerer;
				nodes = new NodeList(node);
				this.index = index;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual object GetIndex()
			{
				return index;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual ILayerList GetLayers()
			{
				return layers;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual void SetLayers(ILayerList layers)
			{
				this.layers = layers;
				sizesDirty = true;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual NodeList GetNodes()
			{
				return nodes;
			}

			public virtual void AddNode(Node node)
			{
				nodes.Add(node);
			}

			/// <summary>
			/// Cost is the squared diagonal of the component's estimated box: layers 20 and 40 high
			/// with a widest layer of 130 give a height of 20 + 30 + 40 = 90 and a cost of 8100 +
			/// 16900 = 25000. Without layers the cost is 0.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			public virtual double GetCost()
			{
				double totalHeight = 0d;
				double maxWidth = 0d;
				this.GetSizes();
				if (sizes != null)
				{
					for (int i = 0; i < layers.Size(); i++)
					{
						if (i > 0)
						{
							totalHeight += LayerDistance;
						}
						totalHeight += sizes[i][HeightIndex];
						maxWidth = Math.Max(maxWidth, sizes[i][WidthIndex]);
					}
				}
				return totalHeight * totalHeight + maxWidth * maxWidth;
			}

			/// <summary>
			/// Returns null before SetLayers; otherwise one row per layer with the tallest node
			/// height and the summed node widths.
			/// </summary>
			public virtual double[][] GetSizes()
			{
				if (layers == null)
				{
					return null;
				}
				if (!sizesDirty)
				{
					return sizes;
				}
				sizes = CreateSizeTable(layers.Size());
				for (int i = 0; i < layers.Size(); i++)
				{
					ILayer layer = layers.GetRow(i);
					double maxHeight = 0d;
					double totalWidth = 0d;
					for (LinkedNode cell = layer.List.FirstCell; cell != null; cell = cell.Previous())
					{
						Node v = (Node) cell.Info;
						maxHeight = Math.Max(maxHeight, this.layerer.GetNodeHeight(v));
						totalWidth += this.layerer.GetNodeWidth(v);
					}
					sizes[i][HeightIndex] = maxHeight;
					// Nodes in a layer are separated by NodeDistance, so widths of 40 and 60 give
					// 40 + 60 + 30 = 130.
					sizes[i][WidthIndex] = totalWidth + (layer.List.Count - 1) * NodeDistance;
				}
				sizesDirty = false;
				return sizes;
			}
		}

		/// <summary>
		/// Compares the second argument's cost with the first's, so sorting puts the costliest
		/// component first.
		/// </summary>
		private class ComponentCostComparer : IComparer
		{
			private readonly AspectRatioComponentLayerer layerer;

			public virtual int Compare(object o1, object o2)
			{
				ComponentChain first = (ComponentChain) o1;
				ComponentChain second = (ComponentChain) o2;
				return SortHelper.Compare(second.GetCost(), first.GetCost());
			}

			internal ComponentCostComparer(AspectRatioComponentLayerer layerer)
			{
				this.layerer = layerer;
			}
		}

		/// <summary>
		/// Tracks the merged layer list's estimated row widths and heights and its total extent
		/// while components are stacked into it one after another.
		/// </summary>
		private class LayerSizeTracker
		{
			/// <summary>
			/// Both arrays are sized by the graph's node count and indexed by target layer.
			/// </summary>
			private double[] layerWidths;
			private double[] layerHeights;
			private double height;
			private double width;
			private int layerCount;
			private readonly AspectRatioComponentLayerer layerer;

			public LayerSizeTracker(AspectRatioComponentLayerer layerer)
			{
				this.layerer = layerer;
				layerWidths = new double[this.layerer.graph.NodeCount];
				this.layerHeights = new double[this.layerer.graph.NodeCount];
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual Dimension2D GetBounds()
			{
				return new Dimension2D(this.width, this.height);
			}

			/// <summary>
			/// A component with no layers is ignored, and the first component goes straight to
			/// offset 0, since there is nothing yet to fit against.
			/// </summary>
			public virtual void Accumulate(ComponentChain component, ILayerList target)
			{
				ILayerList componentLayers = component.GetLayers();
				if (componentLayers.Size() == 0)
				{
					// ignore empty components
					return;
				}
				if (target.Size() == 0)
				{
					Place(componentLayers, target, 0);
					return;
				}
				// best fit of the component in the current layers
				double[][] sizes = component.GetSizes();
				double bestRatio = 0d;
				int bestOffset = 0;
				// Offsets run up to the current layer count inclusive, so with three target layers
				// offsets 0 to 3 are tried, the last one stacking the component below everything.
				for (int offset = 0; offset <= target.Size(); offset++)
				{
					Dimension2D bounds = MeasureAt(sizes, target, offset);
					// Bounds equal to the current extent mean the component fits without growing
					// the drawing, which ends the search at that offset.
					if (bounds.WidthValue == this.width && bounds.HeightValue == this.height)
					{
						// optimal fit found
						bestOffset = offset;
						break;
					}
					double ratio = bounds.WidthValue / bounds.HeightValue;
					if (offset == 0 || this.layerer.IsCloserToAspectRatio(ratio, bestRatio))
					{
						bestOffset = offset;
						bestRatio = ratio;
					}
				}
				Place(componentLayers, target, bestOffset);
			}

			private Dimension2D MeasureAt(double[][] sizes, ILayerList target, int offset)
			{
				double newHeight = this.height;
				double newWidth = this.width;
				int layerSize = target.Size();
				for (int i = 0; i < sizes.Length; i++)
				{
					int row = i + offset;
					// extend layers if necessary
					for (; layerSize <= row; layerSize++)
					{
						// Every layer that has to be appended adds LayerDistance, except a first
						// layer in an empty list.
						if (layerSize > 0)
						{
							newHeight += LayerDistance;
						}
					}
					// A row counts as empty only while both its recorded width and height are
					// zero, so no NodeDistance is added before its first node.
					bool isFirst = this.layerHeights[row] == 0d && layerWidths[row] == 0d;
					double rowWidth = layerWidths[row] + sizes[i][WidthIndex] + (isFirst ? 0d : NodeDistance);
					newWidth = Math.Max(newWidth, rowWidth);
					double extraHeight = sizes[i][HeightIndex] - this.layerHeights[row];
					if (extraHeight > 0d)
					{
						newHeight += extraHeight;
					}
				}
				return new Dimension2D(newWidth, newHeight);
			}

			/// <summary>
			/// Moves the component's nodes into the target rows starting at offset and updates the
			/// tracked sizes the same way MeasureAt estimates them.
			/// </summary>
			private void Place(ILayerList source, ILayerList target, int offset)
			{
				for (int i = 0; i < source.Size(); i++)
				{
					ILayer sourceLayer = source.GetRow(i);
					int row = i + offset;
					// extend, if necessary
					while (target.Size() <= row)
					{
						// Appended layers take the type of the source layer that needs them, and
						// every layer after the first adds LayerDistance to the height.
						target.Insert(sourceLayer.Type, target.Size());
						if (this.layerCount > 0)
						{
							this.height += LayerDistance;
						}
						this.layerCount++;
					}
					ILayer targetLayer = target.GetRow(row);
					double maxHeight = 0d;
					for (LinkedNode cell = sourceLayer.List.FirstCell; cell != null; cell = cell.Previous())
					{
						Node v = (Node) cell.Info;
						maxHeight = Math.Max(maxHeight, this.layerer.GetNodeHeight(v));
						// NodeDistance is added only when the target row already holds a node,
						// checked before the node is added.
						if (!targetLayer.List.Empty)
						{
							layerWidths[row] += NodeDistance;
						}
						layerWidths[row] += this.layerer.GetNodeWidth(v);
						targetLayer.Add(v);
					}
					// The row height only grows when this component's tallest node beats the row's
					// current height, and the total height grows by the same amount.
					double extraHeight = maxHeight - this.layerHeights[row];
					if (extraHeight > 0d)
					{
						this.layerHeights[row] += extraHeight;
						this.height += extraHeight;
					}
					this.width = Math.Max(this.width, layerWidths[row]);
				}
			}
		}
	}
}
