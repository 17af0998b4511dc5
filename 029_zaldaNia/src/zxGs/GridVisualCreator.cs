using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using zaldaNia.Geometry;

namespace zxGs;

/// <summary>
/// Creates a grid visual.
/// </summary>
public class GridVisualCreator : mx2Q
{

    /// <summary>
    /// Creates a new instance of <see cref="GridVisualCreator"/>.
    /// </summary>
    public GridVisualCreator() : this(25, 25)
    {
    }

    /// <summary>
    /// Creates a new instance of <see cref="GridVisualCreator"/> with the given cell sizes.
    /// </summary>
    public GridVisualCreator(double width, double height)
      : this(new RgJ3(width, height, PointD.Origin))
    {
    }

    /// <summary>
    /// Creates a new instance of <see cref="GridVisualCreator"/> using the given <see cref="RgJ3"/>.
    /// </summary>
    /// <param name="gridInfo">Specifies the grid info.</param>
    public GridVisualCreator([Fxfb] RgJ3 gridInfo)
    {
      // The style defaults to tgkS.l, which Paint draws as dots, matching the DefaultValue
      // attribute on GridStyle.
      GridStyle = tgkS.l;
      GridInfo = gridInfo;
      // The grid is skipped once the smaller cell side, scaled by zoom, is 10 or less; with the
      // default 25 by 25 cells that happens at zoom 0.4 and below.
      SetVisibilityThreshold(10);
      Visible = true;
    }

    private tgkS gridStyle;

    /// <summary>
    /// Returns the style of the grid lines.
    /// </summary>
    /// <value>Thin, thick or mixed lines.</value>
    [DefaultValue(tgkS.l)]
    public tgkS GridStyle
    {
      get => gridStyle;
      set => gridStyle = value;
    }

    private RgJ3 gridInfo;

    /// <summary>
    /// Provides the grid info that determines the location of the background grid.
    /// The grid info determines the distance between the lines of the background grid and its orientation.
    /// </summary>
    /// <value>The grid info.</value>
    [Fxfb]
    public RgJ3 GridInfo
    {
      get => gridInfo;
      set
      {
        // Null is rejected here so Paint and ShouldDraw can read the spacing and origin without
        // checks.
        if (value == null)
        {
          throw new ArgumentNullException();
        }
        gridInfo = value;
      }
    }

    private bool visible;

    /// <summary>
    /// Indicates if the background grid is shown.
    /// </summary>
    /// <remarks>Use this property to switch off the drawing of the background grid completely.</remarks>
    /// <value>True if visible.</value>
    [DefaultValue(true)]
    public bool Visible
    {
      get => visible;
      set => visible = value;
    }

    // start with Black for Pen.
    private Pen pen = zaldaNia.Controls.Pens.Black;

    /// <summary>
    /// Returns the pen used to draw the grid.
    /// </summary>
    /// <remarks>If the Pen has a thickness greater than one, the grid lines
    /// are also rendered with that thickness.</remarks>
    /// <value>The pen.</value>
    [Fxfb]
    public Pen Pen
    {
      get => pen;
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException();
        }
        pen = value;
      }
    }

    private int visibilityThreshold;

    public int GetVisibilityThreshold()
    {
      return visibilityThreshold;
    }

    public void SetVisibilityThreshold(int value)
    {
      visibilityThreshold = value;
    }

    /// <summary>
    /// Does nothing when ShouldDraw fails, so callers may invoke it for any zoom.
    /// </summary>
    private void Paint(DrawingContext ctx, BxAn context)
    {
      if (!ShouldDraw(context))
      {
        return;
      }
      double gridSpacingX = GridInfo.MgJS;
      double gridSpacingY = GridInfo.fgJM;
      PointD origin = GridInfo.Origin;
      RectD clipBounds = context.c05U;
      double zoom = context.B0Zl;
      // work out visible grid bounds
      int left = (int)Math.Floor((clipBounds.X - origin.X) / gridSpacingX) - 1;
      int top = (int)Math.Floor((clipBounds.Y - origin.Y) / gridSpacingY) - 1;
      int right = (int)Math.Ceiling((clipBounds.QxrF - origin.X) / gridSpacingX) + 1;
      int bottom = (int)Math.Ceiling((clipBounds.kxrY - origin.Y) / gridSpacingY) + 1;

      // One tile spans two cells in view coordinates and starts half a cell before the origin, so
      // the marks at its quarter points fall on cell corners; with spacing 25 and zoom 2 the tile
      // is 100 wide and starts at -25, giving quarter points 0 and 50.
      Rect tileBounds = new Rect((origin.X - gridSpacingX / 2) * zoom,
          (origin.Y - gridSpacingY / 2) * zoom, 2 * gridSpacingX * zoom,
          2 * gridSpacingY * zoom);
      double quarterWidth = tileBounds.X + tileBounds.Width / 4;
      double threeQuarterWidth = tileBounds.X + tileBounds.Width * 3 / 4;
      double quarterHeight = tileBounds.Y + tileBounds.Height / 4;
      double threeQuarterHeight = tileBounds.Y + tileBounds.Height * 3 / 4;

      // Any style not listed leaves the drawing null, and the brush then paints nothing.
      DrawingGroup? drawing = null;
      switch (GridStyle)
      {
        case tgkS.l:
          drawing = CreateDotsDrawing(tileBounds, quarterWidth, threeQuarterWidth, quarterHeight, threeQuarterHeight);
          break;
        case tgkS.Q4:
          drawing = CreateLinesDrawing(tileBounds, quarterWidth, threeQuarterWidth, quarterHeight, threeQuarterHeight, true, true);
          break;
        case tgkS.EA:
          drawing = CreateLinesDrawing(tileBounds, quarterWidth, threeQuarterWidth, quarterHeight, threeQuarterHeight, false, true);
          break;
        case tgkS.JE:
          drawing = CreateLinesDrawing(tileBounds, quarterWidth, threeQuarterWidth, quarterHeight, threeQuarterHeight, true, false);
          break;
        case tgkS.u:
          drawing = CreateCrossesDrawing(context, tileBounds, quarterWidth, threeQuarterWidth, quarterHeight, threeQuarterHeight, gridSpacingX, gridSpacingY);
          break;
      }

      DrawingBrush dtb = new(drawing);
      dtb.TileMode = TileMode.Tile;
      dtb.Viewport = tileBounds;
      dtb.ViewportUnits = BrushMappingMode.Absolute;

      // The painted rectangle is snapped to whole cells from the origin so the tiling phase stays
      // fixed while scrolling.
      double left2 = origin.X + left * gridSpacingX;
      double top2 = origin.Y + top * gridSpacingY;
      double right2 = origin.X + right * gridSpacingX;
      double bottom2 = origin.Y + bottom * gridSpacingY;

      double rectWidth = right2 * zoom - left2 * zoom;
      double rectHeight = bottom2 * zoom - top2 * zoom;
      // An empty or inverted clip gives no area, so drawing is skipped instead of creating a
      // rectangle with a negative size.
      if (rectWidth <= 0 || rectHeight <= 0)
      {
        return;
      }

      ctx.DrawRectangle(dtb, null, new Rect(left2 * zoom, top2 * zoom, rectWidth, rectHeight));
    }

    private DrawingGroup CreateDotsDrawing(Rect bounds, double x1, double x2, double y1, double y2)
    {
      // The background
      DrawingGroup result = new DrawingGroup();
      // The transparent rectangle fixes the drawing's extent to the whole tile; without it the
      // brush would size the tile to the marks and shift the pattern.
      result.Children.Add(new GeometryDrawing(Brushes.Transparent, null, new RectangleGeometry(bounds)));

      result.Children.Add(new GeometryDrawing(Pen.Brush, Pen, new EllipseGeometry(new Point(x1, y1), 1, 1)));
      result.Children.Add(new GeometryDrawing(Pen.Brush, Pen, new EllipseGeometry(new Point(x2, y1), 1, 1)));
      result.Children.Add(new GeometryDrawing(Pen.Brush, Pen, new EllipseGeometry(new Point(x2, y2), 1, 1)));
      result.Children.Add(new GeometryDrawing(Pen.Brush, Pen, new EllipseGeometry(new Point(x1, y2), 1, 1)));

      // Guidelines half a pixel off each mark snap the one-pixel strokes to device pixels so they
      // stay sharp.
      result.GuidelineSet = new GuidelineSet(new[] { x1 - 0.5, x2 - 0.5 }, new[] { y1 - 0.5, y2 - 0.5 });

      return result;
    }

    private DrawingGroup CreateCrossesDrawing(
      BxAn context,
      Rect bounds,
      double x1,
      double x2,
      double y1,
      double y2,
      double tileWidth,
      double tileHeight)
    {
      int toleranceX, toleranceY;
      // The arm length grows with zoom and cell width, and is at least 1; for zoom 1 and width 25
      // it is 2 * 6 + 1 = 13.
      toleranceX = toleranceY = Math.Max(1, (int)(2 * context.B0Zl) * ((int)tileWidth / 4) + 1);

      // The background
      DrawingGroup result = new DrawingGroup();
      result.Children.Add(new GeometryDrawing(Brushes.Transparent, null, new RectangleGeometry(bounds)));

      // The cross at (x1, y1)
      result.Children.Add(new GeometryDrawing(null, Pen,
        new LineGeometry(new Point(x1 - toleranceX, y1),
          new Point(x1 + toleranceX, y1))));
      result.Children.Add(new GeometryDrawing(null, Pen,
        new LineGeometry(new Point(x1, y1 - toleranceY),
          new Point(x1, y1 + toleranceY))));

      // The three faint half-size crosses are added only when a cell is more than 8 view units on
      // its shorter side, so small grids do not clutter.
      if (Math.Min(tileWidth, tileHeight) * context.B0Zl > 8)
      {
        DrawingGroup light = new DrawingGroup { Opacity = 0.2 };
        result.Children.Add(light);

        light.Children.Add(new GeometryDrawing(null, Pen,
          new LineGeometry(new Point(x1 - toleranceX * 0.5, y2),
            new Point(x1 + toleranceX * 0.5, y2))));
        light.Children.Add(new GeometryDrawing(null, Pen,
          new LineGeometry(new Point(x1, y2 - toleranceY * 0.5),
            new Point(x1, y2 + toleranceY * 0.5))));

        light.Children.Add(new GeometryDrawing(null, Pen,
          new LineGeometry(new Point(x2 - toleranceX * 0.5, y1),
            new Point(x2 + toleranceX * 0.5, y1))));
        light.Children.Add(new GeometryDrawing(null, Pen,
          new LineGeometry(new Point(x2, y1 - toleranceY * 0.5),
            new Point(x2, y1 + toleranceY * 0.5))));

        light.Children.Add(new GeometryDrawing(null, Pen,
          new LineGeometry(new Point(x2 - toleranceX * 0.5, y2),
            new Point(x2 + toleranceX * 0.5, y2))));
        light.Children.Add(new GeometryDrawing(null, Pen,
          new LineGeometry(new Point(x2, y2 - toleranceY * 0.5),
            new Point(x2, y2 + toleranceY * 0.5))));
      }

      result.GuidelineSet = new GuidelineSet(new[] { x1 - 0.5, x2 - 0.5 }, new[] { y1 - 0.5, y2 - 0.5 });

      return result;
    }

    private DrawingGroup CreateLinesDrawing(
      Rect bounds,
      double x1,
      double x2,
      double y1,
      double y2,
      bool horizontal,
      bool vertical)
    {
      // The background
      DrawingGroup result = new DrawingGroup();
      result.Children.Add(new GeometryDrawing(Brushes.Transparent, null, new RectangleGeometry(bounds)));

      // The thin lines sit in a group at 20 percent opacity, so each tile shows one full line and
      // one faint line per axis.
      DrawingGroup light = new DrawingGroup { Opacity = 0.2 };
      result.Children.Add(light);

      if (horizontal)
      {
        light.Children.Add(new GeometryDrawing(null, Pen,
          new LineGeometry(new Point(bounds.X, y2),
            new Point(bounds.X + bounds.Width, y2))));
      }
      if (vertical)
      {
        light.Children.Add(new GeometryDrawing(null, Pen,
          new LineGeometry(new Point(x2, bounds.Y),
            new Point(x2, bounds.Y + bounds.Height))));
      }

      // The bold lines
      if (horizontal)
      {
        result.Children.Add(new GeometryDrawing(null, Pen,
          new LineGeometry(new Point(bounds.X, y1),
            new Point(bounds.X + bounds.Width, y1))));
      }
      if (vertical)
      {
        result.Children.Add(new GeometryDrawing(null, Pen,
          new LineGeometry(new Point(x1, bounds.Y),
            new Point(x1, bounds.Y + bounds.Height))));
      }

      result.GuidelineSet = new GuidelineSet(new[] { x1 - 0.5, x2 - 0.5 }, new[] { y1 - 0.5, y2 - 0.5 });
      return result;
    }

    /// <summary>
    /// Creates a new instance of <see cref="Visual"/> drawing the grid using the current parameters.
    /// As long as only those parameters are changed, the instance is still valid. If
    /// new parameters are set, this method must be called again to create a valid
    /// representation of the grid.
    /// </summary>
    /// <param name="context"><see cref="BxAn"/>.</param>
    public Visual CreateVisual(BxAn context)
    {
      if (!ShouldDraw(context))
      {
        return null;
      }

      // A fresh visual is always redrawn, because it carries no stored render state.
      return UpdateVisual(context, new KVBH());
    }

    private bool ShouldDraw(BxAn context)
    {
      // Both Visible and the zoomed cell size decide visibility, and CreateVisual, UpdateVisual
      // and Paint all use this one test.
      return Visible && Math.Min(gridInfo.MgJS, gridInfo.fgJM) * context.B0Zl > GetVisibilityThreshold();
    }

    /// <summary>
    /// Updates the given visual or creates a new one, drawing the grid using the current parameters.
    /// As long as only those parameters are changed, the given/new instance is still valid. If
    /// new parameters are set, this method must be called again to create a valid
    /// representation of the grid.
    /// </summary>
    /// <param name="context"><see cref="BxAn"/>.</param>
    /// <param name="visual">The visual to update.</param>
    public Visual UpdateVisual(BxAn context, Visual visual)
    {
      if (!ShouldDraw(context))
      {
        return null;
      }

      // A visual of another type cannot hold the grid, so it is replaced and the caller must use
      // the returned instance.
      if (visual is not KVBH result)
      {
        result = new KVBH();
      }
      else if (dxTS.RxTB<RenderState>(result) is { } oldState && oldState.Matches(context.c05U, context.B0Zl, GridStyle,
        gridInfo.MgJS, gridInfo.fgJM, gridInfo.Origin, pen))
      {
        // don't need to update, same parameters and views
        return result;
      }

      // Paint draws in zoomed coordinates, so the visual is scaled back by 1/zoom to sit in world
      // units; the transform is frozen because it is never changed afterwards.
      result.Transform = new ScaleTransform(1 / context.B0Zl, 1 / context.B0Zl).GetAsFrozen() as Transform;

      // The state is stored before painting so the next call with equal parameters can return
      // early.
      dxTS.axTM(result, new RenderState(context.c05U, context.B0Zl, GridStyle, gridInfo.MgJS, gridInfo.fgJM, gridInfo.Origin, pen));

      using var ctx = result.RenderOpen();
      Paint(ctx, context);
      return result;
    }

    private sealed class RenderState
    {
      private readonly RectD bounds;
      private readonly double zoom;
      private readonly tgkS style;
      private readonly double spacingX;
      private readonly double spacingY;
      private readonly PointD origin;
      private readonly Pen pen;

      public RenderState(RectD bounds, double zoom, tgkS style, double spacingX, double spacingY, PointD origin, Pen pen)
      {
        this.bounds = bounds;
        this.zoom = zoom;
        this.style = style;
        this.spacingX = spacingX;
        this.spacingY = spacingY;
        this.origin = origin;
        this.pen = pen;
      }

      /// <summary>
      /// The pen is compared by reference, so changing the brush or thickness of the same Pen
      /// instance does not trigger a redraw.
      /// </summary>
      public bool Matches(RectD bounds, double zoom, tgkS style, double spacingX, double spacingY, PointD origin, Pen pen)
        => this.zoom == zoom
           && this.bounds == bounds
           && this.style == style
           && this.spacingX == spacingX
           && this.spacingY == spacingY
           && this.origin == origin
           && (this.pen == pen);
    }
  }
