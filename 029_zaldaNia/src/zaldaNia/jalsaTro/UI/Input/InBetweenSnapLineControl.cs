namespace zaldaNia.jalsaTro.UI.Input
{
  using System;
  using System.Reflection;
  using System.Windows;
  using Canvas.Geometry;
  using Canvas.Geometry.Structs;
  using Canvas.Input;
  using Support.Extensions;
  using Canvas.Drawing;
  using Model;
  using Point = System.Windows.Point;
  /// <summary>
  /// Renders an in-between <see cref="SnapLine"/> by using two parallel bold lines, connected by thin lines
  /// to the position of the inner two objects, and a line that shows the distance between the the two outer objects.
  /// </summary>
  [Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = true)]
  public class InBetweenSnapLineControl : SnapLineSnapResultControl
  {
    #region Dependency Properties

    static readonly DependencyPropertyKey OuterLine1FromPropertyKey = DependencyProperty.RegisterReadOnly(
        "OuterLine1From", typeof (Point), typeof (InBetweenSnapLineControl), new PropertyMetadata(default(Point)));

    public static readonly DependencyProperty OuterLine1FromProperty = OuterLine1FromPropertyKey.DependencyProperty;

    static readonly DependencyPropertyKey OuterLine1ToPropertyKey = DependencyProperty.RegisterReadOnly(
        "OuterLine1To", typeof (Point), typeof (InBetweenSnapLineControl), new PropertyMetadata(default(Point)));

    public static readonly DependencyProperty OuterLine1ToProperty = OuterLine1ToPropertyKey.DependencyProperty;

    static readonly DependencyPropertyKey OuterLine2FromPropertyKey = DependencyProperty.RegisterReadOnly(
        "OuterLine2From", typeof (Point), typeof (InBetweenSnapLineControl), new PropertyMetadata(default(Point)));

    public static readonly DependencyProperty OuterLine2FromProperty = OuterLine2FromPropertyKey.DependencyProperty;

    static readonly DependencyPropertyKey OuterLine2ToPropertyKey = DependencyProperty.RegisterReadOnly(
        "OuterLine2To", typeof (Point), typeof (InBetweenSnapLineControl), new PropertyMetadata(default(Point)));

    public static readonly DependencyProperty OuterLine2ToProperty = OuterLine2ToPropertyKey.DependencyProperty;

    static readonly DependencyPropertyKey InnerLine1FromPropertyKey = DependencyProperty.RegisterReadOnly(
        "InnerLine1From", typeof (Point), typeof (InBetweenSnapLineControl), new PropertyMetadata(default(Point)));

    public static readonly DependencyProperty InnerLine1FromProperty = InnerLine1FromPropertyKey.DependencyProperty;

    static readonly DependencyPropertyKey InnerLine1ToPropertyKey = DependencyProperty.RegisterReadOnly(
        "InnerLine1To", typeof (Point), typeof (InBetweenSnapLineControl), new PropertyMetadata(default(Point)));

    public static readonly DependencyProperty InnerLine1ToProperty = InnerLine1ToPropertyKey.DependencyProperty;

    static readonly DependencyPropertyKey InnerLine2FromPropertyKey = DependencyProperty.RegisterReadOnly(
        "InnerLine2From", typeof (Point), typeof (InBetweenSnapLineControl), new PropertyMetadata(default(Point)));

    public static readonly DependencyProperty InnerLine2FromProperty = InnerLine2FromPropertyKey.DependencyProperty;

    static readonly DependencyPropertyKey InnerLine2ToPropertyKey = DependencyProperty.RegisterReadOnly(
        "InnerLine2To", typeof (Point), typeof (InBetweenSnapLineControl), new PropertyMetadata(default(Point)));

    public static readonly DependencyProperty InnerLine2ToProperty = InnerLine2ToPropertyKey.DependencyProperty;

    static readonly DependencyPropertyKey DistanceIndicator1FromPropertyKey = DependencyProperty.RegisterReadOnly(
        "DistanceIndicator1From", typeof (Point), typeof (InBetweenSnapLineControl), new PropertyMetadata(default(Point)));

    public static readonly DependencyProperty DistanceIndicator1FromProperty = DistanceIndicator1FromPropertyKey.DependencyProperty;

    static readonly DependencyPropertyKey DistanceIndicator1ToPropertyKey = DependencyProperty.RegisterReadOnly(
        "DistanceIndicator1To", typeof (Point), typeof (InBetweenSnapLineControl), new PropertyMetadata(default(Point)));

    public static readonly DependencyProperty DistanceIndicator1ToProperty = DistanceIndicator1ToPropertyKey.DependencyProperty;

    static readonly DependencyPropertyKey DistanceIndicator2FromPropertyKey = DependencyProperty.RegisterReadOnly(
        "DistanceIndicator2From", typeof (Point), typeof (InBetweenSnapLineControl), new PropertyMetadata(default(Point)));

    public static readonly DependencyProperty DistanceIndicator2FromProperty = DistanceIndicator2FromPropertyKey.DependencyProperty;

    static readonly DependencyPropertyKey DistanceIndicator2ToPropertyKey = DependencyProperty.RegisterReadOnly(
        "DistanceIndicator2To", typeof (Point), typeof (InBetweenSnapLineControl), new PropertyMetadata(default(Point)));

    public static readonly DependencyProperty DistanceIndicator2ToProperty = DistanceIndicator2ToPropertyKey.DependencyProperty;

    #endregion

    /// <summary>
    /// The start point of the line representing center-center, bounds-bounds, or blank distance of the first node.
    /// </summary>
    public Point OuterLine1From
    {
      get {
        return (Point) GetValue(OuterLine1FromProperty);
      }
      protected set {
        SetValue(OuterLine1FromPropertyKey, value);
      }
    }

    /// <summary>
    /// The end point of the line representing center-center, bounds-bounds, or blank distance of the first node.
    /// </summary>
    public Point OuterLine1To
    {
      get {
        return (Point) GetValue(OuterLine1ToProperty);
      }
      protected set {
        SetValue(OuterLine1ToPropertyKey, value);
      }
    }

    /// <summary>
    /// The start point of the line representing center-center, bounds-bounds, or blank distance of the second node.
    /// </summary>
    public Point OuterLine2From
    {
      get {
        return (Point) GetValue(OuterLine2FromProperty);
      }
      protected set {
        SetValue(OuterLine2FromPropertyKey, value);
      }
    }

    /// <summary>
    /// The end point of the line representing center-center, bounds-bounds, or blank distance of the second node.
    /// </summary>
    public Point OuterLine2To
    {
      get {
        return (Point) GetValue(OuterLine2ToProperty);
      }
      protected set {
        SetValue(OuterLine2ToPropertyKey, value);
      }
    }

    /// <summary>
    /// The start point of the line drawn between the end and the start of the line representing the center, bounds,
    /// or blank distance of the first node.
    /// </summary>
    public Point InnerLine1From
    {
      get {
        return (Point) GetValue(InnerLine1FromProperty);
      }
      protected set {
        SetValue(InnerLine1FromPropertyKey, value);
      }
    }

    /// <summary>
    /// The end point of the line drawn between the end and the start of the line representing the center, bounds,
    /// or blank distance of the first node.
    /// </summary>
    public Point InnerLine1To
    {
      get {
        return (Point) GetValue(InnerLine1ToProperty);
      }
      protected set {
        SetValue(InnerLine1ToPropertyKey, value);
      }
    }

    /// <summary>
    /// The start point of the line drawn between the end and the start of the line representing the center, bounds,
    /// or blank distance of the second node.
    /// </summary>
    public Point InnerLine2From
    {
      get {
        return (Point) GetValue(InnerLine2FromProperty);
      }
      protected set {
        SetValue(InnerLine2FromPropertyKey, value);
      }
    }

    /// <summary>
    /// The end point of the line drawn between the end and the start of the line representing the center, bounds,
    /// or blank distance of the second node.
    /// </summary>
    public Point InnerLine2To
    {
      get {
        return (Point) GetValue(InnerLine2ToProperty);
      }
      protected set {
        SetValue(InnerLine2ToPropertyKey, value);
      }
    }

    /// <summary>
    /// The start point of the line representing the distance indicator on the left or the top.
    /// </summary>
    public Point DistanceIndicator1From
    {
      get {
        return (Point) GetValue(DistanceIndicator1FromProperty);
      }
      protected set {
        SetValue(DistanceIndicator1FromPropertyKey, value);
      }
    }

    /// <summary>
    /// The end point of the line representing the distance indicator on the left or the top.
    /// </summary>
    public Point DistanceIndicator1To
    {
      get {
        return (Point) GetValue(DistanceIndicator1ToProperty);
      }
      protected set {
        SetValue(DistanceIndicator1ToPropertyKey, value);
      }
    }

    /// <summary>
    /// The start point of the second distance indicator.
    /// </summary>
    public Point DistanceIndicator2From
    {
      get {
        return (Point) GetValue(DistanceIndicator2FromProperty);
      }
      protected set {
        SetValue(DistanceIndicator2FromPropertyKey, value);
      }
    }

    /// <summary>
    /// The end point of the second distance indicator.
    /// </summary>
    public Point DistanceIndicator2To
    {
      get {
        return (Point) GetValue(DistanceIndicator2ToProperty);
      }
      protected set {
        SetValue(DistanceIndicator2ToPropertyKey, value);
      }
    }

    /// <summary>
    /// Updates this control so it displays the <paramref name="result"/>.
    /// </summary>
    /// <param name="context">Gives access to common services available in the current view, e.g. coordinate transformations.</param>
    /// <param name="result">The result to show.</param>
    public override void UpdateFromSnapResult(IPaintContext context, SnapResult result)
    {
      // The cast throws InvalidCastException if the result is not a SnapLineSnapResult; only the
      // TwoNodeSnapLine check further down returns quietly.
      var sp = (SnapLineSnapResult) result;
      var sln = sp.SnapLine as TwoNodeSnapLine;
      // Moved is null when the moved object is not a node, for example a port or an edge end; the
      // code then uses the snapped coordinates as a zero-size object.
      var moved = sp.MovedObject as INode;
      // The key is read before the null check on sln, so a null SnapLine throws here rather than
      // returning.
      var key = sp.SnapLine.ResourceKey;
      if (sln == null) {
        return;
      }
      var first = sln.FirstNode;
      var second = sln.SecondNode;
      var orientation = sp.SnapLine.Orientation;

      INode c;
      INode d;
      double firstStart, firstCenter, firstEnd, secondStart, secondCenter, secondEnd;
      double movedStart, movedCenter, movedEnd;
      double centerAlignment, movedEdge;
      bool before;

      // For a vertical line the distances are measured along X and the guides are stacked along Y;
      // the horizontal branch swaps the axes, and ToViewPoint swaps them back.
      if (orientation == Orientation2.Vertical) {
        // c is the node that starts first along the measuring axis and d the other one; on equal
        // starts c is the second node. The first* values describe c, not FirstNode.
        c = first.Layout.X < second.Layout.X ? first : second;
        d = object.ReferenceEquals(c, first) ? second : first;
        firstStart = c.Layout.X;
        firstCenter = c.Layout.X + c.Layout.Width/2;
        firstEnd = c.Layout.X + c.Layout.Width;
        secondStart = d.Layout.X;
        secondCenter = d.Layout.X + d.Layout.Width/2;
        secondEnd = d.Layout.X + d.Layout.Width;
        // CenterAlignment is the middle of the overlap of the two nodes on the cross axis: the
        // larger start plus the smaller end, halved. With Y 0..40 and 10..60 this gives (10+40)/2
        // = 25. Without an overlap the value lies in the gap between the two nodes.
        centerAlignment = (Math.Max(first.Layout.Y, second.Layout.Y) + Math.Min(first.Layout.Y + first.Layout.Height, second.Layout.Y + second.Layout.Height))/2;

        // Before decides whether the guides are drawn on the low side (above or left) or the high
        // side of the pair; a tie counts as before.
        before = sp.SnappedCoordinates.Y <= centerAlignment;
        // With a node, the edge of the moved node that faces the guides is used so that the guides
        // clear it; without one, the snapped point itself is used.
        movedEdge = moved != null ? before ? moved.Layout.Y : moved.Layout.Y + moved.Layout.Height : sp.SnappedCoordinates.Y;
        if (moved != null) {
          movedStart = moved.Layout.X;
          movedCenter = moved.Layout.X + moved.Layout.Width/2;
          movedEnd = moved.Layout.X + moved.Layout.Width;
        } else {
          movedStart = sp.SnappedCoordinates.X;
          movedCenter = sp.SnappedCoordinates.X;
          movedEnd = sp.SnappedCoordinates.X;
        }
      } else {
        c = first.Layout.Y < second.Layout.Y ? first : second;
        d = object.ReferenceEquals(c, first) ? second : first;
        firstStart = c.Layout.Y;
        firstCenter = c.Layout.Y + c.Layout.Height/2;
        firstEnd = c.Layout.Y + c.Layout.Height;
        secondStart = d.Layout.Y;
        secondCenter = d.Layout.Y + d.Layout.Height/2;
        secondEnd = d.Layout.Y + d.Layout.Height;
        centerAlignment = (Math.Max(first.Layout.X, second.Layout.X) + Math.Min(first.Layout.X + first.Layout.Width, second.Layout.X + second.Layout.Width))/2;

        before = sp.SnappedCoordinates.X <= centerAlignment;
        movedEdge = moved != null ? before ? moved.Layout.X : moved.Layout.X + moved.Layout.Width : sp.SnappedCoordinates.X;
        if (moved != null) {
          movedStart = moved.Layout.Y;
          movedCenter = moved.Layout.Y + moved.Layout.Height/2;
          movedEnd = moved.Layout.Y + moved.Layout.Height;
        } else {
          movedStart = sp.SnappedCoordinates.Y;
          movedCenter = sp.SnappedCoordinates.Y;
          movedEnd = sp.SnappedCoordinates.Y;
        }
      }

      // The guides reach 8 units past whichever is further out, the snap line's extent or the
      // moved edge, so they never end inside the moved node. Example: before, From=100,
      // movedEdge=90 gives lineEnd 82.
      double lineEnd = before
                         ? Math.Min(sp.SnapLine.From - 8, movedEdge - 8)
                         : Math.Max(sp.SnapLine.To + 8, movedEdge + 8);
      // The distance indicator sits 4 units back from the guide ends, toward the nodes, so it
      // crosses all four guides. With lineEnd 82 it lies at 86.
      double indicator = before ? lineEnd + 4 : lineEnd - 4;

      double outer1, inner1, inner2, outer2, distance;
      // The keys are compared by reference. Any other key leaves the control unchanged, and so do
      // the missing node check and the missing snap line type.
      if (object.ReferenceEquals(key, SnapLine.SnapLineCenterBetweenBoundsKey)) {
        // For centring between bounds the moved node sits in the gap. The guides mark the inner
        // faces of both neighbours and both faces of the moved node, and the label shows the gap
        // on one side.
        outer1 = firstEnd;
        inner1 = movedStart;
        inner2 = movedEnd;
        outer2 = secondStart;
        distance = Math.Abs(firstEnd - movedStart);
      } else if (object.ReferenceEquals(key, SnapLine.SnapLineCenterBetweenCentersKey)) {
        outer1 = firstCenter;
        // For centring between centres both inner guides fall on the moved centre, so only three
        // distinct guides show.
        inner1 = inner2 = movedCenter;
        outer2 = secondCenter;
        distance = Math.Abs(firstCenter - movedCenter);
      } else if (object.ReferenceEquals(key, SnapLine.SnapLineEqualDistanceBetweenBoundsKey)) {
        // For equal distance the moved node lies outside the pair. If it starts before c, the
        // sequence is moved, c, d; otherwise it is c, d, moved. The label always shows the gap
        // between c and d, which the snap copies.
        if (movedStart < firstStart) {
          outer1 = movedEnd;
          inner1 = firstStart;
          inner2 = firstEnd;
          outer2 = secondStart;
        } else {
          outer1 = firstEnd;
          inner1 = secondStart;
          inner2 = secondEnd;
          outer2 = movedStart;
        }
        distance = Math.Abs(firstEnd - secondStart);
      } else if (object.ReferenceEquals(key, SnapLine.SnapLineEqualDistanceBetweenCentersKey)) {
        if (movedStart < firstStart) {
          outer1 = movedCenter;
          inner1 = inner2 = firstCenter;
          outer2 = secondCenter;
        } else {
          outer1 = firstCenter;
          inner1 = inner2 = secondCenter;
          outer2 = movedCenter;
        }
        // This is the distance between the centres of c and d; the moved node's centre distance
        // equals it once snapped.
        distance = Math.Abs(secondCenter - firstCenter);
      } else {
        return;
      }

      // Each guide runs from centerAlignment out to lineEnd. The four points run in a fixed order
      // along the measuring axis, outer1, inner1, inner2, outer2, and the two indicators span
      // outer1 to inner1 and inner2 to outer2.
      OuterLine1From = ToViewPoint(context, outer1, centerAlignment, orientation);
      OuterLine1To = ToViewPoint(context, outer1, lineEnd, orientation);
      DistanceIndicator1From = ToViewPoint(context, outer1, indicator, orientation);
      DistanceIndicator1To = ToViewPoint(context, inner1, indicator, orientation);

      InnerLine1From = ToViewPoint(context, inner1, centerAlignment, orientation);
      InnerLine1To = ToViewPoint(context, inner1, lineEnd, orientation);

      InnerLine2From = ToViewPoint(context, inner2, centerAlignment, orientation);
      InnerLine2To = ToViewPoint(context, inner2, lineEnd, orientation);

      DistanceIndicator2From = ToViewPoint(context, inner2, indicator, orientation);
      DistanceIndicator2To = ToViewPoint(context, outer2, indicator, orientation);

      OuterLine2From = ToViewPoint(context, outer2, centerAlignment, orientation);
      OuterLine2To = ToViewPoint(context, outer2, lineEnd, orientation);
      // The numeric distance in world units becomes the content, so the template can format it as
      // the label.
      Content = distance;
    }

    /// <summary>
    /// Gets or sets the resource key that identifies the style that is set for this control.
    /// </summary>
    protected ResourceKey Key { get; set; }

    /// <summary>
    /// Translates the given coordinates into the view coordinates.
    /// </summary>
    internal Point ToViewPoint(IPaintContext context, double x, double y, Orientation2 orientation)
    {
      // The coordinates are given as (measuring axis, cross axis). For horizontal lines they are
      // swapped back into world (x, y) before the world-to-view transform.
      var pointData = orientation == Orientation2.Vertical 
        ? new PointD(x, y)
        : new PointD(y, x);
      return context.WorldToView(pointData).ToWindowsPoint();
    }
  }

  /// <summary>
  /// Renders a <see cref="SnapLine"/> that is represented by a single line.
  /// </summary>
  [Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
  public class SingleLineSnapLineControl : SnapLineSnapResultControl
  {
    /// <summary>
    /// World-unit overhang of a variable snap line beyond both points it connects.
    /// </summary>
    internal const double DefaultOffset = 10;

    /// <summary>
    /// Larger overhang used only for the extended variable line key.
    /// </summary>
    internal const double ExtendedOffset = 100;

    #region Dependency Properties

    static readonly DependencyPropertyKey LineFromPropertyKey = DependencyProperty.RegisterReadOnly(
        "LineFrom", typeof (Point), typeof (SingleLineSnapLineControl), new FrameworkPropertyMetadata(default(Point)));

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty LineFromProperty = LineFromPropertyKey.DependencyProperty;

    /// <summary>
    /// Gets the actual start point of the snap line.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public Point LineFrom
    {
      get
      {
        return (Point)GetValue(LineFromProperty);
      }
      protected set
      {
        SetValue(LineFromPropertyKey, value);
      }
    }

    static readonly DependencyPropertyKey LineToPropertyKey = DependencyProperty.RegisterReadOnly(
        "LineTo", typeof (Point), typeof (SingleLineSnapLineControl), new FrameworkPropertyMetadata(default(Point)));

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty LineToProperty = LineToPropertyKey.DependencyProperty;

    /// <summary>
    /// Gets the actual end point of the snap line.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public Point LineTo
    {
      get
      {
        return (Point)GetValue(LineToProperty);
      }
      protected set
      {
        SetValue(LineToPropertyKey, value);
      }
    }

    static readonly DependencyPropertyKey SourcePointPropertyKey = DependencyProperty.RegisterReadOnly(
        "SourcePoint", typeof (Point), typeof (SingleLineSnapLineControl), new FrameworkPropertyMetadata(default(Point)));

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty SourcePointProperty = SourcePointPropertyKey.DependencyProperty;

    /// <summary>
    /// Gets the value source point.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public Point SourcePoint
    {
      get
      {
        return (Point)GetValue(SourcePointProperty);
      }
      protected set
      {
        SetValue(SourcePointPropertyKey, value);
      }
    }

    static readonly DependencyPropertyKey TargetPointPropertyKey = DependencyProperty.RegisterReadOnly(
        "TargetPoint", typeof (Point), typeof (SingleLineSnapLineControl), new FrameworkPropertyMetadata(default(Point)));

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty TargetPointProperty = TargetPointPropertyKey.DependencyProperty;

    /// <summary>
    /// Gets the actual target point of the coordinates.
    /// </summary>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public Point TargetPoint
    {
      get
      {
        return (Point)GetValue(TargetPointProperty);
      }
      protected set
      {
        SetValue(TargetPointPropertyKey, value);
      }
    }

    #endregion

    /// <summary>
    /// Updates this control so it displays the <paramref name="result"/>.
    /// </summary>
    /// <param name="context">Gives access to common services available in the current view, e.g. coordinate transformations.</param>
    /// <param name="result">The result to show.</param>
    public override void UpdateFromSnapResult(IPaintContext context, SnapResult result)
    {
      var sp = (SnapLineSnapResult) result;
      var key = sp.SnapLine.ResourceKey;
      // The key is stored before branching, so it is updated even when no branch matches and the
      // points keep their previous values.
      Key = key;
      // Fixed lines span the snap line's From..To extent along the line at the snap line's cross
      // coordinate. Source and target mark the line's own point and the snapped point.
      if ((object.ReferenceEquals(key, SnapLine.SnapLineFixedLineKey)) || (object.ReferenceEquals(key, SnapLine.GridLineFixedLineKey))) {
        if (sp.SnapLine.Orientation == Orientation2.Horizontal) {
          LineFrom = ToViewPoint(context, sp.SnapLine.From, sp.SnapLine.Coordinates.Y);
          LineTo = ToViewPoint(context, sp.SnapLine.To, sp.SnapLine.Coordinates.Y);
        } else {
          LineFrom = ToViewPoint(context, sp.SnapLine.Coordinates.X, sp.SnapLine.From);
          LineTo = ToViewPoint(context, sp.SnapLine.Coordinates.X, sp.SnapLine.To);
        }
        SourcePoint = ToViewPoint(context, sp.SnapLine.Coordinates.X, sp.SnapLine.Coordinates.Y);
        TargetPoint = ToViewPoint(context, sp.SnappedCoordinates.X, sp.SnappedCoordinates.Y);
      } else if (object.ReferenceEquals(key, SnapLine.SnapLineVariableLineKey)
                 || object.ReferenceEquals(key, SnapLine.SnapLineBlankVariableLineKey)
                 || object.ReferenceEquals(key, SnapLine.SnapLineExtendedVariableLineKey)) {
        // Despite their names, left and above are true when the snapped point lies at or beyond
        // the snap line's reference point on that axis. Each is used only to push the line ends
        // outward.
        var left = sp.SnappedCoordinates.X >= sp.SnapLine.Coordinates.X;
        var above = sp.SnappedCoordinates.Y >= sp.SnapLine.Coordinates.Y;
        var v = object.ReferenceEquals(key, SnapLine.SnapLineExtendedVariableLineKey) ? ExtendedOffset : DefaultOffset;
        if (sp.SnapLine.Orientation == Orientation2.Horizontal) {
          // The line is extended by v past both the reference point and the snapped point, away
          // from each other. Example: reference X=0 and snapped X=50 with v=10 give a line from
          // -10 to 60.
          LineFrom = ToViewPoint(context, sp.SnapLine.Coordinates.X + (left ? -v : v), sp.SnapLine.Coordinates.Y);
          LineTo = ToViewPoint(context, sp.SnappedCoordinates.X + (left ? v : -v), sp.SnappedCoordinates.Y);
        } else {
          LineFrom = ToViewPoint(context, sp.SnapLine.Coordinates.X, sp.SnapLine.Coordinates.Y + (above ? -v : v));
          LineTo = ToViewPoint(context, sp.SnappedCoordinates.X, sp.SnappedCoordinates.Y + (above ? v : -v));
        }
        SourcePoint = ToViewPoint(context, sp.SnapLine.Coordinates.X, sp.SnapLine.Coordinates.Y);
        TargetPoint = ToViewPoint(context, sp.SnappedCoordinates.X, sp.SnappedCoordinates.Y);
      }
    }

    /// <summary>
    /// Gets or sets the resource key that identifies the style that is set for this control.
    /// </summary>
    protected ResourceKey Key { get; set; }
  }
}
