using zaldaNia.jalsaTro.Util;
using System;
using System.Text;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{

    /// <summary>
    /// Class that is used to divide the given partition into several subcells
    /// using cut positions that are computed from the obstacles of each cell.
    /// <para>
    /// The partition is cut such that the number of sub cells that are adjacent
    /// to any obstacle is minimized. Moreover, the algorithm tries to find cut positions
    /// that are located in the center of any free area.
    /// </para>
    /// </summary>
    public class ObstacleCellPartitioner : IObstacleIndex, IRoutingEventSource, ICellListenerRegistry {
        private const double Epsilon = 1e-06;

        private zaldaNia.jalsaTro.Algorithms.Graph cellTree;
        private zaldaNia.jalsaTro.Algorithms.INodeMap nodeToCell;

        private HashMapping cellToNode;
        private HashMapping obstacleToLeafCells;
        private HashMapping obstacleToPendingCells;
        private HashMapping cellInfos;

        // The root cell
        private PartitionCell rootCell;

        /// <summary>
        /// Gets or sets the cost of a grid line that crosses an obstacle.
        /// </summary>
        public virtual double CutObstacleCost {
            get { return cutObstacleCost; }
            set { cutObstacleCost = value; }
        }

        /// <summary>
        /// Gets or sets the cost added if an unbalanced cut is done.
        /// </summary>
        public virtual double UnbalancedObstaclesCost {
            get { return unbalancedObstaclesCost; }
            set { unbalancedObstaclesCost = value; }
        }

        /// <summary>
        /// Gets or sets the cost added if the free space around a cut line is unbalanced.
        /// </summary>
        public virtual double UnbalancedRatioCost {
            get { return unbalancedRatioCost; }
            set { unbalancedRatioCost = value; }
        }

        /// <summary>
        /// Registers the given listener so that it gets notified when creation steps of the grid are
        /// performed.
        /// </summary>
        /// <param name="listener">the listener to be added</param>
        public virtual void AddListener(CellEvents.ICellListener listener) {
            listeners.Add(listener);
        }

        /// <summary>
        /// Removes the specified listener so that it receives no notifications when the grid is
        /// being created.
        /// </summary>
        /// <param name="listener">the listener to be removed</param>
        public virtual void RemoveListener(CellEvents.ICellListener listener) {
            listeners.Remove(listener);
        }

        /// <summary>
        /// Notifies the listeners after a cut has been done
        /// </summary>
        protected virtual void OnCellSplit(PartitionCell cell, zaldaNia.jalsaTro.Util.IList subCells) {
            if (!listeners.Empty) {
                zaldaNia.jalsaTro.Util.IIterator e = listeners.GetIterator();
                while (e.HasNext) {
                    ((CellEvents.ICellListener) e.Next()).OnCellSplit(cell, subCells);
                }
            }
        }

        /// <summary>
        /// Notifies the listeners immediately before a cell is finalized.
        /// </summary>
        /// <param name="finalizedCell">the cell that is to be finalized</param>
        protected virtual void OnCellFinalized(PartitionCell finalizedCell) {
            if (!listeners.Empty) {
                zaldaNia.jalsaTro.Util.IIterator e = listeners.GetIterator();
                while (e.HasNext) {
                    ((CellEvents.ICellListener) e.Next()).OnCellFinalized(finalizedCell);
                }
            }
        }

        /// <summary>
        /// Notifies the listeners immediately after a new cell has been created.
        /// </summary>
        /// <param name="createdCell">the newly created cell</param>
        protected virtual void OnCellCreated(PartitionCell createdCell) {
            if (!listeners.Empty) {
                zaldaNia.jalsaTro.Util.IIterator e = listeners.GetIterator();
                while (e.HasNext) {
                    ((CellEvents.ICellListener) e.Next()).OnCellCreated(createdCell);
                }
            }
        }

        // cost of cutting obstacles
        private double cutObstacleCost = 8.0;

        // cost of unbalanced obstacle counts
        private double unbalancedObstaclesCost = 2.0;

        // cost of unbalanced free space
        private double unbalancedRatioCost = 2.0;

        // List of registered listeners
        private zaldaNia.jalsaTro.Util.IList listeners;

        /// <summary>
        /// Creates a new instance of ObstacleCellPartitioner.
        /// </summary>
        public ObstacleCellPartitioner()
        {
            listeners = new ObjectList();
        }

        /// <summary>
        /// Creates the initial grid using the given obstacles and partition bounds.
        /// </summary>
        /// <param name="obstacles">list of obstacles</param>
        /// <param name="partitionBounds">bounds of the partition to be created</param>
        public virtual void Populate(zaldaNia.jalsaTro.Util.IList obstacles, RectangleD partitionBounds) {
            // The maps and the tree are created only once, and Clear empties them, so a
            // partitioner can be populated again after Clear.
            if (cellTree == null) {
                cellTree = new zaldaNia.jalsaTro.Algorithms.Graph();
                cellToNode = new HashMapping();
                cellInfos = new HashMapping();
                obstacleToLeafCells = new HashMapping();
                obstacleToPendingCells = new HashMapping();
            }
            nodeToCell = MapFactory.CreateHashedNodeMap();
            zaldaNia.jalsaTro.Algorithms.Node rootNode = cellTree.CreateNode();
            rootCell = new PartitionCell(partitionBounds, this);
            nodeToCell.Set(rootNode, rootCell);
            cellToNode.Put(rootCell, rootNode);

            // create sorted obstacles lists
            zaldaNia.jalsaTro.Algorithms.DoublyLinkedList hsortedObstacles = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList(obstacles);
            // The root keeps one copy of the obstacles sorted by minimum x and one sorted by
            // minimum y. FindBestCut needs each copy ordered by the lower bound on its axis.
            hsortedObstacles.Sort(new XComparer());
            zaldaNia.jalsaTro.Algorithms.DoublyLinkedList vsortedObstacles = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList(obstacles);
            vsortedObstacles.Sort(new YComparer());

            cellInfos.Put(rootCell, new ObstacleCellPartitioner.CellInfo(rootCell, false, hsortedObstacles, vsortedObstacles));

            // register the root cell as pending cell of each obstacle
            zaldaNia.jalsaTro.Util.IIterator opIt = obstacles.GetIterator();
            while (opIt.HasNext) {
                zaldaNia.jalsaTro.Util.IList al = new ObjectList();
                al.Add(rootCell);
                obstacleToPendingCells.Put(opIt.Next(), al);
            }
            OnCellCreated(rootCell);
        }

        /// <summary>
        /// Tests whether at least one of the given obstacles does not completely cover the given cell.
        /// </summary>
        /// <param name="cell">cell</param>
        /// <param name="obstacles">a list with obstacles</param>
        /// <returns>whether or not one of the obstacles leaves a part of the cell uncovered</returns>
        private bool HasUncoveringObstacle(PartitionCell cell, zaldaNia.jalsaTro.Algorithms.DoublyLinkedList obstacles) {
            // A cell with no obstacles, or only obstacles that cover it entirely, has nothing left
            // to cut and becomes a leaf.
            zaldaNia.jalsaTro.Algorithms.ICursor it = obstacles.Cursor();
            while (it.Ok) {
                // skip obstacles that cover the cell
                ObstacleItem B = (ObstacleItem) it.Current;
                if (IsCellCoveredBy(B, cell)) {
                    it.Next();
                    continue;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tests if partition B is located within obstacle A.
        /// </summary>
        /// <param name="A">obstacle</param>
        /// <param name="B">partition cell</param>
        /// <returns>whether or not partition B is located within obstacle A</returns>
        private bool IsCellCoveredBy(ObstacleItem A, PartitionCell B) {
            RectangleD oRect = A.Bounds;
            RectangleD cellrect = B.Bounds;
            // The cell must lie inside the obstacle on all four sides, with a 1e-6 tolerance, so
            // bounds that differ only by rounding still count as covered.
            if (cellrect.X > oRect.X - 0.000001d) {
                if (cellrect.X + cellrect.Width < oRect.X + oRect.Width +
                    0.000001d) {
                    if (cellrect.Y > oRect.Y - 0.000001d) {
                        return cellrect.Y + cellrect.Height <
                               oRect.Y + oRect.Height + 0.000001d;
                    }
                }
            }
            // cell is not within obstacle bounds
            return false;
        }

        /// <summary>
        /// Clears this grid
        /// </summary>
        public virtual void Clear() {
            // The cells are collected without resolving, so clearing does not split anything.
            if (rootCell != null) {
                // various objects in the grid need explicit clearing
                for (zaldaNia.jalsaTro.Util.IIterator childrenIt = CollectLeafCells(false).GetIterator();
                     childrenIt.HasNext;
                     ) {
                    PartitionCell child = (PartitionCell) childrenIt.Next();
                    child.ClearData();
                }
                rootCell = null;
                cellTree.Clear();
                cellToNode.Clear();
                cellInfos.Clear();
                obstacleToLeafCells.Clear();
                obstacleToPendingCells.Clear();
                nodeToCell = null;
            }
        }

        /// <summary>
        /// Divides the given partition into two sub cells at the cut position with the lowest cost.
        /// </summary>
        /// <param name="cell">partition to be divided</param>
        private void SplitCell(PartitionCell cell) {
            ObstacleCellPartitioner.CellInfo lct = (ObstacleCellPartitioner.CellInfo) cellInfos.Get(cell);
            if (!lct.isProcessed) {
                zaldaNia.jalsaTro.Algorithms.DoublyLinkedList hso = lct.horizontalCandidates;
                zaldaNia.jalsaTro.Algorithms.DoublyLinkedList vso = lct.verticalCandidates;
                RectangleD bounds = cell.Bounds;
                ObstacleCellPartitioner.CutCandidate heco = FindBestCut(hso, bounds, xProjection);
                ObstacleCellPartitioner.CutCandidate veco = FindBestCut(vso, bounds, yProjection);
                PartitionCell grid1;
                PartitionCell grid2;
                // divide in the half with the lower cost,
                // e.g. better balance between the resulting cells
                if (veco.Cost > heco.Cost) {
                    double li = heco.Cut;
                    zaldaNia.jalsaTro.Algorithms.DoublyLinkedList hs1 = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();
                    zaldaNia.jalsaTro.Algorithms.DoublyLinkedList hs2 = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();
                    // Both sorted lists are split with the same projection. Each child then gets
                    // the same obstacles in both lists, each list in its own sort order, which
                    // CreateSubCell requires.
                    DistributeObstacles(hso, xProjection, li, hs1, hs2);
                    zaldaNia.jalsaTro.Algorithms.DoublyLinkedList ns1 = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();
                    zaldaNia.jalsaTro.Algorithms.DoublyLinkedList ns2 = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();
                    DistributeObstacles(vso, xProjection, li, ns1, ns2);
                    // The left (or top) child spans from the cell's lower bound to the cut, and
                    // the right (or bottom) child spans from the cut to the upper bound. Together
                    // they cover the parent exactly.
                    RectangleD rect1 = new RectangleD(cell.MinX, cell.MinY, li - cell.MinX, cell.Height);
                    // create one subgrid
                    grid1 = CreateSubCell(cell, hs1, ns1, rect1);
                    RectangleD rect2 = new RectangleD(li, cell.MinY, cell.MaxX - li, cell.Height);
                    grid2 = CreateSubCell(cell, hs2, ns2, rect2);
                }
                else {
                    double li = veco.Cut;
                    zaldaNia.jalsaTro.Algorithms.DoublyLinkedList hs1 = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();
                    zaldaNia.jalsaTro.Algorithms.DoublyLinkedList hs2 = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();
                    DistributeObstacles(hso, yProjection, li, hs1, hs2);
                    zaldaNia.jalsaTro.Algorithms.DoublyLinkedList ns1 = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();
                    zaldaNia.jalsaTro.Algorithms.DoublyLinkedList ns2 = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();
                    DistributeObstacles(vso, yProjection, li, ns1, ns2);
                    RectangleD rect1 = new RectangleD(cell.MinX, cell.MinY, cell.Width, li - cell.MinY);
                    // create one subgrid
                    grid1 = CreateSubCell(cell, hs1, ns1, rect1);
                    RectangleD rect2 = new RectangleD(cell.MinX, li, cell.Width, cell.MaxY - li);
                    grid2 = CreateSubCell(cell, hs2, ns2, rect2);
                }

                // the two sub cells are neighbors of each other
                ObstacleCellPartitioner.CellInfo cl1 = (ObstacleCellPartitioner.CellInfo) cellInfos.Get(grid1);
                ObstacleCellPartitioner.CellInfo cl2 = (ObstacleCellPartitioner.CellInfo) cellInfos.Get(grid2);
                // A sibling goes into neighbors only when it is a leaf. Cells that will be split
                // further are kept as neighborCandidates, so they can be replaced by their
                // children later.
                if (cl1.isLeaf) {
                    cl2.neighbors.Add(grid1);
                }
                else {
                    cl2.neighborCandidates.Add(grid1);
                }
                if (cl2.isLeaf) {
                    cl1.neighbors.Add(grid2);
                }
                else {
                    cl1.neighborCandidates.Add(grid2);
                }

                // the divided cell is no longer a candidate of its neighbors
                zaldaNia.jalsaTro.Util.IList oldNeighbors = new ObjectList(lct.neighbors.Count + lct.neighborCandidates.Count);
                oldNeighbors.AddAll(lct.neighbors);
                oldNeighbors.AddAll(lct.neighborCandidates);
                for (zaldaNia.jalsaTro.Util.IIterator neighborIt = oldNeighbors.GetIterator(); neighborIt.HasNext;) {
                    PartitionCell neighbor = (PartitionCell) neighborIt.Next();
                    ObstacleCellPartitioner.CellInfo neighborInfo = (ObstacleCellPartitioner.CellInfo) cellInfos.Get(neighbor);
                    neighborInfo.neighborCandidates.Remove(cell);
                }

                // the divided cell is no longer pending for its obstacles
                for (zaldaNia.jalsaTro.Algorithms.ICursor it = hso.Cursor(); it.Ok; it.Next()) {
                    ObstacleItem obs = (ObstacleItem) it.Current;
                    zaldaNia.jalsaTro.Util.IList pending = (zaldaNia.jalsaTro.Util.IList) obstacleToPendingCells.Get(obs);
                    pending.Remove(cell);
                }

                // After this, the processed cell has no obstacle or neighbor lists.
                // GetCellObstacles then returns an empty list, and a second SplitCell call does
                // nothing.
                lct.ReleaseCandidates();
                lct.isProcessed = true;
                zaldaNia.jalsaTro.Util.IList newCells = new ObjectList { grid1, grid2 };
                // The order seen by listeners is: created for each child during CreateSubCell,
                // then split for the parent, then finalized for the children that are leaves.
                OnCellSplit(cell, newCells);
                if (cl1.isLeaf) {
                    OnCellFinalized(grid1);
                }
                if (cl2.isLeaf) {
                    OnCellFinalized(grid2);
                }
            }
        }

        /// <summary>
        /// Distributes the obstacles of the given list with respect to 
        /// the given cut position to the two lists first and second.
        /// </summary>
        /// <param name="obstacles">the original obstacle list</param>
        /// <param name="projection">the orientation</param>
        /// <param name="cut">the cut-position</param>
        /// <param name="first">the obstacles before the cut</param>
        /// <param name="second">the obstacles after the cut</param>
        private void DistributeObstacles(zaldaNia.jalsaTro.Algorithms.DoublyLinkedList obstacles, ObstacleCellPartitioner.IAxisProjection projection, double cut,
                                 zaldaNia.jalsaTro.Algorithms.DoublyLinkedList first, zaldaNia.jalsaTro.Algorithms.DoublyLinkedList second)
        {
            // adapt the sorted lists
            zaldaNia.jalsaTro.Algorithms.ICursor it = obstacles.Cursor();
            while (it.Ok) {
                ObstacleItem obs = (ObstacleItem) it.Current;
                RectangleD obounds = obs.Bounds;
                // The 1e-6 tolerance keeps obstacles that merely touch the cut out of the other
                // side. An obstacle straddling the cut goes to both lists.
                if (projection.GetMin(obounds) < cut - 0.000001d) {
                    // add to first half
                    first.Add(obs);
                }
                if (projection.GetMax(obounds) > cut + 0.000001d) {
                    // add to second half
                    second.Add(obs);
                }
                it.Next();
            }
        }

        /// <summary>
        /// Tries to find the minimum cost cut for the given obstacles list sorted by their lower bound
        /// along the axis of the given projection.
        /// </summary>
        /// <param name="sortedObstacles">obstacles list sorted by their lower bound</param>
        /// <param name="rect">the area</param>
        /// <param name="projection">the orientation of the cut</param>
        private ObstacleCellPartitioner.CutCandidate FindBestCut(zaldaNia.jalsaTro.Algorithms.DoublyLinkedList sortedObstacles, RectangleD rect, ObstacleCellPartitioner.IAxisProjection projection) {
            double min = projection.GetMin(rect);
            double max = projection.GetMax(rect);
            double square = projection.GetOrthogonalMin(rect);
            double squareMax = projection.GetOrthogonalMax(rect);
            double bestCut = 0;
            double bestCost = double.MaxValue;
            int obstaclesInFirstHalf = 0;
            int obstaclesInSecondHalf = sortedObstacles.Count;
            int obstaclesOnCut = 0;

            // upper bounds of the obstacles that are crossed by the current cut
            zaldaNia.jalsaTro.Algorithms.DoublyLinkedList firstHalf = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();

            // iterate cut by cut
            for (zaldaNia.jalsaTro.Algorithms.ICursor cursor = sortedObstacles.Cursor(); cursor.Ok; cursor.Next()) {
                ObstacleItem obs = (ObstacleItem) cursor.Current;
                double cutAfter = projection.GetMin(obs.Bounds);
                // close all crossed obstacles whose upper bound is <= the current pos
                while (firstHalf.Count > 0 && MathUtils.ToDouble((IConvertible) firstHalf.Get(0)) <= cutAfter + 0.000001d) {
                    double cutBefore = MathUtils.ToDouble((IConvertible) firstHalf.Remove(0));
                    obstaclesInFirstHalf++;
                    obstaclesOnCut--;
                    // The three counters always sum to sortedObstacles.Count, because each step
                    // moves one obstacle from one counter to another. So the total in
                    // ComputeCutCost is never zero inside this loop.
                    double curCost = ComputeCutCost(obstaclesInFirstHalf, obstaclesInSecondHalf, obstaclesOnCut) +
                                     ComputeRatioCost(cutBefore, min, max, square, squareMax);
                    if (curCost < bestCost) {
                        bestCost = curCost;
                        bestCut = cutBefore;
                    }
                }
                // evaluate this cut
                if (cutAfter > min + 0.000001d) {
                    double cost = ComputeCutCost(obstaclesInFirstHalf, obstaclesInSecondHalf, obstaclesOnCut) +
                                  ComputeRatioCost(cutAfter, min, max, square, squareMax);
                    if (cost < bestCost) {
                        bestCost = cost;
                        bestCut = cutAfter;
                    }
                }
                // The current obstacle now starts at or before the cut line. It counts as crossed
                // until its upper bound is closed by a later position.
                obstaclesOnCut++;
                obstaclesInSecondHalf--;
                double obsPos = projection.GetMax(obs.Bounds);
                // Obstacles reaching the cell's upper bound (within 1e-6) are never closed. Their
                // upper bound would be a cut that leaves an empty slice.
                if (obsPos + 0.000001d < max) {
                    zaldaNia.jalsaTro.Algorithms.LinkedNode insertCell = firstHalf.FirstCell;
                    while (insertCell != null && MathUtils.ToDouble((IConvertible) insertCell.Info) < obsPos) {
                        insertCell = insertCell.Previous();
                    }
                    firstHalf.InsertBefore(obsPos, insertCell);
                }
            }

            // close the remaining crossed obstacles
            while (firstHalf.Count > 0) {
                double cutBefore = MathUtils.ToDouble((IConvertible) firstHalf.Remove(0));
                obstaclesInFirstHalf++;
                obstaclesOnCut--;
                double curCost = ComputeCutCost(obstaclesInFirstHalf, obstaclesInSecondHalf, obstaclesOnCut) +
                                 ComputeRatioCost(cutBefore, min, max, square, squareMax);
                if (curCost < bestCost) {
                    bestCost = curCost;
                    bestCut = cutBefore;
                }
            }

            // The cost stays at MaxValue only if no position was evaluated, for example with no
            // obstacles or when every obstacle spans the whole axis. The cut then falls back to
            // the middle, with a cost that any real candidate beats.
            if (bestCost < double.MaxValue) {
                return new ObstacleCellPartitioner.CutCandidate(bestCut, bestCost);
            }
            return new ObstacleCellPartitioner.CutCandidate((max + min)/2, double.MaxValue);
        }

        /// <summary>
        /// Calculate cost depending on number of obstacles cut and unbalance.
        /// </summary>
        protected virtual double ComputeCutCost(int numObstaclesInFirstHalf, int numObstaclesInSecondHalf,
                                                int numObstaclesOnCut) {
            // Cost is the share of crossed obstacles weighted by CutObstacleCost, plus the
            // imbalance share weighted by UnbalancedObstaclesCost. Example with the default
            // weights 8 and 2 and counts first=1, second=2, on=1, total 4: 8*1/4 + 2*1/4 = 2.5.
            int total = numObstaclesInFirstHalf + numObstaclesInSecondHalf + numObstaclesOnCut;
            return cutObstacleCost*((double) numObstaclesOnCut/((double) total)) +
                   unbalancedObstaclesCost*Math.Abs(numObstaclesInFirstHalf - numObstaclesInSecondHalf)/total;
        }

        protected virtual double ComputeRatioCost(double cut, double min, double max, double orthogonalMin,
                                                  double orthogonalMax) {
            // Each side's length along the axis is compared with the cell's extent across it. The
            // ratio is taken so it is at most 1, and the worse side decides the result. Example:
            // axis 0..100, cut 30, orthogonal extent 40. The near side gives 30/40 = 0.75 and the
            // far side gives 40/70 ≈ 0.571. With the default weight 2, the cost is (1 - 0.571)*2 ≈
            // 0.86.
            double minToMaxUnscaled = cut - min;
            double cutToMaxUnscaled = max - cut;

            double squareDist = orthogonalMax - orthogonalMin;

            double minFracCmp;
            if (minToMaxUnscaled < squareDist) {
                minFracCmp = minToMaxUnscaled/squareDist;
            }
            else {
                minFracCmp = squareDist/minToMaxUnscaled;
            }

            double maxFracCmp;
            if (cutToMaxUnscaled < squareDist) {
                maxFracCmp = cutToMaxUnscaled/squareDist;
            }
            else {
                maxFracCmp = squareDist/cutToMaxUnscaled;
            }

            double frac = Math.Min(minFracCmp, maxFracCmp);
            // Cost ranges from 0, when both sides are as long as the cell is wide, up to
            // UnbalancedRatioCost.
            return (1.0 - frac)*unbalancedRatioCost;
        }

        /// <summary>
        /// Creates a new sub grid below the given cell using the given obstacle lists
        /// sorted along both axes.
        /// </summary>
        private PartitionCell CreateSubCell(PartitionCell parent, zaldaNia.jalsaTro.Algorithms.DoublyLinkedList horizontalObstacles, zaldaNia.jalsaTro.Algorithms.DoublyLinkedList verticalObstacles,
                               RectangleD bounds)
        {
            // Both lists must hold the same obstacles. A mismatch means the distribution broke the
            // pairing of the sorted lists.
            if (horizontalObstacles.Count != verticalObstacles.Count) {
                throw new ArgumentException("Number of obstacles in horizontal and vertical list have to be identical");
            }
            zaldaNia.jalsaTro.Algorithms.Node cParent = (zaldaNia.jalsaTro.Algorithms.Node) cellToNode.Get(parent);
            zaldaNia.jalsaTro.Algorithms.Node cNode = cellTree.CreateNode();
            cellTree.CreateEdge(cParent, cNode);
            PartitionCell cCell = new PartitionCell(bounds, this);
            nodeToCell.Set(cNode, cCell);
            cellToNode.Put(cCell, cNode);
            ObstacleCellPartitioner.CellInfo clt;
            // Non-leaf children become pending cells of their obstacles so that GetObstacleCells
            // splits them later. Leaf children are recorded as final cells instead.
            if (HasUncoveringObstacle(cCell, horizontalObstacles)) {
                clt = new ObstacleCellPartitioner.CellInfo(cCell, false, horizontalObstacles, verticalObstacles);
                // the cell still has to be divided for its obstacles
                for (zaldaNia.jalsaTro.Algorithms.ICursor it = horizontalObstacles.Cursor(); it.Ok; ) {
                    ObstacleItem oi = (ObstacleItem) it.Current;
                    zaldaNia.jalsaTro.Util.IList al = (zaldaNia.jalsaTro.Util.IList) obstacleToPendingCells.Get(oi);
                    al.Add(cCell);
                    it.Next();
                }
            }
            else {
                clt = new ObstacleCellPartitioner.CellInfo(cCell, true, horizontalObstacles, verticalObstacles);
                // leaf cells are registered as final cells of their obstacles
                for (zaldaNia.jalsaTro.Algorithms.ICursor it = horizontalObstacles.Cursor(); it.Ok; ) {
                    ObstacleItem oi = (ObstacleItem) it.Current;
                    zaldaNia.jalsaTro.Util.IList al = (zaldaNia.jalsaTro.Util.IList) obstacleToLeafCells.Get(oi);
                    if (al == null) {
                        al = new ObjectList();
                        obstacleToLeafCells.Put(oi, al);
                    }
                    al.Add(cCell);
                    it.Next();
                }
            }
            cellInfos.Put(cCell, clt);

            // set up the neighbor info
            ObstacleCellPartitioner.CellInfo ocl = (ObstacleCellPartitioner.CellInfo) cellInfos.Get(parent);
            // Only the parent's neighbors can border a child, so only they are tested. Each link
            // is stored on both sides, in neighbors or neighborCandidates depending on whether the
            // other cell is a leaf.
            zaldaNia.jalsaTro.Util.IList neighbors = new ObjectList(ocl.neighbors.Count + ocl.neighborCandidates.Count);
            neighbors.AddAll(ocl.neighbors);
            neighbors.AddAll(ocl.neighborCandidates);
            for (zaldaNia.jalsaTro.Util.IIterator neighborIt = neighbors.GetIterator(); neighborIt.HasNext;) {
                PartitionCell neighbor = (PartitionCell) neighborIt.Next();
                if (AreNeighbors(neighbor, cCell)) {
                    ObstacleCellPartitioner.CellInfo neighborInfo = (ObstacleCellPartitioner.CellInfo) cellInfos.Get(neighbor);
                    if (clt.isLeaf) {
                        neighborInfo.neighbors.Add(cCell);
                    }
                    else {
                        neighborInfo.neighborCandidates.Add(cCell);
                    }
                    if (neighborInfo.isLeaf) {
                        clt.neighbors.Add(neighbor);
                    }
                    else {
                        clt.neighborCandidates.Add(neighbor);
                    }
                }
            }
            // call immediate notification about creation
            OnCellCreated(cCell);

            return cCell;
        }

        /// <summary>
        /// Returns the leaf cells adjacent to the given cell after all adjacent cells
        /// have been divided into leaves.
        /// </summary>
        /// <param name="cell">the cell</param>
        /// <returns>a list of adjacent leaves</returns>
        public virtual zaldaNia.jalsaTro.Util.IList GetCellIntervals(PartitionCell cell) {
            ObstacleCellPartitioner.CellInfo clt = (ObstacleCellPartitioner.CellInfo) cellInfos.Get(cell);

            // make sure that everything is split
            while (clt.neighborCandidates.Count > 0) {
                object[] ar = clt.neighborCandidates.ToArray();
                for (int i = 0; i < ar.Length; i++) {
                    PartitionCell child1 = (PartitionCell) ar[i];
                    SplitCell(child1);
                }
            }
            return clt.neighbors;
        }

        /// <summary>
        /// Returns the obstacles of the given cell sorted by their x-coordinate.
        /// </summary>
        /// <param name="cell">a partition for which to return the list of obstacles</param>
        /// <returns>a read-only list of the obstacles of the given partition or an empty list
        /// if the partition has already been divided</returns>
        public virtual zaldaNia.jalsaTro.Util.IList GetCellObstacles(PartitionCell cell) {
            ObstacleCellPartitioner.CellInfo clt = (ObstacleCellPartitioner.CellInfo) cellInfos.Get(cell);
            if (clt.horizontalCandidates == null) {
                return ListSorter.EmptyList;
            }

            return ListSorter.UnmodifiableList(clt.horizontalCandidates);
        }

        /// <summary>
        /// Returns a list of leaf partitions the given obstacle is contained in.
        /// </summary>
        /// <param name="obstacle">an obstacle</param>
        /// <returns>a list of leaf partitions the given obstacle is contained in.</returns>
        public virtual zaldaNia.jalsaTro.Util.IList GetObstacleCells(ObstacleItem obstacle) {
            zaldaNia.jalsaTro.Util.IList li = (zaldaNia.jalsaTro.Util.IList) obstacleToPendingCells.Get(obstacle);

            // SplitCell removes each split cell from the obstacle's pending list and may add its
            // non-leaf children. The loop ends once every cell touching the obstacle has become a
            // leaf.
            while (!li.Empty) {
                object[] cs = li.ToArray();
                for (int i = 0; i < cs.Length; i++) {
                    PartitionCell cell = (PartitionCell) cs[i];
                    this.SplitCell(cell);
                }
            }

            zaldaNia.jalsaTro.Util.IList al = (zaldaNia.jalsaTro.Util.IList) obstacleToLeafCells.Get(obstacle);
            // An obstacle with no leaf cells yet returns an empty list. The result is always a new
            // copy, so callers cannot change the internal map.
            if (al != null) {
                return new ObjectList(al);
            }

            return new ObjectList(0);
        }

        /// <summary>
        /// Returns a list of all leaf partitions intersected by the given rectangle.
        /// </summary>
        /// <param name="rect">a rectangle</param>
        /// <returns>a list of partitions the given rectangle intersects</returns>
        public virtual zaldaNia.jalsaTro.Util.IList GetObstaclesInRect(RectangleD rect) {
            // The result holds leaf cells, not obstacles. The search walks the cell tree from the
            // root and splits, on demand, only the cells that intersect rect.
            zaldaNia.jalsaTro.Util.IList colliding = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();
            zaldaNia.jalsaTro.Util.IList cellList = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();

            cellList.Add(rootCell);
            while (cellList.Empty == false) {
                PartitionCell cl = (PartitionCell) cellList.Remove(0);
                ObstacleCellPartitioner.CellInfo clt = (ObstacleCellPartitioner.CellInfo) cellInfos.Get(cl);

                // make sure that we don't process too many cells.
                if (!RectangleD.Intersects(cl.Bounds, rect)) {
                    continue;
                }

                // if this is a leaf then it is a colliding cell
                if (clt.isLeaf) {
                    colliding.Add(cl);
                }
                else {
                    // ensure that the cell is split
                    if (!clt.isProcessed) {
                        SplitCell(cl);
                    }
                    zaldaNia.jalsaTro.Algorithms.Node cln = (zaldaNia.jalsaTro.Algorithms.Node) cellToNode.Get(cl);
                    zaldaNia.jalsaTro.Algorithms.INodeCursor adjElements = cln.CreateSuccessorCursor();
                    while (adjElements.Ok) {
                        zaldaNia.jalsaTro.Algorithms.Node adjNode = adjElements.Node;
                        PartitionCell cnand = (PartitionCell) nodeToCell.Get(adjNode);
                        cellList.Add(cnand);
                        adjElements.Next();
                    }
                }
            }
            return colliding;
        }

        /// <summary>
        /// Returns the bounds of the partition at the root of this grid.
        /// </summary>
        public virtual RectangleD Bounds {
            get { return rootCell == null ? null : rootCell.Bounds; }
        }

        internal virtual zaldaNia.jalsaTro.Util.IList CollectLeafCells(bool doResolveCells) {
            zaldaNia.jalsaTro.Util.IList leaves = new ObjectList();
            this.CollectLeafCells(rootCell, leaves, doResolveCells);
            return leaves;
        }

        private void CollectLeafCells(PartitionCell cell, zaldaNia.jalsaTro.Util.IList leaves, bool resolveCells) {
            ObstacleCellPartitioner.CellInfo clt = (ObstacleCellPartitioner.CellInfo) cellInfos.Get(cell);

            // With resolveCells false, cells that are not yet split are returned as they are,
            // alongside true leaves. Clear and IsConsistent rely on this so they do not trigger
            // new splits.
            if (!clt.isLeaf && (resolveCells || clt.isProcessed)) {
                if (!clt.isProcessed) {
                    SplitCell(cell);
                }
                zaldaNia.jalsaTro.Algorithms.Node tn = (zaldaNia.jalsaTro.Algorithms.Node) cellToNode.Get(cell);
                zaldaNia.jalsaTro.Algorithms.INodeCursor adjElements = tn.CreateSuccessorCursor();
                while (adjElements.Ok) {
                    zaldaNia.jalsaTro.Algorithms.Node adjNode = adjElements.Node;
                    PartitionCell cnand = (PartitionCell) nodeToCell.Get(adjNode);
                    CollectLeafCells(cnand, leaves, resolveCells);
                    adjElements.Next();
                }
            }
            else {
                leaves.Add(cell);
            }
        }

        /// <summary>
        /// Tests whether the two cells are adjacent, i.e. they touch along one axis
        /// and overlap along the other axis.
        /// </summary>
        /// <param name="s1">first cell</param>
        /// <param name="s2">second cell</param>
        /// <returns>whether or not the cells are adjacent</returns>
        private static bool AreNeighbors(PartitionCell s1, PartitionCell s2)
        {
            double x1 = s1.MinX;
            double x2 = s1.MaxX;
            double x3 = s2.MinX;
            double x4 = s2.MaxX;

            const sbyte t1 = 0;
            const sbyte t2 = 1;
            const sbyte t3 = 2;
            sbyte ta = t3;
            // The value 0 means the cells touch on this axis, 1 means their ranges overlap, and 2
            // means they are apart. Cells are neighbors only when they touch on one axis and
            // overlap on the other. Sharing just a corner, or overlapping on both axes, does not
            // count.
            if (Math.Abs(x2 - x3) < 0.000001) {
                ta = t1;
            }
            else if (Math.Abs(x1 - x4) < 0.000001) {
                ta = t1;
            }
            else if (x3 <= x2 && x1 <= x3) {
                ta = t2;
            }
            else if (x1 <= x4 && x3 <= x1) {
                ta = t2;
            }

            double y1 = s1.MinY;
            double y2 = s1.MaxY;
            double y3 = s2.MinY;
            double y4 = s2.MaxY;

            sbyte tb = t3;
            if (Math.Abs(y2 - y3) < 0.000001) {
                tb = t1;
            }
            else if (Math.Abs(y1 - y4) < 0.000001) {
                tb = t1;
            }
            else if (y3 <= y2 && y1 <= y3) {
                tb = t2;
            }
            else if (y1 <= y4 && y3 <= y1) {
                tb = t2;
            }

            if (ta == t2 && tb == t1) {
                return true;
            }
            return ta == t1 && tb == t2;
        }

        internal virtual bool IsConsistent() {
            // check whether there are cells outside the root cell
            RectangleD rootRect = rootCell.Bounds;

            // The root bounds are widened by 1e-6 on every side so that rounding at the border is
            // not reported.
            RectangleD inRect = new RectangleD(rootRect.originX - 0.000001d, rootRect.originY - 0.000001d,
                                 rootRect.WidthValue + 2*0.000001d, rootRect.HeightValue + 2*0.000001d);
            zaldaNia.jalsaTro.Util.IList leaves = CollectLeafCells(false);
            bool noOutsiders = true;
            bool cellsCorrect = true;
            zaldaNia.jalsaTro.Algorithms.DoublyLinkedList intList = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();
            double totalArea = 0;
            zaldaNia.jalsaTro.Util.IIterator it = leaves.GetIterator();
            while (it.HasNext) {
                PartitionCell cell = (PartitionCell) it.Next();
                totalArea += cell.Height*cell.Width;
                intList.Add(new CellBoundsWrapper(cell));
                if (!inRect.Contains(cell.Bounds)) {
                    Console.Out.WriteLine("Cell " + cell.Id + " leaves the border!");
                    noOutsiders = false;
                }

                ObstacleCellPartitioner.CellInfo clt = (ObstacleCellPartitioner.CellInfo) cellInfos.Get(cell);
                if (!clt.neighborCandidates.Empty) {
                    cellsCorrect = false;
                }

                // now test whether the cell is known to its neighbors
                zaldaNia.jalsaTro.Util.IList neighbors = new ObjectList(clt.neighbors.Count + clt.neighborCandidates.Count);
                neighbors.AddAll(clt.neighbors);
                neighbors.AddAll(clt.neighborCandidates);
                for (zaldaNia.jalsaTro.Util.IIterator it2 = neighbors.GetIterator(); it2.HasNext;) {
                    PartitionCell ot = (PartitionCell) it2.Next();
                    ObstacleCellPartitioner.CellInfo otl = (ObstacleCellPartitioner.CellInfo) cellInfos.Get(ot);
                    if (clt.isLeaf) {
                        if (!otl.neighbors.Contains(cell)) {
                            cellsCorrect = false;
                        }
                    }
                    else {
                        if (!otl.neighborCandidates.Contains(cell)) {
                            cellsCorrect = false;
                        }
                    }
                }
            }

            // now check for overlapping cells
            IntersectionChecker gap = new IntersectionChecker(this);
            IntersectionFinder.Intersect(intList, gap);

            bool areaCorrect = true;
            // Leaf areas must add up to the root area; a gap or a doubled region changes the sum.
            if (Math.Abs(rootRect.WidthValue*rootRect.HeightValue - totalArea) > 0.000001) {
                Console.Out.WriteLine("Grid area is inconsistent!");
                areaCorrect = false;
            }
            return areaCorrect && noOutsiders && !gap.HasIntersection() && cellsCorrect;
        }

        internal static bool AreOverlapping(CellBoundsWrapper first, CellBoundsWrapper second) {
            RectangleD c1 = first.BoundingBox;
            // The first rectangle is shrunk by 1e-6 on each side, so cells that only share a
            // border are not reported as overlapping.
            RectangleD ibounds = new RectangleD(c1.X + 0.000001d, c1.Y + 0.000001d, c1.Width - 2*0.000001d,
                                                c1.Height - 2*0.000001d);

            return RectangleD.Intersects(ibounds, second.BoundingBox);
        }

        private static readonly XAxisProjection xProjection = new XAxisProjection();
        private static readonly YAxisProjection yProjection = new YAxisProjection();

        #region Nested type: XComparer

        /// <summary>
        /// Comparator that compares two obstacles according to their minX value.
        /// </summary>
        private sealed class XComparer : System.Collections.IComparer {
            /// <summary>
            /// Obstacles are ordered by their minimum x, the lower bound that FindBestCut sweeps.
            /// </summary>
            public int Compare(object o1, object o2) {
                return SortHelper.Compare(((ObstacleItem) o1).Bounds.X, ((ObstacleItem) o2).Bounds.X);
            }
        }

        #endregion

        #region Nested type: YComparer

        /// <summary>
        /// Comparator that compares two obstacles according to their minY value.
        /// </summary>
        private sealed class YComparer : System.Collections.IComparer {
            public int Compare(object o1, object o2) {
                return SortHelper.Compare(((ObstacleItem) o1).Bounds.Y, ((ObstacleItem) o2).Bounds.Y);
            }
        }

        #endregion

        #region Nested type: CutCandidate

        /// <summary>
        /// Represents a cut.
        /// </summary>
        internal class CutCandidate {
            // the orthogonal cut
            internal readonly double Cut;
            // the cost of the cut    
            internal readonly double Cost;

            internal CutCandidate(double cut, double cost) {
                Cut = cut;
                Cost = cost;
            }
        }

        #endregion

        #region Nested type: CellInfo

        /// <summary>
        /// Helper class that stores partition information.
        /// </summary>
        internal class CellInfo {
            internal PartitionCell cell;
            internal bool isLeaf;
            internal bool isProcessed;
            internal zaldaNia.jalsaTro.Algorithms.DoublyLinkedList horizontalCandidates;
            internal zaldaNia.jalsaTro.Algorithms.DoublyLinkedList verticalCandidates;
            internal zaldaNia.jalsaTro.Util.IList neighbors;
            internal zaldaNia.jalsaTro.Util.IList neighborCandidates;

            /// <summary>
            /// Creates an instance of this class for one partition with its lists of obstacles sorted
            /// along both axes.
            /// </summary>
            internal CellInfo(PartitionCell cell, bool isLeaf, zaldaNia.jalsaTro.Algorithms.DoublyLinkedList horizontalCandidates,
                              zaldaNia.jalsaTro.Algorithms.DoublyLinkedList verticalCandidates) {
                this.horizontalCandidates = horizontalCandidates;
                this.verticalCandidates = verticalCandidates;
                this.cell = cell;
                neighbors = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();
                neighborCandidates = new zaldaNia.jalsaTro.Algorithms.DoublyLinkedList();
                this.isLeaf = isLeaf;
                isProcessed = false;
            }

            /// <summary>
            /// This is called once a cell is split; later lookups of these lists see null.
            /// </summary>
            internal virtual void ReleaseCandidates() {
                horizontalCandidates = null;
                verticalCandidates = null;
                neighbors = null;
                neighborCandidates = null;
            }

            // for debugging
            internal virtual void PrintDebugInfo() {
                StringBuilder sb = new StringBuilder();
                if (cell != null) {
                    sb.Append("Id: ");
                    sb.Append(cell.Id);
                    sb.Append(", ");
                }

                sb.Append("Leaf: ");
                sb.Append(isLeaf);
                if (neighbors != null) {
                    sb.Append(", Neighbors(");
                    sb.Append(neighbors.Count);
                    sb.Append("): ");
                    zaldaNia.jalsaTro.Util.IIterator lal = neighbors.GetIterator();
                    while (lal.HasNext) {
                        PartitionCell scanLine = (PartitionCell) lal.Next();
                        sb.Append(scanLine.Id);
                        if (lal.HasNext) {
                            sb.Append(", ");
                        }
                    }
                }
                if (neighborCandidates != null) {
                    sb.Append(", Neighbor candidates(");
                    sb.Append(neighborCandidates.Count);
                    sb.Append("): ");
                    zaldaNia.jalsaTro.Util.IIterator lal = neighborCandidates.GetIterator();
                    while (lal.HasNext) {
                        PartitionCell scanLine = (PartitionCell) lal.Next();
                        sb.Append(scanLine.Id);
                        if (lal.HasNext) {
                            sb.Append(", ");
                        }
                    }
                }
                Console.Out.WriteLine(sb.ToString());
            }
        }

        #endregion

        #region Nested type: IntersectionChecker

        /// <summary>
        /// Helper class for validation of the grid.
        /// </summary>
        internal class IntersectionChecker : IntersectionFinder.IntersectionCallback {
            private bool intersectionFound;

            public virtual bool HasIntersection() {
                return intersectionFound;
            }

            public virtual void TestIntersection(object first, object second) {
                CellBoundsWrapper b1 = (CellBoundsWrapper) first;
                CellBoundsWrapper b2 = (CellBoundsWrapper) second;
                if (ObstacleCellPartitioner.AreOverlapping(b1, b2)) {
                    Console.Out.WriteLine("Found intersection partition cells (cell " + b1 +
                                      " and " + b2 + ")");
                    intersectionFound = true;
                }
            }

            private readonly ObstacleCellPartitioner partitioner;

            internal IntersectionChecker(ObstacleCellPartitioner partitioner) {
                this.partitioner = partitioner;
            }
        }

        #endregion

        #region Nested type: CellBoundsWrapper

        /// <summary>
        /// Provides the bounds of a cell for the intersection test.
        /// </summary>
        internal class CellBoundsWrapper : IBoundingBoxProvider {
            private readonly PartitionCell cell;

            internal CellBoundsWrapper(PartitionCell cell) {
                this.cell = cell;
            }

            public virtual RectangleD BoundingBox {
                get { return cell.Bounds; }
            }

            public override string ToString() {
                return cell.Id + " (" + cell.Bounds + ")";
            }
        }

        #endregion

        #region Nested type: IAxisProjection

        internal interface IAxisProjection {
            // lower bound along the axis
            double GetMin(RectangleD rect);

            // upper bound along the axis
            double GetMax(RectangleD rect);

            // lower bound along the orthogonal axis
            double GetOrthogonalMin(RectangleD rect);

            // upper bound along the orthogonal axis
            double GetOrthogonalMax(RectangleD rect);
        }

        #endregion

        #region Nested type: XAxisProjection

        /// <summary>
        /// Projection for cuts along the x-axis.
        /// </summary>
        internal class XAxisProjection : ObstacleCellPartitioner.IAxisProjection {
            /// <summary>
            /// Cuts along this axis are x positions, so the orthogonal extent is the height.
            /// </summary>
            public virtual double GetMin(RectangleD rect) {
                return rect.X;
            }

            public virtual double GetMax(RectangleD rect) {
                return rect.X + rect.Width;
            }

            public virtual double GetOrthogonalMin(RectangleD rect) {
                return rect.Y;
            }

            public virtual double GetOrthogonalMax(RectangleD rect) {
                return rect.Y + rect.Height;
            }
        }

        #endregion

        #region Nested type: YAxisProjection

        /// <summary>
        /// Projection for cuts along the y-axis.
        /// </summary>
        internal class YAxisProjection : ObstacleCellPartitioner.IAxisProjection {
            public virtual double GetOrthogonalMin(RectangleD rect) {
                return rect.X;
            }

            public virtual double GetOrthogonalMax(RectangleD rect) {
                return rect.X + rect.Width;
            }

            /// <summary>
            /// Cuts along this axis are y positions, so the orthogonal extent is the width.
            /// </summary>
            public virtual double GetMin(RectangleD rect) {
                return rect.Y;
            }

            public virtual double GetMax(RectangleD rect) {
                return rect.Y + rect.Height;
            }
        }

        #endregion
    }

}
