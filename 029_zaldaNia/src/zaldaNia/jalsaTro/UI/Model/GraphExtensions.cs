using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using zaldaNia.Canvas.Geometry;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.LabelModels;
using zaldaNia.jalsaTro.UI.PortLocationModels;
using zaldaNia.Support;

namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// This static class provides many convenience methods for processing graphs.
	/// </summary>
	public static class GraphExtensions
	{
		#region ------------------- CLEAR GRAPH ------------------------------

		/// <summary>
		/// Removes all elements contained in the <paramref name="graph"/>.
		/// </summary>
		/// <param name="graph"></param>
		public static void Clear([NotNull] this IGraph graph)
		{
			// if there is a hierarchy, remove the descendants of its root bottom-up
			IHierarchy<INode> hierarchy = graph.Get<IHierarchy<INode>>();
			// Descendants are removed bottom-up, so child nodes go before their parents. The root
			// itself is never among them, so it is never removed.
			if (hierarchy != null)
			{
				IEnumerable<INode> descendants = HierarchyExtensions.GetDescendantsBottomUp(hierarchy, hierarchy.Root);
				foreach (INode node in descendants)
				{
					// Removing an item can take its dependent items with it. Each item is
					// therefore checked again before it is removed.
					if (graph.Contains(node))
						graph.Remove(node);
				}
			}
			else
			{
				// Each loop walks over a copy of the collection, because removing items changes
				// the live collection while it is being enumerated.
				foreach (INode node in new List<INode>(graph.Nodes))
				{
					if (graph.Contains(node))
						graph.Remove(node);
				}
			}
			// Edges, ports and labels left after the node removal are cleared in that order. The
			// Contains checks make the steps tolerate items that have already gone with their
			// owners.
			foreach (IEdge edge in new List<IEdge>(graph.Edges))
			{
				if (graph.Contains(edge))
					graph.Remove(edge);
			}
			foreach (IPort port in new List<IPort>(graph.Ports))
			{
				if (graph.Contains(port))
					graph.Remove(port);
			}
			foreach (ILabel label in new List<ILabel>(graph.NodeLabels))
			{
				if (graph.Contains(label))
					graph.Remove(label);
			}
			foreach (ILabel label in new List<ILabel>(graph.EdgeLabels))
			{
				if (graph.Contains(label))
					graph.Remove(label);
			}
		}

		#endregion


		/// <summary>
		/// Returns the last item in the given list.
		/// </summary>
		/// <param name="list">The input list.</param>
		/// <returns>The last item.</returns>
		[NotNull]
		public static T Last<T>([NotNull] this IListEnumerable<T> list)
		{
			// An empty list gives the index -1 here.
			return list[list.Count - 1];
		}

		/// <summary>
		/// Returns the first item in the given list.
		/// </summary>
		/// <param name="list">The input list.</param>
		/// <returns>The first item.</returns>
		[NotNull]
		public static T First<T>([NotNull] this IListEnumerable<T> list)
		{
			// An empty list gives the index 0 here, which has no item.
			return list[0];
		}

		/// <summary>
		/// Determines whether <paramref name="port" /> belongs to <paramref name="owner" />, either directly
		/// or through edges whose ports are owned by other edges.
		/// </summary>
		/// <remarks>
		/// This method is helpful because port owners might be either nodes or edges.
		/// </remarks>
		public static bool IsReachable([NotNull] IPort port, [NotNull] IPortOwner owner)
		{
			// Ports can be owned by edges whose own ports are owned by further edges. This makes
			// ownership a chain that has to be followed.
			var edge = port.Owner as IEdge;
			if (port.Owner == owner)
			{
				return true;
			}
			
			// A port owned directly by a node can only match through the direct comparison above.
			if (edge == null || owner == null)
			{
				return false;
			}
			if (edge == owner)
			{
				return true;
			}
			// needs recursive descent
			var edges = new List<IEdge>();
			// The visited set stops the walk when edges reference each other in a cycle. Each edge
			// is expanded at most once.
			var visited = new Dictionary<IEdge, bool>();
			// add the host of item if it is an edge
			edges.Add(edge);
			visited[edge] = true;

			// The list is used as a stack, so the walk is depth-first. It stops at the first owner
			// that matches.
			while (edges.Count > 0)
			{
				IEdge tmp = edges[edges.Count - 1];
				edges.RemoveAt(edges.Count - 1);

				if (tmp == owner)
				{
					return true;
				}
				if (tmp == null)
				{
					continue;
				}

				var sourceOwner = tmp.SourcePort.Owner;
				if (sourceOwner == owner)
				{
					return true;
				}

				var targetOwner = tmp.TargetPort.Owner;
				if (targetOwner == owner)
				{
					return true;
				}

				// Only owners that are edges are followed further. Node owners end that branch.
				var sourceEdge = sourceOwner as IEdge;
				if (sourceEdge != null && !visited.ContainsKey(sourceEdge))
				{
					edges.Add(sourceEdge);
					visited[sourceEdge] = true;
				}

				var targetEdge = targetOwner as IEdge;
				if (targetEdge != null && !visited.ContainsKey(targetEdge))
				{
					edges.Add(targetEdge);
					visited[targetEdge] = true;
				}
			}
			return false;
		}

		/// <summary>
		/// Sizes are applied in this order: the maximum first, then the minimum enclosed area is
		/// added, then the minimum. When they conflict, the later steps win.
		/// </summary>
		internal static RectD ClampBounds([NotNull] this INode node, RectD preferredBounds)
		{
			// Empty preferred bounds mean that the node's current layout is used instead.
			if (preferredBounds.IsEmpty)
			{
				preferredBounds = node.Layout.ToRectD();
			}
			IItemSizeProvider<INode> sizeProvider = node.Get<IItemSizeProvider<INode>>();
			if (sizeProvider == null)
			{
				// A node without a size provider keeps the preferred bounds unchanged.
				return preferredBounds;
			}
			var bounds = preferredBounds;

			SizeD maximumSize = sizeProvider.GetMaximumSize(node);
			if (!maximumSize.IsEmpty)
			{
				if (bounds.Width > maximumSize.Width)
				{
					// The size is shrunk around the same center. For example, 200x50 bounds with a
					// 100x100 maximum become 100x50 with the center unchanged.
					bounds = RectD.FromCenter(bounds.Center, SizeD.Min(bounds.Size, maximumSize));
				}
				else if (bounds.Height > maximumSize.Height)
				{
					bounds = RectD.FromCenter(bounds.Center, SizeD.Min(bounds.Size, maximumSize));
				}
			}
			var minimumEnclosedArea = sizeProvider.GetMinimumEnclosedArea(node);
			if (!RectangleExtensions.IsEmpty(minimumEnclosedArea))
			{
				// The bounds grow to enclose this area, which can move the center.
				bounds += minimumEnclosedArea;
			}

			SizeD minimum = sizeProvider.GetMinimumSize(node);
			if (!minimum.IsEmpty)
			{
				if (bounds.Width < minimum.Width)
				{
					// The size is grown around the center. For example, 20x40 bounds with a 30x30
					// minimum become 30x40.
					bounds = RectD.FromCenter(bounds.Center, SizeD.Max(bounds.Size, minimum));
				}
				else if (bounds.Height < minimum.Height)
				{
					bounds = RectD.FromCenter(bounds.Center, SizeD.Max(bounds.Size, minimum));
				}
			}
			return bounds;
		}

		/// <summary>
		/// Returns the graph that belongs to the given <paramref name="context"/>.
		/// </summary>
		/// <param name="context">The context to get the graph for</param>
		/// <returns>The graph or null if none could be found.</returns>
		[CanBeNull]
		public static IGraph GetGraph([CanBeNull] this IInputModeContext context)
		{
			// The lookups run from the context, to the type registry, to the canvas control's
			// lookup, and finally to a graph control's own graph. The first hit wins.
			if (context == null)
				return null;

			var graph = context.Get<IGraph>();
			if (graph != null)
				return graph;

			// The registry is asked twice: once to check whether it can supply a graph, and once
			// to get that graph.
			if (ServiceRegistry.GetInstance().GetTypeRegistry().ProvidesGraph(context))
			{
				return ServiceRegistry.GetInstance().GetTypeRegistry().GetGraph(context);
			}

			var canvasControl = context.CanvasControl;
			if (canvasControl == null)
				return null;

			graph = canvasControl.Get<IGraph>();
			if (graph != null)
				return graph;

			if (canvasControl is GraphControl)
			{
				return ((GraphControl)canvasControl).Graph;
			}
			return null;
		}

		/// <summary>
		/// Refreshes the displays of the context's graph or, if there is none, invalidates the canvas control.
		/// </summary>
		/// <param name="context">The context to invalidate.</param>
		public static void InvalidateContext([CanBeNull] this IInputModeContext context)
		{
			// A graph refresh is used when there is a graph. Otherwise only the canvas is
			// invalidated.
			if (context == null) return;
			var graph = context.GetGraph();
			if (graph != null)
			{
				graph.RefreshDisplays();
			}
			else
			{
				var canvasControl = context.CanvasControl;
				if (canvasControl != null)
				{
					canvasControl.Invalidate();
				}
			}
		}

		/// <summary>
		/// Returns the selection that belongs to the given <paramref name="context"/>.
		/// </summary>
		/// <param name="context">The context to get the selection for</param>
		/// <returns>The selection or null if none could be found.</returns>
		[CanBeNull]
		public static ISelectionModel GetSelection([CanBeNull] this IInputModeContext context)
		{
			if (context != null)
			{
				// The context's own selection takes precedence over the canvas control's
				// selection.
				var selection = context.Get<ISelectionModel>();

				if (selection != null)
					return selection;

				var canvasControl = context.CanvasControl;
				if (canvasControl == null)
					return null;

				selection = canvasControl.Get<ISelectionModel>();
				if (selection != null)
					return selection;

				if (canvasControl is GraphControl)
				{
					return ((GraphControl)canvasControl).Selection;
				}
			}
			return null;
		}

		#region ------------------------ Node and Edge API ------------------------

		/// <summary>
		/// Returns the owner of the edge's source port as an <see cref="INode"/> or null.
		/// </summary>
		[CanBeNull]
		public static INode GetSourceNode([NotNull] this IEdge edge)
		{
			// When the source port is owned by an edge, the result is null.
			return edge.SourcePort.Owner as INode;
		}

		/// <summary>
		/// Returns the owner of the edge's target port as an <see cref="INode"/> or null.
		/// </summary>
		[CanBeNull]
		public static INode GetTargetNode([NotNull] this IEdge edge)
		{
			return edge.TargetPort.Owner as INode;
		}

		/// <summary>
		/// Determines whether the <paramref name="edge"/> is a self-loop.
		/// </summary>
		public static bool IsSelfLoop([NotNull] this IEdge edge)
		{
			// Owners are compared, not ports. An edge between two different ports of the same node
			// counts as a self-loop.
			return edge.SourcePort.Owner == edge.TargetPort.Owner;
		}

		/// <summary>
		/// Reverses the direction of given; The source port will be the target port and vice-versa.
		/// Bends will be re-created in opposite order.
		/// </summary>
		/// <param name="graph">The graph the edge belongs to.</param>
		/// <param name="edge">The edge to reverse.</param>
		public static void Reverse([NotNull] this IGraph graph, [NotNull] IEdge edge)
		{
			// copy bends
			IBend[] oldBends = new IBend[edge.Bends.Count];
			// The bend locations and tags are copied before anything changes, because the original
			// bends are removed below.
			int index = 0;
			foreach (var bend in edge.Bends)
			{
				oldBends[index] = new OwnedLocation(edge, bend.Location.ToPointD());
				oldBends[index].Tag = bend.Tag;
				index++;
			}

			// An edge whose source and target port are the same has nothing to swap.
			if (edge.SourcePort != edge.TargetPort)
			{
				graph.ReconnectEdge(edge, edge.TargetPort, edge.SourcePort);
			}

			// With zero bends or one bend, the bend order is already the same in both directions.
			if (oldBends.Length > 1)
			{
				RemoveAllBends(graph, edge);
				// Each copy is inserted at index 0. Walking the old order therefore leaves the
				// bends in reverse order. For example, A,B,C becomes C,B,A.
				foreach (var oldBend in oldBends)
				{
					var newBend = graph.AddBend(edge, 0, oldBend.Location.ToPointD());
					newBend.Tag = oldBend.Tag;
				}
			}
		}

		#endregion

		/// <summary>
		/// Gets the default bounds of a new node, placed at the origin.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <returns>
		/// A RectD at the origin with the default node size of the graph.
		/// </returns>
		public static RectD GetDefaultNodeBounds([NotNull] this IGraph graph)
		{
			// The node's top-left corner is at the origin, not its center.
			return new RectD(PointD.Origin, graph.NodeDefaults.Size);
		}

		/// <summary>
		/// Gets the index of the specified bend at its owner.
		/// </summary>
		/// <param name="bend">The bend to inquire about its index.</param>
		/// <returns>The index of the specified bend at its owner or -1.</returns>
		public static int GetIndex([NotNull] this IBend bend)
		{
			var owner = bend.Owner;
			if (owner != null && owner.Bends.Count > 0)
			{ // performance optimization
				if (owner.Bends[owner.Bends.Count - 1] == bend)
				{
					return owner.Bends.Count - 1;
				}
				int index = 0;
				foreach (var bend1 in owner.Bends)
				{
					if (bend1 == bend)
					{
						return index;
					}
					index++;
				}
			}
			// The result is -1 when the bend has no owner or is not among the owner's bends.
			return -1;
		}

		/// <summary>
		/// Gets the index of the specified label at its owner.
		/// </summary>
		/// <param name="label">The label to inquire about its index.</param>
		/// <returns>The index of the specified label at its owner or -1.</returns>
		public static int GetIndex([NotNull] this ILabel label)
		{
			var owner = label.Owner;
			if (owner != null && owner.Labels.Count > 0)
			{ // performance optimization
				if (owner.Labels[owner.Labels.Count - 1] == label)
				{
					return owner.Labels.Count - 1;
				}
				int index = 0;
				foreach (var bend1 in owner.Labels)
				{
					if (bend1 == label)
					{
						return index;
					}
					index++;
				}
			}
			// The result is -1 when the label has no owner or is not among the owner's labels.
			return -1;
		}

		/// <summary>
		/// Removes a <see cref="INode"/> or an <see cref="IEdge"/> from this graph.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <param name="portOwner">The egde or node, which will be removed from the graph.</param>
		/// <exception cref="ArgumentOutOfRangeException">portOwner is neither an <see cref="INode"/> nor an <see cref="IEdge"/>.</exception>
		public static void Remove([NotNull] this IGraph graph, [NotNull] IPortOwner portOwner)
		{
			// Any other kind of owner is rejected instead of being ignored.
			if (portOwner is INode)
			{
				graph.Remove((INode)portOwner);
			}
			else if (portOwner is IEdge)
			{
				graph.Remove((IEdge)portOwner);
			}
			else
			{
				throw new ArgumentOutOfRangeException("portOwner", "Is neither INode nor IEdge.");
			}
		}

		/// <summary>
		/// Removes a <see cref="INode"/> or an <see cref="IEdge"/> from this graph.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <param name="labeledItem">The egde or node, which will be removed from the graph.</param>
		/// <exception cref="ArgumentOutOfRangeException">labeledItem is neither an <see cref="INode"/> nor an <see cref="IEdge"/>.</exception>
		public static void Remove([NotNull] this IGraph graph, [NotNull] ILabelOwner labeledItem)
		{
			// Only nodes and edges are accepted as label owners here.
			if (labeledItem is INode)
			{
				graph.Remove((INode)labeledItem);
			}
			else if (labeledItem is IEdge)
			{
				graph.Remove((IEdge)labeledItem);
			}
			else
			{
				throw new ArgumentOutOfRangeException("labeledItem", "Is neither INode nor IEdge.");
			}
		}

		/// <summary>
		/// Adds a new bend to this edge at the desired location.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <param name="edge">The edge to add the bend at.</param>
		/// <param name="location">The coordinates of the bend.</param>
		/// <returns>The newly created bend.</returns>
		[NotNull]
		public static IBend AddBend([NotNull] this IGraph graph, [NotNull] IEdge edge, PointD location)
		{
			// The index equals the bend count, so the new bend is appended after the existing
			// bends.
			return graph.AddBend(edge, edge.Bends.Count, location);
		}

		/// <summary>
		/// Adds new bends to this edge at the desired locations.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <param name="edge">The edge to add the bend at.</param>
		/// <param name="locations">The coordinates of the new bends.</param>
		[NotNull]
		public static void AddBends([NotNull] this IGraph graph, [NotNull] IEdge edge, [NotNull] IEnumerable<PointD> locations)
		{
			foreach (PointD location in locations)
			{
				// if the graph does not permit bend creation, it is possible that less locations are added than we have entered.
				graph.AddBend(edge, edge.Bends.Count, location);
			}
		}

		/// <summary>
		/// Begins a transaction at the graph's <see cref="IUndoManager"/> for the given items.
		/// If there is no undo manager, a transaction that does nothing is returned.
		/// </summary>
		/// <param name="graph">The graph that provides the <see cref="IUndoManager"/>.</param>
		/// <typeparam name="T"></typeparam>
		/// <param name="undoName">The undo description string that is displayed in the tool tip of the undo button.</param>
		/// <param name="redoName">The redo description string that is displayed in the tool tip of the redo button.</param>
		/// <param name="items">A collection of items of type <typeparamref name="T"/>.</param>
		[NotNull]
		public static ITransaction CreateUndoUnit<T>([NotNull] this IGraph graph, [NotNull] string undoName, [NotNull] string redoName, [NotNull] IEnumerable<T> items) where T : IModelItem
		{
			var undoManager = graph.Get<IUndoManager>();
			// A transaction is always returned when there is no undo manager, so callers can end
			// or dispose it without checking.
			return undoManager == null ? new NullUndoUnit() : undoManager.BeginTransaction<T>(undoName, redoName, items);
		}

		/// <summary>
		/// Begins a transaction at the graph's <see cref="IUndoManager"/>.
		/// If there is no undo manager, a transaction that does nothing is returned.
		/// </summary>
		/// <param name="graph">The graph that provides the <see cref="IUndoManager"/>.</param>
		/// <param name="undoName">The undo description string that is displayed in the tool tip of the undo button.</param>
		/// <param name="redoName">The redo description string that is displayed in the tool tip of the redo button.</param>
		[NotNull]
		public static ITransaction CreateUndoUnit([NotNull] this IGraph graph, [NotNull] string undoName, [NotNull] string redoName)
		{
			var undoManager = graph.Get<IUndoManager>();
			return undoManager == null ? new NullUndoUnit() : undoManager.BeginTransaction(undoName, redoName);
		}

		/// <summary>
		/// Takes care of handling undo and redo using the given actions.
		/// </summary>
		/// <param name="graph">The graph that provides the <see cref="IUndoManager"/>.</param>
		/// <param name="undoName">The undo description string that is displayed in the tool tip of the undo button.</param>
		/// <param name="redoName">The redo description string that is displayed in the tool tip of the redo button.</param>
		/// <param name="undoAction">The action to be executed when the whole operation is undone.</param>
		/// <param name="redoAction">The action to be executed when the whole operation is redone.</param>
		public static void AddUndoableAction([NotNull] this IGraph graph, [NotNull] string undoName, [NotNull] string redoName, [NotNull] Action undoAction, [NotNull] Action redoAction)
		{
			var undoManager = graph.Get<IUndoManager>();
			// Without an undo manager, nothing is recorded. Neither action is run by this call.
			if (undoManager != null)
			{
				undoManager.AddUnit(new DelegateUndoUnit(undoName, redoName, undoAction, redoAction));
			}
		}

		#region API

		/// <summary>
		/// Creates a new <see cref="INode"/> with the given bounds and the provided style and adds it to the graph.
		/// </summary>
		[NotNull]
		public static INode CreateNode([NotNull] this IGraph graph, RectD bounds, [NotNull] INodeStyle style)
		{
			return graph.CreateNode(bounds, style, null);
		}

		#endregion

		#region ------------------ different kind of parameters based API

		/// <summary>
		/// Moves the node so that its center lies at the given location.
		/// </summary>
		/// <param name="graph">The graph the node belongs to.</param>
		/// <param name="node">The node.</param>
		/// <param name="center">The coordinates of the new center of the node.</param>
		public static void CenterNode([NotNull] this IGraph graph, INode node, PointD center)
		{
			var layout = node.Layout;
			// The size is kept and the top-left corner is shifted by half the size. For example,
			// center (100,50) with size 40x20 gives bounds at (80,40).
			graph.SetBounds(node, new RectD(center.X - layout.Width * 0.5, center.Y - layout.Height * 0.5, layout.Width, layout.Height));
		}

		/// <summary>
		/// Changes the size of the label to the preferred size of its style's renderer.
		/// </summary>
		/// <param name="graph">The graph the label belongs to.</param>
		/// <param name="label">The label for which to update the size.</param>
		public static void UpdateLabelSize([NotNull] this IGraph graph, [NotNull] ILabel label)
		{
			var labelStyle = label.Style;
			var size = labelStyle.Renderer.GetPreferredSize(label, labelStyle);
			var size2 = label.PreferredSize;
			// The preferred size is set only when it differs, which avoids a model change that
			// does nothing.
			if (size.Width != size2.Width || size.Height != size2.Height)
			{
				graph.SetLabelPreferredSize(label, size);
			}
		}

		/// <summary>
		/// Returns the size of a label with the given properties. 
		/// </summary>
		public static SizeD MeasureLabel([NotNull] this IGraph graph, [NotNull] ILabelOwner item, [NotNull] ILabelStyle labelStyle, [NotNull] ILabelModelParameter labelModelParameter, [NotNull] string text)
		{
			// A null tag is passed, so the measurement ignores any tag.
			return MeasureLabel(graph, item, labelStyle, labelModelParameter, text, (object)null);
		}

		/// <summary>
		/// Returns the size of a label with the given properties. 
		/// </summary>
		public static SizeD MeasureLabel([NotNull] this IGraph graph, [NotNull] ILabelOwner item, [NotNull] string text)
		{
			var defaults = GetLabelDefaults(graph, item);
			// The defaults for the owner's kind supply the style and the placement.
			return MeasureLabel(graph, item, defaults.Style, defaults.LabelModelParameter, text, (object)null);
		}

		/// <summary>
		/// Returns the size of a label with the given properties. 
		/// </summary>
		public static SizeD MeasureLabel([NotNull] this IGraph graph, [NotNull] ILabelOwner item, [NotNull] ILabelStyle labelStyle, [NotNull] ILabelModelParameter labelModelParameter, [NotNull] string text, [CanBeNull] object tag)
		{
			// create a dummy
			var label = new TextLabel(labelModelParameter, text) { Owner = item, Tag = tag, Style = labelStyle, PreferredSize = new SizeD(10, 10) };
			// The throwaway label is never added to the graph. Its 10x10 preferred size only fills
			// the property until the renderer reports the real size.
			return labelStyle.Renderer.GetPreferredSize(label, labelStyle);
		}

		/// <summary>
		/// Adds a label to the graph using the label defaults specified for the given item.
		/// </summary>
		/// <param name="graph">The graph to add the label to.</param>
		/// <param name="item">The node or edge to add the label to.</param>
		/// <param name="text">The text of the label.</param>
		/// <returns>The new label instance.</returns>
		[NotNull]
		public static ILabel AddLabel([NotNull] this IGraph graph, [NotNull] ILabelOwner item, [NotNull] string text)
		{
			return AddLabel(graph, item, GetLabelModelParameter(graph, item), GetLabelStyle(graph, item), text);
		}

		/// <summary>
		/// Adds a label to the graph using the label defaults specified for the given item.
		/// </summary>
		/// <param name="graph">The graph to add the label to.</param>
		/// <param name="item">The node or edge to add the label to.</param>
		/// <param name="text">The text of the label.</param>
		/// <param name="tag">The tag initially set for the label.</param>
		/// <returns>The new label instance.</returns>
		[NotNull]
		public static ILabel AddLabel([NotNull] this IGraph graph, [NotNull] ILabelOwner item, [NotNull] string text, [CanBeNull] object tag)
		{
			return AddLabel(graph, item, GetLabelModelParameter(graph, item), GetLabelStyle(graph, item), text, tag);
		}

		/// <summary>
		/// Enumerates the port owners at the other end of all edges of the given port owner.
		/// </summary>
		/// <typeparam name="T">Type parameter.</typeparam>
		[NotNull]
		public static IEnumerable<T> GetNeighbors<T>([NotNull] this IGraph graph, [NotNull] T portOwner) where T : class, IPortOwner
		{
			// A self-loop contributes no neighbour, and each edge contributes at most one owner.
			return new NeighborOwners<T>(portOwner, GetEdges(graph, (IPortOwner)portOwner));
		}

		/// <summary>
		/// Enumerates the source owners of the incoming edges of the given port owner.
		/// </summary>
		/// <typeparam name="T">Type parameter.</typeparam>
		[NotNull]
		public static IEnumerable<T> GetPredecessors<T>([NotNull] this IGraph graph, [NotNull] T portOwner) where T : class, IPortOwner
		{
			// Only source owners of incoming edges are yielded. Self-loops and owners that are not
			// of type T are skipped.
			return new PredecessorOwners<T>(portOwner, GetIncomingEdges(graph, (IPortOwner)portOwner));
		}

		/// <summary>
		/// Enumerates the target owners of the outgoing edges of the given port owner.
		/// </summary>
		/// <typeparam name="T">Type parameter.</typeparam>
		[NotNull]
		public static IEnumerable<T> GetSuccessors<T>([NotNull] this IGraph graph, [NotNull] T portOwner) where T : class, IPortOwner
		{
			// Only target owners of outgoing edges are yielded. Self-loops and owners that are not
			// of type T are skipped.
			return new SuccessorOwners<T>(portOwner, GetOutgoingEdges(graph, (IPortOwner)portOwner));
		}

		/// <summary>
		/// Gets the port owner at the other end of the edge. If <paramref name="owner"/> is the source,
		/// returns the target and vice versa.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="owner"/> is neither the source nor the target of the edge.</exception>
		/// <returns>the port owner at the other end of the edge.</returns>
		[NotNull]
		public static IPortOwner GetOpposite(this IEdge edge, [NotNull] IPortOwner owner)
		{
			// For a self-loop, the source check matches first and returns the same owner.
			if (edge.SourcePort.Owner == owner)
			{
				return edge.TargetPort.Owner;
			}
			if (edge.TargetPort.Owner == owner)
			{
				return edge.SourcePort.Owner;
			}
			// The edge must touch the owner at one of its ends.
			throw new ArgumentOutOfRangeException("owner", "The edge is not connected to the port owner.");
		}

		/// <summary>
		/// Gets the port at the other end of the edge. If <paramref name="port"/> is the source,
		/// returns the target and vice versa.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="port"/> is neither the source nor the target of the edge.</exception>
		/// <returns>the port at the other end of the edge.</returns>
		[NotNull]
		public static IPort GetOpposite(this IEdge edge, [NotNull] IPort port)
		{
			if (edge.SourcePort == port)
			{
				return edge.TargetPort;
			}
			if (edge.TargetPort == port)
			{
				return edge.SourcePort;
			}
			throw new ArgumentOutOfRangeException("port", "The edge is not connected to the port.");
		}

		/// <summary>
		/// Gets the number of incoming and outgoing edges at the <paramref name="portOwner"/>.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <param name="portOwner">The port owner.</param>
		/// <returns>the number of edges.</returns>
		public static int GetDegree([NotNull] this IGraph graph, [NotNull] IPortOwner portOwner)
		{
			// An owner without ports can have no edges, so the adjacency query is skipped.
			if (portOwner.Ports.Count == 0)
			{
				return 0;
			}
			return graph.GetAdjacentEdges(portOwner, EdgeDirections.All).Count;
		}

		/// <summary>
		/// Gets the number of incoming edges at the <paramref name="portOwner"/>.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <param name="portOwner">The port owner.</param>
		/// <returns>the number of edges.</returns>
		public static int GetInDegree([NotNull] this IGraph graph, [NotNull] IPortOwner portOwner)
		{
			if (portOwner.Ports.Count == 0)
			{
				return 0;
			}
			return graph.GetAdjacentEdges(portOwner, EdgeDirections.Incoming).Count;
		}

		/// <summary>
		/// Gets the number of outgoing edges at the <paramref name="portOwner"/>.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <param name="portOwner">The port owner.</param>
		/// <returns>the number of edges.</returns>
		public static int GetOutDegree([NotNull] this IGraph graph, [NotNull] IPortOwner portOwner)
		{
			if (portOwner.Ports.Count == 0)
			{
				return 0;
			}
			return graph.GetAdjacentEdges(portOwner, EdgeDirections.Outgoing).Count;
		}

		/// <summary>
		/// Gets the number of incoming and outgoing edges at the <paramref name="port"/>.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <param name="port">The port.</param>
		/// <returns>the number of edges.</returns>
		public static int GetDegree([NotNull] this IGraph graph, [NotNull] IPort port)
		{
			return graph.GetAdjacentEdges(port, EdgeDirections.All).Count;
		}

		/// <summary>
		/// Gets the number of incoming edges at the <paramref name="port"/>.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <param name="port">The port.</param>
		/// <returns>the number of edges.</returns>
		public static int GetInDegree([NotNull] this IGraph graph, [NotNull] IPort port)
		{
			return graph.GetAdjacentEdges(port, EdgeDirections.Incoming).Count;
		}

		/// <summary>
		/// Gets the number of outgoing edges at the <paramref name="port"/>.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <param name="port">The port.</param>
		/// <returns>the number of edges.</returns>
		public static int GetOutDegree([NotNull] this IGraph graph, [NotNull] IPort port)
		{
			return graph.GetAdjacentEdges(port, EdgeDirections.Outgoing).Count;
		}

		/// <summary>
		/// Removes all bends from the edge.
		/// </summary>
		/// <param name="graph">The graph.</param>
		public static void RemoveAllBends([NotNull] this IGraph graph, [NotNull] IEdge edge)
		{
			// The bends are copied first, because removing them changes the live collection. They
			// are removed from last to first.
			if (edge.Bends.Count > 0)
			{
				var bends = new List<IBend>(edge.Bends.Count);
				bends.AddRange(edge.Bends);
				int index = bends.Count - 1;
				while (index >= 0)
				{
					graph.Remove(bends[index]);
					index--;
				}
			}
		}

		/// <summary>
		/// Changes the location of the port.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <param name="port">The port.</param>
		/// <param name="location">The new location.</param>
		public static void MovePort([NotNull] this IGraph graph, [NotNull] IPort port, PointD location)
		{
			// The location is mapped to the closest parameter of the port's current model. It may
			// not hit the point exactly.
			var parameter = port.LocationModelParameter.Model.CreateParameter(port.Owner, location);
			// This is a reference comparison, so an equal new instance still triggers the update.
			if (parameter != port.LocationModelParameter)
			{
				graph.SetPortLocationParameter(port, parameter);
			}
		}

		/// <summary>
		/// Creates a new port at the given location using the default location model of the owner.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <param name="portOwner">The owner.</param>
		/// <param name="location">The location of the new port.</param>
		/// <param name="style">The style of the new port.</param>
		[NotNull]
		public static IPort CreatePort(this IGraph graph, IPortOwner portOwner, PointD location, IPortStyle style)
		{
			// The default location model of the owner is used, not the model of any existing port.
			return graph.AddPort(portOwner, GetPortLocationParameter(graph, portOwner, location), style, null);
		}

		/// <summary>
		/// Gets an <see cref="IEdge"/> from <paramref name="from"/> to <paramref name="to"/> if one exists. 
		/// Otherwise, returns null. This method is <b>NOT</b> recursive.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <param name="from">The edge's source port owner.</param>
		/// <param name="to">The edge's target port owner.</param>
		/// <returns>The edge or null, if no such edge exists.</returns>
		[CanBeNull]
		public static IEdge GetEdge([NotNull] this IGraph graph, [NotNull] IPortOwner from, [NotNull] IPortOwner to)
		{
			// Only direct edges are found. Edges that end at ports owned by edges in between are
			// not followed.
			var srcEdges = graph.GetOutgoingEdges(from);
			if (srcEdges.Count == 0)
			{
				return null;
			}
			// With more than 3 outgoing edges, the incoming edges at the target are used whenever
			// that list is shorter. For example, 10 outgoing and 2 incoming edges mean 2 are
			// scanned.
			if (!(srcEdges.Count <= 3))
			{
				var targetEdges = graph.GetIncomingEdges(to);
				if (targetEdges.Count < srcEdges.Count)
				{
					// use tgtEdges
					if (targetEdges.Count == 0)
					{
						// The target has no incoming edges, so no edge can connect the two.
						return null;
					}
					foreach (var next in targetEdges)
					{
						if (next.SourcePort.Owner == from)
						{
							return next;
						}
					}
				}
			}
			// If the incoming list was scanned without a match, this loop runs as well.
			foreach (IEdge next in srcEdges)
			{
				if (next.TargetPort.Owner == to)
				{
					return next;
				}
			}
			return null;
		}

		/// <summary>
		/// Gets an <see cref="IEdge"/> from <paramref name="from"/> to <paramref name="to"/> if one exists. 
		/// Otherwise, returns null. This method is <b>NOT</b> recursive.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <param name="from">The edge's source port.</param>
		/// <param name="to">The edge's target port.</param>
		/// <returns>The edge or null, if no such edge exists.</returns>
		[CanBeNull]
		public static IEdge GetEdge([NotNull] this IGraph graph, [NotNull] IPort from, [NotNull] IPort to)
		{
			var srcEdges = graph.GetOutgoingEdges(from);
			if (srcEdges.Count == 0)
			{
				return null;
			}
			// With more than 3 outgoing edges, the shorter incoming list at the target port is
			// scanned instead.
			if (!(srcEdges.Count <= 3))
			{
				var targetEdges = graph.GetIncomingEdges(to);
				if (targetEdges.Count < srcEdges.Count)
				{
					// use tgtEdges
					if (targetEdges.Count == 0)
					{
						return null;
					}
					foreach (var next in targetEdges)
					{
						if (next.SourcePort == from)
						{
							return next;
						}
					}
				}
			}
			foreach (var next in srcEdges)
			{
				if (next.TargetPort == to)
				{
					return next;
				}
			}
			return null;
		}

		/// <summary>
		/// Moves the port to a new location, specified as relative to the center of the port owner. 
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <param name="port">The port.</param>
		/// <param name="relativeLocation">The relative location.</param>
		/// <exception cref="ArgumentOutOfRangeException">Port is not owned by a node</exception>
		public static void SetRelativeLocation([NotNull] this IGraph graph, [NotNull] IPort port, PointD relativeLocation)
		{
			var node = port.Owner as INode;
			if (node != null)
			{
				// The offset is taken from the node's center. For example, center (50,50) with
				// offset (10,-5) gives (60,45).
				MovePort(graph, port, node.Layout.GetCenterPoint() + relativeLocation);
				return;
			}
			// Ports owned by edges have no center to measure from, so they are rejected.
			throw new ArgumentOutOfRangeException("port", "Port is not owned by a node.");
		}

		/// <summary>
		/// Adds a label to the graph.
		/// </summary>
		/// <param name="graph">The graph to add the label to.</param>
		/// <param name="item">The node or edge to add the label to.</param>
		/// <param name="parameter">The label model parameter describing the model and the layout parameters of the label.</param>
		/// <param name="style">The <see cref="ILabelStyle"/> to create the <see cref="ILabel"/> with.</param>
		/// <param name="text">The text of the label.</param>
		/// <returns>The new label instance.</returns>
		[NotNull]
		public static ILabel AddLabel([NotNull] this IGraph graph, [NotNull] ILabelOwner item, [NotNull] ILabelModelParameter parameter, [NotNull] ILabelStyle style, [NotNull] string text)
		{
			// The first measurement uses a label that has not been added yet.
			var size = MeasureLabel(graph, item, style, parameter, text, (object)null);
			var result = graph.AddLabel(item, parameter, style, text, size, null);
			// update the size after initialization if the renderer is too big
			var size2 = result.Style.Renderer.GetPreferredSize(result, result.Style);
			// The renderer is asked again once the label is really in the graph, because its
			// result there can differ. The label is updated only on a change.
			if (size2 != size)
			{
				// record the size as label preferred size
				graph.SetLabelPreferredSize(result, size2);
			}
			return result;
		}

		/// <summary>
		/// Adds a label to the graph.
		/// </summary>
		/// <param name="graph">The graph to add the label to.</param>
		/// <param name="item">The node or edge to add the label to.</param>
		/// <param name="parameter">The label model parameter describing the model and the layout parameters of the label.</param>
		/// <param name="style">The <see cref="ILabelStyle"/> to create the <see cref="ILabel"/> with.</param>
		/// <param name="text">The text of the label.</param>
		/// <param name="preferredSize">The preferred size of the label.</param>
		/// <returns>The new label instance.</returns>
		[NotNull]
		public static ILabel AddLabel([NotNull] this IGraph graph, [NotNull] ILabelOwner item, [NotNull] ILabelModelParameter parameter, [NotNull] ILabelStyle style, [NotNull] string text, SizeD preferredSize)
		{
			// The given size is used as it is, without measuring.
			return graph.AddLabel(item, parameter, style, text, preferredSize, null);
		}

		/// <summary>
		/// Adds a label to the graph.
		/// </summary>
		/// <param name="graph">The graph to add the label to.</param>
		/// <param name="item">The node or edge to add the label to.</param>
		/// <param name="parameter">The label model parameter describing the model and the layout parameters of the label.</param>
		/// <param name="style">The <see cref="ILabelStyle"/> to create the <see cref="ILabel"/> with.</param>
		/// <param name="text">The text of the label.</param>
		/// <param name="tag">The tag initially set for the label.</param>
		/// <returns>The new label instance.</returns>
		[NotNull]
		public static ILabel AddLabel([NotNull] this IGraph graph, [NotNull] ILabelOwner item, [NotNull] ILabelModelParameter parameter, [NotNull] ILabelStyle style, [NotNull] string text, object tag)
		{
			// This measurement includes the tag, because rendering may depend on it.
			return graph.AddLabel(item, parameter, style, text, MeasureLabel(graph, item, style, parameter, text, tag), tag);
		}

		/// <summary>
		/// Adds a label to the graph using the label defaults specified for the given item.
		/// </summary>
		/// <param name="graph">The graph to add the label to.</param>
		/// <param name="item">The node or edge to add the label to.</param>
		/// <param name="parameter">The label model parameter describing the model and the layout parameters of the label.</param>
		/// <param name="text">The text of the label.</param>
		/// <returns>The new label instance.</returns>
		[NotNull]
		public static ILabel AddLabel([NotNull] this IGraph graph, [NotNull] ILabelOwner item, [NotNull] ILabelModelParameter parameter, [NotNull] string text)
		{
			return AddLabel(graph, item, parameter, GetLabelStyle(graph, item), text);
		}

		/// <summary>
		/// Enumerates the incoming edges for the given port owner.
		/// </summary>
		[NotNull]
		public static IListEnumerable<IEdge> GetIncomingEdges([NotNull] this IGraph graph, [NotNull] IPortOwner owner)
		{
			return graph.GetAdjacentEdges(owner, EdgeDirections.Incoming);
		}

		/// <summary>
		/// Enumerates the outgoing edges of the given <paramref name="owner"/>.
		/// </summary>
		[NotNull]
		public static IListEnumerable<IEdge> GetOutgoingEdges([NotNull] this IGraph graph, [NotNull] IPortOwner owner)
		{
			return graph.GetAdjacentEdges(owner, EdgeDirections.Outgoing);
		}

		/// <summary>
		/// Enumerates the edges of the given <paramref name="owner"/>.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <param name="owner">The owner for which to enumerate all edges.</param>
		/// <returns>All edges with neighboring nodes.</returns>
		[NotNull]
		public static IListEnumerable<IEdge> GetEdges([NotNull] this IGraph graph, [NotNull] IPortOwner owner)
		{
			return graph.GetAdjacentEdges(owner, EdgeDirections.All);
		}

		/// <summary>
		/// Enumerates the incoming edges for the given port.
		/// </summary>
		[NotNull]
		public static IListEnumerable<IEdge> GetIncomingEdges([NotNull] this IGraph graph, [NotNull] IPort owner)
		{
			return graph.GetAdjacentEdges(owner, EdgeDirections.Incoming);
		}

		/// <summary>
		/// Enumerates the outgoing edges for the given port.
		/// </summary>
		[NotNull]
		public static IListEnumerable<IEdge> GetOutgoingEdges([NotNull] this IGraph graph, [NotNull] IPort owner)
		{
			return graph.GetAdjacentEdges(owner, EdgeDirections.Outgoing);
		}

		/// <summary>
		/// Enumerates the edges for the given port.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <param name="owner">The port.</param>
		/// <returns>The enumeration.</returns>
		[NotNull]
		public static IListEnumerable<IEdge> GetEdges([NotNull] this IGraph graph, [NotNull] IPort owner)
		{
			return graph.GetAdjacentEdges(owner, EdgeDirections.All);
		}

		/// <summary>
		/// Adds a new port to the graph.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <param name="owner">The owner of the port.</param>
		/// <param name="location">The location of the port.</param>
		[NotNull]
		public static IPort CreatePort([NotNull] this IGraph graph, [NotNull] IPortOwner owner, PointD location)
		{
			return CreatePort(graph, owner, location, GetPortStyle(graph, owner));
		}

		/// <summary>
		/// Adds a new port to the graph.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <param name="owner">The owner of the port.</param>
		[NotNull]
		public static IPort CreatePort([NotNull] this IGraph graph, [NotNull] IPortOwner owner)
		{
			return CreatePort(graph, owner, GetPortLocationParameter(graph, owner), GetPortStyle(graph, owner));
		}

		/// <summary>
		/// Adds a new port to the graph.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <param name="owner">The owner of the port.</param>
		/// <param name="locationModelParameter">The location of the port.</param>
		[NotNull]
		public static IPort CreatePort([NotNull] this IGraph graph, [NotNull] IPortOwner owner, [NotNull] IPortLocationModelParameter locationModelParameter)
		{
			return graph.AddPort(owner, locationModelParameter, GetPortStyle(graph, owner), null);
		}

		/// <summary>
		/// Adds a new port to the graph.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <param name="owner">The owner of the port.</param>
		/// <param name="locationModelParameter">The location of the port.</param>
		/// <param name="portStyle">The style of the port.</param>
		[NotNull]
		public static IPort CreatePort([NotNull] this IGraph graph, [NotNull] IPortOwner owner, [NotNull] IPortLocationModelParameter locationModelParameter, [NotNull] IPortStyle portStyle)
		{
			return graph.AddPort(owner, locationModelParameter, portStyle, null);
		}

		#endregion

		/// <summary>
		/// Creates a node with the default size and style at the origin.
		/// </summary>
		/// <param name="graph">Graph to create a new node</param>
		/// <returns>a node with the default style.</returns>
		[NotNull]
		public static INode CreateNode(this IGraph graph)
		{
			// The top-left corner is at the origin, and the default style and size are used.
			return graph.CreateNode(new RectD(PointD.Origin, graph.NodeDefaults.Size), GetDefaultNodeStyle(graph), null);
		}

		/// <summary>
		/// Returns the graph and edge with specified item styles.
		/// </summary>
		/// <param name="graph">Graph to create a new edge</param>
		/// <param name="sourceNode">The source node of the new edge.</param>
		/// <param name="targetNode">The target node of the new edge.</param>
		/// <returns>The edge between two nodes with specified edge style.</returns>
		[NotNull]
		public static IEdge CreateEdge([NotNull] this IGraph graph, [NotNull] INode sourceNode, [NotNull] INode targetNode)
		{
			return graph.CreateEdge(sourceNode, targetNode, CreateEdgeStyle(graph), (object)null);
		}

		/// <summary>
		/// Returns the graph and edge with specified item styles.
		/// </summary>
		/// <param name="graph">Graph to create a new edge</param>
		/// <param name="sourceNode">The source node of the new edge.</param>
		/// <param name="targetNode">The target node of the new edge.</param>
		/// <param name="edgeStyle">The style of the new edge.</param>
		/// <returns>The edge between two nodes with specified edge style.</returns>
		[NotNull]
		public static IEdge CreateEdge([NotNull] this IGraph graph, [NotNull] INode sourceNode, [NotNull] INode targetNode, [NotNull] IEdgeStyle edgeStyle)
		{
			return graph.CreateEdge(sourceNode, targetNode, edgeStyle, (object)null);
		}

		/// <summary>
		/// Returns the graph and edge between two the ports with specified styles.
		/// </summary>
		/// <param name="graph">Graph to create a new edge</param>
		/// <param name="sourcePort">The source port of the new edge.</param>
		/// <param name="targetPort">The target port of the new edge.</param>
		/// <returns>The edge between two the ports with specified styles.</returns>
		[NotNull]
		public static IEdge CreateEdge([NotNull] this IGraph graph, [NotNull] IPort sourcePort, [NotNull] IPort targetPort)
		{
			return graph.CreateEdge(sourcePort, targetPort, CreateEdgeStyle(graph), (object)null);
		}

		/// <summary>
		/// Returns the graph and edge between two the ports with specified styles.
		/// </summary>
		/// <param name="graph">Graph to create a new edge</param>
		/// <param name="sourcePort">The source port of the new edge.</param>
		/// <param name="targetPort">The target port of the new edge.</param>
		/// <param name="edgeStyle">The style of the new edge.</param>
		/// <returns>The edge between two the ports with specified styles.</returns>
		[NotNull]
		public static IEdge CreateEdge([NotNull] this IGraph graph, [NotNull] IPort sourcePort, [NotNull] IPort targetPort, [NotNull] IEdgeStyle edgeStyle)
		{
			return graph.CreateEdge(sourcePort, targetPort, edgeStyle, (object)null);
		}

		/// <summary>
		/// Gets the default edge style of the graph.
		/// </summary>
		/// <param name="graph">The graph to get the edge style from.</param>
		/// <returns>A style instance that can be used to create an edge.</returns>
		[NotNull]
		public static IEdgeStyle CreateEdgeStyle([NotNull] this IGraph graph)
		{
			return graph.EdgeDefaults.CloneStyle();
		}

		/// <summary>
		/// Adds a new port to the graph.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <param name="owner">The owner of the port.</param>
		/// <param name="relativeLocation">The location of the port relative to the node's center</param>
		[NotNull]
		public static IPort AddPortAt([NotNull] this IGraph graph, [NotNull] INode owner, PointD relativeLocation)
		{
			// The offset is from the node's center, and the point is then mapped to the default
			// location model.
			return CreatePort(graph, (IPortOwner)owner, owner.Layout.GetCenterPoint() + relativeLocation, GetPortStyle(graph, owner));
		}

		/// <summary>
		/// Returns the graph and node with specified style, tag and position.
		/// </summary>
		/// <param name="graph">Graph to create a new node</param>
		/// <param name="location">The new node's centers location.</param>
		/// <returns>A node with specified style.</returns>
		[NotNull]
		public static INode CreateNode([NotNull] this IGraph graph, PointD location)
		{
			return CreateNode(graph, location, (object)null);
		}

		/// <summary>
		/// Returns the graph and node with specified style, tag and position.
		/// </summary>
		/// <param name="graph">Graph to create a new node</param>
		/// <param name="location">The new node's centers location.</param>
		/// <param name="tag">The new node's tag.</param>
		/// <returns>A node with specified style.</returns>
		[NotNull]
		public static INode CreateNode([NotNull] this IGraph graph, PointD location, [CanBeNull] object tag)
		{
			var size = graph.NodeDefaults.Size;
			// The location becomes the center. For example, (100,100) with a default size of 30x20
			// gives bounds at (85,90).
			return graph.CreateNode(new RectD(location.X - size.Width * 0.5, location.Y - size.Height * 0.5, size.Width, size.Height), GetDefaultNodeStyle(graph), tag);
		}

		/// <summary>
		/// Returns the graph and node with specified style, tag and desired <paramref name="location"/>.
		/// </summary>
		/// <param name="graph">Graph to create a new node</param>
		/// <param name="location">The new node's centers location.</param>
		/// <param name="style">The node's style.</param>
		/// <returns></returns>
		[NotNull]
		public static INode CreateNode([NotNull] this IGraph graph, PointD location, [NotNull] INodeStyle style)
		{
			var size = graph.NodeDefaults.Size;
			return graph.CreateNode(new RectD(location.X - size.Width * 0.5, location.Y - size.Height * 0.5, size.Width, size.Height), style, null);
		}

		/// <summary>
		/// Returns the graph and node with specified style, tag and desired <paramref name="bounds"/>.
		/// </summary>
		/// <param name="graph">Graph to create a new node</param>
		/// <param name="bounds">The new node's layout</param>
		/// <returns></returns>
		[NotNull]
		public static INode CreateNode([NotNull] this IGraph graph, RectD bounds)
		{
			return graph.CreateNode(bounds, GetDefaultNodeStyle(graph), null);
		}

		/// <summary>
		/// Returns the graph and node with specified style, tag and desired <paramref name="bounds"/>.
		/// </summary>
		/// <param name="graph">Graph to create a new node</param>
		/// <param name="bounds">The new node's layout</param>
		/// <param name="tag">The new node's tag.</param>
		/// <returns></returns>
		[NotNull]
		public static INode CreateNode([NotNull] this IGraph graph, RectD bounds, [CanBeNull] object tag)
		{
			return graph.CreateNode(bounds, GetDefaultNodeStyle(graph), tag);
		}

		/// <summary>
		/// Gets the default <see cref="INodeStyle"/> of the graph. 
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <returns>The default <see cref="INodeStyle"/></returns>
		[NotNull]
		public static INodeStyle GetDefaultNodeStyle([NotNull] this IGraph graph)
		{
			return graph.NodeDefaults.CloneStyle();
		}

		/// <summary>
		/// Gets the default port location for the given owner.
		/// </summary>
		/// <param name="graph">The graph to create create the default parameter for.</param>
		/// <param name="owner">The port owner.</param>
		/// <returns>A new instance of the default port location.</returns>
		[NotNull]
		public static IPortLocationModelParameter GetPortLocationParameter([NotNull] this IGraph graph, [NotNull] IPortOwner owner)
		{
			return GetPortDefaults(graph, owner).CreateLocationModelParameter(owner);
		}

		/// <summary>
		/// Gets the default port location for the given owner.
		/// </summary>
		/// <param name="graph">The graph to create create the default parameter for.</param>
		/// <param name="owner">The port owner.</param>
		/// <param name="location">The location on the owner to set the model parameter to.</param>
		/// <returns>The closest equivalent of <paramref name="location"/> that can be represented by the default location parameter.</returns>
		[NotNull]
		public static IPortLocationModelParameter GetPortLocationParameter([NotNull] this IGraph graph, [NotNull] IPortOwner owner, PointD location)
		{
			return GetPortDefaults(graph, owner).LocationModelParameter.Model.CreateParameter(owner, location);
		}

		/// <summary>
		/// Gets a new instance of the default label model parameter for the specified item. 
		/// </summary>
		/// <param name="graph">The graph to get the defaults from.</param>
		/// <param name="item">The node or edge that is owner for the label.</param>
		/// <returns>A new instance of the default <see cref="ILabelModelParameter"/></returns>
		[NotNull]
		public static ILabelModelParameter GetLabelModelParameter([NotNull] this IGraph graph, [NotNull] ILabelOwner item)
		{
			return GetLabelDefaults(graph, item).CreateLabelModelParameter(item);
		}

		/// <summary>
		/// Gets the group node label defaults if <paramref name="item" /> is a non-leaf <see cref="INode" /> of the grouping support,
		/// the node label defaults for other nodes, and the edge label defaults if <paramref name="item" /> is an <see cref="IEdge" />.
		/// Otherwise, gets new label defaults using a free label model.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <param name="item">The item.</param>
		/// <returns></returns>
		[NotNull]
		public static ILabelDefaults GetLabelDefaults([NotNull] this IGraph graph, [NotNull] ILabelOwner item)
		{
			if (item is INode)
			{
				var groupingSupport = graph.Get<IGroupingSupport>();
				// Non-leaf nodes in the grouping hierarchy get the group node defaults. A graph
				// without grouping support always uses the plain node defaults.
				if (groupingSupport != null && !groupingSupport.Hierarchy.IsLeaf((INode)item))
				{
					return groupingSupport.GroupNodeDefaults.Labels;
				}
				return graph.NodeDefaults.Labels;
			}
			if (item is IEdge)
			{
				return graph.EdgeDefaults.Labels;
			}
			// Owners that are neither nodes nor edges get new defaults on each call, built on a
			// free label model.
			return new LabelDefaults(FreeLabelModel.Instance.CreateParameter2());
		}

		/// <summary>
		/// Gets the group node port defaults if <paramref name="item" /> is a non-leaf <see cref="INode" /> of the grouping support,
		/// the node port defaults for other nodes, and the edge port defaults if <paramref name="item" /> is an <see cref="IEdge" />.
		/// Otherwise, gets new port defaults using an anchored location model.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <param name="item">The item.</param>
		[NotNull]
		public static IPortDefaults GetPortDefaults([NotNull] this IGraph graph, [NotNull] IPortOwner item)
		{
			if (item is INode)
			{
				var groupingSupport = graph.Get<IGroupingSupport>();
				if (groupingSupport != null && !groupingSupport.Hierarchy.IsLeaf((INode)item))
				{
					return groupingSupport.GroupNodeDefaults.Ports;
				}
				return graph.NodeDefaults.Ports;
			}
			if (item is IEdge)
			{
				return graph.EdgeDefaults.Ports;
			}
			// Owners that are neither nodes nor edges get new defaults on each call, anchored at
			// the origin.
			return new PortDefaults(AnchoredPortLocationModel.Instance.CreateParameter(PointD.Origin));
		}

		/// <summary>
		/// Gets a new instance of the default <see cref="IPortStyle"/>.
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <param name="owner">The port owner.</param>
		/// <returns></returns>
		[NotNull]
		public static IPortStyle GetPortStyle([NotNull] this IGraph graph, [NotNull] IPortOwner owner)
		{
			return GetPortDefaults(graph, owner).CreateStyle(owner);
		}

		/// <summary>
		/// Gets a new instance of the default <see cref="ILabelStyle"/> for the specified item. 
		/// </summary>
		/// <param name="graph">The graph to get create the default parameter for.</param>
		/// <param name="item">The node or edge that is owner for the label.</param>
		/// <returns>A new instance of the default <see cref="ILabelStyle"/></returns>
		[NotNull]
		public static ILabelStyle GetLabelStyle([NotNull] this IGraph graph, [NotNull] ILabelOwner item)
		{
			return GetLabelDefaults(graph, item).CreateLabelStyle(item);
		}

		/// <summary>
		/// Gets the grouping support of the graph (if any).
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <returns>An <see cref="IGroupingSupport"/> if one is registered with the graph, null otherwise.</returns>
		[CanBeNull]
		public static IGroupingSupport GetGraphHierarchy([NotNull] this IGraph graph)
		{
			return graph.Get<IGroupingSupport>();
		}

		/// <summary>
		/// Gets the folding view of the graph (if any).
		/// </summary>
		/// <param name="graph">The graph.</param>
		/// <returns>An <see cref="IFoldingView"/> if one is registered with the graph, null otherwise.</returns>
		[CanBeNull]
		public static IFoldingView GetLayoutContext([NotNull] this IGraph graph)
		{
			return graph.Get<IFoldingView>();
		}

		/// <summary>
		/// This unit wraps a pair of delegates, so any code can be undone and redone without a
		/// dedicated class.
		/// </summary>
		private sealed class DelegateUndoUnit : UndoUnitBase
		{
			private readonly Action undoAction;
			private readonly Action redoAction;

			public DelegateUndoUnit(string undoName, string redoName, Action undoAction, Action redoAction) : base(undoName, redoName)
			{
				this.undoAction = undoAction;
				this.redoAction = redoAction;
			}

			protected override void UndoCore()
			{
				undoAction();
			}

			protected override void RedoCore()
			{
				redoAction();
			}
		}

		/// <summary>
		/// All members do nothing. It stands in for a transaction when there is no undo manager.
		/// </summary>
		internal sealed class NullUndoUnit : ITransaction
		{
			public static readonly NullUndoUnit Instance = new NullUndoUnit();

			public void Dispose()
			{
			}

			public void Cancel()
			{
			}

			public void End()
			{
			}
		}

		/// <summary>
		/// The edge list is held, and a new enumerator is created on each enumeration.
		/// </summary>
		private sealed class NeighborOwners<T> : IEnumerable<T> where T : IPortOwner
		{
			private readonly T owner;
			private readonly IListEnumerable<IEdge> edges;

			public NeighborOwners(T owner, IListEnumerable<IEdge> edges)
			{
				this.owner = owner;
				this.edges = edges;
			}

			public IEnumerator<T> GetEnumerator()
			{
				return new NeighborEnumerator(owner, edges.GetEnumerator());
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			private sealed class NeighborEnumerator : IEnumerator<T>
			{
				private readonly IPortOwner owner;
				private readonly IEnumerator<IEdge> edges;
				private T current;

				public NeighborEnumerator(IPortOwner owner, IEnumerator<IEdge> edges)
				{
					this.owner = owner;
					this.edges = edges;
				}

				public void Dispose()
				{
					// Clearing the current value makes any read after Dispose throw.
					current = default(T);
					edges.Dispose();
				}

				public bool MoveNext()
				{
					// Edges whose other end is the owner itself or not a T are skipped until one
					// matches.
					while (edges.MoveNext())
					{
						var edge = edges.Current;
						var source = edge.SourcePort.Owner;
						// The source is tried first. On a self-loop neither end qualifies.
						if (source != owner && source is T)
						{
							current = (T)source;
							return true;
						}
						var target = edge.TargetPort.Owner;
						if (target != owner && target is T)
						{
							current = (T)target;
							return true;
						}
					}
					return false;
				}

				public void Reset()
				{
					edges.Reset();
				}

				public T Current
				{
					get
					{
						// Before the first MoveNext and after Dispose, the current value is the
						// default, so reading it throws.
						if (!Equals(current, default(T)))
						{
							return current;
						}
						throw new InvalidOperationException();
					}
				}

				object IEnumerator.Current
				{
					get { return Current; }
				}
			}
		}

		private sealed class SuccessorOwners<T> : IEnumerable<T> where T : IPortOwner
		{
			private readonly T owner;
			private readonly IListEnumerable<IEdge> edges;

			public SuccessorOwners(T owner, IListEnumerable<IEdge> edges)
			{
				this.owner = owner;
				this.edges = edges;
			}

			public IEnumerator<T> GetEnumerator()
			{
				return new SuccessorEnumerator(owner, edges.GetEnumerator());
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			private sealed class SuccessorEnumerator : IEnumerator<T>
			{
				private readonly IPortOwner owner;
				private readonly IEnumerator<IEdge> edges;
				private T current;

				public SuccessorEnumerator(IPortOwner owner, IEnumerator<IEdge> edges)
				{
					this.owner = owner;
					this.edges = edges;
				}

				public void Dispose()
				{
					current = default(T);
					edges.Dispose();
				}

				public bool MoveNext()
				{
					while (edges.MoveNext())
					{
						var target = edges.Current.TargetPort.Owner;
						if (target != owner && target is T)
						{
							current = (T)target;
							return true;
						}
					}
					return false;
				}

				public void Reset()
				{
					edges.Reset();
				}

				public T Current
				{
					get
					{
						// The current value is the default before the first MoveNext and after
						// Dispose, so reading it throws.
						if (!Equals(current, default(T)))
						{
							return current;
						}
						throw new InvalidOperationException();
					}
				}

				object IEnumerator.Current
				{
					get { return Current; }
				}
			}
		}

		private sealed class PredecessorOwners<T> : IEnumerable<T> where T : IPortOwner
		{
			private readonly T owner;
			private readonly IListEnumerable<IEdge> edges;

			public PredecessorOwners(T owner, IListEnumerable<IEdge> edges)
			{
				this.owner = owner;
				this.edges = edges;
			}

			public IEnumerator<T> GetEnumerator()
			{
				return new PredecessorEnumerator(owner, edges.GetEnumerator());
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			private sealed class PredecessorEnumerator : IEnumerator<T>
			{
				private readonly IPortOwner owner;
				private readonly IEnumerator<IEdge> edges;
				private T current;

				public PredecessorEnumerator(IPortOwner owner, IEnumerator<IEdge> edges)
				{
					this.owner = owner;
					this.edges = edges;
				}

				public void Dispose()
				{
					current = default(T);
					edges.Dispose();
				}

				public bool MoveNext()
				{
					while (edges.MoveNext())
					{
						var source = edges.Current.SourcePort.Owner;
						if (source != owner && source is T)
						{
							current = (T)source;
							return true;
						}
					}
					return false;
				}

				public void Reset()
				{
					edges.Reset();
				}

				public T Current
				{
					get
					{
						// The current value is the default before the first MoveNext and after
						// Dispose, so reading it throws.
						if (!Equals(current, default(T)))
						{
							return current;
						}
						throw new InvalidOperationException();
					}
				}

				object IEnumerator.Current
				{
					get { return Current; }
				}
			}
		}
	}
}
