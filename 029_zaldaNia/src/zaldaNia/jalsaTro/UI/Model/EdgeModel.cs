using System;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Input;

namespace zaldaNia.jalsaTro.UI.Model
{
    /// <summary>
    /// A decorator for <see cref="IEdge"/> that provides lookups that make it
    /// possible to use these edges in jalsaTro components.
    /// </summary>
    public class EdgeModel : ItemModel<IEdge>
    {
		
        /// <summary>
        /// Instantiates an empty edge decorator.
        /// </summary>
        public EdgeModel() : this(null) {}


        /// <summary>
        /// Instantiates an edge decorator for a given edge.
        /// </summary>
        /// <param name="edge">The edge to decorate</param>
        public EdgeModel(IEdge edge) : base(edge) {}

        /// <summary>
        /// The edge that is decorated.
        /// </summary>
        public IEdge Edge
        {
            get { return Item; }
            set { Item = value; }
        }

        
        /// <summary>
        /// Provides support for lookups that are needed to use an <see cref="IEdge"/>
        /// in jalsaTro components.
        /// </summary>
        protected override object Lookup(IEdge edge, Type type, ILookupSource nextLookup, ILookupSource lastLookup)
        {
            // The style and handle source are answered before the style's own context is asked, so
            // a style cannot replace them.
            if (type == typeof(IEdgeStyle))
			{
				return edge.Style;
			}
			if (type == typeof(IHandleSource))
			{
				return new EdgeHighlightHandles(edge);
			}
			// Every other type goes to the style's renderer context first; only when it yields
			// null do the defaults below apply.
			IEdgeStyle style = edge.Style;
			if (style != null)
			{
				object result = style.Renderer.GetContext(edge, style).Lookup(type);
				if (result != null)
				{
					return result;
				}
			}
			if (type == typeof(IPositionHandle))
			{
				return new EdgeHandles(edge);
			}
			if (type == typeof(IBendFinder))
			{
				return new EdgeEditorHandle(edge);
			}
			if (type == typeof(CanvasItemModel))
			{
				return new EdgeSelectionRenderer();
			}
			if (type == typeof(IFilteredCandidateProvider))
			{
				return new zaldaNia.jalsaTro.UI.Input.PortCandidateProvider(edge);
			}
			if (type == typeof(ICandidateProvider))
			{
				return new zaldaNia.jalsaTro.UI.Input.EdgePortCandidateProvider2(edge);
			}
			if (type == typeof(IListEnumerable<IBend>))
			{
				return edge.Bends;
			}
			if (type == typeof(IEdgeSnapHandler))
			{
				return EdgeSegmentSnapper.Instance;
			}
			if (type == typeof(IOrthogonalEdgeEditor))
			{
				return ServiceRegistry.h().GetOrthogonalEdgeEditor();
			}
			if (type == typeof(IEdgeHandleProvider))
			{
				return new EdgeHandleProvider(null, edge);
			}
			// An edge without a style is passed on to the last lookup in the chain for this type.
			if (type == typeof(IBoxHitTester))
			{
				if (style == null)
				{
					return lastLookup.Lookup(type);
				}
				return style.Renderer.GetMarqueeTestable(edge, style);
			}
			if (type == typeof(IPathMeasure))
			{
				// An edge without a style still gets a path measure built from its ports and bends
				// alone.
				if (style == null)
				{
					return new EdgePath(edge);
				}
				return style.Renderer.CreatePathMeasure(edge, style);
			}
			if (type == typeof(IHitTestable))
			{
				if (style == null)
				{
					return new EdgeSnapHandles(edge);
				}
				return style.Renderer.GetHitTestable(edge, style);
			}
			if (type == typeof(IEdgeSegmentLocator))
			{
				return ServiceRegistry.h().GetEdgeSegmentLocatorFactory().Invoke(edge);
			}
			if (type == typeof(FocusPaintableKey))
			{
				return new EdgeFocusIndicatorRenderer();
			}
			if (type == typeof(HighlightPaintableKey))
			{
				return new EdgeHighlightRenderer();
			}
			if (type == typeof(IItemHandler))
			{
				return ServiceRegistry.h().GetEdgeSnapLineProvider();
			}
			else
			{
				// Types not handled above are passed on to the last lookup in the chain.
				return lastLookup.Lookup(type);
			}
        }

        /// <summary>
        /// Simple path measure implementation based upon the ports and bends of an edge.
        /// This will be used when the edge has no style.
        /// </summary>
        internal class EdgePath : IPathMeasure
        {
            private readonly IEdge edge;

            public EdgePath(IEdge edge)
            {
                this.edge = edge;
            }

			private GeometryPath CreatePath()
            {
                // An edge whose ports share one owner and that has fewer than two bends is drawn
                // as a square loop rather than a straight polyline.
                if (edge.SourcePort.Owner == edge.TargetPort.Owner && edge.Bends.Count < 2)
                {
                    return CreateSelfLoopPath(false);
                }
                // Capacity covers the start point, every bend and the end point.
                GeometryPath path =
                    new GeometryPath(edge.Bends.Count + 2);
                path.MoveTo(edge.SourcePort.Location);
                foreach (IBend bend in edge.Bends)
                {
                    path.LineTo(bend.Location);
                }
                path.LineTo(edge.TargetPort.Location);
                return path;
            }

			private GeometryPath CreateSelfLoopPath(bool arc)
            {
                zaldaNia.Canvas.Geometry.IPoint srcLoc = edge.SourcePort.Location;
                double x0 = srcLoc.X;
                double y0 = srcLoc.Y;
                zaldaNia.Canvas.Geometry.IPoint tgtLoc = edge.TargetPort.Location;
                double x3 = tgtLoc.X;
                double y3 = tgtLoc.Y;

                double ox, oy;
                // With one bend, that bend is used as the far corner of the loop.
                if (edge.Bends.Count > 0)
                {
                    ox = edge.Bends[0].Location.X;
                    oy = edge.Bends[0].Location.Y;
                }
                else
                {
                    // With no bends, the corner sits 15 units outside the node on the side where
                    // the port midpoint lies; a midpoint within 2 units of the centre counts as
                    // the left or top side.
                    double gap = 15;
                    INode srcNode = edge.SourcePort.Owner as INode;
                    if (srcNode != null)
                    {
                        IRectangle layout = srcNode.Layout;
                        double centerx = layout.X + layout.Width*0.5;
                        double centery = layout.Y + layout.Height*0.5;
                        // For example, a 100 wide node at x 0 with both ports at x 80 has a
                        // midpoint of 80, which is past centre 50 plus 2, so the corner goes to x
                        // 115.
                        if ((x0 + x3)*0.5 > centerx + 2)
                        {
                            ox = layout.X + layout.Width + gap;
                        }
                        else
                        {
                            ox = layout.X - gap;
                        }
                        if ((y0 + y3)*0.5 > centery + 2)
                        {
                            oy = layout.Y + layout.Height + gap;
                        }
                        else
                        {
                            oy = layout.Y - gap;
                        }
                    }
                    else
                    {
                        // An owner that is not a node gives no layout, so the corner is offset
                        // from the port locations instead.
                        ox = x0 + gap;
                        oy = y3 + gap;
                    }
                }

                return arc ? EdgePathFactory.CreateArcPath(x0, y0,
                                                                  ox, oy,
                                                                  x3, y3)
                           : EdgePathFactory.CreateRectangularPath(x0, y0,
                                                                  ox, oy,
                                                                  x3, y3);
            }

            /// <summary>
            /// Returns if the tangent for the specified ratio could be determined and the tangent information if so.
            /// </summary>
            /// <param name="ratio">The coordinate of the line as a ratio betwen 0.0 and 1.0.</param>
            /// <param name="p">Returns the position of the tangent.</param>
            /// <param name="tangent">Returns the tangent.</param>
            /// <returns>
            /// True if the <see cref="IPathMeasure"/> allows determining the direction for the given ratio and <paramref name="p"/>
            /// and <paramref name="tangent"/> have been initialized.
            /// False if the tangent cannot be determined for the <paramref name="ratio"/>.
            /// In this case <paramref name="p"/> and <paramref name="tangent"/> have undefined values.
            /// </returns>
            public bool GetTangent(double ratio, out PointD p, out PointD tangent)
            {
                GeometryPath path = CreatePath();
                if (path != null)
                {
                    return path.GetTangent(ratio, out p, out tangent);
                }
                else
                {
                    // A null path gives a fixed origin point and a unit tangent along x, and
                    // reports failure.
                    p = PointD.Origin;
                    tangent = new PointD(1, 0);
                    return false;
                }
            }

            /// <summary>
            /// Returns if the tangent for the specified ratio for a given <paramref name="segmentIndex"/> of this <see cref="IPathMeasure"/> could be determined and the tangent information if so.
            /// </summary>
            /// <param name="segmentIndex">The index of the segment get the tangent for.</param>
            /// <param name="ratio">The coordinate of the line as a ratio betwen 0.0 and 1.0.</param>
            /// <param name="p">Returns the position of the tangent.</param>
            /// <param name="tangent">Returns the tangent.</param>
            /// <returns>
            /// True if the <see cref="IPathMeasure"/> allows determining the direction for the given ratio and <paramref name="p"/>
            /// and <paramref name="tangent"/> have been initialized.
            /// False if the tangent cannot be determined for the <paramref name="ratio"/>.
            /// In this case <paramref name="p"/> and <paramref name="tangent"/> have undefined values.
            /// </returns>
            public bool GetTangent(int segmentIndex, double ratio, out PointD p, out PointD tangent)
            {
                GeometryPath path = CreatePath();
                if (path != null)
                {
                    return path.GetTangent(segmentIndex, ratio, out p, out tangent);
                }
                else
                {
                    p = PointD.Origin;
                    tangent = new PointD(1, 0);
                    return false;
                }
            }

            /// <summary>
            /// Returns the number of segments for this <see cref="IPathMeasure" />.
            /// </summary>
            /// <returns> The count of segments. </returns>
            public int GetSegmentCount()
            {
                // Must agree with the segment counts of the paths built by CreatePath.
                if (edge.SourcePort.Owner == edge.TargetPort.Owner && edge.Bends.Count < 2)
                {
                    // A square loop is built from one move and four line steps, which gives four
                    // segments.
                    return 4;
                }
                else
                {
                    // A polyline with n bends has n plus 1 segments.
                    return edge.Bends.Count + 1;
                }
            }

            /// <summary>
            /// Returns the <see cref="IPathMeasure" /> as <see cref="GeometryPath" /> 
            /// </summary>
            /// <returns>The path representation as <see cref="GeometryPath" /></returns>
            public GeometryPath GetPath()
            {
                return CreatePath();
            }
        }
    }
}
