/*
 * Collects snap lines and snap results for a drag gesture over graph items. B0yT sets up empty
 * per-gesture state when a graph is found, then the M0ym, B0ys, b0yn, w0yF and e0yD calls register
 * moved nodes, bends, ports, edge ends and added nodes. s0yp then works out the fixed nodes and
 * raises the collection event. It gathers lines from providers of fixed items, builds distance
 * lines between neighboring fixed nodes in the viewport, crops lines at node borders and prepares
 * per-edge aligners. During the move, OnCollectSnapResults turns the stored segment lines,
 * orthogonal segments and aligners into results, and SSl7 drops all gesture state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using zaldaNia.Controls;
using zaldaNia.Controls.Input;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Utils;

namespace zxGs
{
    public partial class Tx9x : NxC9
    {
        /// <summary>
        /// Set from the context in B0yT; its Viewport limits which fixed nodes feed providers,
        /// distance lines, size entries and cropping.
        /// </summary>
        private CanvasControl canvas;
        /// <summary>
        /// Registered node infos for the current gesture, keyed by node; a second registration of
        /// the same node ORs its txqm() flags into the first info. The field is null before B0yT
        /// finds a graph and after SSl7, and the registration methods then ignore input.
        /// </summary>
        private Dictionary<INode, CxqI> nodeInfos;
        private Dictionary<WxLX, CxqI> bendInfos;
        private Dictionary<YxZ2, CxqI> portInfos;
        /// <summary>
        /// Keyed by xV7r.pV7o(edge, source), so the source end and the target end of one edge are
        /// separate entries.
        /// </summary>
        private Dictionary<object, CxqI> edgeEndInfos;
        /// <summary>
        /// Nodes passed to e0yD; CollectFixedNodes excludes them from the fixed nodes, and t0yY
        /// gives their ports lock flags instead of Fixed.
        /// </summary>
        private HashSet<INode> addedNodes;
        /// <summary>
        /// Filled through L0Z3 by CollectOrthogonalSegments; only valid segments are stored, and
        /// each one is asked for results on every OnCollectSnapResults call.
        /// </summary>
        private ICollection<OrthogonalSegment> orthogonalSegments;

        /// <summary>
        /// The four line sets are cleared in B0yT and SSl7 and handed, through their Lines, to the
        /// sV7j args in s0yp. Node, segment and port lines are cropped at node borders there,
        /// additional lines are not.
        /// </summary>
        readonly SnapLineCollection nodeSnapLines = new SnapLineCollection();
        readonly SnapLineCollection segmentSnapLines = new SnapLineCollection();
        readonly SnapLineCollection portSnapLines = new SnapLineCollection();
        readonly SnapLineCollection additionalSnapLines = new SnapLineCollection();

        /// <summary>
        /// Filled by AlignNeighbors through AddVerticalSegmentLine and AddHorizontalSegmentLine,
        /// and passed to xx9Q in OnCollectSnapResults.
        /// </summary>
        private XV6j<WV7e> verticalSegmentLines;
        private XV6j<WV7e> horizontalSegmentLines;

        /// <summary>
        /// One SizeEntry per distinct width (or height), ordered by SizeEntry.CompareTo; each entry
        /// collects the rectangles of fixed nodes that have exactly that size.
        /// </summary>
        private XV6j<SizeEntry> widthEntries;
        private XV6j<SizeEntry> heightEntries;
        /// <summary>
        /// Rebuilt once per s0yp by CollectFixedNodes: every graph node that is not moved, not
        /// added and, in the grouped case, not an ancestor of either.
        /// </summary>
        private HashSet<INode> fixedNodes;
        [CanBeNull]
        private ox6I graph;
        /// <summary>
        /// One aligner per affected edge that offers a BxmE; kept so that each later snap result
        /// collection reuses the handles built in s0yp.
        /// </summary>
        private List<EdgeHandleAligner> edgeAligners;

        /// <summary>
        /// Backing delegate of the snap line collection event; changed only through the lock-free
        /// loops in hxQA and rxQT and invoked by W0yX.
        /// </summary>
        private EventHandler<sV7j> snapLinesCollected;
        private bool collectEdgeSnapLines;
        private bool collectSameSizeEntries;
        private bool collectNodeSnapLines;
        private bool collectPortSnapLines;
        private bool alignBends;
        private bool alignPortSegments;
        private bool collectOrthogonalSegments;
        private bool extendedSnapping;
        private bool snapEnabled;
        private double snapOffset;
        private double snapLimit;
        private double snapMargin;
        private bool snapMouseOrthogonally;
        private bool snapToCenterDistances;
        private bool snapToBoundsDistances;
        private bool snapToCenterBetweenNodes;
        private Ex9P<INode> nodeGrid;
        private Ex9P<WxLX> bendGrid;
        private Ex9P<YxZ2> portGrid;
        private double snapLineExtension;
        private bool cropSnapLines;

        /// <summary>
        /// The values set here match the DefaultValue attributes of the properties below. The
        /// constructor then passes OnCollectSnapResults to XxqP, and that handler is the entry
        /// point for per-move results.
        /// </summary>
        public Tx9x()
        {
            Gx9J = true;
            Wx9I = true;
            gx9A = true;
            hx9v = true;
            zxQd = true;
            BxQ8 = true;
            VxQG = false;
            hx9h = true;
            UxQP = true;
            rxCp(5d);
            JxQq = 40d;
            mx9u = false;
            Jx9X = true;
            kx9s = true;
            nxQV = -1d;
            fxQ0 = 0d;
            hxQw = 0d;
            NxQ7(true);
            XxqP(new EventHandler<QxOc>(OnCollectSnapResults));
        }

        /// <summary>
        /// Returns at once when B0yT found no graph or after SSl7 cleared it. Otherwise results are
        /// added in a fixed order: vertical segment lines, horizontal segment lines, orthogonal
        /// segments, edge aligners and, when hxQB is set, the orthogonal mouse lines.
        /// </summary>
        private void OnCollectSnapResults(object sender, QxOc args)
        {
            if (graph == null)
            {
                return;
            }
            // The boolean tells xx9Q which of the two sorted line sets it received; true goes with
            // the vertical lines.
            xx9Q(verticalSegmentLines, args, true);
            xx9Q(horizontalSegmentLines, args, false);
            if (orthogonalSegments != null)
            {
                foreach (OrthogonalSegment segment in orthogonalSegments)
                {
                    CollectSegmentSnapResults(args, segment);
                }
            }
            if (edgeAligners != null)
            {
                foreach (EdgeHandleAligner aligner in edgeAligners)
                {
                    aligner.CollectSnapResults(this, args);
                }
            }
            if (hxQB)
            {
                CollectOrthogonalMouseSnapResults(args);
            }
        }

        /// <summary>
        /// Snaps along the axis with the smaller mouse movement, measured from the gesture's
        /// original location. With delta (3, 40) and snap distance 5, |3| &lt; |40| and |3| &lt; 5,
        /// so a vertical line is offered at the mouse with offset -3, which moves the point back to
        /// the original X. With delta (40, 3) the horizontal branch is taken instead. Equal
        /// magnitudes also go to the horizontal branch, and a smaller delta that is not below the
        /// snap distance gives no result.
        /// </summary>
        private void CollectOrthogonalMouseSnapResults(QxOc args)
        {
            PointD mouseDelta = args.nxOg();
            double snapDistance = args.uxO0();
            PointD worldMousePos = args.IxOw();
            PointD originalLocation = args.hxO3();
            if (Math.Abs(mouseDelta.X) < Math.Abs(mouseDelta.Y))
            {
                if (Math.Abs(mouseDelta.X) < snapDistance)
                {
                    // align vertically with the original location
                    var snapLine = new OrthogonalSnapLine(eVO7.Vertical, fV7G.Center, SnapLine.SnapLineExtendedVariableLineKey, worldMousePos, "Orthogonal.Vertical", 10d);
                    // The snap location takes X from the new line's rVCg() and Y from the original
                    // location; both the line and the result use weight 10.
                    args.A0ZZ(new dVOy(10d, -mouseDelta.X, "Orthogonal.Vertical", snapLine, new PointD(snapLine.rVCg().X, originalLocation.Y), null, nx2X.Horizontal));
                }
            }
            else if (Math.Abs(mouseDelta.Y) < snapDistance)
            {
                // align horizontally with the original location
                var snapLine = new OrthogonalSnapLine(eVO7.Horizontal, fV7G.Center, SnapLine.SnapLineExtendedVariableLineKey, worldMousePos, "Orthogonal.Horizontal", 10d);
                args.A0ZZ(new dVOy(10d, -mouseDelta.Y, "Orthogonal.Horizontal", snapLine, new PointD(originalLocation.X, snapLine.rVCg().Y), null, nx2X.Vertical));
            }
        }

        /// <summary>
        /// A segment is tested against both the segment lines and the additional lines. A grid
        /// result is requested only when FxCs is nonzero and a bend grid is set in uxQo.
        /// </summary>
        private void CollectSegmentSnapResults(QxOc args, OrthogonalSegment segment)
        {
            segment.CollectSnapResults(args, segmentSnapLines);
            segment.CollectSnapResults(args, additionalSnapLines);
            if (FxCs != 0 && uxQo != null)
            {
                // CreateGridSnapResult returns null for invalid segments, edges it cannot find,
                // failed grid snaps and snaps farther than the snap distance; that value is passed
                // on to A0ZZ unchanged.
                args.A0ZZ(segment.CreateGridSnapResult(args.Context, uxQo, args.nxOg(), args.LxOM(), FxCs));
            }
        }

        /// <summary>
        /// Drops every per-gesture reference before calling the base. With graph null, both s0yp
        /// and OnCollectSnapResults do nothing until the next B0yT. widthEntries, heightEntries and
        /// orthogonalSegments are not reset here; the next B0yT that finds a graph replaces them.
        /// </summary>
        protected override void SSl7()
        {
            nodeInfos = null;
            addedNodes = null;
            bendInfos = null;
            portInfos = null;
            edgeEndInfos = null;
            nodeSnapLines.Clear();
            segmentSnapLines.Clear();
            additionalSnapLines.Clear();
            portSnapLines.Clear();

            verticalSegmentLines = null;
            horizontalSegmentLines = null;
            fixedNodes = null;
            canvas = null;
            graph = null;
            edgeAligners = null;
            base.SSl7();
        }

        /// <summary>
        /// Calls the base first, then looks up the graph for the context with Xx6i.hx62. The info
        /// maps, line sets, size entries, fixed node set, segment lists and aligner list are only
        /// created when a graph is found.
        /// </summary>
        public override void B0yT(ex9E context, PointD location)
        {
            base.B0yT(context, location);
            graph = Xx6i.hx62(context);
            if (graph != null)
            {
                canvas = context.Q0Zo;
                nodeInfos = new Dictionary<INode, CxqI>();
                addedNodes = new HashSet<INode>();

                bendInfos = new Dictionary<WxLX, CxqI>();
                portInfos = new Dictionary<YxZ2, CxqI>();
                edgeEndInfos = new Dictionary<object, CxqI>();

                nodeSnapLines.Clear();
                segmentSnapLines.Clear();
                portSnapLines.Clear();
                additionalSnapLines.Clear();

                widthEntries = new XV6j<SizeEntry>();
                heightEntries = new XV6j<SizeEntry>();

                fixedNodes = new HashSet<INode>();

                verticalSegmentLines = new XV6j<WV7e>();
                horizontalSegmentLines = new XV6j<WV7e>();

                orthogonalSegments = new List<OrthogonalSegment>();
                edgeAligners = new List<EdgeHandleAligner>();
            }
        }

        /// <summary>
        /// Returns the nodes that are not moved.
        /// </summary>
        [Fxfb]
        protected ICollection<INode> Dx97
        {
            get
            {
                ICollection<INode> collection = this.fixedNodes;
                // Outside a gesture fixedNodes is null, and the getter falls back to
                // F3LL<INode>.h3Ly instead of returning null.
                return collection ?? F3LL<INode>.h3Ly;
            }
        }

        /// <summary>
        /// Runs only when VxC6 is set and a graph was found. Fixed nodes must be computed first,
        /// because the node and port providers, the distance lines, cropping and size entries all
        /// iterate fixedNodes. The event is raised before the built-in collectors, and cropping
        /// runs after all node, segment and port lines exist. The base call always happens, even
        /// when nothing was collected.
        /// </summary>
        public override void s0yp()
        {
            if (VxC6 != null && graph != null)
            {
                var args = new sV7j(VxC6, nodeSnapLines.Lines, segmentSnapLines.Lines, portSnapLines.Lines, additionalSnapLines.Lines);
                CollectFixedNodes(addedNodes, fixedNodes);
                W0yX(args);
                if (Wx9I)
                {
                    X0yt(args);
                }
                if (Gx9J)
                {
                    F0yu(args);
                }
                if (gx9A)
                {
                    m0yz(args);
                }
                // Distance lines between neighbors are only built when at least one node or bend
                // is registered; vxQ1 counts 0 nodes outside a gesture.
                if (vxQ1() + bendInfos.Count > 0)
                {
                    V0ZW();
                }
                if (sxQO())
                {
                    CropSnapLines(nodeSnapLines.Lines, segmentSnapLines.Lines, portSnapLines.Lines);
                }
                AlignAffectedEdges();
                // Size entries are only needed when nodes were added through e0yD, and they come
                // from the fixed nodes in the viewport.
                if (hx9v && addedNodes.Count > 0)
                {
                    E0ZP();
                }
            }
            base.s0yp();
        }

        /// <summary>
        /// Does nothing when no gesture is active, because AlignNeighbors can be reached from
        /// overriding code at any time.
        /// </summary>
        void AddVerticalSegmentLine(WV7e line)
        {
            if (verticalSegmentLines != null)
            {
                verticalSegmentLines.DV68(line);
            }
        }

        void AddHorizontalSegmentLine(WV7e line)
        {
            if (horizontalSegmentLines != null)
            {
                horizontalSegmentLines.DV68(line);
            }
        }

        /// <summary>
        /// Gathers each edge at most once in a set, then builds an aligner for it. An edge counts
        /// when a bend is registered, when a registered port moves, when an end is registered, or
        /// when a port of a moved node has no info of its own.
        /// </summary>
        private void AlignAffectedEdges()
        {
            // collect all edges whose bends, ports or end points are moved
            var edges = new HashSet<txO9>();
            foreach (var pair in bendInfos)
            {
                edges.Add(((WxLX)pair.Value.SxqH).Owner);
            }
            foreach (var pair in portInfos)
            {
                // Ports are only counted when their flags contain at least one Moves bit; a
                // registered port that is only locked or has no flags leaves its edges alone.
                if ((pair.Value.txqm() & (Uxq4.MovesHorizontally | Uxq4.MovesVertically)) != 0)
                {
                    foreach (txO9 edge in graph.D0lF((YxZ2)pair.Value.SxqH, Hxv2.All))
                    {
                        edges.Add(edge);
                    }
                }
            }
            foreach (var pair in edgeEndInfos)
            {
                edges.Add((txO9)pair.Value.SxqH);
            }
            foreach (var pair in nodeInfos)
            {
                // A node registered with no flags does not move, so its edges are not affected
                // through it.
                if (pair.Value.txqm() == 0)
                {
                    continue;
                }
                foreach (YxZ2 port in ((INode)pair.Value.SxqH).S0yk)
                {
                    // A port with its own info was already handled by the portInfos loop, and its
                    // own flags take precedence over the owner's.
                    if (portInfos.ContainsKey(port))
                    {
                        continue;
                    }
                    foreach (txO9 edge in graph.D0lF(port, Hxv2.All))
                    {
                        edges.Add(edge);
                    }
                }
            }

            foreach (var edge in edges)
            {
                AlignEdge(edge);
            }
        }

        /// <summary>
        /// Only edges whose lookup yields a BxmE get an aligner. The handles are built once here by
        /// v0yh and kept in the aligner, so they reflect the flags registered at s0yp time.
        /// </summary>
        private void AlignEdge([Fxfb] txO9 edge)
        {
            var aligner = PxaH.TxaJ<BxmE>(edge);
            if (aligner != null)
            {
                var unit = new EdgeHandleAligner(v0yh(edge), aligner, edge);
                edgeAligners.Add(unit);
                unit.Align(this);
            }
        }

        /// <summary>
        /// Three independent passes over the same handle list, switched by Jx9X (bends), kx9s (port
        /// segments) and hx9h (orthogonal segments). The edge argument is not used by the passes.
        /// </summary>
        private void AlignEdgeHandles(IListEnumerable<CxqI> handles, txO9 edge)
        {
            if (Jx9X)
            {
                AlignBends(handles);
            }
            if (kx9s)
            {
                AlignPortSegments(handles);
            }
            if (hx9h)
            {
                CollectOrthogonalSegments(handles);
            }
        }

        /// <summary>
        /// Registers the straight segments of an edge whose end points move together
        /// perpendicular to the segment.
        /// </summary>
        private void CollectOrthogonalSegments(IListEnumerable<CxqI> handles)
        {
            // Classifies each pair of neighboring handles by the difference of their lxqX()
            // positions. From (10,20) to (50,20) gives dx = -40 and dy = 0, so the segment is
            // horizontal. A diagonal pair is skipped. When both positions coincide, differing
            // TxqF() makes it vertical, differing oxqY() makes it horizontal, and equal values
            // skip it.
            for (int i = 1; i < handles.Count; i++)
            {
                CxqI start = handles[i - 1];
                CxqI end = handles[i];
                double dx = start.lxqX().X - end.lxqX().X;
                double dy = start.lxqX().Y - end.lxqX().Y;
                bool horizontal;
                if (dx != 0d)
                {
                    if (dy != 0d)
                    {
                        continue;
                    }
                    horizontal = true;
                }
                else if (dy != 0d)
                {
                    horizontal = false;
                }
                else if (start.TxqF() != end.TxqF())
                {
                    horizontal = false;
                }
                else if (start.oxqY() != end.oxqY())
                {
                    horizontal = true;
                }
                else
                {
                    continue;
                }

                if (horizontal)
                {
                    // A horizontal segment is registered only when both ends move vertically and
                    // neither locks vertically, so the whole segment shifts perpendicular to
                    // itself. If one end has MovesVertically and LocksVertically, the masked value
                    // differs from MovesVertically and the pair is skipped. Vertical segments use
                    // the same test with the horizontal flags.
                    if ((start.txqm() & (Uxq4.MovesVertically | Uxq4.LocksVertically)) == Uxq4.MovesVertically
                        && (end.txqm() & (Uxq4.MovesVertically | Uxq4.LocksVertically)) == Uxq4.MovesVertically)
                    {
                        L0Z3(start, end);
                    }
                }
                else if ((start.txqm() & (Uxq4.MovesHorizontally | Uxq4.LocksHorizontally)) == Uxq4.MovesHorizontally
                    && (end.txqm() & (Uxq4.MovesHorizontally | Uxq4.LocksHorizontally)) == Uxq4.MovesHorizontally)
                {
                    L0Z3(start, end);
                }
            }
        }

        /// <summary>
        /// Aligns the first and the last segment of an edge with their port ends.
        /// </summary>
        /// <param name="handles">list of handles of an edge</param>
        private void AlignPortSegments(IListEnumerable<CxqI> handles)
        {
            // Needs two handles. The handle after the source is aligned with the source, and the
            // handle before the target with the target. For an edge with no bends (two handles),
            // each end is aligned with the other.
            int count = handles.Count;
            if (count > 1)
            {
                AlignNeighbors(handles[1], handles[0]);
                AlignNeighbors(handles[count - 2], handles[count - 1]);
            }
        }

        /// <summary>
        /// Align edge handles with their neighbors in both directions along the edge
        /// </summary>
        /// <param name="handles">list of handles of an edge</param>
        private void AlignBends(IListEnumerable<CxqI> handles)
        {
            // Only inner handles (bends) are targets. The forward pass aligns each one with its
            // predecessor, and the backward pass aligns each one with its successor. With three
            // handles, both passes target index 1, once against index 0 and once against index 2.
            int listCount = handles.Count;
            if (listCount > 2)
            {
                for (int targetHandleIndex = 1; targetHandleIndex < listCount - 1; targetHandleIndex++)
                {
                    AlignNeighbors(handles[targetHandleIndex - 1], handles[targetHandleIndex]);
                }
                for (int targetHandleIndex = listCount - 2; targetHandleIndex >= 1; targetHandleIndex--)
                {
                    AlignNeighbors(handles[targetHandleIndex + 1], handles[targetHandleIndex]);
                }
            }
        }

        /// <summary>
        /// Adds segment lines that keep the target handle in line with its neighbor.
        /// </summary>
        /// <param name="reference">neighbor handle of a route segment</param>
        /// <param name="target">handle to be aligned</param>
        private void AlignNeighbors(CxqI reference, CxqI target)
        {
            // A vertical segment line is added at the reference X when the reference reports
            // oxqY() and the target moves horizontally. The last argument is the distance from the
            // target's u0Zd to that X: a reference at X = 100 and a target at X = 96 give 4. The
            // horizontal case mirrors this with TxqF() and Y.
            if (reference.oxqY() && (target.txqm() & Uxq4.MovesHorizontally) == Uxq4.MovesHorizontally)
            {
                PointD location = reference.lxqX();
                AddVerticalSegmentLine(new WV7e(target.u0Zd, eVO7.Vertical, fV7G.Center, SnapLine.SnapLineBlankVariableLineKey,
                    reference.lxqX(), target, 0.5, location.X - target.u0Zd.X));
            }
            if (reference.TxqF() && (target.txqm() & Uxq4.MovesVertically) == Uxq4.MovesVertically)
            {
                PointD location = reference.lxqX();
                AddHorizontalSegmentLine(new WV7e(target.u0Zd, eVO7.Horizontal, fV7G.Center, SnapLine.SnapLineBlankVariableLineKey,
                    reference.lxqX(), target, 0.5, location.Y - target.u0Zd.Y));
            }
        }

        /// <summary>
        /// Raises the event in which the snap lines are collected.
        /// </summary>
        protected virtual void W0yX([Fxfb] sV7j args)
        {
            // Reads the delegate field once and invokes it only when handlers are attached.
            if (snapLinesCollected != null)
            {
                snapLinesCollected(this, args);
            }
        }

        /// <summary>
        /// Lock-free add: the combined delegate is only stored if the field still holds the value
        /// it was built from; otherwise the loop retries with the value another thread wrote in the
        /// meantime.
        /// </summary>
        public void hxQA(EventHandler<sV7j> handler)
        {
            EventHandler<sV7j> current = snapLinesCollected;
            EventHandler<sV7j> previous;
            do
            {
                previous = current;
                var combined = (EventHandler<sV7j>)Delegate.Combine(previous, handler);
                current = Interlocked.CompareExchange(ref snapLinesCollected, combined, previous);
            } while ((object)current != previous);
        }

        /// <summary>
        /// Same compare-and-retry loop as hxQA, with Delegate.Remove; removing a handler that is
        /// not attached leaves the delegate unchanged.
        /// </summary>
        public void rxQT(EventHandler<sV7j> handler)
        {
            EventHandler<sV7j> current = snapLinesCollected;
            EventHandler<sV7j> previous;
            do
            {
                previous = current;
                var reduced = (EventHandler<sV7j>)Delegate.Remove(previous, handler);
                current = Interlocked.CompareExchange(ref snapLinesCollected, reduced, previous);
            } while ((object)current != previous);
        }

        /// <summary>
        /// Only nodes can be added; any other GxZi raises ArgumentException. Adding the same node
        /// twice has no extra effect because addedNodes is a set.
        /// </summary>
        public virtual void e0yD([Fxfb] GxZi item)
        {
            var host = item as INode;
            if (host != null)
            {
                addedNodes.Add(host);
            }
            else
            {
                throw new ArgumentException(item + " not supported. Only INode is supported.");
            }
        }

        /// <summary>
        /// Wx9I gates X0yt in s0yp; the other collection switches below gate F0yu (Gx9J), m0yz
        /// (gx9A) and E0ZP (hx9v).
        /// </summary>
        [DefaultValue(true)]
        public bool Wx9I { get => collectEdgeSnapLines; set => collectEdgeSnapLines = value; }

        [DefaultValue(true)]
        public bool hx9v { get => collectSameSizeEntries; set => collectSameSizeEntries = value; }

        [DefaultValue(true)]
        public bool Gx9J { get => collectNodeSnapLines; set => collectNodeSnapLines = value; }

        [DefaultValue(true)]
        public bool gx9A { get => collectPortSnapLines; set => collectPortSnapLines = value; }

        /// <summary>
        /// Jx9X, kx9s and hx9h are read per edge in AlignEdgeHandles, when aligners are created
        /// during s0yp.
        /// </summary>
        [DefaultValue(true)]
        public bool Jx9X { get => alignBends; set => alignBends = value; }

        [DefaultValue(true)]
        public bool kx9s { get => alignPortSegments; set => alignPortSegments = value; }

        [DefaultValue(true)]
        public bool hx9h { get => collectOrthogonalSegments; set => collectOrthogonalSegments = value; }

        [DefaultValue(false)]
        public bool mx9u { get => extendedSnapping; set => extendedSnapping = value; }

        [DefaultValue(true)]
        public bool UxQP { get => snapEnabled; set => snapEnabled = value; }

        [DefaultValue(0d)]
        public double hxQw { get => snapOffset; set => snapOffset = value; }

        [DefaultValue(-1d)]
        public double nxQV { get => snapLimit; set => snapLimit = value; }

        [DefaultValue(0d)]
        public double fxQ0 { get => snapMargin; set => snapMargin = value; }

        /// <summary>
        /// hxQB enables CollectOrthogonalMouseSnapResults in OnCollectSnapResults.
        /// </summary>
        [DefaultValue(false)]
        public bool hxQB { get => snapMouseOrthogonally; set => snapMouseOrthogonally = value; }

        /// <summary>
        /// VxQG, BxQ8 and zxQd decide in V0ZW whether neighbor distance lines are built at all, and
        /// in the distance-line methods which lines are added and to which set.
        /// </summary>
        [DefaultValue(false)]
        public bool VxQG { get => snapToCenterDistances; set => snapToCenterDistances = value; }

        [DefaultValue(true)]
        public bool BxQ8 { get => snapToBoundsDistances; set => snapToBoundsDistances = value; }

        [DefaultValue(true)]
        public bool zxQd { get => snapToCenterBetweenNodes; set => snapToCenterBetweenNodes = value; }

        [CanBeNull]
        public Ex9P<INode> zxQZ { get => nodeGrid; set => nodeGrid = value; }

        /// <summary>
        /// The bend grid used by CollectSegmentSnapResults for segment grid results; ContextWrapper
        /// answers null for lookups of this grid type.
        /// </summary>
        [CanBeNull]
        public Ex9P<WxLX> uxQo { get => bendGrid; set => bendGrid = value; }

        [CanBeNull]
        public Ex9P<YxZ2> UxQ9 { get => portGrid; set => portGrid = value; }

        /// <summary>
        /// Padding added to both ends of every distance line. Two nodes spanning Y 0 to 30 and Y 10
        /// to 50 give a vertical line from -40 to 90 with the default 40.
        /// </summary>
        [DefaultValue(40d)]
        public double JxQq { get => snapLineExtension; set => snapLineExtension = value; }

        /// <summary>
        /// Read in s0yp to decide whether node, segment and port lines are cropped at the borders
        /// of fixed nodes.
        /// </summary>
        [SpecialName]
        public bool sxQO()
        {
            return cropSnapLines;
        }

        [SpecialName]
        public void NxQ7(bool value)
        {
            cropSnapLines = value;
        }

        /// <summary>
        /// Keeps the first info registered for a node and ORs later flags into it: registering
        /// MovesHorizontally and then MovesVertically leaves one info carrying both. The call is
        /// ignored outside a gesture. B0ys and b0yn follow the same merge rule for bends and ports.
        /// </summary>
        public virtual void M0ym([Fxfb] CxqI info)
        {
            if (nodeInfos != null)
            {
                if (nodeInfos.TryGetValue((INode)info.SxqH, out CxqI value))
                {
                    value.Rxqs(value.txqm() | info.txqm());
                }
                else
                {
                    nodeInfos.Add((INode)info.SxqH, info);
                }
            }
        }

        public virtual void B0ys([Fxfb] CxqI info)
        {
            if (bendInfos != null)
            {
                if (bendInfos.TryGetValue((WxLX)info.SxqH, out CxqI value))
                {
                    value.Rxqs(value.txqm() | info.txqm());
                }
                else
                {
                    bendInfos.Add((WxLX)info.SxqH, info);
                }
            }
        }

        public virtual void b0yn([Fxfb] CxqI info)
        {
            if (portInfos != null)
            {
                if (portInfos.TryGetValue((YxZ2)info.SxqH, out CxqI value))
                {
                    value.Rxqs(value.txqm() | info.txqm());
                }
                else
                {
                    portInfos.Add((YxZ2)info.SxqH, info);
                }
            }
        }

        /// <summary>
        /// The key from xV7r.pV7o separates the two ends of one edge, so the source and target ends
        /// each merge their own flags.
        /// </summary>
        public virtual void w0yF([Fxfb] CxqI info, bool source)
        {
            if (edgeEndInfos != null)
            {
                object key = xV7r.pV7o((txO9)info.SxqH, source);
                if (edgeEndInfos.TryGetValue(key, out CxqI value))
                {
                    value.Rxqs(value.txqm() | info.txqm());
                }
                else
                {
                    edgeEndInfos.Add(key, info);
                }
            }
        }

        /// <summary>
        /// Creates the handle infos for the source end, the bends and the target end of the given edge.
        /// </summary>
        /// <param name="edge">The edge to create handles for.</param>
        [Fxfb]
        public virtual IListEnumerable<CxqI> v0yh([Fxfb] txO9 edge)
        {
            // The array holds the source end at index 0, the bends at 1 through n and the target
            // end last: an edge with two bends yields four handles. Registered bends use their
            // stored info and other bends get Fixed. An end without its own edge-end info falls
            // back to t0yY for that end's port.
            var edgeHandles = new CxqI[edge.Bends.Count + 2];

            int lHandleStart = 0;

            CxqI sourcePort = this.GetEdgeEndInfo(edge, true);
            if (sourcePort != null)
            {
                edgeHandles[lHandleStart] = sourcePort;
            }
            else
            {
                edgeHandles[lHandleStart] = t0yY(edge.SourcePort);
            }
            lHandleStart++;

            // add bend handles
            foreach (WxLX bend in edge.Bends)
            {
                CxqI info;

                if (this.bendInfos.TryGetValue(bend, out info))
                    edgeHandles[lHandleStart] = info;
                else
                    edgeHandles[lHandleStart] = new Gx7u(bend, Uxq4.Fixed);

                lHandleStart++;
            }

            var targetPort = GetEdgeEndInfo(edge, false);
            if (targetPort != null)
            {
                edgeHandles[edgeHandles.Length - 1] = targetPort;
            }
            else
            {
                int lastIndex = edgeHandles.Length - 1;
                edgeHandles[lastIndex] = t0yY(edge.TargetPort);
            }

            return new zxAp<CxqI>((IEnumerable<CxqI>)edgeHandles);
        }

        // find the info for the source / target end of an edge
        [CanBeNull]
        private CxqI GetEdgeEndInfo([Fxfb] txO9 edge, bool source)
        {
            // Returns null outside a gesture, and when no info was registered for that end.
            if (edgeEndInfos == null)
            {
                return null;
            }

            var key = xV7r.pV7o(edge, source);
            edgeEndInfos.TryGetValue(key, out CxqI info);
            return info;
        }

        /// <summary>
        /// Gets the effective <see cref="CxqI"/> for the given <see cref="WxLX"/>.
        /// </summary>
        /// <param name="bend">The bend for which the handle is queried.</param>
        [Fxfb]
        public virtual CxqI t0yY([Fxfb] WxLX bend)
        {
            // Outside a gesture a bend gets lock flags on both axes. During one, it gets its
            // registered info if present, and Fixed otherwise.
            if (bendInfos == null)
            {
                return new Gx7u(bend, Uxq4.LocksHorizontally | Uxq4.LocksVertically);
            }
            if (bendInfos.TryGetValue(bend, out CxqI value))
            {
                return value;
            }
            return new Gx7u(bend, Uxq4.Fixed);
        }

        /// <summary>
        /// Gets the effective <see cref="CxqI"/> for the given <see cref="INode"/>.
        /// </summary>
        /// <param name="node">The node for which the handle is queried.</param>
        [Fxfb]
        public virtual CxqI t0yY([Fxfb] INode node)
        {
            // Precedence: no gesture gives locks on both axes, then the registered info, then
            // Fixed for fixed nodes that were not added, and locks on both axes for everything
            // else. Before CollectFixedNodes runs, fixedNodes is empty, so no node is reported
            // Fixed yet.
            if (nodeInfos == null)
            {
                return new wxq5(node, Uxq4.LocksHorizontally | Uxq4.LocksVertically);
            }
            if (nodeInfos.TryGetValue(node, out CxqI value))
            {
                return value;
            }
            if (fixedNodes.Contains(node) && !addedNodes.Contains(node))
            {
                return new wxq5(node, Uxq4.Fixed);
            }
            return new wxq5(node, Uxq4.LocksHorizontally | Uxq4.LocksVertically);
        }

        /// <summary>
        /// Gets the effective <see cref="CxqI"/> for the given <see cref="YxZ2"/>.
        /// </summary>
        /// <param name="port">The port for which the handle is queried.</param>
        [Fxfb]
        public virtual CxqI t0yY([Fxfb] YxZ2 port)
        {
            // Precedence: the port's own info, then Fixed for ports not owned by a node, then a
            // copy of the owner's registered flags, then locks for added owners and Fixed for
            // fixed owners. The remaining case moves on both axes: for example, the port of an
            // ancestor that CollectFixedNodes excluded because one of its children moves.
            if (portInfos == null)
            {
                return new SxO4(port, Uxq4.LocksHorizontally | Uxq4.LocksVertically);
            }
            if (portInfos.Count > 0 && portInfos.TryGetValue(port, out CxqI value3))
            {
                return value3;
            }
            if (!(port.Owner is INode))
            {
                return new SxO4(port, Uxq4.Fixed);
            }
            INode owner = (INode)port.Owner;
            if (nodeInfos.TryGetValue(owner, out CxqI value))
            {
                return new SxO4(port, value.txqm());
            }
            if (addedNodes.Contains(owner))
            {
                return new SxO4(port, Uxq4.LocksHorizontally | Uxq4.LocksVertically);
            }
            if (fixedNodes.Contains(owner))
            {
                return new SxO4(port, Uxq4.Fixed);
            }
            return new SxO4(port, Uxq4.MovesHorizontally | Uxq4.MovesVertically);
        }

        /// <summary>
        /// Unlike the node and port collectors, this walks every edge in the graph, not only those
        /// near the viewport, and lets each edge's qxDu provider add lines to args.
        /// </summary>
        protected virtual void X0yt([Fxfb] sV7j args)
        {
            if (graph != null)
            {
                foreach (txO9 edge in graph.VSok)
                {
                    qxDu provider = PxaH.TxaJ<qxDu>(edge);
                    if (provider != null)
                    {
                        provider.F04K(this, args, edge);
                    }
                }
            }
        }

        /// <summary>
        /// Only fixed nodes whose layout passes the viewport test and that offer a qxDu provider
        /// contribute lines.
        /// </summary>
        protected virtual void F0yu([Fxfb] sV7j args)
        {
            foreach (INode item in fixedNodes)
            {
                if (!IsInViewport(item))
                {
                    continue;
                }
                var provider = PxaH.TxaJ<qxDu>(item);
                if (provider == null)
                {
                    continue;
                }
                provider.F04K(this, args, item);
            }
        }

        /// <summary>
        /// The fixed nodes are all graph nodes minus the excluded ones. Excluded are moved nodes
        /// (nonzero flags), the candidates, and, when the grouping check holds, every ancestor of a
        /// moved node or candidate. excluded.Add returns false for an ancestor seen before, which
        /// ends that upward walk: with A containing B containing C, moving C excludes B and A, and
        /// a later walk starting below B stops at B. Results are appended to result without
        /// clearing it.
        /// </summary>
        private void CollectFixedNodes(IEnumerable<INode> candidates, ICollection<INode> result)
        {
            if (graph == null)
            {
                return;
            }
            var currentGraph = graph;
            var excluded = new HashSet<INode>();

            // Ancestors are only excluded when zxzq.yxzO(currentGraph).CxzK() holds, and the walk
            // starts only for nodes that pass currentGraph.BSo8.
            if (zxzq.yxzO(currentGraph).CxzK())
            {
                // the ancestors of moved nodes are not fixed
                foreach (var pair in nodeInfos)
                {
                    if (pair.Value.txqm() == 0)
                    {
                        continue;
                    }
                    var node = (INode)pair.Value.SxqH;
                    if (!currentGraph.BSo8(node))
                    {
                        continue;
                    }
                    INode parent = currentGraph.X0jD(node);
                    while (parent != null && excluded.Add(parent))
                    {
                        parent = currentGraph.X0jD(parent);
                    }
                }
                // neither are the ancestors of added nodes
                foreach (var node in candidates)
                {
                    if (!currentGraph.BSo8(node))
                    {
                        continue;
                    }
                    INode parent = currentGraph.X0jD(node);
                    while (parent != null && excluded.Add(parent))
                    {
                        parent = currentGraph.X0jD(parent);
                    }
                }
            }

            foreach (var pair in nodeInfos)
            {
                if (pair.Value.txqm() != 0)
                {
                    excluded.Add((INode)pair.Value.SxqH);
                }
            }

            excluded.UnionWith(candidates);

            foreach (INode node in currentGraph.bS6c)
            {
                if (!excluded.Contains(node))
                {
                    result.Add(node);
                }
            }
        }

        /// <summary>
        /// Two passes, and a port is handled in at most one of them. The first covers ports of
        /// fixed nodes that have no info of their own. The second covers registered ports whose
        /// flags are zero, whatever their owner. Neither pass checks the viewport.
        /// </summary>
        protected virtual void m0yz([Fxfb] sV7j args)
        {
            foreach (var node in fixedNodes)
            {
                foreach (YxZ2 port in node.S0yk)
                {
                    if (portInfos.ContainsKey(port))
                    {
                        continue;
                    }

                    var provider = PxaH.TxaJ<qxDu>(port);
                    if (provider != null)
                    {
                        provider.F04K(this, args, port);
                    }
                }
            }

            foreach (var infoPair in portInfos)
            {
                if (infoPair.Value.txqm() != 0)
                {
                    continue;
                }
                YxZ2 port = infoPair.Key;
                var provider = PxaH.TxaJ<qxDu>(port);
                if (provider != null)
                {
                    provider.F04K(this, args, port);
                }
            }
        }

        /// <summary>
        /// Runs the neighbor sweep once along X and once along Y over the fixed nodes in the
        /// viewport. The callbacks turn each visible neighbor pair into distance lines.
        /// </summary>
        protected virtual void V0ZW()
        {
            if (VxQG || zxQd || BxQ8)
            {
                RectD bounds = canvas.Viewport;
                NeighborCallback callback = AddVerticalDistanceLines;
                FindNeighbors(fixedNodes, bounds, true, callback);
                NeighborCallback callback2 = AddHorizontalDistanceLines;
                FindNeighbors(fixedNodes, bounds, false, callback2);
            }
        }

        private bool IsInViewport(INode node)
        {
            return new RectD(node.Layout).Pxrv(canvas.Viewport);
        }

        internal bool vx9f(PointD start, PointD end)
        {
            RectD viewport = canvas.Viewport;
            return viewport.ixrJ(start, end);
        }

        /// <summary>
        /// Sweep over the node extents. With alongX, each node yields a start event at its left X
        /// and an end event at its right X, both carrying its Y range. The sweep line holds entries
        /// keyed by coordinate, from which each start event reads the neighbors visible across its
        /// range. Nodes whose layout fails the viewport test are left out.
        /// </summary>
        private static void FindNeighbors(ICollection<INode> nodes, RectD viewport, bool alongX, NeighborCallback callback)
        {
            List<SweepEvent> events = new List<SweepEvent>();
            foreach (INode item in nodes)
            {
                var layout = item.Layout;
                if (!viewport.Pxrv(new RectD(layout)))
                {
                    continue;
                }
                double low, high, rangeStart, rangeEnd;
                if (alongX)
                {
                    low = layout.X;
                    high = low + layout.Width;
                    rangeStart = layout.Y;
                    rangeEnd = rangeStart + layout.Height;
                }
                else
                {
                    low = layout.Y;
                    high = low + layout.Height;
                    rangeStart = layout.X;
                    rangeEnd = rangeStart + layout.Width;
                }
                events.Add(new SweepEvent(low, item, true, rangeStart, rangeEnd));
                events.Add(new SweepEvent(high, item, false, rangeStart, rangeEnd));
            }

            // SweepEvent.CompareTo orders by coordinate and puts end events before start events at
            // the same coordinate, so a node ending at X = 100 is already on the sweep line when a
            // node starting at X = 100 looks for neighbors.
            events.Sort();
            var sweepLine = new XV6j<SweepEntry>();
            // The two sentinel entries with null node bound the sweep line, so the lookups and
            // MV61() steps below always find a cell.
            sweepLine.DV68(new SweepEntry(double.MinValue, null));
            sweepLine.DV68(new SweepEntry(double.MaxValue, null));
            foreach (SweepEvent sweepEvent in events)
            {
                var startEntry = new SweepEntry(sweepEvent.Start, sweepEvent.Node);
                XV6j<SweepEntry>.oV6J startCell = sweepLine.yV6q(startEntry);
                XV6j<SweepEntry>.oV6J cell = startCell;
                if (sweepEvent.IsStart)
                {
                    // report all nodes that are visible from this node
                    while (cell != null)
                    {
                        if (!(cell.c().Coordinate < sweepEvent.End))
                        {
                            break;
                        }
                        SweepEntry entry = cell.c();
                        if (entry.Node != null)
                        {
                            var from = Math.Max(sweepEvent.Start, entry.Coordinate);
                            var to = Math.Min(sweepEvent.End, cell.MV61().c().Coordinate);
                            callback(sweepEvent.Node, entry.Node, alongX, from, to);
                        }
                        cell = cell.MV61();
                    }
                }
                else
                {
                    // the node now covers its range on the sweep line
                    XV6j<SweepEntry>.oV6J endCell = sweepLine.yV6q(new SweepEntry(sweepEvent.End, sweepEvent.Node));
                    INode coveredNode = endCell.c().Node;
                    // After a node ends, a start entry and an end entry are inserted; the end
                    // entry carries the node that covered End before, so that part of the line is
                    // restored past the range. When both lookups landed on the same cell, the end
                    // entry has to go after the new start entry. The cells between the two new
                    // ones are then passed to VV6f.
                    XV6j<SweepEntry>.oV6J insertedStart = sweepLine.oV6d(startCell, startEntry);
                    if (startCell == endCell)
                    {
                        endCell = insertedStart;
                    }
                    XV6j<SweepEntry>.oV6J insertedEnd = sweepLine.oV6d(endCell, new SweepEntry(sweepEvent.End, coveredNode));
                    if (insertedStart.MV61() != insertedEnd)
                    {
                        sweepLine.VV6f(insertedStart.MV61(), insertedEnd.FV6k());
                    }
                }
            }
        }

        /// <summary>
        /// Records the width and the height of each fixed node in the viewport, using the rectangle
        /// that mxor.cxoI derives from the node layout.
        /// </summary>
        protected virtual void E0ZP()
        {
            foreach (INode node in fixedNodes)
            {
                if (!IsInViewport(node))
                {
                    continue;
                }
                RectD bounds = mxor.cxoI(node.Layout);
                z0Zc(bounds);
                M0ZE(bounds);
            }
        }

        public virtual void M0ZE(RectD bounds)
        {
            AddSizeEntry(bounds, bounds.Height, heightEntries);
        }

        public virtual void z0Zc(RectD bounds)
        {
            AddSizeEntry(bounds, bounds.Width, widthEntries);
        }

        /// <summary>
        /// The caller's order is (size, maximum, minimum), while FindClosestSizeEntry takes (size,
        /// minimum, maximum); j0Zx swaps the same way.
        /// </summary>
        [Fxfb]
        public virtual IListEnumerable<RectD> s0Zw(double size, double maximum, double minimum)
        {
            return FindClosestSizeEntry(widthEntries, size, minimum, maximum);
        }

        [Fxfb]
        public virtual IListEnumerable<RectD> j0Zx(double size, double maximum, double minimum)
        {
            return FindClosestSizeEntry(heightEntries, size, minimum, maximum);
        }

        /// <summary>
        /// Chooses between the cell yV6q returns for size and the cell after it (or the first cell
        /// when the lookup returns null). With entries 30 and 50 and size 42, below is 30 at
        /// distance 12 and above is 50 at distance 8, so the rectangles of size 50 are returned.
        /// Equal distances pick below. When neither candidate is within minimum and maximum,
        /// qxAJ&lt;RectD&gt;.OxA1 is returned.
        /// </summary>
        private IListEnumerable<RectD> FindClosestSizeEntry(XV6j<SizeEntry> entries, double size, double minimum, double maximum)
        {
            XV6j<SizeEntry>.oV6J below = entries.yV6q(new SizeEntry(size));
            XV6j<SizeEntry>.oV6J above = below != null ? below.MV61() : entries.fV64();

            double distanceBelow;
            // A candidate outside the bounds gets infinite distance and is dropped, so it can
            // never win the comparison.
            if (below != null && below.c().Size >= minimum)
            {
                distanceBelow = size - below.c().Size;
            }
            else
            {
                distanceBelow = double.PositiveInfinity;
                below = null;
            }

            double distanceAbove;
            if (above != null && above.c().Size <= maximum)
            {
                distanceAbove = above.c().Size - size;
            }
            else
            {
                distanceAbove = double.PositiveInfinity;
                above = null;
            }

            SizeEntry closest;
            if (distanceAbove < distanceBelow)
            {
                closest = above != null ? above.c() : null;
            }
            else
            {
                closest = below != null ? below.c() : null;
            }
            if (closest == null)
            {
                return qxAJ<RectD>.OxA1;
            }
            return closest.Rectangles;
        }

        /// <summary>
        /// Reuses an entry with exactly the same size, so rectangles of equal size share one entry.
        /// Otherwise a new entry goes after the cell found by yV6q, or in front when the lookup
        /// returns null and the first entry has a different size. An empty set simply receives it.
        /// </summary>
        private void AddSizeEntry(RectD bounds, double size, XV6j<SizeEntry> entries)
        {
            SizeEntry entry = new SizeEntry(size);
            XV6j<SizeEntry>.oV6J cell = entries.yV6q(entry);
            if (cell != null)
            {
                if (cell.MV61() != null && cell.MV61().c().Size == size)
                {
                    entry = cell.MV61().c();
                }
                else
                {
                    entries.oV6d(cell, entry);
                }
            }
            else if (entries.d() != 0)
            {
                SizeEntry first = entries.fV64().c();
                if (first.Size != size)
                {
                    entries.XV6L(entries.fV64(), entry);
                }
                else
                {
                    entry = first;
                }
            }
            else
            {
                entries.DV68(entry);
            }
            entry.RectangleList.Add(bounds);
        }

        /// <summary>
        /// Builds border events for the fixed nodes in the viewport and an opening and a closing
        /// event for each node, segment and port line, then sweeps X and Y separately. The set
        /// removes lines that appear in several lists: a center-between-bounds line added to both
        /// segment and node lines is cropped once. With no lines at all, nothing is built.
        /// </summary>
        private void CropSnapLines(ICollection<OrthogonalSnapLine> nodeLines, ICollection<OrthogonalSnapLine> segmentLines, ICollection<OrthogonalSnapLine> portLines)
        {
            if (nodeLines.Count == 0 && segmentLines.Count == 0 && portLines.Count == 0)
            {
                return;
            }
            var xEvents = new List<SweepEvent>();
            var yEvents = new List<SweepEvent>();
            foreach (INode node in fixedNodes)
            {
                var layout = node.Layout;
                if (!IsInViewport(node))
                {
                    continue;
                }
                // xEvents take the left and right borders with the node's Y range, which crop
                // horizontal lines; yEvents take the top and bottom borders, which crop vertical
                // lines.
                xEvents.Add(new NodeBorderEvent(layout.X, layout.Y, layout.Y + layout.Height, true));
                xEvents.Add(new NodeBorderEvent(layout.X + layout.Width, layout.Y, layout.Y + layout.Height, false));
                yEvents.Add(new NodeBorderEvent(layout.Y, layout.X, layout.X + layout.Width, true));
                yEvents.Add(new NodeBorderEvent(layout.Y + layout.Height, layout.X, layout.X + layout.Width, false));
            }
            var lines = new HashSet<OrthogonalSnapLine>();
            lines.UnionWith(nodeLines);
            lines.UnionWith(segmentLines);
            lines.UnionWith(portLines);
            AddSnapLineEvents(xEvents, yEvents, lines);
            CropSnapLinesAlongAxis(xEvents);
            CropSnapLinesAlongAxis(yEvents);
        }

        /// <summary>
        /// Active lines are ordered by LinePosition. Each border event only visits lines whose
        /// position lies within the border's range. Take a horizontal line at Y = 50 anchored at X
        /// = 200 and spanning 0 to 400. A node spanning X 80 to 120 and Y 30 to 70 closes at 120,
        /// which is below 200, so From moves to X = 120. A node opening at X = 300, above 200, sets
        /// To to 300 and deactivates the line.
        /// </summary>
        private void CropSnapLinesAlongAxis(List<SweepEvent> events)
        {
            events.Sort();
            var activeLines = new XV6j<SnapLineEvent>(new SnapLineEventComparer());
            foreach (SweepEvent sweepEvent in events)
            {
                if (sweepEvent is NodeBorderEvent)
                {
                    var border = (NodeBorderEvent)sweepEvent;
                    var lower = new SnapLineEvent(null, 0d, border.RangeStart, 0d, null);
                    var upper = new SnapLineEvent(null, 0d, border.RangeEnd, 0d, null);
                    if (activeLines.d() != 0)
                    {
                        XV6j<SnapLineEvent>.oV6J last = activeLines.d(upper);
                        XV6j<SnapLineEvent>.oV6J cell = activeLines.yV6q(lower);
                        cell = cell != null ? cell.MV61() : activeLines.fV64();
                        while (cell != last)
                        {
                            SnapLineEvent lineEvent = cell.c();
                            // The next cell is taken before the current line may be removed, so
                            // removal does not break the walk.
                            cell = cell.MV61();
                            if (border.IsOpening)
                            {
                                if (border.Coordinate > lineEvent.Anchor)
                                {
                                    OrthogonalSnapLine line = lineEvent.Line;
                                    line.To = line.Orientation == eVO7.Vertical ? new PointD(line.To.X, border.Coordinate) : new PointD(border.Coordinate, line.To.Y);
                                    activeLines.NV6l(lineEvent.Cell);
                                    lineEvent.Cell = null;
                                }
                            }
                            else if (border.Coordinate < lineEvent.Anchor)
                            {
                                OrthogonalSnapLine line = lineEvent.Line;
                                line.From = line.Orientation == eVO7.Vertical ? new PointD(line.From.X, border.Coordinate) : new PointD(border.Coordinate, line.From.Y);
                            }
                        }
                    }
                }
                else
                {
                    var lineEvent = (SnapLineEvent)sweepEvent;
                    // An opening event (Opening is null) activates its line and keeps its cell. A
                    // closing event removes the cell of its opening, unless cropping already
                    // removed it and set Cell to null.
                    if (lineEvent.Opening == null)
                    {
                        lineEvent.Cell = activeLines.DV68(lineEvent);
                    }
                    else if (lineEvent.Opening.Cell != null)
                    {
                        activeLines.NV6l(lineEvent.Opening.Cell);
                        lineEvent.Opening.Cell = null;
                    }
                }
            }
        }

        /// <summary>
        /// Each line gets an opening event at zVOQ() and a closing event at CVOC(); the closing
        /// event points back to its opening. A vertical line goes to yEvents with its X as position
        /// and its Y as anchor, and a horizontal one goes to xEvents the other way round.
        /// </summary>
        private void AddSnapLineEvents(ICollection<SweepEvent> xEvents, ICollection<SweepEvent> yEvents, HashSet<OrthogonalSnapLine> lines)
        {
            foreach (OrthogonalSnapLine line in lines)
            {
                PointD position = line.rVCg();
                if (line.Orientation != eVO7.Horizontal)
                {
                    var opening = new SnapLineEvent(line, line.zVOQ(), position.X, position.Y, null);
                    yEvents.Add(opening);
                    yEvents.Add(new SnapLineEvent(line, line.CVOC(), position.X, position.Y, opening));
                }
                else
                {
                    var opening = new SnapLineEvent(line, line.zVOQ(), position.Y, position.X, null);
                    xEvents.Add(opening);
                    xEvents.Add(new SnapLineEvent(line, line.CVOC(), position.Y, position.X, opening));
                }
            }
        }

        [Fxfb]
        public IEnumerable<OrthogonalSnapLine> mxQI
        {
            get { return nodeSnapLines.Lines; }
        }

        [Fxfb]
        public IEnumerable<OrthogonalSnapLine> dxQ6
        {
            get { return segmentSnapLines.Lines; }
        }

        [Fxfb]
        public IEnumerable<OrthogonalSnapLine> wxQ2
        {
            get { return portSnapLines.Lines; }
        }

        [Fxfb]
        public IEnumerable<OrthogonalSnapLine> xxQJ
        {
            get { return additionalSnapLines.Lines; }
        }

        /// <summary>
        /// Number of registered nodes; 0 outside a gesture, which lets s0yp skip the distance
        /// lines.
        /// </summary>
        [SpecialName]
        internal int vxQ1()
        {
            if (nodeInfos == null)
            {
                return 0;
            }
            return nodeInfos.Count;
        }

        /// <summary>
        /// Queries one line set by orientation, type and bounds through its bucket index; see
        /// SnapLineCollection.GetLines.
        /// </summary>
        [Fxfb]
        public IEnumerable<OrthogonalSnapLine> Vx9o(eVO7 orientation, fV7G type, RectD bounds)
        {
            return nodeSnapLines.GetLines(orientation, type, bounds);
        }

        [Fxfb]
        public IEnumerable<OrthogonalSnapLine> tx95(eVO7 orientation, fV7G type, RectD bounds)
        {
            return segmentSnapLines.GetLines(orientation, type, bounds);
        }

        [Fxfb]
        public IEnumerable<OrthogonalSnapLine> Kx94(eVO7 orientation, fV7G type, RectD bounds)
        {
            return portSnapLines.GetLines(orientation, type, bounds);
        }

        [Fxfb]
        public IEnumerable<OrthogonalSnapLine> tx99(eVO7 orientation, fV7G type, RectD bounds)
        {
            return additionalSnapLines.GetLines(orientation, type, bounds);
        }

        /// <summary>
        /// Invalid segments (diagonal, or coinciding ends with matching TxqF() and oxqY()) are
        /// dropped, and the call does nothing outside a gesture.
        /// </summary>
        public virtual void L0Z3([Fxfb] CxqI start, [Fxfb] CxqI end)
        {
            if (orthogonalSegments != null)
            {
                var segment = new OrthogonalSegment(start, end);
                if (segment.IsValid)
                {
                    orthogonalSegments.Add(segment);
                }
            }
        }

        /// <summary>
        /// Wraps the base context so lookups for Tx9x return this instance and grid lookups return
        /// null; see ContextWrapper.
        /// </summary>
        public override ex9E L0ZV(ex9E context)
        {
            return new ContextWrapper(this, base.L0ZV(context));
        }

        /// <summary>
        /// Called for a pair that FindNeighbors found along X, with their overlap in Y; overlaps
        /// shorter than 10 produce no lines. Take first X 0 to 40 and second X 100 to 160, both Y 0
        /// to 30. The gap is 60 and the center line sits at X 70. Equal-distance lines sit at 160 +
        /// 60 = 220 and 0 - 60 = -60, all at y = 15 and spanning -40 to 70. With VxQG, the centers
        /// 20 and 130 add lines at 240, -90 and 75.
        /// </summary>
        private void AddVerticalDistanceLines(INode first, INode second, bool alongX, double from, double to)
        {
            if (to - from < 10d)
            {
                return;
            }
            var firstLayout = first.Layout;
            double firstLeft = firstLayout.X;
            double firstRight = firstLeft + firstLayout.Width;
            double firstCenter = (firstLeft + firstRight) * 0.5;
            var secondLayout = second.Layout;
            double secondLeft = secondLayout.X;
            double secondRight = secondLeft + secondLayout.Width;

            from = Math.Min(firstLayout.Y, secondLayout.Y);
            to = Math.Max(firstLayout.Y + firstLayout.Height, secondLayout.Y + secondLayout.Height);
            from -= JxQq;
            to += JxQq;

            double overlapStart = Math.Max(firstLayout.Y, secondLayout.Y);
            double overlapEnd = Math.Min(firstLayout.Y + firstLayout.Height, secondLayout.Y + secondLayout.Height);

            object firstTag = xV7r.pV7o(first, alongX);
            object secondTag = xV7r.pV7o(second, alongX);

            // The pair tag is always built with the node of smaller Y first (smaller X on a tie),
            // so the same pair produces the same tag whichever node the sweep reports first.
            double ordering = first.Layout.Y - second.Layout.Y;
            if (ordering == 0d)
            {
                ordering = first.Layout.X - second.Layout.X;
            }

            object pairTag;
            if (ordering < 0d)
            {
                pairTag = xV7r.nV75(first, second, alongX);
            }
            else
            {
                pairTag = xV7r.nV75(second, first, alongX);
            }

            double y = (overlapStart + overlapEnd) * 0.5;
            // Only separated nodes get lines; when the X ranges overlap or touch, neither branch
            // applies. The second branch is the same construction with the roles of the nodes
            // swapped.
            if (firstRight < secondLeft)
            {
                var centerLine = new LS82(first, second, eVO7.Vertical, fV7G.Center, SnapLine.SnapLineCenterBetweenBoundsKey,
                    new PointD((firstRight + secondLeft) * 0.5, y), from, to, pairTag, 1d);
                if (zxQd)
                {
                    // The same center line object can go into both segment and node lines;
                    // CropSnapLines puts it into a set, so it is cropped once.
                    segmentSnapLines.Add(centerLine);
                }
                if (BxQ8)
                {
                    nodeSnapLines.Add(centerLine);
                    nodeSnapLines.Add(new LS82(first, second, eVO7.Vertical, fV7G.Left, SnapLine.SnapLineEqualDistanceBetweenBoundsKey, new PointD(secondRight + (secondLeft - firstRight), y), from, to, secondTag, 0.5));
                    nodeSnapLines.Add(new LS82(first, second, eVO7.Vertical, fV7G.Right, SnapLine.SnapLineEqualDistanceBetweenBoundsKey, new PointD(firstLeft - (secondLeft - firstRight), y), from, to, firstTag, 0.5));
                }
                if (VxQG)
                {
                    double secondCenter = (secondLeft + secondRight) * 0.5;
                    nodeSnapLines.Add(new LS82(first, second, eVO7.Vertical, fV7G.Center, SnapLine.SnapLineEqualDistanceBetweenCentersKey, new PointD(secondCenter + secondCenter - firstCenter, y), from, to, secondTag, 0.1));
                    nodeSnapLines.Add(new LS82(first, second, eVO7.Vertical, fV7G.Center, SnapLine.SnapLineEqualDistanceBetweenCentersKey, new PointD(firstCenter - (secondCenter - firstCenter), y), from, to, firstTag, 0.1));
                    nodeSnapLines.Add(new LS82(first, second, eVO7.Vertical, fV7G.Center, SnapLine.SnapLineCenterBetweenCentersKey, new PointD((firstCenter + secondCenter) * 0.5, y), from, to, pairTag, 0.25));
                }
            }
            else if (secondRight < firstLeft)
            {
                var centerLine = new LS82(second, first, eVO7.Vertical, fV7G.Center, SnapLine.SnapLineCenterBetweenBoundsKey,
                    new PointD((secondRight + firstLeft) * 0.5, y), from, to, pairTag, 1d);
                if (zxQd)
                {
                    segmentSnapLines.Add(centerLine);
                }
                if (BxQ8)
                {
                    nodeSnapLines.Add(centerLine);
                    nodeSnapLines.Add(new LS82(second, first, eVO7.Vertical, fV7G.Left, SnapLine.SnapLineEqualDistanceBetweenBoundsKey, new PointD(firstRight + (firstLeft - secondRight), y), from, to, firstTag, 0.5));
                    nodeSnapLines.Add(new LS82(second, first, eVO7.Vertical, fV7G.Right, SnapLine.SnapLineEqualDistanceBetweenBoundsKey, new PointD(secondLeft - (firstLeft - secondRight), y), from, to, secondTag, 0.5));
                }
                if (VxQG)
                {
                    double secondCenter = (secondLeft + secondRight) * 0.5;
                    nodeSnapLines.Add(new LS82(second, first, eVO7.Vertical, fV7G.Center, SnapLine.SnapLineEqualDistanceBetweenCentersKey, new PointD(firstCenter + firstCenter - secondCenter, y), from, to, firstTag, 0.1));
                    nodeSnapLines.Add(new LS82(second, first, eVO7.Vertical, fV7G.Center, SnapLine.SnapLineEqualDistanceBetweenCentersKey, new PointD(secondCenter - (firstCenter - secondCenter), y), from, to, secondTag, 0.1));
                    nodeSnapLines.Add(new LS82(second, first, eVO7.Vertical, fV7G.Center, SnapLine.SnapLineCenterBetweenCentersKey, new PointD((firstCenter + secondCenter) * 0.5, y), from, to, pairTag, 0.25));
                }
            }
        }

        /// <summary>
        /// Mirror of AddVerticalDistanceLines for a pair found along Y: it uses top and bottom
        /// instead of left and right, and horizontal lines at the midpoint of the X overlap.
        /// Padding and minimum overlap are the same.
        /// </summary>
        private void AddHorizontalDistanceLines(INode first, INode second, bool alongX, double from, double to)
        {
            if (to - from < 10d)
            {
                return;
            }
            var firstLayout = first.Layout;
            double firstTop = firstLayout.Y;
            double firstBottom = firstTop + firstLayout.Height;
            double firstCenter = (firstTop + firstBottom) * 0.5;
            var secondLayout = second.Layout;
            double secondTop = secondLayout.Y;
            double secondBottom = secondTop + secondLayout.Height;

            from = Math.Min(firstLayout.X, secondLayout.X);
            to = Math.Max(firstLayout.X + firstLayout.Width, secondLayout.X + secondLayout.Width);
            from -= JxQq;
            to += JxQq;

            double overlapStart = Math.Max(firstLayout.X, secondLayout.X);
            double overlapEnd = Math.Min(firstLayout.X + firstLayout.Width, secondLayout.X + secondLayout.Width);

            object firstTag = xV7r.pV7o(first, alongX);
            object secondTag = xV7r.pV7o(second, alongX);

            double ordering = first.Layout.X - second.Layout.X;
            if (ordering == 0d)
            {
                ordering = first.Layout.Y - second.Layout.Y;
            }

            object pairTag;
            if (ordering < 0d)
            {
                pairTag = xV7r.nV75(first, second, alongX);
            }
            else
            {
                pairTag = xV7r.nV75(second, first, alongX);
            }

            double x = (overlapStart + overlapEnd) * 0.5;
            if (firstBottom < secondTop)
            {
                var centerLine = new LS82(first, second, eVO7.Horizontal, fV7G.Center, SnapLine.SnapLineCenterBetweenBoundsKey,
                    new PointD(x, (firstBottom + secondTop) * 0.5), from, to, pairTag, 1d);
                if (zxQd)
                {
                    segmentSnapLines.Add(centerLine);
                }
                if (BxQ8)
                {
                    nodeSnapLines.Add(centerLine);
                    nodeSnapLines.Add(new LS82(first, second, eVO7.Horizontal, fV7G.Top, SnapLine.SnapLineEqualDistanceBetweenBoundsKey, new PointD(x, secondBottom + (secondTop - firstBottom)), from, to, secondTag, 0.5));
                    nodeSnapLines.Add(new LS82(first, second, eVO7.Horizontal, fV7G.Bottom, SnapLine.SnapLineEqualDistanceBetweenBoundsKey, new PointD(x, firstTop - (secondTop - firstBottom)), from, to, firstTag, 0.5));
                }
                if (VxQG)
                {
                    double secondCenter = (secondTop + secondBottom) * 0.5;
                    nodeSnapLines.Add(new LS82(first, second, eVO7.Horizontal, fV7G.Center, SnapLine.SnapLineEqualDistanceBetweenCentersKey, new PointD(x, secondCenter + secondCenter - firstCenter), from, to, secondTag, 0.1));
                    nodeSnapLines.Add(new LS82(first, second, eVO7.Horizontal, fV7G.Center, SnapLine.SnapLineEqualDistanceBetweenCentersKey, new PointD(x, firstCenter - (secondCenter - firstCenter)), from, to, firstTag, 0.1));
                    nodeSnapLines.Add(new LS82(first, second, eVO7.Horizontal, fV7G.Center, SnapLine.SnapLineCenterBetweenCentersKey, new PointD(x, (firstCenter + secondCenter) * 0.5), from, to, pairTag, 0.25));
                }
            }
            else if (secondBottom < firstTop)
            {
                var centerLine = new LS82(second, first, eVO7.Horizontal, fV7G.Center, SnapLine.SnapLineCenterBetweenBoundsKey,
                    new PointD(x, (secondBottom + firstTop) * 0.5), from, to, pairTag, 1d);
                if (zxQd)
                {
                    segmentSnapLines.Add(centerLine);
                }
                if (BxQ8)
                {
                    nodeSnapLines.Add(centerLine);
                    nodeSnapLines.Add(new LS82(second, first, eVO7.Horizontal, fV7G.Top, SnapLine.SnapLineEqualDistanceBetweenBoundsKey, new PointD(x, firstBottom + (firstTop - secondBottom)), from, to, firstTag, 0.5));
                    nodeSnapLines.Add(new LS82(second, first, eVO7.Horizontal, fV7G.Bottom, SnapLine.SnapLineEqualDistanceBetweenBoundsKey, new PointD(x, secondTop - (firstTop - secondBottom)), from, to, secondTag, 0.5));
                }
                if (VxQG)
                {
                    double secondCenter = (secondTop + secondBottom) * 0.5;
                    nodeSnapLines.Add(new LS82(second, first, eVO7.Horizontal, fV7G.Center, SnapLine.SnapLineEqualDistanceBetweenCentersKey, new PointD(x, firstCenter + firstCenter - secondCenter), from, to, firstTag, 0.1));
                    nodeSnapLines.Add(new LS82(second, first, eVO7.Horizontal, fV7G.Center, SnapLine.SnapLineEqualDistanceBetweenCentersKey, new PointD(x, secondCenter - (firstCenter - secondCenter)), from, to, secondTag, 0.1));
                    nodeSnapLines.Add(new LS82(second, first, eVO7.Horizontal, fV7G.Center, SnapLine.SnapLineCenterBetweenCentersKey, new PointD(x, (firstCenter + secondCenter) * 0.5), from, to, pairTag, 0.25));
                }
            }
        }

        /// <summary>
        /// Binds an edge, its handle list from s0yp and its BxmE. Align is used once during s0yp,
        /// and CollectSnapResults runs on every result collection.
        /// </summary>
        private sealed class EdgeHandleAligner
        {
            private readonly IListEnumerable<CxqI> handles;
            private readonly BxmE aligner;
            private readonly txO9 edge;

            public EdgeHandleAligner(IListEnumerable<CxqI> handles, BxmE aligner, txO9 edge)
            {
                this.handles = handles;
                this.aligner = aligner;
                this.edge = edge;
            }

            public void Align(Tx9x owner)
            {
                owner.AlignEdgeHandles(handles, edge);
            }

            public void CollectSnapResults(Tx9x owner, QxOc args)
            {
                aligner.J0yU(owner, args, handles, edge);
            }
        }

        /// <summary>
        /// Sweep line entry: the node that covers the line from Coordinate up to the next entry.
        /// Entries compare by coordinate only, and the sentinels carry a null node.
        /// </summary>
        private sealed class SweepEntry : IComparable<SweepEntry>
        {
            public readonly double Coordinate;

            public readonly INode Node;

            public SweepEntry(double coordinate, INode node)
            {
                Coordinate = coordinate;
                Node = node;
            }

            public int CompareTo(SweepEntry other)
            {
                return Coordinate.CompareTo(other.Coordinate);
            }

            public override string ToString()
            {
                return "SweepEntry{coordinate=" + Coordinate + ", node=" + Node + "}";
            }
        }

        /// <summary>
        /// Node extent event for FindNeighbors. Coordinate is the sweep position, and Start and End
        /// are the node's range on the other axis.
        /// </summary>
        private class SweepEvent : IComparable<SweepEvent>
        {
            public readonly double Coordinate;

            public readonly INode Node;

            public readonly bool IsStart;

            public readonly double Start;

            public readonly double End;

            public SweepEvent(double coordinate, INode node, bool isStart, double start, double end)
                : this(coordinate)
            {
                Node = node;
                IsStart = isStart;
                Start = start;
                End = end;
            }

            protected SweepEvent(double coordinate)
            {
                Coordinate = coordinate;
            }

            /// <summary>
            /// At equal coordinates, end events sort before start events and equal kinds compare 0.
            /// Border and line events leave IsStart false, so among themselves only the coordinate
            /// decides.
            /// </summary>
            public int CompareTo(SweepEvent other)
            {
                int num = Coordinate.CompareTo(other.Coordinate);
                if (num == 0)
                {
                    if (IsStart == other.IsStart)
                    {
                        return 0;
                    }
                    if (!IsStart)
                    {
                        return -1;
                    }

                    return 1;
                }

                return num;
            }
        }

        /// <summary>
        /// One node border for CropSnapLines. IsOpening marks the lower border (left or top), and
        /// RangeStart to RangeEnd is the node's extent on the other axis.
        /// </summary>
        private sealed class NodeBorderEvent : SweepEvent
        {
            internal readonly double RangeStart;

            internal readonly bool IsOpening;

            internal readonly double RangeEnd;

            public NodeBorderEvent(double coordinate, double rangeStart, double rangeEnd, bool isOpening)
                : base(coordinate)
            {
                RangeStart = rangeStart;
                RangeEnd = rangeEnd;
                IsOpening = isOpening;
            }
        }

        /// <summary>
        /// LinePosition is the line's fixed coordinate, which orders the active set, and Anchor is
        /// its location along the sweep, which decides which side gets cropped. Cell is set while
        /// the line is active and reset to null on removal.
        /// </summary>
        private sealed class SnapLineEvent : SweepEvent
        {
            internal readonly OrthogonalSnapLine Line;

            internal readonly double LinePosition;

            internal readonly double Anchor;

            internal readonly SnapLineEvent Opening;

            internal XV6j<SnapLineEvent>.oV6J Cell;

            public SnapLineEvent(OrthogonalSnapLine line, double coordinate, double linePosition, double anchor, SnapLineEvent opening)
                : base(coordinate)
            {
                Line = line;
                LinePosition = linePosition;
                Anchor = anchor;
                Opening = opening;
            }
        }

        /// <summary>
        /// Groups rectangles of one size; Rectangles wraps RectangleList and is what
        /// FindClosestSizeEntry returns.
        /// </summary>
        private sealed class SizeEntry : IComparable<SizeEntry>
        {
            internal readonly double Size;

            internal readonly zxAp<RectD> Rectangles;

            internal readonly List<RectD> RectangleList;

            public SizeEntry(double size)
            {
                Size = size;
                RectangleList = new List<RectD>();
                Rectangles = new zxAp<RectD>((IEnumerable<RectD>)RectangleList);
            }

            public int CompareTo(SizeEntry other)
            {
                return Size.CompareTo(other.Size);
            }
        }

        /// <summary>
        /// Orders active snap line events by LinePosition only; equal positions compare 0.
        /// </summary>
        private class SnapLineEventComparer : IComparer<SnapLineEvent>
        {
            public int Compare(SnapLineEvent first, SnapLineEvent second)
            {
                double num = first.LinePosition - second.LinePosition;
                if (num > 0.0)
                {
                    return 1;
                }
                if (num < 0.0)
                {
                    return -1;
                }
                return 0;
            }
        }

        /// <summary>
        /// Keeps a flat list of lines plus an index by orientation (0 horizontal, 1 vertical) and
        /// type value from 0 to 31. Add marks the index stale, and GetLines rebuilds it on demand.
        /// Clear replaces the list and the bucket lists.
        /// </summary>
        internal sealed class SnapLineCollection
        {
            private ICollection<OrthogonalSnapLine> lines;

            private bool bucketsValid;

            private readonly List<OrthogonalSnapLine>[,] buckets = new List<OrthogonalSnapLine>[2, 32];

            internal SnapLineCollection()
            {
                Clear();
            }

            public ICollection<OrthogonalSnapLine> Lines
            {
                get { return lines; }
            }

            public void Clear()
            {
                lines = new List<OrthogonalSnapLine>();
                bucketsValid = false;
                ResetBuckets();
            }

            private void ResetBuckets()
            {
                int upperBound = buckets.GetUpperBound(0);
                int upperBound2 = buckets.GetUpperBound(1);
                for (int i = 0; i <= upperBound; i++)
                {
                    for (int j = 0; j <= upperBound2; j++)
                    {
                        buckets[i, j] = new List<OrthogonalSnapLine>();
                    }
                }
            }

            /// <summary>
            /// The type from rVC3() is treated as bit flags: a line goes into every bucket whose
            /// index shares a bit with it. A line of type 5 lands in buckets 1, 3, 4, 5 and every
            /// other index containing bit 1 or bit 4, so a query for a combined type returns lines
            /// that have any of its bits.
            /// </summary>
            private void AddToBuckets(OrthogonalSnapLine line)
            {
                int orientationIndex = line.Orientation == eVO7.Horizontal ? 0 : 1;
                for (int type = 1; type < 32; type++)
                {
                    if (((int)line.rVC3() & type) != 0)
                    {
                        buckets[orientationIndex, type].Add(line);
                    }
                }
            }

            private void BuildBuckets(IEnumerable<OrthogonalSnapLine> snapLines)
            {
                ResetBuckets();
                foreach (OrthogonalSnapLine item in snapLines)
                {
                    AddToBuckets(item);
                }

                int upperBound = buckets.GetUpperBound(1);
                // Sort the snap lines by the coordinate they represent:
                // the y coordinate for horizontal lines and the x coordinate for vertical lines.
                // Afterwards, binary search can be used on the ordered lists.
                for (int j = 0; j <= upperBound; j++)
                {
                    buckets[0, j].Sort(YComparer.Instance);
                    buckets[1, j].Sort(XComparer.Instance);
                }

                bucketsValid = true;
            }

            /// <summary>
            /// Type 0 and type values outside 0 to 31 yield xxDX&lt;OrthogonalSnapLine&gt;.YxDD.
            /// The range keeps a reference to the current bucket list, and a later rebuild creates
            /// new lists, so an earlier range keeps enumerating its old list.
            /// </summary>
            public IEnumerable<OrthogonalSnapLine> GetLines(eVO7 orientation, fV7G type, RectD bounds)
            {
                if (type == 0)
                {
                    return xxDX<OrthogonalSnapLine>.YxDD;
                }
                if (!bucketsValid && lines != null)
                {
                    BuildBuckets(lines);
                }
                int orientationIndex = orientation == eVO7.Horizontal ? 0 : 1;
                int typeIndex = (int)type;
                if (typeIndex < 0 || typeIndex > buckets.GetUpperBound(1) || buckets[orientationIndex, typeIndex].Count <= 0)
                {
                    return xxDX<OrthogonalSnapLine>.YxDD;
                }
                return new SnapLineRange(bounds, orientation, buckets[orientationIndex, typeIndex]);
            }

            public void Add(OrthogonalSnapLine line)
            {
                bucketsValid = false;
                lines.Add(line);
            }

            private class SnapLineRange : IEnumerable<OrthogonalSnapLine>, IEnumerable
            {
                private readonly RectD bounds;

                private readonly eVO7 orientation;

                private readonly List<OrthogonalSnapLine> sortedLines;

                public SnapLineRange(RectD bounds, eVO7 orientation, List<OrthogonalSnapLine> sortedLines)
                {
                    this.bounds = bounds;
                    this.orientation = orientation;
                    this.sortedLines = sortedLines;
                }

                /// <summary>
                /// Lines are sorted by their fixed coordinate, which is X for vertical lines. The
                /// scan starts at the first line at or after bounds.X, stops at the first line past
                /// bounds.QxrF, and skips lines whose zVOQ() to CVOC() extent misses bounds.Y to
                /// bounds.kxrY. The probe's fields other than its location only serve the
                /// comparison.
                /// </summary>
                public IEnumerator<OrthogonalSnapLine> GetEnumerator()
                {
                    bool vertical = orientation != eVO7.Horizontal;
                    double start = vertical ? bounds.X : bounds.Y;
                    double end = vertical ? bounds.QxrF : bounds.kxrY;
                    var probe = new OrthogonalSnapLine(orientation, fV7G.Top, (ResourceKey)null, new PointD(start, start), start, end, null, 0d);
                    IComparer<OrthogonalSnapLine> comparer;
                    if (vertical)
                    {
                        comparer = XComparer.Instance;
                    }
                    else
                    {
                        comparer = YComparer.Instance;
                    }
                    // BinarySearch returns the complement of the insertion point on a miss. If
                    // several lines sit at the start coordinate, any one of them may be found, so
                    // the scan steps back to the first line at that same coordinate.
                    int index = sortedLines.BinarySearch(probe, comparer);
                    if (index < 0)
                    {
                        index = ~index;
                    }
                    while (index > 0 && comparer.Compare(sortedLines[index - 1], probe) == 0)
                    {
                        index--;
                    }
                    while (index < sortedLines.Count)
                    {
                        OrthogonalSnapLine line = sortedLines[index];
                        index++;
                        if (vertical)
                        {
                            if (line.rVCg().X > end)
                            {
                                yield break;
                            }
                            if (line.zVOQ() > bounds.kxrY || line.CVOC() < bounds.Y)
                            {
                                continue;
                            }
                        }
                        else
                        {
                            if (line.rVCg().Y > end)
                            {
                                yield break;
                            }
                            if (line.zVOQ() > bounds.QxrF || line.CVOC() < bounds.X)
                            {
                                continue;
                            }
                        }
                        yield return line;
                    }
                }

                IEnumerator IEnumerable.GetEnumerator()
                {
                    return GetEnumerator();
                }
            }

            /// <summary>
            /// Orders lines by the Y of rVCg(); used for horizontal buckets. XComparer below does
            /// the same with X for vertical buckets.
            /// </summary>
            internal sealed class YComparer : IComparer<OrthogonalSnapLine>
            {
                public int Compare(OrthogonalSnapLine first, OrthogonalSnapLine second)
                {
                    double num = first.rVCg().Y - second.rVCg().Y;
                    if (num > 0.0)
                    {
                        return 1;
                    }
                    if (num < 0.0)
                    {
                        return -1;
                    }

                    return 0;
                }

                internal static readonly YComparer Instance = new YComparer();
            }

            internal sealed class XComparer : IComparer<OrthogonalSnapLine>
            {
                public int Compare(OrthogonalSnapLine first, OrthogonalSnapLine second)
                {
                    double num = first.rVCg().X - second.rVCg().X;
                    if (num > 0.0)
                    {
                        return 1;
                    }
                    if (num < 0.0)
                    {
                        return -1;
                    }

                    return 0;
                }

                internal static readonly XComparer Instance = new XComparer();
            }
        }

        /// <summary>
        /// A segment between two edge handles that moves as a whole. Its orientation follows the
        /// same rules as CollectOrthogonalSegments, and invalid segments report IsVertical true but
        /// never produce results.
        /// </summary>
        private sealed class OrthogonalSegment
        {
            private readonly bool isVertical;
            private readonly bool isValid;
            private readonly CxqI start;
            private readonly CxqI end;

            public OrthogonalSegment(CxqI start, CxqI end)
            {
                var dx = start.lxqX().X - end.lxqX().X;
                var dy = start.lxqX().Y - end.lxqX().Y;
                if (dx != 0.0 && dy != 0.0)
                {
                    isValid = false;
                    isVertical = true;
                }
                else if (dx != 0.0)
                {
                    isVertical = false;
                    isValid = true;
                }
                else if (dy != 0.0 || start.TxqF() != end.TxqF())
                {
                    isVertical = true;
                    isValid = true;
                }
                else if (start.oxqY() != end.oxqY())
                {
                    isVertical = false;
                    isValid = true;
                }
                else
                {
                    isValid = false;
                    isVertical = true;
                }

                this.start = start;
                this.end = end;
            }

            internal bool IsValid
            {
                get { return isValid; }
            }

            internal bool IsVertical
            {
                get { return isVertical; }
            }

            /// <summary>
            /// For a horizontal segment, y is start.Gxqv(dy) and the query box spans the segment's
            /// moved X range, extended by the snap distance up and down. With the segment at y =
            /// 100 and snap distance 5, a line at 103 gives diff 3 and a result, while a line at
            /// 106 is skipped. A line must also overlap the segment strictly. Results weigh half of
            /// the line's GVCe() and are centered on the segment.
            /// </summary>
            public void CollectSnapResults(QxOc args, SnapLineCollection lines)
            {
                if (!isValid)
                {
                    return;
                }
                double snapDistance = args.uxO0();
                var delta = args.nxOg();
                var dx = delta.X;
                var dy = delta.Y;
                if (!isVertical)
                {
                    double y = start.Gxqv(dy);
                    double left = Math.Min(start.Exq6(dx), end.Exq6(dx));
                    var right = Math.Max(start.Exq6(dx), end.Exq6(dx));
                    var candidates = lines.GetLines(eVO7.Horizontal, fV7G.Horizontal, new RectD(left, y - snapDistance, right - left, snapDistance * 2.0));
                    var centerX = (start.Exq6(dx) + end.Exq6(dx)) / 2.0;
                    foreach (OrthogonalSnapLine ortho in candidates)
                    {
                        var lineY = ortho.rVCg().Y;
                        var diff = lineY - y;
                        if (!(Math.Abs(diff) < snapDistance))
                        {
                            continue;
                        }
                        if (!(left < ortho.CVOC()) || !(right > ortho.zVOQ()))
                        {
                            continue;
                        }
                        var loc = new PointD(centerX, lineY);
                        // A vertical snap line constrains X, so it maps to nx2X.Horizontal; a
                        // horizontal line maps to nx2X.Vertical.
                        var type = ortho.Orientation == eVO7.Vertical ? nx2X.Horizontal : nx2X.Vertical;
                        args.A0ZZ(new dVOy(0.5 * ortho.GVCe(), diff, ortho.Tag, ortho, loc, this, type));
                    }
                }
                else
                {
                    double x = start.Exq6(dx);
                    double top = Math.Min(start.Gxqv(dy), end.Gxqv(dy));
                    double bottom = Math.Max(start.Gxqv(dy), end.Gxqv(dy));
                    var candidates = lines.GetLines(eVO7.Vertical, fV7G.Vertical, new RectD(x - snapDistance, top, snapDistance * 2.0, bottom - top));
                    var centerY = (start.Gxqv(dy) + end.Gxqv(dy)) / 2.0;
                    foreach (OrthogonalSnapLine ortho in candidates)
                    {
                        var lineX = ortho.rVCg().X;
                        var diff = lineX - x;
                        if (!(Math.Abs(diff) < snapDistance))
                        {
                            continue;
                        }
                        if (!(top < ortho.CVOC()) || !(bottom > ortho.zVOQ()))
                        {
                            continue;
                        }
                        var point = new PointD(lineX, centerY);
                        var type = ortho.Orientation == eVO7.Vertical ? nx2X.Horizontal : nx2X.Vertical;
                        args.A0ZZ(new dVOy(0.5 * ortho.GVCe(), diff, ortho.Tag, ortho, point, this, type));
                    }
                }
            }

            /// <summary>
            /// Looks up the edge through a bend handle (Gx7u) first, then through an edge end
            /// handle (ax7D), and returns null if neither end has one. It creates a temporary d3Cp
            /// at the moved segment's midpoint and asks the grid to snap that center. It then
            /// offers a snap only on the segment's perpendicular axis, and only when that axis is
            /// enabled in gridTypes and the offset is below snapDistance.
            /// </summary>
            public Ix2O CreateGridSnapResult(ex9E context, Ex9P<WxLX> grid, PointD delta, double snapDistance, LxH4 gridTypes)
            {
                if (!isValid)
                {
                    return null;
                }
                txO9 edge = null;
                if (start is Gx7u)
                {
                    edge = ((WxLX)((Gx7u)start).SxqH).Owner;
                }
                else if (end is Gx7u)
                {
                    edge = ((WxLX)((Gx7u)end).SxqH).Owner;
                }
                if (edge == null)
                {
                    if (start is ax7D)
                    {
                        edge = (txO9)((ax7D)start).SxqH;
                    }
                    else if (end is ax7D)
                    {
                        edge = (txO9)((ax7D)end).SxqH;
                    }
                    if (edge == null)
                    {
                        return null;
                    }
                }

                PointD startLocation = start.Uxqi(delta);
                PointD endLocation = end.Uxqi(delta);
                PxrR center = (PxrR)((startLocation + endLocation) / 2d);
                WxLX segmentBend = new d3Cp(edge, (jxy3)((startLocation + endLocation) / 2d));
                if (!grid.SnapToGrid(context, segmentBend, center, ExOf.Enabled, ExOf.Enabled))
                {
                    return null;
                }

                PointD snapDelta = cxou.Ux5E(center) - cxou.Ux5E(segmentBend.Location);
                if (isVertical && (gridTypes & LxH4.Vertical) == LxH4.Vertical && Math.Abs(snapDelta.X) < snapDistance)
                {
                    PointD origin = grid.h0PV();
                    // The grid line covers whole grid cells around the segment. With origin 0,
                    // spacing 20 and Y values 35 and 78, top floors to 20 and bottom ceils to 80.
                    // The horizontal case does the same in X with D0yv().
                    double top = Math.Floor((Math.Min(startLocation.Y, endLocation.Y) - origin.Y) / grid.t0yH()) * grid.t0yH() + origin.Y;
                    double bottom = Math.Ceiling((Math.Max(startLocation.Y, endLocation.Y) - origin.Y) / grid.t0yH()) * grid.t0yH() + origin.Y;
                    var gridLine = new OrthogonalSnapLine(eVO7.Vertical, fV7G.Center, SnapLine.SnapLineFixedLineKey, new PointD(center.X, (top + bottom) / 2d), top, bottom, this, 500d);
                    return new dVOy(1000d, snapDelta.X, gridLine, gridLine, new PointD(center.X, (startLocation.Y + endLocation.Y) / 2d), this, nx2X.Horizontal);
                }
                if (isVertical)
                {
                    return null;
                }
                if ((gridTypes & LxH4.Horizontal) != LxH4.Horizontal || !(Math.Abs(snapDelta.Y) < snapDistance))
                {
                    return null;
                }
                PointD gridOrigin = grid.h0PV();
                double left = Math.Floor((Math.Min(startLocation.X, endLocation.X) - gridOrigin.X) / grid.D0yv()) * grid.D0yv() + gridOrigin.X;
                double right = Math.Ceiling((Math.Max(startLocation.X, endLocation.X) - gridOrigin.X) / grid.D0yv()) * grid.D0yv() + gridOrigin.X;
                var horizontalLine = new OrthogonalSnapLine(eVO7.Horizontal, fV7G.Center, SnapLine.SnapLineFixedLineKey, new PointD((left + right) / 2d, center.Y), left, right, this, 500d);
                return new dVOy(1000d, snapDelta.Y, horizontalLine, horizontalLine, new PointD((startLocation.X + endLocation.X) / 2d, center.Y), this, nx2X.Vertical);
            }
        }

        /// <summary>
        /// Context used for nested operations: a Tx9x lookup returns the owner, and lookups for the
        /// listed Ex9P grid types return null. Everything else, and the four forwarding members
        /// below, go to the wrapped context.
        /// </summary>
        private sealed class ContextWrapper : ex9E, rxOl, VxaX
        {
            private readonly Tx9x owner;
            private readonly ex9E inner;

            public ContextWrapper(Tx9x owner, ex9E inner)
            {
                this.owner = owner;
                this.inner = inner;
            }

            public object Lookup(Type type)
            {
                if (type == typeof(Tx9x))
                {
                    return owner;
                }

                if (type == typeof(Ex9P<WxLX>))
                {
                    return null;
                }

                if (type == typeof(Ex9P<YxZ2>))
                {
                    return null;
                }

                if (type == typeof(Ex9P<GxZi>))
                {
                    return null;
                }

                if (type == typeof(Ex9P<zxZu>) || type == typeof(Ex9P<sxyv>))
                {
                    return null;
                }

                if (type == typeof(Ex9P<INode>))
                {
                    return null;
                }

                return inner.Lookup(type);
            }

            [SpecialName]
            public double j0yN()
            {
                return inner.B0Zl;
            }

            [SpecialName]
            public double a0yi()
            {
                return inner.R0Zr;
            }

            [SpecialName]
            public CanvasControl P0yI()
            {
                return inner.Q0Zo;
            }

            [SpecialName]
            public qx6N Y0y1()
            {
                return inner.C0yJ;
            }
        }

        /// <summary>
        /// Receives a neighbor pair from FindNeighbors, with the sweep direction and the overlap
        /// range on the other axis.
        /// </summary>
        private delegate void NeighborCallback(INode first, INode second, bool alongX, double from, double to);
    }
}
