using System.Collections.Generic;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.UI.PortLocationModels;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Creates port candidates on the segments of the shape geometry of the port owner.
  /// </summary>
  /// <remarks>
  /// <para>
  /// Candidates are only created for nodes that provide an <see cref="IShapeGeometry"/>.
  /// If the geometry has no outline, the node bounds are used instead.
  /// For each line segment of the outline that is long enough with respect to the
  /// <see cref="MinimumSegmentLength"/>, one candidate is created for each ratio.
  /// For curved segments, only the ratios 0 and 1 yield candidates at the segment ends.
  /// </para>
  /// <para>
  /// The <see cref="SegmentRatioPortCandidateProvider(IPortOwner)"/> constructor uses
  /// the ratio 0.5, i.e. the middle of each segment.
  /// The <see cref="SegmentRatioPortCandidateProvider(IPortOwner,double[])"/> constructor
  /// allows to specify the placement ratios of the candidates on the segments.
  /// </para>
  /// <para>
  /// In case the <see cref="AddExistingPortsEnabled"/> setting is turned on, we also add all the existing ports.
  /// </para>
  /// </remarks>
  public class SegmentRatioPortCandidateProvider : PortCandidateProviderBase
  {
    /// <summary>
    /// Each ratio runs from the segment start (0) to its end (1); for ratio 0.25 on a segment from
    /// (0,0) to (20,0) the candidate lies at (5,0).
    /// </summary>
    private readonly double[] ratios;

    /// <summary>
    /// Gets or sets a value indicating whether existing ports are presented to the user. This is
    /// combined with whatever automatic candidate creation is performed by this implementation.
    /// The default is <see langword="false"/>.
    /// </summary>
    /// <seealso cref="CreateSegmentPorts"/>
    public bool AddExistingPortsEnabled { get; set; }

    private double minimumSegmentLength = 10.0d;

    private static readonly double[] DEFAULT_RATIO = new[] { 0.5d };

    /// <summary>
    /// Initializes a new instance of the <see cref="SegmentRatioPortCandidateProvider"/> class for the given
    /// port owner that places the candidates at the middle of each segment.
    /// </summary>
    /// <param name="portOwner">The port owner.</param>
    public SegmentRatioPortCandidateProvider(IPortOwner portOwner)
      : this(portOwner, DEFAULT_RATIO)
    {
    }

    /// <summary>
    /// Gets or sets the minimum length of the path segment.
    /// Shorter line segments get no candidates.
    /// </summary>
    public double MinimumSegmentLength
    {
      get { return minimumSegmentLength; }
      set { minimumSegmentLength = value; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SegmentRatioPortCandidateProvider"/> class for the given port owner.
    /// </summary>
    /// <param name="portOwner">The port owner.</param>
    /// <param name="ratios">
    /// The ratios of the outline used for placing the candidates on segments defined by vertices on the shape.
    /// </param>
    public SegmentRatioPortCandidateProvider(IPortOwner portOwner, params double[] ratios)
    {
      // The array is stored as given, not copied; an empty array yields no segment candidates at
      // all.
      this.ratios = ratios;
      this.portOwner = portOwner;
    }

    #region PortCandidateProviderBase Members

    protected override IEnumerable<IPortCandidate> GetPortCandidates(IInputModeContext context)
    {
      return CreateSegmentPorts(context, portOwner);
    }

    /// <summary>
    /// Creates the candidates on the segments of the outline of the given port owner.
    /// </summary>
    /// <param name="context">The context of the query.</param>
    /// <param name="portOwner">The port owner.</param>
    /// <returns>The created candidates.</returns>
    protected virtual IList<IPortCandidate> CreateSegmentPorts(IInputModeContext context, IPortOwner portOwner)
    {
      var candidates = new List<IPortCandidate>();
      var shapeGeometry = portOwner.Lookup(typeof(IShapeGeometry)) as IShapeGeometry;
      var node = portOwner as INode;
      if (shapeGeometry != null && node != null)
      {
        // Only nodes get candidates, because the candidate location is relative to the node
        // layout.
        var outline = shapeGeometry.GetOutline();
        if (outline == null)
        {
          // use node bounds as default
          outline = new GeneralPath(5);
          // A rectangle path gives four segments, one per side, each handled by LineTo or Close
          // below.
          outline.AddRectangle(node.Layout, false);
        }
        
        // Six slots hold the most coordinates a segment returns: three points for a cubic curve.
        var point = new double[6];
        var lx = 0.0d;
        var ly = 0.0d;
        var x = 0.0d;
        var y = 0.0d;
        var enumerator = outline.CreateCursor();
        while (enumerator.MoveNext())
        {
          PathSegmentType restype = enumerator.GetCurrent(point);
          switch (restype)
          {
            case PathSegmentType.MoveTo:
              // lx and ly keep the subpath start, so Close can measure the closing segment back to
              // it.
              lx = x = point[0];
              ly = y = point[1];
              break;
            case PathSegmentType.LineTo:
              {
                var endX = point[0];
                var endY = point[1];
                var dx = x - endX;
                var dy = y - endY;
                // The squared length is compared with the squared minimum, so a 4 by 0 segment
                // is skipped (16 < 100) because it is shorter than 10.
                if (dx > minimumSegmentLength || dy > minimumSegmentLength || dx * dx + dy * dy > minimumSegmentLength * minimumSegmentLength)
                {
                  foreach (var ratio in ratios)
                  {
                    candidates.Add(CreateCandidate(
                        NodeScaledPortLocationModel.Instance.CreateAbsoluteParameter(node,
                            new PointD(endX * ratio + x * (1 - ratio), endY * ratio + y * (1 - ratio)))));
                  }
                }
                x = endX;
                y = endY;
                break;
              }
            case PathSegmentType.QuadTo:
              // Curves are not split at inner ratios; only ratios exactly 0 or 1 place a
              // candidate, at the curve start or end point.
              foreach (var ratio in ratios)
              {
                if (ratio == 0)
                {
                  candidates.Add(CreateCandidate(
                      NodeScaledPortLocationModel.Instance.CreateAbsoluteParameter(node, new PointD(x, y))));
                }
                else if (ratio == 1)
                {
                  candidates.Add(CreateCandidate(
                      NodeScaledPortLocationModel.Instance.CreateAbsoluteParameter(node, new PointD(point[2], point[3]))));
                }
              }
              // Point slots 2 and 3 hold the end point of a quadratic segment; the control point
              // comes first.
              x = point[2];
              y = point[3];
              break;
            case PathSegmentType.CubicTo:
              foreach (var ratio in ratios)
              {
                if (ratio == 0)
                {
                  candidates.Add(CreateCandidate(
                      NodeScaledPortLocationModel.Instance.CreateAbsoluteParameter(node, new PointD(x, y))));
                }
                else if (ratio == 1)
                {
                  candidates.Add(CreateCandidate(
                      NodeScaledPortLocationModel.Instance.CreateAbsoluteParameter(node, new PointD(point[4], point[5]))));
                }
              }
              // Slots 4 and 5 hold the end point of a cubic segment, after its two control points.
              x = point[4];
              y = point[5];
              break;
            case PathSegmentType.Close:
              {
                var dx = x - lx;
                var dy = y - ly;
                if (dx > minimumSegmentLength || dy > minimumSegmentLength || dx * dx + dy * dy > minimumSegmentLength * minimumSegmentLength)
                {
                  foreach (var ratio in ratios)
                  {
                    candidates.Add(CreateCandidate(
                        NodeScaledPortLocationModel.Instance.CreateAbsoluteParameter(node,
                            new PointD(lx * ratio + x * (1 - ratio), ly * ratio + y * (1 - ratio)))));
                  }
                }
                // After Close the current point returns to the subpath start, matching the usual
                // path semantics.
                x = lx;
                y = ly;
                break;
              }
          }
        }
      }
      if (AddExistingPortsEnabled)
      {
        // Existing ports are added after the segment candidates, so they come last in the list.
        base.AddExistingPorts(candidates);
      }
      return candidates;
    }

    #endregion
  }
}
