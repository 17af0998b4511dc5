/*
 * Puts an entry dummy node and an exit dummy node into the graph for every non-root group. It
 * replaces each edge that crosses a group boundary with a chain of dummy edges through those
 * dummies, and hides the original crossing edges. After layout, RestoreGraph rebuilds each hidden
 * edge's route from the bend points of its chain, then deletes the dummies. The same instance
 * keeps node-to-parent and id maps current for nodes added later, and computes group bounds from
 * content, labels and minimum sizes. The expected order is construction, InsertDummies, layout,
 * RestoreGraph, then Cleanup.
 */
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
	/// <summary>
	/// Holds all the mapping state shared between InsertDummies, the layout callbacks and
	/// RestoreGraph, so one instance must serve a single graph from start to finish.
	/// </summary>
	internal class GroupDummyHandler
	{
		/// <summary>
		/// InsertDummies accepts a null layouter and then skips comparers, labels and path
		/// notification; RegisterNode and LayoutGroupBounds use it directly.
		/// </summary>
		private readonly GABk layouter;

		/// <summary>
		/// Graph data key read by GroupBoundsProvider to find orientation and mirroring for edge
		/// label placement.
		/// </summary>
		private static readonly mhh5<zAM9> orientationKey = zAM9.FAMd;

		/// <summary>
		/// Rebuilt lazily by GetHierarchy whenever hierarchyValid is false.
		/// </summary>
		private klQi hierarchy;

		/// <summary>
		/// Cleared by AssignDummyIds and RegisterNode after they change node or parent id data, so
		/// the next GetHierarchy call builds a new hierarchy.
		/// </summary>
		private bool hierarchyValid = false;

		/// <summary>
		/// Maps each node to its parent as seen by the hierarchy at construction; RegisterNode adds
		/// entries for nodes created later.
		/// </summary>
		private NqCc parentMap;

		/// <summary>
		/// Created on first use by GetNodeIdProvider and released in Cleanup.
		/// </summary>
		private gqDh nodeIdProvider;

		private gqDh parentIdProvider;

		/// <summary>
		/// Hides and unhides graph elements; used for group nodes, crossing edges and the temporary
		/// unhide in GetHierarchy.
		/// </summary>
		private readonly chOO hider;

		/// <summary>
		/// Every group node reachable from the hierarchy root, as gathered by CollectAllGroups.
		/// </summary>
		private readonly Cqsf groupNodes;

		/// <summary>
		/// Tree node to the groups whose leaves have that node as common ancestor; filled by
		/// AssignGroupsToAncestors and read by ChainGroups.
		/// </summary>
		private readonly NqCc groupsByAncestor;

		/// <summary>
		/// Filled by BuildTreeNodeMap; gives the tree node where FindCommonAncestor starts for a
		/// given node.
		/// </summary>
		private readonly NqCc treeNodeMap;

		/// <summary>
		/// Every dummy node and edge created here; RestoreGraph deletes them from the graph.
		/// </summary>
		private readonly Cqsf dummyNodes;

		private readonly Phhn dummyEdges;

		/// <summary>
		/// Crossing edge to its ordered segment list, running from the edge's source to its target.
		/// </summary>
		private readonly XqXT edgePaths;

		/// <summary>
		/// Segment to the first crossing edge routed over it; segments can be shared by several
		/// crossing edges, and later ones do not overwrite this entry.
		/// </summary>
		private readonly XqXT originalEdges;

		/// <summary>
		/// Parent group (or the hierarchy root) to the entry and exit dummies of its child groups,
		/// added in pairs.
		/// </summary>
		private readonly Vqa3 childDummies;

		private readonly Vqa3 groupEntries;

		private readonly Vqa3 groupExits;

		/// <summary>
		/// Dummy node back to the group it belongs to.
		/// </summary>
		private readonly NqCc dummyGroups;

		private readonly ISet<object> entryDummySet;

		private readonly ISet<object> exitDummySet;

		/// <summary>
		/// Every edge entering or leaving a non-root group, each stored once; hidden during layout.
		/// </summary>
		private readonly Phhn interGroupEdges;

		/// <summary>
		/// Providers that were on the graph before InsertDummies replaced them;
		/// RestoreInterGroupEdges puts them back.
		/// </summary>
		private IDataProvider originalEdgeLabels;

		private IDataProvider originalComparers;

		/// <summary>
		/// Answers label queries from the original provider first, so original edges keep their
		/// labels, and falls back to the labels moved onto path segments.
		/// </summary>
		private sealed class EdgeLabelProvider : DataProviderBase
		{
			private readonly XqXT fallback;

			private readonly GroupDummyHandler owner;

			public EdgeLabelProvider(GroupDummyHandler owner, XqXT fallback)
			{
				this.owner = owner;
				this.fallback = fallback;
			}

			public override object Get(object key)
			{
				if (owner.originalEdgeLabels.Get(key) != null)
				{
					return owner.originalEdgeLabels.Get(key);
				}
				return fallback.Get(key);
			}
		}

		/// <summary>
		/// Gives the original comparer when one exists; otherwise it returns the comparer stored
		/// for an entry dummy in the fallback map.
		/// </summary>
		private sealed class ComparerProvider : DataProviderBase
		{
			private readonly Bqwq fallback;

			private readonly GroupDummyHandler owner;

			public ComparerProvider(GroupDummyHandler owner, Bqwq fallback)
			{
				this.owner = owner;
				this.fallback = fallback;
			}

			public override object Get(object key)
			{
				if (owner.originalComparers.Get(key) != null)
				{
					return owner.originalComparers.Get(key);
				}
				return fallback[key];
			}
		}

		/// <summary>
		/// Orders edges by the crossing edges they stand for. Edges whose original sources differ
		/// compare by aA0I.a on the sources' mApJ() values. Edges from the same source use that
		/// source's comparer from the map, and compare as equal when it has none.
		/// </summary>
		private class OutEdgeComparer : IComparer<object>
		{
			private readonly IDictionary<object, object> comparers;

			private readonly GroupDummyHandler owner;

			public OutEdgeComparer(GroupDummyHandler owner, IDictionary<object, object> comparers)
			{
				this.owner = owner;
				this.comparers = comparers;
			}

			public virtual int Compare(object first, object second)
			{
				Edge edge = owner.GetOriginalEdge((Edge)first);
				Edge edge2 = owner.GetOriginalEdge((Edge)second);
				rAp6 source = edge.Source;
				rAp6 source2 = edge2.Source;
				if (source != source2)
				{
					return aA0I.a(source.mApJ(), source2.mApJ());
				}
				IComparer<object> sourceComparer = (IComparer<object>)comparers[source];
				if (sourceComparer == null)
				{
					return 0;
				}
				return sourceComparer.Compare(edge, edge2);
			}
		}

		/// <summary>
		/// Bounds callback for the group layout in LayoutGroupBounds. It measures a group without
		/// its own dummies and then widens the result by labels and the minimum size.
		/// </summary>
		private sealed class GroupBoundsProvider : DAvm
		{
			private readonly GABk layouter;

			private readonly oqwb groupNodes;

			private readonly GroupDummyHandler owner;

			public GroupBoundsProvider(GroupDummyHandler owner, GABk layouter, oqwb groupNodes)
				: base(null, null)
			{
				this.owner = owner;
				this.layouter = layouter;
				this.groupNodes = groupNodes;
			}

			/// <summary>
			/// Starts from the content bounds, then adds node labels when layouter.p() is true and
			/// edge labels when layouter.m() is true. Node labels are added as they are. Edge
			/// labels are first mapped through orientation and mirroring. Labels with zero or
			/// negative width or height never count. The sum goes through the base class's QjM9 and
			/// then through ApplyMinimumSize.
			/// </summary>
			public override DqDb mjMG(LqyC graph, rAp6 group, Cqsf children)
			{
				DqDb bounds = GetContentBounds(graph, group);
				if (layouter.p())
				{
					IDataProvider nodeLabels = graph.ijb7(DlAc.dlAx);
					if (nodeLabels != null)
					{
						gqJh nodes = graph.Vjbm();
						while (nodes.vj5N())
						{
							rAp6 node = nodes.qjnJ;
							// Labels of group nodes are skipped; only labels of ordinary and dummy
							// nodes widen the bounds.
							if (!groupNodes.Contains(node))
							{
								YlAN[] labels = (YlAN[])nodeLabels.Get(node);
								if (labels != null)
								{
									for (int index = 0; index < labels.Length; index++)
									{
										YlAN label = labels[index];
										if (label.zj8T.Aj2A <= 0.0 || label.zj8T.Vj2V <= 0.0)
										{
											continue;
										}
										vAxE box = label.zj8T.Oje4;
										bounds.Add(box.X, box.Y);
										bounds.Add(box.X + box.Width, box.Y + box.Height);
									}
								}
							}
							nodes.fj57();
						}
					}
				}
				if (layouter.m())
				{
					IDataProvider edgeLabels = graph.ijb7(DlAc.flAd);
					if (edgeLabels != null)
					{
						fqJR edges = graph.Cjbp();
						while (edges.vj5N())
						{
							Edge edge = edges.SjnK;
							YlAN[] labels = (YlAN[])edgeLabels.Get(edge);
							if (labels != null)
							{
								for (int index = 0; index < labels.Length; index++)
								{
									YlAN label = labels[index];
									if (label.zj8T.Aj2A <= 0.0 || label.zj8T.Vj2V <= 0.0)
									{
										continue;
									}
									vAxE box = label.zj8T.Oje4;
									// Each label box is reduced to its centre and half sizes so
									// the orientation cases below can swap and negate axes around
									// the centre.
									double halfWidth = box.Width * 0.5;
									double halfHeight = box.Height * 0.5;
									double centerX = box.X + halfWidth;
									double centerY = box.Y + halfHeight;
									// Only orientation values 0 to 3 add anything. Example, not
									// mirrored, case 1: box X=10, Y=20, W=4, H=6 gives centre (12,
									// 23), with half sizes 2 and 3. The corners added are (-26,
									// 10) and (-20, 14).
									if (IsMirrored(graph))
									{
										switch (GetOrientation(graph))
										{
										case 0:
											bounds.Add(-centerX - halfWidth, centerY - halfHeight);
											bounds.Add(-centerX + halfWidth, centerY + halfHeight);
											break;
										case 1:
											bounds.Add(centerY - halfHeight, centerX - halfWidth);
											bounds.Add(centerY + halfHeight, centerX + halfWidth);
											break;
										case 2:
											bounds.Add(centerX - halfWidth, -centerY - halfHeight);
											bounds.Add(centerX + halfWidth, -centerY + halfHeight);
											break;
										case 3:
											bounds.Add(-centerY - halfHeight, -centerX - halfWidth);
											bounds.Add(-centerY + halfHeight, -centerX + halfWidth);
											break;
										}
									}
									else
									{
										switch (GetOrientation(graph))
										{
										case 0:
											bounds.Add(centerX - halfWidth, centerY - halfHeight);
											bounds.Add(centerX + halfWidth, centerY + halfHeight);
											break;
										case 1:
											bounds.Add(-centerY - halfHeight, centerX - halfWidth);
											bounds.Add(-centerY + halfHeight, centerX + halfWidth);
											break;
										case 2:
											bounds.Add(-centerX - halfWidth, -centerY - halfHeight);
											bounds.Add(-centerX + halfWidth, -centerY + halfHeight);
											break;
										case 3:
											bounds.Add(centerY - halfHeight, -centerX - halfWidth);
											bounds.Add(centerY + halfHeight, -centerX + halfWidth);
											break;
										}
									}
								}
							}
							edges.fj57();
						}
					}
				}
				// The children collection passes through unchanged; only the accumulated bounds
				// reflect the filtering done above.
				DqDb result = QjM9(graph, group, children, bounds);
				return GroupDummyHandler.ApplyMinimumSize(graph, group, result.X, result.Y, result.Aj2A, result.Vj2V);
			}

			/// <summary>
			/// Bounds of every node in the graph except the group's entry and exit dummies, plus
			/// every edge that touches neither of them, computed by VlAI.tlVm.
			/// </summary>
			internal DqDb GetContentBounds(LqyC graph, rAp6 group)
			{
				oqwb dummies = new oqwb(owner.GetDummies(group));
				Cqsf contentNodes = new Cqsf();
				gqJh nodes = graph.Vjbm();
				while (nodes.vj5N())
				{
					rAp6 node = nodes.qjnJ;
					if (!dummies.Contains(node))
					{
						contentNodes.Add(node);
					}
					nodes.fj57();
				}
				Phhn contentEdges = new Phhn();
				fqJR edges = graph.Cjbp();
				while (edges.vj5N())
				{
					Edge edge = edges.SjnK;
					if (!dummies.Contains(edge.Source) && !dummies.Contains(edge.Target))
					{
						contentEdges.Add(edge);
					}
					edges.fj57();
				}
				return VlAI.tlVm(graph, contentNodes.iqsw(), contentEdges.thhs(), false, false, true);
			}

			/// <summary>
			/// Returns false when the graph has no orientation data; otherwise asks the
			/// orientation's MjNR with its own JjMQ value.
			/// </summary>
			internal bool IsMirrored(Graph graph)
			{
				IDataProvider provider = graph.ijb7(GroupDummyHandler.orientationKey);
				if (provider != null)
				{
					zAM9 orientation = (zAM9)provider.Get(graph);
					return orientation.MjNR(orientation.JjMQ);
				}
				return false;
			}

			/// <summary>
			/// Falls back to 0 when the graph has no orientation data. That selects the
			/// untransformed case in mjMG.
			/// </summary>
			internal sbyte GetOrientation(Graph graph)
			{
				IDataProvider provider = graph.ijb7(GroupDummyHandler.orientationKey);
				if (provider != null)
				{
					return (sbyte)((zAM9)provider.Get(graph)).JjMQ;
				}
				return 0;
			}
		}

		/// <summary>
		/// Builds the hierarchy and hider for the graph, collects all groups and records each
		/// node's current parent. The hierarchy therefore starts valid.
		/// </summary>
		internal GroupDummyHandler(Graph graph, GABk layouter)
		{
			this.layouter = layouter;
			hierarchy = new klQi(graph);
			hider = new chOO(graph);
			groupNodes = CollectAllGroups(hierarchy);
			parentMap = uhOT.chOk();
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				parentMap.Set(node, hierarchy.MYUt(node));
				nodes.fj57();
			}
			hierarchyValid = true;
			dummyNodes = new Cqsf();
			dummyEdges = new Phhn();
			edgePaths = uhOT.ahOd();
			originalEdges = uhOT.ahOd();
			childDummies = new Vqa3();
			groupEntries = new Vqa3();
			groupExits = new Vqa3();
			dummyGroups = uhOT.chOk();
			entryDummySet = new oqwb();
			exitDummySet = new oqwb();
			interGroupEdges = new Phhn();
			groupsByAncestor = uhOT.chOk();
			treeNodeMap = uhOT.chOk();
		}

		public virtual void AddDummyNode(rAp6 node)
		{
			dummyNodes.Add(node);
		}

		public virtual void AddDummyEdge(Edge edge)
		{
			dummyEdges.Add(edge);
		}

		/// <summary>
		/// When invalid, the currently hidden elements are saved and unhidden first, so the new
		/// hierarchy is built over the whole graph. The old hierarchy is disposed, and the saved
		/// elements are hidden again afterwards.
		/// </summary>
		[global::System.Runtime.CompilerServices.SpecialName]
		public virtual klQi GetHierarchy()
		{
			if (!hierarchyValid)
			{
				Cqsf hiddenNodes = new Cqsf(hider.TY6g());
				hider.vY6M();
				Graph graph = hierarchy.XjKM;
				hierarchy.TjeK();
				hierarchy = new klQi(graph);
				hider.xjbP(hiddenNodes);
				hierarchyValid = true;
			}
			return hierarchy;
		}

		/// <summary>
		/// Returns null when the group has neither dummy, for example the root or a group never
		/// passed to InsertDummies. Otherwise it returns the entry followed by the exit.
		/// </summary>
		public virtual Cqsf GetDummies(rAp6 group)
		{
			rAp6 entry = (rAp6)groupEntries.b(group);
			rAp6 exit = (rAp6)groupExits.b(group);
			if (entry == null && exit == null)
			{
				return null;
			}
			Cqsf dummies = new Cqsf();
			if (entry != null)
			{
				dummies.Add(entry);
			}
			if (exit != null)
			{
				dummies.Add(exit);
			}
			return dummies;
		}

		/// <summary>
		/// Direct non-group children of the group, followed by the entry and exit dummies of its
		/// child groups. Child groups are thus represented by their dummies.
		/// </summary>
		internal virtual Cqsf GetChildConnectors(rAp6 group, klQi groupHierarchy)
		{
			Cqsf connectors = new Cqsf();
			gqJh children = groupHierarchy.aYUs(group).iqsw();
			while (children.vj5N())
			{
				rAp6 child = children.qjnJ;
				if (!groupHierarchy.gYU8(child))
				{
					connectors.Add(child);
				}
				children.fj57();
			}
			Cqsf dummies = GetChildDummies(group);
			if (dummies != null)
			{
				connectors.WqOY(dummies);
			}
			return connectors;
		}

		public virtual bool IsEntryDummy(rAp6 node)
		{
			return entryDummySet.Contains(node);
		}

		public virtual bool IsExitDummy(rAp6 node)
		{
			return exitDummySet.Contains(node);
		}

		public virtual Cqsf GetChildDummies(rAp6 group)
		{
			return (Cqsf)childDummies.b(group);
		}

		/// <summary>
		/// Crossing edges are restored first, while their dummy segments still carry layout data.
		/// Dummy edges are removed before dummy nodes.
		/// </summary>
		public virtual void RestoreGraph(Graph graph)
		{
			RestoreInterGroupEdges(graph);
			RemoveDummyEdges(graph);
			RemoveDummyNodes(graph);
		}

		private void RemoveDummyNodes(Graph graph)
		{
			gqJh nodes = dummyNodes.iqsw();
			while (nodes.vj5N())
			{
				graph.ejbq(nodes.qjnJ);
				nodes.fj57();
			}
		}

		private void RemoveDummyEdges(Graph graph)
		{
			fqJR edges = dummyEdges.thhs();
			while (edges.vj5N())
			{
				graph.kjbl(edges.SjnK);
				edges.fj57();
			}
		}

		/// <summary>
		/// Runs in three passes. The first creates dummies per group and collects the crossing
		/// edges. The second builds each crossing edge's segment path and moves its labels onto
		/// that path. The third reports each path to the layouter and then hides the crossing
		/// edges. The label and comparer providers are swapped here and put back by
		/// RestoreInterGroupEdges.
		/// </summary>
		public virtual void InsertDummies(Graph graph, klQi groupHierarchy, Cqsf groups)
		{
			originalEdgeLabels = graph.ijb7(DlAc.flAd);
			XqXT dummyEdgeLabels;
			// Edge labels are wrapped only when a layouter exists, layouter.m() is true and the
			// graph already has a label provider.
			if (layouter != null && layouter.m() && originalEdgeLabels != null)
			{
				dummyEdgeLabels = uhOT.ahOd();
				graph.ujeh(DlAc.flAd, new EdgeLabelProvider(this, dummyEdgeLabels));
			}
			else
			{
				dummyEdgeLabels = null;
			}
			originalComparers = graph.ijb7(VlF2.qlFM);
			Bqwq dummyComparers = new Bqwq();
			if (originalComparers != null)
			{
				graph.ujeh(VlF2.qlFM, new ComparerProvider(this, dummyComparers));
			}
			// Each node gets the comparer layouter.d returns for it, set through RApk; nodes with
			// a null comparer are left as they were.
			if (layouter != null)
			{
				gqJh nodes = graph.Vjbm();
				while (nodes.vj5N())
				{
					rAp6 node = nodes.qjnJ;
					IComparer<object> comparer = layouter.d(node);
					if (comparer != null)
					{
						node.RApk(comparer);
					}
					nodes.fj57();
				}
			}
			// Dummy ids are the dummy nodes themselves.
			NqCc nodeIds = (NqCc)(object)GetNodeIdProvider(graph).d();
			bool isLayoutGraph = graph is LqyC;
			oqwb seenEdges = new oqwb();
			gqJh groupCursor = groups.iqsw();
			while (groupCursor.vj5N())
			{
				rAp6 group = groupCursor.qjnJ;
				// The hierarchy root gets no dummies, so edges whose common group is the root link
				// the top-level dummies directly.
				if ((object)group == groupHierarchy.kYUL)
				{
					groupCursor.fj57();
					continue;
				}
				fqJR enteringEdges = groupHierarchy.DYUf(group).thhs();
				while (enteringEdges.vj5N())
				{
					Edge edge = enteringEdges.SjnK;
					// seenEdges keeps an edge that enters or leaves several groups from being
					// listed more than once.
					if (seenEdges.Add(edge))
					{
						interGroupEdges.Add(edge);
					}
					enteringEdges.fj57();
				}
				fqJR leavingEdges = groupHierarchy.XYUw(group).thhs();
				while (leavingEdges.vj5N())
				{
					Edge edge = leavingEdges.SjnK;
					if (seenEdges.Add(edge))
					{
						interGroupEdges.Add(edge);
					}
					leavingEdges.fj57();
				}
				rAp6 entry = graph.tjbA();
				nodeIds.Set(entry, entry);
				if (isLayoutGraph)
				{
					((LqyC)graph).Mjem(entry, 1.0, 1.0);
				}
				groupEntries.a(group, entry);
				dummyGroups.Set(entry, group);
				entryDummySet.Add(entry);
				AddDummyNode(entry);
				// With no entering edges, the entry is joined to the first child connector whose
				// YAp5() is 0. At most one such edge is added.
				if (groupHierarchy.DYUf(group).kqOp())
				{
					gqJh children = GetChildConnectors(group, groupHierarchy).iqsw();
					while (children.vj5N())
					{
						rAp6 child = children.qjnJ;
						if (child.YAp5() == 0)
						{
							Edge childEdge = graph.fjbV(entry, child);
							AddDummyEdge(childEdge);
							break;
						}
						children.fj57();
					}
				}
				else if (layouter != null)
				{
					IDictionary<object, object> comparers = new Bqwq();
					fqJR entering = groupHierarchy.DYUf(group).thhs();
					while (entering.vj5N())
					{
						rAp6 outside = entering.SjnK.Source;
						IComparer<object> comparer = layouter.d(outside);
						comparers[outside] = comparer;
						entering.fj57();
					}
					dummyComparers[entry] = new OutEdgeComparer(this, comparers);
				}
				rAp6 exit = graph.tjbA();
				nodeIds.Set(exit, exit);
				if (isLayoutGraph)
				{
					((LqyC)graph).Mjem(exit, 1.0, 1.0);
				}
				groupExits.a(group, exit);
				dummyGroups.Set(exit, group);
				exitDummySet.Add(exit);
				AddDummyNode(exit);
				// Mirrors the entry case: with no leaving edges, the first child connector whose
				// XApW() is 0 is joined to the exit.
				if (groupHierarchy.XYUw(group).kqOp())
				{
					gqJh children = GetChildConnectors(group, groupHierarchy).iqsw();
					while (children.vj5N())
					{
						rAp6 child = children.qjnJ;
						if (child.XApW() == 0)
						{
							Edge childEdge = graph.fjbV(child, exit);
							AddDummyEdge(childEdge);
							break;
						}
						children.fj57();
					}
				}
				// Entry and exit of every group are always joined by one dummy edge.
				Edge groupEdge = graph.fjbV(entry, exit);
				AddDummyEdge(groupEdge);
				// Registering the pair under the parent makes GetChildConnectors of the parent
				// group see this group through its dummies.
				rAp6 parent = groupHierarchy.MYUt(group);
				Cqsf siblings = (Cqsf)childDummies.b(parent);
				if (siblings == null)
				{
					siblings = new Cqsf();
					childDummies.a(parent, siblings);
				}
				siblings.Add(entry);
				siblings.Add(exit);
				groupCursor.fj57();
			}
			// Example: s lies in group A inside group B, t lies in group C, and B and C share the
			// root. The source loop adds s to exit(A) and exit(A) to exit(B). The target loop adds
			// entry(C) to t. The link exit(B) to entry(C) goes between them.
			XqXT labelLists = uhOT.ahOd();
			fqJR pathCursor = interGroupEdges.thhs();
			while (pathCursor.vj5N())
			{
				Edge edge = pathCursor.SjnK;
				rAp6 source = edge.Source;
				rAp6 target = edge.Target;
				rAp6 commonGroup = groupHierarchy.fYUy(source, target);
				Phhn path = new Phhn();
				rAp6 ancestor = groupHierarchy.MYUt(source);
				rAp6 sourceSide = source;
				while ((object)ancestor != commonGroup)
				{
					rAp6 ancestorExit = (rAp6)groupExits.b(ancestor);
					// An existing edge found by aApi is reused instead of duplicated, so several
					// crossing edges may share a segment.
					Edge segment = sourceSide.aApi(ancestorExit);
					if (segment == null)
					{
						segment = graph.fjbV(sourceSide, ancestorExit);
						AddDummyEdge(segment);
					}
					path.Add(segment);
					if (originalEdges.Get(segment) == null)
					{
						originalEdges.Set(segment, edge);
					}
					sourceSide = segment.Target;
					ancestor = groupHierarchy.MYUt(ancestor);
				}
				// insertIndex marks the boundary. Target-side segments are inserted there in
				// reverse, followed by the link, so the list reads from source to target.
				int insertIndex = path.Count;
				ancestor = groupHierarchy.MYUt(target);
				rAp6 targetSide = target;
				while ((object)ancestor != commonGroup)
				{
					rAp6 ancestorEntry = (rAp6)groupEntries.b(ancestor);
					Edge segment = targetSide.EApM(ancestorEntry);
					if (segment == null)
					{
						segment = graph.fjbV(ancestorEntry, targetSide);
						AddDummyEdge(segment);
					}
					path.Insert(insertIndex, segment);
					if (originalEdges.Get(segment) == null)
					{
						originalEdges.Set(segment, edge);
					}
					targetSide = segment.Source;
					ancestor = groupHierarchy.MYUt(ancestor);
				}
				Edge link = targetSide.EApM(sourceSide);
				if (link == null)
				{
					link = graph.fjbV(sourceSide, targetSide);
					AddDummyEdge(link);
				}
				path.Insert(insertIndex, link);
				if (originalEdges.Get(link) == null)
				{
					originalEdges.Set(link, edge);
				}
				// Each label is first run through the layouter's placer. Labels whose mj2H.Sjfb()
				// is true go to the last segment; the rest go to the first. labelLists gathers
				// labels from all crossing edges sharing a segment, and each time the segment gets
				// a fresh array of all of them.
				if (layouter != null && layouter.m() && dummyEdgeLabels != null && originalEdgeLabels.Get(edge) != null)
				{
					YlAN[] labels = (YlAN[])originalEdgeLabels.Get(edge);
					IList<object> sourceLabels = new Lqf3();
					IList<object> targetLabels = new Lqf3();
					NAB6 placer = layouter.e();
					for (int index = 0; index < labels.Length; index++)
					{
						YlAN label = labels[index];
						placer.cjMW(graph, label, hqSe.nqSg);
						if (label.mj2H.Sjfb())
						{
							targetLabels.Add(label);
						}
						else
						{
							sourceLabels.Add(label);
						}
					}
					if (!mqf8.b<object>((ICollection<object>)sourceLabels))
					{
						Edge firstEdge = path.Vhha();
						IList<object> firstLabels = (IList<object>)labelLists.Get(firstEdge);
						if (firstLabels == null)
						{
							firstLabels = new Lqf3();
							labelLists.Set(firstEdge, firstLabels);
						}
						mqf8.b<object>((ICollection<object>)firstLabels, (IEnumerable<object>)sourceLabels);
						dummyEdgeLabels.Set(firstEdge, mqf8.a<object>((ICollection<object>)firstLabels, new YlAN[firstLabels.Count]));
					}
					if (!mqf8.b<object>((ICollection<object>)targetLabels))
					{
						Edge lastEdge = path.RhhD();
						IList<object> lastLabels = (IList<object>)labelLists.Get(lastEdge);
						if (lastLabels == null)
						{
							lastLabels = new Lqf3();
							labelLists.Set(lastEdge, lastLabels);
						}
						mqf8.b<object>((ICollection<object>)lastLabels, (IEnumerable<object>)targetLabels);
						dummyEdgeLabels.Set(lastEdge, mqf8.a<object>((ICollection<object>)lastLabels, new YlAN[lastLabels.Count]));
					}
				}
				edgePaths.Set(edge, path);
				pathCursor.fj57();
			}
			// The layouter is told every path only after all paths are complete.
			if (layouter != null)
			{
				fqJR edges = interGroupEdges.thhs();
				while (edges.vj5N())
				{
					Edge edge = edges.SjnK;
					Phhn path = (Phhn)edgePaths.Get(edge);
					layouter.a(edge, path);
					edges.fj57();
				}
			}
			hider.xjbP(interGroupEdges);
		}

		/// <summary>
		/// Unhides the crossing edges. On layout graphs it then rebuilds each edge's route from its
		/// path. The source point comes from the first segment and the target point from the last.
		/// The bends are each later segment's start point followed by the segment's own bends.
		/// Example: segments with 1, 0 and 2 bends yield 1 + (1 + 0) + (1 + 2) = 5 points.
		/// </summary>
		public virtual void RestoreInterGroupEdges(Graph graph)
		{
			if (!interGroupEdges.kqOp())
			{
				hider.XY6N(interGroupEdges);
			}
			if (graph is LqyC layoutGraph)
			{
				fqJR edges = interGroupEdges.thhs();
				while (edges.vj5N())
				{
					Edge edge = edges.SjnK;
					Phhn path = (Phhn)edgePaths.Get(edge);
					RAY7 edgeLayout = layoutGraph.OjLx(edge);
					edgeLayout.SourcePoint = layoutGraph.Fja2(path.Vhha());
					edgeLayout.TargetPoint = layoutGraph.Wjab(path.RhhD());
					edgeLayout.tjeT();
					fqJR segments = path.thhs();
					while (segments.vj5N())
					{
						Edge segment = segments.SjnK;
						RAY7 segmentLayout = layoutGraph.OjLx(segment);
						if ((object)segment != path.Vhha())
						{
							fhpl start = layoutGraph.ajbS(segment);
							edgeLayout.ojeF(start.X, start.Y);
						}
						for (int i = 0; i < segmentLayout.Jjep(); i++)
						{
							fhpl point = segmentLayout.kje9(i);
							edgeLayout.ojeF(point.X, point.Y);
						}
						segments.fj57();
					}
					edges.fj57();
				}
			}
			// Puts back the label and comparer providers that InsertDummies replaced.
			if (originalEdgeLabels != null)
			{
				graph.ujeh(DlAc.flAd, originalEdgeLabels);
			}
			if (originalComparers != null)
			{
				graph.ujeh(VlF2.qlFM, originalComparers);
			}
		}

		/// <summary>
		/// Maps a dummy segment to the first crossing edge routed over it; any other edge maps to
		/// itself.
		/// </summary>
		public virtual Edge GetOriginalEdge(Edge edge)
		{
			if (originalEdges.Get(edge) != null)
			{
				return (Edge)originalEdges.Get(edge);
			}
			return edge;
		}

		/// <summary>
		/// Returns an empty set when klQi.XlQN(graph) is true. Otherwise it builds a temporary
		/// hierarchy, collects its group nodes, and disposes it again.
		/// </summary>
		public static Cqsf CollectGroupNodes(LqyC graph)
		{
			Cqsf groups = new Cqsf();
			if (!klQi.XlQN(graph))
			{
				klQi groupHierarchy = new klQi(graph);
				gqJh nodes = graph.Vjbm();
				while (nodes.vj5N())
				{
					rAp6 node = nodes.qjnJ;
					if (groupHierarchy.gYU8(node))
					{
						groups.Add(node);
					}
					nodes.fj57();
				}
				groupHierarchy.TjeK();
			}
			return groups;
		}

		/// <summary>
		/// Does nothing when there are no groups. For each group, its non-group descendants are
		/// reduced to one common ancestor in the tree from root, and the group is listed under that
		/// node. Groups with no such descendants are not listed.
		/// </summary>
		public virtual void AssignGroupsToAncestors(LqyC graph, rAp6 root)
		{
			if (groupNodes.kqOp())
			{
				return;
			}
			NqCc depths = ComputeDepths(graph, root);
			BuildTreeNodeMap(graph, root);
			gqJh groups = groupNodes.iqsw();
			while (groups.vj5N())
			{
				rAp6 group = groups.qjnJ;
				Cqsf leaves = GetDescendantLeaves(group, GetHierarchy());
				if (!leaves.kqOp())
				{
					rAp6 ancestor = FindCommonAncestor(root, leaves, depths);
					if (groupsByAncestor.Get(ancestor) != null)
					{
						((Cqsf)groupsByAncestor.Get(ancestor)).Add(group);
					}
					else
					{
						Cqsf value = new Cqsf(group);
						groupsByAncestor.Set(ancestor, value);
					}
				}
				groups.fj57();
			}
		}

		/// <summary>
		/// Uses a worklist seeded with the root's children. Non-group nodes are dropped. Each group
		/// is kept and its children are queued, so nested groups at any depth are found.
		/// </summary>
		public static Cqsf CollectAllGroups(klQi groupHierarchy)
		{
			Cqsf groups = new Cqsf();
			Cqsf pending = new Cqsf(groupHierarchy.aYUs(groupHierarchy.kYUL));
			while (!pending.kqOp())
			{
				rAp6 node = pending.GqsS();
				if (groupHierarchy.gYU8(node))
				{
					groups.Add(node);
					pending.WqOY(groupHierarchy.aYUs(node));
				}
			}
			groups.LqOx();
			return groups;
		}

		/// <summary>
		/// The depth map is backed by an int array sized to the graph's node count and filled by
		/// hhlL.AhlD starting from root.
		/// </summary>
		private static NqCc ComputeDepths(Graph graph, rAp6 root)
		{
			NqCc depths = uhOT.lhOB(new int[graph.yAmf()]);
			hhlL.AhlD(graph, new Cqsf(root), depths);
			return depths;
		}

		/// <summary>
		/// Non-group nodes among the group's descendants as returned by wYUa.
		/// </summary>
		public static Cqsf GetDescendantLeaves(rAp6 group, klQi groupHierarchy)
		{
			Cqsf descendants = groupHierarchy.wYUa(group);
			Cqsf leaves = new Cqsf();
			gqJh nodes = descendants.iqsw();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				if (!groupHierarchy.gYU8(node))
				{
					leaves.Add(node);
				}
				nodes.fj57();
			}
			return leaves;
		}

		/// <summary>
		/// Collects every node reachable from root through LApb successors using a stack. Root is
		/// mapped from both of its info endpoints b() and c(). For each node whose info.a() is 1,
		/// the first start node is mapped when it equals the last child's c(). Failing that, the
		/// last start node is mapped when it equals the first child's c().
		/// </summary>
		private void BuildTreeNodeMap(LqyC graph, rAp6 root)
		{
			qqOh stack = new qqOh();
			Cqsf treeNodes = new Cqsf();
			stack.zqOU(root);
			while (!stack.kqOp())
			{
				rAp6 node = (rAp6)stack.WqO9();
				treeNodes.bqOR(node);
				gqJh successors = node.LApb();
				while (successors.vj5N())
				{
					rAp6 successor = successors.qjnJ;
					stack.zqOU(successor);
					successors.fj57();
				}
			}
			IDataProvider treeInfo = graph.ijb7(pAvI.HAvf);
			gqJh nodes = treeNodes.iqsw();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				NA6v info = (NA6v)treeInfo.Get(node);
				if (node.Equals(root))
				{
					treeNodeMap.Set(info.b(), node);
					treeNodeMap.Set(info.c(), node);
				}
				if (info.a() == 1)
				{
					NA6v firstInfo = (NA6v)treeInfo.Get(node.GApt.Target);
					NA6v lastInfo = (NA6v)treeInfo.Get(node.LApa.Target);
					rAp6 firstStart = firstInfo.b();
					rAp6 lastStart = lastInfo.b();
					if (firstStart.Equals(lastInfo.c()))
					{
						treeNodeMap.Set(firstStart, node);
					}
					else if (lastStart.Equals(firstInfo.c()))
					{
						treeNodeMap.Set(lastStart, node);
					}
				}
				nodes.fj57();
			}
		}

		/// <summary>
		/// Folds GetCommonAncestor over all nodes' tree nodes, and stops early once the result is
		/// root, since no higher node exists.
		/// </summary>
		public virtual rAp6 FindCommonAncestor(rAp6 root, Cqsf nodes, NqCc depths)
		{
			rAp6 ancestor = (rAp6)treeNodeMap.Get(nodes.CqsZ());
			gqJh cursor = nodes.iqsw();
			while (cursor.vj5N())
			{
				rAp6 node = cursor.qjnJ;
				ancestor = GetCommonAncestor(ancestor, (rAp6)treeNodeMap.Get(node), depths);
				if ((object)ancestor == root)
				{
					break;
				}
				cursor.fj57();
			}
			return ancestor;
		}

		/// <summary>
		/// Lifts the deeper node until both depths match, then lifts both together until they meet.
		/// Each step moves to CApn.Source, so depth must drop by one per step for the loops to end.
		/// Example: depths 2 and 4 make the right node climb twice before both climb together.
		/// </summary>
		private rAp6 GetCommonAncestor(rAp6 first, rAp6 second, NqCc depths)
		{
			if ((object)first == second)
			{
				return first;
			}
			rAp6 left = first;
			rAp6 right = second;
			while (depths.GetInt(left) < depths.GetInt(right))
			{
				right = right.CApn.Source;
			}
			while (depths.GetInt(left) > depths.GetInt(right))
			{
				left = left.CApn.Source;
			}
			while ((object)left != right)
			{
				left = left.CApn.Source;
				right = right.CApn.Source;
			}
			return left;
		}

		/// <summary>
		/// No-op when there are no groups; hidden group nodes stay hidden until UnhideGroupNodes.
		/// </summary>
		public virtual void HideGroupNodes()
		{
			if (!groupNodes.kqOp())
			{
				hider.xjbP(groupNodes);
			}
		}

		public virtual void UnhideGroupNodes()
		{
			if (!groupNodes.kqOp())
			{
				hider.vY6M(groupNodes, true);
			}
		}

		/// <summary>
		/// Wraps the chain once per group listed for node, each wrapper enclosing the previous one.
		/// Groups g1 and g2 give oAv2(oAv2(chain, g1), g2). Nodes without groups return the chain
		/// unchanged.
		/// </summary>
		public virtual MA6T ChainGroups(MA6T chain, rAp6 node)
		{
			if (groupsByAncestor.Get(node) != null)
			{
				Cqsf groups = (Cqsf)groupsByAncestor.Get(node);
				MA6T result = null;
				gqJh cursor = groups.iqsw();
				while (cursor.vj5N())
				{
					rAp6 group = cursor.qjnJ;
					if (result != null)
					{
						result = new oAv2(result, group);
					}
					else
					{
						result = new oAv2(chain, group);
					}
					cursor.fj57();
				}
				return result;
			}
			return chain;
		}

		public virtual void UnhideInterGroupEdges()
		{
			hider.XY6N(interGroupEdges);
		}

		public virtual void HideInterGroupEdges()
		{
			hider.xjbP(interGroupEdges);
		}

		/// <summary>
		/// Ids are assigned first so each dummy carries its group as parent before the Qlmf layout
		/// runs. Group bounds then come from GroupBoundsProvider.
		/// </summary>
		public virtual void LayoutGroupBounds(LqyC graph, GABk groupLayouter)
		{
			Qlmf layout = new Qlmf(Qlmf.WlpH);
			layout.ej4S(false);
			AssignDummyIds(graph);
			oqwb groups = new oqwb((ICollection<object>)groupNodes);
			layout.IjQH = new GroupBoundsProvider(this, groupLayouter, groups);
			layout.ApplyLayout(graph);
		}

		/// <summary>
		/// Grows each dimension to its minimum symmetrically about the centre. Example: x = 10,
		/// width = 40, minimum 60 gives delta 10, so x = 0 and width = 60. Bounds are reset only
		/// when a size changed.
		/// </summary>
		internal static DqDb ApplyMinimumSize(LqyC graph, rAp6 node, double x, double y, double width, double height)
		{
			DqDb bounds = new DqDb(x, y, width, height);
			IDataProvider provider = graph.ijb7(LlQv.YlQb);
			if (provider != null)
			{
				Bhm5 minimumSize = (Bhm5)provider.Get(node);
				if (minimumSize != null)
				{
					double minWidth = minimumSize.EhmX;
					double minHeight = minimumSize.rhmJ;
					double newX = bounds.X;
					double newY = bounds.Y;
					double newWidth = bounds.Aj2A;
					double newHeight = bounds.Vj2V;
					if (newWidth < minWidth)
					{
						double deltaX = 0.5 * (minWidth - newWidth);
						newX -= deltaX;
						newWidth = minWidth;
					}
					if (newHeight < minHeight)
					{
						double deltaY = 0.5 * (minHeight - newHeight);
						newY -= deltaY;
						newHeight = minHeight;
					}
					if (newWidth != bounds.Aj2A || newHeight != bounds.Vj2V)
					{
						bounds.Mjsp(newX, newY, newWidth, newHeight);
					}
				}
			}
			return bounds;
		}

		/// <summary>
		/// Gives each dummy itself as id and its group's id as parent id, then marks the hierarchy
		/// for rebuilding. Does nothing when there are no groups.
		/// </summary>
		private void AssignDummyIds(Graph graph)
		{
			if (groupNodes != null && !groupNodes.kqOp())
			{
				NqCc nodeIds = (NqCc)(object)GetNodeIdProvider(graph).d();
				NqCc parentIds = (NqCc)(object)GetParentIdProvider(graph).d();
				gqJh groups = groupNodes.iqsw();
				while (groups.vj5N())
				{
					rAp6 group = groups.qjnJ;
					Cqsf dummies = GetDummies(group);
					if (dummies != null)
					{
						gqJh cursor = dummies.iqsw();
						while (cursor.vj5N())
						{
							rAp6 dummy = cursor.qjnJ;
							nodeIds.Set(dummy, dummy);
							parentIds.Set(dummy, GetNodeIdProvider(graph).Get(group));
							cursor.fj57();
						}
					}
					groups.fj57();
				}
				hierarchyValid = false;
			}
		}

		/// <summary>
		/// Releases the hider, the hierarchy and any id providers created here, and empties the
		/// tracked node and edge sets.
		/// </summary>
		public virtual void Cleanup()
		{
			hider.xY6i();
			hierarchy.TjeK();
			hierarchy = null;
			if (nodeIdProvider != null)
			{
				nodeIdProvider.e();
			}
			if (parentIdProvider != null)
			{
				parentIdProvider.e();
			}
			groupNodes.Clear();
			dummyNodes.Clear();
			dummyEdges.Clear();
			interGroupEdges.Clear();
		}

		/// <summary>
		/// Records id and parent data for a node created for edge, taking the parent from the
		/// edge's source. After an entry dummy, the parent is the dummy's group. After an exit
		/// dummy, it is that group's parent. Otherwise it is the source's parent. It returns early
		/// when klQi.LlQM is false for the layouter's graph.
		/// </summary>
		public virtual void RegisterNode(rAp6 node, Edge edge)
		{
			LqyC graph = layouter.b();
			if (!klQi.LlQM(graph))
			{
				return;
			}
			rAp6 source = edge.Source;
			rAp6 parent;
			if (IsEntryDummy(source))
			{
				parent = (rAp6)dummyGroups.Get(source);
			}
			else if (IsExitDummy(source))
			{
				parent = (rAp6)parentMap.Get((rAp6)dummyGroups.Get(source));
			}
			else
			{
				parent = (rAp6)parentMap.Get(source);
			}
			gqDh nodeIdData = GetNodeIdProvider(graph);
			gqDh parentIdData = GetParentIdProvider(graph);
			NqCc nodeIds = (NqCc)(object)nodeIdData.d();
			NqCc parentIds = (NqCc)(object)parentIdData.d();
			nodeIds.Set(node, node);
			if (parent != null)
			{
				parentIds.Set(node, nodeIdData.Get(parent));
				parentMap.Set(node, nodeIdData.Get(parent));
			}
			hierarchyValid = false;
		}

		/// <summary>
		/// Created once from the graph's LlQv.QlQB data and then reused, even if a different graph
		/// is passed later.
		/// </summary>
		internal virtual gqDh GetNodeIdProvider(Graph graph)
		{
			return nodeIdProvider ?? (nodeIdProvider = gqDh.a(graph, LlQv.QlQB));
		}

		internal virtual gqDh GetParentIdProvider(Graph graph)
		{
			return parentIdProvider ?? (parentIdProvider = gqDh.a(graph, LlQv.ilQE));
		}
	}
}
