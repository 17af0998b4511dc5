using System;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Shapes;
using JetBrains.Annotations;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Utils;

namespace zaldaNia.Controls
{
	/// <summary>
	/// This class can be used for rendering a custom edge decoration on top of edges in the graph.
	/// </summary>
	/// <remarks>The derived class has to override methods <see cref="GetStyle"/> and
	/// <see cref="GetTemplateDrawing"/>.
	/// </remarks>
	[System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude =  true, ApplyToMembers = false)]
	public abstract class EdgeDecorationInstaller : ICanvasObjectInstaller, ISelectionIndicatorInstaller, IHighlightIndicatorInstaller, IFocusIndicatorInstaller
	{
		/// <summary>
		/// Gets or sets which of the render context's transforms the decoration uses.
		/// </summary>
		/// <value>
		/// Defaults to <see langword="true"/>.
		/// </value>
		[DefaultValue(true)]
		public bool ShowClippedEdgePaths { get; set; } = true;

		/// <summary>
		/// Returns the pen used for rendering the edge path.
		/// </summary>
		/// <param name="canvas">The canvas control this decoration will be used in.</param>
		/// <param name="edge">The decorated edge.</param>
		[CanBeNull]
		protected abstract Pen GetStyle([NotNull] CanvasControl canvas, [NotNull] IEdge edge);

		/// <summary>
		/// Returns the drawing that is rendered at each bend of the edge.
		/// </summary>
		/// <param name="canvas">The canvas control this decoration will be used in.</param>
		/// <param name="edge">The decorated edge.</param>
		[CanBeNull]
		protected abstract Drawing GetTemplateDrawing([NotNull] CanvasControl canvas, [NotNull] IEdge edge);

		/// <summary>
		/// Adds a canvas object to the group that uses the drawings created in <see cref="GetTemplateDrawing"/> on top of edges.
		/// </summary>
		public ICanvasObject AddCanvasObject(ICanvasContext context, ICanvasObjectGroup group, object item)
		{
			var canvas = context.Canvas;
			// Anything that is not an edge gets no decoration, and null is returned instead of a
			// canvas object.
			var edge = item as IEdge;
			if (edge != null)
			{
				// The drawing and pen are fetched once here and captured by the renderer, so a
				// later change to what the overrides return shows up only for canvas objects added
				// after it.
				var drawing = GetTemplateDrawing(canvas, edge);
				var pen = GetStyle(canvas, edge);
				return group.AddChild(item, new CanvasObjectEdgeRenderer(drawing, pen, ShowClippedEdgePaths));
			}
			return null;
		}

		/// <summary>
		/// Canvas object descriptor that renders the edge path with the pen and the drawing at each bend of the edge.
		/// </summary>
		private sealed class CanvasObjectEdgeRenderer : ICanvasObjectDescriptor, IBoundsProvider, IVisibilityTestable, IVisualCreator
		{
			private readonly Drawing drawing;
			/// <summary>
			/// Reassigned by every Get*Provider call, so one descriptor serves whichever edge was
			/// asked about most recently.
			/// </summary>
			private IEdge edge;
			private readonly bool showClippedEdgePaths;

			[CanBeNull]
			private readonly Pen pen;

			public CanvasObjectEdgeRenderer(Drawing drawing, Pen pen, bool showClippedEdgePaths)
			{
				this.drawing = drawing;
				this.pen = pen;
				this.showClippedEdgePaths = showClippedEdgePaths;
			}

			public RectD GetBounds(ICanvasContext context)
			{
				// An edge without both ports yields empty bounds.
				var bounds = RectD.Empty;
				if (!HasValidEdge)
				{
					return bounds;
				}
				var geometry = CreateGeometry(edge);
				if (geometry != null)
				{
					var pathBounds = geometry.GetBounds();
					// With no pen the path is widened by one unit; dividing by zoom keeps the
					// margin constant on screen, e.g. thickness 2 at zoom 4 adds 0.5 world units.
					var size = pen != null ? pen.Thickness : 1;
					bounds = pathBounds.GetEnlarged(size / context.Zoom);
				}
				// Bends are added separately because the looked-up path geometry does not have to
				// pass through them, while a drawing is placed at each bend.
				foreach (var bend in edge.Bends)
				{
					var p = bend.Location;
					bounds += new PointD(p);
				}
				// A fixed 3-pixel margin on screen: 0.75 world units at zoom 4, 6 at zoom 0.5.
				return bounds.GetEnlarged(3 / context.Zoom);
			}

			public IVisualCreator GetVisualCreator(object item)
			{
				edge = item as IEdge;
				return HasValidEdge ? this : VisualCreator.Instance;
			}

			public bool IsDirty(ICanvasContext context, ICanvasObject canvasObject)
			{
				// Always dirty, so UpdateVisual runs on every repaint; DrawingVisualHost then
				// skips work when nothing has changed.
				return true;
			}

			public IBoundsProvider GetBoundsProvider(object item)
			{
				edge = item as IEdge;
				return HasValidEdge ? this : BoundsProvider.Empty;
			}

			public IVisibilityTestable GetVisibilityTestable(object item)
			{
				edge = item as IEdge;
				return HasValidEdge ? this : VisibilityTestable.Always;
			}

			public IHitTestable GetHitTestable(object item)
			{
				// The decoration never takes part in hit testing, so clicks reach the items
				// underneath.
				return HitTestable.Never;
			}

			public Visual CreateVisual(IRenderContext context)
			{
				return new DrawingVisualHost(showClippedEdgePaths).CreateInstance(context, edge, pen, drawing);
			}


			[CanBeNull]
			private static GeneralPath CreateGeometry(IEdge edge)
			{
				// A path geometry the edge provides takes precedence; otherwise a polyline runs
				// from the source port through each bend to the target port.
				var geometry = edge.Lookup<IPathGeometry>();
				if (geometry != null)
				{
					return geometry.GetPath();
				}
				// Capacity covers the source port, every bend and the target port.
				var p = new GeneralPath(edge.Bends.Count + 2);
				p.MoveTo(PortUtils.GetLocation(edge.SourcePort));
				foreach (IBend bend in edge.Bends)
				{
					p.LineTo(bend.Location);
				}
				p.LineTo(PortUtils.GetLocation(edge.TargetPort));
				return p;
			}

			public Visual UpdateVisual(IRenderContext context, Visual oldVisual)
			{
				// Reusing the host keeps its cached path, pen and bend visuals, so only what
				// changed is rebuilt.
				if (oldVisual is DrawingVisualHost host)
				{
					return host.CreateInstance(context, edge, pen, drawing);
				}
				return CreateVisual(context);
			}

			public bool IsVisible(ICanvasContext context, RectD rectangle)
			{
				if (HasValidEdge)
				{
					var source = PortUtils.GetLocation(edge.SourcePort);
					// Either end point lying in the rectangle is enough, which skips the loop over
					// the bends.
					if (rectangle.ContainsWithEps(source, 0))
					{
						return true;
					}
					var target = PortUtils.GetLocation(edge.TargetPort);
					if (rectangle.ContainsWithEps(target, 0))
					{
						return true;
					}
					//Fall back to conservative calculation using the overall bounds of the edge.
					double minX = source.X;
					double minY = source.Y;
					double maxX = minX;
					double maxY = minY;
					minX = Math.Min(target.X, minX);
					minY = Math.Min(target.Y, minY);
					maxX = Math.Max(target.X, maxX);
					maxY = Math.Max(target.Y, maxY);

					foreach(IBend bend in edge.Bends)
					{
						double locX = bend.Location.X;
						maxX = Math.Max(locX, maxX);
						minX = Math.Min(locX, minX);
						double locY = bend.Location.Y;
						minY = Math.Min(locY, minY);
						maxY = Math.Max(locY, maxY);
					}

					// The box is widened by the full pen thickness in world units, without
					// dividing by zoom.
					if (pen != null)
					{
						double offset = pen.Thickness;
						minX -= offset;
						minY -= offset;
						maxX += offset;
						maxY += offset;
					}

					var edgeBounds = new RectD(minX, minY, maxX - minX, maxY - minY);
					return rectangle.Intersects(edgeBounds);
				}
				// Edges lacking a source or target port are never visible.
				return false;
			}

			private bool HasValidEdge =>
			    edge != null && edge.SourcePort != null && edge.TargetPort != null;

			/// <summary>
			/// Caches the rendering result of the edge decoration for better performance.
			/// </summary>
			private sealed class DrawingVisualHost : VisualGroup
			{
				//the edge path of the last edge
				private GeneralPath lastPath = new GeneralPath(0);
				//the pen of the last style
				private Pen lastPen;
				//the inverted transform of the last render context
				private Matrix2D lastTransform;
				//the drawing of the last edge decoration
				private Drawing lastTemplateDrawing;

				private readonly bool showClippedEdgePaths;

				public DrawingVisualHost(bool showClippedEdgePaths = false)
				{
					// Child 0 is always the path; children 1 and up are the bend drawings, in bend
					// order.
					Children.Add(new Path { IsHitTestVisible = false });
					this.showClippedEdgePaths = showClippedEdgePaths;
				}

				/// <summary>
				/// Creates the visual and caches all values used to create it for faster access when creating a new visual
				/// and the old visual can be used.
				/// </summary>
				public Visual CreateInstance(IRenderContext context, IEdge edge, Pen pen, Drawing drawing)
				{
					// ShowClippedEdgePaths picks the view transform when true and the world
					// transform otherwise; bend locations below use the same choice.
					var transform = showClippedEdgePaths ? context.ViewTransform : context.WorldTransform;
					if (transform != Transform)
					{
						Transform = transform;
					}

					var path = CreateGeometry(edge);
					// Passing the inverse of the visual's transform to the path update offsets
					// that transform, so the path stays in place.
					var inverse = (Matrix2D) (System.Windows.Media.Transform) Transform.Inverse;
					// The path is rebuilt only when the geometry, the pen or the transform differs
					// from the values cached at the last rebuild.
					var pathChanged = path != null ? !path.IsEquivalentTo(lastPath) : lastPath != null;
					if (!inverse.Equals(lastTransform) || pathChanged || pen != lastPen)
					{
						var pathVisual = (Path) Children[0];
						if (path != null)
						{
							path.UpdatePath(pathVisual, null, pen, inverse, FillMode.Always);
						}
						else
						{
							pathVisual.Data = System.Windows.Media.Geometry.Empty;
						}
						//no need to synchronize access to the shared lastPath instance with CreateVisual and UpdateVisual
						//as this is not run concurrently
						lastPath = path;
						lastPen = pen;
						lastTransform = inverse;
					}

					var bendsProvider = edge.Lookup<IEdgeBendsProvider>();
					IListEnumerable<IBend> bends = bendsProvider != null ? bendsProvider.GetBends(edge) : edge.Bends;

					// Bend visuals beyond the current bend count are dropped; the count may come
					// from an IEdgeBendsProvider rather than edge.Bends.
					while (Children.Count > bends.Count + 1)
					{
						Children.RemoveAt(Children.Count - 1);
					}

					if (drawing != null)
					{
						int index = 1;
						foreach (var bend in bends)
						{
							ContainerVisual bendVisual;
							if (index <= Children.Count - 1)
							{
								// A reused child already holds the right drawing only if the
								// template object is the very same one as last time; otherwise the
								// child is recreated.
								if (ReferenceEquals(lastTemplateDrawing, drawing))
								{
									bendVisual = (ContainerVisual) Children[index];
								}
								else
								{
									bendVisual = CanvasControl.CreateDrawingVisual(drawing, PointD.Origin);
									bendVisual.Transform = new TranslateTransform();
									Children[index] = bendVisual;
								}
							}
							else
							{
								bendVisual = CanvasControl.CreateDrawingVisual(drawing, PointD.Origin);
								bendVisual.Transform = new TranslateTransform();
								Children.Add(bendVisual);
							}

							var location = showClippedEdgePaths
								? context.ToViewCoordinates(bend.Location.ToPointD())
								: bend.Location.ToPointD();
							var translate = (TranslateTransform) bendVisual.Transform;
							// Translations are written, and arrangement invalidated, only when a
							// bend has actually moved.
							if (translate.X != location.X || translate.Y != location.Y)
							{
								InvalidateArrange();
								translate.X = location.X;
								translate.Y = location.Y;
							}
							index++;
						}
					}
					else
					{
						// With no drawing every bend visual is removed and only the path stays.
						while (Children.Count > 1)
						{
							Children.RemoveAt(Children.Count - 1);
						}
					}

					// Stored after the loop so the reference check above compares with the drawing
					// from the previous call.
					lastTemplateDrawing = drawing;
					return this;
				}
			}
		}
	}
}
