/*
 * Draws the measured distance between a snap reference and the snapped position. Update needs a
 * dVOy whose snap line is an OrthogonalSnapLine. It takes a source point (x1, y1) from either a
 * kSLJ line's node layout or a wV7B line's Point, and a target point (x2, y2) from the snap
 * result. From these it lays out two parallel guide lines plus an indicator segment joining them,
 * and puts the distance across the line's orientation into Content. The eight point properties are
 * read-only dependency properties written only by Update, converted through the base ToViewPoint.
 */
using System;
using System.Reflection;
using System.Windows;
using zaldaNia.Graph;
using zxGs;

namespace zaldaNia.Controls.Input
{
  /// <summary>
  /// A <see cref="T:zxGs.SnapLineControlBase" /> used for displaying fixed distances.
  /// </summary>
  [Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
  class FixedDistanceSnapLineControl : SnapLineControlBase
  {
    /// <summary>
    /// Resource key of the last kSLJ or wV7B snap line handled. Update leaves it unchanged for any
    /// other OrthogonalSnapLine.
    /// </summary>
    private ResourceKey key;

    /// <summary>
    /// Like every point property here, this is registered read-only: the protected setter writes
    /// through the private key, and bindings use the public property field.
    /// </summary>
    private static readonly DependencyPropertyKey SourceLineFromPropertyKey = DependencyProperty.RegisterReadOnly("SourceLineFrom",
      typeof(Point), typeof(FixedDistanceSnapLineControl), new FrameworkPropertyMetadata(default(Point)));

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty SourceLineFromProperty = SourceLineFromPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey SourceLineToPropertyKey = DependencyProperty.RegisterReadOnly("SourceLineTo",
      typeof(Point), typeof(FixedDistanceSnapLineControl), new FrameworkPropertyMetadata(default(Point)));

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty SourceLineToProperty = SourceLineToPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey SourcePointPropertyKey = DependencyProperty.RegisterReadOnly("SourcePoint", typeof(Point), typeof(FixedDistanceSnapLineControl), new FrameworkPropertyMetadata(default(Point)));
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty SourcePointProperty = SourcePointPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey TargetLineFromPropertyKey = DependencyProperty.RegisterReadOnly("TargetLineFrom",
      typeof(Point), typeof(FixedDistanceSnapLineControl), new FrameworkPropertyMetadata(default(Point)));

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty TargetLineFromProperty = TargetLineFromPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey TargetLineToPropertyKey = DependencyProperty.RegisterReadOnly("TargetLineTo",
      typeof(Point), typeof(FixedDistanceSnapLineControl), new FrameworkPropertyMetadata(default(Point)));

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty TargetLineToProperty = TargetLineToPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey TargetPointPropertyKey = DependencyProperty.RegisterReadOnly("TargetPoint", typeof(Point), typeof(FixedDistanceSnapLineControl), new FrameworkPropertyMetadata(default(Point)));
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty TargetPointProperty = TargetPointPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey DistanceIndicatorFromPropertyKey = DependencyProperty.RegisterReadOnly("DistanceIndicatorFrom",
      typeof(Point), typeof(FixedDistanceSnapLineControl), new FrameworkPropertyMetadata(default(Point)));

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty DistanceIndicatorFromProperty = DistanceIndicatorFromPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey DistanceIndicatorToPropertyKey = DependencyProperty.RegisterReadOnly("DistanceIndicatorTo",
      typeof(Point), typeof(FixedDistanceSnapLineControl), new FrameworkPropertyMetadata(default(Point)));

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty DistanceIndicatorToProperty = DistanceIndicatorToPropertyKey.DependencyProperty;

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public Point SourceLineFrom
    {
      get { return (Point) GetValue(SourceLineFromProperty); }
      protected set { SetValue(SourceLineFromPropertyKey, value); }
    }

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public Point SourceLineTo
    {
      get { return (Point) GetValue(SourceLineToProperty); }
      protected set { SetValue(SourceLineToPropertyKey, value); }
    }

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public Point SourcePoint
    {
      get { return (Point) GetValue(SourcePointProperty); }
      protected set { SetValue(SourcePointPropertyKey, value); }
    }

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public Point TargetLineFrom
    {
      get { return (Point) GetValue(TargetLineFromProperty); }
      protected set { SetValue(TargetLineFromPropertyKey, value); }
    }

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public Point TargetLineTo
    {
      get { return (Point) GetValue(TargetLineToProperty); }
      protected set { SetValue(TargetLineToPropertyKey, value); }
    }

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public Point TargetPoint
    {
      get { return (Point) GetValue(TargetPointProperty); }
      protected set { SetValue(TargetPointPropertyKey, value); }
    }

    /// <summary>
    /// Start of the indicator segment: (x2, y1) for horizontal snap lines and (x1, y2) for vertical
    /// ones.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public Point DistanceIndicatorFrom
    {
      get { return (Point) GetValue(DistanceIndicatorFromProperty); }
      protected set { SetValue(DistanceIndicatorFromPropertyKey, value); }
    }

    /// <summary>
    /// End of the indicator segment, which is always the target point (x2, y2).
    /// </summary>
    public Point DistanceIndicatorTo
    {
      get { return (Point) GetValue(DistanceIndicatorToProperty); }
      protected set { SetValue(DistanceIndicatorToPropertyKey, value); }
    }

    public override void Update(BxAn context, Ix2O item)
    {
      // Returns without changing anything when the item is not a dVOy or its snap line is not an
      // OrthogonalSnapLine.
      dVOy snapResult = item as dVOy;
      if (snapResult == null)
        return;
      OrthogonalSnapLine orthogonalSnapLine = snapResult.b() as OrthogonalSnapLine;
      if (orthogonalSnapLine == null)
        return;
      // The source stays at (0,0) when the snap line is neither a kSLJ nor a wV7B.
      double x1 = 0.0;
      double y1 = 0.0;
      if (orthogonalSnapLine is kSLJ)
      {
        kSLJ nodeSnapLine = orthogonalSnapLine as kSLJ;
        Key = nodeSnapLine.cVCj;
        GxoV layout = nodeSnapLine.bSLk.Layout;
        // The source sits on the node side opposite the rVC3() value: Top uses the bottom-edge
        // midpoint, Bottom the top-edge midpoint, Left the right-edge midpoint and Right the
        // left-edge midpoint. E.g. a layout at (0,0) sized 40×20 with Top gives (20,20).
        switch (nodeSnapLine.rVC3())
        {
          case fV7G.Top:
            x1 = layout.X + layout.Width/2.0;
            y1 = layout.Y + layout.Height;
            break;
          case fV7G.Bottom:
            x1 = layout.X + layout.Width/2.0;
            y1 = layout.Y;
            break;
          case fV7G.Left:
            x1 = layout.X + layout.Width;
            y1 = layout.Y + layout.Height/2.0;
            break;
          case fV7G.Right:
            x1 = layout.X;
            y1 = layout.Y + layout.Height/2.0;
            break;
          default:
            // For any other rVC3() value, a horizontal line takes the midpoint of the top or
            // bottom edge, depending on whether c() lies above the point mxor.qxov gives for the
            // layout. A vertical line picks the left or right edge the same way along X.
            if (nodeSnapLine.Orientation == LineOrientation.Horizontal)
            {
              x1 = layout.X + layout.Width/2.0;
              y1 = snapResult.c().Y < mxor.qxov(layout).Y ? layout.Y : layout.Y + layout.Height;
              break;
            }
            x1 = snapResult.c().X < mxor.qxov(layout).X ? layout.X : layout.X + layout.Width;
            y1 = layout.Y + layout.Height/2.0;
            break;
        }
      }
      else if (orthogonalSnapLine is wV7B)
      {
        wV7B pointSnapLine = orthogonalSnapLine as wV7B;
        Key = pointSnapLine.cVCj;
        x1 = pointSnapLine.Point.X;
        y1 = pointSnapLine.Point.Y;
      }
      double x2;
      double y2;
      // When d() is an INode, the target lies midway along the overlap of the snap line's span and
      // the node's extent. On the other axis it takes the snapped point's coordinate.
      if (snapResult.d() is INode)
      {
        INode node = snapResult.d() as INode;
        switch (orthogonalSnapLine.rVC3())
        {
          case fV7G.Top:
          case fV7G.Bottom:
            // X overlap of the line's From..To with the node's left..right; e.g. line X 0..100 and
            // node X 60..140 give 60..100, so x2 = 80. If the ranges do not overlap, the midpoint
            // falls in the gap between them.
            double x3 = Math.Max(orthogonalSnapLine.From.X, node.Layout.X);
            double x4 = Math.Min(orthogonalSnapLine.To.X, node.Layout.X + node.Layout.Width);
            x2 = (x3 + x4)/2.0;
            y2 = snapResult.c().Y;
            break;
          case fV7G.Left:
          case fV7G.Right:
            // Same overlap rule along Y for Left and Right.
            double y3 = Math.Max(orthogonalSnapLine.From.Y, node.Layout.Y);
            double y4 = Math.Min(orthogonalSnapLine.To.Y, node.Layout.Y + node.Layout.Height);
            x2 = snapResult.c().X;
            y2 = (y3 + y4)/2.0;
            break;
          // Any other rVC3() value uses the snapped point c() unchanged.
          default:
            x2 = snapResult.c().X;
            y2 = snapResult.c().Y;
            break;
        }
      }
      else
      {
        x2 = snapResult.c().X;
        y2 = snapResult.c().Y;
      }
      // A horizontal snap line measures vertically. Both guide lines run horizontally from x1 to
      // x2, one at y1 and one at y2, and the indicator is the vertical segment at x2. E.g. source
      // (10,0) and target (50,30) give a Content of 30.
      if (orthogonalSnapLine.Orientation == LineOrientation.Horizontal)
      {
        SourceLineFrom = ToViewPoint(context, x1, y1);
        SourceLineTo = ToViewPoint(context, x2, y1);
        TargetLineFrom = ToViewPoint(context, x1, y2);
        TargetLineTo = ToViewPoint(context, x2, y2);
        DistanceIndicatorFrom = ToViewPoint(context, x2, y1);
        DistanceIndicatorTo = ToViewPoint(context, x2, y2);
        // Content receives the raw double distance in world units, not a formatted string.
        Content = Math.Abs(y2 - y1);
      }
      else
      {
        // A vertical snap line measures horizontally. The guide lines run vertically at x1 and x2
        // from y1 to y2, the indicator is horizontal at y2, and Content is |x2 − x1|.
        SourceLineFrom = ToViewPoint(context, x1, y1);
        SourceLineTo = ToViewPoint(context, x1, y2);
        TargetLineFrom = ToViewPoint(context, x2, y1);
        TargetLineTo = ToViewPoint(context, x2, y2);
        DistanceIndicatorFrom = ToViewPoint(context, x1, y2);
        DistanceIndicatorTo = ToViewPoint(context, x2, y2);
        Content = Math.Abs(x2 - x1);
      }
      // Set for both orientations, after the guide and indicator points.
      SourcePoint = ToViewPoint(context, x1, y1);
      TargetPoint = ToViewPoint(context, x2, y2);
    }

    /// <summary>
    /// The private setter means only Update in this class changes Key.
    /// </summary>
    protected ResourceKey Key
    {
      get { return key; }
      private set { key = value; }
    }
  }
}
