/*
 * Lays out a graph by splitting it into a decomposition tree, placing tree nodes bottom-up and
 * then shifting each subtree by its parent's offset top-down. The entry point Yji9 optionally
 * resets node positions and adds helper nodes for graphs with zero or one vAmy(). It then builds
 * the tree, computes coordinates, translates labels, drops helper nodes and applies the result
 * through slR2. The routing and labeling stages and the per-node algorithm cache are shared
 * through fields, and the cache exists only while Yji9 runs. A finally block restores the comparer
 * and QlQB providers and removes the helper nodes it added.
 */
namespace qAP9
{
    public class VlF2 : bAT6
    {
        /// <summary>
        /// Built once in the constructor, given the per-run layout data in Yji9, and registered or
        /// unregistered as a stage by yjzv together with labelingStage.
        /// </summary>
        private readonly DAvQ routingStage;
        private readonly iAvX labelingStage;
        /// <summary>
        /// Per-node cache of MA6T objects; created at the start of Yji9 and set to null in its
        /// finally block, so GetLayoutAlgorithm only works during a run.
        /// </summary>
        private NqCc layoutAlgorithmCache;
        private mlF1 defaultPortAssignment;
        private System.Collections.Generic.IComparer<object> defaultOutEdgeComparer;
        /// <summary>
        /// Stored as sbyte; Wj7h and vj7R cast it to and from NlFB, so only values that fit in an
        /// sbyte round-trip unchanged.
        /// </summary>
        private sbyte routingStyle;
        private bool considerNodeLabels;
        private bool integratedEdgeLabeling;
        /// <summary>
        /// Created from the graph in Yji9; LayoutNode calls nYq9 on it before each tree node is
        /// placed.
        /// </summary>
        private khli layoutContext;
        private EdgeLayoutDescriptor defaultEdgeLayoutDescriptor;
        private bool generalGraphHandling;
        private bool fromSketchMode;
        /// <summary>
        /// The spacing and slope settings below start with these defaults; their setters throw on
        /// negative values and accept zero.
        /// </summary>
        private double preferredOctilinearSegmentLength = 30d;
        private double minimumSlope = 0.25;
        private double minimumPolylineSegmentLength = 10d;
        private double minimumNodeToNodeDistance = 10d;
        private double minimumNodeToEdgeDistance = 10d;
        private double minimumEdgeToEdgeDistance = 5d;
        /// <summary>
        /// Kept within 0 to 1 by the BjZK setter, so 1.7 is stored as 1.0 and -0.2 as 0.0.
        /// </summary>
        private double verticalAlignment = 0.5;
        /// <summary>
        /// Read only in the constructor, which passes its negation to sjiy.
        /// </summary>
        private bool subgraphLayoutEnabled = true;
        /// <summary>
        /// Each key is made from the owning type and two strings; qlFM is replaced for the duration
        /// of a sketch-mode run and restored afterwards.
        /// </summary>
        [NotNull]
        public static readonly phhg<EdgeLayoutDescriptor> alFi = new phhg<EdgeLayoutDescriptor>(typeof(VlF2), "SeriesParallelLayout", "EdgeLayoutDescriptorDpKey");
        [NotNull]
        public static readonly ThhK<System.Collections.Generic.IComparer<object>> qlFM = new ThhK<System.Collections.Generic.IComparer<object>>(typeof(VlF2), "SeriesParallelLayout", "OutEdgeComparerDpKey");
        [NotNull]
        public static readonly ThhK<mlF1> GlFN = new ThhK<mlF1>(typeof(VlF2), "SeriesParallelLayout", "PortAssignmentDpKey");
        [NotNull]
        public static readonly khhW<bool> MlF7 = new khhW<bool>(typeof(VlF2), "SeriesParallelLayout", "NonSeriesParallelEdgeLabelsDpKey");
        public VlF2()
        {
            this.defaultPortAssignment = new vlFP((SlFF)(sbyte)1, 0.5);
            this.defaultOutEdgeComparer = new glFl();
            this.routingStyle = 0;
            // Subgraph handling is switched from the field's initial true value, so sjiy receives
            // false.
            this.sjiy(!this.subgraphLayoutEnabled);
            mqZr stage = this.djig;
            // The flag is set only when the inherited stage in djig happens to be an xlQW; other
            // stage types are left as they are.
            if ((object) stage is xlQW)
                ((xlQW)(object) stage).HYUQ(true);
            // A zAM9 with sjMO(false) becomes the layouter in DjiW.
            zAM9 layouter = new zAM9();
            layouter.sjMO(false);
            this.DjiW = layouter;
            this.defaultEdgeLayoutDescriptor = new EdgeLayoutDescriptor();
            this.routingStage = new DAvQ();
            this.labelingStage = new iAvX();
        }

        /// <summary>
        /// Reports whether decomposition succeeds without laying anything out: a null tree is
        /// passed, and the handler and layout data are torn down through d, f and a whatever the
        /// result.
        /// </summary>
        internal virtual bool EjzT(LqyC graph)
        {
            GABk layoutData = new GABk(graph, this);
            IA6J treeHandler = new IA6J(graph, layoutData);
            bool result = this.BuildDecompositionTree(graph, (LqyC) null, treeHandler);
            treeHandler.d((zaldaNia.Algorithms.Graph) graph);
            treeHandler.f();
            layoutData.a();
            return result;
        }

        /// <summary>
        /// Returns false for a null graph or one for which fAm4() is true. When klQi.XlQN rejects
        /// the graph, a node that klQi's gYU8 flags and whose EApx() is above zero ends the check
        /// with false before the decomposition in pAvI.a is tried.
        /// </summary>
        private bool BuildDecompositionTree(LqyC graph, LqyC tree, IA6J treeHandler)
        {
            if (graph == null || graph.fAm4())
                return false;
            if (!klQi.XlQN(graph))
            {
                klQi checker = new klQi(graph);
                gqJh cursor = graph.Vjbm();
                while (cursor.vj5N())
                {
                    rAp6 node = cursor.qjnJ;
                    if (checker.gYU8(node) && node.EApx() > 0)
                        return false;
                    cursor.fj57();
                }
                checker.TjeK();
            }
            return pAvI.a((zaldaNia.Algorithms.Graph) graph, (zaldaNia.Algorithms.Graph) tree, treeHandler);
        }

        /// <summary>
        /// Graphs whose yAmf() is below 2 are left untouched.
        /// </summary>
        public override void Yji9([NotNull] LqyC graph)
        {
            if (graph.yAmf() < 2)
                return;
            // Outside sketch mode every node is moved to (0, 0) first, so earlier coordinates do
            // not leak into the result.
            if (!this.VjKC())
            {
                gqJh cursor = graph.Vjbm();
                while (cursor.vj5N())
                {
                    graph.djKu(cursor.qjnJ, 0.0, 0.0);
                    cursor.fj57();
                }
                VlAI.blAz(graph, true);
            }
            this.layoutAlgorithmCache = uhOT.chOk();
            // The current comparer provider is saved so the finally block can put it back after a
            // sketch comparer replaces it.
            IDataProvider previousComparers = graph.ijb7(qlFM);
            Cqsf dummyNodes = new Cqsf();
            IDataProvider originalProvider = graph.ijb7(LlQv.QlQB);
            // With no vAmy() at all, a new source and sink are joined to every node not excluded
            // by KlQe, giving each node a source-to-sink path; with exactly one, a single node is
            // appended after the target of uApV. Every added node goes into dummyNodes for removal
            // in the finally block.
            if (graph.vAmy() <= 1)
            {
                if (graph.vAmy() == 0)
                {
                    IDataProvider excludedNodes = graph.ijb7(LlQv.KlQe);
                    rAp6[] nodes = graph.DAmL();
                    rAp6 source = graph.tjbA();
                    dummyNodes.Add(source);
                    rAp6 sink = graph.tjbA();
                    dummyNodes.Add(sink);
                    for (int index = 0; index < nodes.Length; ++index)
                    {
                        if (excludedNodes != null && excludedNodes.GetBool(nodes[index]))
                            continue;
                        graph.fjbV(source, nodes[index]);
                        graph.fjbV(nodes[index], sink);
                    }
                }
                else
                {
                    zaldaNia.Algorithms.Edge singleEdge = graph.uApV;
                    rAp6 extraNode = graph.tjbA();
                    dummyNodes.Add(extraNode);
                    graph.fjbV(singleEdge.Target, extraNode);
                }
                // While helper nodes exist, lookups through QlQB go through FallbackProvider, so a
                // node absent from the original map maps to itself instead of null.
                if (originalProvider != null)
                    graph.ujeh(LlQv.QlQB, new VlF2.FallbackProvider(originalProvider));
            }
            // The layout data is built after helper nodes are added, so it sees them, and both
            // stages receive it before the tree is built.
            GABk layoutData = new GABk(graph, this);
            this.routingStage.a(layoutData);
            this.labelingStage.a(layoutData);
            IA6J treeHandler = layoutData.o();
            vqgT tree = new vqgT();
            if (!this.BuildDecompositionTree(graph, (LqyC) tree, treeHandler))
            {
                treeHandler.d((zaldaNia.Algorithms.Graph) graph);
                throw new InvalidInputException("Graph is not series-parallel");
            }
            this.layoutContext = khli.shl7(graph);
            // In sketch mode a SketchEdgeComparer built from the current drawing and the tree is
            // installed under qlFM, overriding any comparer the caller supplied for this run.
            if (this.VjKC())
            {
                System.Collections.Generic.IComparer<object> sketchComparer = new VlF2.SketchEdgeComparer(graph, tree);
                graph.ujeh(qlFM, Jh3E.oh3x(sketchComparer));
            }
            treeHandler.b();
            // When fAm4() holds after the handler's b() step, only f() runs and the method returns
            // before any coordinates are computed.
            if (graph.fAm4())
            {
                treeHandler.f();
                return;
            }
            try
            {
                // Order matters: coordinates come before label translation, and helper nodes are
                // removed from the graph before slR2 applies the layout.
                rAp6 root = ahuU.vhui(tree);
                treeHandler.b((LqyC) tree, root);
                this.CalculateCoordinates(root, layoutData);
                this.TranslateLabels(graph, layoutData);
                treeHandler.c();
                treeHandler.a(graph, layoutData);
                treeHandler.d((zaldaNia.Algorithms.Graph) graph);
                VlF2.RemoveDummyNodes(graph, layoutData);
                new slR2().ApplyLayout(graph);
            }
            finally
            {
                // The temporary comparer provider is removed first, then the saved one is put back
                // when there was one.
                graph.Ijbk(qlFM);
                if (previousComparers != null)
                    graph.ujeh(qlFM, previousComparers);
                layoutData.a();
                this.layoutAlgorithmCache = (NqCc) null;
                // Helper nodes are deleted and the original QlQB provider restored only when
                // helper nodes were added, matching where the FallbackProvider was installed.
                if (!dummyNodes.kqOp())
                {
                    gqJh dummyCursor = dummyNodes.iqsw();
                    while (dummyCursor.vj5N())
                    {
                        graph.ejbq(dummyCursor.qjnJ);
                        dummyCursor.fj57();
                    }
                    if (originalProvider != null)
                        graph.ujeh(LlQv.QlQB, originalProvider);
                }
            }
        }

        /// <summary>
        /// Removes every node that the layout data's marker map tags with SlF4. Nodes are gathered
        /// first and deleted in a second loop, so the cursor over the graph's nodes is not walked
        /// while nodes are being removed.
        /// </summary>
        private static void RemoveDummyNodes(LqyC graph, GABk layoutData)
        {
            NqCc markers = layoutData.c();
            Cqsf toRemove = new Cqsf();
            gqJh cursor = graph.Vjbm();
            while (cursor.vj5N())
            {
                rAp6 node = cursor.qjnJ;
                if (markers.Get(node) is VlF2.SlF4)
                    toRemove.Add(node);
                cursor.fj57();
            }
            gqJh removeCursor = toRemove.iqsw();
            while (removeCursor.vj5N())
            {
                rAp6 node = removeCursor.qjnJ;
                graph.ejbq(node);
                removeCursor.fj57();
            }
        }

        /// <summary>
        /// The first loop follows TopologicalOrder, where every node comes after its children, so
        /// each node is placed once its children are done. Before placing, PrepareChildOffsets
        /// writes each child's k() and l() back through a() and b(); afterwards
        /// NormalizeChildOffsets writes k() minus e() and l() minus f().
        /// </summary>
        private void CalculateCoordinates(rAp6 root, GABk layoutData)
        {
            rAp6[] order = this.TopologicalOrder(root);
            IA6J treeHandler = layoutData.o();
            treeHandler.d();
            VlF2.SortOutEdges(layoutData);
            treeHandler.e();
            VlAI.blAz(layoutData.b(), false);
            for (int index = 0; index < order.Length; ++index)
            {
                rAp6 node = order[index];
                this.PrepareChildOffsets(node, layoutData);
                DAEp nodeData = this.LayoutNode(node, layoutData);
                layoutData.a(node, nodeData);
                this.NormalizeChildOffsets(node, layoutData);
            }
            // Walking the order backwards visits each parent before its children, so a child adds
            // the values its parent already received in this loop; with a parent e() of 100 and a
            // child e() of 20, the child is passed 120, and a grandchild with e() 5 is passed 125.
            // The root gets zero offsets.
            for (int index = order.Length - 1; index >= 0; --index)
            {
                rAp6 node;
                double dx;
                double dy;
                if ((object) (node = order[index]) != (object) root)
                {
                    rAp6 parent = node.CApn.Source;
                    DAEp parentData = layoutData.b(parent);
                    dx = parentData.e();
                    dy = parentData.f();
                }
                else
                {
                    dx = 0.0;
                    dy = 0.0;
                }
                DAEp data = layoutData.b(node);
                data.a(data.e() + dx);
                data.b(data.f() + dy);
                this.TranslateSubtree(node, dx, dy, layoutData);
            }
        }

        /// <summary>
        /// Nodes for which layoutData.d gives a comparer have their out-edges sorted with it,
        /// through MappedEdgeComparer; nodes without one keep their edge order.
        /// </summary>
        private static void SortOutEdges(GABk layoutData)
        {
            gqJh cursor = layoutData.b().Vjbm();
            while (cursor.vj5N())
            {
                rAp6 node = cursor.qjnJ;
                System.Collections.Generic.IComparer<object> comparer = layoutData.d(node);
                if (comparer != null)
                    node.RApk(new VlF2.MappedEdgeComparer(layoutData, comparer));
                cursor.fj57();
            }
        }

        /// <summary>
        /// Node labels are moved before edge labels.
        /// </summary>
        private void TranslateLabels(LqyC graph, GABk layoutData)
        {
            this.TranslateNodeLabels(graph, graph.Vjbm());
            this.TranslateEdgeLabels(graph, layoutData);
        }

        /// <summary>
        /// Adds the center of the node's box to each label position, so labels stored relative to
        /// the center get absolute coordinates. The cursor passed in is used up, and nothing
        /// happens when the graph has no dlAx provider.
        /// </summary>
        private void TranslateNodeLabels(LqyC graph, gqJh nodes)
        {
            IDataProvider labelMap = graph.ijb7(DlAc.dlAx);
            if (labelMap == null)
                return;
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                eAYX box = graph.yj2l(node);
                YlAN[] labels = (YlAN[]) labelMap.Get((object) node);
                if (labels != null)
                {
                    for (int index = 0; index < labels.Length; ++index)
                    {
                        YlAN label = labels[index];
                        // With X 40 and Aj2A 30 the center X is 55, so a label at X -5 moves to
                        // 50.
                        double dx = box.X + box.Aj2A * 0.5;
                        double dy = box.Y + box.Vj2V * 0.5;
                        label.Hje1(label.X + dx, label.Y + dy);
                    }
                }
                nodes.fj57();
            }
        }

        /// <summary>
        /// Moves each edge label by the corner of its source box when the label model's KjfB or
        /// sjfe holds, and otherwise by the corner of its target box, then passes the label to the
        /// QjMX call. Graphs without an flAd provider are skipped.
        /// </summary>
        private void TranslateEdgeLabels(LqyC graph, GABk layoutData)
        {
            IDataProvider labelMap = graph.ijb7(DlAc.flAd);
            if (labelMap == null)
                return;
            fqJR cursor = graph.Cjbp();
            while (cursor.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = cursor.SjnK;
                eAYX targetBox = graph.yj2l(edge.Target);
                eAYX sourceBox = graph.yj2l(edge.Source);
                YlAN[] labels = (YlAN[]) labelMap.Get((object) edge);
                if (labels != null)
                {
                    for (int index = 0; index < labels.Length; ++index)
                    {
                        YlAN label = labels[index];
                        double x = label.X;
                        double y = label.Y;
                        YlRY model = label.mj2H;
                        if (model.KjfB() || model.sjfe())
                            label.Hje1(x + sourceBox.X, y + sourceBox.Y);
                        else
                            label.Hje1(x + targetBox.X, y + targetBox.Y);
                        layoutData.e().QjMX(graph, label);
                    }
                }
                cursor.fj57();
            }
        }

        /// <summary>
        /// Walks the node's outgoing edges through the GApt/gAyd chain; children that have no DAEp
        /// yet are skipped.
        /// </summary>
        private void PrepareChildOffsets(rAp6 node, GABk layoutData)
        {
            for (zaldaNia.Algorithms.Edge edge = node.GApt; edge != null; edge = edge.gAyd)
            {
                rAp6 target = edge.Target;
                DAEp data = layoutData.b(target);
                if (data != null)
                {
                    data.a(data.k());
                    data.b(data.l());
                }
            }
        }

        /// <summary>
        /// Mirrors PrepareChildOffsets over the same out-edges, writing k() minus e() and l() minus
        /// f() for each child that has data.
        /// </summary>
        private void NormalizeChildOffsets(rAp6 node, GABk layoutData)
        {
            for (zaldaNia.Algorithms.Edge edge = node.GApt; edge != null; edge = edge.gAyd)
            {
                rAp6 target = edge.Target;
                DAEp data = layoutData.b(target);
                if (data != null)
                {
                    data.a(data.k() - data.e());
                    data.b(data.l() - data.f());
                }
            }
        }

        /// <summary>
        /// Besides shifting the node's own data by (dx, dy), rebuilds the path of every original
        /// edge that an SlF4 node in the g() set splits. The path takes the SlF4 node's in-edge
        /// source point and bends, then the SlF4 node's own position, then the out-edge bends and
        /// target point.
        /// </summary>
        private void TranslateSubtree(rAp6 node, double dx, double dy, GABk layoutData)
        {
            DAEp nodeData = layoutData.b(node);
            nodeData.a(dx, dy);
            LqyC graph = layoutData.b();
            IDataProvider edgeLabels = graph.ijb7(DlAc.flAd);
            gqJh cursor = nodeData.g();
            while (cursor.vj5N())
            {
                rAp6 child = cursor.qjnJ;
                object marker = layoutData.c().Get((object) child);
                if (marker is VlF2.SlF4)
                {
                    zaldaNia.Algorithms.Edge originalEdge = ((VlF2.SlF4) marker).a();
                    RAY7 originalPath = graph.Pj2h(originalEdge);
                    RAY7 inPath = graph.Pj2h(child.CApn);
                    originalPath.SourcePoint = inPath.SourcePoint;
                    fhpl lastPoint = inPath.SourcePoint;
                    for (int index = 0; index < inPath.Jjep(); ++index)
                    {
                        fhpl point = inPath.kje9(index);
                        originalPath.ojeF(point.X, point.Y);
                        lastPoint = point;
                    }
                    // The SlF4 node's position is added only when its X differs from the last
                    // point by more than 1e-5; a last bend at X 50 and a node X of 50.000001 gives
                    // no extra point.
                    if (lastPoint != null && System.Math.Abs(lastPoint.X - graph.ajKU(child)) > 1E-05)
                        originalPath.ojeF(graph.ajKU(child), graph.EjKF(child));
                    RAY7 outPath = graph.Pj2h(child.GApt);
                    for (int index = 0; index < outPath.Jjep(); ++index)
                    {
                        fhpl point = outPath.kje9(index);
                        originalPath.ojeF(point.X, point.Y);
                    }
                    originalPath.TargetPoint = outPath.TargetPoint;
                    // With integrated edge labeling, labels whose model reports sjfe are moved by
                    // the offset between the SlF4 node's nja3/rjaO values and those of the
                    // original source.
                    if (this.Ejkv() && edgeLabels.Get((object) originalEdge) != null)
                    {
                        YlAN[] labels = (YlAN[]) edgeLabels.Get((object) originalEdge);
                        for (int index = 0; index < labels.Length; ++index)
                        {
                            YlAN label = labels[index];
                            if (label.mj2H.sjfe())
                            {
                                rAp6 source = originalEdge.Source;
                                label.Hje1(label.X + graph.nja3(child) - graph.nja3(source), label.Y + graph.rjaO(child) - graph.rjaO(source));
                            }
                        }
                    }
                }
                cursor.fj57();
            }
        }

        /// <summary>
        /// nYq9 runs on the context before each node, then the node's cached MA6T produces the data
        /// that CalculateCoordinates stores for it.
        /// </summary>
        private DAEp LayoutNode(rAp6 node, GABk layoutData)
        {
            this.layoutContext.nYq9();
            return this.GetLayoutAlgorithm(node, layoutData.o()).hjMR(node, layoutData);
        }

        /// <summary>
        /// Builds at most one MA6T per node per run; it depends on layoutAlgorithmCache, which is
        /// null outside Yji9.
        /// </summary>
        private MA6T GetLayoutAlgorithm(rAp6 node, IA6J treeHandler)
        {
            MA6T cached = (MA6T) this.layoutAlgorithmCache.Get((object) node);
            if (cached != null)
                return cached;
            MA6T created = this.CreateLayoutAlgorithm(node, treeHandler);
            this.layoutAlgorithmCache.Set((object) node, (object) created);
            return created;
        }

        /// <summary>
        /// Chooses by the value of the node's NA6v entry under HAvf: 2 gives qA6M, 1 gives aA6c,
        /// and any other value gives bAvW, each passed through the tree handler's a() before use.
        /// </summary>
        private MA6T CreateLayoutAlgorithm(rAp6 node, IA6J treeHandler)
        {
            NA6v info = (NA6v) node.Graph.ijb7(pAvI.HAvf).Get((object) node);
            MA6T algorithm;
            if (2 == info.a())
                algorithm = new qA6M();
            else if (1 == info.a())
                algorithm = new aA6c();
            else
                algorithm = new bAvW();
            return treeHandler.a(algorithm, node);
        }

        /// <summary>
        /// Orders tree nodes so each comes after all its children and the root last. Counts from
        /// XApW start each node; nodes at zero go on a stack, and emitting a node lowers its
        /// parent's count, pushing the parent at zero. With root R and children A and B, the output
        /// is B, A, R.
        /// </summary>
        private rAp6[] TopologicalOrder(rAp6 root)
        {
            zaldaNia.Algorithms.Graph graph = root.Graph;
            Lqf3 pending = new Lqf3(graph.qAm8());
            // Counts are filled by position in DAmL() but read back through mApJ(), so this relies
            // on each node's mApJ() matching that position.
            int[] remainingCounts = new int[graph.qAm8()];
            rAp6[] nodes = graph.DAmL();
            for (int index = 0; index < nodes.Length; ++index)
            {
                int count = nodes[index].XApW();
                remainingCounts[index] = count;
                if (count == 0)
                    pending.Add((object) nodes[index]);
            }
            int position = 0;
            while (!pending.rr())
            {
                rAp6 node = (rAp6) pending.rm(pending.Count - 1);
                if ((object) node != (object) root)
                {
                    rAp6 parent = node.CApn.Source;
                    if (--remainingCounts[parent.mApJ()] == 0)
                        pending.Add((object) parent);
                }
                // The output overwrites the DAmL() array in place; earlier slots are not read
                // again once written.
                nodes[position++] = node;
            }
            // Any node never reached, such as one whose count never hits zero, leaves position
            // short and raises the exception.
            if (position != graph.qAm8())
                throw new System.Exception("Not all nodes found!");
            return nodes;
        }

        public static bool flFb([NotNull] zaldaNia.Algorithms.Graph graph) => pAvI.b(graph);

        public virtual bool CjMj() => this.considerNodeLabels;

        /// <summary>
        /// Setting either label flag rebuilds the labeling stage through UpdateLabeling.
        /// </summary>
        public virtual void HjMY(bool value)
        {
            this.considerNodeLabels = value;
            this.UpdateLabeling();
        }

        public virtual bool Ejkv() => this.integratedEdgeLabeling;

        public virtual void wjkB(bool value)
        {
            this.integratedEdgeLabeling = value;
            this.UpdateLabeling();
        }

        public virtual double BjZK
        {
            get => this.verticalAlignment;
            set => this.verticalAlignment = System.Math.Max(0.0, System.Math.Min(1.0, value));
        }

        public virtual bool jjz6() => this.generalGraphHandling;

        /// <summary>
        /// Both stages go through fji0 first and are re-added through wjiF and LjiT only when value
        /// is true, so false leaves neither one registered.
        /// </summary>
        public virtual void yjzv(bool value)
        {
            this.generalGraphHandling = value;
            this.fji0(this.routingStage);
            this.fji0(this.labelingStage);
            if (!value)
                return;
            this.wjiF(this.labelingStage);
            this.LjiT(this.routingStage);
        }

        /// <summary>
        /// The setter rejects null before handing the router to the routing stage.
        /// </summary>
        [NotNull]
        public virtual jAYF gjzB
        {
            get => this.routingStage.b();
            set
            {
                if (value == null)
                    throw new System.ArgumentException("Non-series-parallel edger router must not be null");
                this.routingStage.a(value);
            }
        }

        /// <summary>
        /// The setter rejects null before handing the key to the routing stage.
        /// </summary>
        [NotNull]
        public virtual object Pjz2
        {
            get => this.routingStage.c();
            set
            {
                if (value == null)
                    throw new System.ArgumentException("Non-series-parallel edges provider key must not be null");
                this.routingStage.a(value);
            }
        }

        /// <summary>
        /// Unlike the routing properties, both labeling properties pass null through without a
        /// check.
        /// </summary>
        [CanBeNull]
        public virtual jAYF ljzM
        {
            get => this.labelingStage.c();
            set => this.labelingStage.a(value);
        }

        [CanBeNull]
        public virtual object njzk
        {
            get => this.labelingStage.b();
            set => this.labelingStage.a(value);
        }

        /// <summary>
        /// When either flag is set, a fresh FlA5 is configured and assigned to mji6: Xj8L and Wj87
        /// take the edge-labeling flag and Ij8C the node-label flag. When both are off only
        /// Jjif(false) is called, and mji6 keeps its last value.
        /// </summary>
        private void UpdateLabeling()
        {
            if (this.integratedEdgeLabeling || this.considerNodeLabels)
            {
                FlA5 labeling = new FlA5();
                this.mji6 = labeling;
                labeling.Xj8L(this.integratedEdgeLabeling);
                labeling.Wj87(this.integratedEdgeLabeling);
                labeling.Ij8C(this.considerNodeLabels);
                this.Jjif(true);
            }
            else
            {
                this.Jjif(false);
            }
        }

        /// <summary>
        /// Null is rejected; a port assignment is always available.
        /// </summary>
        [NotNull]
        public virtual mlF1 Wj4X
        {
            get => this.defaultPortAssignment;
            set => this.defaultPortAssignment = value != null ? value : throw new System.ArgumentException("Default series-parallel port assignment must not be null");
        }

        /// <summary>
        /// May be null.
        /// </summary>
        [CanBeNull]
        public virtual System.Collections.Generic.IComparer<object> qj4C
        {
            get => this.defaultOutEdgeComparer;
            set => this.defaultOutEdgeComparer = value;
        }

        public virtual NlFB Wj7h() => (NlFB) this.routingStyle;

        public virtual void vj7R(NlFB value) => this.routingStyle = (sbyte) value;

        public virtual double Ejzg() => this.preferredOctilinearSegmentLength;

        /// <summary>
        /// Negative lengths throw; zero is accepted.
        /// </summary>
        public virtual void Wjz5(double value)
        {
            if (value < 0.0)
                throw new System.ArgumentException();
            this.preferredOctilinearSegmentLength = value;
        }

        public virtual double Ojyq() => this.minimumSlope;

        public virtual void Gjyl(double value)
        {
            if (value < 0.0)
                throw new System.ArgumentException();
            this.minimumSlope = value;
        }

        public virtual double Sj7G() => this.minimumPolylineSegmentLength;

        public virtual void xj7P(double value)
        {
            if (value < 0.0)
                throw new System.ArgumentException();
            this.minimumPolylineSegmentLength = value;
        }

        [NotNull]
        public virtual EdgeLayoutDescriptor PjkT
        {
            get => this.defaultEdgeLayoutDescriptor;
            set => this.defaultEdgeLayoutDescriptor = value != null ? value : throw new System.ArgumentException("Default series-parallel edge layout descriptor must not be null!");
        }

        public virtual double YjXq() => this.minimumNodeToNodeDistance;

        public virtual void DjXl(double value)
        {
            if (value < 0.0)
                throw new System.ArgumentException();
            this.minimumNodeToNodeDistance = value;
        }

        public virtual double Ojky() => this.minimumNodeToEdgeDistance;

        public virtual void ijkS(double value)
        {
            if (value < 0.0)
                throw new System.ArgumentException();
            this.minimumNodeToEdgeDistance = value;
        }

        public virtual double KjNz() => this.minimumEdgeToEdgeDistance;

        public virtual void wj7H(double value)
        {
            if (value < 0.0)
                throw new System.ArgumentException();
            this.minimumEdgeToEdgeDistance = value;
        }

        /// <summary>
        /// Sketch mode keeps current coordinates in Yji9 and orders edges with SketchEdgeComparer.
        /// </summary>
        public virtual bool VjKC() => this.fromSketchMode;

        public virtual void ojKr(bool value) => this.fromSketchMode = value;

        /// <summary>
        /// Both overrides only forward to the base class.
        /// </summary>
        public override void RjiQ(bool value) => base.RjiQ(value);

        public override void QjiD(bool value) => base.QjiD(value);

        /// <summary>
        /// Wraps a provider so missing entries fall back to the key: a helper node with no mapping
        /// yields itself.
        /// </summary>
        private sealed class FallbackProvider : DataProviderBase
        {
            private readonly IDataProvider mapping;

            public FallbackProvider(IDataProvider mapping) => this.mapping = mapping;

            public override object Get(object key)
            {
                object obj = this.mapping.Get(key);
                return obj != null ? obj : key;
            }
        }

        /// <summary>
        /// Compares edges by what the layout data's a() gives for each; arguments that are not
        /// edges throw InvalidCastException.
        /// </summary>
        private sealed class MappedEdgeComparer : System.Collections.Generic.IComparer<object>
        {
            private readonly GABk layoutData;
            private readonly System.Collections.Generic.IComparer<object> comparer;

            public MappedEdgeComparer(GABk layoutData, System.Collections.Generic.IComparer<object> comparer)
            {
                this.layoutData = layoutData;
                this.comparer = comparer;
            }

            public int Compare(object first, object second)
            {
                zaldaNia.Algorithms.Edge edge1 = this.layoutData.a((zaldaNia.Algorithms.Edge) first);
                zaldaNia.Algorithms.Edge edge2 = this.layoutData.a((zaldaNia.Algorithms.Edge) second);
                return this.comparer.Compare((object) edge1, (object) edge2);
            }
        }

        /// <summary>
        /// Attached to helper nodes that stand in for part of an edge; a() gives the edge whose
        /// path TranslateSubtree rebuilds, and RemoveDummyNodes deletes any node with this marker.
        /// </summary>
        internal class SlF4
        {
            private readonly zaldaNia.Algorithms.Edge originalEdge;

            public SlF4(zaldaNia.Algorithms.Edge originalEdge) => this.originalEdge = originalEdge;

            public virtual zaldaNia.Algorithms.Edge a() => this.originalEdge;
        }

        /// <summary>
        /// Holds a flag and two edges; a(true) gives the first edge and a(false) the second.
        /// </summary>
        internal class MlFz
        {
            private readonly bool flag;
            private readonly zaldaNia.Algorithms.Edge firstEdge;
            private readonly zaldaNia.Algorithms.Edge secondEdge;

            public MlFz(bool flag, zaldaNia.Algorithms.Edge firstEdge, zaldaNia.Algorithms.Edge secondEdge)
            {
                this.flag = flag;
                this.firstEdge = firstEdge;
                this.secondEdge = secondEdge;
            }

            public virtual bool a() => this.flag;

            public virtual zaldaNia.Algorithms.Edge a(bool first) => !first ? this.secondEdge : this.firstEdge;
        }

        /// <summary>
        /// Orders edges by an X position taken from the existing drawing: the computed crossing X
        /// when Initialize set one, otherwise the X from ajKU of the edge's target.
        /// </summary>
        private class SketchEdgeComparer : System.Collections.Generic.IComparer<object>
        {
            private readonly LqyC graph;
            private readonly NqCc positions;
            private readonly XqXT hasPosition;

            public SketchEdgeComparer(LqyC graph, zaldaNia.Algorithms.Graph tree)
            {
                this.graph = graph;
                this.hasPosition = uhOT.ahOd();
                this.positions = uhOT.chOk();
                this.Initialize(graph, tree);
            }

            public virtual int Compare(object first, object second)
            {
                zaldaNia.Algorithms.Edge edge1 = (zaldaNia.Algorithms.Edge) first;
                zaldaNia.Algorithms.Edge edge2 = (zaldaNia.Algorithms.Edge) second;
                return aA0I.uA6H(this.GetPosition(edge1), this.GetPosition(edge2));
            }

            private double GetPosition(zaldaNia.Algorithms.Edge edge) => !this.hasPosition.GetBool(edge) ? this.graph.ajKU(edge.Target) : this.positions.GetDouble(edge);

            /// <summary>
            /// Marks, for each tree leaf whose parent's NA6v value is 2, the edge MApN gives for
            /// that entry, and collects each b() node once. For each collected node, minY is the
            /// smallest EjKF of targets of its unmarked edges from BApE(null). Each edge then gets
            /// the X where its path meets minY.
            /// </summary>
            private void Initialize(LqyC graph, zaldaNia.Algorithms.Graph tree)
            {
                IDataProvider decomposition = tree.ijb7(pAvI.HAvf);
                Cqsf branchNodes = new Cqsf();
                oqwb seen = new oqwb();
                gqJh leaves = ahuU.xhu2(tree, true).iqsw();
                while (leaves.vj5N())
                {
                    rAp6 parent = leaves.qjnJ.CApn.Source;
                    NA6v info = (NA6v) decomposition.Get((object) parent);
                    if (info.a() == 2)
                    {
                        zaldaNia.Algorithms.Edge edge = info.b().MApN(info.c());
                        this.hasPosition.SetBool(edge, true);
                        if (seen.Add(info.b()))
                            branchNodes.Add(info.b());
                    }
                    leaves.fj57();
                }
                gqJh branchCursor = branchNodes.iqsw();
                while (branchCursor.vj5N())
                {
                    rAp6 branch = branchCursor.qjnJ;
                    // If every edge from BApE(null) is marked, minY stays MaxValue, no point or
                    // segment matches, and each position falls back to the target's ajKU.
                    double minY = double.MaxValue;
                    fqJR firstPass = branch.BApE((rAp6) null);
                    while (firstPass.vj5N())
                    {
                        zaldaNia.Algorithms.Edge edge = firstPass.SjnK;
                        if (!this.hasPosition.GetBool(edge))
                            minY = System.Math.Min(minY, graph.EjKF(edge.Target));
                        firstPass.fj57();
                    }
                    fqJR secondPass = branch.BApE((rAp6) null);
                    while (secondPass.vj5N())
                    {
                        zaldaNia.Algorithms.Edge edge = secondPass.SjnK;
                        mhpm path = graph.hja6(edge);
                        double position = graph.ajKU(edge.Target);
                        fhpl previous = (fhpl) null;
                        qhmN points = path.Points();
                        while (points.vj5N())
                        {
                            fhpl current = points.CjDf;
                            // A point lying exactly at minY sets the position but does not end the
                            // walk, so a later match or crossing can replace it.
                            if (current.Y == minY)
                                position = current.X;
                            if (previous != null)
                            {
                                fhpl upper = previous.Y < current.Y ? previous : current;
                                fhpl lower = previous.Y > current.Y ? previous : current;
                                double x = upper.X;
                                double y = upper.Y;
                                double x1 = lower.X;
                                double y1 = lower.Y;
                                // A segment strictly crossing minY is interpolated and ends the
                                // walk: from (10, 0) to (30, 40) with minY 20, slope 2 gives X 10
                                // + 20 / 2 = 20. A vertical segment gives its own X.
                                if (y < minY && y1 > minY)
                                {
                                    if (x1 != x)
                                    {
                                        double slope = (y1 - y) / (x1 - x);
                                        position = x + (minY - y) / slope;
                                        break;
                                    }
                                    position = x;
                                    break;
                                }
                            }
                            previous = current;
                            points.fj57();
                        }
                        this.positions.SetDouble(edge, position);
                        secondPass.fj57();
                    }
                    branchCursor.fj57();
                }
            }
        }
    }
}
