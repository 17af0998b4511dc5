/*
 * Grows nodes by grid-aligned margins and later shrinks them back, moving edge ends to match.
 * GridNodeEnlarger keeps one EnlargementInfo per enlarged node in a map registered on the graph
 * under InfoDpKey. Its Enlarge computes the margins and resizes the node. Its Restore first
 * records every edge's end points and end directions, then lets each info undo its node, then
 * disposes the maps. LabelHaloEnlarger drives this: it measures how far the bounds from Wlql.hlqG
 * joined with each label box reach past the node box, enlarges by that overhang, and can later
 * rebuild node, halo and label boxes from the stored margins.
 */
using System;

namespace zaldaNia.Algorithms.Util
{
    class GridNodeEnlarger
    {
        private LqyC graph;
        /// <summary>
        /// Cell size every margin is rounded to; EnlargementInfo divides by it, so it must be
        /// nonzero.
        /// </summary>
        private int gridSize;
        private NqCc infoMap;
        /// <summary>
        /// Per-edge values captured at the start of Restore: end directions from GetDirection and
        /// end points from ajbS and wjaN, read back by EnlargementInfo.Restore.
        /// </summary>
        private XqXT sourceDirections;
        private XqXT targetDirections;
        private XqXT sourcePoints;
        private XqXT targetPoints;
        /// <summary>
        /// Creates the four edge maps and the info map and registers the info map under InfoDpKey;
        /// DisposeMaps reverses each of these, and only Restore calls it.
        /// </summary>
        public GridNodeEnlarger(LqyC graph, int gridSize)
        {
            this.graph = graph;
            this.gridSize = gridSize;
            sourceDirections = graph.Cjb0();
            targetDirections = graph.Cjb0();
            sourcePoints = graph.Cjb0();
            targetPoints = graph.Cjb0();
            infoMap = graph.IjbT();
            graph.ujeh(InfoDpKey, infoMap);
        }

        /// <summary>
        /// Returns null when there is no info map. The info is built before Mjem resizes the node
        /// because EnlargedSize adds the margins to the node's current width and height, which is
        /// only right while the node still has its original size.
        /// </summary>
        public virtual EnlargementInfo Enlarge(rAp6 node, double top, double bottom, double left, double right)
        {
            if (infoMap == null)
                return null;
            EnlargementInfo info = new EnlargementInfo(this, node, top, bottom, left, right);
            infoMap.Set(node, info);
            graph.Mjem(node, info.EnlargedSize);
            return info;
        }
        /// <summary>
        /// Releases the four edge maps and the info map and removes the InfoDpKey registration,
        /// reversing the constructor.
        /// </summary>
        private void DisposeMaps()
        {
            graph.Fjbv(sourceDirections);
            graph.Fjbv(targetDirections);
            graph.Fjbv(sourcePoints);
            graph.Fjbv(targetPoints);
            graph.Ijbk(InfoDpKey);
            graph.Djb6(infoMap);
        }
        /// <summary>
        /// Classifies the first segment at one end of an edge path from the first two points taken
        /// with WqO9, after LqOx is applied to the path for the target end. If their X values
        /// differ by less than 1E-06 the segment counts as vertical: QVef when Y grows, rVe8
        /// otherwise; else pVeI when X grows, SVew otherwise. The path needs at least two points.
        /// </summary>
        private VVeD GetDirection(Edge edge, bool atSource)
        {
            qqOh path = graph.njav(edge);
            if (!atSource)
            {
                path.LqOx();
            }
            fhpl first = (fhpl)path.WqO9();
            fhpl second = (fhpl)path.WqO9();
            if (Math.Abs(first.X - second.X) < 1E-06)
            {
                if (first.Y < second.Y)
                {
                    return VVeD.QVef;
                }
                return VVeD.rVe8;
            }
            if (first.X < second.X)
            {
                return VVeD.pVeI;
            }
            return VVeD.SVew;
        }
        public virtual void Restore()
        {
            if (infoMap != null)
            {
                // All edge ends are recorded before any node is restored, so each node reads
                // points and directions taken from the enlarged layout rather than from one
                // already partly shrunk.
                fqJR edges = graph.Cjbp();
                while (edges.vj5N())
                {
                    Edge edge = edges.SjnK;
                    sourceDirections.Set(edge, GetDirection(edge, true));
                    targetDirections.Set(edge, GetDirection(edge, false));
                    sourcePoints.Set(edge, graph.ajbS(edge));
                    targetPoints.Set(edge, graph.wjaN(edge));
                    edges.fj57();
                }

                // Nodes with no entry in the info map were never enlarged and keep their size and
                // position.
                for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
                {
                    rAp6 node = nodes.qjnJ;
                    EnlargementInfo info = (EnlargementInfo)infoMap.Get(node);
                    if (info != null)
                    {
                        info.Restore();
                    }
                }
                DisposeMaps();
            }
        }
        /// <summary>
        /// Key under which the info map is published on the graph between construction and Restore.
        /// </summary>
        public static readonly ThhK<EnlargementInfo> InfoDpKey = new ThhK<EnlargementInfo>(typeof(GridNodeEnlarger), "MinDistAroundNodes", "MinDistDpKey");
        /// <summary>
        /// Per-node record of the four grid-aligned margins, indexed top, bottom, left, right, and
        /// the node's size before enlargement.
        /// </summary>
        public class EnlargementInfo
        {
            private rAp6 node;
            private int[] margins;
            private Bhm5 originalSize;
            private readonly GridNodeEnlarger owner;
            public EnlargementInfo(GridNodeEnlarger owner, rAp6 node, double top, double bottom, double left, double right)
            {
                this.owner = owner;
                this.node = node;
                margins = new int[4];
                // Each side is rounded up with Math.Ceiling, and Math.Max turns a negative result
                // into a zero margin.
                int topMargin = Math.Max(0, gqw7.a(Math.Ceiling(top)));
                int bottomMargin = Math.Max(0, gqw7.a(Math.Ceiling(bottom)));
                int leftMargin = Math.Max(0, gqw7.a(Math.Ceiling(left)));
                int rightMargin = Math.Max(0, gqw7.a(Math.Ceiling(right)));
                // Padding that lifts a margin to the next multiple of gridSize; zero when it
                // already is one.
                int topExtra = (topMargin % owner.gridSize == 0) ? 0 : (owner.gridSize - topMargin % owner.gridSize);
                int bottomExtra = (bottomMargin % owner.gridSize == 0) ? 0 : (owner.gridSize - bottomMargin % owner.gridSize);
                // If top plus bottom spans an odd number of cells, one more cell goes on the side
                // with the smaller padding (the top on a tie) so the total is even. With gridSize
                // 10, top 3 and bottom 12: paddings are 7 and 8, the total of 30 is 3 cells, so
                // top padding becomes 17 and both margins end up 20.
                if ((topMargin + topExtra + bottomMargin + bottomExtra) / owner.gridSize % 2 == 1)
                {
                    if (topExtra <= bottomExtra)
                    {
                        topExtra += owner.gridSize;
                    }
                    else
                    {
                        bottomExtra += owner.gridSize;
                    }
                }
                int leftExtra = (leftMargin % owner.gridSize == 0) ? 0 : (owner.gridSize - leftMargin % owner.gridSize);
                int rightExtra = (rightMargin % owner.gridSize == 0) ? 0 : (owner.gridSize - rightMargin % owner.gridSize);
                // Same even-cell rule for left and right; a tie puts the extra cell on the left.
                if ((leftMargin + leftExtra + rightMargin + rightExtra) / owner.gridSize % 2 == 1)
                {
                    if (leftExtra <= rightExtra)
                    {
                        leftExtra += owner.gridSize;
                    }
                    else
                    {
                        rightExtra += owner.gridSize;
                    }
                }
                margins[0] = topMargin + topExtra;
                margins[1] = bottomMargin + bottomExtra;
                margins[2] = leftMargin + leftExtra;
                margins[3] = rightMargin + rightExtra;
                // Read here, before Enlarge resizes the node, so Restore can put this size back.
                originalSize = owner.graph.Hja9(node);
            }
            public virtual int Top
            {
                get { return margins[0]; }
            }
            public virtual int Bottom
            {
                get { return margins[1]; }
            }
            public virtual int Left
            {
                get { return margins[2]; }
            }
            public virtual int Right
            {
                get { return margins[3]; }
            }
            /// <summary>
            /// Current node width and height plus the margins, top and bottom into height, left and
            /// right into width; a 30 by 20 node with margins 20, 20, 0, 10 gives 40 by 60.
            /// </summary>
            public virtual Bhm5 EnlargedSize
            {
                get
                {
                    LqyC nodeGraph = (LqyC)node.Graph;
                    double width = nodeGraph.rjam(node);
                    double height = nodeGraph.Cjap(node);
                    int i = 0;
                    while (i < margins.Length)
                    {
                        if (i == 0 || i == 1)
                        {
                            height += margins[i];
                        }
                        else
                        {
                            width += margins[i];
                        }
                        i++;
                    }
                    return new Bhm5(width, height);
                }
            }
            /// <summary>
            /// Does nothing when every margin is zero. Otherwise it treats the location from Oja1
            /// as the corner of the enlarged box, puts back the original size, and moves the node
            /// by Left in X and Top in Y. It then shifts each attached edge end from its recorded
            /// point by the margin of the side given by its recorded direction.
            /// </summary>
            public virtual void Restore()
            {
                if (IsEnlarged())
                {
                    fhpl location = owner.graph.Oja1(node);
                    fhpl newLocation = new fhpl(location.X + Left, location.Y + Top);
                    owner.graph.Mjem(node, originalSize);
                    owner.graph.Hje1(node, newLocation);
                    // Edges from BApE use the source-side maps and are set with Ija7: rVe8 changes
                    // Y by +Top, QVef by −Bottom, SVew changes X by +Left, pVeI by −Right, and any
                    // other direction leaves the end as it is.
                    fqJR outEdges = node.BApE(null);
                    while (outEdges.vj5N())
                    {
                        Edge edge = outEdges.SjnK;
                        fhpl point = (fhpl)owner.sourcePoints.Get(edge);
                        VVeD direction = (VVeD)owner.sourceDirections.Get(edge);
                        if (direction.b(VVeD.rVe8))
                        {
                            owner.graph.Ija7(edge, new fhpl(point.X, point.Y + Top));
                        }
                        else if (direction.b(VVeD.QVef))
                        {
                            owner.graph.Ija7(edge, new fhpl(point.X, point.Y - Bottom));
                        }
                        else if (direction.b(VVeD.SVew))
                        {
                            owner.graph.Ija7(edge, new fhpl(point.X + Left, point.Y));
                        }
                        else if (direction.b(VVeD.pVeI))
                        {
                            owner.graph.Ija7(edge, new fhpl(point.X - Right, point.Y));
                        }
                        outEdges.fj57();
                    }
                    // Edges from mApB get the same shifts from the target-side maps and are set
                    // with djak.
                    fqJR inEdges = node.mApB(null);
                    while (inEdges.vj5N())
                    {
                        Edge edge = inEdges.SjnK;
                        fhpl point = (fhpl)owner.targetPoints.Get(edge);
                        VVeD direction = (VVeD)owner.targetDirections.Get(edge);
                        if (direction.b(VVeD.rVe8))
                        {
                            owner.graph.djak(edge, new fhpl(point.X, point.Y + Top));
                        }
                        else if (direction.b(VVeD.QVef))
                        {
                            owner.graph.djak(edge, new fhpl(point.X, point.Y - Bottom));
                        }
                        else if (direction.b(VVeD.SVew))
                        {
                            owner.graph.djak(edge, new fhpl(point.X + Left, point.Y));
                        }
                        else if (direction.b(VVeD.pVeI))
                        {
                            owner.graph.djak(edge, new fhpl(point.X - Right, point.Y));
                        }
                        inEdges.fj57();
                    }
                }
            }
            public virtual Bhm5 OriginalSize
            {
                get { return originalSize; }
            }
            /// <summary>
            /// The constructor never stores a negative margin, so this is true exactly when at
            /// least one side grew.
            /// </summary>
            public virtual bool IsEnlarged()
            {
                int i = 0;
                while (i < margins.Length)
                {
                    if (margins[i] > 0)
                    {
                        return true;
                    }
                    i++;
                }
                return false;
            }
        }
    }

    class LabelHaloEnlarger
    {
        private GridNodeEnlarger enlarger;
        /// <summary>
        /// Node-to-EnlargementInfo map filled by Enlarge; Restore clears only the enlarger, not
        /// this map.
        /// </summary>
        private NqCc infoMap;

        /// <summary>
        /// Builds a provider whose GetBool is true for nodes whose QlQB parent id equals the ilQE
        /// id of some node in this graph, and Enlarge skips those nodes. Without both id providers
        /// it returns the provider from Jh3E.oh3x(false).
        /// </summary>
        private static IDataProvider CreateGroupChildProvider(LqyC graph)
        {
            IDataProvider nodeIds = graph.ijb7(LlQv.ilQE);
            IDataProvider parentIds = graph.ijb7(LlQv.QlQB);
            if (parentIds != null && nodeIds != null)
            {
                oqwb ids = new oqwb();
                for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
                {
                    ids.Add(nodeIds.Get(nodes.qjnJ));
                }
                return new ParentInGraphProvider(parentIds, ids);
            }
            return Jh3E.oh3x(false);
        }
        /// <summary>
        /// Acts only when the graph has label data or nlqh reports halos. For each node not
        /// skipped, the bounds start from Wlql.hlqG and are widened by every label box placed at
        /// JjK9(node). The per-side overhang past the node box becomes the margin. Example: a node
        /// box at (10,10) of 30 by 20 and bounds at (5,10) of 40 by 25 give top 0, bottom 5, left
        /// 5, right 5.
        /// </summary>
        public virtual void Enlarge(LqyC graph, int gridSize)
        {
            if (HasLabelsOrHalos(graph))
            {
                IDataProvider groupChildren = CreateGroupChildProvider(graph);
                enlarger = new GridNodeEnlarger(graph, gridSize);
                infoMap = uhOT.chOk();
                for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
                {
                    rAp6 node = nodes.qjnJ;
                    if (groupChildren.GetBool(node))
                    {
                        continue;
                    }
                    vAxE bounds = Wlql.hlqG(graph, node);
                    IDataProvider labels = graph.ijb7(DlAc.dlAx);
                    if (labels != null && labels.Get(node) != null)
                    {
                        YlAN[] nodeLabels = (YlAN[])labels.Get(nodes.qjnJ);
                        int i = 0;
                        while (i < nodeLabels.Length)
                        {
                            vAxE labelBox = Translate(nodeLabels[i].zj8T.Oje4, graph.JjK9(node));
                            bounds = Union(bounds, labelBox);
                            i++;
                        }
                    }
                    vAxE nodeBox = graph.QjaU(node);
                    // Nodes whose bounds equal their box get no info entry, so GetBoxes returns
                    // their plain box.
                    if (nodeBox.Equals(bounds))
                    {
                        continue;
                    }
                    double top = nodeBox.Y - bounds.Y;
                    double bottom = bounds.Y + bounds.Height - nodeBox.Y - nodeBox.Height;
                    double left = nodeBox.X - bounds.X;
                    double right = bounds.X + bounds.Width - nodeBox.X - nodeBox.Width;
                    GridNodeEnlarger.EnlargementInfo info = enlarger.Enlarge(node, top, bottom, left, right);
                    infoMap.Set(node, info);
                }
            }
        }
        /// <summary>
        /// Setting enlarger to null after the call makes a second Restore do nothing.
        /// </summary>
        public virtual void Restore()
        {
            if (enlarger != null)
            {
                enlarger.Restore();
                enlarger = null;
            }
        }
        /// <summary>
        /// Returns the plain node box when the node has no info or the graph has neither labels nor
        /// halos. Otherwise the first box is the node box with its margins removed and the xlqR
        /// halo added, followed by each label box placed relative to the center of that inner box.
        /// The margins are taken off the node's current box, so the result is only right while the
        /// node is still enlarged.
        /// </summary>
        public virtual qqOh GetBoxes(LqyC graph, rAp6 node)
        {
            qqOh boxes = new qqOh();
            GridNodeEnlarger.EnlargementInfo info = null;
            if (infoMap != null)
            {
                info = (GridNodeEnlarger.EnlargementInfo)infoMap.Get(node);
            }
            if (info == null || !HasLabelsOrHalos(graph))
            {
                boxes.Add(graph.QjaU(node));
                return boxes;
            }
            vAxE nodeBox = RemoveMargins(graph.QjaU(node), info);
            fhpl center = GetCenter(nodeBox);
            boxes.Add(AddHalo(nodeBox, Wlql.xlqR(graph, node)));
            IDataProvider labels = graph.ijb7(DlAc.dlAx);
            if (labels != null && labels.Get(node) != null)
            {
                YlAN[] nodeLabels = (YlAN[])labels.Get(node);
                if (nodeLabels != null && nodeLabels.Length > 0)
                {
                    int i = 0;
                    while (i < nodeLabels.Length)
                    {
                        vAxE labelBox = Translate(nodeLabels[i].zj8T.Oje4, center);
                        boxes.Add(labelBox);
                        i++;
                    }
                }
            }
            return boxes;
        }
        private static vAxE AddHalo(vAxE box, Wlql halo)
        {
            // A null halo leaves the box unchanged; otherwise BAxN and cAx7 drop by plqu and ilqY,
            // and EhmX and rhmJ grow by plqu plus ilqO and by ilqY plus Mlq3.
            if (halo == null)
            {
                return box;
            }
            return new vAxE(box.BAxN - halo.plqu, box.cAx7 - halo.ilqY, box.EhmX + halo.plqu + halo.ilqO, box.rhmJ + halo.ilqY + halo.Mlq3);
        }
        private static vAxE RemoveMargins(vAxE box, GridNodeEnlarger.EnlargementInfo info)
        {
            double top = info.Top;
            double bottom = info.Bottom;
            double left = info.Left;
            double right = info.Right;
            // A 50 by 60 box at (0,0) with margins top 20, bottom 20, left 0 and right 10 becomes
            // 40 by 20 at (0,20).
            return new vAxE(box.X + left, box.Y + top, box.Width - left - right, box.Height - top - bottom);
        }
        private static bool HasLabelsOrHalos(LqyC graph)
        {
            return graph.ijb7(DlAc.dlAx) != null || Wlql.nlqh(graph);
        }
        private static fhpl GetCenter(vAxE box)
        {
            return new fhpl(box.X + box.Width * 0.5, box.Y + box.Height * 0.5);
        }
        private static vAxE Translate(vAxE box, fhpl offset)
        {
            // Keeps the size and adds rhp3 to BAxN and LhpO to cAx7.
            return new vAxE(offset.rhp3 + box.BAxN, offset.LhpO + box.cAx7, box.Width, box.Height);
        }
        /// <summary>
        /// Smallest box covering both; (0,0,10,10) and (5,5,10,10) give (0,0,15,15).
        /// </summary>
        private static vAxE Union(vAxE first, vAxE second)
        {
            double minX = Math.Min(first.X, second.X);
            double maxX = Math.Max(first.X + first.Width, second.X + second.Width);
            double minY = Math.Min(first.Y, second.Y);
            double maxY = Math.Max(first.Y + first.Height, second.Y + second.Height);
            return new vAxE(minX, minY, maxX - minX, maxY - minY);
        }

        /// <summary>
        /// Answers GetBool from parent ids; a node with no parent id gives false.
        /// </summary>
        private sealed class ParentInGraphProvider : DataProviderBase
        {
            private readonly IDataProvider parentIds;
            private readonly oqwb nodeIds;
            public ParentInGraphProvider(IDataProvider parentIds, oqwb nodeIds)
            {
                this.parentIds = parentIds;
                this.nodeIds = nodeIds;
            }
            public override bool GetBool(object key)
            {
                object parentId = parentIds.Get(key);
                return parentId != null && nodeIds.Contains(parentId);
            }
        }
    }
}
