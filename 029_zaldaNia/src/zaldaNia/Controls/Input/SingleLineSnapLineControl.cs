/*
 * Places a single snap line in view space for the current snap. Update reads the dVOy result's
 * SnapLine and its snapped point c(), stores the line's resource key, and fills LineFrom, LineTo,
 * SourcePoint and TargetPoint. Fixed and grid lines are drawn between the line's own From and To.
 * The three variable-line kinds are drawn from rVCg() to the snapped point and stretched past both
 * ends. EdgeSegmentSnapLineControl also calls ExtendLine to lengthen its line.
 */
using System.Reflection;
using System.Windows;
using zaldaNia.Geometry;
using zxGs;

namespace zaldaNia.Controls.Input
{
  /// <summary>
  /// A <see cref="T:zxGs.SnapLineControlBase" /> used for displaying basic snap lines.
  /// </summary>
  [Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
  class SingleLineSnapLineControl : SnapLineControlBase
  {
    /// <summary>
    /// Resource key of the last snap line handled, set even when the key matches none of the
    /// handled kinds.
    /// </summary>
    private ResourceKey key;

    /// <summary>
    /// Registered read-only: the private key is used by the protected setter, and the public
    /// property field is used for reading and binding.
    /// </summary>
    private static readonly DependencyPropertyKey LineFromPropertyKey = DependencyProperty.RegisterReadOnly("LineFrom", typeof(Point), typeof(SingleLineSnapLineControl), new FrameworkPropertyMetadata(default(Point)));
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty LineFromProperty = LineFromPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey LineToPropertyKey = DependencyProperty.RegisterReadOnly("LineTo", typeof(Point), typeof(SingleLineSnapLineControl), new FrameworkPropertyMetadata(default(Point)));
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty LineToProperty = LineToPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey SourcePointPropertyKey = DependencyProperty.RegisterReadOnly("SourcePoint", typeof(Point), typeof(SingleLineSnapLineControl), new FrameworkPropertyMetadata(default(Point)));
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty SourcePointProperty = SourcePointPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey TargetPointPropertyKey = DependencyProperty.RegisterReadOnly("TargetPoint", typeof(Point), typeof(SingleLineSnapLineControl), new FrameworkPropertyMetadata(default(Point)));
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty TargetPointProperty = TargetPointPropertyKey.DependencyProperty;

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

    public override void Update(BxAn context, Ix2O item)
    {
      dVOy snapResult = item as dVOy;
      if (snapResult == null)
        return;
      SnapLine snapLine = snapResult.b();
      if (snapLine == null)
        return;
      ResourceKey resourceKey = snapLine.cVCj;
      // Key is stored before the kind checks, so an unrecognised key changes Key while the point
      // properties keep their previous values.
      Key = resourceKey;
      PointD pointD = snapResult.c();
      // Fixed lines and grid-fixed lines show the snap line's full From–To span with no extension.
      if (resourceKey == SnapLine.SnapLineFixedLineKey || resourceKey == SnapLine.GridLineFixedLineKey)
      {
        LineFrom = ToViewPoint(context, snapLine.From.X, snapLine.From.Y);
        LineTo = ToViewPoint(context, snapLine.To.X, snapLine.To.Y);
        SourcePoint = ToViewPoint(context, snapLine.rVCg().X, snapLine.rVCg().Y);
        TargetPoint = ToViewPoint(context, pointD.X, pointD.Y);
      }
      else
      {
        // Any key other than the fixed, grid and three variable keys stops here.
        if (!(resourceKey == SnapLine.SnapLineVariableLineKey || resourceKey == SnapLine.SnapLineBlankVariableLineKey || resourceKey == SnapLine.SnapLineExtendedVariableLineKey))
          return;
        // Extended variable lines reach 100 world units past each end; the other two variable
        // kinds reach 10.
        double extension = resourceKey == SnapLine.SnapLineExtendedVariableLineKey ? 100.0 : 10.0;
        OrthogonalSnapLine orthogonalSnapLine = snapLine as OrthogonalSnapLine;
        if (orthogonalSnapLine != null)
        {
          // The flags record whether the snapped point lies at or beyond rVCg() on each axis, so
          // both extensions point away from the segment.
          bool flag1 = pointD.X >= orthogonalSnapLine.rVCg().X;
          bool flag2 = pointD.Y >= orthogonalSnapLine.rVCg().Y;
          if (orthogonalSnapLine.Orientation == LineOrientation.Horizontal)
          {
            // For a horizontal line each end keeps its own Y, and the line grows only along X.
            // E.g. rVCg() (0,5), snapped point (50,5) and extension 10 give (-10,5) to (60,5); a
            // snapped point left of rVCg() flips both signs.
            LineFrom = ToViewPoint(context, orthogonalSnapLine.rVCg().X + (flag1 ? -extension : extension), orthogonalSnapLine.rVCg().Y);
            LineTo = ToViewPoint(context, pointD.X + (flag1 ? extension : -extension), pointD.Y);
          }
          else
          {
            // Vertical case: each end keeps its own X, and the line grows along Y by the same sign
            // rule, using flag2.
            LineFrom = ToViewPoint(context, orthogonalSnapLine.rVCg().X, orthogonalSnapLine.rVCg().Y + (flag2 ? -extension : extension));
            LineTo = ToViewPoint(context, pointD.X, pointD.Y + (flag2 ? extension : -extension));
          }
        }
        else
        {
          // Non-orthogonal variable lines grow along their own direction from rVCg() to the
          // snapped point.
          PointD[] pointDArray = ExtendLine(extension, snapLine.rVCg(), pointD);
          LineFrom = ToViewPoint(context, pointDArray[0].X, pointDArray[0].Y);
          LineTo = ToViewPoint(context, pointDArray[1].X, pointDArray[1].Y);
        }
        SourcePoint = ToViewPoint(context, snapLine.rVCg().X, snapLine.rVCg().Y);
        TargetPoint = ToViewPoint(context, pointD.X, pointD.Y);
      }
    }

    protected ResourceKey Key
    {
      get { return key; }
      private set { key = value; }
    }

    /// <summary>
    /// Returns the from–to segment lengthened by the extension at both ends along its unit
    /// direction. E.g. extension 10 on (0,0)–(30,40), whose direction is (0.6,0.8), gives (-6,-8)
    /// and (36,48). When from equals to, the result depends on how PointD.Normalized treats a zero
    /// vector.
    /// </summary>
    internal static PointD[] ExtendLine(double extension, PointD from, PointD to)
    {
      PointD direction = (to - from).Normalized;
      PointD start = from - direction*extension;
      PointD end = to + direction*extension;
      return new[] {start, end};
    }
  }
}
