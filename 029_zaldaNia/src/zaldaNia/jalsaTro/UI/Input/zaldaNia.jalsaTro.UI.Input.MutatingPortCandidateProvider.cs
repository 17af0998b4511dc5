using zaldaNia.Canvas.Input;

namespace zaldaNia.jalsaTro.UI.Input {
  /// <summary>
  /// A port candidate provider that creates candidates on the outline of the port owner.
  /// </summary>
  /// <remarks>
  /// Candidates are placed at the given ratios along the segments of the
  /// outline of the port owner. By default a single candidate is placed at the middle of each segment.
  /// Always uses <see cref="zaldaNia.jalsaTro.UI.PortLocationModels.NodeScaledPortLocationModel.Instance"/>
  /// as port location model.
  /// </remarks>
  public class RatioPortCandidateProvider : global::PortCandidateProvider {
    /// <summary>
    /// Each ratio is a position along a segment, where 0 is the segment's end point and 1 is its
    /// start point; for example 0.25 on a segment from (0,0) to (40,0) gives (30,0).
    /// </summary>
    private readonly double[] ratios;
    private double minLen = 10;
    private bool addExistingPorts = false;

    /// <summary>
    /// Determines whether to add port candidates for existing ports.
    /// </summary>
    /// <remarks>
    /// If <c>true</c>, a port candidate is added for every existing port. Defaults to <c>false</c>.
    /// </remarks>
    public bool AddExistingPortsEnabled {
      get { return addExistingPorts; }
      set { addExistingPorts = value; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RatioPortCandidateProvider"/> class
    /// for the given owner that places one port candidate at the middle of each outline segment.
    /// </summary>
    /// <param name="portOwner">The owner of the ports.</param>
    public RatioPortCandidateProvider(Model.IPortOwner portOwner) {
      this.portOwner = portOwner;
      // The default is a single ratio of 0.5, so one candidate sits at the middle of each long
      // enough straight segment.
      ratios = DEFAULT_RATIOS;
    }

    /// <summary>
    /// Gets or sets minimum segment length for port candidate creation on the shape's outline
    /// </summary>
    /// <value>The minimum segment length. By default no candidate are places at segments less than 10px.</value>
    /// <remarks>
    /// Port Candidates are not generated on straight segments shorter than the specified value.
    /// </remarks>
    public double MinimumSegmentLength {
      get { return minLen; }
      set { minLen = value; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RatioPortCandidateProvider"/> class
    /// for the given owner and ratios.
    /// </summary>
    /// <param name="portOwner">The owner of the ports.</param>
    /// <param name="ratios">
    /// The ratios that define the port positions.
    /// </param>
    public RatioPortCandidateProvider(Model.IPortOwner portOwner, params double[] ratios) {
      this.ratios = ratios;
      this.portOwner = portOwner;
    }

    /// <summary>
    /// Returns the candidates as computed from the current graph state.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <returns>A list of port candidates computed from the port owner's outline.</returns>
    protected override System.Collections.Generic.IEnumerable<IPortCandidate> CollectCandidates(
        IInputModeContext context) {
      return CollectOutlineCandidates(context, portOwner);
    }

    /// <summary>
    /// Collects port candidates based on the  port owner's outline.
    /// </summary>
    protected virtual System.Collections.Generic.IList<IPortCandidate> CollectOutlineCandidates(IInputModeContext context, Model.IPortOwner portOwner) {
      System.Collections.Generic.List<IPortCandidate> candidates = new System.Collections.Generic.List<IPortCandidate>();
      Drawing.IShapeGeometry details =
          portOwner.Lookup(typeof(Drawing.IShapeGeometry)) as Drawing.IShapeGeometry;
      // Only nodes with an IShapeGeometry in their lookup get outline candidates; anything else
      // gets only existing port candidates, if those are enabled.
      if (details != null && portOwner is Model.INode) {
        Model.INode node = (Model.INode)(portOwner);
        Canvas.Drawing.PathGeometry path = details.GetOutline();
        // With no outline from the geometry, a path is built from the node's layout so that the
        // rectangle's sides still get candidates.
        if (path == null) {
          // create default path
          path = new Canvas.Drawing.PathGeometry(5);
          path.raklinhkbeogqdg(node.Layout, false);
        }
        if (path != null) {
          double lx = 0, ly = 0, px = 0, py = 0;
          // Holds up to three coordinate pairs, the most a cubic segment needs.
          double[] queue = new double[6];
          Canvas.Drawing.PathGeometry.PathSegmentEnumerator enumerator = path.cngoeekflpbg();
          while (enumerator.MoveNext()) {
            Canvas.Drawing.PathSegmentType seg = enumerator.bdithrdjhk(queue);
            switch (seg) {
              case Canvas.Drawing.PathSegmentType.MoveTo:
                // lx and ly keep the start of the figure so that Close can measure the closing
                // side back to it.
                lx = px = queue[0];
                ly = py = queue[1];
                break;
              case Canvas.Drawing.PathSegmentType.LineTo:
                double lpx = queue[0], lpy = queue[1],
                    dlx = px - lpx, dly = py - lpy;
                // The differences are signed, so the first two tests only catch long segments
                // running toward smaller coordinates; the squared length test handles every
                // direction. With minLen 10, a segment of length 8 gets no candidate.
                if (dlx > minLen || dly > minLen || dlx * dlx + dly * dly > minLen * minLen) {
                  for (int i = 0; i < ratios.Length; ++i) {
                    double ratio = ratios[i], ratio2 = 1 - ratio;
                    // The point is lpx*ratio + px*(1-ratio); with px=0, lpx=40 and ratio 0.5 this
                    // gives x=20.
                    candidates.Add(hrskrjfpmfhathhcrt(PortLocationModels.NodeScaledPortLocationModel.Instance.CreateAbsoluteParameter(
                        node,
                        new Canvas.Geometry.Structs.PointD(lpx * ratio + px * ratio2, lpy * ratio + py * ratio2)
                  )));
                  }
                }
                // The current point moves to this segment's end whether or not candidates were
                // added.
                px = lpx; py = lpy;
                break;
              case Canvas.Drawing.PathSegmentType.QuadTo:
                // Curved segments are not split; only ratio 0 (the previous point) and ratio 1
                // (the curve's end point) give candidates, and there is no length check.
                for (int i = 0; i < ratios.Length; ++i) {
                  double ratio = ratios[i];
                  if (ratio == 0) {
                    candidates.Add(hrskrjfpmfhathhcrt(PortLocationModels.NodeScaledPortLocationModel.Instance.CreateAbsoluteParameter(
                        node,
                        new Canvas.Geometry.Structs.PointD(px, py)
                  )));
                  } else {
                    if (ratio == 1) {
                      candidates.Add(hrskrjfpmfhathhcrt(PortLocationModels.NodeScaledPortLocationModel.Instance.CreateAbsoluteParameter(
                          node,
                          new Canvas.Geometry.Structs.PointD(queue[2], queue[3])
                    )));
                    }
                  }
                }
                px = queue[2]; py = queue[3];
                break;
              case Canvas.Drawing.PathSegmentType.CubicTo:
                for (int i = 0; i < ratios.Length; ++i) {
                  double ratio = ratios[i];
                  if (ratio == 0) {
                    candidates.Add(hrskrjfpmfhathhcrt(PortLocationModels.NodeScaledPortLocationModel.Instance.CreateAbsoluteParameter(
                        node,
                        new Canvas.Geometry.Structs.PointD(px, py)
                  )));
                  } else {
                    if (ratio == 1) {
                      candidates.Add(hrskrjfpmfhathhcrt(PortLocationModels.NodeScaledPortLocationModel.Instance.CreateAbsoluteParameter(
                          node,
                          new Canvas.Geometry.Structs.PointD(queue[4], queue[5])
                    )));
                    }
                  }
                }
                // For a cubic segment the end point is the third pair in the queue.
                px = queue[4]; py = queue[5];
                break;
              case Canvas.Drawing.PathSegmentType.Close:
                // close
                double lsx = lx,
                    lsy = ly,
                    dlsX = px - lsx,
                    dlsy = py - lsy;
                // The closing side runs from the current point back to the figure start and is
                // checked against the minimum length like a line.
                if (dlsX > minLen || dlsy > minLen || dlsX * dlsX + dlsy * dlsy > minLen * minLen) {
                  for (int i = 0; i < ratios.Length; ++i) {
                    double ratio = ratios[i], ratio2 = 1 - ratio;
                    candidates.Add(hrskrjfpmfhathhcrt(PortLocationModels.NodeScaledPortLocationModel.Instance.CreateAbsoluteParameter(
                        node,
                        new Canvas.Geometry.Structs.PointD(lsx * ratio + px * ratio2, lsy * ratio + py * ratio2)
                  )));
                  }
                }
                // After closing, the current point goes back to the figure start, as a following
                // segment would expect.
                px = lsx; py = lsy;
                break;
            }

          } // while
        }
      }
      if (AddExistingPortsEnabled) {
        // Existing port candidates are appended after the outline candidates.
        base.omlpjtstnpeosqtj(candidates);
      }
      return candidates;
    }
    /// <summary>
    /// Shared by every instance that uses the default constructor, so changing it would affect all
    /// of them.
    /// </summary>
    private static readonly double[] DEFAULT_RATIOS = new double[] { 0.5 };
  }
}
