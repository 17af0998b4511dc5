/*
 * Builds a tree of nested items over the graph's group nodes and keeps each node's owner in the
 * layout data in step with that tree. The constructor makes an item for every node that the
 * grouping object marks and whose aYUs result is not empty (kqOp false), then links each node
 * under the entry its parent id names, with this object as the fallback top. Later passes walk a
 * layer sequence. One records each item's first and last layer; others reassign bends, connectors,
 * group proxies and edge proxies to an item whose layer span fits, clamping the qjgI value between
 * the owner's bounds; one rebuilds each item's per-layer lists. A node's owner is written through
 * fjbI and read back by b(object) through kjge, so each pass sees the reassignments of the passes
 * run before it.
 */
namespace qAP9
{
    using System;
    using zaldaNia.Algorithms;

    internal class aqup : vqjC
    {
        /// <summary>
        /// Graph whose nodes and edges every pass walks; it is also handed to jqed.a to build the
        /// helper used by Resolve.
        /// </summary>
        internal LqyC Squ9;
        internal pVhg cquU;
        /// <summary>
        /// Filled by the constructor with a null key for this and one entry per group node for its
        /// item. It stays null when the constructor returns early.
        /// </summary>
        internal Vqa3 hquF;
        /// <summary>
        /// Every item, with this always added first, so a Count of one means no nested item was
        /// made. The reset loops in a(TVhJ, NqCc) and b(TVhJ, pVhg) iterate it.
        /// </summary>
        internal Lqf3 qquT;
        /// <summary>
        /// Result of a(); false when a required provider is missing or no node qualified as a
        /// group.
        /// </summary>
        internal bool Aqu0;

        internal aqup(wqYi context, LqyC graph, pVhg layoutData)
            : base(context, null)
        {
            // Assumed usable until one of the two checks below clears it.
            this.Aqu0 = true;
            this.Squ9 = graph;
            this.cquU = layoutData;
            this.qquT = new Lqf3();
            IDataProvider groupMarkers = graph.ijb7(LlQv.KlQe);
            IDataProvider nodeIds = graph.ijb7(LlQv.QlQB);
            IDataProvider parentIds = graph.ijb7(LlQv.ilQE);
            // All three providers are needed. On this path hquF stays null, qquT stays empty, and
            // no grouping object is created, so TjeK is not called.
            if (groupMarkers == null || nodeIds == null || parentIds == null)
            {
                this.Aqu0 = false;
                return;
            }
            this.hquF = new Vqa3();
            klQi grouping = new klQi(graph);
            Bqwq itemsById = new Bqwq();
            this.qquT.Add(this);
            this.hquF.a(null, this);
            gqJh nodes = graph.Vjbm();
            // The first pass only creates entries, and linking waits for the second pass, so a
            // parent id may name a node that appears later in the node order.
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                object key = GetKey(node, nodeIds);
                // Only nodes that the grouping object marks and whose aYUs result is not empty
                // (kqOp false) get their own item. Any other node is stored as itself.
                if (grouping.vYUD(node) && !grouping.aYUs(node).kqOp())
                {
                    vqjC groupItem = new vqjC(context, node);
                    // With duplicate ids, a later node replaces the earlier entry stored under the
                    // same key.
                    itemsById[key] = groupItem;
                    this.qquT.Add(groupItem);
                    this.hquF.a(node, groupItem);
                }
                else
                {
                    itemsById[key] = node;
                }
                nodes.fj57();
            }
            // Second pass: every entry now exists, so each node can be attached to its parent's
            // entry.
            gqJh allNodes = graph.Vjbm();
            while (allNodes.vj5N())
            {
                rAp6 node = allNodes.qjnJ;
                object key = GetKey(node, nodeIds);
                object parentKey = parentIds.Get(node);
                object element = itemsById[key];
                object parent = itemsById[parentKey];
                // When the parent lookup yields null, the node is placed directly under this.
                object parentElement = this;
                if (parent != null)
                {
                    parentElement = parent;
                }
                vqjC parentItem = (vqjC) parentElement;
                // Only item entries carry an Sqjr link; plain nodes are tracked solely through
                // their layout data.
                if (element is vqjC)
                {
                    ((vqjC) element).Sqjr = parentItem;
                }
                ((xq33) layoutData.rjgw(node)).fjbI(parentItem.Qqjt);
                this.a(element, parentItem);
                allNodes.fj57();
            }
            // Only this is in the list, so there is no nested group to lay out.
            if (this.qquT.Count <= 1)
            {
                this.Aqu0 = false;
            }
            grouping.TjeK();
        }

        /// <summary>
        /// Uses the node's id when the provider gives one and falls back to the node itself, so
        /// nodes without an id still get a distinct key.
        /// </summary>
        private static object GetKey(rAp6 node, IDataProvider ids)
        {
            object key = null;
            if (ids != null)
            {
                key = ids.Get(node);
            }
            if (key != null)
            {
                return key;
            }
            return node;
        }

        /// <summary>
        /// Hands each layer's first cell to the four-argument a, with this as the starting item.
        /// </summary>
        internal virtual void a(TVhJ layers, Iqqv mapping)
        {
            for (int i = 0; i < layers.Size(); i++)
            {
                UVhs layer = layers.Hjgy(i);
                Cqsf layerNodes = layer.fj5h;
                this.a(layer, layerNodes.kqOD, mapping, this);
            }
        }

        /// <summary>
        /// Recomputes the layer span of every item. Hqjn and Jqjs get the first and last layer that
        /// hold one of its direct nodes. wqYO and BqY1 get the same bounds but skip source- and
        /// target-group layers. For example, direct nodes in layer 1 (SourceGroupLayer), 2, 4 and 5
        /// (TargetGroupLayer) give Hqjn=1, wqYO=2, BqY1=4 and Jqjs=5.
        /// </summary>
        internal virtual void a(TVhJ layers, NqCc excluded)
        {
            // The spans are cleared first, so the null tests below detect the first layer seen in
            // this run.
            IIterator items = this.qquT.ri();
            while (items.HasNext())
            {
                vqjC item = (vqjC) items.Next();
                item.Hqjn = null;
                item.Jqjs = null;
                item.wqYO = null;
                item.BqY1 = null;
            }
            // Layers are visited in ascending index order; that is why first-set fields hold the
            // earliest layer and overwritten ones hold the latest.
            for (int i = 0; i < layers.Size(); i++)
            {
                UVhs layer = layers.Hjgy(i);
                for (HhGx cell = layer.fj5h.kqOD; cell != null; cell = cell.ShGg())
                {
                    rAp6 node = (rAp6) cell.AhGX;
                    if (excluded == null || !excluded.GetBool(node))
                    {
                        // The object cast selects the single-owner lookup; the rAp6 overload would
                        // return the whole ancestor chain.
                        vqjC item = b((object) node);
                        if (item == null)
                        {
                            item = xqYm.BjeZ(this.cquU.rjgw(node).kjge());
                        }
                        if (item.Hqjn == null)
                        {
                            item.Hqjn = layer;
                        }
                        if (item.wqYO == null && layer.Wjg7 != olD3.SourceGroupLayer && layer.Wjg7 != olD3.TargetGroupLayer)
                        {
                            item.wqYO = layer;
                        }
                        if (layer.Wjg7 != olD3.SourceGroupLayer && layer.Wjg7 != olD3.TargetGroupLayer)
                        {
                            item.BqY1 = layer;
                        }
                        item.Jqjs = layer;
                    }
                }
            }
            // d() runs only after every span has been filled.
            d();
        }

        /// <summary>
        /// Moves a Bend or OutConnector node into its edge target's item when that target sits in
        /// another item whose first layer is this node's layer and is not a Normal layer. The node
        /// is removed from the old item's layer list and handed to the new one. When xqYm.b() is
        /// true, the node's value is also clamped.
        /// </summary>
        internal virtual void a(pVhg layoutData)
        {
            bool adjust = xqYm.b();
            gqJh nodes = this.Squ9.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                xq33 data = (xq33) layoutData.rjgw(node);
                // Only nodes where XApW() returns 1 are handled, so GApt gives the single edge to
                // follow.
                if (node.XApW() == 1 && (data.Wjg7 == HierarchicNodeType.Bend || data.Wjg7 == HierarchicNodeType.OutConnector))
                {
                    Edge outEdge = node.GApt;
                    rAp6 targetOwner = ((xq33) layoutData.rjgw(outEdge.Target)).kjge();
                    if (targetOwner != null && targetOwner != data.kjge())
                    {
                        int layer = data.JjgX();
                        vqjC targetItem = xqYm.BjeZ(targetOwner);
                        // The node is moved only when the target item begins exactly on this
                        // node's layer with a non-Normal layer type.
                        if (targetItem.Hqjn.jjg4() == layer && targetItem.Hqjn.Wjg7 != olD3.Normal)
                        {
                            vqjC sourceItem = xqYm.BjeZ(data.kjge());
                            // The node is taken off the old item's list for this layer before
                            // reassignment, so it is not listed in two items at once.
                            sourceItem.b(layer).Remove(node);
                            sourceItem.d((object) node);
                            this.a(node, targetItem);
                            if (adjust)
                            {
                                // kjge is read after a(node, targetItem) has written targetItem's
                                // Qqjt, so the clamp uses the bounds taken from that new value.
                                this.a(data.kjge(), data);
                            }
                            targetItem.c((object) node);
                            targetItem.b(layer).Add(node);
                        }
                    }
                }
                nodes.fj57();
            }
        }

        /// <summary>
        /// Reassigns bend chains. Each chain is walked from its first bend, and every bend first
        /// goes to the deepest item shared by both ends of the original edge. It may then be moved
        /// into a non-ignored item on the source or target side whose span reaches the bend's
        /// layer. A second loop clamps every bend when xqYm.b() is true and passes each one to c on
        /// its resolved item.
        /// </summary>
        internal virtual void a(pVhg layoutData, xqHP ignored)
        {
            NqCc visited = uhOT.EhOE(new bool[this.Squ9.qAm8()]);
            gqJh nodes = this.Squ9.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                xq33 data = (xq33) layoutData.rjgw(node);
                if (data.Wjg7 == HierarchicNodeType.Bend)
                {
                    Edge edge = data.Yjgo();
                    // Only the bend whose incoming edge comes straight from the original edge's
                    // source starts a walk. Later bends in the chain fail this test because their
                    // incoming source is the previous bend.
                    if (!visited.GetBool(node) && node.CApn.Source == edge.Source)
                    {
                        visited.SetBool(node, true);
                        while (data.Wjg7 == HierarchicNodeType.Bend)
                        {
                            // Both chains list the innermost item first, as GetParentChain builds
                            // them.
                            qqOh sourceChain = this.GetParentChain(edge.Source);
                            qqOh targetChain = this.GetParentChain(edge.Target);
                            vqjC common = this;
                            // NqOT is called on both chains while their AqOs entries are the same
                            // item. The last item removed from the source chain becomes common,
                            // which starts as this when the chains share no entry.
                            while (!sourceChain.kqOp() && !targetChain.kqOp() && sourceChain.AqOs == targetChain.AqOs)
                            {
                                common = (vqjC) sourceChain.NqOT();
                                targetChain.NqOT();
                            }
                            data.fjbI(common.Qqjt);
                            int layer = data.JjgX();
                            // Scans the remaining source-side items and picks the first
                            // non-ignored one whose last layer is at or below the bend's layer
                            // index. For example, with the bend on layer 4, an item spanning
                            // layers 1 to 5 qualifies.
                            for (HhGx cell = sourceChain.kqOD; cell != null; cell = cell.ShGg())
                            {
                                vqjC item = (vqjC) cell.AhGX;
                                if (!ignored.e(item.Qqjt) && item.Jqjs.jjg4() >= layer)
                                {
                                    data.fjbI(item.Qqjt);
                                    break;
                                }
                            }
                            // The target side runs after the source side, so a match here
                            // overrides the source-side choice. It needs an item whose first layer
                            // is at or before the bend's layer.
                            for (HhGx cell = targetChain.kqOD; cell != null; cell = cell.ShGg())
                            {
                                vqjC item = (vqjC) cell.AhGX;
                                if (!ignored.e(item.Qqjt) && item.Hqjn.jjg4() <= layer)
                                {
                                    data.fjbI(item.Qqjt);
                                    break;
                                }
                            }
                            // Steps to the next node along the chain; the original edge, and so
                            // both parent chains, stay the same.
                            node = node.GApt.Target;
                            data = (xq33) layoutData.rjgw(node);
                        }
                    }
                }
                nodes.fj57();
            }
            // Runs only after every chain has been reassigned, so each bend is clamped and handed
            // on using its final owner.
            bool adjust = xqYm.b();
            gqJh bends = this.Squ9.Vjbm();
            while (bends.vj5N())
            {
                rAp6 node = bends.qjnJ;
                oVhv data = layoutData.rjgw(node);
                if (data.Wjg7 == HierarchicNodeType.Bend)
                {
                    if (adjust)
                    {
                        this.a(data.kjge(), (xq33) data);
                    }
                    b((object) node).c((object) node);
                }
                bends.fj57();
            }
        }

        /// <summary>
        /// Clamps the index of data's qjgI value into the owner's range. For example, with first at
        /// 3 and last at 7, a current value of 1 becomes first, 9 becomes last, and 5 is kept. The
        /// value is set to null only when both bounds are null; if only one bound exists and it is
        /// not crossed, the value stays unchanged.
        /// </summary>
        internal virtual void a(rAp6 owner, xq33 data)
        {
            NlyK current = data.qjgI();
            if (current != null)
            {
                NlyK first = xqYm.c(owner);
                NlyK last = xqYm.d(owner);
                int index = current.wYUV();
                if ((first != null) && (first.wYUV() > index))
                {
                    data.GjMK(first);
                }
                else if ((last != null) && (last.wYUV() < index))
                {
                    data.GjMK(last);
                }
                else if ((first == null) && (last == null))
                {
                    data.GjMK(null);
                }
            }
        }

        /// <summary>
        /// Unlike b(rAp6), this chain starts from GetFirstParent, so GroupBegin, GroupEnd and Group
        /// nodes begin one level above their owner.
        /// </summary>
        private qqOh GetParentChain(rAp6 node)
        {
            qqOh chain = new qqOh();
            for (vqjC item = this.GetFirstParent(node); item != null; item = b(item))
            {
                chain.Add(item);
            }
            return chain;
        }

        /// <summary>
        /// Finds the starting item for a chain; it throws when no item can be found.
        /// </summary>
        private vqjC GetFirstParent(object element)
        {
            if (element is vqjC)
            {
                element = ((vqjC) element).Qqjt;
                if (element == null)
                {
                    return null;
                }
            }
            if (element is rAp6)
            {
                oVhv data = this.cquU.rjgw((rAp6) element);
                rAp6 owner = data.kjge();
                object parent;
                if (owner == null)
                {
                    parent = xqYm.BjeZ((rAp6) null);
                }
                else if ((data.Wjg7 == HierarchicNodeType.GroupBegin) || (data.Wjg7 == HierarchicNodeType.GroupEnd) || (data.Wjg7 == HierarchicNodeType.Group))
                {
                    // Group-boundary nodes belong to their owner's own item, so the lookup goes
                    // through Kj26(owner) to begin outside it.
                    parent = xqYm.BjeZ(xqYm.Kj26(owner));
                }
                else
                {
                    parent = xqYm.BjeZ(owner);
                }
                if (parent != null)
                {
                    return (vqjC) parent;
                }
            }
            throw new InvalidOperationException("Item has no parent");
        }

        /// <summary>
        /// Collects the owning item and then each further owner, innermost first, until b returns
        /// null for an item whose Qqjt is null.
        /// </summary>
        internal virtual qqOh b(rAp6 node)
        {
            qqOh chain = new qqOh();
            for (vqjC item = b((object) node); item != null; item = b(item))
            {
                chain.Add(item);
            }
            return chain;
        }

        internal virtual void a(rAp6 node, vqjC item)
        {
            ((xq33) this.cquU.rjgw(node)).fjbI(item.Qqjt);
        }

        /// <summary>
        /// For an item, its Qqjt node is looked up instead, and a null Qqjt yields null, which ends
        /// chain walks. For a node, the owner recorded through kjge is mapped via xqYm.BjeZ. Any
        /// other input, or a missing owner, throws.
        /// </summary>
        internal virtual vqjC b(object element)
        {
            if (element is vqjC)
            {
                element = ((vqjC) element).Qqjt;
                if (element == null)
                {
                    return null;
                }
            }
            if (element is rAp6)
            {
                object parent = xqYm.BjeZ(this.cquU.rjgw((rAp6) element).kjge());
                if (parent != null)
                {
                    return (vqjC) parent;
                }
            }
            throw new InvalidOperationException("Item has no parent");
        }

        /// <summary>
        /// The object overload passes the element to the item's c; the rAp6 overload only rewrites
        /// the node's owner.
        /// </summary>
        internal virtual void a(object element, vqjC item)
        {
            item.c(element);
        }

        public virtual bool a()
        {
            return this.Aqu0;
        }

        /// <summary>
        /// Handles an edge with a proxy end whose group node is Group-typed and for which xqYm.a
        /// holds against the item containing that group node. In that case both proxy ends go to
        /// that item's parent after Resolve. It returns false when neither end qualifies, so
        /// b(pVhg) falls back to its layer-span rules.
        /// </summary>
        private bool TryAssignToGroup(Edge edge, pVhg layoutData, jqed helper)
        {
            rAp6 source = edge.Source;
            rAp6 target = edge.Target;
            oVhv sourceData = layoutData.rjgw(source);
            oVhv targetData = layoutData.rjgw(target);
            vqjC item = null;
            if (targetData.Wjg7 == HierarchicNodeType.TargetGroupProxy)
            {
                rAp6 targetGroup = targetData.ujgg();
                if (layoutData.rjgw(targetGroup).Wjg7 == HierarchicNodeType.Group)
                {
                    vqjC groupItem = b((object) targetGroup);
                    rAp6 other = source;
                    if (sourceData.Wjg7 == HierarchicNodeType.SourceGroupProxy)
                    {
                        other = sourceData.ujgg();
                    }
                    // The opposite end is replaced by its own group when it is a source proxy as
                    // well, so both groups are compared.
                    if (xqYm.a(other, groupItem.Qqjt))
                    {
                        item = b(groupItem);
                    }
                }
            }
            if (item == null && sourceData.Wjg7 == HierarchicNodeType.SourceGroupProxy)
            {
                rAp6 sourceGroup = sourceData.ujgg();
                if (layoutData.rjgw(sourceGroup).Wjg7 == HierarchicNodeType.Group)
                {
                    vqjC groupItem = b((object) sourceGroup);
                    rAp6 other = target;
                    if (targetData.Wjg7 == HierarchicNodeType.TargetGroupProxy)
                    {
                        other = targetData.ujgg();
                    }
                    if (xqYm.a(other, groupItem.Qqjt))
                    {
                        item = b(groupItem);
                    }
                }
            }
            if (item == null)
            {
                return false;
            }
            // Resolve may redirect the item to the owner of a node the helper maps it to.
            item = this.Resolve(helper, item);
            if (targetData.Wjg7 == HierarchicNodeType.TargetGroupProxy)
            {
                this.a(item.Qqjt, (xq33) targetData);
                this.a(target, item);
                item.c((object) target);
            }
            if (sourceData.Wjg7 == HierarchicNodeType.SourceGroupProxy)
            {
                this.a(item.Qqjt, (xq33) sourceData);
                this.a(source, item);
                item.c((object) source);
            }
            return true;
        }

        /// <summary>
        /// Assigns group proxy nodes that TryAssignToGroup leaves unhandled. A proxy goes to an
        /// ancestor of the item at the opposite end whose layer span reaches the proxy's layer.
        /// </summary>
        internal virtual void b(pVhg layoutData)
        {
            jqed helper = jqed.a((zaldaNia.Algorithms.Graph) this.Squ9);
            fqJR edges = this.Squ9.Cjbp();
            while (edges.vj5N())
            {
                Edge edge = edges.SjnK;
                if (!this.TryAssignToGroup(edge, layoutData, helper))
                {
                    rAp6 source = edge.Source;
                    rAp6 target = edge.Target;
                    oVhv sourceData = layoutData.rjgw(source);
                    oVhv targetData = layoutData.rjgw(target);
                    if (targetData.Wjg7 == HierarchicNodeType.TargetGroupProxy)
                    {
                        rAp6 targetGroup = targetData.ujgg();
                        bool assigned = false;
                        if (layoutData.rjgw(targetGroup).Wjg7 == HierarchicNodeType.Group && sourceData.Wjg7 == HierarchicNodeType.SourceGroupProxy)
                        {
                            // b is applied twice: first to find the item holding the target group,
                            // then that item's parent.
                            vqjC common = b(b((object) targetGroup));
                            // Both proxies share that item only when the source proxy's layer lies
                            // within its span. For example, a source at layer 3 fits a span from 2
                            // to 6, but a source at layer 7 does not.
                            if (sourceData.JjgX() >= common.Hqjn.jjg4() && sourceData.JjgX() <= common.Jqjs.jjg4())
                            {
                                common = this.Resolve(helper, common);
                                this.a(common.Qqjt, (xq33) sourceData);
                                this.a(common.Qqjt, (xq33) targetData);
                                this.a(target, common);
                                this.a(source, common);
                                common.c((object) target);
                                common.c((object) source);
                                assigned = true;
                            }
                        }
                        if (!assigned)
                        {
                            vqjC item;
                            if (sourceData.Wjg7 == HierarchicNodeType.SourceGroupProxy)
                            {
                                rAp6 sourceGroup = sourceData.ujgg();
                                if (layoutData.rjgw(sourceGroup).Wjg7 == HierarchicNodeType.Group)
                                {
                                    item = b(b((object) sourceGroup));
                                }
                                else
                                {
                                    item = b((object) sourceGroup);
                                }
                                item = this.Resolve(helper, item);
                                this.a(item.Qqjt, (xq33) sourceData);
                                this.a(source, item);
                                item.c((object) source);
                            }
                            else if (sourceData.Wjg7 == HierarchicNodeType.Group)
                            {
                                item = b(b((object) source));
                            }
                            else
                            {
                                item = b((object) source);
                            }
                            int targetLayer = targetData.JjgX();
                            // Climbs outward until an item's last layer reaches the target's
                            // layer, stopping at this. For example, if the item spans 2 to 4, the
                            // target is at 6 and the parent spans 1 to 7, the loop stops at the
                            // parent.
                            while (item != this && item.Jqjs.jjg4() < targetLayer)
                            {
                                item = b(item);
                            }
                            item = this.Resolve(helper, item);
                            this.a(item.Qqjt, (xq33) targetData);
                            this.a(target, item);
                            item.c((object) target);
                        }
                    }
                    else if (sourceData.Wjg7 == HierarchicNodeType.SourceGroupProxy)
                    {
                        vqjC item;
                        if (targetData.Wjg7 == HierarchicNodeType.Group)
                        {
                            item = b(b((object) target));
                        }
                        else
                        {
                            item = b((object) target);
                        }
                        int sourceLayer = sourceData.JjgX();
                        // This mirrors the climb above for the source side: it stops at the first
                        // item whose first layer is at or before the source proxy's layer.
                        while (item != this && item.Hqjn.jjg4() > sourceLayer)
                        {
                            item = b(item);
                        }
                        item = this.Resolve(helper, item);
                        this.a(item.Qqjt, (xq33) sourceData);
                        this.a(source, item);
                        item.c((object) source);
                    }
                }
                edges.fj57();
            }
        }

        /// <summary>
        /// Gives each EdgeProxy node an item chosen from the kinds of its neighbours on the edge
        /// through it. It defaults to the source's owner, and the cases below replace that choice.
        /// </summary>
        internal virtual void c(pVhg layoutData)
        {
            jqed helper = jqed.a((zaldaNia.Algorithms.Graph) this.Squ9);
            gqJh nodes = this.Squ9.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                oVhv data = layoutData.rjgw(node);
                if (data.Wjg7 == HierarchicNodeType.EdgeProxy)
                {
                    rAp6 source = node.CApn.Source;
                    oVhv sourceData = layoutData.rjgw(source);
                    rAp6 target = node.GApt.Target;
                    oVhv targetData = layoutData.rjgw(target);
                    vqjC item = b((object) source);
                    // When both neighbours are groups, the item over one owner is used if xqYm.a
                    // relates the two owners in either order or they are equal. Otherwise the
                    // default is kept.
                    if (sourceData.Wjg7 == HierarchicNodeType.Group && targetData.Wjg7 == HierarchicNodeType.Group)
                    {
                        if (xqYm.a(sourceData.kjge(), targetData.kjge()))
                        {
                            item = b((object) targetData.kjge());
                        }
                        else if (xqYm.a(targetData.kjge(), sourceData.kjge()))
                        {
                            item = b((object) sourceData.kjge());
                        }
                        else if (targetData.kjge() == sourceData.kjge())
                        {
                            item = b((object) sourceData.kjge());
                        }
                    }
                    else if (sourceData.Wjg7 == HierarchicNodeType.Group)
                    {
                        item = b((object) sourceData.kjge());
                    }
                    else if (targetData.Wjg7 == HierarchicNodeType.Group)
                    {
                        item = b((object) targetData.kjge());
                    }
                    else if (sourceData.Wjg7 == HierarchicNodeType.LayerSpanDummy)
                    {
                        if (targetData.Wjg7 == HierarchicNodeType.Normal)
                        {
                            item = b((object) target);
                        }
                        else
                        {
                            item = xqYm.b(source, target);
                        }
                    }
                    else if (targetData.Wjg7 == HierarchicNodeType.LayerSpanDummy)
                    {
                        if (sourceData.Wjg7 == HierarchicNodeType.Normal)
                        {
                            item = b((object) source);
                        }
                        else
                        {
                            item = xqYm.b(source, target);
                        }
                    }
                    item = this.Resolve(helper, item);
                    this.a(item.Qqjt, (xq33) data);
                    this.a(node, item);
                    item.c((object) node);
                }
                nodes.fj57();
            }
        }

        /// <summary>
        /// Returns the item unchanged unless a helper exists and accepts the item's Qqjt. In that
        /// case it returns the owner of the node the helper maps it to.
        /// </summary>
        private vqjC Resolve(jqed helper, vqjC item)
        {
            if ((helper != null) && helper.a(item.Qqjt))
            {
                return b((object) helper.b(item.Qqjt));
            }
            return item;
        }

        public virtual void a(TVhJ layers, pVhg layoutData)
        {
            for (int i = 0; i < layers.Size(); i++)
            {
                // The cast makes overload lookup start at vqjC so that its int overload of b is
                // chosen. On this class, b(object) would also accept the boxed int and take
                // precedence.
                for (HhGx cell = ((vqjC) this).b(i).kqOD; cell != null; cell = cell.ShGg())
                {
                    if (cell.AhGX is vqjC)
                    {
                        ((vqjC) cell.AhGX).a(layers, i, layoutData);
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the item for a connector on the given layer. A Group neighbour on the
        /// connector's side decides directly. Otherwise the ancestors of the connector's end nodes
        /// on both sides are collected if their span, widened by one layer, covers the layer. A
        /// parent shared by every end on the connector's own side wins outright. Otherwise the
        /// deepest item found from both sides, or failing that the deepest candidate, is returned.
        /// The result is null when nothing qualifies.
        /// </summary>
        private vqjC FindItemForConnector(int layer, rAp6 node, bool atSource)
        {
            // Source-side connectors widen the span by one layer past its end, and target-side
            // ones by one layer before its start. For example, with atSource, layer 5 and a span
            // from 2 to 4, the item qualifies because 4+1 >= 5.
            int lowerSlack = !atSource ? 1 : 0;
            int upperSlack = atSource ? 1 : 0;
            Vqa3 depths = new Vqa3();
            Iqap visited = new Iqap();
            // A group at the connector's neighbour settles the choice to the parent of that
            // group's owner item, with no search needed.
            if (atSource)
            {
                oVhv sourceData = this.cquU.rjgw(node.CApn.Source);
                if (sourceData.Wjg7 == HierarchicNodeType.Group)
                {
                    return b(xqYm.BjeZ(sourceData.kjge()));
                }
            }
            else
            {
                oVhv targetData = this.cquU.rjgw(node.GApt.Target);
                if (targetData.Wjg7 == HierarchicNodeType.Group)
                {
                    return b(xqYm.BjeZ(targetData.kjge()));
                }
            }
            Cqsf upperEnds = this.CollectEndNodes(node, true);
            Vqa3 counts = new Vqa3();
            qqOh candidates = new qqOh();
            gqJh upperCursor = upperEnds.iqsw();
            while (upperCursor.vj5N())
            {
                rAp6 end = upperCursor.qjnJ;
                // Counts how many end nodes have each item as their direct owner; the shortcut
                // below compares this count with the number of ends.
                vqjC parent = b((object) end);
                if (parent != null)
                {
                    if (!counts.c(parent))
                    {
                        counts.a(parent, 1);
                    }
                    else
                    {
                        int count = gqw7.b((IConvertible) (int?) counts.b(parent));
                        counts.a(parent, count + 1);
                    }
                }
                // Depth counts down from the chain length, so inner items get larger numbers. For
                // example, in a chain [inner, outer], inner gets 2 and outer gets 1.
                qqOh ancestors = b(end);
                int depth = ancestors.Count;
                for (HhGx cell = ancestors.kqOD; cell != null; cell = cell.ShGg())
                {
                    vqjC item = (vqjC) cell.AhGX;
                    if ((item.Jqjs.jjg4() + upperSlack) >= layer && (item.Hqjn.jjg4() - lowerSlack) <= layer && !visited.c(item))
                    {
                        candidates.Add(item);
                        visited.b(item);
                        depths.a(item, depth);
                    }
                    depth--;
                }
                upperCursor.fj57();
            }
            // When several ends exist on the connector's own side, the first candidate that
            // directly owns all of them is returned.
            if (atSource && upperEnds.Count > 1)
            {
                WVYw candidateCursor = candidates.Cursor();
                while (candidateCursor.vj5N())
                {
                    vqjC item = (vqjC) candidateCursor.sj55;
                    if (counts.c(item) && gqw7.b((IConvertible) (int?) counts.b(item)) == upperEnds.Count)
                    {
                        return item;
                    }
                    candidateCursor.fj57();
                }
            }
            Cqsf lowerEnds = this.CollectEndNodes(node, false);
            qqOh lowerCandidates = new qqOh();
            Cqsf conflicts = new Cqsf();
            visited.b();
            counts.b();
            gqJh lowerCursor = lowerEnds.iqsw();
            while (lowerCursor.vj5N())
            {
                rAp6 end = lowerCursor.qjnJ;
                vqjC parent = b((object) end);
                if (parent != null)
                {
                    if (!counts.c(parent))
                    {
                        counts.a(parent, 1);
                    }
                    else
                    {
                        int count = gqw7.b((IConvertible) (int?) counts.b(parent));
                        counts.a(parent, count + 1);
                    }
                }
                qqOh ancestors = b(end);
                int depth = ancestors.Count;
                for (HhGx cell = ancestors.kqOD; cell != null; cell = cell.ShGg())
                {
                    vqjC item = (vqjC) cell.AhGX;
                    // Visited is tracked per side here, so an item already found from the upper
                    // side is still checked again below.
                    if ((item.Jqjs.jjg4() + upperSlack) >= layer && (item.Hqjn.jjg4() - lowerSlack) <= layer)
                    {
                        if (!visited.c(item))
                        {
                            lowerCandidates.Add(item);
                            visited.b(item);
                            // An item reached from both sides is a conflict and keeps the depth it
                            // got from the upper pass.
                            if (depths.c(item))
                            {
                                conflicts.Add(item);
                            }
                            else
                            {
                                candidates.Add(item);
                                depths.a(item, depth);
                            }
                        }
                    }
                    depth--;
                }
                lowerCursor.fj57();
            }
            if (!atSource && lowerEnds.Count > 1)
            {
                WVYw candidateCursor = lowerCandidates.Cursor();
                while (candidateCursor.vj5N())
                {
                    vqjC item = (vqjC) candidateCursor.sj55;
                    if (counts.c(item) && gqw7.b((IConvertible) (int?) counts.b(item)) == lowerEnds.Count)
                    {
                        return item;
                    }
                    candidateCursor.fj57();
                }
            }
            qqOh pool;
            // Items reached from both sides are preferred; without any, every candidate is
            // considered.
            if (conflicts.kqOp())
            {
                pool = candidates;
            }
            else
            {
                pool = conflicts;
            }
            // An empty pool yields null.
            if (pool.kqOp())
            {
                return null;
            }
            vqjC best = (vqjC) pool.HqOL;
            int bestDepth = gqw7.b((IConvertible) (int?) depths.b(best));
            WVYw poolCursor = pool.Cursor();
            while (poolCursor.vj5N())
            {
                vqjC item = (vqjC) poolCursor.sj55;
                int itemDepth = gqw7.b((IConvertible) (int?) depths.b(item));
                // A strict comparison keeps the earliest item among items of equal depth.
                if (bestDepth < itemDepth)
                {
                    best = item;
                    bestDepth = itemDepth;
                }
                poolCursor.fj57();
            }
            return best;
        }

        /// <summary>
        /// Follows cAp2 (backwards) or LApb (forwards) from the node through InConnector and
        /// OutConnector nodes. It returns the first node of any other kind on each path.
        /// </summary>
        private Cqsf CollectEndNodes(rAp6 node, bool backwards)
        {
            Cqsf ends = new Cqsf();
            Cqsf pending = new Cqsf();
            if (backwards)
            {
                pending.LqOu(node.cAp2());
            }
            else
            {
                pending.LqOu(node.LApb());
            }
            while (!pending.kqOp())
            {
                rAp6 element = pending.GqsS();
                oVhv data = this.cquU.rjgw(element);
                if (data.Wjg7 == HierarchicNodeType.InConnector || data.Wjg7 == HierarchicNodeType.OutConnector)
                {
                    if (backwards)
                    {
                        pending.LqOu(element.cAp2());
                    }
                    else
                    {
                        pending.LqOu(element.LApb());
                    }
                }
                else
                {
                    ends.Add(element);
                }
            }
            return ends;
        }

        /// <summary>
        /// Assigns every InConnector and OutConnector in the layers to the item
        /// FindItemForConnector picks for its layer index. It then clamps the node's value, records
        /// the owner and hands the node to the item.
        /// </summary>
        internal virtual void a(TVhJ layers)
        {
            for (int i = 0; i < layers.Size(); i++)
            {
                for (HhGx cell = layers.Hjgy(i).fj5h.kqOD; cell != null; cell = cell.ShGg())
                {
                    rAp6 node = (rAp6) cell.AhGX;
                    oVhv data = this.cquU.rjgw(node);
                    if (data.Wjg7 == HierarchicNodeType.InConnector)
                    {
                        vqjC item = this.FindItemForConnector(i, node, true);
                        this.a(item.Qqjt, (xq33) data);
                        ((xq33) data).fjbI(item.Qqjt);
                        // The object cast selects a(object, vqjC), so the node reaches the item's
                        // c; the owner was already written on the line above.
                        this.a((object) node, item);
                    }
                    else if (data.Wjg7 == HierarchicNodeType.OutConnector)
                    {
                        vqjC item = this.FindItemForConnector(i, node, false);
                        this.a(item.Qqjt, (xq33) data);
                        ((xq33) data).fjbI(item.Qqjt);
                        this.a((object) node, item);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds each item's per-layer lists b(int), which a(TVhJ, pVhg) walks and a(pVhg)
        /// edits. A node is listed under its owner at its layer index. A nested item is listed in
        /// its parent at the layer holding its GroupBegin node.
        /// </summary>
        public virtual void b(TVhJ layers, pVhg layoutData)
        {
            // Every item, this included, is reset through e() before the lists are filled again.
            for (int i = 0; i < this.qquT.Count; i++)
            {
                ((vqjC) this.qquT[i]).e();
            }
            for (int j = 0; j < layers.Size(); j++)
            {
                for (HhGx cell = layers.Hjgy(j).fj5h.kqOD; cell != null; cell = cell.ShGg())
                {
                    rAp6 node = (rAp6) cell.AhGX;
                    vqjC item = b((object) node);
                    item.b(j).Add(node);
                    if (layoutData.rjgw(node).Wjg7 == HierarchicNodeType.GroupBegin)
                    {
                        // The GroupBegin node's layer gives the nested item its place in the
                        // parent's list for that layer.
                        b((object) item).b(j).Add(item);
                    }
                }
            }
        }
    }
}
