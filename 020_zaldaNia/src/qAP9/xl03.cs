/*
 * Routes edges in two phases: a path finder, Blvx by default, followed by an edge distributor,
 * PlBs by default, both pointed at the Ol0O affected-edges key. ApplyLayout runs a node size check
 * once per outermost call, guarded by a marker data provider. With the PathAsNeeded policy, it
 * replaces the affected-edges provider with one computed by xA2d for both phases, then restores
 * the caller's provider. Either phase is skipped when its property is null. wl0T is a YA7V
 * subclass that routes either all edges or only affected ones, depending on whether such a
 * provider exists.
 */
using System;

namespace qAP9
{
    public class xl03 : nAvr
    {
        private jAYF pathFinder;
        private jAYF edgeDistributor;
        private sbyte routingPolicy;
        /// <summary>
        /// Both default phases get PjkK set to Ol0O, so they read the same affected-edges selection
        /// as this router.
        /// </summary>
        public xl03() : base(null)
        {
            Blvx defaultPathFinder = new Blvx();
            defaultPathFinder.PjkK = Ol0O;
            pathFinder = defaultPathFinder;
            PlBs defaultDistributor = new PlBs();
            defaultDistributor.PjkK = Ol0O;
            edgeDistributor = defaultDistributor;
        }
        public override void ApplyLayout([NotNull] LqyC graph)
        {
            bool nodeSizeCheckRegistered = false;
            // The marker is set only when absent, so a nested call on the same graph skips the
            // check. Only the call that set the marker removes it, in the finally block.
            if (graph.ijb7(nodeSizeCheckedKey) == null) {
                ijiU(graph);
                graph.ujeh(nodeSizeCheckedKey, Jh3E.oh3x((object)true));
                nodeSizeCheckRegistered = true;
            }
            try {
                Yji9(graph);
                // nYq9 on this graph state runs before the path finder and again before the
                // distributor.
                khli graphState = khli.shl7(graph);
                graphState.nYq9();
                if (graph.vAmy() > 0) {
                    xA2d affectedEdgeFinder = null;
                    IDataProvider originalAffectedEdges = graph.ijb7(Ol0O);
                    // With PathAsNeeded, the candidates are the edges the caller marked under
                    // Ol0O, or every edge when no provider exists. A non-null result from xA2d
                    // then replaces Ol0O for both phases.
                    if (Bj7v() == Il6E.PathAsNeeded) {
                        affectedEdgeFinder = new xA2d(this);
                        IDataProvider affectedEdges = affectedEdgeFinder.a(graph, (jAYF)this, (IDataProvider)new AffectedEdgesPredicate(originalAffectedEdges));
                        if (affectedEdges != null) {
                            graph.ujeh(Ol0O, affectedEdges);
                        }
                    }
                    if (pathFinder != null) {
                        // A YA7V path finder is wrapped in zAN5 before it runs.
                        if (pathFinder is YA7V) {
                            new zAN5(pathFinder).ApplyLayout(graph);
                        } else {
                            pathFinder.ApplyLayout(graph);
                        }
                    }
                    graphState.nYq9();
                    if (edgeDistributor != null) {
                        edgeDistributor.ApplyLayout(graph);
                    }
                    // After both phases, the caller's Ol0O provider is put back, or removed if
                    // there was none, and then fjMD is called on the finder.
                    if (affectedEdgeFinder != null) {
                        if (originalAffectedEdges == null) {
                            graph.Ijbk(Ol0O);
                        } else {
                            graph.ujeh(Ol0O, originalAffectedEdges);
                        }
                        affectedEdgeFinder.fjMD(graph);
                    }
                }
            } finally {
                if (nodeSizeCheckRegistered) {
                    graph.Ijbk(nodeSizeCheckedKey);
                }
            }
        }
        protected virtual void ijiU([NotNull] LqyC g)
        {
            VlAI.a(g);
        }
        [CanBeNull]
        public virtual jAYF zYH1
        {
            get
            {
                return pathFinder;
            }
            set
            {
                pathFinder = value;
            }
        }
        [CanBeNull]
        public virtual jAYF yYH9
        {
            get
            {
                return edgeDistributor;
            }
            set
            {
                edgeDistributor = value;
            }
        }
        [System.Runtime.CompilerServices.SpecialName]
        public virtual Il6E Bj7v()
        {
            return (Il6E)routingPolicy;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void Ij7B(Il6E a)
        {
            // Only Always and PathAsNeeded are accepted; anything else throws ArgumentException.
            if (a != Il6E.Always && a != Il6E.PathAsNeeded) {
                throw new System.ArgumentException("Unknown routing policy: " + a);
            }
            routingPolicy = (sbyte)a;
        }
        /// <summary>
        /// Key under which a graph supplies, per edge, a boolean read as whether that edge is
        /// affected.
        /// </summary>
        [NotNull]
        public static readonly phhg<bool> Ol0O = new phhg<bool>(typeof(xl03), "ChannelEdgeRouter", "AffectedEdgesDpKey");
        /// <summary>
        /// Marker key whose presence tells ApplyLayout the node size check has already run for this
        /// graph.
        /// </summary>
        private static readonly ThhK<bool> nodeSizeCheckedKey = new ThhK<bool>(typeof(xl03), "ChannelEdgeRouter", "ChannelEdgeRouterNodeSizeCheckedDpKey");
        private sealed class AffectedEdgesPredicate : DataProviderBase
        {
            private readonly IDataProvider affectedEdges;
            public AffectedEdgesPredicate(IDataProvider affectedEdges) { this.affectedEdges = affectedEdges; }
            /// <summary>
            /// A missing provider counts every edge as affected.
            /// </summary>
            public override bool GetBool(object a) { return affectedEdges == null || affectedEdges.GetBool(a); }
        }
        /// <summary>
        /// YA7V variant that registers Ol0O through b. When run, it routes all edges if no provider
        /// is registered under r() and only affected ones otherwise, with AllowRigModification and
        /// f both set to false.
        /// </summary>
        internal class wl0T : YA7V
        {
            public wl0T() : base()
            {
                b(xl03.Ol0O);
            }
            public override void ApplyLayout([NotNull] LqyC graph)
            {
                Yji9(graph);
                if (graph.ijb7(r()) == null) {
                    this.a(zaldaNia.Layout.Router.Scope.RouteAllEdges);
                } else {
                    this.a(zaldaNia.Layout.Router.Scope.RouteAffectedEdges);
                }
                this.a("AllowRigModification", false);
                f(false);
                base.ApplyLayout(graph);
            }
        }
    }
}
