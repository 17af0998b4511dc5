/*
 * Runs an extra overlap pass after ApplyLayout's call to Yji9, within whatever time remains of
 * maximumDuration since startTime. Each node's bounds are widened by half of nodeDistance, and
 * overlapping pairs are collected. Only nodes flagged true by the provider under cVo4 get marked.
 * When any node is marked, a wAnP layout runs with the marked nodes registered under wAnP.xAnp,
 * and the TlzK.slza provider is set aside for the run and restored afterwards.
 */
using System;

using zaldaNia.Algorithms;

namespace qAP9
{
    internal class oVoS : nAvr
    {
        private double nodeDistance;

        private long maximumDuration;

        private long startTime;

        private sbyte enabled;

        public static readonly ThhK<bool> cVo4 = new ThhK<bool>(typeof(oVoS), "EnforceOverlapRemovalStage", "ScopeDpkey");

        public oVoS(jAYF coreLayouter) : base(coreLayouter)
        {
        }

        /// <summary>
        /// Sets all four settings in one call.
        /// </summary>
        internal static oVoS a(jAYF coreLayouter, double nodeDistance, long maximumDuration, sbyte enabled, long startTime)
        {
            oVoS stage = new oVoS(coreLayouter);
            stage.a(nodeDistance);
            stage.a(maximumDuration);
            stage.a(enabled);
            stage.b(startTime);
            return stage;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual double a()
        {
            return this.nodeDistance;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual void a(double value)
        {
            this.nodeDistance = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual long b()
        {
            return this.maximumDuration;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual void a(long value)
        {
            this.maximumDuration = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual long c()
        {
            return this.startTime;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual void b(long value)
        {
            this.startTime = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual sbyte d()
        {
            return this.enabled;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual void a(sbyte value)
        {
            this.enabled = value;
        }

        /// <summary>
        /// Returns whether any in-scope node is involved in an overlap. scope is read without a
        /// null check, which is safe only because ApplyLayout has already returned when no provider
        /// is registered under cVo4.
        /// </summary>
        private bool MarkOverlappingNodes(LqyC graph, NqCc markedNodes)
        {
            IDataProvider scope = graph.ijb7(oVoS.cVo4);
            qqOh boxes = new qqOh();
            gqJh nodes = graph.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                boxes.Add(new oVoS.NodeBox(this, node, graph, scope.GetBool(node)));
                nodes.fj57();
            }
            oVoS.OverlapCollector collector = new oVoS.OverlapCollector(markedNodes);
            lAu0.MAu6(boxes, collector);
            return collector.HasOverlaps();
        }

        public override void ApplyLayout(LqyC e)
        {
            Yji9(e);
            // Example: maximumDuration 1000, startTime 200 and gqw7.d() at 900 leave 1000 - 700 =
            // 300.
            long remainingTime = this.maximumDuration - (gqw7.d() - this.startTime);
            // Skips the pass when it is disabled, when there is no scope provider, or when no time
            // remains.
            if (this.enabled == 0 || e.ijb7(oVoS.cVo4) == null || remainingTime <= 0L)
                return;

            NqCc markedNodes = uhOT.chOk();
            if (!this.MarkOverlappingNodes(e, markedNodes))
                return;

            e.ujeh(wAnP.xAnp, (IDataProvider)markedNodes);
            chOO edgeFreezer = new chOO(e);
            edgeFreezer.uY6E();
            // The TlzK.slza provider is removed for the organic run and put back after it.
            IDataProvider storedProvider = e.ijb7(TlzK.slza);
            if (storedProvider != null)
                e.Ijbk(TlzK.slza);
            wAnP organicLayout = new wAnP(null);
            // The run gets only the remaining time, and its distance setting is nodeDistance
            // rounded up.
            organicLayout.wjkF(remainingTime);
            organicLayout.RjcW(wlc1.MainlySubset);
            organicLayout.bjcK(gqw7.a(System.Math.Ceiling(this.a())));
            organicLayout.bjcs(klcH.None);
            organicLayout.fjcS(EdgeRoutingStrategy.Polyline);
            organicLayout.Qjct(false);
            organicLayout.ApplyLayout(e);
            if (storedProvider != null)
                e.ujeh(TlzK.slza, storedProvider);
            // The marked-node provider is removed before xY6i, so it does not outlive the pass.
            e.Ijbk(wAnP.xAnp);
            edgeFreezer.xY6i();
        }

        private class OverlapCollector : lAu0.wAuB
        {
            private bool overlapFound;

            private readonly NqCc markedNodes;

            internal OverlapCollector(NqCc markedNodes)
            {
                this.markedNodes = markedNodes;
            }

            public virtual bool HasOverlaps()
            {
                return this.overlapFound;
            }

            public virtual void Ej2q(object first, object second)
            {
                oVoS.NodeBox box1 = (oVoS.NodeBox)first;
                oVoS.NodeBox box2 = (oVoS.NodeBox)second;
                // Intersection is rechecked here. In an overlapping pair, each in-scope box is
                // marked on its own, so an overlap between two out-of-scope nodes marks nothing.
                if (!vAxE.jAx2(box1.sjev(), box2.sjev()))
                    return;
                if (box1.IsInScope())
                {
                    this.overlapFound = true;
                    this.markedNodes.SetBool(box1.GetNode(), true);
                }
                if (box2.IsInScope())
                {
                    this.overlapFound = true;
                    this.markedNodes.SetBool(box2.GetNode(), true);
                }
            }
        }

        private class NodeBox : pAuO
        {
            private readonly rAp6 node;

            private readonly vAxE bounds;

            private readonly bool inScope;

            private readonly oVoS owner;

            internal NodeBox(oVoS owner, rAp6 node, LqyC graph, bool inScope)
            {
                this.owner = owner;
                this.node = node;
                // Widening both boxes by half of nodeDistance makes them touch exactly at that
                // distance. Example: nodeDistance 10 turns a 40 by 30 box at (0, 0) into a 50 by
                // 40 box at (-5, -5), and two nodes 8 apart then overlap by 2.
                this.bounds = this.Enlarge(graph.QjaU((object)node), this.owner.nodeDistance * 0.5);
                this.inScope = inScope;
            }

            [System.Runtime.CompilerServices.SpecialName]
            public virtual vAxE sjev()
            {
                return this.bounds;
            }

            [System.Runtime.CompilerServices.SpecialName]
            public virtual bool IsInScope()
            {
                return this.inScope;
            }

            [System.Runtime.CompilerServices.SpecialName]
            public virtual rAp6 GetNode()
            {
                return this.node;
            }

            private vAxE Enlarge(vAxE rectangle, double margin)
            {
                fhpl location = rectangle.Location;
                return new vAxE(location.X - margin, location.Y - margin, rectangle.Width + 2.0 * margin, rectangle.Height + 2.0 * margin);
            }
        }
    }
}
