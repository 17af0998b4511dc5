/*
 * Renders a node as a rectangle whose corners, chosen by a Corners flag set, are rounded or cut
 * straight, and answers hit, marquee, visibility, bounds and outline-intersection queries for that
 * same shape. One renderer instance is reused for many nodes. Each Get... method casts the style,
 * stores it and the node in shared fields and, except GetContext, calls UpdateRect, which clamps
 * the corner radius and caches it per corner. Every later query reads those fields, so the
 * matching Get... call must come first. TraceRectangle turns the cached radii into a path, which
 * serves the visual (traced at the origin and moved by a translate transform), intersection and
 * D09b. A CachedRect attached to each visual records size, radius, corners and corner style, and
 * decides whether the visual can be reused.
 */
using System.Windows;
using System.Windows.Media;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.Styles;
using zxGs;

namespace zaldaNia.Graph.Styles
{
  using System;

  /// <summary>
  /// Renders a <see cref="RectangleNodeStyle"/> as a rectangle whose corners may be rounded or cut.
  /// </summary>
  public class RectangleNodeStyleRenderer : Nxna, MxnN, Lx1I, v3CP, ixDF, ix1k, VxaX, mx2Q
  {

    /// <summary>
    /// Style and node from the most recent Get... or a04t call. Every getter below reads through
    /// them, so they change whenever this shared renderer is asked about another node.
    /// </summary>
    private RectangleNodeStyle _style;
    private INode _node;
    /// <summary>
    /// Clamped corner radius from UpdateRect, kept even when some corners are not in the Corners
    /// flags. Zero means a plain rectangle and lets hit testing and intersection skip all corner
    /// work.
    /// </summary>
    private double rounding;
    /// <summary>
    /// Per-corner radii, equal to rounding for corners present in the Corners flags and zero
    /// otherwise. TraceRectangle and isInsideNodeShape read them, so they are valid only after
    /// UpdateRect.
    /// </summary>
    private double roundingTopLeft;
    private double roundingTopRight;
    private double roundingBottomLeft;
    private double roundingBottomRight;

    [Fxfb]
    protected RectangleNodeStyle Style
    {
      get { return _style; }
      set { _style = value; }
    }

    [Fxfb]
    protected INode Node
    {
      get { return _node; }
      set { _node = value; }
    }

      /// <summary>
      /// For a RectangleNodeStyle it binds style and node, recomputes the radii and returns itself;
      /// any other style yields fx2C.Ex2q instead of this renderer. The next four getters and a04t
      /// follow the same pattern, each with its own fallback value.
      /// </summary>
      [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
      public virtual mx2Q GetVisualCreator(INode node, Fxkm style)
      {
          var nodeStyle = style as RectangleNodeStyle;
          if(nodeStyle != null) {
              this.Style = nodeStyle;
              this.Node = node;
              UpdateRect();
              return this;
          }
          return fx2C.Ex2q;
      }

      [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
      public virtual Lx1I GetBoundsProvider(INode node, Fxkm style)
      {
          var nodeStyle = style as RectangleNodeStyle;
          if(nodeStyle != null) {
              this.Style = nodeStyle;
              this.Node = node;
              UpdateRect();
              return this;
          }
          return kxT5.QxT9;
      }

      [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
      public virtual ix1k GetHitTestable(INode node, Fxkm style)
      {
          var nodeStyle = style as RectangleNodeStyle;
          if(nodeStyle != null) {
              this.Style = nodeStyle;
              this.Node = node;
              UpdateRect();
              return this;
          }
          return Vxka.Yxkf;
      }

      [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
      public virtual ixDF GetMarqueeTestable(INode node, Fxkm style)
      {
          var nodeStyle = style as RectangleNodeStyle;
          if(nodeStyle != null) {
              this.Style = nodeStyle;
              this.Node = node;
              UpdateRect();
              return this;
          }
          return i37l.Q37o;
      }

      [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
      public virtual v3CP GetVisibilityTestable(INode node, Fxkm style)
      {
          var nodeStyle = style as RectangleNodeStyle;
          if(nodeStyle != null) {
              this.Style = nodeStyle;
              this.Node = node;
              UpdateRect();
              return this;
          }
          return B375.p379;
      }

      /// <summary>
      /// Unlike the other getters this does not call UpdateRect, so the radii stay as computed for
      /// the previously bound node until Lookup or another getter runs it.
      /// </summary>
      [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
      public virtual VxaX GetContext(INode node, Fxkm style)
      {
          var nodeStyle = style as RectangleNodeStyle;
          if(nodeStyle != null) {
              this.Style = nodeStyle;
              this.Node = node;
              return this;
          }
          return hx8r.ix82;
      }

      /// <summary>
      /// Returns this renderer, after refreshing the radii, for any type it implements, and null
      /// for every other type.
      /// </summary>
      public virtual object Lookup(Type type)
      {
          if(type.IsInstanceOfType(this)){
              UpdateRect();
              return this;
          }
          return null;
      }

      /// <summary>
      /// Marquee and visibility tests compare the plain layout rectangle with the box and ignore
      /// corner rounding.
      /// </summary>
      [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
      public virtual bool IsInBox(ex9E context, RectD rectangle)
      {
          return Rect_IsInBox(Layout, rectangle);
      }

      [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
      public virtual bool IsVisible(rxOl context, RectD rectangle)
      {
          return Rect_IsInBox(Layout, rectangle);
      }

      [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
      public virtual RectD GetBounds(rxOl context)
      {
          return new RectD(Layout);
      }

      public virtual MxnN a04t(INode node, Fxkm style)
      {
          var s = style as RectangleNodeStyle;
          if(s != null) {
              this.Style = s;
              this.Node = node;
              UpdateRect();
              return this;
          }
          return VoidShapeGeometry.Instance;
      }

      /// <summary>
      /// Read from the bound node on every access, so it reflects layout changes without rebinding
      /// but needs a node to have been bound first.
      /// </summary>
      [Fxfb]
      public GxoV Layout
      {
        get { return Node.Layout; }
      }
    

    /// <summary>
    /// Returns null, building nothing, when width or height is not positive or when neither brush
    /// nor pen is set. The path is traced with its top left at 0,0 and positioned by a
    /// TranslateTransform, so UpdateVisual can move the node by changing only the transform. The
    /// CachedRect attached through dxTS.axTM records the inputs the geometry was built from.
    /// </summary>
    public virtual System.Windows.Media.Visual CreateVisual(BxAn context)
    {
      var rect = Layout;
      var fillBrush = GetBrush();
      var borderPen = GetPen();
      if(rect.Width > 0 && rect.Height > 0 && !(borderPen == null && fillBrush == null)) {
        var geometry = new CachedRect();
        geometry.CacheValues(rect, rounding, GetCorners(), GetCornerStyle());
        // m_geomRect is a single shared instance that is retraced right before each use, here as
        // in UpdateVisual and v09M.
        var geomGeometry = m_geomRect;
        TraceRectangle(geomGeometry, 0, 0);
        var visual = geomGeometry.vxdE(fillBrush, borderPen, null, PV10.Always);
        visual.AllowDrop = true;
        visual.ClipToBounds = false;
        visual.RenderTransform = new TranslateTransform(rect.X, rect.Y);

        dxTS.axTM(visual, geometry);
        return visual;
      }
      return null;
    }

    /// <summary>
    /// Reuses the old visual only if it is a Path that carries a CachedRect; otherwise it falls
    /// back to CreateVisual. It returns null for the same empty-size and no-paint cases as
    /// CreateVisual.
    /// </summary>
    public virtual System.Windows.Media.Visual UpdateVisual(BxAn context, System.Windows.Media.Visual oldVisual)
    {
      var path = oldVisual as System.Windows.Shapes.Path;
      if(path != null) {
        var rect = Layout;
        var brush = GetBrush();
        var pen = GetPen();
        if(!(rect.Width > 0) || !(rect.Height > 0) || (pen == null && brush == null)) {
          return null;
        }
        var geometry = dxTS.RxTB<CachedRect>(path);
        if(geometry != null) {
          double cornerRadius = rounding;
          var corners = GetCorners();
          var cornerStyle = GetCornerStyle();
          // Values are compared exactly, so any change in width, height, clamped radius, corner
          // set or corner style forces a retrace. A pure move or a new brush or pen does not.
          // Example: resizing 100x40 to 100x41 retraces, while moving from (0,0) to (50,50) only
          // updates the transform.
          if(geometry.HasChanged(rect, cornerRadius, corners, cornerStyle)) {
            //the geometry can not be reused, build a new one
            var geomGeometry = m_geomRect;
            TraceRectangle(geomGeometry, 0, 0);
            geomGeometry.jxdc(path, brush, pen, null, PV10.Always);
            geometry.CacheValues(rect, cornerRadius, corners, cornerStyle);
          } else {
            // The shape is unchanged, so only fill and pen are reassigned.
            path.Fill = brush;
            dxTS.sxT0(path, pen);
          }
          // The cast relies on CreateVisual having set a TranslateTransform. The geometry stays at
          // the origin, and only this offset follows the layout position.
          var transform = (TranslateTransform)path.RenderTransform;
          transform.X = rect.X;
          transform.Y = rect.Y;

          return path;
        }
      }

      return CreateVisual(context);
    }

    /// <summary>
    /// Hit tests the rounded or cut outline, using the context's R0Zr value as a tolerance on the
    /// rectangle and on each corner radius.
    /// </summary>
    public  virtual bool IsHit(ex9E c, PointD point)
    {
      return isInsideNodeShape(point, c.R0Zr);
    }

    /// <summary>
    /// First intersects the segment with the plain layout rectangle. No hit there means null, and
    /// with no rounding that hit is the answer. Otherwise the outline is traced at the layout's
    /// absolute position, mxdg yields a factor d along the segment, and the result is p + (outer -
    /// p) * d. Example: p (0,0), outer (10,0) and d 0.4 give (4,0).
    /// </summary>
    public virtual System.Nullable<PointD> v09M(PointD p, PointD outer)
    {
      GxoV layout = Layout;
      var rct = mxor.cxoI(layout);

      System.Nullable<PointD> resultI = rct.Oxrk(p, outer);
      if(!resultI.HasValue) {
        return null;
      } else if(!(rounding > 0)) {
        return resultI;
      }

      var geometry = m_geomRect;
      TraceRectangle(geometry, layout.X, layout.Y);
      double d = geometry.mxdg(p, outer, 0);
      if(Double.IsInfinity(d)) {
        //shouldn't happen, but we do have a fallback
        return null;
      }

      return p + ((outer - p) * d);
    }

    /// <summary>
    /// Containment with zero tolerance, using the same rounded or cut shape as IsHit.
    /// </summary>
    public virtual bool V09B(PointD p)
    {
      return isInsideNodeShape(p, 0.0);
    }

    /// <summary>
    /// Gets the style in which the corners are painted.
    /// </summary>
    protected virtual CornerStyle GetCornerStyle()
    {
      return Style.CornerStyle;
    }

    /// <summary>
    /// Gets the corner radius of visible <see cref="Corners"/>.
    /// </summary>
    protected virtual double GetCornerRadius()
    {
      return Style.CornerSize;
    }

      /// <summary>
      /// When true, UpdateRect treats the corner size as a fraction of the shorter layout side
      /// instead of an absolute length.
      /// </summary>
      protected virtual bool ScaleCornerRadius()
      {
          return Style.ScaleCornerSize;
      }

      /// <summary>
      /// Gets the corners of the node that are rounded or cut.
      /// </summary>
      protected virtual Corners GetCorners()
      {
          return Style.Corners;
      }

      /// <summary>
      /// Brush and pen may each be null; CreateVisual and UpdateVisual give up only when both are
      /// null.
      /// </summary>
      [CanBeNull]
    protected virtual System.Windows.Media.Brush GetBrush()
    {
      return Style.Brush;
    }

      [CanBeNull]
    protected virtual System.Windows.Media.Pen GetPen()
    {
      return Style.Pen;
    }

    /// <summary>
    /// Called before visual creation to update internal state if necessary.
    /// </summary>
    protected virtual void UpdateRect()
    {
      // No flagged corners, or a corner size of zero or less, yields all-zero radii, so the rest
      // of the code takes the plain rectangle paths.
      if(IsRectangle()) {
        rounding = 0;
        roundingTopLeft = 0;
        roundingTopRight = 0;
        roundingBottomLeft = 0;
        roundingBottomRight = 0;
      }
      else {
        GxoV layout = Node.Layout;
        // The shorter side is both the base for a scaled size and the first upper limit on the
        // radius.
        double minRadius = Math.Min(layout.Width, layout.Height);
        // Example: a 100x40 layout with a scaled corner size of 0.25 gives 40 * 0.25 = 10; an
        // unscaled size is used as is.
        double cornerRadius = ScaleCornerRadius() ? minRadius * GetCornerRadius() : GetCornerRadius();
        var corners = GetCorners();
        bool topLeft = (corners & Corners.TopLeft) == Corners.TopLeft;
        bool topRight = (corners & Corners.TopRight) == Corners.TopRight;
        bool bottomRight = (corners & Corners.BottomRight) ==
                           Corners.BottomRight;
        bool bottomLeft = (corners & Corners.BottomLeft) ==
                          Corners.BottomLeft;

        //two corners on the same side may each take at most half of that side
        double maxRadius = minRadius;
        if((topLeft && topRight) || (bottomLeft && bottomRight)) {
          maxRadius = Math.Min(maxRadius, layout.Width * 0.5);
        }
        if((topLeft && bottomLeft) || (topRight && bottomRight)) {
          maxRadius = Math.Min(maxRadius, layout.Height * 0.5);
        }

        // Clamped into 0..maxRadius. Example: 100x40 with all four corners gives maxRadius =
        // min(40, 50, 20) = 20, so a corner size of 30 becomes 20 and the two right-hand corners
        // meet at mid-height.
        double reasonableRadius = Math.Max(0.0, Math.Min(maxRadius, cornerRadius));

        //now check which corners are actually round and cache the result in member
        //variables for faster repeated access
        rounding = reasonableRadius;
        roundingTopLeft = topLeft ? reasonableRadius : 0;
        roundingTopRight = topRight ? reasonableRadius : 0;
        roundingBottomLeft = bottomLeft ? reasonableRadius : 0;
        roundingBottomRight = bottomRight ? reasonableRadius : 0;
      }
    }

      /// <summary>
      /// Shared path buffer reused by CreateVisual, UpdateVisual and v09M. D09b allocates its own,
      /// so its caller gets an independent path.
      /// </summary>
      private readonly dxfu m_geomRect = new dxfu(17);

      /// <summary>
      /// Traces the outline of the node layout into the given path, starting at the given top left coordinates.
      /// </summary>
      /// <param name="geom">the path to trace into</param>
      /// <param name="x">the x coordinate of the top left corner</param>
      /// <param name="y">the y coordinate of the top left corner</param>
      private void TraceRectangle(dxfu geom, double x, double y)
    {
      // Traces clockwise from the left edge just below the top-left corner. Each corner with a
      // positive radius is drawn either through kxd9 with control offsets k when the style is
      // Round, or as a straight LineTo for a cut.
      GxoV rect = Layout;
      double right = x + rect.Width, bottom = y + rect.Height;
      bool createBeziers = GetCornerStyle() == CornerStyle.Round;
      // Each k is a radius times ControlPointFactor and is passed to kxd9 as the offset of the
      // control points. Example: radius 10 gives k of about 4.48.
      double k1 = this.roundingTopLeft * ControlPointFactor;
      double k2 = this.roundingTopRight * ControlPointFactor;
      double k3 = roundingBottomRight * ControlPointFactor;
      double k4 = roundingBottomLeft * ControlPointFactor;

      geom.gxd7();
      geom.Ixd0(x, y + this.roundingTopLeft);
      if(this.roundingTopLeft > 0) {
        if(createBeziers) {
          geom.kxd9(x, y + k1, x + k1, y, x + roundingTopLeft, y);
        } else {
          geom.LineTo(x + roundingTopLeft, y);
        }
      }

      // A straight edge is added only when the two corner radii on that side leave room for it.
      // Example: width 40 with both top radii at 20 sums to 40, so the corners meet and no top
      // edge is added.
      if(roundingTopLeft + roundingTopRight < rect.Width) {
        geom.LineTo(right - roundingTopRight, y);
      }
      if(roundingTopRight > 0) {
        if(createBeziers) {
          geom.kxd9(right - k2, y, right, y + k2, right, y + roundingTopRight);
        } else {
          geom.LineTo(right, y + roundingTopRight);
        }
      }

      if(roundingTopRight + roundingBottomRight < rect.Height) {
        geom.LineTo(right, bottom - roundingBottomRight);
      }
      if(roundingBottomRight > 0) {
        if(createBeziers) {
          geom.kxd9(right, bottom - k3, right - k3, bottom, right - roundingBottomRight, bottom);
        } else {
          geom.LineTo(right - roundingBottomRight, bottom);
        }
      }

      if(roundingBottomRight + roundingBottomLeft < rect.Width) {
        geom.LineTo(x + roundingBottomLeft, bottom);
      }

      if(roundingBottomLeft > 0) {
        if(createBeziers) {
          geom.kxd9(x + k4, bottom, x, bottom - k4, x, bottom - roundingBottomLeft);
        } else {
          geom.LineTo(x, bottom - roundingBottomLeft);
        }
      }

      geom.Close();
    }

    /// <summary>
    /// Traces the rectangle
    /// </summary>
    /// <returns>the geometry</returns>
      public virtual dxfu D09b()
    {
      // Unlike the visual's path, this one is traced at the absolute layout position into a new
      // instance.
      GxoV rect = Layout;
      var geomGeometry = new dxfu(17);
      TraceRectangle(geomGeometry, rect.X, rect.Y);
      return geomGeometry;
    }

    bool IsRectangle()
    {
      // Tests the raw corner size, so a scaled size is checked before it is multiplied by the
      // shorter side.
      return GetCorners() == Corners.None || GetCornerRadius() <= 0;
    }

    private bool isInsideNodeShape(PointD p, double threshold)
    {
      // Rejects points outside the layout grown by threshold. It then accepts any point when there
      // is no rounding, or when the point lies in the horizontal or vertical band between the
      // corner regions. Only a point in a corner quadrant is tested against that corner's centre
      // at radius plus threshold.
      var rect = Layout;
      if(!Rect_Intersects(rect, p, threshold)) {
        return false;
      }
      if(!(rounding > 0)) {
        return true;
      }

      double leftTop = roundingTopLeft;
      double rightTop = roundingTopRight;
      double leftBottom = roundingBottomLeft;
      double rightBottom = roundingBottomRight;

      double left = rect.X;
      double right = left + rect.Width;
      double innerLeft = left + Math.Max(leftTop, leftBottom);
      double innerRight = right - Math.Max(rightTop, rightBottom);

      if(innerLeft <= p.X && p.X <= innerRight) {
        return true;
      }

      double top = rect.Y;
      double bottom = top + rect.Height;
      double innerTop = top + Math.Max(leftTop, rightTop);
      double innerBottom = bottom - Math.Max(leftBottom, rightBottom);

      if(innerTop <= p.Y && p.Y <= innerBottom) {
        return true;
      }

      // Round corners use Euclidean distance and cut corners use Manhattan distance, whose
      // boundary is the straight cut. Example: top-left radius 10 at the origin has centre
      // (10,10); point (2,2) is outside both ways (128 > 100, 16 > 10), and point (5,5) is inside
      // both ways (50 <= 100, 10 is not > 10).
      bool round = GetCornerStyle() == CornerStyle.Round;
      if(leftTop > 0) {
        double centerX = left + leftTop;
        double centerY = top + leftTop;
        if(p.X < centerX && p.Y < centerY && distanceGreaterThan(p, centerX, centerY, leftTop + threshold, round)) {
          return false;
        }
      }

      if(rightTop > 0) {
        double centerX = right - rightTop;
        double centerY = top + rightTop;
        if(centerX < p.X && p.Y < centerY && distanceGreaterThan(p, centerX, centerY, rightTop + threshold, round)) {
          return false;
        }
      }

      if(leftBottom > 0) {
        double centerX = left + leftBottom;
        double centerY = bottom - leftBottom;
        if(p.X < centerX && centerY < p.Y && distanceGreaterThan(p, centerX, centerY, leftBottom + threshold, round)) {
          return false;
        }
      }

      if(rightBottom > 0) {
        double centerX = right - rightBottom;
        double centerY = bottom - rightBottom;
        if(centerX < p.X && centerY < p.Y && distanceGreaterThan(p, centerX, centerY, rightBottom + threshold, round)) {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Calculates if the Manhattan distance (if round is false) or the Euclidean distance (if round is true) is
    /// greater than the given maximum.
    /// </summary>
    /// <param name="p">the point</param>
    /// <param name="px">a coordinate</param>
    /// <param name="py">another coordinate</param>
    /// <param name="max">a given maximum</param>
    /// <param name="round">if round is true the Euclidean distance is calculated, else the Manhattan</param>
    /// <returns>true if the Manhattan distance (respectively the Euclidean distance) is greater than the given maximum ; false otherwise</returns>
    private static bool distanceGreaterThan(PointD p, double px, double py, double max, bool round)
    {
      double dx = p.X - px, dy = p.Y - py;
      // Comparing squared values avoids a square root; a point exactly at max counts as not
      // greater, so it stays inside.
      return round ? dx * dx + dy * dy > max * max : Math.Abs(dx) + Math.Abs(dy) > max;
    }

    private static bool Rect_IsInBox(GxoV rect, RectD box)
    {
      return mxor.Kxom(rect.X, rect.Y, rect.Width, rect.Height, box.X, box.Y, box.Width, box.Height);
    }

    private static bool Rect_Intersects(GxoV rect, PointD point, double threshold)
    {
      // The threshold is passed through, so this pre-check uses the same tolerance as the corner
      // checks.
      return mxor.sxoX(rect.X, rect.Y, rect.Width, rect.Height, point.X, point.Y, threshold);
    }

    /// <summary>
    /// Attached to each visual so UpdateVisual can tell whether its path still fits. It stores
    /// width and height but not position, because position lives in the transform.
    /// </summary>
    private sealed class CachedRect
    {
      //used to check whether the cached geometry can be used for a given layout
      internal void CacheValues(GxoV rect, double cornerRadiusToUse, Corners cornersToUse, CornerStyle cornerStyleToUse)
      {
        _width = rect.Width;
        _height = rect.Height;
        _cornerRadius = cornerRadiusToUse;
        _Corners = cornersToUse;
        _cornerStyle = cornerStyleToUse;
      }

      internal bool HasChanged(GxoV rect, double cornerRadiusToUse, Corners cornersToUse, CornerStyle cornerStyleToUse)
      {
        return _width != rect.Width ||
               _height != rect.Height ||
               _cornerRadius != cornerRadiusToUse ||
               _Corners != cornersToUse ||
               _cornerStyle != cornerStyleToUse;
      }

      double _cornerRadius, _width, _height;
      Corners _Corners;
      CornerStyle _cornerStyle;
    }

    /// <summary>
    /// One minus the proportion of the control distance to the radius for approximating a circular arc with a Bézier curve.
    /// </summary>
    private const double ControlPointFactor = 0.447715250169206;
    }
}
