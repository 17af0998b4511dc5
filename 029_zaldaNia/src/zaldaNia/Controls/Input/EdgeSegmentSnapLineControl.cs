/*
 * Turns one snap result into view-space points for drawing an edge-segment snap line. Update takes
 * a dVOy item, reads its SnapLine, records the line's resource key and, only for the edge-segment
 * key, fills six read-only point properties, each converted through the context's L051 mapping.
 * Templates can read these through the public DependencyProperty fields. Only this class and its
 * subclasses can write them, because the setters are protected and go through the private keys.
 */
using System.Reflection;
using System.Windows;
using zaldaNia.Geometry;
using zxGs;

namespace zaldaNia.Controls.Input
{
  /// <summary>
  /// A <see cref="T:zxGs.SnapLineControlBase" /> used for displaying edge segment snap lines.
  /// </summary>
  [Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
  class EdgeSegmentSnapLineControl : SnapLineControlBase
  {
    /// <summary>
    /// Resource key of the last snap line passed to Update. It is stored even when Update then
    /// stops because the key is not the edge-segment key.
    /// </summary>
    private ResourceKey key;

    /// <summary>
    /// Read-only registration: the key stays private so that only the protected setter can write
    /// LineFrom. The public LineFromProperty below is what bindings and GetValue use. The value is
    /// (0,0) until Update sets it.
    /// </summary>
    private static readonly DependencyPropertyKey LineFromPropertyKey = DependencyProperty.RegisterReadOnly("LineFrom",
      typeof(Point), typeof(EdgeSegmentSnapLineControl), new FrameworkPropertyMetadata(default(Point)));

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty LineFromProperty = LineFromPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey LineToPropertyKey = DependencyProperty.RegisterReadOnly("LineTo",
      typeof(Point), typeof(EdgeSegmentSnapLineControl), new FrameworkPropertyMetadata(default(Point)));

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty LineToProperty = LineToPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey SourcePointPropertyKey = DependencyProperty.RegisterReadOnly("SourcePoint", typeof(Point), typeof(EdgeSegmentSnapLineControl), new FrameworkPropertyMetadata(default(Point)));
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty SourcePointProperty = SourcePointPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey TargetPointPropertyKey = DependencyProperty.RegisterReadOnly("TargetPoint", typeof(Point), typeof(EdgeSegmentSnapLineControl), new FrameworkPropertyMetadata(default(Point)));
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty TargetPointProperty = TargetPointPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey FromPointPropertyKey = DependencyProperty.RegisterReadOnly("FromPoint", typeof(Point), typeof(EdgeSegmentSnapLineControl), new FrameworkPropertyMetadata(default(Point)));
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty FromPointProperty = FromPointPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey ToPointPropertyKey = DependencyProperty.RegisterReadOnly("ToPoint", typeof(Point), typeof(EdgeSegmentSnapLineControl), new FrameworkPropertyMetadata(default(Point)));
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty ToPointProperty = ToPointPropertyKey.DependencyProperty;

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public Point LineFrom
    {
      get { return (Point) GetValue(LineFromProperty); }
      protected set { SetValue(LineFromPropertyKey, value); }
    }

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public Point LineTo
    {
      get { return (Point) GetValue(LineToProperty); }
      protected set { SetValue(LineToPropertyKey, value); }
    }

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public Point SourcePoint
    {
      get { return (Point) GetValue(SourcePointProperty); }
      protected set { SetValue(SourcePointPropertyKey, value); }
    }

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public Point TargetPoint
    {
      get { return (Point) GetValue(TargetPointProperty); }
      protected set { SetValue(TargetPointPropertyKey, value); }
    }

    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public Point FromPoint
    {
      get { return (Point) GetValue(FromPointProperty); }
      protected set { SetValue(FromPointPropertyKey, value); }
    }

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public Point ToPoint
    {
      get { return (Point) GetValue(ToPointProperty); }
      protected set { SetValue(ToPointPropertyKey, value); }
    }

    public override void Update(BxAn context, Ix2O item)
    {
      // An item that is not a dVOy, or whose snap line is null, leaves every property at its
      // previous value.
      dVOy snapResult = item as dVOy;
      if (snapResult == null)
        return;
      SnapLine snapLine = snapResult.b();
      if (snapLine == null)
        return;
      ResourceKey resourceKey = snapLine.cVCj;
      // Key is assigned before the kind check, so a snap line of another kind still changes Key
      // but leaves all point properties as they were.
      Key = resourceKey;
      if (resourceKey != SnapLine.SnapLineEdgeSegmentKey)
        return;
      // For an NSfk line, FromPoint and ToPoint use the optional points from oSdc() and YSd3().
      // Each one falls back to the line's own From or To on its own when its value is null.
      NSfk segmentSnapLine = snapLine as NSfk;
      if (segmentSnapLine != null)
      {
        BxAn fromContext = context;
        PointD? nullable = segmentSnapLine.oSdc();
        PointD pd1 = nullable ?? segmentSnapLine.From;
        FromPoint = ToViewPoint(fromContext, pd1);
        BxAn toContext = context;
        nullable = segmentSnapLine.YSd3();
        PointD pd2 = nullable ?? segmentSnapLine.To;
        ToPoint = ToViewPoint(toContext, pd2);
      }
      else
      {
        FromPoint = ToViewPoint(context, snapLine.From);
        ToPoint = ToViewPoint(context, snapLine.To);
      }
      // The drawn line always uses the plain From and To, not the oSdc/YSd3 values. It is pushed
      // 10 world units outward at both ends before conversion; e.g. From (0,0) and To (20,0)
      // become (-10,0) and (30,0).
      PointD[] linePoints = SingleLineSnapLineControl.ExtendLine(10.0, snapLine.From, snapLine.To);
      LineFrom = ToViewPoint(context, linePoints[0]);
      LineTo = ToViewPoint(context, linePoints[1]);
      // SourcePoint comes from the snap line's rVCg(), and TargetPoint from the snap result's c().
      SourcePoint = ToViewPoint(context, snapLine.rVCg());
      TargetPoint = ToViewPoint(context, snapResult.c());
    }

    /// <summary>
    /// Plain CLR wrapper around the field rather than a dependency property, so a change to Key
    /// raises no property-change notification.
    /// </summary>
    protected ResourceKey Key
    {
      get { return key; }
      set { key = value; }
    }

    /// <summary>
    /// Maps a world PointD to a WPF Point with context.L051 and ToPoint. It does the same as the
    /// base class's (x, y) overload but takes a PointD.
    /// </summary>
    internal Point ToViewPoint([Fxfb] BxAn context, PointD point)
    {
      return context.L051(point).ToPoint();
    }
  }
}
