/*
 * Rotates the children of each inner node of a subtree around that node, so that one layer of the
 * tree layout has no overlaps, and scales the result if node labels or extra sizes need more room.
 * Layout binary-searches the factor it gives the layouter. Each trial runs Rotate, which sets up
 * the layouter and walks the subtree bottom-up through RotateSubtree, RotateChildren,
 * ComputeFreeSpace and PlaceChildren; FindOverlap then checks the whole tree. Angular bounds for a
 * child's subtree come from GetChildBounds and GetNodeBounds, built from tangents to each node's
 * outer circle and from label corners. RotateNode moves nodes and labels and writes the new angle
 * into nodeAngles, which RotateChildren and Scale read back. Overlap tests run through
 * CollisionDetector, which ends the sweep with an exception at the first colliding pair.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
    internal class SubtreeRotator
    {
        /// <summary>
        /// Source of every setting cached below and of the hooks Rotate calls before each trial.
        /// </summary>
        private readonly tlS7 layouter;
        private readonly klQi tree;
        private readonly LqyC graph;
        /// <summary>
        /// Null when the graph has no provider under Wlql.LlqP; every halo lookup checks for that
        /// and then treats all nodes as having no halo.
        /// </summary>
        private IDataProvider haloProvider;
        /// <summary>
        /// Read only when useDummyNodes is set: a true entry makes GetOrderedChildren spread all
        /// leaves of the node's subtree, and it exempts pairs in the overlap tests.
        /// </summary>
        private readonly NqCc bundledNodes;
        /// <summary>
        /// A node marked true here is left out of collision elements and gets no child rotation of
        /// its own, but only when useDummyNodes is set.
        /// </summary>
        private readonly NqCc dummyNodes;
        /// <summary>
        /// Per-node angle that RotateNode updates, RotateChildren centres the available sector on,
        /// and Scale uses to re-place leaves.
        /// </summary>
        private readonly NqCc nodeAngles;
        /// <summary>
        /// Maps each child to its slot among its siblings; GetOrderedChildren and CollectLeaves
        /// expect the values of one parent's children to be exactly 0..count-1.
        /// </summary>
        private readonly NqCc childIndices;
        private readonly NqCc childDistances;
        private readonly double defaultChildDistance;
        private readonly bool considerLabels;
        private readonly bool useDummyNodes;
        private readonly bool useChildDistances;
        /// <summary>
        /// Compared with 0, 1 and 2: 0 lets the labels of all nodes follow rotation, 1 only those
        /// of leaves, and 2 keeps labels out of bounds and collision elements.
        /// </summary>
        private readonly sbyte labelPlacement;
        /// <summary>
        /// A value of 0 turns on the exemptions for leaves that share a bundled ancestor in the
        /// overlap tests.
        /// </summary>
        private readonly sbyte overlapPolicy;

        /// <summary>
        /// Every setting is read once here, so changes made on the layouter later do not reach this
        /// instance.
        /// </summary>
        internal SubtreeRotator(tlS7 layoutAlgorithm)
        {
            layouter = layoutAlgorithm;
            graph = layouter.aYUb();
            tree = layouter.MYUv();
            bundledNodes = layouter.fYUe();
            dummyNodes = layouter.KYUE();
            considerLabels = layouter.CjMj();
            nodeAngles = layouter.aYUB();
            labelPlacement = (sbyte)layouter.EjXM();
            childIndices = layouter.XYU2();
            useDummyNodes = layouter.RYU0();
            useChildDistances = layouter.fYUM();
            childDistances = layouter.XYUi();
            defaultChildDistance = layouter.AYUN();
            overlapPolicy = (sbyte)layouter.YYUp();
            haloProvider = graph.ijb7(Wlql.LlqP);
        }

        /// <summary>
        /// Performs a single-layer layout of the given subtree rooted at the given node on the current layer.
        /// </summary>
        /// <param name="subtreeRoot">The root node of the tree to layout.</param>
        internal virtual void Layout(rAp6 subtreeRoot)
        {
            // The factor is searched in [0, 2]; with a 0.1 tolerance this takes five trials.
            this.Layout(subtreeRoot, 0.0, 2.0);
        }

        /// <summary>
        /// Performs a single-layer layout of the given subtree rooted at the given node on the current layer.
        /// </summary>
        /// <param name="subtreeRoot">The root node of the tree to layout.</param>
        /// <param name="lowerBound">The lower bound for the factor search.</param>
        /// <param name="upperBound">The upper bound for the factor search.</param>
        private void Layout(rAp6 subtreeRoot, double lowerBound, double upperBound)
        {
            double upper = upperBound;
            double lower = lowerBound;
            // Reached only through the private overload with inverted bounds; the root is handed
            // to graph.Mjem with double.MaxValue twice and nothing is rotated.
            if (lower > upper)
            {
                graph.Mjem(subtreeRoot, double.MaxValue, double.MaxValue);
                return;
            }

            double factor;
            bool noOverlap = false;
            // Captured once from the graph before any trial; originalLayout.nYq9 is then called at
            // the start of every trial.
            khli originalLayout = khli.shl7(graph);

            // binary search for the smallest factor that leads to no overlaps
            while (upper - lower > 0.1)
            {
                originalLayout.nYq9();

                factor = lower + (upper - lower) / 2.0;
                this.Rotate(subtreeRoot, factor);
                // The full tree is tested, not only the subtree, so a rotation that collides with
                // nodes elsewhere also counts as a failure.
                noOverlap = FindOverlap() == null;

                if (noOverlap)
                {
                    upper = factor;
                }
                else
                {
                    lower = factor;
                }
            }

            // If the last trial overlapped, the layout is redone at upper, the smallest factor
            // that passed, or the initial upper bound if none passed; if it passed, its layout
            // already matches upper.
            if (!noOverlap)
            {
                factor = upper;
                this.Rotate(subtreeRoot, factor);
            }

            // Both ratios compare a needed radius with half the node's smaller side, so a value
            // above 1 means some inner node is too small for its labels or extra size.
            double minRadius = GetMaxLabelRatio();
            minRadius = Math.Max(minRadius, this.GetMaxExtraSizeRatio());
            if (minRadius > 1.0)
            {
                // Scales by that ratio and re-places the leaves; layouter.SYUc runs only when
                // scaling happened.
                this.Scale(minRadius, subtreeRoot, true);
                layouter.SYUc();
            }
        }

        /// <summary>
        /// Calculates the largest ratio between the radius needed by the labels of a node and the node's radius.
        /// </summary>
        private double GetMaxLabelRatio()
        {
            // Only nodes for which tree.vYUD and tree.gYU8 both hold are measured, which is what
            // the rest of the class treats as non-leaves; the result is 0 when there are none.
            double num = 0.0;
            gqJh enumerator = graph.Vjbm();
            while (enumerator.vj5N())
            {
                rAp6 node = enumerator.qjnJ;

                if (tree.vYUD(node) && tree.gYU8(node))
                {
                    double value = GetLabelRadius(graph, node, layouter.IjXx());
                    double val2 = Math.Min(graph.rjam(node), graph.Cjap(node)) / 2.0;
                    num = Math.Max(num, value / val2);
                }

                enumerator.fj57();
            }

            return num;
        }

        /// <summary>
        /// Stacks the node's labels vertically, centred on the node, and returns the distance from
        /// the centre to the farthest point any label reaches. Each label counts with 0.55 of its
        /// width, which is a bit more than half of it. With no labels it returns 0.
        /// </summary>
        internal static double GetLabelRadius(LqyC layoutGraph, rAp6 node, double labelSpacing)
        {
            gAYd[] labels = layoutGraph.Ej2R(node);
            if (labels.Length == 0)
            {
                return 0.0;
            }
            // Sorts a wrapper built from the labels by width through LabelWidthComparer; the loops
            // below then walk the labels array in its own order.
            tlS7.a(new Lqf3(Mqfm.a(labels)), new LabelWidthComparer());
            double result = 0.0;
            // Starting at minus the spacing adds spacing only between labels: heights 10 and 20
            // with spacing 4 give -4 + 10 + 4 + 20 + 4 = 34.
            double totalHeight = -labelSpacing;
            for (int i = 0; i < labels.Length; i++)
            {
                totalHeight += labels[i].CjeS.Vj2V;
                totalHeight += labelSpacing;
            }
            // With that total of 34 the stack spans -17 to 17: the first label covers -17 to -7,
            // and the next starts at -7 + 4 = -3.
            double top = -0.5 * totalHeight;
            for (int i = 0; i < labels.Length; i++)
            {
                nhmK box = labels[i].CjeS;
                double width = box.Aj2A;
                double height = box.Vj2V;
                double bottom = top + height;
                double maxY = Math.Max(Math.Abs(top), Math.Abs(bottom));
                // For the first label, width 20 gives sqrt(11² + 17²), about 20.2, because its
                // farther edge lies 17 from the centre.
                double radius = Math.Sqrt(Math.Pow(0.55 * width, 2.0) + Math.Pow(maxY, 2.0));
                result = Math.Max(result, radius);
                top = bottom + labelSpacing;
            }
            return result;
        }

        /// <summary>
        /// Same ratio as GetMaxLabelRatio but for the size stored under LlQv.YlQb; returns 0 at
        /// once when no such provider is registered.
        /// </summary>
        private double GetMaxExtraSizeRatio()
        {
            double num = 0.0;
            if (graph.ijb7(LlQv.YlQb) != null)
            {
                gqJh enumerator = graph.Vjbm();
                while (enumerator.vj5N())
                {
                    rAp6 node = enumerator.qjnJ;
                    if (tree.vYUD(node) && tree.gYU8(node))
                    {
                        double num2 = GetExtraSizeRadius(graph, node);
                        double val = Math.Min(graph.rjam(node), graph.Cjap(node)) / 2.0;
                        num = Math.Max(num, num2 / val);
                    }
                    enumerator.fj57();
                }
            }
            return num;
        }

        internal static double GetExtraSizeRadius(LqyC layoutGraph, rAp6 node)
        {
            IDataProvider val = layoutGraph.ijb7(LlQv.YlQb);
            if (val != null)
            {
                Bhm5 val2 = (Bhm5)val.Get(node);
                if (val2 != null)
                {
                    // Half the larger of the stored height and width, so a 30×10 extra size needs
                    // a radius of 15.
                    return Math.Max(val2.Height, val2.Width) / 2.0;
                }
            }
            return 0.0;
        }

        /// <summary>
        /// Scales the whole graph by factor and then translates it so the root lands on the origin.
        /// If placeLeaves is set, leaves are taken out of the stage first and then set around their
        /// visible parent using their stored angle and child distance.
        /// </summary>
        internal virtual void Scale(double factor, rAp6 root, bool placeLeaves)
        {
            LlUU stage = new LlUU();
            chOO hider = new chOO(graph);
            Cqsf leaves = new Cqsf();
            if (placeLeaves)
            {
                gqJh enumerator = graph.Vjbm();
                while (enumerator.vj5N())
                {
                    rAp6 node = enumerator.qjnJ;
                    // A node counts as a leaf here when tree.vYUD or tree.gYU8 fails, the same
                    // test used everywhere else in the class.
                    if (!tree.vYUD(node) || !tree.gYU8(node))
                    {
                        leaves.Add(node);
                        // Leaves are handed to hider.xjbP before the stage runs and released by
                        // hider.xY6i afterwards; their positions are then recomputed below.
                        hider.xjbP(node);
                    }
                    enumerator.fj57();
                }
            }

            // One stage object runs twice: first in Scale mode with this factor, then in Translate
            // mode.
            stage.djQt(factor);
            stage.QjQb(HlU3.Scale);
            stage.CjQC(true);
            // The provider under LlQv.KlQe is saved and graph.Ijbk is called with that key before
            // the stage runs; the saved provider is registered again only if there was one.
            IDataProvider savedProvider = graph.ijb7(LlQv.KlQe);
            graph.Ijbk(LlQv.KlQe);

            stage.ApplyLayout(graph);
            // These offsets are read after the scale pass, so they use the root's scaled position,
            // and the translate pass moves the root to the origin.
            stage.ojQZ(-graph.ajKU(root));
            stage.QjQ4(-graph.EjKF(root));

            stage.QjQb(HlU3.Translate);
            stage.ApplyLayout(graph);
            if (savedProvider != null)
            {
                graph.ujeh(LlQv.KlQe, savedProvider);
            }

            if (placeLeaves)
            {
                hider.xY6i();
                gqJh enumerator2 = leaves.iqsw();
                while (enumerator2.vj5N())
                {
                    rAp6 node2 = enumerator2.qjnJ;
                    // Dummy parents are skipped, so a leaf sits next to the nearest ancestor that
                    // is drawn; a leaf with no such ancestor keeps its position.
                    rAp6 parent = GetVisibleParent(node2);
                    if (parent != null)
                    {
                        fhpl parentLocation = graph.JjK9(parent);
                        double parentRadius = graph.rjam(parent) / 2.0;
                        // The parent's radius uses only graph.rjam, while the leaf's uses the
                        // smaller of its two sides.
                        double nodeRadius = Math.Min(graph.rjam(node2), graph.Cjap(node2)) / 2.0;
                        double childDist;
                        if (useChildDistances)
                        {
                            childDist = childDistances.GetDouble(node2);
                        }
                        else
                        {
                            childDist = defaultChildDistance;
                        }
                        // The leaf sinks into the parent's circle by childDist of its own radius:
                        // parent width 40, leaf 10×6 and childDist 0.5 give 20 + 3 × 0.5 = 21.5.
                        double distance = parentRadius + nodeRadius * (1.0 - childDist);
                        double angle = nodeAngles.GetDouble(node2);
                        // Polar offset from the parent along the leaf's stored angle; with angle 0
                        // the leaf sits 21.5 along the positive first axis.
                        nhpx offset = new nhpx(distance * Math.Cos(angle), distance * Math.Sin(angle));
                        graph.djKu(node2, parentLocation.ghpj(offset.X, offset.Y));
                    }
                    enumerator2.fj57();
                }
            }
        }

        /// <summary>
        /// Walks up past dummy parents only when useDummyNodes is set; otherwise this is simply the
        /// tree parent, which may be null for the root.
        /// </summary>
        private rAp6 GetVisibleParent(rAp6 node)
        {
            rAp6 val = tree.MYUt(node);
            while (true)
            {
                if (val != null && useDummyNodes)
                {
                    if (!dummyNodes.GetBool(val))
                    {
                        break;
                    }
                    val = tree.MYUt(val);
                    continue;
                }
                break;
            }
            return val;
        }

        /// <summary>
        /// The order matters: the factor and subtree root go to the layouter through uYU6 and zYU7
        /// before the children are rotated.
        /// </summary>
        private void Rotate(rAp6 subtreeRoot, double factor)
        {
            layouter.uYU6(factor);
            layouter.zYU7(subtreeRoot);
            RotateSubtree(subtreeRoot);
        }

        /// <summary>
        /// Returns the first colliding pair as a Cons of the two elements, or null when the sweep
        /// finishes without a collision.
        /// </summary>
        private Cons FindOverlap()
        {
            qqOh overlapData = CollectElements();
            CollisionDetector local = new CollisionDetector(this);

            try
            {
                // A collision makes the detector throw, which ends lAu0.MAu6 early; any
                // InvalidOperationException coming out of this call is read as a collision.
                lAu0.MAu6(overlapData, local);
            }
            catch (InvalidOperationException)
            {
                return new Cons(local.GetFirst(), local.GetSecond());
            }
            return null;
        }

        /// <summary>
        /// Builds a fresh element list from each child of tree.kYUL, so nodes and label boxes
        /// reflect the positions at this moment.
        /// </summary>
        internal virtual qqOh CollectElements()
        {
            qqOh elements = new qqOh();
            gqJh enumerator = tree.aYUs(tree.kYUL).iqsw();
            while (enumerator.vj5N())
            {
                rAp6 node = enumerator.qjnJ;
                elements.WqOY(this.CollectSubtreeElements(node));
                enumerator.fj57();
            }
            return elements;
        }

        /// <summary>
        /// Returns an empty list for a null root; otherwise gathers the root plus the nodes from
        /// tree.wYUa when tree.vYUD holds for it.
        /// </summary>
        internal virtual qqOh CollectSubtreeElements(rAp6 subtreeRoot)
        {
            qqOh elements = new qqOh();
            if (subtreeRoot == null)
            {
                return elements;
            }
            Cqsf nodes = new Cqsf(subtreeRoot);
            if (tree.vYUD(subtreeRoot))
            {
                nodes.LqOu(tree.wYUa(subtreeRoot).iqsw());
            }
            gqJh enumerator = nodes.iqsw();
            while (enumerator.vj5N())
            {
                rAp6 node = enumerator.qjnJ;
                // Leaves are always kept, even when marked as dummies; only inner dummy nodes are
                // dropped, and only when useDummyNodes is set.
                bool isLeaf = !tree.vYUD(node) || !tree.gYU8(node);

                // dummy nodes are left out
                if (isLeaf || !useDummyNodes || !dummyNodes.GetBool(node))
                {
                    Wlql halo = null;
                    if (this.haloProvider != null)
                    {
                        halo = (Wlql)haloProvider.Get(node);
                    }
                    // The halo is whatever the provider returns for this node, which may be null.
                    elements.Add(new NodeElement(graph, node, halo));

                    // Only leaf labels become separate collision elements, and none do when
                    // labelPlacement is 2.
                    if (isLeaf && considerLabels && labelPlacement != 2)
                    {
                        gAYd[] labels = graph.Ej2R(node);
                        for (int i = 0; i < labels.Length; i++)
                        {
                            elements.Add(new LabelElement(graph, labels[i], node));
                        }
                    }
                }
                enumerator.fj57();
            }
            return elements;
        }

        /// <summary>
        /// Tests if the second node is the first node or one of its ancestors.
        /// </summary>
        /// <param name="node">The node whose ancestors are tested.</param>
        /// <param name="candidate">The node to look for.</param>
        internal bool IsSelfOrAncestor(rAp6 node, rAp6 candidate)
        {
            while (node != null)
            {
                if (node == candidate)
                {
                    return true;
                }
                node = tree.MYUt(node);
            }
            return false;
        }

        /// <summary>
        /// Rotates the children of all nodes of the given subtree on the current layer.
        /// </summary>
        /// <param name="node">The root of the subtree.</param>
        internal virtual void RotateSubtree(rAp6 node)
        {
            if (tree.vYUD(node) && tree.gYU8(node))
            {
                gqJh enumerator = tree.aYUs(node).iqsw();
                while (enumerator.vj5N())
                {
                    RotateSubtree(enumerator.qjnJ);
                    enumerator.fj57();
                }
                // The tree root has no parent and gets the angle from layouter.ul4v; other nodes
                // get π and have their outer gaps limited.
                this.RotateChildren(node, tree.MYUt(node) != null);
            }
        }

        /// <summary>
        /// Rotates the children of the given node on the current layer.
        /// </summary>
        /// <param name="subtreeRoot">The parent node of the children to rotate.</param>
        /// <param name="hasParent">True if the root has a parent node, false if it is the tree root.</param>
        private void RotateChildren(rAp6 subtreeRoot, bool hasParent)
        {
            // Leaves have no children to rotate; the same test is also applied in RotateSubtree.
            if (!tree.vYUD(subtreeRoot) || !tree.gYU8(subtreeRoot))
            {
                return;
            }
            // Dummy nodes keep their children as they are; only nodes above or below them are
            // rotated.
            if (useDummyNodes && dummyNodes.GetBool(subtreeRoot))
            {
                return;
            }
            rAp6[] children = this.GetOrderedChildren(subtreeRoot);

            // One gap before each child and one after the last, so n children need n + 1 gaps.
            double[] angles = new double[children.Length + 1];

            // each child has two bounds, one in clockwise and one in counterclockwise order,
            // saved at position index + 1. The first and the last position hold the bounds of the parent.
            Cons[] bounds = new Cons[children.Length + 2];
            // The sector is centred on the node's stored angle: angle 1.0 with π available runs
            // from about -0.571 to 2.571.
            double availableAngle = this.GetAvailableAngle(subtreeRoot);
            double startAngle = nodeAngles.GetDouble(subtreeRoot) - availableAngle / 2.0;
            double freeSpace = this.ComputeFreeSpace(subtreeRoot, children, bounds, availableAngle, startAngle);
            // Positive free space is spread over all n + 1 gaps: 1.2 with three children gives 0.3
            // each.
            bool noFreeSpace = freeSpace < 0.0;
            double gap;
            if (!noFreeSpace)
            {
                gap = freeSpace / angles.Length;
            }
            else if (angles.Length > 2)
            {
                // Negative free space is shared only by the n - 1 gaps between children, and the
                // outer gaps become 0: -0.4 with three children gives -0.2 between neighbours. A
                // single child gets no gap at all.
                gap = freeSpace / (angles.Length - 2);
            }
            else
            {
                gap = 0.0;
            }

            double firstGap = noFreeSpace ? 0.0 : gap;
            double lastGap = firstGap;
            if (hasParent)
            {
                // Applies only below the root: inner gaps larger than ih1s.kh1w(5.0) are cut to
                // that value and the surplus is split between the two outer gaps.
                double maxGap = ih1s.kh1w(5.0);
                if (gap > maxGap)
                {
                    // The total stays the same: with gap 0.3 and a cap of 0.1 over four gaps,
                    // surplus is 2 × 0.2 = 0.4, so the gaps become 0.5, 0.1, 0.1, 0.5, which still
                    // sum to 1.2.
                    double surplus = (angles.Length - 2) * (gap - maxGap);
                    firstGap = gap + surplus / 2.0;
                    lastGap = firstGap;
                    gap = maxGap;
                }
            }
            angles[0] = firstGap;
            for (int i = 1; i < angles.Length - 1; i++)
            {
                angles[i] = gap;
            }
            angles[angles.Length - 1] = lastGap;
            this.PlaceChildren(children, bounds, angles);
        }

        /// <summary>
        /// Fills bounds[1..n] with each child's lower and upper bound, already shifted by that
        /// child's current angle around the parent, and puts the sector start and end in bounds[0]
        /// and bounds[n+1]. It returns the sum of UYvP between each running bound and the next
        /// lower bound, including the gap to the sector end.
        /// </summary>
        private double ComputeFreeSpace(rAp6 parent, rAp6[] children, Cons[] bounds, double availableAngle, double startAngle)
        {
            // left bound of the parent
            zh1E freeBound = new zh1E(0.0, double.MaxValue, startAngle);
            // bounds[0] is derived from freeBound before freeBound is moved forward by the
            // children below.
            zh1E parentBound = freeBound.YjbH(false, false);
            bounds[0] = new Cons(parentBound, parentBound);

            double freeSpace = 0.0;

            fhpl parentLocation = graph.JjK9(parent);
            // The reference point lies 50 units along the negative first axis from the parent, and
            // every child angle is measured against it.
            fhpl reference = new fhpl(parentLocation.rhp3 - 50.0, parentLocation.LhpO);

            double previousAngle = double.MinValue;
            for (int i = 0; i < children.Length; i++)
            {
                rAp6 child = children[i];
                // Taking π off again leaves the raw value of tlS7.a for this child.
                double alpha = GetAngle(parentLocation, reference, graph.JjK9(child)) - 3.141592653589793;
                // Keeps the angles non-decreasing in child order: a previous angle of 3.0 followed
                // by -3.0 turns the second into about 3.28.
                alpha += (alpha < previousAngle) ? 6.283185307179586 : 0.0;

                Cons childBounds = this.GetChildBounds(child, parent, alpha);
                zh1E lowerBound = (zh1E)childBounds.Car;
                zh1E upperBound = (zh1E)childBounds.Cdr;
                // The child's bounds come back relative to its own angle; pY68 moves both into the
                // parent's frame.
                lowerBound.pY68(alpha);
                upperBound.pY68(alpha);
                bounds[i + 1] = new Cons(lowerBound, upperBound);

                // determine if this space can still be used by the next child
                double space = freeBound.UYvP(lowerBound);

                // A negative result here means this child reaches into the space already claimed
                // by earlier children.
                freeSpace += space;
                // freeBound moves to the child's upper bound, so the next child is measured from
                // there.
                freeBound.KY6z(upperBound);
                previousAngle = alpha;
            }

            // The end is built from the stored node angle, not from startAngle, and both are
            // centred on that angle.
            double endAngle = nodeAngles.GetDouble(parent) + availableAngle / 2.0;
            zh1E endBound = new zh1E(0.0, double.MaxValue, endAngle);

            bounds[bounds.Length - 1] = new Cons(endBound, endBound);

            // determine if space still can be used by the last child
            double lastSpace = freeBound.UYvP(endBound);

            // The returned total is negative when the children together need more than the
            // available sector.
            freeSpace += lastSpace;
            return freeSpace;
        }

        /// <summary>
        /// Merges the sector bounds of the child and, for an inner child, of every node from
        /// tree.wYUa, as seen from the parent. With no parent it returns a fixed sector of width
        /// ih1s.kh1w(layouter.AjLS()) centred on 4.71238898038469 minus angle.
        /// </summary>
        private Cons GetChildBounds(rAp6 child, rAp6 parent, double angle)
        {
            // this is a bound for the lowest angle of the child's subtree.
            zh1E lowerBound = new zh1E(0.0, double.MaxValue, double.MaxValue);
            // this is a bound for the highest angle of the child's subtree.
            zh1E upperBound = new zh1E(0.0, double.MaxValue, double.MinValue);
            // RotateChildren always passes a parent here, so the branch below the if is not
            // reached from that path.
            if (parent != null)
            {
                Cqsf nodes = new Cqsf(child);
                if (tree.vYUD(child) && tree.gYU8(child))
                {
                    nodes.WqOY(tree.wYUa(child));
                }
                gqJh enumerator = nodes.iqsw();
                while (enumerator.vj5N())
                {
                    rAp6 node = enumerator.qjnJ;
                    Cons nodeBounds = this.GetNodeBounds(parent, node, angle, true);

                    // update all the bounds
                    lowerBound.dYvH((zh1E)nodeBounds.Car);
                    // dYvH folds the lower bounds and KY6z the upper bounds, matching how
                    // ComputeFreeSpace moves its running bound.
                    upperBound.KY6z((zh1E)nodeBounds.Cdr);
                    enumerator.fj57();
                }

                return new Cons(lowerBound, upperBound);
            }
            double val = 4.71238898038469;
            double val2 = ih1s.kh1w(layouter.AjLS());
            lowerBound.TY6a(0.0, double.MaxValue, val - val2 / 2.0 - angle);
            upperBound.TY6a(0.0, double.MaxValue, val + val2 / 2.0 - angle);
            return new Cons(lowerBound, upperBound);
        }

        /// <summary>
        /// Gives the same span as plain angles rather than sector objects, recursing through
        /// tree.aYUs so every descendant widens the minimum and maximum.
        /// </summary>
        internal virtual Cons GetAngularRange(rAp6 node, rAp6 parent, double angle)
        {
            if (parent != null)
            {
                Cons range = this.GetNodeBounds(parent, node, angle, false);
                double minAngle = gqw7.f((IConvertible)(double?)range.Car);
                double maxAngle = gqw7.f((IConvertible)(double?)range.Cdr);
                // Recursion stops at nodes that count as leaves.
                if (tree.vYUD(node) && tree.gYU8(node))
                {
                    gqJh enumerator = tree.aYUs(node).iqsw();
                    while (enumerator.vj5N())
                    {
                        rAp6 child = enumerator.qjnJ;
                        Cons childRange = this.GetAngularRange(child, parent, angle);
                        double num = gqw7.f((IConvertible)(double?)childRange.Car);
                        double num2 = gqw7.f((IConvertible)(double?)childRange.Cdr);
                        minAngle = Math.Min(minAngle, num);
                        maxAngle = Math.Max(maxAngle, num2);
                        enumerator.fj57();
                    }
                }
                return new Cons(minAngle, maxAngle);
            }
            // Same fixed sector as in GetChildBounds when there is no parent.
            double val = 4.71238898038469;
            double val2 = ih1s.kh1w(layouter.AjLS());
            double lowerAngle = val - val2 / 2.0 - angle;
            double upperAngle = val + val2 / 2.0 - angle;
            return new Cons(lowerAngle, upperAngle);
        }

        /// <summary>
        /// Finds the angular span that a node, its halo and, for leaves, its labels cover as seen
        /// from center, measured against the direction given by angle. With asSectors it returns
        /// sector objects that also hold a radial range; otherwise it returns a Cons of two
        /// doubles.
        /// </summary>
        internal virtual Cons GetNodeBounds(rAp6 center, rAp6 node, double angle, bool asSectors)
        {
            zh1E lowerBound = new zh1E(0.0, double.MaxValue, double.MaxValue);
            zh1E upperBound = new zh1E(0.0, double.MaxValue, double.MinValue);
            bool isLeaf = !tree.vYUD(node) || !tree.gYU8(node);

            fhpl nodeLocation = graph.JjK9(node);
            fhpl centerLocation = graph.JjK9(center);
            // The outer radius includes the halo, so tangents are taken to the circle that
            // encloses it.
            double radius = this.GetOuterRadius(node, nodeLocation);

            Cons tangents = GetTangentPoints(centerLocation, nodeLocation, radius);
            fhpl firstTangent = (fhpl)tangents.Car;
            fhpl secondTangent = (fhpl)tangents.Cdr;
            // GetTangentPoints returns nulls only when center lies inside that circle; the node
            // then blocks every direction from 0 to 2π.
            bool insideNode = (firstTangent == null);
            double lowerAngle, upperAngle;
            if (insideNode)
            {
                lowerAngle = 0.0;
                upperAngle = 6.283185307179586;
            }
            else
            {
                // The reference point sits one unit from center in the direction opposite to
                // angle, so both tangent angles are measured in the child's own frame.
                fhpl reference = new fhpl(centerLocation.rhp3 - Math.Cos(angle), centerLocation.LhpO - Math.Sin(angle));
                lowerAngle = GetAngle(centerLocation, reference, firstTangent);
                upperAngle = GetAngle(centerLocation, reference, secondTangent);
            }
            if (asSectors)
            {
                // The radial range uses half the node's smaller side: distance 30 and radius 5
                // give 25 to 35, and a node closer than its radius starts at 0.
                double val = Math.Min(graph.rjam(node), graph.Cjap(node)) / 2.0;
                double val2 = fhpl.Distance(centerLocation, nodeLocation);
                double val3 = Math.Max(0.0, val2 - val);
                double val4 = val2 + val;

                lowerBound.dYvH(new zh1E(val3, val4, lowerAngle));
                upperBound.KY6z(new zh1E(val3, val4, upperAngle));
            }
            // Labels widen the span only for leaves that are not around the center, and only when
            // labels are taken into account and labelPlacement is not 2.
            if (!insideNode && isLeaf && considerLabels && labelPlacement != 2)
            {
                gAYd[] labels = graph.bjL5(node);
                double minAngle = lowerAngle;
                double maxAngle = upperAngle;

                foreach (gAYd label in labels)
                {
                    // The label box is built against the node's current layout, so it follows
                    // wherever the node has been moved.
                    nhmK box = label.hjez.HjEM(label.CjeS.lj5o, graph.yj2l(node), label.djeQ);
                    Cons labelBounds = this.GetLabelBounds(box, centerLocation, firstTangent, secondTangent, lowerAngle, upperAngle, asSectors);
                    if (!asSectors)
                    {
                        minAngle = Math.Min(minAngle, gqw7.f((IConvertible)(double?)labelBounds.Car));
                        maxAngle = Math.Max(maxAngle, gqw7.f((IConvertible)(double?)labelBounds.Cdr));
                        continue;
                    }
                    lowerBound.dYvH((zh1E)labelBounds.Car);
                    upperBound.KY6z((zh1E)labelBounds.Cdr);
                }

                // In sector mode minAngle and maxAngle never change, so these lines only matter
                // for the plain-angle result.
                lowerAngle = minAngle;
                upperAngle = maxAngle;
            }
            Cons result = null;
            if (asSectors)
            {
                result = new Cons(lowerBound, upperBound);
            }
            else
            {
                result = new Cons(lowerAngle, upperAngle);
            }
            return result;
        }

        /// <summary>
        /// Returns the radius around the node that is covered by the node including its halo.
        /// </summary>
        private double GetOuterRadius(rAp6 node, fhpl nodeLocation)
        {
            // Without a halo this is half the larger side, so the circle encloses the whole
            // rectangle.
            double num = Math.Max(graph.rjam(node), graph.Cjap(node)) / 2;
            // A halo equal to Wlql.Alqj counts as no halo here.
            if (haloProvider != null && Wlql.xlqR(graph, node) != Wlql.Alqj)
            {
                vAxE layoutBounds = Wlql.hlqG(graph, node);
                double num2 = layoutBounds.EhmX;
                double num3 = layoutBounds.rhmJ;
                fhpl a = new fhpl(layoutBounds.BAxN, layoutBounds.cAx7);
                fhpl b = new fhpl(layoutBounds.BAxN + num2, layoutBounds.cAx7);
                fhpl c2 = new fhpl(layoutBounds.BAxN + num2, layoutBounds.cAx7 + num3);
                fhpl d = new fhpl(layoutBounds.BAxN, layoutBounds.cAx7 + num3);
                // With a halo the radius is the distance from the node's location to the farthest
                // corner of the halo bounds.
                num = Math.Max(Math.Max(fhpl.Distance(nodeLocation, a), fhpl.Distance(nodeLocation, b)), Math.Max(fhpl.Distance(nodeLocation, c2), fhpl.Distance(nodeLocation, d)));
            }
            return num;
        }

        /// <summary>
        /// Widens a node's span with one label box: the radial range is the nearest and farthest
        /// corner distance from center, and each corner can push the start or end angle out.
        /// </summary>
        private Cons GetLabelBounds(nhmK box, fhpl center, fhpl firstTangent, fhpl secondTangent, double startAngle, double endAngle, bool asSectors)
        {
            fhpl[] array = nhmK.uhmC(box);
            double num = double.MaxValue;
            double num2 = double.MinValue;
            double num3 = startAngle;
            double num4 = endAngle;

            for (int i = 0; i < array.Length; i++)
            {
                fhpl corner = array[i];
                double num5 = fhpl.Distance(center, corner);
                num = Math.Min(num, num5);
                num2 = Math.Max(num2, num5);
                // A corner with a positive value against the second tangent widens the end angle
                // by that amount; otherwise its value against the first tangent can lower the
                // start.
                double num6 = tlS7.a(center, secondTangent, corner);
                if (num6 > 0.0)
                {
                    num4 = Math.Max(num4, endAngle + num6);
                    continue;
                }
                num6 = tlS7.a(center, firstTangent, corner);
                num3 = Math.Min(num3, startAngle + num6);
            }

            // Both sectors get the same radial range; only their angles differ.
            if (asSectors)
            {
                zh1E lowerBound = new zh1E(0.0, double.MaxValue, double.MaxValue);
                zh1E upperBound = new zh1E(0.0, double.MaxValue, double.MinValue);
                lowerBound.TY6a(num, num2, num3);
                upperBound.TY6a(num, num2, num4);
                return new Cons(lowerBound, upperBound);
            }
            return new Cons(num3, num4);
        }

        /// <summary>
        /// Returns the tangent points on the circle with the given center and radius as seen from the given point.
        /// </summary>
        private static Cons GetTangentPoints(fhpl point, fhpl center, double radius)
        {
            // Tolerance for treating a point as lying on the circle.
            double num = 0.0001;
            double num2 = fhpl.Distance(point, center);
            // point lies inside the circle, so there are no tangents and both results are null.
            if (num2 < radius)
            {
                return new Cons(null, null);
            }
            // point lies on the circle itself, so both tangent points are point.
            if (num2 - radius < num)
            {
                return new Cons(point, point);
            }
            // The angle at the circle's centre between the line to point and each tangent point:
            // radius 5 and distance 10 give acos(0.5) = π/3.
            double num3 = Math.Acos(radius / num2);
            double num4 = Math.Atan2(point.LhpO - center.LhpO, point.rhp3 - center.rhp3);
            // The two tangent points lie that far on either side of the direction from the
            // circle's centre towards point.
            double alpha = num4 + num3;
            double alpha2 = num4 - num3;

            fhpl val = new fhpl(center.rhp3 + radius * Math.Cos(alpha), center.LhpO + radius * Math.Sin(alpha));
            fhpl val2 = new fhpl(center.rhp3 + radius * Math.Cos(alpha2), center.LhpO + radius * Math.Sin(alpha2));
            return new Cons(val, val2);
        }

        /// <summary>
        /// Rotates the child tree by the given angle.
        /// </summary>
        /// <param name="child">The root of the child tree.</param>
        /// <param name="angle">The angle in which to rotate the subtree</param>
        /// <param name="rotateLabels">true, if the labels of the nodes should be rotated as well.</param>
        internal virtual void RotateChild(rAp6 child, double angle, bool rotateLabels)
        {
            // Children turn around their parent; a root turns around itself, so it is dropped from
            // the set and only its descendants move.
            rAp6 center = tree.MYUt(child);

            Cqsf nodes = new Cqsf(child);
            if (center == null)
            {
                center = child;
                nodes.Remove(child);
            }
            // For a leaf only the child itself moves.
            if (tree.vYUD(child) && tree.gYU8(child))
            {
                nodes.WqOY(tree.wYUa(child));
            }

            gqJh enumerator = nodes.iqsw();
            while (enumerator.vj5N())
            {
                rAp6 node = enumerator.qjnJ;

                this.RotateNode(center, node, angle, rotateLabels);
                enumerator.fj57();
            }
        }

        /// <summary>
        /// Turns one node around center by angle, adds the turn to its stored angle, and, when
        /// rotateLabels is set and labelPlacement allows it, turns its label boxes and their up
        /// vectors as well.
        /// </summary>
        internal virtual void RotateNode(rAp6 center, rAp6 node, double angle, bool rotateLabels)
        {
            // Reduces only angles beyond a full turn: 7.0 becomes 7.0 % 2π ≈ 0.717, and -7.0
            // becomes (-0.717 + 2π) % 2π ≈ 5.566. Values within ±2π are left as they are.
            if (angle > 6.283185307179586 || angle < -6.283185307179586)
            {
                angle = (angle % 6.283185307179586 + 6.283185307179586) % 6.283185307179586;
            }
            nodeAngles.SetDouble(node, nhpx.JhpX(nodeAngles.GetDouble(node), angle));

            fhpl centerLocation = graph.JjK9(center);
            fhpl location = graph.JjK9(node);
            location = this.RotatePoint(centerLocation, location, angle);

            bool isLeaf = !tree.vYUD(node) || !tree.gYU8(node);
            // labelPlacement 0 moves the labels of all nodes, 1 only those of leaves, and any
            // other value none.
            bool labelsFollow = labelPlacement == 0 || (isLeaf && labelPlacement == 1);
            if (!(rotateLabels && labelsFollow))
            {
                graph.djKu(node, location);
                return;
            }

            gAYd[] labels = graph.bjL5(node);
            if (labels.Length == 0)
            {
                graph.djKu(node, location);
                return;
            }

            // Label boxes and their rotated anchors must be computed before the node moves,
            // because each box is derived from the node's current layout.
            fhpl[] newAnchors = new fhpl[labels.Length];
            nhmK[] boxes = new nhmK[labels.Length];
            for (int i = 0; i < labels.Length; i++)
            {
                gAYd label = labels[i];
                boxes[i] = label.hjez.HjEM(label.CjeS.lj5o, graph.yj2l(node), label.djeQ);
                newAnchors[i] = this.RotatePoint(centerLocation, boxes[i].NYv9, angle);
            }

            // The node moves first, so GetEjb below encodes each rotated box against the new node
            // layout.
            graph.djKu(node, location);

            for (int j = 0; j < labels.Length; j++)
            {
                gAYd label2 = labels[j];
                nhmK box = boxes[j];
                fhpl anchor = box.NYv9;
                // The box's up vector is turned by the same angle, so the label keeps its
                // orientation relative to the node's direction from center.
                nhpx up = new nhpx(box.BYvb(), box.lYvM());
                fhpl reference = new fhpl(anchor.rhp3 + 50.0, anchor.LhpO);
                double upAngle = tlS7.a(anchor, reference, anchor.ghpj(up.X, up.Y));
                upAngle = nhpx.JhpX(upAngle, angle);
                up = new nhpx(Math.Cos(upAngle), Math.Sin(upAngle));
                nhmK rotatedBox = new nhmK(newAnchors[j], box.lj5o, up);
                label2.djeQ = label2.hjez.GjEb(rotatedBox, graph.yj2l(node));
            }
        }

        /// <summary>
        /// Measures point's angle around center against a reference 50 units along the negative
        /// first axis, adds angle through nhpx.JhpX, and rebuilds the point from that angle and
        /// offset.bjxM().
        /// </summary>
        private fhpl RotatePoint(fhpl center, fhpl point, double angle)
        {
            fhpl val = new fhpl(center.rhp3 - 50.0, center.LhpO);

            double num;
            num = tlS7.a(center, val, point);
            num = nhpx.JhpX(num, angle);

            nhpx offset;
            offset = new nhpx(point, center);

            nhpx rotated;
            // The direction is negated because the angle is measured against the negative-axis
            // reference.
            rotated = new nhpx(-Math.Cos(num), -Math.Sin(num));
            rotated.EjfS(offset.bjxM());

            return center.ghpj(rotated.X, rotated.Y);
        }

        /// <summary>
        /// Returns the children in the order given by childIndices; a bundled node under
        /// useDummyNodes instead returns every leaf of its subtree in that depth-first order.
        /// </summary>
        private rAp6[] GetOrderedChildren(rAp6 parent)
        {
            Cqsf nodes = new Cqsf();
            rAp6[] children;
            if (useDummyNodes && bundledNodes.GetBool(parent))
            {
                this.CollectLeaves(parent, nodes);
                children = new rAp6[nodes.Count];
                int num = 0;
                gqJh enumerator = nodes.iqsw();
                while (enumerator.vj5N())
                {
                    children[num] = enumerator.qjnJ;
                    enumerator.fj57();
                    num++;
                }
                return children;
            }

            // Children are placed by their stored index, not by list order, so the indices of one
            // parent's children must cover 0..count-1 without repeats.
            nodes = tree.aYUs(parent);
            children = new rAp6[nodes.Count];
            gqJh enumerator2 = nodes.iqsw();
            while (enumerator2.vj5N())
            {
                rAp6 child = enumerator2.qjnJ;
                children[childIndices.GetInt(child)] = child;
                enumerator2.fj57();
            }
            return children;
        }

        /// <summary>
        /// Depth-first, visiting siblings in childIndices order, so leaves are appended from the
        /// first child's subtree to the last.
        /// </summary>
        internal virtual void CollectLeaves(rAp6 node, Cqsf result)
        {
            if (!tree.vYUD(node) || !tree.gYU8(node))
            {
                result.Add(node);
                return;
            }
            Cqsf childList = tree.aYUs(node);
            rAp6[] children = new rAp6[childList.Count];
            gqJh enumerator = childList.iqsw();
            while (enumerator.vj5N())
            {
                rAp6 child = enumerator.qjnJ;
                children[childIndices.GetInt(child)] = child;
                enumerator.fj57();
            }
            for (int i = 0; i < children.Length; i++)
            {
                this.CollectLeaves(children[i], result);
            }
        }

        /// <summary>
        /// Non-root nodes get a half-turn of π centred on their stored angle; the root's sector
        /// comes from layouter.ul4v.
        /// </summary>
        private double GetAvailableAngle(rAp6 node)
        {
            if (tree.MYUt(node) != null)
            {
                return 3.141592653589793;
            }
            return layouter.ul4v;
        }

        /// <summary>
        /// Rotates each child so that it keeps the given gap to the bounds before it.
        /// </summary>
        /// <param name="children">The children of the parent</param>
        /// <param name="bounds">the lower and upper bounds for each child</param>
        /// <param name="angles">angles[i] is the gap to leave before child i</param>
        private void PlaceChildren(rAp6[] children, Cons[] bounds, double[] angles)
        {
            // Children are placed in order, and each one's bounds are shifted once it is placed,
            // so later children measure against the new positions.
            for (int i = 0; i < children.Length; i++)
            {
                rAp6 child = children[i];
                zh1E lowerBound = (zh1E)bounds[i + 1].Car;
                double distance = double.MaxValue;
                // The distance is the smallest UYvP from any earlier upper bound, including the
                // parent's start bound in bounds[0], to this child's lower bound.
                for (int j = 0; j < i + 1; j++)
                {
                    zh1E previousBound = (zh1E)bounds[j].Cdr;
                    distance = Math.Min(distance, previousBound.UYvP(lowerBound));
                }
                // Turning by the wanted gap minus the current distance leaves exactly angles[i]
                // before the child: a distance of 0.5 with a wanted gap of 0.3 gives a turn of
                // -0.2.
                double rotation = angles[i] - distance;

                this.RotateChild(child, rotation, layouter.cjXk());
                ((zh1E)bounds[i + 1].Car).pY68(rotation);
                ((zh1E)bounds[i + 1].Cdr).pY68(rotation);
            }
        }

        /// <summary>
        /// Adds the same offset to the node and, recursively, to all of its descendants through
        /// tree.aYUs.
        /// </summary>
        internal virtual void MoveSubtree(rAp6 node, nhpx offset)
        {
            fhpl val = graph.JjK9(node);
            double x = val.rhp3 + offset.X;
            double y = val.LhpO + offset.Y;

            graph.djKu(node, x, y);

            if (tree.vYUD(node) && tree.gYU8(node))
            {
                gqJh enumerator = tree.aYUs(node).iqsw();
                while (enumerator.vj5N())
                {
                    rAp6 child = enumerator.qjnJ;
                    this.MoveSubtree(child, offset);
                    enumerator.fj57();
                }
            }
        }

        /// <summary>
        /// Given a center return the angle between the point and the vector from center to the reference point.
        /// </summary>
        private static double GetAngle(fhpl center, fhpl reference, fhpl point)
        {
            // Adds π to the value from tlS7.a; ComputeFreeSpace takes the π off again.
            return tlS7.a(center, reference, point) + 3.141592653589793;
        }

        /// <summary>
        /// Orders labels by the Aj2A of their CjeS through aA0I.uA6H, for use by GetLabelRadius.
        /// </summary>
        private sealed class LabelWidthComparer : IComparer<object>
        {
            public LabelWidthComparer() { }
            public int Compare(object g, object h)
            {
                nhmK j = ((gAYd)g).CjeS;
                nhmK i = ((gAYd)h).CjeS;
                return aA0I.uA6H(j.Aj2A, i.Aj2A);
            }
        }

        /// <summary>
        /// Wraps OverlapTester so that the first overlap it counts becomes an exception that ends
        /// the sweep early, while the pair is kept for FindOverlap.
        /// </summary>
        private class CollisionDetector : lAu0.wAuB
        {
            private object firstElement;
            private object secondElement;

            private readonly OverlapTester tester;
            /// <summary>
            /// A one-element array that OverlapTester increments; sharing it lets the detector see
            /// each hit right after the call.
            /// </summary>
            private readonly int[] collisionCount;
            private readonly SubtreeRotator owner;

            internal CollisionDetector(SubtreeRotator rotator)
            {
                owner = rotator;
                collisionCount = new int[1];
                tester = new OverlapTester(owner, collisionCount);
            }

            /// <summary>
            /// this method throws an exception, if a collision was detected
            /// and sets the two colliding elements
            /// </summary>
            public virtual void Ej2q(object first, object second)
            {
                // The counter is read right after each test, so only the pair just tested can have
                // caused the hit.
                this.tester.Ej2q(first, second);
                if (collisionCount[0] != 0)
                {
                    // The counter is reset before throwing, so a later sweep with this detector
                    // starts from zero.
                    collisionCount[0] = 0;
                    firstElement = first;
                    secondElement = second;
                    throw new InvalidOperationException("Collision detected");
                }
            }

            /// <summary>
            /// return the first part of the colliding pair
            /// </summary>
            internal virtual object GetFirst()
            {
                object result = firstElement;
                // Each read also clears the stored element, so a second call returns null.
                firstElement = null;
                return result;
            }

            /// <summary>
            /// return the second part of the colliding pair
            /// </summary>
            internal virtual object GetSecond()
            {
                object result = secondElement;
                secondElement = null;
                return result;
            }
        }

        /// <summary>
        /// Decides whether two sweep elements overlap and counts each hit in the shared counter;
        /// label pairs are looked at only when labels are taken into account.
        /// </summary>
        private class OverlapTester : lAu0.wAuB
        {
            private readonly int[] collisionCount;
            private readonly SubtreeRotator owner;

            internal OverlapTester(SubtreeRotator rotator, int[] counter)
            {
                owner = rotator;
                collisionCount = counter;
            }

            public virtual void Ej2q(object first, object second)
            {
                bool overlaps = false;
                // Two nodes are always tested; any pair that involves a label is skipped unless
                // considerLabels is set.
                if (first is NodeElement && second is NodeElement)
                {
                    overlaps = NodesOverlap((NodeElement)first, (NodeElement)second);
                }
                else if (owner.considerLabels)
                {
                    if (first is LabelElement && second is LabelElement)
                    {
                        overlaps = LabelsOverlap((LabelElement)first, (LabelElement)second);
                    }
                    else
                    {
                        // In the mixed case one element is a label and the other a node.
                        LabelElement label = first is LabelElement ? (LabelElement)first : (LabelElement)second;
                        NodeElement node = first is NodeElement ? (NodeElement)first : (NodeElement)second;
                        overlaps = NodeLabelOverlap(node, label);
                    }
                }
                if (overlaps && collisionCount != null)
                {
                    collisionCount[0]++;
                }
            }

            /// <summary>
            /// Ignores a node with itself, parent and child, and pairs exempted by bundling. Two
            /// nodes with halos always count as overlapping; otherwise the node without a halo is
            /// tested as a circle against the other.
            /// </summary>
            private bool NodesOverlap(NodeElement first, NodeElement second)
            {
                if (IsIgnoredPair(first, second))
                {
                    return false;
                }
                bool firstHasHalo = first.HasHalo();
                bool secondHasHalo = second.HasHalo();
                if (firstHasHalo && secondHasHalo)
                {
                    return true;
                }
                // Only the second has a halo, so its rectangle is tested against the first node's
                // circle.
                if (secondHasHalo)
                {
                    return second.IntersectsCircle(first.GetCenter(), first.GetRadius());
                }
                return first.IntersectsCircle(second.GetCenter(), second.GetRadius());
            }

            private bool NodeLabelOverlap(NodeElement node, LabelElement label)
            {
                bool isAncestor = false;
                rAp6 nodeItem = node.node;
                rAp6 ancestor = label.node;
                // A label never collides with its own node or with any ancestor of that node.
                while (ancestor != null)
                {
                    if (nodeItem == ancestor)
                    {
                        isAncestor = true;
                        break;
                    }
                    ancestor = owner.tree.MYUt(ancestor);
                }
                bool shareBundle = false;
                // Under policy 0, a label of one leaf and a different leaf are also exempt when
                // they share a bundled ancestor.
                if (owner.overlapPolicy == 0)
                {
                    rAp6 labelNode = label.node;
                    bool nodeIsLeaf = !owner.tree.vYUD(nodeItem) || !owner.tree.gYU8(nodeItem);
                    bool labelNodeIsLeaf = !owner.tree.vYUD(labelNode) || !owner.tree.gYU8(labelNode);
                    if (nodeIsLeaf && labelNodeIsLeaf && owner.useDummyNodes)
                    {
                        shareBundle = ShareBundledAncestor(nodeItem, labelNode);
                    }
                }
                return !isAncestor && !shareBundle && label.Intersects(node);
            }

            private bool LabelsOverlap(LabelElement first, LabelElement second)
            {
                double val = 0.001;
                rAp6 firstNode = first.GetNode();
                rAp6 secondNode = second.GetNode();
                // Labels of the same node never count against each other.
                if (firstNode != secondNode)
                {
                    // Boxes are compared with a tolerance of 0.001 through nhmK.shmt.
                    if (!nhmK.shmt(first.box, second.box, val))
                    {
                        return false;
                    }
                    // Under policy 0, labels of leaves that share a bundled ancestor do not count.
                    return owner.overlapPolicy != 0 || !ShareBundledAncestor(firstNode, secondNode);
                }
                return false;
            }

            private bool IsIgnoredPair(NodeElement first, NodeElement second)
            {
                rAp6 firstNode = first.node;
                rAp6 secondNode = second.node;
                // The same node, or a parent and its child, are never tested; a child is expected
                // to sit partly inside its parent.
                bool adjacent = firstNode == secondNode
                    || (owner.tree.MYUt(firstNode) != null && owner.tree.MYUt(firstNode) == secondNode)
                    || (owner.tree.MYUt(secondNode) != null && owner.tree.MYUt(secondNode) == firstNode);
                if (adjacent)
                {
                    return true;
                }
                // A bundled node is not tested against anything in its own subtree.
                if (owner.useDummyNodes)
                {
                    if (owner.bundledNodes.GetBool(secondNode) && owner.IsSelfOrAncestor(firstNode, secondNode))
                    {
                        return true;
                    }
                    if (owner.bundledNodes.GetBool(firstNode) && owner.IsSelfOrAncestor(secondNode, firstNode))
                    {
                        return true;
                    }
                }
                // The leaf exemption below applies only under policy 0.
                if (owner.overlapPolicy != 0)
                {
                    return false;
                }
                bool firstIsLeaf = !owner.tree.vYUD(firstNode) || !owner.tree.gYU8(firstNode);
                bool secondIsLeaf = !owner.tree.vYUD(secondNode) || !owner.tree.gYU8(secondNode);
                // Only pairs of leaves can be exempt for sharing a bundled ancestor.
                if (!(firstIsLeaf && secondIsLeaf))
                {
                    return false;
                }
                return ShareBundledAncestor(firstNode, secondNode);
            }

            /// <summary>
            /// Starts at the node tree.fYUy returns for the pair and climbs through its ancestors;
            /// true if any of them is bundled. Always false when useDummyNodes is off.
            /// </summary>
            private bool ShareBundledAncestor(rAp6 first, rAp6 second)
            {
                if (owner.useDummyNodes)
                {
                    rAp6 ancestor = owner.tree.fYUy(first, second);
                    while (ancestor != null)
                    {
                        if (owner.bundledNodes.GetBool(ancestor))
                        {
                            return true;
                        }
                        ancestor = owner.tree.MYUt(ancestor);
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Collision element for one node, carrying the halo found at collection time, which may be
        /// null.
        /// </summary>
        private class NodeElement : pAuO
        {
            private readonly LqyC graph;
            private readonly Wlql halo;
            internal readonly rAp6 node;

            internal NodeElement(LqyC layoutGraph, rAp6 item, Wlql nodeHalo)
            {
                graph = layoutGraph;
                node = item;
                halo = nodeHalo;
            }

            /// <summary>
            /// The sweep uses the halo rectangle when a halo is present and the node's own bounds
            /// otherwise.
            /// </summary>
            public virtual vAxE sjev()
            {
                if (halo == null)
                {
                    return graph.QjaU(node);
                }
                return this.GetHaloBounds();
            }

            internal virtual vAxE GetHaloBounds()
            {
                eAYX layout = graph.yj2l(node);
                // The halo grows the layout rectangle on each side: the first and fourth halo
                // fields are subtracted from the origin, and the width and height grow by the two
                // fields on each axis.
                return new vAxE(layout.X - halo.plqu, layout.Y - halo.ilqY, layout.Aj2A + halo.plqu + halo.ilqO, layout.Vj2V + halo.ilqY + halo.Mlq3);
            }

            /// <summary>
            /// A halo equal to Wlql.Alqj counts as none here, although IntersectsCircle and sjev
            /// check only for null.
            /// </summary>
            internal virtual bool HasHalo()
            {
                return halo != null && !(halo == Wlql.Alqj);
            }

            internal virtual bool IntersectsCircle(fhpl center, double radius)
            {
                if (halo != null)
                {
                    vAxE layoutBounds = this.GetHaloBounds();
                    fhpl location;
                    location = layoutBounds.Location;
                    fhpl corner;

                    corner = location.ghpj(layoutBounds.EhmX, layoutBounds.rhmJ);
                    fhpl closest;
                    // Clamps the circle centre into the halo rectangle to get the rectangle's
                    // nearest point to it.
                    closest = new fhpl(Math.Max(location.X, Math.Min(corner.X, center.X)), Math.Max(location.Y, Math.Min(corner.Y, center.Y)));
                    // The halo test is strict, so a circle that only touches the rectangle does
                    // not overlap.
                    return new nhpx(center, closest).bjxM() < radius;
                }
                // Without a halo both nodes count as circles, and touching counts as overlapping.
                return fhpl.Distance(this.GetCenter(), center) <= this.GetRadius() + radius;
            }

            /// <summary>
            /// Uses half of graph.rjam only, unlike the leaf placement in Scale, which uses the
            /// smaller side.
            /// </summary>
            public virtual double GetRadius() { return graph.rjam(node) / 2d; }

            public virtual fhpl GetCenter() { return graph.JjK9(node); }

            public virtual rAp6 GetNode() { return node; }
        }

        /// <summary>
        /// Collision element for one label, with its box fixed at construction from the owner
        /// node's layout at that time.
        /// </summary>
        private class LabelElement : pAuO
        {
            private readonly gAYd label;
            internal readonly nhmK box;
            internal readonly rAp6 node;

            internal LabelElement(LqyC layoutGraph, gAYd nodeLabel, rAp6 owner)
            {
                label = nodeLabel;
                // The box is computed once, so it does not follow the node if the node moves after
                // collection.
                box = nodeLabel.hjez.HjEM(nodeLabel.CjeS.lj5o, layoutGraph.yj2l(owner), nodeLabel.djeQ);
                node = owner;
            }

            private bool IsCloserThan(fhpl point, double distance)
            {
                return distance > QqbN.a(box, point);
            }

            /// <summary>
            /// A node without a halo is treated as a circle around its center; a node with a halo
            /// is tested as a rectangle with no tolerance.
            /// </summary>
            internal virtual bool Intersects(NodeElement element)
            {
                bool result;
                if (!element.HasHalo())
                {
                    result = IsCloserThan(element.GetCenter(), element.GetRadius());
                }
                else
                {
                    result = nhmK.YhmL(box, element.GetHaloBounds(), 0.0);
                }
                return result;
            }

            public virtual vAxE sjev() { return box.Oje4; }

            public virtual gAYd GetLabel() { return label; }

            public virtual rAp6 GetNode() { return node; }
        }
    }
}
