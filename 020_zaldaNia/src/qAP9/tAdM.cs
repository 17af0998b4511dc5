/*
 * Builds rectangular sight patches, the free space left between node boxes and edge-segment
 * obstacles inside a bounding box, by a sweep line. TjNO first fixes the bounding box and the
 * per-node working patches, then runs a vertical sweep, a horizontal sweep or both. The horizontal
 * sweep transposes the graph and the box, runs the same sweep code and transposes them back. A
 * sweep turns every obstacle into a start and an end event, sorts them and walks them in groups of
 * equal b(). At each group it splits or merges the free intervals held in a GAxW tree, closes
 * replaced intervals into patches and records which nodes each free interval touches or sees. In
 * mode 8 the overlaps between vertical and horizontal patches are also collected. Callers read the
 * results through the getters after TjNO returns.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using zaldaNia.Algorithms;

namespace qAP9
{
    /// <summary>
    /// Holds configuration, per-sweep scratch state and results together, so an instance is
    /// configured through the setters, run with TjNO and then read. The sweep fields are rebuilt by
    /// InitializeSweep and dropped by CleanupSweep for each sweep, while the patch lists and
    /// working-patch maps outlive the run.
    /// </summary>
    internal class tAdM
    {
        // Decides whether two items stored in an interval tree are the same.
        internal abstract class PAxD
        {
            public abstract bool mjN9(object p0, object p1);
        }

        #region Private Fields

        /// <summary>
        /// The graph is changed in place during a horizontal sweep, because node, bend and port
        /// coordinates are swapped and later swapped back.
        /// </summary>
        private LqyC graph;

        /// <summary>
        /// Read by TjNO: 8 runs both sweeps and the crossing search, 4 runs only the horizontal
        /// sweep, and any other value runs only the vertical sweep.
        /// </summary>
        private sbyte sweepMode;

        /// <summary>
        /// Space added around edge segments, and ten times this value is the default bounding-box
        /// margin when no gap was set.
        /// </summary>
        private double halo;

        /// <summary>
        /// When true, patches are created as hAg9 and get linked to their neighbours through
        /// a(true, ...) and a(false, ...).
        /// </summary>
        private bool linkedPatches;

        /// <summary>
        /// When true, patches are created as OA5E, and TjNO forces linkedPatches on as well, so
        /// OA5E patches are also cast to hAg9 by the linking code.
        /// </summary>
        private bool optimizedPatches;

        /// <summary>
        /// Null until a box is set or CalculateBoundingBox runs, and transposed in place around
        /// each horizontal sweep.
        /// </summary>
        private DqDb boundingBox;

        private bool boundingBoxSet; // surroundingBox was set.

        /// <summary>
        /// Used as the margin around the graph bounds instead of 10 * halo once gapSet is true.
        /// </summary>
        private double gap;

        private bool gapSet; // Specifies whether gap was set.

        /// <summary>
        /// Running counter handed to every event as its id; the start and end event of one obstacle
        /// share the same id.
        /// </summary>
        private long eventId;

        /// <summary>
        /// Open free intervals of the current sweep, keyed by their lower bound, so an in-order
        /// walk lists them from low to high.
        /// </summary>
        private GAxW freeIntervals;

        /// <summary>
        /// Obstacles currently crossed by the sweep line, keyed by their lower bound; each is added
        /// at its start event and removed at its end event.
        /// </summary>
        private GAxW obstacleIntervals;

        /// <summary>
        /// Start events of the group of equal b() values that is being collected; they are flushed
        /// when b() grows.
        /// </summary>
        private qqOh startEvents;

        private qqOh endEvents;

        /// <summary>
        /// Two events count as the same tree item when YAx8 finds their f() values equal, which
        /// lets GAxW.b find the exact item among equal keys.
        /// </summary>
        private YAx8 eventComparer;

        private qqOh horizontalPatchEvents;

        private qqOh verticalPatchEvents;

        /// <summary>
        /// All obstacle events of the current sweep, sorted once by pAxI before the walk.
        /// </summary>
        private qqOh events;

        private GAxW patchTree;

        /// <summary>
        /// The nodes that act as obstacles and receive working patches; by default every node of
        /// the graph.
        /// </summary>
        private Cqsf observableNodes;

        /// <summary>
        /// Edges whose axis-parallel segments are turned into additional obstacles by
        /// AddEdgeSegmentEvents.
        /// </summary>
        private Phhn additionalObstacles;

        /// <summary>
        /// Filled by the vertical sweep and replaced by a new list each time the vertical sweep
        /// runs.
        /// </summary>
        private qqOh verticalPatches;

        /// <summary>
        /// Filled by the horizontal sweep and replaced by a new list each time the horizontal sweep
        /// runs.
        /// </summary>
        private qqOh horizontalPatches;

        // Crossings of the sight patches.
        private rAgZ patchIntersections;

        /// <summary>
        /// Maps each patch to the working patch of its event; filled by FinishWorkingPatches after
        /// each sweep.
        /// </summary>
        private rAgZ patchWorkingPatches;

        /// <summary>
        /// Maps each observable node to a vANU that collects the free intervals it crosses or
        /// touches; the vertical and horizontal sweep use different setters on the same object.
        /// </summary>
        private sA7H nodeWorkingPatches;

        /// <summary>
        /// Maps start events and free intervals to their vANU working patch; entries for free
        /// intervals are created on demand in CollectCrossings.
        /// </summary>
        private sA5K eventWorkingPatches;

        // number of additional obstacles (edge segments)
        private int edgeSegmentCount;

        /// <summary>
        /// Incremented once for each pair of patches recorded as crossing, whether by
        /// AddPatchIntersection or IntersectionCollector.
        /// </summary>
        private int intersectionCount;

        // Specifies whether the vertical or the horizontal sweepline is in progress.
        private bool verticalSweep;

        #endregion

        #region Constructor, initialize

        /// <summary>
        /// Uses all nodes of the graph as observable obstacles and the graph's kjac edges as
        /// additional obstacles.
        /// </summary>
        public tAdM(LqyC graph)
        {
            this.graph = graph;
            observableNodes = new Cqsf(graph.Vjbm());
            additionalObstacles = graph.kjac;
            Initialize();
        }

        // Use additionalObstacles
        public tAdM(LqyC graph, Phhn obstacles)
        {
            // Uses all nodes of the graph as observable obstacles but takes the given edges as the
            // additional obstacles.
            this.graph = graph;
            observableNodes = new Cqsf(graph.Vjbm());
            additionalObstacles = obstacles;
            Initialize();
        }

        // Use additionalObstacles and observableNodes
        public tAdM(LqyC graph, object observableKey, object obstacleKey)
        {
            this.graph = graph;
            // A null key keeps the default, so only the non-null keys select nodes or edges
            // through the boolean data provider stored under that key.
            if (observableKey != null)
            {
                IDataProvider observableMap = graph.ijb7(observableKey);
                observableNodes = new Cqsf();
                for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
                {
                    // Only nodes whose flag is true in the provider become observable; with no
                    // flagged node the sweep sees no node obstacles.
                    if (observableMap.GetBool(nodes.qjnJ))
                    {
                        observableNodes.Add(nodes.qjnJ);
                    }
                }
            }
            else
            {
                observableNodes = new Cqsf(graph.Vjbm());
            }
            if (obstacleKey != null)
            {
                IDataProvider obstacleMap = graph.ijb7(obstacleKey);
                additionalObstacles = new Phhn();
                for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
                {
                    // Only edges flagged true in the provider become additional obstacles.
                    if (obstacleMap.GetBool(edges.SjnK))
                    {
                        additionalObstacles.Add(edges.SjnK);
                    }
                }
            }
            else
            {
                additionalObstacles = graph.kjac;
            }
            Initialize();
        }

        /// <summary>
        /// Resets settings to their defaults: halo 3, sweep mode 2, which TjNO runs as the vertical
        /// sweep only, no preset box or gap, and plain patches.
        /// </summary>
        private void Initialize()
        {
            eventId = 0;
            sweepMode = 2;
            halo = 3;
            boundingBoxSet = false;
            gapSet = false;
            linkedPatches = false;
            optimizedPatches = false;
        }

        #endregion

        #region Patches and crossings

        /// <summary>
        /// Creates a patch for the rectangle at (x, y) with the given width and height in sweep
        /// coordinates and adds it to the list of the current sweep. During the horizontal sweep
        /// the graph is transposed, so the coordinates are handed over swapped, which puts the
        /// patch back into the original orientation. The last constructor argument tells the patch
        /// which sweep made it. The class follows the settings: OA5E when optimized, hAg9 when
        /// linked, otherwise aAgi.
        /// </summary>
        private aAgi AddPatch(double x, double y, double width, double height)
        {
            aAgi patch;
            if (!verticalSweep)
            {
                if (!optimizedPatches)
                {
                    if (!linkedPatches)
                        patch = new aAgi(y, x, y + height, x + width, false);
                    else
                        patch = new hAg9(y, x, y + height, x + width, false);
                }
                else
                {
                    patch = new OA5E(y, x, y + height, x + width, false);
                }

                horizontalPatches.Add(patch);
            }
            else
            {
                if (!optimizedPatches)
                {
                    if (!linkedPatches)
                        patch = new aAgi(x, y, x + width, y + height, true);
                    else
                        patch = new hAg9(x, y, x + width, y + height, true);
                }
                else
                {
                    patch = new OA5E(x, y, x + width, y + height, true);
                }

                verticalPatches.Add(patch);
            }
            return patch;
        }

        /// <summary>
        /// Records that two patches cross, in both directions, so each patch's list in
        /// patchIntersections names the other. Both patches must already have a list, which
        /// InitializeIntersections creates.
        /// </summary>
        private void AddPatchIntersection(fA5r first, fA5r second)
        {
            aAgi firstPatch = (aAgi)first.a();
            aAgi secondPatch = (aAgi)second.a();
            ((qqOh)patchIntersections.Get(firstPatch)).Add(secondPatch);
            ((qqOh)patchIntersections.Get(secondPatch)).Add(firstPatch);
            intersectionCount++;
        }

        /// <summary>
        /// Stores a crossing between a node obstacle and a free interval on both working patches,
        /// with opposite setters for each side. Side 1 and side 2 are the two cases
        /// CollectCrossings finds, the free interval lying below or above the node in sweep
        /// coordinates. The vertical and horizontal sweep use different setter pairs, so the
        /// results of both sweeps can live on the same vANU objects. Any other side value records
        /// nothing.
        /// </summary>
        private void AddNodeCrossing(fA5r obstacle, fA5r freeInterval, sbyte side)
        {
            rAp6 node = (rAp6)obstacle.a();
            vANU intervalPatch = (vANU)eventWorkingPatches.Get(freeInterval);
            vANU nodePatch = (vANU)nodeWorkingPatches.Get(node);
            if (!verticalSweep)
            {
                if (side == 1)
                {
                    nodePatch.f((object)freeInterval);
                    intervalPatch.BjeZ((object)node);
                }
                else if (side == 2)
                {
                    nodePatch.BjeZ((object)freeInterval);
                    intervalPatch.f((object)node);
                }
            }
            else
            {
                if (side == 1)
                {
                    nodePatch.b((object)freeInterval);
                    intervalPatch.d((object)node);
                }
                else if (side == 2)
                {
                    nodePatch.d((object)freeInterval);
                    intervalPatch.b((object)node);
                }
            }
        }

        /// <summary>
        /// Like AddNodeCrossing, but for a free interval whose bound equals the obstacle bound
        /// exactly, and it stores single values instead of adding to lists.
        /// </summary>
        private void AddNodeContact(fA5r obstacle, fA5r freeInterval, sbyte side)
        {
            rAp6 node = (rAp6)obstacle.a();
            vANU intervalPatch = (vANU)eventWorkingPatches.Get(freeInterval);
            vANU nodePatch = (vANU)nodeWorkingPatches.Get(node);
            // A contact is only recorded if it differs from the one already stored.
            if (!verticalSweep)
            {
                if (side == 1)
                {
                    if ((rAp6)intervalPatch.Vjew() != node)
                    {
                        nodePatch.e((object)freeInterval);
                        intervalPatch.Vjew((object)node);
                    }
                }
                else if (side == 2)
                {
                    if ((rAp6)intervalPatch.e() != node)
                    {
                        nodePatch.Vjew((object)freeInterval);
                        intervalPatch.e((object)node);
                    }
                }
            }
            else
            {
                if (side == 1)
                {
                    if ((rAp6)intervalPatch.c() != node)
                    {
                        nodePatch.a((object)freeInterval);
                        intervalPatch.c((object)node);
                    }
                }
                else if (side == 2)
                {
                    if ((rAp6)intervalPatch.a() != node)
                    {
                        nodePatch.c((object)freeInterval);
                        intervalPatch.a((object)node);
                    }
                }
            }
        }

        #endregion

        // Swaps the x and y coordinates of ports, bends and nodes.
        private void TransposeGraph()
        {
            // Swapping works on the stored geometry of edges: both port locations are swapped and
            // every bend is rewritten with its two coordinates exchanged, so applying the whole
            // method twice restores the graph.
            for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                graph.sjai(edge, fhpl.Swap(graph.Fja2(edge)));
                graph.PjaM(edge, fhpl.Swap(graph.Wjab(edge)));
                RAY7 bends = graph.OjLx(edge);
                for (int index = 0; index < bends.Jjep(); index++)
                {
                    fhpl bend = bends.kje9(index);
                    bends.YjeU(index, bend.LhpO, bend.rhp3);
                }
            }
            for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
            {
                rAp6 node = nodes.qjnJ;
                // Both the size and the position are read before either is written, because each
                // setter overwrites values needed by the other.
                double x = graph.nja3(node);
                double y = graph.rjaO(node);
                double width = graph.rjam(node);
                double height = graph.Cjap(node);
                graph.Mjem(node, height, width);
                graph.Hje1(node, y, x);
            }
        }

        private void TransposeBoundingBox()
        {
            // Swaps X with Y and Aj2A with Vj2V in place, so two calls restore the box.
            boundingBox.Mjsp(boundingBox.Y, boundingBox.X, boundingBox.Vj2V, boundingBox.Aj2A);
        }

        #region Public Properties

        /// <summary>
        /// Selects the sweeps TjNO runs; see sweepMode for the accepted values.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void a(sbyte mode)
        {
            sweepMode = mode; // Specifies which sweeplines will be executed.
        }

        /// <summary>
        /// Copies the values into a box owned by this object instead of keeping the caller's box,
        /// because the box is transposed in place during the horizontal sweep. Setting a box makes
        /// CalculateBoundingBox skip its own computation, so the gap setting has no effect
        /// afterwards.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void a(DqDb box)
        {
            if (boundingBox == null)
            {
                boundingBox = new DqDb(box.X, box.Y, box.Aj2A, box.Vj2V);
            }
            else
            {
                boundingBox.Mjsp(box.X, box.Y, box.Aj2A, box.Vj2V);
            }
            boundingBoxSet = true;
        }

        /// <summary>
        /// Sets the margin CalculateBoundingBox adds around the graph bounds on each side,
        /// replacing the default of 10 * halo.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void a(double value)
        {
            gap = value;
            gapSet = true;
        }

        /// <summary>
        /// Sets the halo from the absolute value, so -4 gives 4, and 0 falls back to 0.5, which
        /// keeps the halo positive.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void b(double value)
        {
            if (Math.Abs(value) > 0)
                halo = Math.Abs(value);
            else
                halo = 0.5;
        }

        /// <summary>
        /// Must be set before TjNO, since it decides both the patch class created and whether the
        /// linking steps run.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void a(bool value)
        {
            linkedPatches = value;
        }

        /// <summary>
        /// Turning this on also turns on linkedPatches when TjNO runs.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void b(bool value)
        {
            optimizedPatches = value;
        }

        // Methods to get patches.

        [System.Runtime.CompilerServices.SpecialName]
        public virtual qqOh z()
        {
            // Null until a vertical sweep has run.
            return verticalPatches;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual qqOh aa()
        {
            // Null until a horizontal sweep has run.
            return horizontalPatches;
        }

        // Methods to get working patches.

        [System.Runtime.CompilerServices.SpecialName]
        public virtual IDataProvider ab()
        {
            // Maps each patch of every sweep run to the vANU of the event that closed it.
            return patchWorkingPatches;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual IDataProvider ac()
        {
            // Keyed by observable node; the patch lists on each value hold patches only after
            // FinishWorkingPatches has converted them.
            return nodeWorkingPatches;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual IDataProvider ad()
        {
            // Holds a list per patch only when sweep mode 8 ran, since InitializeIntersections is
            // called only there.
            return patchIntersections;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual string ae()
        {
            // Reports counts and settings of the last run; the box and the patch lists are
            // appended as they stand, so the text reads null for them before TjNO.
            return "\n===Orthogonal Sweepline===\n" + "Number of obstacles (nodes) = " + graph.yAmf().ToString() + "\nNumber of additional obstacles (edge segments) = " + edgeSegmentCount.ToString() + "\nBoundingBox = " + boundingBox + "\nHalo = " + halo + "\nNumber of vertical sight patches = " + verticalPatches.Count.ToString() + "\nNumber of horizontal sight patches = " + horizontalPatches.Count.ToString() + "\nNumber of sight patch intersections = " + intersectionCount.ToString() + "\n===Orthogonal Sweepline===\n";
        }

        #endregion

        #region Sweepline

        /// <summary>
        /// Keeps a box set by the caller; otherwise takes the graph bounds and widens them by the
        /// margin on every side. Example with halo 3 and no gap: margin is gqw7.a(30), so X and Y
        /// move down by it and Aj2A and Vj2V grow by twice it.
        /// </summary>
        private void CalculateBoundingBox()
        {
            if (boundingBoxSet)
                return;

            boundingBox = GetGraphBounds();

            var margin = !gapSet ? gqw7.a(10 * halo) : gqw7.a(gap);

            boundingBox.Mjsp(boundingBox.X - margin, boundingBox.Y - margin, boundingBox.Aj2A + 2 * margin, boundingBox.Vj2V + 2 * margin);
        }

        private DqDb GetGraphBounds()
        {
            // When fAm4 is true the bounds are an empty box at the origin, which the margin then
            // widens.
            if (graph.fAm4())
            {
                return new DqDb(0, 0, 0, 0);
            }
            // The bounds cover the observable nodes and the additional obstacle edges, each value
            // passed through gqw7.a before use.
            DqDb bounds = VlAI.qlVj(graph, observableNodes.iqsw(), additionalObstacles.thhs());
            return new DqDb(gqw7.a(bounds.X), gqw7.a(bounds.Y), gqw7.a(bounds.Aj2A), gqw7.a(bounds.Vj2V));
        }

        // constructs the fields needed by a sweep
        private void InitializeSweep()
        {
            // Every sweep gets fresh trees and event lists, so nothing from the vertical sweep
            // leaks into the horizontal one.
            eventComparer = new YAx8();
            events = new qqOh();
            freeIntervals = new GAxW(this, eventComparer);
            obstacleIntervals = new GAxW(this, eventComparer);
            startEvents = new qqOh();
            endEvents = new qqOh();
        }

        /// <summary>
        /// Created once per TjNO run and shared by both sweeps; each observable node gets an empty
        /// vANU up front, because AddNodeCrossing and AddNodeContact fetch it without a null check.
        /// </summary>
        private void InitializeWorkingPatches()
        {
            eventWorkingPatches = new sA5K();
            patchWorkingPatches = new rAgZ();
            nodeWorkingPatches = new sA7H();
            for (gqJh nodes = observableNodes.iqsw(); nodes.vj5N(); nodes.fj57())
                nodeWorkingPatches.a((rAp6)nodes.sj55, new vANU());
        }

        /// <summary>
        /// Gives every patch of both sweeps an empty crossing list, so it must run after both
        /// sweeps have filled their patch lists and before crossings are collected.
        /// </summary>
        private void InitializeIntersections()
        {
            patchIntersections = new rAgZ();
            WVYw cursor = horizontalPatches.Cursor();
            while (cursor.vj5N())
            {
                patchIntersections.a((aAgi)cursor.sj55, new qqOh());
                cursor.fj57();
            }
            cursor = verticalPatches.Cursor();
            while (cursor.vj5N())
            {
                patchIntersections.a((aAgi)cursor.sj55, new qqOh());
                cursor.fj57();
            }
        }

        /// <summary>
        /// Runs at the end of a sweep: each patch of that sweep is mapped to the working patch of
        /// its o() event. The node working patches hold free-interval events until now; they are
        /// replaced by lists of the patches those events were closed into, using the four lists
        /// that belong to the current sweep direction.
        /// </summary>
        private void FinishWorkingPatches()
        {
            qqOh patches = !verticalSweep ? horizontalPatches : verticalPatches;
            for (WVYw cursor = patches.Cursor(); cursor.vj5N(); cursor.fj57())
            {
                var patch = (aAgi)cursor.sj55;
                fA5r patchEvent = patch.o();
                var workingPatch = (vANU)eventWorkingPatches.Get(patchEvent);
                patchWorkingPatches.a(patch, workingPatch);
            }

            if (!verticalSweep)
            {
                for (gqJh nodes = observableNodes.iqsw(); nodes.vj5N(); nodes.fj57())
                {
                    var workingPatch = (vANU)nodeWorkingPatches.Get((rAp6)nodes.sj55);
                    workingPatch.XANv = ToPatchList(workingPatch.XANv);
                    workingPatch.fANB = ToPatchList(workingPatch.fANB);
                    workingPatch.AANE = ToPatchList(workingPatch.AANE);
                    workingPatch.RANe = ToPatchList(workingPatch.RANe);
                }
            }
            else
            {
                for (gqJh nodes = observableNodes.iqsw(); nodes.vj5N(); nodes.fj57())
                {
                    var workingPatch = (vANU)nodeWorkingPatches.Get((rAp6)nodes.sj55);
                    workingPatch.dANF = ToPatchList(workingPatch.dANF);
                    workingPatch.PANT = ToPatchList(workingPatch.PANT);
                    workingPatch.uAN0 = ToPatchList(workingPatch.uAN0);
                    workingPatch.PAN6 = ToPatchList(workingPatch.PAN6);
                }
            }
        }

        /// <summary>
        /// Maps each event to the patch stored on it and drops null entries and direct repeats.
        /// Example: events holding P, P, null, Q, P give P, Q, P, since only neighbouring repeats
        /// are removed.
        /// </summary>
        private qqOh ToPatchList(qqOh intervalEvents)
        {
            var patches = new qqOh();
            aAgi previous = null;
            for (var cursor = intervalEvents.Cursor(); cursor.vj5N(); cursor.fj57())
            {
                var patch = (aAgi)((fA5r)cursor.sj55).a();
                if (patch != previous && patch != null)
                {
                    patches.Add(patch);
                }
                previous = patch;
            }
            return patches;
        }

        /// <summary>
        /// For each patch of the current sweep, calls a(false, patch) on every patch in its XAgT
        /// list, so links recorded on one side are also set on the other.
        /// </summary>
        private void LinkCrossingPatches()
        {
            WVYw cursor = (!verticalSweep ? horizontalPatches : verticalPatches).Cursor();
            for (; cursor.vj5N(); cursor.fj57())
            {
                var patch = (hAg9)cursor.sj55;
                for (WVYw crossing = patch.XAgT.Cursor(); crossing.vj5N(); crossing.fj57())
                {
                    ((hAg9)crossing.sj55).a(false, patch);
                }
            }
        }

        /// <summary>
        /// Releases the per-sweep trees and lists once the sweep has finished; the patch lists and
        /// working patches are kept.
        /// </summary>
        private void CleanupSweep()
        {
            eventComparer = null;
            events = null;
            freeIntervals = null;
            obstacleIntervals = null;
            startEvents = null;
            endEvents = null;
        }

        /// <summary>
        /// Order matters: the box must exist before the sweeps, the working patches must exist
        /// before the sweeps write into them, and the crossing lists can only be built after both
        /// patch lists exist. Each mode returns right after its work, so the vertical sweep at the
        /// end runs only for modes other than 8 and 4.
        /// </summary>
        public virtual void TjNO()
        {
            CalculateBoundingBox();
            InitializeWorkingPatches();
            if (optimizedPatches)
            {
                linkedPatches = true;
            }
            if (sweepMode == 8)
            {
                RunVerticalSweep();
                RunHorizontalSweep();
                InitializeIntersections();
                TjN1();
                return;
            }
            if (sweepMode == 4)
            {
                RunHorizontalSweep();
                return;
            }
            RunVerticalSweep();
        }

        /// <summary>
        /// Wraps every horizontal and vertical patch in a BAxv box and lets lAu0.MAu6 report
        /// overlapping pairs to an IntersectionCollector, which records them in patchIntersections.
        /// The three rectangles are created once and reused for every reported pair.
        /// </summary>
        internal virtual void TjN1()
        {
            qqOh boxes = new qqOh();
            WVYw cursor = horizontalPatches.Cursor();
            while (cursor.vj5N())
            {
                boxes.Add(new BAxv((aAgi)cursor.sj55));
                cursor.fj57();
            }
            for (var verticalCursor = verticalPatches.Cursor(); verticalCursor.vj5N(); verticalCursor.fj57())
            {
                boxes.Add(new BAxv((aAgi)verticalCursor.sj55));
            }
            var first = new DqDb();
            var second = new DqDb();
            var intersection = new DqDb();
            // Overlaps not wider and taller than this are ignored, so patches that only touch
            // along a side do not count as crossing.
            var minimumSize = 0.01;
            lAu0.MAu6(boxes, new IntersectionCollector(this, first, second, intersection, minimumSize));
        }

        private void RunVerticalSweep()
        {
            // The flag is set before RunSweep, because AddPatch and the crossing code read it to
            // choose orientation, target list and setters.
            verticalSweep = true;
            verticalPatches = new qqOh();
            RunSweep();
        }

        private void RunHorizontalSweep()
        {
            verticalSweep = false;
            // The sweep runs in transposed coordinates, so the box must be transposed together
            // with the graph, or the free intervals would be built from the wrong extent.
            horizontalPatches = new qqOh();
            // The sweep runs on the transposed graph.
            TransposeBoundingBox();
            TransposeGraph();
            RunSweep();
            // Restore the original orientation.
            TransposeGraph();
            TransposeBoundingBox();
        }

        /// <summary>
        /// Seeds the sweep with one free interval covering the whole height of the box, starting at
        /// the left edge of the box, so the first obstacles have something to split.
        /// </summary>
        private void AddInitialFreeInterval()
        {
            eventId += 1;
            var freeInterval = new fA5r(boundingBox.X, boundingBox.Y, boundingBox.Y + boundingBox.Vj2V, 8,
                 eventId);
            freeIntervals.a(boundingBox.Y, freeInterval);
        }

        /// <summary>
        /// Closes every free interval still open after the last event into a patch reaching the
        /// right edge of the box. The loop walks a list built by freeIntervals.a(), so removing
        /// entries from the tree inside the loop does not disturb it. Example: box X 0 and Aj2A 200
        /// with an interval at x 150 gives a patch of width 50.
        /// </summary>
        private void CloseFreeIntervals()
        {
            for (WVYw cursor = freeIntervals.a().Cursor(); cursor.vj5N(); cursor.fj57())
            {
                var freeInterval = (fA5r)cursor.sj55;
                var x = freeInterval.b();
                var start = freeInterval.c();
                var removed = (fA5r)freeIntervals.b(start, freeInterval);
                var patch = AddPatch(x, start, boundingBox.X + boundingBox.Aj2A - x, boundingBox.Y + boundingBox.Vj2V - start);
                removed.a((object)patch);
                freeInterval.a((object)patch);
                // The patch and both event objects point at each other, so the patch can be found
                // from the event and the event from the patch.
                patch.a(removed, freeInterval);
                if (linkedPatches)
                {
                    ((hAg9)patch).a(true, removed.sA5f);
                }
            }
        }

        /// <summary>
        /// Events are collected, sorted by b(), then c(), then d(), and walked in groups of equal
        /// b(). When b() grows, the previous group is processed before the current event joins a
        /// new one: ends first, so the free space an obstacle leaves is back in the tree, then
        /// starts, which split the free intervals again. The last group is flushed after the loop,
        /// and the remaining free intervals are then closed at the right edge of the box.
        /// </summary>
        private void RunSweep()
        {
            InitializeSweep();
            AddNodeEvents();
            AddEdgeSegmentEvents();
            // sort by x, then by start and end of the interval
            events.iqOg(new pAxI());
            qqOh sortedEvents = events;
            AddInitialFreeInterval();
            WVYw cursor = sortedEvents.Cursor();
            // The first group starts at the smallest b(), so no flush happens until a larger value
            // appears.
            double position = ((fA5r)cursor.sj55).b();

            khli abortHandler = khli.shl7(graph);
            while (cursor.vj5N())
            {
                abortHandler.nYq9();
                fA5r current = (fA5r)cursor.sj55;
                if (current.b() > position)
                {
                    position = current.b();
                    ProcessObstacleEnds();
                    ProcessObstacleStarts();
                    startEvents.Clear();
                    endEvents.Clear();
                }
                // Events tagged 8 are starts and -8 are ends, matching AddStartEvent and
                // AddEndEvent.
                if (current.e() == 8)
                {
                    startEvents.Add(current);
                }
                if (current.e() == -8)
                {
                    endEvents.Add(current);
                }
                cursor.fj57();
            }
            ProcessObstacleEnds();
            ProcessObstacleStarts();
            startEvents.Clear();
            endEvents.Clear();
            CloseFreeIntervals();
            // Working patches and links are finished per sweep, because they read the patch list
            // of the current direction.
            FinishWorkingPatches();
            if (linkedPatches)
                LinkCrossingPatches();
            CleanupSweep();
        }

        private void FindSightPatchIntersections()
        {
            startEvents = new qqOh();
            endEvents = new qqOh();
            eventComparer = new YAx8();
            horizontalPatchEvents = new qqOh();
            AddHorizontalPatchEvents();
            qqOh horizontal = horizontalPatchEvents;
            verticalPatchEvents = new qqOh();
            AddVerticalPatchEvents();
            qqOh vertical = verticalPatchEvents;
            patchTree = new GAxW(this, eventComparer);
            WVYw cursor = horizontal.Cursor();
            WVYw verticalCursor = vertical.Cursor();
            double position = ((fA5r)cursor.sj55).b();
            while (cursor.vj5N())
            {
                var current = (fA5r)cursor.sj55;
                if (current.b() > position)
                {
                    position = current.b();
                    ProcessPatchEnds(verticalCursor);
                    InsertPatchStarts();
                    startEvents.Clear();
                    endEvents.Clear();
                }
                if (current.e() == 8)
                {
                    startEvents.Add(current);
                }
                if (current.e() == -8)
                {
                    endEvents.Add(current);
                }
                cursor.fj57();
            }
            ProcessPatchEnds(verticalCursor);
            InsertPatchStarts();
            startEvents.Clear();
            endEvents.Clear();
            // Cleanup.
            eventComparer = null;
            horizontalPatchEvents = null;
            verticalPatchEvents = null;
            patchTree = null;
            startEvents = null;
            endEvents = null;
        }

        private void InsertPatchStarts()
        {
            if (startEvents.kqOp())
            {
                return;
            }
            WVYw cursor = startEvents.Cursor();
            while (cursor.vj5N())
            {
                var startEvent = (fA5r)cursor.sj55;
                patchTree.a(startEvent.c(), startEvent);
                cursor.fj57();
            }
        }

        private void ProcessPatchEnds(WVYw verticalCursor)
        {
            if (endEvents.kqOp())
            {
                return;
            }
            var cursor = endEvents.Cursor();
            double limit = ((fA5r)cursor.sj55).b();
            double position = 0.0;
            if (verticalCursor.vj5N())
            {
                position = ((fA5r)verticalCursor.sj55).b();
            }
            while (verticalCursor.vj5N() && position <= limit)
            {
                var vertical = (fA5r)verticalCursor.sj55;
                position = vertical.b();
                if (vertical.e() == -8)
                {
                    var start = vertical.c();
                    var end = vertical.d();
                    for (var active = patchTree.a().Cursor(); active.vj5N(); active.fj57())
                    {
                        var horizontal = (fA5r)active.sj55;
                        if (start <= horizontal.c() && end >= horizontal.d() && horizontal.b() <= position)
                        {
                            AddPatchIntersection(vertical, horizontal);
                        }
                    }
                }
                verticalCursor.fj57();
            }
            while (cursor.vj5N())
            {
                var endEvent = (fA5r)cursor.sj55;
                patchTree.b(endEvent.c(), endEvent);
                cursor.fj57();
            }
        }

        /// <summary>
        /// Handles the obstacles whose end events share the current b(). Each free interval
        /// overlapping an ending obstacle, that is one with end at or above the obstacle's start
        /// and start at or below its end, is taken out of the tree and closed into a patch up to
        /// the end event. Then the free space is rebuilt from the obstacles still open, as free
        /// intervals starting at the end event. With no end events nothing changes.
        /// </summary>
        private void ProcessObstacleEnds()
        {
            if (endEvents.kqOp())
            {
                return;
            }
            fA5r endEvent = null;
            qqOh createdPatches = null;
            if (linkedPatches)
            {
                createdPatches = new qqOh();
            }
            var obstacleCursor = endEvents.Cursor();
            while (obstacleCursor.vj5N())
            {
                endEvent = (fA5r)obstacleCursor.sj55;
                var obstacleStart = endEvent.c();
                var obstacleEnd = endEvent.d();
                var freeCursor = freeIntervals.a().Cursor();
                var passed = false;
                while (freeCursor.vj5N() && !passed)
                {
                    var freeInterval = (fA5r)freeCursor.sj55;
                    var freeStart = freeInterval.c();
                    var freeEnd = freeInterval.d();
                    // The list is sorted by lower bound, so once a free interval starts above the
                    // obstacle's end, no later one can overlap it and the scan stops.
                    if (freeEnd >= obstacleStart)
                    {
                        if (freeStart > obstacleEnd)
                        {
                            passed = true;
                        }
                        else
                        {
                            var removed = (fA5r)freeIntervals.b(freeStart, freeInterval);
                            // A free interval that began at this same b() would give a patch of
                            // zero width, so it is dropped without a patch.
                            if (endEvent.b() > freeInterval.b())
                            {
                                var patch = AddPatch(freeInterval.b(), freeStart, endEvent.b() - freeInterval.b(), freeEnd - freeStart);
                                if (removed.a() is zaldaNia.Algorithms.Edge)
                                {
                                    patch.n();
                                }
                                removed.a((object)patch);
                                freeInterval.a((object)patch);
                                patch.a(removed, freeInterval);
                                if (linkedPatches)
                                {
                                    createdPatches.Add(patch);
                                    ((hAg9)patch).a(true, removed.sA5f);
                                }
                            }
                        }
                    }
                    freeCursor.fj57();
                }
                obstacleIntervals.b(endEvent.c(), endEvent);
                obstacleCursor.fj57();
            }

            var openStart = 0.0;
            var openEnd = 0.0;
            // endEvent holds the last end event of the group; all of them share the same b(), so
            // any of them gives the x of the new intervals.
            var x = endEvent.b();
            var position = boundingBox.Y;
            var intervalCursor = obstacleIntervals.a().Cursor();
            var freeIntervalCursor = freeIntervals.a().Cursor();
            fA5r newInterval;
            // No obstacle is open any more: the whole height of the box becomes one free interval.
            if (intervalCursor.lj5o == 0)
            {
                eventId += 1;
                newInterval = new fA5r(x, boundingBox.Y, boundingBox.Y + boundingBox.Vj2V, 8, eventId);
                freeIntervals.a(boundingBox.Y, newInterval);
                if (linkedPatches)
                {
                    for (var patches = createdPatches.Cursor(); patches.vj5N(); patches.fj57())
                    {
                        newInterval.a(true, (aAgi)patches.sj55);
                    }
                }
                CollectCrossings();
                return;
            }
            // All free intervals were closed, so one is created for every gap between the merged
            // open obstacles plus the space above the last one. Example with box Y 0 and height
            // 100 and obstacles 10..30, 20..50, 70..80: gaps 0..10 and 50..70, then 80..100, since
            // 20..50 only extends the first block to 50.
            if (freeIntervalCursor.lj5o == 0)
            {
                while (intervalCursor.vj5N())
                {
                    var obstacle = (fA5r)intervalCursor.sj55;
                    var start = obstacle.c();
                    var end = obstacle.d();
                    if (start <= position)
                    {
                        if (end > position)
                        {
                            position = end;
                        }
                    }
                    else
                    {
                        eventId += 1;
                        newInterval = new fA5r(x, position, start, 8, eventId);
                        freeIntervals.a(position, newInterval);
                        if (linkedPatches)
                        {
                            for (var patches = createdPatches.Cursor(); patches.vj5N(); patches.fj57())
                            {
                                newInterval.a(true, (aAgi)patches.sj55);
                            }
                        }
                        position = end;
                    }
                    intervalCursor.fj57();
                }
                eventId += 1;
                newInterval = new fA5r(x, position, boundingBox.Y + boundingBox.Vj2V, 8, eventId);
                freeIntervals.a(position, newInterval);
                if (linkedPatches)
                {
                    for (var patches = createdPatches.Cursor(); patches.vj5N(); patches.fj57())
                    {
                        newInterval.a(true, (aAgi)patches.sj55);
                    }
                }
                CollectCrossings();
                return;
            }
            // Mixed case: the gaps between merged obstacles are walked from the bottom of the box,
            // and a new interval is made only for a gap where the next surviving free interval
            // starts above the gap's end. A surviving interval that starts at or below the gap's
            // end counts as already covering that gap, and the cursor moves past it.
            while (position < boundingBox.Y + boundingBox.Vj2V)
            {
                var gapFound = false;
                while (intervalCursor.vj5N() && !gapFound)
                {
                    var obstacle = (fA5r)intervalCursor.sj55;
                    var start = obstacle.c();
                    var end = obstacle.d();
                    if (start <= position)
                    {
                        if (end > position)
                        {
                            position = end;
                        }
                    }
                    else
                    {
                        gapFound = true;
                        openStart = position;
                        openEnd = start;
                        position = end;
                    }
                    intervalCursor.fj57();
                }
                // No further obstacle starts above position, so the final gap runs to the top of
                // the box and ends the loop.
                if (!gapFound)
                {
                    openStart = position;
                    openEnd = boundingBox.Y + boundingBox.Vj2V;
                    position = openEnd;
                }
                if (freeIntervalCursor.vj5N() && !(((fA5r)freeIntervalCursor.sj55).c() > openEnd))
                {
                    freeIntervalCursor.fj57();
                }
                else
                {
                    eventId += 1;
                    newInterval = new fA5r(x, openStart, openEnd, 8, eventId);
                    freeIntervals.a(openStart, newInterval);
                    if (linkedPatches)
                    {
                        for (var patches = createdPatches.Cursor(); patches.vj5N(); patches.fj57())
                        {
                            newInterval.a(true, (aAgi)patches.sj55);
                        }
                    }
                }
            }
            CollectCrossings();
        }

        /// <summary>
        /// Handles the obstacles whose start events share the current b(). Every free interval
        /// overlapping a new obstacle is replaced by the parts that stick out below and above it,
        /// both starting at the start event. Example: free interval 0..100 opened at 5 and obstacle
        /// 40..60 starting at 20 give intervals 0..40 and 60..100 from 20, and a patch from 5 of
        /// width 15 and height 100. The obstacle is then added to the open obstacles.
        /// </summary>
        private void ProcessObstacleStarts()
        {
            if (startEvents.kqOp())
            {
                return;
            }
            var obstacleCursor = startEvents.Cursor();
            while (obstacleCursor.vj5N())
            {
                var startEvent = (fA5r)obstacleCursor.sj55;
                var obstacleStart = startEvent.c();
                var obstacleEnd = startEvent.d();
                var freeCursor = freeIntervals.a().Cursor();
                var passed = false;
                while (freeCursor.vj5N() && !passed)
                {
                    var freeInterval = (fA5r)freeCursor.sj55;
                    var freeStart = freeInterval.c();
                    var freeEnd = freeInterval.d();
                    if (freeEnd >= obstacleStart)
                    {
                        if (freeStart > obstacleEnd)
                        {
                            passed = true;
                        }
                        else
                        {
                            var removed = (fA5r)freeIntervals.b(freeStart, freeInterval);
                            fA5r lower = null;
                            if (freeStart < obstacleStart)
                            {
                                eventId += 1;
                                lower = new fA5r(startEvent.b(), freeStart, obstacleStart, 8, eventId);
                                freeIntervals.a(freeStart, lower);
                            }
                            fA5r upper = null;
                            if (freeEnd > obstacleEnd)
                            {
                                eventId += 1;
                                upper = new fA5r(startEvent.b(), obstacleEnd, freeEnd, 8, eventId);
                                freeIntervals.a(obstacleEnd, upper);
                            }
                            // An interval opened at this same b() closes without a patch; when
                            // linking, the new parts take over the patches stored on it in sA5f,
                            // so the chain of neighbours is not broken.
                            if (startEvent.b() > freeInterval.b())
                            {
                                var patch = AddPatch(freeInterval.b(), freeStart, startEvent.b() - freeInterval.b(), freeEnd - freeStart);
                                if (removed.a() is zaldaNia.Algorithms.Edge)
                                {
                                    patch.n();
                                }
                                removed.a((object)patch);
                                freeInterval.a((object)patch);
                                patch.a(removed, freeInterval);
                                // When linking, each new part gets the just closed patch through
                                // a(true, ...), and the patch is linked to the patches held in the
                                // removed interval's sA5f.
                                if (linkedPatches)
                                {
                                    if (lower != null)
                                    {
                                        lower.a(true, patch);
                                    }
                                    if (upper != null)
                                    {
                                        upper.a(true, patch);
                                    }
                                    ((hAg9)patch).a(true, removed.sA5f);
                                }
                            }
                            else if (linkedPatches)
                            {
                                if (lower != null)
                                {
                                    for (var patches = freeInterval.sA5f.Cursor(); patches.vj5N(); patches.fj57())
                                    {
                                        lower.a(true, (aAgi)patches.sj55);
                                    }
                                }
                                if (upper != null)
                                {
                                    for (var patches = freeInterval.sA5f.Cursor(); patches.vj5N(); patches.fj57())
                                    {
                                        upper.a(true, (aAgi)patches.sj55);
                                    }
                                }
                            }
                        }
                    }
                    freeCursor.fj57();
                }
                obstacleIntervals.a(startEvent.c(), startEvent);
                obstacleCursor.fj57();
            }
            CollectCrossings();
        }

        /// <summary>
        /// Matches node obstacles against the free intervals around them after every change. Both
        /// sets are walked in order of lower bound; for each pair of neighbouring free intervals, a
        /// node lying between them is recorded on side 1 of the lower one and side 2 of the upper
        /// one. Equal bounds become contacts; a gap becomes a crossing unless an edge segment lies
        /// in it. Edge obstacles take no part except as blockers, and an empty set of either kind
        /// records nothing.
        /// </summary>
        private void CollectCrossings()
        {
            var obstacleCursor = obstacleIntervals.a().Cursor();
            var freeCursor = freeIntervals.a().Cursor();
            if (obstacleCursor.lj5o == 0)
            {
                return;
            }
            if (freeCursor.lj5o == 0)
            {
                return;
            }
            var edgeObstacles = new qqOh();
            obstacleCursor.nj5c();
            while (obstacleCursor.vj5N())
            {
                var obstacle = (fA5r)obstacleCursor.sj55;
                if (obstacle.a() is zaldaNia.Algorithms.Edge)
                {
                    edgeObstacles.Add(obstacle);
                }
                obstacleCursor.fj57();
            }
            obstacleCursor.nj5c();
            var previous = (fA5r)freeCursor.sj55;
            var previousStart = previous.c();
            var previousEnd = previous.d();
            // Free intervals get their working patch on first sight, because AddNodeCrossing and
            // AddNodeContact fetch it without a null check.
            if (eventWorkingPatches.Get(previous) == null)
            {
                eventWorkingPatches.a(previous, new vANU());
            }
            freeCursor.fj57();
            while (freeCursor.vj5N())
            {
                var current = (fA5r)freeCursor.sj55;
                var currentStart = current.c();
                var currentEnd = current.d();
                if (eventWorkingPatches.Get(current) == null)
                {
                    eventWorkingPatches.a(current, new vANU());
                }
                var passed = false;
                while (obstacleCursor.vj5N() && !passed)
                {
                    var obstacle = (fA5r)obstacleCursor.sj55;
                    var obstacleStart = obstacle.c();
                    var obstacleEnd = obstacle.d();
                    if (obstacle.a() is zaldaNia.Algorithms.Edge)
                    {
                        obstacleCursor.fj57();
                    }
                    else if (obstacleEnd <= previousStart)
                    {
                        if (obstacleEnd != previousStart)
                        {
                            AddUnblockedNodeCrossing(edgeObstacles, obstacle, previous, 2);
                        }
                        else
                        {
                            AddNodeContact(obstacle, previous, 2);
                        }
                        obstacleCursor.fj57();
                    }
                    else if (obstacleStart >= previousEnd && obstacleEnd <= currentStart)
                    {
                        // the obstacle lies between the two free intervals
                        if (obstacleStart == previousEnd)
                        {
                            AddNodeContact(obstacle, previous, 1);
                        }
                        else
                        {
                            AddUnblockedNodeCrossing(edgeObstacles, obstacle, previous, 1);
                        }
                        if (obstacleEnd == currentStart)
                        {
                            AddNodeContact(obstacle, current, 2);
                        }
                        else
                        {
                            AddUnblockedNodeCrossing(edgeObstacles, obstacle, current, 2);
                        }
                        obstacleCursor.fj57();
                    }
                    else
                    {
                        // The obstacle lies above the current free interval, so it is left for the
                        // next pair.
                        passed = true;
                    }
                }
                previous = current;
                previousStart = currentStart;
                previousEnd = currentEnd;
                freeCursor.fj57();
            }
            // Obstacles left after the last free interval are compared with that interval only, on
            // side 1 if they lie above it and on side 2 if they lie below it.
            while (obstacleCursor.vj5N())
            {
                var obstacle = (fA5r)obstacleCursor.sj55;
                var obstacleStart = obstacle.c();
                var obstacleEnd = obstacle.d();
                if (!(obstacle.a() is zaldaNia.Algorithms.Edge))
                {
                    if (obstacleStart >= previousEnd)
                    {
                        if (obstacleStart != previousEnd)
                        {
                            AddUnblockedNodeCrossing(edgeObstacles, obstacle, previous, 1);
                        }
                        else
                        {
                            AddNodeContact(obstacle, previous, 1);
                        }
                    }
                    if (obstacleEnd <= previousStart)
                    {
                        if (obstacleEnd != previousStart)
                        {
                            AddUnblockedNodeCrossing(edgeObstacles, obstacle, previous, 2);
                        }
                        else
                        {
                            AddNodeContact(obstacle, previous, 2);
                        }
                    }
                }
                obstacleCursor.fj57();
            }
        }

        // Records the crossing unless an edge segment lies between the obstacle and the free interval.
        private void AddUnblockedNodeCrossing(qqOh edgeObstacles, fA5r obstacle, fA5r freeInterval, sbyte side)
        {
            var blocked = false;
            var obstacleStart = obstacle.c();
            var obstacleEnd = obstacle.d();
            var freeStart = freeInterval.c();
            var freeEnd = freeInterval.d();
            // Side 2 means the obstacle lies below the free interval: an edge segment ending
            // anywhere from the obstacle's end to the interval's start blocks the view. Example:
            // obstacle ending at 30, interval starting at 50 and a segment ending at 40 means no
            // crossing is recorded. Side 1 checks segment starts between the interval's end and
            // the obstacle's start.
            if (side == 2)
            {
                for (var cursor = edgeObstacles.Cursor(); cursor.vj5N() && !blocked; cursor.fj57())
                {
                    var end = ((fA5r)cursor.sj55).d();
                    if (end >= obstacleEnd && end <= freeStart)
                    {
                        blocked = true;
                    }
                }
            }
            else
            {
                for (var cursor = edgeObstacles.Cursor(); cursor.vj5N() && !blocked; cursor.fj57())
                {
                    var start = ((fA5r)cursor.sj55).c();
                    if (start <= obstacleStart && start >= freeEnd)
                    {
                        blocked = true;
                    }
                }
            }
            if (!blocked)
            {
                AddNodeCrossing(obstacle, freeInterval, side);
            }
        }

        /// <summary>
        /// Adds a start and an end event for the box of every observable node, sharing one id, and
        /// gives the start event its working patch. Nodes flagged in the zAN5.UANo provider are
        /// shrunk to a 1 by 1 box centered on (ajKU, EjKF), so they still block and cannot vanish
        /// with zero size.
        /// </summary>
        private void AddNodeEvents()
        {
            IDataProvider pointNodes = graph.ijb7(zAN5.UANo);
            for (gqJh nodes = observableNodes.iqsw(); nodes.vj5N(); nodes.fj57())
            {
                rAp6 node = nodes.qjnJ;
                vAxE box = graph.QjaU(node);
                if (pointNodes != null && pointNodes.GetBool(node))
                {
                    box = new vAxE(graph.ajKU(node) - 0.5, graph.EjKF(node) - 0.5, 1, 1);
                }
                double left = box.X;
                double right = left + box.Width;
                double top = box.Y;
                double bottom = top + box.Height;
                eventId += 1;
                fA5r startEvent = AddStartEvent(events, left, top, bottom, eventId, node);
                eventWorkingPatches.a(startEvent, new vANU());
                AddEndEvent(events, right, top, bottom, eventId, node);
            }
        }

        #endregion

        #region Find Intersections

        /// <summary>
        /// Tells whether the segment from first to second leaves node at a port fixed on that side.
        /// The segment's direction is turned into a side code, swapped between the sweeps because
        /// the horizontal sweep works on the transposed graph. Then every edge of the node not
        /// flagged in ignoredEdges is checked: a source or target constraint with VjIt() true,
        /// matching either by vjIS() or by BjIn() equal to the side code, matches when its port
        /// lies within 1 of the segment's line. Otherwise the port candidates of both ends are
        /// tried.
        /// </summary>
        internal virtual bool a(rAp6 node, fhpl first, fhpl second, IDataProvider ignoredEdges)
        {
            sbyte direction = 0;
            // Determine the side of the node the segment leaves to.
            if (!verticalSweep)
            {
                // Only axis-parallel segments get a side code; a diagonal or zero-length segment
                // keeps 0.
                if (first.rhp3 == second.rhp3 && first.LhpO < second.LhpO)
                {
                    direction = 4;
                }
                else if (first.rhp3 == second.rhp3 && first.LhpO > second.LhpO)
                {
                    direction = 8;
                }
                else if (first.LhpO == second.LhpO && first.rhp3 < second.rhp3)
                {
                    direction = 2;
                }
                else if (first.LhpO == second.LhpO && first.rhp3 > second.rhp3)
                {
                    direction = 1;
                }
            }
            else
            {
                if (first.rhp3 == second.rhp3 && first.LhpO < second.LhpO)
                {
                    direction = 2;
                }
                else if (first.rhp3 == second.rhp3 && first.LhpO > second.LhpO)
                {
                    direction = 1;
                }
                else if (first.LhpO == second.LhpO && first.rhp3 < second.rhp3)
                {
                    direction = 4;
                }
                else if (first.LhpO == second.LhpO && first.rhp3 > second.rhp3)
                {
                    direction = 8;
                }
            }
            var portDirection = (int)LllN.Olld(Jlly.Create((Nqzi)direction, false)).WjI7();
            graph.ijb7(Ulh1.Wlhm);
            graph.ijb7(Ulh1.Rlhp);
            for (fqJR edges = node.QApv(); edges.vj5N(); edges.fj57())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                if (ignoredEdges.GetBool(edge))
                {
                    continue;
                }
                if (edge.Source == node)
                {
                    var sourceConstraint = Jlly.zllz(graph, edge);
                    if (sourceConstraint != null && sourceConstraint.VjIt()
                        && (sourceConstraint.vjIS() || (sbyte)sourceConstraint.BjIn() == direction))
                    {
                        var port = graph.ajbS(edge);
                        // A horizontal segment matches a port whose rhp3 is within 1 of its own,
                        // and a vertical segment matches one whose LhpO is within 1.
                        if (first.rhp3 == second.rhp3 && Math.Abs(first.rhp3 - port.rhp3) < 1)
                        {
                            return true;
                        }
                        if (first.LhpO == second.LhpO && Math.Abs(first.LhpO - port.LhpO) < 1)
                        {
                            return true;
                        }
                    }
                }
                if (edge.Target == node)
                {
                    var targetConstraint = Jlly.QlhH(graph, edge);
                    if (targetConstraint != null && targetConstraint.VjIt()
                        && (targetConstraint.vjIS() || (sbyte)targetConstraint.BjIn() == direction))
                    {
                        var port = graph.wjaN(edge);
                        if (first.rhp3 == second.rhp3 && Math.Abs(first.rhp3 - port.rhp3) < 1)
                        {
                            return true;
                        }
                        if (first.LhpO == second.LhpO && Math.Abs(first.LhpO - port.LhpO) < 1)
                        {
                            return true;
                        }
                    }
                }
                // Candidates are tried for both ends of the edge, whichever end the node is.
                if (HasMatchingPortCandidate(edge, true, portDirection, node, first, second))
                {
                    return true;
                }
                if (HasMatchingPortCandidate(edge, false, portDirection, node, first, second))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true when a candidate for the given end of the edge has XjIk set, accepts the
        /// given direction, and lies within 1 of the segment's line. The candidate's place is its
        /// offset (Qjx2, VjIx) added to the node's JjK9 point. A null or empty candidate set gives
        /// false.
        /// </summary>
        private bool HasMatchingPortCandidate(zaldaNia.Algorithms.Edge edge, bool source, int direction, rAp6 node, fhpl first, fhpl second)
        {
            var candidates = oAxz.b(graph, edge, source);
            if (candidates == null || mqf8.a(candidates))
            {
                return false;
            }
            var cursor = mqf8.b(candidates);
            while (cursor.HasNext())
            {
                var candidate = (LllN)cursor.Next();
                if (!candidate.XjIk || !candidate.WjIM((lqzF)direction))
                {
                    continue;
                }
                var location = fhpl.Add(graph.JjK9(node), new fhpl(candidate.Qjx2(), candidate.VjIx()));
                if (first.rhp3 == second.rhp3 && Math.Abs(first.rhp3 - location.rhp3) < 1)
                {
                    return true;
                }
                if (first.LhpO == second.LhpO && Math.Abs(first.LhpO - location.LhpO) < 1)
                {
                    return true;
                }
            }
            return false;
        }

        private void AddEdgeSegmentEvents()
        {
            // Flags every obstacle edge in a boolean map, which is then passed as ignoredEdges, so
            // ports of other obstacle edges never excuse a segment from being an obstacle.
            XqXT obstacleEdges = uhOT.BhOM(new bool[graph.E]);
            for (fqJR edges = additionalObstacles.thhs(); edges.vj5N(); edges.fj57())
            {
                obstacleEdges.SetBool(edges.SjnK, true);
            }
            IDataProvider pointNodes = graph.ijb7(zAN5.UANo);
            // For each obstacle edge, only segments whose two points differ in rhp3 by less than
            // 0.01 become obstacles, so in each sweep only the segments parallel to the sweep line
            // block it. Each such segment gives a box from rhp3 ± sideHalo and from the smaller to
            // the larger LhpO ± segmentHalo.
            for (fqJR edges = additionalObstacles.thhs(); edges.vj5N(); edges.fj57())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                double segmentHalo = halo;
                double sideHalo = halo;
                // Edges leaving a point node get a halo of 1 instead of the configured one.
                if (pointNodes != null && pointNodes.GetBool(edge.Source))
                {
                    segmentHalo = sideHalo = 1;
                }
                qqOh points = graph.njav(edge);
                // An edge with no points adds no obstacles.
                if (points.kqOp())
                {
                    continue;
                }
                HhGx cell = points.kqOD;
                fhpl previous = (fhpl)cell.AhGX;
                int index = 0;
                for (cell = cell.ShGg(); cell != null; cell = cell.ShGg(), index++)
                {
                    fhpl current = (fhpl)cell.AhGX;
                    if (Math.Abs(previous.rhp3 - current.rhp3) < 0.01)
                    {
                        // segments that end at a matching port are no obstacles
                        bool atPort = (index == 0 && a(edge.Source, previous, current, (IDataProvider)obstacleEdges))
                            || (index == points.Count - 2 && a(edge.Target, current, previous, (IDataProvider)obstacleEdges));
                        if (!atPort)
                        {
                            double min = Math.Min(previous.LhpO, current.LhpO);
                            double max = Math.Max(previous.LhpO, current.LhpO);
                            // For the segment two before the last, when the following segment ends
                            // at a matching target port, the segment is shortened instead of
                            // widened, but at most by half its length. Example with halo 3 and
                            // points 10 and 20: segmentHalo becomes max(-3, -5) = -3 and the box
                            // runs 13..17; with 10 and 14 it becomes -2 and the box shrinks to
                            // 12..12.
                            if (index == points.Count - 3)
                            {
                                fhpl next = (fhpl)cell.ShGg().AhGX;
                                if (a(edge.Target, next, current, (IDataProvider)obstacleEdges))
                                {
                                    segmentHalo = -segmentHalo;
                                    segmentHalo = Math.Max(segmentHalo, 0.5 * (min - max));
                                }
                            }
                            eventId += 1;
                            AddStartEvent(events, previous.rhp3 - sideHalo, min - segmentHalo, max + segmentHalo, eventId,
                                edge);
                            AddEndEvent(events, previous.rhp3 + sideHalo, min - segmentHalo, max + segmentHalo, eventId,
                                edge);
                            edgeSegmentCount++;
                        }
                    }
                    previous = current;
                }
            }
        }

        private void AddHorizontalPatchEvents()
        {
            for (var cursor = horizontalPatches.Cursor(); cursor.vj5N(); cursor.fj57())
            {
                var patch = (aAgi)cursor.sj55;
                eventId += 1;
                AddStartEvent(horizontalPatchEvents, patch.eAgM.rhp3, patch.eAgM.LhpO, patch.OAgN.LhpO, eventId, patch);
                AddEndEvent(horizontalPatchEvents, patch.OAgN.rhp3, patch.eAgM.LhpO, patch.OAgN.LhpO, eventId, patch);
            }
            horizontalPatchEvents.iqOg(new pAxI());
        }

        private void AddVerticalPatchEvents()
        {
            for (var cursor = verticalPatches.Cursor(); cursor.vj5N(); cursor.fj57())
            {
                var patch = (aAgi)cursor.sj55;
                eventId += 1;
                AddStartEvent(verticalPatchEvents, patch.eAgM.rhp3, patch.eAgM.LhpO, patch.OAgN.LhpO, eventId, patch);
                AddEndEvent(verticalPatchEvents, patch.OAgN.rhp3, patch.eAgM.LhpO, patch.OAgN.LhpO, eventId, patch);
            }
            verticalPatchEvents.iqOg(new pAxI());
        }

        /// <summary>
        /// Creates a start event tagged 8 at the given position over start..end, attaches the owner
        /// and appends it to the target list.
        /// </summary>
        private fA5r AddStartEvent(qqOh target, double position, double start, double end, long id, object owner)
        {
            fA5r startEvent = new fA5r(position, start, end, 8, id);
            startEvent.a(owner);
            target.Add(startEvent);
            return startEvent;
        }

        /// <summary>
        /// Creates the matching end event tagged -8, attached to the same owner, with the same id
        /// as its start event.
        /// </summary>
        private fA5r AddEndEvent(qqOh target, double position, double start, double end, long id, object owner)
        {
            fA5r endEvent = new fA5r(position, start, end, -8, id);
            endEvent.a(owner);
            target.Add(endEvent);
            return endEvent;
        }

        #endregion

        #region Nested type: GAxW

        /// <summary>
        /// Binary search tree of items keyed by double, used as an ordered set of intervals by
        /// their lower bound. Equal keys go to the right, so several intervals may share a key, and
        /// removal uses the comparer to pick the right one among them. Nothing balances the tree,
        /// so its depth depends on insertion order.
        /// </summary>
        internal class GAxW
        {
            private lAxr root;

            private int count;

            private PAxD comparer;
            private readonly tAdM owner;

            public GAxW(tAdM owner, PAxD comparer)
            {
                this.owner = owner;
                this.comparer = comparer;
                root = null;
                count = 0;
            }

            /// <summary>
            /// Walks down from the root, going left for smaller keys and right otherwise, and hangs
            /// the new node under the last node met. It returns true in both cases.
            /// </summary>
            public virtual bool a(double key, object item)
            {
                if (count == 0)
                {
                    root = new lAxr(owner, key, item);
                    count++;
                    return true;
                }
                lAxr parent = root;
                lAxr current = root;
                while (current != null)
                {
                    parent = current;
                    if (key < current.rAxn)
                    {
                        current = current.JAxt;
                        continue;
                    }
                    current = current.cAxL;
                }
                var node = new lAxr(owner, key, item);
                if (key < parent.rAxn)
                {
                    parent.JAxt = node;
                }
                else
                {
                    parent.cAxL = node;
                }
                count++;
                return true;
            }

            // Returns the parent and the node with the given key, or two nulls.
            private lAxr[] FindNode(lAxr start, double key)
            {
                var result = new lAxr[2];
                var parent = start;
                var current = start;
                var found = false;
                // The search stops at the first node whose key equals the given one, so among
                // equal keys the one nearest to start is found.
                while (current != null && !found)
                {
                    if (key == current.rAxn)
                    {
                        found = true;
                    }
                    else
                    {
                        parent = current;
                        if (key < current.rAxn)
                        {
                            current = current.JAxt;
                        }
                        else
                        {
                            current = current.cAxL;
                        }
                    }
                }
                if (!found)
                {
                    result[0] = null;
                    result[1] = null;
                }
                else
                {
                    result[0] = parent;
                    result[1] = current;
                }
                return result;
            }

            /// <summary>
            /// Removes the item equal to the given one under the comparer and with the given key,
            /// and returns the stored object, or null when there is none. Equal keys lie to the
            /// right, so after a key match that is not the item, the search continues in that
            /// node's right subtree. The node is then replaced by its left child, by its right
            /// child, or by the smallest node of its right subtree.
            /// </summary>
            public virtual object b(double key, object item)
            {
                if (count == 0)
                {
                    return null;
                }
                bool found = false;
                lAxr parent = root;
                lAxr current = root;
                while (current != null && !found)
                {
                    var match = FindNode(current, key);
                    if (match[0] == null && match[1] == null)
                    {
                        break;
                    }
                    // When FindNode finds the key at the node where it started, it returns that
                    // node as its own parent, so the parent found so far is kept.
                    if (match[0] != match[1])
                    {
                        parent = match[0];
                    }
                    current = match[1];
                    if (comparer.mjN9(item, current.tAxs))
                    {
                        found = true;
                    }
                    else
                    {
                        parent = current;
                        current = current.cAxL;
                    }
                }
                if (!found)
                {
                    return null;
                }
                lAxr removed = current;
                if (removed.cAxL == null)
                {
                    current = current.JAxt;
                }
                else if (removed.cAxL.JAxt == null)
                {
                    current = current.cAxL;
                    current.JAxt = removed.JAxt;
                }
                else
                {
                    lAxr minimumParent = current.cAxL;
                    while (minimumParent.JAxt.JAxt != null)
                    {
                        minimumParent = minimumParent.JAxt;
                    }
                    current = minimumParent.JAxt;
                    minimumParent.JAxt = current.cAxL;
                    current.JAxt = removed.JAxt;
                    current.cAxL = removed.cAxL;
                }
                // parent is still the removed node only when the match was the root, so the
                // replacement becomes the new root.
                if (parent == removed)
                {
                    root = current;
                }
                else if (removed.rAxn < parent.rAxn)
                {
                    parent.JAxt = current;
                }
                else
                {
                    parent.cAxL = current;
                }
                count--;
                return removed.tAxs;
            }

            /// <summary>
            /// Returns the items in key order, using an explicit stack instead of recursion. The
            /// stack never holds more nodes than the tree, so count is enough capacity.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName]
            public virtual qqOh a()
            {
                var items = new qqOh();
                var stack = new FixedCapacityStack(count);
                var node = root;
                while (true)
                {
                    while (node != null)
                    {
                        stack.Push(node);
                        node = node.JAxt;
                    }
                    if (stack.IsEmpty())
                    {
                        return items;
                    }
                    node = (lAxr)stack.Pop();
                    items.Add(node.tAxs);
                    node = node.cAxL;
                }
            }

            private qqOh CollectInOrder(lAxr node, qqOh items)
            {
                if (node != null)
                {
                    CollectInOrder(node.JAxt, items);
                    items.Add(node.tAxs);
                    CollectInOrder(node.cAxL, items);
                }
                return items;
            }
        }

        #endregion

        #region Nested type: lAxr

        /// <summary>
        /// Tree node of GAxW: JAxt holds smaller keys, cAxL holds equal or larger keys, rAxn is the
        /// key and tAxs the stored item.
        /// </summary>
        internal class lAxr
        {
            internal lAxr JAxt;

            internal lAxr cAxL;

            internal double rAxn;

            internal object tAxs;
            private readonly tAdM owner;

            public lAxr(tAdM owner, double key, object item)
            {
                this.owner = owner;
                JAxt = null;
                cAxL = null;
                rAxn = key;
                tAxs = item;
            }
        }

        #endregion

        #region Nested type: BAxv

        /// <summary>
        /// Box around a patch for the pairwise overlap search, keeping the patch so a reported pair
        /// leads back to it. Its origin is eAgM with rhp3 as first and LhpO as second value, and
        /// its size is the difference to OAgN.
        /// </summary>
        internal class BAxv : vAxE
        {
            internal aAgi dAxB;

            internal BAxv(aAgi patch)
                : base(patch.eAgM.rhp3, patch.eAgM.LhpO, patch.OAgN.rhp3 - patch.eAgM.rhp3, patch.OAgN.LhpO - patch.eAgM.LhpO)
            {
                dAxB = patch;
            }

            [System.Runtime.CompilerServices.SpecialName]
            public override vAxE sjev()
            {
                return this;
            }
        }

        #endregion

        #region Nested type: YAx8

        /// <summary>
        /// Treats two events as the same item when their f() values are equal.
        /// </summary>
        internal class YAx8 : PAxD
        {
            public override bool mjN9(object first, object second)
            {
                return ((fA5r)first).f() == ((fA5r)second).f();
            }
        }

        #endregion

        #region Nested type: IntersectionCollector

        /// <summary>
        /// Receives the overlapping box pairs found for TjN1 and records those that pass its checks
        /// as crossing patches.
        /// </summary>
        private sealed class IntersectionCollector : lAu0.wAuB
        {
            private readonly DqDb first;
            private readonly DqDb second;
            private readonly DqDb intersection;
            private readonly double minimumSize;
            private readonly tAdM owner;

            public IntersectionCollector(tAdM owner, DqDb first, DqDb second, DqDb intersection, double minimumSize)
            {
                this.owner = owner;
                this.first = first;
                this.second = second;
                this.intersection = intersection;
                this.minimumSize = minimumSize;
            }

            /// <summary>
            /// Only pairs whose patches have different y() values are considered. The boxes are
            /// copied into the reused rectangles and intersected; an overlap of 0.01 or less in
            /// either extent is ignored. Otherwise each patch is added to the other's list, the
            /// same bookkeeping as AddPatchIntersection.
            /// </summary>
            public void Ej2q(object firstBox, object secondBox)
            {
                var box = (BAxv)firstBox;
                var otherBox = (BAxv)secondBox;
                if (box.dAxB.y() != otherBox.dAxB.y())
                {
                    first.Mjsp(box.BAxN, box.cAx7, box.EhmX, box.rhmJ);
                    second.Mjsp(otherBox.BAxN, otherBox.cAx7, otherBox.EhmX, otherBox.rhmJ);
                    DqDb.JqDi(first, second, intersection);
                    if (intersection.oqDk <= minimumSize || intersection.DqDc <= minimumSize)
                    {
                        return;
                    }
                    ((qqOh)owner.patchIntersections.Get(box.dAxB)).Add(otherBox.dAxB);
                    ((qqOh)owner.patchIntersections.Get(otherBox.dAxB)).Add(box.dAxB);
                    owner.intersectionCount++;
                }
            }
        }

        #endregion

        #region Nested type: pAxI

        /// <summary>
        /// Sorts events by b(), then c(), then d(), each compared by aA0I.uA6H; events equal in all
        /// three compare as equal, so a start and an end of the same range keep no fixed order.
        /// </summary>
        internal class pAxI : IComparer<object>
        {
            public virtual int Compare(object x, object y)
            {
                var result = aA0I.uA6H(((fA5r)x).b(), ((fA5r)y).b());
                if (result != 0)
                {
                    return result;
                }
                result = aA0I.uA6H(((fA5r)x).c(), ((fA5r)y).c());
                if (result != 0)
                {
                    return result;
                }
                result = aA0I.uA6H(((fA5r)x).d(), ((fA5r)y).d());
                return result;
            }
        }

        #endregion
    }
}
