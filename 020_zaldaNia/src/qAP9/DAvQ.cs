/*
 * Lays out a directed graph around a set of kept edges and then routes every other edge.
 * ApplyLayout records the current edges and hides the nodes flagged by klQi. It reverses the edges
 * marked by Hhhj.DhhY and adds helper edges and nodes. It then builds keptEdges from one cheapest
 * in-edge per node, links to a hub or extra root, and chain edges chosen through a conflict graph.
 * Graphs with vAmy() under 300 get further changes, each accepted only when pAvI.a passes with
 * just kept edges visible. Yji9 then runs, every change is undone, the Qlmf stage runs, and
 * edgeRouter routes the edges that were not kept.
 */
using System;
using System.Collections.Generic;
using qAP9.CAvH;
using qAP9.ealc;
using qAP9.hARU;
using qAP9.ldll;
using qAP9.lwmc;
using qAP9.SAvd;
using qAP9.xAvY;
using qAP9.yAv9;
using zaldaNia.Algorithms;
using zaldaNia.Layout.Router;
namespace qAP9
{
	internal class DAvQ : nAvr
	{
		/// <summary>
		/// Key under which a(graph, provider) registers the route filter for the duration of one
		/// routing run; when null the filter is not registered under any key.
		/// </summary>
		private object affectedEdgesKey;

		/// <summary>
		/// Applied by a(graph, provider); only a bALm gets its scope and key set before the run,
		/// other implementations are applied unchanged.
		/// </summary>
		private jAYF edgeRouter;

		/// <summary>
		/// Replaced at the start of every non-trivial ApplyLayout call; its nYq9() result ends the
		/// improvement loops early.
		/// </summary>
		private khli abortHandler;

		/// <summary>
		/// Receives the route filter at the end of ApplyLayout, so it must be set through a(GABk)
		/// before a layout runs.
		/// </summary>
		private GABk routingContext;

		public DAvQ() : base(null)
		{
			// The default router is a bALm configured with Rl6M.Both; a(jAYF) can replace it.
			bALm router = new bALm(null);
			router.PjkT.yj7l(Rl6M.Both);
			edgeRouter = router;
			affectedEdgesKey = ElHJ.FlHt;
		}

		/// <summary>
		/// Picks, for each node, the mApB edge with the lowest cost. The result holds one entry per
		/// node in graph order. Example: costs 3, 1, 1 pick the second edge, because the strict
		/// comparison keeps the earlier of equal costs.
		/// </summary>
		private static Phhn SelectCheapestInEdges(Graph graph, IDataProvider costs)
		{
			Phhn result = new Phhn();
			gqJh nodeCursor = graph.Vjbm();
			while (nodeCursor.vj5N())
			{
				rAp6 node = nodeCursor.qjnJ;
				Edge best = null;
				fqJR edgeCursor = node.mApB(null);
				while (edgeCursor.vj5N())
				{
					if (best == null)
					{
						best = edgeCursor.SjnK;
					}
					else if (costs.GetDouble(best) > costs.GetDouble(edgeCursor.SjnK))
					{
						best = edgeCursor.SjnK;
					}
					edgeCursor.fj57();
				}
				// A node with no mApB edge leaves best null, so a null entry is added for it.
				result.Add(best);
				nodeCursor.fj57();
			}
			return result;
		}

		/// <summary>
		/// Passes every edge not in keptEdges to hider.xjbP. Callers undo this with xY6i, and the
		/// same hider may be filled again after that.
		/// </summary>
		private static void HideEdgesExcept(LqyC graph, chOO hider, ISet<object> keptEdges)
		{
			fqJR edgeCursor = graph.Cjbp();
			while (edgeCursor.vj5N())
			{
				if (!keptEdges.Contains(edgeCursor.SjnK))
				{
					hider.xjbP(edgeCursor.SjnK);
				}
				edgeCursor.fj57();
			}
		}

		private bool IsPlanar(LqyC graph, IA6J planarityTester)
		{
			// The result of nYq9() is ignored here; the call only gives the abort handler a chance
			// to run before each test.
			abortHandler.nYq9();
			return pAvI.a((Graph)graph, (Graph)null, planarityTester);
		}

		/// <summary>
		/// For each candidate, it tries to swap its non-original kept out-edge for one of its
		/// original out-edges. It first records, per node, the original out-edges and the kept
		/// non-original one. It then repeats passes until one pass accepts nothing or the run
		/// aborts. A swap counts only if pAvI.a passes with the original edge visible and the
		/// non-original edge hidden.
		/// </summary>
		private void ReplaceArtificialOutEdges(LqyC graph, Cqsf candidates, ISet<object> keptEdges, IDataProvider originalEdges, IA6J planarityTester)
		{
			Cqsf replaceableNodes = new Cqsf();
			NqCc originalOutEdges = uhOT.chOk();
			NqCc artificialOutEdge = uhOT.chOk();
			gqJh candidateCursor = candidates.iqsw();
			while (candidateCursor.vj5N())
			{
				rAp6 node = candidateCursor.qjnJ;
				Phhn outEdges = new Phhn();
				fqJR edgeCursor = node.BApE(null);
				while (edgeCursor.vj5N())
				{
					Edge edge = edgeCursor.SjnK;
					if (originalEdges.GetBool(edge))
					{
						outEdges.Add(edge);
					}
					else if (keptEdges.Contains(edge))
					{
						replaceableNodes.Add(node);
						// If a node has several kept non-original out-edges, the last one met is
						// the one recorded.
						artificialOutEdge.Set(node, edge);
					}
					edgeCursor.fj57();
				}
				originalOutEdges.Set(node, outEdges);
				candidateCursor.fj57();
			}
			chOO edgeHider = new chOO(graph);
			// From here on only kept edges are visible, and each test shows one trial edge on top
			// of them.
			HideEdgesExcept(graph, edgeHider, keptEdges);
			bool changed = true;
			while (changed && !abortHandler.nYq9())
			{
				changed = false;
				gqJh nodeCursor = replaceableNodes.iqsw();
				while (nodeCursor.vj5N())
				{
					rAp6 node = nodeCursor.qjnJ;
					Edge artificialEdge = (Edge)artificialOutEdge.Get(node);
					fqJR edgeCursor = ((Phhn)originalOutEdges.Get(node)).thhs();
					while (edgeCursor.vj5N())
					{
						Edge edge = edgeCursor.SjnK;
						edgeHider.kY6d(edge);
						edgeHider.xjbP(artificialEdge);
						bool planar = IsPlanar(graph, planarityTester);
						// The non-original edge is shown again before deciding, so a rejected swap
						// leaves the visible edges exactly as before.
						edgeHider.kY6d(artificialEdge);
						if (planar)
						{
							keptEdges.Add(edge);
							replaceableNodes.GqON(nodeCursor);
							// On success the original edge stays visible and kept, the
							// non-original edge is removed from the graph, and the node leaves the
							// list so it is not tried again.
							graph.kjbl(artificialEdge);
							changed = true;
							break;
						}
						// A rejected original edge is hidden again before the next one of the same
						// node is tried.
						edgeHider.xjbP(edge);
						edgeCursor.fj57();
					}
					nodeCursor.fj57();
				}
			}
			edgeHider.xY6i();
		}

		/// <summary>
		/// Tries to replace each connecting edge whose source is not root with a new edge from root
		/// to the same target. A pass repeats while any replacement is accepted and the run has not
		/// aborted. Here the edge is hidden and shown through graph itself, not through edgeHider.
		/// </summary>
		private void RedirectConnectingEdges(LqyC graph, Phhn connectingEdges, rAp6 root, ISet<object> keptEdges, IA6J planarityTester)
		{
			chOO edgeHider = new chOO(graph);
			HideEdgesExcept(graph, edgeHider, keptEdges);
			bool changed = true;
			while (changed && !abortHandler.nYq9())
			{
				changed = false;
				fqJR edgeCursor = connectingEdges.thhs();
				while (edgeCursor.vj5N())
				{
					Edge edge = edgeCursor.SjnK;
					if (edge.Source != root)
					{
						graph.xjbP(edge);
						Edge redirected = graph.fjbV(root, edge.Target);
						bool planar = IsPlanar(graph, planarityTester);
						// The edge is shown again before the result is applied, so on failure only
						// the trial edge has to be removed.
						graph.Ajbj(edge);
						if (!planar)
						{
							graph.kjbl(redirected);
						}
						else
						{
							keptEdges.Add(redirected);
							connectingEdges.GqON(edgeCursor);
							graph.kjbl(edge);
							changed = true;
						}
					}
					edgeCursor.fj57();
				}
			}
			edgeHider.xY6i();
		}

		/// <summary>
		/// Greedily adds back original edges that are not kept yet, in graph edge order. An edge
		/// accepted earlier stays visible and so affects every later test.
		/// </summary>
		private void AddPlanarEdges(LqyC graph, ISet<object> keptEdges, IDataProvider originalEdges, IA6J planarityTester)
		{
			Phhn candidates = new Phhn();
			fqJR edgeCursor = graph.Cjbp();
			while (edgeCursor.vj5N())
			{
				Edge edge = edgeCursor.SjnK;
				if (originalEdges.GetBool(edge) && !keptEdges.Contains(edge))
				{
					candidates.Add(edge);
				}
				edgeCursor.fj57();
			}
			chOO edgeHider = new chOO(graph);
			HideEdgesExcept(graph, edgeHider, keptEdges);
			fqJR candidateCursor = candidates.thhs();
			while (candidateCursor.vj5N())
			{
				Edge candidate = candidateCursor.SjnK;
				edgeHider.kY6d(candidate);
				if (!IsPlanar(graph, planarityTester))
				{
					edgeHider.xjbP(candidate);
				}
				else
				{
					keptEdges.Add(candidate);
				}
				candidateCursor.fj57();
			}
			edgeHider.xY6i();
		}

		public override void ApplyLayout(LqyC graph)
		{
			// A null, fAm4() or empty graph, or one accepted by VlF2.EjzT, skips every preparation
			// step and goes straight to Yji9.
			if (graph == null || graph.fAm4() || graph.vAmy() == 0 || new VlF2().EjzT(graph))
			{
				Yji9(graph);
				return;
			}
			abortHandler = khli.shl7(graph);
			// The improvement passes and the tester need fewer than 300 from vAmy(): 299
			// qualifies, 300 does not. Without a tester, pAvI.a receives null.
			bool small = graph.vAmy() < 300;
			IA6J planarityTester = small && !klQi.XlQN(graph) ? new IA6J(graph, null) : null;
			IDataProvider originalData = graph.ijb7(LlQv.QlQB);
			if (originalData != null)
			{
				// While the layout runs, the QlmB data returns the key itself wherever the
				// original data has no value; the original provider is put back after the Qlmf
				// stage.
				graph.ujeh(LlQv.QlQB, new FallbackProvider(originalData));
			}
			// Marks every edge present before any change. The cleanup near the end removes each
			// edge without this mark, so all helper edges added later disappear.
			XqXT originalEdges = uhOT.ahOd();
			fqJR edgeCursor = graph.Cjbp();
			while (edgeCursor.vj5N())
			{
				originalEdges.SetBool(edgeCursor.SjnK, true);
				edgeCursor.fj57();
			}
			ISet<object> hiddenNodeEdges = new oqwb();
			// The edges of hidden nodes are collected here so that the router at the end still
			// handles them.
			chOO nodeHider = HideSpecialNodes(graph, hiddenNodeEdges);
			Phhn reversedEdges = new Phhn();
			XqXT cycleEdges = uhOT.ahOd();
			Hhhj.DhhY(graph, cycleEdges, null);
			edgeCursor = graph.Cjbp();
			while (edgeCursor.vj5N())
			{
				Edge cycleEdge = edgeCursor.SjnK;
				if (cycleEdges.GetBool(cycleEdge))
				{
					ReverseEdge(cycleEdge, graph);
					reversedEdges.Add(cycleEdge);
				}
				edgeCursor.fj57();
			}
			// Filled only from the reversals just above. Edges that AddChainEdges reverses later
			// are added to reversedEdges but get no mark here.
			XqXT reversedMark = uhOT.ahOd();
			edgeCursor = reversedEdges.thhs();
			while (edgeCursor.vj5N())
			{
				reversedMark.SetBool(edgeCursor.SjnK, true);
				edgeCursor.fj57();
			}
			IDataProvider labelData = graph.ijb7(DlAc.flAd);
			NAB6 labelStage = new ReversingLabelStage();
			if (labelData != null && !reversedEdges.kqOp())
			{
				// The label stage is entered only when reversed edges exist, and it is left in the
				// restore block after Yji9.
				labelStage.djM5(graph);
				CAMh reversedLabels = uhOT.ehOg();
				edgeCursor = reversedEdges.thhs();
				while (edgeCursor.vj5N())
				{
					Edge reversedEdge = edgeCursor.SjnK;
					YlAN[] labels = ReverseLabels((YlAN[])labelData.Get(reversedEdge));
					reversedLabels.Set(reversedEdge, labels);
					edgeCursor.fj57();
				}
				graph.ujeh(DlAc.flAd, new ReversedLabelProvider(reversedMark, reversedLabels, labelData));
			}
			Cqsf sources = new Cqsf();
			Phhn connectingEdges = new Phhn();
			gqJh nodeCursor = graph.Vjbm();
			while (nodeCursor.vj5N())
			{
				rAp6 node = nodeCursor.qjnJ;
				// For a node whose YAp5() is 0, it tries adding an edge from each node reached
				// through LApb then cAp2. It keeps the first edge for which ihRE.UhR2 fails and
				// removes the rest. Nodes that keep no such edge become sources.
				if (node.YAp5() == 0)
				{
					bool connected = false;
					gqJh neighborCursor = node.LApb();
					while (neighborCursor.vj5N() && !connected)
					{
						gqJh secondNeighborCursor = neighborCursor.qjnJ.cAp2();
						while (secondNeighborCursor.vj5N() && !connected)
						{
							rAp6 other = secondNeighborCursor.qjnJ;
							if (other != node)
							{
								Edge connectingEdge = graph.fjbV(other, node);
								if (!ihRE.UhR2(graph))
								{
									connectingEdges.Add(connectingEdge);
									connected = true;
								}
								else
								{
									graph.kjbl(connectingEdge);
								}
							}
							secondNeighborCursor.fj57();
						}
						neighborCursor.fj57();
					}
					if (!connected)
					{
						sources.Add(node);
					}
				}
				nodeCursor.fj57();
			}
			// With two or more sources, a new node is linked to each of them and serves as root;
			// it is removed again at the end.
			rAp6 root = sources.Count > 1 ? graph.tjbA() : sources.CqsZ();
			if (sources.Count > 1)
			{
				gqJh sourceCursor = sources.iqsw();
				while (sourceCursor.vj5N())
				{
					graph.fjbV(root, sourceCursor.qjnJ);
					sourceCursor.fj57();
				}
			}
			// keptEdges starts from these edges, one per node.
			Phhn treeEdges = SelectCheapestInEdges(graph, Jh3E.oh3x((object)1));
			chOO edgeHider = new chOO(graph);
			ISet<object> treeEdgeSet = new oqwb((ICollection<object>)treeEdges);
			edgeCursor = graph.Cjbp();
			while (edgeCursor.vj5N())
			{
				Edge edge = edgeCursor.SjnK;
				if (!treeEdgeSet.Contains(edge))
				{
					edgeHider.xjbP(edge);
				}
				edgeCursor.fj57();
			}
			// Candidates are computed while only the selected edges are visible, and edgeHider is
			// cleared right after.
			Cqsf candidates = ahuU.xhu2(graph, true);
			edgeHider.xY6i();
			ISet<object> keptEdges = new oqwb((ICollection<object>)treeEdges);
			rAp6 hub = FindHub(candidates);
			rAp6 extraRoot = hub == null ? graph.tjbA() : null;
			// Candidates are linked to the hub, or to a new extra root when no hub qualifies. Only
			// the newly created edges are returned for the redirection loop below.
			Phhn rootEdges = ConnectToRoot(hub ?? extraRoot, candidates, graph, keptEdges);
			// With a hub, a small graph also gets an extra root. Each created hub edge is then
			// tried as an edge from its source to the extra root and kept if pAvI.a still passes.
			if (extraRoot == null && small && !abortHandler.nYq9())
			{
				extraRoot = graph.tjbA();
				Edge hubEdge = graph.fjbV(hub, extraRoot);
				keptEdges.Add(hubEdge);
				HideEdgesExcept(graph, edgeHider, keptEdges);
				bool changed = true;
				while (changed && !abortHandler.nYq9())
				{
					changed = false;
					fqJR rootEdgeCursor = rootEdges.thhs();
					while (rootEdgeCursor.vj5N())
					{
						Edge rootEdge = rootEdgeCursor.SjnK;
						edgeHider.xjbP(rootEdge);
						Edge redirected = graph.fjbV(rootEdge.Source, extraRoot);
						bool planar = IsPlanar(graph, planarityTester);
						edgeHider.kY6d(rootEdge);
						if (!planar)
						{
							graph.kjbl(redirected);
						}
						else
						{
							graph.kjbl(rootEdge);
							rootEdges.GqON(rootEdgeCursor);
							keptEdges.Add(redirected);
							changed = true;
						}
						rootEdgeCursor.fj57();
					}
					edgeHider.xY6i();
				}
			}
			IList<object> chains = FindChains(graph, treeEdgeSet);
			AddChainEdges(graph, reversedEdges, keptEdges, chains);
			// The three passes run in a fixed order, each on the keptEdges left by the one before.
			if (small && !abortHandler.nYq9())
			{
				ReplaceArtificialOutEdges(graph, candidates, keptEdges, (IDataProvider)originalEdges, planarityTester);
				RedirectConnectingEdges(graph, connectingEdges, root, keptEdges, planarityTester);
				AddPlanarEdges(graph, keptEdges, (IDataProvider)originalEdges, planarityTester);
			}
			// Yji9 sees only kept edges.
			HideEdgesExcept(graph, edgeHider, keptEdges);
			IDataProvider sourceData = graph.ijb7(Ulh1.Wlhm);
			IDataProvider targetData = graph.ijb7(Ulh1.Rlhp);
			// For edges in reversedMark the source key returns the target data and the target key
			// the source data. For an unmarked edge both keys return their own data.
			if ((sourceData != null || targetData != null) && !reversedEdges.kqOp())
			{
				graph.ujeh(Ulh1.Wlhm, CreateSwappingProvider((IDataProvider)reversedMark, sourceData, targetData));
				graph.ujeh(Ulh1.Rlhp, CreateSwappingProvider((IDataProvider)reversedMark, targetData, sourceData));
			}
			IDataProvider sourcePortData = graph.ijb7(Ulh1.ylh9);
			IDataProvider targetPortData = graph.ijb7(Ulh1.qlhU);
			if ((sourcePortData != null || targetPortData != null) && !reversedEdges.kqOp())
			{
				graph.ujeh(Ulh1.ylh9, CreateSwappingProvider((IDataProvider)reversedMark, sourcePortData, targetPortData));
				graph.ujeh(Ulh1.qlhU, CreateSwappingProvider((IDataProvider)reversedMark, targetPortData, sourcePortData));
			}
			Yji9(graph);
			edgeHider.xY6i();
			// Providers that did not exist before are removed, and existing ones are put back.
			// This happens only when reversals took place, since only then were they replaced.
			if (!reversedEdges.kqOp())
			{
				if (sourceData == null)
				{
					graph.Ijbk(Ulh1.Wlhm);
				}
				else
				{
					graph.ujeh(Ulh1.Wlhm, sourceData);
				}
				if (targetData == null)
				{
					graph.Ijbk(Ulh1.Rlhp);
				}
				else
				{
					graph.ujeh(Ulh1.Rlhp, targetData);
				}
				if (sourcePortData == null)
				{
					graph.Ijbk(Ulh1.ylh9);
				}
				else
				{
					graph.ujeh(Ulh1.ylh9, sourcePortData);
				}
				if (targetPortData == null)
				{
					graph.Ijbk(Ulh1.qlhU);
				}
				else
				{
					graph.ujeh(Ulh1.qlhU, targetPortData);
				}
				if (labelData != null)
				{
					graph.ujeh(DlAc.flAd, labelData);
					labelStage.tjMo(graph);
				}
			}
			UnhideAll(nodeHider);
			a(graph);
			if (originalData != null)
			{
				graph.ujeh(LlQv.QlQB, originalData);
			}
			// Reversing every listed edge again restores the original directions. An edge listed
			// twice is reversed four times in total and ends unchanged.
			ReverseEdges(graph, reversedEdges);
			edgeCursor = graph.Cjbp();
			while (edgeCursor.vj5N())
			{
				// Removes the connecting, root, hub and redirected edges, which all lack the
				// original mark.
				if (!originalEdges.GetBool(edgeCursor.SjnK))
				{
					graph.kjbl(edgeCursor.SjnK);
				}
				edgeCursor.fj57();
			}
			if (sources.Count > 1)
			{
				graph.ejbq(root);
			}
			if (extraRoot != null)
			{
				graph.ejbq(extraRoot);
			}
			// The router handles edges outside keptEdges plus every edge of a hidden node, even if
			// that edge was kept.
			IDataProvider routedEdges = new RouteEdgeFilter(keptEdges, hiddenNodeEdges);
			a(graph, routedEdges);
			routingContext.a(routedEdges);
			if (planarityTester != null)
			{
				planarityTester.f();
			}
		}

		/// <summary>
		/// Returns a new array of reversed labels in the same order; the input array is not
		/// changed.
		/// </summary>
		private static YlAN[] ReverseLabels(YlAN[] labels)
		{
			YlAN[] result = new YlAN[labels.Length];
			for (int i = 0; i < labels.Length; i++)
			{
				result[i] = ReverseLabel(labels[i]);
			}
			return result;
		}

		/// <summary>
		/// Copies the descriptor and swaps its source and target placement and its left and right
		/// side. When LjfJ holds it adds π to hjay, so 0.5 becomes about 3.64.
		/// </summary>
		private static YlAN ReverseLabel(YlAN label)
		{
			YlRY descriptor = label.mj2H;
			YlRY reversed = new YlRY(descriptor);
			if (descriptor.Sjfb())
			{
				reversed.pjfl(DqQL.AtSource);
			}
			else if (descriptor.KjfB())
			{
				reversed.pjfl(DqQL.AtTarget);
			}
			if (descriptor.Jjf8())
			{
				if (descriptor.Ujfc())
				{
					reversed.qjfG(DqQL.RightOfEdge);
				}
				else if (descriptor.Gjf5())
				{
					reversed.qjfG(DqQL.LeftOfEdge);
				}
			}
			if (descriptor.LjfJ())
			{
				reversed.hjay = descriptor.hjay + Math.PI;
			}
			return new YlAN(label.zj8T, reversed);
		}

		/// <summary>
		/// The argument order matters: reversed edges read swappedData, and all other edges read
		/// normalData.
		/// </summary>
		private static IDataProvider CreateSwappingProvider(IDataProvider reversedEdges, IDataProvider normalData, IDataProvider swappedData)
		{
			return new SwappingProvider(reversedEdges, swappedData, normalData);
		}

		/// <summary>
		/// Scores each candidate by how many of its cAp2 neighbours are candidates. Ties go to the
		/// larger YAp5() minus XApW().
		/// </summary>
		private rAp6 FindHub(Cqsf candidates)
		{
			oqwb candidateSet = new oqwb((ICollection<object>)candidates);
			rAp6 best = null;
			int bestCount = 0;
			gqJh candidateCursor = candidates.iqsw();
			while (candidateCursor.vj5N())
			{
				rAp6 node = candidateCursor.qjnJ;
				int count = 0;
				gqJh neighborCursor = node.cAp2();
				while (neighborCursor.vj5N())
				{
					if (candidateSet.Contains(neighborCursor.qjnJ))
					{
						count++;
					}
					neighborCursor.fj57();
				}
				if (best == null || count > bestCount || (count == bestCount && node.YAp5() - node.XApW() > best.YAp5() - best.XApW()))
				{
					best = node;
					bestCount = count;
				}
				candidateCursor.fj57();
			}
			// The best score must reach half of the other candidates: with 5 candidates it needs
			// at least 2. An empty set gives 0 ≥ -0.5 but still returns null, since best stays
			// null.
			if (bestCount >= (candidates.Count - 1) * 0.5)
			{
				return best;
			}
			return null;
		}

		/// <summary>
		/// Every candidate except root ends up with a kept edge to root. An existing edge found by
		/// aApi is reused, and only new edges are returned.
		/// </summary>
		private Phhn ConnectToRoot(rAp6 root, Cqsf candidates, LqyC graph, ISet<object> keptEdges)
		{
			Phhn createdEdges = new Phhn();
			gqJh candidateCursor = candidates.iqsw();
			while (candidateCursor.vj5N())
			{
				rAp6 node = candidateCursor.qjnJ;
				if (!node.Equals(root))
				{
					Edge edge = node.aApi(root);
					if (edge == null)
					{
						edge = graph.fjbV(node, root);
						createdEdges.Add(edge);
					}
					keptEdges.Add(edge);
				}
				candidateCursor.fj57();
			}
			return createdEdges;
		}

		/// <summary>
		/// Splits the tree edges into chains of nodes with fewer than two tree in-edges and fewer
		/// than two tree out-edges. Example: for a→b→c, starting at a, the forward walk adds b and
		/// then c, giving [a, b, c].
		/// </summary>
		private IList<object> FindChains(LqyC graph, ISet<object> treeEdges)
		{
			IList<object> chains = new Lqf3();
			oqwb visited = new oqwb();
			gqJh nodeCursor = graph.Vjbm();
			while (nodeCursor.vj5N())
			{
				rAp6 node = nodeCursor.qjnJ;
				if (visited.Add(node) && IsChainNode(node, treeEdges))
				{
					Chain chain = new Chain(node);
					if (CountInEdges(node, treeEdges) > 0)
					{
						rAp6 predecessor = FindInEdge(node, treeEdges).Source;
						while (CountInEdges(predecessor, treeEdges) > 0 && IsChainNode(predecessor, treeEdges))
						{
							visited.Add(predecessor);
							chain.AddFirst(predecessor);
							predecessor = FindInEdge(predecessor, treeEdges).Source;
						}
						// The node that stops the walk is added even if it branches. It is marked
						// visited only when it has no tree in-edge, so a branching end can still
						// start or join another chain.
						chain.AddFirst(predecessor);
						if (CountInEdges(predecessor, treeEdges) == 0)
						{
							visited.Add(predecessor);
						}
					}
					if (CountOutEdges(node, treeEdges) > 0)
					{
						rAp6 successor = FindOutEdge(node, treeEdges).Target;
						while (CountOutEdges(successor, treeEdges) > 0 && IsChainNode(successor, treeEdges))
						{
							visited.Add(successor);
							chain.AddLast(successor);
							successor = FindOutEdge(successor, treeEdges).Target;
						}
						chain.AddLast(successor);
						if (CountOutEdges(successor, treeEdges) == 0)
						{
							visited.Add(successor);
						}
					}
					Cqsf chainNodes = chain.Nodes;
					oqwb chainNodeSet = new oqwb((ICollection<object>)chainNodes);
					gqJh chainCursor = chainNodes.iqsw();
					while (chainCursor.vj5N())
					{
						rAp6 chainNode = chainCursor.qjnJ;
						fqJR edgeCursor = chainNode.QApv();
						while (edgeCursor.vj5N())
						{
							Edge edge = edgeCursor.SjnK;
							// A non-tree edge between two chain nodes is met from both of its
							// ends, so AddEdge receives it twice.
							if (!treeEdges.Contains(edge) && chainNodeSet.Contains(edge.jAye(chainNode)))
							{
								chain.AddEdge(edge);
							}
							edgeCursor.fj57();
						}
						chainCursor.fj57();
					}
					chains.Add(chain);
				}
				nodeCursor.fj57();
			}
			return chains;
		}

		private static bool IsChainNode(rAp6 node, ISet<object> edges)
		{
			return CountInEdges(node, edges) < 2 && CountOutEdges(node, edges) < 2;
		}

		private static int CountInEdges(rAp6 node, ISet<object> edges)
		{
			int count = 0;
			fqJR edgeCursor = node.mApB(null);
			while (edgeCursor.vj5N())
			{
				if (edges.Contains(edgeCursor.SjnK))
				{
					count++;
				}
				edgeCursor.fj57();
			}
			return count;
		}

		private static int CountOutEdges(rAp6 node, ISet<object> edges)
		{
			int count = 0;
			fqJR edgeCursor = node.BApE(null);
			while (edgeCursor.vj5N())
			{
				if (edges.Contains(edgeCursor.SjnK))
				{
					count++;
				}
				edgeCursor.fj57();
			}
			return count;
		}

		private static Edge FindInEdge(rAp6 node, ISet<object> edges)
		{
			fqJR edgeCursor = node.mApB(null);
			while (edgeCursor.vj5N())
			{
				Edge edge = edgeCursor.SjnK;
				if (edges.Contains(edge))
				{
					return edge;
				}
				edgeCursor.fj57();
			}
			return null;
		}

		private static Edge FindOutEdge(rAp6 node, ISet<object> edges)
		{
			fqJR edgeCursor = node.BApE(null);
			while (edgeCursor.vj5N())
			{
				Edge edge = edgeCursor.SjnK;
				if (edges.Contains(edge))
				{
					return edge;
				}
				edgeCursor.fj57();
			}
			return null;
		}

		/// <summary>
		/// For each chain it builds a conflict graph with one node per chain edge and keeps the
		/// edges of the nodes that jhG7.ehGc returns. An edge pointing backwards in the chain is
		/// reversed first, so every edge runs from a lower to a higher index.
		/// </summary>
		private void AddChainEdges(LqyC graph, Phhn reversedEdges, ISet<object> keptEdges, IList<object> chains)
		{
			IIterator chainCursor = mqf8.c<object>(chains);
			while (chainCursor.HasNext())
			{
				Chain chain = (Chain)chainCursor.Next();
				Graph conflictGraph = new Graph();
				Phhn[] edgesAtPosition = new Phhn[chain.Nodes.Count];
				IDictionary<object, object> nodeToEdge = new Bqwq();
				IDictionary<object, object> edgeToNode = new Bqwq();
				fqJR edgeCursor = chain.Edges.thhs();
				while (edgeCursor.vj5N())
				{
					Edge edge = edgeCursor.SjnK;
					rAp6 conflictNode = conflictGraph.tjbA();
					nodeToEdge[conflictNode] = edge;
					edgeToNode[edge] = conflictNode;
					int first = chain.IndexOf(edge.Source);
					int last = chain.IndexOf(edge.Target);
					if (first > last)
					{
						ReverseEdge(edge, graph);
						reversedEdges.Add(edge);
						int swap = first;
						first = last;
						last = swap;
					}
					oqwb checkedEdges = new oqwb();
					for (int position = first; position <= last; position++)
					{
						Phhn positionEdges = edgesAtPosition[position];
						if (positionEdges != null)
						{
							fqJR positionCursor = positionEdges.thhs();
							while (positionCursor.vj5N())
							{
								Edge other = positionCursor.SjnK;
								// Example: in chain [a, b, c, d], a→c covers 0..2 and b→d covers
								// 1..3. Since a is not at 1 and c is not at 3, they conflict. a→c
								// and a→d share source index 0, so they do not conflict.
								if (checkedEdges.Add(other) && chain.IndexOf(other.Source) != first && chain.IndexOf(other.Target) != last)
								{
									conflictGraph.fjbV(conflictNode, (rAp6)edgeToNode[other]);
								}
								positionCursor.fj57();
							}
						}
						if (positionEdges == null)
						{
							positionEdges = new Phhn();
							edgesAtPosition[position] = positionEdges;
						}
						positionEdges.Add(edge);
					}
					edgeCursor.fj57();
				}
				gqJh selectedCursor = jhG7.ehGc(conflictGraph).iqsw();
				while (selectedCursor.vj5N())
				{
					rAp6 selected = selectedCursor.qjnJ;
					Edge selectedEdge = (Edge)nodeToEdge[selected];
					keptEdges.Add(selectedEdge);
					selectedCursor.fj57();
				}
			}
		}

		private static void ReverseEdges(LqyC graph, Phhn edges)
		{
			if (edges != null && !edges.kqOp())
			{
				fqJR edgeCursor = edges.thhs();
				while (edgeCursor.vj5N())
				{
					ReverseEdge(edgeCursor.SjnK, graph);
					edgeCursor.fj57();
				}
			}
		}

		private static void ReverseEdge(Edge edge, LqyC graph)
		{
			// VlAI.klAQ is applied to the edge's Pj2h data before the direction changes.
			VlAI.klAQ(graph.Pj2h(edge));
			graph.ReverseEdge(edge);
		}

		/// <summary>
		/// Returns null when klQi.XlQN holds, and UnhideAll accepts that null. Otherwise it hides
		/// the nodes that checker.gYU8 accepts, recording all their edges first.
		/// </summary>
		private static chOO HideSpecialNodes(LqyC graph, ISet<object> hiddenEdges)
		{
			if (klQi.XlQN(graph))
			{
				return null;
			}
			chOO nodeHider = new chOO(graph);
			klQi checker = new klQi(graph);
			gqJh nodeCursor = graph.Vjbm();
			while (nodeCursor.vj5N())
			{
				rAp6 node = nodeCursor.qjnJ;
				if (checker.gYU8(node))
				{
					fqJR edgeCursor = node.QApv();
					while (edgeCursor.vj5N())
					{
						hiddenEdges.Add(edgeCursor.SjnK);
						edgeCursor.fj57();
					}
					nodeHider.xjbP(node);
				}
				nodeCursor.fj57();
			}
			checker.TjeK();
			return nodeHider;
		}

		private static void UnhideAll(chOO hider)
		{
			if (hider != null)
			{
				hider.xY6i();
			}
		}

		/// <summary>
		/// Runs a Qlmf layout with GraphBoundsProvider on the whole graph after the hidden nodes
		/// are visible again.
		/// </summary>
		protected virtual void a(LqyC A_0)
		{
			Qlmf qlmf = new Qlmf(Qlmf.WlpH);
			qlmf.ej4S(false);
			qlmf.IjQH = new GraphBoundsProvider();
			qlmf.ApplyLayout(A_0);
		}

		/// <summary>
		/// A provider already stored under the key is put back after routing; one that was not
		/// there is removed.
		/// </summary>
		protected virtual void a(LqyC A_0, IDataProvider A_1)
		{
			IDataProvider previous = null;
			if (affectedEdgesKey != null)
			{
				previous = A_0.ijb7(affectedEdgesKey);
				A_0.ujeh(affectedEdgesKey, A_1);
			}
			bALm router = edgeRouter as bALm;
			if (router != null)
			{
				router.Qjkg = Scope.RouteAffectedEdges;
				router.PjkK = affectedEdgesKey;
			}
			edgeRouter.ApplyLayout(A_0);
			A_0.Ijbk(affectedEdgesKey);
			if (previous != null)
			{
				A_0.ujeh(affectedEdgesKey, previous);
			}
		}

		internal virtual GABk a()
		{
			return routingContext;
		}

		internal virtual void a(GABk A_0)
		{
			routingContext = A_0;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual jAYF b()
		{
			return edgeRouter;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(jAYF A_0)
		{
			edgeRouter = A_0;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual object c()
		{
			return affectedEdgesKey;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(object A_0)
		{
			affectedEdgesKey = A_0;
		}

		/// <summary>
		/// Returns the inner value, or the key itself when that value is null.
		/// </summary>
		private sealed class FallbackProvider : DataProviderBase
		{
			private readonly IDataProvider inner;

			public FallbackProvider(IDataProvider inner)
			{
				this.inner = inner;
			}

			public override object Get(object key)
			{
				object value = inner.Get(key);
				if (value != null)
				{
					return value;
				}
				return key;
			}
		}

		private sealed class ReversedLabelProvider : DataProviderBase
		{
			private readonly XqXT reversedEdges;

			private readonly CAMh reversedLabels;

			private readonly IDataProvider originalLabels;

			public ReversedLabelProvider(XqXT reversedEdges, CAMh reversedLabels, IDataProvider originalLabels)
			{
				this.reversedEdges = reversedEdges;
				this.reversedLabels = reversedLabels;
				this.originalLabels = originalLabels;
			}

			/// <summary>
			/// Edges with a reversedMark entry get their precomputed reversed labels; all others
			/// get the original labels.
			/// </summary>
			public override object Get(object key)
			{
				if (reversedEdges.GetBool(key))
				{
					return reversedLabels.Get(key);
				}
				return originalLabels.Get(key);
			}
		}

		private sealed class RouteEdgeFilter : DataProviderBase
		{
			private readonly ISet<object> keptEdges;

			private readonly ISet<object> hiddenNodeEdges;

			public RouteEdgeFilter(ISet<object> keptEdges, ISet<object> hiddenNodeEdges)
			{
				this.keptEdges = keptEdges;
				this.hiddenNodeEdges = hiddenNodeEdges;
			}

			/// <summary>
			/// True means the edge is to be routed. A kept edge of a visible node gives false,
			/// while a kept edge of a hidden node gives true.
			/// </summary>
			public override bool GetBool(object key)
			{
				return !keptEdges.Contains(key) || hiddenNodeEdges.Contains(key);
			}
		}

		private sealed class SwappingProvider : DataProviderBase
		{
			private readonly IDataProvider reversedEdges;

			private readonly IDataProvider reversedData;

			private readonly IDataProvider otherData;

			public SwappingProvider(IDataProvider reversedEdges, IDataProvider reversedData, IDataProvider otherData)
			{
				this.reversedEdges = reversedEdges;
				this.reversedData = reversedData;
				this.otherData = otherData;
			}

			/// <summary>
			/// A missing provider yields null instead of failing.
			/// </summary>
			public override object Get(object key)
			{
				if (reversedEdges.GetBool(key))
				{
					return reversedData == null ? null : reversedData.Get(key);
				}
				return otherData == null ? null : otherData.Get(key);
			}
		}

		private sealed class GraphBoundsProvider : DAvm
		{
			public GraphBoundsProvider() : base(null, null)
			{
			}

			/// <summary>
			/// Uses the bounds of all nodes and edges of the graph and ignores the nodes argument.
			/// </summary>
			public override DqDb mjMG(LqyC graph, rAp6 node, Cqsf nodes)
			{
				DqDb bounds = VlAI.tlVm(graph, graph.Vjbm(), graph.Cjbp(), false, false, true);
				return IA6J.a(graph, node, bounds.X, bounds.Y, bounds.Aj2A, bounds.Vj2V);
			}
		}

		/// <summary>
		/// Keeps the chain's nodes in path order, so IndexOf gives an edge endpoint's position for
		/// AddChainEdges.
		/// </summary>
		private class Chain
		{
			private readonly Cqsf nodes;

			private readonly Phhn edges;

			private readonly ISet<object> edgeSet;

			public Chain(rAp6 node)
			{
				nodes = new Cqsf();
				edges = new Phhn();
				edgeSet = new oqwb();
				nodes.Add(node);
			}

			public virtual void AddFirst(rAp6 node)
			{
				nodes.bqOR(node);
			}

			public virtual void AddLast(rAp6 node)
			{
				nodes.XqOG(node);
			}

			public virtual Cqsf Nodes
			{
				get
				{
					return nodes;
				}
			}

			public virtual Phhn Edges
			{
				get
				{
					return edges;
				}
			}

			public virtual void AddEdge(Edge edge)
			{
				// The edge is appended only when mqf8.a on edgeSet returns true, which guards the
				// double calls from FindChains.
				if (mqf8.a<object>(edgeSet, edge))
				{
					edges.Add(edge);
				}
			}

			public virtual int IndexOf(rAp6 node)
			{
				return nodes.IndexOf(node);
			}
		}

		private class ReversingLabelStage : NAB6
		{
			/// <summary>
			/// After the base mapping, it swaps the source and target placement in the same way
			/// ReverseLabel does.
			/// </summary>
			protected override YlRY RjMg(YlRY descriptor)
			{
				YlRY result = base.RjMg(descriptor);
				if (result.AjfM())
				{
					result.pjfl(DqQL.AtSource);
				}
				else if (result.sjf7())
				{
					result.pjfl(DqQL.AtTarget);
				}
				return result;
			}
		}
	}
}
