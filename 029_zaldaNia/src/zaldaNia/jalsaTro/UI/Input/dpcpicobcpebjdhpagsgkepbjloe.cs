namespace zaldaNia.jalsaTro.UI.Input {
    using System.Collections.Generic;
    using zaldaNia.Canvas.Input;
    using zaldaNia.Canvas.Drawing;
    using zaldaNia.Canvas.Geometry.Structs;
    using zaldaNia.jalsaTro.UI.Model;
    using zaldaNia.jalsaTro.UI.Drawing;
    using zaldaNia.jalsaTro.UI.PortLocationModels;

    /// <summary>
    /// An <see cref="IHandleSource"/> for an <see cref="IPortOwner"/> that
    /// returns the handle each port of the owner provides.
    /// </summary>
    public class PortOwnerReparentHandleProvider : IHandleSource {
        ///<summary>The owner of the ports.</summary>
        protected readonly IPortOwner portOwner;

        /// <summary>
        /// Initializes a new <see cref="PortOwnerReparentHandleProvider"/> instance.
        /// </summary>
        /// <param name="portOwner">The owner of the ports.</param>
        public PortOwnerReparentHandleProvider(IPortOwner portOwner) {
            // Ports are read on each GetHandles call, so ports added later are included.
            this.portOwner = portOwner;
        }

        /// <summary>
        /// Returns a collection of <see cref="IHandle">IHandle</see> instances for
        /// the ports of the owner.
        /// </summary>
        /// <param name="inputModeContext">The context in which this instance will be queried.</param>
        /// <returns>
        /// A collection of <see cref="IHandle">IHandle</see> instances. Clients can safely modify the list they receive.
        /// </returns>
        public ICollection<IHandle> GetHandles(IInputModeContext inputModeContext) {
            // A new list is built on each call, so callers may change it freely.
            var handles = new List<IHandle>();
            foreach (var port in portOwner.Ports) {
                var handle = CreateReparentHandle(port);
                if (handle != null) {
                    handles.Add(handle);
                }
            }
            return handles;
        }

        /// <summary>
        /// Returns the <see cref="IHandle"/> the specified port provides, or null if
        /// there is none.
        /// </summary>
        protected virtual IHandle CreateReparentHandle(IPort port) {
            // Ports that provide no IHandle yield null, and GetHandles skips them.
            return port.Lookup(typeof(IHandle)) as IHandle;
        }
    }

    /// <summary>
    /// Provides <see cref="IPortCandidate">IPortCandidates</see> on the segments of the outline of a node,
    /// at positions given by ratios, and optionally for the existing ports of the owner.
    /// </summary>
    public class RatioPortCandidateProvider : PortCandidateProviderBase {
        /// <summary>
        /// Segments that fail the length test in CreateCandidates get no candidates.
        /// </summary>
        private double minimumSegmentLength = 10;

        /// <summary>
        /// Creates a new instance based on the given <see cref="IPortOwner" />.
        /// </summary>
        /// <param name="portOwner">The owner of the ports.</param>
        public RatioPortCandidateProvider(IPortOwner portOwner) {
            // This constructor keeps the default ratios, which give one candidate at the midpoint
            // of each straight segment.
            this.portOwner = portOwner;
        }

        private bool addExistingPortsEnabled;

        /// <summary>
        /// Gets or sets whether this instance should add the existing ports of the owner to the port candidates or not.
        /// </summary>
        public bool AddExistingPortsEnabled {
            get { return addExistingPortsEnabled; }
            set { addExistingPortsEnabled = value; }
        }

        /// <summary>
        /// Gets or sets the minimum allowed segment length for the candidates.
        /// </summary>
        public double MinimumSegmentLength {
            get { return minimumSegmentLength; }
            set { minimumSegmentLength = value; }
        }

        /// <summary>
        /// Creates a new instance based on the given <see cref="IPortOwner" /> and the given position ratios.
        /// </summary>
        /// <param name="portOwner">The owner of the ports.</param>
        /// <param name="ratios">Numbers determining the positions on each segment.</param>
        public RatioPortCandidateProvider(IPortOwner portOwner, params double[] ratios) {
            // The array is stored as given, not copied. An empty array gives no outline
            // candidates.
            cardinalPositionRatios = ratios;
            this.portOwner = portOwner;
        }

        ///<summary>
        /// The position ratios that define the position(s) of the candidate(s) to create on each segment.
        ///</summary>
        private readonly double[] cardinalPositionRatios = DEFAULT_POSITION_RATIOS;

        #region Implementation of IPortCandidateProvider

        ///<summary>
        /// Provides port candidates.
        /// </summary>
        /// <param name="context">Context in which the candidates shall be provided.</param>
        /// <returns>An enumeration of <see cref="IPortCandidate">IPortCandidates</see>.</returns>
        protected override IEnumerable<IPortCandidate> GetPortCandidates(IInputModeContext context) {
            return CreateCandidates(context, portOwner);
        }

        ///<summary>
        /// Creates the port candidates on the segments of the outline of the owner.
        /// </summary>
        /// <param name="context">Context in which the candidates shall be provided.</param>
        /// <param name="portOwner">Owner of the candidates.</param>
        /// <returns>A list of <see cref="IPortCandidate">IPortCandidates</see>.</returns>
        protected virtual IList<IPortCandidate> CreateCandidates(IInputModeContext context, IPortOwner portOwner) {
            var candidates = new List<IPortCandidate>();

            // Only nodes get outline candidates. Any other owner gets only its existing ports, and
            // only when AddExistingPortsEnabled is set.
            var shapeGeometry = portOwner.Lookup(typeof(IShapeGeometry)) as IShapeGeometry;
            if (shapeGeometry != null && portOwner is INode) {
                var path = shapeGeometry.GetOutline();
                // Without an outline, the node's layout rectangle is used instead.
                if (path == null) {
                    var node = (INode)portOwner;
                    path = new GeometryPath(5);
                    path.AddRectangle(node.Layout, false);
                }
                if (path != null) {
                    // x/y hold the current point. startX/startY hold the start of the current
                    // figure, which Close returns to.
                    var startX = 0d;
                    var startY = 0d;
                    var x = 0d;
                    var y = 0d;
                    // Six slots fit the largest segment: a cubic has two control points plus its
                    // end point.
                    var coords = new double[6];
                    for (var cursor = path.GetCursor(); cursor.MoveNext(); ) {
                        switch (cursor.GetSegment(coords)) {
                            // moveto, set current values
                            case PathSegmentType.MoveTo:
                                x = startX = coords[0];
                                y = startY = coords[1];
                                break;
                            // line. add candidates.
                            case PathSegmentType.LineTo: {
                                    var endX = coords[0];
                                    var endY = coords[1];
                                    var dx = x - endX;
                                    var dy = y - endY;
                                    // The test uses the signed differences from the current point
                                    // to the segment end.
                                    if (dx > minimumSegmentLength || dy > minimumSegmentLength ||
                                        dx * dx + dy * dy > minimumSegmentLength * minimumSegmentLength) {
                                        for (var i = 0; i < cardinalPositionRatios.Length; i++) {
                                            var pos = cardinalPositionRatios[i];
                                            var npos = 1.0 - pos;
                                            // A ratio interpolates from the current point toward
                                            // the segment end. For example, ratio 0.25 from (0,0)
                                            // to (100,0) gives 100*0.25 + 0*0.75 = 25, so the
                                            // point is (25,0).
                                            candidates.Add(CreateCandidate(NodeScaledPortLocationModel.Instance.
                                                CreateAbsoluteParameter((INode)portOwner,
                                                    new PointD(endX * pos + x * npos,
                                                        endY * pos + y * npos))));
                                        }
                                    }
                                    // With ratios 0 and 1, a corner shared by two segments gets
                                    // one candidate from each segment, so it appears twice.
                                    x = endX;
                                    y = endY;
                                    break;
                                }
                            // close, add candidates.
                            case PathSegmentType.Close: {
                                    // Close stands for the closing segment from the current point
                                    // back to the figure start. Ratio 0 is the current point and
                                    // ratio 1 is the start.
                                    var dx = x - startX;
                                    var dy = y - startY;
                                    if (dx > minimumSegmentLength || dy > minimumSegmentLength ||
                                        dx * dx + dy * dy > minimumSegmentLength * minimumSegmentLength) {
                                        for (var i = 0; i < cardinalPositionRatios.Length; i++) {
                                            var pos = cardinalPositionRatios[i];
                                            var npos = 1.0 - pos;
                                            candidates.Add(CreateCandidate(NodeScaledPortLocationModel.Instance.
                                                CreateAbsoluteParameter((INode)portOwner,
                                                    new PointD(startX * pos + x * npos,
                                                        startY * pos + y * npos))));
                                        }
                                    }
                                    // After Close, the current point is back at the figure start,
                                    // as a following LineTo expects.
                                    x = startX;
                                    y = startY;
                                    break;
                                }
                            // quad. add candidates at the end points only.
                            case PathSegmentType.QuadTo:
                                for (var i = 0; i < cardinalPositionRatios.Length; i++) {
                                    var pos = cardinalPositionRatios[i];
                                    // Curves get candidates only for ratios exactly 0 or 1. Any
                                    // other ratio is ignored on quad and cubic segments.
                                    if (pos == 0d) {
                                        candidates.Add(CreateCandidate(NodeScaledPortLocationModel.Instance.
                                            CreateAbsoluteParameter((INode)portOwner, new PointD(x, y))));
                                    } else if (pos == 1d) {
                                        candidates.Add(CreateCandidate(NodeScaledPortLocationModel.Instance.
                                            CreateAbsoluteParameter((INode)portOwner, new PointD(coords[2], coords[3]))));
                                    }
                                }
                                // For a quad, coords[0..1] is the control point and coords[2..3]
                                // is the end point.
                                x = coords[2];
                                y = coords[3];
                                break;
                            // cubic. add candidates at the end points only.
                            case PathSegmentType.CubicTo:
                                for (var i = 0; i < cardinalPositionRatios.Length; i++) {
                                    var pos = cardinalPositionRatios[i];
                                    if (pos == 0d) {
                                        candidates.Add(CreateCandidate(NodeScaledPortLocationModel.Instance.
                                            CreateAbsoluteParameter((INode)portOwner, new PointD(x, y))));
                                    } else if (pos == 1d) {
                                        candidates.Add(CreateCandidate(NodeScaledPortLocationModel.Instance.
                                            CreateAbsoluteParameter((INode)portOwner, new PointD(coords[4], coords[5]))));
                                    }
                                }
                                // For a cubic, coords[4..5] is the end point; the first four
                                // values are the two control points.
                                x = coords[4];
                                y = coords[5];
                                break;
                        }
                    }
                }
            }

            // Existing ports come after all outline candidates.
            if (addExistingPortsEnabled) {
                // handle existing ports
                base.AddPortCandidates(candidates);
            }
            return candidates;
        }

        #endregion

        /// <summary>
        /// Default: one ratio of 0.5, that is, one candidate at the middle of each straight
        /// segment.
        /// </summary>
        private static readonly double[] DEFAULT_POSITION_RATIOS = new [] { 0.5 };
    }
}
