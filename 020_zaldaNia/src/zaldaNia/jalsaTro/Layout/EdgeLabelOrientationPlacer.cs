/*
 * Replaces each edge label's placement descriptor with a canonical copy that keeps exactly one
 * choice per setting, and restores the original descriptors afterwards. SaveEdgeDescriptors
 * records every copy in a map keyed by the copy and pointing to the original.
 * RestoreEdgeDescriptors looks up each label's current descriptor in that same map. Save must
 * therefore run first, and labels must still hold the installed copies when Restore runs. Two
 * static helpers read an orientation layouter that the graph publishes under a fixed data provider
 * key.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout {
  public partial class EdgeLabelOrientationPlacer {

    private static readonly string PartitionOrientationDpKey = "PARTITION_ORIENTATION_DPKEY";

    private readonly DataMap savedStates;
    /// <summary>
    /// Maps each canonical descriptor created by SaveEdgeDescriptors back to the descriptor it
    /// replaced; it is never cleared.
    /// </summary>
    private readonly DataMap originalDescriptors;

    public EdgeLabelOrientationPlacer() {
      savedStates = new HashMapping();
      originalDescriptors = new HashMapping();
    }

    /// <summary>
    /// Without the data provider the orientation is 0; otherwise the layouter's orientation is
    /// narrowed to sbyte.
    /// </summary>
    private static sbyte GetOrientation(Graph graph) {
      IDataAccessor orientationDp = graph.GetDataProvider(PartitionOrientationDpKey);
      if (orientationDp != null) {
        PartitionOrientationLayouter layouter = (PartitionOrientationLayouter) orientationDp.Get(graph);
        return (sbyte) layouter.Orientation;
      } else {
        return (sbyte) 0;
      }
    }

    /// <summary>
    /// Asks the published layouter whether its side flag is enabled for its own current
    /// orientation, and is false when no layouter is published.
    /// </summary>
    internal static bool HasMirroredOrientation(Graph graph) {
      IDataAccessor orientationDp = graph.GetDataProvider(PartitionOrientationDpKey);
      if (orientationDp != null) {
        PartitionOrientationLayouter layouter = (PartitionOrientationLayouter) orientationDp.Get(graph);
        return layouter.IsSideEnabled(layouter.Orientation);
      } else {
        return false;
      }
    }

    /// <summary>
    /// Does nothing when the graph has no edge label layout provider, and skips edges whose label
    /// array is null.
    /// </summary>
    public virtual void SaveEdgeDescriptors(Graph graph) {
      IDataAccessor labelLayoutDp = graph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutDpKey);
      if (labelLayoutDp != null) {
        IEdgeCursor nc = graph.CreateEdgeCursor();
        while (nc.Ok) {
          Edge edge = nc.Edge;
          LabelLayoutInfo[] labels = (LabelLayoutInfo[]) labelLayoutDp.Get(edge);
          if (labels != null) {
            for (int i = 0; i < labels.Length; i++) {
              LabelLayoutInfo label = labels[i];
              EdgeLabelPlacement oldDescriptor = label.Placement;
              EdgeLabelPlacement newDescriptor = this.CreateCanonicalPlacement(oldDescriptor);
              // Keyed by the new copy, so the copy must stay on the label for Restore to find its
              // original.
              originalDescriptors.Put(newDescriptor, oldDescriptor);
              label.Placement = newDescriptor;
            }
          }
          nc.Next();
        }
      }
    }

    /// <summary>
    /// Reverses SaveEdgeDescriptors: a label's descriptor is swapped back by using it as the lookup
    /// key into the saved map.
    /// </summary>
    public virtual void RestoreEdgeDescriptors(Graph graph) {
      IDataAccessor labelLayoutDp = graph.GetDataProvider(LabelLayoutKeys.EdgeLabelLayoutDpKey);
      if (labelLayoutDp != null) {
        IEdgeCursor nc = graph.CreateEdgeCursor();
        while (nc.Ok) {
          Edge edge = nc.Edge;
          LabelLayoutInfo[] labels = (LabelLayoutInfo[]) labelLayoutDp.Get(edge);
          if (labels != null) {
            for (int i = 0; i < labels.Length; i++) {
              LabelLayoutInfo label = labels[i];
              EdgeLabelPlacement original = label.Placement;
              EdgeLabelPlacement oref = (EdgeLabelPlacement) originalDescriptors.Get(original);
              label.Placement = oref;
            }
          }
          nc.Next();
        }
      }
    }

    /// <summary>
    /// Copies the descriptor and then reduces each group of flags to one value by fixed precedence.
    /// A descriptor allowing both source and center becomes source only, and one allowing left and
    /// on-edge becomes left only.
    /// </summary>
    private EdgeLabelPlacement CreateCanonicalPlacement(EdgeLabelPlacement descriptor) {
      EdgeLabelPlacement placement = new EdgeLabelPlacement(descriptor);
      if (descriptor.IsAtSource) {
        placement.PlaceAlongEdge = (LabelPlacement.AtSource);
      } else {
        if (descriptor.IsAtCenter) {
          placement.PlaceAlongEdge = LabelPlacement.AtCenter;
        } else {
          placement.PlaceAlongEdge = LabelPlacement.AtTarget;
        }
      }
      if (descriptor.IsLeftOfEdge) {
        placement.SideOfEdge = LabelPlacement.LeftOfEdge;
      } else {
        if (descriptor.IsOnEdge) {
          placement.SideOfEdge = LabelPlacement.OnEdge;
        } else {
          placement.SideOfEdge = LabelPlacement.RightOfEdge;
        }
      }
      // Side reference order is edge flow, then absolute with left in north, else absolute with
      // right in north.
      if (descriptor.IsSideRelativeToEdgeFlow) {
        placement.SideReference = OrientationMode.RelativeToEdgeFlow;
      } else {
        if (descriptor.IsSideAbsoluteWithLeftInNorth) {
          placement.SideReference = OrientationMode.AbsoluteWithLeftInNorth;
        } else {
          placement.SideReference = OrientationMode.AbsoluteWithRightInNorth;
        }
      }
      if (descriptor.IsAngleRelativeToEdgeFlow) {
        placement.AngleReference = ReferenceFrame.RelativeToEdgeFlow;
      } else {
        placement.AngleReference = ReferenceFrame.Absolute;
      }
      // Any descriptor that is not co-rotating on the right side is set to counter-clockwise.
      if (descriptor.IsAngleOnRightSideCoRotating) {
        placement.AngleRotationOnRightSide = RotationDirection.Clockwise;
      } else {
        placement.AngleRotationOnRightSide = RotationDirection.CounterClockwise;
      }
      // A non-zero right-side angle offset maps to the semi mode.
      if (descriptor.IsAngleOffsetOnRightSideZero) {
        placement.AngleOffsetOnRightSide = OverlapMode.None;
      } else {
        placement.AngleOffsetOnRightSide = OverlapMode.Semi;
      }
      return placement;
    }

  }
}
