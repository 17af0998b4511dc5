/*
 * Splits bundles of layered-graph edges that share a source or target group id by inserting
 * group-node layers and rerouting each grouped edge through those nodes. Later it rebuilds the
 * original edges' paths from the replacements and passes the helper nodes to graph.ejbq.
 * InsertGroupNodes walks each pair of adjacent layers, forming source-side groups from outgoing
 * edges and target-side groups from incoming edges. It creates proxy, connector and link edges
 * through the factory and records replacements, original-edge lists, candidate arrays and optional
 * group-node positions. An edge carrying both ids stays pending on its source group until the
 * target pass links it. RestoreOriginalEdges must run after InsertGroupNodes on the same instance,
 * because it follows the recorded groups and replacement maps, while OrthogonalizeGroupedEdges
 * reshapes grouped edges' bends on its own.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
	internal class EdgeGroupRouter
	{
		/// <summary>
		/// Turns an edge thickness into a corner offset: thickness 10 gives 10/√2 ≈ 7.07 before
		/// grid.a adjusts it.
		/// </summary>
		private static readonly double Sqrt2 = Math.Sqrt(2d);

		/// <summary>
		/// Every source-side group created by InsertGroupNodes, in creation order;
		/// RestoreOriginalEdges walks it to rebuild paths and to discard group nodes.
		/// </summary>
		private qqOh sourceGroups;
		/// <summary>
		/// Every target-side group, in creation order, used the same way as sourceGroups.
		/// </summary>
		private qqOh targetGroups;
		/// <summary>
		/// Maps a source group node to its EdgeGroup; GetNextSourceSideEdge uses it to continue a
		/// walk, and GetPreviousTargetSideEdge uses it to tell where the source side begins.
		/// </summary>
		private Vqa3 sourceGroupsByNode;
		/// <summary>
		/// Maps a target group node to its EdgeGroup for the backward walk in
		/// GetPreviousTargetSideEdge.
		/// </summary>
		private Vqa3 targetGroupsByNode;
		/// <summary>
		/// Maps an averaged position value to the NlyK a group node is aligned to; alignment is
		/// skipped while it is null.
		/// </summary>
		private MqEo positionLookup;
		/// <summary>
		/// Maps each inserted edge to the list of originals merged into it; it is filled by
		/// InheritFromOriginal and is null before InsertGroupNodes or after Reset.
		/// </summary>
		private XqXT originalEdges;

		internal EdgeGroupRouter()
		{
		}

		/// <summary>
		/// Must be set before InsertGroupNodes for group-node alignment to happen.
		/// </summary>
		internal virtual void SetPositionLookup(MqEo lookup)
		{
			this.positionLookup = lookup;
		}

		/// <summary>
		/// Returns true only if every edge in the group has a mark whose a() is cqP1.Marked; a null
		/// mark map or any unmarked edge gives false. The result decides whether the group's new
		/// edges get mark SlIN.
		/// </summary>
		private static bool AllEdgesMarked(EdgeGroup group, Rl8D.YlIy marks)
		{
			if (marks == null)
			{
				return false;
			}
			for (WVYw cursor = group.Edges.Cursor(); cursor.vj5N(); cursor.fj57())
			{
				Rl8D.hlI2 mark = (Rl8D.hlI2)marks.Get(cursor.sj55);
				if (mark == null || mark.a() != cqP1.Marked)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Appends original to the list stored for replacement, creating the list on first use;
		/// there is no duplicate check.
		/// </summary>
		private void AddOriginalEdge(zaldaNia.Algorithms.Edge replacement, zaldaNia.Algorithms.Edge original)
		{
			Phhn originals = (Phhn)this.originalEdges.Get(replacement);
			if (originals == null)
			{
				originals = new Phhn();
				this.originalEdges.Set(replacement, originals);
			}
			originals.Add(original);
		}

		/// <summary>
		/// Returns null before InsertGroupNodes, after Reset, or when the edge is not an inserted
		/// one.
		/// </summary>
		internal virtual Phhn GetOriginalEdges(zaldaNia.Algorithms.Edge edge)
		{
			if (this.originalEdges != null)
			{
				return (Phhn)this.originalEdges.Get(edge);
			}
			return null;
		}

		/// <summary>
		/// For each pair of adjacent layers, inserts at most one source-group layer and one
		/// target-group layer between them and reroutes grouped edges through new group nodes.
		/// Replaced originals go to graph.xjbP only at the end, so they stay available while the
		/// replacements are built. edgeMarks may be null.
		/// </summary>
		public virtual void InsertGroupNodes(LqyC graph, TVhJ layers, pVhg layoutData, Iqqv factory, XqXT candidateMap, gqDh candidateProvider, Rl8D.YlIy edgeMarks, xqHP constraints)
		{
			IDataProvider provider = graph.ijb7(Rl8D.IlIj);
			wqYi settings = provider != null ? (wqYi)provider.Get(graph) : null;
			// Alignment needs both the settings flag and a position lookup, since AlignGroupNode
			// uses positionLookup without a check.
			bool alignGroupNodes = settings != null && settings.b() && this.positionLookup != null;
			lqT7 filter = lqT7.a(graph);
			bool useFilter = filter != null && filter.a();

			// Per-run state is kept in fields so that RestoreOriginalEdges and GetOriginalEdges
			// can use it later.
			this.sourceGroupsByNode = new Vqa3();
			this.targetGroupsByNode = new Vqa3();
			this.originalEdges = uhOT.ahOd();
			// replacedEdges keeps the order of first replacement, and replacedSet stops an edge
			// that is in both a source and a target group from being listed twice.
			Lqf3 replacedEdges = new Lqf3(255);
			Iqap replacedSet = new Iqap();
			this.sourceGroups = new qqOh();
			this.targetGroups = new qqOh();
			// openSourceGroups maps a source group id to its latest group that still has pending
			// edges; lastTargetGroups maps a target group id to its most recent target group,
			// forming the predecessor chain.
			IDictionary<object, object> openSourceGroups = new Bqwq();
			IDictionary<object, object> lastTargetGroups = new Bqwq();
			// groupsById and layerGroups are rebuilt for each side of each layer pair.
			IDictionary<object, object> groupsById = new Bqwq();
			IList<object> layerGroups = new Lqf3(255);
			IList<object> firstCandidates = new Lqf3();
			IList<object> secondCandidates = new Lqf3();
			IList<object> otherCandidates = new Lqf3();

			// The bound is re-read on each pass because layers are inserted inside the loop.
			// Example with layers A,B,C: at index 0, source layer S goes to 1 and target layer T
			// to 2, giving A,S,T,B,C. The two inner increments plus the loop step bring index to
			// 3, so B pairs with C next and inserted layers are never visited as layer.
			for (int index = 0; index < layers.Size() - 1; index++)
			{
				UVhs layer = layers.Hjgy(index);
				// nextLayer is captured before any insertion, so it stays the original neighbour
				// after the indices shift.
				UVhs nextLayer = layers.Hjgy(index + 1);

				groupsById.Clear();
				layerGroups.Clear();
				// Edges are gathered node by node, so all edges leaving one node are adjacent in a
				// group's Edges list; the proxy reuse below relies on that.
				for (HhGx cell = layer.fj5h.kqOD; cell != null; cell = cell.ShGg())
				{
					for (zaldaNia.Algorithms.Edge edge = ((rAp6)cell.AhGX).GApt; edge != null; edge = edge.gAyd)
					{
						// Keeps only edges whose target's JjgX exceeds this layer's jjg4 and which
						// the filter does not reject.
						if (layoutData.rjgw(edge.Target).JjgX() <= layer.jjg4() || (useFilter && filter.a(edge)))
						{
							continue;
						}
						// The grouping key is the edge's source group id from Gjtb; edges without
						// one are left untouched.
						object groupId = layoutData.Ajgf(edge).Gjtb();
						if (groupId == null)
						{
							continue;
						}
						EdgeGroup group = (EdgeGroup)groupsById[groupId];
						if (group == null)
						{
							group = new EdgeGroup(groupId);
							groupsById[groupId] = group;
							layerGroups.Add(group);
						}
						group.Edges.Add(edge);
					}
				}

				if (groupsById.Count > 0)
				{
					// Inserts the source-group layer directly after layer, while nextLayer keeps
					// its reference.
					index++;
					UVhs sourceLayer = layers.HjgS(olD3.SourceGroupNodes, index);
					sourceLayer.Bj5G = layer.Bj5G;
					// Groups are processed in reverse order of discovery.
					for (int g = layerGroups.Count - 1; g >= 0; g--)
					{
						EdgeGroup group = (EdgeGroup)layerGroups[g];
						bool marked = AllEdgesMarked(group, edgeMarks);
						this.sourceGroups.Add(group);
						rAp6 groupNode = factory.yjrw(sourceLayer, group.Id);
						group.GroupNode = groupNode;
						this.sourceGroupsByNode.a(groupNode, group);

						// A same-id group from an earlier layer that still has pending edges
						// becomes the predecessor. The two group nodes are joined by a connector,
						// and the pending edges move forward to this group.
						EdgeGroup predecessor = (EdgeGroup)openSourceGroups[group.Id];
						if (predecessor != null)
						{
							// The first pending edge, if any, is passed as the template to jjtR.
							zaldaNia.Algorithms.Edge template = mqf8.b<object>(predecessor.PendingEdges) ? null : (zaldaNia.Algorithms.Edge)mqf8.c<object>(predecessor.PendingEdges).Next();
							zaldaNia.Algorithms.Edge connector = factory.jjtR(predecessor.GroupNode, groupNode, template);
							// Folds the attributes of every edge the mApB(null) cursor yields at
							// the predecessor node into the connector and records those edges as
							// its originals.
							for (fqJR cursor = predecessor.GroupNode.mApB(null); cursor.vj5N(); cursor.fj57())
							{
								this.InheritFromOriginal(connector, cursor.SjnK, layoutData, factory);
							}
							if (marked)
							{
								edgeMarks.a(connector, Rl8D.hlI2.SlIN);
							}
							group.EdgeFromPredecessor = connector;
							predecessor.EdgeToSuccessor = connector;
							group.Predecessor = predecessor;
							predecessor.Successor = group;
							// Transfers the pending edges in order, skipping any already present.
							for (IIterator pending = mqf8.c<object>(predecessor.PendingEdges); pending.HasNext(); )
							{
								zaldaNia.Algorithms.Edge pendingEdge = (zaldaNia.Algorithms.Edge)pending.Next();
								if (!group.PendingSet.c(pendingEdge))
								{
									group.PendingSet.b(pendingEdge);
									group.PendingEdges.Add(pendingEdge);
								}
							}
							// The predecessor's pending collections become null, so it can no
							// longer act as open. openSourceGroups is overwritten below, because
							// this group now holds those edges.
							predecessor.PendingEdges.Clear();
							predecessor.PendingEdges = null;
							predecessor.PendingSet.b();
							predecessor.PendingSet = null;
						}

						NlyK sourceLowest = null;
						NlyK sourceHighest = null;
						NlyK targetLowest = null;
						NlyK targetHighest = null;
						zaldaNia.Algorithms.Edge proxy = null;
						firstCandidates.Clear();
						for (HhGx cell = group.Edges.kqOD; cell != null; cell = cell.ShGg())
						{
							zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)cell.AhGX;
							otherCandidates.Clear();
							rAp6 source = edge.Source;
							// Consecutive edges from the same source share one proxy edge into the
							// group node; since edges of one source are adjacent, comparing with
							// the last proxy is enough. The shared proxy takes the largest
							// thickness, length and priority among its edges.
							if (proxy != null && source == proxy.Source)
							{
								this.InheritFromOriginal(proxy, edge, layoutData, factory);
							}
							else
							{
								// Before switching to a new proxy, the candidates gathered for the
								// previous one are stored under it. firstCandidates is only filled
								// when candidateMap is non-null, so this Set never runs on a null
								// map.
								if (firstCandidates.Count > 0 && proxy != null)
								{
									candidateMap.Set(proxy, mqf8.a<object>(firstCandidates, new YlAN[firstCandidates.Count]));
									firstCandidates.Clear();
								}
								proxy = factory.njtV(source, groupNode, edge, true, false);
								this.InheritFromOriginal(proxy, edge, layoutData, factory);
								if (marked)
								{
									edgeMarks.a(proxy, Rl8D.hlI2.SlIN);
								}
								if (alignGroupNodes)
								{
									ExtendRange(layoutData.rjgw(source), ref sourceLowest, ref sourceHighest);
								}
							}

							// xqHP.a decides whether each candidate is judged at the source end.
							// At the source end, Sjfb or sjf7 sides go with the proxy; otherwise
							// KjfB or AjfM sides do. All other candidates go to the remainder
							// edge.
							if (candidateMap != null)
							{
								YlAN[] candidates = (YlAN[])candidateProvider.Get(edge);
								if (candidates != null)
								{
									for (int c = candidates.Length - 1; c >= 0; c--)
									{
										bool atSource = xqHP.a(layoutData, constraints, edge, candidates[c]);
										YlRY side = candidates[c].mj2H;
										if (atSource ? (side.Sjfb() || side.sjf7()) : (side.KjfB() || side.AjfM()))
										{
											firstCandidates.Add(candidates[c]);
										}
										else
										{
											otherCandidates.Add(candidates[c]);
										}
									}
								}
							}

							// An edge that also has a target group id waits as pending until the
							// target pass links this group to its target group. Otherwise it gets
							// its own remainder edge from the group node to its target, copying
							// the original's mark.
							if (layoutData.Ajgf(edge).Pjti() != null)
							{
								if (!group.PendingSet.c(edge))
								{
									group.PendingSet.b(edge);
									group.PendingEdges.Add(edge);
								}
							}
							else
							{
								zaldaNia.Algorithms.Edge remainder = factory.njtV(groupNode, edge.Target, edge, false, true);
								this.InheritFromOriginal(remainder, edge, layoutData, factory);
								group.ReplacementEdges.a(edge, remainder);
								if (edgeMarks != null)
								{
									edgeMarks.a(remainder, (Rl8D.hlI2)edgeMarks.Get(edge));
								}
								if (otherCandidates.Count > 0)
								{
									candidateMap.Set(remainder, mqf8.a<object>(otherCandidates, new YlAN[otherCandidates.Count]));
								}
							}

							if (alignGroupNodes)
							{
								ExtendRange(layoutData.rjgw(edge.Target), ref targetLowest, ref targetHighest);
							}

							if (!replacedSet.c(edge))
							{
								replacedSet.b(edge);
								replacedEdges.Add(edge);
							}
						}

						if (firstCandidates.Count > 0 && proxy != null)
						{
							candidateMap.Set(proxy, mqf8.a<object>(firstCandidates, new YlAN[firstCandidates.Count]));
							firstCandidates.Clear();
						}
						// Only groups that still hold pending edges stay open for later layers and
						// for the target pass.
						if (!mqf8.b<object>(group.PendingEdges))
						{
							openSourceGroups[group.Id] = group;
						}
						// Places the group node at the midpoint of its targets' positions, clamped
						// into its sources' range.
						if (alignGroupNodes)
						{
							this.AlignGroupNode(groupNode, GetAlignedPosition(targetLowest, targetHighest, sourceLowest, sourceHighest), layoutData);
						}
					}
				}

				// Second half: groups the incoming edges of the original next layer by target
				// group id (Pjti), keeping only edges whose source's JjgX is below nextLayer's
				// jjg4.
				groupsById.Clear();
				layerGroups.Clear();
				for (HhGx cell = nextLayer.fj5h.kqOD; cell != null; cell = cell.ShGg())
				{
					for (zaldaNia.Algorithms.Edge edge = ((rAp6)cell.AhGX).CApn; edge != null; edge = edge.cAyg)
					{
						if (layoutData.rjgw(edge.Source).JjgX() >= nextLayer.jjg4() || (useFilter && filter.a(edge)))
						{
							continue;
						}
						object groupId = layoutData.Ajgf(edge).Pjti();
						if (groupId == null)
						{
							continue;
						}
						EdgeGroup group = (EdgeGroup)groupsById[groupId];
						if (group == null)
						{
							group = new EdgeGroup(groupId);
							groupsById[groupId] = group;
							layerGroups.Add(group);
						}
						group.Edges.Add(edge);
					}
				}

				if (groupsById.Count > 0)
				{
					// Inserts the target-group layer directly before nextLayer, after the
					// source-group layer if one was added; Bj5G is copied from layer, as on the
					// source side.
					index++;
					UVhs targetLayer = layers.HjgS(olD3.TargetGroupNodes, index);
					targetLayer.Bj5G = layer.Bj5G;
					for (int g = layerGroups.Count - 1; g >= 0; g--)
					{
						EdgeGroup group = (EdgeGroup)layerGroups[g];
						bool marked = AllEdgesMarked(group, edgeMarks);
						this.targetGroups.Add(group);
						rAp6 groupNode = factory.yjrw(targetLayer, group.Id);
						group.GroupNode = groupNode;
						this.targetGroupsByNode.a(groupNode, group);

						// Target groups with one id form a chain across layers. Unlike the source
						// side, no connector is made here; it is created lazily below, only when
						// an edge from a source group passes through.
						EdgeGroup previous = (EdgeGroup)lastTargetGroups[group.Id];
						if (previous != null)
						{
							previous.Successor = group;
							group.Predecessor = previous;
						}
						lastTargetGroups[group.Id] = group;

						NlyK sourceLowest = null;
						NlyK sourceHighest = null;
						NlyK targetLowest = null;
						NlyK targetHighest = null;
						zaldaNia.Algorithms.Edge proxy = null;
						secondCandidates.Clear();
						for (HhGx cell = group.Edges.kqOD; cell != null; cell = cell.ShGg())
						{
							otherCandidates.Clear();
							firstCandidates.Clear();
							zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)cell.AhGX;
							rAp6 target = edge.Target;
							// Consecutive edges into the same target share one proxy from the
							// group node.
							if (proxy != null && target == proxy.Target)
							{
								this.InheritFromOriginal(proxy, edge, layoutData, factory);
							}
							else
							{
								if (secondCandidates.Count > 0 && proxy != null)
								{
									candidateMap.Set(proxy, mqf8.a<object>(secondCandidates, new YlAN[secondCandidates.Count]));
									secondCandidates.Clear();
								}
								proxy = factory.njtV(groupNode, target, edge, false, true);
								this.InheritFromOriginal(proxy, edge, layoutData, factory);
								if (marked)
								{
									edgeMarks.a(proxy, Rl8D.hlI2.SlIN);
								}
								if (alignGroupNodes)
								{
									ExtendRange(layoutData.rjgw(target), ref targetLowest, ref targetHighest);
								}
							}

							// Three-way split: secondCandidates go on the proxy to the target.
							// firstCandidates go on the edge entering the group node when the
							// original has no source group. otherCandidates go on that entering
							// edge or on the link from the source group.
							if (candidateMap != null)
							{
								YlAN[] candidates = (YlAN[])candidateProvider.Get(edge);
								if (candidates != null)
								{
									for (int c = candidates.Length - 1; c >= 0; c--)
									{
										bool atSource = xqHP.a(layoutData, constraints, edge, candidates[c]);
										YlRY side = candidates[c].mj2H;
										bool vertical = side.KjfB() || side.AjfM();
										bool horizontal = side.Sjfb() || side.sjf7();
										if (atSource ? vertical : horizontal)
										{
											secondCandidates.Add(candidates[c]);
										}
										else if (atSource ? horizontal : vertical)
										{
											firstCandidates.Add(candidates[c]);
										}
										else
										{
											otherCandidates.Add(candidates[c]);
										}
									}
								}
							}

							object sourceGroupId = layoutData.Ajgf(edge).Gjtb();
							EdgeGroup current = group;
							// An edge without a source group id gets a direct edge from its source
							// into this group node. When both candidate lists are non-empty they
							// are combined by mqf8.b and stored from firstCandidates; otherwise
							// the non-empty list is stored.
							if (sourceGroupId == null)
							{
								zaldaNia.Algorithms.Edge inEdge = factory.njtV(edge.Source, current.GroupNode, edge, true, false);
								this.InheritFromOriginal(inEdge, edge, layoutData, factory);
								if (edgeMarks != null)
								{
									edgeMarks.a(inEdge, (Rl8D.hlI2)edgeMarks.Get(edge));
								}
								current.ReplacementEdges.a(edge, inEdge);
								if (otherCandidates.Count > 0)
								{
									if (firstCandidates.Count > 0)
									{
										mqf8.b<object>(firstCandidates, otherCandidates);
										candidateMap.Set(inEdge, mqf8.a<object>(firstCandidates, new YlAN[firstCandidates.Count]));
									}
									else
									{
										candidateMap.Set(inEdge, mqf8.a<object>(otherCandidates, new YlAN[otherCandidates.Count]));
									}
								}
								else if (firstCandidates.Count > 0)
								{
									candidateMap.Set(inEdge, mqf8.a<object>(firstCandidates, new YlAN[firstCandidates.Count]));
								}
							}
							else
							{
								// Otherwise the edge is pending on the open source group for its
								// id. The target chain is walked back while a predecessor lies
								// after that source group, reusing or creating a connector at each
								// step. Example: target groups on layers 5, 9 and 13 and a source
								// group on 7. From 13, predecessor 9 > 7 gets connector 9→13 and
								// current becomes 9; 5 stops the walk, so the link runs from 7 to
								// 9.
								EdgeGroup sourceGroup = (EdgeGroup)openSourceGroups[sourceGroupId];
								int sourceLayerIndex = layoutData.rjgw(sourceGroup.GroupNode).JjgX();
								while (current.Predecessor != null && layoutData.rjgw(current.Predecessor.GroupNode).JjgX() > sourceLayerIndex)
								{
									if (current.EdgeFromPredecessor != null)
									{
										this.InheritFromOriginal(current.EdgeFromPredecessor, edge, layoutData, factory);
									}
									else
									{
										zaldaNia.Algorithms.Edge connector = factory.jjtR(current.Predecessor.GroupNode, current.GroupNode, edge);
										current.Predecessor.EdgeToSuccessor = connector;
										current.EdgeFromPredecessor = connector;
										this.InheritFromOriginal(connector, edge, layoutData, factory);
										if (marked)
										{
											edgeMarks.a(connector, Rl8D.hlI2.SlIN);
										}
									}
									current = current.Predecessor;
								}

								// aApi finds an edge already joining the source group node to this
								// target group node, so originals sharing both groups share one
								// link, and its stored candidates are merged with the new ones.
								zaldaNia.Algorithms.Edge link = sourceGroup.GroupNode.aApi(current.GroupNode);
								if (link != null)
								{
									this.InheritFromOriginal(link, edge, layoutData, factory);
									if (otherCandidates.Count > 0)
									{
										YlAN[] existing = (YlAN[])candidateMap.Get(link);
										if (existing != null)
										{
											for (int k = existing.Length - 1; k >= 0; k--)
											{
												otherCandidates.Add(existing[k]);
											}
										}
										candidateMap.Set(link, mqf8.a<object>(otherCandidates, new YlAN[otherCandidates.Count]));
									}
								}
								else
								{
									link = factory.jjtR(sourceGroup.GroupNode, current.GroupNode, edge);
									this.InheritFromOriginal(link, edge, layoutData, factory);
									if (marked)
									{
										edgeMarks.a(link, Rl8D.hlI2.SlIN);
									}
									if (otherCandidates.Count > 0)
									{
										candidateMap.Set(link, mqf8.a<object>(otherCandidates, new YlAN[otherCandidates.Count]));
									}
								}

								// Both groups record the link for this original, which the walks
								// in RestoreOriginalEdges follow. Once the source group has no
								// pending edges left, it is no longer open.
								sourceGroup.ReplacementEdges.a(edge, link);
								current.ReplacementEdges.a(edge, link);
								sourceGroup.PendingEdges.Remove(edge);
								sourceGroup.PendingSet.a(edge);
								if (mqf8.b<object>(sourceGroup.PendingEdges))
								{
									openSourceGroups.Remove(sourceGroupId);
								}
							}

							if (alignGroupNodes)
							{
								ExtendRange(layoutData.rjgw(edge.Source), ref sourceLowest, ref sourceHighest);
							}

							if (!replacedSet.c(edge))
							{
								replacedSet.b(edge);
								replacedEdges.Add(edge);
							}
						}

						// Stores the candidates of the last proxy, which the loop above only
						// stores when switching proxies.
						if (secondCandidates.Count > 0 && proxy != null)
						{
							candidateMap.Set(proxy, mqf8.a<object>(secondCandidates, new YlAN[secondCandidates.Count]));
							secondCandidates.Clear();
						}
						// Mirror of the source side: the midpoint of the sources' positions,
						// clamped into the targets' range.
						if (alignGroupNodes)
						{
							this.AlignGroupNode(groupNode, GetAlignedPosition(sourceLowest, sourceHighest, targetLowest, targetHighest), layoutData);
						}
					}
				}
			}

			// Originals go to graph.xjbP only now, after every replacement has read their data and
			// endpoints; RestoreOriginalEdges re-adds any the graph no longer contains.
			for (int index = replacedEdges.Count - 1; index >= 0; index--)
			{
				graph.xjbP((zaldaNia.Algorithms.Edge)replacedEdges[index]);
			}
		}

		/// <summary>
		/// Raises the replacement's thickness, length and priority to at least the original's and
		/// records the original. It is called once per merged original, so a shared edge ends with
		/// the maximum over all of them.
		/// </summary>
		private void InheritFromOriginal(zaldaNia.Algorithms.Edge replacement, zaldaNia.Algorithms.Edge original, pVhg layoutData, Iqqv factory)
		{
			InheritThickness(replacement, original, layoutData, factory);
			InheritLength(replacement, original, layoutData, factory);
			InheritPriority(replacement, original, layoutData, factory);
			this.AddOriginalEdge(replacement, original);
		}

		/// <summary>
		/// Widens [lowest, highest] to include the node's NlyK by its wYUV value; null data or a
		/// null position leaves the range unchanged. Example: with range 4..9, value 2 moves lowest
		/// to that position.
		/// </summary>
		private static void ExtendRange(oVhv data, ref NlyK lowest, ref NlyK highest)
		{
			if (data == null)
			{
				return;
			}
			NlyK position = data.qjgI();
			if (position == null)
			{
				return;
			}
			int value = position.wYUV();
			if (lowest == null || lowest.wYUV() > value)
			{
				lowest = position;
			}
			if (highest == null || highest.wYUV() < value)
			{
				highest = position;
			}
		}

		/// <summary>
		/// Returns the midpoint of the first range clamped into the bound range. With an empty
		/// first range it falls back to boundLowest, or to -1 when both are empty. Example: 4 and
		/// 10 give 7, and bounds 8..12 raise it to 8.
		/// </summary>
		private static int GetAlignedPosition(NlyK lowest, NlyK highest, NlyK boundLowest, NlyK boundHighest)
		{
			if (lowest == null)
			{
				return boundLowest == null ? -1 : boundLowest.wYUV();
			}
			// ExtendRange sets both ends together, so highest is non-null here; integer division
			// truncates, so 4 and 9 give 6.
			int position = (lowest.wYUV() + highest.wYUV()) / 2;
			if (boundLowest != null)
			{
				if (position < boundLowest.wYUV())
				{
					position = boundLowest.wYUV();
				}
				else if (position > boundHighest.wYUV())
				{
					position = boundHighest.wYUV();
				}
			}
			return position;
		}

		/// <summary>
		/// -1 means no position. Otherwise positionLookup.a maps the value to an NlyK, which is
		/// assigned through GjMK; a null lookup leaves the node as it is.
		/// </summary>
		private void AlignGroupNode(rAp6 groupNode, int position, pVhg layoutData)
		{
			if (position <= -1)
			{
				return;
			}
			NlyK reference = this.positionLookup.a(position);
			if (reference != null)
			{
				((xq33)layoutData.rjgw(groupNode)).GjMK(reference);
			}
		}

		/// <summary>
		/// Thickness is only raised: original 3 on replacement 1 sets 3, while original 1 on
		/// replacement 3 changes nothing.
		/// </summary>
		private static void InheritThickness(zaldaNia.Algorithms.Edge replacement, zaldaNia.Algorithms.Edge original, pVhg layoutData, Iqqv factory)
		{
			double thickness = layoutData.Ajgf(original).Thickness;
			if (thickness > layoutData.Ajgf(replacement).Thickness)
			{
				factory.ajtO(replacement, thickness);
			}
		}

		/// <summary>
		/// Same rule as thickness, applied to the bjtB length value.
		/// </summary>
		private static void InheritLength(zaldaNia.Algorithms.Edge replacement, zaldaNia.Algorithms.Edge original, pVhg layoutData, Iqqv factory)
		{
			double length = layoutData.Ajgf(original).bjtB();
			if (length > layoutData.Ajgf(replacement).bjtB())
			{
				factory.qjt1(replacement, length);
			}
		}

		/// <summary>
		/// Same rule, applied to the sjtv priority.
		/// </summary>
		private static void InheritPriority(zaldaNia.Algorithms.Edge replacement, zaldaNia.Algorithms.Edge original, pVhg layoutData, Iqqv factory)
		{
			int priority = layoutData.Ajgf(original).sjtv();
			if (priority > layoutData.Ajgf(replacement).sjtv())
			{
				factory.Xjtm(replacement, priority);
			}
		}

		/// <summary>
		/// True only when the edge has data with a non-null SjtE whose zj7c.XYp2() is 1 or 2; null
		/// layout data or null edge data gives false.
		/// </summary>
		private static bool HasGroupableType(pVhg layoutData, zaldaNia.Algorithms.Edge edge)
		{
			if (layoutData == null || layoutData.Ajgf(edge) == null || layoutData.Ajgf(edge).SjtE() == null)
			{
				return false;
			}
			var kind = layoutData.Ajgf(edge).SjtE().zj7c.XYp2();
			return kind == 1 || kind == 2;
		}

		/// <summary>
		/// Rebuilds each grouped original's path from its replacement edges: first from the source
		/// side for source groups, then backward from the target for target groups. Afterwards it
		/// passes every group node still in the graph to ejbq.
		/// </summary>
		internal virtual void RestoreOriginalEdges(LqyC graph)
		{
			Lqf3 points = new Lqf3(50);
			for (HhGx cell = this.sourceGroups.kqOD; cell != null; cell = cell.ShGg())
			{
				EdgeGroup group = (EdgeGroup)cell.AhGX;
				for (HhGx edgeCell = group.Edges.kqOD; edgeCell != null; edgeCell = edgeCell.ShGg())
				{
					zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)edgeCell.AhGX;
					RAY7 layout;
					// An original still in the graph keeps its layout; one no longer present is
					// re-added with Ajbj, and tjeT is called on its fresh layout.
					if (graph.SjbO(edge))
					{
						layout = graph.Pj2h(edge);
					}
					else
					{
						graph.Ajbj(edge);
						layout = graph.Pj2h(edge);
						layout.tjeT();
					}
					// Starts at the edge EApM finds between the original's source and the group
					// node, then follows GetNextSourceSideEdge until the original target or a
					// non-source-group node is reached.
					zaldaNia.Algorithms.Edge part = group.GroupNode.EApM(edge.Source);
					points.Clear();
					for (; part != null; part = this.GetNextSourceSideEdge(part.Target, edge))
					{
						RAY7 partLayout = graph.Pj2h(part);
						// The first segment supplies the original's source point. Later segments
						// add their start point, their bends and their end point, and the segment
						// reaching the original target supplies its target point.
						if (part.Source == edge.Source)
						{
							layout.SourcePoint = partLayout.SourcePoint;
						}
						else
						{
							points.Add(graph.ajbS(part));
						}
						for (int bend = 0; bend < partLayout.Jjep(); bend++)
						{
							points.Add(partLayout.kje9(bend));
						}
						if (part.Target == edge.Target)
						{
							layout.TargetPoint = partLayout.TargetPoint;
						}
						else
						{
							points.Add(graph.wjaN(part));
						}
					}
					// Points are appended as bends starting from the original's source point, and
					// any point equal to the one before is skipped, so segment joints do not
					// become duplicate bends.
					fhpl previous = graph.ajbS(edge);
					for (int p = 0; p < points.Count; p++)
					{
						fhpl point = (fhpl)points[p];
						if (!previous.Equals(point))
						{
							layout.ojeF(point.rhp3, point.LhpO);
						}
						previous = point;
					}
				}
			}

			for (HhGx cell = this.targetGroups.kqOD; cell != null; cell = cell.ShGg())
			{
				EdgeGroup group = (EdgeGroup)cell.AhGX;
				for (HhGx edgeCell = group.Edges.kqOD; edgeCell != null; edgeCell = edgeCell.ShGg())
				{
					zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)edgeCell.AhGX;
					RAY7 layout;
					if (graph.SjbO(edge))
					{
						layout = graph.Pj2h(edge);
					}
					else
					{
						graph.Ajbj(edge);
						layout = graph.Pj2h(edge);
						layout.tjeT();
					}
					// Mirror walk from the target: points are gathered from the target back toward
					// the source and then appended in reverse.
					zaldaNia.Algorithms.Edge part = group.GroupNode.aApi(edge.Target);
					points.Clear();
					for (; part != null; part = this.GetPreviousTargetSideEdge(part.Source, edge))
					{
						RAY7 partLayout = graph.Pj2h(part);
						if (part.Target == edge.Target)
						{
							layout.TargetPoint = partLayout.TargetPoint;
						}
						else
						{
							points.Add(graph.wjaN(part));
						}
						for (int bend = partLayout.Jjep() - 1; bend >= 0; bend--)
						{
							points.Add(partLayout.kje9(bend));
						}
						if (part.Source == edge.Source)
						{
							layout.SourcePoint = partLayout.SourcePoint;
						}
						else
						{
							points.Add(graph.ajbS(part));
						}
					}
					// Comparison starts at the last bend the source pass added, so an edge in both
					// kinds of group continues where that pass stopped.
					fhpl previous = layout.Jjep() > 0 ? layout.kje9(layout.Jjep() - 1) : graph.ajbS(edge);
					for (int p = points.Count - 1; p >= 0; p--)
					{
						fhpl point = (fhpl)points[p];
						if (!previous.Equals(point))
						{
							layout.ojeF(point.rhp3, point.LhpO);
						}
						previous = point;
					}
				}
			}

			// Group nodes are handled only after every path is rebuilt, because the walks follow
			// edges attached to them.
			for (HhGx cell = this.sourceGroups.kqOD; cell != null; cell = cell.ShGg())
			{
				rAp6 node = ((EdgeGroup)cell.AhGX).GroupNode;
				if (graph.SjbO(node))
				{
					graph.ejbq(node);
				}
			}
			for (HhGx cell = this.targetGroups.kqOD; cell != null; cell = cell.ShGg())
			{
				rAp6 node = ((EdgeGroup)cell.AhGX).GroupNode;
				if (graph.SjbO(node))
				{
					graph.ejbq(node);
				}
			}
		}

		/// <summary>
		/// A vertical step with LhpO decreasing; IsDownward is the same with LhpO increasing.
		/// </summary>
		private static bool IsUpward(fhpl from, fhpl to)
		{
			return IsVertical(from, to) && from.LhpO > to.LhpO;
		}

		private static bool IsDownward(fhpl from, fhpl to)
		{
			return IsVertical(from, to) && from.LhpO < to.LhpO;
		}

		/// <summary>
		/// Vertical means the change in X is under 0.51 and smaller than the change in Y:
		/// (0,0)→(0.3,10) is vertical, while a zero-length step is neither vertical nor horizontal.
		/// </summary>
		private static bool IsVertical(fhpl from, fhpl to)
		{
			double dx = Math.Abs(from.X - to.X);
			double dy = Math.Abs(from.Y - to.Y);
			return dx < dy && dx < 0.51;
		}

		private static bool IsHorizontal(fhpl from, fhpl to)
		{
			double dx = Math.Abs(from.X - to.X);
			double dy = Math.Abs(from.Y - to.Y);
			return dx > dy && dy < 0.51;
		}

		/// <summary>
		/// Only edges that are not gAy7, span different layers, carry a source or target group id
		/// and have a type kind of 1 or 2 are reshaped.
		/// </summary>
		internal virtual void OrthogonalizeGroupedEdges(LqyC graph, pVhg layoutData, Hqjg grid)
		{
			for (fqJR cursor = graph.Cjbp(); cursor.vj5N(); cursor.fj57())
			{
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;
				EqhX data = layoutData.Ajgf(edge);
				if (edge.gAy7() || IsSameLayer(edge, layoutData))
				{
					continue;
				}
				if (data.Gjtb() == null && data.Pjti() == null)
				{
					continue;
				}
				if (HasGroupableType(layoutData, edge))
				{
					OrthogonalizeEdge(edge, graph, layoutData, grid);
				}
			}
		}

		private static bool IsSameLayer(zaldaNia.Algorithms.Edge edge, pVhg layoutData)
		{
			return layoutData.rjgw(edge.Source).JjgX() == layoutData.rjgw(edge.Target).JjgX();
		}

		/// <summary>
		/// Skips a point equal to the path's last point, so repeated corners do not make
		/// zero-length segments.
		/// </summary>
		private static void AddPoint(qqOh path, fhpl point)
		{
			if (path.kqOp() || !path.AqOs.Equals(point))
			{
				path.Add(point);
			}
		}

		/// <summary>
		/// Same check for raw coordinates, comparing x with rhp3 and y with LhpO.
		/// </summary>
		private static void AddPoint(qqOh path, double x, double y)
		{
			fhpl last = (fhpl)path.AqOs;
			if (last == null || last.rhp3 != x || last.LhpO != y)
			{
				path.Add(new fhpl(x, y));
			}
		}

		/// <summary>
		/// Rebuilds the edge's points as a new path using a sliding window of current, corner, next
		/// and afterNext. Sharp corners are replaced by chamfers or diagonals sized by an offset
		/// derived from thickness. current is the last kept point not yet written, and the result
		/// is stored with HjaB; paths with fewer than four points stay unchanged.
		/// </summary>
		private static void OrthogonalizeEdge(zaldaNia.Algorithms.Edge edge, LqyC graph, pVhg layoutData, Hqjg grid)
		{
			fhpl[] points = graph.hja6(edge).Fhp9();
			if (points.Length < 4)
			{
				return;
			}
			double thickness = Rl8D.a(layoutData.Ajgf(edge));
			double offset = grid.a(thickness / Sqrt2);
			qqOh path = new qqOh();
			fhpl current = points[0];
			// When two horizontal steps follow a corner, that corner is held as deferred and
			// reused as the next iteration's corner, so the point between them is dropped.
			fhpl deferred = null;
			bool useDeferred = false;
			for (int index = 1; index + 2 < points.Length; index++)
			{
				fhpl corner = useDeferred ? deferred : points[index];
				fhpl next = points[index + 1];
				fhpl afterNext = points[index + 2];
				useDeferred = false;
				bool handled = false;

				// Two vertical steps: a straight downward run moves current on, and down-then-up
				// keeps current and drops the corner. Any other vertical pair drops the corner
				// without writing current.
				if (IsVertical(current, corner) && IsVertical(corner, next))
				{
					if (IsDownward(current, corner) && IsDownward(corner, next))
					{
						AddPoint(path, current);
						current = corner;
					}
					else if (IsDownward(current, corner) && IsUpward(corner, next))
					{
						AddPoint(path, current);
					}
					handled = true;
				}
				else if (IsHorizontal(corner, next) && IsHorizontal(next, afterNext))
				{
					deferred = corner;
					useDeferred = true;
					handled = true;
				}
				else if (IsVertical(current, corner) && IsHorizontal(corner, next))
				{
					// Downward into a corner followed by a horizontal step. A short up-then-down
					// jog after next is skipped by extending afterNext to the following point.
					if (IsDownward(current, corner))
					{
						fhpl following = index + 3 < points.Length ? points[index + 3] : null;
						if (IsUpward(next, afterNext) && following != null && IsDownward(afterNext, following))
						{
							afterNext = following;
							index++;
						}
						// vertical is the shorter of the run before the corner and the run after
						// next; horizontal is the distance from corner to next.
						double vertical = Math.Min(Math.Abs(current.LhpO - corner.LhpO), Math.Abs(next.LhpO - afterNext.LhpO));
						double horizontal = Math.Abs(corner.rhp3 - next.rhp3);
						if (IsDownward(next, afterNext))
						{
							// Step shape down, across, down with room: both corners are cut by
							// offset. Example: offset 5, corner (0,100), next (40,100), horizontal
							// 40 ≥ 11 and vertical 20 ≥ 6 give (0,95), (5,100), (35,100),
							// (40,105), and index++ skips next.
							if (horizontal >= 2d * offset + 1d && vertical >= offset + 1d)
							{
								AddPoint(path, current);
								current = AddDetour(path, corner, next, offset);
								handled = true;
								index++;
							}
							else if (horizontal / 2d <= vertical)
							{
								// Too narrow for two chamfers, but the vertical runs allow one
								// diagonal. Example: offset 5, corner (0,100), next (8,100),
								// vertical 6 give half 4, then (0,96) and current (8,104).
								double half = horizontal / 2d;
								AddPoint(path, current);
								AddPoint(path, corner.rhp3, corner.LhpO - half);
								current = new fhpl(next.rhp3, next.LhpO + half);
								handled = true;
								index++;
							}
							else if (vertical > 2d && horizontal > 2d)
							{
								// Last resort for the step: smaller chamfers of min(horizontal/2 −
								// 1, vertical − 1)/2.
								double detour = Math.Min(horizontal / 2d - 1d, vertical - 1d);
								AddPoint(path, current);
								current = AddDetour(path, corner, next, detour / 2d);
								handled = true;
								index++;
							}
						}
					}
					// A single vertical-to-horizontal corner with enough room is replaced by two
					// points, one offset before it and one offset after it.
					if (!handled && Math.Abs(current.LhpO - corner.LhpO) >= 2d * offset && Math.Abs(corner.rhp3 - next.rhp3) >= 3d * offset)
					{
						AddPoint(path, current);
						if (current.LhpO < corner.LhpO)
						{
							AddPoint(path, corner.rhp3, corner.LhpO - offset);
						}
						else
						{
							AddPoint(path, corner.rhp3, corner.LhpO + offset);
						}
						current = corner.rhp3 < next.rhp3 ? new fhpl(corner.rhp3 + offset, corner.LhpO) : new fhpl(corner.rhp3 - offset, corner.LhpO);
						AddPoint(path, current);
						handled = true;
					}
				}
				else if (IsHorizontal(current, corner) && IsVertical(corner, next) && Math.Abs(current.rhp3 - corner.rhp3) > 2d * offset && Math.Abs(corner.LhpO - next.LhpO) > 3d * offset)
				{
					// Horizontal-to-vertical corner: the same chamfer, with the thresholds on the
					// other axes.
					AddPoint(path, current);
					if (current.rhp3 < corner.rhp3)
					{
						AddPoint(path, corner.rhp3 - offset, corner.LhpO);
					}
					else
					{
						AddPoint(path, corner.rhp3 + offset, corner.LhpO);
					}
					current = corner.LhpO < next.LhpO ? new fhpl(corner.rhp3, corner.LhpO + offset) : new fhpl(corner.rhp3, corner.LhpO - offset);
					AddPoint(path, current);
					handled = true;
				}

				// A corner left unshaped: write current and advance to the corner as it stands.
				if (!handled)
				{
					AddPoint(path, current);
					current = corner;
				}

				// Near the end of the input, the remaining points are written unchanged; index+2
				// is checked because index may have advanced within this iteration.
				if (index + 3 >= points.Length)
				{
					AddPoint(path, current);
					AddPoint(path, points[index + 1]);
					if (index + 2 < points.Length)
					{
						AddPoint(path, points[index + 2]);
					}
				}
			}
			graph.HjaB(edge, path);
		}

		/// <summary>
		/// Writes three points of a double chamfer and returns the fourth as the new current. The
		/// LhpO offsets assume travel with LhpO increasing, which matches its use only in the
		/// downward step case.
		/// </summary>
		private static fhpl AddDetour(qqOh path, fhpl corner, fhpl next, double offset)
		{
			AddPoint(path, corner.rhp3, corner.LhpO - offset);
			if (corner.rhp3 < next.rhp3)
			{
				AddPoint(path, corner.rhp3 + offset, corner.LhpO);
				AddPoint(path, next.rhp3 - offset, next.LhpO);
			}
			else
			{
				AddPoint(path, corner.rhp3 - offset, corner.LhpO);
				AddPoint(path, next.rhp3 + offset, next.LhpO);
			}
			fhpl end = new fhpl(next.rhp3, next.LhpO + offset);
			AddPoint(path, end);
			return end;
		}

		/// <summary>
		/// Returns the segment after node on the source side. It is null at the original target or
		/// at a node that is not a source group node. Otherwise it is the group's replacement for
		/// original, or the connector to the successor group when there is none.
		/// </summary>
		private zaldaNia.Algorithms.Edge GetNextSourceSideEdge(rAp6 node, zaldaNia.Algorithms.Edge original)
		{
			if (node == original.Target)
			{
				return null;
			}
			EdgeGroup group = (EdgeGroup)this.sourceGroupsByNode.b(node);
			if (group == null)
			{
				return null;
			}
			zaldaNia.Algorithms.Edge next = (zaldaNia.Algorithms.Edge)group.ReplacementEdges.b(original);
			if (next == null)
			{
				next = group.EdgeToSuccessor;
			}
			return next;
		}

		/// <summary>
		/// Backward counterpart: null at the original source or at a non-target-group node;
		/// otherwise the group's replacement or its connector from the predecessor. A segment
		/// starting at a source group node also yields null, because the source pass already
		/// covered it.
		/// </summary>
		private zaldaNia.Algorithms.Edge GetPreviousTargetSideEdge(rAp6 node, zaldaNia.Algorithms.Edge original)
		{
			if (node == original.Source)
			{
				return null;
			}
			EdgeGroup group = (EdgeGroup)this.targetGroupsByNode.b(node);
			if (group == null)
			{
				return null;
			}
			zaldaNia.Algorithms.Edge previous = (zaldaNia.Algorithms.Edge)group.ReplacementEdges.b(original);
			if (previous == null)
			{
				previous = group.EdgeFromPredecessor;
			}
			if (previous == null)
			{
				return previous;
			}
			if (this.sourceGroupsByNode.c(previous.Source))
			{
				return null;
			}
			return previous;
		}

		/// <summary>
		/// Clears per-run state but keeps positionLookup; GetOriginalEdges returns null afterwards.
		/// </summary>
		public virtual void Reset()
		{
			this.sourceGroupsByNode = null;
			this.targetGroupsByNode = null;
			this.sourceGroups = null;
			this.targetGroups = null;
			this.originalEdges = null;
		}

		/// <summary>
		/// One group of edges on one side of one layer pair, with its group node and its links
		/// along the chain of same-id groups.
		/// </summary>
		internal sealed class EdgeGroup
		{
			public object Id;
			/// <summary>
			/// The group's original edges, in node-by-node order.
			/// </summary>
			public qqOh Edges;
			/// <summary>
			/// Edges that also carry a target group id and still await their link. The list keeps
			/// order and PendingSet tests membership; both become null once moved to a successor.
			/// </summary>
			public IList<object> PendingEdges;
			public Iqap PendingSet;
			public rAp6 GroupNode;
			/// <summary>
			/// Connectors to and from neighbouring same-id groups; on the target side they exist
			/// only where an edge passed through.
			/// </summary>
			public zaldaNia.Algorithms.Edge EdgeToSuccessor;
			public zaldaNia.Algorithms.Edge EdgeFromPredecessor;
			public EdgeGroup Predecessor;
			public EdgeGroup Successor;
			/// <summary>
			/// Maps an original edge to the edge leaving (source side) or entering (target side)
			/// this group node for it.
			/// </summary>
			public Vqa3 ReplacementEdges;

			public EdgeGroup(object id)
			{
				this.Edges = new qqOh();
				this.PendingEdges = new Lqf3();
				this.PendingSet = new Iqap();
				this.ReplacementEdges = new Vqa3();
				this.Id = id;
			}
		}
	}
}
