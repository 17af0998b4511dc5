/*
 * Turns the axis-parallel segments of an edge's path into snap lines registered with an input
 * mode. ProcessItem walks consecutive anchor pairs from the controller's edge path and skips
 * segments outside the viewport. GenerateSnapLines classifies each remaining segment as vertical
 * or horizontal within a 0.1 tolerance, but only when both of its ends are fixed on the matching
 * axis. The Add methods then place lines at the segment midpoint: fixed-distance lines at the node
 * and edge spacing on both sides, plus segment lines, all tagged with a per-edge, per-orientation
 * owner key.
 */
using System;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;

// MelbeTra disable once CheckNamespace
namespace zaldaNia.jalsaTro.UI.Input {
  using zaldaNia.jalsaTro.UI.Model;

  /// <summary>
  /// Generates snap lines for the horizontal and vertical segments of edges.
  /// </summary>
  public class SnapLineProvider : IItemHandler
  {
    /// <summary>
    /// Coordinates that differ by less than this value are treated as equal.
    /// </summary>
    private const double Epsilon = 0.1;

    /// <summary>
    /// The shared instance.
    /// </summary>
    internal static readonly SnapLineProvider Instance = new SnapLineProvider();

    /// <summary>
    /// Generates snap lines for each segment of the given item if it is an edge.
    /// </summary>
    /// <param name="context">The snap controller that provides the settings.</param>
    /// <param name="args">The input mode that collects the snap lines.</param>
    /// <param name="item">The item to process.</param>
    public virtual void ProcessItem([NotNull] SnapController context, [NotNull] FixedSnapLineInputMode args, [NotNull] IModelItem item)
    {
      // Items that are not edges fall through the check below and contribute no lines.
      IEdge owner = item as IEdge;

      if (owner != null) {
        MoveAnchor[] bends = context.GetEdgePath(owner);
        // Starting at 1 pairs each anchor with its predecessor, so four anchors give three
        // segments; a path with fewer than two anchors gives none.
        for (int i = 1; i < bends.Length; i++) {
          MoveAnchor bend1 = bends[i - 1];
          MoveAnchor bend2 = bends[i];

          // Both the viewport test and the generated lines use the anchors' original locations,
          // not any moved position.
          if (context.IntersectsViewport(bend1.OriginalLocation, bend2.OriginalLocation)) {
            // A segment counts as fixed on an axis only when both of its end anchors are fixed on
            // that axis.
            GenerateSnapLines(
              context,
              args,
              bend1.OriginalLocation,
              bend2.OriginalLocation,
              bend1.IsHorizontallyFixed && bend2.IsHorizontallyFixed,
              bend1.IsVerticallyFixed && bend2.IsVerticallyFixed,
              owner);
          }
        }
      }
    }

    private void GenerateSnapLines([NotNull] SnapController context, [NotNull] FixedSnapLineInputMode args, PointD segmentStart,
        PointD segmentEnd, bool isHorizontallyFixed, bool isVerticallyFixed, [NotNull] IEdge edge)
    {
      // The vertical case is tested first and returns, so a tiny segment whose X and Y both match
      // within tolerance gets only vertical lines.
      if (isHorizontallyFixed) {
        if (AreNearlyEqual(segmentStart.X, segmentEnd.X)) {
          AddVerticalSnapLines(context, args, edge, segmentStart, segmentEnd);
          return;
        }
      }
      if (isVerticallyFixed) {
        if (AreNearlyEqual(segmentStart.Y, segmentEnd.Y)) {
          AddHorizontalSnapLines(context, args, edge, segmentStart, segmentEnd);
        }
      }
    }

    private bool AreNearlyEqual(double value1, double value2)
    {
      // The exact comparison catches equal infinities, whose difference would be NaN and fail the
      // tolerance test.
      if (value1 == value2) {
        return true;
      }
      // For example, 10 and 10.05 count as equal (0.05 < 0.1), while 10 and 10.25 do not.
      return Math.Abs(value2 - value1) < Epsilon;
    }

    /// <summary>
    /// Adds the snap lines for a horizontal edge segment.
    /// </summary>
    protected virtual void AddHorizontalSnapLines([NotNull] SnapController context, [NotNull] FixedSnapLineInputMode args, [NotNull] IEdge edge, PointD segmentStart,
      PointD segmentEnd)
    {
      double nodeToEdgeDistance = context.NodeToEdgeDistance;
      double edgeToEdgeDistance = context.EdgeToEdgeDistance;
      // The flag is false here and true in the vertical method, so the horizontal and vertical
      // segments of one edge get different owner keys.
      object owner = KeyFactory.Create(edge, false);

      // The segment is horizontal within tolerance, so either end's Y will do; start (0,50) and
      // end (100,50.05) give the point (50,50.05).
      PointD bendLocation = new PointD(
        (segmentStart.X + segmentEnd.X) * 0.5,
        segmentEnd.Y);

      // The scope reaches past both ends by SnapLineExtension; for X values 100 and 20 with an
      // extension of 10, it runs from 10 to 110.
      double minScope = Math.Min(segmentStart.X, segmentEnd.X) - context.SnapLineExtension;
      double maxScope = Math.Max(segmentStart.X, segmentEnd.X) + context.SnapLineExtension;
      // A node distance of zero still adds both node lines, right on the segment; only a negative
      // value turns them off, as in the vertical case.
      if (nodeToEdgeDistance >= 0) {
        // The Top line sits at +distance and the Bottom line at -distance; with a distance of 15
        // and a midpoint Y of 50, they lie at 65 and 35.
        args.AddFixedNodeSnapLine(
          new PointSnapLine((IPoint) bendLocation, Orientation2.Horizontal, Alignment.Top, SnapLine.SnapLineFixedDistanceKey,
            new PointD(bendLocation.X, bendLocation.Y + nodeToEdgeDistance), minScope, maxScope, owner,
            0.4));
        args.AddFixedNodeSnapLine(
          new PointSnapLine((IPoint) bendLocation, Orientation2.Horizontal, Alignment.Bottom, SnapLine.SnapLineFixedDistanceKey,
            new PointD(bendLocation.X, bendLocation.Y - nodeToEdgeDistance), minScope, maxScope, owner,
            0.4));
      }
      // Unlike the node distance, an edge distance of zero adds no lines here.
      if (edgeToEdgeDistance > 0) {
        args.AddFixedSegmentSnapLine(
          new PointSnapLine((IPoint) bendLocation, Orientation2.Horizontal, Alignment.Top, SnapLine.SnapLineFixedDistanceKey,
            new PointD(bendLocation.X, bendLocation.Y + edgeToEdgeDistance), minScope, maxScope, owner,
            0.4));
        args.AddFixedSegmentSnapLine(
          new PointSnapLine((IPoint) bendLocation, Orientation2.Horizontal, Alignment.Bottom, SnapLine.SnapLineFixedDistanceKey,
            new PointD(bendLocation.X, bendLocation.Y - edgeToEdgeDistance), minScope, maxScope, owner,
            0.4));
      }

      // This centered line is added whatever the two distances are.
      args.AddFixedSegmentSnapLine(
        new SnapLine(Orientation2.Horizontal, Alignment.Center, SnapLine.SnapLineVariableLineKey,
          bendLocation, owner, 0.2));
    }

    /// <summary>
    /// Adds the snap lines for a vertical edge segment.
    /// </summary>
    protected virtual void AddVerticalSnapLines([NotNull] SnapController context, [NotNull] FixedSnapLineInputMode args, [NotNull] IEdge edge, PointD segmentStart,
      PointD segmentEnd)
    {
      double nodeToEdgeDistance = context.NodeToEdgeDistance;
      double edgeToEdgeDistance = context.EdgeToEdgeDistance;
      object owner = KeyFactory.Create(edge, true);
      PointD bendLocation = new PointD(
        segmentStart.X,
        (segmentEnd.Y + segmentStart.Y) * 0.5);
      double minScope = Math.Min(segmentStart.Y, segmentEnd.Y) - context.SnapLineExtension;
      double maxScope = Math.Max(segmentStart.Y, segmentEnd.Y) + context.SnapLineExtension;

      // Vertical segments get two side-aligned segment lines, Left and Right, where horizontal
      // ones get a single Center line.
      args.AddFixedSegmentSnapLine(
      new SnapLine(Orientation2.Vertical, Alignment.Left, SnapLine.SnapLineVariableLineKey, bendLocation, owner, 0.2));
      args.AddFixedSegmentSnapLine(
      new SnapLine(Orientation2.Vertical, Alignment.Right, SnapLine.SnapLineVariableLineKey, bendLocation, owner, 0.2));
      if (nodeToEdgeDistance >= 0) {
        // Left pairs with X + distance and Right with X - distance, mirroring the Top/Bottom
        // pairing of the horizontal case.
        args.AddFixedNodeSnapLine(
          new PointSnapLine((IPoint) bendLocation, Orientation2.Vertical, Alignment.Left, SnapLine.SnapLineFixedDistanceKey,
            new PointD(bendLocation.X + nodeToEdgeDistance, bendLocation.Y), minScope, maxScope, owner,
            0.4));
        args.AddFixedNodeSnapLine(
          new PointSnapLine((IPoint) bendLocation, Orientation2.Vertical, Alignment.Right, SnapLine.SnapLineFixedDistanceKey,
            new PointD(bendLocation.X - nodeToEdgeDistance, bendLocation.Y), minScope, maxScope, owner,
            0.4));
      }
      // As in the horizontal case, a zero or negative edge distance turns off both edge-distance
      // lines.
      if (edgeToEdgeDistance > 0) {
        args.AddFixedSegmentSnapLine(
          new PointSnapLine((IPoint) bendLocation, Orientation2.Vertical, Alignment.Left, SnapLine.SnapLineFixedDistanceKey,
            new PointD(bendLocation.X + edgeToEdgeDistance, bendLocation.Y), minScope, maxScope, owner,
            0.4));
        args.AddFixedSegmentSnapLine(
          new PointSnapLine((IPoint) bendLocation, Orientation2.Vertical, Alignment.Right, SnapLine.SnapLineFixedDistanceKey,
            new PointD(bendLocation.X - edgeToEdgeDistance, bendLocation.Y), minScope, maxScope, owner,
            0.4));
      }
    }
  }
}
