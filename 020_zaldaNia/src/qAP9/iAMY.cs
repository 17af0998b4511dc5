/*
 * Bundles edges that share a group id through a temporary bus node, then hands the graph to a
 * wrapped core layouter. ApplyLayout first turns target group ids into source group ids by
 * reversing those edges (EdgeGroupNormalizer) and collects, per node, groups of two or more edges.
 * For each group it picks a direction, drops sources that cannot reach a bus, places a small bus
 * node and re-points the group's edges to it. AlignBusNodes then re-positions the buses of each
 * kind with a separate layouter run. While the core layouter runs, copied candidate maps, a
 * bus-type map and a wrapped bus-node provider are registered on the graph. Afterwards each group
 * edge's path is joined with its bus edge's path and re-pointed to the real target, collinear
 * bends are removed, and the normalization, the routing helper and the original data providers are
 * undone.
 */
namespace qAP9
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    internal class iAMY : nAvr
    {
        /// <summary>
        /// Graph data key for the bus-type node map; ApplyLayout registers it on the grouped path
        /// and removes it before returning.
        /// </summary>
        internal static readonly phhg<object> LAMu = new phhg<object>(typeof (iAMY), "EdgeGroupRouterStage",
                                                                      "BusnodeDpKey");

        /// <summary>
        /// Marker values stored in the bus-type map; ApplyLayout and AlignBusNodes compare them by
        /// reference, so callers must pass these exact objects, not equal strings.
        /// </summary>
        internal static readonly object vAM3 = "VERTICAL_BUS";
        internal static readonly object nAMO = "HORIZONTAL_BUS";

        /// <summary>
        /// Used both to filter which sources can reach a bus (through UAgK.a) and as a lower bound
        /// for how far the bus moves from its first coordinate; the setter a(double) rejects
        /// negative values.
        /// </summary>
        private double minimumBusDistance = 15.0;

        /// <summary>
        /// Initializes a new instance of the <see cref="iAMY"/> class, and sets the core layouter
        /// of this stage.
        /// </summary>
        /// <param name="coreLayouter">The <see cref="jAYF"/> to use for the actual layout process.</param>
        public iAMY(jAYF coreLayouter) : base(null)
        {
            // ApplyLayout delegates to this layouter, and GetOrthogonalEdgeRouter searches its
            // wrapper chain for the router.
            fjMc = coreLayouter;
        }

        public override void ApplyLayout([NotNull] LqyC graph)
        {
            // The router's af, ah and ai values drive bus placement and size below, so the stage
            // cannot run without one.
            YA7V router = GetOrthogonalEdgeRouter();

            if (router == null)
            {
                throw new System.InvalidOperationException("No OrthogonalEdgeRouter in coreLayouter");
            }

            // With no group id provider registered, nothing is bundled and the graph goes to the
            // core layouter untouched.
            if (!HasEdgeGroups(graph, router))
            {
                fjMc.ApplyLayout(graph);

                return;
            }

            // Copies are taken because these maps receive bus-specific entries and per-edge swaps;
            // the original providers are kept and reinstalled at the end.
            IDataProvider sourceCandidates = graph.ijb7(LllN.dllK);
            IDataProvider targetCandidates = graph.ijb7(LllN.sllC);
            XqXT sourceCandidateMap = CopyEdgeData(graph, sourceCandidates);
            XqXT targetCandidateMap = CopyEdgeData(graph, targetCandidates);
            IDataProvider sourceConstraints = graph.ijb7(Ulh1.Wlhm);
            IDataProvider targetConstraints = graph.ijb7(Ulh1.Rlhp);

            // Port constraints are translated only when no candidate provider exists; each
            // constrained end becomes a one-element candidate list, so the later steps only have
            // to read candidates.
            if (sourceCandidates == null && targetCandidates == null &&
                (sourceConstraints != null || targetConstraints != null))
            {
                for (fqJR ec = graph.Cjbp(); ec.vj5N(); ec.fj57())
                {
                    zaldaNia.Algorithms.Edge edge = ec.SjnK;
                    Jlly sourceConstraint = sourceConstraints != null ? (Jlly)sourceConstraints.Get(edge) : null;

                    if (sourceConstraint != null)
                    {
                        LllN candidate = LllN.Olld(sourceConstraint);

                        // When VjIt holds, the candidate is rebuilt by LllN.nllc from the edge's
                        // current source point and the WjI7 value of the converted candidate.
                        if (sourceConstraint.VjIt())
                        {
                            fhpl point = graph.Fja2(edge);
                            candidate = LllN.nllc(point.rhp3, point.LhpO, candidate.WjI7(), 0.0);
                        }

                        qqOh candidates = new qqOh();
                        candidates.Add(candidate);
                        sourceCandidateMap.Set(edge, candidates);
                    }

                    Jlly targetConstraint = targetConstraints != null ? (Jlly)targetConstraints.Get(edge) : null;

                    if (targetConstraint != null)
                    {
                        LllN candidate = LllN.Olld(targetConstraint);

                        // Same conversion for the target end, using the current target point from
                        // Wjab.
                        if (targetConstraint.VjIt())
                        {
                            fhpl point = graph.Wjab(edge);
                            candidate = LllN.nllc(point.rhp3, point.LhpO, candidate.WjI7(), 0.0);
                        }

                        qqOh candidates = new qqOh();
                        candidates.Add(candidate);
                        targetCandidateMap.Set(edge, candidates);
                    }
                }
            }

            // After Normalize, every grouped edge carries its id under Ulh1.qlhU, and edges
            // grouped only by a target id have been reversed; both returns below call Restore.
            EdgeGroupNormalizer normalizer = new EdgeGroupNormalizer(graph);
            normalizer.Normalize();

            // Reads the normalized ids, so this covers original source groups and converted target
            // groups alike.
            IDataProvider groupIds = graph.ijb7(Ulh1.qlhU);
            qqOh edgeGroups = new qqOh();
            System.Collections.Generic.IDictionary<object, object> groups = new Bqwq();

            for (gqJh nc = graph.Vjbm(); nc.vj5N(); nc.fj57())
            {
                rAp6 node = nc.qjnJ;

                // Groups are built per node, so the same id at two different nodes yields two
                // separate groups.
                groups.Clear();

                for (fqJR ec = node.mApB(null); ec.vj5N(); ec.fj57())
                {
                    zaldaNia.Algorithms.Edge edge = ec.SjnK;
                    object groupId = groupIds != null ? groupIds.Get(edge) : null;

                    // Edges for which gAy7 holds are never put into a group.
                    if (groupId != null && !edge.gAy7())
                    {
                        Phhn group = (Phhn)groups[groupId];

                        if (group == null)
                        {
                            group = new Phhn();
                            groups[groupId] = group;
                        }

                        group.Add(edge);
                    }
                }

                for (IIterator gc = mqf8.c<object>(groups.Values); gc.HasNext(); )
                {
                    Phhn group = (Phhn)gc.Next();

                    // A single edge gains nothing from a bus, so only groups of two or more edges
                    // are kept.
                    if (group.Count > 1)
                    {
                        edgeGroups.Add(group);
                    }
                }
            }

            // No real group: undo the normalization, pass the copied candidate maps to Fjbv and
            // run the core layouter as if no groups existed.
            if (edgeGroups.kqOp())
            {
                normalizer.Restore();
                graph.Fjbv(sourceCandidateMap);
                graph.Fjbv(targetCandidateMap);
                fjMc.ApplyLayout(graph);

                return;
            }

            // busTypes marks each created bus node as VERTICAL_BUS or HORIZONTAL_BUS; busBounds
            // keeps the area computed for it, which AlignBusNodes reads later.
            NqCc busTypes = uhOT.chOk();
            NqCc busBounds = uhOT.chOk();

            graph.ujeh(LAMu, busTypes);
            // Reversed edges have swapped ends, so their copied source and target candidates are
            // swapped before the maps are registered as the candidate providers.
            normalizer.a(sourceCandidateMap, targetCandidateMap);
            graph.ujeh(LllN.dllK, sourceCandidateMap);
            graph.ujeh(LllN.sllC, targetCandidateMap);

            // Constraints are taken off the graph while the bus-routed layout runs; those that
            // were present are reinstalled at the end, and when no candidates existed they now
            // live in the candidate maps.
            if (graph.ijb7(Ulh1.Wlhm) != null)
            {
                graph.Ijbk(Ulh1.Wlhm);
            }

            if (graph.ijb7(Ulh1.Rlhp) != null)
            {
                graph.Ijbk(Ulh1.Rlhp);
            }

            // routedEdges marks the edges to route; a group is processed only if at least one of
            // its edges is marked, and every edge this loop touches is marked true.
            zAgr routingHelper = new zAgr(graph, router);
            routingHelper.c();
            XqXT routedEdges = routingHelper.a();

            // Between bY6B and xY6i the graph is changed group by group; AlignBusNodes and the
            // post-layout loop need the bus nodes and group edges present, which is why xY6i runs
            // before them.
            chOO hider = new chOO(graph);
            hider.bY6B();

            // One orientation stage is reused: per group it is set to the group's direction,
            // applied with GjMS before bus placement and undone with jjM4 afterwards, so placement
            // only adjusts the tl0W coordinate whatever the direction.
            BusOrientationStage orientation = new BusOrientationStage();

            for (WVYw gc = edgeGroups.Cursor(); gc.vj5N(); gc.fj57())
            {
                Phhn group = (Phhn)gc.sj55;
                // CollectNodes consumes the cursor it receives, so a fresh cursor from thhs is
                // passed.
                Cqsf sources = CollectNodes(group.thhs(), true);
                Phhn selectedEdges = new Phhn();

                for (fqJR ec = group.thhs(); ec.vj5N(); ec.fj57())
                {
                    zaldaNia.Algorithms.Edge edge = ec.SjnK;

                    if (routedEdges != null && routedEdges.GetBool(edge))
                    {
                        selectedEdges.Add(edge);
                    }
                }

                // Clearing the group leaves Count at 0, so the post-layout loop skips it too.
                if (selectedEdges.kqOp())
                {
                    group.Clear();
                    sources.Clear();

                    continue;
                }

                rAp6 target = group.Vhha().Target;
                // The switch handles 1, 2, 4 and 8; directions 1 and 2 also give a horizontal bus,
                // and any other value gives a vertical one.
                sbyte direction = UAgK.a(graph, target, group);
                // Only sources that UAgK.a accepts for this target, direction and
                // minimumBusDistance take part; edges from other sources are dropped from the
                // group and are not redirected to the bus.
                Cqsf reachableSources = UAgK.a(graph, target, sources, direction, minimumBusDistance);

                for (fqJR ec = group.thhs(); ec.vj5N(); ec.fj57())
                {
                    zaldaNia.Algorithms.Edge edge = ec.SjnK;

                    if (!reachableSources.Contains(edge.Source))
                    {
                        group.GqON(ec);
                        sources.Remove(edge.Source);
                    }
                }

                // If filtering leaves one edge or none, no bus is built and the post-layout loop
                // skips the group as well.
                if (group.Count <= 1)
                {
                    continue;
                }

                chOO.HhO1(graph, group.thhs());

                switch (direction)
                {
                    case 1:
                        orientation.JjMQ = YqQ4.BottomToTop;
                        break;
                    case 2:
                        orientation.JjMQ = YqQ4.TopToBottom;
                        break;
                    case 4:
                        orientation.JjMQ = YqQ4.LeftToRight;
                        break;
                    case 8:
                        orientation.JjMQ = YqQ4.RightToLeft;
                        break;
                }

                orientation.GjMS(graph);

                // bounds is the area UAgK.a computes from the target and the reachable sources;
                // sjsb gives the bus's starting coordinate, and ojsB and Vj2V limit how far it
                // moves.
                DqDb bounds = UAgK.a(graph, target, reachableSources, 2);
                double x = graph.ajKU(target);
                zaldaNia.Algorithms.Edge firstEdge = group.Vhha();
                IDataProvider targetCandidateProvider = graph.ijb7(LllN.sllC);

                // By default the bus lines up with the target's ajKU coordinate; when the first
                // edge's preferred target candidate has XjIk set, its Qjx2 offset is added.
                if (targetCandidateProvider != null)
                {
                    LllN candidate = GetPreferredCandidate(targetCandidateProvider.Get(firstEdge));

                    if (candidate != null && candidate.XjIk)
                    {
                        x = graph.ajKU(firstEdge.Target) + candidate.Qjx2();
                    }
                }

                fl0g busCenter = new fl0g(x, bounds.sjsb());

                // With af set, the coordinate is snapped down to a multiple of ah, then stepped up
                // until it reaches bounds.ojsB. Example: coordinate 100, minimumBusDistance 15, ah
                // 10 gives minimum 15 and floor((100 - 15) / 10) = 8, so 80; if ojsB is 90, the
                // loop raises it to 90.
                if (router.af())
                {
                    double minimum = System.Math.Max(minimumBusDistance, (double)router.ah());
                    int gridIndex = gqw7.a(System.Math.Floor((busCenter.tl0W - minimum) / router.ah()));

                    busCenter.tl0W = gridIndex * router.ah();

                    while (busCenter.tl0W < bounds.ojsB())
                    {
                        // A step of at least 1 keeps the loop advancing even when ah is below 1.
                        busCenter.tl0W += System.Math.Max(1, router.ah());
                    }
                }
                else
                {
                    // Without a grid, the bus moves by minimumBusDistance or ai, whichever is
                    // larger, but by at most half of Vj2V. Example: Vj2V 40, ai 10 and
                    // minimumBusDistance 15 give a shift of min(20, 15) = 15.
                    busCenter.tl0W -= System.Math.Min(bounds.Vj2V / 2.0,
                                                      System.Math.Max(minimumBusDistance, (double)router.ai()));
                }

                rAp6 busNode = graph.tjbA();

                if (direction == 1 || direction == 2)
                {
                    busTypes.Set(busNode, nAMO);
                }
                else
                {
                    busTypes.Set(busNode, vAM3);
                }

                // Example: ai 10 gives a 10 by 5 node; ai 2 gives 4 by 2 because of the lower
                // limits.
                double width = router.ai();
                double height = 0.5 * router.ai();

                height = System.Math.Max(height, 2.0);
                width = System.Math.Max(width, 4.0);

                graph.Mjem(busNode, width, height);
                graph.djKu(busNode, busCenter.jl0o, busCenter.tl0W);
                busBounds.Set(busNode, bounds);

                // The bus edge runs from the bus node to the real target; it gets an Any source
                // candidate plus the first group edge's preferred target candidate and target
                // point.
                zaldaNia.Algorithms.Edge busEdge = graph.fjbV(busNode, target);

                qqOh sourceCandidateList = new qqOh();
                sourceCandidateList.Add(LllN.Olld(Jlly.Create(Nqzi.Any, true)));
                sourceCandidateMap.Set(busEdge, sourceCandidateList);

                LllN targetCandidate = GetPreferredCandidate(targetCandidateMap.Get(group.Vhha()));

                if (targetCandidate != null)
                {
                    qqOh list = new qqOh();
                    list.Add(targetCandidate);
                    targetCandidateMap.Set(busEdge, list);
                }

                fhpl targetPoint = graph.wjaN(group.Vhha());
                graph.djak(busEdge, targetPoint);

                if (routedEdges != null)
                {
                    routedEdges.SetBool(busEdge, true);
                }

                // Each group edge is re-pointed to end at the bus node, with its target point
                // reset to fhpl.qhp1 and an Any target candidate, and is then marked for routing.
                for (fqJR ec = group.thhs(); ec.vj5N(); ec.fj57())
                {
                    zaldaNia.Algorithms.Edge edge = ec.SjnK;

                    graph.xjbG(edge, edge.Source, busNode);
                    graph.PjaM(edge, fhpl.qhp1);

                    qqOh candidates = new qqOh();
                    candidates.Add(LllN.Olld(Jlly.Create(Nqzi.Any, true)));
                    targetCandidateMap.Set(edge, candidates);

                    if (routedEdges != null)
                    {
                        routedEdges.SetBool(edge, true);
                    }
                }

                // The orientation is undone before the group's elements are taken out, so what
                // stays in the graph is back in its original frame.
                orientation.jjM4(graph);

                // The bus edge and group edges, then the source nodes, are taken out with xjbP and
                // the bus node through the hider, so the next group's direction and bounds are
                // computed without them; SjbO skips nodes the graph no longer contains.
                for (fqJR ec = busNode.mApB(null); ec.vj5N(); ec.fj57())
                {
                    graph.xjbP(ec.SjnK);
                }

                for (gqJh nc = sources.iqsw(); nc.vj5N(); nc.fj57())
                {
                    if (graph.SjbO(nc.qjnJ))
                    {
                        graph.xjbP(nc.qjnJ);
                    }
                }

                hider.xjbP(busNode);
            }

            hider.xY6i();

            // Horizontal buses are aligned first, then vertical ones; each call moves only buses
            // of the given type.
            AlignBusNodes(graph, busTypes, busBounds, nAMO);
            AlignBusNodes(graph, busTypes, busBounds, vAM3);

            // While the core layouter runs, the LlQv.QlQB provider answers each bus node with the
            // node itself and other nodes with the original value; nothing is wrapped when no such
            // provider exists.
            BusNodeProviderWrapper wrapper = new BusNodeProviderWrapper();
            wrapper.Wrap(graph, busTypes);
            fjMc.ApplyLayout(graph);
            wrapper.Restore(graph);

            for (WVYw gc = edgeGroups.Cursor(); gc.vj5N(); gc.fj57())
            {
                Phhn group = (Phhn)gc.sj55;

                if (group.Count <= 1)
                {
                    continue;
                }

                // After the core layout each group edge still ends at its bus node; GApt is taken
                // as that node's bus edge, and its target is the real target the edges are
                // re-pointed to below.
                rAp6 busNode = group.Vhha().Target;
                zaldaNia.Algorithms.Edge busEdge = busNode.GApt;
                // The bus edge's start is rebuilt: its first point is dropped, the next one too
                // when UAgK.b (vertical) or UAgK.a (horizontal) holds for the pair, and a point at
                // the bus node's ajKU or EjKF coordinate, keeping the other coordinate of the old
                // second point, is put at the front.
                qqOh busPath = graph.njav(busEdge);
                fhpl first = (fhpl)busPath.WqO9();
                fhpl second = (fhpl)busPath.HqOL;

                if (busTypes.Get(busNode) != nAMO)
                {
                    if (UAgK.b(first, second))
                    {
                        busPath.WqO9();
                    }

                    second = new fhpl(graph.ajKU(busNode), second.LhpO);
                }
                else
                {
                    if (UAgK.a(first, second))
                    {
                        busPath.WqO9();
                    }

                    second = new fhpl(second.rhp3, graph.EjKF(busNode));
                }

                busPath.bqOR(second);

                // Each group edge's end is rebuilt the same way, then the bus path is appended,
                // giving one route from the source through the bus to the target.
                for (fqJR ec = group.thhs(); ec.vj5N(); ec.fj57())
                {
                    zaldaNia.Algorithms.Edge edge = ec.SjnK;
                    qqOh path = graph.njav(edge);
                    fhpl last = (fhpl)path.NqOT();

                    busNode = edge.Target;

                    fhpl beforeLast = (fhpl)path.AqOs;

                    if (busTypes.Get(busNode) != nAMO)
                    {
                        if (UAgK.b(last, beforeLast))
                        {
                            path.NqOT();
                        }

                        beforeLast = new fhpl(graph.ajKU(busNode), beforeLast.LhpO);
                    }
                    else
                    {
                        if (UAgK.a(last, beforeLast))
                        {
                            path.NqOT();
                        }

                        beforeLast = new fhpl(beforeLast.rhp3, graph.EjKF(busNode));
                    }

                    path.XqOG(beforeLast);
                    path.WqOY(busPath);

                    // ejbq is called on the bus node only after every group edge has been moved
                    // off it.
                    graph.xjbG(edge, edge.Source, busEdge.Target);
                    graph.HjaB(edge, path);
                }

                graph.ejbq(busNode);
            }

            // Joining paths can leave consecutive points on one line, so every edge is passed
            // through RemoveCollinearBends.
            RemoveCollinearBends(graph, graph.Cjbp());

            // Teardown undoes the setup: drop the bus-type key, reverse the normalized edges back,
            // let the routing helper finish, pass the copied maps to Fjbv and remove their keys,
            // then reinstall whichever original candidate and constraint providers existed.
            graph.Ijbk(LAMu);
            normalizer.Restore();
            routingHelper.e();

            graph.Fjbv(sourceCandidateMap);
            graph.Fjbv(targetCandidateMap);
            graph.Ijbk(LllN.dllK);
            graph.Ijbk(LllN.sllC);

            if (sourceCandidates != null)
            {
                graph.ujeh(LllN.dllK, sourceCandidates);
            }

            if (targetCandidates != null)
            {
                graph.ujeh(LllN.sllC, targetCandidates);
            }

            if (sourceConstraints != null)
            {
                graph.ujeh(Ulh1.Wlhm, sourceConstraints);
            }

            if (targetConstraints != null)
            {
                graph.ujeh(Ulh1.Rlhp, targetConstraints);
            }
        }

        /// <summary>
        /// Returns the first candidate whose XjIk is false, or the first candidate if all have it
        /// set; null when mqfE.a yields no sequence. Example: A (XjIk true), B (false), C (false)
        /// gives B, while A (true), D (true) gives A.
        /// </summary>
        private LllN GetPreferredCandidate(Object candidates)
        {
            System.Collections.IEnumerable e = mqfE.a(candidates);
            
			if (e != null)
            {
                LllN result = null;

                IIterator f = mqf8.b(e);

                while (f.HasNext())
                {
                    LllN g = (LllN)f.Next();

                    if (result == null)
                    {
                        result = g;
                    }

                    if (!g.XjIk)
                    {
                        result = g;

                        break;
                    }
                }

                return result;
            }

            return null;
        }

        /// <summary>
        /// Walks fjMc through nested mqZr wrappers and returns the first one that is also a YA7V;
        /// the loop stops at the first non-mqZr, so such a layouter is never returned, and null
        /// means none was found.
        /// </summary>
        internal virtual YA7V GetOrthogonalEdgeRouter()
        {
            jAYF d;
            for (d = fjMc; d is mqZr; d = ((mqZr)d).fjMc)
            {
                if (d is YA7V)
                {
                    return (YA7V)d;
                }
            }

            return null;
        }

        /// <summary>
        /// Advances the given cursor to its end, so the caller cannot reuse it.
        /// </summary>
        internal virtual Cqsf CollectNodes(fqJR edges, bool sources)
        {
            Cqsf e = new Cqsf();

            while (edges.vj5N())
            {
                e.Add(sources ? edges.SjnK.Source : edges.SjnK.Target);

                edges.fj57();
            }

            return e;
        }

        /// <summary>
        /// Empties both collections, removing each element from the graph with xjbP.
        /// </summary>
        internal virtual void RemoveElements(Phhn ph, Cqsf qs, LqyC graph)
        {
            while (!ph.kqOp())
            {
                graph.xjbP(ph.Ohh8());
            }

            while (!qs.kqOp())
            {
                graph.xjbP(qs.GqsS());
            }
        }

        /// <summary>
        /// True when either group id provider is registered, even if it holds no value for any
        /// edge; ApplyLayout still falls back later when no group has two edges.
        /// </summary>
        internal virtual bool HasEdgeGroups(LqyC graph, YA7V router)
        {
            return graph.ijb7(Ulh1.ylh9) != null || graph.ijb7(Ulh1.qlhU) != null;
        }

        /// <summary>
        /// Always returns a new edge map from Cjb0; when provider is null the map holds no values,
        /// so callers can Set into it either way.
        /// </summary>
        internal virtual XqXT CopyEdgeData(LqyC graph, IDataProvider provider)
        {
            XqXT d = graph.Cjb0();

            if (provider != null)
            {
                for (fqJR e = graph.Cjbp(); e.vj5N(); e.fj57())
                {
                    zaldaNia.Algorithms.Edge f = e.SjnK;
                    d.Set(f, provider.Get(f));
                }
            }

            return d;
        }

        /// <summary>
        /// Same as CopyEdgeData, but copies boolean values.
        /// </summary>
        internal virtual XqXT CopyEdgeFlags(LqyC graph, IDataProvider provider)
        {
            XqXT d = graph.Cjb0();

            if (provider != null)
            {
                for (fqJR e = graph.Cjbp(); e.vj5N(); e.fj57())
                {
                    zaldaNia.Algorithms.Edge f = e.SjnK;
                    d.SetBool(f, provider.GetBool(f));
                }
            }

            return d;
        }

        /// <summary>
        /// Node counterpart of CopyEdgeFlags, built from IjbT.
        /// </summary>
        internal virtual NqCc CopyNodeFlags(LqyC graph, IDataProvider provider)
        {
            NqCc d = graph.IjbT();

            if (provider != null)
            {
                for (gqJh e = graph.Vjbm(); e.vj5N(); e.fj57())
                {
                    rAp6 f = e.qjnJ;
                    d.SetBool(f, provider.GetBool(f));
                }
            }

            return d;
        }

        /// <summary>
        /// For each edge it keeps an anchor, a middle point and a next point; when ih1s.sh18
        /// accepts the three, the middle point is dropped and the anchor stays, so a run of such
        /// points shrinks to its ends. The path is written back with HjaB only if something was
        /// dropped, and the cursor ends exhausted.
        /// </summary>
        internal static void RemoveCollinearBends(LqyC graph, fqJR edges)
        {
            while (edges.vj5N())
            {
                zaldaNia.Algorithms.Edge d = edges.SjnK;
                qqOh e = graph.njav(d);
                HhGx f = e.kqOD;
                fhpl fhpl1 = (fhpl)f.AhGX;

                f = f.ShGg();

                fhpl fhpl2 = (fhpl)f.AhGX;
                fhpl fhpl4 = fhpl1;
                bool flag = false;

                f = f.ShGg();

                while (f != null)
                {
                    fhpl fhpl3 = (fhpl)f.AhGX;

                    if (ih1s.sh18(fhpl4, fhpl2, fhpl3))
                    {
                        e.WqOM(f.dhG5());

                        fhpl2 = fhpl3;
                        
						flag = true;
                    }
                    else
                    {
                        fhpl4 = fhpl2;
                        fhpl2 = fhpl3;
                    }

                    f = f.ShGg();
                }

                if (flag)
                {
                    graph.HjaB(d, e);
                }

                edges.fj57();
            }
        }

        /// <summary>
        /// Copies each bus node of busType that has bounds into a fresh vqgT graph, runs FlXN on it
        /// with kYjQ(true) and bjcK(5.0), and copies back only one coordinate per bus; the map e
        /// links temporary nodes to the originals.
        /// </summary>
        internal virtual void AlignBusNodes(LqyC graph, NqCc busTypes, NqCc busBounds, object busType)
        {
            LqyC d = new vqgT();

            NqCc e = d.IjbT();

            for (gqJh f = graph.Vjbm(); f.vj5N(); f.fj57())
            {
                rAp6 g = f.qjnJ;

                if (busTypes.Get(g) == busType && busBounds.Get(g) != null)
                {
                    rAp6 h = d.tjbA();

                    e.Set(h, g);

                    DqDb i = (DqDb)busBounds.Get(g);

                    // A horizontal bus uses the bounds' Aj2A and X with its own height and rjaO; a
                    // vertical one uses its own width and nja3 with the bounds' Aj2A and X on the
                    // other axis.
                    if (busType == iAMY.nAMO)
                    {
                        d.Mjem(h, i.Aj2A, graph.Cjap(g));
                        d.Hje1(h, i.X, graph.rjaO(g));
                    }
                    else
                    {
                        d.Mjem(h, graph.rjam(g), i.Aj2A);
                        d.Hje1(h, graph.nja3(g), i.X);
                    }
                }
            }

            FlXN j = new FlXN();

            j.kYjQ(true);
            j.bjcK(5.0);
            j.ApplyLayout(d);

            for (gqJh f = d.Vjbm(); f.vj5N(); f.fj57())
            {
                rAp6 k = f.qjnJ;
                rAp6 l = (rAp6)e.Get(k);

                if (l == null)
                {
                    continue;
                }

                // Vertical buses keep their rjaO and take nja3 from the temporary graph;
                // horizontal buses keep nja3 and take rjaO.
                if (busType != iAMY.nAMO)
                {
                    graph.Hje1(l, d.nja3(k), graph.rjaO(l));
                }
                else
                {
                    graph.Hje1(l, graph.nja3(l), d.rjaO(k));
                }
            }
        }

        /// <summary>
        /// Collects the paths with more than two points of edges whose flag under key is false,
        /// reversed so they start at the target end; it returns null when no provider exists, fewer
        /// than two paths qualify or every edge qualifies. It then pops one point per path per
        /// round and keeps it while all paths agree, and reverses the kept points back. Example:
        /// paths (a, q, r, t) and (b, q, r, t) give (q, r, t).
        /// </summary>
        internal virtual qqOh CalcCommonBusPath(LqyC graph, Phhn edges, object key)
        {
            IDataProvider d = graph.ijb7(key);

            qqOh e = new qqOh();

            for (fqJR h = edges.thhs(); h.vj5N(); h.fj57())
            {
                if (d != null && !d.GetBool(h.SjnK))
                {
                    qqOh i = graph.njav(h.SjnK);

                    if (i.Count > 2)
                    {
                        i.LqOx();

                        e.Add(i);
                    }
                }
            }

            if (e.Count <= 1 || e.Count == edges.Count)
            {
                return null;
            }

            qqOh f = new qqOh();

            bool g = false;

            while (!g)
            {
                fhpl j = null;

                for (WVYw k = e.Cursor(); k.vj5N(); k.fj57())
                {
                    if (g)
                    {
                        break;
                    }

                    qqOh l = (qqOh)k.sj55;

                    if (l.kqOp())
                    {
                        g = true;
                    }
                    else
                    {
                        fhpl m = (fhpl)l.WqO9();

                        if (j == null)
                        {
                            j = m;
                        }
                        else if (!j.Equals(m))
                        {
                            g = true;
                        }
                    }
                }

                if (!g && j != null)
                {
                    f.Add(j);
                }
            }

            if (f.Count <= 1)
            {
                return null;
            }

            f.LqOx();

            return f;
        }

        /// <summary>
        /// Both overrides pass straight to zAM9; ApplyLayout calls GjMS and jjM4 as a pair around
        /// each group's bus placement.
        /// </summary>
        internal class BusOrientationStage : zAM9
        {
            protected internal override void GjMS(LqyC g)
            {
                base.GjMS(g);
            }

            protected internal override void jjM4(LqyC g)
            {
                base.jjM4(g);
            }
        }

        /// <summary>
        /// Turns target group ids into source group ids by reversing the edges concerned, so
        /// ApplyLayout handles one kind of group; Restore undoes this and reinstalls the original
        /// providers. Normalize must run before Restore or a.
        /// </summary>
        internal class EdgeGroupNormalizer
        {
            internal LqyC graph;
            internal IDataProvider originalTargetGroupIds;
            internal IDataProvider originalSourceGroupIds;
            /// <summary>
            /// Edges reversed by Normalize; Restore and a act only on these.
            /// </summary>
            internal Phhn reversedEdges;
            internal XqXT sourceGroupIds;
            internal XqXT targetGroupIds;

            internal EdgeGroupNormalizer(LqyC graph)
            {
                this.graph = graph;
            }

            internal virtual void Normalize()
            {
                reversedEdges = new Phhn();
                originalSourceGroupIds = graph.ijb7(Ulh1.qlhU);
                originalTargetGroupIds = graph.ijb7(Ulh1.ylh9);
                sourceGroupIds = graph.Cjb0();
                targetGroupIds = graph.Cjb0();
                graph.ujeh(Ulh1.qlhU, sourceGroupIds);
                graph.ujeh(Ulh1.ylh9, targetGroupIds);

                System.Collections.Generic.IDictionary<object, object> d = new Bqwq();

                int e = 0;

                // An edge that has a source id keeps it and is not reversed, even if it also has a
                // target id.
                for (fqJR f = graph.Cjbp(); f.vj5N(); f.fj57())
                {
                    zaldaNia.Algorithms.Edge g = f.SjnK;

                    if (originalSourceGroupIds != null && originalSourceGroupIds.Get(g) != null)
                    {
                        sourceGroupIds.Set(g, originalSourceGroupIds.Get(g));
                    }
                    else if (originalTargetGroupIds != null)
                    {
                        Object k = originalTargetGroupIds.Get(g);

                        if (k != null)
                        {
                            // Each distinct target id gets one new id, built by Cons.Create from
                            // the id and a running counter, and reused for later edges with that
                            // id. Example: target ids A, B, A give Cons(A, "0"), Cons(B, "1") and
                            // the same Cons(A, "0") object again.
                            Object i = d[k];

                            if (i == null)
                            {
                                i = Cons.Create(k, string.Concat(string.Empty, e.ToString()));

                                e++;

                                d[k] = i;
                            }

                            sourceGroupIds.Set(g, i);
                            // The path is reversed before ReverseEdge and stored back afterwards,
                            // so the edge keeps its geometry with its ends swapped.
                            qqOh j = graph.njav(g);
                            j.LqOx();
                            graph.ReverseEdge(g);
                            graph.HjaB(g, j);
                            reversedEdges.Add(g);
                        }
                    }
                }
            }

            internal virtual void Restore()
            {
                // Reversing path and edge again returns each edge to its original direction while
                // keeping the route it has at this point.
                for (fqJR d = reversedEdges.thhs(); d.vj5N(); d.fj57())
                {
                    zaldaNia.Algorithms.Edge e = d.SjnK;
                    qqOh f = graph.njav(e);

                    f.LqOx();

                    graph.ReverseEdge(e);
                    graph.HjaB(e, f);
                }

                // Both id keys are cleared first, so a key that had no original provider ends up
                // unregistered.
                graph.Ijbk(Ulh1.ylh9);
                graph.Ijbk(Ulh1.qlhU);

                if (originalTargetGroupIds != null)
                {
                    graph.ujeh(Ulh1.ylh9, originalTargetGroupIds);
                }

                if (originalSourceGroupIds != null)
                {
                    graph.ujeh(Ulh1.qlhU, originalSourceGroupIds);
                }

                graph.Fjbv(targetGroupIds);
                graph.Fjbv(sourceGroupIds);
            }

            /// <summary>
            /// Swaps the source and target values of each reversed edge in the given maps; calling
            /// it twice restores them.
            /// </summary>
            public virtual void a(XqXT sourceData, XqXT targetData)
            {
                for (fqJR d = reversedEdges.thhs(); d.vj5N(); d.fj57())
                {
                    zaldaNia.Algorithms.Edge e = d.SjnK;
                    object f = sourceData.Get(e);
                    sourceData.Set(e, targetData.Get(e));
                    targetData.Set(e, f);
                }
            }
        }

        /// <summary>
        /// Swaps the graph's LlQv.QlQB provider for one that knows the bus nodes; ApplyLayout calls
        /// Wrap and Restore around the core layout, and Restore does nothing if Wrap found no
        /// provider.
        /// </summary>
        internal class BusNodeProviderWrapper
        {
            internal IDataProvider originalProvider;

            internal virtual void Wrap(LqyC graph, IDataProvider busNodes)
            {
                this.originalProvider = graph.ijb7(LlQv.QlQB);

                if (this.originalProvider != null)
                {
                    DataProviderBase d = new iAMY.BusNodeProviderWrapper.BusNodeProvider(this, busNodes);

                    graph.ujeh(LlQv.QlQB, d);
                }
            }

            internal virtual void Restore(LqyC graph)
            {
                if (this.originalProvider != null)
                {
                    graph.ujeh(LlQv.QlQB, this.originalProvider);
                }
            }

            private sealed class BusNodeProvider : DataProviderBase
            {
                private readonly IDataProvider busNodes;
                private readonly iAMY.BusNodeProviderWrapper owner;

                public BusNodeProvider(iAMY.BusNodeProviderWrapper owner, IDataProvider busNodes)
                {
                    this.owner = owner;
                    this.busNodes = busNodes;
                }

                /// <summary>
                /// A key with a bus type maps to itself; any other key falls through to the
                /// provider captured in Wrap.
                /// </summary>
                public override object Get(object d)
                {
                    return this.busNodes.Get(d) != null ? d : this.owner.originalProvider.Get(d);
                }
            }
        }

        public virtual double a()
        {
            return this.minimumBusDistance;
        }

        /// <summary>
        /// Negative values throw ArgumentException; zero is accepted.
        /// </summary>
        public virtual void a(double A_0)
        {
            if (A_0 < 0.0)
            {
                throw new System.ArgumentException();
            }

            this.minimumBusDistance = A_0;
        }
    }
}
