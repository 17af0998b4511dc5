namespace zaldaNia.jalsaTro.UI.Drawing
{
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Media;
    using System.ComponentModel;
    using System.Windows.Controls;

	using zaldaNia.Canvas;
	using zaldaNia.Canvas.Drawing;
	using zaldaNia.Canvas.Model;
    using zaldaNia.Support;
    using zaldaNia.Support.Annotations;

	using zaldaNia.jalsaTro.UI.Model;
    using System.Reflection;

	/// <summary>
	/// A style that renders links using a WPF <see cref="DataTemplate"/>.
	/// </summary>
	/// <remarks>
	/// <para>
	/// This style walks the path that <see cref="PathStyle"/> creates for a link and depicts each
	/// segment of that path using a WPF <see cref="DataTemplate"/>/<see cref="DataTemplateSelector"/>.
	/// </para>
	/// <para>
	/// Each segment is laid out along its part of the path, with the segment's length as its width
	/// and <see cref="SegmentWidth"/> as its height.
	/// </para>
	/// </remarks>
	/// <seealso cref="PolylineEdgeStyle"/>
	[Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    public class UIElementEdgeStyle : UIElementStyle<IEdge>, IEdgeSegmentStyle
	{
		/// <summary>
		/// One renderer is held per style instance and is reconfigured for each edge before use.
		/// </summary>
		private readonly UIElementEdgeRenderer renderer = new UIElementEdgeRenderer();

        private IEdgeStyle pathStyle = new PolylineEdgeStyle();
	    private double segmentWidth = 1;

		/// <summary>
		/// Default-constructs an instance without any values set.
		/// </summary>
		/// <remarks>
		/// This constructor exists so that this is instantiatable in XAML.
		/// </remarks>
		public UIElementEdgeStyle()
		{
		}

		public UIElementEdgeStyle(DataTemplate template) : base(template)
		{
		}
	
		public UIElementEdgeStyle(DataTemplate template, IUserTagProvider userTagProvider) : base(template, userTagProvider)
		{
		}

		public UIElementEdgeStyle(DataTemplateSelector templateSelector) : base(templateSelector)
		{
		}
	
		public UIElementEdgeStyle(DataTemplateSelector templateSelector, IUserTagProvider userTagProvider) : base(templateSelector, userTagProvider)
		{
		}

		/// <summary>
		/// Gets the renderer used for this style.
		/// </summary>
	    public IEdgeStyleRenderer Renderer
	    {
	        get { return renderer; }
	    }

        /// <summary>
        /// Gets or sets the path style that defines the shape of the line to use for the link.
        /// </summary>
        [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public IEdgeStyle PathStyle
        {
            get { return pathStyle; }
            set
            {
                // A null path style is rejected because every geometry query is delegated to it.
                if (value == null) throw new ArgumentNullException();
                pathStyle = value;
            }
        }

		/// <summary>
		/// Gets or sets the width of the line along the original path.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		[DefaultValue(1d)]
        public double SegmentWidth
        {
            get { return segmentWidth; }
            set
            {
                // Zero is allowed and yields segments of no thickness; negative values would
                // invert the offset across the segment.
                if (value < 0) throw new ArgumentOutOfRangeException("value", value, "May not be negative!");
                segmentWidth = value;
            }
        }

	    /// <summary>
		/// Installs the descriptor of the renderer for the given item.
		/// </summary>
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public override void Install(ICanvasInstallContext context, IEdge item)
        {
            renderer.Install(context, item);
        }
	}

	/// <summary>
	/// Inner renderer class for <see cref="UIElementEdgeStyle"/>.
	/// </summary>
	public class UIElementEdgeRenderer : IEdgeStyleRenderer, IVisualCreator, ILookupSource
	{
		protected IEdge edge;

		protected IEdgeSegmentStyle style;
	    private IDescriptor descriptor;

        /// <summary>
		/// Creates the visuals used by the descriptor.
        /// </summary>
        /// <param name="ctx">The render context.</param>
        /// <returns>The visual to be added to the graph item's visual tree.</returns>
        public virtual Visual CreateVisual(IPaintContext ctx)
        {
            // The path measure is rebuilt on every call, so the visual always reflects the current
            // bends of the edge rather than a cached shape.
            IPathMeasure pathMeasure = style.PathStyle.Renderer.CreatePathMeasure(edge, style.PathStyle);
            return new PathVisual(CreateContext(ctx)).ApplyPath(pathMeasure.GetPath());
        }

        /// <summary>
        /// Creates the context used when rendering a particular edge.
        /// </summary>
        /// <param name="ctx">The render context used when rendering the visuals.</param>
        /// <returns>An instance of <see cref="EdgeSegmentContext"/>.</returns>
        protected virtual EdgeSegmentContext CreateContext(IPaintContext ctx)
        {
            return new EdgeSegmentContext(ctx, edge, style);
        }

        /// <summary>
        /// Recreates the visual given a set of visual created so that &quot;As few as possible&quot; code is re-run.
        /// </summary>
        /// <param name="ctx">The context.</param>
        /// <param name="oldVisual">The result of creating a visual during a prior part of a render process. May
        /// be <see langword="null"/>.</param>
        /// <returns>
        /// The visual to be added to the graph item's visual tree. This may be <paramref name="oldVisual"/>
        /// or an updated version of the visual.
        /// </returns>
        public virtual Visual UpdateVisual(IPaintContext ctx, Visual oldVisual)
        {
            // Only a PathVisual from this renderer can be reused; any other or a null visual falls
            // through to a fresh CreateVisual.
            var pathVisual = oldVisual as PathVisual;
            if (pathVisual != null)
            {
                IPathMeasure pathMeasure = style.PathStyle.Renderer.CreatePathMeasure(edge, style.PathStyle);
                return pathVisual.ApplyPath(pathMeasure.GetPath());
            }
			return CreateVisual(ctx);
        }

	    /// <summary>
	    /// Performs the lookup using the context lookup of the style and falls back to this instance
	    /// if it is of the requested type.
	    /// </summary>
	    /// <param name="type">The type for which to perform the lookup</param>
	    /// <returns>
	    /// An instance of the required type or <see langword="null"/> if the requested type isn't supported.
	    /// </returns>
	    /// <seealso cref="ILookupSource"/>
		public virtual object Lookup(Type type)
	    {
	        // The style's context lookup takes precedence, and this renderer serves only as a
	        // fallback when it implements the requested type.
	        object result = style.ContextLookup.Lookup(edge, type);
	        return result ??
	               (type.IsInstanceOfType(this) ? this : null);
		}

        /// <summary>
        /// Returns this instance configured for the given item if <paramref name="style"/> is an
        /// <see cref="IEdgeSegmentStyle"/>; otherwise a creator that creates no visuals.
        /// </summary>
        /// <param name="item">The item that is to be rendered.</param>
        /// <param name="style">The style that is to be used to render the item.</param>
        public IVisualCreator GetVisualCreator(IEdge item, IEdgeStyle style)
	    {
	        // The renderer stores the item and style in fields, so the returned creator is only
	        // valid until the next call reconfigures it.
	        var segmentStyle = style as IEdgeSegmentStyle;
	        if (segmentStyle != null)
	        {
	            edge = item;
	            this.style = segmentStyle;
	            return this;
			}
			return CanvasStyleDescriptor.NullVisualCreator;
		}

        /// <summary>
        /// Returns this instance configured for the given item if <paramref name="style"/> is an
        /// <see cref="IEdgeSegmentStyle"/>; otherwise an empty lookup.
        /// </summary>
        /// <param name="item">The item to perform lookups for.</param>
        /// <param name="style">The style that is used for the item.</param>
        public ILookupSource GetContext(IEdge item, IEdgeStyle style)
        {
            var segmentStyle = style as IEdgeSegmentStyle;
            if (segmentStyle != null)
            {
                edge = item;
                this.style = segmentStyle;
                return this;
            }
            return Lookups.Empty;
        }

        /// <summary>
		/// Returns an instance that can provide bounding box information for the given item and style.
        /// </summary>
        /// <param name="item">The edge that contains the geometry.</param>
        /// <param name="style">The style that is to be used to render the item.</param>
		/// <returns>An instance that can provide the bounding box of the item for the given style.</returns>
		public virtual IBoundsProvider GetBoundsProvider(IEdge item, IEdgeStyle style)
		{
			// This cast throws for any style that is not a UIElementEdgeStyle, unlike
			// GetVisualCreator, which accepts any IEdgeSegmentStyle.
			var pathStyle = ((UIElementEdgeStyle)style).PathStyle;
			return pathStyle.Renderer.GetBoundsProvider(item, pathStyle);
		}

        /// <summary>
        /// Returns an IHitTestable instance that may answer queries about whether or not a point hits the
        /// <paramref name="item" /> rendered using by <paramref name="style" />.
        /// </summary>
        /// <param name="item">The edge that contains the geometry.</param>
        /// <param name="style">The style that is to be used to render the item.</param>
		/// <returns>An IHitTestable instance that can test for hits.</returns>
		public virtual IHitTestable GetHitTestable(IEdge item, IEdgeStyle style)
		{
			var pathStyle = ((UIElementEdgeStyle)style).PathStyle;
			return pathStyle.Renderer.GetHitTestable(item, pathStyle);
		}

        /// <summary>
        /// Returns a <see cref="IBoxHitTester" /> that returns whether or not a certain rectangle contains the 
		/// edge's visual representation.
        /// </summary>
        /// <param name="item">The edge that contains the geometry.</param>
        /// <param name="style">The style that is to be used to render the item.</param>
		/// <returns>a <see cref="IBoxHitTester" /> that returns whether or not a certain rectangle contains the visualization of the edge.</returns>
		public virtual IBoxHitTester GetMarqueeTestable(IEdge item, IEdgeStyle style)
		{
			var pathStyle = ((UIElementEdgeStyle)style).PathStyle;
			return pathStyle.Renderer.GetMarqueeTestable(item, pathStyle);
		}

		public virtual IVisibilityTest GetVisibilityTest(IEdge item, IEdgeStyle style)
		{
			var pathStyle = ((UIElementEdgeStyle)style).PathStyle;
            return pathStyle.Renderer.GetVisibilityTest(item, pathStyle);
		}

        /// <summary>
        /// Creates the path measure using the path style of the given <see cref="UIElementEdgeStyle"/>.
        /// </summary>
        /// <param name="edge">The edge to measure.</param>
        /// <param name="style">The style of the edge.</param>
        public virtual IPathMeasure CreatePathMeasure(IEdge edge, IEdgeStyle style)
        {
            var uiStyle = (UIElementEdgeStyle)style;
            return uiStyle.PathStyle.Renderer.CreatePathMeasure(edge, uiStyle.PathStyle);
        }

	    public IDescriptor StyleDescriptor
		{
			get
			{
				// The descriptor is created lazily, once per renderer, on first access.
				if (descriptor == null) descriptor = CreateStyleDescriptor();
				return descriptor;
		    }
		}

        /// <summary>
        /// Creates the style descriptor.
        /// </summary>
        /// <see cref="StyleDescriptor" />
        protected IDescriptor CreateStyleDescriptor()
	    {
			return EdgeStyleDescriptor.Instance;
		}

        /// <summary>
        /// Registers the <see cref="StyleDescriptor"/> for <paramref name="edge" /> in the given context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="edge">The item to register the descriptor for.</param>
        /// <seealso cref="StyleDescriptor" />
        public virtual void Install(ICanvasInstallContext context, IEdge edge)
	    {
            // Each edge is registered with the shared descriptor, which then queries this renderer
            // for visuals and geometry.
            CanvasModelExtensions.Add(context, edge, StyleDescriptor);
        }

        /// <summary>
        /// Visual that holds one presenter per segment of the edge path.
        /// </summary>
        private sealed class PathVisual : UIElement
        {
            private readonly EdgeSegmentContext context;
            private readonly List<SegmentPresenter> presenters = new List<SegmentPresenter>();
            private GeometryPath path = new GeometryPath(0);

            static PathVisual()
            {
                // The default arrange rectangle is a unit rectangle, presumably so that the canvas
                // never sees an empty size for this visual.
                CanvasControl.CanvasControlArrangeRectProperty.OverrideMetadata(typeof(PathVisual),
                    new FrameworkPropertyMetadata(new Rect(0, 0, 1, 1), FrameworkPropertyMetadataOptions.None));
            }

            public PathVisual(EdgeSegmentContext context)
            {
                this.context = context;
            }

            protected override void ArrangeCore(Rect finalRect)
            {
                foreach (var presenter in presenters)
                {
                    // Only presenters with a non-empty stored rectangle are laid out; collapsed,
                    // too-short segments are skipped.
                    var arrangeRect = (Rect)presenter.GetValue(CanvasControl.CanvasControlArrangeRectProperty);
                    if (arrangeRect.Width > 0 || arrangeRect.Height > 0)
                    {
                        presenter.Arrange(arrangeRect);
                    }
                }
                base.ArrangeCore(finalRect);
            }

            protected override Size MeasureCore(Size availableSize)
            {
                foreach (var presenter in presenters)
                {
                    var arrangeRect = (Rect)presenter.GetValue(CanvasControl.CanvasControlArrangeRectProperty);
                    if (arrangeRect.Width > 0 || arrangeRect.Height > 0)
                    {
                        presenter.Measure(new Size(arrangeRect.Width, arrangeRect.Height));
                    }
                }
                return base.MeasureCore(availableSize);
            }

            /// <summary>
            /// Updates the segment presenters so that they follow the given path.
            /// </summary>
            internal PathVisual ApplyPath([CanBeNull] GeometryPath newPath)
            {
                // Reference equality catches the same instance; the value comparison skips
                // rebuilding the presenters when the geometry did not change.
                if (newPath == path || (path != null && ((IEquatable<GeometryPath>)path).Equals(newPath)))
                {
                    return this;
                }
                // The path is cloned so that later changes to the caller's path object cannot make
                // the stored copy look equal and suppress an update.
                path = newPath == null ? null : (GeometryPath)newPath.Clone();

                // Each drawing segment becomes one presenter, indexed in path order, so presenters
                // are reused by position across updates.
                var cursor = newPath == null ? null : newPath.GetCursor();
                double lastX = 0;
                double lastY = 0;
                double startX = 0;
                double startY = 0;
                // Six slots hold the largest segment, a cubic with two control points and an end
                // point; only the end point is used to place a presenter.
                double[] coordinates = new double[6];
                int count = 0;
                while (cursor != null && cursor.MoveNext())
                {
                    switch (cursor.GetSegment(coordinates))
                    {
                        // A move starts a new subpath and records where a later close returns to,
                        // but draws nothing and uses no presenter.
                        case PathSegmentType.MoveTo:
                            lastX = startX = coordinates[0];
                            lastY = startY = coordinates[1];
                            break;
                        case PathSegmentType.LineTo:
                            UpdateSegment(count++, lastX, lastY, coordinates[0], coordinates[1]);
                            lastX = coordinates[0];
                            lastY = coordinates[1];
                            break;
                        case PathSegmentType.QuadTo:
                            // Curves are depicted as straight segments from the previous point to
                            // the curve's end point; the control points are ignored.
                            UpdateSegment(count++, lastX, lastY, coordinates[2], coordinates[3]);
                            lastX = coordinates[2];
                            lastY = coordinates[3];
                            break;
                        case PathSegmentType.CubicTo:
                            UpdateSegment(count++, lastX, lastY, coordinates[4], coordinates[5]);
                            lastX = coordinates[4];
                            lastY = coordinates[5];
                            break;
                        case PathSegmentType.Close:
                            // A close adds a straight segment back to the start of the current
                            // subpath, so a closed triangle yields three presenters.
                            UpdateSegment(count++, lastX, lastY, startX, startY);
                            lastX = startX;
                            lastY = startY;
                            break;
                    }
                }

                // The last-segment flag is moved only when the count changes: the old last
                // presenter is cleared first, then the new one is set, so exactly one presenter is
                // flagged when count is above zero.
                if (context.SegmentCount != count)
                {
                    if (context.SegmentCount > 0)
                    {
                        // This index is valid because presenters are only trimmed below, after
                        // this step, so the old last presenter still exists here.
                        presenters[context.SegmentCount - 1].SetLastSegment(false);
                    }
                    if (count > 0)
                    {
                        presenters[count - 1].SetLastSegment(true);
                    }
                    context.SegmentCount = count;
                }

                // Surplus presenters from a longer previous path are removed from the end so that
                // indices stay aligned with segment order.
                while (count < presenters.Count)
                {
                    var presenter = presenters[count];
                    presenters.RemoveAt(count);
                    // Visual children must be detached together with the list entry, since
                    // GetVisualChild indexes the same list.
                    RemoveVisualChild(presenter);
                    OnVisualChildrenChanged(null, presenter);
                }
                return this;
            }

            private void UpdateSegment(int index, double x1, double y1, double x2, double y2)
            {
                SegmentPresenter presenter;
                // Existing presenters are reused by index to avoid re-instantiating templates when
                // only coordinates change.
                if (index < presenters.Count)
                {
                    presenter = presenters[index];
                }
                else
                {
                    // A new presenter must be registered as a visual child immediately, or it
                    // would not be rendered or take part in layout.
                    presenter = new SegmentPresenter(context.CreateSegment(index));
                    presenters.Add(presenter);
                    AddVisualChild(presenter);
                    OnVisualChildrenChanged(presenter, null);
                }
                presenter.Place(x1, y1, x2, y2);
            }

            protected override Visual GetVisualChild(int index)
            {
                return presenters[index];
            }

            protected override int VisualChildrenCount
            {
                get { return presenters.Count; }
            }

            /// <summary>
            /// Presents a single segment of the edge using the template of the style.
            /// </summary>
            private sealed class SegmentPresenter : ContentPresenter
            {
                private readonly EdgeSegment segment;

                public SegmentPresenter(EdgeSegment segment)
                {
                    this.segment = segment;
                    RenderTransform = new MatrixTransform();
                    ContentTemplate = segment.EdgeContext.Style.Template;
                    ContentTemplateSelector = segment.EdgeContext.Style.TemplateSelector;
                    Content = segment;
                }

                /// <summary>
                /// Lays out this presenter along the line from the first to the second point.
                /// </summary>
                public void Place(double x1, double y1, double x2, double y2)
                {
                    double width = ((IEdgeSegmentStyle)segment.EdgeContext.Style).SegmentWidth;
                    double dx = x2 - x1;
                    double dy = y2 - y1;
                    double length = Math.Sqrt(dx * dx + dy * dy);
                    // Segments of length one or less are collapsed, which also avoids dividing by
                    // a near-zero length for the direction below.
                    if (length > 1)
                    {
                        Visibility = Visibility.Visible;
                        Measure(new Size(length, width));
                        var arrangeRect = new Rect(0, 0, length, width);
                        Arrange(arrangeRect);
                        SetValue(CanvasControl.CanvasControlArrangeRectProperty, arrangeRect);
                        double cos = dx / length;
                        double sin = dy / length;
                        // Rotates the presenter's x axis onto the segment and shifts it by half
                        // the width across it, so the band is centred on the line; e.g. a
                        // horizontal segment with width 4 is moved up by 2.
                        var matrix = new Matrix(cos, sin, -sin, cos, sin * width * 0.5, -cos * width * 0.5);
                        matrix.Translate(x1, y1);
                        ((MatrixTransform)RenderTransform).Matrix = matrix;
                        return;
                    }
                    // An empty arrange rectangle makes the parent's measure and arrange passes
                    // skip this presenter.
                    SetValue(CanvasControl.CanvasControlArrangeRectProperty, new Rect(0, 0, 0, 0));
                    Visibility = Visibility.Collapsed;
                }

                internal void SetLastSegment(bool isLast)
                {
                    segment.IsLastSegment = isLast;
                }
            }
        }
    }
}
