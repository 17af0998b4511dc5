/*
 * Orients edge labels to the graph's layout orientation (0 to 3) and mirroring. PlaceLabel stores
 * each label's original placement and mapped segment direction in savedStates, swaps in an
 * oriented copy and sets the box's up vector. UnplaceLabel puts the original back and moves the
 * box center through TransformPoint. Calls pair per label: a second PlaceLabel before UnplaceLabel
 * is ignored. The static helpers turn directions, mirror bits and angles into up vectors.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout {
  /// <summary>The placer's label orientation (placing and unplacing labels along oriented segments), written against another version of the label placement class.</summary>
  public partial class EdgeLabelOrientationPlacer {
    /// <summary>
    /// The saved state keeps the descriptor and the direction mapped by orientation. The up vector
    /// is then computed from the unmapped segmentDirection and the new oriented placement.
    /// </summary>
    public virtual void PlaceLabel(Graph graph, LabelLayoutInfo label, Direction segmentDirection) {
      if (savedStates.ContainsKey(label)) {
        return;
      }
      EdgeLabelPlacement labelCds = label.Placement;
      Direction spDirection = TransformDirection(graph, segmentDirection);
      EdgeLabelOrientationPlacer.SavedLabelState lar = new EdgeLabelOrientationPlacer.SavedLabelState(labelCds, spDirection);
      savedStates.Put(label, lar);
      EdgeLabelPlacement canonicalLabelDescriptor = this.CreateCanonicalPlacement(labelCds);
      EdgeLabelPlacement cds = this.CreateOrientedPlacement(graph, canonicalLabelDescriptor, spDirection);
      label.Placement = cds;
      ApplySegmentOffset(label, segmentDirection);
    }

    /// <summary>
    /// The center is read and transformed before the placement changes. The canonical placement and
    /// the saved direction set the up vector first, and only then does the original descriptor
    /// return. A label never placed only has its center moved.
    /// </summary>
    public virtual void UnplaceLabel(Graph graph, LabelLayoutInfo label) {
      Point2D labelCenter = label.Bounds.Center;
      Point2D orientedLabelCenter = this.TransformPoint(graph, labelCenter);
      EdgeLabelOrientationPlacer.SavedLabelState lar = (EdgeLabelOrientationPlacer.SavedLabelState) this.savedStates.Get(label);
      if (lar != null) {
        label.Placement = this.CreateCanonicalPlacement(lar.Descriptor);
        ApplySegmentOffset(label, lar.SegmentDirection);
        label.Placement = lar.Descriptor;
        savedStates.Remove(label);
      }
      label.Bounds.Center = orientedLabelCenter;
    }

    /// <summary>
    /// The copy gets the side and angle in edge-flow terms. On the right side a counter-rotating
    /// angle is negated and a 180 offset adds π: 0.5 becomes about 2.64. The flags are then reset
    /// to clockwise and no offset, so no reader applies that correction twice.
    /// </summary>
    private EdgeLabelPlacement CreateOrientedPlacement(Graph graph, EdgeLabelPlacement descriptor, Direction direction) {
      EdgeLabelPlacement placement = new EdgeLabelPlacement(descriptor);
      sbyte side = this.ComputeSide(graph, descriptor, direction);
      placement.SideOfEdge = (LabelPlacement) side;
      placement.SideReference = OrientationMode.RelativeToEdgeFlow;
      double angle = this.ComputeAngle(graph, descriptor, direction);
      if (descriptor.IsRightOfEdge) {
        if (placement.IsAngleOnRightSideCounterRotating) {
          angle = -angle;
        }
        if (placement.IsAngleOffsetOnRightSide180) {
          angle += 3.141592653589793;
        }
      }
      placement.neaif = angle;
      placement.AngleReference = ReferenceFrame.RelativeToEdgeFlow;
      placement.AngleRotationOnRightSide = RotationDirection.Clockwise;
      placement.AngleOffsetOnRightSide = OverlapMode.None;
      return placement;
    }

    /// <summary>
    /// Absolute sides are mirrored on Down or Left segments (left in north) or on Down or Right
    /// segments (right in north). Graph mirroring mirrors once more, so the two can cancel.
    /// </summary>
    private sbyte ComputeSide(Graph graph, EdgeLabelPlacement descriptor, Direction direction) {
      sbyte side = (sbyte) descriptor.SideOfEdge;
      if (descriptor.IsSideAbsoluteWithLeftInNorth && (direction == Direction.Down || direction == Direction.Left)) {
        side = this.MirrorSide(side);
      } else {
        if (descriptor.IsSideAbsoluteWithRightInNorth && (direction == Direction.Down || direction == Direction.Right)) {
          side = this.MirrorSide(side);
        }
      }
      if (HasMirroredOrientation(graph)) {
        side = this.MirrorSide(side);
      }
      return side;
    }

    /// <summary>
    /// An angle not relative to the flow gets the direction's angle added: Right 0, Up π/2, Left π,
    /// Down 3π/2. Mirroring reflects it as π − angle, so 0.2 on Up gives about 1.37.
    /// </summary>
    private double ComputeAngle(Graph graph, EdgeLabelPlacement descriptor, Direction direction) {
      double angle = descriptor.neaif;
      if (!descriptor.IsAngleRelativeToEdgeFlow) {
        if (direction == Direction.Right) {
          angle += 0.0;
        } else {
          if (direction == Direction.Up) {
            angle += 1.5707963267948966;
          } else {
            if (direction == Direction.Left) {
              angle += 3.141592653589793;
            } else {
              if (direction == Direction.Down) {
                angle += 4.71238898038469;
              }
            }
          }
        }
      }
      if (HasMirroredOrientation(graph)) {
        angle = 3.141592653589793 - angle;
      }
      return angle;
    }

    /// <summary>
    /// Without mirroring, orientation 1 maps (3,4) to (4,−3). With mirroring, orientation 0 flips
    /// x. Any other orientation value returns the point unchanged.
    /// </summary>
    private Point2D TransformPoint(Graph graph, Point2D point) {
      sbyte orientation = GetOrientation(graph);
      if (!HasMirroredOrientation(graph)) {
        switch (orientation) {
          case 1: {
            return new Point2D(point.Y, -point.X);
          }
          case 2: {
            return new Point2D(-point.X, -point.Y);
          }
          case 3: {
            return new Point2D(-point.Y, point.X);
          }
        }
      } else {
        switch (orientation) {
          case 0: {
            return new Point2D(-point.X, point.Y);
          }
          case 1: {
            return new Point2D(point.Y, point.X);
          }
          case 2: {
            return new Point2D(point.X, -point.Y);
          }
          case 3: {
            return new Point2D(-point.Y, -point.X);
          }
        }
      }
      return point;
    }

    /// <summary>
    /// A horizontal direction is reversed first when the graph is mirrored, then turned: 1
    /// counterclockwise, 2 half, 3 clockwise. Right, mirrored, orientation 1: Left, then Down.
    /// </summary>
    private static Direction TransformDirection(Graph graph, Direction direction) {
      bool flag = HasMirroredOrientation(graph);
      Direction mirrored = direction;
      if (flag && direction.Horizontal) {
        mirrored = direction.Mirror;
      }
      switch (GetOrientation(graph)) {
        case 0: {
          return mirrored;
        }
        case 1: {
          return mirrored.TurnCCW;
        }
        case 2: {
          return mirrored.Mirror;
        }
        case 3: {
          return mirrored.TurnCW;
        }
      }
      return null;
    }

    /// <summary>
    /// Uses the same mapping as TransformDirection, but reads the mirroring from the mask instead
    /// of the graph.
    /// </summary>
    public static Direction ApplyOrientation(Direction direction, sbyte orientation, int mirrorMask) {
      bool flag = IsMirrorBitSet(orientation, mirrorMask);
      Direction mirrored = direction;
      if (flag && direction.Horizontal) {
        mirrored = direction.Mirror;
      }
      switch (orientation) {
        case 0: {
          return mirrored;
        }
        case 1: {
          return mirrored.TurnCCW;
        }
        case 2: {
          return mirrored.Mirror;
        }
        case 3: {
          return mirrored.TurnCW;
        }
      }
      return null;
    }

    /// <summary>
    /// Each orientation has its own bit: 0→1, 3→2, 2→4, 1→8. A mask of 5 mirrors orientations 0 and
    /// 2.
    /// </summary>
    public static bool IsMirrorBitSet(sbyte orientation, int mirrorMask) {
      switch (orientation) {
        case 1: {
          return (mirrorMask & 8) != 0;
        }
        case 0: {
          return (mirrorMask & 1) != 0;
        }
        case 2: {
          return (mirrorMask & 4) != 0;
        }
        case 3: {
          return (mirrorMask & 2) != 0;
        }
      }
      return false;
    }

    /// <summary>
    /// 16 and 32 swap; every other value, 8 included, yields 8.
    /// </summary>
    private sbyte MirrorSide(sbyte side) {
      sbyte value = side;
      if (value == 16) {
        return 32;
      } else {
        if (value == 32) {
          return 16;
        }
      }
      return 8;
    }

    /// <summary>
    /// The box is written back through the setter after its up vector is set from the label's
    /// current placement.
    /// </summary>
    public static void ApplySegmentOffset(LabelLayoutInfo label, Direction segmentDirection) {
      mbrlotg upVector = ComputeSegmentOffset(label.Placement, segmentDirection);
      OrientedRectangle bounds = label.Bounds;
      bounds.SetUpVector(upVector.X, upVector.Y);
      label.Bounds = bounds;
    }

    /// <summary>
    /// Unless the angle is absolute, the base is Right 0, Down π/2, Left π, Up 3π/2. On the right
    /// side, counter-rotating negates and a 180 offset subtracts π. For example, Down with 0.3 on
    /// the left gives 1.87.
    /// </summary>
    public static mbrlotg ComputeSegmentOffset(EdgeLabelPlacement descriptor, Direction segmentDirection) {
      double baseAngle = 0.0;
      if (!descriptor.IsAngleAbsolute) {
        if (Direction.Right.Equals((object) segmentDirection)) {
          baseAngle = 0.0;
        } else {
          if (Direction.Down.Equals((object) segmentDirection)) {
            baseAngle = 1.5707963267948966;
          } else {
            if (Direction.Left.Equals((object) segmentDirection)) {
              baseAngle = 3.141592653589793;
            } else {
              if (Direction.Up.Equals((object) segmentDirection)) {
                baseAngle = 4.71238898038469;
              }
            }
          }
        }
      }
      double angle = descriptor.neaif;
      if (descriptor.IsRightOfEdge) {
        if (descriptor.IsAngleOnRightSideCounterRotating) {
          angle = -angle;
        }
        if (descriptor.IsAngleOffsetOnRightSide180) {
          angle -= 3.141592653589793;
        }
      }
      return VectorFromAngle(baseAngle + angle);
    }

    /// <summary>
    /// The vector is (sin a, −cos a): angle 0 gives (0,−1), π/2 gives (1,0).
    /// </summary>
    public static mbrlotg VectorFromAngle(double rightVectorAngle) {
      return new mbrlotg(
        Math.Sin(rightVectorAngle),
        -Math.Cos(rightVectorAngle)
      );
    }

    /// <summary>
    /// PlaceLabel creates this state and UnplaceLabel reads and removes it. It holds the original
    /// descriptor and the direction already mapped by orientation.
    /// </summary>
    private class SavedLabelState {
      internal readonly EdgeLabelPlacement Descriptor;
      internal readonly Direction SegmentDirection;

      internal SavedLabelState(EdgeLabelPlacement descriptor, Direction segmentDirection) {
        this.Descriptor = descriptor;
        this.SegmentDirection = segmentDirection;
      }
    }
  }
}
