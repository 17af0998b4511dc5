/*
 * Manages group nodes for a layered layout. A tree of vqjC entries rooted at rootGroup answers
 * parent, child and descendant queries, and most steps return early unless t() reports true. The
 * steps replace edge ends at group nodes with connector nodes on chosen layers, compact and split
 * layers around groups, reroute port edges to the GroupBegin and GroupEnd border nodes, and
 * finally turn border coordinates into group boxes. Shared undo state (originalSources,
 * originalTargets, pendingRestores, insertedLayers, originalBounds) lets a(LqyC), p(), DjeX() and
 * Kj26() reverse those edits. c() and d() bracket each other, and BjeZ() ends the phase.
 */
using System;
using System.Collections.Generic;
using Edge = zaldaNia.Algorithms.Edge;

namespace qAP9
{
    internal partial class wqYi
    {
        /// <summary>
        /// Edges that a(LqyC, pVhg) took out of the graph because both ends are GroupConnector
        /// nodes of one group sharing the same port object, with WjIf() or TjIZ() true. a(TVhJ,
        /// Nq0S) puts them back and routes them.
        /// </summary>
        internal readonly Phhn cqYN;

        /// <summary>
        /// The layout graph that every step reads and edits; node coordinates, sizes and edge
        /// endpoints all change through it.
        /// </summary>
        internal LqyC eqY7;

        /// <summary>
        /// Layout data. rjgw(node) yields node data, with the type in Wjg7, the layer index in
        /// JjgX() and the owning group in kjge(). Ajgf(edge) yields edge data, including its ports
        /// yjt7() at the source and yjtk() at the target.
        /// </summary>
        internal pVhg YqYk;

        /// <summary>
        /// Fallback source of rank objects (NlyK) for nodes whose own node data has none. b()
        /// reports true only when this is set, and c(rAp6), d(rAp6) and f(TVhJ) depend on it.
        /// </summary>
        internal IDataProvider gqYc;

        /// <summary>
        /// Used by c() and d() in place of groupHider when t() is false; in that case d() relies on
        /// c() having created it.
        /// </summary>
        internal xlQW TqYd;

        /// <summary>
        /// The provider that was registered on the graph under LlQv.KlQe when this object was
        /// built. The constructor covers it with a GroupNodeMarker, and BjeZ() puts it back.
        /// </summary>
        internal IDataProvider oqYx;

        /// <summary>
        /// Cquu undo records made by a(TVhJ, Nq0S). They are cleared at the start of each such call
        /// and replayed by p() to return rerouted edge ends to their connector nodes.
        /// </summary>
        private qqOh pendingRestores;

        /// <summary>
        /// Created by c() when t() is true and released by d(), so it is non-null only between
        /// those two calls.
        /// </summary>
        private chOO groupHider;

        /// <summary>
        /// Root of the group tree. rootGroup.hquF maps a node to its vqjC entry, and rootGroup.qquT
        /// lists the entries; e(TVhJ) skips rootGroup explicitly while walking that list. BjeZ()
        /// sets this to null.
        /// </summary>
        private aqup rootGroup;

        /// <summary>
        /// Written only through a(double), which rejects negatives, and read through l().
        /// </summary>
        private double minimumDistance;

        /// <summary>
        /// For edges whose source c(TVhJ, Iqqv) moved from a connector onto a border node, this
        /// holds the connector the edge had before, so a(LqyC) can move the end back.
        /// </summary>
        private readonly XqXT originalSources;

        /// <summary>
        /// For edges whose target c(TVhJ, Iqqv) moved from a connector onto a border node, this
        /// holds the connector the edge had before, so a(LqyC) can move the end back.
        /// </summary>
        private readonly XqXT originalTargets;

        /// <summary>
        /// Memo of the [smallest, largest] rank objects, compared by wYUV(), among each group's
        /// descendants. EnsureRankBounds fills it lazily and returns at once for a group already
        /// present. It is also handed to rootGroup during the ordering passes.
        /// </summary>
        private readonly Vqa3 descendantRanks;

        /// <summary>
        /// Layers created by CreateLayers during the last a(TVhJ, pVhg, Iqqv, bool). DjeX() removes
        /// them and resets this to null.
        /// </summary>
        private IList<object> insertedLayers;

        /// <summary>
        /// Set when a connector was built flipped, or an edge at a connector was flagged as
        /// flipped, in a(TVhJ, Iqqv, ...). a(TVhJ, pVhg, Iqqv, bool) does nothing unless this or
        /// its splitAll argument is true.
        /// </summary>
        private bool hasFlippedConnectors;

        /// <summary>
        /// Each node's bounds (QjaU) as b(IDataProvider) found them, before fixed bounds were
        /// applied; Kj26() writes them back.
        /// </summary>
        private NqCc originalBounds;

        /// <summary>
        /// Per-edge flag built by b(LqyC, pVhg) and widened along edge chains by c(LqyC, pVhg). It
        /// stays null until then, and b(Edge) reads a null map as false.
        /// </summary>
        private XqXT groupCrossingEdges;

        /// <summary>
        /// Edges carrying a value under rlDQ.Xl8u, collected by b(LqyC) and handed out by rj5e().
        /// It stays null until b(LqyC) finds that provider.
        /// </summary>
        private Phhn markedEdges;

        /// <summary>
        /// Side code per connector node. 0 means it was placed on its group's first layer, 1 on its
        /// last layer, 2 on the other endpoint's layer, and -1 in the middle of two overlapping
        /// group spans. NjeW, a(Edge, pVhg) and the layer splitting treat 0 as on top.
        /// </summary>
        private NqCc connectorSides;

        /// <summary>
        /// Supplies starting positions in a(qqOh[], int[], bool) when no order is given; it is
        /// constructed once with 0L.
        /// </summary>
        private SqD1 random;

        /// <summary>
        /// Provider set by a(IDataProvider) and returned by f(). The positioning passes hand it to
        /// rootGroup together with each layer's node positions.
        /// </summary>
        internal IDataProvider aqYw;

        /// <summary>
        /// Starts true; it is read by GjMK() and written by a(bool).
        /// </summary>
        private bool enabled = true;

        /// <summary>
        /// Builds rootGroup from graph and layoutData right away, so f, BjeZ, Kj26 and the other
        /// tree queries work as soon as the object exists. rankProvider may be null, which makes
        /// b() false.
        /// </summary>
        internal wqYi(LqyC graph, pVhg layoutData, IDataProvider rankProvider)
        {
            this.cqYN = new Phhn();
            this.pendingRestores = new qqOh();
            this.random = new SqD1(0L);
            this.eqY7 = graph;
            this.YqYk = layoutData;
            this.gqYc = rankProvider;
            this.rootGroup = new aqup(this, graph, layoutData);
            this.descendantRanks = new Vqa3();
            // Both endpoint maps start empty. c(TVhJ, Iqqv) fills them and a(LqyC) reads them.
            this.originalSources = uhOT.ahOd();
            this.originalTargets = uhOT.ahOd();
            this.originalBounds = uhOT.chOk();
            this.connectorSides = uhOT.chOk();
            // A provider already present under LlQv.KlQe is saved and covered by a
            // GroupNodeMarker. When none is present nothing is registered, and BjeZ() then has
            // nothing to put back.
            this.oqYx = graph.ijb7(LlQv.KlQe);
            if (this.oqYx != null)
            {
                IDataProvider marker = new GroupNodeMarker(this);
                graph.ujeh(LlQv.KlQe, marker);
            }
        }

        /// <summary>
        /// True when a rank provider was passed in. Without one, c(rAp6) and d(rAp6) return null
        /// and f(TVhJ) does nothing.
        /// </summary>
        internal virtual bool b()
        {
            return this.gqYc != null;
        }

        /// <summary>
        /// With t() true, hands each group entry's Qqjt that is currently in a graph to a new chOO.
        /// Otherwise a new xlQW processes the whole graph through KYu6. d() reverses whichever path
        /// ran, and Kj26() relies on that pairing.
        /// </summary>
        public virtual void c()
        {
            if (this.t())
            {
                this.groupHider = new chOO(this.eqY7);
                // The Graph check skips entries whose Qqjt is null or is not currently part of a
                // graph.
                for (int i = 0; i < this.rootGroup.qquT.Count; i++)
                {
                    vqjC group = (vqjC)this.rootGroup.qquT[i];
                    if (group.Qqjt != null && group.Qqjt.Graph != null)
                    {
                        this.groupHider.xjbP(group.Qqjt);
                    }
                }
            }
            else
            {
                this.TqYd = new xlQW(null);
                this.TqYd.KYu6(this.eqY7);
            }
        }

        /// <summary>
        /// Reverses c(): either releases the chOO through xY6i() and clears groupHider, or calls
        /// HYFV on the xlQW that c() created.
        /// </summary>
        public virtual void d()
        {
            if (this.t())
            {
                // groupHider is null when c() has not run since the last d(), so a repeated d()
                // does nothing on this path.
                if (this.groupHider != null)
                {
                    this.groupHider.xY6i();
                    this.groupHider = null;
                }
            }
            else
            {
                this.TqYd.HYFV(this.eqY7);
            }
        }

        /// <summary>
        /// Same as a(layers, marks) with marks set to null.
        /// </summary>
        internal virtual void a(TVhJ layers)
        {
            this.a(layers, (NqCc)null);
        }

        /// <summary>
        /// Hands the layer list and the optional per-node marks to rootGroup; nothing happens
        /// unless t() is true.
        /// </summary>
        internal virtual void a(TVhJ layers, NqCc marks)
        {
            if (!this.t())
            {
                return;
            }
            this.rootGroup.a(layers, marks);
        }

        internal virtual void a(xqHP helper)
        {
            if (!this.t())
            {
                return;
            }
            this.rootGroup.a(this.YqYk, helper);
        }

        internal virtual void b(TVhJ layers)
        {
            if (!this.t())
            {
                return;
            }
            this.rootGroup.a(this.YqYk);
        }

        internal virtual void c(TVhJ layers)
        {
            if (!this.t())
            {
                return;
            }
            this.rootGroup.a(layers, this.YqYk, this.rootGroup);
        }

        internal virtual void d(TVhJ layers)
        {
            if (!this.t())
            {
                return;
            }
            this.rootGroup.b(layers, this.YqYk);
        }

        /// <summary>
        /// Turns border-node coordinates into group boxes. Each GroupBegin and GroupEnd node
        /// outside SourceGroupLayer and TargetGroupLayer layers adds a point to its group entry's
        /// TqYj box. The first such point creates the box with zero size. The last loop reads TqYj
        /// on every entry except rootGroup, so each of those entries must have received at least
        /// one point.
        /// </summary>
        internal virtual void e(TVhJ layers)
        {
            if (!this.t())
            {
                return;
            }
            for (int layerIndex = 0; layerIndex < layers.Size(); layerIndex++)
            {
                UVhs layer = layers.Hjgy(layerIndex);
                if (layer.Wjg7 == olD3.SourceGroupLayer || layer.Wjg7 == olD3.TargetGroupLayer)
                {
                    continue;
                }
                for (HhGx cell = layer.fj5h.kqOD; cell != null; cell = cell.ShGg())
                {
                    rAp6 node = (rAp6)cell.AhGX;
                    oVhv nodeData = this.YqYk.rjgw(node);
                    if (nodeData.Wjg7 != HierarchicNodeType.GroupBegin && nodeData.Wjg7 != HierarchicNodeType.GroupEnd)
                    {
                        continue;
                    }
                    // Begin nodes contribute their left x (nja3) and end nodes their left x plus
                    // width (rjam), so the box reaches from the begin node's left to the end
                    // node's right. Each point's y is the node's rjaO.
                    double x = this.eqY7.nja3(node);
                    if (nodeData.Wjg7 == HierarchicNodeType.GroupEnd)
                    {
                        x += this.eqY7.rjam(node);
                    }
                    vqjC group = this.BjeZ(nodeData.kjge());
                    if (group.TqYj != null)
                    {
                        group.TqYj.Add(x, this.eqY7.rjaO(node));
                    }
                    else
                    {
                        group.TqYj = new DqDb(x, this.eqY7.rjaO(node), 0.0, 0.0);
                    }
                    // On the group's top layer (wqYO) the box is stretched up by aqYY, and on its
                    // bottom layer (BqY1) it is stretched down by IqYu. b(Eq1q, ...) derives both
                    // values from segment positions. Example: a begin node at y 100 with distance
                    // 10 and upper position 80 gets aqYY 30, so the point lands at 100 - 30 = 70,
                    // which is 80 - 10.
                    if (nodeData.Wjg7 == HierarchicNodeType.GroupBegin && group.wqYO == layer)
                    {
                        group.TqYj.Add(x, this.eqY7.rjaO(node) - group.aqYY);
                    }
                    if (nodeData.Wjg7 == HierarchicNodeType.GroupBegin && group.BqY1 == layer)
                    {
                        group.TqYj.Add(x, this.eqY7.rjaO(node) + group.IqYu);
                    }
                }
            }
            // Writes each box back to its Qqjt node. Sizes are raised to at least 1, so a box
            // built from a single point still gives a 1 by 1 node.
            IIterator groups = this.rootGroup.qquT.ri();
            while (groups.HasNext())
            {
                vqjC group = (vqjC)groups.Next();
                if (group == this.rootGroup)
                {
                    continue;
                }
                this.eqY7.Mjem(group.Qqjt, Math.Max(1.0, group.TqYj.Aj2A), Math.Max(1.0, group.TqYj.Vj2V));
                this.eqY7.Hje1(group.Qqjt, group.TqYj.X, group.TqYj.Y);
            }
        }

        /// <summary>
        /// Compacts layers group by group. It collects the topmost ancestor of every member node
        /// and runs CompactGroup once on each distinct one that is a group. Then it drops layers
        /// whose node list reports kqOp(). It needs both t() and a rank provider, because
        /// CompactGroup compares descendant ranks.
        /// </summary>
        internal virtual void f(TVhJ layers)
        {
            if (!this.t() || !this.b())
            {
                return;
            }
            IList<object> topLevelNodes = new Cqsf();
            // TopLevelCollector climbs from each member to the top, so a top-level group is added
            // once per member node under it. The handled set below makes sure each is processed
            // only once.
            this.VisitMembers(this.rootGroup, new TopLevelCollector(this, topLevelNodes));
            Iqap handled = new Iqap();
            IIterator cursor = mqf8.c<object>(topLevelNodes);
            while (cursor.HasNext())
            {
                rAp6 node = (rAp6)cursor.Next();
                if (handled.c(node))
                {
                    continue;
                }
                handled.b(node);
                if (this.f(node))
                {
                    this.CompactGroup(node, layers);
                }
            }
            // Runs from the last index down, so removing a layer does not shift the indices still
            // to be checked.
            int index = layers.Size();
            while (index-- > 0)
            {
                if (layers.Hjgy(index).fj5h.kqOp())
                {
                    layers.Remove(index);
                }
            }
        }

        /// <summary>
        /// Moves a group's nodes so that ranked nodes which do not belong to the group no longer
        /// sit inside its layer span. A non-member conflicts when its rank lies strictly between
        /// the group's descendant rank bounds, or lies on a bound that its own parent group
        /// contradicts. If conflicts exist, the group's nodes and any other groups owning
        /// conflicting nodes are put into fresh layers around them. Child groups are compacted
        /// afterwards against the resulting layers.
        /// </summary>
        private void CompactGroup(rAp6 group, TVhJ layers)
        {
            vqjC groupInfo = this.BjeZ(group);
            if (groupInfo == null)
            {
                return;
            }
            // minRank and maxRank are the smallest and largest descendant ranks. With no ranked
            // descendant both are 0, so no node can fall strictly between them.
            rAp6 parent = this.Kj26(group);
            NlyK constraint = this.c(group);
            int minRank = constraint != null ? constraint.wYUV() : 0;
            constraint = this.d(group);
            int maxRank = constraint != null ? constraint.wYUV() : 0;
            // Hqjn and Jqjs are the group's first and last layers, and buckets gets one list per
            // layer in that span. Example: layers 4 to 7 give 4 buckets, indexed layer - 4.
            int lastLayer = groupInfo.Jqjs.jjg4();
            int firstLayer = groupInfo.Hqjn.jjg4();
            qqOh[] buckets = new qqOh[lastLayer - firstLayer + 1];
            int spanStart = int.MaxValue;
            int spanEnd = int.MinValue;
            bool hasSpan = false;
            IList<object> outliers = new Cqsf();
            Iqap outlierSet = new Iqap();
            IList<object> movedGroups = new Cqsf();
            Iqap movedGroupSet = new Iqap();
            for (int layerIndex = firstLayer; layerIndex < lastLayer + 1; layerIndex++)
            {
                buckets[layerIndex - firstLayer] = new qqOh();
                gqJh cursor = layers.Hjgy(layerIndex).fj5h.iqsw();
                while (cursor.vj5N())
                {
                    rAp6 node = cursor.qjnJ;
                    constraint = this.YqYk.rjgw(node).qjgI();
                    // Descendants of the group are collected per layer. Other nodes are tested
                    // only when their own node data carries a rank (qjgI()); ranks from gqYc are
                    // not consulted for them.
                    if (this.a(node, group))
                    {
                        buckets[layerIndex - firstLayer].Add(node);
                    }
                    else if (constraint != null)
                    {
                        int rank = constraint.wYUV();
                        bool conflicts = false;
                        // A rank strictly between the bounds always conflicts. Example: with
                        // bounds 2 and 6, rank 4 conflicts, while rank 2 or 6 conflicts only
                        // through the parent checks below. When minRank equals maxRank, those
                        // parent checks are skipped as well.
                        if (minRank < rank && maxRank > rank)
                        {
                            conflicts = true;
                        }
                        else if (minRank != maxRank)
                        {
                            rAp6 nodeParent = this.Kj26(node);
                            if (nodeParent != null)
                            {
                                // At the lower bound, the node conflicts when its parent group
                                // also holds something ranked above minRank. At the upper bound,
                                // it conflicts when its parent holds something ranked below
                                // maxRank.
                                if (minRank == rank)
                                {
                                    NlyK upper = this.d(nodeParent);
                                    conflicts |= upper != null && upper.wYUV() > minRank;
                                }
                                if (maxRank == rank)
                                {
                                    NlyK lower = this.c(nodeParent);
                                    conflicts |= lower != null && lower.wYUV() < maxRank;
                                }
                            }
                        }
                        if (conflicts && !outlierSet.c(node))
                        {
                            outliers.Add(node);
                            outlierSet.b(node);
                            rAp6 outlierGroup = this.Kj26(node);
                            // An outlier inside a group other than the compacted group's parent
                            // drags that whole group along. spanStart and spanEnd grow to cover
                            // the layer spans of all such groups, and hasSpan records that at
                            // least one entry was found.
                            if (outlierGroup != null && outlierGroup != parent && !movedGroupSet.c(outlierGroup))
                            {
                                movedGroups.Add(outlierGroup);
                                movedGroupSet.b(outlierGroup);
                                vqjC outlierInfo = this.BjeZ(outlierGroup);
                                if (outlierInfo != null)
                                {
                                    if (spanStart > outlierInfo.Hqjn.jjg4())
                                    {
                                        spanStart = outlierInfo.Hqjn.jjg4();
                                        hasSpan = true;
                                    }
                                    if (spanEnd < outlierInfo.Jqjs.jjg4())
                                    {
                                        spanEnd = outlierInfo.Jqjs.jjg4();
                                        hasSpan = true;
                                    }
                                }
                            }
                        }
                    }
                    cursor.fj57();
                }
            }
            if (!mqf8.b<object>(outliers))
            {
                bool above = false;
                bool below = false;
                int lowestAbove = int.MinValue;
                int highestBelow = int.MaxValue;
                // inside holds every descendant of the group within its span. It is used to count
                // how each outlier is linked to the group.
                Iqap inside = new Iqap();
                for (int i = 0; i < buckets.Length; i++)
                {
                    qqOh bucket = buckets[i];
                    for (int j = 0; j < bucket.Count; j++)
                    {
                        inside.b(bucket[j]);
                    }
                }
                IIterator outlierCursor = mqf8.c<object>(outliers);
                while (outlierCursor.HasNext())
                {
                    rAp6 outlier = (rAp6)outlierCursor.Next();
                    rAp6 outlierParent = this.Kj26(outlier);
                    // Only outliers sharing the compacted group's parent, or having no parent,
                    // decide where the group goes. Outliers in other groups are handled by moving
                    // those groups instead.
                    if (outlierParent != null && outlierParent != parent)
                    {
                        continue;
                    }
                    int outlierLayer = this.YqYk.rjgw(outlier).JjgX();
                    // lowestAbove ends as the largest layer index among outliers placed above the
                    // group, and highestBelow as the smallest layer index among those placed below
                    // it.
                    if (this.BelongsAbove(inside, outlier))
                    {
                        above = true;
                        if (lowestAbove < outlierLayer)
                        {
                            lowestAbove = outlierLayer;
                        }
                    }
                    else
                    {
                        below = true;
                        if (highestBelow > outlierLayer)
                        {
                            highestBelow = outlierLayer;
                        }
                    }
                }
                // extent is the number of layers covered by the moved groups. Example: spans 3..5
                // and 4..8 give 8 - 3 + 1 = 6. With no recorded span it is 1.
                int extent = hasSpan ? spanEnd - spanStart + 1 : 1;
                qqOh[] upperParts = new qqOh[extent];
                qqOh[] lowerParts = new qqOh[extent];
                for (int i = 0; i < extent; i++)
                {
                    upperParts[i] = new qqOh();
                    lowerParts[i] = new qqOh();
                }
                IIterator groupCursor = mqf8.c<object>(movedGroups);
                while (groupCursor.HasNext())
                {
                    rAp6 movedGroup = (rAp6)groupCursor.Next();
                    // A group nested inside another moved group is carried along by its ancestor's
                    // MoveToBuckets recursion, so it is skipped here.
                    if (this.HasAncestorIn(movedGroup, movedGroupSet))
                    {
                        continue;
                    }
                    // A moved group goes to upperParts when, counted within the compacted group's
                    // layer range, its descendants have no more incoming links from earlier layers
                    // than outgoing links to later layers.
                    if (this.BelongsAboveWithin(this.i(movedGroup), firstLayer, lastLayer))
                    {
                        this.MoveToBuckets(movedGroup, layers, upperParts, spanStart);
                    }
                    else
                    {
                        this.MoveToBuckets(movedGroup, layers, lowerParts, spanStart);
                    }
                }
                // start is where the compacted group's layers begin. With outliers on both sides
                // it is the rounded-up midpoint, so 3 and 8 give 11 / 2 + 1 = 6. With outliers
                // only above it is one past the last of them, with outliers only below it is the
                // first of them, and with neither it stays firstLayer.
                int start;
                if (above && below)
                {
                    int sum = lowestAbove + highestBelow;
                    start = sum % 2 == 0 ? sum / 2 : sum / 2 + 1;
                }
                else if (above)
                {
                    start = lowestAbove + 1;
                }
                else if (below)
                {
                    start = highestBelow;
                }
                else
                {
                    start = firstLayer;
                }
                int next;
                if (above || below)
                {
                    // All descendants are first taken out of their current layers. Each bucket not
                    // reporting kqOp() then fills the layer HjgS(olD3.Normal, start + next)
                    // returns. next counts only those buckets, so skipped buckets use no index.
                    for (int i = 0; i < buckets.Length; i++)
                    {
                        if (buckets[i].kqOp())
                        {
                            continue;
                        }
                        UVhs layer = layers.Hjgy(firstLayer + i);
                        WVYw it = buckets[i].Cursor();
                        while (it.vj5N())
                        {
                            layer.Remove((rAp6)it.sj55);
                            it.fj57();
                        }
                    }
                    next = 0;
                    for (int i = 0; i < buckets.Length; i++)
                    {
                        if (buckets[i].kqOp())
                        {
                            continue;
                        }
                        UVhs newLayer = layers.HjgS(olD3.Normal, start + next);
                        WVYw it = buckets[i].Cursor();
                        while (it.vj5N())
                        {
                            newLayer.Add((rAp6)it.sj55);
                            it.fj57();
                        }
                        next++;
                    }
                    // next ends just after the last index used for the group's own nodes, and the
                    // lower parts of moved groups start there. When no outlier was placed above or
                    // below, the lower parts start after lastLayer instead.
                    next += start;
                }
                else
                {
                    next = lastLayer + 1;
                }
                for (int i = 0; i < extent; i++)
                {
                    UVhs newLayer = layers.HjgS(olD3.Normal, next + i);
                    WVYw it = lowerParts[i].Cursor();
                    while (it.vj5N())
                    {
                        newLayer.Add((rAp6)it.sj55);
                        it.fj57();
                    }
                }
                // Upper parts of moved groups are placed from start, the same index at which the
                // group's own nodes began.
                for (int i = 0; i < extent; i++)
                {
                    UVhs newLayer = layers.HjgS(olD3.Normal, start + i);
                    WVYw it = upperParts[i].Cursor();
                    while (it.vj5N())
                    {
                        newLayer.Add((rAp6)it.sj55);
                        it.fj57();
                    }
                }
                // Refreshes the group tree for the edited layer list before child groups are
                // processed.
                this.a(layers);
            }
            // Children are compacted after their parent, so each one sees the layers as the parent
            // step left them.
            gqJh children = this.sj2T(group).iqsw();
            while (children.vj5N())
            {
                if (this.f(children.qjnJ))
                {
                    this.CompactGroup(children.qjnJ, layers);
                }
                children.fj57();
            }
        }

        /// <summary>
        /// Counts edges into node from group members on the same or an earlier layer (fromAbove),
        /// and edges out of node to group members on the same or a later layer (toBelow). Returns
        /// true, meaning the node goes above the group, when fromAbove &lt;= toBelow. A tie such as
        /// 1 and 1 therefore also gives true.
        /// </summary>
        private bool BelongsAbove(Iqap inside, rAp6 node)
        {
            int fromAbove = 0;
            int toBelow = 0;
            int nodeLayer = this.YqYk.rjgw(node).JjgX();
            for (fqJR inEdges = node.mApB(null); inEdges.vj5N(); inEdges.fj57())
            {
                rAp6 source = inEdges.SjnK.Source;
                if (inside.c(source) && this.YqYk.rjgw(source).JjgX() <= nodeLayer)
                {
                    fromAbove++;
                }
            }
            for (fqJR outEdges = node.BApE(null); outEdges.vj5N(); outEdges.fj57())
            {
                rAp6 target = outEdges.SjnK.Target;
                if (inside.c(target) && this.YqYk.rjgw(target).JjgX() >= nodeLayer)
                {
                    toBelow++;
                }
            }
            return fromAbove <= toBelow;
        }

        /// <summary>
        /// Same test as BelongsAbove, but for a whole set of nodes. Only edges leaving the set
        /// count: incoming ones from layers minLayer..nodeLayer and outgoing ones to layers
        /// nodeLayer..maxLayer. Example: two inputs from layer 2 and one output to layer 9, with
        /// range 3..8, count 0 and 0 and give true.
        /// </summary>
        private bool BelongsAboveWithin(Cqsf nodes, int minLayer, int maxLayer)
        {
            int fromAbove = 0;
            int toBelow = 0;
            Iqap members = new Iqap((IEnumerable<object>)nodes);
            gqJh cursor = nodes.iqsw();
            while (cursor.vj5N())
            {
                int nodeLayer = this.YqYk.rjgw(cursor.qjnJ).JjgX();
                for (fqJR inEdges = cursor.qjnJ.mApB(null); inEdges.vj5N(); inEdges.fj57())
                {
                    rAp6 source = inEdges.SjnK.Source;
                    if (!members.c(source))
                    {
                        int sourceLayer = this.YqYk.rjgw(source).JjgX();
                        if (sourceLayer >= minLayer && sourceLayer <= nodeLayer)
                        {
                            fromAbove++;
                        }
                    }
                }
                for (fqJR outEdges = cursor.qjnJ.BApE(null); outEdges.vj5N(); outEdges.fj57())
                {
                    rAp6 target = outEdges.SjnK.Target;
                    if (!members.c(target))
                    {
                        int targetLayer = this.YqYk.rjgw(target).JjgX();
                        if (targetLayer <= maxLayer && targetLayer >= nodeLayer)
                        {
                            toBelow++;
                        }
                    }
                }
                cursor.fj57();
            }
            return fromAbove <= toBelow;
        }

        /// <summary>
        /// Recursively empties a group into buckets. Every non-group descendant is removed from its
        /// layer and appended to buckets[layer - firstLayer]; child groups contribute only their
        /// nodes. Each such layer must fall within firstLayer .. firstLayer + buckets.Length - 1.
        /// </summary>
        private void MoveToBuckets(rAp6 group, TVhJ layers, qqOh[] buckets, int firstLayer)
        {
            gqJh children = this.sj2T(group).iqsw();
            while (children.vj5N())
            {
                rAp6 child = children.qjnJ;
                if (this.f(child))
                {
                    this.MoveToBuckets(child, layers, buckets, firstLayer);
                }
                else
                {
                    int layerIndex = this.YqYk.rjgw(child).JjgX();
                    layers.Hjgy(layerIndex).Remove(child);
                    buckets[layerIndex - firstLayer].Add(child);
                }
                children.fj57();
            }
        }

        /// <summary>
        /// True when some proper ancestor of node (parent, grandparent and so on, via Kj26) is in
        /// candidates; node itself is not checked.
        /// </summary>
        private bool HasAncestorIn(rAp6 node, Iqap candidates)
        {
            for (rAp6 ancestor = this.Kj26(node); ancestor != null; ancestor = this.Kj26(ancestor))
            {
                if (candidates.c(ancestor))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Smallest descendant rank object of group, compared by wYUV(). Returns null when there is
        /// no rank provider or when no descendant has a rank.
        /// </summary>
        internal virtual NlyK c(rAp6 group)
        {
            if (this.b())
            {
                this.EnsureRankBounds(group);
                return ((NlyK[])this.descendantRanks.b(group))[0];
            }
            return null;
        }

        /// <summary>
        /// Largest descendant rank object of group, compared by wYUV(). Returns null when there is
        /// no rank provider or when no descendant has a rank.
        /// </summary>
        internal virtual NlyK d(rAp6 group)
        {
            if (this.b())
            {
                this.EnsureRankBounds(group);
                return ((NlyK[])this.descendantRanks.b(group))[1];
            }
            return null;
        }

        /// <summary>
        /// Lists the group nodes of the tree by expanding a worklist that starts from the top-level
        /// members. Non-group nodes are dropped, and each group's children are added to the
        /// worklist. Returns null when t() is false. b(IDataProvider) depends on the order of this
        /// list, because a group's box there counts only children already marked as resized.
        /// </summary>
        internal virtual Cqsf e()
        {
            Cqsf topLevel = this.sj2T((rAp6)null);
            if (topLevel == null)
            {
                return null;
            }
            Cqsf groups = new Cqsf();
            Cqsf pending = new Cqsf(topLevel);
            while (!pending.kqOp())
            {
                rAp6 node = pending.GqsS();
                if (this.f(node))
                {
                    groups.bqOR(node);
                    pending.WqOY(this.sj2T(node));
                }
            }
            return groups;
        }

        /// <summary>
        /// Computes and stores group's [min, max] rank pair. Child groups are resolved first and
        /// contribute their own pair. Plain children contribute their node data's rank or, if that
        /// is null, an NlyK from gqYc. A slot stays null when no descendant has a rank. Example:
        /// ranks 3 and 7 in a child group plus 5 directly give [3, 7].
        /// </summary>
        private void EnsureRankBounds(rAp6 group)
        {
            if (this.descendantRanks.c(group))
            {
                return;
            }
            NlyK[] bounds = new NlyK[2];
            gqJh children = this.sj2T(group).iqsw();
            while (children.vj5N())
            {
                if (this.f(children.qjnJ))
                {
                    this.EnsureRankBounds(children.qjnJ);
                    NlyK[] childBounds = (NlyK[])this.descendantRanks.b(children.qjnJ);
                    if (childBounds[0] != null && (bounds[0] == null || bounds[0].wYUV() > childBounds[0].wYUV()))
                    {
                        bounds[0] = childBounds[0];
                    }
                    if (childBounds[1] != null && (bounds[1] == null || bounds[1].wYUV() < childBounds[1].wYUV()))
                    {
                        bounds[1] = childBounds[1];
                    }
                }
                else
                {
                    NlyK rank = this.YqYk.rjgw(children.qjnJ).qjgI();
                    if (rank == null)
                    {
                        // Requires gqYc; callers only reach this through c(rAp6) and d(rAp6),
                        // which first check b().
                        object provided = this.gqYc.Get(children.qjnJ);
                        if (provided is NlyK)
                        {
                            rank = (NlyK)provided;
                        }
                    }
                    if (rank != null)
                    {
                        if (bounds[0] == null || bounds[0].wYUV() > rank.wYUV())
                        {
                            bounds[0] = rank;
                        }
                        if (bounds[1] == null || bounds[1].wYUV() < rank.wYUV())
                        {
                            bounds[1] = rank;
                        }
                    }
                }
                children.fj57();
            }
            this.descendantRanks.a(group, bounds);
        }

        /// <summary>
        /// Recomputes the group ordering state from the current layer order. It resets kqjS on
        /// every group with a span, records each node's index within its layer as its position, and
        /// lets rootGroup process each layer of its span with those positions, the f() provider and
        /// descendantRanks. It stops early when rootGroup has no first or last layer.
        /// </summary>
        internal virtual void Vjew(TVhJ layers)
        {
            if (!this.t())
            {
                return;
            }
            // positions is indexed by node index mApJ(), so every node index must be below qAm8().
            float[] positions = new float[this.eqY7.qAm8()];
            this.a(0, layers.Size());
            if (this.rootGroup.Hqjn == null || this.rootGroup.Jqjs == null)
            {
                return;
            }
            int first = this.rootGroup.Hqjn.jjg4();
            int last = this.rootGroup.Jqjs.jjg4();
            // One cache is shared by all layers of this pass.
            Vqa3 cache = new Vqa3();
            ((vqjC)this.rootGroup).a(first, last);
            for (int layerIndex = first; layerIndex <= last; layerIndex++)
            {
                qqOh layerNodes = layers.Hjgy(layerIndex).fj5h;
                int position = 0;
                for (HhGx cell = layerNodes.kqOD; cell != null; cell = cell.ShGg())
                {
                    rAp6 node = (rAp6)cell.AhGX;
                    positions[node.mApJ()] = position;
                    position++;
                }
                this.rootGroup.a(layerIndex, positions, this.f(), this.YqYk, true);
                this.rootGroup.a(layerIndex, true, this.descendantRanks, cache);
                ((vqjC)this.rootGroup).a(layerIndex, layerNodes.kqOD);
            }
            // sj2T() finishes the pass on rootGroup and on every entry.
            this.sj2T();
        }

        internal virtual void a(IDataProvider provider)
        {
            this.aqYw = provider;
        }

        internal virtual IDataProvider f()
        {
            return this.aqYw;
        }

        internal virtual void a(int layerIndex)
        {
            if (!this.t())
            {
                return;
            }
            ((vqjC)this.rootGroup).a(layerIndex);
        }

        /// <summary>
        /// Same pass as Vjew(TVhJ) over raw layer lists. Starting positions come from order when
        /// useOrder is set, and from this.random.c() values otherwise. After each layer,
        /// StorePositions writes the resulting order back, so order both feeds the pass and
        /// receives its result.
        /// </summary>
        internal virtual void a(qqOh[] layers, int[] order, bool useOrder)
        {
            if (!this.t())
            {
                return;
            }
            IDataProvider provider = this.f();
            float[] positions = new float[this.eqY7.qAm8()];
            if (useOrder)
            {
                for (int i = 0; i < positions.Length; i++)
                {
                    positions[i] = order[i];
                }
            }
            else
            {
                for (int i = 0; i < positions.Length; i++)
                {
                    positions[i] = this.random.c();
                }
            }
            // This pass reads rootGroup's first and last layer directly, so rootGroup must have a
            // span here.
            this.a(0, layers.Length);
            int first = this.rootGroup.Hqjn.jjg4();
            int last = this.rootGroup.Jqjs.jjg4();
            Vqa3 cache = new Vqa3();
            ((vqjC)this.rootGroup).a(first, last);
            for (int layerIndex = first; layerIndex <= last; layerIndex++)
            {
                qqOh layer = layers[layerIndex];
                this.rootGroup.a(layerIndex, positions, provider, this.YqYk, true);
                this.rootGroup.a(layerIndex, true, this.descendantRanks, cache);
                ((vqjC)this.rootGroup).a(layerIndex, layer.kqOD);
                this.StorePositions(layer, order);
            }
            this.sj2T();
        }

        /// <summary>
        /// Sets kqjS to -1 on every group whose whole span lies within firstLayer..lastLayer.
        /// Groups without a span, or reaching outside the range, keep their value. Vjew(TVhJ) and
        /// a(qqOh[], ...) pass 0 and the layer count, which covers every group with a span.
        /// </summary>
        internal virtual void a(int firstLayer, int lastLayer)
        {
            if (!this.t())
            {
                return;
            }
            Lqf3 groups = this.rootGroup.qquT;
            for (int i = groups.Count - 1; i >= 0; i--)
            {
                vqjC group = (vqjC)groups[i];
                if (group.Hqjn == null || group.Jqjs == null)
                {
                    continue;
                }
                if (group.Hqjn.jjg4() < firstLayer || group.Jqjs.jjg4() > lastLayer)
                {
                    continue;
                }
                group.kqjS = -1;
            }
        }

        /// <summary>
        /// Writes each node's 0-based index within layer into order at mApJ(). Example: a layer
        /// listing a, b, c stores 0, 1 and 2.
        /// </summary>
        private void StorePositions(qqOh layer, int[] order)
        {
            if (!this.t())
            {
                return;
            }
            int position = 0;
            for (HhGx cell = layer.kqOD; cell != null; cell = cell.ShGg())
            {
                rAp6 node = (rAp6)cell.AhGX;
                order[node.mApJ()] = position;
                position++;
            }
        }

        /// <summary>
        /// Single-layer form of the positioning pass, for callers that handle one layer at a time
        /// with their own positions array and cache.
        /// </summary>
        internal virtual void a(qqOh layer, int layerIndex, float[] positions, int[] order, bool flag, Vqa3 cache)
        {
            if (!this.t())
            {
                return;
            }
            IDataProvider provider = this.f();
            this.rootGroup.a(layerIndex, positions, provider, this.YqYk, flag);
            this.rootGroup.a(layerIndex, flag, this.descendantRanks, cache);
            ((vqjC)this.rootGroup).a(layerIndex, layer.kqOD);
            this.StorePositions(layer, order);
        }

        internal virtual void Vjew()
        {
            if (!this.t())
            {
                return;
            }
            this.rootGroup.c();
        }

        /// <summary>
        /// Ends the grouping phase: drops rootGroup and restores the provider saved by the
        /// constructor. t() reads rootGroup, so every other grouping call belongs before this one.
        /// </summary>
        internal virtual void BjeZ()
        {
            this.rootGroup = null;
            if (this.oqYx != null)
            {
                this.eqY7.ujeh(LlQv.KlQe, this.oqYx);
            }
        }

        /// <summary>
        /// Strips every edge from each GroupBegin and GroupEnd node. The loops repeat while YAp5()
        /// or XApW() is positive, so each kjbl call must detach that edge from the node.
        /// </summary>
        internal virtual void i()
        {
            if (!this.t())
            {
                return;
            }
            gqJh nodes = this.eqY7.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                HierarchicNodeType type = this.YqYk.rjgw(node).Wjg7;
                if (type == HierarchicNodeType.GroupBegin || type == HierarchicNodeType.GroupEnd)
                {
                    while (node.YAp5() > 0)
                    {
                        this.eqY7.kjbl(node.CApn);
                    }
                    while (node.XApW() > 0)
                    {
                        this.eqY7.kjbl(node.GApt);
                    }
                }
                nodes.fj57();
            }
        }

        /// <summary>
        /// Chains each group's border nodes from layer to layer. Walking layers in index order,
        /// each GroupBegin is linked by a new edge from the previous GroupBegin of the same group
        /// (ujgg()), and each GroupEnd likewise. New edges get a South port at the source and a
        /// North port at the target, and an existing edge between the pair (aApi) is not
        /// duplicated. Example: begin nodes in layers 2, 3 and 5 give edges 2 to 3 and 3 to 5.
        /// </summary>
        internal virtual void a(TVhJ layers, Iqqv factory)
        {
            if (!this.t())
            {
                return;
            }
            Vqa3 lastBegin = new Vqa3();
            Vqa3 lastEnd = new Vqa3();
            for (int layerIndex = 0; layerIndex < layers.Size(); layerIndex++)
            {
                for (HhGx cell = layers.Hjgy(layerIndex).fj5h.kqOD; cell != null; cell = cell.ShGg())
                {
                    rAp6 node = (rAp6)cell.AhGX;
                    oVhv nodeData = this.YqYk.rjgw(node);
                    if (nodeData.Wjg7 == HierarchicNodeType.GroupBegin)
                    {
                        rAp6 group = nodeData.ujgg();
                        rAp6 previous = (rAp6)lastBegin.b(group);
                        if (previous != null && previous.aApi(node) == null)
                        {
                            Edge edge = factory.vjry(previous, node);
                            factory.jjt3(edge, true, Jlly.Create(Nqzi.South, false));
                            factory.jjt3(edge, false, Jlly.Create(Nqzi.North, false));
                        }
                        lastBegin.a(group, node);
                    }
                    if (nodeData.Wjg7 == HierarchicNodeType.GroupEnd)
                    {
                        object group = nodeData.ujgg();
                        rAp6 previous = (rAp6)lastEnd.b(group);
                        if (previous != null && previous.aApi(node) == null)
                        {
                            Edge edge = factory.vjry(previous, node);
                            factory.jjt3(edge, true, Jlly.Create(Nqzi.South, false));
                            factory.jjt3(edge, false, Jlly.Create(Nqzi.North, false));
                        }
                        lastEnd.a(group, node);
                    }
                }
            }
        }

        /// <summary>
        /// Runs sj2T() before handing layers and factory to rootGroup.
        /// </summary>
        internal virtual void b(TVhJ layers, Iqqv factory)
        {
            if (!this.t())
            {
                return;
            }
            this.sj2T();
            this.rootGroup.a(layers, factory);
        }

        /// <summary>
        /// Calls b() on rootGroup, then on every entry listed in qquT.
        /// </summary>
        internal virtual void sj2T()
        {
            this.rootGroup.b();
            IIterator groups = this.rootGroup.qquT.ri();
            while (groups.HasNext())
            {
                ((vqjC)groups.Next()).b();
            }
        }

        /// <summary>
        /// Removes all GroupBegin and GroupEnd nodes. They are taken first out of each layer's node
        /// list, which is edited in place and handed back through Nj5A. rootGroup then updates
        /// itself from layout data, and finally ejbq takes the nodes out of the graph.
        /// </summary>
        internal virtual void BjeZ(TVhJ layers)
        {
            if (!this.t())
            {
                return;
            }
            for (int layerIndex = 0; layerIndex < layers.Size(); layerIndex++)
            {
                UVhs layer = layers.Hjgy(layerIndex);
                Cqsf layerNodes = layer.fj5h;
                for (HhGx cell = layerNodes.kqOD; cell != null; cell = cell.ShGg())
                {
                    rAp6 node = (rAp6)cell.AhGX;
                    HierarchicNodeType type = this.YqYk.rjgw(node).Wjg7;
                    if (type == HierarchicNodeType.GroupBegin || type == HierarchicNodeType.GroupEnd)
                    {
                        layerNodes.WqOM(cell);
                    }
                }
                layer.Nj5A(layerNodes);
            }
            this.rootGroup.d(this.YqYk);
            gqJh nodes = this.eqY7.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                HierarchicNodeType type = this.YqYk.rjgw(node).Wjg7;
                if (type == HierarchicNodeType.GroupBegin || type == HierarchicNodeType.GroupEnd)
                {
                    this.eqY7.ejbq(node);
                }
                nodes.fj57();
            }
        }

        /// <summary>
        /// Insets of a group from the LlQv.TlQ2 provider, converted by gqw7.a. A missing provider
        /// or value gives all-zero insets instead of null; only t() being false returns null.
        /// </summary>
        internal virtual Insets e(rAp6 group)
        {
            if (!this.t())
            {
                return null;
            }
            Insets insets = null;
            IDataProvider provider = this.eqY7.ijb7(LlQv.TlQ2);
            if (provider != null)
            {
                insets = gqw7.a(provider.Get(group));
            }
            if (insets == null)
            {
                insets = new Insets(0.0, 0.0, 0.0, 0.0);
            }
            return insets;
        }

        /// <summary>
        /// Without a policy provider every node passes. With a provider, a node without a policy
        /// fails, and a policy passes only when llId is 0 or 2.
        /// </summary>
        private static bool IsUnconstrained(rAp6 node, IDataProvider policies)
        {
            if (policies == null)
            {
                return true;
            }
            Rl8D.hlI2 policy = (Rl8D.hlI2)policies.Get(node);
            if (policy == null)
            {
                return false;
            }
            return policy.llId == 0 || policy.llId == 2;
        }

        /// <summary>
        /// Applies fixed bounds before layout. Nodes with a value under rlDQ.Wl8Y are fixed. Other
        /// non-group nodes whose policy fails IsUnconstrained are constrained. Every node's current
        /// bounds go into originalBounds for Kj26(). Fixed groups take their fixed bounds directly,
        /// and a fixed plain node copies the size and location of the best-matching constrained
        /// node, or keeps its fixed bounds when none matches. Finally, each non-fixed group is
        /// sized to the box around its resized, fixed or constrained children.
        /// </summary>
        internal virtual void b(IDataProvider policies)
        {
            IDataProvider fixedBounds = this.eqY7.ijb7(rlDQ.Wl8Y);
            Cqsf fixedNodes = new Cqsf();
            NqCc isFixed = uhOT.chOk();
            NqCc isConstrained = uhOT.chOk();
            Cqsf constrainedNodes = new Cqsf();
            gqJh nodes = this.eqY7.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                bool hasFixedBounds = fixedBounds != null && fixedBounds.Get(node) != null;
                if (hasFixedBounds)
                {
                    isFixed.SetBool(node, true);
                    fixedNodes.Add(node);
                }
                else if (!this.f(node) && !IsUnconstrained(node, policies))
                {
                    constrainedNodes.Add(node);
                    isConstrained.SetBool(node, true);
                }
                this.originalBounds.Set(node, this.eqY7.QjaU(node));
                nodes.fj57();
            }
            gqJh fixedCursor = fixedNodes.iqsw();
            while (fixedCursor.vj5N())
            {
                rAp6 node = fixedCursor.qjnJ;
                vAxE bounds = (vAxE)fixedBounds.Get(node);
                if (this.f(node))
                {
                    this.eqY7.Mjem(node, (Bhm5)bounds);
                    this.eqY7.Hje1(node, bounds.Location);
                }
                else
                {
                    // A constrained node whose vertical range contains, or lies within, the fixed
                    // bounds beats one that only overlaps them. Within each kind the smallest y
                    // (rjaO) wins. Example: candidates at y 40 (containing) and y 10 (only
                    // overlapping) pick the one at 40, whichever comes first.
                    rAp6 best = null;
                    double bestY = double.MaxValue;
                    bool contained = false;
                    gqJh candidates = constrainedNodes.iqsw();
                    while (candidates.vj5N())
                    {
                        rAp6 candidate = candidates.qjnJ;
                        vAxE candidateBounds = this.eqY7.QjaU(candidate);
                        if (ContainsVertically(bounds, candidateBounds) && (!contained || this.eqY7.rjaO(candidate) < bestY))
                        {
                            best = candidate;
                            bestY = this.eqY7.rjaO(candidate);
                            contained = true;
                        }
                        else if (!contained && OverlapsVertically(bounds, candidateBounds) && this.eqY7.rjaO(candidate) < bestY)
                        {
                            best = candidate;
                            bestY = this.eqY7.rjaO(candidate);
                        }
                        candidates.fj57();
                    }
                    if (best == null)
                    {
                        this.eqY7.Mjem(node, (Bhm5)bounds);
                        this.eqY7.Hje1(node, bounds.Location);
                    }
                    else
                    {
                        this.eqY7.Mjem(node, this.eqY7.Hja9(best));
                        this.eqY7.Hje1(node, this.eqY7.Oja1(best));
                    }
                }
                fixedCursor.fj57();
            }
            // resized marks groups that received a new box here, so a parent also counts an
            // already-resized child group. The order of e() decides whether that child was handled
            // first.
            NqCc resized = uhOT.chOk();
            Cqsf groups = this.e();
            if (groups == null)
            {
                return;
            }
            gqJh groupCursor = groups.iqsw();
            while (groupCursor.vj5N())
            {
                rAp6 group = groupCursor.qjnJ;
                if (!isFixed.GetBool(group))
                {
                    // Bounding box of the qualifying children. Example: children at (10, 20) sized
                    // 30 by 40 and at (50, 5) sized 10 by 10 give x 10..60 and y 5..60, so the
                    // group becomes 50 by 55 at (10, 5). If no child qualifies, minX stays at
                    // MaxValue and the group is left unchanged.
                    double minX = double.MaxValue;
                    double minY = double.MaxValue;
                    double maxX = double.MinValue;
                    double maxY = double.MinValue;
                    gqJh children = this.sj2T(group).iqsw();
                    while (children.vj5N())
                    {
                        rAp6 child = children.qjnJ;
                        if (resized.GetBool(child) || isFixed.GetBool(child) || isConstrained.GetBool(child))
                        {
                            vAxE childBounds = this.eqY7.QjaU(child);
                            minX = Math.Min(minX, childBounds.X);
                            minY = Math.Min(minY, childBounds.Y);
                            maxX = Math.Max(maxX, childBounds.X + childBounds.Width);
                            maxY = Math.Max(maxY, childBounds.Y + childBounds.Height);
                        }
                        children.fj57();
                    }
                    if (minX < double.MaxValue)
                    {
                        this.eqY7.Mjem(group, maxX - minX, maxY - minY);
                        this.eqY7.Hje1(group, minX, minY);
                        resized.SetBool(group, true);
                    }
                }
                groupCursor.fj57();
            }
        }

        /// <summary>
        /// True when either vertical range lies within the other, ends included. Example: 0..100
        /// against 20..30 is true in both argument orders, while 0..50 against 40..90 is false.
        /// </summary>
        private static bool ContainsVertically(vAxE outer, vAxE inner)
        {
            if (outer.Y <= inner.Y && outer.Y + outer.Height >= inner.Y + inner.Height)
            {
                return true;
            }
            if (inner.Y <= outer.Y)
            {
                return inner.Y + inner.Height >= outer.Y + outer.Height;
            }
            return false;
        }

        /// <summary>
        /// Closed-range overlap test, so touching ranges such as 0..10 and 10..20 count as
        /// overlapping.
        /// </summary>
        private static bool OverlapsVertically(vAxE first, vAxE second)
        {
            double top = first.Y;
            double bottom = first.Y + first.Height;
            double otherTop = second.Y;
            double otherBottom = second.Y + second.Height;
            return !(bottom < otherTop) && !(otherBottom < top);
        }

        /// <summary>
        /// Puts back the bounds that b(IDataProvider) recorded. The work runs between d() and c(),
        /// so the c() state is reversed while bounds change and re-applied afterwards. Nodes
        /// without a recorded entry keep their current bounds.
        /// </summary>
        internal virtual void Kj26()
        {
            this.d();
            gqJh nodes = this.eqY7.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                vAxE bounds = (vAxE)this.originalBounds.Get(node);
                if (bounds != null)
                {
                    this.eqY7.Mjem(node, (Bhm5)bounds);
                    this.eqY7.Hje1(node, bounds.BAxN, bounds.cAx7);
                }
                nodes.fj57();
            }
            this.c();
        }

        internal virtual void a(Eq1q segments, UVhs layer, bool top, double distance)
        {
            if (!this.t())
            {
                return;
            }
            this.rootGroup.a(segments, layer, top, distance);
        }

        /// <summary>
        /// For GroupBegin nodes in layer whose group has a segment in segments, turns the segment
        /// position into the group's top or bottom extent. The top pass touches only groups whose
        /// top layer (wqYO) is this layer, and the bottom pass only those whose bottom layer (BqY1)
        /// is.
        /// </summary>
        internal virtual void b(Eq1q segments, UVhs layer, bool top, double distance)
        {
            if (!this.t())
            {
                return;
            }
            zh1E outline = segments.k();
            for (HhGx cell = layer.fj5h.kqOD; cell != null; cell = cell.ShGg())
            {
                rAp6 node = (rAp6)cell.AhGX;
                oVhv nodeData = this.YqYk.rjgw(node);
                if (nodeData.Wjg7 != HierarchicNodeType.GroupBegin)
                {
                    continue;
                }
                vqjC group = this.BjeZ(nodeData.kjge());
                if (!segments.c(group))
                {
                    continue;
                }
                double position = segments.e(group);
                Insets insets = this.e(group.Qqjt);
                Wlql connectorInsets = a(nodeData, this.YqYk);
                if (top && group.wqYO == layer)
                {
                    double upper = position;
                    // aqYY is kept relative to the begin node's y, so e(TVhJ) can rebuild the top
                    // as y - aqYY, which equals upper - distance. oqYT keeps the absolute
                    // position.
                    group.aqYY = this.eqY7.rjaO(node) + distance - upper;
                    group.oqYT = upper;
                    if (outline != null)
                    {
                        Eq1q.oqm3 segment = segments.b(group);
                        // The outline from segments.k() receives, over the segment's range
                        // lqm9..XqmU, the position plus the group's top inset.
                        outline.QY6n(segment.lqm9, segment.XqmU, upper + insets.Top);
                    }
                }
                else if (!top && group.BqY1 == layer)
                {
                    double lower = position;
                    // Example: a begin node at y 200, lower position 230 and distance 10 give xqY0
                    // 240 and IqYu 40, so e(TVhJ) adds the point 200 + 40 = 240.
                    group.xqY0 = lower + distance;
                    group.IqYu = lower + distance - this.eqY7.rjaO(node);
                    if (outline != null)
                    {
                        Eq1q.oqm3 segment = segments.b(group);
                        // The bottom pass uses the Mlq3 value from a(oVhv, pVhg), taken from the
                        // group's own node data, rather than the insets from e(rAp6).
                        outline.QY6n(segment.lqm9, segment.XqmU, lower + connectorInsets.Mlq3);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the node data of nodeData's group (kjge()), which must be an xq33, and returns its
        /// p().
        /// </summary>
        internal static Wlql a(oVhv nodeData, pVhg layoutData)
        {
            return ((xq33)layoutData.rjgw(nodeData.kjge())).p();
        }

        public virtual double l()
        {
            return this.minimumDistance;
        }

        /// <summary>
        /// Rejects negatives with ArgumentException. Zero is accepted, and so is NaN, because a
        /// comparison of NaN with 0.0 is false.
        /// </summary>
        public virtual void a(double value)
        {
            if (value < 0.0)
            {
                throw new ArgumentException("Minimum distance must be non-negative: " + value.ToString());
            }
            this.minimumDistance = value;
        }

        internal virtual bool GjMK()
        {
            return this.enabled;
        }

        internal virtual void a(bool value)
        {
            this.enabled = value;
        }

        internal virtual void n()
        {
            if (this.t())
            {
                this.rootGroup.b(this.YqYk);
            }
        }

        internal virtual void cjdR()
        {
            if (this.t())
            {
                this.rootGroup.c(this.YqYk);
            }
        }

        /// <summary>
        /// Marks the border nodes of groups whose uqY6 is false, and runs a(layers, marks) and
        /// c(layers) with those marks. Afterwards, any border node whose layer lies inside its
        /// group's span is unmarked again. Only border nodes left outside their group's span stay
        /// marked, along with any marks the caller set.
        /// </summary>
        internal virtual void b(TVhJ layers, NqCc marks)
        {
            if (!this.t())
            {
                return;
            }
            gqJh nodes = this.eqY7.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                oVhv nodeData = this.YqYk.rjgw(node);
                if ((nodeData.Wjg7 == HierarchicNodeType.GroupBegin || nodeData.Wjg7 == HierarchicNodeType.GroupEnd) && !this.BjeZ(nodeData.kjge()).uqY6)
                {
                    marks.SetBool(node, true);
                }
                nodes.fj57();
            }
            this.a(layers, marks);
            this.c(layers);
            gqJh borderNodes = this.eqY7.Vjbm();
            while (borderNodes.vj5N())
            {
                rAp6 node = borderNodes.qjnJ;
                oVhv nodeData = this.YqYk.rjgw(node);
                if (nodeData.Wjg7 == HierarchicNodeType.GroupBegin || nodeData.Wjg7 == HierarchicNodeType.GroupEnd)
                {
                    vqjC group = this.BjeZ(nodeData.kjge());
                    if (group.Hqjn != null && group.Jqjs != null && group.Hqjn.jjg4() <= nodeData.JjgX() && group.Jqjs.jjg4() >= nodeData.JjgX())
                    {
                        marks.SetBool(node, false);
                    }
                }
                borderNodes.fj57();
            }
        }

        public virtual void i(TVhJ layers)
        {
            if (!this.t())
            {
                return;
            }
            this.rootGroup.a(layers);
        }

        /// <summary>
        /// Moves every SourceGroupNode and TargetGroupNode under the root. Their group reference is
        /// cleared with fjbI(null), rootGroup files them under itself, and then a(layers) and
        /// c(layers) refresh the tree.
        /// </summary>
        public virtual void sj2T(TVhJ layers)
        {
            if (!this.t())
            {
                return;
            }
            gqJh nodes = this.eqY7.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                oVhv nodeData = this.YqYk.rjgw(node);
                if (nodeData.Wjg7 == HierarchicNodeType.SourceGroupNode || nodeData.Wjg7 == HierarchicNodeType.TargetGroupNode)
                {
                    ((xq33)nodeData).fjbI(null);
                    this.rootGroup.a(node, (vqjC)this.rootGroup);
                }
                nodes.fj57();
            }
            this.a(layers);
            this.c(layers);
        }

        /// <summary>
        /// True when node has an entry in rootGroup.hquF, which is exactly when BjeZ(node) returns
        /// non-null. Always false when t() is false.
        /// </summary>
        public virtual bool f(rAp6 node)
        {
            if (!this.t())
            {
                return false;
            }
            return this.rootGroup.hquF.b(node) != null;
        }

        /// <summary>
        /// Replaces each edge end at a group node with a connector node on a layer of that group.
        /// An existing connector is reused when another edge at the same group has the same Gjtb()
        /// value (hquG key, tried first) or vjte() value (HqUs.MqFY key). Otherwise the layer and
        /// side code are chosen by, in order: a JjIa or XjI8 port, a layering constraint direction,
        /// the other endpoint's layer relative to the group's span, and for group-to-group edges
        /// their nesting and spans. The loop runs between d() and c().
        /// </summary>
        internal virtual void a(TVhJ layers, Iqqv factory, sbyte sidePolicy, int sideParameter, XqXT flipAtSource, XqXT flipAtTarget)
        {
            if (!this.t())
            {
                return;
            }
            this.d();
            // Connectors keyed by group node and id, so edges sharing an id share one connector.
            // The map lives only for this call.
            IDictionary<object, object> sharedConnectors = new Bqwq();
            Cqsf connectors = new Cqsf();
            IDataProvider portCandidates = this.eqY7.ijb7(eqUe.wqU2);
            LqU3 sideChooser = new LqU3(sidePolicy, sideParameter, this.YqYk, portCandidates);
            // constraints may be null, in which case constrained is false for every edge.
            lqT7 constraints = lqT7.a((zaldaNia.Algorithms.Graph)this.eqY7);
            fqJR edges = this.eqY7.Cjbp();
            while (edges.vj5N())
            {
                Edge edge = edges.SjnK;
                EqhX edgeData = this.YqYk.Ajgf(edge);
                rAp6 source = edge.Source;
                rAp6 target = edge.Target;
                bool constrained = constraints != null && constraints.a(edge);
                // Source side: the connector takes the place of edge.Source.
                if (this.f(source))
                {
                    rAp6 connector = null;
                    object key = null;
                    if (edgeData.Gjtb() != null)
                    {
                        key = new hquG(this, source, edgeData.Gjtb());
                        connector = (rAp6)sharedConnectors[key];
                    }
                    if (connector == null && edgeData.vjte() != null)
                    {
                        key = new HqUs.MqFY(source, edgeData.vjte());
                        connector = (rAp6)sharedConnectors[key];
                    }
                    bool flip = false;
                    if (connector == null)
                    {
                        vqjC group = this.BjeZ(source);
                        UVhs firstLayer = group.Hqjn;
                        UVhs lastLayer = group.Jqjs;
                        oVhv otherData = this.YqYk.rjgw(target);
                        int side = -1;
                        if (otherData == null)
                        {
                            throw new InvalidOperationException("nodeData == null for node " + target);
                        }
                        // A port for which vjIS() holds is ignored here. If the edge has no source
                        // port at all, sideChooser may supply one when its b(edge, true) agrees.
                        // Any resulting port is re-created on the same side with flag false.
                        Jlly port = edgeData.yjt7() != null && !edgeData.yjt7().vjIS() ? edgeData.yjt7() : null;
                        if (edgeData.yjt7() == null && sideChooser.b(edge, true))
                        {
                            port = sideChooser.a(edge, this.eqY7, factory, true);
                        }
                        if (port != null)
                        {
                            factory.jjt3(edge, true, Jlly.Create(port.BjIn(), false));
                        }
                        UVhs layer;
                        // JjIa ports put the connector on the group's first layer (side 0), and
                        // XjI8 ports on its last layer (side 1).
                        if (port != null && port.JjIa())
                        {
                            layer = firstLayer;
                            side = 0;
                        }
                        else if (port != null && port.XjI8())
                        {
                            layer = lastLayer;
                            side = 1;
                        }
                        else if (constrained)
                        {
                            // Direction 6 leaves by a South port on the last layer, unless a port
                            // exists, in which case the first layer is used. Directions 0, 3 and 4
                            // use the last layer and all others the first. The extra South or
                            // North port is only forced when there is no port and the target lies
                            // inside the source group.
                            int direction = constraints.b(edge);
                            if (direction == 6)
                            {
                                if (port == null)
                                {
                                    factory.jjt3(edge, true, Jlly.Create(Nqzi.South, false));
                                    layer = lastLayer;
                                    side = 1;
                                }
                                else
                                {
                                    layer = firstLayer;
                                    side = 0;
                                }
                            }
                            else if (direction == 0 || direction == 3 || direction == 4)
                            {
                                layer = lastLayer;
                                side = 1;
                                if (port == null && this.a(target, source))
                                {
                                    factory.jjt3(edge, true, Jlly.Create(Nqzi.South, false));
                                }
                            }
                            else
                            {
                                layer = firstLayer;
                                side = 0;
                                if (port == null && this.a(target, source))
                                {
                                    factory.jjt3(edge, true, Jlly.Create(Nqzi.North, false));
                                }
                            }
                        }
                        else if (!this.f(target))
                        {
                            // Plain target: a target on a layer before the group's span uses the
                            // first layer, and one after the span uses the last layer.
                            if (firstLayer.jjg4() > otherData.JjgX())
                            {
                                layer = firstLayer;
                                side = 0;
                            }
                            else if (lastLayer.jjg4() < otherData.JjgX())
                            {
                                layer = lastLayer;
                                side = 1;
                            }
                            else
                            {
                                // Target inside the span: if it is a descendant of the group and
                                // either there is no port or the edge is flagged in flipAtSource,
                                // the connector goes to the last layer, or to the first layer and
                                // flipped when flagged. The target end then gets a North port
                                // unless a port without vjIS() is already there. Otherwise the
                                // connector sits on the target's own layer with side 2.
                                bool flipped = flipAtSource.GetBool(edge);
                                if (this.a(target, source) && (port == null || flipped))
                                {
                                    layer = flipped ? firstLayer : lastLayer;
                                    side = flipped ? 0 : 1;
                                    flip = flipped;
                                    factory.jjt3(edge, true, Jlly.Create(Nqzi.South, false));
                                    Jlly otherPort = edgeData.yjtk();
                                    if (otherPort == null && sideChooser.b(edge, false))
                                    {
                                        otherPort = sideChooser.a(edge, this.eqY7, factory, false);
                                    }
                                    if (otherPort == null)
                                    {
                                        factory.jjt3(edge, false, Jlly.Create(Nqzi.North, false));
                                    }
                                    else if (otherPort.vjIS())
                                    {
                                        factory.jjt3(edge, false, Jlly.Create(Nqzi.North, otherPort.VjIt()));
                                    }
                                }
                                else
                                {
                                    layer = layers.Hjgy(otherData.JjgX());
                                    side = 2;
                                }
                            }
                        }
                        else
                        {
                            // Target is a group too. Nesting decides first: target inside source,
                            // then source inside target, then source being the target entry's
                            // Qqjt. Otherwise disjoint spans pick the facing layer, and
                            // overlapping spans pick the middle layer of the overlap.
                            vqjC otherGroup = this.BjeZ(target);
                            if (this.a(target, source))
                            {
                                bool flipped = flipAtSource.GetBool(edge);
                                layer = flipped && port == null ? firstLayer : lastLayer;
                                side = flipped && port == null ? 0 : 1;
                                flip = flipped && port == null;
                                if (port == null)
                                {
                                    factory.jjt3(edge, true, Jlly.Create(Nqzi.South, false));
                                }
                            }
                            else if (this.a(source, otherGroup.Qqjt))
                            {
                                layer = lastLayer;
                                side = 1;
                                if (port == null)
                                {
                                    factory.jjt3(edge, true, Jlly.Create(Nqzi.South, false));
                                }
                            }
                            else if (source == otherGroup.Qqjt)
                            {
                                Jlly otherPort = edgeData.yjtk() != null && !edgeData.yjtk().vjIS() ? edgeData.yjtk() : null;
                                if (port != null && otherPort != null && otherPort.XjI8() && (port.WjIf() || port.TjIZ()))
                                {
                                    layer = lastLayer;
                                    side = 1;
                                }
                                else
                                {
                                    layer = firstLayer;
                                    side = 0;
                                }
                                if (port == null)
                                {
                                    factory.jjt3(edge, true, Jlly.Create(Nqzi.South, false));
                                }
                            }
                            else if (firstLayer.jjg4() > otherGroup.Jqjs.jjg4())
                            {
                                layer = firstLayer;
                                side = 0;
                            }
                            else if (lastLayer.jjg4() < otherGroup.Hqjn.jjg4())
                            {
                                layer = lastLayer;
                                side = 1;
                            }
                            else
                            {
                                // Example: spans 2..8 and 5..12 overlap on 5..8, giving the middle
                                // layer (5 + 8) / 2 = 6. side stays -1 on this path.
                                int overlapStart = Math.Max(firstLayer.jjg4(), otherGroup.Hqjn.jjg4());
                                int overlapEnd = Math.Min(lastLayer.jjg4(), otherGroup.Jqjs.jjg4());
                                if (overlapEnd < overlapStart)
                                {
                                    throw new InvalidOperationException("huh?");
                                }
                                int middle = (overlapStart + overlapEnd) / 2;
                                layer = layers.Hjgy(middle);
                            }
                        }
                        // cjr4 builds flipped connectors and mjrS all others. The side code
                        // recorded here is read later by the layer splitting and by NjeW.
                        connector = flip ? factory.cjr4(source, group, layer, edge) : factory.mjrS(source, group, layer, edge);
                        this.connectorSides.SetInt(connector, side);
                        this.hasFlippedConnectors |= flip;
                        if (key != null)
                        {
                            sharedConnectors[key] = connector;
                        }
                        connectors.Add(connector);
                        this.rootGroup.a((object)connector, group);
                    }
                    // This also applies to a reused connector. If the edge is flagged but was not
                    // built flipped, a GroupConnector's data gets a(), and the source port is set
                    // opposite the connector's side: South for side 0, North otherwise.
                    if (!flip && flipAtSource.GetBool(edge))
                    {
                        this.hasFlippedConnectors = true;
                        oVhv connectorData = this.YqYk.rjgw(connector);
                        if (connectorData.Wjg7 == HierarchicNodeType.GroupConnector)
                        {
                            ((lqpO.wqpL)connectorData).a();
                        }
                        if (this.connectorSides.GetInt(connector) == 0)
                        {
                            factory.jjt3(edge, true, Jlly.Create(Nqzi.South, false));
                        }
                        else
                        {
                            factory.jjt3(edge, true, Jlly.Create(Nqzi.North, false));
                        }
                    }
                    // Edge data of type rqhM.SqhC with Oj7z() set has one reference cleared:
                    // b(null) when njtM() holds, a(null) otherwise. The target side below swaps
                    // the two calls.
                    if (edgeData.Oj7z() != null && edgeData is rqhM.SqhC)
                    {
                        if (edgeData.njtM())
                        {
                            ((rqhM.SqhC)edgeData).b(null);
                        }
                        else
                        {
                            ((rqhM.SqhC)edgeData).a(null);
                        }
                    }
                    // The old source point is read before xjbG moves the edge end. It is then
                    // given to the connector with djKu, and the edge's own source point becomes
                    // fhpl.qhp1.
                    fhpl sourcePoint = this.eqY7.ajbS(edge);
                    this.eqY7.xjbG(edge, connector, edge.Target);
                    this.eqY7.djKu(connector, sourcePoint);
                    this.eqY7.sjai(edge, fhpl.qhp1);
                }
                // Target side mirrors the source side. If the source end was just replaced,
                // edge.Source is already the source connector, so the xjbG below keeps it and both
                // ends end up on connectors. The local source still names the original node for
                // the tests.
                if (this.f(target))
                {
                    rAp6 connector = null;
                    object key = null;
                    if (edgeData.Pjti() != null)
                    {
                        key = new hquG(this, target, edgeData.Pjti());
                        connector = (rAp6)sharedConnectors[key];
                    }
                    if (connector == null && edgeData.Fjt2() != null)
                    {
                        key = new HqUs.MqFY(target, edgeData.Fjt2());
                        connector = (rAp6)sharedConnectors[key];
                    }
                    bool flip = false;
                    if (connector == null)
                    {
                        vqjC group = this.BjeZ(target);
                        UVhs firstLayer = group.Hqjn;
                        UVhs lastLayer = group.Jqjs;
                        oVhv otherData = this.YqYk.rjgw(source);
                        int side = -1;
                        if (otherData == null)
                        {
                            throw new InvalidOperationException("nodeData == null for node " + source);
                        }
                        UVhs layer = null;
                        Jlly port = edgeData.yjtk() != null && !edgeData.yjtk().vjIS() ? edgeData.yjtk() : null;
                        if (edgeData.yjtk() == null && sideChooser.b(edge, false))
                        {
                            port = sideChooser.a(edge, this.eqY7, factory, false);
                        }
                        if (port != null)
                        {
                            factory.jjt3(edge, false, Jlly.Create(port.BjIn(), false));
                        }
                        if (port != null && port.JjIa())
                        {
                            layer = firstLayer;
                            side = 0;
                        }
                        else if (port != null && port.XjI8())
                        {
                            layer = lastLayer;
                            side = 1;
                        }
                        else if (constrained)
                        {
                            // Mirror of the source rules with directions swapped. Direction 6
                            // enters by a North port on the first layer when there is no port;
                            // directions 0, 2 and 4 use the first layer and all others the last.
                            int direction = constraints.b(edge);
                            if (direction == 6)
                            {
                                if (port == null)
                                {
                                    factory.jjt3(edge, false, Jlly.Create(Nqzi.North, false));
                                    layer = firstLayer;
                                    side = 0;
                                }
                                else if (port.BjIn() != Nqzi.North)
                                {
                                    // With a target port not on North, the source port decides:
                                    // none or South puts the connector on the last layer, anything
                                    // else on the first.
                                    Jlly otherPort = edgeData.yjt7() != null && !edgeData.yjt7().vjIS() ? edgeData.yjt7() : null;
                                    if (otherPort == null || otherPort.BjIn() == Nqzi.South)
                                    {
                                        layer = lastLayer;
                                        side = 1;
                                    }
                                    else
                                    {
                                        layer = firstLayer;
                                        side = 0;
                                    }
                                }
                                else
                                {
                                    layer = firstLayer;
                                    side = 0;
                                }
                            }
                            else if (direction == 0 || direction == 2 || direction == 4)
                            {
                                layer = firstLayer;
                                side = 0;
                                if (port == null && this.a(source, target))
                                {
                                    factory.jjt3(edge, false, Jlly.Create(Nqzi.North, false));
                                }
                            }
                            else
                            {
                                layer = lastLayer;
                                side = 1;
                                if (port == null && this.a(source, target))
                                {
                                    factory.jjt3(edge, false, Jlly.Create(Nqzi.South, false));
                                }
                            }
                        }
                        else if (!this.f(source))
                        {
                            if (firstLayer.jjg4() > otherData.JjgX())
                            {
                                layer = firstLayer;
                                side = 0;
                            }
                            else if (lastLayer.jjg4() < otherData.JjgX())
                            {
                                layer = lastLayer;
                                side = 1;
                            }
                            else
                            {
                                // Here a flagged edge flips even when a port is set, while an
                                // unflagged one needs both the source inside the group and no
                                // port.
                                bool flipped = flipAtTarget.GetBool(edge);
                                if ((this.a(source, target) && port == null) || flipped)
                                {
                                    layer = flipped ? lastLayer : firstLayer;
                                    side = flipped ? 1 : 0;
                                    flip = flipped;
                                    factory.jjt3(edge, false, Jlly.Create(Nqzi.North, false));
                                    Jlly otherPort = edgeData.yjt7();
                                    if (otherPort == null && sideChooser.b(edge, true))
                                    {
                                        otherPort = sideChooser.a(edge, this.eqY7, factory, true);
                                    }
                                    if (otherPort == null)
                                    {
                                        factory.jjt3(edge, true, Jlly.Create(Nqzi.South, false));
                                    }
                                    else if (otherPort.vjIS())
                                    {
                                        factory.jjt3(edge, true, Jlly.Create(Nqzi.South, otherPort.VjIt()));
                                    }
                                }
                                else
                                {
                                    layer = layers.Hjgy(otherData.JjgX());
                                    side = 2;
                                }
                            }
                        }
                        else
                        {
                            vqjC otherGroup = this.BjeZ(source);
                            if (this.a(source, target))
                            {
                                bool flipped = flipAtTarget.GetBool(edge);
                                layer = flipped && port == null ? lastLayer : firstLayer;
                                flip = flipped && port == null;
                                side = flip ? 1 : 0;
                                if (port == null)
                                {
                                    factory.jjt3(edge, false, Jlly.Create(Nqzi.North, false));
                                }
                            }
                            else if (this.a(target, otherGroup.Qqjt))
                            {
                                layer = firstLayer;
                                side = 0;
                                if (port == null)
                                {
                                    factory.jjt3(edge, false, Jlly.Create(Nqzi.North, false));
                                }
                            }
                            else if (target == otherGroup.Qqjt)
                            {
                                Jlly otherPort = edgeData.yjt7() != null && !edgeData.yjt7().vjIS() ? edgeData.yjt7() : null;
                                if (otherPort != null && port != null && otherPort.XjI8() && (port.WjIf() || port.TjIZ()))
                                {
                                    layer = lastLayer;
                                    side = 1;
                                }
                                else
                                {
                                    layer = firstLayer;
                                    side = 0;
                                }
                                if (port == null)
                                {
                                    factory.jjt3(edge, false, Jlly.Create(Nqzi.North, false));
                                }
                            }
                            else if (firstLayer.jjg4() > otherGroup.Jqjs.jjg4())
                            {
                                layer = firstLayer;
                                side = 0;
                            }
                            else if (lastLayer.jjg4() < otherGroup.Hqjn.jjg4())
                            {
                                layer = lastLayer;
                                side = 1;
                            }
                            else
                            {
                                int overlapStart = Math.Max(firstLayer.jjg4(), otherGroup.Hqjn.jjg4());
                                int overlapEnd = Math.Min(lastLayer.jjg4(), otherGroup.Jqjs.jjg4());
                                if (overlapEnd < overlapStart)
                                {
                                    throw new InvalidOperationException("huh?");
                                }
                                int middle = (overlapStart + overlapEnd) / 2;
                                layer = layers.Hjgy(middle);
                            }
                        }
                        connector = flip ? factory.cjr4(target, group, layer, edge) : factory.mjrS(target, group, layer, edge);
                        this.connectorSides.SetInt(connector, side);
                        this.hasFlippedConnectors |= flip;
                        if (key != null)
                        {
                            sharedConnectors[key] = connector;
                        }
                        connectors.Add(connector);
                        this.rootGroup.a((object)connector, group);
                    }
                    if (!flip && flipAtTarget.GetBool(edge))
                    {
                        this.hasFlippedConnectors = true;
                        oVhv connectorData = this.YqYk.rjgw(connector);
                        if (connectorData.Wjg7 == HierarchicNodeType.GroupConnector)
                        {
                            ((lqpO.wqpL)connectorData).a();
                        }
                        if (this.connectorSides.GetInt(connector) == 0)
                        {
                            factory.jjt3(edge, false, Jlly.Create(Nqzi.South, false));
                        }
                        else
                        {
                            factory.jjt3(edge, false, Jlly.Create(Nqzi.North, false));
                        }
                    }
                    if (edgeData.rjkA() != null && edgeData is rqhM.SqhC)
                    {
                        if (edgeData.njtM())
                        {
                            ((rqhM.SqhC)edgeData).a(null);
                        }
                        else
                        {
                            ((rqhM.SqhC)edgeData).b(null);
                        }
                    }
                    fhpl targetPoint = this.eqY7.wjaN(edge);
                    this.eqY7.xjbG(edge, edge.Source, connector);
                    this.eqY7.djKu(connector, targetPoint);
                    this.eqY7.PjaM(edge, fhpl.qhp1);
                }
                edges.fj57();
            }
            // c() re-applies the state that d() reversed at the start.
            this.c();
            // Each new connector gets half of the spacing's EhmX as space on both sides, through
            // the maps under fVzZ.OVzy and fVzZ.TVzS; those maps must exist when a spacing is set.
            // Example: EhmX 10 gives 5 on each side.
            Bhm5 spacing = this.GetSpacing();
            if (spacing != null)
            {
                double halfSpacing = spacing.EhmX * 0.5;
                NqCc leftSpace = (NqCc)this.eqY7.ijb7(fVzZ.OVzy);
                NqCc rightSpace = (NqCc)this.eqY7.ijb7(fVzZ.TVzS);
                gqJh cursor = connectors.iqsw();
                while (cursor.vj5N())
                {
                    rAp6 connector = cursor.qjnJ;
                    leftSpace.SetDouble(connector, halfSpacing);
                    rightSpace.SetDouble(connector, halfSpacing);
                    cursor.fj57();
                }
            }
        }

        /// <summary>
        /// Spacing object stored under Rl8D.BlIG, keyed by the graph itself; null when that
        /// provider is missing.
        /// </summary>
        private Bhm5 GetSpacing()
        {
            IDataProvider provider = this.eqY7.ijb7(Rl8D.BlIG);
            if (provider == null)
            {
                return null;
            }
            return (Bhm5)provider.Get(this.eqY7);
        }

        private bool HasWestPort(rAp6 node, Edge edge, pVhg layoutData)
        {
            return this.HasPortOnSide(node, edge, layoutData, Nqzi.West);
        }

        private bool HasEastPort(rAp6 node, Edge edge, pVhg layoutData)
        {
            return this.HasPortOnSide(node, edge, layoutData, Nqzi.East);
        }

        /// <summary>
        /// Checks the port at node's end of edge: the source port when node is the source,
        /// otherwise the target port. For a self-loop the source port is the one checked.
        /// </summary>
        private bool HasPortOnSide(rAp6 node, Edge edge, pVhg layoutData, Nqzi side)
        {
            bool atSource = node == edge.Source;
            EqhX edgeData = layoutData.Ajgf(edge);
            Jlly port = atSource ? edgeData.yjt7() : edgeData.yjtk();
            if (port == null)
            {
                return false;
            }
            return port.BjIn() == side;
        }

        /// <summary>
        /// Takes the layer's first node when it is a GroupBegin, without checking its group;
        /// otherwise scans for group's own GroupBegin. layer must not be empty, since its first
        /// node's data is read.
        /// </summary>
        private rAp6 FindBeginNode(rAp6 group, qqOh layer, pVhg layoutData)
        {
            rAp6 first = (rAp6)layer.HqOL;
            if (layoutData.rjgw(first).Wjg7 == HierarchicNodeType.GroupBegin)
            {
                return first;
            }
            return this.FindBorderNode(group, layer, layoutData, HierarchicNodeType.GroupBegin);
        }

        /// <summary>
        /// Takes the layer's last node when it is a GroupEnd, without checking its group; otherwise
        /// scans for group's own GroupEnd. layer must not be empty.
        /// </summary>
        private rAp6 FindEndNode(rAp6 group, qqOh layer, pVhg layoutData)
        {
            rAp6 last = (rAp6)layer.AqOs;
            if (layoutData.rjgw(last).Wjg7 == HierarchicNodeType.GroupEnd)
            {
                return last;
            }
            return this.FindBorderNode(group, layer, layoutData, HierarchicNodeType.GroupEnd);
        }

        /// <summary>
        /// First rAp6 in layer that has the given type and whose kjge() is group; null when there
        /// is none.
        /// </summary>
        private rAp6 FindBorderNode(rAp6 group, qqOh layer, pVhg layoutData, HierarchicNodeType type)
        {
            for (HhGx cell = layer.kqOD; cell != null; cell = cell.ShGg())
            {
                if (!(cell.AhGX is rAp6))
                {
                    continue;
                }
                rAp6 node = (rAp6)cell.AhGX;
                oVhv nodeData = layoutData.rjgw(node);
                if (nodeData.kjge() == group && nodeData.Wjg7 == type)
                {
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// Replays every Cquu recorded by the last a(TVhJ, Nq0S) in the order recorded, putting
        /// connector nodes and edge ends back. The list is kept until the next a(TVhJ, Nq0S) clears
        /// it.
        /// </summary>
        internal virtual void p()
        {
            if (!this.t())
            {
                return;
            }
            WVYw cursor = this.pendingRestores.Cursor();
            while (cursor.vj5N())
            {
                ((Cquu)cursor.sj55).a();
                cursor.fj57();
            }
        }

        /// <summary>
        /// Clears cqYN, then takes out of graph, with xjbP, every edge joining two GroupConnector
        /// nodes of the same group whose source port is the same object as its target port and has
        /// WjIf() or TjIZ(). Those edges wait in cqYN for a(TVhJ, Nq0S).
        /// </summary>
        internal virtual void a(LqyC graph, pVhg layoutData)
        {
            this.cqYN.Clear();
            fqJR edges = graph.Cjbp();
            while (edges.vj5N())
            {
                Edge edge = edges.SjnK;
                EqhX edgeData = layoutData.Ajgf(edge);
                oVhv sourceData = layoutData.rjgw(edge.Source);
                oVhv targetData = layoutData.rjgw(edge.Target);
                Jlly port = edgeData.yjt7();
                if (sourceData.Wjg7 == HierarchicNodeType.GroupConnector && targetData.Wjg7 == sourceData.Wjg7 && sourceData.kjge() == targetData.kjge() && port != null && port == edgeData.yjtk() && (port.WjIf() || port.TjIZ()))
                {
                    this.cqYN.Add(edge);
                    graph.xjbP(edge);
                }
                edges.fj57();
            }
        }

        /// <summary>
        /// Room reserved beside a border node for a rerouted connector-to-connector edge: half the
        /// spacing's EhmX, plus the edge distance, plus the larger of the widest label and the
        /// larger of the ljNy and ajN4 lengths. Without edge layout the length is 15 and the
        /// distance 5; without spacing that part is 0. Example: no layout, a label 20 wide and EhmX
        /// 10 give 5 + 5 + 20 = 30.
        /// </summary>
        private double GetConnectorSpace(Edge edge)
        {
            ula6 edgeLayout = this.YqYk.Ajgf(edge).SjtE();
            double minLength = edgeLayout != null ? Math.Max(edgeLayout.ljNy(), edgeLayout.ajN4()) : 15.0;
            double labelWidth = 0.0;
            PAYe[] labels = this.eqY7.tj2G(edge);
            if (labels != null)
            {
                for (int i = 0; i < labels.Length; i++)
                {
                    labelWidth = Math.Max(labelWidth, labels[i].Oje4.Width);
                }
            }
            double edgeDistance = edgeLayout != null ? edgeLayout.bYHC() : 5.0;
            Bhm5 spacing = this.GetSpacing();
            double halfSpacing = spacing != null ? spacing.EhmX * 0.5 : 0.0;
            return halfSpacing + edgeDistance + Math.Max(labelWidth, minLength);
        }

        /// <summary>
        /// Like GetConnectorSpace, but for one end and with no label term. It uses ljNy when node
        /// is the edge's effective source (the source when not reversed, the target when reversed)
        /// and ajN4 otherwise. Without layout the length is 0 and the distance 5. Example: ljNy 12,
        /// distance 4 and EhmX 8, for an unreversed source, give 4 + 4 + 12 = 20.
        /// </summary>
        private double GetPortSpace(Edge edge, rAp6 node)
        {
            double length = 0.0;
            ula6 edgeLayout = this.YqYk.Ajgf(edge).SjtE();
            if (edgeLayout != null)
            {
                bool reversed = this.YqYk.Ajgf(edge).njtM();
                if ((edge.Source == node && !reversed) || (edge.Target == node && reversed))
                {
                    length = edgeLayout.ljNy();
                }
                else
                {
                    length = edgeLayout.ajN4();
                }
            }
            double edgeDistance = edgeLayout != null ? edgeLayout.bYHC() : 5.0;
            Bhm5 spacing = this.GetSpacing();
            double halfSpacing = spacing != null ? spacing.EhmX * 0.5 : 0.0;
            return halfSpacing + edgeDistance + length;
        }

        /// <summary>
        /// Routes port edges through border nodes. First each edge kept in cqYN is put back, and
        /// both of its ends move onto the source layer's GroupBegin (west source port) or GroupEnd
        /// node, forming a loop there that router handles. Then every GroupConnector edge with a
        /// west or east port at the connector is moved to the matching border node. Connectors left
        /// without edges are removed, space beside borders grows, and pendingRestores records each
        /// move for p().
        /// </summary>
        internal virtual void a(TVhJ layers, Nq0S router)
        {
            if (!this.t())
            {
                return;
            }
            // Cleared first, so p() replays only the moves made by the most recent call.
            this.pendingRestores.Clear();
            NqCc leftSpace = (NqCc)this.eqY7.ijb7(fVzZ.OVzy);
            NqCc rightSpace = (NqCc)this.eqY7.ijb7(fVzZ.TVzS);
            Phhn rerouted = new Phhn();
            fqJR hiddenEdges = this.cqYN.thhs();
            while (hiddenEdges.vj5N())
            {
                Edge edge = hiddenEdges.SjnK;
                this.eqY7.Ajbj(edge);
                rAp6 source = edge.Source;
                oVhv sourceData = this.YqYk.rjgw(source);
                rAp6 target = edge.Target;
                oVhv targetData = this.YqYk.rjgw(target);
                bool west = this.HasWestPort(source, edge, this.YqYk);
                rAp6 group = sourceData.ujgg();
                qqOh groupLayer = this.BjeZ(group).b(sourceData.JjgX());
                // The border is taken from the source group's list for the source's layer
                // (b(JjgX())). A west port gives the begin node; anything else gives the end node.
                rAp6 border = west ? this.FindBeginNode(group, groupLayer, this.YqYk) : this.FindEndNode(group, groupLayer, this.YqYk);
                // Two records per loop. Replaying the source record first moves the source end
                // back, since edge.Source is the border; the target record then sees edge.Source
                // changed and restores the target end.
                this.pendingRestores.Add(new Cquu(this, edge, source, border));
                this.pendingRestores.Add(new Cquu(this, edge, target, border));
                this.eqY7.xjbG(edge, border, border);
                UVhs sourceLayer = layers.Hjgy(sourceData.JjgX());
                // A node left with no edges (EApx() is 0) and DjgN() 0 is taken out of the graph,
                // its layer and its group's layer list. Nj5A is called for the layer either way.
                if (source.EApx() == 0 && sourceData.DjgN() == 0)
                {
                    this.eqY7.xjbP(source);
                    sourceLayer.fj5h.Remove(source);
                    this.BjeZ(sourceData.kjge()).b(sourceData.JjgX()).Remove(source);
                }
                sourceLayer.Nj5A(sourceLayer.fj5h);
                UVhs targetLayer = layers.Hjgy(targetData.JjgX());
                if (target.EApx() == 0 && targetData.DjgN() == 0)
                {
                    this.eqY7.xjbP(target);
                    targetLayer.fj5h.Remove(target);
                    this.BjeZ(targetData.kjge()).b(targetData.JjgX()).Remove(target);
                }
                targetLayer.Nj5A(targetLayer.fj5h);
                // Space beside a border only grows: the larger of the current value and this
                // edge's need is kept, so edges sharing a border end up with the widest
                // requirement.
                if (west)
                {
                    double current = leftSpace.GetDouble(border);
                    leftSpace.SetDouble(border, Math.Max(current, this.GetConnectorSpace(edge)));
                }
                else
                {
                    double current = rightSpace.GetDouble(border);
                    rightSpace.SetDouble(border, Math.Max(current, this.GetConnectorSpace(edge)));
                }
                router.a(this.eqY7, edge);
                rerouted.Add(edge);
                hiddenEdges.fj57();
            }
            // After per-edge routing, router receives all rerouted edges together for its two bulk
            // steps.
            router.a(this.eqY7, rerouted, this.YqYk, (Iqqv)null);
            router.b(this.eqY7, rerouted, this.YqYk, (Iqqv)null);
            for (int layerIndex = 0; layerIndex < layers.Size(); layerIndex++)
            {
                UVhs layer = layers.Hjgy(layerIndex);
                bool changed = false;
                for (HhGx cell = layer.fj5h.kqOD; cell != null; cell = cell.ShGg())
                {
                    rAp6 node = (rAp6)cell.AhGX;
                    oVhv nodeData = this.YqYk.rjgw(node);
                    if (nodeData.Wjg7 != HierarchicNodeType.GroupConnector)
                    {
                        continue;
                    }
                    xq33 connectorData = (xq33)nodeData;
                    // The edges are copied into a new Phhn first, because moving an end to the
                    // border changes node's incident edges during the walk.
                    fqJR incident = new Phhn(node.QApv()).thhs();
                    while (incident.vj5N())
                    {
                        Edge edge = incident.SjnK;
                        bool west = this.HasWestPort(node, edge, this.YqYk);
                        bool east = this.HasEastPort(node, edge, this.YqYk);
                        if (west || east)
                        {
                            rAp6 group = connectorData.ujgg();
                            qqOh groupLayer = this.BjeZ(group).b(connectorData.JjgX());
                            rAp6 border = west ? this.FindBeginNode(group, groupLayer, this.YqYk) : this.FindEndNode(group, groupLayer, this.YqYk);
                            this.pendingRestores.Add(new Cquu(this, edge, node, border));
                            if (edge.Source == node)
                            {
                                this.eqY7.xjbG(edge, border, edge.Target);
                            }
                            else
                            {
                                this.eqY7.xjbG(edge, edge.Source, border);
                            }
                            if (west)
                            {
                                double current = leftSpace.GetDouble(border);
                                leftSpace.SetDouble(border, Math.Max(current, this.GetPortSpace(edge, node)));
                            }
                            else
                            {
                                double current = rightSpace.GetDouble(border);
                                rightSpace.SetDouble(border, Math.Max(current, this.GetPortSpace(edge, node)));
                            }
                            if (node.EApx() == 0 && nodeData.DjgN() == 0)
                            {
                                this.eqY7.xjbP(node);
                                layer.fj5h.WqOM(cell);
                                changed = true;
                                this.BjeZ(connectorData.kjge()).b(connectorData.JjgX()).Remove(node);
                            }
                        }
                        incident.fj57();
                    }
                    // Edges held in the node data's ljgM() list are handled the same way. They are
                    // also moved from the connector's data to the border's data, through n(edge)
                    // and cjdR(cell).
                    for (HhGx edgeCell = nodeData.ljgM(); edgeCell != null; edgeCell = edgeCell.ShGg())
                    {
                        Edge edge = (Edge)edgeCell.AhGX;
                        bool west = this.HasWestPort(node, edge, this.YqYk);
                        bool east = this.HasEastPort(node, edge, this.YqYk);
                        if (west || east)
                        {
                            rAp6 group = connectorData.ujgg();
                            qqOh groupLayer = this.BjeZ(group).b(connectorData.JjgX());
                            rAp6 border = west ? this.FindBeginNode(group, groupLayer, this.YqYk) : this.FindEndNode(group, groupLayer, this.YqYk);
                            ((xq33)this.YqYk.rjgw(border)).n(edge);
                            connectorData.cjdR(edgeCell);
                            this.pendingRestores.Add(new Cquu(this, edge, node, border));
                            if (edge.Source == node)
                            {
                                this.eqY7.xjbG(edge, border, edge.Target);
                            }
                            else
                            {
                                this.eqY7.xjbG(edge, edge.Source, border);
                            }
                            if (west)
                            {
                                double current = leftSpace.GetDouble(border);
                                leftSpace.SetDouble(border, Math.Max(current, this.GetPortSpace(edge, node)));
                            }
                            else
                            {
                                double current = rightSpace.GetDouble(border);
                                rightSpace.SetDouble(border, Math.Max(current, this.GetPortSpace(edge, node)));
                            }
                            if (node.EApx() == 0 && nodeData.DjgN() == 0)
                            {
                                this.eqY7.xjbP(node);
                                layer.fj5h.WqOM(cell);
                                changed = true;
                                this.BjeZ(connectorData.kjge()).b(connectorData.JjgX()).Remove(node);
                            }
                        }
                    }
                }
                if (changed)
                {
                    layer.Nj5A(layer.fj5h);
                }
            }
        }

        /// <summary>
        /// Undoes the endpoint moves of c(TVhJ, Iqqv). For each edge with a recorded original
        /// source or target, that node is re-added to graph if missing and placed at the current
        /// end node's point (JjK9). The edge end then returns to it and keeps its previous point
        /// value. The recorded entries stay in the maps.
        /// </summary>
        internal virtual void a(LqyC graph)
        {
            if (!this.t())
            {
                return;
            }
            fqJR edges = graph.Cjbp();
            while (edges.vj5N())
            {
                Edge edge = edges.SjnK;
                rAp6 originalSource = (rAp6)this.originalSources.Get(edge);
                if (originalSource != null)
                {
                    if (!graph.SjbO(originalSource))
                    {
                        graph.Ajbj(originalSource);
                    }
                    fhpl sourcePoint = graph.ajbS(edge);
                    graph.djKu(originalSource, graph.JjK9(edge.Source));
                    graph.xjbG(edge, originalSource, edge.Target);
                    graph.Ija7(edge, sourcePoint);
                }
                rAp6 originalTarget = (rAp6)this.originalTargets.Get(edge);
                if (originalTarget != null)
                {
                    if (!graph.SjbO(originalTarget))
                    {
                        graph.Ajbj(originalTarget);
                    }
                    fhpl targetPoint = graph.wjaN(edge);
                    graph.djKu(originalTarget, graph.JjK9(edge.Target));
                    graph.xjbG(edge, edge.Source, originalTarget);
                    graph.djak(edge, targetPoint);
                }
                edges.fj57();
            }
        }

        /// <summary>
        /// Moves connector edges sideways onto the group's begin or end node on the same layer. A
        /// connector is skipped when its edge list is empty, when its first edge leads to the
        /// group's own node or to a SourceSwitch or TargetSwitch, or when that edge's port at the
        /// connector is JjIa or XjI8. It is moved when the first edge is Reversed, when
        /// IsFlippedInMarkedGroup holds, or unless it sits on the first layer with pjtc() or on the
        /// last layer without it.
        /// </summary>
        internal virtual void c(TVhJ layers, Iqqv factory)
        {
            if (!this.t())
            {
                return;
            }
            IDataProvider marker = this.eqY7.ijb7(rlDQ.Ll81);
            for (int layerIndex = 0; layerIndex < layers.Size(); layerIndex++)
            {
                UVhs layer = layers.Hjgy(layerIndex);
                qqOh groupLayer = null;
                bool changed = false;
                for (HhGx cell = layer.fj5h.kqOD; cell != null; cell = cell.ShGg())
                {
                    rAp6 node = (rAp6)cell.AhGX;
                    oVhv nodeData = this.YqYk.rjgw(node);
                    if (nodeData.Wjg7 != HierarchicNodeType.GroupConnector)
                    {
                        continue;
                    }
                    HhGx edgeCell = nodeData.ljgM();
                    if (edgeCell == null)
                    {
                        continue;
                    }
                    lqpO.wqpL connectorData = (lqpO.wqpL)nodeData;
                    vqjC group = this.BjeZ(connectorData.kjge());
                    Edge firstEdge = (Edge)edgeCell.AhGX;
                    EqhX edgeData = this.YqYk.Ajgf(firstEdge);
                    Jlly port = firstEdge.Source == node ? edgeData.yjt7() : edgeData.yjtk();
                    xq33 oppositeData = (xq33)this.YqYk.rjgw(firstEdge.jAye(node));
                    if (oppositeData.kjge() == group.Qqjt || oppositeData.Wjg7 == HierarchicNodeType.SourceSwitch || oppositeData.Wjg7 == HierarchicNodeType.TargetSwitch)
                    {
                        continue;
                    }
                    if (port != null && (port.JjIa() || port.XjI8()))
                    {
                        continue;
                    }
                    bool reroute = edgeData.Wjg7 == EdgeDataType.Reversed || this.IsFlippedInMarkedGroup(group.Qqjt, node, marker);
                    if (!reroute)
                    {
                        // Example: a connector on the group's first layer with pjtc() true stays.
                        // On that same layer with pjtc() false, in a group spanning several
                        // layers, it is moved.
                        bool keepTop = group.Hqjn.jjg4() == connectorData.JjgX() && edgeData.pjtc();
                        bool keepBottom = !keepTop && group.Jqjs.jjg4() == connectorData.JjgX() && !edgeData.pjtc();
                        reroute = !keepTop && !keepBottom;
                    }
                    if (!reroute)
                    {
                        continue;
                    }
                    groupLayer = group.b(connectorData.JjgX());
                    // The begin and end nodes are taken as the first and last entries of the
                    // group's list for this layer.
                    rAp6 beginNode = (rAp6)groupLayer.HqOL;
                    rAp6 endNode = (rAp6)groupLayer.AqOs;
                    xq33 beginData = (xq33)this.YqYk.rjgw(beginNode);
                    xq33 endData = (xq33)this.YqYk.rjgw(endNode);
                    for (; edgeCell != null; edgeCell = edgeCell.ShGg())
                    {
                        Edge edge = (Edge)edgeCell.AhGX;
                        rAp6 opposite = edge.jAye(node);
                        xq33 otherData = (xq33)this.YqYk.rjgw(opposite);
                        rAp6 border;
                        xq33 borderData;
                        // The border side for each edge is chosen by GjgK(). An opposite node
                        // before the begin node goes West to the begin node, and one after the end
                        // node goes East to the end node. Between them, West applies when the
                        // connector's GjgK() is at most the opposite node's, and East otherwise.
                        if (otherData.GjgK() < beginData.GjgK())
                        {
                            border = beginNode;
                            borderData = beginData;
                            factory.jjt3(edge, node == edge.Source, Jlly.Create(Nqzi.West, false));
                        }
                        else if (otherData.GjgK() > endData.GjgK())
                        {
                            border = endNode;
                            borderData = endData;
                            factory.jjt3(edge, node == edge.Source, Jlly.Create(Nqzi.East, false));
                        }
                        else if (connectorData.GjgK() <= otherData.GjgK())
                        {
                            border = beginNode;
                            borderData = beginData;
                            factory.jjt3(edge, node == edge.Source, Jlly.Create(Nqzi.West, false));
                        }
                        else
                        {
                            border = endNode;
                            borderData = endData;
                            factory.jjt3(edge, node == edge.Source, Jlly.Create(Nqzi.East, false));
                        }
                        borderData.n(edge);
                        connectorData.cjdR(edgeCell);
                        if (edge.Source == node)
                        {
                            this.eqY7.xjbG(edge, border, edge.Target);
                            this.originalSources.Set(edge, node);
                        }
                        else
                        {
                            this.eqY7.xjbG(edge, edge.Source, border);
                            this.originalTargets.Set(edge, node);
                        }
                    }
                    // The connector is removed once it has no edges left and DjgN() is 0.
                    if (node.EApx() == 0 && connectorData.DjgN() == 0)
                    {
                        this.eqY7.xjbP(node);
                        layer.fj5h.WqOM(cell);
                        groupLayer.Remove(node);
                        changed = true;
                    }
                }
                // After a change, the layer's list is handed back, and nodes no longer in a graph
                // are dropped from groupLayer. groupLayer holds the list of the last rerouted
                // connector's group on this layer.
                if (changed)
                {
                    layer.Nj5A(layer.fj5h);
                    for (HhGx cell = groupLayer.kqOD; cell != null; cell = cell.ShGg())
                    {
                        if (cell.AhGX is rAp6 && ((rAp6)cell.AhGX).Graph == null)
                        {
                            groupLayer.WqOM(cell);
                        }
                    }
                }
            }
            // Refreshes the group tree and every layer list after the moves.
            this.Kj26(layers);
        }

        /// <summary>
        /// True only when marker exists, marks group, and connector's side code is 2, meaning it
        /// was placed on the other endpoint's layer.
        /// </summary>
        private bool IsFlippedInMarkedGroup(rAp6 group, rAp6 connector, IDataProvider marker)
        {
            if (marker == null || !marker.GetBool(group))
            {
                return false;
            }
            return this.connectorSides.GetInt(connector) == 2;
        }

        /// <summary>
        /// rootGroup first updates from layout data. Then each layer's list is passed to rootGroup
        /// starting from its first cell and handed back through Nj5A.
        /// </summary>
        internal virtual void Kj26(TVhJ layers)
        {
            if (!this.t())
            {
                return;
            }
            this.rootGroup.a(layers, this.YqYk);
            for (int layerIndex = 0; layerIndex < layers.Size(); layerIndex++)
            {
                qqOh layerNodes = layers.Hjgy(layerIndex).fj5h;
                ((vqjC)this.rootGroup).a(layerIndex, layerNodes.kqOD);
                layers.Hjgy(layerIndex).Nj5A(layerNodes);
            }
        }

        /// <summary>
        /// Final pass that moves every edge end at a connector or border node onto the group node
        /// itself and clips the path at the group box TqYj built by e(TVhJ); connectors are then
        /// removed. An edge counts as reversed when its target lies on an earlier layer than its
        /// source. At a flipped connector with side 0, an unreversed incoming edge is clipped,
        /// while a reversed one keeps its end at the box's ojsB(); another side swaps this.
        /// </summary>
        internal virtual void NjeW()
        {
            if (!this.t())
            {
                return;
            }
            XqXT reversedEdges = uhOT.ahOd();
            fqJR edges = this.eqY7.Cjbp();
            while (edges.vj5N())
            {
                Edge edge = edges.SjnK;
                // Reversal here comes from layer indices alone, not from the edge data's type.
                bool reversed = this.YqYk.rjgw(edge.Target).JjgX() < this.YqYk.rjgw(edge.Source).JjgX();
                reversedEdges.SetBool(edge, reversed);
                edges.fj57();
            }
            gqJh nodes = this.eqY7.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                oVhv nodeData = this.YqYk.rjgw(node);
                bool flipped = nodeData.Wjg7 == HierarchicNodeType.FlippedGroupConnector;
                bool onTop = this.connectorSides.GetInt(node) == 0;
                if (nodeData.Wjg7 == HierarchicNodeType.GroupConnector || flipped)
                {
                    // Copied first because xjbG changes node's incident edges during the walk.
                    fqJR inEdges = new Phhn(node.mApB(null)).thhs();
                    while (inEdges.vj5N())
                    {
                        Edge edge = inEdges.SjnK;
                        vqjC group = this.BjeZ(nodeData.kjge());
                        rAp6 groupNode = group.Qqjt;
                        DqDb bounds = group.TqYj;
                        qqOh path = this.eqY7.njav(edge);
                        bool edgeReversed = flipped && reversedEdges.GetBool(edge);
                        bool keepEnd = flipped && onTop == edgeReversed;
                        if (!keepEnd)
                        {
                            // The path was read before the end moved; here it is cut where it
                            // enters the group box.
                            this.a(path, false, true, new vAxE(bounds.X, bounds.Y, bounds.Aj2A, bounds.Vj2V));
                        }
                        this.eqY7.xjbG(edge, edge.Source, groupNode);
                        this.eqY7.HjaB(edge, path);
                        if (keepEnd)
                        {
                            fhpl last = (fhpl)path.AqOs;
                            // A kept end keeps the last path point's x and takes ojsB() as y for a
                            // reversed edge, sjsb() otherwise.
                            this.eqY7.djak(edge, new fhpl(last.X, edgeReversed ? bounds.ojsB() : bounds.sjsb()));
                        }
                        inEdges.fj57();
                    }
                    fqJR outEdges = new Phhn(node.BApE(null)).thhs();
                    while (outEdges.vj5N())
                    {
                        Edge edge = outEdges.SjnK;
                        vqjC group = this.BjeZ(nodeData.kjge());
                        rAp6 groupNode = group.Qqjt;
                        qqOh path = this.eqY7.njav(edge);
                        DqDb bounds = group.TqYj;
                        this.eqY7.xjbG(edge, groupNode, edge.Target);
                        bool edgeReversed = flipped && reversedEdges.GetBool(edge);
                        // Outgoing edges use the opposite test, so at a flipped connector with
                        // side 0 an unreversed outgoing edge keeps its start.
                        bool keepStart = flipped && onTop != edgeReversed;
                        if (!keepStart)
                        {
                            this.a(path, true, false, new vAxE(bounds.X, bounds.Y, bounds.Aj2A, bounds.Vj2V));
                        }
                        this.eqY7.HjaB(edge, path);
                        if (keepStart)
                        {
                            fhpl first = (fhpl)path.HqOL;
                            this.eqY7.Ija7(edge, new fhpl(first.X, edgeReversed ? bounds.sjsb() : bounds.ojsB()));
                        }
                        outEdges.fj57();
                    }
                    // The connector node is removed once all its edges point at the group node.
                    this.eqY7.ejbq(node);
                }
                else if (nodeData.Wjg7 == HierarchicNodeType.GroupBegin || nodeData.Wjg7 == HierarchicNodeType.GroupEnd)
                {
                    // Border nodes: every incident edge that is not a SameLayer edge is clipped
                    // and moved to the group node. The border nodes themselves stay.
                    fqJR incident = new Phhn(node.QApv()).thhs();
                    while (incident.vj5N())
                    {
                        Edge edge = incident.SjnK;
                        if (this.YqYk.Ajgf(edge).Wjg7 != EdgeDataType.SameLayer)
                        {
                            vqjC group = this.BjeZ(nodeData.kjge());
                            rAp6 groupNode = group.Qqjt;
                            if (edge.Target == node)
                            {
                                qqOh path = this.eqY7.njav(edge);
                                DqDb bounds = group.TqYj;
                                this.a(path, false, true, new vAxE(bounds.X, bounds.Y, bounds.Aj2A, bounds.Vj2V));
                                this.eqY7.xjbG(edge, edge.Source, groupNode);
                                this.eqY7.HjaB(edge, path);
                            }
                            else if (edge.Source == node)
                            {
                                qqOh path = this.eqY7.njav(edge);
                                DqDb bounds = group.TqYj;
                                this.eqY7.xjbG(edge, groupNode, edge.Target);
                                this.a(path, true, false, new vAxE(bounds.X, bounds.Y, bounds.Aj2A, bounds.Vj2V));
                                this.eqY7.HjaB(edge, path);
                            }
                        }
                        incident.fj57();
                    }
                }
                nodes.fj57();
            }
        }

        /// <summary>
        /// Lets rootGroup process each layer. When a spacing exists, each border node is then made
        /// tall enough for its non-SameLayer edges: height = max(count * rhmJ, current Cjap
        /// height), with width unchanged. Example: 3 edges, rhmJ 4 and height 10 give 12.
        /// </summary>
        internal virtual void l(TVhJ layers)
        {
            if (!this.t())
            {
                return;
            }
            for (int layerIndex = 0; layerIndex < layers.Size(); layerIndex++)
            {
                ((vqjC)this.rootGroup).a(layers.Hjgy(layerIndex), this.eqY7);
            }
            Bhm5 spacing = this.GetSpacing();
            if (spacing == null)
            {
                return;
            }
            gqJh nodes = this.eqY7.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                HierarchicNodeType type = this.YqYk.rjgw(node).Wjg7;
                if (type == HierarchicNodeType.GroupBegin || type == HierarchicNodeType.GroupEnd)
                {
                    int count = 0;
                    fqJR incident = node.QApv();
                    while (incident.vj5N())
                    {
                        Edge edge = incident.SjnK;
                        if (this.YqYk.Ajgf(edge).Wjg7 != EdgeDataType.SameLayer)
                        {
                            count++;
                        }
                        incident.fj57();
                    }
                    double height = Math.Max(count * spacing.rhmJ, this.eqY7.Cjap(node));
                    this.eqY7.Mjem(node, new Bhm5(this.eqY7.rjam(node), height));
                }
                nodes.fj57();
            }
        }

        /// <summary>
        /// Stores each node's 0-based index within its layer into its node data when that data is
        /// an xq33. Other nodes still take up an index.
        /// </summary>
        internal virtual void GjMK(TVhJ layers)
        {
            if (!this.t())
            {
                return;
            }
            for (int layerIndex = 0; layerIndex < layers.Size(); layerIndex++)
            {
                UVhs layer = layers.Hjgy(layerIndex);
                int position = 0;
                for (HhGx cell = layer.fj5h.kqOD; cell != null; cell = cell.ShGg())
                {
                    rAp6 node = (rAp6)cell.AhGX;
                    oVhv nodeData = this.YqYk.rjgw(node);
                    if (nodeData is xq33)
                    {
                        ((xq33)nodeData).Kj26(position);
                    }
                    position++;
                }
            }
        }

        /// <summary>
        /// Clips a polyline at a box. From the start (clipStart) and/or the end (clipEnd), points
        /// inside bounds are dropped up to the first point outside, and one point where that
        /// segment meets the box takes their place. Paths under 2 points are left alone, and if
        /// clipping leaves fewer than 2, the backup is restored.
        /// </summary>
        internal virtual void a(qqOh path, bool clipStart, bool clipEnd, vAxE bounds)
        {
            if (path.Count < 2)
            {
                return;
            }
            qqOh backup = new qqOh(path.Cursor());
            if (clipStart)
            {
                fhpl lastInside = null;
                fhpl firstOutside = null;
                while (!path.kqOp())
                {
                    fhpl point = (fhpl)path.HqOL;
                    // The loop stops at the first point for which fAxe, called with flag true,
                    // reports false.
                    if (!vAxE.fAxe(bounds.X, bounds.Y, bounds.Width, bounds.Height, point.X, point.Y, true))
                    {
                        firstOutside = point;
                        break;
                    }
                    lastInside = (fhpl)path.WqO9();
                }
                // Example: with three points of which only the last is outside, the first two are
                // dropped and the clipped point goes in front of the third. If every point was
                // inside, firstOutside is null and ClipToBounds adds nothing.
                if (lastInside != null)
                {
                    fhpl clipped = this.ClipToBounds(lastInside, firstOutside, bounds);
                    if (clipped != null)
                    {
                        path.bqOR(clipped);
                    }
                }
            }
            if (clipEnd)
            {
                fhpl lastInside = null;
                fhpl firstOutside = null;
                while (!path.kqOp())
                {
                    fhpl point = (fhpl)path.AqOs;
                    if (!vAxE.fAxe(bounds.X, bounds.Y, bounds.Width, bounds.Height, point.X, point.Y, true))
                    {
                        firstOutside = point;
                        break;
                    }
                    lastInside = (fhpl)path.NqOT();
                }
                if (lastInside != null)
                {
                    fhpl clipped = this.ClipToBounds(lastInside, firstOutside, bounds);
                    if (clipped != null)
                    {
                        path.XqOG(clipped);
                    }
                }
            }
            // Restores the untouched path when clipping left fewer than 2 points, for example when
            // every point lay inside the box.
            if (path.Count < 2)
            {
                path.Clear();
                path.sqOo(backup);
            }
        }

        /// <summary>
        /// True when the differences in rhp3 and in LhpO match within 0.001, so the segment runs at
        /// 45 degrees. Example: differences 3 and 3 give true, and 3 and 0 give false. Two equal
        /// points also give true.
        /// </summary>
        private static bool IsDiagonal(fhpl first, fhpl second)
        {
            double dx = Math.Abs(first.rhp3 - second.rhp3);
            double dy = Math.Abs(first.LhpO - second.LhpO);
            return Math.Abs(dx - dy) < 0.001;
        }

        /// <summary>
        /// Returns null when either point is missing. 45-degree segments are intersected with the
        /// box by nhmK.ehmI with tolerance 0.001. For other segments, inside's X and Y are kept,
        /// except that a coordinate snaps to the box side the outside point lies beyond. Example:
        /// inside (15, 5), outside with rhp3 30 and LhpO 5, and a box X 0 width 20, Y 0 height 10,
        /// give (20, 5).
        /// </summary>
        private fhpl ClipToBounds(fhpl inside, fhpl outside, vAxE bounds)
        {
            if (inside == null || outside == null)
            {
                return null;
            }
            if (IsDiagonal(inside, outside))
            {
                return nhmK.ehmI(new nhmK(bounds), new AA4F(inside, outside), 0.001);
            }
            double x = inside.X;
            double y = inside.Y;
            if (outside.rhp3 < bounds.X)
            {
                x = bounds.X;
            }
            else if (outside.rhp3 > bounds.X + bounds.Width)
            {
                x = bounds.X + bounds.Width;
            }
            if (outside.LhpO < bounds.Y)
            {
                y = bounds.Y;
            }
            else if (outside.LhpO > bounds.Y + bounds.Height)
            {
                y = bounds.Y + bounds.Height;
            }
            return new fhpl(x, y);
        }

        /// <summary>
        /// Assigns the Bend and Label nodes of each Label layer to the innermost group open at
        /// their place. In list order, a GroupBegin enters its group, a GroupEnd returns to the
        /// enclosing one, and Bend or Label nodes are filed under the current group. This needs
        /// begin and end nodes properly nested within each Label layer. If any Label layer exists,
        /// d(layers) and GjMK(layers) refresh the groups and per-layer indices.
        /// </summary>
        public virtual void d(TVhJ layers, Iqqv factory)
        {
            if (!this.t())
            {
                return;
            }
            bool changed = false;
            for (int layerIndex = 0; layerIndex < layers.Size(); layerIndex++)
            {
                UVhs layer = layers.Hjgy(layerIndex);
                if (layer.Wjg7 != olD3.Label)
                {
                    continue;
                }
                changed = true;
                vqjC current = this.rootGroup;
                qqOh stack = new qqOh();
                stack.Add(current);
                for (HhGx cell = layer.fj5h.kqOD; cell != null; cell = cell.ShGg())
                {
                    rAp6 node = (rAp6)cell.AhGX;
                    xq33 nodeData = (xq33)this.YqYk.rjgw(node);
                    if (nodeData.Wjg7 == HierarchicNodeType.Bend || nodeData.Wjg7 == HierarchicNodeType.Label)
                    {
                        this.rootGroup.a(current.Qqjt, nodeData);
                        nodeData.fjbI(current.Qqjt);
                        current.c(node);
                    }
                    else if (nodeData.Wjg7 == HierarchicNodeType.GroupBegin)
                    {
                        current = this.BjeZ(nodeData.kjge());
                        stack.zqOU(current);
                    }
                    else if (nodeData.Wjg7 == HierarchicNodeType.GroupEnd)
                    {
                        // Pops the closed group; nqOF then yields the group to continue with.
                        stack.WqO9();
                        current = (vqjC)stack.nqOF();
                    }
                }
            }
            if (changed)
            {
                this.d(layers);
                this.GjMK(layers);
            }
        }

        internal virtual bool Vjew(rAp6 node)
        {
            HierarchicNodeType type = this.YqYk.rjgw(node).Wjg7;
            return type == HierarchicNodeType.GroupBegin || type == HierarchicNodeType.GroupEnd;
        }

        /// <summary>
        /// Keeps the outlines of segments at least minimum apart. When UYvP, taken between copies
        /// of the upper (k()) and lower (j()) outlines, is smaller, segments.i gets the missing
        /// amount and offset grows by it. Example: minimum 20 and distance 12 add 8. With t()
        /// false, offset is returned unchanged.
        /// </summary>
        internal virtual double a(Eq1q segments, double minimum, double offset)
        {
            if (this.t())
            {
                zh1E upper = segments.k().YjbH(false, false);
                zh1E lower = segments.j().YjbH(false, false);
                double distance = upper.UYvP(lower);
                if (distance < minimum)
                {
                    double missing = minimum - distance;
                    segments.i(missing);
                    offset += missing;
                }
            }
            return offset;
        }

        /// <summary>
        /// Spreads node positions so that groups spanning several positions do not share slots with
        /// neighbours. Each entry first gets its index in qquT as iqYG, its slot in spanStarts and
        /// spanEnds. Then, per layer, spans are computed and ShiftPositions adds gaps, and the
        /// layer's total shift is added to shifts.
        /// </summary>
        internal virtual void a(qqOh[] layers, int[] positions, int[] shifts)
        {
            int[] spanStarts = new int[this.rootGroup.qquT.Count];
            int[] spanEnds = new int[this.rootGroup.qquT.Count];
            IComparer<object> comparer = new SpanComparer(positions, spanStarts, spanEnds);
            for (int i = 0; i < this.rootGroup.qquT.Count; i++)
            {
                ((vqjC)this.rootGroup.qquT[i]).iqYG = i;
            }
            for (int layerIndex = 0; layerIndex < layers.Length; layerIndex++)
            {
                vqjC root = this.rootGroup;
                this.ComputeSpans(root, positions, layerIndex, spanStarts, spanEnds);
                shifts[layerIndex] += this.ShiftPositions(root, layerIndex, positions, spanStarts, spanEnds, comparer, 0);
            }
        }

        /// <summary>
        /// Visits group's members on this layer, sorted by SpanComparer, and adds shift to every
        /// node position of 0 or more. Before a spanning child group, shift grows when the previous
        /// member overlaps its start. The child is then handled recursively with the current shift,
        /// and afterwards shift grows when the next member starts within its span. Returns the
        /// shift reached, from which later siblings and the caller continue.
        /// </summary>
        private int ShiftPositions(vqjC group, int layerIndex, int[] positions, int[] spanStarts, int[] spanEnds, IComparer<object> comparer, int shift)
        {
            Lqf3 members = new Lqf3((ICollection<object>)group.b(layerIndex));
            Eqfc.a(members, comparer);
            for (int i = 0; i < members.Count; i++)
            {
                object member = members[i];
                if (member is vqjC)
                {
                    vqjC child = (vqjC)member;
                    bool spans = spanStarts[child.iqYG] != spanEnds[child.iqYG];
                    if (spans && i > 0)
                    {
                        object previous = members[i - 1];
                        if (previous is rAp6)
                        {
                            rAp6 previousNode = (rAp6)previous;
                            // The previous node's position already includes shift, so subtracting
                            // it recovers the unshifted value that spanStarts was built from.
                            int distance = positions[previousNode.mApJ()] - shift;
                            if (distance == -1 || distance == spanStarts[child.iqYG])
                            {
                                shift++;
                            }
                        }
                        else if (spanEnds[((vqjC)previous).iqYG] >= spanStarts[child.iqYG])
                        {
                            shift++;
                        }
                    }
                    shift = this.ShiftPositions(child, layerIndex, positions, spanStarts, spanEnds, comparer, shift);
                    if (spans && i < members.Count - 1)
                    {
                        object following = members[i + 1];
                        if (following is rAp6)
                        {
                            rAp6 followingNode = (rAp6)following;
                            if (positions[followingNode.mApJ()] <= spanEnds[child.iqYG])
                            {
                                shift++;
                            }
                        }
                        else if (spanStarts[((vqjC)following).iqYG] <= spanEnds[child.iqYG])
                        {
                            shift++;
                        }
                    }
                }
                else
                {
                    rAp6 node = (rAp6)member;
                    int position = positions[node.mApJ()];
                    // Negative positions are left as they are and do not take part in the shift.
                    if (position >= 0)
                    {
                        position += shift;
                        positions[node.mApJ()] = position;
                    }
                }
            }
            return shift;
        }

        /// <summary>
        /// Computes each entry's smallest and largest non-negative node position on this layer,
        /// nested entries included. An entry with no positioned node keeps start int.MaxValue and
        /// end -1. Example: nodes at 4 and 7 plus a child spanning 2..5 give 2..7.
        /// </summary>
        private void ComputeSpans(vqjC group, int[] positions, int layerIndex, int[] spanStarts, int[] spanEnds)
        {
            spanStarts[group.iqYG] = int.MaxValue;
            spanEnds[group.iqYG] = -1;
            for (HhGx cell = group.b(layerIndex).kqOD; cell != null; cell = cell.ShGg())
            {
                if (cell.AhGX is vqjC)
                {
                    vqjC child = (vqjC)cell.AhGX;
                    this.ComputeSpans(child, positions, layerIndex, spanStarts, spanEnds);
                    int childStart = spanStarts[child.iqYG];
                    // An empty child's int.MaxValue start leaves the minimum unchanged, and its -1
                    // end fails the test below.
                    if (childStart >= 0)
                    {
                        spanStarts[group.iqYG] = Math.Min(spanStarts[group.iqYG], childStart);
                    }
                    int childEnd = spanEnds[child.iqYG];
                    if (childEnd >= 0)
                    {
                        spanEnds[group.iqYG] = Math.Max(spanEnds[group.iqYG], childEnd);
                    }
                }
                else
                {
                    rAp6 node = (rAp6)cell.AhGX;
                    int position = positions[node.mApJ()];
                    if (position >= 0)
                    {
                        spanStarts[group.iqYG] = Math.Min(spanStarts[group.iqYG], position);
                        spanEnds[group.iqYG] = Math.Max(spanEnds[group.iqYG], position);
                    }
                }
            }
        }

        /// <summary>
        /// True for an edge whose layout passes xj7F() and that joins a group with one of its own
        /// descendants, in either direction.
        /// </summary>
        internal static bool a(Edge edge, wqYi groups, pVhg layoutData)
        {
            if (!layoutData.Ajgf(edge).SjtE().xj7F())
            {
                return false;
            }
            rAp6 source = edge.Source;
            rAp6 target = edge.Target;
            if (groups.f(source) && groups.a(target, source))
            {
                return true;
            }
            if (!groups.f(target))
            {
                return false;
            }
            return groups.a(source, target);
        }

        /// <summary>
        /// For edges whose layout passes xj7F(), true when an end at a FlippedGroupConnector has a
        /// port that disagrees with its side code: side 0 with an XjI8 port, or another side with a
        /// JjIa port. The source end is checked first and can only return true; the target end then
        /// decides.
        /// </summary>
        internal virtual bool a(Edge edge, pVhg layoutData)
        {
            EqhX edgeData = layoutData.Ajgf(edge);
            if (!edgeData.SjtE().xj7F())
            {
                return false;
            }
            if (layoutData.rjgw(edge.Source).Wjg7 == HierarchicNodeType.FlippedGroupConnector)
            {
                bool sourceOnTop = this.connectorSides.GetInt(edge.Source) == 0;
                Jlly sourcePort = edgeData.yjt7();
                if (sourcePort != null)
                {
                    if (sourceOnTop && sourcePort.XjI8())
                    {
                        return true;
                    }
                    if (!sourceOnTop && sourcePort.JjIa())
                    {
                        return true;
                    }
                }
            }
            if (layoutData.rjgw(edge.Target).Wjg7 != HierarchicNodeType.FlippedGroupConnector)
            {
                return false;
            }
            bool targetOnTop = this.connectorSides.GetInt(edge.Target) == 0;
            Jlly targetPort = edgeData.yjtk();
            if (targetPort == null)
            {
                return false;
            }
            if (targetOnTop && targetPort.XjI8())
            {
                return true;
            }
            return !targetOnTop && targetPort.JjIa();
        }

        /// <summary>
        /// Splits layers so connector nodes get layers of their own, and does nothing unless a
        /// flipped connector exists or splitAll is set. On each layer, connectors are sorted into
        /// upper and lower lists and moved into new layers from DistributeToNewLayers, with the
        /// index skipping them. With splitAll and HasConflictingConnectors true, lists are gathered
        /// per group instead, and each group's upper and lower connectors go to one new layer after
        /// its first or last layer.
        /// </summary>
        internal virtual void a(TVhJ layers, pVhg layoutData, Iqqv factory, bool splitAll)
        {
            if (!this.hasFlippedConnectors && !splitAll)
            {
                return;
            }
            this.insertedLayers = new Lqf3();
            bool conflicting = splitAll ? this.HasConflictingConnectors(layers, layoutData) : false;
            Vqa3 upperByGroup = null;
            Vqa3 lowerByGroup = null;
            Cqsf groups = null;
            if (conflicting)
            {
                upperByGroup = new Vqa3();
                lowerByGroup = new Vqa3();
                groups = new Cqsf();
            }
            IList<object> upper = new Lqf3();
            IList<object> lower = new Lqf3();
            int layerIndex = 0;
            // A while loop is used because layerIndex also skips the layers inserted during the
            // pass.
            while (layerIndex < layers.Size())
            {
                UVhs layer = layers.Hjgy(layerIndex);
                upper.Clear();
                lower.Clear();
                int upperCount = 0;
                int lowerCount = 0;
                gqJh cursor = layer.fj5h.iqsw();
                while (cursor.vj5N())
                {
                    rAp6 node = cursor.qjnJ;
                    oVhv nodeData = layoutData.rjgw(node);
                    rAp6 group = nodeData.kjge();
                    if (conflicting && (nodeData.Wjg7 == HierarchicNodeType.FlippedGroupConnector || nodeData.Wjg7 == HierarchicNodeType.GroupConnector) && !upperByGroup.c(group))
                    {
                        upperByGroup.a(group, new Cqsf());
                        lowerByGroup.a(group, new Cqsf());
                        groups.Add(group);
                    }
                    // Flipped connectors are sorted by side code (0 upper, anything else lower).
                    // Their edges to nodes on the same layer are counted, and only such counts, or
                    // splitAll, lead to a split.
                    if (nodeData.Wjg7 == HierarchicNodeType.FlippedGroupConnector)
                    {
                        bool onTop = this.connectorSides.GetInt(node) == 0;
                        if (onTop)
                        {
                            upper.Add(node);
                        }
                        else
                        {
                            lower.Add(node);
                        }
                        fqJR incident = node.QApv();
                        while (incident.vj5N())
                        {
                            rAp6 opposite = incident.SjnK.jAye(node);
                            if (layerIndex == layoutData.rjgw(opposite).JjgX())
                            {
                                if (onTop)
                                {
                                    upperCount++;
                                }
                                else
                                {
                                    lowerCount++;
                                }
                            }
                            incident.fj57();
                        }
                    }
                    else if (nodeData.Wjg7 == HierarchicNodeType.GroupConnector && this.connectorSides.GetInt(node) != 2)
                    {
                        // Connectors with side code other than 2: in a multi-layer group, those on
                        // the first layer are upper and those on the last layer lower; those on
                        // middle layers stay.
                        vqjC groupInfo = this.BjeZ(group);
                        if (groupInfo.Hqjn.jjg4() != groupInfo.Jqjs.jjg4())
                        {
                            if (nodeData.JjgX() == groupInfo.Hqjn.jjg4())
                            {
                                upper.Add(node);
                            }
                            else if (nodeData.JjgX() == groupInfo.Jqjs.jjg4())
                            {
                                lower.Add(node);
                            }
                        }
                        else if (splitAll)
                        {
                            if (this.connectorSides.GetInt(node) != 0)
                            {
                                lower.Add(node);
                            }
                            else
                            {
                                upper.Add(node);
                            }
                        }
                        else
                        {
                            // Single-layer group without splitAll: the port at the connector
                            // decides first, North upper and South lower. Failing that, the
                            // opposite node's layer relative to the group, its nesting, or the
                            // port at the far end decides. Some cases add the node to neither
                            // list, and it stays in place.
                            Edge edge = nodeData.Yjgo();
                            EqhX edgeData = layoutData.Ajgf(edge);
                            rAp6 opposite = edge.jAye(node);
                            Jlly nearPort = edge.Source == node ? edgeData.yjt7() : edgeData.yjtk();
                            Jlly farPort = edge.Source == node ? edgeData.yjtk() : edgeData.yjt7();
                            if (nearPort != null && nearPort.BjIn() == Nqzi.North)
                            {
                                upper.Add(node);
                            }
                            else if (nearPort != null && nearPort.BjIn() == Nqzi.South)
                            {
                                lower.Add(node);
                            }
                            else
                            {
                                oVhv oppositeData = layoutData.rjgw(opposite);
                                if (oppositeData.Wjg7 == HierarchicNodeType.Normal)
                                {
                                    if (oppositeData.JjgX() > groupInfo.Jqjs.jjg4())
                                    {
                                        lower.Add(node);
                                    }
                                    else if (oppositeData.JjgX() < groupInfo.Hqjn.jjg4())
                                    {
                                        upper.Add(node);
                                    }
                                    else if (this.a(opposite, group))
                                    {
                                        upper.Add(node);
                                    }
                                }
                                else
                                {
                                    vqjC oppositeGroup = this.BjeZ(oppositeData.kjge());
                                    if (oppositeGroup != groupInfo)
                                    {
                                        if (oppositeGroup.Jqjs.jjg4() < groupInfo.Hqjn.jjg4())
                                        {
                                            upper.Add(node);
                                        }
                                        else if (oppositeGroup.Hqjn.jjg4() > groupInfo.Jqjs.jjg4())
                                        {
                                            lower.Add(node);
                                        }
                                        else if (this.a(opposite, group))
                                        {
                                            if (edge.Source != node)
                                            {
                                                upper.Add(node);
                                            }
                                            else
                                            {
                                                lower.Add(node);
                                            }
                                        }
                                        else if (farPort != null)
                                        {
                                            if (farPort.BjIn() == Nqzi.North)
                                            {
                                                upper.Add(node);
                                            }
                                            else if (farPort.BjIn() == Nqzi.South)
                                            {
                                                lower.Add(node);
                                            }
                                        }
                                    }
                                    else if (nearPort != null && farPort != null && (nearPort.BjIn() == Nqzi.East || nearPort.BjIn() == Nqzi.West) && farPort.BjIn() == Nqzi.South)
                                    {
                                        lower.Add(node);
                                    }
                                    else
                                    {
                                        upper.Add(node);
                                    }
                                }
                            }
                        }
                    }
                    cursor.fj57();
                }
                if (conflicting)
                {
                    IIterator upperCursor = mqf8.c<object>(upper);
                    while (upperCursor.HasNext())
                    {
                        rAp6 node = (rAp6)upperCursor.Next();
                        rAp6 group = layoutData.rjgw(node).kjge();
                        ((Cqsf)upperByGroup.b(group)).Add(node);
                    }
                    IIterator lowerCursor = mqf8.c<object>(lower);
                    while (lowerCursor.HasNext())
                    {
                        rAp6 node = (rAp6)lowerCursor.Next();
                        rAp6 group = layoutData.rjgw(node).kjge();
                        ((Cqsf)lowerByGroup.b(group)).Add(node);
                    }
                }
                else
                {
                    // Upper connectors are moved first; adding the returned layer count to
                    // layerIndex makes the lower move start after those new layers.
                    zhHu layerInfo = layer.Bj5G;
                    if (upperCount > 0 || (splitAll && upper.Count > 0))
                    {
                        layerIndex += this.DistributeToNewLayers(upper, layerIndex, layer, layerInfo, factory, true, splitAll);
                    }
                    if (lowerCount > 0 || (splitAll && lower.Count > 0))
                    {
                        layerIndex += this.DistributeToNewLayers(lower, layerIndex, layer, layerInfo, factory, false, splitAll);
                    }
                }
                layerIndex++;
            }
            // Without conflicts the group tree is refreshed once here; otherwise it is refreshed
            // after each group's move.
            if (!conflicting)
            {
                this.a(layers);
                return;
            }
            gqJh groupCursor = groups.iqsw();
            while (groupCursor.vj5N())
            {
                rAp6 group = groupCursor.qjnJ;
                vqjC groupInfo = this.BjeZ(group);
                Cqsf above = (Cqsf)upperByGroup.b(group);
                if (!above.kqOp())
                {
                    // The layer the nodes are removed from is the one of the first node in the
                    // list (CqsZ()).
                    UVhs layer = layers.Hjgy(layoutData.rjgw(above.CqsZ()).JjgX());
                    this.MoveToNewLayer((IList<object>)above, groupInfo.Hqjn.jjg4(), layer, layer.Bj5G, factory, true);
                    this.a(layers);
                }
                Cqsf below = (Cqsf)lowerByGroup.b(group);
                if (!below.kqOp())
                {
                    UVhs layer = layers.Hjgy(layoutData.rjgw(below.CqsZ()).JjgX());
                    this.MoveToNewLayer((IList<object>)below, groupInfo.Jqjs.jjg4(), layer, layer.Bj5G, factory, false);
                    this.a(layers);
                }
                groupCursor.fj57();
            }
        }

        /// <summary>
        /// True when some layer has a GroupConnector with an edge to a node on the same layer in a
        /// different group, and that other group also has a GroupConnector on this layer. Layers
        /// without connectors are skipped.
        /// </summary>
        private bool HasConflictingConnectors(TVhJ layers, pVhg layoutData)
        {
            for (int layerIndex = 0; layerIndex < layers.Size(); layerIndex++)
            {
                UVhs layer = layers.Hjgy(layerIndex);
                Iqap connectorGroups = new Iqap();
                gqJh cursor = layer.fj5h.iqsw();
                while (cursor.vj5N())
                {
                    rAp6 node = cursor.qjnJ;
                    oVhv nodeData = layoutData.rjgw(node);
                    if (nodeData.Wjg7 == HierarchicNodeType.GroupConnector)
                    {
                        connectorGroups.b(nodeData.kjge());
                    }
                    cursor.fj57();
                }
                if (connectorGroups.a() == 0)
                {
                    continue;
                }
                gqJh connectors = layer.fj5h.iqsw();
                while (connectors.vj5N())
                {
                    rAp6 node = connectors.qjnJ;
                    oVhv nodeData = layoutData.rjgw(node);
                    if (nodeData.Wjg7 == HierarchicNodeType.GroupConnector)
                    {
                        fqJR incident = node.QApv();
                        while (incident.vj5N())
                        {
                            rAp6 opposite = incident.SjnK.jAye(node);
                            oVhv oppositeData = layoutData.rjgw(opposite);
                            if (oppositeData.JjgX() == nodeData.JjgX() && oppositeData.kjge() != nodeData.kjge() && connectorGroups.c(oppositeData.kjge()))
                            {
                                return true;
                            }
                            incident.fj57();
                        }
                    }
                    connectors.fj57();
                }
            }
            return false;
        }

        /// <summary>
        /// Creates one layer with CreateLayers(1, layerIndex, ...) and moves every given node from
        /// layer into it.
        /// </summary>
        private void MoveToNewLayer(IList<object> nodes, int layerIndex, UVhs layer, zhHu layerInfo, Iqqv factory, bool above)
        {
            UVhs[] newLayers = this.CreateLayers(1, layerIndex, layerInfo, factory, above);
            IIterator cursor = mqf8.c<object>(nodes);
            while (cursor.HasNext())
            {
                rAp6 node = (rAp6)cursor.Next();
                layer.Remove(node);
                newLayers[0].Add(node);
            }
        }

        /// <summary>
        /// Creates as many layers as AssignSubLayers reports and moves each node into its
        /// sub-layer; nodes assigned -1 stay in layer. Returns the number of layers created, which
        /// the caller adds to its layer index.
        /// </summary>
        private int DistributeToNewLayers(IList<object> nodes, int layerIndex, UVhs layer, zhHu layerInfo, Iqqv factory, bool above, bool splitAll)
        {
            NqCc subLayers = uhOT.chOk();
            int count = this.AssignSubLayers(nodes, subLayers, above, splitAll);
            UVhs[] newLayers = this.CreateLayers(count, layerIndex, layerInfo, factory, above);
            IIterator cursor = mqf8.c<object>(nodes);
            while (cursor.HasNext())
            {
                rAp6 node = (rAp6)cursor.Next();
                int subLayer = subLayers.GetInt(node);
                if (subLayer >= 0)
                {
                    layer.Remove(node);
                    newLayers[subLayer].Add(node);
                }
            }
            return count;
        }

        /// <summary>
        /// Orders the nodes by group nesting in a helper graph with one node per group. When a node
        /// has an out-edge to another listed node and one group lies inside the other, an edge runs
        /// from the inner group to the outer. Each group is also linked to its nearest represented
        /// ancestor. A group's level is its longest predecessor chain, with ancestor links adding
        /// no level unless splitAll; groups without predecessors get 0 when forced and -1
        /// otherwise. For above, levels are mirrored as maxLevel - level. Returns maxLevel + 1.
        /// </summary>
        private int AssignSubLayers(IList<object> nodes, NqCc subLayers, bool above, bool splitAll)
        {
            NqCc groupToNode = uhOT.chOk();
            NqCc nodeToGroup = uhOT.chOk();
            NqCc members = uhOT.chOk();
            NqCc forced = uhOT.chOk();
            Iqap nodeSet = new Iqap((IEnumerable<object>)nodes);
            zaldaNia.Algorithms.Graph order = new zaldaNia.Algorithms.Graph();
            IIterator cursor = mqf8.c<object>(nodes);
            while (cursor.HasNext())
            {
                rAp6 node = (rAp6)cursor.Next();
                oVhv nodeData = this.YqYk.rjgw(node);
                rAp6 group = nodeData.kjge();
                rAp6 groupNode = (rAp6)groupToNode.Get(group);
                if (groupNode == null)
                {
                    groupNode = order.tjbA();
                    groupToNode.Set(group, groupNode);
                    nodeToGroup.Set(groupNode, group);
                }
                Cqsf groupMembers = (Cqsf)members.Get(groupNode);
                if (groupMembers != null)
                {
                    groupMembers.Add(node);
                }
                else
                {
                    groupMembers = new Cqsf(node);
                    members.Set(groupNode, groupMembers);
                }
                if (node.XApW() > 0)
                {
                    fqJR outEdges = node.BApE(null);
                    while (outEdges.vj5N())
                    {
                        rAp6 opposite = outEdges.SjnK.jAye(node);
                        if (nodeSet.c(opposite))
                        {
                            rAp6 oppositeGroup = this.YqYk.rjgw(opposite).kjge();
                            rAp6 oppositeNode = (rAp6)groupToNode.Get(oppositeGroup);
                            if (oppositeNode == null)
                            {
                                oppositeNode = order.tjbA();
                                groupToNode.Set(oppositeGroup, oppositeNode);
                                nodeToGroup.Set(oppositeNode, oppositeGroup);
                            }
                            if (groupNode != oppositeNode && groupNode.MApN(oppositeNode) == null)
                            {
                                if (this.a(oppositeGroup, group))
                                {
                                    order.fjbV(oppositeNode, groupNode);
                                }
                                else if (this.a(group, oppositeGroup))
                                {
                                    order.fjbV(groupNode, oppositeNode);
                                }
                            }
                        }
                        outEdges.fj57();
                    }
                }
                bool wasForced = forced.GetBool(groupNode);
                // A group is forced when any member is a FlippedGroupConnector, and always when
                // splitAll is set; a forced group without predecessors is placed on level 0
                // instead of staying put.
                bool isForced = nodeData.Wjg7 == HierarchicNodeType.FlippedGroupConnector | splitAll;
                forced.SetBool(groupNode, wasForced | isForced);
            }
            Iqap nestingEdges = new Iqap();
            gqJh orderNodes = order.Vjbm();
            while (orderNodes.vj5N())
            {
                rAp6 orderNode = orderNodes.qjnJ;
                rAp6 child = (rAp6)nodeToGroup.Get(orderNode);
                rAp6 ancestor = this.Kj26(child);
                // child only moves up when a link is added, so ancestors without a helper node are
                // passed over and the link goes to the next one that has a helper node.
                while (ancestor != null)
                {
                    rAp6 childNode = (rAp6)groupToNode.Get(child);
                    rAp6 ancestorNode = (rAp6)groupToNode.Get(ancestor);
                    if (childNode != null && ancestorNode != null && ancestorNode.MApN(childNode) == null)
                    {
                        Edge nesting = order.fjbV(childNode, ancestorNode);
                        if (!splitAll)
                        {
                            nestingEdges.b(nesting);
                        }
                        child = ancestor;
                    }
                    ancestor = this.Kj26(ancestor);
                }
                orderNodes.fj57();
            }
            // Levels are read from predecessors, so this walk relies on HhjY listing each helper
            // node after its predecessors.
            Cqsf sorted = khjP.HhjY(order);
            NqCc levels = uhOT.chOk();
            int maxLevel = 0;
            gqJh sortedCursor = sorted.iqsw();
            while (sortedCursor.vj5N())
            {
                rAp6 orderNode = sortedCursor.qjnJ;
                if (orderNode.YAp5() > 0)
                {
                    int level = 0;
                    fqJR inEdges = orderNode.mApB(null);
                    while (inEdges.vj5N())
                    {
                        Edge edge = inEdges.SjnK;
                        rAp6 predecessor = edge.Source;
                        int predecessorLevel = levels.GetInt(predecessor);
                        // Example: group H inside group G, with an edge from a listed node of G to
                        // a listed node of H, gives a helper edge from H to G, so G sits one level
                        // above H. With H forced at 0, G gets 1, maxLevel is 1 and 2 layers are
                        // needed; for above, G becomes 0 and H becomes 1.
                        level = Math.Max(level, predecessorLevel + (!nestingEdges.c(edge) ? 1 : 0));
                        levels.SetInt(orderNode, level);
                        inEdges.fj57();
                    }
                    gqJh memberCursor = ((Cqsf)members.Get(orderNode)).iqsw();
                    while (memberCursor.vj5N())
                    {
                        subLayers.SetInt(memberCursor.qjnJ, level);
                        memberCursor.fj57();
                    }
                    levels.SetInt(orderNode, level);
                    maxLevel = Math.Max(maxLevel, level);
                }
                else
                {
                    int level = forced.GetBool(orderNode) ? 0 : -1;
                    gqJh memberCursor = ((Cqsf)members.Get(orderNode)).iqsw();
                    while (memberCursor.vj5N())
                    {
                        subLayers.SetInt(memberCursor.qjnJ, level);
                        memberCursor.fj57();
                    }
                    levels.SetInt(orderNode, level);
                    maxLevel = Math.Max(maxLevel, level);
                }
                sortedCursor.fj57();
            }
            if (above)
            {
                IIterator nodeCursor = mqf8.c<object>(nodes);
                while (nodeCursor.HasNext())
                {
                    rAp6 node = (rAp6)nodeCursor.Next();
                    int level = subLayers.GetInt(node);
                    if (level >= 0)
                    {
                        subLayers.SetInt(node, maxLevel - level);
                    }
                }
            }
            return maxLevel + 1;
        }

        /// <summary>
        /// Asks factory for count layers at indices layerIndex + 1 through layerIndex + count,
        /// gives each the same layerInfo, and records it in insertedLayers for DjeX(). Example:
        /// count 2 at index 5 gives indices 6 and 7. Returns null for a count of 0 or less.
        /// </summary>
        private UVhs[] CreateLayers(int count, int layerIndex, zhHu layerInfo, Iqqv factory, bool above)
        {
            if (count <= 0)
            {
                return null;
            }
            UVhs[] created = new UVhs[count];
            for (int i = 0; i < count; i++)
            {
                layerIndex++;
                UVhs layer = factory.CjrK(above, layerIndex);
                layer.Bj5G = layerInfo;
                created[i] = layer;
                this.insertedLayers.Add(layer);
            }
            return created;
        }

        /// <summary>
        /// Removes every layer inserted since the last split pass and forgets them, so a second
        /// call does nothing.
        /// </summary>
        internal virtual void DjeX()
        {
            if (this.insertedLayers == null)
            {
                return;
            }
            IIterator cursor = mqf8.c<object>(this.insertedLayers);
            while (cursor.HasNext())
            {
                ((UVhs)cursor.Next()).Remove();
            }
            this.insertedLayers = null;
        }

        /// <summary>
        /// Collects the edges that have a non-null value under rlDQ.Xl8u. Without that provider,
        /// markedEdges keeps its earlier value.
        /// </summary>
        internal virtual void b(LqyC graph)
        {
            IDataProvider marker = graph.ijb7(rlDQ.Xl8u);
            if (marker == null)
            {
                return;
            }
            this.markedEdges = new Phhn();
            fqJR edges = graph.Cjbp();
            while (edges.vj5N())
            {
                Edge edge = edges.SjnK;
                if (marker.Get(edge) != null)
                {
                    this.markedEdges.Add(edge);
                }
                edges.fj57();
            }
        }

        internal virtual Phhn rj5e()
        {
            return this.markedEdges;
        }

        /// <summary>
        /// Group entry for node from rootGroup.hquF; null when t() is false or when node has no
        /// entry. e() and b(rAp6, rAp6) also call it with null.
        /// </summary>
        internal virtual vqjC BjeZ(rAp6 node)
        {
            if (!this.t())
            {
                return null;
            }
            return (vqjC)this.rootGroup.hquF.b(node);
        }

        /// <summary>
        /// Delegates to rootGroup.a(); most operations here return early when it is false.
        /// </summary>
        public virtual bool t()
        {
            return this.rootGroup.a();
        }

        /// <summary>
        /// Runs visitor over everything below group's entry; BjeZ's result is used directly, so
        /// group must have one.
        /// </summary>
        public virtual void a(rAp6 group, wqYi.pqYz visitor)
        {
            if (!this.t())
            {
                return;
            }
            vqjC groupInfo = this.BjeZ(group);
            this.VisitMembers(groupInfo, visitor);
        }

        /// <summary>
        /// Depth-first walk over group's members and its nested entries. visitor receives each node
        /// that is still in a graph, together with the Qqjt of the entry directly holding it; nodes
        /// with a null Graph are skipped.
        /// </summary>
        private void VisitMembers(vqjC group, wqYi.pqYz visitor)
        {
            if (!this.t())
            {
                return;
            }
            IIterator cursor = mqf8.c<object>(group.f());
            while (cursor.HasNext())
            {
                object member = cursor.Next();
                if (member is rAp6)
                {
                    rAp6 node = (rAp6)member;
                    if (node.Graph != null)
                    {
                        visitor.njty(node, group.Qqjt);
                    }
                }
                else if (member is vqjC)
                {
                    this.VisitMembers((vqjC)member, visitor);
                }
            }
        }

        /// <summary>
        /// All nodes at any depth below group that are still in a graph. Nested entries contribute
        /// only their nodes, not their own Qqjt.
        /// </summary>
        public virtual Cqsf i(rAp6 group)
        {
            if (!this.t())
            {
                return null;
            }
            Cqsf descendants = new Cqsf();
            this.VisitMembers(this.BjeZ(group), new MemberCollector(descendants));
            return descendants;
        }

        /// <summary>
        /// Direct children of group: plain members as they are, and nested entries replaced by
        /// their Qqjt node, so child groups appear as nodes. Unlike i(group), nodes outside a graph
        /// are kept.
        /// </summary>
        public virtual Cqsf sj2T(rAp6 group)
        {
            if (!this.t())
            {
                return null;
            }
            vqjC groupInfo = this.BjeZ(group);
            Cqsf children = new Cqsf();
            IIterator cursor = mqf8.c<object>(groupInfo.f());
            while (cursor.HasNext())
            {
                object member = cursor.Next();
                if (member is rAp6)
                {
                    children.Add(member);
                }
                else
                {
                    vqjC childGroup = (vqjC)member;
                    children.Add(childGroup.Qqjt);
                }
            }
            return children;
        }

        /// <summary>
        /// Parent of node: the Qqjt of the entry that rootGroup.b(node) returns; null when t() is
        /// false.
        /// </summary>
        public virtual rAp6 Kj26(rAp6 node)
        {
            if (!this.t())
            {
                return null;
            }
            return this.rootGroup.b(node).Qqjt;
        }

        /// <summary>
        /// True when ancestor is a proper ancestor of node, found by climbing Kj26. A null ancestor
        /// matches once the climb reaches the top, and node itself does not count, so a(group,
        /// group) is false for a non-null group.
        /// </summary>
        public virtual bool a(rAp6 node, rAp6 ancestor)
        {
            rAp6 current = this.Kj26(node);
            while (ancestor != current && current != null)
            {
                current = this.Kj26(current);
            }
            return current == ancestor;
        }

        /// <summary>
        /// Innermost entry containing both nodes. Connectors stand for their group node, and l()
        /// maps each node to the group holding it. Equal entries return at once. Otherwise the
        /// first entry's Sqjr chain is collected, returning early if it meets the second entry, and
        /// the second chain is then searched for the first shared entry. A missing entry gives
        /// null, and a second entry without Sqjr is returned as it is.
        /// </summary>
        internal virtual vqjC b(rAp6 first, rAp6 second)
        {
            oVhv firstData = this.YqYk.rjgw(first);
            oVhv secondData = this.YqYk.rjgw(second);
            rAp6 firstNode = firstData.Wjg7 == HierarchicNodeType.GroupConnector ? firstData.kjge() : first;
            rAp6 secondNode = secondData.Wjg7 == HierarchicNodeType.GroupConnector ? secondData.kjge() : second;
            vqjC firstGroup = this.BjeZ(this.l(firstNode));
            vqjC secondGroup = this.BjeZ(this.l(secondNode));
            if (firstGroup == null || secondGroup == null)
            {
                return null;
            }
            if (firstGroup == secondGroup)
            {
                return firstGroup;
            }
            Iqap ancestors = new Iqap();
            if (firstGroup.Sqjr != null)
            {
                for (vqjC current = firstGroup; current != null; current = current.Sqjr)
                {
                    if (current == secondGroup)
                    {
                        return current;
                    }
                    ancestors.b(current);
                }
            }
            else
            {
                ancestors.b(firstGroup);
            }
            if (secondGroup.Sqjr == null)
            {
                return secondGroup;
            }
            for (vqjC current = secondGroup; current != null; current = current.Sqjr)
            {
                if (ancestors.c(current))
                {
                    return current;
                }
            }
            return this.BjeZ((rAp6)null);
        }

        /// <summary>
        /// Containing group for node. For connectors and border nodes it is the Qqjt of the Sqjr of
        /// their group's entry, one step above their own group; for other nodes it is their kjge().
        /// </summary>
        internal virtual rAp6 l(rAp6 node)
        {
            oVhv nodeData = this.YqYk.rjgw(node);
            HierarchicNodeType type = nodeData.Wjg7;
            if (type == HierarchicNodeType.GroupConnector || type == HierarchicNodeType.GroupBegin || type == HierarchicNodeType.GroupEnd)
            {
                return this.BjeZ(nodeData.kjge()).Sqjr.Qqjt;
            }
            return nodeData.kjge();
        }

        internal virtual bool b(Edge edge)
        {
            return this.groupCrossingEdges != null && this.groupCrossingEdges.GetBool(edge);
        }

        /// <summary>
        /// Builds groupCrossingEdges from the groups marked under rlDQ.Wl8Y. An edge crosses when
        /// exactly one end is a member of a marked group, per a(graph, layoutData, marker, null),
        /// or when one end is a GroupConnector of a marked group and the other end is not a
        /// connector of that same group. Without the provider, the map keeps its earlier value.
        /// </summary>
        internal virtual void b(LqyC graph, pVhg layoutData)
        {
            IDataProvider marker = graph.ijb7(rlDQ.Wl8Y);
            if (marker == null)
            {
                return;
            }
            this.groupCrossingEdges = uhOT.ahOd();
            NqCc inMarkedGroup = this.a(graph, layoutData, marker, (NqCc)null);
            fqJR edges = graph.Cjbp();
            while (edges.vj5N())
            {
                Edge edge = edges.SjnK;
                rAp6 source = edge.Source;
                rAp6 target = edge.Target;
                if (inMarkedGroup.GetBool(source) != inMarkedGroup.GetBool(target))
                {
                    this.groupCrossingEdges.SetBool(edge, true);
                }
                else
                {
                    oVhv sourceData = layoutData.rjgw(source);
                    oVhv targetData = layoutData.rjgw(target);
                    rAp6 sourceGroup = sourceData.kjge();
                    rAp6 targetGroup = targetData.kjge();
                    bool sourceIsConnector = sourceData.Wjg7 == HierarchicNodeType.GroupConnector;
                    bool targetIsConnector = targetData.Wjg7 == HierarchicNodeType.GroupConnector;
                    if (sourceIsConnector && marker.Get(sourceGroup) != null && (!targetIsConnector || sourceGroup != targetGroup))
                    {
                        this.groupCrossingEdges.SetBool(edge, true);
                    }
                    else if (targetIsConnector && marker.Get(targetGroup) != null && (!sourceIsConnector || sourceGroup != targetGroup))
                    {
                        this.groupCrossingEdges.SetBool(edge, true);
                    }
                }
                edges.fj57();
            }
        }

        /// <summary>
        /// Spreads crossing flags along chains linked by edge data Yjgo(). Each edge ends up true
        /// when it, or an edge reached by following Yjgo() from it, crosses. The walk stops at the
        /// first crossing edge, at a null link, or when the link returns the same edge;
        /// intermediate edges get their own flag written back.
        /// </summary>
        internal virtual void c(LqyC graph, pVhg layoutData)
        {
            if (this.groupCrossingEdges == null)
            {
                return;
            }
            fqJR edges = graph.Cjbp();
            while (edges.vj5N())
            {
                Edge edge = edges.SjnK;
                bool crossing = this.b(edge);
                Edge current = edge;
                Edge next = layoutData.Ajgf(current).Yjgo();
                while (!crossing && next != null && next != current)
                {
                    current = next;
                    crossing = this.b(current);
                    this.groupCrossingEdges.SetBool(current, crossing);
                    next = layoutData.Ajgf(current).Yjgo();
                }
                this.groupCrossingEdges.SetBool(edge, crossing);
                edges.fj57();
            }
        }

        /// <summary>
        /// Map marking every member at any depth of each group that marker flags; the groups come
        /// from the kjge() of the graph's nodes, each checked once. When constraints exist and
        /// report a(), they also receive the members, result and extra before the marks are set. An
        /// empty map comes back when t() is false or marker is null.
        /// </summary>
        internal virtual NqCc a(LqyC graph, pVhg layoutData, IDataProvider marker, NqCc extra)
        {
            NqCc result = uhOT.chOk();
            if (!this.t() || marker == null)
            {
                return result;
            }
            Iqap visitedGroups = new Iqap();
            Cqsf markedMembers = new Cqsf();
            gqJh nodes = graph.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                rAp6 group = layoutData.rjgw(node).kjge();
                if (group != null && !visitedGroups.c(group))
                {
                    visitedGroups.b(group);
                    if (marker.Get(group) != null)
                    {
                        markedMembers.WqOY(this.i(group));
                    }
                }
                nodes.fj57();
            }
            lqT7 constraints = lqT7.a((zaldaNia.Algorithms.Graph)graph);
            if (constraints != null && constraints.a())
            {
                constraints.a(graph, layoutData, markedMembers, result, extra);
            }
            gqJh members = markedMembers.iqsw();
            while (members.vj5N())
            {
                rAp6 member = members.qjnJ;
                result.SetBool(member, true);
                members.fj57();
            }
            return result;
        }

        /// <summary>
        /// True when both ends of edge lie strictly inside group; a null group accepts every edge.
        /// An edge ending at the group node itself does not count as inside.
        /// </summary>
        internal virtual bool a(rAp6 group, Edge edge)
        {
            if (group == null)
            {
                return true;
            }
            rAp6 source = edge.Source;
            rAp6 target = edge.Target;
            if (!this.a(source, group))
            {
                return false;
            }
            return this.a(target, group);
        }

        /// <summary>
        /// Provider that the constructor installs under LlQv.KlQe; GetBool reports owner.f(node),
        /// meaning whether the node has a group entry.
        /// </summary>
        private sealed class GroupNodeMarker : DataProviderBase
        {
            private readonly wqYi owner;

            public GroupNodeMarker(wqYi owner)
            {
                this.owner = owner;
            }

            public override bool GetBool(object node)
            {
                return this.owner.f((rAp6)node);
            }
        }

        /// <summary>
        /// Visitor that adds the topmost ancestor of each visited node. A node with a null parent
        /// is added itself; otherwise the call repeats with the parent and Kj26 of that parent
        /// until the parent is null. A top-level group is added once for every member found under
        /// it.
        /// </summary>
        private sealed class TopLevelCollector : wqYi.pqYz
        {
            private readonly IList<object> result;

            private readonly wqYi owner;

            public TopLevelCollector(wqYi owner, IList<object> result)
            {
                this.owner = owner;
                this.result = result;
            }

            public void njty(rAp6 node, rAp6 group)
            {
                if (group == null)
                {
                    this.result.Add(node);
                    return;
                }
                this.njty(group, this.owner.Kj26(group));
            }
        }

        /// <summary>
        /// Orders one group's members on a layer. Nodes act as a single position and entries as the
        /// range spanStarts..spanEnds of their iqYG slot. Two single positions compare through
        /// aA0I.a, ranges that do not meet compare by which comes first, and interleaved ones give
        /// 0. Example: an entry spanning 2..6 against a node at 4 gives 0, at 6 gives -1 (entry
        /// first), and at 2 gives 1 (node first).
        /// </summary>
        private sealed class SpanComparer : wqYi.Squl, IComparer<object>, aA0I.pA6A
        {
            private readonly int[] positions;

            private readonly int[] spanStarts;

            private readonly int[] spanEnds;

            public SpanComparer(int[] positions, int[] spanStarts, int[] spanEnds)
            {
                this.positions = positions;
                this.spanStarts = spanStarts;
                this.spanEnds = spanEnds;
            }

            public int Compare(object first, object second)
            {
                int firstStart;
                int firstEnd;
                bool firstSpans;
                if (first is rAp6)
                {
                    firstStart = firstEnd = this.positions[((rAp6)first).mApJ()];
                    firstSpans = false;
                }
                else
                {
                    vqjC group = (vqjC)first;
                    firstStart = this.spanStarts[group.iqYG];
                    firstEnd = this.spanEnds[group.iqYG];
                    firstSpans = firstStart != firstEnd;
                }
                int secondStart;
                int secondEnd;
                bool secondSpans;
                if (second is rAp6)
                {
                    secondStart = secondEnd = this.positions[((rAp6)second).mApJ()];
                    secondSpans = false;
                }
                else
                {
                    vqjC group = (vqjC)second;
                    secondStart = this.spanStarts[group.iqYG];
                    secondEnd = this.spanEnds[group.iqYG];
                    secondSpans = secondStart != secondEnd;
                }
                if (!firstSpans && !secondSpans)
                {
                    return aA0I.a(firstEnd, secondEnd);
                }
                if (firstEnd < secondStart)
                {
                    return -1;
                }
                if (secondEnd < firstStart)
                {
                    return 1;
                }
                if (firstSpans && secondSpans)
                {
                    if (firstEnd > secondStart)
                    {
                        return secondEnd > firstStart ? 0 : 1;
                    }
                    return -1;
                }
                if (firstSpans)
                {
                    if (secondStart < firstEnd)
                    {
                        return secondEnd > firstStart ? 0 : 1;
                    }
                    return -1;
                }
                if (firstStart < secondEnd)
                {
                    return firstEnd > secondStart ? 0 : -1;
                }
                return 1;
            }
        }

        /// <summary>
        /// Visitor that collects every visited node; i(group) uses it.
        /// </summary>
        private sealed class MemberCollector : wqYi.pqYz
        {
            private readonly Cqsf result;

            public MemberCollector(Cqsf result)
            {
                this.result = result;
            }

            public void njty(rAp6 node, rAp6 group)
            {
                this.result.Add(node);
            }
        }

        /// <summary>
        /// Dictionary key made of a node and an id, used to share connectors in a(TVhJ, Iqqv, ...).
        /// Keys are equal when they have the same runtime type and equal node and id, with two
        /// nulls counting as equal; owner plays no part. The hash uses the same fields, as 31 *
        /// hash(node) + hash(id).
        /// </summary>
        internal class hquG
        {
            internal readonly object KquP;

            internal readonly object Vquj;

            private readonly wqYi owner;

            internal hquG(wqYi owner, object node, object id)
            {
                this.owner = owner;
                this.KquP = node;
                this.Vquj = id;
            }

            public override bool Equals(object other)
            {
                if (this == other)
                {
                    return true;
                }
                if (other == null || this.GetType() != other.GetType())
                {
                    return false;
                }
                hquG key = (hquG)other;
                bool nodeDiffers = this.KquP != null ? !this.KquP.Equals(key.KquP) : key.KquP != null;
                if (nodeDiffers)
                {
                    return false;
                }
                bool idDiffers = this.Vquj != null ? !this.Vquj.Equals(key.Vquj) : key.Vquj != null;
                return !idDiffers;
            }

            public override int GetHashCode()
            {
                int hash = this.KquP != null ? this.KquP.GetHashCode() : 0;
                hash = 31 * hash + (this.Vquj != null ? this.Vquj.GetHashCode() : 0);
                return hash;
            }
        }

        /// <summary>
        /// Undo record for one edge end that was moved from OquO onto Jqu1.
        /// </summary>
        internal class Cquu
        {
            internal readonly Edge mqu3;

            internal readonly rAp6 OquO;

            internal readonly rAp6 Jqu1;

            private readonly wqYi owner;

            internal Cquu(wqYi owner, Edge edge, rAp6 originalNode, rAp6 replacement)
            {
                this.owner = owner;
                this.mqu3 = edge;
                this.OquO = originalNode;
                this.Jqu1 = replacement;
            }

            /// <summary>
            /// Puts the end back, throwing Exception when mqu3 no longer touches Jqu1. OquO is
            /// re-added to the graph if missing, takes Jqu1's size (Hja9) and point (JjK9), and the
            /// end at Jqu1 moves to OquO, the source end being checked first. For a loop with both
            /// ends at Jqu1, the source record returns the source end and the target record then
            /// returns the target end.
            /// </summary>
            internal void a()
            {
                if (this.mqu3.Source != this.Jqu1 && this.mqu3.Target != this.Jqu1)
                {
                    throw new Exception("Edge should contain endpoint " + this.Jqu1);
                }
                if (!this.owner.eqY7.SjbO(this.OquO))
                {
                    this.owner.eqY7.Ajbj(this.OquO);
                }
                this.owner.eqY7.Mjem(this.OquO, this.owner.eqY7.Hja9(this.Jqu1));
                this.owner.eqY7.djKu(this.OquO, this.owner.eqY7.JjK9(this.Jqu1));
                if (this.mqu3.Source == this.Jqu1)
                {
                    this.owner.eqY7.xjbG(this.mqu3, this.OquO, this.mqu3.Target);
                    return;
                }
                this.owner.eqY7.xjbG(this.mqu3, this.mqu3.Source, this.OquO);
            }
        }

        /// <summary>
        /// Callback for VisitMembers and a(rAp6, pqYz): receives each node and the Qqjt of the
        /// entry holding it.
        /// </summary>
        public interface pqYz
        {
            void njty(rAp6 p0, rAp6 p1);
        }
    }
}
