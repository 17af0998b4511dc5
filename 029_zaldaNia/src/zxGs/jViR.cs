/*
 * Collects port candidates along a node's outline by walking the path from its MxnN lookup, or a
 * path built from its layout when that one is null. Each straight segment longer than
 * segmentThreshold gets one candidate per relative position, interpolated between its ends, while
 * curves yield candidates only for positions exactly 0 or 1. Base-class candidates are appended
 * through C04U only when includeBaseCandidates is set.
 */
using System.Collections.Generic;
using zaldaNia.Canvas;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.PortLocationModels;
using zaldaNia.Graph.Styles;

namespace zxGs {
  /// <summary>
  /// A node port candidate provider that returns dynamic port candidates along the outline of the node.
  /// </summary>
  internal class jViR : Vxsl {
    /// <summary>
    /// Positions along a segment, with 0 at its start and 1 at its end; values in between
    /// interpolate linearly.
    /// </summary>
    readonly double[] relativeCandidates;
    readonly Lx9w node;
    /// <summary>
    /// Used by the one-argument constructor, so each qualifying segment gets only its midpoint.
    /// </summary>
    private static readonly double[] DefaultCandidates = new double[1] { 0.5 };
    /// <summary>
    /// A segment gets candidates only when it is strictly longer than this; read by b and set by
    /// a(double).
    /// </summary>
    double segmentThreshold = 10.0;
    bool includeBaseCandidates;

    public bool a() {
      return includeBaseCandidates;
    }

    public void a(bool value) {
      includeBaseCandidates = value;
    }

    public jViR(Lx9w node)
      : this(node, DefaultCandidates) {
    }

    public double b() {
      return segmentThreshold;
    }

    public void a(double value) {
      segmentThreshold = value;
    }

    /// <summary>
    /// Initializes a new instance with the given relative candidate positions.
    /// </summary>
    /// <param name="node">The node.</param><param name="relativeCandidates">The relative candidates.</param>
    public jViR(Lx9w node, params double[] relativeCandidates) {
      this.node = node;
      this.relativeCandidates = relativeCandidates;
    }

    protected override IEnumerable<exsO> GetPortCandidates(ex9E context) {
      List<exsO> candidates = new List<exsO>();
      // If the lookup finds no MxnN or the node is not an INode, the walk is skipped and only base
      // candidates can appear.
      MxnN shape = node.Lookup(typeof(MxnN)) as MxnN;
      if (shape != null && node is zaldaNia.Graph.INode iNode) {
        dxfu path = shape.D09b();
        if (path == null) {
          // The shape gave no outline path, so a path is built from the node's Layout instead.
          path = new dxfu(4);
          path.VxdB(iNode.Layout, false);
        }
        double startX = 0.0;
        double startY = 0.0;
        double lastX = 0.0;
        double lastY = 0.0;
        // GetCurrent fills this buffer; the end point is in 0–1 for lines, 2–3 for quads and 4–5
        // for cubics.
        double[] coords = new double[6];
        dxfu.kx5y cursor = path.wxdq();
        while (cursor.Ox5l()) {
          switch (cursor.GetCurrent(coords)) {
          // Curves add candidates only at ratio 0 (the current point) and ratio 1 (the curve's
          // end), so the default 0.5 adds nothing here.
          case Ex5H.CubicTo: {
            for (int index = 0; index < relativeCandidates.Length; ++index) {
              double ratio = relativeCandidates[index];
              if (ratio == 0.0)
                candidates.Add(fxsr(node, FreeNodePortLocationModel.Instance.CreateParameter(iNode, new PointD(lastX, lastY)), true));
              else if (ratio == 1.0)
                candidates.Add(fxsr(node, FreeNodePortLocationModel.Instance.CreateParameter(iNode, new PointD(coords[4], coords[5])), true));
            }
            lastX = coords[4];
            lastY = coords[5];
            break;
          }
          // Remembers the subpath start so Close can measure the closing segment back to it.
          case Ex5H.MoveTo: {
            startX = lastX = coords[0];
            startY = lastY = coords[1];
            break;
          }
          case Ex5H.LineTo: {
            double endX = coords[0];
            double endY = coords[1];
            double dx = lastX - endX;
            double dy = lastY - endY;
            // Short segments get no candidates under this test. With threshold 10, last (0,0) to
            // end (4,0) gives 16, which is not above 100, so nothing is added; ending at (11,0)
            // gives 121, so candidates are added.
            if (dx > segmentThreshold || dy > segmentThreshold || (dx * dx + dy * dy) > segmentThreshold * segmentThreshold) {
              for (int index = 0; index < relativeCandidates.Length; ++index) {
                double ratio = relativeCandidates[index];
                double inverse = 1.0 - ratio;
                // From last (0,0) to end (20,0), ratio 0.5 gives (10,0) and ratio 0.25 gives
                // (5,0).
                candidates.Add(fxsr(node, FreeNodePortLocationModel.Instance.CreateParameter(iNode, new PointD(endX * ratio + lastX * inverse, endY * ratio + lastY * inverse)), true));
              }
            }
            lastX = endX;
            lastY = endY;
            break;
          }
          // The step back to the subpath start counts as a straight segment under the same
          // threshold.
          case Ex5H.Close: {
            double endX = startX;
            double endY = startY;
            double dx = lastX - endX;
            double dy = lastY - endY;
            if (dx > segmentThreshold || dy > segmentThreshold || (dx * dx + dy * dy) > segmentThreshold * segmentThreshold) {
              for (int index = 0; index < relativeCandidates.Length; ++index) {
                double ratio = relativeCandidates[index];
                double inverse = 1.0 - ratio;
                candidates.Add(fxsr(node, FreeNodePortLocationModel.Instance.CreateParameter(iNode, new PointD(endX * ratio + lastX * inverse, endY * ratio + lastY * inverse)), true));
              }
            }
            lastX = endX;
            lastY = endY;
            break;
          }
          case Ex5H.QuadTo: {
            for (int index = 0; index < relativeCandidates.Length; ++index) {
              double ratio = relativeCandidates[index];
              if (ratio == 0.0)
                candidates.Add(fxsr(node, FreeNodePortLocationModel.Instance.CreateParameter(iNode, new PointD(lastX, lastY)), true));
              else if (ratio == 1.0)
                candidates.Add(fxsr(node, FreeNodePortLocationModel.Instance.CreateParameter(iNode, new PointD(coords[2], coords[3])), true));
            }
            lastX = coords[2];
            lastY = coords[3];
            break;
          }
          default:
            break;
          }
        }
      }
      // Appended after the outline candidates, so the outline candidates come first.
      if (includeBaseCandidates)
        base.C04U(node, candidates);
      return candidates;
    }
  }
}
