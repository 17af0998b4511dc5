/*
 * Wraps a node collection of a graph together with a membership set, three edge lists, extra
 * nodes, a mark flag and an attached sorted set that callers fill in. Bounds are computed on
 * construction and kept in cachedBounds. Moving through a(dx, dy) shifts the nodes and the cache
 * together, while for groups n reads fresh bounds from the graph's entry for the first node on
 * every call.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Edge = zaldaNia.Algorithms.Edge;

namespace qAP9 {
    internal class kVHG {
        private readonly LqyC graph;

        private readonly Cqsf nodes;

        private readonly rAp6 firstNode;

        private readonly bool isGroup;

        private readonly bool isGroupWithOption;

        private Phhn firstEdges;

        private Cqsf additionalNodes;

        private Phhn secondEdges;

        private Phhn thirdEdges;

        private bool marked;

        private ISet<object> nodeSet;

        private ISortedSet data;

        private DqDb cachedBounds;

        /// <summary>
        /// firstNode is fixed here from nodes.CqsZ, and cjdR runs last because it needs graph to be
        /// set.
        /// </summary>
        internal kVHG(Cqsf nodes, bool isGroup, bool option, LqyC graph) {
            this.nodes = nodes;
            nodeSet = new oqwb((ICollection<object>)nodes);
            this.isGroup = isGroup;
            isGroupWithOption = (isGroup && option);
            this.graph = graph;
            additionalNodes = new Cqsf();
            firstEdges = new Phhn();
            secondEdges = new Phhn();
            thirdEdges = new Phhn();
            firstNode = nodes.CqsZ();
            cjdR();
        }

        public virtual bool a() {
            return isGroupWithOption;
        }

        public virtual bool b() {
            return isGroup;
        }

        public virtual bool a(rAp6 node) {
            return nodeSet.Contains(node);
        }

        public virtual gqJh c() {
            return nodes.iqsw();
        }

        public virtual Cqsf d() {
            return nodes;
        }

        public virtual fhpl e() {
            var bounds = n();
            return new fhpl(bounds.djsi, bounds.pjsN);
        }

        public virtual rAp6 f() {
            return firstNode;
        }

        public virtual Cqsf g() {
            return additionalNodes;
        }

        internal virtual void b(rAp6 node) {
            additionalNodes.Add(node);
        }

        public virtual bool h() {
            return marked;
        }

        internal virtual void a(bool value) {
            marked = value;
        }

        public virtual Phhn i() {
            return firstEdges;
        }

        internal virtual void a(Edge edge) {
            firstEdges.Add(edge);
        }

        public virtual Phhn j() {
            return secondEdges;
        }

        internal virtual void b(Edge edge) {
            secondEdges.Add(edge);
        }

        public virtual Phhn k() {
            return thirdEdges;
        }

        internal virtual void c(Edge edge) {
            thirdEdges.Add(edge);
        }

        public virtual int fjbI() {
            return nodes.Count;
        }

        public virtual ISortedSet m() {
            return data;
        }

        internal virtual void a(ISortedSet value) {
            data = value;
        }

        /// <summary>
        /// For groups the cache is overwritten from graph.QjaU(firstNode) on each call; otherwise
        /// the value from cjdR or from the last move is returned.
        /// </summary>
        public virtual DqDb n() {
            if (isGroup) {
                cachedBounds = ToRectangle(graph.QjaU(firstNode));
            }
            return cachedBounds;
        }

        private static DqDb ToRectangle(vAxE rectangle) {
            return new DqDb(rectangle.BAxN, rectangle.cAx7, rectangle.EhmX, rectangle.rhmJ);
        }

        internal virtual void cjdR() {
            cachedBounds = VlAI.slVu(graph, c());
        }

        /// <summary>
        /// The cache is shifted rather than recomputed, so it matches the nodes only while every
        /// move goes through this method or cjdR runs again.
        /// </summary>
        internal virtual void a(double dx, double dy) {
            VlAI.clVP(graph, c(), dx, dy);
            var bounds = cachedBounds;
            cachedBounds = new DqDb(bounds.X + dx, bounds.Y + dy, bounds.Aj2A, bounds.Vj2V);
        }

        /// <summary>
        /// Groups place the first node at location through djKu. Other node sets move so that the
        /// bounds' djsi and pjsN corner reaches the location; a corner at (5, 3) and a location of
        /// (8, 1) give a move of (3, -2).
        /// </summary>
        internal virtual void a(fhpl location) {
            if (b()) {
                graph.djKu(f(), location);
                return;
            }
            var bounds = n();
            a(location.rhp3 - bounds.djsi, location.LhpO - bounds.pjsN);
        }
    }
}
