/*
 * Two tree layout parts. vlPV sizes every subtree in a first pass (CalculateSubtreeInfo, which
 * packs padded child rectangles toward a target aspect ratio in ArrangeChildren), then places
 * nodes from the root down in PlaceSubtrees and routes each node's incoming edge in ijZh. Both
 * passes share nodeInfos, a map from node to SubtreeInfo, so sizing must finish before placement
 * starts. Per-node aspect ratio, root placement and routing policy come from data providers keyed
 * by LlPq, blPl and BlPh, with the class-wide settings as fallback. tlPe is a node placer that
 * treats children flagged through DlPb as assistants: its blPc helper moves the other children
 * under a temporary node before placement, and after placement it moves them back and deletes that
 * node. AssistantFirstComparer orders assistant edges ahead of all others.
 */
namespace qAP9
{
    /// <summary>
    /// Layout with two passes over a tree. Each internal node gets a SubtreeInfo holding its block
    /// size, its offset inside its parent's child block, the row count of its own child packing and
    /// whether its children sit beside it or below it.
    /// </summary>
    public class vlPV : bAT6
    {
        /// <summary>
        /// Defaults are Corner root placement and Horizontal routing; the xlQW settings apply only
        /// when djig has that type.
        /// </summary>
        public vlPV()
        {
            rootPlacement = PluV.Corner;
            routingPolicy = gluh.Horizontal;
            if (djig is xlQW layoutPositioner)
            {
                layoutPositioner.eYFA(false);
                layoutPositioner.HYUQ(true);
            }
        }

        /// <summary>
        /// Data provider key for a per-node aspect ratio; HjZq reads it and converts any
        /// IConvertible value.
        /// </summary>
        [NotNull]
        public static readonly ThhK<System.Nullable<double>> LlPq = new(typeof(vlPV), "AspectRatioTreeLayout", "SubtreeAspectRatioDpKey");

        /// <summary>
        /// Shared by both passes: CalculateSubtreeInfo fills it, and ArrangeChildren, PlaceSubtrees
        /// and ijZh read from it.
        /// </summary>
        private NqCc nodeInfos;

        private WA0U treeStructure;

        private double horizontalDistance = 10.0;

        private double verticalDistance = 10.0;

        private double edgeOffset = 5.0;

        /// <summary>
        /// Holds the graph of the current Yji9 call. The protected methods that read providers
        /// through it only work while a layout is running.
        /// </summary>
        [CanBeNull]
        protected LqyC nlPj;

        /// <summary>
        /// Fallback target aspect ratio (width over height) for a child block when a node has no
        /// LlPq value.
        /// </summary>
        private double defaultAspectRatio = 1.41;

        /// <summary>
        /// Gap used around bends. Many sizes add 2 * bendDistance, once for each side of the
        /// channel the edges run in.
        /// </summary>
        private double bendDistance = 20.0;

        private PluV rootPlacement;

        private gluh routingPolicy;

        public virtual double Ljwy()
        {
            return horizontalDistance;
        }

        /// <summary>
        /// Rejects negative values with ArgumentException. Zero is allowed.
        /// </summary>
        public virtual void ijwS(double value)
        {
            if (value < 0.0)
            {
                throw new System.ArgumentException();
            }

            horizontalDistance = value;
        }

        public virtual double Fjwf()
        {
            return verticalDistance;
        }

        public virtual void Ojww(double value)
        {
            if (value < 0.0)
            {
                throw new System.ArgumentException();
            }

            verticalDistance = value;
        }

        public override void RjiQ(bool value)
        {
            base.RjiQ(value);
        }

        public override void sjiy(bool value)
        {
            base.sjiy(value);
        }

        public override void VjMA(bool value)
        {
            base.VjMA(value);
        }

        public override void QjiD(bool value)
        {
            base.QjiD(value);
        }

        /// <summary>
        /// Throws InvalidInputException when ahuU.vhuB rejects the graph. The root is the node that
        /// hA0t.a finds with the alPR key, or ahuU.vhui(graph) when there is none.
        /// </summary>
        public override void Yji9([NotNull] LqyC graph)
        {
            if (ahuU.vhuB(graph) == false)
            {
                throw new InvalidInputException("Graph is not a tree");
            }

            VlAI.blAz(graph, true);
            nlPj = graph;
            rAp6 root = hA0t.a(graph, alPR);
            if (root == null)
            {
                root = ahuU.vhui(graph);
            }

            // Edges collected here are run through ReverseEdge again after placement, each after
            // VlAI.klAQ is called on its layout.
            Phhn reversedEdges = ahuU.ghuN(graph, root);
            treeStructure = new WA0U(graph, root);
            nodeInfos = graph.IjbT();
            // The sizing loop must visit every node, the root included, and each child before its
            // parent. ArrangeChildren reads the children's SubtreeInfo, and PlaceSubtrees reads
            // the root's.
            gqJh childNodesEnumerator = hA0t.a(root).iqsw();
            while (childNodesEnumerator.vj5N())
            {
                CalculateSubtreeInfo(childNodesEnumerator.qjnJ);
                childNodesEnumerator.fj57();
            }

            // Placement comes after all sizing because child offsets are only known once every
            // subtree has been arranged.
            PlaceSubtrees(root);
            graph.Djb6(nodeInfos);
            while (!reversedEdges.kqOp())
            {
                zaldaNia.Algorithms.Edge e = reversedEdges.Ohh8();
                VlAI.klAQ(graph.OjLx(e));
                graph.ReverseEdge(e);
            }

            VlAI.hlVA(graph);
        }

        /// <summary>
        /// A provider value that is null or not IConvertible falls back to fjwQ(), as does a
        /// missing provider. ArrangeChildren then uses the result as the target ratio.
        /// </summary>
        protected virtual double HjZq([NotNull] rAp6 localRoot)
        {
            IDataProvider provider = nlPj.ijb7(LlPq);
            if (provider != null)
            {
                object data = provider.Get(localRoot);
                if (data is System.IConvertible convertible)
                {
                    return gqw7.f(convertible);
                }

                return fjwQ();
            }
            else
            {
                return fjwQ();
            }
        }

        /// <summary>
        /// When childComparer is set, RApk is applied to localRoot before the children are read, so
        /// the comparer decides the packing order.
        /// </summary>
        [NotNull]
        protected virtual gqJh fjZl([NotNull] rAp6 localRoot)
        {
            if (childComparer != null)
            {
                localRoot.RApk(childComparer);
            }

            return localRoot.LApb();
        }

        internal System.Collections.Generic.IComparer<object> childComparer;

        [CanBeNull]
        public virtual System.Collections.Generic.IComparer<object> MjLr
        {
            get
            {
                return childComparer;
            }

            set
            {
                childComparer = value;
            }
        }

        /// <summary>
        /// The info is stored before ArrangeChildren runs, because ArrangeChildren fetches this
        /// same object from nodeInfos to write RowCount, which is read below. When treeStructure.e
        /// holds, only the node's own rjam/Cjap size is kept and ChildrenSize stays unset.
        /// </summary>
        private void CalculateSubtreeInfo(rAp6 localRoot)
        {
            vlPV.SubtreeInfo info = new vlPV.SubtreeInfo();
            nodeInfos.Set(localRoot, info);
            if (treeStructure.e(localRoot))
            {
                info.Width = nlPj.rjam(localRoot);
                info.Height = nlPj.Cjap(localRoot);
                return;
            }

            PluV placement = ujZG(localRoot);
            gluh pCRPolicy = mjZR(localRoot);
            Bhm5 subtreeSize = ArrangeChildren(localRoot, HjZq(localRoot));
            // Top placement puts the child block under the node with a 2 * bendDistance gap, and
            // the width is whichever of node and block is wider.
            if (PluV.Top.Equals(placement))
            {
                info.Height = nlPj.Cjap(localRoot) + 2.0 * bendDistance + subtreeSize.Height;
                info.Width = System.Math.Max(nlPj.rjam(localRoot), subtreeSize.Width);
            }
            else
            {
                double localRootWidth = nlPj.rjam(localRoot);
                double localRootHeight = nlPj.Cjap(localRoot);
                // Corner compares the area of the block placed below against placed beside.
                // Example with node 30x20, children 100x40 and bendDistance 20: below =
                // max(30,140) * (20+40+40) = 14000, beside = (30+40+100) * max(20,80) = 13600, so
                // the children go beside.
                double belowArea = System.Math.Max(localRootWidth, subtreeSize.Width + 2.0 * bendDistance) * (localRootHeight + subtreeSize.Height + 2.0 * bendDistance);
                double besideArea = (localRootWidth + 2.0 * bendDistance + subtreeSize.Width) * System.Math.Max(localRootHeight, subtreeSize.Height + 2.0 * bendDistance);
                double height;
                // This gap rule must match the y rule in PlaceSubtrees. More than one row, or
                // Horizontal routing, needs room for a horizontal bus (2 * bendDistance); a single
                // vertical-policy row only needs verticalDistance.
                if (info.RowCount > 1 || gluh.Horizontal.Equals(pCRPolicy))
                {
                    height = 2.0 * bendDistance + subtreeSize.Height;
                }
                else
                {
                    height = verticalDistance + subtreeSize.Height;
                }

                double width;
                // Matches the x offset in PlaceSubtrees. A node wider than bendDistance gets the
                // block shifted by 2 * bendDistance. A narrow node shifts it by bendDistance plus
                // its own width, so the vertical channel clears the node.
                if (bendDistance < localRootWidth)
                {
                    width = System.Math.Max(localRootWidth, subtreeSize.Width + 2.0 * bendDistance);
                }
                else
                {
                    width = System.Math.Max(localRootWidth, subtreeSize.Width + bendDistance + localRootWidth);
                }

                bool placeBeside;
                if (PluV.Corner.Equals(placement))
                {
                    // Ties count as beside, because the test is "not below < beside".
                    placeBeside = !(belowArea < besideArea);
                }
                else
                {
                    placeBeside = PluV.CornerSide.Equals(placement);
                }

                if (placeBeside)
                {
                    info.PlacedBeside = true;
                    height = System.Math.Max(height, localRootHeight);
                    // Beside width is node, channel and block side by side, for example 30 + 40 +
                    // 100 = 170 with the numbers above.
                    width = localRootWidth + subtreeSize.Width + 2.0 * bendDistance;
                }
                else
                {
                    height += localRootHeight;
                }

                info.Width = width;
                info.Height = height;
            }

            info.ChildrenSize = subtreeSize;
        }

        /// <summary>
        /// Packs the children's blocks and writes each child's OffsetX/OffsetY relative to the
        /// block origin. It stores the packing's row count on localRoot's info and returns the
        /// block size without its trailing padding.
        /// </summary>
        private Bhm5 ArrangeChildren(rAp6 localRoot, double targetAspectRatio)
        {
            double hDist = horizontalDistance;
            double vDist = verticalDistance;
            gluh pCRPolicy = mjZR(localRoot);
            // The array is sized by localRoot.XApW(), so the enumeration below must yield exactly
            // that many children.
            DqDb[] rectArray = new DqDb[localRoot.XApW()];
            DqDb rect = new ();
            int numberOfRows;
            int i = 0;
            gqJh childEnum = new Cqsf(fjZl(localRoot)).iqsw();
            if (gluh.Horizontal.Equals(pCRPolicy))
            {
                // Horizontal routing adds bendDistance to each child's vertical padding to make
                // room for the bus above the child. Example: a 50x30 child with hDist 10 and vDist
                // 10 becomes a 60x60 rectangle.
                vDist += bendDistance;
                while (childEnum.vj5N())
                {
                    rAp6 child = childEnum.qjnJ;
                    vlPV.SubtreeInfo childData = (vlPV.SubtreeInfo)nodeInfos.Get(child);
                    rectArray[i++] = new DqDb(0.0, 0.0, childData.Width + hDist, childData.Height + vDist);
                    childEnum.fj57();
                }

                // After this call, positions are read back from rectArray entries and bounds from
                // rect. The return value is kept as the row count.
                numberOfRows = VlAI.PlVg(rectArray, rect, targetAspectRatio, pqzH.Width);
                i = 0;
                // Resetting and re-enumerating in the same order keeps rectArray[i] paired with
                // the same child as in the first loop.
                childEnum.nj5c();
                while (childEnum.vj5N())
                {
                    rAp6 child = childEnum.qjnJ;
                    vlPV.SubtreeInfo childData = (vlPV.SubtreeInfo)nodeInfos.Get(child);
                    DqDb childRect = rectArray[i++];
                    childData.OffsetX = childRect.LqDN;
                    childData.OffsetY = childRect.xqD7;
                    childEnum.fj57();
                }
            }
            else
            {
                // Vertical routing adds the bend room horizontally instead, for a channel to the
                // left of each child.
                hDist += bendDistance;
                while (childEnum.vj5N())
                {
                    rAp6 child = childEnum.qjnJ;
                    vlPV.SubtreeInfo childData = (vlPV.SubtreeInfo)nodeInfos.Get(child);
                    // Width and height are swapped and the ratio is inverted (1.41 gives about
                    // 0.709), so that packing in rows here yields columns. rect is transposed back
                    // afterwards and the offsets are read swapped.
                    rectArray[i++] = new DqDb(0.0, 0.0, childData.Height + vDist, childData.Width + hDist);
                    childEnum.fj57();
                }

                numberOfRows = VlAI.PlVg(rectArray, rect, 1.0 / targetAspectRatio, pqzH.Width);
                rect.Mjsp(rect.Y, rect.X, rect.Vj2V, rect.Aj2A);
                i = 0;
                childEnum.nj5c();
                while (childEnum.vj5N())
                {
                    rAp6 child = childEnum.qjnJ;
                    vlPV.SubtreeInfo childData = (vlPV.SubtreeInfo)nodeInfos.Get(child);
                    DqDb childRect = rectArray[i++];
                    childData.OffsetX = childRect.xqD7;
                    childData.OffsetY = childRect.LqDN;
                    childEnum.fj57();
                }
            }

            vlPV.SubtreeInfo rootData = (vlPV.SubtreeInfo)nodeInfos.Get(localRoot);
            rootData.RowCount = numberOfRows;
            // Every rectangle carried one hDist and one vDist of padding, so subtracting one of
            // each removes the padding left after the last column and row.
            return new Bhm5(rect.Aj2A - rect.X - hDist, rect.Vj2V - rect.Y - vDist);
        }

        /// <summary>
        /// Works from the root outward: a node's children are positioned from its own final
        /// position and then queued, so each parent is placed before its children use it. Nodes for
        /// which treeStructure.e holds place nothing.
        /// </summary>
        private void PlaceSubtrees(rAp6 root)
        {
            Cqsf q = new Cqsf(root);
            while (!q.kqOp())
            {
                rAp6 n = q.GqsS();
                if (!treeStructure.e(n))
                {
                    vlPV.SubtreeInfo p1 = (vlPV.SubtreeInfo)nodeInfos.Get(n);
                    PluV placement = ujZG(n);
                    gluh pCRPolicy = mjZR(n);
                    double x;
                    double y;
                    if (PluV.Top.Equals(placement))
                    {
                        // Top placement spans the child block centred on ajKU(n): x is ajKU(n)
                        // minus half the block width.
                        y = nlPj.rjaO(n) + nlPj.Cjap(n) + 2.0 * bendDistance;
                        x = nlPj.ajKU(n) - p1.ChildrenSize.Width / 2.0;
                    }
                    else
                    {
                        double localRootWidth = nlPj.rjam(n);
                        // Beside: the block starts at the node's top (rjaO) plus the gap, to the
                        // right of the node and a 2 * bendDistance channel.
                        if (p1.PlacedBeside)
                        {
                            if (p1.RowCount > 1 || gluh.Horizontal.Equals(pCRPolicy))
                            {
                                y = nlPj.rjaO(n) + 2.0 * bendDistance;
                            }
                            else
                            {
                                y = nlPj.rjaO(n) + verticalDistance;
                            }

                            x = nlPj.nja3(n) + localRootWidth + 2.0 * bendDistance;
                        }
                        else
                        {
                            if (p1.RowCount > 1 || gluh.Horizontal.Equals(pCRPolicy))
                            {
                                y = nlPj.rjaO(n) + nlPj.Cjap(n) + 2.0 * bendDistance;
                            }
                            else
                            {
                                y = nlPj.rjaO(n) + nlPj.Cjap(n) + verticalDistance;
                            }

                            if (bendDistance < localRootWidth)
                            {
                                x = nlPj.nja3(n) + 2.0 * bendDistance;
                            }
                            else
                            {
                                x = nlPj.nja3(n) + bendDistance + localRootWidth;
                            }
                        }
                    }

                    // Each child is moved by its packed offset from the block origin (x, y) and
                    // queued so its own children follow it.
                    fqJR subtreeIterator = n.BApE(null);
                    while (subtreeIterator.vj5N())
                    {
                        rAp6 currentNode = subtreeIterator.SjnK.Target;
                        vlPV.SubtreeInfo pf = (vlPV.SubtreeInfo)nodeInfos.Get(currentNode);
                        nlPj.Hje1(currentNode, x + pf.OffsetX, y + pf.OffsetY);
                        q.zqOU(currentNode);
                        subtreeIterator.fj57();
                    }
                }

                // The edge into n is routed only here, after n has been placed. Its source was
                // placed on an earlier step. When CApn is null, nothing is routed.
                zaldaNia.Algorithms.Edge e = n.CApn;
                if (e != null)
                {
                    RAY7 edgeLayout = nlPj.OjLx(e);
                    edgeLayout.tjeT();
                    ijZh(edgeLayout, e.Source, n, ujZG(e.Source), mjZR(e.Source));
                }
            }
        }

        /// <summary>
        /// Adds bend points from the parent's side toward the child; placement and policy are the
        /// parent's. The Top branch leaves from ajKU(localRoot). The other branches set SourcePoint
        /// and leave near the node's left edge, or its top when the children are beside it.
        /// </summary>
        protected virtual void ijZh([NotNull] RAY7 edgeLayout, [NotNull] rAp6 localRoot, [NotNull] rAp6 child, PluV placement, gluh pCRPolicy)
        {
            vlPV.SubtreeInfo localRootData = (vlPV.SubtreeInfo)nodeInfos.Get(localRoot);
            double localRootWidth = nlPj.rjam(localRoot);
            double localRootHeight = nlPj.Cjap(localRoot);
            double startX;
            double startY;
            if (PluV.Top.Equals(placement))
            {
                startX = nlPj.ajKU(localRoot);
                startY = nlPj.rjaO(localRoot) + localRootHeight + bendDistance;
                edgeLayout.ojeF(startX, startY);
                // Horizontal: drop to bendDistance above the child, then run across to the child's
                // ajKU, forming a bus shared by the children of one row.
                if (gluh.Horizontal.Equals(pCRPolicy))
                {
                    double edgeY = nlPj.rjaO(child) - bendDistance;
                    edgeLayout.ojeF(startX, edgeY);
                    edgeLayout.ojeF(nlPj.ajKU(child), edgeY);
                }
                else
                {
                    // Vertical: the channel runs bendDistance to the right of a child whose ajKU
                    // lies left of the start, otherwise bendDistance to its left.
                    double edgeX = nlPj.ajKU(child) < startX ? nlPj.nja3(child) + nlPj.rjam(child) + bendDistance : nlPj.nja3(child) - bendDistance;
                    edgeLayout.ojeF(edgeX, startY);
                    edgeLayout.ojeF(edgeX, nlPj.EjKF(child));
                }

                return;
            }

            if (localRootData.PlacedBeside == false)
            {
                // Example: width 30 and edgeOffset 5 give a SourcePoint x of -10. The first bend
                // uses the matching x, nja3 + edgeOffset.
                edgeLayout.SourcePoint = new fhpl(-localRootWidth / 2.0 + edgeOffset, 0.0);
                startX = nlPj.nja3(localRoot) + edgeOffset;
                startY = nlPj.rjaO(localRoot) + localRootHeight + bendDistance;
            }
            else
            {
                edgeLayout.SourcePoint = new fhpl(0.0, -localRootHeight / 2.0 + edgeOffset);
                startX = nlPj.nja3(localRoot) + localRootWidth + bendDistance;
                startY = nlPj.rjaO(localRoot) + edgeOffset;
            }

            edgeLayout.ojeF(startX, startY);
            if (gluh.Horizontal.Equals(pCRPolicy))
            {
                double edgeY = nlPj.rjaO(child) - bendDistance;
                edgeLayout.ojeF(startX, edgeY);
                edgeLayout.ojeF(nlPj.ajKU(child), edgeY);
            }
            else
            {
                double edgeX = nlPj.nja3(child) - bendDistance;
                edgeLayout.ojeF(edgeX, startY);
                edgeLayout.ojeF(edgeX, nlPj.EjKF(child));
            }

            return;
        }

        /// <summary>
        /// A non-null provider value is cast straight to gluh, so a value of any other type throws
        /// InvalidCastException. Null or no provider falls back to ijZ3().
        /// </summary>
        protected virtual gluh mjZR([NotNull] object localRoot)
        {
            IDataProvider provider = nlPj.ijb7(BlPh);
            if (provider != null)
            {
                object data = provider.Get(localRoot);
                if (data == null)
                {
                    return ijZ3();
                }

                return (gluh)data;
            }
            else
            {
                return ijZ3();
            }
        }

        /// <summary>
        /// Same lookup as mjZR, but with the blPl key and VjZj() as fallback.
        /// </summary>
        protected virtual PluV ujZG([NotNull] object localRoot)
        {
            IDataProvider provider = nlPj.ijb7(blPl);
            if (provider != null)
            {
                object data = provider.Get(localRoot);
                if (data == null)
                {
                    return VjZj();
                }

                return (PluV)data;
            }
            else
            {
                return VjZj();
            }
        }

        [NotNull]
        public static readonly ThhK<bool> alPR = IlmA.slmG;

        [NotNull]
        public static readonly ThhK<System.Nullable<PluV>> blPl = new(typeof(vlPV), "AspectRatioTreeLayout", "RootPlacementDpKey");

        [NotNull]
        public static readonly ThhK<System.Nullable<gluh>> BlPh = new(typeof(vlPV), "AspectRatioTreeLayout", "SubtreeRoutingPolicyDpKey");

        public virtual double fjwQ()
        {
            return defaultAspectRatio;
        }

        /// <summary>
        /// Must be strictly positive, because ArrangeChildren divides by it for vertical routing.
        /// </summary>
        public virtual void Ijwz(double value)
        {
            if (value <= 0.0)
            {
                throw new System.ArgumentException();
            }

            defaultAspectRatio = value;
        }

        public virtual PluV VjZj()
        {
            return rootPlacement;
        }

        public virtual void IjZY(PluV value)
        {
            rootPlacement = value;
        }

        public virtual gluh ijZ3()
        {
            return routingPolicy;
        }

        public virtual void cjZO(gluh value)
        {
            routingPolicy = value;
        }

        public virtual double FjZm()
        {
            return bendDistance;
        }

        public virtual void hjZp(double value)
        {
            if (value < 0.0)
            {
                throw new System.ArgumentException();
            }

            bendDistance = value;
        }

        /// <summary>
        /// Per-node record. Width and Height are the full subtree block, OffsetX/OffsetY are
        /// relative to the parent's child block origin, and ChildrenSize is the packed block
        /// without padding.
        /// </summary>
        internal sealed class SubtreeInfo
        {
            public SubtreeInfo()
            {
            }

            internal double Width = 0.0;

            internal double Height = 0.0;

            internal double OffsetX = 0.0;

            internal double OffsetY = 0.0;

            internal Bhm5 ChildrenSize;

            internal int RowCount = 0;

            internal bool PlacedBeside = false;
        }
    }

    /// <summary>
    /// Node placer that keeps children flagged through DlPb on localRoot for assistantPlacer, and
    /// hands the remaining children, through a temporary node, to childNodePlacer.
    /// </summary>
    public class tlPe : KAFY
    {
        [NotNull]
        public static readonly ThhK<bool> DlPb = new(typeof(tlPe), "AssistantNodePlacer", "AssistantNodeDpKey");

        private cAUo childNodePlacer;

        private ClOC assistantPlacer;

        /// <summary>
        /// Either comparer may be null; within a group with no comparer, all pairs compare equal.
        /// </summary>
        [NotNull]
        public static System.Collections.Generic.IComparer<object> dlP2([CanBeNull] System.Collections.Generic.IComparer<object> assistantComparator, [CanBeNull] System.Collections.Generic.IComparer<object> childComparator)
        {
            return new tlPe.AssistantFirstComparer(assistantComparator, childComparator);
        }

        private sealed class AssistantFirstComparer : System.Collections.Generic.IComparer<object>
        {
            private readonly System.Collections.Generic.IComparer<object> assistantComparator;

            private readonly System.Collections.Generic.IComparer<object> childComparator;

            public AssistantFirstComparer(System.Collections.Generic.IComparer<object> assistantComparator, System.Collections.Generic.IComparer<object> childComparator)
            {
                this.assistantComparator = assistantComparator;
                this.childComparator = childComparator;
            }

            /// <summary>
            /// Both arguments must be Edge instances, since they are cast directly. An edge whose
            /// target is flagged sorts before one whose target is not. With no DlPb provider, both
            /// count as non-assistant and childComparator decides.
            /// </summary>
            public int Compare(object first, object second)
            {
                zaldaNia.Algorithms.Edge e1 = (zaldaNia.Algorithms.Edge)first;
                zaldaNia.Algorithms.Edge e2 = (zaldaNia.Algorithms.Edge)second;
                IDataProvider cacheProvider = e1.Graph.ijb7(tlPe.DlPb);
                bool target1AssistantNode = cacheProvider != null && cacheProvider.GetBool(e1.Target);
                bool target2AssistantNode = cacheProvider != null && cacheProvider.GetBool(e2.Target);
                if (target1AssistantNode == target2AssistantNode)
                {
                    if (target1AssistantNode)
                    {
                        if (this.assistantComparator != null)
                        {
                            return this.assistantComparator.Compare(first, second);
                        }

                        return 0;
                    }

                    if (this.childComparator != null)
                    {
                        return this.childComparator.Compare(first, second);
                    }

                    return 0;
                }
                else
                {
                    if (target1AssistantNode)
                    {
                        return -1;
                    }
                    else
                    {
                        return 1;
                    }
                }
            }
        }

        public tlPe() : this(KAFY.Ql1F.Default)
        {
        }

        /// <summary>
        /// The default child placer is a kl1C built with Center, with Pj4q(true) and cjZz set to
        /// Sl3t.
        /// </summary>
        public tlPe([NotNull] KAFY.Ql1F modificationMatrix) : base(modificationMatrix)
        {
            assistantPlacer = new ClOC(modificationMatrix);
            kl1C defaultChildPlacer = new kl1C(modificationMatrix, KAFY.kl3C.Center);
            defaultChildPlacer.Pj4q(true);
            defaultChildPlacer.cjZz = KAFY.kl3C.Sl3t;
            childNodePlacer = defaultChildPlacer;
        }

        protected override hl3A bjby(rAp6 b)
        {
            throw new System.InvalidOperationException("Should not be called");
        }

        /// <summary>
        /// Before delegating, xjbG is applied to the first non-assistant child edge with WhRH.Left,
        /// and djSR tells assistantPlacer whether such an edge exists. njbw prepares the same way.
        /// </summary>
        public override void Mjbf([NotNull] rAp6 localRoot, [NotNull] CAMh connectorMap)
        {
            LqyC graph = (LqyC)localRoot.Graph;
            zaldaNia.Algorithms.Edge firstChildEdge = FindFirstNonAssistantEdge(graph, localRoot);
            if (firstChildEdge != null)
            {
                graph.xjbG(firstChildEdge, firstChildEdge.Source, firstChildEdge.Source.LApa, WhRH.Undefined, firstChildEdge.Target, null, WhRH.Left);
                assistantPlacer.djSR(true);
            }
            else
            {
                assistantPlacer.djSR(false);
            }

            assistantPlacer.Mjbf(localRoot, connectorMap);
        }

        [CanBeNull]
        public override SAFK ajbZ([NotNull] IlmA layouter, [NotNull] LqyC graph, [NotNull] rAp6 currentRoot)
        {
            // Without children there is nothing to regroup, so no blPc is made.
            if (currentRoot.XApW() == 0)
            {
                return null;
            }

            return new tlPe.blPc(this, graph, currentRoot);
        }

        public override double rjiP()
        {
            return base.rjiP();
        }

        /// <summary>
        /// Forwards the value to both base and assistantPlacer so that the two keep the same
        /// setting.
        /// </summary>
        public override void Gjij(double value)
        {
            base.Gjij(value);
            assistantPlacer.Gjij(value);
        }

        [NotNull]
        public override IlmA.nlpX njbw([NotNull] IDataProvider nodeShapeProvider, [NotNull] IDataProvider subtreeShapeProvider, [NotNull] LqyC graph, [NotNull] rAp6 localRoot, hl3A b)
        {
            // A childless node's shape is just its node shape from nodeShapeProvider.
            if (localRoot.XApW() == 0)
            {
                return (IlmA.nlpX)nodeShapeProvider.Get(localRoot);
            }

            // The inherited fields are set before delegating, and rAF9 gets a fresh Lqf3 on each
            // call.
            this.gAFp = nodeShapeProvider;
            this.VAFm = subtreeShapeProvider;
            this.iAFO = graph;
            this.rAF9 = new Lqf3();
            zaldaNia.Algorithms.Edge firstChildEdge = FindFirstNonAssistantEdge(graph, localRoot);
            if (firstChildEdge != null)
            {
                graph.xjbG(firstChildEdge, firstChildEdge.Source, firstChildEdge.Source.LApa, WhRH.Undefined, firstChildEdge.Target, null, WhRH.Left);
                assistantPlacer.djSR(true);
            }
            else
            {
                assistantPlacer.djSR(false);
            }

            return assistantPlacer.njbw(nodeShapeProvider, subtreeShapeProvider, graph, localRoot, b);
        }

        /// <summary>
        /// Walks the child edges from GApt along gAyd. Without a DlPb provider the first edge is
        /// returned. The result is null when there are no children or every target is flagged.
        /// </summary>
        private static zaldaNia.Algorithms.Edge FindFirstNonAssistantEdge(LqyC graph, rAp6 localRoot)
        {
            IDataProvider assistantProvider = graph.ijb7(DlPb);
            zaldaNia.Algorithms.Edge child = localRoot.GApt;
            while (child != null)
            {
                if (assistantProvider != null)
                {
                    if (assistantProvider.GetBool(child.Target) == false)
                    {
                        return child;
                    }
                }
                else
                {
                    return child;
                }

                child = child.gAyd;
            }

            return null;
        }

        protected override jl1W njbw(rAp6 b, hl3A c)
        {
            throw new System.InvalidOperationException("Should not be called");
        }

        [NotNull]
        public virtual cAUo YjZ9
        {
            get
            {
                return childNodePlacer;
            }

            // Rejects null and any bljL instance with ArgumentException.
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentException("Child node placer must not be null!");
                }

                if (value is bljL)
                {
                    throw new System.ArgumentException("CompactNodePlacer is not supported as child node placer of assistant placer.");
                }

                childNodePlacer = value;
            }
        }

        [CanBeNull]
        public override System.Collections.Generic.IComparer<object> FjiR()
        {
            System.Collections.Generic.IComparer<object> assistantComparator = assistantPlacer.ijiO();
            System.Collections.Generic.IComparer<object> childComparator = childNodePlacer is ClPA layoutComparable ? layoutComparable.ijiO() : null;
            return dlP2(assistantComparator, childComparator);
        }

        /// <summary>
        /// Lives for one localRoot: Tji1 moves non-assistant children under a temporary node, and
        /// ojim later moves them back and removes it. connectorEdge links the two steps.
        /// </summary>
        private class blPc : SAFK
        {
            internal readonly GlYB subtreeRootData = new ();

            private readonly LqyC graph;

            private readonly rAp6 localRoot;

            private zaldaNia.Algorithms.Edge connectorEdge;

            private readonly tlPe owner;

            internal blPc(tlPe owner, LqyC graph, rAp6 localRoot)
            {
                this.owner = owner;
                this.graph = graph;
                this.localRoot = localRoot;
            }

            /// <summary>
            /// The temporary node starts as a 1x1 node at 0,0 and gets subtreeRootData as its node
            /// data and owner.childNodePlacer as its placer.
            /// </summary>
            public virtual void Tji1(CAMh nodePlacerMap, CAMh nodeDataMap, CAMh comparatorMap)
            {
                rAp6 subtreeRoot = this.graph.tjbA();
                eAYX subtreeRootLayout = this.graph.OjLx(subtreeRoot);
                subtreeRootLayout.Mjem(1.0, 1.0);
                subtreeRootLayout.Hje1(0.0, 0.0);
                nodeDataMap.Set(subtreeRoot, this.subtreeRootData);
                IDataProvider cacheProvider = this.graph.ijb7(DlPb);
                if (this.localRoot.XApW() > 0)
                {
                    // localRoot's comparator moves to the temporary node, and localRoot gets
                    // NeutralComparer. The moved children are ordered here, while the assistants
                    // left on localRoot compare equal.
                    System.Collections.Generic.IComparer<object> comparator = (System.Collections.Generic.IComparer<object>)comparatorMap.Get(this.localRoot);
                    comparatorMap.Set(this.localRoot, new tlPe.NeutralComparer());
                    comparatorMap.Set(subtreeRoot, comparator);
                    if (comparator != null)
                    {
                        Phhn orderedEdges = new Phhn();
                        zaldaNia.Algorithms.Edge edge = this.localRoot.GApt;
                        while (edge != null)
                        {
                            if (cacheProvider == null || !cacheProvider.GetBool(edge.Target))
                            {
                                orderedEdges.Add(edge);
                            }

                            edge = edge.gAyd;
                        }

                        // Edges are reattached in sorted order, and localRoot is then sorted with
                        // the same comparator.
                        orderedEdges.iqOg(comparator);
                        fqJR it = orderedEdges.thhs();
                        while (it.vj5N())
                        {
                            this.graph.xjbG(it.SjnK, subtreeRoot, it.SjnK.Target);
                            it.fj57();
                        }

                        this.localRoot.RApk(comparator);
                    }
                    else
                    {
                        zaldaNia.Algorithms.Edge childEdge = this.localRoot.GApt;
                        while (childEdge != null)
                        {
                            // next is saved first because xjbG reassigns childEdge, after which
                            // its gAyd no longer leads to localRoot's next child.
                            zaldaNia.Algorithms.Edge next = childEdge.gAyd;
                            if (cacheProvider == null || !cacheProvider.GetBool(childEdge.Target))
                            {
                                this.graph.xjbG(childEdge, subtreeRoot, childEdge.Target);
                            }

                            childEdge = next;
                        }
                    }
                }

                // The connector is made only when something moved. An empty temporary node is
                // deleted at once, and ojim then does nothing.
                if (subtreeRoot.XApW() > 0)
                {
                    this.connectorEdge = this.graph.fjbV(this.localRoot, subtreeRoot);
                }
                else
                {
                    this.graph.ejbq(subtreeRoot);
                }

                nodePlacerMap.Set(subtreeRoot, this.owner.childNodePlacer);
            }

            /// <summary>
            /// Each moved edge gets localRoot again as its source argument, and its path becomes
            /// the connector's points plus the JjK9 point of the temporary node, then its own
            /// points. The connector's source point is reused.
            /// </summary>
            public virtual void ojim()
            {
                if (this.connectorEdge == null)
                {
                    return;
                }

                rAp6 subtreeRoot = this.connectorEdge.Target;
                fhpl newSourcePoint = this.graph.Fja2(this.connectorEdge);
                qqOh points = this.graph.tja0(this.connectorEdge);
                points.Add(this.graph.JjK9(subtreeRoot));
                zaldaNia.Algorithms.Edge next;
                for (zaldaNia.Algorithms.Edge old = subtreeRoot.GApt; old != null; old = next)
                {
                    next = old.gAyd;
                    this.graph.xjbG(old, this.localRoot, old.Target);
                    // A new qqOh is built from points for each edge, and that edge's own points
                    // are appended to it.
                    qqOh edgePoints = new qqOh((System.Collections.Generic.IEnumerable<object>)points);
                    edgePoints.WqOY(this.graph.tja0(old));
                    this.graph.hjaE(old, edgePoints);
                    this.graph.sjai(old, newSourcePoint);
                }

                // Deleting the temporary node also disposes of the connector edge's endpoint, so
                // it happens after all edges have been moved.
                this.graph.ejbq(subtreeRoot);
            }
        }

        /// <summary>
        /// Returns 0 for every pair, so a sort with it treats all of localRoot's remaining children
        /// as equal.
        /// </summary>
        private sealed class NeutralComparer : System.Collections.Generic.IComparer<object>
        {
            public int Compare(object first, object second)
            {
                return 0;
            }
        }
    }
}
