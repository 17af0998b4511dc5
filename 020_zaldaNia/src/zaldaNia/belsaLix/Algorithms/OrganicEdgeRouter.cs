/*
 * Routes graph edges around nodes with a force-directed simulation. ApplyLayout may run a core
 * layout first. When HandleNodeOverlaps is set, it merges nodes that share a position. It then
 * puts a circular obstacle around every node and files the obstacles in a uniform grid. For each
 * affected edge it builds a chain of vertices from the edge's current route; if the chain crosses
 * an obstacle, or RouteAllEdges is set, it refines the chain from coarse to fine while springs
 * pull each vertex toward its neighbours and obstacle repulsion pushes it away. Per-vertex
 * temperatures set the step size and shrink when a vertex's force keeps reversing. Routing state
 * lives in fields that Initialize fills and Cleanup drops, so calls on one instance must not
 * overlap.
 */
using System;
using zaldaNia.Algorithms;
using zaldaNia.Utils;



namespace zaldaNia.belsaLix.Algorithms
{
    ///
    /// An organic edge router produces edge routes based on force-directed
    /// layout techniques.
    /// 
    /// Edges that cross node obstacles are turned into chains of vertices which are
    /// pushed away from the nodes. Only the edges marked by 
    /// are routed; if no such data provider is registered, all edges are routed.
    /// 
    public class OrganicEdgeRouter : mqZr, jAYF
    {
        /// <summary>
        /// Optional layout that ApplyLayout runs on the graph before any edge is routed; null skips
        /// that step.
        /// </summary>
        private jAYF coreLayout;
        private LqyC graph;
        private DqDb bounds;
        /// <summary>
        /// Running sum of the squared temperatures of the interior vertices plus the constant from
        /// ResetTemperatures. UpdateTemperature keeps it current, and RouteEdge stops iterating
        /// once its average per vertex is low enough.
        /// </summary>
        private double totalHeat;
        /// <summary>
        /// Spatial index indexed as grid[row][column]. A cell lists every obstacle whose bounding
        /// square touches it, so one obstacle can sit in several cells.
        /// </summary>
        private Lqf3[][] grid;
        /// <summary>
        /// Chain of vertices for the edge being routed; its first and last cells are the fixed end
        /// points.
        /// </summary>
        private qqOh vertices;
        /// <summary>
        /// Vertices released by earlier routes, reused by CreateVertex to avoid new allocations.
        /// </summary>
        private qqOh vertexPool;
        private double cellWidth;
        private double cellHeight;
        private int columnCount;
        private int rowCount;
        /// <summary>
        /// Query counter. Each grid query raises it and marks every obstacle it visits, so an
        /// obstacle listed in several cells is handled only once per query.
        /// </summary>
        private int stamp;
        private hqDO random;
        private double initialTemperature;
        private double maxTemperature;
        private double minTemperature;
        private double influenceRadius;
        /// <summary>
        /// Node indexes of the current edge's end nodes; their obstacles are skipped so an edge is
        /// not pushed away from the nodes it connects.
        /// </summary>
        private int sourceIndex;
        private int targetIndex;
        private khli abortHandler;
        /// <summary>
        /// User setting, but RouteEdge scales it temporarily for coarse rounds and sets it back
        /// before it returns.
        /// </summary>
        private double minimumDistance;
        private bool prepareAffectedEdges;
        private bool keepExistingBends;
        private bool routeAllEdges;
        /// <summary>
        /// All node obstacles, in the order the node cursor visits them; ShrinkOverlappingObstacles
        /// compares them pairwise.
        /// </summary>
        private Lqf3 obstacles;

        /// 
        /// Constructs a new instance with a minimum distance of 10.
        /// 
        public OrganicEdgeRouter() : this(10.0) {}

        /// <summary>
        /// On by default, so a new instance merges nodes that share a position unless told not to.
        /// </summary>
        private bool handleNodeOverlaps = true;

        /// <summary>
        /// Assigns through the property so that a negative value throws ArgumentException here too.
        /// </summary>
        internal OrganicEdgeRouter(double minimumDistance)
        {
            MinimumDistance = minimumDistance;
        }

        /// 
        /// Constructs a new instance using the given core layout algorithm.
        /// 
        public OrganicEdgeRouter([CanBeNull] jAYF core) : this(10.0)
        {
            coreLayout = core;
        }

        /// 
        /// Gets or sets whether nodes at the same position are merged during routing,
        /// whether obstacles of overlapping nodes are shrunk and whether existing bends
        /// that lie close together are thinned out.
        /// 
        public virtual bool HandleNodeOverlaps
        {
            get { return handleNodeOverlaps; }
            set { handleNodeOverlaps = value; }
        }

        ///
        /// Performs the layout for the given graph. The core layout is applied first,
        /// then the affected edges are routed.
        /// 
        public virtual void ApplyLayout([NotNull] LqyC graph)
        {
            // Records whether this call added the marker below, so that only this call removes it
            // at the end.
            bool nodeSizeModified = false;
            // The marker keeps SetupGraph to one run per graph, even when ApplyLayout is
            // re-entered for the same graph while the marker is registered.
            if (graph.ijb7(OrganicEdgeRouterNodeSizeCheckedDpKey) == null)
            {
                // this is done only once for a graph
                SetupGraph(graph);
                graph.ujeh(OrganicEdgeRouterNodeSizeCheckedDpKey, Jh3E.oh3x(true));
                nodeSizeModified = true;
            }

            if (coreLayout != null)
            {
                coreLayout.ApplyLayout(graph);
            }

            // find out edges that should be routed using the organic edge router
            IDataProvider affectedEdges = graph.ijb7(AffectedEdgesDpKey);
            // Returns early with no routing when the graph has no edges or the provider marks none
            // of them.
            if (HasAffectedEdges(graph, affectedEdges))
            {
                // Its nYq9 is called inside the long loops of ShrinkOverlappingObstacles and
                // RouteEdge.
                abortHandler = khli.shl7(graph);
                AffectedEdgesStage stage = new AffectedEdgesStage();
                // With PrepareAffectedEdges, the stage is configured with AffectedEdgesDpKey
                // before routing and restored after the KlRg router has run.
                if (prepareAffectedEdges)
                {
                    stage.PjkK = AffectedEdgesDpKey;
                    stage.pjsS(true);
                    stage.Prepare(graph);
                }

                // Receives, through xjbP, the edges and nodes that MergeNodes replaces;
                // RestoreMergedNodes calls xY6i on it before copying routes back.
                chOO hider = new chOO(graph);
                // Maps each substitute edge at a merged node to the edge it replaced; MergeNodes
                // fills it and RestoreMergedNodes reads it.
                XqXT substitutes = graph.Cjb0();
                Cqsf mergedNodes = null;
                if (handleNodeOverlaps)
                {
                    mergedNodes = MergeColocatedNodes(graph, substitutes, hider);
                }

                // Created before Initialize, because Initialize adds an obstacle for every node to
                // this list.
                obstacles = new Lqf3(graph.yAmf());
                Initialize(graph);

                // Each edge is routed on its own against the shared obstacle grid; routes of other
                // edges do not act as obstacles.
                for (fqJR cursor = graph.Cjbp(); cursor.vj5N(); cursor.fj57())
                {
                    zaldaNia.Algorithms.Edge edge = cursor.SjnK;
                    if (affectedEdges == null || affectedEdges.GetBool(edge))
                    {
                        // Without KeepExistingBends the edge is passed to VlAI.KlVH first, so its
                        // chain starts from whatever route that call leaves.
                        if (!keepExistingBends)
                        {
                            VlAI.KlVH(graph, edge, true);
                        }
                        RouteEdge(edge);
                        // A route in which two consecutive segments turn back by more than 90
                        // degrees is passed to VlAI.KlVH again.
                        if (HasReversal(graph.hja6(edge)))
                        {
                            VlAI.KlVH(graph, edge, true);
                        }
                    }
                }

                // Drops the grid and the vertex chains before the graph is restored, so nothing
                // else touches them.
                Cleanup();

                if (handleNodeOverlaps)
                {
                    // Needs substitutes, so it must run before substitutes is handed to graph.Fjbv
                    // on the next line.
                    RestoreMergedNodes(mergedNodes, graph, substitutes, hider);
                }
                graph.Fjbv(substitutes);

                // A second router, run on the affected edges once the organic routes are in place.
                KlRg router = new KlRg(null);
                router.Tjwu(Eqzs.RouteAffectedEdges);

                if (affectedEdges != null)
                {
                    // The affected edges are registered under KlRg.DlRo only while that router
                    // runs and are removed right after, so the graph keeps no extra key.
                    graph.ujeh(KlRg.DlRo, Jh3E.nh3o(affectedEdges));
                }

                router.ApplyLayout(graph);

                if (affectedEdges != null)
                {
                    graph.Ijbk(KlRg.DlRo);
                }

                if (prepareAffectedEdges)
                {
                    stage.Restore(graph);
                }
            }

            if (nodeSizeModified)
            {
                graph.Ijbk(OrganicEdgeRouterNodeSizeCheckedDpKey);
            }
        }

        /// <summary>
        /// Returns false for a graph with no edges, true when no provider is given (all edges count
        /// as affected), and otherwise true as soon as one edge is marked.
        /// </summary>
        private bool HasAffectedEdges(LqyC graph, IDataProvider edges)
        {
            if (graph.vAmy() == 0) return false;
            if (edges == null) return true;
            for (fqJR cursor = graph.Cjbp(); cursor.vj5N(); cursor.fj57())
            {
                if (edges.GetBool(cursor.SjnK)) return true;
            }
            return false;
        }

        /// <summary>
        /// Looks at every three consecutive points and turns the angle between their two segments
        /// from radians into degrees. A value strictly between 90 and 270 counts as a reversal.
        /// Routes with fewer than three points return false.
        /// </summary>
        private bool HasReversal(mhpm dr)
        {
            bool reversed = false;
            fhpl[] path = dr.Fhp9();
            if (path.Length > 2)
            {
                for (int i = 0; i < path.Length - 2; i++)
                {
                    fhpl p1 = path[i], p2 = path[i + 1], p3 = path[i + 2];
                    nhpx e1 = new nhpx(p1, p2);
                    nhpx e2 = new nhpx(p2, p3);
                    double angle = nhpx.Angle(e1, e2) * 180 / Math.PI;

                    if (angle > 90d && angle < 270d)
                    {
                        reversed = true;
                    }
                }
            }
            return reversed;
        }

        private void SetupGraph(LqyC graph)
        {
            VlAI.a(graph);
        }

        ///
        /// Transfers the routes of the substitute edges back to the original edges
        /// and removes the merged nodes.
        /// 
        private void RestoreMergedNodes(Cqsf mergedNodes, LqyC graph, XqXT substitutes, chOO hider)
        {
            if (mergedNodes == null)
            {
                return;
            }
            hider.xY6i();
            gqJh nodeCursor = mergedNodes.iqsw();
            while (nodeCursor.vj5N())
            {
                rAp6 mergedNode = nodeCursor.qjnJ;
                fqJR edgeCursor = mergedNode.QApv();
                while (edgeCursor.vj5N())
                {
                    zaldaNia.Algorithms.Edge ge = edgeCursor.SjnK;
                    mhpm path = graph.hja6(ge);
                    zaldaNia.Algorithms.Edge origEdge = (zaldaNia.Algorithms.Edge)substitutes.Get(ge);
                    graph.HjaB(origEdge, path);
                    edgeCursor.fj57();
                }
                graph.ejbq(mergedNode);
                nodeCursor.fj57();
            }
        }

        /// <summary>
        /// Sorts the nodes with NodePositionComparer, which reads the same JjK9 position that the
        /// grouping compares, so nodes at equal positions end up next to each other. Each run of
        /// two or more equal positions is merged into one node. Example: positions (0,0), (0,0),
        /// (5,1) give one merged node for the first two, and the third stays. With fewer than two
        /// nodes it returns an empty set, not null.
        /// </summary>
        private Cqsf MergeColocatedNodes(LqyC graph, XqXT substitutes, chOO hider)
        {
            Cqsf mergedNodes = new Cqsf();
            if (graph.yAmf() >= 2)
            {
                rAp6[] nodes = graph.DAmL();
                // order the nodes by their position
                Mqfm.a(nodes, new NodePositionComparer(graph));

                // Collect the nodes that share the same center
                fhpl lastCenter = graph.JjK9(nodes[0]);
                // Reused for every run. MergeNodes is done with it before it is cleared for the
                // next position.
                Cqsf currentSet = new Cqsf(nodes[0]);
                for (int i = 1; i < nodes.Length; i++)
                {
                    rAp6 currentNode = nodes[i];

                    fhpl currentCenter = graph.JjK9(currentNode);

                    if (lastCenter.Equals(currentCenter))
                    {
                        currentSet.Add(currentNode);
                    }
                    else
                    {
                        if (currentSet.Count > 1)
                        {
                            rAp6 mergedNode = MergeNodes(currentSet, graph, substitutes, hider);
                            mergedNodes.Add(mergedNode);
                        }
                        lastCenter = currentCenter;
                        currentSet.Clear();
                        currentSet.Add(currentNode);
                    }
                }
                // The last run never meets a differing position inside the loop, so it is merged
                // here.
                if (currentSet.Count > 1)
                {
                    mergedNodes.Add(MergeNodes(currentSet, graph, substitutes, hider));
                }
            }
            return mergedNodes;
        }

        /// <summary>
        /// The new node is as wide as the widest member and as high as the highest: members of
        /// 30x20 and 10x40 give 30x40. Every member has the same JjK9 position, so any member's
        /// position works. Each edge at a member is copied to an edge at the merged node with the
        /// same route, recorded in substitutes and passed to hider.xjbP with its node.
        /// </summary>
        private rAp6 MergeNodes(Cqsf nodes, LqyC graph, XqXT substitutes, chOO hider)
        {
            if (nodes.Count < 2)
            {
                return null;
            }

            rAp6 mergedNode = graph.tjbA();

            double width = 0, height = 0;
            gqJh nodeCursor = nodes.iqsw();
            while (nodeCursor.vj5N())
            {
                rAp6 node = nodeCursor.qjnJ;
                width = Math.Max(width, graph.rjam(node));
                height = Math.Max(height, graph.Cjap(node));
                nodeCursor.fj57();
            }

            graph.Mjem(mergedNode, width, height);
            graph.djKu(mergedNode, graph.JjK9(nodes.CqsZ()));

            // Replace every edge at one of the nodes by an edge at the merged node
            gqJh i_sn = nodes.iqsw();
            while (i_sn.vj5N())
            {
                rAp6 node = i_sn.qjnJ;

                fqJR i_je = node.QApv();
                while (i_je.vj5N())
                {
                    zaldaNia.Algorithms.Edge e = i_je.SjnK;
                    mhpm dr = graph.hja6(e);

                    zaldaNia.Algorithms.Edge e2;
                    if (e.Source == node)
                    {
                        e2 = graph.fjbV(mergedNode, e.Target);
                    }
                    else
                    {
                        e2 = graph.fjbV(e.Source, mergedNode);
                    }

                    graph.HjaB(e2, dr);
                    substitutes.Set(e2, e);
                    hider.xjbP(e);
                    i_je.fj57();
                }
                hider.xjbP(node);
                i_sn.fj57();
            }
            return mergedNode;
        }

        /// <summary>
        /// Builds the per-graph state. The random source has a fixed seed, so the jitter, and with
        /// it the routes, repeat between runs. The grid has about 1 + qAm8() cells, split in
        /// proportion to the bounds. Example: qAm8() = 99 and bounds with oqDk 400 and DqDc 100
        /// give Math.Ceiling(sqrt(100) * 4) = 40 columns and Math.Ceiling(100 / 40) = 3 rows before
        /// gqw7.a. Cell capacity is 5 plus an integer share of qAm8() per cell.
        /// </summary>
        private void Initialize(LqyC graph)
        {
            this.graph = graph;
            vertices = new qqOh();
            vertexPool = new qqOh();
            bounds = new DqDb();
            CqDv box = graph.Njax();
            bounds.Mjsp(box.hqDB, box.RqDE, box.HqD2, box.VqDe);
            random = new hqDO(42L);
            int cellCount = 1 + graph.qAm8();
            columnCount = Math.Max(1, gqw7.a(Math.Ceiling(Math.Sqrt((double)cellCount) * bounds.oqDk / bounds.DqDc)));
            rowCount = Math.Max(1, gqw7.a(Math.Ceiling((double)cellCount / (double)columnCount)));
            cellWidth = bounds.oqDk / columnCount;
            cellHeight = bounds.DqDc / rowCount;
            grid = (Lqf3[][])gqw7.a(typeof(Lqf3), rowCount, columnCount);
            int capacity = 5 + graph.qAm8() / (4 * rowCount * columnCount);
            for (int row = rowCount - 1; row >= 0; row--)
            {
                Lqf3[] cells = grid[row];
                for (int column = columnCount - 1; column >= 0; column--)
                {
                    cells[column] = new Lqf3(capacity);
                }
            }
            for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
            {
                rAp6 node = cursor.qjnJ;
                eAYX rect = graph.yj2l(node);
                // Each obstacle carries its node's mApJ() index, which RouteEdge compares with the
                // end nodes of the edge.
                AddObstacle(node.mApJ(), rect.X, rect.Y, rect.Aj2A, rect.Vj2V, minimumDistance);
            }
            if (handleNodeOverlaps)
            {
                // Runs only after every obstacle exists, because it compares all pairs.
                ShrinkOverlappingObstacles();
            }
            SetParameters(minimumDistance);
            // Obstacles start with Stamp -1, so the first query, at stamp 1, never skips one by
            // mistake.
            stamp = 0;
        }

        /// <summary>
        /// For every pair whose centers are closer than their original radii plus 3, both radii
        /// shrink by the ratio of that distance to that sum. Example: radii 20 and 30 with centers
        /// 25 apart give ratio 25/53 ≈ 0.47, so radii of about 9.4 and 14.2. Scaling from
        /// OriginalRadius stops repeated shrinking from compounding, and Math.Min keeps the
        /// strongest shrink over all pairs. Grid cells still reflect the original radii.
        /// </summary>
        private void ShrinkOverlappingObstacles()
        {
            for (int i = 0; i < obstacles.Count; i++)
            {
                abortHandler.nYq9();
                Obstacle first = (Obstacle)obstacles[i];
                for (int j = i + 1; j < obstacles.Count; j++)
                {
                    Obstacle second = (Obstacle)obstacles[j];
                    double distance = fhpl.Distance(first.X, first.Y, second.X, second.Y);
                    double required = first.OriginalRadius + second.OriginalRadius + 3d;
                    if (distance < required)
                    {
                        double ratio = distance / required;
                        first.Radius = Math.Min(first.Radius, first.OriginalRadius * ratio);
                        second.Radius = Math.Min(second.Radius, second.OriginalRadius * ratio);
                    }
                }
            }
        }

        /// <summary>
        /// The obstacle is the circle around the rectangle's center with half the diagonal plus the
        /// distance as radius, and strength 2. Example: a 30x40 node with distance 10 gets radius
        /// 25 + 10 = 35.
        /// </summary>
        private void AddObstacle(int index, double x, double y, double width, double height, double distance)
        {
            double radius = Math.Sqrt(width * width + height * height) * 0.5 + distance;
            Obstacle obstacle = new Obstacle(index, x + width / 2d, y + height / 2d, radius, 2d);
            obstacles.Add(obstacle);
            AddToGrid(obstacle);
        }

        /// <summary>
        /// Adds the obstacle to every cell its bounding square touches. Indexes are clamped to the
        /// grid, so obstacles beyond the bounds land in the border cells.
        /// </summary>
        private void AddToGrid(Obstacle obstacle)
        {
            int fromCellX = Math.Max(0, gqw7.a((obstacle.X - obstacle.Radius - bounds.LqDN) / cellWidth));
            int fromCellY = Math.Max(0, gqw7.a((obstacle.Y - obstacle.Radius - bounds.xqD7) / cellHeight));
            int toCellX = Math.Min(columnCount - 1, gqw7.a((obstacle.X + obstacle.Radius - bounds.LqDN) / cellWidth));
            int toCellY = Math.Min(rowCount - 1, gqw7.a((obstacle.Y + obstacle.Radius - bounds.xqD7) / cellHeight));
            for (int cellY = fromCellY; cellY <= toCellY; cellY++)
            {
                Lqf3[] row = grid[cellY];
                for (int cellX = fromCellX; cellX <= toCellX; cellX++)
                {
                    row[cellX].Add(obstacle);
                }
            }
        }

        /// <summary>
        /// Searches the cells under the segment's bounding box widened by influenceRadius; the
        /// upper cell bounds are exclusive after the +1. For each new obstacle it projects the
        /// center onto the segment: along is the distance from the start along the segment, and
        /// distance is the perpendicular gap. It reports a hit when either end point is inside the
        /// circle, or when the foot of the perpendicular lies on the segment within the radius.
        /// Example: segment (0,0)-(100,0) and an obstacle at (50,10) with radius 15 give along 50
        /// and distance 10, a hit.
        /// </summary>
        private bool IntersectsObstacle(double x1, double y1, double x2, double y2, int sourceNode, int targetNode)
        {
            double dx = x2 - x1;
            double dy = y2 - y1;
            double length = Math.Sqrt(dx * dx + dy * dy);
            int fromCellX = gqw7.a(Math.Floor((Math.Min(x1, x2) - bounds.LqDN - influenceRadius) / cellWidth));
            int fromCellY = gqw7.a(Math.Floor((Math.Min(y1, y2) - bounds.xqD7 - influenceRadius) / cellHeight));
            int toCellX = gqw7.a(Math.Floor((Math.Max(x1, x2) - bounds.LqDN + influenceRadius) / cellWidth)) + 1;
            int toCellY = gqw7.a(Math.Floor((Math.Max(y1, y2) - bounds.xqD7 + influenceRadius) / cellHeight)) + 1;
            fromCellX = Math.Max(0, fromCellX);
            fromCellY = Math.Max(0, fromCellY);
            toCellX = Math.Min(toCellX, grid[0].Length);
            toCellY = Math.Min(toCellY, grid.Length);
            stamp++;
            for (int cellY = fromCellY; cellY < toCellY; cellY++)
            {
                Lqf3[] row = grid[cellY];
                for (int cellX = fromCellX; cellX < toCellX; cellX++)
                {
                    Lqf3 cell = row[cellX];
                    for (int k = cell.Count - 1; k >= 0; k--)
                    {
                        Obstacle obstacle = (Obstacle)cell[k];
                        if (obstacle.Stamp == stamp)
                        {
                            continue;
                        }
                        obstacle.Stamp = stamp;
                        if (obstacle.Index == sourceNode || obstacle.Index == targetNode)
                        {
                            continue;
                        }
                        double toStartX = obstacle.X - x1;
                        double toStartY = obstacle.Y - y1;
                        double along = (toStartX * dx + toStartY * dy) / length;
                        double scale = -along / length;
                        double perpX = toStartX + scale * dx;
                        double perpY = toStartY + scale * dy;
                        double distance = Math.Sqrt(perpX * perpX + perpY * perpY);
                        if (distance > obstacle.Radius)
                        {
                            continue;
                        }
                        if (Math.Sqrt(toStartX * toStartX + toStartY * toStartY) < obstacle.Radius)
                        {
                            return true;
                        }
                        double toEndX = obstacle.X - x2;
                        double toEndY = obstacle.Y - y2;
                        if (Math.Sqrt(toEndX * toEndX + toEndY * toEndY) < obstacle.Radius)
                        {
                            return true;
                        }
                        if (along >= 0d && along < length && distance < obstacle.Radius)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Derives all simulation limits from one spacing. Example: 10 gives initial temperature
        /// 2.0, maximum 6, minimum 0.1 and influence radius 120. RouteEdge calls it again for every
        /// coarse spacing.
        /// </summary>
        private void SetParameters(double distance)
        {
            initialTemperature = 1.5 + distance * 0.05;
            minimumDistance = distance;
            maxTemperature = distance * 0.6;
            minTemperature = 0.1;
            influenceRadius = 2d * distance + 100d;
        }

        private void Cleanup()
        {
            graph = null;
            vertices = null;
            grid = null;
            vertexPool = null;
        }

        ///
        /// Computes an organic route for the given edge.
        /// 
        private void RouteEdge(zaldaNia.Algorithms.Edge edge)
        {
            rAp6 n1 = edge.Source;
            rAp6 n2 = edge.Target;

            sourceIndex = n1.mApJ();
            targetIndex = n2.mApJ();

            RAY7 path = graph.Pj2h(edge);

            vertices.Clear();

            fhpl targetPoint = path.TargetPoint;
            eAYX rectT = graph.yj2l(n2);
            fhpl end = new fhpl(rectT.X + rectT.Aj2A * 0.5 + targetPoint.rhp3, rectT.Y + rectT.Vj2V * 0.5 + targetPoint.LhpO);
            fhpl sourcePoint = path.SourcePoint;
            eAYX rectS = graph.yj2l(n1);
            fhpl start = new fhpl(rectS.X + rectS.Aj2A * 0.5 + sourcePoint.rhp3, rectS.Y + rectS.Vj2V * 0.5 + sourcePoint.LhpO);

            // Routing begins at 2^6 = 64 times the user distance. With distance 10 that is a
            // spacing of 640 and an influence radius of 1380.
            int startHierarchy = 6;
            double distance = minimumDistance;
            minimumDistance = distance * (1 << startHierarchy);
            SetParameters(minimumDistance);
            totalHeat = 0d;

            Vertex vertex = CreateVertex(end.rhp3, end.LhpO);
            vertex.Cell = vertices.XqOG(vertex);
            if (path.Jjep() > 0)
            {
                fhpl lastAdaptedBend = new fhpl(end.rhp3, end.LhpO);

                for (int i = path.Jjep() - 1; i >= 0; i--)
                {
                    fhpl next = path.kje9(i);

                    // With HandleNodeOverlaps, a bend closer than distance + 20 to the last kept
                    // bend is dropped, counting from the target end. With distance 10, bends
                    // within 30 of the previous kept one disappear.
                    if (!handleNodeOverlaps || fhpl.Distance(lastAdaptedBend, next) >= distance + 20d)
                    {
                        vertex = CreateVertex(next.rhp3, next.LhpO);
                        vertex.Cell = vertices.bqOR(vertex);
                        lastAdaptedBend = next;
                    }
                }
            }
            vertex = CreateVertex(start.rhp3, start.LhpO);
            vertex.Cell = vertices.bqOR(vertex);

            // Without RouteAllEdges, a chain that crosses no obstacle skips the simulation. Its
            // existing interior points are still written back below.
            bool intersects = false;
            if (routeAllEdges)
            {
                intersects = true;
            }
            else
            {
                HhGx lastCell = vertices.TqOI;
                for (HhGx cell = vertices.kqOD; cell != lastCell; cell = cell.ShGg())
                {
                    Vertex u = (Vertex)cell.AhGX;
                    Vertex v = (Vertex)cell.ShGg().AhGX;
                    intersects = IntersectsObstacle(u.X, u.Y, v.X, v.Y, sourceIndex, targetIndex);
                    if (intersects)
                    {
                        break;
                    }
                }
            }

            if (intersects)
            {
                // refine until the chain has enough vertices
                while (vertices.Count < 8 && startHierarchy > 0)
                {
                    startHierarchy--;
                    minimumDistance = distance * (1 << startHierarchy);
                    SetParameters(minimumDistance);
                    Subdivide(minimumDistance);
                }

                ForceVector force = new ForceVector();
                ResetTemperatures(initialTemperature);
                int hierarchy = Math.Max(startHierarchy, 1);
                bool firstRound = true;
                // Levels continue while the spacing is above max(10, distance/5). Continuing the
                // example: the rounds run at spacings 80 (already subdivided), 40 and 20, and the
                // check fails at 10 > 10.
                double finestDistance = Math.Max(10d, distance * 0.2);
                while (distance * (1 << hierarchy) > finestDistance && hierarchy >= 0)
                {
                    abortHandler.nYq9();
                    if (!firstRound)
                    {
                        minimumDistance = distance * (1 << hierarchy);
                        SetParameters(minimumDistance);
                        Subdivide(minimumDistance);
                        ResetTemperatures(initialTemperature);
                    }
                    firstRound = false;
                    hierarchy--;
                    // Uses the already decremented level, so the finer rounds get more iterations:
                    // 110, 130 and 150 in the example.
                    int maxIterations = 150 - hierarchy * 20;
                    int minIterations = 30;
                    while (true)
                    {
                        // The first 30 passes always run. After that, a pass stops the level once
                        // maxIterations is used up or the average heat drops below 1.2 times
                        // (level + 2).
                        if (minIterations-- <= 0)
                        {
                            if (maxIterations-- <= 0 || totalHeat / vertices.Count < 1.2 * (hierarchy + 2))
                            {
                                break;
                            }
                        }

                        if (vertices.Count > 2)
                        {
                            HhGx lastCell = vertices.TqOI;
                            Vertex first = (Vertex)vertices.kqOD.AhGX;
                            // ComputeRepulsion adds each segment's force to the previous vertex's
                            // speed, and the first vertex is never overwritten by its own call, so
                            // it is zeroed here. Each interior vertex then ends up with the force
                            // of both of its segments.
                            first.Force = first.SpeedY = first.SpeedX = 0d;

                            // Runs up to the last vertex, so the final segment's force also
                            // reaches the last interior vertex.
                            for (HhGx cell = vertices.kqOD.ShGg(); cell != null; cell = cell.ShGg())
                            {
                                ComputeRepulsion((Vertex)cell.AhGX);
                            }
                            // Forces and temperatures for all vertices are computed before any
                            // vertex moves, so no vertex sees a neighbour that has already moved
                            // in the same pass.
                            for (HhGx cell = vertices.kqOD.ShGg(); cell != lastCell; cell = cell.ShGg())
                            {
                                Vertex v = (Vertex)cell.AhGX;
                                double velocity = ComputeForce(v, force);
                                UpdateTemperature(v, force, velocity);
                            }
                            for (HhGx cell = vertices.kqOD.ShGg(); cell != lastCell; cell = cell.ShGg())
                            {
                                Move((Vertex)cell.AhGX);
                            }
                        }

                        // With no interior vertex there is nothing to move, so the level ends as
                        // soon as the 30 minimum passes are over.
                        if (vertices.Count < 3)
                        {
                            maxIterations = 0;
                        }
                    }
                }
            }

            // Only interior vertices, in chain order, are passed to path.ojeF; a two-vertex chain
            // passes none.
            path.tjeT();
            if (vertices.Count > 2)
            {
                RemoveCollinearVertices();
                HhGx lastCell = vertices.TqOI;
                for (HhGx cell = vertices.kqOD.ShGg(); cell != lastCell; cell = cell.ShGg())
                {
                    Vertex v = (Vertex)cell.AhGX;
                    path.ojeF(v.X, v.Y);
                }
            }
            // Returns every chain vertex to the pool and restores the user distance that the
            // coarse rounds had overwritten.
            ReleaseAllVertices();
            minimumDistance = distance;
        }

        /// <summary>
        /// Walks triples of the last kept point (px,py), the middle point (x,y) and the next point.
        /// The squared distance of the next point from the line through the other two decides:
        /// below 0.25 (a gap of 0.5), the middle vertex in the cell from startNode.dhG5() is
        /// released. After a removal the anchor stays, so the next test still starts from the last
        /// kept point. Example: (0,0), (5,0.2), (10,0) gives about 0.16, so (5,0.2) goes.
        /// </summary>
        private void RemoveCollinearVertices()
        {
            double precision = 0.25; // less is more precise
            if (vertices.Count < 3) return;
            HhGx startNode = vertices.kqOD;
            Vertex iv = (Vertex)startNode.AhGX;
            double px = iv.X;
            double py = iv.Y;
            startNode = startNode.ShGg();

            iv = (Vertex)startNode.AhGX;
            double x = iv.X;
            double y = iv.Y;
            startNode = startNode.ShGg();
            while (startNode != null)
            {
                iv = (Vertex)startNode.AhGX;
                double dx = x - px;
                double dy = y - py;

                double nx = iv.X;
                double ny = iv.Y;

                double ox = nx - px;
                double oy = ny - py;
                double t = -(ox * dx + oy * dy) / (dx * dx + dy * dy);

                double distX = ox + t * dx;
                double distY = oy + t * dy;

                if (distX * distX + distY * distY < precision)
                {
                    // remove the middle vertex
                    ReleaseVertex((Vertex)vertices.WqOM(startNode.dhG5()));
                }
                else
                {
                    px = x;
                    py = y;
                }
                x = nx;
                y = ny;

                startNode = startNode.ShGg();
            }
        }

        /// <summary>
        /// A pooled vertex is reset first, so no force or temperature carries over from an earlier
        /// route.
        /// </summary>
        private Vertex CreateVertex(double x, double y)
        {
            if (vertexPool.Count > 0)
            {
                Vertex vertex = (Vertex)vertexPool.WqO9();
                vertex.Reset();
                vertex.X = x;
                vertex.Y = y;
                return vertex;
            }
            return new Vertex(x, y);
        }

        private void ReleaseVertex(Vertex v)
        {
            vertexPool.zqOU(v);
        }

        private void ReleaseAllVertices()
        {
            vertexPool.sqOo(vertices);
        }

        /// <summary>
        /// Resets only the interior vertices. The heat sum starts at 2.4 plus ideal² for each
        /// interior vertex. Example: 9 vertices with ideal 2.0 give 2.4 + 7·4 = 30.4.
        /// </summary>
        private void ResetTemperatures(double ideal)
        {
            HhGx lastCell = vertices.TqOI;

            HhGx currNode = vertices.kqOD.ShGg();
            while (currNode != lastCell)
            {
                Vertex iv = (Vertex)currNode.AhGX;
                iv.Reset();
                iv.Temperature = ideal;
                currNode = currNode.ShGg();
            }
            totalHeat = 2.4 + (vertices.Count - 2) * (ideal * ideal);
        }

        /// 
        /// Inserts vertices into all segments that are longer than the given length.
        /// 
        private void Subdivide(double maxLength)
        {
            HhGx currNode = vertices.kqOD.ShGg();
            while (currNode != null)
            {
                Subdivide((Vertex)currNode.dhG5().AhGX,
                  (Vertex)currNode.AhGX, maxLength);
                currNode = currNode.ShGg();
            }
        }

        /// <summary>
        /// Splits the segment into equal parts of at most maxLength, with at most 10 new vertices.
        /// Example: length 100 and maximum 30 give 4 parts of 25. A 1000-long segment with maximum
        /// 20 still gets only 10 new vertices, which leaves parts of about 91.
        /// </summary>
        private void Subdivide(Vertex u, Vertex v, double maxLength)
        {
            double dx = v.X - u.X;
            double dy = v.Y - u.Y;
            double distance = Math.Sqrt(dx * dx + dy * dy);

            if (distance <= maxLength)
                return;

            int additional = Math.Min(10, gqw7.a(Math.Ceiling(distance / maxLength)) - 1);
            double dx2 = dx / (additional + 1);
            double dy2 = dy / (additional + 1);
            double x = u.X + dx2;
            double y = u.Y + dy2;
            for (int i = 0; i < additional; i++)
            {
                Vertex newVertex = CreateVertex(x, y);
                newVertex.Cell = vertices.qqO3(newVertex, v.Cell);
                x += dx2;
                y += dy2;
            }
        }

        /// 
        /// Computes the repulsion of the obstacles on the segment that ends at the given vertex.
        /// 
        private void ComputeRepulsion(Vertex vertex)
        {
            stamp++;
            Vertex prev = (Vertex)vertex.Cell.dhG5().AhGX;

            double forceX, forceY;
            forceX = forceY = 0d;

            double deltaX = vertex.X - prev.X;
            double deltaY = vertex.Y - prev.Y;
            double length = Math.Sqrt(deltaX * deltaX + deltaY * deltaY);

            if (length > 0.000001)
            {
                double inverse = 1d / length;
                double dirX = deltaX * inverse;
                double dirY = deltaY * inverse;

                // grid cells covered by the segment
                int fromCellX = gqw7.a(Math.Floor((Math.Min(vertex.X, prev.X)
                    - bounds.LqDN - influenceRadius) / cellWidth));
                int fromCellY = gqw7.a(Math.Floor((Math.Min(vertex.Y, prev.Y)
                    - bounds.xqD7 - influenceRadius) / cellHeight));
                int toCellX = gqw7.a(Math.Floor((Math.Max(vertex.X, prev.X)
                    - bounds.LqDN + influenceRadius) / cellWidth)) + 1;
                int toCellY = gqw7.a(Math.Floor((Math.Max(vertex.Y, prev.Y)
                    - bounds.xqD7 + influenceRadius) / cellHeight)) + 1;

                fromCellX = Math.Max(0, fromCellX);
                fromCellY = Math.Max(0, fromCellY);
                toCellX = Math.Min(toCellX, grid[0].Length);
                toCellY = Math.Min(toCellY, grid.Length);

                for (int cellY = fromCellY; cellY < toCellY; cellY++)
                {
                    Lqf3[] row = grid[cellY];
                    for (int cellX = fromCellX; cellX < toCellX; cellX++)
                    {
                        Lqf3 cell = row[cellX];
                        for (int k = cell.Count - 1; k >= 0; k--)
                        {
                            Obstacle obstacle = (Obstacle)cell[k];
                            if (obstacle.Stamp == stamp)
                            {
                                continue;
                            }
                            obstacle.Stamp = stamp;
                            if (obstacle.Index == sourceIndex || obstacle.Index == targetIndex)
                            {
                                continue;
                            }

                            double toPrevX = obstacle.X - prev.X;
                            double toPrevY = obstacle.Y - prev.Y;
                            double prevDistance = Math.Sqrt(toPrevX * toPrevX + toPrevY * toPrevY);
                            double toVertexX = obstacle.X - vertex.X;
                            double toVertexY = obstacle.Y - vertex.Y;
                            double vertexDistance = Math.Sqrt(toVertexX * toVertexX + toVertexY * toVertexY);
                            // A short segment whose two ends both lie beyond the influence radius
                            // plus the obstacle's radius gets no force from that obstacle.
                            if (length < influenceRadius
                                && prevDistance > influenceRadius + obstacle.Radius
                                && vertexDistance > influenceRadius + obstacle.Radius)
                            {
                                continue;
                            }

                            double along = (toPrevX * deltaX + toPrevY * deltaY) / length;
                            double scale = -along / length;
                            double perpX = toPrevX + scale * deltaX;
                            double perpY = toPrevY + scale * deltaY;
                            double distance = Math.Sqrt(perpX * perpX + perpY * perpY);

                            double normalX, normalY;
                            // The normal points from the obstacle toward the segment, away from
                            // the obstacle. If the center lies exactly on the line, the
                            // perpendicular of the direction is used with a tiny distance instead.
                            if (distance != 0d)
                            {
                                double factor = -1d / distance;
                                normalX = perpX * factor;
                                normalY = perpY * factor;
                            }
                            else
                            {
                                normalX = dirY;
                                normalY = -dirX;
                                distance = 0.00001;
                            }

                            double damping = 0.999999;
                            double offset;
                            if (!(distance > 0d))
                            {
                                distance = 0.0000001 * (distance + obstacle.Radius);
                                offset = -along;
                            }
                            else if (along < 0d)
                            {
                                if (obstacle.Radius < prevDistance)
                                {
                                    offset = -along + along * obstacle.Radius / prevDistance;
                                    distance *= 1d - obstacle.Radius / prevDistance;
                                }
                                else
                                {
                                    offset = -along + along * damping;
                                    distance *= 1d - damping;
                                }
                            }
                            else if (along > length)
                            {
                                if (obstacle.Radius < vertexDistance)
                                {
                                    offset = -along + (along - length) * obstacle.Radius / vertexDistance;
                                    distance *= 1d - obstacle.Radius / vertexDistance;
                                }
                                else
                                {
                                    offset = -along + (along - length) * damping;
                                    distance *= 1d - damping;
                                }
                            }
                            else
                            {
                                offset = -along;
                                if (obstacle.Radius < distance)
                                {
                                    distance -= obstacle.Radius;
                                }
                                else
                                {
                                    distance *= 1d - damping;
                                }
                            }

                            double offsetEnd = offset + length;
                            double distanceSquared = distance * distance;
                            double startSquared = offset * offset;
                            double endSquared = offsetEnd * offsetEnd;
                            double startLength = Math.Sqrt(startSquared + distanceSquared);
                            double endLength = Math.Sqrt(endSquared + distanceSquared);
                            double alongForce = obstacle.Strength * (1d / startLength - 1d / endLength);
                            double normalForce = obstacle.Strength * (distance * (offsetEnd / (distanceSquared * endLength) - offset / (distanceSquared * startLength)));
                            forceX += dirX * alongForce + normalX * normalForce;
                            forceY += dirY * alongForce + normalY * normalForce;
                        }
                    }
                }
                prev.SpeedX += forceX;
                prev.SpeedY += forceY;
            }
            vertex.SpeedX = forceX;
            vertex.SpeedY = forceY;
        }

        /// 
        /// Calculates the force on a vertex from its neighbors, its speed and a small random jitter.
        /// 
        private double ComputeForce(Vertex v, ForceVector forceVector)
        {
            Vertex point = (Vertex)v.Cell.dhG5().AhGX;
            double newSpeedX,
            newSpeedY;
            newSpeedX = (point.X - v.X) * 3;
            newSpeedY = (point.Y - v.Y) * 3;

            Vertex direction = (Vertex)v.Cell.ShGg().AhGX;
            newSpeedX += (direction.X - v.X) * 3;
            newSpeedY += (direction.Y - v.Y) * 3;
            newSpeedX += v.SpeedX;
            newSpeedY += v.SpeedY;

            newSpeedX += random.a(-0.5, 0.5);
            newSpeedY += random.a(-0.5, 0.5);

            forceVector.X = newSpeedX;
            forceVector.Y = newSpeedY;
            return Math.Sqrt(newSpeedX * newSpeedX + newSpeedY * newSpeedY);
        }

        /// 
        /// Adapts the temperature of a vertex to the change of its force direction.
        /// 
        /// <param name="v">vertex to be updated</param>
        /// <param name="forceVector">current force on the vertex</param>
        /// <param name="velocity">length of the current force</param>
        private void UpdateTemperature(Vertex v, ForceVector forceVector, double velocity)
        {
            if (velocity > 0.00001)
            {
                v.PreviousForceLength = v.ForceLength;
                v.PreviousForceX = v.ForceX;
                v.PreviousForceY = v.ForceY;
                v.ForceX = forceVector.X;
                v.ForceY = forceVector.Y;
                v.ForceLength = velocity;
                double cosine = (v.ForceX * v.PreviousForceX + v.ForceY * v.PreviousForceY) / (v.ForceLength * v.PreviousForceLength);
                totalHeat -= v.Temperature * v.Temperature;
                if (v.PreviousCosine * cosine > 0.0)
                {
                    v.Temperature += cosine * 0.45;
                }
                else
                {
                    v.Temperature += cosine * 0.15;
                }
                if (v.Temperature > maxTemperature)
                {
                    v.Temperature = maxTemperature;
                }
                else if (v.Temperature < minTemperature)
                {
                    v.Temperature = minTemperature;
                }
                totalHeat += v.Temperature * v.Temperature;
                v.PreviousCosine = cosine;
            }
        }

        /// <summary>
        /// Moves the vertex exactly Temperature units in the direction of its force. Example:
        /// temperature 2 and force (0,-30) move it by (0,-2).
        /// </summary>
        private void Move(Vertex v)
        {
            if (v.ForceLength > 0.0)
            {
                double factor = v.Temperature / v.ForceLength;
                if (factor > 0.0)
                {
                    v.X += factor * v.ForceX;
                    v.Y += factor * v.ForceY;
                }
            }
        }

        /// 
        /// Gets or sets the core layout algorithm that is applied before the edges are routed.
        /// 
        [CanBeNull]
        public virtual jAYF CoreLayout
        {
            get { return coreLayout; }
            set { coreLayout = value; }
        }

        /// 
        /// Gets or sets the minimum distance between edges and node bounds.
        /// Negative distances are not allowed.
        /// 
        public virtual double MinimumDistance
        {
            get { return minimumDistance; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentException("Negative minimum distance: " + value);
                }
                minimumDistance = value;
            }
        }

        /// 
        /// Gets or sets whether the affected edges are prepared by an additional stage
        /// before routing and restored afterwards.
        /// 
        public virtual bool PrepareAffectedEdges
        {
            get { return prepareAffectedEdges; }
            set { prepareAffectedEdges = value; }
        }

        /// 
        /// Gets or sets whether the existing bends of an edge are kept as a start for its route.
        /// 
        public virtual bool KeepExistingBends
        {
            get { return keepExistingBends; }
            set { keepExistingBends = value; }
        }

        /// 
        /// Gets or sets whether edges are routed even if they do not cross any obstacle.
        /// 
        public virtual bool RouteAllEdges
        {
            get { return routeAllEdges; }
            set { routeAllEdges = value; }
        }

        /// 
        /// Creates a layout stage that enlarges the nodes while its core layout runs,
        /// so that there is room for the edge routes.
        /// 
        [NotNull]
        public virtual mqZr CreateNodeEnlargementStage()
        {
            return new NodeEnlargementStage(this);
        }

        // flag indicating whether the graph has already been prepared
        private static readonly ThhK<bool> OrganicEdgeRouterNodeSizeCheckedDpKey = new ThhK<bool>(typeof(OrganicEdgeRouter), "OrganicEdgeRouter", "OrganicEdgeRouterNodeSizeCheckedDpKey");

        /// 
        /// Key of the data provider that marks the edges to be routed.
        /// 
        [NotNull]
        public static readonly phhg<bool> AffectedEdgesDpKey = new phhg<bool>(typeof(OrganicEdgeRouter), "OrganicEdgeRouter", "AffectedEdgesDpKey");

        /// <summary>
        /// Orders nodes by X, then by Y, and returns 0 only when both match. MergeColocatedNodes
        /// depends on that to bring equal positions together.
        /// </summary>
        internal class NodePositionComparer : System.Collections.Generic.IComparer<object>
        {
            private LqyC graph;
            internal NodePositionComparer(LqyC graph)
            {
                this.graph = graph;
            }
            public virtual int Compare(object o1, object o2)
            {
                rAp6 node1 = (rAp6)o1;
                rAp6 node2 = (rAp6)o2;
                fhpl position1 = graph.JjK9(node1);
                fhpl position2 = graph.JjK9(node2);
                if (position1.X < position2.X)
                    return -1;
                else if (position1.X > position2.X)
                    return 1;

                else
                {
                    if (position1.Y < position2.Y)
                        return -1;
                    else if (position1.Y > position2.Y)
                        return 1;
                    else
                        return 0;
                }
            }
        }

        /// <summary>
        /// Circular node obstacle. Index is the node's mApJ() index, Radius may shrink below
        /// OriginalRadius, and Stamp holds the number of the last grid query that visited it.
        /// </summary>
        internal class Obstacle
        {
            public double X;
            public double Y;
            public int Stamp;
            public double Radius;
            public double OriginalRadius;
            public double Strength;
            public int Index;
            public Obstacle(int index, double x, double y, double radius, double strength)
            {
                X = x;
                Y = y;
                Index = index;

                Radius = radius;
                OriginalRadius = radius;

                Strength = strength;

                Stamp = -1;
            }
        }

        /// <summary>
        /// Chain vertex: a position, the force of its last two simulation passes and its
        /// temperature. Cell is the vertex's own cell in the chain, used to reach its neighbours.
        /// </summary>
        internal class Vertex
        {
            public double Temperature;
            public double X;
            public double Y;
            public double ForceX;
            public double ForceY;
            public double ForceLength;
            public double PreviousForceLength;
            public double PreviousCosine;
            public HhGx Cell;
            public double PreviousForceX;
            public double PreviousForceY;
            public double SpeedX;
            public double SpeedY;
            public double Force;
            public Vertex(double x, double y)
            {
                Reset();
                X = x;
                Y = y;
            }

            /// <summary>
            /// The tiny nonzero force and length values keep the first cosine in UpdateTemperature
            /// from dividing by zero; that first cosine equals the force's Y share.
            /// </summary>
            public virtual void Reset()
            {
                PreviousForceLength = 0.000001;
                PreviousCosine = 0.1;
                ForceLength = 0.000001;
                Force = SpeedY = SpeedX = 0d;
                ForceX = ForceY = 0d;
                ForceY = 0.000001;
                Temperature = 0.0;
                PreviousForceX = 0.0;
                PreviousForceY = 0.000001;
            }
        }

        /// 
        /// Simple wrapper class that is used to store a force vector.
        /// 
        internal class ForceVector
        {
            public double X;
            public double Y;
            public ForceVector()
            {
            }
        }

        /// <summary>
        /// Turns each node into a square of side diagonal + 2.5·minimumDistance around its center,
        /// runs its own CoreLayout, not the router's, and then puts the old sizes back around the
        /// node's new centers. Example: a 30x40 node with distance 10 becomes a 75x75 square.
        /// Without a CoreLayout it does nothing.
        /// </summary>
        private sealed class NodeEnlargementStage : mqZr, jAYF
        {
            private jAYF coreLayout;
            private readonly OrganicEdgeRouter router;
            public void ApplyLayout(LqyC graph)
            {
                jAYF parentLayout = CoreLayout;
                if (parentLayout != null)
                {
                    // Two slots per node, found from mApJ(): the node with index 3 uses slots 6
                    // and 7 for its width and height.
                    double[] sizes = new double[graph.qAm8() * 2];

                    // For configuration purposes, enlarge node bounds
                    for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
                    {
                        int i = (cursor.qjnJ.mApJ() << 1);
                        eAYX rect = graph.yj2l(cursor.qjnJ);
                        sizes[i++] = rect.Aj2A;
                        sizes[i] = rect.Vj2V;
                        double length = Math.Sqrt(rect.Aj2A * rect.Aj2A + rect.Vj2V * rect.Vj2V) + router.minimumDistance * 2.5;
                        double cx = rect.X + rect.Aj2A * 0.5;
                        double cy = rect.Y + rect.Vj2V * 0.5;
                        rect.Mjem(length, length);
                        rect.Hje1(cx - length * 0.5, cy - length * 0.5);
                    }

                    parentLayout.ApplyLayout(graph);

                    // Restore node bounds
                    for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
                    {
                        int i = (cursor.qjnJ.mApJ() << 1);
                        eAYX rect = graph.yj2l(cursor.qjnJ);
                        double cx = rect.X + rect.Aj2A * 0.5;
                        double cy = rect.Y + rect.Vj2V * 0.5;
                        rect.Mjem(sizes[i], sizes[i + 1]);
                        rect.Hje1(cx - sizes[i] * 0.5, cy - sizes[i + 1] * 0.5);
                    }
                }
            }

            public jAYF CoreLayout
            {
                get { return coreLayout; }
                set { coreLayout = value; }
            }

            internal NodeEnlargementStage(OrganicEdgeRouter router)
            {
                this.router = router;
            }
        }

        /// <summary>
        /// Exposes the base class's ojeb and ijei as Prepare and Restore for ApplyLayout.
        /// </summary>
        private class AffectedEdgesStage : kqZi
        {
            internal virtual void Prepare(LqyC graph)
            {
                base.ojeb(graph);
            }

            internal virtual void Restore(LqyC graph)
            {
                base.ijei(graph);
            }

            public AffectedEdgesStage()
            {
            }
        }
    }
}
