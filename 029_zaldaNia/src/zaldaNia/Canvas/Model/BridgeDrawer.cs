/*
 * Cuts bridges or gaps into straight path segments wherever they cross other geometry recorded for
 * the same render pass. Assigning CanvasControl hooks PrepareRenderContext. On each pass at or
 * above ZoomThreshold, the context is wrapped in a StateRenderContext that carries a fresh
 * BridgeState, and the path of every registered IGapPathProvider is recorded into it as obstacle
 * lines, quads and cubics. Later, during painting, AddBridges walks a path, finds crossing
 * distances along each line segment, merges nearby ones and draws either a built-in GapShape or
 * the strategy's custom gap over each. The state also accumulates a hash of the style settings and
 * every recorded segment, exposed by GetStyleHash.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using System.Windows.Media;

namespace zaldaNia.Canvas.Model
{
  /// <summary>
  /// Controller for bridge rendering.
  /// </summary>
  public class BridgeDrawer
  {
    /// <summary>
    /// Backing field for CanvasControl; it changes only through that setter, so the render hook
    /// moves along with it.
    /// </summary>
    private CanvasControl canvas;

    /// <summary>
    /// Providers whose paths become obstacles on each pass, queried in insertion order, which also
    /// fixes the order in which their segments enter the hash.
    /// </summary>
    private readonly List<IGapPathProvider> _bridgesProviders = new List<IGapPathProvider>();
    /// <summary>
    /// A pass whose zoom is strictly below this value gets no bridge state at all.
    /// </summary>
    private double _zoomThreshold = 0.3d;
    private GapShape _defaultCrossingStyle = GapShape.Arc;
    private double _defaultBridgeWidth = 10.0d;
    private double _defaultBridgeHeight = 5.0d;
    private FlowOrientation _defaultBridgeOrientationStyle = FlowOrientation.Up;
    /// <summary>
    /// Extra margin around the clip used for hit-testing lines; 7 equals what the
    /// DefaultBridgeWidth setter derives from the default width of 10 (2 + 10/2).
    /// </summary>
    private double clipMargin = 7;
    /// <summary>
    /// When false, curved segments of obstacle paths are skipped during registration, so only their
    /// straight parts can cause bridges; BridgeQuad and BridgeCubic ignore this flag.
    /// </summary>
    private bool _considerCurves;
    /// <summary>
    /// Orientation policy; it filters both which segments are recorded as obstacles and which
    /// segments receive bridges.
    /// </summary>
    private BridgeOrientationPolicy _mode;

    /// <summary>
    /// Strategy used by AddBridges when it is passed null; initially a DefaultBridgeCallback that
    /// reads this instance's defaults.
    /// </summary>
    private IPathGapStrategy _defaultCallback;

    /// <summary>
    /// Initializes a new instance of the <see cref="BridgeDrawer"/> class.
    /// </summary>
    public BridgeDrawer()
    {
      // The callback keeps a reference back to this drawer, so later changes to the default
      // properties take effect without replacing it.
      _defaultCallback = new DefaultBridgeCallback(this);
    }

    /// <summary>
    /// Gets or sets the callback that is used when no callback is given for drawing the bridges.
    /// </summary>
    public IPathGapStrategy DefaultCallback
    {
      get { return _defaultCallback; }
      set { _defaultCallback = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether edgepaths with curves should be considered during calculation of crossings.
    /// </summary>
    public bool ConsiderCurves
    {
      get { return _considerCurves; }
      set { _considerCurves = value; }
    }

    /// <summary>
    /// Gets or sets the zoom threshold below which no bridges will be painted on edges.
    /// </summary>
    public double ZoomThreshold
    {
      get { return _zoomThreshold; }
      set { _zoomThreshold = value; }
    }


    /// <summary>
    /// Gets or sets the <see cref="BridgeOrientationPolicy"/> that describes whether more horizontal bridges or vertical bridges are to be drawn.
    /// </summary>
    /// <value>
    /// The mode.
    /// </value>
    public BridgeOrientationPolicy BridgeStyle
    {
      get { return _mode; }
      set { _mode = value; }
    }

    /// <summary>
    /// Gets or sets the canvas control the bridges are drawn for.
    /// </summary>
    public CanvasControl CanvasControl
    {
      get { return canvas; }
      set
      {
        // Only a different instance triggers the unhook and hook, so reassigning the same canvas
        // leaves the event subscription untouched.
        if (!ReferenceEquals(canvas, value))
        {
          if (canvas != null)
          {
            // Detach from the old canvas first so it stops creating bridge state for this drawer.
            Uninstall(canvas);
          }
          canvas = value;
          if (canvas != null)
          {
            Install(canvas);
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the default crossing style.
    /// </summary>
    public GapShape DefaultCrossingStyle
    {
      get { return _defaultCrossingStyle; }
      set { _defaultCrossingStyle = value; }
    }

    /// <summary>
    /// Gets or sets the default width of the bridges.
    /// </summary>
    public double DefaultBridgeWidth
    {
      get { return this._defaultBridgeWidth; }
      set
      {
        this._defaultBridgeWidth = value;
        // The margin follows half the width plus 2: width 10 gives 7, width 4 gives 4, and any
        // negative width gives 2. A later ClipMargin assignment overrides this until the width is
        // set again.
        clipMargin = 2.0d + System.Math.Max(0, value / 2.0d);
      }
    }

    /// <summary>
    /// Gets or sets the clip margin.
    /// </summary>
    public double ClipMargin
    {
      get
      {
        return clipMargin;
      }
      set
      {
        clipMargin = value;
      }
    }

    /// <summary>
    /// Gets or sets the default height of the bridges.
    /// </summary>
    public double DefaultBridgeHeight
    {
      get { return this._defaultBridgeHeight; }
      set { this._defaultBridgeHeight = value; }
    }

    /// <summary>
    /// The default bridge orientation style.
    /// </summary>
    public FlowOrientation DefaultBridgeOrientationStyle
    {
      get { return _defaultBridgeOrientationStyle; }
      set { _defaultBridgeOrientationStyle = value; }
    }



    public virtual void Dispose()
    {
      // Going through the property unhooks PrepareRenderContext from the current canvas.
      CanvasControl = null;
    }

    /// <summary>
    /// Providers are queried only during the next prepare pass; adding the same provider twice
    /// records its path twice.
    /// </summary>
    public virtual void AddProvider(IGapPathProvider provider)
    {
      _bridgesProviders.Add(provider);
    }

    public virtual void RemoveProvider(IGapPathProvider provider)
    {
      // Removes only the first occurrence, as List.Remove does.
      _bridgesProviders.Remove(provider);
    }


    /// <summary>
    /// Adds the bridges to <paramref name="path"/> for the paths start to end segment.
    /// </summary>
    /// <param name="context">Represents the current painting image.</param>
    /// <param name="path">The path to add the bridges to.</param>
    /// <param name="callback">The callback that is used for drawing crossings.</param>
    /// <returns>
    /// a new path with a gap representing the bridges.
    /// </returns>
    public virtual GeometryPath AddBridges(IPaintContext context, GeometryPath path, IPathGapStrategy callback)
    {
      // The state exists only in contexts wrapped by canvas_PrepareRenderContext; without it the
      // same path instance is returned unmodified.
      BridgeState cachedInfo = context.Lookup(typeof(BridgeState)) as BridgeState;
      if (cachedInfo == null)
      {
        return path;
      }
      if (callback == null)
      {
        callback = _defaultCallback;
      }
      // A new path is built and the input path is only read.
      GeometryPath cutPath = new GeometryPath(path.Length);
      GeometryPath.PathCursor en = path.GetCursor();
      // Holds the coordinates of one segment, up to three points for a cubic.
      double[] pars = new double[6];
      // cx/cy track the current point and sx/sy the start of the current figure, which is needed
      // to draw the closing line.
      double cx = 0.0d;
      double cy = 0.0d;
      double sx = 0.0d;
      double sy = 0.0d;
      while (en.MoveNext())
      {
        PathSegmentType type = en.GetSegment(pars);
        switch (type)
        {
          case PathSegmentType.MoveTo:
            cx = sx = pars[0];
            cy = sy = pars[1];
            cutPath.MoveTo(cx, cy);
            break;
          case PathSegmentType.LineTo:
            {
              double x = pars[0];
              double y = pars[1];
              // Only straight segments get bridges; the helper appends the line to cutPath itself,
              // with gaps where it crosses recorded geometry.
              RenderLine(cutPath, cx, cy, x, y, callback, context, cachedInfo);
              cx = x;
              cy = y;
            }
            break;
          case PathSegmentType.QuadTo:
            {
              double x = pars[2];
              double y = pars[3];
              // Curves are copied unchanged and never get bridges here, even when ConsiderCurves
              // is on.
              cutPath.QuadTo(pars[0], pars[1], x, y);
              cx = x;
              cy = y;
            }
            break;
          case PathSegmentType.CubicTo:
            {
              double x = pars[4];
              double y = pars[5];
              cutPath.CubicTo(pars[0], pars[1], pars[2], pars[3], x, y);
              cx = x;
              cy = y;
            }
            break;
          case PathSegmentType.Close:
            // The closing line back to the figure start is treated like any LineTo so it can carry
            // bridges too, before Close ends the figure.
            RenderLine(cutPath, cx, cy, sx, sy, callback, context, cachedInfo);
            cx = sx;
            cy = sy;
            cutPath.Close();
            break;
          default:
            throw new System.ArgumentOutOfRangeException();
        }
      }
      return cutPath;
    }

    /// <summary>
    /// Collects the segments of the paths of all registered providers in the state of <paramref name="context"/>.
    /// </summary>
    /// <param name="context">Represents the current painting image.</param>
    protected virtual void CollectBridgeSegments(IPaintContext context)
    {
      BridgeState cachedInfo = context.Lookup(typeof(BridgeState)) as BridgeState;
      if (cachedInfo == null)
      {
        return;
      }
      // Resets the line count; the quad and cubic counts already start at zero in the fresh state
      // that StateRenderContext creates.
      cachedInfo.lineCount = 0;
      // Seeds the hash with the orientation policy, crossing style, flow orientation, width and
      // height, combining each step by multiplying by 397 and XOR-ing; width and height contribute
      // their raw IEEE bit patterns, so a change to any default changes the fingerprint.
      long za = ~(long)(int)_mode;
      za = 397L * za ^ (int)_defaultCrossingStyle;
      za = 397L * za ^ (int)_defaultBridgeOrientationStyle;
      za = 397L * za ^ BitConverter.DoubleToInt64Bits(_defaultBridgeWidth);
      za = 397L * za ^ BitConverter.DoubleToInt64Bits(_defaultBridgeHeight);
      cachedInfo.hash = za;
      // The clip is grown by clipMargin so that obstacle geometry just outside the visible area is
      // still recorded.
      var clipChunk = context.Clip;
      var clip = clipChunk.Inflate(clipMargin);
      // Providers and the registration helpers see this enlarged clip; because the line helper
      // inflates Clip by clipMargin again, lines from providers are tested against the visible
      // clip grown by twice the margin.
      ClippedRenderContext wrapped = new ClippedRenderContext(context, clip);
      foreach (var provider in _bridgesProviders)
      {
        // A null or empty path from a provider is ignored.
        GeometryPath edgePath = provider.GetGapPath(wrapped);
        if (edgePath != null && !edgePath.IsEmpty())
        {
          RenderLine(wrapped, edgePath, cachedInfo);
        }
      }
    }

    /// <summary>
    /// Records every segment of path as an obstacle with the same filtering used for provider
    /// paths, but tested against the given context's clip rather than the enlarged one.
    /// </summary>
    public virtual void ApplyBridges(IPaintContext context, GeometryPath path)
    {
      BridgeState cachedInfo = context.Lookup(typeof(BridgeState)) as BridgeState;
      if (cachedInfo == null)
      {
        return;
      }
      RenderLine(context, path, cachedInfo);
    }

    /// <summary>
    /// Records one straight obstacle, subject to the clip test and the orientation policy.
    /// </summary>
    public virtual void BridgeLine(IPaintContext context, PointD p1, PointD p2)
    {
      BridgeState cachedInfo = context.Lookup(typeof(BridgeState)) as BridgeState;
      if (cachedInfo == null)
      {
        return;
      }
      RenderLine(context, p1.X, p1.Y, p2.X, p2.Y, cachedInfo);
    }

    /// <summary>
    /// Records one quadratic obstacle; unlike provider paths, ConsiderCurves is not checked here.
    /// </summary>
    public virtual void BridgeQuad(IPaintContext context, PointD p1, PointD cp, PointD p2)
    {
      BridgeState cachedInfo = context.Lookup(typeof(BridgeState)) as BridgeState;
      if (cachedInfo == null)
      {
        return;
      }
      RenderLine(context, p1.X, p1.Y, cp.X, cp.Y, p2.X, p2.Y, cachedInfo);
    }

    /// <summary>
    /// Records one cubic obstacle, again without checking ConsiderCurves.
    /// </summary>
    public virtual void BridgeCubic(IPaintContext context, PointD p1, PointD cp1, PointD cp2, PointD p2)
    {
      BridgeState cachedInfo = context.Lookup(typeof(BridgeState)) as BridgeState;
      if (cachedInfo == null)
      {
        return;
      }
      RenderLine(context, p1.X, p1.Y, cp1.X, cp1.Y, cp2.X, cp2.Y, p2.X, p2.Y, cachedInfo);
    }

    /// <summary>
    /// Splits an obstacle path into line, quad and cubic records; curves are recorded only when
    /// ConsiderCurves is set, but the current point still advances past them.
    /// </summary>
    private void RenderLine(IPaintContext context, GeometryPath path, BridgeState cachedInfo)
    {
      GeometryPath.PathCursor en = path.GetCursor();
      double[] pars = new double[6];
      double cx = 0.0d;
      double cy = 0.0d;
      double sx = 0.0d;
      double sy = 0.0d;
      while (en.MoveNext())
      {
        PathSegmentType type = en.GetSegment(pars);
        switch (type)
        {
          case PathSegmentType.MoveTo:
            // Start of a figure; nothing is recorded.
            cx = sx = pars[0];
            cy = sy = pars[1];
            break;
          case PathSegmentType.LineTo:
            {
              double x = pars[0];
              double y = pars[1];
              RenderLine(context, cx, cy, x, y, cachedInfo);
              cx = x;
              cy = y;
            }
            break;
          case PathSegmentType.Close:
            // The closing edge is recorded as an ordinary line.
            RenderLine(context, cx, cy, sx, sy, cachedInfo);
            cx = sx;
            cy = sy;
            break;
          case PathSegmentType.QuadTo:
            {
              double x = pars[2];
              double y = pars[3];
              if (_considerCurves)
              {
                RenderLine(context, cx, cy, pars[0], pars[1], x, y, cachedInfo);
              }
              cx = x;
              cy = y;
            }
            break;
          case PathSegmentType.CubicTo:
            {
              double x = pars[4];
              double y = pars[5];
              if (_considerCurves)
              {
                RenderLine(context, cx, cy, pars[0], pars[1], pars[2], pars[3], x, y, cachedInfo);
              }
              cx = x;
              cy = y;
            }
            break;
          default:
            throw new System.ArgumentOutOfRangeException();
        }
      }
    }

    /// <summary>
    /// Records a quadratic obstacle as 10 doubles: the control-point bounding box (minx, miny,
    /// maxx, maxy), then the start, control and end points. The box contains the whole curve, so
    /// the crossing code can reject the curve cheaply.
    /// </summary>
    private void RenderLine(IPaintContext context, double x1, double y1, double cx, double cy, double x2, double y2, BridgeState cachedInfo)
    {
      GeometryPath segment = new GeometryPath(8);
      segment.MoveTo(x1, y1);
      segment.QuadTo(cx, cy, x2, y2);
      // A curve that does not touch the clip, allowing a 5-unit stroke, is dropped.
      if (!segment.IntersectsStrokeRect(context.Clip, 5.0d))
      {
        return;
      }
      double[] quads = cachedInfo.quadSegments;
      int count = cachedInfo.quadCount;
      long hash = cachedInfo.hash;
      // Grows to at least count+10, usually by doubling, before the ten writes.
      if (quads.Length <= count + 10)
      {
        double[] newQuads = new double[System.Math.Max(count + 10, quads.Length * 2)];
        System.Array.Copy(quads, 0, newQuads, 0, count);
        quads = newQuads;
      }
      double minx = System.Math.Min(x1, System.Math.Min(cx, x2));
      double maxx = System.Math.Max(x1, System.Math.Max(cx, x2));
      double miny = System.Math.Min(y1, System.Math.Min(cy, y2));
      double maxy = System.Math.Max(y1, System.Math.Max(cy, y2));
      quads[count++] = minx;
      quads[count++] = miny;
      quads[count++] = maxx;
      quads[count++] = maxy;
      quads[count++] = x1;
      quads[count++] = y1;
      quads[count++] = cx;
      quads[count++] = cy;
      quads[count++] = x2;
      quads[count++] = y2;
      // Each coordinate is folded into the running hash in record order, so the hash depends on
      // both the geometry and the order of recording.
      hash = hash * 397L ^ BitConverter.DoubleToInt64Bits(x1);
      hash = hash * 397L ^ BitConverter.DoubleToInt64Bits(y1);
      hash = hash * 397L ^ BitConverter.DoubleToInt64Bits(cx);
      hash = hash * 397L ^ BitConverter.DoubleToInt64Bits(cy);
      hash = hash * 397L ^ BitConverter.DoubleToInt64Bits(x2);
      hash = hash * 397L ^ BitConverter.DoubleToInt64Bits(y2);
      cachedInfo.quadCount = count;
      cachedInfo.quadSegments = quads;
      cachedInfo.hash = hash;
    }

    /// <summary>
    /// Records a cubic obstacle as 12 doubles: the bounding box of all four points, then start,
    /// both control points and end.
    /// </summary>
    private void RenderLine(IPaintContext context, double x1, double y1, double cx1, double cy1, double cx2, double cy2, double x2, double y2, BridgeState cachedInfo)
    {
      GeometryPath segment = new GeometryPath(8);
      segment.MoveTo(x1, y1);
      segment.CubicTo(cx1, cy1, cx2, cy2, x2, y2);
      if (!segment.IntersectsStrokeRect(context.Clip, 5.0d))
      {
        return;
      }
      double[] cubics = cachedInfo.cubicSegments;
      int count = cachedInfo.cubicCount;
      long hash = cachedInfo.hash;
      if (cubics.Length <= count + 12)
      {
        double[] newCubics = new double[System.Math.Max(count + 12, cubics.Length * 2)];
        System.Array.Copy(cubics, 0, newCubics, 0, count);
        cubics = newCubics;
      }
      // The box covers all four control points, which contain the whole curve.
      double minx = System.Math.Min(System.Math.Min(x1, cx2), System.Math.Min(cx1, x2));
      double maxx = System.Math.Max(System.Math.Max(x1, cx2), System.Math.Max(cx1, x2));
      double miny = System.Math.Min(System.Math.Min(y1, cy2), System.Math.Min(cy1, y2));
      double maxy = System.Math.Max(System.Math.Max(y1, cy2), System.Math.Max(cy1, y2));
      cubics[count++] = minx;
      cubics[count++] = miny;
      cubics[count++] = maxx;
      cubics[count++] = maxy;
      cubics[count++] = x1;
      cubics[count++] = y1;
      cubics[count++] = cx1;
      cubics[count++] = cy1;
      cubics[count++] = cx2;
      cubics[count++] = cy2;
      cubics[count++] = x2;
      cubics[count++] = y2;
      hash = hash * 397L ^ BitConverter.DoubleToInt64Bits(x1);
      hash = hash * 397L ^ BitConverter.DoubleToInt64Bits(y1);
      hash = hash * 397L ^ BitConverter.DoubleToInt64Bits(cx1);
      hash = hash * 397L ^ BitConverter.DoubleToInt64Bits(cy1);
      hash = hash * 397L ^ BitConverter.DoubleToInt64Bits(cx2);
      hash = hash * 397L ^ BitConverter.DoubleToInt64Bits(cy2);
      hash = hash * 397L ^ BitConverter.DoubleToInt64Bits(x2);
      hash = hash * 397L ^ BitConverter.DoubleToInt64Bits(y2);
      cachedInfo.cubicCount = count;
      cachedInfo.cubicSegments = cubics;
      cachedInfo.hash = hash;
    }

    /// <summary>
    /// Records a straight obstacle as four doubles with the endpoints ordered so the first x never
    /// exceeds the second; the crossing test relies on this when it compares x ranges without
    /// min/max.
    /// </summary>
    private void RenderLine(IPaintContext context, double x1, double y1, double x2, double y2, BridgeState cachedInfo)
    {
      RectD hitTestRectD = context.Clip.Inflate(clipMargin);
      if (!hitTestRectD.IntersectsSegment(new PointD(x1, y1), new PointD(x2, y2)))
      {
        return;
      }
      double dx = x2 - x1;
      double dy = y2 - y1;
      // Exactly diagonal lines (|dy| == |dx|) count as horizontal.
      bool vertical = System.Math.Abs(dy) > System.Math.Abs(dx);
      // Under VerticalBridgesHorizontal only horizontal lines are recorded as obstacles, and under
      // HorizontalBridgesVertical only vertical ones, the opposite of the lines that receive
      // bridges in the cutting code.
      if (vertical && _mode == BridgeOrientationPolicy.VerticalBridgesHorizontal)
      {
        return;
      }
      if (!vertical && _mode == BridgeOrientationPolicy.HorizontalBridgesVertical)
      {
        return;
      }
      // The slope-comparing modes drop exactly vertical obstacles (MoreVertical...) or exactly
      // horizontal ones (MoreHorizontal...).
      if (dx == 0.0d && _mode == BridgeOrientationPolicy.MoreVerticalBridgesLessVertical)
      {
        return;
      }
      if (dy == 0.0d && _mode == BridgeOrientationPolicy.MoreHorizontalBridgesLessHorizontal)
      {
        return;
      }

      double[] lines = cachedInfo.lineSegments;
      int count = cachedInfo.lineCount;
      long hash = cachedInfo.hash;
      // Counts grow in steps of four inside arrays that start at 128 and double, so one doubling
      // always makes room.
      if (lines.Length <= count + 4)
      {
        double[] newLines = new double[lines.Length * 2];
        System.Array.Copy(lines, 0, newLines, 0, count);
        lines = newLines;
      }
      // For example, (10,0)-(0,5) is stored as 0,5,10,0.
      if (x1 <= x2)
      {
        lines[count++] = x1;
        lines[count++] = y1;
        lines[count++] = x2;
        lines[count++] = y2;
        hash = hash * 397L ^ BitConverter.DoubleToInt64Bits(x1);
        hash = hash * 397L ^ BitConverter.DoubleToInt64Bits(y1);
        hash = hash * 397L ^ BitConverter.DoubleToInt64Bits(x2);
        hash = hash * 397L ^ BitConverter.DoubleToInt64Bits(y2);
      }
      else
      {
        lines[count++] = x2;
        lines[count++] = y2;
        lines[count++] = x1;
        lines[count++] = y1;
        hash = hash * 397L ^ BitConverter.DoubleToInt64Bits(x2);
        hash = hash * 397L ^ BitConverter.DoubleToInt64Bits(y2);
        hash = hash * 397L ^ BitConverter.DoubleToInt64Bits(x1);
        hash = hash * 397L ^ BitConverter.DoubleToInt64Bits(y1);
      }
      cachedInfo.lineCount = count;
      cachedInfo.lineSegments = lines;
      cachedInfo.hash = hash;
    }

    /// <summary>
    /// Returns the fingerprint seeded in CollectBridgeSegments and extended by every recorded
    /// segment, or 42 when the context has no bridge state. Equal settings and the same obstacles
    /// recorded in the same order give equal values.
    /// </summary>
    public virtual long GetStyleHash(IPaintContext context)
    {
      BridgeState cachedInfo = context.Lookup(typeof(BridgeState)) as BridgeState;
      if (cachedInfo == null)
      {
        return 42;
      }
      return cachedInfo.hash;
    }

    /// <summary>
    /// Appends the line (x1,y1)-(x2,y2) to path and replaces the stretch around each crossing with
    /// a bridge. Every exit ends with LineTo(x2,y2), so the path's current point is always the
    /// segment end afterwards.
    /// </summary>
    private void RenderLine(GeometryPath path, double x1, double y1, double x2, double y2,
                            IPathGapStrategy callback, IPaintContext context, BridgeState cachedInfo)
    {
      // A segment outside the clip grown by clipMargin is drawn straight, without searching for
      // crossings.
      RectD hitTestRectD = context.Clip.Inflate(clipMargin);
      if (!hitTestRectD.IntersectsSegment(new PointD(x1, y1), new PointD(x2, y2)))
      {
        path.LineTo(x2, y2);
        return;
      }
      double dx = x2 - x1;
      double dy = y2 - y1;
      // Mirror of the registration filter: in MoreHorizontal... mode exactly vertical lines get no
      // bridges, and in MoreVertical... mode exactly horizontal ones get none.
      if (dx == 0.0d && _mode == BridgeOrientationPolicy.MoreHorizontalBridgesLessHorizontal)
      {
        path.LineTo(x2, y2);
        return;
      }
      if (dy == 0.0d && _mode == BridgeOrientationPolicy.MoreVerticalBridgesLessVertical)
      {
        path.LineTo(x2, y2);
        return;
      }
      bool vertical = (Math.Abs(dy) > Math.Abs(dx));
      // Under HorizontalBridgesVertical only horizontal or exactly diagonal segments get bridges;
      // under VerticalBridgesHorizontal only vertical ones do.
      if (vertical && _mode == BridgeOrientationPolicy.HorizontalBridgesVertical)
      {
        path.LineTo(x2, y2);
        return;
      }
      if (!vertical && _mode == BridgeOrientationPolicy.VerticalBridgesHorizontal)
      {
        path.LineTo(x2, y2);
        return;
      }

      // Bounding box used to reject obstacles cheaply.
      double minx = System.Math.Min(x2, x1);
      double miny = System.Math.Min(y2, y1);
      double maxx = System.Math.Max(x2, x1);
      double maxy = System.Math.Max(y2, y1);

      double length = System.Math.Sqrt(dx * dx + dy * dy);
      bool compareSlopes = _mode == BridgeOrientationPolicy.MoreHorizontalBridgesLessHorizontal ||
                           _mode == BridgeOrientationPolicy.MoreVerticalBridgesLessVertical;
      // In the slope modes the segment's steepness |dy/dx| is compared with each obstacle's; the
      // other modes skip that test.
      double angle = compareSlopes ? Math.Abs(dy / dx) : 0.0d;
      // A zero-length segment skips the search and only gets the final LineTo.
      if (length > 0.0d)
      {
        // Crossing distances along the segment, measured from (x1,y1); the array starts at 16
        // entries and doubles when full.
        double[] cuts = new double[16];
        double nx = dx / length;
        double ny = dy / length;
        int pos = 0;

        int count = cachedInfo.lineCount;
        double[] localCache = cachedInfo.lineSegments;
        int p = 0;
        while (p < count)
        {
          double sx = localCache[p++];
          double sy = localCache[p++];
          double ex = localCache[p++];
          double ey = localCache[p++];
          // In MoreHorizontal... mode a segment bridges only over obstacles at least as steep as
          // itself; in MoreVertical... mode only over strictly flatter ones.
          if (compareSlopes)
          {
            double otherAngle = (ey - sy) / (ex - sx);
            if (angle > Math.Abs(otherAngle))
            {
              if (_mode == BridgeOrientationPolicy.MoreHorizontalBridgesLessHorizontal)
              {
                continue;
              }
            }
            else if (_mode == BridgeOrientationPolicy.MoreVerticalBridgesLessVertical)
            {
              continue;
            }
          }
          // The obstacle's x range is compared directly because stored lines have sx <= ex; its y
          // range needs min/max.
          if (maxx > sx && minx < ex &&
              maxy > System.Math.Min(sy, ey) && miny < System.Math.Max(sy, ey))
          {
            double dxh = ex - sx;
            double dyh = ey - sy;
            // Cross product of the obstacle and segment directions; it is zero for parallel lines.
            double perpe = dyh * dx - dxh * dy;
            // Nearly parallel pairs, whose squared cosine of the angle exceeds 0.9999, are
            // skipped, so collinear overlaps with perpe of zero never reach the division.
            if (System.Math.Abs(perpe) < 0.5)
            {
              double dot = dxh * nx + dyh * ny;
              if (System.Math.Abs(dot * dot / (dxh * dxh + dyh * dyh)) > 0.9999)
              {
                continue;
              }
            }
            // scalarM is the crossing's fraction along this segment and scalarN its fraction along
            // the obstacle; both must lie strictly inside (0,1), so crossings at shared endpoints
            // are ignored. Example: (0,0)-(10,0) against (5,-5)-(5,5) gives perpe 100, scalarM
            // 50/100 = 0.5 and scalarN 0.5, so a cut at distance 5.
            double scalarM = (dxh * (y1 - sy) - dyh * (x1 - sx)) / perpe;
            if (scalarM > 0 && scalarM < 1)
            {
              double scalarN = (dx * (y1 - sy) - dy * (x1 - sx)) / perpe;
              if (scalarN > 0 && scalarN < 1)
              {
                double cut = scalarM * length;
                // Cuts within 0.1 of either end are dropped.
                if (cut > 0.1 && cut < length - 0.1)
                {
                  if (pos == cuts.Length)
                  {
                    var newCuts = new double[cuts.Length * 2];
                    System.Array.Copy(cuts, 0, newCuts, 0, pos);
                    cuts = newCuts;
                  }
                  cuts[pos++] = cut;
                }
              }
            }
          }
        }

        // The curve hit tolerance shrinks as zoom grows but never goes below 0.2: zoom 2 gives 0.5
        // and zoom 10 gives 0.2.
        double tolerance = System.Math.Max(0.2, 1.0d / context.Zoom);
        int quadCount = cachedInfo.quadCount;
        if (quadCount > 0)
        {
          double[] quads = cachedInfo.quadSegments;
          GeometryPath curveTester = new GeometryPath(10);
          for (int i = 0; i < quadCount; i += 10)
          {
            int q = i;
            // Rejects the curve when its stored box does not overlap this segment's box; the q++
            // sequence reads minx, miny, maxx and maxy in order.
            if (maxx <= quads[q++] || maxy <= quads[q++] || minx >= quads[q++] || miny >= quads[q++])
            {
              continue;
            }
            curveTester.Clear();
            curveTester.MoveTo(quads[q++], quads[q++]);
            curveTester.QuadTo(quads[q++], quads[q++], quads[q++], quads[q]);
            // The result is scaled by length to a distance along the segment, so it acts as a
            // fraction of the segment; PositiveInfinity means no crossing. Each curve yields at
            // most one cut.
            double d = curveTester.ComputeDistanceToLine(x1, y1, x2, y2, tolerance);
            if (d == double.PositiveInfinity)
            {
              continue;
            }
            double x = d * length;
            if (x > 0.1 && x < length - 0.1)
            {
              if (pos == cuts.Length)
              {
                var newCuts = new double[cuts.Length * 2];
                System.Array.Copy(cuts, 0, newCuts, 0, pos);
                cuts = newCuts;
              }
              cuts[pos++] = x;
            }
          }
        }

        int count2 = cachedInfo.cubicCount;
        if (count2 > 0)
        {
          var cache = cachedInfo.cubicSegments;
          GeometryPath curveTester = new GeometryPath(12);
          // Same as the quad loop, with 12 doubles per record.
          for (int i = 0; i < count2; i += 12)
          {
            int c = i;
            if (maxx <= cache[c++] || maxy <= cache[c++] || minx >= cache[c++] || miny >= cache[c++])
            {
              continue;
            }
            curveTester.Clear();
            curveTester.MoveTo(cache[c++], cache[c++]);
            curveTester.CubicTo(cache[c++], cache[c++], cache[c++], cache[c++], cache[c++], cache[c]);
            double d = curveTester.ComputeDistanceToLine(x1, y1, x2, y2, tolerance);
            if (d == double.PositiveInfinity)
            {
              continue;
            }
            double x = d * length;
            if (x > 0.1 && x < length - 0.1)
            {
              if (pos == cuts.Length)
              {
                var newCuts = new double[cuts.Length * 2];
                System.Array.Copy(cuts, 0, newCuts, 0, pos);
                cuts = newCuts;
              }
              cuts[pos++] = x;
            }
          }
        }
        if (pos > 0)
        {
          // Sorting lets the gap builder merge neighbouring cuts in a single forward pass.
          System.Array.Sort (cuts, 0, pos);
          RenderLine(path, x1, y1, x2, y2, dx, dy, nx, ny, length,
                     cuts, pos, callback, context);
        }
      }
      path.LineTo(x2, y2);
    }

    /// <summary>
    /// Turns sorted cuts into gap intervals of width GetGapOffset centred on each cut and clamped
    /// to [0, length], merges intervals that overlap or touch, and draws one bridge per merged
    /// interval. Example with width 10 on a segment of length 100: cuts at 20 and 26 give [15,25]
    /// and [21,31], merged into one bridge from 15 to 31; a further cut at 50 starts a new bridge
    /// at 45.
    /// </summary>
    private void RenderLine(GeometryPath path, double x1, double y1, double x2, double y2, double dx, double dy, double nx,
                            double ny, double length, double[] cuts, int cutsLength, IPathGapStrategy callback,
                            IPaintContext context)
    {
      double gap = callback.GetGapOffset(context);
      double halve = gap * 0.5;
      double lastCut = System.Math.Max(0, cuts[0] - halve);
      double nextCut = System.Math.Min(length, cuts[0] + halve);
      GapShape style = callback.GetGapShape(context);

      // Flip and height are needed only for built-in shapes; the custom branch never reads them.
      bool flip = false;
      double height = 0.0d;
      if (style != GapShape.Custom)
      {
        // IsFlip receives the segment's unit direction.
        flip = IsFlip(nx, ny, callback.GetFlowDirection(context));
        height = callback.GetGapSpacing(context);
      }

      for (int i = 1; i < cutsLength; i++)
      {
        double currentCut = cuts[i];
        double currentBegin = System.Math.Max(0, currentCut - halve);
        double currentEnd = System.Math.Min(length, currentCut + halve);
        // Only a gap that starts beyond the current merged end closes off the pending bridge;
        // otherwise the pending bridge is extended to this cut's end.
        if (currentBegin > nextCut)
        {
          // Converts a distance along the segment back into a point by linear interpolation.
          double sx = x1 + lastCut / length * dx;
          double sy = y1 + lastCut / length * dy;
          if (style != GapShape.Custom)
          {
            // Built-in shapes first draw the straight part up to the bridge start, and
            // RenderBridge then ends at the bridge end point.
            path.LineTo(sx, sy);
            RenderBridge(path, lastCut, sx, sy,
                         nextCut, x1 + nextCut / length * dx, y1 + nextCut / length * dy,
                         nx, ny, callback, context, style, flip, height);
          }
          else
          {
            // A custom gap receives start, end and length and draws everything itself; the default
            // strategy draws to the start and moves to the end, leaving an open gap.
            callback.ApplyGap(context, path, new PointD(sx, sy),
                              new PointD(x1 + nextCut / length * dx, y1 + nextCut / length * dy),
                              nextCut - lastCut);
          }
          lastCut = currentBegin;
        }
        nextCut = currentEnd;
      }
      // Emits the last pending interval, which the loop never closes.
      if (nextCut > lastCut)
      {
        double sx = x1 + lastCut / length * dx;
        double sy = y1 + lastCut / length * dy;
        if (style != GapShape.Custom)
        {
          path.LineTo(sx, sy);
          RenderBridge(path, lastCut, sx, sy,
                       nextCut, x1 + nextCut / length * dx, y1 + nextCut / length * dy,
                       nx, ny, callback, context, style, flip, height);
        }
        else
        {
          callback.ApplyGap(context, path, new PointD(sx, sy),
                            new PointD(x1 + nextCut / length * dx, y1 + nextCut / length * dy),
                            nextCut - lastCut);
        }
      }
      // Straight remainder up to the segment end.
      path.LineTo(x2, y2);
    }

    /// <summary>
    /// Draws one bridge from (x1,y1), the current point, to (x2,y2). Fixed shapes rise by
    /// defaultBridgeHeight along the perpendicular (-ny, nx), or its negation when flip is set;
    /// scaled shapes rise by half the gap length instead.
    /// </summary>
    private void RenderBridge(GeometryPath path, double begin, double x1, double y1, double end, double x2, double y2,
                              double nx, double ny, IPathGapStrategy callback, IPaintContext context,
                              GapShape crossingStyle, bool flip, double defaultBridgeHeight)
    {
      switch (crossingStyle)
      {
        case GapShape.ArcScaled:
        {
          double deltaX = x2 - x1;
          double deltaY = y2 - y1;
          if (flip)
          {
            // ArcScaled: two quads meeting over the chord midpoint, raised by half the chord
            // length, with control points raised by the same amount over each endpoint.
            path.QuadTo(x1 + deltaY * 0.5, y1 - deltaX * 0.5,
                        x1 + (deltaY + deltaX) * 0.5, y1 + (deltaY - deltaX) * 0.5);
            path.QuadTo(x2 + deltaY * 0.5, y2 - deltaX * 0.5, x2, y2);
          }
          else
          {
            path.QuadTo(x1 - deltaY * 0.5, y1 + deltaX * 0.5,
                        x1 + (deltaX - deltaY) * 0.5, y1 + (deltaX + deltaY) * 0.5);
            path.QuadTo(x2 - deltaY * 0.5, y2 + deltaX * 0.5, x2, y2);
          }
        }
          break;
        case GapShape.Arc:
        {
          // Arc: with the defaults (width 10, height 5) an unmerged gap gives offsetTot 5, which
          // is not below the height, so the two-quad hump is used.
          double y = !flip ? defaultBridgeHeight : -defaultBridgeHeight;
          double offsetTot = 0.5 * (end - begin);
          if (defaultBridgeHeight < offsetTot)
          {
            // Wide gaps get rounded corners of radius equal to the height, joined by a straight
            // top.
            double r = defaultBridgeHeight;
            path.QuadTo(x1 - ny * y, y1 + nx * y, x1 - ny * y + nx * r, y1 + nx * y + ny * r);
            path.LineTo(x2 - ny * y - nx * r, y2 + nx * y - ny * r);
            path.QuadTo(x2 - ny * y, y2 + nx * y, x2, y2);
          }
          else
          {
            // Narrow gaps get two quads meeting at the raised midpoint.
            path.QuadTo(x1 - ny * y, y1 + nx * y, x1 - ny * y + nx * offsetTot, y1 + nx * y + ny * offsetTot);
            path.QuadTo(x2 - ny * y, y2 + nx * y, x2, y2);
          }
        }
          break;
        case GapShape.Custom:
          callback.ApplyGap(context, path, new PointD(x1, y1), new PointD(x2, y2), end - begin);
          break;
        case GapShape.TwoSidesScaled:
        {
          double deltaX = x2 - x1;
          double deltaY = y2 - y1;
          if (flip)
          {
            // TwoSidesScaled: a triangle whose apex sits over the chord midpoint at half the gap
            // length.
            path.LineTo(x1 + (deltaY + deltaX) * 0.5, y1 + (deltaY - deltaX) * 0.5);
          }
          else
          {
            path.LineTo(x1 + (deltaX - deltaY) * 0.5, y1 + (deltaX + deltaY) * 0.5);
          }
          path.LineTo(x2, y2);
        }
          break;
        case GapShape.Rectangle:
        {
          // Rectangle: a three-sided box of height defaultBridgeHeight.
          double x = !flip ? defaultBridgeHeight : -defaultBridgeHeight;
          path.LineTo(x1 - ny * x, y1 + nx * x);
          path.LineTo(x2 - ny * x, y2 + nx * x);
          path.LineTo(x2, y2);
        }
          break;
        case GapShape.TwoSides:
        {
          // TwoSides: a trapezoid with 45-degree sides when half the gap exceeds the height;
          // otherwise a triangle with its apex over the midpoint at that height.
          double x = !flip ? defaultBridgeHeight : -defaultBridgeHeight;
          double half = 0.5 * (end - begin);
          if (half > defaultBridgeHeight)
          {
            double z = defaultBridgeHeight;
            path.LineTo(x1 - ny * x + z * nx, y1 + nx * x + z * ny);
            path.LineTo(x2 - ny * x - z * nx, y2 + nx * x - z * ny);
          }
          else
          {
            path.LineTo(x1 - ny * x + half * nx, y1 + nx * x + half * ny);
          }
          path.LineTo(x2, y2);
        }
          break;
        case GapShape.RectangleScaled:
        {
          // RectangleScaled: a box whose height is half the gap length.
          double deltaX = x2 - x1;
          double deltaY = y2 - y1;
          if (flip)
          {
            path.LineTo(x1 + deltaY * 0.5, y1 - deltaX * 0.5);
            path.LineTo(x2 + deltaY * 0.5, y2 - deltaX * 0.5);
          }
          else
          {
            path.LineTo(x1 - deltaY * 0.5, y1 + deltaX * 0.5);
            path.LineTo(x2 - deltaY * 0.5, y2 + deltaX * 0.5);
          }
          path.LineTo(x2, y2);
        }
          break;
        default:
          // Any other style leaves an open gap by moving to the end point.
          path.MoveTo(x2, y2);
          break;
      }
    }

    /// <summary>
    /// Chooses the side of the line the bridge goes on. For Up, direction (1,0) is flipped and
    /// bulges toward -y, while (-1,0) is not flipped and its perpendicular (0,-1) also points
    /// toward -y; vertical lines bulge toward +x in either direction, so the side stays the same
    /// whichever way a segment is drawn.
    /// </summary>
    private bool IsFlip(double deltaX, double deltaY, FlowOrientation bridgeOrientationStyle)
    {
      switch (bridgeOrientationStyle)
      {
        case FlowOrientation.Right:
          if (deltaY > 0.0d)
          {
            return true;
          }
          if (deltaY != 0.0d)
          {
            return false;
          }
          return deltaX > 0.0d;
        case FlowOrientation.Down:
          if (deltaX < 0.0d)
          {
            return true;
          }
          if (deltaX != 0.0d)
          {
            return false;
          }
          return deltaY > 0.0d;
        case FlowOrientation.Negative:
          // Negative: the dominant axis decides, and ties are treated as vertical.
          if (System.Math.Abs(deltaX) <= System.Math.Abs(deltaY))
          {
            return deltaY <= 0.0d;
          }
          return deltaX <= 0.0d;
        // FlowLeft and FlowRight ignore the direction, so the side follows the segment's travel
        // direction.
        case FlowOrientation.FlowLeft:
          return true;
        case FlowOrientation.FlowRight:
          return false;
        case FlowOrientation.Left:
          if (deltaY < 0.0d)
          {
            return true;
          }
          if (deltaY == 0.0d)
          {
            return deltaX > 0.0d;
          }
          return false;
        case FlowOrientation.Up:
          if (deltaX > 0.0d)
          {
            return true;
          }
          if (deltaX != 0.0d)
          {
            return false;
          }
          return deltaY > 0.0d;
        default:
        // Positive is also the fallback for any value not listed.
        case FlowOrientation.Positive:
          if (System.Math.Abs(deltaX) <= System.Math.Abs(deltaY))
          {
            return deltaY >= 0.0d;
          }
          return deltaX >= 0.0d;
      }
    }

    protected virtual void Uninstall(CanvasControl canvas)
    {
      canvas.PrepareRenderContext -= canvas_PrepareRenderContext;
    }

    /// <summary>
    /// Removing before adding means a repeated install does not add a second subscription.
    /// </summary>
    protected virtual void Install(CanvasControl canvas)
    {
      canvas.PrepareRenderContext -= canvas_PrepareRenderContext;
      canvas.PrepareRenderContext += canvas_PrepareRenderContext;
    }

    /// <summary>
    /// Runs before each render pass. At or above the zoom threshold it swaps in a
    /// StateRenderContext with a fresh state and fills it with the providers' obstacles, so
    /// painting that uses e.Context can find the state. Below the threshold no BridgeState is added
    /// for that pass.
    /// </summary>
    private void canvas_PrepareRenderContext(object sender, DrawingContextEventArgs e)
    {
      IPaintContext context = e.Context;
      if (context.Zoom < _zoomThreshold)
      {
        return;
      }
      e.Context = new StateRenderContext(context, this);
      CollectBridgeSegments(e.Context);
    }

    /// <summary>
    /// Adds a gap between <paramref name="startPoint"/> and <paramref name="endPoint"/>
    /// at the current position of path.
    /// </summary>
    /// <param name="context">The current render image.</param>
    /// <param name="path">The current path.</param>
    /// <param name="startPoint">The point to start the gap at.</param>
    /// <param name="endPoint">The point to end the gap at.</param>
    /// <param name="gapLength">Length of the gap.</param>
    public virtual void DrawBridgeGap(IPaintContext context, GeometryPath path, PointD startPoint, PointD endPoint, double gapLength)
    {
      // Leaves an open gap by drawing a line to the start and moving to the end without drawing;
      // gapLength is not used.
      path.LineTo(startPoint);
      path.MoveTo(endPoint);
    }

    #region Nested type: DefaultBridgeCallback

    /// <summary>
    /// Strategy that forwards every query to the owning drawer's default properties, read at call
    /// time.
    /// </summary>
    private sealed class DefaultBridgeCallback : IPathGapStrategy
    {
      private readonly BridgeDrawer manager;

      public DefaultBridgeCallback(BridgeDrawer manager)
      {
        this.manager = manager;
      }

      public GapShape GetGapShape(IPaintContext context)
      {
        return manager.DefaultCrossingStyle;
      }

      public FlowOrientation GetFlowDirection(IPaintContext context)
      {
        return manager.DefaultBridgeOrientationStyle;
      }

      public double GetGapOffset(IPaintContext context)
      {
        return manager.DefaultBridgeWidth;
      }

      public double GetGapSpacing(IPaintContext context)
      {
        return manager.DefaultBridgeHeight;
      }

      public void ApplyGap(IPaintContext context, GeometryPath path, PointD startPoint, PointD endPoint, double gapLength)
      {
        manager.DrawBridgeGap(context, path, startPoint, endPoint, gapLength);
      }
    }

    #endregion

    #region Nested type: BridgeState

    /// <summary>
    /// Per-pass obstacle store: flat double arrays holding 4 (line), 10 (quad) or 12 (cubic) values
    /// per record, each with a count of doubles in use, plus the running hash. The arrays start at
    /// 128 doubles.
    /// </summary>
    private sealed class BridgeState
    {
      internal int lineCount;
      internal int quadCount;
      internal int cubicCount;
      internal long hash;
      internal double[] lineSegments = new double[128];
      internal double[] quadSegments = new double[128];
      internal double[] cubicSegments = new double[128];

      public BridgeState()
      {
      }
    }

    #endregion

    #region Nested type: ClippedRenderContext

    /// <summary>
    /// Wrapper that changes only Clip; every other member, Lookup included, goes to the wrapped
    /// context, so the BridgeState stays reachable.
    /// </summary>
    private sealed class ClippedRenderContext : IPaintContext
    {
      private readonly IPaintContext context;
      private readonly RectD clip;

      public ClippedRenderContext(IPaintContext context, RectD clip)
      {
        this.context = context;
        this.clip = clip;
      }

      public object Lookup(Type type)
      {
        return context.Lookup(type);
      }

      public double Zoom
      {
        get { return context.Zoom; }
      }

      public double HitTestRadius
      {
        get { return context.HitTestRadius; }
      }

      public CanvasControl Canvas
      {
        get { return context.Canvas; }
      }

      public RectD Clip
      {
        get { return clip; }
      }

      public Transform ViewTransform
      {
        get { return context.ViewTransform; }
      }

      public Transform WorldTransform
      {
        get { return context.WorldTransform; }
      }

      public Transform Transform
      {
        get { return context.Transform; }
      }

      public PointD WorldToView(PointD worldPoint)
      {
        return context.WorldToView(worldPoint);
      }
    }

    #endregion

    #region Nested type: StateRenderContext

    /// <summary>
    /// Wrapper that adds two lookups: BridgeDrawer returns the owning drawer and BridgeState
    /// returns the state created in the constructor; all other calls go to the wrapped context.
    /// </summary>
    private class StateRenderContext : IPaintContext
    {
      private readonly IPaintContext context;
      private readonly BridgeDrawer state;
      private readonly BridgeState cachedInfo;

      public StateRenderContext(IPaintContext context, BridgeDrawer state)
      {
        this.context = context;
        // One new state per wrapper, which means one per prepare pass, so obstacles from earlier
        // passes are not carried over.
        this.cachedInfo = new BridgeState();
        this.state = state;
      }

      public object Lookup(Type type)
      {
        if (typeof(BridgeDrawer).Equals(type))
        {
          return state;
        }
        if (typeof(BridgeState).Equals(type))
        {
          return cachedInfo;
        }
        return context.Lookup(type);
      }

      public double Zoom
      {
        get { return context.Zoom; }
      }

      public double HitTestRadius
      {
        get { return context.HitTestRadius; }
      }

      public CanvasControl Canvas
      {
        get { return context.Canvas; }
      }

      public RectD Clip
      {
        get { return context.Clip; }
      }

      public Transform ViewTransform
      {
        get { return context.ViewTransform; }
      }

      public Transform WorldTransform
      {
        get { return context.WorldTransform; }
      }

      public Transform Transform
      {
        get { return context.Transform; }
      }

      public PointD WorldToView(PointD worldPoint)
      {
        return context.WorldToView(worldPoint);
      }
    }

    #endregion
  }
}
