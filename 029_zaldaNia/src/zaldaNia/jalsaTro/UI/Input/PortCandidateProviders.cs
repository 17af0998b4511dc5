/*
 * Collects port candidates (IPortCandidate) for an input mode context.
 * HierarchicalCandidateProvider does not build candidates itself; it asks every node, and
 * optionally every edge, of the context's graph for its own looked-up IConnectionCandidateProvider
 * and merges the results. The other three classes derive from PortCandidateProvider and only
 * override CreateCandidates. FixedPortCandidateProvider yields one candidate at a default
 * location, PortCandidateList returns a list that the caller filled beforehand, and
 * SegmentPortCandidateProvider places candidates along the sides of a node's outline at given
 * ratios. The hierarchical and fixed providers resolve the graph through CandidateHelper.GetGraph
 * and return empty results when it is null.
 */
using System.Collections.Generic;
using System.ComponentModel;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.UI.PortLocationModels;

namespace zaldaNia.jalsaTro.UI.Input
{
    public class HierarchicalCandidateProvider : ICandidateProvider
    {
        /// <summary>
        /// False by default; when true, edges are asked for candidates after all nodes have been
        /// asked.
        /// </summary>
        private bool addEdgeCandidates;

        [DefaultValue(false)]
        public bool AddEdgeCandidates
        {
            get { return addEdgeCandidates; }
            set { addEdgeCandidates = value; }
        }

        /// <summary>
        /// Builds a new list on each call. For every node, and then for every edge if
        /// AddEdgeCandidates is set, it looks up an IConnectionCandidateProvider and appends that
        /// provider's target candidates in graph enumeration order. Items without such a provider
        /// add nothing, and a null graph gives an empty list rather than null.
        /// </summary>
        public IEnumerable<IPortCandidate> GetPreferredCandidates(IInputModeContext context)
        {
            List<IPortCandidate> candidates = new List<IPortCandidate>();
            IGraph graph = CandidateHelper.GetGraph(context);
            if (graph != null)
            {
                foreach (INode node in graph.Nodes)
                {
                    IConnectionCandidateProvider provider = node.Lookup(typeof(IConnectionCandidateProvider)) as IConnectionCandidateProvider;
                    if (provider != null)
                    {
                        candidates.AddRange(provider.GetTargetCandidates(context));
                    }
                }
                if (AddEdgeCandidates)
                {
                    foreach (IEdge edge in graph.Edges)
                    {
                        IConnectionCandidateProvider provider = edge.Lookup(typeof(IConnectionCandidateProvider)) as IConnectionCandidateProvider;
                        if (provider != null)
                        {
                            candidates.AddRange(provider.GetTargetCandidates(context));
                        }
                    }
                }
            }
            return candidates;
        }

        /// <summary>
        /// Mirrors GetPreferredCandidates but collects each provider's source candidates instead of
        /// its target candidates; the two methods differ only in which side of the provider they
        /// query.
        /// </summary>
        public IEnumerable<IPortCandidate> GetAllCandidates(IInputModeContext context)
        {
            List<IPortCandidate> candidates = new List<IPortCandidate>();
            IGraph graph = CandidateHelper.GetGraph(context);
            if (graph != null)
            {
                foreach (INode node in graph.Nodes)
                {
                    IConnectionCandidateProvider provider = node.Lookup(typeof(IConnectionCandidateProvider)) as IConnectionCandidateProvider;
                    if (provider != null)
                    {
                        candidates.AddRange(provider.GetSourceCandidates(context));
                    }
                }
                if (AddEdgeCandidates)
                {
                    foreach (IEdge edge in graph.Edges)
                    {
                        IConnectionCandidateProvider provider = edge.Lookup(typeof(IConnectionCandidateProvider)) as IConnectionCandidateProvider;
                        if (provider != null)
                        {
                            candidates.AddRange(provider.GetSourceCandidates(context));
                        }
                    }
                }
            }
            return candidates;
        }
    }

    public class FixedPortCandidateProvider : PortCandidateProvider
    {
        /// <summary>
        /// Stores the owner in the inherited portOwner field, which CreateCandidates reads on every
        /// call.
        /// </summary>
        public FixedPortCandidateProvider([NotNull] ICandidateOwner portOwner)
        {
            this.portOwner = portOwner;
        }

        /// <summary>
        /// Returns the shared empty collection when the context has no graph. Otherwise it returns
        /// exactly one new candidate on portOwner at the graph's default location parameter for
        /// that owner; Style is set by an object initializer, after the PortCandidate constructor
        /// has run.
        /// </summary>
        protected override IEnumerable<IPortCandidate> CreateCandidates(IInputModeContext context)
        {
            IGraph graph = CandidateHelper.GetGraph(context);
            if (graph == null)
            {
                return EmptyCollection<IPortCandidate>.Instance;
            }
            return new IPortCandidate[]
                   {
                       new PortCandidate(portOwner, CandidateHelper.CreateDefaultLocationParameter(graph, portOwner))
                       {
                           Style = CandidateHelper.GetDefaultPortStyle(graph, portOwner)
                       }
                   };
        }
    }

    /// <summary>
    /// Hands out a list that the caller fills, the same list for any context.
    /// </summary>
    public class PortCandidateList : PortCandidateProvider
    {
        /// <summary>
        /// The Add methods only append to it, so it keeps insertion order, including duplicates.
        /// </summary>
        private readonly IList<IPortCandidate> candidates = new List<IPortCandidate>();

        /// <summary>
        /// Lets the base class's CreateCandidate build the candidate, then stores it through the
        /// virtual Add(IPortCandidate), so an override of that overload also sees candidates added
        /// this way.
        /// </summary>
        public virtual IPortCandidate Add([NotNull] ICandidateOwner owner, [NotNull] IPortLocationModelParameter location)
        {
            return Add(CreateCandidate(owner, location));
        }

        /// <summary>
        /// Returns the live list itself, so callers can add, remove or clear candidates directly
        /// and bypass the Add overloads.
        /// </summary>
        public IList<IPortCandidate> PortCandidates
        {
            get { return candidates; }
        }

        /// <summary>
        /// Wraps each port the owner has at this moment in a PortCandidate; ports added to the
        /// owner later are not included, and calling this twice adds each port twice.
        /// </summary>
        public virtual void AddExistingPorts([NotNull] ICandidateOwner owner)
        {
            foreach (IPort port in owner.Ports)
            {
                Add(new PortCandidate(port));
            }
        }

        /// <summary>
        /// Returns its argument so that calls can be chained; it makes no null or duplicate check.
        /// </summary>
        public virtual IPortCandidate Add(IPortCandidate candidate)
        {
            candidates.Add(candidate);
            return candidate;
        }

        /// <summary>
        /// Ignores the context and returns the stored list instance, not a copy, so later changes
        /// to the list show up in any result still being held.
        /// </summary>
        protected override IEnumerable<IPortCandidate> CreateCandidates(IInputModeContext context)
        {
            return candidates;
        }
    }

    public class SegmentPortCandidateProvider : PortCandidateProvider
    {
        /// <summary>
        /// Shared by every instance built with the one-argument constructor; 0.5 puts one candidate
        /// at the midpoint of each long straight side.
        /// </summary>
        private static readonly double[] DefaultRatios = new double[] { 0.5 };

        /// <summary>
        /// Each ratio r places a candidate at start*(1-r) + end*r along a segment, so 0 is the
        /// segment's start and 1 is its end.
        /// </summary>
        private readonly double[] ratios;
        /// <summary>
        /// When true, CreateSegmentCandidates passes its list to the base class's AddExistingPorts
        /// after the geometric candidates have been added.
        /// </summary>
        private bool addExistingPortsEnabled;
        /// <summary>
        /// A straight segment must be strictly longer than this to receive candidates; the default
        /// is 10.
        /// </summary>
        private double minimumSegmentLength = 10d;

        public SegmentPortCandidateProvider(ICandidateOwner portOwner)
        {
            this.portOwner = portOwner;
            ratios = DefaultRatios;
        }

        /// <summary>
        /// An array passed directly, rather than as a params list, is stored by reference, so
        /// changing it afterwards changes the ratios that later calls use.
        /// </summary>
        public SegmentPortCandidateProvider(ICandidateOwner portOwner, params double[] ratios)
        {
            this.ratios = ratios;
            this.portOwner = portOwner;
        }

        public bool AddExistingPortsEnabled
        {
            get { return addExistingPortsEnabled; }
            set { addExistingPortsEnabled = value; }
        }

        public double MinimumSegmentLength
        {
            get { return minimumSegmentLength; }
            set { minimumSegmentLength = value; }
        }

        /// <summary>
        /// Delegates to the virtual CreateSegmentCandidates with the stored owner, so a subclass
        /// can override either method.
        /// </summary>
        protected override IEnumerable<IPortCandidate> CreateCandidates(IInputModeContext context)
        {
            return CreateSegmentCandidates(context, portOwner);
        }

        /// <summary>
        /// Walks the owner's outline one segment at a time. It keeps the current point (lastX,
        /// lastY) and the start of the current figure (startX, startY) so that Close can handle the
        /// closing side. Only an owner that is an INode and provides an IShapeGeometry through
        /// Lookup gets geometric candidates; any other owner gets only its existing ports when that
        /// option is on, or else an empty list.
        /// </summary>
        protected virtual IList<IPortCandidate> CreateSegmentCandidates(IInputModeContext context, ICandidateOwner portOwner)
        {
            List<IPortCandidate> candidates = new List<IPortCandidate>();
            IShapeGeometry shapeGeometry = portOwner.Lookup(typeof(IShapeGeometry)) as IShapeGeometry;
            INode node = portOwner as INode;
            if (shapeGeometry != null && node != null)
            {
                BridgePath outline = shapeGeometry.GetOutline();
                // When the geometry has no outline, the node's layout rectangle is used instead,
                // so a rectangular node still gets candidates on each side.
                if (outline == null)
                {
                    outline = new BridgePath(5);
                    outline.AppendRectangle(node.Layout, false);
                }

                double startX = 0d;
                double startY = 0d;
                double lastX = 0d;
                double lastY = 0d;
                // Shared buffer for GetSegment; the code reads MoveTo and LineTo points from
                // indices 0-1, a QuadTo end point from 2-3 and a CubicTo end point from 4-5.
                double[] coords = new double[6];
                BridgePath.PathIterator iterator = outline.CreatePathIterator();
                while (iterator.MoveNext())
                {
                    switch (iterator.GetSegment(coords))
                    {
                        // A MoveTo starts a new figure, so both the figure start and the current
                        // point move there, and no candidates are created.
                        case PathSegmentType.MoveTo:
                            startX = lastX = coords[0];
                            startY = lastY = coords[1];
                            break;
                        case PathSegmentType.LineTo:
                        {
                            double x = coords[0];
                            double y = coords[1];
                            // dx and dy are signed, but IsLongSegment still ends in a
                            // squared-length test. For example, going from (0,0) to (40,0) gives
                            // dx = -40 and 1600 > 100, and ratio 0.5 then yields (20,0).
                            double dx = lastX - x;
                            double dy = lastY - y;
                            if (IsLongSegment(dx, dy))
                            {
                                foreach (double ratio in ratios)
                                {
                                    double inverse = 1d - ratio;
                                    // Interpolates from the previous point (ratio 0) to the new
                                    // end (ratio 1). If ratios contains both 0 and 1, a corner
                                    // between two long sides gets two candidates, one from each
                                    // side.
                                    candidates.Add(CreateCandidateAt(node, x * ratio + lastX * inverse, y * ratio + lastY * inverse));
                                }
                            }
                            // Updated after the candidates and whether or not the segment was long
                            // enough, so the next segment starts where this one ended.
                            lastX = x;
                            lastY = y;
                            break;
                        }
                        // Curves are neither measured nor interpolated: only a ratio of exactly 0
                        // or exactly 1 gives a candidate, at the curve's start or end point, so
                        // the default 0.5 adds nothing on curves.
                        case PathSegmentType.QuadTo:
                            foreach (double ratio in ratios)
                            {
                                if (ratio == 0d)
                                {
                                    candidates.Add(CreateCandidateAt(node, lastX, lastY));
                                }
                                else if (ratio == 1d)
                                {
                                    candidates.Add(CreateCandidateAt(node, coords[2], coords[3]));
                                }
                            }
                            lastX = coords[2];
                            lastY = coords[3];
                            break;
                        // Same rule as QuadTo, but the end point comes from indices 4-5.
                        case PathSegmentType.CubicTo:
                            foreach (double ratio in ratios)
                            {
                                if (ratio == 0d)
                                {
                                    candidates.Add(CreateCandidateAt(node, lastX, lastY));
                                }
                                else if (ratio == 1d)
                                {
                                    candidates.Add(CreateCandidateAt(node, coords[4], coords[5]));
                                }
                            }
                            lastX = coords[4];
                            lastY = coords[5];
                            break;
                        // Handles the closing side, from the current point back to the figure
                        // start, like a LineTo, and then resets the current point to the start.
                        case PathSegmentType.Close:
                        {
                            double dx = lastX - startX;
                            double dy = lastY - startY;
                            if (IsLongSegment(dx, dy))
                            {
                                foreach (double ratio in ratios)
                                {
                                    double inverse = 1d - ratio;
                                    candidates.Add(CreateCandidateAt(node, startX * ratio + lastX * inverse, startY * ratio + lastY * inverse));
                                }
                            }
                            lastX = startX;
                            lastY = startY;
                            break;
                        }
                    }
                }
            }
            // This also runs when the owner had no usable geometry, so existing ports can be the
            // only candidates.
            if (addExistingPortsEnabled)
            {
                base.AddExistingPorts(candidates);
            }
            return candidates;
        }

        /// <summary>
        /// True when the segment is strictly longer than minimumSegmentLength. With the default of
        /// 10, a 6-by-8 segment (36 + 64 = 100, length exactly 10) is not long, while a 6-by-9
        /// segment (117 &gt; 100) is.
        /// </summary>
        private bool IsLongSegment(double dx, double dy)
        {
            return dx > minimumSegmentLength || dy > minimumSegmentLength || dx * dx + dy * dy > minimumSegmentLength * minimumSegmentLength;
        }

        /// <summary>
        /// Converts the absolute point into a NodeScaledPortLocationModel parameter for the node,
        /// then lets the base class build the candidate from that parameter alone.
        /// </summary>
        private IPortCandidate CreateCandidateAt(INode node, double x, double y)
        {
            return CreateCandidate(NodeScaledPortLocationModel.Instance.CreateAbsoluteParameter(node, new PointD(x, y)));
        }
    }
}
