/*
 * Draws a simplified overview of a graph by turning each edge and node into a lightweight WPF
 * visual collected in one container layer. CreateVisual builds the container from scratch, while
 * UpdateVisual walks the current items in the same order and reuses, replaces, trims or appends
 * visuals slot by slot. Every item gets a visual creator from a per-kind style: plain nodes, group
 * nodes (non-leaves of the graph's node hierarchy) and edges. The built-in rectangle and polyline
 * styles hand out themselves as the creator and remember the item last passed to them, so a
 * creator must be used right after it is obtained.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Windows;
using zaldaNia.jalsaTro.UI.Drawing.Common;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing 
{
	/// <summary>
	/// Creates a simplified visualization of a graph that is suitable for an overview.
	/// </summary>
	public class OverviewRenderer : IVisualCreator 
	{
		private readonly IGraph graph;
		private INodeStyle nodeStyle;
		private IEdgeStyle edgeStyle;
		private INodeStyle groupNodeStyle;
		
		/// <summary>
		/// The style factories are virtual and called here, so a derived override runs before the
		/// derived constructor body and cannot rely on derived fields.
		/// </summary>
		public OverviewRenderer(IGraph graph)
		{
			if(graph == null) { throw new System.ArgumentNullException("graph"); }
			this.graph = graph;
			this.nodeStyle = CreateNodeStyle();
		    this.groupNodeStyle = CreateGroupNodeStyle();
			this.edgeStyle = CreateEdgeStyle();
		}

		/// <summary>
		/// Creates the default edge style.
		/// </summary>
		protected virtual IEdgeStyle CreateEdgeStyle()
		{
			return new PolylineEdgeStyle2(zaldaNia.Canvas.Drawing.Pens.Black);
		}

        /// <summary>
        /// Creates the default node style.
        /// </summary>
        protected virtual INodeStyle CreateNodeStyle()
        {
            return new RectangleNodeStyle(System.Windows.Media.Brushes.Gray, zaldaNia.Canvas.Drawing.Pens.Black);
        }

        /// <summary>
        /// Creates the default group node style.
        /// </summary>
        protected virtual INodeStyle CreateGroupNodeStyle()
        {
            return new RectangleNodeStyle(System.Windows.Media.Brushes.Transparent, zaldaNia.Canvas.Drawing.Pens.LightGray);
        }

		/// <summary>
		/// Gets or sets the overview node style.
		/// </summary>
		public INodeStyle OverviewNodeStyle 
		{
			get { return nodeStyle; }
			set { nodeStyle = value; }
		}

		/// <summary>
		/// Gets or sets the overview group node style.
		/// </summary>
		public INodeStyle OverviewGroupNodeStyle
		{
			get { return groupNodeStyle; }
			set { groupNodeStyle = value; }
		}		

		/// <summary>
		/// Gets or sets the overview edge style.
		/// </summary>
		public IEdgeStyle OverviewEdgeStyle 
		{
			get { return edgeStyle; }
			set { edgeStyle = value; }
		}

		/// <summary>
		/// Yields all edges first and then the nodes, so the position of an item in the container
		/// is stable as long as the graph's item order is. With no hierarchy, every graph node is
		/// listed; otherwise the nodes come from the hierarchy's own IEnumerable&lt;INode&gt;
		/// lookup if it offers one, else from the elements it enumerates.
		/// </summary>
		private IEnumerable<IModelItem> GetItems(IHierarchy<INode> hierarchy)
		{
            if (hierarchy == null)
            {
                return new ConcatenatedEnumerable<IModelItem, IEdge, INode>(graph.Edges, graph.Nodes);
            }
            IEnumerable<IModelItem> nodes;
            var collectionLookup = hierarchy.Lookup(typeof (IEnumerable<INode>)) as IEnumerable<INode>;
            if (collectionLookup != null)
            {
                nodes = new CovariantEnumerable<INode, IModelItem>(collectionLookup);
            }
            else
            {
                nodes = new CovariantEnumerable<INode, IModelItem>(HierarchyExtensions.Elements<INode>(hierarchy));
            }
		    return new ConcatenatedEnumerable<IModelItem, IEdge, IModelItem>(graph.Edges, nodes);
		}

		/// <summary>
		/// Returns the style used for the given node.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <returns></returns>
		protected virtual INodeStyle GetNodeStyle(INode node) 
        {
            return nodeStyle;
		}

		/// <summary>
		/// Returns the style used for the given group node.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <returns></returns>
		protected virtual INodeStyle GetGroupNodeStyle(INode node) 
        {
            return groupNodeStyle;
		}

		/// <summary>
		/// Returns the style used for the given edge.
		/// </summary>
		/// <param name="edge">The edge.</param>
		/// <returns></returns>
		protected virtual IEdgeStyle GetEdgeStyleRenderer(IEdge edge) 
		{
			return edgeStyle;
		}

		#region IVisualCreator

		/// <summary>
		/// Renders the graph as overview.
		/// </summary>
		/// <param name="ctx"></param>
		/// <returns></returns>
		Visual IVisualCreator.CreateVisual(IPaintContext ctx) 
		{
			var container = new OverviewContainer();
			DrawItems(ctx, container);
		    return container;
		}

		/// <summary>
		/// Looks the hierarchy up on the graph at each paint, so adding or removing grouping
		/// support changes how nodes are classified on the next draw.
		/// </summary>
		private void DrawItems(IPaintContext ctx, OverviewContainer container)
		{
            var hierarchy = graph.Lookup(typeof(IHierarchy<INode>)) as IHierarchy<INode>;
            IEnumerable<IModelItem> items = GetItems(hierarchy);
            IEnumerator<IModelItem> enumerator = items.GetEnumerator();
            AddItems(hierarchy, enumerator, ctx, container);
		}
		#endregion

        /// <summary>
        /// Appends one visual per remaining item, continuing from wherever the enumerator currently
        /// stands, which lets UpdateItems hand over a partly consumed enumerator. Items that are
        /// neither nodes nor edges, or that yield no creator or no visual, leave no slot, so
        /// container.Children, container.edges and container.visuals always stay the same length
        /// and index i in each refers to the same item.
        /// </summary>
        private void AddItems(IHierarchy<INode> hierarchy, IEnumerator<IModelItem> enumerator, IPaintContext ctx, OverviewContainer container)
        {
            while (enumerator.MoveNext())
            {
                IModelItem item = enumerator.Current;
                IVisualCreator creator;
                if (item is INode)
                {
                    var node = (INode) item;
                    // Without a hierarchy every node counts as a leaf; a node with children gets
                    // the group style instead.
                    if (hierarchy == null || hierarchy.IsLeaf(node))
                    {
                        creator = CreateNodeVisual(ctx, node);
                    }
                    else
                    {
                        creator = CreateGroupNodeVisual(ctx, node);
                    }
                }
                else if (item is IEdge)
                {
                    creator = CreateEdgeVisual(ctx, (IEdge) item);
                }
                else
                {
                    continue;
                }
                if (creator == null)
                {
                    continue;
                }
                Visual innerContainer = creator.CreateVisual(ctx);
                if (innerContainer == null)
                {
                    continue;
                }
                container.Children.Add(innerContainer);
                container.edges.Add(item);
                container.visuals.Add(creator);
            }
        }

		/// <summary>
		/// Updates all items, replacing visuals whose creator has changed and removing surplus ones.
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="container"></param>
		private void UpdateItems(IPaintContext ctx, OverviewContainer container) 
		{
            // Reconciles the container with the graph in a single pass over the items in GetItems
            // order, matching the n-th drawable item to slot n.
            var hierarchy = graph.Lookup(typeof(IHierarchy<INode>)) as IHierarchy<INode>;
            IEnumerable<IModelItem> items = GetItems(hierarchy);
			int index = 0;
            IEnumerator<IModelItem> enumerator = items.GetEnumerator();
            bool hasMore = true;

			// first, try to sync existing items
            while (container.edges.Count > index && (hasMore = enumerator.MoveNext()))
            {
                IModelItem item = enumerator.Current;
                IVisualCreator creator;
                if (item is INode)
                {
                    var node = (INode) item;
                    if (hierarchy == null || hierarchy.IsLeaf(node))
                    {
                        creator = CreateNodeVisual(ctx, node);
                    }
                    else
                    {
                        creator = CreateGroupNodeVisual(ctx, node);
                    }
                }
                else if (item is IEdge)
                {
                    creator = CreateEdgeVisual(ctx, (IEdge) item);
                }
                else
                {
                    continue;
                }
                if (creator == null)
                {
                    continue;
                }

                // Creators are compared by reference. The built-in styles return themselves, so
                // this differs only when another style now applies, for example when a leaf became
                // a group node or a style property was replaced, and then a fresh visual is built
                // for the slot.
                if (container.visuals[index] != creator)
                {
                    Visual innerContainer = creator.CreateVisual(ctx);
                    if (innerContainer == null)
                    {
                        // When the new creator gives no visual the slot index is not advanced, so
                        // the next item is matched against this same slot.
                        continue;
                    }
                    container.Children[index] = null;
                    container.Children[index] = innerContainer;
                    container.edges[index] = item;
                    container.visuals[index] = creator;
                    ++index;
                    continue;
                }

                Visual oldInnerContainer = container.Children[index];
                // The creator may reuse the old visual or return a different one; only a different
                // instance has to be written back into the slot.
                Visual newInnerContainer = creator.UpdateVisual(ctx, oldInnerContainer);
                if (newInnerContainer == null)
                {
                    // Stops syncing; slots from index on are removed below and the enumerator,
                    // already past the current item, continues in AddItems.
                    break;
                }
                if (oldInnerContainer != newInnerContainer)
                {
                    container.Children[index] = newInnerContainer;
                }

                ++index;
            }

			// remove old items here!
            if (container.Children.Count > index)
            {
                for (int i = container.Children.Count - 1; i >= index; i--)
                {
                    container.Children.RemoveAt(i);
                }
                container.edges.RemoveRange(index, container.edges.Count - index);
                container.visuals.RemoveRange(index, container.visuals.Count - index);
            }

            // then add the remaining items
            if (hasMore)
            {
                AddItems(hierarchy, enumerator, ctx, container);
            }
		}

		/// <summary>
		/// Returns the visual creator for the given node.
		/// </summary>
		protected virtual IVisualCreator CreateNodeVisual(IPaintContext ctx, INode node)
		{
            INodeStyle style = GetNodeStyle(node);
            if (style != null)
            {
                return style.Renderer.GetVisualCreator(node, style);
            }
            return null;
		}

		/// <summary>
		/// Returns the visual creator for the given group node.
		/// </summary>
		protected virtual IVisualCreator CreateGroupNodeVisual(IPaintContext ctx, INode node)
		{
            INodeStyle style = GetGroupNodeStyle(node);
            if (style != null)
            {
                return style.Renderer.GetVisualCreator(node, style);
            }
            return null;
		}

		/// <summary>
		/// Returns the visual creator for the given edge.
		/// </summary>
		protected virtual IVisualCreator CreateEdgeVisual(IPaintContext ctx, IEdge edge)
		{
            IEdgeStyle style = GetEdgeStyleRenderer(edge);
            if (style != null)
            {
                return style.Renderer.GetVisualCreator(edge, style);
            }
            return null;
		}

		/// <summary>
		/// Updates the given visual.
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="oldVisual"></param>
		/// <returns></returns>
		Visual IVisualCreator.UpdateVisual(IPaintContext ctx, Visual oldVisual) 
		{
			// Anything other than one of this renderer's containers, including null, is discarded
			// and rebuilt from scratch.
			var container = oldVisual as OverviewContainer;
			if (container == null) 
			{ 
				return ((IVisualCreator) this).CreateVisual(ctx);
			}
			UpdateItems(ctx, container);
			return container;
		}

		#region Nested type: RectangleNodeStyle

		/// <summary>
		/// Draws a node as an axis-parallel rectangle with a fixed brush and pen and never takes
		/// part in hit testing or marquee selection. One instance serves every node:
		/// GetVisualCreator stores the node in a field, and CreateVisual, UpdateVisual and
		/// GetBounds read that field, so they describe the node most recently passed in.
		/// </summary>
		private class RectangleNodeStyle : INodeStyle, INodeStyleRenderer, IVisualCreator, IBoundsProvider 
		{
			private Brush brush;
			private Pen pen;
		    private INode node;

			public RectangleNodeStyle(Brush brush, Pen pen) 
			{
				this.brush = brush;
				this.pen = pen;
			}

            [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
			public void Install(ICanvasInstallContext context, INode item) { throw new System.NotSupportedException(); }
			public object Clone() { return MemberwiseClone(); }

            public INodeStyleRenderer Renderer
            {
                get { return this; }
            }

            public IVisualCreator GetVisualCreator(INode item, INodeStyle style)
            {
                // Overwrites the remembered node; callers such as AddItems and UpdateItems use the
                // returned creator immediately, before asking for the next item's creator.
                node = item;
                return this;
            }

	        public IBoundsProvider GetBoundsProvider(INode item, INodeStyle style)
            {
                return this;
            }

	        public IVisibilityTest GetVisibilityTest(INode item, INodeStyle style)
            {
                return VisibilityTests.Always;
            }

	        public IHitTestable GetHitTestable(INode item, INodeStyle style)
            {
                return HitTests.Never;
            }

	        public IBoxHitTester GetMarqueeTestable(INode item, INodeStyle style)
            {
                return ConstantInBoxTest.Never;
            }

            public ILookupSource GetContext(INode item, INodeStyle style)
            {
                return Lookups.Empty;
            }
            
            public IShapeGeometry GetShapeGeometry(INode node, INodeStyle style)
            {
                return EmptyShapeGeometry.Instance;
            }

            /// <summary>
            /// Sizes the rectangle from the node's layout and places it with the layout's position
            /// and size through WindowsExtensions.SetBounds.
            /// </summary>
            public Visual CreateVisual(IPaintContext ctx) {
				var bounds = node.Layout;
                var ctrl = new Rectangle { Width = bounds.Width, Height = bounds.Height, Fill = brush };
				WindowsExtensions.ApplyPen(ctrl, pen);
				ctrl.AllowDrop = true;
				WindowsExtensions.SetBounds(ctrl, new Rect(bounds.X, bounds.Y, bounds.Width, bounds.Height));
				return ctrl;
			}

			/// <summary>
			/// Reuses any Rectangle, resetting corner radii, fill, pen, size and bounds so that
			/// every property a different creator might have set is overwritten; any other visual
			/// type is replaced by a new rectangle.
			/// </summary>
			public Visual UpdateVisual(IPaintContext ctx, Visual oldVisual) 
			{
				var bounds = node.Layout;
                if(oldVisual is Rectangle)
				{
                    var ctrl = (Rectangle)oldVisual;
                    WindowsExtensions.SetBounds(ctrl, new Rect(bounds.X, bounds.Y, bounds.Width, bounds.Height));
				    ctrl.RadiusX = ctrl.RadiusY = 0.0;
				    ctrl.Fill = brush;
				    WindowsExtensions.ApplyPen(ctrl, pen);
				    ctrl.Width = bounds.Width;
				    ctrl.Height = bounds.Height;
				    WindowsExtensions.SetBounds(ctrl, new Rect(bounds.X, bounds.Y, bounds.Width, bounds.Height));
				    ctrl.AllowDrop = true;
				    return ctrl;
				}
				return CreateVisual(ctx);
			}

	        /// <summary>
	        /// Returns only the node's size anchored at the origin, not its position; a node with
	        /// layout (10, 20, 30, 40) yields (0, 0, 30, 40).
	        /// </summary>
	        public RectD GetBounds(ICanvasContext ctx)
	        {
	            var bounds = node.Layout;
                return new RectD(0, 0, bounds.Width, bounds.Height);
	        }
	    }

		#endregion

		#region Nested type: PolylineEdgeStyle2

        /// <summary>
        /// Draws an edge as straight segments from the source port through every bend to the target
        /// port. Like the node style, one instance is shared and GetVisualCreator remembers the
        /// edge that the next CreateVisual or UpdateVisual will draw.
        /// </summary>
        private class PolylineEdgeStyle2 : IEdgeStyle, IEdgeStyleRenderer, IVisualCreator
		{
			private readonly Pen pen;
			private IEdge edge;

			public PolylineEdgeStyle2(Pen pen) { this.pen = pen; }

            public IEdgeStyleRenderer Renderer
            {
                get { return this; }
            }

            [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
            public void Install(ICanvasInstallContext context, IEdge item) { throw new System.NotSupportedException(); }
            public object Clone() { return MemberwiseClone(); }

            public IPathMeasure CreatePathMeasure(IEdge edge, IEdgeStyle style)
			{
				return EmptyEdgePath.Instance;
			}

            public IVisualCreator GetVisualCreator(IEdge item, IEdgeStyle style)
            {
                edge = item;
                return this;
            }

	        public IBoundsProvider GetBoundsProvider(IEdge item, IEdgeStyle style)
	        {
                // Edges report unbounded bounds, so their extent is never used to cull them.
                return RectBounds.Unbound;
	        }

	        public IVisibilityTest GetVisibilityTest(IEdge item, IEdgeStyle style)
	        {
                return VisibilityTests.Always;
	        }

	        public IHitTestable GetHitTestable(IEdge item, IEdgeStyle style)
	        {
                return HitTests.Never;
	        }

	        public IBoxHitTester GetMarqueeTestable(IEdge item, IEdgeStyle style)
            {
                return ConstantInBoxTest.Never;
            }

            public ILookupSource GetContext(IEdge item, IEdgeStyle style)
            {
                return Lookups.Empty;
            }

            public Visual CreateVisual(IPaintContext ctx) {
				var visual = new EdgePathVisual();
				visual.Update(edge, pen);
				return visual;
			}

			/// <summary>
			/// Reuses the visual only when it is an EdgePathVisual, letting that visual skip
			/// redrawing when nothing changed.
			/// </summary>
			public Visual UpdateVisual(IPaintContext ctx, Visual oldVisual) 
			{
			    var visual = oldVisual as EdgePathVisual;
				if (visual == null) 
				{
					return CreateVisual(ctx);
				}
				visual.Update(edge, pen);
				return visual;
			}

            // draws the polyline through the source port, all bends and the target port
            // and redraws it only if the pen or one of these points has changed
            private sealed class EdgePathVisual : DrawingVisual 
            {
                /// <summary>
                /// Pen of the last redraw, compared by reference, so an equal but different Pen
                /// instance still forces a redraw.
                /// </summary>
                private Pen previousPen;
                /// <summary>
                /// Cached polyline: index 0 is the source port location, 1 to n are the n bends in
                /// order, and the last is the target port location.
                /// </summary>
                private readonly List<Point> points = new List<Point>();

                internal void Update(IEdge edge, Pen newPen) 
                {
                    // A mismatched point count means bends were added or removed, so the cache
                    // cannot be compared and the path is rebuilt. Example: an edge with 2 bends
                    // needs 4 points, and bend i-1 is checked against points[i] for i = 1 and 2.
                    if (newPen == previousPen && points.Count == edge.Bends.Count + 2)
                    {
                        var start = points[0];
                        var source = edge.SourcePort.Location;
                        // Coordinates are compared exactly; any movement of a port or bend,
                        // however small, triggers a full redraw.
                        if (start.X == source.X && start.Y == source.Y)
                        {
                            var end = points[points.Count - 1];
                            var target = edge.TargetPort.Location;
                            if (end.X == target.X && end.Y == target.Y)
                            {
                                bool unchanged = true;
                                for (int i = 1; i < points.Count - 1; i++)
                                {
                                    var pt = points[i];
                                    var location = edge.Bends[i - 1].Location;
                                    if (pt.X != location.X || pt.Y != location.Y)
                                    {
                                        unchanged = false;
                                        break;
                                    }
                                }
                                if (unchanged)
                                {
                                    return;
                                }
                            }
                        }
                    }
                    // The pen must be stored before drawing, because UpdatePath draws with
                    // previousPen.
                    previousPen = newPen;
                    UpdatePath(edge);
                }

                private void UpdatePath(IEdge edge)
                {
                    points.Clear();
                    // Grows the list capacity once to the needed size so that adding points does
                    // not reallocate for edges with many bends.
                    if (points.Capacity < (edge.Bends.Count + 2)) 
                    {
                        points.Capacity = edge.Bends.Count + 2;
                    }
                    {
                        var spt = edge.SourcePort.Location;
                        points.Add(new Point(spt.X, spt.Y));
                        foreach (IBend bend in edge.Bends)
                        {
                            points.Add(new Point(bend.Location.X, bend.Location.Y));
                        }
                    }
                    {
                        var tpt = edge.TargetPort.Location;
                        points.Add(new Point(tpt.X, tpt.Y));
                    }
                    UpdatePath();
                }

                /// <summary>
                /// Replaces the visual's whole content: the figure is open and unfilled, each
                /// segment is stroked with no smooth join, and the geometry is drawn with no brush.
                /// points always holds at least the two port locations when this runs, so points[0]
                /// exists and at least one segment is drawn.
                /// </summary>
                private void UpdatePath()
                {
                    using (DrawingContext ctCtx = RenderOpen())
                    {
                        var path = new StreamGeometry();
                        using (StreamGeometryContext ctx = path.Open())
                        {
                            ctx.BeginFigure(points[0], false, false);
                            for (int i = 1; i < points.Count; i++)
                            {
                                ctx.LineTo(points[i], true, false);
                            }
                        }
                        ctCtx.DrawGeometry(null, previousPen, path);
                    }
                }
			}
		}

		#endregion

		#region Nested type: OverviewContainer

        /// <summary>
        /// Holds the drawn visuals as children; edges records the model item of each child and
        /// visuals the creator that produced it, both in the same order as the children.
        /// </summary>
        private class OverviewContainer : CanvasLayer 
		{
            internal List<IModelItem> edges = new List<IModelItem>();
            internal List<IVisualCreator> visuals = new List<IVisualCreator>();
		}

		#endregion
	}
}

namespace zaldaNia.jalsaTro.UI.Drawing.Common
{
}
