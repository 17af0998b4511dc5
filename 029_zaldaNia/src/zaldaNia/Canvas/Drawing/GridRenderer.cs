namespace zaldaNia.Canvas.Drawing
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Media;
    using zaldaNia.Canvas.Geometry.Structs;
    using zaldaNia.Support.Annotations;
    using zaldaNia.Support.Windows;

    /// <summary>
    /// Provides a background grid for canvas objects.
    /// </summary>
    public class GridRenderer : IVisualCreator
    {
        /// <summary>
        /// Creates a new instance of the GridRenderer class with default values.
        /// </summary>
        /// <remarks>
        /// Default values are <see cref="Visible">Visible</see> = 
        /// true, <see cref="Style">Style</see> = <see cref="GridPattern.Dots"/>, 
        /// <see cref="GridRenderer.GridInfo">GridInfo</see> = new GridInfo().
        /// </remarks>
        public GridRenderer()
            : this(25d, 25d)
        {
        }

        private GridInfo gridInfo;
        private Pen pen = Pens.Black;

        /// <summary>
        /// Creates a new instance of the GridRenderer class using the specified grid spacing values.
        /// </summary>
        /// <param name="xSpacing">The horizontal spacing between grid lines.</param>
        /// <param name="ySpacing">The vertical spacing between grid lines.</param>
        public GridRenderer(double xSpacing, double ySpacing)
            : this(new GridInfo(xSpacing, ySpacing, PointD.Origin))
        {
        }

        /// <summary>
        /// Creates a new instance of the GridRenderer class using the specified grid info object.
        /// </summary>
        /// <param name="gridInfo">The grid info object that handles the grid layout.</param>
        /// <remarks>
        /// Default values are <see cref="Visible">Visible</see> = 
        /// true, <see cref="Style">Style</see> = <see cref="GridPattern.Dots"/>.
        /// </remarks>
        public GridRenderer([NotNull]GridInfo gridInfo)
        {
            Style = GridPattern.Dots;
            GridInfo = gridInfo;
            VisibilityThreshold = 10;
            Visible = true;
        }

        private bool visible = false;

        /// <summary>
        /// Gets or sets whether or not this instance is visible.
        /// </summary>
        [DefaultValue(true)]
        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        private GridPattern style;

        /// <summary>
        /// Gets or sets the <see cref="GridPattern">grid pattern</see> used by this instance.
        /// </summary>
        /// <remarks>
        /// The default value is <see cref="GridPattern.Dots"/>.
        /// </remarks>
        public GridPattern Style
        {
            get { return style; }
            set { style = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="System.Windows.Media.Pen"/> used to paint the crosses of the <see cref="GridPattern.Dots"/> style.
        /// </summary>
        [NotNull]
        public Pen Pen
        {
            get { return pen; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                pen = value;
            }
        }

        [NotNull]
        public GridInfo GridInfo
        {
            get
            {
                return gridInfo;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                gridInfo = value;
            }
        }

        private int visibilityThreshold;

        /// <summary>
        /// Gets or sets a threshold that controls when the grid decoration will be invisible.
        /// </summary>
        /// <value>
        /// The smallest distance (in zoomed pixels) in screen space between grid lines that should
        /// be painted. Default is 10 pixels.
        /// </value>
        public int VisibilityThreshold
        {
            get { return visibilityThreshold; }
            set { visibilityThreshold = value; }
        }

        private void PaintDots(DrawingContext g, IPaintContext ctx)
        {
            double hSpacing = this.GridInfo.HorizontalSpacing;
            double vSpacing = this.GridInfo.VerticalSpacing;
            PointD origin = this.GridInfo.Origin;
            RectD clip = ctx.Clip;
            // Grid indices covering the clip, widened by one cell on each side so crosses
            // straddling the edge are still drawn. Example: clip.X = 30, origin.X = 0, spacing 25
            // gives minX = floor(1.2) - 1 = 0.
            int minX = ((int)Math.Floor(((clip.X - origin.X) / hSpacing))) - 1;
            int minY = ((int)Math.Floor(((clip.Y - origin.Y) / vSpacing))) - 1;
            int maxX = (int)Math.Ceiling(((clip.MaxX - origin.X) / hSpacing)) + 1;
            int maxY = (int)Math.Ceiling(((clip.MaxY - origin.Y) / vSpacing)) + 1;
            for (int i = minX; i <= maxX; i++)
            {
                for (int j = minY; j <= maxY; j++)
                {
                    // Each grid point is mapped to view coordinates, so the cross keeps a fixed
                    // pixel size at every zoom.
                    PointD viewPoint = ctx.WorldToView(new PointD(origin.X + (i * hSpacing), origin.Y + (j * vSpacing)));
                    this.DrawCross(g, viewPoint);
                }
            }
        }
        /// <summary>
        /// Paints a small '+' at the location using the <see cref="Pen"/>.
        /// </summary>
        /// <param name="graphics">the graphics context to paint into</param>
        /// <param name="location">the coordinates where to paint the cross</param>
        protected virtual void DrawCross([NotNull]DrawingContext graphics, PointD location)
        {
            Pen pen = this.Pen;
            // Coordinates are truncated to whole numbers before drawing, which keeps the 3-unit
            // arms on integer positions.
            graphics.DrawLine(pen, new Point(((int)location.X) - 3, (int)location.Y), new Point(((int)location.X) + 3, (int)location.Y));
            graphics.DrawLine(pen, new Point((int)location.X, ((int)location.Y) - 3), new Point((int)location.X, ((int)location.Y) + 3));
        }

        private void PaintLines(DrawingContext g, IPaintContext ctx)
        {
            double hSpacing = this.GridInfo.HorizontalSpacing;
            double vSpacing = this.GridInfo.VerticalSpacing;
            PointD origin = this.GridInfo.Origin;
            RectD clip = ctx.Clip;
            int minX = ((int)Math.Floor(((clip.X - origin.X) / hSpacing))) - 1;
            int minY = ((int)Math.Floor(((clip.Y - origin.Y) / vSpacing))) - 1;
            int maxX = (int)Math.Ceiling(((clip.MaxX - origin.X) / hSpacing)) + 1;
            int maxY = (int)Math.Ceiling(((clip.MaxY - origin.Y) / vSpacing)) + 1;
            // don't paint the light lines into the distance
            if (Math.Max(hSpacing, vSpacing) * ctx.Zoom > 10)
            {
                for (int i = minX; i <= maxX; i++)
                {
                    // Odd indices get light lines and even indices get black lines, so every
                    // second line is emphasized.
                    if (i % 2 != 0)
                    {
                        Pen pen = Pens.LightGray;
                        PointD start = ctx.WorldToView(new PointD(origin.X + (i * hSpacing), minY));
                        PointD end = ctx.WorldToView(new PointD(origin.X + (i * hSpacing), origin.Y + (maxY * vSpacing)));
                        // The line starts at view Y = 0 rather than at the mapped start point, so
                        // it runs from the top edge of the view.
                        g.DrawLine(pen, new Point(start.X, 0), (Point)end);
                    }
                }
                for (int j = minY; j <= maxY; j++)
                {
                    if (j % 2 != 0)
                    {
                        Pen pen2 = Pens.LightGray;
                        PointD start = ctx.WorldToView(new PointD(0, origin.Y + (j * vSpacing)));
                        PointD end = ctx.WorldToView(new PointD(origin.X + (maxX * hSpacing), origin.Y + (j * vSpacing)));
                        g.DrawLine(pen2, new Point(0, start.Y), (Point)end);
                    }
                }
            }
            // Black lines are drawn after the light ones so they paint on top where the two
            // overlap.
            for (int k = minX; k <= maxX; k++)
            {
                if (k % 2 == 0)
                {
                    Pen penBlack = Pens.Black;
                    PointD start = ctx.WorldToView(new PointD(origin.X + (k * hSpacing), minY));
                    PointD end = ctx.WorldToView(new PointD(origin.X + (k * hSpacing), origin.Y + (maxY * vSpacing)));
                    g.DrawLine(penBlack, new Point(start.X, 0), (Point)end);
                }
            }
            for (int l = minY; l <= maxY; l++)
            {
                if (l % 2 == 0)
                {
                    Pen penBlack = Pens.Black;
                    PointD start = ctx.WorldToView(new PointD(0, origin.Y + (l * vSpacing)));
                    PointD end = ctx.WorldToView(new PointD(origin.X + (maxX * hSpacing), origin.Y + (l * vSpacing)));
                    g.DrawLine(penBlack, new Point(0, start.Y), (Point)end);
                }
            }
        }

        private void PaintCrosses(DrawingContext g, IPaintContext ctx)
        {
            double hSpacing = this.GridInfo.HorizontalSpacing;
            double vSpacing = this.GridInfo.VerticalSpacing;
            PointD origin = this.GridInfo.Origin;
            RectD clip = ctx.Clip;
            int minX = ((int)Math.Floor(((clip.X - origin.X) / hSpacing))) - 1;
            int minY = ((int)Math.Floor(((clip.Y - origin.Y) / vSpacing))) - 1;
            int maxX = (int)Math.Ceiling(((clip.MaxX - origin.X) / hSpacing)) + 1;
            int maxY = (int)Math.Ceiling(((clip.MaxY - origin.Y) / vSpacing)) + 1;
            int crossWidth;
            int crossHeight;
            // Cross arm length grows with both zoom and spacing and is at least 1. Example: zoom
            // 1, spacing 25 gives 2 * 6 + 1 = 13.
            crossWidth = crossHeight = Math.Max(1, ((int)(2.0 * ctx.Zoom)) * (((int)hSpacing) / 4) + 1);
            for (int i = minX; i <= maxX; i++)
            {
                for (int j = minY; j <= maxY; j++)
                {
                    PointD point = ctx.WorldToView(new PointD(origin.X + (i * hSpacing), origin.Y + (j * vSpacing)));
                    // Full black crosses appear only where both indices are even; all other points
                    // get half-size light crosses.
                    if (i % 2 == 0 && j % 2 == 0)
                    {
                        Pen penBlack = Pens.Black;
                        g.DrawLine(penBlack, new Point(point.X - crossWidth, point.Y), new Point(point.X + crossWidth, point.Y));
                        g.DrawLine(penBlack, new Point(point.X, point.Y - crossHeight), new Point(point.X, point.Y + crossHeight));
                    }
                    // don't draw the small crosses into the distance
                    else if (Math.Min(hSpacing, vSpacing) * ctx.Zoom > 8)
                    {
                        Pen y = Pens.LightGray;
                        g.DrawLine(y, new Point(point.X - (crossWidth / 2.0), point.Y), new Point(point.X + (crossWidth / 2.0), point.Y));
                        g.DrawLine(y, new Point(point.X, point.Y - (crossHeight / 2.0)), new Point(point.X, point.Y + (crossHeight / 2.0)));
                    }
                }
            }
        }

        /// <summary>
        /// Paints the grid into the given drawing context.
        /// </summary>
        /// <param name="g">The graphics context to paint into.</param>
        /// <param name="ctx">The paint context that defines the clipping region, etc.</param>
        public void Paint(DrawingContext g, IPaintContext ctx)
        {
            if (IsGridVisible(ctx))
            {
                // A Style value not listed in the switch paints nothing.
                switch (this.Style)
                {
                    case GridPattern.Crosses:
                        this.PaintCrosses(g, ctx);
                        break;
                    case GridPattern.Dots:
                        this.PaintDots(g, ctx);
                        break;
                    case GridPattern.Lines:
                        this.PaintLines(g, ctx);
                        break;
                }
            }
        }

        /// <summary>
        /// Returns a Visual that paints the grid decoration.
        /// </summary>
        /// <param name="ctx">The paint context that defines the clipping region, etc.</param>
        /// <returns>A DrawingVisual that paints the grid for the given context or null if the grid is not visible.</returns>
        public Visual CreateVisual(IPaintContext ctx)
        {
            return IsGridVisible(ctx) ? UpdateVisual(ctx, new DrawingVisual()) : null;

        }

        private bool IsGridVisible(IPaintContext ctx)
        {
            // The grid is hidden when the smaller spacing, scaled by zoom, is at or below
            // VisibilityThreshold. Example: spacing 25 at zoom 0.4 gives 10, which is not above
            // the default of 10, so the grid is hidden.
            return Visible && Math.Min(gridInfo.HorizontalSpacing, gridInfo.VerticalSpacing) * ctx.Zoom > VisibilityThreshold;
        }

        /// <summary>
        /// Updates the given visual with the decoration for the given context.
        /// </summary>
        /// <param name="ctx">The paint context that defines the clipping region, etc.</param>
        /// <param name="oldVisual">The visual that should be updated.</param>
        /// <returns>The updated visual or null if the grid is not visible.</returns>
        public Visual UpdateVisual(IPaintContext ctx, Visual oldVisual)
        {
            if (!IsGridVisible(ctx))
            {
                return null;
            }
            // A visual that is not a DrawingVisual is replaced by a new one rather than reused.
            DrawingVisual visual = oldVisual as DrawingVisual;
            if (visual == null)
            {
                visual = new DrawingVisual();
            }
            // The transform is set on every call, even when the cached drawing is reused, so the
            // view stays in step with the context.
            visual.Transform = ctx.ViewTransform;
            GridCacheKey data = WindowsExtensions.GetData<GridCacheKey>(visual);
            // The grid is repainted only when one of clip, zoom, style, spacing, origin or pen has
            // changed since the last paint.
            if (data == null || !data.Matches(ctx.Clip, ctx.Zoom, Style, gridInfo.HorizontalSpacing, gridInfo.VerticalSpacing, gridInfo.Origin, pen))
            {
                // The key is stored before painting, so if Paint throws, the visual is still
                // marked as up to date for these settings.
                WindowsExtensions.SetData(visual, new GridCacheKey(ctx.Clip, ctx.Zoom, Style, gridInfo.HorizontalSpacing, gridInfo.VerticalSpacing, gridInfo.Origin, pen));
                DrawingContext g = visual.RenderOpen();
                try
                {
                    Paint(g, ctx);
                }
                finally
                {
                    // Disposing the context closes RenderOpen and commits the drawing to the
                    // visual.
                    if (g != null) ((IDisposable)g).Dispose();
                }
            }
            return visual;
        }
        /// <summary>
        /// Snapshot of the paint inputs that the cached drawing was built from.
        /// </summary>
        private sealed class GridCacheKey
        {
            private readonly RectD clip;
            private readonly double zoom;
            private readonly GridPattern style;
            private readonly double hSpacing;
            private readonly double vSpacing;
            private readonly PointD origin;
            private readonly Pen pen;

            public GridCacheKey(RectD clip, double zoom, GridPattern style, double hSpacing, double vSpacing, PointD origin, Pen pen)
            {
                this.clip = clip;
                this.zoom = zoom;
                this.style = style;
                this.hSpacing = hSpacing;
                this.vSpacing = vSpacing;
                this.origin = origin;
                this.pen = pen;
            }

            public bool Matches(RectD clip, double zoom, GridPattern style, double hSpacing, double vSpacing, PointD origin, Pen pen)
            {
                // The pen is compared by reference, so changes made to the same pen instance do
                // not trigger a repaint.
                return ((((((this.zoom == zoom) && (this.clip == clip)) && (this.style == style)) && (this.hSpacing == hSpacing)) && (this.vSpacing == vSpacing)) && (this.origin == origin)) && ((object)this.pen == (object)pen);
            }
        }

    }

}
