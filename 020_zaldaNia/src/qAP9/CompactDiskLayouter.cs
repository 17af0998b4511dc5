/*
 * Computes a compact concentric-ring layout of the current graph and later places the recorded
 * rings at a chosen radius. vjKb sets up an RhVW from this object's settings, runs it on XjKM,
 * stores the resulting rings in a new Disk and returns the radius the outer ring needs.
 * LayoutDisks must come after vjKb, because it only visits disks that vjKb has recorded. It places
 * each disk's rings around the mean position of its inner ring. Node labels are counted in sizes
 * and distances when either label flag is set.
 */
using System;

namespace qAP9
{
    internal class CompactDiskLayouter : cVfv
    {
        // Fields
        private bool considerNodeLabels;
        private bool integrateNodeLabels;
        private sbyte layoutStyle;
        private lqaY disks;
        internal IDataProvider NodeSizes;
        /// <summary>
        /// Key under which the graph may register an acceptor that is given a Cqsf built from
        /// LjKx().iqsw().
        /// </summary>
        private static readonly object PeripheralSequenceKey = "y.layout.circular.CompactDiskSubLayouter.PERIPHERAL_SEQUENCE_DPKEY";

        // Constructors
        public CompactDiskLayouter() : base()
        {
            this.disks = new lqaY();
            // The map reads XjKM through its owner at query time, so it always measures the graph
            // that is current at that moment.
            this.NodeSizes = new CompactDiskLayouter.NodeSizeMap(this);
        }

        // Methods
        internal virtual void SetConsiderNodeLabels(bool value)
        {
            this.considerNodeLabels = value;
        }

        internal virtual void SetIntegrateNodeLabels(bool value)
        {
            this.integrateNodeLabels = value;
        }

        internal virtual void SetLayoutStyle(sbyte value)
        {
            this.layoutStyle = value;
        }

        internal override double vjKb(gqJh c, double d)
        {
            RhVW diskLayouter = new RhVW();
            LqyC graph = this.XjKM;
            diskLayouter.bjcK(this.ojcJ());
            diskLayouter.HjMY(this.considerNodeLabels);
            diskLayouter.djXc(this.integrateNodeLabels);
            // The same sbyte is compared with 0 in LayoutDisk, where 0 also means that the inner
            // rings get placed.
            diskLayouter.bjXN((NodeLabelingPolicy)this.layoutStyle);
            diskLayouter.ojKr(this.VjKC());
            diskLayouter.UY0l(this.MjKo());
            diskLayouter.kY0V(false);
            diskLayouter.Yji9(graph);
            // Each call appends one Disk, and LayoutDisks visits the disks in the order they were
            // added.
            this.disks.a(new CompactDiskLayouter.Disk(this, diskLayouter));
            this.PublishPeripheralSequence();
            // The last ring of XY0P() is treated as the outer ring, which is the same choice
            // Disk.GetOuterRing makes.
            Cqsf outerRing = (Cqsf)diskLayouter.XY0P().b(diskLayouter.XY0P().a() - 1);
            this.AjKg(outerRing);
            // Takes the farthest outer-ring node (never less than d) and raises it to pY0j() if
            // that is larger. For example, distances 40 and 55 with d = 50 give 55, and a pY0j()
            // of 60 lifts the result to 60.
            return Math.Max(this.CalculateRadius(outerRing, diskLayouter.fY0R(), d), diskLayouter.pY0j());
        }

        internal virtual void LayoutDisk(CompactDiskLayouter.Disk disk, double radius)
        {
            // An empty disk and a single-node disk are left where they are.
            if (disk.nodeCount == 0)
            {
                return;
            }
            LqyC graph = this.XjKM;
            if (disk.nodeCount == 1)
            {
                return;
            }
            // The centre is recomputed on every call from the inner ring's current positions, so
            // moving those nodes before this call shifts the whole disk.
            fhpl center = disk.CalculateCenter();
            wqxa placer = new wqxa(graph, radius, center, this.NodeSizes, true);
            Cqsf outerRing = disk.GetOuterRing();
            placer.a(outerRing);
            // For any nonzero style only the outer ring is placed.
            if (this.layoutStyle != 0)
            {
                return;
            }
            lqaY rings = disk.GetRings();
            placer.a(false);
            // The loop stops before the last ring, because that is the outer ring and it was
            // placed above.
            for (int index = 0; index < rings.a() - 1; index++)
            {
                Cqsf ring = disk.GetRing(index);
                placer.a(ring);
            }
        }

        internal virtual void LayoutDisks(double radius)
        {
            for (int index = 0; index < this.disks.a(); index++)
            {
                CompactDiskLayouter.Disk disk = (CompactDiskLayouter.Disk)this.disks.b(index);
                this.LayoutDisk(disk, radius);
            }
        }

        private double CalculateRadius(Cqsf ring, fhpl center, double minRadius)
        {
            LqyC graph = this.XjKM;
            // Starting at double.MinValue makes an empty ring fall through to minRadius.
            double radius = double.MinValue;
            for (gqJh nodes = ring.iqsw(); nodes.vj5N(); nodes.fj57())
            {
                rAp6 node = nodes.qjnJ;
                vAxE bounds = GetBounds(graph, node, this.ConsidersLabels());
                // Distance is measured to the centre of the bounds, which include labels when
                // ConsidersLabels is true.
                fhpl nodeCenter = new fhpl(bounds.BAxN + (bounds.EhmX / 2.0), bounds.cAx7 + (bounds.rhmJ / 2.0));
                radius = Math.Max(radius, center.XhpR(nodeCenter));
            }
            return Math.Max(radius, minRadius);
        }

        internal override double fjCA(rAp6 c)
        {
            vAxE bounds = GetBounds(this.XjKM, c, this.ConsidersLabels());
            // Diagonal of the node's bounds. For example, a 30 by 40 box gives 50.
            return Math.Sqrt((bounds.EhmX * bounds.EhmX) + (bounds.rhmJ * bounds.rhmJ));
        }

        /// <summary>
        /// Grows the node's box into the union of it and every label box. A node at (0,0,10,10)
        /// with a label at (8,-5,20,4) gives (0,-5,28,15).
        /// </summary>
        internal static vAxE GetBounds(LqyC graph, rAp6 node, bool includeLabels)
        {
            vAxE bounds = Wlql.hlqG(graph, node);
            if (includeLabels)
            {
                double xA = bounds.BAxN;
                double yA = bounds.cAx7;
                double xB = bounds.BAxN + bounds.EhmX;
                double yB = bounds.cAx7 + bounds.rhmJ;
                gAYd[] labels = graph.Ej2R(node);
                for (int index = 0; index < labels.Length; index++)
                {
                    gAYd label = labels[index];
                    vAxE labelBounds = label.hjez.HjEM(label.CjeS.lj5o, graph.yj2l(node), label.djeQ).Oje4;
                    xA = Math.Min(xA, labelBounds.BAxN);
                    yA = Math.Min(yA, labelBounds.cAx7);
                    xB = Math.Max(xB, labelBounds.BAxN + labelBounds.EhmX);
                    yB = Math.Max(yB, labelBounds.cAx7 + labelBounds.rhmJ);
                }
                bounds = new vAxE(xA, yA, xB - xA, yB - yA);
            }
            return bounds;
        }

        private void PublishPeripheralSequence()
        {
            LqyC graph = this.XjKM;
            IDataProvider map = graph.ijb7(CompactDiskLayouter.PeripheralSequenceKey);
            // Nothing is published unless the provider under the key accepts values; a missing
            // provider fails the type test.
            if (map is IDataAcceptor)
            {
                ((IDataAcceptor)map).Set(graph, new Cqsf(this.LjKx().iqsw()));
            }
        }

        private bool ConsidersLabels()
        {
            // Either flag makes node extents include their labels.
            return (this.considerNodeLabels || this.integrateNodeLabels);
        }

        // Properties
        public override bool mjKw()
        {
            return true;
        }

        // Nested Types
        private sealed class NodeSizeMap : DataProviderBase
        {
            // Fields
            private readonly CompactDiskLayouter owner;

            // Constructors
            public NodeSizeMap(CompactDiskLayouter owner)
            {
                this.owner = owner;
            }

            // Methods
            public override double GetDouble(object c)
            {
                rAp6 node = (rAp6)c;
                // Reports the larger of the node's two values from rjam and Cjap. The key must be
                // an rAp6, otherwise the cast throws.
                return Math.Max(this.owner.XjKM.rjam(node), this.owner.XjKM.Cjap(node));
            }
        }

        internal class Disk
        {
            // Fields
            internal lqaY rings;
            internal int nodeCount;
            internal fhpl center;
            private readonly CompactDiskLayouter owner;

            // Constructors
            internal Disk(CompactDiskLayouter owner, RhVW diskLayouter)
            {
                this.owner = owner;
                this.rings = diskLayouter.XY0P();
                // The node count is taken from the whole graph once, at construction.
                this.nodeCount = this.owner.XjKM.qAm8();
            }

            // Methods
            internal virtual Cqsf GetRing(int index)
            {
                return (Cqsf)this.rings.b(index);
            }

            // Properties
            public virtual lqaY GetRings()
            {
                return this.rings;
            }

            public virtual fhpl GetCenter()
            {
                return this.center;
            }

            public virtual void SetCenter(fhpl value)
            {
                this.center = value;
            }

            /// <summary>
            /// Stores and returns the mean position (ajKU, EjKF) of the first ring's nodes. Nodes
            /// at (0,0) and (10,4) give (5,2). An empty first ring gives (0,0), and no rings gives
            /// null without changing the stored centre.
            /// </summary>
            public virtual fhpl CalculateCenter()
            {
                if (this.rings == null || this.rings.a() <= 0)
                {
                    return null;
                }
                Cqsf innerRing = (Cqsf)this.rings.b(0);
                double x = 0d;
                double y = 0d;
                if (innerRing.Count > 0)
                {
                    LqyC graph = this.owner.XjKM;
                    for (gqJh nodes = innerRing.iqsw(); nodes.vj5N(); nodes.fj57())
                    {
                        rAp6 node = nodes.qjnJ;
                        x += graph.ajKU(node);
                        y += graph.EjKF(node);
                    }
                    x /= innerRing.Count;
                    y /= innerRing.Count;
                }
                this.center = new fhpl(x, y);
                return this.center;
            }

            public virtual Cqsf GetOuterRing()
            {
                // Returns null when there are no rings.
                if (this.rings != null && this.rings.a() > 0)
                {
                    return (Cqsf)this.rings.b(this.rings.a() - 1);
                }
                return null;
            }
        }
    }
}
