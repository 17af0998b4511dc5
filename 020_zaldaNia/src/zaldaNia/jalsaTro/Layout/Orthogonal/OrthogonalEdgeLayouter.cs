using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.jalsaTro.Layout.Orthogonal
{
	/// <summary>
	/// Provides an orthogonal layout of the input graph. 
	/// </summary>
	public class OrthogonalEdgeLayouter : LayouterBase
	{
		private bool considerNodelabelsValue;
		private bool useLabelLayout;
		private IDelegatingLayouter labelLayoutTranslator;
		private EdgeSegmentSettings segmentSettings;

		private int gridValue = 20;
		
		/// <summary> Creates a new instance of <c>OrthogonalEdgeLayouter</c>.</summary>
		public OrthogonalEdgeLayouter() : base()
		{
			labelLayoutTranslator = new NodeLabelLayouter();
			ParallelEdgeLayouterEnabled = false;
			SelfLoopLayouterEnabled = false;
			// Empty group nodes are kept rather than hidden, but only when the configurator is
			// this concrete type.
			IDelegatingLayouter configurator = GroupLayoutConfigurator;
			if (configurator is Grouping.GroupLayoutConfigurator)
			{
				((Grouping.GroupLayoutConfigurator) configurator).HidingEmptyGroupNodes = false;
			}
		}

		/// <summary>
		/// Creates the segment settings that are used for edges without own settings.
		/// </summary>
		/// <returns>a new <see cref="EdgeSegmentSettings"/> instance.</returns>
		protected virtual EdgeSegmentSettings CreateSegmentSettings()
		{
			return new EdgeSegmentSettings();
		}
		
		/// <summary> 
		/// Gets or sets the segment settings used for edges without own settings.
		/// </summary>
		public virtual EdgeSegmentSettings SegmentSettings
		{
			get
			{
				if (segmentSettings == null)
				{
					segmentSettings = CreateSegmentSettings();
				}
				return segmentSettings;
			}
			set
			{
				// A null value is rejected, so the getter only returns null if
				// CreateSegmentSettings returns null.
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				segmentSettings = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the node labels should be taken into consideration by the layout.
		/// </summary>
		/// <value>
		/// <c>true</c> if the registered <see cref="NodeLabelLayouter"/> translates the node labels; <c>false</c> otherwise.
		/// </value>
		public virtual bool ConsiderNodeLabels
		{
			get
			{
				// When the label layouter is a NodeLabelLayouter, its flag takes precedence over
				// the stored value. With any other layouter, a stored true throws an exception.
				IDelegatingLayouter layouter = LabelLayouter;
				if (layouter is NodeLabelLayouter)
				{
					return ((NodeLabelLayouter) layouter).TranslateNodeLabels;
				}
				if (!considerNodelabelsValue)
				{
					return false;
				}
				else
				{
					throw new InvalidOperationException("No LabelLayoutTranslator registered");
				}
			}

			set
			{
				considerNodelabelsValue = value;
				// This re-runs the IntegratedEdgeLabeling setter with its current value. That
				// setter pushes the new node-label flag to the label layouter and toggles
				// LabelLayouterEnabled.
				IntegratedEdgeLabeling = useLabelLayout;
			}
		}

		/// <summary>
		/// Gets or sets whether edge labels should be modified.
		/// </summary>
		/// <value>
		/// <c>true</c> if the registered <see cref="NodeLabelLayouter"/> translates and writes back the edge labels; <c>false</c> otherwise.
		/// </value>
		public virtual bool IntegratedEdgeLabeling
		{
			get
			{
				IDelegatingLayouter layouter = LabelLayouter;
				if (layouter is NodeLabelLayouter)
				{
					return ((NodeLabelLayouter) layouter).TranslateEdgeLabels && ((NodeLabelLayouter) layouter).WriteBackEdgeLabels;
				}
				if (useLabelLayout)
				{
					throw new InvalidOperationException("No LabelLayoutTranslator registered");
				}
				else
				{
					return false;
				}
			}
			set
			{
				useLabelLayout = value;
				// The label layouter is installed whenever either flag is on. Turning both flags
				// off disables it and clears its flags, but leaves it registered.
				if (useLabelLayout || considerNodelabelsValue)
				{
					LabelLayouter = labelLayoutTranslator;
					
					if (LabelLayouter is NodeLabelLayouter)
					{
						((NodeLabelLayouter) LabelLayouter).TranslateEdgeLabels = useLabelLayout;
						((NodeLabelLayouter) LabelLayouter).WriteBackEdgeLabels = useLabelLayout;
						((NodeLabelLayouter) LabelLayouter).TranslateNodeLabels = considerNodelabelsValue;
					}
				}
				if (useLabelLayout || considerNodelabelsValue)
				{
					LabelLayouterEnabled = true;
				}
				else
				{
					if (LabelLayouter is NodeLabelLayouter)
					{
						((NodeLabelLayouter) LabelLayouter).TranslateEdgeLabels = false;
						((NodeLabelLayouter) LabelLayouter).WriteBackEdgeLabels = false;
						((NodeLabelLayouter) LabelLayouter).TranslateNodeLabels = false;
					}
					LabelLayouterEnabled = false;
				}
			}
		}

		/// <summary>
		/// Gets or sets the grid used and considered by this layout.
		/// </summary>
		/// <value>
		/// It defaults to 20.
		/// </value>
		public virtual int Grid
		{
			get
			{
				return gridValue;
			}
			set
			{
				gridValue = value;
			}
		}

		private bool useSketchDrawing;
		private bool usePostprocessing = true;

		/// <summary>
		/// Gets or sets the sketch drawing mode for the layouter.
		/// </summary>
		public virtual bool UseSketchDrawing
		{
			get { return useSketchDrawing; }
			set { useSketchDrawing = value; }
		}

		/// <summary>
		/// Gets or sets whether this layouter postprocesses its orthogonal layout.
		/// </summary>
		/// <value>
		/// The default value is <c>true</c>.
		/// </value>
		public virtual bool UsePostprocessing
		{
			get { return usePostprocessing; }
			set { usePostprocessing = value; }
		}

		/// <summary>
		/// Passes the grid to the core layouter before the layout is calculated.
		/// </summary>
		/// <param name="graph">the graph to be arranged</param>
		public override void ApplyLayoutSettings(LayoutGraph graph)
		{
			// This assumes the core layouter is a GridLayouter, and the cast throws if it is not.
			// The grid has to be set before the base settings are applied.
			GridLayouter layouter = (GridLayouter) CoreLayouter;
			layouter.GridSpacing = Grid;
			base.ApplyLayoutSettings(graph);
		}

		private EdgeSegmentSettings GetEdgeLayoutDescriptor(IDataMapReader edgeLayoutDescriptors, Edge edge)
		{
			if (edgeLayoutDescriptors != null)
			{
				EdgeSegmentSettings elDescriptor = (EdgeSegmentSettings) edgeLayoutDescriptors.Get(edge);
				if (elDescriptor != null)
				{
					return elDescriptor;
				}
			}
			// Edges without their own settings fall back to the shared instance. ApplyLayout
			// clones it per edge, so the shared instance is not modified.
			return SegmentSettings;
		}

		/// <summary>
		/// Routes the edges of the given graph.
		/// </summary>
		/// <param name="graph">the graph to be arranged</param>
		public override void ApplyLayout(LayoutGraph graph)
		{
			IEdgeMap pp = graph.CreateEdgeMap();
			IEdgeMap pd = graph.CreateEdgeMap();
			IDataMapReader pb = graph.GetDataProvider(EdgeLayoutDescriptorDpKey);
			IEdgeMap qq = Maps.CreateEdgeMap();

			IEdgeCursor edges = graph.GetEdgeCursor();
			while (edges.IsValid)
			{
				Edge edge = edges.Edge;
				// Each edge gets its own clone of its settings. ReverseEdgeDirections swaps the
				// first and last segment lengths in place, so working on clones keeps the caller's
				// descriptors and the shared SegmentSettings unchanged.
				qq.Set(edge, GetEdgeLayoutDescriptor(pb, edge).Clone());
				edges.Next();
			}
			// This temporarily replaces any provider registered under this key. The original
			// provider is put back, or the key is removed, at the end of ApplyLayout.
			graph.AddDataProvider(EdgeLayoutDescriptorDpKey, qq);

			// When the source side carries more group ids than the target side, every edge is
			// reversed so that the larger set of groups ends up at the target. The run below then
			// uses the other orientation, and the edges are reversed back once routing is done.
			bool keepDirections = DecideEdgeDrawingDirection(graph);
			if (!keepDirections)
			{
				ReverseEdgeDirections(graph);
			}

			// The order matters here. CreateEdgeGroupings fills both maps for every edge, and the
			// two calls after it read those entries and reassign them. If an edge had no entry,
			// calling IsNegative or IsReducible on it would fail.
			CreateEdgeGroupings(graph, pp, pd);
			SetupParallelEdges(graph, pp, pd);
			AssignReducedEdgeGroups(graph, pp, pd);
			graph.AddDataProvider(YShortPoint.SourceGroupDpKey, pp);
			graph.AddDataProvider(YShortPoint.TargetGroupDpKey, pd);

			OrthogonalEdgeRouter ptc = new OrthogonalEdgeRouter();
			ptc.SetSegmentSettings(SegmentSettings);
			ptc.SetNodeLabelsConsidered(graph.GetDataProvider(LabelLayoutKeys.NodeLabelLayoutDpKey) != null);
			ptc.SetEdgeLabelsConsidered(graph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutDpKey) != null);
			ptc.SetMode(0);
			// Postprocessing on maps to level 2, and postprocessing off maps to level 3.
			if (usePostprocessing)
			{
				ptc.SetPostprocessingLevel(2);
			}
			else
			{
				ptc.SetPostprocessingLevel(3);
			}
			ptc.SetOrthogonalRoutingEnabled(true);
			ptc.SetSketchDrawingEnabled(UseSketchDrawing);
			ptc.SetGrid(Grid);

			// The orientation follows the reversal decision. Unreversed graphs are routed bottom
			// to top, and reversed graphs are routed top to bottom.
			LayoutDirection direction;
			if (keepDirections)
			{
				direction = LayoutDirection.BottomToTop;
			}
			else
			{
				direction = LayoutDirection.TopToBottom;
			}
			OrientationLayouter orientationLayouter = new OrientationLayouter(direction);
			orientationLayouter.CoreLayouter = ptc;
			orientationLayouter.ApplyLayout(graph);

			// The grouping maps only apply to the reversed state. They are unregistered and
			// disposed before the second reversal, so they never describe the restored edge
			// directions.
			graph.RemoveDataProvider(YShortPoint.SourceGroupDpKey);
			graph.DisposeEdgeMap(pp);
			graph.RemoveDataProvider(YShortPoint.TargetGroupDpKey);
			graph.DisposeEdgeMap(pd);

			// A second reversal undoes the first. It restores the edge directions, the path order,
			// the label placements, the swapped group id providers and the swapped segment
			// lengths.
			if (!keepDirections)
			{
				ReverseEdgeDirections(graph);
			}

			if (pb == null)
			{
				graph.RemoveDataProvider(EdgeLayoutDescriptorDpKey);
			}
			else
			{
				graph.AddDataProvider(EdgeLayoutDescriptorDpKey, pb);
			}
			new LayoutFinalizer().ApplyLayout(graph);
		}

		
		internal virtual void ReverseEdgeDirections(LayoutGraph graph)
		{
			IDataMapReader labelLayoutProvider = graph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutDpKey);
			IEdgeCursor edges = graph.GetEdgeCursor();
			while (edges.IsValid)
			{
				Edge edge = edges.Edge;
				PointPath points = graph.GetPath(edge);
				graph.ReverseEdge(edge);

				// invert points 
				points.Reverse();
				// reinsert the reversed points
				graph.SetPath(edge, points);
				
				// invert the edge labels layout modifiers
				if (labelLayoutProvider != null)
				{
					LabelLayoutModifier[] labelLayoutModifiers = (LabelLayoutModifier[]) labelLayoutProvider.Get(edge);
					if (labelLayoutModifiers != null)
					{
						foreach (LabelLayoutModifier labelLayoutModifier in labelLayoutModifiers)
						{
							// The placement holds two bit fields. The low three bits, mask 7, hold
							// a side, and the values 1 and 2 trade places. Bits three to five,
							// mask 56, hold a position, and the values 16 and 32 trade places. All
							// other values in either field pass through unchanged. For example, 1
							// | 16 = 17 becomes 2 | 32 = 34.
							int side = (int) labelLayoutModifier.PreferredPlacement & 7;
							if (side == 1)
							{
								side = 2;
							}
							else if (side == 2)
							{
								side = 1;
							}
							int position = (int) labelLayoutModifier.PreferredPlacement & 56;
							if (position == 16)
							{
								position = 32;
							}
							else if (position == 32)
							{
								position = 16;
							}

							labelLayoutModifier.PreferredPlacement = (EdgeLabelPlacement) (side | position);
						}
					}
				}
				edges.Next();
			}
			// exchange the groupid's
			IDataMapReader groupid = graph.GetDataProvider(PortAndGroupDataKeys.SourceGroupIdDpKey);
			graph.AddDataProvider(PortAndGroupDataKeys.SourceGroupIdDpKey, graph.GetDataProvider(PortAndGroupDataKeys.TargetGroupIdDpKey));
			graph.AddDataProvider(PortAndGroupDataKeys.TargetGroupIdDpKey, groupid);

			// exchange the first and last segment lengths
			IDataMapReader segmentSettingsProvider = graph.GetDataProvider(EdgeLayoutDescriptorDpKey);
			IEdgeCursor settingsCursor = graph.GetEdgeCursor();
			while (settingsCursor.IsValid)
			{
				// This reads the provider currently registered under the key. Inside ApplyLayout
				// that is the map of clones, so only those clones get swapped.
				EdgeSegmentSettings settings = (EdgeSegmentSettings) segmentSettingsProvider.Get(settingsCursor.Edge);
				if (settings != null)
				{
					SwapMinimumBendLengths(settings);
				}
				settingsCursor.Next();
			}
		}

		private static void SwapMinimumBendLengths(EdgeSegmentSettings settings)
		{
			double temp = settings.MinimumFirstSegmentLength;
			settings.MinimumFirstSegmentLength = settings.MinimumLastSegmentLength;
			settings.MinimumLastSegmentLength = temp;
		}

		/// <summary>
		/// Assigns new group ids to the groups of the edges that point forward with respect to a node order.
		/// Edges without such a group at either end are hidden meanwhile.
		/// </summary>
		/// <param name="graph"></param>
		/// <param name="sourceGrouping"></param>
		/// <param name="targetGrouping"></param>
		internal virtual void SetupParallelEdges(LayoutGraph graph, IEdgeMap sourceGrouping, IEdgeMap targetGrouping)
		{
			// Edges whose source and target ids are both non-negative are hidden. As a result, the
			// topological order and the forward-edge pass only see edges that have a negative id
			// at one end or the other.
			GraphHider hider = new GraphHider(graph);
			IEdgeCursor edgeCursor = graph.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				YShortPoint sourceGroupId = (YShortPoint) sourceGrouping.Get(edgeCursor.Edge);
				YShortPoint targetGroupId = (YShortPoint) targetGrouping.Get(edgeCursor.Edge);
				if (!sourceGroupId.IsNegative() && !targetGroupId.IsNegative())
				{
					hider.Hide(edgeCursor.Edge);
				}
				edgeCursor.Next();
			}

			int[] indices = new int[graph.N];
			// Indices are assigned only to the edges that are still visible. An edge counts as
			// forward when its source index is lower than its target index.
			NodeOrders.TopologicalOrder(graph, indices);

			zaldaNia.jalsaTro.Util.INodeMap newGroupIds = new EdgeDataMap();
			IEdgeCursor edgeCursor2 = graph.GetEdgeCursor();
			while (edgeCursor2.IsValid)
			{
				Edge indexEdge = edgeCursor2.Edge;
				if (indices[indexEdge.Source.Index] < indices[indexEdge.Target.Index])
				{
					YShortPoint otherSourceGroupId = (YShortPoint) sourceGrouping.Get(edgeCursor2.Edge);
					// For each negative id found on a forward edge, one replacement is created and
					// kept in a map keyed by the old id. Every edge that carries an id found in
					// that map then receives the replacement, including edges that were not
					// forward.
					YShortPoint newGroupId = (YShortPoint) newGroupIds.Get(otherSourceGroupId);
					if (newGroupId == null && otherSourceGroupId.IsNegative())
					{
						newGroupId = new YShortPoint(otherSourceGroupId.GetX(), otherSourceGroupId.GetY(), 1, false, 1);
						newGroupIds.Put(otherSourceGroupId, newGroupId);
					}
					YShortPoint otherTargetGroupId = (YShortPoint) targetGrouping.Get(edgeCursor2.Edge);
					newGroupId = (YShortPoint) newGroupIds.Get(otherTargetGroupId);
					if (newGroupId == null && otherTargetGroupId.IsNegative())
					{
						newGroupId = new YShortPoint(otherTargetGroupId.GetX(), otherTargetGroupId.GetY(), 1, false, 1);
						newGroupIds.Put(otherTargetGroupId, newGroupId);
					}
				}
				edgeCursor2.Next();
			}

			IEdgeCursor edgeCursor3 = graph.GetEdgeCursor();
			while (edgeCursor3.IsValid)
			{
				Edge edge = edgeCursor3.Edge;
				YShortPoint sourceGroupId = (YShortPoint) sourceGrouping.Get(edge);
				if (sourceGroupId != null && newGroupIds.ContainsKey(sourceGroupId))
				{
					YShortPoint newSourceGroupId = (YShortPoint) newGroupIds.Get(sourceGroupId);
					sourceGrouping.Set(edge, newSourceGroupId);
				}
				YShortPoint targetGroupId = (YShortPoint) targetGrouping.Get(edge);
				if (targetGroupId != null && newGroupIds.ContainsKey(targetGroupId))
				{
					YShortPoint newTargetGroupId = (YShortPoint) newGroupIds.Get(targetGroupId);
					targetGrouping.Set(edge, newTargetGroupId);
				}
				edgeCursor3.Next();
			}
			// Unhiding here puts every edge back. The next step therefore starts from the full
			// graph.
			hider.UnhideAll();
		}

		/// <summary>
		/// Assigns new group ids to the groups of all edges except the first edge entering each node.
		/// Edges without such a group at either end are hidden meanwhile.
		/// </summary>
		/// <param name="graph"></param>
		/// <param name="sourceGrouping"></param>
		/// <param name="targetGrouping"></param>
		internal virtual void AssignReducedEdgeGroups(LayoutGraph graph, IEdgeMap sourceGrouping, IEdgeMap targetGrouping)
		{
			// Edges that have no reducible id at either end are hidden. Because of that, they
			// never count as the first edge entering a node.
			GraphHider hider = new GraphHider(graph);
			IEdgeCursor edgeCursor = graph.GetEdgeCursor();
			while (edgeCursor.IsValid)
			{
				YShortPoint sourceGroupId = (YShortPoint) sourceGrouping.Get(edgeCursor.Edge);
				YShortPoint targetGroupId = (YShortPoint) targetGrouping.Get(edgeCursor.Edge);
				if (!sourceGroupId.IsReducible() && !targetGroupId.IsReducible())
				{
					hider.Hide(edgeCursor.Edge);
				}
				edgeCursor.Next();
			}

			IEdgeMap firstInEdges = Maps.CreateIndexEdgeMap(new bool[graph.EdgeCount]);
			INodeMap reachedNodes = Maps.CreateIndexNodeMap(new bool[graph.NodeCount]);
			IEdgeCursor edgeCursor2 = graph.GetEdgeCursor();
			// The first edge into a node is decided by cursor order over the visible edges. That
			// first edge keeps its ids unless another edge triggers a replacement of the same id.
			while (edgeCursor2.IsValid)
			{
				Edge edge = edgeCursor2.Edge;
				if (!reachedNodes.GetBool(edge.Target))
				{
					firstInEdges.SetBool(edge, true);
					reachedNodes.SetBool(edge.Target, true);
				}
				edgeCursor2.Next();
			}

			zaldaNia.jalsaTro.Util.INodeMap newGroupIds = new EdgeDataMap();
			IEdgeCursor edgeCursor3 = graph.GetEdgeCursor();
			while (edgeCursor3.IsValid)
			{
				Edge edge = edgeCursor3.Edge;
				if (!firstInEdges.GetBool(edge))
				{
					YShortPoint sourceGroupId = (YShortPoint) sourceGrouping.Get(edgeCursor3.Edge);
					YShortPoint newGroupId = (YShortPoint) newGroupIds.Get(sourceGroupId);
					if (newGroupId == null && sourceGroupId.IsReducible())
					{
						// The x, y and z of the old id are kept, and only the last two arguments
						// are reset. Each old id gets exactly one replacement, which all the edges
						// carrying it share.
						newGroupId = new YShortPoint(sourceGroupId.GetX(), sourceGroupId.GetY(), sourceGroupId.GetZ(), false, 1);
						newGroupIds.Put(sourceGroupId, newGroupId);
					}
					YShortPoint targetGroupId = (YShortPoint) targetGrouping.Get(edgeCursor3.Edge);
					newGroupId = (YShortPoint) newGroupIds.Get(targetGroupId);
					if (newGroupId == null && targetGroupId.IsReducible())
					{
						newGroupId = new YShortPoint(targetGroupId.GetX(), targetGroupId.GetY(), targetGroupId.GetZ(), false, 1);
						newGroupIds.Put(targetGroupId, newGroupId);
					}
				}
				edgeCursor3.Next();
			}

			IEdgeCursor edgeCursor4 = graph.GetEdgeCursor();
			while (edgeCursor4.IsValid)
			{
				Edge edge = edgeCursor4.Edge;
				YShortPoint sourceGroupId = (YShortPoint) sourceGrouping.Get(edge);
				if (sourceGroupId != null && newGroupIds.ContainsKey(sourceGroupId))
				{
					YShortPoint newSourceGroupId = (YShortPoint) newGroupIds.Get(sourceGroupId);
					sourceGrouping.Set(edge, newSourceGroupId);
				}
				YShortPoint targetGroupId = (YShortPoint) targetGrouping.Get(edge);
				if (targetGroupId != null && newGroupIds.ContainsKey(targetGroupId))
				{
					YShortPoint newTargetGroupId = (YShortPoint) newGroupIds.Get(targetGroupId);
					targetGrouping.Set(edge, newTargetGroupId);
				}
				edgeCursor4.Next();
			}
			hider.UnhideAll();
		}

		/// <summary>
		/// Assigns the initial group ids to all edges and then the ids of the edge groups registered with the graph.
		/// </summary>
		/// <param name="graph"></param>
		/// <param name="sourceGrouping"></param>
		/// <param name="targetGrouping"></param>
		private void CreateEdgeGroupings(LayoutGraph graph, IEdgeMap sourceGrouping, IEdgeMap targetGrouping)
		{
			// Every edge first gets a default id, which depends only on whether it is marked as
			// directed. Source and target receive the same instance. Edge groups registered under
			// the group id keys override these defaults afterwards.
			IDataMapReader directedEdgeDP = graph.GetDataProvider(DirectedEdgeDpKey);
			IDataMapReader sourceGroupIds = graph.GetDataProvider(PortAndGroupDataKeys.SourceGroupIdDpKey);
			IDataMapReader targetGroupIds = graph.GetDataProvider(PortAndGroupDataKeys.TargetGroupIdDpKey);
			IEdgeCursor ec = graph.GetEdgeCursor();
			while (ec.IsValid)
			{
				Edge edge = ec.Edge;
				if (directedEdgeDP != null && directedEdgeDP.GetBool(edge))
				{
					YShortPoint groupId = new YShortPoint(1, 2, 2, false, 1);
					sourceGrouping.Set(edge, groupId);
					targetGrouping.Set(edge, groupId);
				}
				else
				{
					YShortPoint groupId = new YShortPoint(0, 2, 1, false, 1);
					sourceGrouping.Set(edge, groupId);
					targetGrouping.Set(edge, groupId);
				}
				ec.Next();
			}
			SetupEdgeGrouping(graph, sourceGroupIds, true, directedEdgeDP, sourceGrouping);
			SetupEdgeGrouping(graph, targetGroupIds, false, directedEdgeDP, targetGrouping);
		}

		/// <summary> Tests whether at least as many edges have a target group id as have a source group id.
		/// </summary>
		/// <param name="graph">the graph to be examined
		/// </param>
		/// <returns><c>true</c> if there are no source group ids or at least as many target group ids as source group ids.</returns>
		private bool DecideEdgeDrawingDirection(LayoutGraph graph)
		{
			IDataMapReader sourceGroupIds = graph.GetDataProvider(PortAndGroupDataKeys.SourceGroupIdDpKey);
			IDataMapReader targetGroupIds = graph.GetDataProvider(PortAndGroupDataKeys.TargetGroupIdDpKey);
			// When no source ids are registered, the edges are never reversed. When source ids
			// exist but target ids do not, the edges are always reversed.
			if (sourceGroupIds == null)
				return true;
			if (targetGroupIds == null)
				return false;
			int reverse = 0;
			int normal = 0;
			IEdgeCursor edges = graph.GetEdgeCursor();
			while (edges.IsValid)
			{
				Edge edge = edges.Edge;
				if (sourceGroupIds.Get(edge) != null)
					++normal;
				if (targetGroupIds.Get(edge) != null)
					++reverse;
				edges.Next();
			}
			// The counts are the edges with a non-null source id and the edges with a non-null
			// target id. For example, 3 source ids and 2 target ids give false, so the edges get
			// reversed. A tie keeps the directions.
			return reverse >= normal;
		}

		private void SetupEdgeGrouping(Graph graph, IDataMapReader groupIdProvider, bool source, IDataMapReader directedEdgeProvider, IEdgeMap groupIdMap)
		{
			if (groupIdProvider == null)
				return;
			PointPath groupList = new PointPath();
			zaldaNia.jalsaTro.Util.INodeMap groups = new EdgeDataMap();
			IEdgeCursor edges = graph.GetEdgeCursor();
			while (edges.IsValid)
			{
				Edge edge = edges.Edge;
				if (groupIdProvider.Get(edge) != null)
				{
					// A group is keyed by its id together with the node at the grouped end. The
					// same id at two different nodes therefore forms two separate groups.
					object sourceKey = new Pair(groupIdProvider.Get(edge), source ? edge.Source : edge.Target);
					EdgeList edgeSet = (EdgeList) groups.Get(sourceKey);
					if (edgeSet == null)
					{
						edgeSet = new EdgeList(edge);
						groups.Put(sourceKey, edgeSet);
						groupList.Add(edgeSet);
					}
					else
					{
						edgeSet.Add(edge);
					}
				}
				edges.Next();
			}
			ICursor values = groupList.Cursor();
			while (values.IsValid)
			{
				EdgeList set = (EdgeList) values.Current;
				// Only groups with at least two edges receive a shared placement. A single edge
				// keeps the default id from CreateEdgeGroupings.
				if (set.Count > 1)
				{
					bool directed = false;
					IEdgeCursor edgesIt = set.Edges();
					while (edgesIt.IsValid)
					{
						if (directedEdgeProvider != null && directedEdgeProvider.GetBool(edgesIt.Edge))
						{
							directed = true;
							break;
						}
						edgesIt.Next();
					}
					// If any edge in the group is directed, the whole group is treated as
					// directed. The fourth argument is true only for target-side groups.
					YShortPoint placement = new YShortPoint(directed ? (short) 1 : (short) 0, (short) 1, directed ? (short) 2 : (short) 1, !source, 1);
					edgesIt = set.Edges();
					while (edgesIt.IsValid)
					{
						groupIdMap.Set(edgesIt.Edge, placement);
						edgesIt.Next();
					}
				}
				values.Next();
			}
		}

		/// <summary>
		/// Returns <c>true</c>.
		/// </summary>
		/// <param name="graph">ignored.</param>
		/// <returns>always <c>true</c>.</returns>
		public override bool CanLayoutGraph(LayoutGraph graph)
		{
			return true;
		}

		/// <summary>
		/// Key to register an instance of <see cref="EdgeSegmentSettings"/> for the edges of a graph.
		/// </summary>
		public static readonly object EdgeLayoutDescriptorDpKey = PortCalculator.EdgeLayoutDescriptorDpKey;
		/// <summary>
		/// Key used to register the edge direction that a graph is layouted for.
		/// </summary>
		public static readonly object DirectedEdgeDpKey = "#DIRECTED_EDGE_DPKEY";
	}

	/// <summary>
	/// Holds the minimum segment lengths of an edge.
	/// </summary>
	public class EdgeSegmentSettings
	{
		private double trlen = 15;
		private double tllen = 15;
		private double seglen = 15;

		/// <summary>
		/// Creates a new instance of this class with
		/// <see cref="MinimumFirstSegmentLength"/>, <see cref="MinimumLastSegmentLength"/> and <see cref="MinimumSegmentLength"/> set to 15.
		/// </summary>
		public EdgeSegmentSettings()
		{
		}

		/// <summary>
		/// Gets or sets the minimum length of a segment at the beginning of a path.
		/// </summary>
		public virtual double MinimumFirstSegmentLength
		{
			get
			{
				return trlen;
			}
			set
			{
				trlen = value;
			}
		}

		/// <summary>
		/// Gets or sets the minimum length of a segment at the end of a path.
		/// </summary>
		public virtual double MinimumLastSegmentLength
		{
			get
			{
				return tllen;
			}
			set
			{
				tllen = value;
			}
		}

		/// <summary>
		/// Gets or sets the minimum length of a segment.
		/// </summary>
		public virtual double MinimumSegmentLength
		{
			get
			{
				return seglen;
			}
			set
			{
				seglen = value;
			}
		}

		/// <summary>
		/// Returns the copy of this instance.
		/// </summary>
		/// <returns>a copy of this instance.</returns>
		public virtual EdgeSegmentSettings Clone()
		{
			EdgeSegmentSettings clone = new EdgeSegmentSettings();
			clone.MinimumFirstSegmentLength = MinimumFirstSegmentLength;
			clone.MinimumLastSegmentLength = MinimumLastSegmentLength;
			clone.MinimumSegmentLength = MinimumSegmentLength;
			return clone;
		}
	}
}
