/*
 * Wraps a core layout so that it sees bent edges as chains of small dummy nodes: ojeb replaces
 * each selected edge with bends by one dummy per bend plus new segment edges, ApplyLayout runs the
 * core layout, and ijei rebuilds each original edge with bends at the dummy centers and removes
 * the dummies. Between those two calls the maps originalEdges, dummyNodesByEdge and convertedEdges
 * are shared state, and the nested providers read them to answer port, group and affected-edge
 * queries for segments as if they were the original edge. ijei restores the providers ojeb found
 * and clears this state.
 */
using System;

namespace qAP9
{
    /// <summary>
    /// This stage replaces the bends of edges by small dummy nodes before the core layout is applied
    /// and restores the edges afterwards, routing them through the final positions of the dummy nodes.
    /// </summary>
    /// <seealso cref="qAP9.mqZr"/>
    public class kqZi : mqZr, jAYF
    {
        /// <summary>
        /// When null, ApplyLayout does nothing at all, not even the conversion.
        /// </summary>
        private jAYF coreLayout;

        /// <summary>
        /// Width and height of every dummy node; set once by the constructor.
        /// </summary>
        private double dummySize;

        /// <summary>
        /// Provider found under the matching key before conversion; kept even when no wrapper is
        /// installed so ijei can put it back. The same holds for the fields below.
        /// </summary>
        private IDataProvider originalSourcePortData;

        private IDataProvider originalTargetPortData;

        private IDataProvider originalTargetGroupData;

        private IDataProvider originalSourceGroupData;

        private IDataProvider originalAffectedEdges;

        /// <summary>
        /// Maps each segment edge to the original edge it replaces; edges missing from it are not
        /// segments.
        /// </summary>
        private Bqwq originalEdges;

        /// <summary>
        /// Maps each converted original edge to its dummy nodes in path order, source side first.
        /// </summary>
        private Bqwq dummyNodesByEdge;

        /// <summary>
        /// Converted edges in the order ojeb met them; ijei walks this list.
        /// </summary>
        private Phhn convertedEdges;

        private bool convertAffectedEdges;

        private bool adaptPortData;

        private bool adaptGroupData;

        /// <summary>
        /// Key of the affected-edges data, read and written through PjkK; defaults to ElHJ.FlHt.
        /// </summary>
        internal object RqZC;

        /// <summary>
        /// Uses dummy size 1 and no core layout.
        /// </summary>
        public kqZi() : this(1d)
        {
        }

        public kqZi([CanBeNull] jAYF core) : this(1d)
        {
            coreLayout = core;
        }

        /// <param name="size">the size of the dummy nodes. Must be non-negative</param>
        public kqZi(double size)
        {
            // Zero size is allowed; only negative sizes throw.
            if (size < 0d)
            {
                throw new System.ArgumentException("Size must be non-negative");
            }
            dummySize = size;
            convertAffectedEdges = true;
            adaptPortData = true;
            adaptGroupData = true;
            RqZC = ElHJ.FlHt;
        }

        public virtual void ApplyLayout([NotNull] LqyC graph)
        {
            // ojeb and ijei must bracket the core call: the core layout sees only segments and
            // dummies, and ijei needs the maps ojeb built.
            if (coreLayout != null)
            {
                ojeb(graph);
                coreLayout.ApplyLayout(graph);
                ijei(graph);
            }
        }

        protected virtual void ojeb([NotNull] LqyC graph)
        {
            dummyNodesByEdge = new Bqwq();
            originalEdges = new Bqwq();
            convertedEdges = new Phhn();
            // With no provider under iqZM every edge is a candidate; otherwise only edges whose
            // value is true.
            IDataProvider selection = graph.ijb7(iqZM);
            fqJR edges = graph.Cjbp();
            while (edges.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                if (selection == null || selection.GetBool(edge))
                {
                    RAY7 edgeLayout = graph.Pj2h(edge);
                    // Edges without bends are left untouched and not recorded.
                    if (edgeLayout.Jjep() > 0)
                    {
                        Cqsf dummyNodes = new Cqsf();
                        dummyNodesByEdge.set_Item(edge, dummyNodes);
                        convertedEdges.Add(edge);
                        rAp6 previous = edge.Source;
                        for (int i = 0; i < edgeLayout.Jjep(); i++)
                        {
                            fhpl bend = edgeLayout.kje9(i);
                            rAp6 dummy = graph.tjbA();
                            eAYX dummyLayout = graph.yj2l(dummy);
                            dummyNodes.Add(dummy);
                            dummyLayout.Mjem(dummySize, dummySize);
                            // Centers the square dummy on the bend: with size 1 a bend at (100,
                            // 50) gives a top-left corner of (99.5, 49.5).
                            dummyLayout.Hje1(bend.rhp3 - dummySize * 0.5, bend.LhpO - dummySize * 0.5);
                            // Segments run previous to dummy, so an edge with n bends becomes n +
                            // 1 segments, each mapped back to the original in originalEdges.
                            zaldaNia.Algorithms.Edge segment = graph.fjbV(previous, dummy);
                            originalEdges.set_Item(segment, edge);
                            previous = dummy;
                        }
                        zaldaNia.Algorithms.Edge lastSegment = graph.fjbV(previous, edge.Target);
                        originalEdges.set_Item(lastSegment, edge);
                        // The original end points are copied onto the outer segments so the core
                        // layout sees the same port positions; the first segment is taken as the
                        // first dummy's CApn, the same edge ijei reads back.
                        graph.Pj2h(lastSegment).TargetPoint = edgeLayout.TargetPoint;
                        zaldaNia.Algorithms.Edge firstSegment = dummyNodes.CqsZ().CApn;
                        graph.Pj2h(firstSegment).SourcePoint = edgeLayout.SourcePoint;
                        // The hook runs while the original edge is still in the graph; xjbP then
                        // takes it out, paired with the Ajbj call in ijei.
                        vjs4(graph, edge, dummyNodes);
                        graph.xjbP(edge);
                    }
                }
                edges.fj57();
            }

            originalSourcePortData = graph.ijb7(Ulh1.Wlhm);
            // Each wrapper is installed only if the caller provided the data and the matching
            // adapt flag is on; the original provider is saved in either case.
            if (originalSourcePortData != null && ejsf())
            {
                IDataProvider provider = new kqZi.SourcePortDataProvider(this);
                graph.ujeh(Ulh1.Wlhm, provider);
            }
            originalTargetPortData = graph.ijb7(Ulh1.Rlhp);
            if (originalTargetPortData != null && ejsf())
            {
                IDataProvider provider = new kqZi.TargetPortDataProvider(this);
                graph.ujeh(Ulh1.Rlhp, provider);
            }
            originalSourceGroupData = graph.ijb7(Ulh1.ylh9);
            if (originalSourceGroupData != null && jjsD())
            {
                IDataProvider provider = new kqZi.SourceGroupDataProvider(this);
                graph.ujeh(Ulh1.ylh9, provider);
            }
            originalTargetGroupData = graph.ijb7(Ulh1.qlhU);
            if (originalTargetGroupData != null && jjsD())
            {
                IDataProvider provider = new kqZi.TargetGroupDataProvider(this);
                graph.ujeh(Ulh1.qlhU, provider);
            }
            object key = PjkK;
            originalAffectedEdges = graph.ijb7(key);
            if (originalAffectedEdges != null && Rjsy())
            {
                IDataProvider provider = new kqZi.AffectedEdgesProvider(this);
                graph.ujeh(PjkK, provider);
            }
        }

        protected virtual void ijei([NotNull] LqyC graph)
        {
            fqJR edges = convertedEdges.thhs();
            while (edges.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                // The original edge is put back first so its layout can receive the rebuilt path.
                graph.Ajbj(edge);
                RAY7 edgeLayout = graph.Pj2h(edge);
                Cqsf dummyNodes = (Cqsf)dummyNodesByEdge.get_Item(edge);
                qqOh points = new qqOh();
                rAp6 firstDummy = dummyNodes.CqsZ();
                rAp6 lastDummy = dummyNodes.mqsy();
                zaldaNia.Algorithms.Edge segment = firstDummy.CApn;
                // End points are read from the outer segments before the loop removes the dummies.
                fhpl targetPoint = graph.Pj2h(lastDummy.GApt).TargetPoint;
                fhpl sourcePoint = graph.Pj2h(firstDummy.CApn).SourcePoint;
                // Points are collected in path order: bends of the first segment, then per dummy
                // its center followed by the bends of its outgoing segment. With one bend and
                // straight segments the list holds just the dummy center.
                points.sqOo(graph.tja0(segment));
                gqJh dummies = dummyNodes.iqsw();
                while (dummies.vj5N())
                {
                    rAp6 dummy = dummies.qjnJ;
                    eAYX dummyLayout = graph.yj2l(dummy);
                    // Center is the top-left corner plus half of Aj2A and Vj2V.
                    points.Add(new fhpl(dummyLayout.X + 0.5 * dummyLayout.Aj2A, dummyLayout.Y + 0.5 * dummyLayout.Vj2V));
                    segment = dummy.GApt;
                    points.sqOo(graph.tja0(segment));
                    graph.ejbq(dummy);
                    dummies.fj57();
                }
                edgeLayout.SourcePoint = sourcePoint;
                edgeLayout.TargetPoint = targetPoint;
                graph.hjaE(edge, points);
                edges.fj57();
            }

            object key = PjkK;
            // Each key is removed first and the saved provider put back if there was one, so no
            // wrapper installed by ojeb outlives this call.
            graph.Ijbk(key);
            if (originalAffectedEdges != null)
            {
                graph.ujeh(key, originalAffectedEdges);
            }
            originalAffectedEdges = null;
            graph.Ijbk(Ulh1.Wlhm);
            if (originalSourcePortData != null)
            {
                graph.ujeh(Ulh1.Wlhm, originalSourcePortData);
            }
            originalSourcePortData = null;
            graph.Ijbk(Ulh1.Rlhp);
            if (originalTargetPortData != null)
            {
                graph.ujeh(Ulh1.Rlhp, originalTargetPortData);
            }
            originalTargetPortData = null;
            graph.Ijbk(Ulh1.ylh9);
            if (originalSourceGroupData != null)
            {
                graph.ujeh(Ulh1.ylh9, originalSourceGroupData);
            }
            originalSourceGroupData = null;
            graph.Ijbk(Ulh1.qlhU);
            if (originalTargetGroupData != null)
            {
                graph.ujeh(Ulh1.qlhU, originalTargetGroupData);
            }
            originalTargetGroupData = null;
            // Clearing the maps means the wrappers must not be queried after ijei; they are no
            // longer registered by then.
            originalEdges = null;
            dummyNodesByEdge = null;
            convertedEdges = null;
        }

        /// <summary>
        /// Only the first segment shares its source with the original edge; later segments start at
        /// a dummy.
        /// </summary>
        private bool IsFirstSegment(zaldaNia.Algorithms.Edge edge, Bqwq edgeMap)
        {
            return edge.Source == ((zaldaNia.Algorithms.Edge) edgeMap.get_Item(edge)).Source;
        }

        /// <summary>
        /// Only the last segment shares its target with the original edge; earlier segments end at
        /// a dummy.
        /// </summary>
        private bool IsLastSegment(zaldaNia.Algorithms.Edge edge, Bqwq edgeMap)
        {
            return edge.Target == ((zaldaNia.Algorithms.Edge) edgeMap.get_Item(edge)).Target;
        }

        /// <summary>
        /// The core layout method that is called after this stage.
        /// </summary>
        /// <remarks>
        /// If this property is set to <c>null</c> this stage does nothing.
        /// </remarks>
        /// <returns>the current core layout. (Default: <c>null</c>)</returns>
        [CanBeNull]
        public virtual jAYF fjMc
        {
            get
            {
                return coreLayout;
            }
            set
            {
                this.coreLayout = value;
            }
        }

        /// <returns>
        /// <c>true</c> if the group data of converted edges is adapted to the inserted edges, <c>false</c>
        /// otherwise. (Default: <c>true</c>)
        /// </returns>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool jjsD() {
            return adaptGroupData;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual void ejs8(bool value) {
            adaptGroupData = value;
        }

        /// <returns>
        /// <c>true</c> if the port data of converted edges is adapted to the inserted edges, <c>false</c>
        /// otherwise. (Default: <c>true</c>)
        /// </returns>
        /// <seealso cref="Ujsw"/>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool ejsf() {
            return adaptPortData;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual void Ujsw(bool value) {
            adaptPortData = value;
        }

        /// <returns><c>true</c> iff the affected edges data is adapted to the inserted edges; otherwise, <c>false</c>. (Default:<c>true</c>)
        /// </returns>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool Rjsy() {
            return convertAffectedEdges;
        }

        /// <param name="value"><c>true</c> iff the affected edges data should be adapted; otherwise, <c>false</c></param>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void pjsS(bool value) {
            convertAffectedEdges = value;
        }

        /// <summary>
        /// Descendant classes may implement their own handling of converted edges.
        /// </summary>
        /// <remarks>
        /// Called after the bends of the given edge have been replaced by the passed dummy nodes.
        /// </remarks>
        /// <param name="graph">the layout being processed</param>
        /// <param name="edge">the converted edge</param>
        /// <param name="dummyNodes">the dummy nodes defining respective edge bends</param>
        protected virtual void vjs4([NotNull] LqyC graph, [NotNull] zaldaNia.Algorithms.Edge edge, [NotNull] Cqsf dummyNodes) {
        }

        /// <summary>
        /// Gets the key used to mark edges that may be affected by conversions.
        /// </summary>
        /// <returns>the key of the data that marks affected edges</returns>
        [NotNull]
        public virtual object PjkK
        {
            get
            {
                return this.RqZC;
            }
            set
            {
                // Null is rejected because the key is used to look up and register data on the
                // graph.
                if (value == null)
                {
                    throw new System.ArgumentException("null");
                }
                this.RqZC = value;
            }
        }

        [NotNull]
        public static readonly phhg<bool> iqZM = new phhg<bool>(typeof(kqZi), "BendConverter", "DefaultAffectedEdgesDpKey");

      private sealed class SourcePortDataProvider : DataProviderBase
      {
        private readonly kqZi owner;

        public SourcePortDataProvider(kqZi parent)
        {
          this.owner = parent;
        }

        /// <summary>
        /// Non-segments pass through to the original provider; a segment gets the original edge's
        /// source port data only if it is the first one, all others get null.
        /// </summary>
        public override object Get(object o)
        {
          object image = owner.originalEdges.get_Item(o);
          if (image == null)
            return owner.originalSourcePortData.Get(o);

          zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)o;
          return owner.IsFirstSegment(edge, owner.originalEdges) ? owner.originalSourcePortData.Get(image) : null;
        }
      }

      private sealed class TargetPortDataProvider : DataProviderBase
      {
        private readonly kqZi owner;

        public TargetPortDataProvider(kqZi parent)
        {
          this.owner = parent;
        }

        /// <summary>
        /// Mirror of the source case: only the last segment, whose target equals the original
        /// target, inherits the target port data.
        /// </summary>
        public override object Get(object o)
        {
          object image = owner.originalEdges.get_Item(o);
          if (image == null)
            return owner.originalTargetPortData.Get(o);

          zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)o;
          return owner.IsLastSegment(edge, owner.originalEdges) ? owner.originalTargetPortData.Get(image) : null;
        }
      }

      private sealed class SourceGroupDataProvider : DataProviderBase
      {
        private readonly kqZi owner;

        public SourceGroupDataProvider(kqZi parent)
        {
          this.owner = parent;
        }

        /// <summary>
        /// Same rule as source ports, applied to source group data.
        /// </summary>
        public override object Get(object o)
        {
          object image = owner.originalEdges.get_Item(o);
          if (image == null)
            return owner.originalSourceGroupData.Get(o);

          zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)o;
          return owner.IsFirstSegment(edge, owner.originalEdges) ? owner.originalSourceGroupData.Get(image) : null;
        }
      }

      private sealed class TargetGroupDataProvider : DataProviderBase
      {
        private readonly kqZi owner;

        public TargetGroupDataProvider(kqZi parent)
        {
          this.owner = parent;
        }

        /// <summary>
        /// Same rule as target ports, applied to target group data.
        /// </summary>
        public override object Get(object o)
        {
          object image = owner.originalEdges.get_Item(o);
          if (image == null)
            return owner.originalTargetGroupData.Get(o);

          zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)o;
          return owner.IsLastSegment(edge, owner.originalEdges) ? owner.originalTargetGroupData.Get(image) : null;
        }
      }

      private sealed class AffectedEdgesProvider : DataProviderBase
      {
        private readonly kqZi owner;

        public AffectedEdgesProvider(kqZi parent)
        {
          this.owner = parent;
        }

        /// <summary>
        /// Every segment inherits the affected flag of its original edge, unlike port and group
        /// data, which go only to the end segments.
        /// </summary>
        public override bool GetBool(object o)
        {
          object image = owner.originalEdges.get_Item(o);
          return image == null ? owner.originalAffectedEdges.GetBool(o) : owner.originalAffectedEdges.GetBool(image);
        }
      }
    }
}
