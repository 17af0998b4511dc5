/*
 * Places the nodes of a layout graph on a circle. Yji9 is the entry point: it stores the graph and
 * gets a node order from the sequencer that zjKy picks, which is a custom one, a cluster-group
 * one, an angle-around-center one or kqxw. With auto radius off it spaces the nodes evenly on the
 * fixed radius. With auto radius on it searches for a radius at which every pair of ring
 * neighbours stays at least the minimum node distance apart. That search reads per-node extents
 * and their total from fields that vjCV fills, so vjCV must run before TryPlaceNodes, and the
 * default sequencer is cached until the mode flags or the graph change.
 */
using System;

namespace qAP9
{
	public class cVfv : bAT6
	{
		private LqyC layoutGraph;
		private OVrF customSequencer;
		private double fixedRadius = 200.0;
		private int minimumNodeDistance = 30;
		private bool autoRadius = true;
		/// <summary>
		/// Radius of the last Yji9 run: the fixed radius, or the value found by the search. It
		/// keeps its previous value when graph.fAm4() is true.
		/// </summary>
		private double actualRadius;
		private double minimumRadius = 5.0;
		private double maximumNodeSize;
		/// <summary>
		/// One entry per node in sequence order: the node's fjCA size plus minimumNodeDistance.
		/// TryPlaceNodes splits the circle in proportion to these entries.
		/// </summary>
		private double[] nodeExtents;
		/// <summary>
		/// Sum of nodeExtents, treated as the circumference the ring needs before the overlap
		/// checks.
		/// </summary>
		private double totalExtent;
		private bool placeByAngle;
		private double angleOffset;
		private bool useCustomSequencer;
		/// <summary>
		/// Lazily built default sequencer. It is set to null whenever placeByAngle, placeByGroups
		/// or the graph changes, so the next zjKy read rebuilds it for the current mode.
		/// </summary>
		private OVrF defaultSequencer;
		private double startAngle;
        private Cqsf nodeSequence;

        private bool placeByGroups;

        internal virtual LqyC XjKM
        {
            get
            {
                return layoutGraph;
            }
        }

        internal virtual double vjKk()
        {
            return maximumNodeSize;
        }

        internal virtual double SjKd()
        {
            return totalExtent;
        }

        internal virtual Cqsf LjKx()
        {
            return nodeSequence;
        }

        internal virtual void AjKg(Cqsf sequence)
        {
            nodeSequence = sequence;
        }

        public virtual double MjKo()
        {
            return startAngle;
        }

        public virtual void AjKW(double angle)
        {
            startAngle = angle;
        }

        internal virtual double njKX()
        {
            return angleOffset;
        }

        internal virtual void ijKJ(double offset)
        {
            angleOffset = offset;
        }

        public virtual bool VjKC()
        {
            return placeByAngle;
        }

        /// <summary>
        /// Clearing the cached sequencer makes the next zjKy read rebuild it, so a switch between
        /// angle and default ordering takes effect.
        /// </summary>
        public virtual void ojKr(bool enabled)
        {
            placeByAngle = enabled;
            defaultSequencer = null;
        }

        internal virtual bool fjKt()
        {
            return placeByGroups;
        }

        internal virtual void ljKL(bool enabled)
        {
            placeByGroups = enabled;
            defaultSequencer = null;
        }

        public cVfv()
        {
        }

        public virtual int ojcJ()
        {
            return minimumNodeDistance;
        }

        /// <summary>
        /// Zero is accepted; in that case nodes only need to be no closer than the Distance measure
        /// allows at zero.
        /// </summary>
        public virtual void bjcK(int distance)
        {
            if (distance < 0)
            {
                throw new System.ArgumentException("Negative minimum node distance: " + distance.ToString());
            }
            minimumNodeDistance = distance;
        }

        public virtual double yjKs()
        {
            return fixedRadius;
        }

        public virtual void YjKa(double radius)
        {
            if (radius < 0.0)
            {
                throw new System.ArgumentException("Negative fixed radius: " + radius.ToString());
            }
            fixedRadius = radius;
        }

        public virtual double UjK8()
        {
            return minimumRadius;
        }

        public virtual void SjKI(double radius)
        {
            if (radius < 0.0)
            {
                throw new System.ArgumentException("Negative minimum radius: " + radius.ToString());
            }
            minimumRadius = radius;
        }

        public virtual bool mjKw()
        {
            return autoRadius;
        }

        public virtual void MjKZ(bool enabled)
        {
            autoRadius = enabled;
        }

        /// <summary>
        /// When no custom sequencer is set, the default is chosen in this priority: group
        /// clustering first, then ordering by angle, then kqxw. Assigning null drops the custom
        /// sequencer and the cached default, so the next read builds a fresh default.
        /// </summary>
        [CanBeNull]
        public virtual OVrF zjKy
        {
            get
            {
                if (!useCustomSequencer)
                {
                    if (defaultSequencer == null)
                    {
                        if (placeByGroups)
                        {
                            defaultSequencer = new cVfv.rhl0(layoutGraph, 1);
                        }
                        else if (placeByAngle)
                        {
                            defaultSequencer = new cVfv.KhlU(this);
                        }
                        else
                        {
                            defaultSequencer = new kqxw();
                        }
                    }
                    return defaultSequencer;
                }
                return customSequencer;
            }
            set
            {
                if (value == null)
                {
                    useCustomSequencer = false;
                    defaultSequencer = null;
                    return;
                }
                customSequencer = value;
                useCustomSequencer = true;
            }
        }

        public virtual double vjKz()
        {
            return actualRadius;
        }

        public override void hjir(bool enabled)
        {
            base.hjir(enabled);
        }

        public override void QjiD(bool enabled)
        {
            base.QjiD(enabled);
        }

        /// <summary>
        /// The graph change check runs before layoutGraph is replaced because an rhl0 default keeps
        /// the graph it was built with and caches its sequence.
        /// </summary>
        public override void Yji9([NotNull] LqyC graph)
        {
            if (layoutGraph != graph)
            {
                defaultSequencer = null;
            }
            layoutGraph = graph;
            VlAI.blAz(graph, true);
            OVrF sequencer = zjKy;
            // This condition matches exactly the case where zjKy returned a KhlU, so the cast
            // holds. The sequencer's center is set from the two values of the node bounds that
            // VlAI.slVu returns, so angles are measured around those coordinates.
            if (!useCustomSequencer && placeByAngle && !placeByGroups)
            {
                DqDb bounds = VlAI.slVu(graph, graph.Vjbm());
                ((cVfv.KhlU)sequencer).a(new fhpl(bounds.djsi, bounds.pjsN));
            }
            gqJh nodes = sequencer.BjW4(graph);
            AjKg(new Cqsf(nodes));
            // The fixed-radius path returns early and places nodes evenly. The auto path stores
            // the searched radius only when fAm4 is false.
            if (!mjKw())
            {
                actualRadius = fixedRadius;
                NjKi(nodes, 0.0);
                return;
            }
            if (!graph.fAm4())
            {
                actualRadius = vjKb(nodes, ComputeMinimumRadius(nodes));
            }
        }

        /// <summary>
        /// Applies an LqdA step with the given radius and the sequencer's order. A group sequencer
        /// also passes its node-to-group map yhlv; any other sequencer gets Jh3E.oh3x(0) in that
        /// slot.
        /// </summary>
        internal virtual void DjCH(OVrF sequencer, double radius)
        {
            if (sequencer == null)
            {
                sequencer = zjKy;
            }
            LqdA layout;
            if (sequencer is cVfv.rhl0)
            {
                cVfv.rhl0 groupSequencer = (cVfv.rhl0)sequencer;
                layout = new LqdA(radius, groupSequencer.BjW4(layoutGraph), groupSequencer.yhlv);
            }
            else
            {
                layout = new LqdA(radius, sequencer.BjW4(layoutGraph), Jh3E.oh3x(0));
            }
            layout.ApplyLayout(layoutGraph);
        }

        /// <summary>
        /// Starts from the radius whose circumference equals totalExtent, raised to minRadius if it
        /// is smaller. It then grows the radius by 5% until TryPlaceNodes finds no neighbours that
        /// are too close. For example, four nodes with extent 80 give a total of 320 and a start
        /// radius of 320 / 2π ≈ 50.9, and the next tries are about 53.5, 56.1 and so on.
        /// </summary>
        internal virtual double vjKb(gqJh nodes, double minRadius)
        {
            rAp6[] array = qAP9.cVfv.ToArray(nodes);
            double stepAngle = ih1s.kh1w(360.0 / array.Length);
            vjCV(nodes);
            double radius;
            double extentPerNode = totalExtent / array.Length;
            radius = totalExtent / 6.2831853071795862;
            if (radius < minRadius)
            {
                radius = minRadius;
            }
            // Angle per unit of extent. Multiplied by a node's extent, it gives that node's share
            // of the circle, and the shares add up to stepAngle times the node count.
            double angleFactor = stepAngle / extentPerNode;
            while (!this.TryPlaceNodes(array, radius, angleFactor))
            {
                radius *= 1.05;
            }
            return radius;
        }

        /// <summary>
        /// Resets the cursor with nj5c before copying, so the array holds every node from the start
        /// whatever position the cursor had.
        /// </summary>
        private static rAp6[] ToArray(gqJh nodes)
        {
            nodes.nj5c();
            rAp6[] array = new rAp6[nodes.lj5o];
            int index = 0;
            while (nodes.vj5N())
            {
                array[index++] = nodes.qjnJ;
                nodes.fj57();
            }
            return array;
        }

        /// <summary>
        /// Each node gets an arc of angleFactor times its extent, and its center sits at the middle
        /// of that arc. The start is shifted back by half the first arc so that the first node's
        /// center lands on startAngle. The method returns false at the first adjacent pair closer
        /// than minimumNodeDistance, and nodes already placed keep those positions until the next
        /// attempt overwrites them.
        /// </summary>
        private bool TryPlaceNodes(rAp6[] nodes, double radius, double angleFactor)
        {
            double angle = this.startAngle;
            if (nodeExtents.Length > 0)
            {
                angle -= angleFactor * nodeExtents[0] / 2.0;
            }
            double nodeAngle = 0.0;
            for (int i = 0; i < nodes.Length; i++)
            {
                nodeAngle = angleFactor * nodeExtents[i];
                angle += nodeAngle / 2.0;
                double x = Math.Cos(angle) * radius;
                double y = Math.Sin(angle) * radius;
                angle += nodeAngle / 2.0;
                layoutGraph.djKu(nodes[i], x, y);
                if (i > 0 && qAP9.cVfv.Distance(layoutGraph, nodes[i], nodes[i - 1]) < (double)minimumNodeDistance)
                {
                    return false;
                }
            }
            // Closes the ring: the last node also borders the first, so that gap is checked too.
            // With one node there is no pair to check.
            if (nodes.Length > 1)
            {
                return qAP9.cVfv.Distance(layoutGraph, nodes[0], nodes[nodes.Length - 1]) >= (double)minimumNodeDistance;
            }
            return true;
        }

        /// <summary>
        /// Measures the two nodes by their boxes from yj2l, passed in field order to vAxE.a with
        /// false as the last argument.
        /// </summary>
        private static double Distance(LqyC graph, rAp6 first, rAp6 second)
        {
            eAYX firstBox = graph.yj2l(first);
            eAYX secondBox = graph.yj2l(second);
            return vAxE.a(firstBox.X, firstBox.Y, firstBox.Aj2A, firstBox.Vj2V, secondBox.X, secondBox.Y, secondBox.Aj2A, secondBox.Vj2V, false);
        }

        /// <summary>
        /// Spaces nodes at equal angular steps from startAngle on fixedRadius; the radius argument
        /// is not read. If no graph was set yet, it takes the graph from the first node.
        /// </summary>
        internal virtual void NjKi(gqJh nodes, double radius)
        {
            double stepAngle = ih1s.kh1w(360.0 / nodes.lj5o);
            double angle = this.startAngle;
            nodes.nj5c();
            while (nodes.vj5N())
            {
                double x = Math.Cos(angle) * fixedRadius;
                double y = Math.Sin(angle) * fixedRadius;
                if (layoutGraph == null)
                {
                    layoutGraph = (LqyC)nodes.qjnJ.Graph;
                }
                layoutGraph.djKu(nodes.qjnJ, x, y);
                angle += stepAngle;
                nodes.fj57();
            }
        }

        /// <summary>
        /// Hypotenuse of the node's two sizes from rjam and Cjap. For example, 30 and 40 give 50.
        /// </summary>
        internal virtual double fjCA(rAp6 node)
        {
            double width = layoutGraph.rjam(node);
            double height = layoutGraph.Cjap(node);
            return Math.Sqrt(width * width + height * height);
        }

        /// <summary>
        /// A single node gets 0. Otherwise the result is the larger of minimumRadius and the
        /// biggest fjCA value, so the circle is at least as large as the largest node.
        /// </summary>
        private double ComputeMinimumRadius(gqJh nodes)
        {
            if (nodes.lj5o != 1)
            {
                double radius = minimumRadius;
                nodes.nj5c();
                while (nodes.vj5N())
                {
                    radius = Math.Max(radius, fjCA(nodes.qjnJ));
                    nodes.fj57();
                }
                return radius;
            }
            return 0.0;
        }

        /// <summary>
        /// Rebuilds the shared extent fields from scratch. For example, a node of size 50 with
        /// minimumNodeDistance 30 contributes 80 to both nodeExtents and totalExtent.
        /// </summary>
        internal virtual void vjCV(gqJh nodes)
        {
            totalExtent = 0.0;
            nodeExtents = new double[nodes.lj5o];
            maximumNodeSize = 0.0;
            nodes.nj5c();
            for (int i = 0; i < nodeExtents.Length; i++)
            {
                double size = fjCA(nodes.qjnJ);
                nodeExtents[i] = size + (double)minimumNodeDistance;
                maximumNodeSize = Math.Max(maximumNodeSize, size);
                totalExtent += nodeExtents[i];
                nodes.fj57();
            }
        }

        /// <summary>
        /// Orders nodes by their angle around center, after subtracting the owner's angleOffset.
        /// </summary>
        internal class KhlU : OVrF
        {
            private fhpl center;

            private readonly cVfv owner;

            public virtual fhpl a()
            {
                return center;
            }

            public virtual void a(fhpl value)
            {
                center = value;
            }

            /// <summary>
            /// Each angle is Atan2 of the node's offset from center, shifted by angleOffset and
            /// normalized by GhA2.a. The angles are kept in a temporary node map, the sequence is
            /// sorted with the comparator built from that map, and the map is then released with
            /// Djb6.
            /// </summary>
            public virtual gqJh BjW4(zaldaNia.Algorithms.Graph graph)
            {
                if (graph is LqyC)
                {
                    LqyC layoutGraph = (LqyC)graph;
                    Cqsf sequence = new Cqsf(layoutGraph.Vjbm());
                    NqCc angles = layoutGraph.IjbT();
                    double x = this.center.X;
                    double y = this.center.Y;
                    gqJh nodes = layoutGraph.Vjbm();
                    while (nodes.vj5N())
                    {
                        rAp6 node = nodes.qjnJ;
                        double angle = Math.Atan2(layoutGraph.EjKF(node) - y, layoutGraph.ajKU(node) - x) - owner.angleOffset;
                        angle = GhA2.a(angle);
                        angles.SetDouble(node, angle);
                        nodes.fj57();
                    }
                    sequence.iqOg(aA0I.nA04(angles));
                    layoutGraph.Djb6(angles);
                    return sequence.iqsw();
                }
                throw new System.ArgumentException("This sequencer only works for LayoutGraphs");
            }

            public KhlU(cVfv layout)
            {
                owner = layout;
                center = new fhpl();
            }
        }

        /// <summary>
        /// Orders nodes group by group: nodes are clustered, and each cluster's members are sorted
        /// by position.
        /// </summary>
        internal class rhl0 : OVrF
        {
            private sbyte distanceMetric;

            /// <summary>
            /// Node-to-group-id map filled by the clustering. DjCH passes it to LqdA.
            /// </summary>
            internal NqCc yhlv;

            private Cqsf sequence;

            private System.Collections.Generic.IDictionary<object, object> groups;

            private LqyC graph;

            /// <summary>
            /// Passed to the helper layout and also sets the clustering iteration count: above 0.2
            /// it uses 100 iterations, otherwise 20.
            /// </summary>
            private double qualityRatio = 0.5;

            internal rhl0(LqyC layoutGraph, sbyte metric)
            {
                distanceMetric = metric;
                yhlv = uhOT.chOk();
                graph = layoutGraph;
            }

            internal rhl0(LqyC layoutGraph, sbyte metric, double ratio): this(layoutGraph, metric)
            {
                qualityRatio = ratio;
            }

            /// <summary>
            /// The sequence is computed once from the graph given to the constructor and reused
            /// later; the argument is not read.
            /// </summary>
            public virtual gqJh BjW4(zaldaNia.Algorithms.Graph sequencedGraph)
            {
                if (sequence == null)
                {
                    sequence = CreateSequence();
                }
                return sequence.iqsw();
            }

            internal virtual NqCc c()
            {
                return yhlv;
            }

            /// <summary>
            /// Groups are appended in the key order of the groups dictionary, and the nodes within
            /// each group are sorted by NodePositionComparer.
            /// </summary>
            private Cqsf CreateSequence()
            {
                groups = ComputeGroups();
                Cqsf result = new Cqsf();
                IIterator keys = mqf8.c<object>(groups.Keys);
                while (keys.HasNext())
                {
                    Lqf3 group = (Lqf3)groups[keys.Next()];
                    Eqfc.a(group, new cVfv.rhl0.NodePositionComparer());
                    result.WqOY(group);
                }
                return result;
            }

            /// <summary>
            /// Runs wl5v on a copy of the graph so the original's positions stay unchanged. Each
            /// original node's position is then read back through its copy counterpart. These
            /// positions feed Groups.rqtg, which writes a group id for every node into yhlv using
            /// at most 10 clusters.
            /// </summary>
            private System.Collections.Generic.IDictionary<object, object> ComputeGroups()
            {
                NqCc positions = uhOT.chOk();
                rqyb copy = new rqyb(graph);
                wl5v layout = new wl5v();
                layout.aYGQ(true);
                layout.vYPn(ClusteringPolicy.Compact);
                layout.DYPr(qualityRatio);
                layout.ApplyLayout(copy);
                gqJh nodes = graph.Vjbm();
                while (nodes.vj5N())
                {
                    positions.Set(nodes.qjnJ, copy.JjK9(copy.Ajah(nodes.qjnJ)));
                    nodes.fj57();
                }
                int iterations = 20;
                if (qualityRatio > 0.2)
                {
                    iterations = 100;
                }
                int clusterCount = 10;
                zaldaNia.Algorithms.Groups.rqtg(graph, yhlv, positions, (ihRq)distanceMetric, clusterCount, iterations, new fhpl[clusterCount]);
                groups = new zqwX();
                gqJh groupedNodes = graph.Vjbm();
                while (groupedNodes.vj5N())
                {
                    rAp6 node = groupedNodes.qjnJ;
                    int groupId = yhlv.GetInt(node);
                    int? key = new int?(groupId);
                    // Creates a group's list the first time its id is seen, then adds every node
                    // with that id to the list.
                    if (groups[key] == null)
                    {
                        groups[key] = new Lqf3();
                    }
                    ((Lqf3)groups[key]).Add(node);
                    groupedNodes.fj57();
                }
                return groups;
            }

            private sealed class NodePositionComparer : System.Collections.Generic.IComparer<object>
            {
                public NodePositionComparer()
                {
                }

                /// <summary>
                /// Sorts ascending by YAp5, and when those are equal, descending by XApW. For
                /// example, (Y 1, X 5) comes before (Y 1, X 2), which comes before (Y 2, X 9).
                /// </summary>
                public int Compare(object first, object second)
                {
                    rAp6 firstNode = (rAp6)first;
                    rAp6 secondNode = (rAp6)second;
                    if (firstNode.YAp5() < secondNode.YAp5())
                    {
                        return -1;
                    }
                    if (firstNode.YAp5() > secondNode.YAp5())
                    {
                        return 1;
                    }
                    if (firstNode.XApW() < secondNode.XApW())
                    {
                        return 1;
                    }
                    if (firstNode.XApW() > secondNode.XApW())
                    {
                        return -1;
                    }
                    return 0;
                }
            }
        }
    }
}
