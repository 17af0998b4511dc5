/*
 * Places helper nodes on rings around a center and routes the selected graph edges through them as
 * bend points. ApplyLayout wraps each node to place in a circle node and buckets the circle nodes
 * into rings by the integer id from the IDataProvider. It then builds three placements, in modes
 * 0, 1 and 2, each made of group nodes and two inner rings, and links all of them to one shared
 * center node. Positions stay in the positions map until ApplyHelperPositions writes them to the
 * graph. ajLc then reads those graph positions as bends, and the helpers are removed afterwards.
 * Settings come from the iq4j registered under Pqca.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
    /// <summary>
    /// Places the circle nodes of a graph on rings around a common center and routes edges
    /// along the resulting ring hierarchy.
    /// </summary>
    class LqdA : EqcK
    {
        /// <summary>
        /// Base radius for the group ring. The two inner rings sit at one half and one sixth of it,
        /// and each ring's group radius is reduced by up to a quarter of it.
        /// </summary>
        double nodeDistance;
        /// <summary>
        /// Point that every ring is centered on. It is set once per ApplyLayout and read by
        /// PlaceOnCircle.
        /// </summary>
        fhpl layoutCenter;
        /// <summary>
        /// Maps each helper node to an fhpl before the graph is updated. PlaceOnCircle reads a
        /// node's entry, so circle nodes must be entered before any placement is built.
        /// </summary>
        NqCc positions;
        /// <summary>
        /// Shared root node. The last ring of every placement is linked to it, and ajLc drops it
        /// from a routed path.
        /// </summary>
        rAp6 centerNode;
        /// <summary>
        /// List built from the constructor's nodes. CreateCircleNodes makes one circle node per
        /// entry.
        /// </summary>
        Cqsf nodes;
        /// <summary>
        /// Integer owner id per node to place. Each distinct id forms one ring.
        /// </summary>
        IDataProvider circleIds;

        public LqdA(double distance, gqJh nodesToPlace, IDataProvider ids) {
            nodeDistance = distance;
            nodes = new Cqsf(nodesToPlace);
            circleIds = ids;
        }

        public override void ApplyLayout([NotNull] LqyC graph)
        {
            // ensure preconditions
            IDataProvider dp = graph.ijb7(Pqca);
            // Both a missing provider and a provider whose value for the graph is not an iq4j
            // raise the same exception, before any field is set.
            if (dp == null) {
                throw new InvalidOperationException("No DataProvider holding EdgeBundling instance registered");
            } else {
                if (!(dp.Get(graph) is iq4j)) {
                    throw new InvalidOperationException("No DataProvider holding EdgeBundling instance registered");
                }
            }
            // store settings
            dqcs = (iq4j) dp.Get(graph);
            mqcL = graph.IjbT();
            Sqcn = graph;

            // store center for all layouter methods
            layoutCenter = a(graph.Vjbm(), graph);
            positions = uhOT.chOk();

            // store number of nodes around the circle
            int nodeCount = graph.qAm8();

            e();

            // create one circle node for each node to place
            Cqsf circleBuckets = CreateCircleNodes(nodes, circleIds);

            // "bucket" all circle nodes by circle owner id
            IDictionary<object, object> nodeRings = new zqwX();
            // A ring list is created the first time an owner id appears. PlaceClusterNodes and
            // ComputeAverageDistances later address rings by index 0 to count minus one, so the
            // ids are expected to cover exactly that range.
            IIterator entryIt = circleBuckets.b();
            while (entryIt.HasNext()) {
                rAp6 circleOwner = (rAp6) entryIt.Next();
                int ownerId = b(circleOwner).BjeZ();
                if (nodeRings[ownerId] == null) {
                    nodeRings[ownerId] = new lqaY();
                }
                lqaY ring = (lqaY) nodeRings[ownerId];
                ring.a(circleOwner);
            }

            // determine minimum bucket radii
            double[] sumRadii = ComputeAverageDistances(nodeRings);
            double[] minRadii = ComputeMinRadii(sumRadii, nodeRings.Count);

            // store empty "center node" for connecting edges in
            centerNode = graph.tjbA();
            // The center node gets its own QqcD(0) in mqcL and an fhpl copy of layoutCenter, so it
            // has a positions entry for ApplyHelperPositions.
            var hdl = new QqcD(0);
            mqcL.Set(centerNode, hdl);
            positions.Set(centerNode, new fhpl(layoutCenter.rhp3, layoutCenter.LhpO));

            // circle nodes start at the position of the node they represent
            IIterator circleIt = circleBuckets.b();
            while (circleIt.HasNext()) {
                rAp6 circleNode = (rAp6) circleIt.Next();
                rAp6 represented = b(circleNode).Vjew();
                double x = graph.ajKU(represented);
                double y = graph.EjKF(represented);
                positions.Set(circleNode, new fhpl(x, y));
            }

            // Each call creates its own group and ring nodes, linked in its own edge orientation,
            // and returns them in creation order. The loop below pairs the three lists by index up
            // to placement1's count, so the other two lists need at least as many entries.
            Cqsf placement1 = PlaceClusterNodes(nodeRings, circleBuckets, minRadii, 0, centerNode, nodeCount);
            Cqsf placement2 = PlaceClusterNodes(nodeRings, circleBuckets, minRadii, 1, centerNode, nodeCount);
            Cqsf placement3 = PlaceClusterNodes(nodeRings, circleBuckets, minRadii, 2, centerNode, nodeCount);

            // connect the nodes of the three placements with each other
            for (int i = 0; i < placement1.Count; i++) {
                rAp6 rp1 = (rAp6) placement1[i];
                rAp6 rp2 = (rAp6) placement2[i];
                rAp6 rp3 = (rAp6) placement3[i];

                // The mode-0 and mode-1 nodes at index i are passed to each other's info through
                // a, and both receive the mode-2 node through b.
                QqcD info1 = b(rp2);
                QqcD info2 = b(rp1);

                info2.a(rp2);
                info1.a(rp1);

                info2.b(rp3);
                info1.b(rp3);
            }

            // The center node receives itself through both a and b.
            QqcD centerInfo = b(centerNode);
            centerInfo.a(centerNode);
            centerInfo.b(centerNode);

            // assign desired positions to all helper nodes
            ApplyHelperPositions();

            // route the edges
            a(graph, CollectEdges());

            // remove all helper nodes again
            RemoveHelperNodes();

            // set desired positions for edge bends
            a(graph, graph.Cjbp(), 4d);

            // store additional copy of edge layout descriptor info for subsequent layout algorithms
            graph.Djb6(mqcL);
        }

        /** Gets all edges of the graph that should be routed. */
        Phhn CollectEdges() {
            // Only edges for which a reports false are kept, in the order of the graph's edge
            // cursor.
            Phhn edges = new Phhn();
            fqJR it = Sqcn.Cjbp();
            while (it.vj5N()) {
                var edge = it.SjnK;
                if (!a(edge)) {
                    edges.Add(edge);
                }
                it.fj57();
            }
            return edges;
        }

        /**
         * Removes all helper nodes from the graph.
         */
        void RemoveHelperNodes() {
            // Nodes for which a reports true are removed. This runs after routing because ajLc
            // reads their graph positions as bends.
            gqJh it = Sqcn.Vjbm();
            while (it.vj5N()) {
                var node = it.qjnJ;
                if (a(node)) {
                    Sqcn.ejbq(node);
                }
                it.fj57();
            }
        }

        /**
         * Moves all helper nodes to their computed positions.
         */
        void ApplyHelperPositions() {
            // Each node for which a reports true takes its positions entry. Circle and center
            // nodes get that entry in ApplyLayout, and group and ring nodes get it in
            // PlaceOnCircle.
            gqJh it = Sqcn.Vjbm();
            while (it.vj5N()) {
                var node = it.qjnJ;
                if (a(node)) {
                    Sqcn.djKu(node, (fhpl) positions.Get(node));
                }
                it.fj57();
            }
        }

        /** Helper method for circle placement */
        Cqsf PlaceClusterNodes(IDictionary<object, object> nodeRings,
                      Cqsf circles, double[] minRadii, sbyte placementMode, rAp6 center,
                      int nodeCount) {
            // Collects every group and ring node this call creates, in creation order, for the
            // index pairing in ApplyLayout.
            Cqsf editable = new Cqsf();
            int rings = nodeRings.Keys.Count;

            // store angle increments for each circle
            double[] angleIncrements = new double[rings];

            // go through all buckets
            for (int i = 0; i < angleIncrements.Length; i++) {
                // A ring's angular share is 2π times its size over nodeCount. For example, a
                // 5-node ring among 20 nodes gets π/2.
                lqaY ring = (lqaY) nodeRings[i];
                int ringSize = ring.a();
                angleIncrements[i] = 2*Math.PI*ringSize/nodeCount;
            }

            Cqsf groupNodes = new Cqsf();
            NqCc ownerIds = uhOT.chOk();

            // Stores the owner id of every circle node, which OwnerIdComparer reads when each ring
            // is sorted below.
            IIterator circleIt = circles.b();
            while (circleIt.HasNext()) {
                rAp6 owner = (rAp6) circleIt.Next();
                int ownerId = b(owner).BjeZ();
                ownerIds.SetInt(owner, ownerId);
            }

            for (int ringIndex = 0; ringIndex < rings; ringIndex++) {
                lqaY nodes = (lqaY) nodeRings[ringIndex];
                nodes.a(new OwnerIdComparer(ownerIds));

                double angleIncrement = angleIncrements[ringIndex];
                double sectorAngle = 1.2566370614359172; // 72 degrees
                int atomicClusters = nodes.a();

                int sectorCount;
                // A single-member ring forms one sector. Otherwise the share is divided by the
                // sector angle and rounded up, giving at least 1 because every ring holds a
                // member.
                if (atomicClusters != 1) {
                    sectorCount = gqw7.a(Math.Ceiling(angleIncrement/sectorAngle));
                } else {
                    sectorCount = 1;
                }

                // With fewer members than sectors, the whole ring forms one group. Otherwise
                // integer division can leave a shorter last group. For example, the π/2 ring of 5
                // members gets ceil(1.25) = 2 sectors and groupSize 2, which gives groups of 2, 2
                // and 1.
                int groupSize = atomicClusters < sectorCount ? atomicClusters : atomicClusters/sectorCount;

                // groupSize is at least 1 here, so the loop always advances.
                for (int start = 0; start < atomicClusters; start += groupSize) {
                    // create a group node for the next nodes of the ring
                    rAp6 groupNode = Sqcn.tjbA();
                    groupNodes.Add(groupNode);
                    editable.Add(groupNode);

                    QqcD tmp = new QqcD(0);
                    mqcL.Set(groupNode, tmp);

                    // first and last remember the group's end members. PlaceOnCircle blends their
                    // directions, or uses first alone for a one-member group.
                    rAp6 first = null;
                    rAp6 last = null;
                    int stop = Math.Min(start + groupSize, atomicClusters);
                    for (int i = start; i < stop; i++) {
                        var node = (rAp6) nodes.b(i);
                        Link(groupNode, node, placementMode);
                        last = node;
                        if (first == null) {
                            first = node;
                        }
                    }

                    if (stop - start <= 1) {
                        // The ring's minimum radius lies above 0 and at most nodeDistance/4, so
                        // the group radius lies between 3/4 of nodeDistance and just under
                        // nodeDistance.
                        PlaceOnCircle(groupNode, first, null, nodeDistance - minRadii[ringIndex], placementMode);
                    } else {
                        PlaceOnCircle(groupNode, first, last, nodeDistance - minRadii[ringIndex], placementMode);
                    }
                }
            }

            // add two further rings and connect the outermost one with the center
            Cqsf secondRing = CreateOuterRing(groupNodes, nodeDistance - 1.5*nodeDistance/3, placementMode, editable);
            // Radii shrink inward. With nodeDistance 90, the group ring lies from 67.5 up to just
            // under 90, the second ring at 45 and the last at 15, and only that last ring is
            // linked to the center.
            IIterator outerIt = CreateOuterRing(secondRing, nodeDistance - 2.5*nodeDistance/3, placementMode, editable).b();
            while (outerIt.HasNext()) {
                rAp6 outer = (rAp6) outerIt.Next();
                Link(center, outer, placementMode);
            }
            return editable;
        }

        /** helper method for single circle placement */
        void PlaceOnCircle(rAp6 target, rAp6 first, rAp6 last, double radius, sbyte placementMode) {
            // The weight handed to a depends only on the mode: -3 for mode 0, 3 for mode 1 and 0
            // for any other.
            double weight;
            if (placementMode == 0) {
                weight = -3;
            } else if (placementMode == 1) {
                weight = 3;
            } else {
                weight = 0;
            }

            // first must already have a positions entry. The vector built from it and layoutCenter
            // sets the direction of target.
            fhpl firstPosition = (fhpl) positions.Get(first);
            nhpx direction = new nhpx(firstPosition.rhp3, firstPosition.LhpO, layoutCenter.rhp3, layoutCenter.LhpO);
            // Without a last node, the direction of first alone, after tYvc and EjfS(radius), is
            // added to layoutCenter.
            if (last == null) {
                direction.tYvc();
                direction.EjfS(radius);
                positions.Set(target, new fhpl(layoutCenter.rhp3 + direction.X, layoutCenter.LhpO + direction.Y));
            } else {
                // Otherwise a combines the two member directions with the mode weight before
                // EjfS(radius) is applied.
                fhpl lastPosition = (fhpl) positions.Get(last);
                nhpx lastDirection = new nhpx(lastPosition.rhp3, lastPosition.LhpO, layoutCenter.rhp3, layoutCenter.LhpO);
                nhpx combined = a(direction, lastDirection, weight);
                combined.EjfS(radius);
                positions.Set(target, new fhpl(layoutCenter.X + combined.X, layoutCenter.Y + combined.Y));
            }
        }

        /**
         * Creates a ring of owner nodes for all nodes of the given ring that are not yet linked.
         */
        Cqsf CreateOuterRing(Cqsf ring, double radius, sbyte placementMode, Cqsf placements)
        {
            // Holds only the owners created here, which become the ring for the next call.
            Cqsf editable = new Cqsf();
            int placementCounter = 0;
            HhGx cell = ring.kqOD;

            while (cell != null)
            {
                rAp6 node = (rAp6) cell.AhGX;

                // In modes 0 and 2, Link makes the ring node the source of the new edge and XApW
                // is checked. In mode 1 it is the target and YAp5 is checked. Any other mode
                // creates no owner.
                bool unlinked;
                if (placementMode == 1) {
                    unlinked = node.YAp5() < 1;
                } else if (placementMode == 0 || placementMode == 2) {
                    unlinked = node.XApW() < 1;
                } else {
                    unlinked = false;
                }

                if (unlinked) {
                    // create new empty owner node to represent next circle
                    rAp6 owner = Sqcn.tjbA();
                    placements.Add(owner);
                    editable.Add(owner);

                    var tmp = new QqcD(0);
                    Link(owner, node, placementMode);
                    mqcL.Set(owner, tmp);

                    // Each owner also takes the following ring node, so that node may fail the
                    // check on its own turn. The last node wraps to ring[0] only in mode 2, and
                    // only while ring[0] still passes the check.
                    rAp6 next;
                    if (placementCounter == ring.Count - 1) {
                        rAp6 first = (rAp6) ring[0];
                        next = placementMode == 2 && first.XApW() < 1 ? first : null;
                    } else {
                        next = (rAp6) ring[placementCounter + 1];
                    }

                    if (next != null) {
                        Link(owner, next, placementMode);
                    }
                    // With a next node, the owner sits between the two directions. Otherwise it
                    // sits on the ray of node alone.
                    PlaceOnCircle(owner, node, next, radius, placementMode);
                }

                // placementCounter stays aligned with the current cell, so ring[placementCounter +
                // 1] is the node after it.
                cell = cell.ShGg();
                placementCounter++;
            }
            return editable;
        }

        /**
         * Connects the group node with the target node according to the placement option.
         */
        void Link(rAp6 group, rAp6 target, sbyte placementOption) {
            // Mode 0 calls e and adds an edge from target to group. Mode 1 calls d and adds an
            // edge from group to target. Every other mode calls c and adds an edge from target to
            // group, like mode 0.
            QqcD tmp = b(target);

            if (placementOption == 0) {
                tmp.e(group);
                Sqcn.fjbV(target, group);
            } else if (placementOption == 1) {
                tmp.d(group);
                Sqcn.fjbV(group, target);
            } else {
                tmp.c(group);
                Sqcn.fjbV(target, group);
            }
        }

        protected override fhpl[] ajLc(Edge edge, double factor, bool directed)
        {
            // CreateCircleNodes passed each placed node's circle node to Vjew on that node's info,
            // and that value is read here for both endpoints.
            rAp6 sourceCircleOwner = b(edge.Source).Vjew();
            rAp6 targetCircleOwner = b(edge.Target).Vjew();
            // Directed edges search the source path in mode 0 and the target path in mode 1.
            // Undirected edges use mode 2 for both.
            sbyte adjacentEdgeDirection = (directed) ? (sbyte) 0 : (sbyte) 2;

            // query ancestor that has lowest common ancestor with target
            rAp6 ancestor = b(sourceCircleOwner, targetCircleOwner, adjacentEdgeDirection);

            // determine path to common ancestor
            Cqsf pathToAncestor = c(sourceCircleOwner, ancestor, adjacentEdgeDirection == 0 ? (sbyte) 0 : (sbyte) 2);
            // For directed edges, the target path ends at the a value of the ancestor's info,
            // unless the ancestor is the center node or the target's own circle node.
            Cqsf pathFromAncestor = c(targetCircleOwner, adjacentEdgeDirection == 0 && !ReferenceEquals(ancestor, centerNode) && ancestor != targetCircleOwner ? b(ancestor).a() : ancestor, adjacentEdgeDirection == 0 ? (sbyte) 1 : (sbyte) 2);

            var ancestors = new oqwb(pathToAncestor);
            rAp6[] reverseAncestorPath = pathFromAncestor.Mqs4();

            // Target-side nodes are appended in reverse array order. A node is skipped if it, or
            // its a value, lies on the source path. ancestors holds only the source path, so
            // earlier appends do not change the check.
            for (int i = reverseAncestorPath.Length - 1; i >= 0; i--) {
                if (!ancestors.Contains(reverseAncestorPath[i]) && !ancestors.Contains(b(reverseAncestorPath[i]).a())) {
                    pathToAncestor.Add(reverseAncestorPath[i]);
                }
            }
            // discard root node
            if (ancestors.Contains(centerNode)) {
                pathToAncestor.Remove(centerNode);
            }

            // Bends are the graph positions of the path nodes, written earlier by
            // ApplyHelperPositions, and are passed to a with factor.
            var bends = new Lqf3();
            for (int i = 0; i < pathToAncestor.Count; ++i) {
                rAp6 cluster = (rAp6) pathToAncestor[i];
                bends.Add(Sqcn.JjK9(cluster));
            }

            return a(bends, factor);
        }

        /**
         * Creates a circle node for each of the given nodes.
         */
        Cqsf CreateCircleNodes(Cqsf children, IDataProvider owners) {
            // Each circle node's QqcD receives the child's owner id and the child itself. The
            // child's info receives the circle node through Vjew, so the two point at each other.
            Cqsf circles = new Cqsf();
            gqJh it = children.iqsw();
            while (it.vj5N()) {
                rAp6 child = it.qjnJ;
                rAp6 parent = Sqcn.tjbA();
                QqcD wq = new QqcD(0);
                wq.a(owners.GetInt(child));
                wq.Vjew(child);
                wq.a(child);
                mqcL.Set(parent, wq);
                b(child).Vjew(parent);

                circles.Add(parent);
                it.fj57();
            }
            return circles;
        }

        /**
         * Calculates minimum root radii for a given node arrangement.
         */
        double[] ComputeMinRadii(double[] sumRadii, int size) {
            // Radii scale with a ring's average spread relative to the largest spread. For
            // example, nodeDistance 100 with spreads 0, 20 and 40 gives radii of 25, 12.5 and 25,
            // because a zero spread falls back to the maximum of nodeDistance/4.
            double[] radii = new double[size];

            // Starting below any possible spread lets the first value become the maximum. If every
            // spread is zero, no division by it takes place.
            double eventualMaxWeight = Int32.MinValue;
            for (int i = 0; i < sumRadii.Length; i++) {
                eventualMaxWeight = Math.Max(eventualMaxWeight, sumRadii[i]);
            }
            for (int i = 0; i < sumRadii.Length; i++) {
                double distance = sumRadii[i];
                if (distance == 0d) {
                    radii[i] = nodeDistance/4;
                    continue;
                }
                radii[i] = nodeDistance/4*distance/eventualMaxWeight;
            }
            return radii;
        }

        /**
         * Calculates the average distance between the nodes of each bucket.
         */
        double[] ComputeAverageDistances(IDictionary<object, object> buckets) {
            // The array is indexed by the owner id itself, so ids must lie between 0 and the key
            // count minus one.
            double[] sumRadii = new double[buckets.Keys.Count];

            var iter = mqf8.c(buckets.Keys);
            while (iter.HasNext()) {
                int i = gqw7.b((int?) iter.Next());
                var key = new int?(i);

                lqaY bucket = (lqaY) buckets[key];
                double sumDist = 0;
                // Averages the XhpR values over all count*(count-1)/2 pairs. Three nodes give
                // three pairs, so the sum is divided by 3, and a ring of one node gets 0.
                int count = bucket.a();
                for (int k = 0; k < count; k++) {
                    rAp6 node = (rAp6) bucket.b(k);
                    for (int j = k + 1; j < count; j++) {
                        rAp6 node2 = (rAp6) bucket.b(j);
                        sumDist += Sqcn.JjK9(node).XhpR(Sqcn.JjK9(node2));
                    }
                }

                if (count > 1) {
                    sumRadii[i] = sumDist/(count*(count - 1)/2);
                } else {
                    sumRadii[i] = 0d;
                }
            }

            return sumRadii;
        }

        /// <summary>
        /// Orders ring members by ascending owner id from the map. Equal ids compare as 0.
        /// </summary>
        private sealed class OwnerIdComparer : IComparer<object> {
            private readonly NqCc ownerIds;

            public OwnerIdComparer(NqCc ids) {
                ownerIds = ids;
            }

            public int Compare(object x, object y) {
                rAp6 first = (rAp6) x;
                rAp6 second = (rAp6) y;
                if (ownerIds.GetInt(first) < ownerIds.GetInt(second)) {
                    return -1;
                }
                if (ownerIds.GetInt(first) != ownerIds.GetInt(second)) {
                    return 1;
                }
                return 0;
            }
        }
    }

}
