namespace zaldaNia.jalsaTro.UI.Input
{
  using System;
  using System.Windows;
  using System.Windows.Controls;
  using zaldaNia.Support.Annotations;
  using zaldaNia.Canvas.Drawing;
  using zaldaNia.Canvas.Geometry;
  using zaldaNia.Canvas.Geometry.Structs;
  using zaldaNia.Canvas.Input;
  using zaldaNia.jalsaTro.UI.Model;
  using Point = System.Windows.Point;

  /// <summary>
  /// Abstract base implementation for a snap line snap result visual.
  /// </summary>
  // MelbeTra disable InheritdocConsiderUsage
  public abstract class SnapLineSnapResultControl : ContentControl
  {
    #region default implementation
    
    /// <summary>
    /// Snap coordinates are in world space, but the control draws in view space, so every point is
    /// converted with the current zoom and scroll of the paint context.
    /// </summary>
    internal Point ToViewPoint([NotNull] IPaintContext context, double x, double y) {
      PointD location = context.WorldToView(new PointD(x, y));
      return location.ToWindowsPoint();
    }

    /// <summary>
    /// Updates the visual according to the given snap result context object.
    /// </summary>
    /// <param name="context">The current paint context.</param>
    /// <param name="snapResult">Contains information about the snap decistion.</param>
    public abstract void UpdateFromSnapResult([NotNull] IPaintContext context, [NotNull] SnapResult snapResult);

    #endregion
  }

  /// <summary>
  /// A snap line snap result visualization that shows the distance to a snap line.
  /// </summary>
  [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
  public class FixedDistanceSnapLineControl : SnapLineSnapResultControl
  {
    private static readonly DependencyPropertyKey SourceLineFromPropertyKey = DependencyProperty.RegisterReadOnly("SourceLineFrom", typeof(Point), typeof(FixedDistanceSnapLineControl), new FrameworkPropertyMetadata(default(Point), null));
    /// <summary>
    /// Identifies the SourceLineFrom dependency property.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty SourceLineFromProperty = SourceLineFromPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey SourceLineToPropertyKey = DependencyProperty.RegisterReadOnly("SourceLineTo", typeof(Point), typeof(FixedDistanceSnapLineControl), new FrameworkPropertyMetadata(default(Point), null));
    /// <summary>
    /// Identifies the SourceLineTo dependency property.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty SourceLineToProperty = SourceLineToPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey SourcePointPropertyKey = DependencyProperty.RegisterReadOnly("SourcePoint", typeof(Point), typeof(FixedDistanceSnapLineControl), new FrameworkPropertyMetadata(default(Point), null));
    /// <summary>
    /// Identifies the SourcePoint dependency property.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty SourcePointProperty = SourcePointPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey TargetLineFromPropertyKey = DependencyProperty.RegisterReadOnly("TargetLineFrom", typeof(Point), typeof(FixedDistanceSnapLineControl), new FrameworkPropertyMetadata(default(Point), null));
    /// <summary>
    /// Identifies the TargetLineFrom dependency property.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty TargetLineFromProperty = TargetLineFromPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey TargetLineToPropertyKey = DependencyProperty.RegisterReadOnly("TargetLineTo", typeof(Point), typeof(FixedDistanceSnapLineControl), new FrameworkPropertyMetadata(default(Point), null));
    /// <summary>
    /// Identifies the TargetLineTo dependency property.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty TargetLineToProperty = TargetLineToPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey TargetPointPropertyKey = DependencyProperty.RegisterReadOnly("TargetPoint", typeof(Point), typeof(FixedDistanceSnapLineControl), new FrameworkPropertyMetadata(default(Point), null));
    /// <summary>
    /// Identifies the TargetPoint dependency property.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty TargetPointProperty = TargetPointPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey DistanceIndicatorFromPropertyKey = DependencyProperty.RegisterReadOnly("DistanceIndicatorFrom", typeof(Point), typeof(FixedDistanceSnapLineControl), new FrameworkPropertyMetadata(default(Point), null));
    /// <summary>
    /// Identifies the DistanceIndicatorFrom dependency property.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty DistanceIndicatorFromProperty = DistanceIndicatorFromPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey DistanceIndicatorToPropertyKey = DependencyProperty.RegisterReadOnly("DistanceIndicatorTo", typeof(Point), typeof(FixedDistanceSnapLineControl), new FrameworkPropertyMetadata(default(Point), null));
    /// <summary>
    /// Identifies the DistanceIndicatorTo dependency property.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty DistanceIndicatorToProperty = DistanceIndicatorToPropertyKey.DependencyProperty;

    /// <summary>
    /// Gets or sets the start point of the line resembling the "source", that is the fixed end of the
    /// snappable distance source.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public Point SourceLineFrom {
      get { return (Point) GetValue(SourceLineFromProperty); }
      protected set { SetValue(SourceLineFromPropertyKey, value); }
    }

    /// <summary>
    /// Gets or sets the end point of the line resembling the "source", that is the fixed end of the
    /// snappable distance source.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public Point SourceLineTo {
      get { return (Point) GetValue(SourceLineToProperty); }
      protected set { SetValue(SourceLineToPropertyKey, value); }
    }

    /// <summary>
    /// Gets or sets the point resembling the "source", that is the fixed end of the
    /// snappable distance source.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public Point SourcePoint {
      get { return (Point) GetValue(SourcePointProperty); }
      protected set { SetValue(SourcePointPropertyKey, value); }
    }

    /// <summary>
    /// Gets or sets the start point of the line resembling the "target", that is the
    /// end of the snappable distance source.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public Point TargetLineFrom {
      get { return (Point) GetValue(TargetLineFromProperty); }
      protected set { SetValue(TargetLineFromPropertyKey, value); }
    }

    /// <summary>
    /// Gets or sets the end point of the line resembling the "target", that is the
    /// end of the snappable distance source.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public Point TargetLineTo {
      get { return (Point) GetValue(TargetLineToProperty); }
      protected set { SetValue(TargetLineToPropertyKey, value); }
    }

    /// <summary>
    /// Gets or sets the point resembling the "target", that is the
    /// end of the snappable distance source.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public Point TargetPoint {
      get { return (Point) GetValue(TargetPointProperty); }
      protected set { SetValue(TargetPointPropertyKey, value); }
    }

    /// <summary>
    /// Gets or sets the start point of the line resembling the "fill" that is the
    /// end of the snappable distance. This line will be snapped to the movable coordinate.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public Point DistanceIndicatorFrom {
      get { return (Point) GetValue(DistanceIndicatorFromProperty); }
      protected set { SetValue(DistanceIndicatorFromPropertyKey, value); }
    }

    /// <summary>
    /// Gets or sets the end point of the line resembling the "fill" that is the
    /// end of the snappable distance. This line will be snapped to the movable coordinate.
    /// </summary>
    public Point DistanceIndicatorTo {
      get { return (Point) GetValue(DistanceIndicatorToProperty); }
      protected set { SetValue(DistanceIndicatorToPropertyKey, value); }
    }

    /// <summary>
    /// Updates the visual according to the given parameters.
    /// </summary>
    /// <param name="context">The current paint context.</param>
    /// <param name="result">The snap result to render.</param>
    public override void UpdateFromSnapResult(IPaintContext context, SnapResult result) {
      // A plain cast is used, so passing any other SnapResult type throws InvalidCastException.
      SnapLineSnapResult snapLineSnapResult = (SnapLineSnapResult) result;
      // If the snap line is neither a node nor a point snap line, the source stays at world origin
      // (0, 0).
      double fromX = 0, fromY = 0;
      // The source point is taken from the fixed node's side that faces the moved item.
      if (snapLineSnapResult.SnapLine is NodeSnapLine) {
        NodeSnapLine node = (NodeSnapLine) snapLineSnapResult.SnapLine;
        // Key selects the style resource; it is set only for node and point snap lines and
        // otherwise keeps its previous value.
        Key = node.ResourceKey;
        IRectangle bounds = node.Node.Layout;
        switch (node.SnapType) {
          case Alignment.Top:
            // A Top snap line means the moved item sits below the fixed node, so the distance
            // starts at the middle of the node's bottom edge. For example, bounds (10, 20, 40, 30)
            // give (30, 50).
            fromX = bounds.X + bounds.Width/2.0;
            fromY = bounds.Y + bounds.Height;
            break;
          case Alignment.Bottom:
            fromX = bounds.X + bounds.Width/2.0;
            // With Bottom, the distance starts at the middle of the fixed node's top edge.
            fromY = bounds.Y;
            break;
          case Alignment.Left:
            // With Left, the distance starts at the middle of the fixed node's right edge.
            fromX = bounds.X + bounds.Width;
            fromY = bounds.Y + bounds.Height/2.0;
            break;
          case Alignment.Right:
            // With Right, the distance starts at the middle of the fixed node's left edge.
            fromX = bounds.X;
            fromY = bounds.Y + bounds.Height/2.0;
            break;
        }
      }
      else if (snapLineSnapResult.SnapLine is PointSnapLine) {
        PointSnapLine port = (PointSnapLine)snapLineSnapResult.SnapLine;
        Key = port.ResourceKey;
        // For a point snap line the distance is measured from that point itself.
        fromX = port.Point.X;
        fromY = port.Point.Y;
      }

      double toX = 0, toY = 0;
      INode movedNode = snapLineSnapResult.MovedObject as INode;
      if (movedNode != null) {
        // SnapLine is used here without a null check, so a moved node with a null snap line throws
        // here.
        SnapLine snapLine = snapLineSnapResult.SnapLine;
        double overlapFrom, overlapTo;
        switch (snapLine.SnapType) {
          case Alignment.Top:
          case Alignment.Bottom:
            // The target is centred on the overlap between the snap line's extent and the moved
            // node's extent. For example, From 0, To 100, node X 60, width 80 give an overlap
            // 60..100, so toX is 80.
            overlapFrom = Math.Max(snapLine.From, movedNode.Layout.X);
            overlapTo = Math.Min(snapLine.To, movedNode.Layout.X + movedNode.Layout.Width);
            // If the two ranges do not overlap, overlapFrom exceeds overlapTo and the midpoint
            // lies between the two ranges instead.
            toX = (overlapFrom + overlapTo)/2.0;
            toY = snapLineSnapResult.SnappedCoordinates.Y;
            break;
          case Alignment.Left:
          case Alignment.Right:
            overlapFrom = Math.Max(snapLine.From, movedNode.Layout.Y);
            overlapTo = Math.Min(snapLine.To, movedNode.Layout.Y + movedNode.Layout.Height);
            toX = snapLineSnapResult.SnappedCoordinates.X;
            toY = (overlapFrom + overlapTo)/2.0;
            break;
        }
      }
      else {
        // For objects other than nodes, such as bends or ports, the snapped location itself is the
        // target.
        toX = snapLineSnapResult.SnappedCoordinates.X;
        toY = snapLineSnapResult.SnappedCoordinates.Y;
      }

      // As in the branch above, SnapLine is dereferenced without a check, so a result with a null
      // snap line throws here.
      if (snapLineSnapResult.SnapLine.Orientation == Orientation2.Horizontal) {
        // A horizontal snap line measures a vertical distance: the source and target lines run
        // parallel at fromY and toY, and the indicator is vertical at toX.
        SourceLineFrom = ToViewPoint(context, fromX, fromY);
        SourceLineTo = ToViewPoint(context, toX, fromY);
        TargetLineFrom = ToViewPoint(context, fromX, toY);
        TargetLineTo = ToViewPoint(context, toX, toY);
        DistanceIndicatorFrom = ToViewPoint(context, toX, fromY);
        DistanceIndicatorTo = ToViewPoint(context, toX, toY);
        // The label is the absolute gap, so it is the same whichever side the moved item is on.
        // For example, fromY 50 and toY 70 give 20.
        Content = Math.Abs(toY - fromY);
      }
      else {
        // A vertical snap line measures a horizontal distance: the lines run at fromX and toX, and
        // the indicator is horizontal at toY.
        SourceLineFrom = ToViewPoint(context, fromX, fromY);
        SourceLineTo = ToViewPoint(context, fromX, toY);
        TargetLineFrom = ToViewPoint(context, toX, fromY);
        TargetLineTo = ToViewPoint(context, toX, toY);
        DistanceIndicatorFrom = ToViewPoint(context, fromX, toY);
        DistanceIndicatorTo = ToViewPoint(context, toX, toY);

        Content = Math.Abs(toX - fromX);
      }

      // The end points are set after the lines in both orientations, since they do not depend on
      // the orientation.
      SourcePoint = ToViewPoint(context, fromX, fromY);
      TargetPoint = ToViewPoint(context, toX, toY);
    }

    /// <summary>
    /// Gets the resource key for the style resource to look up.
    /// </summary>
    protected ResourceKey Key { get; set; }
  }
  // MelbeTra restore InheritdocConsiderUsage
}
