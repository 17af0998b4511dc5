using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Reflection;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.Styles;
using zaldaNia.Controls.Input;

namespace zaldaNia.Viewer
{
	/// <summary>
	/// A <see cref="GraphInputMode"/> that provides support for graph commands.
	/// Currently, implementations for the group, ungroup and adjust group node size commands are provided.
	/// </summary>
	/// <seealso cref="GraphCommands.GroupSelection"/>
	/// <seealso cref="GraphCommands.UngroupSelection"/>
	/// <seealso cref="GraphCommands.AdjustGroupNodeSize"/>
	internal class GraphCommandsInputMode : GraphInputMode
	{
		private bool considerMaximumSizeConstraint;
		
		/// <summary>
		/// Occurs after a new group node has been created.
		/// </summary>
		/// <seealso cref="GroupSelection" />
		public event EventHandler<ItemEventArgs<INode>> GroupNodeCreated;

		// enables/disables group selection command
		private bool allowGroupSelection = true;
		// enables/disables adjust group node size command
		private bool allowAdjustGroupNodeSize = true;
		// enables/disables ungroup selection command
		private bool allowUngroupSelection = true;
		// enables/disables group editing commands
		private bool allowGroupingOperations;

		/// <summary>
		/// Initializes a new instance of the <see cref="GraphCommandsInputMode"/> class.
		/// </summary>
		public GraphCommandsInputMode()
		{
			InitializeGraphCommands();
		}

		/// <summary>
		/// Creates a new instance of this class.
		/// </summary>
		/// <param name="graph">The graph.</param>
		public GraphCommandsInputMode([NotNull] IGraph graph) : base(graph)
		{
			InitializeGraphCommands();
		}

		/// <summary>
		/// Creates a new instance of this class.
		/// </summary>
		/// <param name="input">The input.</param>
		/// <param name="graph">The graph.</param>
		public GraphCommandsInputMode([NotNull] PlacementModeInputMode input, [NotNull] IGraph graph)
			: base(input, graph)
		{
			InitializeGraphCommands();
		}

		/// <summary>
		/// Registering these three commands lets the routed-command handlers below receive them.
		/// </summary>
		private void InitializeGraphCommands() {
			RegisterCommand(GraphCommands.UngroupSelection);
			RegisterCommand(GraphCommands.GroupSelection);
			RegisterCommand(GraphCommands.AdjustGroupNodeSize);
		}

		internal bool ConsiderMaximumSizeConstraint {
			get {
				return considerMaximumSizeConstraint;
			}
			set {
				if (considerMaximumSizeConstraint != value) {
					considerMaximumSizeConstraint = value;
				}
			}
		}

		public override void CanExecuteCommand(object source, CanExecuteRoutedEventArgs args) {
			// Every command is disabled while handling is off or stacking is enabled in the graph
			// model manager.
			if (!HandlingEnabled || (Graph?.SafeGetGraphModelManager()?.StackingEnabled == true)) {
				args.CanExecute = false;
			} else if (args.Command == GraphCommands.UngroupSelection) {
				// Ungrouping is only offered when at least one selected node has a parent to be
				// moved out of.
				var canUngroup = Graph != null && AllowGroupingOperations && AllowUngroupSelection && GraphControl.SelectedNodes.Count > 0;
				if (canUngroup) {
					canUngroup = false;
					foreach (var node in GraphControl.SelectedNodes) {
						if (Graph.GetParent(node) != null) {
							canUngroup = true;
							break;
						}
					}
				}
				args.CanExecute = canUngroup;
				args.Handled = true;
			} else if (args.Command == GraphCommands.GroupSelection) {
				args.CanExecute = AllowGroupSelection && AllowGroupingOperations && GraphControl.SelectedNodes.Count > 0;
				args.Handled = true;
			} else if (args.Command == GraphCommands.AdjustGroupNodeSize) {
				IEnumerable<INode> nodesToAdjust = GetCandidateItems(args.Parameter, GraphControl, EditedNodeCandidate, ConsiderMaximumSizeConstraint, false);
				// Only the first candidate is fetched, which is enough to tell whether the
				// candidate sequence is empty.
				args.CanExecute = AllowAdjustGroupNodeSize && AllowGroupingOperations && nodesToAdjust.GetEnumerator().MoveNext();
				args.Handled = true;
			}
		}

		public override void ExecuteCommand(object source, ExecutedRoutedEventArgs args) {
			if (HandlingEnabled) {
				if (args.Command == GraphCommands.GroupSelection) {
					if (AllowGroupSelection && AllowGroupingOperations) {
						GroupSelection();
					}
				}
				else if (args.Command == GraphCommands.UngroupSelection) {
					if (AllowUngroupSelection && AllowGroupingOperations) {
						UngroupSelection();
					}
				}
				else if (args.Command == GraphCommands.AdjustGroupNodeSize) {
					if (AllowAdjustGroupNodeSize && AllowGroupingOperations) {
						AdjustGroupNodeSize(GetCandidateItems(args.Parameter, GraphControl, EditedNodeCandidate, ConsiderMaximumSizeConstraint, false));
					}
				}
			}
		}

		/// <summary>
		/// Moves the currently selected nodes out of their parent group nodes to the top level.
		/// </summary>
		public virtual void UngroupSelection()
		{
			if (Graph != null)
			{
				// Iterate over a copy of the selection
				var nodesToUnregister = new List<INode>(GraphControl.SelectedNodes);
				foreach (var node in nodesToUnregister) {
					// Nodes removed from the graph or already at the top level are skipped, so
					// SetParent is only called where it moves a node.
					if (Graph.Contains(node) && (Graph.GetParent(node) != null)) {
						Graph.SetParent(node, null);
					}
				}
			}
		}

		/// <summary>
		/// Groups the selected nodes into a newly created group node.
		/// </summary>
		/// <returns>The newly created group node</returns>
		public virtual INode GroupSelection()
		{
			var selection = Selection.OfType<INode>().ToList();
			var groupNode = AddGroupNode(Graph, selection);
			var context = InputModeContext;
			var gridConstraintProvider = context.Lookup<IGridConstraintProvider<INode>>();
			if (gridConstraintProvider != null) {
				var topLeft = new MutablePoint(groupNode.Layout);
				double right = groupNode.Layout.Width + topLeft.X;
				double bottom = groupNode.Layout.Height + topLeft.Y;
				var bottomRight = new MutablePoint(right, bottom);
				// both corners have to be snapped, hence no short-circuit evaluation
				if (gridConstraintProvider.SnapToGrid(context, groupNode, topLeft, SnapPolicy.ToSmaller, SnapPolicy.ToSmaller)
				    | gridConstraintProvider.SnapToGrid(context, groupNode, bottomRight, SnapPolicy.ToGreater, SnapPolicy.ToGreater)) {
					// The layout is rebuilt from the two snapped corners, so its width and height
					// come out as whole grid steps when the grid provider snaps to a regular grid.
					Graph.SetNodeLayout(groupNode, new RectD(topLeft.X, topLeft.Y, bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y));
				}
			}
			// Enlargement runs after snapping so the group still holds all of its children even
			// when snapping alone left it too small.
			Graph.GetGroupingSupport().EnlargeGroupNode(context, groupNode, true);
			OnGroupNodeCreated(groupNode);
			return groupNode;
		}

		/// <summary>
		/// Creates a new group node for the given nodes.
		/// </summary>
		private INode AddGroupNode(IGraph graph, IEnumerable<INode> nodes)
		{
			var groupNodes = new List<INode>(nodes);
			// With nothing selected, an empty group node is created with default parent, layout
			// and style, and no sizing or snapping happens here.
			if (groupNodes.Count == 0) {
				return graph.CreateGroupNode(null, null, null, null);
			}
			// The new group is placed under the nearest common ancestor of the nodes, so grouping
			// nodes that already share a group keeps the new group inside that group.
			var parent = graph.GetGroupingSupport().GetNearestCommonAncestor(groupNodes);
			var style = graph.GroupNodeDefaults.GetStyleInstance();
			var groupNodeLayout = NewGroupNodeLayout(graph, groupNodes, style);
			var newNode = graph.CreateGroupNode(parent, groupNodeLayout, style, null);
			graph.GroupNodes(newNode, groupNodes);
			// Once the nodes are grouped, a node created as a group that no longer counts as a
			// group node means the graph model manager shows it collapsed.
			bool collapsed = !graph.IsGroupNode(newNode);
			if (collapsed) {
				// The new group is expanded first so the minimum enclosed area is computed from
				// its children and not from the collapsed size.
				graph.SafeGetGraphModelManager().Expand(newNode);
			}
			var enclosedArea = graph.GetGroupingSupport().CalculateMinimumEnclosedArea(newNode);
			graph.SetNodeLayout(newNode, enclosedArea);
			// When the group was expanded only to be measured, it is collapsed again through the
			// navigation mode, so the user sees the same collapsed state as before.
			if (collapsed) {
				var parentMode = InputModeContext.ParentInputMode as GraphViewerInputMode;
				if (parentMode != null && parentMode.NavigationInputMode != null) {
					parentMode.NavigationInputMode.CollapseGroup(newNode, false);
				}
			}
			return newNode;
		}

		/// <summary>
		/// Returns the smallest close fitting node layout for a potential new group node that contains the given <paramref name="innerNodes"/>.
		/// </summary>
		/// <param name="graph">The graph the nodes belong to.</param>
		/// <param name="innerNodes">Nodes that belong to the potential group node.</param>
		/// <param name="innerNodeStyle">The style of the group node created later.</param>
		/// <returns>Smallest close fitting group node layout.</returns>
		private RectD NewGroupNodeLayout(IGraph graph, IEnumerable<INode> innerNodes, INodeStyle innerNodeStyle) {
			var innerNodeLayout = RectD.Empty;
			foreach (var node in innerNodes) {
				// Adding two rectangles gives their union, so this builds the bounding box of all
				// inner nodes, starting from an empty rectangle.
				innerNodeLayout += node.Layout.ToRectD();
			}
			InsetsD groupNodeInsets;
			if (innerNodeStyle is PanelNodeStyle panel) {
				groupNodeInsets = panel.Insets;
			} else if (innerNodeStyle is ShinyPlateNodeStyle shiny) {
				groupNodeInsets = shiny.Insets;
			} else if (innerNodeStyle is NodeControlNodeStyle nodeControl) {
				groupNodeInsets = nodeControl.Insets;
			} else if (innerNodeStyle is BevelNodeStyle bevel) {
				groupNodeInsets = new InsetsD(bevel.Inset);
			} else {
				groupNodeInsets = InsetsD.EMPTY;
			}
			// The insets of the group style are added around the bounding box; for example, a box
			// of 100 by 50 with insets of 10 on every side becomes 120 by 70.
			return innerNodeLayout.GetEnlarged(groupNodeInsets);
		}
		
		/// <summary>
		/// Raises the <see cref="GroupNodeCreated"/> event.
		/// </summary>
		/// <seealso cref="GroupNodeCreated" />
		protected virtual void OnGroupNodeCreated([NotNull] INode e)
		{
			// With no subscribers the event field is null, so the event is only raised when
			// someone is listening.
			if (GroupNodeCreated != null) {
				GroupNodeCreated(this, new ItemEventArgs<INode>(e));
			}
		}

		/// <summary>
		/// Adjusts the size of all group nodes in the current selection to the smallest layout that fits the contained nodes.
		/// </summary>
		public virtual void AdjustGroupNodeSize()
		{
			AdjustGroupNodeSize(GraphControl.SelectedNodes);
		}

		/// <summary>
		/// Adjusts the size of all group nodes in the given enumeration of nodes to the smallest layout that fits the contained nodes.
		/// </summary>
		public virtual void AdjustGroupNodeSize(IEnumerable<INode> nodes)
		{
			// When every node is a top-level child, no node is nested, so no group node needs
			// resizing and the method does nothing.
			if (Graph.Nodes.Count != Graph.GetChildren(null).Count) {
				// there are nested nodes, so group nodes may need adjustment
				var undoSupport = Graph.Lookup(typeof(IUndoSupport)) as IUndoSupport;
				ICompoundEdit edit = null;
				// A set removes duplicate nodes, so a group given twice is resized only once.
				var groupNodes = new HashSet<INode>(nodes);
				if (undoSupport != null) {
					edit = undoSupport.BeginEdit(ResourceStrings.Get("AdjustGroupNodeSize.UndoName"), ResourceStrings.Get("AdjustGroupNodeSize.RedoName"), groupNodes, null);
				}
				// The compound edit is committed in finally, so the adjustments made before an
				// exception still end up as one undo step.
				try {
					// A single group is resized on its own, since no other given group can be
					// among its descendants.
					if (groupNodes.Count == 1) {
						foreach (var node in groupNodes) {
							if (Graph.IsGroupNode(node)) {
								Graph.AdjustGroupNodeLayout(node);
							}
						}
					} else {
						foreach (var node in groupNodes) {
							// Descendants are handled bottom-up so an inner group reaches its
							// final size before any group that encloses it is fitted around it.
							foreach (var descendant in Graph.GetGroupingSupport().GetDescendantsBottomUp(node)) {
								// Only descendants that are themselves in the given set are
								// resized; other nested groups keep their size.
								if (groupNodes.Contains(descendant) && Graph.IsGroupNode(descendant)) {
									Graph.AdjustGroupNodeLayout(descendant);
								}
							}
							if (Graph.IsGroupNode(node)) {
								Graph.AdjustGroupNodeLayout(node);
							}
						}
					}
				} finally {
					if (edit != null) {
						edit.Commit();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the group selection command is enabled.
		/// </summary>
		[System.Reflection.Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		public bool AllowGroupSelection {
			get {
				return allowGroupSelection;
			}
			set {
				allowGroupSelection = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the adjust group node size command is enabled.
		/// </summary>
		[System.Reflection.Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		public bool AllowAdjustGroupNodeSize {
			get {
				return allowAdjustGroupNodeSize;
			}
			set {
				allowAdjustGroupNodeSize = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the ungroup selection command is enabled.
		/// </summary>
		[System.Reflection.Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		public bool AllowUngroupSelection {
			get {
				return allowUngroupSelection;
			}
			set {
				allowUngroupSelection = value;
			}
		}

		/// <summary>
		/// Gets or sets whether group editing commands are enabled at all.
		/// </summary>
		[DefaultValue(false)]
		[System.Reflection.Obfuscation(StripAfterObfuscation=false, Exclude=true)]
		public bool AllowGroupingOperations {
			get {
				return allowGroupingOperations;
			}
			set {
				allowGroupingOperations = value;
			}
		}
	}
}
