/*
 * Arranges a graph's nodes on concentric circles around a fixed center point. Yji9 drives one run:
 * it measures each node into inner and outer diameter maps and splits the nodes into ordered
 * groups. Groups come from existing coordinates, a comparator, a partition map, or the node sets
 * AhRC.XhRr returns. It then packs the groups outward from a center layer, pulls nodes inward
 * while the outermost circle is under half used, turns each layer's order into angles, and rotates
 * layers so groups or sketch angles line up. The nested qhqb layer tracks its radius and the free
 * arc left on its circumference, and all arc arithmetic goes through the static chord helpers a
 * and b. The per-node maps and groupMap are created during Yji9 and released at its end.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
    public class RhVW : bAT6
    {
        private LqyC graph;
        /// <summary>
        /// Largest b(node) over all nodes. Half of it is the center layer's radius, and it sets the
        /// radial step whenever a new layer is opened.
        /// </summary>
        private double maxNodeDiameter;
        /// <summary>
        /// Node to NodeGroup map, filled while groups are built. AlignLayers, NY03, EndsWithGroup
        /// and SortGroups compare groups through it by reference.
        /// </summary>
        private NqCc groupMap;
        /// <summary>
        /// Per-node diameter used on any layer whose sY0O is false; see qhqb.GetDiameter.
        /// </summary>
        private NqCc innerLayerDiameters;
        /// <summary>
        /// Per-node diameter used on a layer whose sY0O is true, which is the outermost layer once
        /// DistributeGroups or CompactLayers flags it.
        /// </summary>
        private NqCc outerLayerDiameters;
        private bool hasPartitionMap;
        /// <summary>
        /// Stored in the form ih1s.kh1w produces. TY0u adds radian offsets to it and feeds it to
        /// Math.Cos and Math.Sin directly.
        /// </summary>
        private double startAngle;
        private bool fromSketch;
        /// <summary>
        /// When set, CompactLayers starts its search at layer 1, so no nodes are moved into layer
        /// 0.
        /// </summary>
        private bool skipCenterLayer;
        /// <summary>
        /// True only when groups came from CreateComponentGroups; Yji9 then skips AlignLayers.
        /// </summary>
        private bool groupedByComponents;
        private double minimumNodeDistance = 0;
        private double minimumLayerDistance = 0;
        private IComparer<object> comparator;
        /// <summary>
        /// Radius of the last layer after a run, or 0 after LayoutSingleNode.
        /// </summary>
        private double outerRadius;
        private bool considerNodeLabels;
        private bool placeNodeLabels;
        /// <summary>
        /// Layer 0 is a CenterLayer after a normal run but a plain qhqb after LayoutSingleNode.
        /// </summary>
        private Lqf3 layers;
        /// <summary>
        /// All layers are placed around this point, except the lone node of LayoutSingleNode, which
        /// goes to (0, 0).
        /// </summary>
        private readonly fhpl center;
        /// <summary>
        /// Passed to every wqxa label optimizer; it reports the larger of the two node extents rjam
        /// and Cjap.
        /// </summary>
        private readonly IDataProvider nodeSizeProvider;
        /// <summary>
        /// When true and a node has no Wlql configuration, its base size is the larger box side
        /// instead of the box diagonal.
        /// </summary>
        private bool preferBoxSize = true;
        private sbyte labelingPolicy = (sbyte)NodeLabelingPolicy.Vertex;
        private double nodeLabelSpacing = 4.0;

        public RhVW() : base()
        {
            layers = new Lqf3();
            center = fhpl.qhp1;
            RjiQ(false);
            nodeSizeProvider = new NodeSizeProvider(this);
        }

        public virtual double IjXx()
        {
            return nodeLabelSpacing;
        }

        public virtual void njXg(double value)
        {
            // Zero is accepted; only negative spacing throws, and the stored value is then left
            // unchanged.
            if (value >= 0)
            {
                nodeLabelSpacing = value;
            }
            else
            {
                throw new System.ArgumentException("Node label spacing may not be negative");
            }
        }

        public virtual bool CjMj()
        {
            return considerNodeLabels;
        }

        public virtual void HjMY(bool value)
        {
            considerNodeLabels = value;
        }

        public virtual bool cjXk()
        {
            return placeNodeLabels;
        }

        public virtual void djXc(bool value)
        {
            placeNodeLabels = value;
        }

        public virtual NodeLabelingPolicy EjXM()
        {
            return (NodeLabelingPolicy)labelingPolicy;
        }

        public virtual void bjXN(NodeLabelingPolicy value)
        {
            sbyte policy = (sbyte)value;
            // Only values whose sbyte form lies between Size and Distance, inclusive, are stored.
            // Anything else throws and leaves the current policy in place.
            if (policy >= (sbyte)NodeLabelingPolicy.Size && policy <= (sbyte)NodeLabelingPolicy.Distance)
            {
                labelingPolicy = policy;
            }
            else
            {
                throw new System.ArgumentException("Invalid node labeling policy: " + policy);
            }
        }

        public virtual bool VjKC()
        {
            return fromSketch;
        }

        public virtual void ojKr(bool value)
        {
            fromSketch = value;
        }

        public virtual double ojcJ()
        {
            return minimumNodeDistance;
        }

        public virtual void bjcK(double value)
        {
            if (value < 0)
            {
                throw new System.ArgumentException("Negative minimum node distance: " + value);
            }
            this.minimumNodeDistance = value;
        }

        internal virtual IComparer<object> tjQG()
        {
            return comparator;
        }

        internal virtual void VjQP(IComparer<object> value)
        {
            comparator = value;
        }

        internal virtual bool RY0H()
        {
            return skipCenterLayer;
        }

        internal virtual void SY0A(bool value)
        {
            skipCenterLayer = value;
        }

        internal virtual void kY0V(bool value)
        {
            preferBoxSize = value;
        }

        internal virtual bool NY0q()
        {
            return preferBoxSize;
        }

        internal virtual void UY0l(double value)
        {
            // The setter and aY0h convert through a matching ih1s pair, so the field never holds
            // the value passed in as is.
            startAngle = ih1s.kh1w(value);
        }

        internal virtual double aY0h()
        {
            return ih1s.dh1Z(startAngle);
        }

        internal virtual fhpl fY0R()
        {
            return center;
        }

        internal virtual void tY0G(double value)
        {
            if (value < 0)
            {
                throw new System.ArgumentException("Negative minimum layer distance: " + value);
            }
            this.minimumLayerDistance = value;
        }

        /// <summary>
        /// Returns one entry per layer, innermost first, each entry being that layer's node
        /// collection Bhq7.
        /// </summary>
        internal virtual lqaY XY0P()
        {
            lqaY list = new lqaY();
            for (int i = 0; i < layers.Count; i++)
            {
                qhqb layer = (qhqb)layers[i];
                list.a((object)layer.Bhq7);
            }
            return list;
        }

        internal virtual double pY0j()
        {
            return outerRadius;
        }

        /// <summary>
        /// Runs one layout. Diameters come first, grouping next, then distribution, compaction,
        /// angle placement and rotation, and label placement last. Each later step reads what the
        /// earlier ones computed.
        /// </summary>
        public override void Yji9(LqyC g)
        {
            // If g.fAm4() returns true the call ends at once and layers keeps the result of the
            // previous run.
            if (g.fAm4())
            {
                return;
            }
            graph = g;
            // Layers are rebuilt on every run so that XY0P and pY0j describe only the latest
            // layout.
            layers = new Lqf3();
            // A one-node graph needs no grouping or packing, and it returns before the per-node
            // maps are created or released.
            if (g.qAm8() == 1)
            {
                LayoutSingleNode();
                return;
            }

            groupMap = g.IjbT();
            // With the Distance policy, labels are placed before sizing. ComputeNodeDiameter can
            // then measure the placed label boxes around each node and reserve room for them.
            if (placeNodeLabels && labelingPolicy == (sbyte)NodeLabelingPolicy.Distance)
            {
                new Rqxf(g, nodeLabelSpacing).e();
            }
            // Diameters must exist before grouping, because maxNodeDiameter, NodeGroup weights and
            // SortGroups all read b(node).
            ComputeNodeDiameters();
            ComputeMaxNodeDiameter();

            IDataProvider partitionMap = g.ijb7(ElHJ.QlHL);
            hasPartitionMap = partitionMap != null;
            groupedByComponents = false;

            SketchData sketch = null;
            NodeGroup[] nodeGroups;
            // Exactly one grouping source is used, in this priority: sketch coordinates, then a
            // comparator, then a partition map, then the node sets from AhRC.XhRr.
            if (VjKC())
            {
                sketch = ComputeSketchData();
                nodeGroups = new NodeGroup[] { sketch.Group };
            }
            else if (comparator != null)
            {
                nodeGroups = CreateSingleGroup();
            }
            else if (hasPartitionMap)
            {
                nodeGroups = CreatePartitionGroups(partitionMap);
            }
            else
            {
                groupedByComponents = true;
                nodeGroups = CreateComponentGroups();
            }
            // DistributeGroups measures free arcs with inner diameters and flags the last layer as
            // outer only at its end. UpdateLayers then recomputes every layer's free arc, so the
            // outermost one is measured with outer diameters before compaction.
            DistributeGroups(nodeGroups, layers);
            UpdateLayers(layers);
            CompactLayers(layers);
            if (VjKC())
            {
                // Compaction may move nodes between layers, so in sketch mode every layer is
                // sorted again by sketch angle before angles are assigned.
                SortLayersByAngle(layers, sketch);
            }
            PlaceLayers(layers);
            if (VjKC())
            {
                AlignLayersToSketch(layers, sketch);
            }
            else if (!groupedByComponents)
            {
                // Rotation by group boundaries runs for comparator and partition groups only;
                // component groups and sketch layouts keep the angles from TY0u or
                // AlignLayersToSketch.
                AlignLayers(layers);
            }

            outerRadius = ((qhqb)layers[layers.Count - 1]).EhqM;
            // Every policy except Distance places labels after the final positions are known,
            // since Distance labels were already placed before sizing.
            if (placeNodeLabels && labelingPolicy != (sbyte)NodeLabelingPolicy.Distance)
            {
                pY0Y();
            }

            // cleanup
            VlAI.blAz(g, true);
            // Releases the three per-node maps created with IjbT during this run.
            g.Djb6(groupMap);
            g.Djb6(outerLayerDiameters);
            g.Djb6(innerLayerDiameters);
        }

        /// <summary>
        /// Puts the single node at (0, 0) and places its labels with Rqxf.c when label placement is
        /// on and it has any, whatever the policy. The node becomes the only member of a radius-0
        /// layer so XY0P and pY0j still work.
        /// </summary>
        private void LayoutSingleNode()
        {
            rAp6 node = graph.aApH;
            graph.djKu(node, 0, 0);
            gAYd[] labels = graph.bjL5(node);

            if (placeNodeLabels && labels != null && labels.Length != 0)
            {
                new Rqxf(graph, nodeLabelSpacing).c(node);
            }

            qhqb layer = new qhqb(this, 0, 0);
            layer.Bhq7.Add(node);
            layers.Add(layer);
            outerRadius = 0;
        }

        private void UpdateLayers(Lqf3 result)
        {
            // Recomputes each layer's free arc OhqN from its current radius, members and outer
            // flag.
            for (int i = 0; i < result.Count; i++)
            {
                ((qhqb)result[i]).a();
            }
        }

        /// <summary>
        /// Vertex and Distance use the Rqxf optimizer. Every other policy uses wqxa with its last
        /// flag false, the same setting ComputeNodeDiameter uses for inner extents.
        /// </summary>
        private Vqxt CreateLabelOptimizer()
        {
            if (labelingPolicy == (sbyte)NodeLabelingPolicy.Distance || labelingPolicy == (sbyte)NodeLabelingPolicy.Vertex)
            {
                return new Rqxf(graph, nodeLabelSpacing);
            }
            return new wqxa(graph, nodeLabelSpacing, center, nodeSizeProvider, false);
        }

        /// <summary>
        /// The outermost layer is labeled by a wqxa built with its last flag true, matching the
        /// outer diameters reserved for it. All other layers, the center one included, use the
        /// optimizer from CreateLabelOptimizer.
        /// </summary>
        internal virtual void pY0Y()
        {
            wqxa outerOptimizer = new wqxa(graph, nodeLabelSpacing, center, nodeSizeProvider, true);
            qhqb outerLayer = (qhqb)layers[layers.Count - 1];
            outerOptimizer.a(outerLayer.Bhq7);

            Vqxt innerOptimizer = CreateLabelOptimizer();
            for (int i = 0; i < layers.Count - 1; i++)
            {
                qhqb layer = (qhqb)layers[i];
                innerOptimizer.a(layer.Bhq7);
            }
        }

        /// <summary>
        /// Starts at double.MinValue so the first node always replaces it. Yji9 reaches this only
        /// after ComputeNodeDiameters and with more than one node.
        /// </summary>
        private void ComputeMaxNodeDiameter()
        {
            maxNodeDiameter = double.MinValue;
            gqJh nodes = graph.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                maxNodeDiameter = Math.Max(maxNodeDiameter, b(node));
                nodes.fj57();
            }
        }

        /// <summary>
        /// Layer 0 is skipped only when it holds a single node, because that node sits on the
        /// center point and has no angle to correct.
        /// </summary>
        private void AlignLayersToSketch(Lqf3 result, SketchData sketch)
        {
            for (int i = 0; i < result.Count; i++)
            {
                qhqb layer = (qhqb)result[i];
                if (i > 0 || layer.Bhq7.Count > 1)
                {
                    AlignLayerToAngles(layer, sketch.Angles);
                }
            }
        }

        /// <summary>
        /// Rotates a layer by the mean of (sketch angle minus current angle) over its nodes.
        /// Example: nodes at 1.0 and 2.0 with sketch angles 1.2 and 2.4 give alpha 0.3; RotateLayer
        /// receives −0.3 and subtracts it, moving both nodes 0.3 radians forward.
        /// </summary>
        private void AlignLayerToAngles(qhqb layer, double[] angles)
        {
            double alpha = 0.0d;
            gqJh nodes = layer.Bhq7.iqsw();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                fhpl pointInCircle = graph.JjK9(node);
                double targetAngle = angles[node.mApJ()];
                double initialAngle = NormalizeAngle(Math.Atan2(pointInCircle.LhpO - center.LhpO, pointInCircle.rhp3 - center.rhp3));
                alpha += targetAngle - initialAngle;
                nodes.fj57();
            }
            alpha /= layer.Bhq7.Count;
            RotateLayer(layer, -alpha);
        }

        /// <summary>
        /// Returns every node ordered by ajKU when horizontal and by EjKF otherwise. EstimateCenter
        /// takes nodes from both ends of the result.
        /// </summary>
        private Cqsf CreateSortedNodes(bool horizontal)
        {
            rAp6[] nodeArray = graph.DAmL();
            Mqfm.a((Array)nodeArray, new CoordinateComparer(this, horizontal));
            return new Cqsf(nodeArray);
        }

        /// <summary>
        /// Finds which of the four points has the largest x, smallest x, largest y and smallest y.
        /// It returns true only if four different points fill those four roles. Ties keep the
        /// earlier point because the comparisons are strict.
        /// </summary>
        private static bool AreDistinctExtremes(fhpl p1, fhpl p2, fhpl p3, fhpl p4)
        {
            fhpl[] pointArray = new fhpl[] { p1, p2, p3, p4 };
            double maxX = p1.rhp3;
            double maxY = p1.LhpO;
            double minX = p1.rhp3;
            double minY = p1.LhpO;
            fhpl maxXPoint = pointArray[0];
            fhpl maxYPoint = pointArray[0];
            fhpl minXPoint = pointArray[0];
            fhpl minYPoint = pointArray[0];
            for (int i = 1; i < pointArray.Length; i++)
            {
                fhpl tempPoint = pointArray[i];
                double x = tempPoint.rhp3;
                double y = tempPoint.LhpO;
                if (x > maxX)
                {
                    maxX = x;
                    maxXPoint = tempPoint;
                }
                else if (x < minX)
                {
                    minX = x;
                    minXPoint = tempPoint;
                }
                if (y > maxY)
                {
                    maxY = y;
                    maxYPoint = tempPoint;
                }
                else if (y < minY)
                {
                    minY = y;
                    minYPoint = tempPoint;
                }
            }
            fhpl[] extremePoints = new fhpl[] { maxXPoint, minXPoint, maxYPoint, minYPoint };
            for (int i = 0; i < extremePoints.Length - 1; i++)
            {
                for (int j = i + 1; j < extremePoints.Length; j++)
                {
                    if (extremePoints[i].Equals(extremePoints[j]))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Intersects the perpendicular bisector of p1-p2 with that of p2-p3. Each line is a
        /// midpoint (m, n) plus t times the segment direction turned a quarter (a, b). Example:
        /// (0,1), (1,0), (0,−1) give denom 2 and t2 −0.5, so the center is (0.5−0.5, −0.5+0.5) =
        /// (0, 0).
        /// </summary>
        private static fhpl Circumcenter(fhpl p1, fhpl p2, fhpl p3)
        {
            double m1 = (p1.rhp3 + p2.rhp3) / 2.0d;
            double n1 = (p1.LhpO + p2.LhpO) / 2.0d;
            double a1 = p1.LhpO - p2.LhpO;
            double b1 = p2.rhp3 - p1.rhp3;
            double m2 = (p2.rhp3 + p3.rhp3) / 2.0d;
            double n2 = (p2.LhpO + p3.LhpO) / 2.0d;
            double a2 = p2.LhpO - p3.LhpO;
            double b2 = p3.rhp3 - p2.rhp3;
            double c1 = m1 - m2;
            double c2 = n1 - n2;
            // Parallel bisectors, meaning collinear points, give denom zero; null makes the caller
            // use the centroid instead.
            double denom = a2 * b1 - b2 * a1;
            if (denom == 0.0d)
            {
                return null;
            }
            double t2 = (c1 * b1 - c2 * a1) / denom;
            double newX = m2 + t2 * a2;
            double newY = n2 + t2 * b2;
            return new fhpl(newX, newY);
        }

        /// <summary>
        /// Accepts the circle through p1, p2 and p3, or through their centroid if collinear, only
        /// when the fourth point lies within 1e-4 of the same XhpR distance from the center as p1.
        /// Otherwise it returns null.
        /// </summary>
        private static fhpl FindCommonCenter(fhpl p1, fhpl p2, fhpl p3, fhpl centerSuggestion)
        {
            fhpl metricCenter = Circumcenter(p1, p2, p3);
            if (metricCenter == null)
            {
                metricCenter = new fhpl((p1.rhp3 + p2.rhp3 + p3.rhp3) / 3, (p1.LhpO + p2.LhpO + p3.LhpO) / 3);
            }
            double r1 = metricCenter.XhpR(p1);
            double r2 = metricCenter.XhpR(centerSuggestion);
            if (Math.Abs(r1 - r2) < 1E-4)
            {
                return metricCenter;
            }
            return null;
        }

        /// <summary>
        /// Tries to recover the circle a sketch was drawn on. Each pass takes the extreme nodes
        /// from both ends of the x-sorted and y-sorted lists through WqO9 and NqOT. The first four
        /// that pass AreDistinctExtremes and share a circle give the center; otherwise the node
        /// average is used.
        /// </summary>
        private fhpl EstimateCenter()
        {
            Cqsf horizontalSorted = CreateSortedNodes(true);
            Cqsf verticalSorted = CreateSortedNodes(false);
            while (horizontalSorted.Count >= 2 && verticalSorted.Count >= 2)
            {
                rAp6 leftNode = (rAp6)horizontalSorted.WqO9();
                rAp6 rightNode = (rAp6)horizontalSorted.NqOT();
                rAp6 topNode = (rAp6)verticalSorted.WqO9();
                rAp6 bottomNode = (rAp6)verticalSorted.NqOT();
                fhpl leftPos = graph.JjK9(leftNode);
                fhpl rightPos = graph.JjK9(rightNode);
                fhpl bottomPos = graph.JjK9(bottomNode);
                fhpl topPos = graph.JjK9(topNode);
                if (AreDistinctExtremes(topPos, rightPos, bottomPos, leftPos))
                {
                    fhpl cc = FindCommonCenter(topPos, rightPos, bottomPos, leftPos);
                    if (cc != null)
                    {
                        return cc;
                    }
                }
            }

            return ComputeBarycenter();
        }

        /// <summary>
        /// Averages all node coordinates, dividing by qAm8(), and rounds each component through
        /// Round on a 1/10000 scale.
        /// </summary>
        private fhpl ComputeBarycenter()
        {
            double posSum = 0;
            double posSumTwo = 0;
            gqJh allNodes = graph.Vjbm();
            while (allNodes.vj5N())
            {
                rAp6 node = allNodes.qjnJ;
                fhpl point = graph.JjK9(node);
                posSum += point.rhp3;
                posSumTwo += point.LhpO;
                allNodes.fj57();
            }
            int nodeCount = graph.qAm8();
            return new fhpl(Round(posSum / nodeCount, 10000.0d), Round(posSumTwo / nodeCount, 10000.0d));
        }

        private void SortLayersByAngle(Lqf3 result, SketchData sketch)
        {
            for (int i = 0; i < result.Count; i++)
            {
                qhqb layer = (qhqb)result[i];
                SortLayerByAngle(layer, sketch.Angles, sketch.Radii);
            }
        }

        /// <summary>
        /// Orders nodes by sketch angle; equal angles fall back to the distance from the sketch
        /// center.
        /// </summary>
        private void SortLayerByAngle(qhqb layer, double[] angles, double[] distances)
        {
            layer.Bhq7.iqOg(new AngleComparer(angles, distances));
        }

        /// <summary>
        /// Rebuilds an order from the current drawing. It takes each node's distance and angle from
        /// the estimated center, buckets nodes into rings of width minimumLayerDistance plus
        /// maxNodeDiameter, and sorts each ring by angle. All rings are concatenated into one
        /// NodeGroup, innermost first.
        /// </summary>
        private SketchData ComputeSketchData()
        {
            fhpl sketchCenter = EstimateCenter();
            // Both arrays are indexed by node.mApJ() and sized by graph.yAmf(); AngleComparer,
            // RadiusComparer and AlignLayerToAngles read them by the same index.
            double[] radii = new double[graph.yAmf()];
            double[] angles = new double[graph.yAmf()];

            gqJh allNodes = graph.Vjbm();
            while (allNodes.vj5N())
            {
                rAp6 node = allNodes.qjnJ;
                fhpl point = graph.JjK9(node);
                radii[node.mApJ()] = point.XhpR(sketchCenter);
                double dx = point.rhp3 - sketchCenter.rhp3;
                double dy = point.LhpO - sketchCenter.LhpO;
                angles[node.mApJ()] = NormalizeAngle(Math.Atan2(dy, dx));
                allNodes.fj57();
            }

            Cqsf radiusSortedNodes = new Cqsf(graph.Vjbm());
            radiusSortedNodes.iqOg(new RadiusComparer(radii));

            lqaY sketchLayers = new lqaY();
            sketchLayers.a(new qhqb(this, 0.0d, 0));
            while (!radiusSortedNodes.kqOp())
            {
                rAp6 nextNode = radiusSortedNodes.GqsS();
                qhqb currentLayer = (qhqb)sketchLayers.b(sketchLayers.a() - 1);
                // A node stays on the current ring if within half a ring step of its radius;
                // otherwise rings are added outward until it fits. Example: minimumLayerDistance
                // 10 and maxNodeDiameter 30 give rings at 0, 40, 80 and threshold 20, so a node at
                // radius 95 lands on the ring at 80.
                while (Math.Abs(radii[nextNode.mApJ()] - currentLayer.EhqM) > (minimumLayerDistance + maxNodeDiameter) / 2)
                {
                    sketchLayers.a(new qhqb(this, currentLayer.EhqM + minimumLayerDistance + maxNodeDiameter, sketchLayers.a()));
                    currentLayer = (qhqb)sketchLayers.b(sketchLayers.a() - 1);
                }
                currentLayer.Bhq7.Add(nextNode);
            }

            for (int i = 0; i < sketchLayers.a(); i++)
            {
                SortLayerByAngle((qhqb)sketchLayers.b(i), angles, radii);
            }

            // These rings only fix the order inside the single group; DistributeGroups later
            // builds the real layers from that order.
            NodeGroup nodeGroup = new NodeGroup(this, 0);
            for (int j = 0; j < sketchLayers.a(); j++)
            {
                gqJh layerNodes = ((qhqb)sketchLayers.b(j)).Bhq7.iqsw();
                while (layerNodes.vj5N())
                {
                    rAp6 node = layerNodes.qjnJ;
                    nodeGroup.Add(node);
                    groupMap.Set(node, nodeGroup);
                    layerNodes.fj57();
                }
            }

            return new SketchData(this, sketchCenter, radii, angles, nodeGroup);
        }

        /// <summary>
        /// Makes one group per distinct partitionMap value, numbered in the order the values are
        /// first met while walking the nodes. Each group's nodes are then ordered by SortGroups.
        /// </summary>
        private NodeGroup[] CreatePartitionGroups(IDataProvider partitionMap)
        {
            Bqwq partitionedNodesMap = new Bqwq();
            Lqf3 groupList = new Lqf3();
            int partitionCount = 0;
            gqJh nodeList = graph.Vjbm();

            while (nodeList.vj5N())
            {
                rAp6 node = nodeList.qjnJ;
                object partitionGroup = partitionMap.Get(node);
                NodeGroup group;
                if (partitionedNodesMap.ContainsKey(partitionGroup))
                {
                    group = (NodeGroup)partitionedNodesMap[partitionGroup];
                    group.Add(node);
                }
                else
                {
                    // The first node of a new partition value starts the group, and its weight is
                    // counted in that constructor.
                    group = new NodeGroup(this, node, partitionCount);
                    groupList.Add(group);
                    ++partitionCount;
                    partitionedNodesMap[partitionGroup] = group;
                }
                groupMap.Set(node, group);
                nodeList.fj57();
            }

            NodeGroup[] groups = new NodeGroup[groupList.Count];
            for (int i = 0; i < groupList.Count; i++)
            {
                groups[i] = (NodeGroup)groupList[i];
            }
            SortGroups(groups, groupMap);
            return groups;
        }

        /// <summary>
        /// Orders nodes inside each group. A traversal following only edges whose ends share a
        /// group gives every node a component number and a step value: +1 when an edge is followed
        /// from its Source, −1 against it. Groups are then sorted by component weight, component
        /// number, then step value.
        /// </summary>
        private void SortGroups(NodeGroup[] nodeGroups, NqCc nodeMap)
        {
            int[] preorder = new int[graph.qAm8()];
            int[] componentIndex = new int[graph.qAm8()];
            Mqfm.b(componentIndex, -1);
            int totalGroupCount = -1;
            gqJh nodeList = graph.Vjbm();
            while (nodeList.vj5N())
            {
                rAp6 v = nodeList.qjnJ;
                if (componentIndex[v.mApJ()] == -1)
                {
                    ++totalGroupCount;
                    componentIndex[v.mApJ()] = totalGroupCount;
                    preorder[v.mApJ()] = 0;
                    Cqsf queue = new Cqsf();
                    queue.zqOU(v);
                    while (!queue.kqOp())
                    {
                        rAp6 current = queue.GqsS();
                        fqJR currentAdj = current.QApv();
                        while (currentAdj.vj5N())
                        {
                            zaldaNia.Algorithms.Edge adjEdge = currentAdj.SjnK;
                            rAp6 adj = adjEdge.jAye(current);
                            if (componentIndex[adj.mApJ()] == -1 && nodeMap.Get(adj) == nodeMap.Get(current))
                            {
                                componentIndex[adj.mApJ()] = totalGroupCount;
                                // Example: starting at a with edges a→b and c→b, b gets 1 through
                                // a→b, and c gets 0 because the edge c→b is walked backward from
                                // b.
                                preorder[adj.mApJ()] = preorder[current.mApJ()] + ((adjEdge.Source == current) ? 1 : -1);
                                queue.zqOU(adj);
                            }
                            currentAdj.fj57();
                        }
                    }
                }
                nodeList.fj57();
            }

            double[] componentWeights = new double[totalGroupCount + 1];
            gqJh allNodes = graph.Vjbm();
            while (allNodes.vj5N())
            {
                rAp6 node = allNodes.qjnJ;
                // Component weight is the sum of b(b(node)), π/3 times each node's diameter, the
                // same measure NodeGroup uses.
                componentWeights[componentIndex[node.mApJ()]] += b(b(node));
                allNodes.fj57();
            }

            for (int i = 0; i < nodeGroups.Length; i++)
            {
                nodeGroups[i].Nodes.iqOg(new GroupOrderComparer(componentIndex, preorder, componentWeights));
            }
        }

        /// <summary>
        /// While the outermost layer uses less than half its circumference, nodes are pushed
        /// inward. Each round grows all layers by the smallest factor that lets some layer take one
        /// more node from the next one, then shifts nodes inward from that layer on. Once the last
        /// layer is empty it is dropped and the new last layer is flagged outer.
        /// </summary>
        private void CompactLayers(Lqf3 layers)
        {
            if (layers.Count <= 1)
            {
                return;
            }

            qhqb lastLayer = (qhqb)layers[layers.Count - 1];
            int firstLayer = skipCenterLayer ? 1 : 0;
            // b() − OhqN is the arc already used. Example: a last layer of radius 100 has
            // circumference 628.3, so compaction continues while under 314.2 is used and at least
            // two layers from firstLayer on remain.
            while (lastLayer.b() - lastLayer.OhqN < 0.5 * lastLayer.b() && layers.Count > firstLayer + 1)
            {
                while (lastLayer.Bhq7.Count > 0)
                {
                    double minLayerScale = double.MaxValue;
                    int minIndex = -1;
                    for (int i = firstLayer; i < layers.Count - 1; i++)
                    {
                        qhqb layer1 = (qhqb)layers[i];
                        rAp6 node2 = ((qhqb)layers[i + 1]).Bhq7.CqsZ();
                        // e returns the radius layer i would need to also hold the first node of
                        // layer i+1. Dividing by the current radius gives a growth factor, clamped
                        // to at least 1 so a layer that already has room scores 1.
                        double scale = layer1.e(node2) / layer1.EhqM;
                        scale = Math.Max(scale, 1.0d);
                        if (minLayerScale > scale)
                        {
                            minLayerScale = scale;
                            minIndex = i;
                        }
                    }

                    // No candidate is found only if the loop ran zero times, that is, with no pair
                    // of layers from firstLayer on.
                    if (minIndex == -1)
                    {
                        throw new InvalidOperationException("Compact node placement not possible.");
                    }

                    // Every layer scales by the same factor, a hair above the minimum so rounding
                    // cannot leave the chosen layer just short. The a(double) call also refreshes
                    // each free arc.
                    for (int j = 0; j < layers.Count; j++)
                    {
                        ((qhqb)layers[j]).a(minLayerScale + 0.0001);
                    }

                    // When the center layer was the one that grew and still holds a single node,
                    // every outer layer is also pushed out by the center layer's radius.
                    if (minIndex == 0 && ((CenterLayer)layers[0]).Bhq7.Count == 1)
                    {
                        double layerDistance = ((CenterLayer)layers[0]).EhqM;
                        for (int j = 1; j < layers.Count; j++)
                        {
                            ((qhqb)layers[j]).b(layerDistance);
                        }
                    }

                    // Layers below minIndex are unchanged this round, so the shifting starts
                    // there; empty layers have nothing to give.
                    for (int j = minIndex; j < layers.Count - 1; j++)
                    {
                        qhqb layer1 = (qhqb)layers[j];
                        qhqb layer2 = (qhqb)layers[j + 1];
                        if (layer2.Bhq7.kqOp())
                        {
                            continue;
                        }
                        rAp6 candidate = layer2.Bhq7.CqsZ();
                        // Nodes move from the front of the next layer while they fit; c(candidate)
                        // is the arc the node would add at the end of layer1, and bY01 hands that
                        // arc back to layer2.
                        while (layer1.OhqN >= layer1.c(candidate))
                        {
                            layer1.d(layer2.bY01());
                            if (layer2.Bhq7.kqOp())
                            {
                                break;
                            }
                            candidate = layer2.Bhq7.CqsZ();
                        }
                    }
                }

                // The last layer is empty here because the inner loop ran until its node list was
                // exhausted.
                layers.rm(layers.Count - 1);
                lastLayer = (qhqb)layers[layers.Count - 1];
                lastLayer.Vhqk = true;
            }
        }

        /// <summary>
        /// A layer-0 with one node goes exactly on the center point; every other non-empty layer
        /// gets angles from TY0u.
        /// </summary>
        private void PlaceLayers(Lqf3 layers)
        {
            for (int i = 0; i < layers.Count; i++)
            {
                qhqb layer = (qhqb)layers[i];
                Cqsf nodesInLayer = layer.Bhq7;

                if (i == 0 && nodesInLayer.Count == 1)
                {
                    graph.djKu(nodesInLayer.CqsZ(), center.rhp3, center.LhpO);
                }
                else if (!nodesInLayer.kqOp())
                {
                    TY0u(layer);
                }
            }
        }

        /// <summary>
        /// Spreads a layer's nodes around its circle in list order. Each node takes its own arc
        /// plus half the gap to each neighbor, and the arc left over is shared equally, added after
        /// every node. Angles are arc lengths divided by the layer radius.
        /// </summary>
        internal virtual void TY0u(qhqb layer)
        {
            double layerRadius = layer.EhqM;
            Cqsf nodesOnLayer = layer.Bhq7;
            // Backs off by half the first node's angular width so the running angle is centered on
            // startAngle before the first step.
            double angle = startAngle - layer.f(nodesOnLayer.CqsZ()) / (layerRadius * 2.0D);
            gqJh prevNodes = nodesOnLayer.iqsw();
            gqJh currentNodes = nodesOnLayer.iqsw();
            gqJh nextNodes = nodesOnLayer.iqsw();
            prevNodes.RjnX();
            nextNodes.qjnW();

            double[] nodeWidths = new double[nodesOnLayer.Count];
            double[] leftWedgeWidths = new double[nodesOnLayer.Count];
            double[] rightWedgeWidths = new double[nodesOnLayer.Count];
            int i = 0;
            double totalWedgeWidth = 0;
            while (currentNodes.vj5N())
            {
                rAp6 prev = prevNodes.qjnJ;
                rAp6 current = currentNodes.qjnJ;
                rAp6 next = nextNodes.qjnJ;
                double leftWedgeWidth = a(prev, current, layer.EhqM) / 2;
                double containingWedgeWidth = layer.f(current);
                double rightWedgeWidth = a(current, next, layer.EhqM) / 2;
                leftWedgeWidths[i] = leftWedgeWidth;
                nodeWidths[i] = containingWedgeWidth;
                rightWedgeWidths[i] = rightWedgeWidth;
                totalWedgeWidth += leftWedgeWidth + containingWedgeWidth + rightWedgeWidth;
                ++i;
                // Previous node
                prevNodes.qjnW();
                // Current node
                currentNodes.fj57();
                // Following node
                nextNodes.qjnW();
            }
            // Leftover arc per node, in radians. Example: radius 100 gives 628.3 of circumference;
            // with 428.3 of wedges over 4 nodes each node is followed by (628.3 − 428.3) / 4 / 100
            // = 0.5 radians.
            double freeSpacePerAngle = ((6.283185307179586d * layerRadius) - totalWedgeWidth) / nodesOnLayer.Count / layerRadius;

            i = 0;
            gqJh placedNodes = nodesOnLayer.iqsw();
            while (placedNodes.vj5N())
            {
                angle += leftWedgeWidths[i] / layerRadius;
                angle += nodeWidths[i] / (2 * layerRadius);
                double x = Math.Cos(angle) * layerRadius;
                double y = Math.Sin(angle) * layerRadius;
                graph.djKu(placedNodes.qjnJ, center.rhp3 + x, center.LhpO + y);
                angle += nodeWidths[i] / (2 * layerRadius);
                angle += rightWedgeWidths[i] / layerRadius;
                angle += freeSpacePerAngle;
                ++i;
                placedNodes.fj57();
            }
        }

        /// <summary>
        /// Moves Math.Atan2 results from (−π, π] into [0, 2π); one addition is enough because Atan2
        /// never returns below −π. Example: −π/2 becomes 3π/2.
        /// </summary>
        private static double NormalizeAngle(double angle)
        {
            if (angle < 0)
            {
                angle += 6.283185307179586d;
            }
            return angle;
        }

        /// <summary>
        /// Finds the run of nodes at one end of a layer that share the end node's group. When
        /// atStart is false it starts at the CqsZ node and walks forward with fj57. Otherwise it
        /// starts at the mqsy node and walks with pj5k. The pair is returned in list order, run
        /// start first.
        /// </summary>
        internal virtual Cons NY03(qhqb layer, bool atStart)
        {
            rAp6 currentNode = !atStart ? layer.Bhq7.CqsZ() : layer.Bhq7.mqsy();
            NodeGroup currentNodeGroup = (NodeGroup)groupMap.Get(currentNode);
            rAp6 nextNode = currentNode;
            gqJh nodes = layer.Bhq7.iqsw();
            if (atStart)
            {
                nodes.RjnX();
            }
            while (nodes.vj5N())
            {
                rAp6 n = nodes.qjnJ;
                if (groupMap.Get(n) != currentNodeGroup)
                {
                    break;
                }
                nextNode = n;
                if (atStart)
                {
                    nodes.pj5k();
                }
                else
                {
                    nodes.fj57();
                }
            }
            return new Cons(!atStart ? currentNode : nextNode, !atStart ? nextNode : currentNode);
        }

        /// <summary>
        /// Returns the angle halfway between the two ends of that run. If the first end has the
        /// larger angle the run crosses angle 0, so π is added. Example: 6.11 and 0.17 average to
        /// 3.14, plus π gives about 6.28, which is angle 0.
        /// </summary>
        private double GetBoundaryAngle(qhqb layer, bool atStart)
        {
            Cons nodes = NY03(layer, atStart);
            fhpl node1Pos = graph.JjK9((rAp6)nodes.Car);
            fhpl node2Pos = graph.JjK9((rAp6)nodes.Cdr);
            double angle1 = NormalizeAngle(Math.Atan2(node1Pos.LhpO - center.LhpO, node1Pos.rhp3 - center.rhp3));
            double angle2 = NormalizeAngle(Math.Atan2(node2Pos.LhpO - center.LhpO, node2Pos.rhp3 - center.rhp3));
            if (angle1 > angle2)
            {
                return (angle1 + angle2) / 2.0d + 3.141592653589793d;
            }
            return (angle1 + angle2) / 2.0d;
        }

        /// <summary>
        /// Compares the group of the layer's mqsy node with nodeGroup; the caller passes the group
        /// that opened the next layer outward.
        /// </summary>
        private bool EndsWithGroup(qhqb layer, NodeGroup nodeGroup)
        {
            return ((NodeGroup)groupMap.Get(layer.Bhq7.mqsy())).Equals(nodeGroup);
        }

        /// <summary>
        /// Recomputes each node's current angle from the center, subtracts shift and puts the node
        /// back at that angle on the layer's own radius, so positions must already be set.
        /// </summary>
        private void RotateLayer(qhqb layer, double shift)
        {
            gqJh nodeEnum = layer.Bhq7.iqsw();
            while (nodeEnum.vj5N())
            {
                rAp6 n = nodeEnum.qjnJ;
                fhpl nodeInCircle = graph.JjK9(n);
                double relangle = NormalizeAngle(Math.Atan2(nodeInCircle.LhpO - center.LhpO, nodeInCircle.rhp3 - center.rhp3));
                relangle -= shift;
                double x = Math.Cos(relangle) * layer.EhqM;
                double y = Math.Sin(relangle) * layer.EhqM;
                graph.djKu(n, center.rhp3 + x, center.LhpO + y);
                nodeEnum.fj57();
            }
        }

        /// <summary>
        /// Walks from the outermost layer inward. When a layer ends with the group that starts the
        /// layer just outside it, the layer is rotated so the midpoint of its ending run lands on
        /// the midpoint of that group's starting run, making the group read as continuing across
        /// layers.
        /// </summary>
        private void AlignLayers(Lqf3 result)
        {
            double shift = 0;
            NodeGroup firstNodeGroup = null;
            for (int i = result.Count - 1; i >= 0; --i)
            {
                qhqb layer = (qhqb)result[i];
                if (i == 0 && layer.Bhq7.Count == 1)
                {
                    continue;
                }
                // The outermost layer is never rotated; it sets the first reference angle in
                // shift.
                if (i != result.Count - 1 && EndsWithGroup(layer, firstNodeGroup))
                {
                    double angleshift = GetBoundaryAngle(layer, true) - shift;
                    RotateLayer(layer, angleshift);
                }
                shift = GetBoundaryAngle(layer, false);
                firstNodeGroup = (NodeGroup)groupMap.Get(layer.Bhq7.CqsZ());
            }
        }

        /// <summary>
        /// Opens with a center layer of radius maxNodeDiameter/2. In each pass, the first group in
        /// queue order whose whole length fits the last layer's free arc is added. If none fits,
        /// the queue's first group is added anyway and AddGroup opens new layers as needed.
        /// </summary>
        private void DistributeGroups(NodeGroup[] nodeGroups, Lqf3 result)
        {
            vqZ3 queue = new vqZ3(new GroupSizeComparer());
            queue.ro(Mqfm.a((Array)nodeGroups));
            CenterLayer centerLayer = new CenterLayer(this, maxNodeDiameter / 2.0);
            result.Add(centerLayer);
            while (!queue.rr())
            {
                qhqb lastLayer = (qhqb)result[result.Count - 1];
                bool added = false;
                IIterator iterator = queue.ri();
                while (iterator.HasNext())
                {
                    NodeGroup group = (NodeGroup)iterator.Next();
                    // GetRequiredLength is measured on the last layer's current radius and
                    // compared with its free arc, so a fitting group is placed without opening a
                    // layer.
                    if (group.GetRequiredLength(lastLayer) < lastLayer.OhqN)
                    {
                        AddGroup(group, result);
                        added = true;
                        iterator.Remove();
                        break;
                    }
                }
                if (!added)
                {
                    NodeGroup group = (NodeGroup)queue.First();
                    queue.Remove(group);
                    AddGroup(group, result);
                }
            }
            ((qhqb)result[result.Count - 1]).Vhqk = true;
        }

        /// <summary>
        /// Appends the group's nodes one by one to the last layer. A non-empty center layer always
        /// forces a new layer only half a node diameter out, so AddGroup leaves at most one node on
        /// the center. Any other layer opens a new one a full diameter out when the node's arc c()
        /// exceeds the free arc.
        /// </summary>
        private void AddGroup(NodeGroup group, Lqf3 result)
        {
            qhqb layer = (qhqb)result[result.Count - 1];
            gqJh nodeEnum = group.Nodes.iqsw();
            while (nodeEnum.vj5N())
            {
                rAp6 nextNode = nodeEnum.qjnJ;
                double width = layer.c(nextNode);
                if (layer.qg() && !layer.Bhq7.kqOp())
                {
                    layer = new qhqb(this, layer.EhqM + minimumLayerDistance + maxNodeDiameter / 2.0D, layer.Fhqi + 1);
                    result.Add(layer);
                }
                else if (layer.OhqN < width)
                {
                    layer = new qhqb(this, layer.EhqM + minimumLayerDistance + maxNodeDiameter, layer.Fhqi + 1);
                    result.Add(layer);
                }
                layer.d(nextNode);
                nodeEnum.fj57();
            }
        }

        /// <summary>
        /// Puts every node into one group and orders it with the user comparator through Eqfc.a.
        /// </summary>
        private NodeGroup[] CreateSingleGroup()
        {
            NodeGroup allNodesInOneGroup = new NodeGroup(this, 0);
            gqJh nodes = graph.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 n = nodes.qjnJ;
                allNodesInOneGroup.Add(n);
                groupMap.Set(n, allNodesInOneGroup);
                nodes.fj57();
            }

            Eqfc.a((IList<object>)allNodesInOneGroup.Nodes, comparator);
            return new NodeGroup[] { allNodesInOneGroup };
        }

        /// <summary>
        /// Orders nodes by graph distance. The node with the largest YAp5() value, earliest on
        /// ties, seeds hhlL.xhlI over edges in both directions. The list node farthest from it
        /// becomes a second seed, and the list is sorted by distance from that second seed.
        /// </summary>
        private void SortByDistance(Cqsf list)
        {
            rAp6 bestRepresentative = null;
            int topmost = -1;
            gqJh nci = list.iqsw();
            while (nci.vj5N())
            {
                rAp6 nd = nci.qjnJ;
                int height = nd.YAp5();
                if (height > topmost)
                {
                    topmost = height;
                    bestRepresentative = nd;
                }
                nci.fj57();
            }

            NqCc dists = uhOT.chOk();
            hhlL.xhlI(graph, new Cqsf(bestRepresentative), NeighborDirection.Both, dists, 0);

            rAp6 farthestNode = null;
            int bestDistance = -1;
            gqJh distanceCursor = list.iqsw();
            while (distanceCursor.vj5N())
            {
                rAp6 nd = distanceCursor.qjnJ;
                int distance = dists.GetInt(nd);
                if (distance > bestDistance)
                {
                    bestDistance = distance;
                    farthestNode = nd;
                }
                distanceCursor.fj57();
            }

            NqCc distsToRep = uhOT.chOk();
            hhlL.xhlI(graph, new Cqsf(farthestNode), NeighborDirection.Both, distsToRep, 0);
            Eqfc.a((IList<object>)list, new DistanceComparer(distsToRep));
        }

        /// <summary>
        /// Each Cqsf returned by AhRC.XhRr becomes one group, numbered by its position in the
        /// array. Its node order comes from SortByDistance, and every member is registered in
        /// groupMap.
        /// </summary>
        private NodeGroup[] CreateComponentGroups()
        {
            Cqsf[] stronglyConnectedComponents = AhRC.XhRr(graph);
            NodeGroup[] nodeGroupList = new NodeGroup[stronglyConnectedComponents.Length];
            for (int i = 0; i < stronglyConnectedComponents.Length; ++i)
            {
                Cqsf nodesInComponent = stronglyConnectedComponents[i];
                NodeGroup nodeGroup = new NodeGroup(this, nodesInComponent, i);
                SortByDistance(nodeGroup.Nodes);
                nodeGroupList[i] = nodeGroup;
                gqJh nodes = nodesInComponent.iqsw();
                while (nodes.vj5N())
                {
                    rAp6 nextNode = nodes.qjnJ;
                    groupMap.Set(nextNode, nodeGroup);
                    nodes.fj57();
                }
            }
            return nodeGroupList;
        }

        /// <summary>
        /// Scales by tol, applies gqw7.d, then divides back; every call here uses tol 10000.
        /// </summary>
        private static double Round(double x, double tol)
        {
            return gqw7.d(x * tol) / tol;
        }

        private static Wlql GetConfiguration(rAp6 node, IDataProvider configurationMap)
        {
            return configurationMap != null ? (Wlql)configurationMap.Get(node) : null;
        }

        /// <summary>
        /// Fills innerLayerDiameters and outerLayerDiameters for every node. The two optimizers are
        /// built once and reused for each node.
        /// </summary>
        private void ComputeNodeDiameters()
        {
            innerLayerDiameters = graph.IjbT();
            outerLayerDiameters = graph.IjbT();
            wqxa rayOptimizer = new wqxa(graph, nodeLabelSpacing, new fhpl(0, 0), nodeSizeProvider, true);
            Rqxf vertexOptimizer = new Rqxf(graph, nodeLabelSpacing);
            IDataProvider configurationMap = graph.ijb7(Wlql.LlqP);
            gqJh nodeList = graph.Vjbm();
            while (nodeList.vj5N())
            {
                rAp6 node = nodeList.qjnJ;
                ComputeNodeDiameter(node, rayOptimizer, vertexOptimizer, configurationMap);
                nodeList.fj57();
            }
        }

        /// <summary>
        /// Finds the space a node needs on a circle. The base size is grown by any Wlql
        /// configuration bounds and then by labels, depending on the flags. Without label
        /// placement, or with Distance, both maps get the same value; otherwise outer and inner use
        /// different optimizer results.
        /// </summary>
        private void ComputeNodeDiameter(rAp6 node, wqxa rayOptimizer, Rqxf vertexOptimizer, IDataProvider configurationMap)
        {
            fhpl position = graph.JjK9(node);
            double width = graph.rjam(node);
            double height = graph.Cjap(node);
            double size;
            // Example: a 30 by 40 node gives 40 with preferBoxSize and no configuration, otherwise
            // the diagonal 50.
            if (preferBoxSize && GetConfiguration(node, configurationMap) == null)
            {
                size = Math.Max(width, height);
            }
            else
            {
                size = Round(Math.Sqrt(width * width + height * height), 10000.0);
            }

            double max = size;
            // Despite its name, radius is the base size plus minimumNodeDistance, a diameter with
            // spacing included; the map values never fall below it.
            double radius = max + minimumNodeDistance;
            if (GetConfiguration(node, configurationMap) != null)
            {
                max = Math.Max(max, GetEnclosingDiameter(position, Wlql.hlqG(graph, node)));
            }

            if (!considerNodeLabels && !placeNodeLabels)
            {
                innerLayerDiameters.SetDouble(node, Math.Max(max, radius));
                outerLayerDiameters.SetDouble(node, Math.Max(max, radius));
                return;
            }

            // Labels that are only considered, or were already placed by the Distance policy,
            // count through their actual boxes measured from the node's position.
            if (!placeNodeLabels || labelingPolicy == (sbyte)NodeLabelingPolicy.Distance)
            {
                gAYd[] labels = graph.Ej2R(node);
                for (int i = 0; i < labels.Length; i++)
                {
                    gAYd label = labels[i];
                    vAxE labelBounds = label.hjez.HjEM(label.CjeS.lj5o, graph.yj2l(node), label.djeQ).Oje4;
                    max = Math.Max(max, GetEnclosingDiameter(position, labelBounds));
                }
                innerLayerDiameters.SetDouble(node, Math.Max(max, radius));
                outerLayerDiameters.SetDouble(node, Math.Max(max, radius));
                return;
            }

            // The probe point sits one unit above the node's EjKF coordinate before the ray
            // optimizer reports outer distances with its flag on.
            fhpl point = new fhpl(graph.ajKU(node), graph.EjKF(node) - 1);
            rayOptimizer.a(point);
            rayOptimizer.a(true);
            nhmK outerDistances = rayOptimizer.d(node);
            double outerExtent = outerDistances != null ? outerDistances.Vj2V : 0;
            outerLayerDiameters.SetDouble(node, Math.Max(max, Math.Max(radius, outerExtent)));
            rayOptimizer.a(false);

            Vqxt orientationOptimizer;
            if (labelingPolicy == (sbyte)NodeLabelingPolicy.Vertex)
            {
                orientationOptimizer = vertexOptimizer;
            }
            else
            {
                orientationOptimizer = rayOptimizer;
            }
            nhmK innerDistances = orientationOptimizer.d(node);
            double innerExtent;
            if (innerDistances != null)
            {
                // The inner extent is the length of the (Aj2A, Vj2V) pair; the outer extent uses
                // only Vj2V.
                innerExtent = Math.Sqrt(innerDistances.Aj2A * innerDistances.Aj2A + innerDistances.Vj2V * innerDistances.Vj2V);
            }
            else
            {
                innerExtent = 0.0d;
            }
            innerLayerDiameters.SetDouble(node, Math.Max(max, Math.Max(radius, innerExtent)));
        }

        /// <summary>
        /// Doubles the farthest horizontal and vertical reach from center to the box edges, then
        /// takes the diagonal. Example: center (0,0) with edges at x 10 and 20 and y −5 and 5 gives
        /// 40 by 10, so about 41.231.
        /// </summary>
        private double GetEnclosingDiameter(fhpl center, vAxE bounds)
        {
            double width = Math.Max(Math.Abs(center.rhp3 - bounds.BAxN), Math.Abs(center.rhp3 - (bounds.BAxN + bounds.EhmX))) * 2;
            double height = Math.Max(Math.Abs(center.LhpO - bounds.cAx7), Math.Abs(center.LhpO - (bounds.cAx7 + bounds.rhmJ))) * 2;
            return Round(Math.Sqrt(width * width + height * height), 10000.0d);
        }

        /// <summary>
        /// The larger of a node's two diameters; used for maxNodeDiameter, group weights and the
        /// gaps in TY0u.
        /// </summary>
        internal double b(rAp6 node)
        {
            return Math.Max(innerLayerDiameters.GetDouble(node), outerLayerDiameters.GetDouble(node));
        }

        private double GetNodeRadius(rAp6 node)
        {
            return b(node) / 2d;
        }

        /// <summary>
        /// Multiplies by π/3; example: diameter 30 gives a weight of about 31.42.
        /// </summary>
        internal double b(double alpha)
        {
            // 60 degrees in radians
            return (Math.PI / 3) * alpha;
        }

        /// <summary>
        /// Arc of a layer circle of radius R (second argument) covered by a node circle of radius r
        /// (first argument) centered on it. The crossing points are (r/R)·sqrt(4R² − r²) apart.
        /// Example: r = R = 10 gives chord 17.32 and arc 10 · 2π/3 ≈ 20.94.
        /// </summary>
        internal static double b(double angle, double radius)
        {
            double y = (1 / radius) * Math.Sqrt(4 * Math.Pow(radius, 4) - Math.Pow(2 * radius * radius - angle * angle, 2));
            return a(radius, y);
        }

        /// <summary>
        /// Arc length between two points of a circle that are chord apart: central angle
        /// 2·asin(chord/2R), clamped so chords longer than the diameter give π, times the radius.
        /// Example: radius 10 and chord 10 give 10.47.
        /// </summary>
        internal static double a(double radius, double chord)
        {
            chord = Round(chord, 10000.0d);
            double x = Math.Asin(Math.Max(-1, Math.Min(1, chord / (2 * radius)))) * 2;
            return 2 * Math.PI * radius / (2 * Math.PI) * x;
        }

        /// <summary>
        /// Free arc between the covered arcs of two touching nodes: the arc between their centers,
        /// r1 + r2 apart, minus half of each covered arc. Example: radius 100 and node radii 10
        /// give 20.034 − 20.008 ≈ 0.026.
        /// </summary>
        internal double a(rAp6 node1, rAp6 node2, double layerRadius)
        {
            double r1 = GetNodeRadius(node1);
            double r2 = GetNodeRadius(node2);
            double chordLength = r1 + r2;
            return a(layerRadius, chordLength) - b(r1, layerRadius) / 2.0d - b(r2, layerRadius) / 2.0d;
        }

        /// <summary>
        /// Reports a node's larger extent for the wqxa label optimizers, using the same rjam and
        /// Cjap values ComputeNodeDiameter reads as width and height.
        /// </summary>
        private sealed class NodeSizeProvider : DataProviderBase
        {
            private readonly RhVW layout;

            public NodeSizeProvider(RhVW value)
            {
                layout = value;
            }

            public override double GetDouble(object key)
            {
                rAp6 node = (rAp6)key;
                return Math.Max(layout.graph.rjam(node), layout.graph.Cjap(node));
            }
        }

        private sealed class CoordinateComparer : IComparer<object>
        {
            private readonly bool horizontal;
            private readonly RhVW layout;

            public CoordinateComparer(RhVW instance, bool horizontal)
            {
                layout = instance;
                this.horizontal = horizontal;
            }

            public int Compare(object dn, object dn2)
            {
                double p = (horizontal ? layout.graph.ajKU((rAp6)dn) : layout.graph.EjKF((rAp6)dn));
                double o = (horizontal ? layout.graph.ajKU((rAp6)dn2) : layout.graph.EjKF((rAp6)dn2));
                return aA0I.uA6H(p, o);
            }
        }

        /// <summary>
        /// Orders by sketch angle and breaks ties by distance from the sketch center, both read by
        /// node.mApJ().
        /// </summary>
        private sealed class AngleComparer : IComparer<object>
        {
            private readonly double[] angles;
            private readonly double[] distances;

            public AngleComparer(double[] angles, double[] distances)
            {
                this.angles = angles;
                this.distances = distances;
            }

            public int Compare(object o1, object o2)
            {
                rAp6 n1 = (rAp6)o1;
                rAp6 n2 = (rAp6)o2;
                double angle1 = angles[n1.mApJ()];
                double angle2 = angles[n2.mApJ()];
                if (angle1 == angle2)
                {
                    return aA0I.uA6H(distances[n1.mApJ()], distances[n2.mApJ()]);
                }
                return aA0I.uA6H(angle1, angle2);
            }
        }

        private sealed class RadiusComparer : IComparer<object>
        {
            private readonly double[] innerRadii;

            public RadiusComparer(double[] innerRadii)
            {
                this.innerRadii = innerRadii;
            }

            public int Compare(object o1, object o2)
            {
                rAp6 n1 = (rAp6)o1;
                rAp6 n2 = (rAp6)o2;
                return aA0I.uA6H(innerRadii[n1.mApJ()], innerRadii[n2.mApJ()]);
            }
        }

        /// <summary>
        /// Sorts by component weight, then component number, then step value. Nodes of one
        /// component stay together and follow edge direction.
        /// </summary>
        private sealed class GroupOrderComparer : IComparer<object>
        {
            private readonly int[] componentIndex;
            private readonly int[] preorderIndexes;
            private readonly double[] componentWeights;

            public GroupOrderComparer(int[] componentIndex, int[] preorderIndexes, double[] componentWeights)
            {
                this.componentIndex = componentIndex;
                this.preorderIndexes = preorderIndexes;
                this.componentWeights = componentWeights;
            }

            public int Compare(object o1, object o2)
            {
                rAp6 n1 = (rAp6)o1;
                rAp6 n2 = (rAp6)o2;
                int c1 = componentIndex[n1.mApJ()];
                int c2 = componentIndex[n2.mApJ()];
                if (c1 != c2)
                {
                    int res = aA0I.uA6H(componentWeights[c1], componentWeights[c2]);
                    if (res != 0)
                    {
                        return res;
                    }
                    return aA0I.a(c1, c2);
                }
                return aA0I.a(preorderIndexes[n1.mApJ()], preorderIndexes[n2.mApJ()]);
            }
        }

        /// <summary>
        /// Orders groups by Weight and then by Index, so equal weights keep creation order.
        /// </summary>
        private sealed class GroupSizeComparer : IComparer<object>
        {
            public int Compare(object d1, object d2)
            {
                NodeGroup n1 = (NodeGroup)d1;
                NodeGroup n2 = (NodeGroup)d2;
                int result = aA0I.uA6H(n1.Weight, n2.Weight);
                if (result != 0)
                {
                    return result;
                }
                return n1.Index - n2.Index;
            }
        }

        /// <summary>
        /// Returns the plain difference of the two stored distances, so smaller distances come
        /// first.
        /// </summary>
        private sealed class DistanceComparer : IComparer<object>
        {
            private readonly NqCc distances;

            public DistanceComparer(NqCc dists)
            {
                distances = dists;
            }

            public int Compare(object dn, object dn2)
            {
                rAp6 n1 = (rAp6)dn;
                rAp6 n2 = (rAp6)dn2;
                return distances.GetInt(n1) - distances.GetInt(n2);
            }
        }

        /// <summary>
        /// A list of nodes kept together on the circles. Weight sums b(b(node)) over members; Index
        /// breaks ties in GroupSizeComparer.
        /// </summary>
        private class NodeGroup
        {
            internal Cqsf Nodes;
            internal double Weight;
            internal int Index;
            private readonly RhVW layout;

            public NodeGroup(RhVW instance, int groupindex)
            {
                layout = instance;
                Nodes = new Cqsf();
                Weight = 0.0D;
                this.Index = groupindex;
            }

            public NodeGroup(RhVW instance, Cqsf set, int groupindex)
            {
                layout = instance;
                Nodes = set;
                this.Index = groupindex;
                gqJh nc = set.iqsw();
                while (nc.vj5N())
                {
                    rAp6 n = nc.qjnJ;
                    Weight += layout.b(layout.b(n));
                    nc.fj57();
                }
            }

            public NodeGroup(RhVW instance, rAp6 n, int groupindex)
            {
                layout = instance;
                Nodes = new Cqsf(n);
                this.Index = groupindex;
                Weight += layout.b(layout.b(n));
            }

            public virtual void Add(rAp6 n)
            {
                if (Nodes != null)
                {
                    Nodes.Add(n);
                }
                else
                {
                    Nodes = new Cqsf(n);
                }
                Weight += layout.b(layout.b(n));
            }

            /// <summary>
            /// Arc the group would fill on this layer's radius: each node's own arc plus the gap to
            /// the node the second cursor, started one qjnW step ahead, is on. A single node needs
            /// just its own arc; an empty group needs nothing.
            /// </summary>
            internal virtual double GetRequiredLength(qhqb layer)
            {
                if (Nodes.Count == 0)
                {
                    return 0.0D;
                }
                if (Nodes.Count == 1)
                {
                    return layer.f(Nodes.CqsZ());
                }
                double circumference = 0.0D;
                gqJh nc1 = Nodes.iqsw();
                gqJh nc2 = Nodes.iqsw();
                nc2.qjnW();
                while (nc1.vj5N())
                {
                    rAp6 n1 = nc1.qjnJ;
                    rAp6 n2 = nc2.qjnJ;
                    circumference += layer.f(n1);
                    circumference += layout.a(n1, n2, layer.EhqM);
                    nc1.fj57();
                    nc2.qjnW();
                }
                return circumference;
            }
        }

        /// <summary>
        /// One circle of the layout. EhqM is its radius, OhqN the arc still free on its
        /// circumference, Bhq7 its nodes in placement order, Fhqi its index, and Vhqk the outer
        /// flag that switches it to outer diameters.
        /// </summary>
        internal class qhqb
        {
            internal int Fhqi;
            internal double EhqM;
            internal double OhqN;
            internal Cqsf Bhq7;
            internal bool Vhqk;
            private readonly RhVW layout;

            internal qhqb(RhVW instance, double radius, int groupindex)
            {
                layout = instance;
                this.EhqM = radius;
                this.Fhqi = groupindex;
                this.OhqN = b();
                this.Vhqk = false;
                Bhq7 = new Cqsf();
            }

            public virtual bool sY0O()
            {
                return Vhqk;
            }

            /// <summary>
            /// Free arc equals circumference minus the sum of center-to-center arcs around the
            /// ring. This matches the running updates in d and bY01, since each such arc is one gap
            /// plus two half node arcs.
            /// </summary>
            public virtual void a()
            {
                OhqN = b() - GetRequiredArc(EhqM, null);
            }

            public virtual void a(double scaling)
            {
                EhqM *= scaling;
                a();
            }

            public virtual void b(double addition)
            {
                EhqM += addition;
                a();
            }

            public virtual double a(rAp6 node, rAp6 node1, rAp6 node2)
            {
                return f(node1) + layout.a(node, node1, EhqM) / 2.0D + layout.a(node2, node1, EhqM) / 2.0D;
            }

            /// <summary>
            /// Extra arc that adding n after the mqsy node costs: n's own arc plus its gaps to both
            /// ends, minus the old closing gap between the ends, which n now replaces. With one
            /// member there is no closing gap, so nothing is subtracted.
            /// </summary>
            public virtual double c(rAp6 n)
            {
                double result = f(n);
                if (!Bhq7.kqOp())
                {
                    double first = layout.a(Bhq7.CqsZ(), n, EhqM);
                    double last = layout.a(Bhq7.mqsy(), n, EhqM);
                    result += first + last;
                }
                if (Bhq7.Count > 1)
                {
                    result -= layout.a(Bhq7.CqsZ(), Bhq7.mqsy(), EhqM);
                }
                return result;
            }

            /// <summary>
            /// The cost is taken before n is added so c sees the old ends. A negative free arc
            /// throws after n has already been appended.
            /// </summary>
            public virtual void d(rAp6 n)
            {
                OhqN -= c(n);
                Bhq7.Add(n);
                if (OhqN < 0.0D)
                {
                    throw new InvalidOperationException("Not enough space on circle");
                }
            }

            /// <summary>
            /// Removes the node GqsS returns and gives its cost back to the free arc; CompactLayers
            /// checks that node through CqsZ beforehand.
            /// </summary>
            public virtual rAp6 bY01()
            {
                rAp6 last = Bhq7.GqsS();
                OhqN += c(last);
                return last;
            }

            public virtual double b()
            {
                return EhqM * 2.0D * 3.141592653589793D;
            }

            /// <summary>
            /// Estimates the radius at which used arc plus c(n) would fill the circumference.
            /// Example: 500 used and 128.3 more make 628.3, so radius 100. If GetRequiredArc says
            /// that is still too small, b(n, excess) searches further out.
            /// </summary>
            public virtual double e(rAp6 n)
            {
                double excess = (c(n) - OhqN + b()) / 6.283185307179586D;
                double rad = 6.283185307179586D * excess;
                if (GetRequiredArc(excess, n) > rad)
                {
                    excess = b(n, excess);
                }
                return excess;
            }

            /// <summary>
            /// Bisects between mn, known too small, and the sum of all member radii plus n's
            /// radius. It halves until the gap is at most 1 and returns the upper end, so the
            /// answer never falls short. On a center layer the two bounds are swapped when the sum
            /// is not above mn.
            /// </summary>
            public virtual double b(rAp6 n, double mn)
            {
                double space = 1.0D;
                double totalWidth = 0.0D;
                gqJh nc1 = Bhq7.iqsw();
                while (nc1.vj5N())
                {
                    rAp6 w = nc1.qjnJ;
                    totalWidth += GetRadius(w);
                    nc1.fj57();
                }
                totalWidth += GetRadius(n);
                if (qg() && totalWidth <= mn)
                {
                    double swap = mn;
                    mn = totalWidth;
                    totalWidth = swap;
                }
                while (totalWidth - mn > space)
                {
                    double minNeededWidth = mn + (totalWidth - mn) / 2.0D;
                    double minNeeded = 6.283185307179586D * minNeededWidth;
                    if (GetRequiredArc(minNeededWidth, n) > minNeeded)
                    {
                        mn = minNeededWidth;
                    }
                    else
                    {
                        totalWidth = minNeededWidth;
                    }
                }
                return totalWidth;
            }

            /// <summary>
            /// Sum of center-to-center arcs around the ring at the given radius, with node, if
            /// given, inserted between the mqsy and CqsZ ends in place of the closing pair. An
            /// empty ring costs nothing or node's own arc; a single member costs its own arc or one
            /// arc to node.
            /// </summary>
            private double GetRequiredArc(double radius, rAp6 node)
            {
                if (Bhq7.kqOp())
                {
                    if (node == null)
                    {
                        return 0.0D;
                    }
                    return GetArc(node, radius);
                }
                if (Bhq7.Count == 1)
                {
                    if (node == null)
                    {
                        return GetArc(Bhq7.CqsZ(), radius);
                    }
                    return RhVW.a(radius, GetRadius(node) + GetRadius(Bhq7.CqsZ()));
                }
                double sum = 0.0D;
                gqJh nc1 = Bhq7.iqsw();
                gqJh nc2 = Bhq7.iqsw();
                nc2.fj57();
                while (nc2.vj5N())
                {
                    rAp6 n1 = nc1.qjnJ;
                    rAp6 n2 = nc2.qjnJ;
                    sum += RhVW.a(radius, GetRadius(n1) + GetRadius(n2));
                    nc1.fj57();
                    nc2.fj57();
                }
                if (node == null)
                {
                    sum += RhVW.a(radius, GetRadius(Bhq7.CqsZ()) + GetRadius(Bhq7.mqsy()));
                }
                else
                {
                    sum += RhVW.a(radius, GetRadius(node) + GetRadius(Bhq7.CqsZ()));
                    sum += RhVW.a(radius, GetRadius(node) + GetRadius(Bhq7.mqsy()));
                }
                return sum;
            }

            /// <summary>
            /// The layer's sY0O decides which diameter map applies, so flipping Vhqk changes every
            /// arc this layer computes.
            /// </summary>
            private double GetDiameter(rAp6 node)
            {
                if (!sY0O())
                {
                    return layout.innerLayerDiameters.GetDouble(node);
                }
                return layout.outerLayerDiameters.GetDouble(node);
            }

            private double GetRadius(rAp6 node)
            {
                return GetDiameter(node) / 2.0D;
            }

            internal double f(rAp6 node)
            {
                return GetArc(node, EhqM);
            }

            private double GetArc(rAp6 node, double width)
            {
                return RhVW.b(GetRadius(node), width);
            }

            public virtual bool qg()
            {
                return false;
            }
        }

        /// <summary>
        /// The innermost layer. AddGroup opens a new layer as soon as it holds a node, and
        /// CompactLayers may still move nodes into it.
        /// </summary>
        private class CenterLayer : qhqb
        {
            private readonly RhVW owner;

            public CenterLayer(RhVW instance, double radius) : base(instance, radius, 0)
            {
                owner = instance;
            }

            public override bool qg()
            {
                return true;
            }

            public override rAp6 bY01()
            {
                throw new NotSupportedException("This operation is not supported for the center circle");
            }

            /// <summary>
            /// A lone center node sits on the center point, so it keeps inner diameters even when
            /// the layer is flagged outer.
            /// </summary>
            public override bool sY0O()
            {
                return Bhq7.Count != 1 && Vhqk;
            }
        }

        /// <summary>
        /// Holds what ComputeSketchData found: the estimated center, per-node radii and angles
        /// indexed by mApJ(), and the single group in ring and angle order.
        /// </summary>
        private class SketchData
        {
            internal fhpl Center;
            internal double[] Radii, Angles;
            internal NodeGroup Group;
            private readonly RhVW layout;

            public SketchData(RhVW instance, fhpl cp, double[] innerRadii, double[] angles, NodeGroup group)
            {
                layout = instance;
                Center = cp;
                Radii = innerRadii;
                Angles = angles;
                Group = group;
            }
        }
    }
}
