/*
 * Rebalances a clustering hierarchy so that each inner cluster's size, the XApW count of its tree
 * node, moves toward a minimum and a maximum. Bjna reads the bounds, group policy, fast flag and
 * time limit from the run settings and, when they call for it, runs a(graph, dataMap). That method
 * mirrors the BqXD parent chains of the graph's nodes into a separate tree (ClusterTree) and
 * visits its nodes in depth order. It splits oversized clusters into new child groups and grows
 * undersized ones by dissolving pairs of neighbouring clusters into their parents, then drops
 * clusters left with fewer than two children. Finally it writes the resulting parent links back
 * into each original node's BqXD and releases the temporary maps. Pair choice can use counts of
 * graph edges whose tree paths cross both clusters, group policy 2 makes merges respect group ids,
 * and CanContinue bounds the main walk and the merge strategy by the settings or by elapsed time.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
	internal class cqnA : UqJ3
	{
		/// <summary>
		/// Bjna sets this to 1 only for large enough time budgets on small enough graphs. Value 1
		/// without fastMode enables the shared-edge statistics and best-pair merging.
		/// </summary>
		private sbyte qualityMode;

		/// <summary>
		/// Lower bound on a cluster's XApW count. When it exceeds maximumSize, a(graph, dataMap)
		/// swaps the two bounds for the pass and swaps them back on every exit path.
		/// </summary>
		private int minimumSize;

		private int maximumSize;

		/// <summary>
		/// Value 2 turns on group-id tracking: ids are read from groupIds, copied onto new clusters
		/// and checked by GroupsCompatible before any merge.
		/// </summary>
		private sbyte groupPolicy;

		/// <summary>
		/// When true, MergeClusters skips sorting and always merges sequentially, and the
		/// shared-edge statistics are not built.
		/// </summary>
		private bool fastMode;

		/// <summary>
		/// Optional wrapped UqJ3 that Gjns and Bjna consult first; a missing core counts as
		/// agreement.
		/// </summary>
		private UqJ3 core;

		/// <summary>
		/// Once Bjna stores the settings, CanContinue defers entirely to runSettings.b() and no
		/// longer looks at maximumDuration.
		/// </summary>
		private RqtS runSettings;

		private long startTime;

		/// <summary>
		/// long.MaxValue means unlimited; any other value is compared with the time elapsed since
		/// startTime.
		/// </summary>
		private long maximumDuration = 9223372036854775807L;

		/// <summary>
		/// Read at the start of a(graph, dataMap), before the ClusterTree is built, because
		/// ClusterTree.Build reads it through its owner.
		/// </summary>
		private IDataProvider groupIds;

		internal cqnA(UqJ3 core)
		{
			this.core = core;
		}

		internal cqnA(int minimumSize, int maximumSize, sbyte qualityMode)
		{
			this.minimumSize = minimumSize;
			this.maximumSize = maximumSize;
			this.qualityMode = qualityMode;
		}

		/// <summary>
		/// The accessors below read and write fields directly. The setters are overloaded by
		/// parameter type: a(long) sets maximumDuration, a(sbyte) qualityMode, a(int) minimumSize,
		/// b(int) maximumSize, b(sbyte) groupPolicy and a(bool) fastMode. The argument's type
		/// therefore decides which field a call changes.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual long c()
		{
			return maximumDuration;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(long duration)
		{
			maximumDuration = duration;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual sbyte d()
		{
			return qualityMode;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(sbyte mode)
		{
			qualityMode = mode;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual int e()
		{
			return minimumSize;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(int size)
		{
			minimumSize = size;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual int f()
		{
			return maximumSize;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void b(int size)
		{
			maximumSize = size;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual sbyte g()
		{
			return groupPolicy;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void b(sbyte policy)
		{
			groupPolicy = policy;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool h()
		{
			return fastMode;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(bool fast)
		{
			fastMode = fast;
		}

		/// <summary>
		/// True when there is no core, otherwise whatever the core answers.
		/// </summary>
		public virtual bool Gjns(RqtS settings)
		{
			return core == null || core.Gjns(settings);
		}

		/// <summary>
		/// Always returns true; the core's answer only decides whether rebalancing runs here. It
		/// runs when settings.f() exceeds 1 or settings.Vjew() is below graph.yAmf(), and then
		/// takes every parameter from settings before calling a(graph, dataMap).
		/// </summary>
		public virtual bool Bjna(zaldaNia.Algorithms.Graph graph, NqCc dataMap, RqtS settings)
		{
			bool proceed;
			if (core != null)
			{
				proceed = core.Bjna(graph, dataMap, settings);
			}
			else
			{
				proceed = true;
			}
			if (proceed && (settings.f() > 1 || settings.Vjew() < graph.yAmf()))
			{
				// Stored first so that every CanContinue check during the run uses the settings'
				// own stop test.
				runSettings = settings;
				this.a(settings.f());
				b(settings.Vjew());
				b(settings.BjeZ());
				// Fast mode is on only when settings.d() equals 1.
				this.a(settings.d() == 1);
				long duration = settings.c();
				this.a(duration);
				// Quality mode 1 needs a budget of at least 1000 and either yAmf() or vAmy() of
				// the graph at most 5000. A budget of 800, for example, always gives mode 0.
				if (duration >= 1000L && (graph.yAmf() <= 5000 || graph.vAmy() <= 5000))
				{
					this.a((sbyte)1);
				}
				else
				{
					this.a((sbyte)0);
				}
				this.a(graph, dataMap);
			}
			return true;
		}

		public override string ToString()
		{
			string text = "UniformClustering{core=";
			UqJ3 inner = core;
			// A null core prints as nothing, because string concatenation treats null as empty.
			string innerText = inner != null ? inner.ToString() : null;
			return text + innerText + "}";
		}

		/// <summary>
		/// Stored settings take priority, then the unlimited sentinel, then the elapsed time
		/// measured with gqw7.d() since startTime. With maximumDuration 500 and 600 elapsed, the
		/// result is false.
		/// </summary>
		private bool CanContinue()
		{
			if (runSettings != null)
			{
				return runSettings.b();
			}
			if (maximumDuration == 9223372036854775807L)
			{
				return true;
			}
			return gqw7.d() - startTime < maximumDuration;
		}

		/// <summary>
		/// Main pass. It builds the mirror tree and returns early when nothing needs doing.
		/// Otherwise it walks the tree nodes once, splitting or merging them, then prunes the tree
		/// and writes the parent data back to the original nodes.
		/// </summary>
		internal virtual void a(zaldaNia.Algorithms.Graph graph, NqCc dataMap)
		{
			// startTime anchors the elapsed-time check in CanContinue.
			startTime = gqw7.d();
			groupIds = graph.ijb7(nhPx.bhPo);
			ClusterTree hierarchy = new ClusterTree(this, graph, dataMap, groupPolicy);
			zaldaNia.Algorithms.Graph tree = hierarchy.Tree;
			bool swapped = false;
			// With inverted bounds, such as min 8 and max 3, the pass works with min 3 and max 8;
			// swapped makes sure the caller's values are restored.
			if (minimumSize > maximumSize)
			{
				SwapSizes();
				swapped = true;
			}
			// Early exit when the tree is too small, time is used up, the bounds are 0 and
			// int.MaxValue so nothing can violate them, or no node of nonzero size lies outside
			// the bounds. The tree is released and the swap undone here as well.
			if (tree.yAmf() < 3 || !CanContinue() || (minimumSize == 0 && maximumSize == int.MaxValue) || !HasSizeViolation(tree))
			{
				hierarchy.Release();
				if (swapped)
				{
					SwapSizes();
				}
				return;
			}
			// Depths from the root drive the visit order. DepthComparer negates aA0I.a, so nodes
			// are sorted in the reverse of aA0I.a's order on depth.
			NqCc depths = uhOT.chOk();
			hhlL.AhlD(tree, new Cqsf(hierarchy.GetRoot()), depths);
			Cqsf sortedNodes = new Cqsf(tree.Vjbm());
			sortedNodes.iqOg(new DepthComparer(depths));
			// Maps a tree node to its SharedEdgeInfo; it stays empty unless the block below fills
			// it.
			NqCc candidates = tree.IjbT();
			// Shared-edge statistics are built only for quality mode 1 without fast mode.
			// nodeEdges and edgePaths are scratch maps, released as soon as candidates is filled.
			if (qualityMode == 1 && !fastMode && CanContinue())
			{
				NqCc nodeEdges = tree.IjbT();
				XqXT edgePaths = graph.Cjb0();
				CollectEdgePaths(graph, hierarchy, nodeEdges, edgePaths);
				FillSharedEdgeInfo(tree, candidates, nodeEdges, edgePaths);
				tree.Djb6(nodeEdges);
				graph.Fjbv(edgePaths);
			}
			// Original nodes flagged true here are kept out of merge candidates and left in place
			// by SplitCluster. The provider may be null, in which case IsGroupNode reports false.
			IDataProvider groupNodes = graph.ijb7(nhPx.hhPg);
			// Collects nodes created, split, merged or moved in this pass, so the walk does not
			// handle them twice.
			oqwb processed = new oqwb();
			gqJh cursor = sortedNodes.iqsw();
			// The walk runs over the sorted snapshot, so groups created by SplitCluster are never
			// visited. It stops early once CanContinue turns false.
			while (cursor.vj5N() && CanContinue())
			{
				rAp6 node = cursor.qjnJ;
				if (!processed.Contains(node))
				{
					int degree = node.XApW();
					// An undersized node (size 1 up to minimumSize-1) grows by dissolving at least
					// two of its inner, non-group neighbours of size at most maximumSize into
					// their parents. Nodes of size 0 are ignored.
					if (degree > 0 && degree < minimumSize)
					{
						Cqsf neighbors = new Cqsf(node.LApb());
						Cqsf mergeable = new Cqsf();
						gqJh neighborCursor = neighbors.iqsw();
						while (neighborCursor.vj5N())
						{
							rAp6 neighbor = neighborCursor.qjnJ;
							if (neighbor.XApW() <= maximumSize && hierarchy.IsInner(neighbor) && !IsGroupNode(neighbor, hierarchy, groupNodes))
							{
								mergeable.Add(neighbor);
							}
							neighborCursor.fj57();
						}
						// A single candidate is not merged, because merging always works on pairs.
						if (mergeable.Count >= 2)
						{
							MergeClusters(tree, mergeable, hierarchy, candidates, processed);
						}
					}
					else if (node.XApW() > maximumSize)
					{
						SplitCluster(tree, node, hierarchy, groupNodes, processed);
					}
				}
				cursor.fj57();
			}
			// candidates is not needed once the walk has ended.
			tree.Djb6(candidates);
			// Pruning runs after every split and merge, so clusters that those steps emptied or
			// left with one child are removed too.
			RemoveTrivialClusters(tree, hierarchy);
			// Write-back: each original node's BqXD gets the data of its tree parent as its new
			// parent through bjnM. Nodes without data are skipped.
			gqJh originalNodes = graph.Vjbm();
			while (originalNodes.vj5N())
			{
				rAp6 original = originalNodes.qjnJ;
				BqXD data = (BqXD)dataMap.Get(original);
				if (data != null)
				{
					rAp6 parent = hierarchy.GetParent(hierarchy.GetTreeNode(original));
					if (parent != null)
					{
						BqXD parentData = hierarchy.GetData(parent);
						data.bjnM(parentData);
					}
				}
				originalNodes.fj57();
			}
			hierarchy.Release();
			if (swapped)
			{
				SwapSizes();
			}
		}

		/// <summary>
		/// For each tree node that has an edge list, counts how often each other tree node lies on
		/// the same edge paths. If edges e1 and e2 both have paths through X and Y, X's info lists
		/// Y once in Neighbors with a count of 2. Nodes without an edge list get no entry in
		/// candidates.
		/// </summary>
		private void FillSharedEdgeInfo(zaldaNia.Algorithms.Graph tree, NqCc candidates, IDataProvider nodeEdges, IDataProvider edgePaths)
		{
			gqJh cursor = tree.Vjbm();
			while (cursor.vj5N())
			{
				rAp6 node = cursor.qjnJ;
				Phhn edges = (Phhn)nodeEdges.Get(node);
				if (edges != null)
				{
					SharedEdgeInfo info = new SharedEdgeInfo(node);
					oqwb seen = new oqwb();
					fqJR edgeCursor = edges.thhs();
					while (edgeCursor.vj5N())
					{
						zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
						gqJh pathCursor = ((Cqsf)edgePaths.Get(edge)).iqsw();
						while (pathCursor.vj5N())
						{
							rAp6 other = pathCursor.qjnJ;
							if (!node.Equals(other))
							{
								// seen keeps Neighbors free of duplicates, while Counts still
								// counts every shared path.
								if (seen.Add(other))
								{
									info.Neighbors.Add(other);
								}
								NqCc counts = info.Counts;
								counts.SetInt(other, counts.GetInt(other) + 1);
							}
							pathCursor.fj57();
						}
						edgeCursor.fj57();
					}
					candidates.Set(node, info);
				}
				cursor.fj57();
			}
		}

		/// <summary>
		/// Removes inner nodes with fewer than two children. A node with one child first hands that
		/// child, with its data link, to its own parent. A childless node is simply deleted.
		/// </summary>
		private void RemoveTrivialClusters(zaldaNia.Algorithms.Graph tree, ClusterTree hierarchy)
		{
			gqJh cursor = hierarchy.InnerNodes.iqsw();
			while (cursor.vj5N())
			{
				rAp6 node = cursor.qjnJ;
				if (node.XApW() < 2)
				{
					bool remove = true;
					// Under policy 2, a node is kept only when its parent has an assigned group
					// and the node has a different, non-null one. Parent group A with node group B
					// keeps the node; A with A removes it.
					if (groupPolicy == 2)
					{
						rAp6 parent = hierarchy.GetParent(node);
						object parentGroup;
						if (parent == null)
						{
							parentGroup = null;
						}
						else
						{
							parentGroup = hierarchy.GetAssignedGroup(parent);
						}
						if (parentGroup != null)
						{
							object nodeGroup = hierarchy.GetAssignedGroup(node);
							if (nodeGroup != null)
							{
								remove = parentGroup.Equals(nodeGroup);
							}
							else
							{
								remove = true;
							}
						}
					}
					if (remove)
					{
						if (node.XApW() == 1)
						{
							rAp6 child = node.LApb().qjnJ;
							rAp6 parent = hierarchy.GetParent(node);
							if (parent != null)
							{
								tree.xjbG(node.aApi(child), parent, child);
								LinkData(child, parent, hierarchy);
								// The parent inherits the removed node's group only if it has none
								// of its own.
								if (groupPolicy == 2 && hierarchy.GetAssignedGroup(parent) == null && hierarchy.GetAssignedGroup(node) != null)
								{
									hierarchy.SetAssignedGroup(parent, hierarchy.GetAssignedGroup(node));
								}
							}
						}
						tree.ejbq(node);
					}
				}
				cursor.fj57();
			}
		}

		/// <summary>
		/// Moves the children of an oversized cluster under new group nodes, with the group count
		/// and per-group size derived from the bounds. With min 2, max 6, an averageSize of 4 and
		/// 20 children, estimate is 5, so groupCount is 4 and perGroup is max(20/4, 2) = 5. That
		/// gives four groups of five under the cluster.
		/// </summary>
		private void SplitCluster(zaldaNia.Algorithms.Graph tree, rAp6 cluster, ClusterTree hierarchy, IDataProvider groupNodes, oqwb processed)
		{
			int size = hierarchy.Degree(cluster);
			int averageSize = gqw7.a((maximumSize + minimumSize) * 0.5);
			int estimate = size / averageSize;
			int groupCount;
			if (estimate < minimumSize)
			{
				groupCount = minimumSize;
			}
			else if (estimate > maximumSize)
			{
				groupCount = maximumSize;
			}
			else
			{
				groupCount = averageSize;
			}
			int perGroup = Math.Max(size / groupCount, minimumSize);
			// If an even share would still reach maximumSize, one group fewer is used and each
			// holds maximumSize-1 children. The children left over then go into overflow groups.
			if (size / groupCount >= maximumSize)
			{
				groupCount = Math.Max(groupCount - 1, 1);
				perGroup = Math.Max(maximumSize - 1, 1);
			}
			int assigned = 0;
			rAp6 group = null;
			BqXD templateData = hierarchy.GetData(cluster);
			// The child edges are copied before the loop changes them. When groupNodes is set,
			// leaf children that are group nodes are left out and stay directly under the cluster.
			Phhn childEdges;
			if (groupNodes == null)
			{
				childEdges = new Phhn(cluster.BApE(null));
			}
			else
			{
				childEdges = new Phhn();
				fqJR edges = cluster.BApE(null);
				while (edges.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					rAp6 target = edge.Target;
					if (hierarchy.IsInner(target) || !IsGroupNode(target, hierarchy, groupNodes))
					{
						childEdges.Add(edge);
					}
					edges.fj57();
				}
			}
			Cqsf openGroups = new Cqsf();
			Cqsf fullGroups = new Cqsf();
			rAp6 attachTo = null;
			fqJR children = childEdges.thhs();
			while (children.vj5N())
			{
				zaldaNia.Algorithms.Edge childEdge = children.SjnK;
				rAp6 child = childEdge.Target;
				// A new group starts with the first child and after every perGroup children. The
				// first groupCount groups hang under the cluster. Later ones are overflow groups
				// hung under attachTo, which starts as the first group and moves on to groups
				// taken from openGroups; openGroups falls back to fullGroups when it runs empty.
				if (group == null || assigned % perGroup == 0)
				{
					group = tree.tjbA();
					BqXD groupData;
					if (assigned < perGroup * groupCount)
					{
						tree.fjbV(cluster, group);
						// Each new group's data is a new BqXD built from the template with true,
						// and SetData also records its inner flag.
						groupData = new BqXD(templateData, true);
						hierarchy.SetData(group, groupData);
						openGroups.Add(group);
						if (assigned == 0)
						{
							attachTo = group;
						}
					}
					else
					{
						if (attachTo == null)
						{
							if (openGroups.Count <= 0)
							{
								openGroups.WqOY(fullGroups);
								fullGroups = new Cqsf();
							}
							attachTo = openGroups.GqsS();
						}
						fullGroups.Add(group);
						templateData = hierarchy.GetData(attachTo);
						tree.fjbV(attachTo, group);
						groupData = new BqXD(templateData, true);
						hierarchy.SetData(group, groupData);
					}
					hierarchy.InnerNodes.Add(group);
					processed.Add(group);
				}
				// The child is detached from the cluster and reattached under its group, and its
				// BqXD is linked to the group's data.
				tree.kjbl(childEdge);
				tree.fjbV(group, child);
				LinkData(child, group, hierarchy);
				// Under policy 2, the group takes the group id of each leaf child it receives, so
				// the last such leaf decides.
				if (groupPolicy == 2 && groupIds != null && !hierarchy.IsInner(child))
				{
					object groupId = hierarchy.GetGroupId(child);
					if (groupId != null)
					{
						hierarchy.SetAssignedGroup(group, groupId);
					}
				}
				if (assigned >= perGroup * groupCount)
				{
					// During overflow, attachTo moves to the next open group once it holds
					// maximumSize children.
					if (attachTo.XApW() == maximumSize && !attachTo.Equals(group) && openGroups.Count > 0)
					{
						attachTo = openGroups.GqsS();
					}
					else if (openGroups.Count == 0)
					{
						openGroups = fullGroups;
					}
				}
				processed.Add(child);
				assigned++;
				children.fj57();
			}
			// The cluster's assigned group is recomputed from its remaining leaf neighbours: it is
			// cleared, then set to the first non-null group id found.
			if (groupPolicy == 2 && groupIds != null && hierarchy.GetAssignedGroup(cluster) != null)
			{
				hierarchy.SetAssignedGroup(cluster, (object)null);
				gqJh neighbors = cluster.LApb();
				while (neighbors.vj5N())
				{
					rAp6 neighbor = neighbors.qjnJ;
					if (!hierarchy.IsInner(neighbor))
					{
						object groupId = hierarchy.GetGroupId(neighbor);
						if (groupId != null)
						{
							hierarchy.SetAssignedGroup(cluster, groupId);
							return;
						}
					}
					neighbors.fj57();
				}
			}
		}

		/// <summary>
		/// Dissolves pairs of clusters into their parents until fewer than two remain or a step
		/// reports done. In the helpers, true means stop: TryMergePair returns false after a
		/// successful merge.
		/// </summary>
		private void MergeClusters(zaldaNia.Algorithms.Graph tree, Cqsf clusters, ClusterTree hierarchy, NqCc candidates, oqwb processed)
		{
			// With more than two clusters and no fast mode, the list is sorted by XApW count with
			// DegreeComparer.
			if (clusters.Count > 2 && !fastMode)
			{
				clusters.iqOg(new DegreeComparer());
			}
			bool done = false;
			bool sequential;
			// Sequential first-fit merging is forced in fast mode or outside quality mode 1.
			// Otherwise it is chosen once time runs out, and the choice is rechecked after each
			// quality step.
			if (fastMode || qualityMode != 1)
			{
				sequential = true;
			}
			else
			{
				sequential = !CanContinue();
			}
			while (!done && clusters.Count > 1)
			{
				if (clusters.Count == 2)
				{
					done = TryMergePair(tree, clusters.CqsZ(), clusters.mqsy(), clusters, hierarchy, processed);
				}
				else if (sequential)
				{
					done = MergeFirstFitting(tree, clusters, hierarchy, processed);
				}
				else if (qualityMode == 1)
				{
					rAp6 smallest;
					// If the first cluster is still below minimumSize, merging centres on it;
					// otherwise the best pair by shared-edge count across all clusters is tried.
					if (clusters.CqsZ().XApW() < minimumSize)
					{
						smallest = clusters.CqsZ();
					}
					else
					{
						smallest = null;
					}
					if (smallest != null)
					{
						done = MergeAround(tree, smallest, clusters, candidates, hierarchy, processed);
					}
					else
					{
						SharedEdgeInfo[] infos = new SharedEdgeInfo[clusters.Count];
						int index = 0;
						gqJh cursor = clusters.iqsw();
						while (cursor.vj5N())
						{
							rAp6 node = cursor.qjnJ;
							infos[index] = (SharedEdgeInfo)candidates.Get(node);
							cursor.fj57();
							index++;
						}
						// remaining limits FindBestPair to clusters that have not been merged yet.
						oqwb remaining = new oqwb(clusters);
						Cqsf pair = FindBestPair(infos, hierarchy, remaining);
						if (pair.Count == 0)
						{
							done = true;
						}
						else
						{
							done = TryMergePair(tree, pair.CqsZ(), pair.mqsy(), clusters, hierarchy, processed);
						}
					}
					sequential = !CanContinue();
				}
			}
		}

		/// <summary>
		/// Exchanges the bounds; a(graph, dataMap) applies it in pairs, so the fields end as they
		/// started.
		/// </summary>
		private void SwapSizes()
		{
			int size = minimumSize;
			minimumSize = maximumSize;
			maximumSize = size;
		}

		/// <summary>
		/// Tree nodes created during the pass have no original node and so never count as group
		/// nodes.
		/// </summary>
		private bool IsGroupNode(rAp6 node, ClusterTree hierarchy, IDataProvider groupNodes)
		{
			if (groupNodes != null)
			{
				rAp6 original = hierarchy.GetOriginal(node);
				if (original != null)
				{
					return groupNodes.GetBool(original);
				}
			}
			return false;
		}

		/// <summary>
		/// True as soon as any tree node of nonzero size lies above maximumSize or below
		/// minimumSize; size 0 never counts. With bounds 2 to 5, sizes 0, 3 and 6 give true because
		/// of the 6.
		/// </summary>
		private bool HasSizeViolation(zaldaNia.Algorithms.Graph tree)
		{
			gqJh cursor = tree.Vjbm();
			while (cursor.vj5N())
			{
				int degree = cursor.qjnJ.XApW();
				if (degree != 0)
				{
					if (degree > maximumSize)
					{
						return true;
					}
					if (degree < minimumSize)
					{
						return true;
					}
				}
				cursor.fj57();
			}
			return false;
		}

		/// <summary>
		/// Sets node's BqXD parent to the data of parent via bjnM; nodes without data are left
		/// unchanged.
		/// </summary>
		private void LinkData(rAp6 node, rAp6 parent, ClusterTree hierarchy)
		{
			BqXD data = hierarchy.GetData(node);
			if (data != null)
			{
				BqXD parentData = hierarchy.GetData(parent);
				data.bjnM(parentData);
			}
		}

		/// <summary>
		/// Scans each info's neighbours that are still in remaining and keeps the pair with the
		/// highest shared count that CanMerge accepts. The comparison is strict, so on ties the
		/// first pair found wins. An empty result means no mergeable pair exists.
		/// </summary>
		private Cqsf FindBestPair(SharedEdgeInfo[] infos, ClusterTree hierarchy, oqwb remaining)
		{
			Cqsf result = new Cqsf();
			rAp6 first = null;
			rAp6 second = null;
			int best = -2147483648;
			for (int i = 0; i < infos.Length; i++)
			{
				SharedEdgeInfo info = infos[i];
				if (info != null)
				{
					rAp6 node = info.Node;
					gqJh cursor = info.Neighbors.iqsw();
					while (cursor.vj5N())
					{
						rAp6 other = cursor.qjnJ;
						if (remaining.Contains(other))
						{
							int count = info.Counts.GetInt(other);
							if (best < count && CanMerge(node, other, hierarchy))
							{
								best = Math.Max(best, count);
								first = node;
								second = other;
							}
						}
						cursor.fj57();
					}
				}
			}
			if (first != null && second != null)
			{
				result.Add(first);
				result.Add(second);
			}
			return result;
		}

		/// <summary>
		/// Estimates the size of first's parent after both clusters dissolve into it: the parent
		/// loses two children and gains all of theirs. With sizes 3 and 2 and a parent of size 4,
		/// the total is 3+2+2 = 7, allowed only if maximumSize is at least 7. The group rules must
		/// also agree.
		/// </summary>
		private bool CanMerge(rAp6 first, rAp6 second, ClusterTree hierarchy)
		{
			rAp6 parent = hierarchy.GetParent(first);
			int firstSize = hierarchy.Degree(first);
			int secondSize = hierarchy.Degree(second);
			int parentSize = hierarchy.Degree(parent);
			int total = firstSize + secondSize + (parentSize - 2);
			return total <= maximumSize && GroupsCompatible(first, second, hierarchy);
		}

		/// <summary>
		/// Applies only under policy 2 with groupIds. Each node's effective group is its own id or
		/// its assigned group, and a node whose two differ is rejected. Two different effective
		/// groups are rejected. Otherwise the merge is allowed when both are empty, when the parent
		/// has no assigned group, or when one effective group equals the parent's.
		/// </summary>
		private bool GroupsCompatible(rAp6 first, rAp6 second, ClusterTree hierarchy)
		{
			if (groupPolicy != 2 || groupIds == null)
			{
				return true;
			}
			object firstId = hierarchy.GetGroupId(first);
			object firstAssigned = hierarchy.GetAssignedGroup(first);
			object firstGroup;
			if (firstId != null && firstAssigned != null)
			{
				if (!firstAssigned.Equals(firstId))
				{
					return false;
				}
				firstGroup = firstId;
			}
			else if (firstId == null)
			{
				firstGroup = firstAssigned;
			}
			else
			{
				firstGroup = firstId;
			}
			object secondId = hierarchy.GetGroupId(second);
			object secondAssigned = hierarchy.GetAssignedGroup(second);
			object secondGroup;
			if (secondId != null && secondAssigned != null)
			{
				if (!secondAssigned.Equals(secondId))
				{
					return false;
				}
				secondGroup = secondId;
			}
			else if (secondId == null)
			{
				secondGroup = secondAssigned;
			}
			else
			{
				secondGroup = secondId;
			}
			if (firstGroup == null && secondGroup == null)
			{
				return true;
			}
			if (firstGroup != null && secondGroup != null && !firstGroup.Equals(secondGroup))
			{
				return false;
			}
			rAp6 parent = hierarchy.GetParent(first);
			object parentGroup = hierarchy.GetAssignedGroup(parent);
			if (parentGroup == null)
			{
				return true;
			}
			if (firstGroup != null && firstGroup.Equals(parentGroup))
			{
				return true;
			}
			if (secondGroup == null)
			{
				return false;
			}
			return secondGroup.Equals(parentGroup);
		}

		/// <summary>
		/// Uses the parent of the first cluster for every size check. low stays at 0 while high
		/// walks down, so nodes[0] is paired with the others from the end inward. The first pair
		/// whose combined size fits goes to TryMergePair; if none fits, the result is true, meaning
		/// stop.
		/// </summary>
		private bool MergeFirstFitting(zaldaNia.Algorithms.Graph tree, Cqsf clusters, ClusterTree hierarchy, oqwb processed)
		{
			rAp6[] nodes = clusters.Mqs4();
			rAp6 parent = hierarchy.GetParent(nodes[0]);
			int low = 0;
			int high = nodes.Length - 1;
			while (low < high)
			{
				rAp6 first = nodes[low];
				rAp6 second = nodes[high];
				int firstSize = hierarchy.Degree(first);
				int secondSize = hierarchy.Degree(second);
				int parentSize = hierarchy.Degree(parent);
				if (firstSize + secondSize + (parentSize - 2) <= maximumSize)
				{
					return TryMergePair(tree, first, second, clusters, hierarchy, processed);
				}
				high--;
			}
			return true;
		}

		/// <summary>
		/// Weights each cluster by how many edge paths it shares with preferred and sorts preferred
		/// to the front with PreferredNodeComparer. MergeFirstFitting then pairs preferred with the
		/// others. Clusters without an info get no weight entry.
		/// </summary>
		private bool MergeAround(zaldaNia.Algorithms.Graph tree, rAp6 preferred, Cqsf clusters, NqCc candidates, ClusterTree hierarchy, oqwb processed)
		{
			NqCc weights = uhOT.chOk();
			gqJh cursor = clusters.iqsw();
			while (cursor.vj5N())
			{
				rAp6 node = cursor.qjnJ;
				SharedEdgeInfo info = (SharedEdgeInfo)candidates.Get(node);
				if (info != null)
				{
					weights.SetInt(node, info.Counts.GetInt(preferred));
				}
				cursor.fj57();
			}
			clusters.iqOg(new PreferredNodeComparer(preferred, weights));
			return MergeFirstFitting(tree, clusters, hierarchy, processed);
		}

		/// <summary>
		/// Both clusters are dissolved into their parents, removed from the list and from the tree,
		/// and marked processed; false tells MergeClusters to keep going. A pair that fails
		/// CanMerge yields true, which ends merging for this list.
		/// </summary>
		private bool TryMergePair(zaldaNia.Algorithms.Graph tree, rAp6 first, rAp6 second, Cqsf clusters, ClusterTree hierarchy, oqwb processed)
		{
			if (CanMerge(first, second, hierarchy))
			{
				DissolveIntoParent(tree, first, hierarchy);
				DissolveIntoParent(tree, second, hierarchy);
				clusters.Remove(first);
				clusters.Remove(second);
				processed.Add(first);
				processed.Add(second);
				tree.ejbq(first);
				tree.ejbq(second);
				return false;
			}
			return true;
		}

		/// <summary>
		/// For each graph edge, records in edgePaths the tree nodes strictly below the common
		/// ancestor of its endpoints' parents, on both sides, and lists the edge once for each such
		/// node in nodeEdges. When both endpoints share a parent, that parent is the common
		/// ancestor and nothing is recorded. It relies on the ancestor lists cached at build time,
		/// so it must run before the tree is edited.
		/// </summary>
		private static void CollectEdgePaths(zaldaNia.Algorithms.Graph graph, ClusterTree hierarchy, NqCc nodeEdges, XqXT edgePaths)
		{
			zaldaNia.Algorithms.Graph tree = hierarchy.Tree;
			// Per-node scratch set that keeps nodeEdges free of duplicate edges; it is released at
			// the end.
			NqCc registered = tree.IjbT();
			gqJh cursor = tree.Vjbm();
			while (cursor.vj5N())
			{
				rAp6 node = cursor.qjnJ;
				if (nodeEdges.Get(node) == null)
				{
					nodeEdges.Set(node, new Phhn());
					registered.Set(node, new oqwb());
				}
				cursor.fj57();
			}
			fqJR edgeCursor = graph.Cjbp();
			while (edgeCursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
				edgePaths.Set(edge, new Cqsf());
				edgeCursor.fj57();
			}
			edgeCursor = graph.Cjbp();
			while (edgeCursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
				rAp6 sourceNode = hierarchy.GetTreeNode(edge.Source);
				rAp6 targetNode = hierarchy.GetTreeNode(edge.Target);
				rAp6 sourceParent = hierarchy.GetParent(sourceNode);
				rAp6 targetParent = hierarchy.GetParent(targetNode);
				if (sourceParent != null && targetParent != null)
				{
					rAp6 common = hierarchy.CommonAncestor(sourceParent, targetParent);
					AddEdgePath(edge, hierarchy.GetAncestors(sourceParent), common, nodeEdges, registered, edgePaths);
					if (!sourceParent.Equals(targetParent))
					{
						AddEdgePath(edge, hierarchy.GetAncestors(targetParent), common, nodeEdges, registered, edgePaths);
					}
				}
				edgeCursor.fj57();
			}
			tree.Djb6(registered);
		}

		/// <summary>
		/// Walks the ancestor list from the starting node upward and stops before reaching stop. If
		/// stop is not in the list, for example when it is null, the whole chain is used.
		/// </summary>
		private static void AddEdgePath(zaldaNia.Algorithms.Edge edge, Cqsf ancestors, rAp6 stop, NqCc nodeEdges, NqCc registered, XqXT edgePaths)
		{
			gqJh cursor = ancestors.iqsw();
			while (cursor.vj5N())
			{
				rAp6 node = cursor.qjnJ;
				if (node.Equals(stop))
				{
					break;
				}
				oqwb seen = (oqwb)registered.Get(node);
				if (seen.Add(edge))
				{
					((Phhn)nodeEdges.Get(node)).Add(edge);
				}
				((Cqsf)edgePaths.Get(edge)).Add(node);
				cursor.fj57();
			}
		}

		/// <summary>
		/// Moves each child of cluster to cluster's parent and relinks their data. It then
		/// recomputes the parent's assigned group from its leaf neighbours, where the last non-null
		/// group id found wins. The cluster node itself stays in the tree; callers delete it.
		/// </summary>
		private void DissolveIntoParent(zaldaNia.Algorithms.Graph tree, rAp6 cluster, ClusterTree hierarchy)
		{
			rAp6 parent = hierarchy.GetParent(cluster);
			Phhn childEdges = new Phhn(cluster.BApE(null));
			fqJR edges = childEdges.thhs();
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				rAp6 child = edge.Target;
				tree.xjbG(edge, parent, child);
				LinkData(child, parent, hierarchy);
				edges.fj57();
			}
			hierarchy.SetAssignedGroup(parent, (object)null);
			gqJh neighbors = parent.LApb();
			while (neighbors.vj5N())
			{
				rAp6 neighbor = neighbors.qjnJ;
				if (!hierarchy.IsInner(neighbor))
				{
					object groupId = hierarchy.GetGroupId(neighbor);
					if (groupId != null)
					{
						hierarchy.SetAssignedGroup(parent, groupId);
					}
				}
				neighbors.fj57();
			}
			// Only clusters whose data is marked inner are dropped from InnerNodes.
			if (hierarchy.GetData(cluster).qqXI)
			{
				hierarchy.InnerNodes.Remove(cluster);
			}
		}

		/// <summary>
		/// Puts preferred first, then orders the rest by weights in the reverse of aA0I.a's order.
		/// </summary>
		internal class PreferredNodeComparer : IComparer<object>
		{
			private rAp6 preferred;

			private NqCc weights;

			public PreferredNodeComparer(rAp6 preferred, NqCc weights)
			{
				this.preferred = preferred;
				this.weights = weights;
			}

			public virtual int Compare(object x, object y)
			{
				rAp6 first = (rAp6)x;
				rAp6 second = (rAp6)y;
				if (first.Equals(preferred))
				{
					return -1;
				}
				if (second.Equals(preferred))
				{
					return 1;
				}
				return -aA0I.a(weights.GetInt(first), weights.GetInt(second));
			}
		}

		/// <summary>
		/// Separate tree mirroring the BqXD parent chains: one tree node per graph node plus one
		/// per ancestor BqXD, under a synthetic root. It keeps lookups between graph nodes, tree
		/// nodes and data, cached ancestor lists, inner flags and group ids. Most of these are maps
		/// registered on the two graphs and freed together by Release.
		/// </summary>
		private class ClusterTree
		{
			private readonly zaldaNia.Algorithms.Graph sourceGraph;

			internal readonly zaldaNia.Algorithms.Graph Tree;

			internal readonly Cqsf InnerNodes;

			private readonly NqCc treeNodeOf;

			private readonly NqCc originalNodeOf;

			private readonly NqCc originalData;

			private readonly NqCc nodeData;

			/// <summary>
			/// Resolves a BqXD found in a parent chain to the tree node already created for it.
			/// </summary>
			private readonly Bqwq treeNodeByData;

			/// <summary>
			/// Each node's list starts with the node itself and runs up to the root. It is computed
			/// once in Build and not updated by later edits.
			/// </summary>
			private readonly NqCc ancestorsOf;

			/// <summary>
			/// Backs IsInner; SetData keeps it in step with the data's qqXI flag.
			/// </summary>
			private readonly NqCc innerFlags;

			private readonly sbyte policy;

			/// <summary>
			/// A node's own group id, read from the owner's groupIds for tree nodes that have an
			/// original.
			/// </summary>
			private readonly NqCc groupIdOf;

			/// <summary>
			/// The group a cluster takes on from its leaf children, kept up to date by the split,
			/// merge and prune steps.
			/// </summary>
			private readonly NqCc assignedGroupOf;

			private rAp6 root;

			private readonly cqnA owner;

			internal ClusterTree(cqnA owner, zaldaNia.Algorithms.Graph graph, IDataProvider dataMap, sbyte policy)
			{
				this.owner = owner;
				this.sourceGraph = graph;
				this.treeNodeOf = graph.IjbT();
				this.originalData = graph.IjbT();
				this.Tree = new zaldaNia.Algorithms.Graph();
				this.originalNodeOf = this.Tree.IjbT();
				this.InnerNodes = new Cqsf();
				this.nodeData = this.Tree.IjbT();
				this.treeNodeByData = new Bqwq();
				this.ancestorsOf = this.Tree.IjbT();
				this.policy = policy;
				this.groupIdOf = this.Tree.IjbT();
				this.assignedGroupOf = this.Tree.IjbT();
				this.innerFlags = this.Tree.IjbT();
				this.Build(graph, dataMap);
			}

			/// <summary>
			/// Works in two passes: first a tree node for each graph node, then the parent links,
			/// found by climbing each data's gjnb chain.
			/// </summary>
			private void Build(zaldaNia.Algorithms.Graph graph, IDataProvider dataMap)
			{
				// An empty graph leaves root null.
				if (graph.yAmf() == 0)
				{
					return;
				}
				rAp6 rootNode = this.Tree.tjbA();
				BqXD rootData = new BqXD((BqXD)null, true);
				this.nodeData.Set(rootNode, rootData);
				this.innerFlags.SetBool(rootNode, true);
				this.InnerNodes.Add(rootNode);
				gqJh nodes = graph.Vjbm();
				while (nodes.vj5N())
				{
					rAp6 node = nodes.qjnJ;
					BqXD data = (BqXD)dataMap.Get(node);
					this.originalData.Set(node, data);
					rAp6 treeNode = this.Tree.tjbA();
					this.treeNodeOf.Set(node, treeNode);
					this.originalNodeOf.Set(treeNode, node);
					if (data.qqXI)
					{
						this.InnerNodes.Add(treeNode);
						this.innerFlags.SetBool(treeNode, true);
					}
					this.treeNodeByData.set_Item(data, treeNode);
					this.nodeData.Set(treeNode, data);
					nodes.fj57();
				}
				// seen places each BqXD once. Climbing stops at the first data already placed and
				// links under its tree node; a chain that ends without one is hung under the root.
				oqwb seen = new oqwb();
				nodes = graph.Vjbm();
				while (nodes.vj5N())
				{
					rAp6 node = nodes.qjnJ;
					BqXD data = (BqXD)dataMap.Get(node);
					if (seen.Add(data))
					{
						rAp6 child = (rAp6)this.treeNodeOf.Get(node);
						if (data == null)
						{
							this.Tree.fjbV(rootNode, child);
						}
						else
						{
							BqXD parentData = data.gjnb;
							if (parentData == null)
							{
								this.Tree.fjbV(rootNode, child);
							}
							else
							{
								while (parentData != null)
								{
									if (seen.Add(parentData))
									{
										rAp6 parent = (rAp6)this.treeNodeByData.get_Item(parentData);
										// A new tree node is made when none is stored for this
										// data or SjbO rejects the stored one.
										if (parent == null || !this.Tree.SjbO(parent))
										{
											parent = this.Tree.tjbA();
											if (parentData.qqXI)
											{
												this.InnerNodes.Add(parent);
												this.innerFlags.SetBool(parent, true);
											}
											this.treeNodeByData.set_Item(parentData, parent);
											this.nodeData.Set(parent, parentData);
										}
										this.Tree.fjbV(parent, child);
										parentData = parentData.gjnb;
										child = parent;
										if (parentData == null)
										{
											this.Tree.fjbV(rootNode, child);
										}
									}
									else
									{
										rAp6 existing = (rAp6)this.treeNodeByData.get_Item(parentData);
										this.Tree.fjbV(existing, child);
										break;
									}
								}
							}
						}
					}
					nodes.fj57();
				}
				// A synthetic root with a single child is dropped, and that child becomes the
				// root.
				if (rootNode.XApW() == 1)
				{
					rAp6 obsoleteRoot = rootNode;
					rootNode = rootNode.GApt.Target;
					this.Tree.ejbq(obsoleteRoot);
					this.InnerNodes.Remove(obsoleteRoot);
				}
				this.root = rootNode;
				// Ancestor lists are collected only after the root is final, because they follow
				// the parent links.
				gqJh treeNodes = this.Tree.Vjbm();
				while (treeNodes.vj5N())
				{
					rAp6 treeNode = treeNodes.qjnJ;
					this.ancestorsOf.Set(treeNode, this.CollectAncestors(treeNode));
					treeNodes.fj57();
				}
				// Group ids are read only under policy 2 and only when the owner found a groupIds
				// provider.
				if (this.policy != 2 || this.owner.groupIds == null)
				{
					return;
				}
				// Visits the tree from the root and gives each node that has an original its group
				// id. Then each visited node takes as its assigned group the id of its first
				// non-inner child that has one.
				Cqsf pending = new Cqsf(rootNode);
				Cqsf visited = new Cqsf();
				while (!pending.kqOp())
				{
					rAp6 current = pending.GqsS();
					visited.zqOU(current);
					fqJR edges = current.BApE(null);
					while (edges.vj5N())
					{
						rAp6 target = edges.SjnK.Target;
						pending.zqOU(target);
						rAp6 original = (rAp6)this.originalNodeOf.Get(target);
						if (original != null)
						{
							this.SetGroupId(target, this.owner.groupIds.Get(original));
						}
						edges.fj57();
					}
				}
				gqJh visitedCursor = visited.iqsw();
				while (visitedCursor.vj5N())
				{
					rAp6 inner = visitedCursor.qjnJ;
					fqJR edges = inner.BApE(null);
					while (edges.vj5N())
					{
						rAp6 target = edges.SjnK.Target;
						if (!((BqXD)this.nodeData.Get(target)).qqXI)
						{
							object groupId = this.groupIdOf.Get(target);
							if (groupId != null)
							{
								this.SetAssignedGroup(inner, groupId);
								break;
							}
						}
						edges.fj57();
					}
					visitedCursor.fj57();
				}
			}

			internal virtual int Degree(rAp6 node)
			{
				return node.XApW();
			}

			public virtual object GetGroupId(rAp6 node)
			{
				return this.groupIdOf.Get(node);
			}

			public virtual void SetGroupId(rAp6 node, object groupId)
			{
				this.groupIdOf.Set(node, groupId);
			}

			public virtual object GetAssignedGroup(rAp6 node)
			{
				return this.assignedGroupOf.Get(node);
			}

			public virtual void SetAssignedGroup(rAp6 node, object groupId)
			{
				this.assignedGroupOf.Set(node, groupId);
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual rAp6 GetRoot()
			{
				return this.root;
			}

			public virtual bool IsInner(rAp6 node)
			{
				return this.innerFlags.GetBool(node);
			}

			/// <summary>
			/// Returns the root when either node is the root, which has a one-entry list. Otherwise
			/// it returns the first entry of first's list that also occurs in second's, the nearest
			/// shared ancestor because the lists run upward. A node counts as its own ancestor, so
			/// for a parent and its child the parent is returned.
			/// </summary>
			internal rAp6 CommonAncestor(rAp6 first, rAp6 second)
			{
				rAp6 result = null;
				Cqsf firstAncestors = this.GetAncestors(first);
				Cqsf secondAncestors = this.GetAncestors(second);
				if (firstAncestors.Count == 1)
				{
					result = firstAncestors.CqsZ();
				}
				else
				{
					if (secondAncestors.Count == 1)
					{
						result = secondAncestors.CqsZ();
					}
					else
					{
						oqwb lookup = new oqwb(secondAncestors);
						gqJh cursor = firstAncestors.iqsw();
						while (cursor.vj5N())
						{
							rAp6 node = cursor.qjnJ;
							if (lookup.Contains(node))
							{
								result = node;
								break;
							}
							cursor.fj57();
						}
					}
				}
				return result;
			}

			internal virtual Cqsf GetAncestors(rAp6 node)
			{
				return (Cqsf)this.ancestorsOf.Get(node);
			}

			private Cqsf CollectAncestors(rAp6 node)
			{
				Cqsf ancestors = new Cqsf();
				ancestors.Add(node);
				rAp6 parent = this.GetParent(node);
				while (parent != null)
				{
					ancestors.Add(parent);
					parent = this.GetParent(parent);
				}
				return ancestors;
			}

			/// <summary>
			/// Takes the other end of node's CApn edge; null when there is none, which marks the
			/// root.
			/// </summary>
			internal virtual rAp6 GetParent(rAp6 node)
			{
				zaldaNia.Algorithms.Edge edge = node.CApn;
				if (edge != null)
				{
					return edge.jAye(node);
				}
				return null;
			}

			internal rAp6 GetOriginal(rAp6 node)
			{
				return (rAp6)this.originalNodeOf.Get(node);
			}

			/// <summary>
			/// Throws InvalidOperationException for a graph node that has no tree node mapped.
			/// </summary>
			internal rAp6 GetTreeNode(rAp6 node)
			{
				rAp6 treeNode = (rAp6)this.treeNodeOf.Get(node);
				if (treeNode == null)
				{
					throw new System.InvalidOperationException();
				}
				return treeNode;
			}

			internal virtual BqXD GetData(rAp6 node)
			{
				return (BqXD)this.nodeData.Get(node);
			}

			/// <summary>
			/// Also updates the inner flag, so nodes created by SplitCluster count as inner
			/// according to their data.
			/// </summary>
			internal virtual void SetData(rAp6 node, BqXD data)
			{
				this.nodeData.Set(node, data);
				this.innerFlags.SetBool(node, data.qqXI);
			}

			/// <summary>
			/// Frees the maps registered on the source graph and on Tree; a(graph, dataMap) calls
			/// it on each exit path, after its last lookup.
			/// </summary>
			public virtual void Release()
			{
				this.sourceGraph.Djb6(this.treeNodeOf);
				this.sourceGraph.Djb6(this.originalData);
				this.Tree.Djb6(this.originalNodeOf);
				this.Tree.Djb6(this.nodeData);
				this.Tree.Djb6(this.ancestorsOf);
				this.Tree.Djb6(this.groupIdOf);
				this.Tree.Djb6(this.assignedGroupOf);
				this.Tree.Djb6(this.innerFlags);
			}
		}

		private class DepthComparer : IComparer<object>
		{
			private readonly NqCc depths;

			internal DepthComparer(NqCc depths)
			{
				this.depths = depths;
			}

			public virtual int Compare(object x, object y)
			{
				int first = this.depths.GetInt(x);
				int second = this.depths.GetInt(y);
				return -aA0I.a(first, second);
			}
		}

		/// <summary>
		/// Orders nodes by XApW count with aA0I.a, used to sort merge candidates.
		/// </summary>
		private class DegreeComparer : IComparer<object>
		{
			public virtual int Compare(object x, object y)
			{
				int first = ((rAp6)x).XApW();
				int second = ((rAp6)y).XApW();
				return aA0I.a(first, second);
			}
		}

		/// <summary>
		/// Per tree node: the distinct other nodes on its edge paths (Neighbors) and how many paths
		/// each one shares with it (Counts).
		/// </summary>
		private class SharedEdgeInfo
		{
			internal rAp6 Node;

			internal Cqsf Neighbors;

			internal NqCc Counts;

			public SharedEdgeInfo(rAp6 node)
			{
				this.Node = node;
				this.Neighbors = new Cqsf();
				this.Counts = uhOT.chOk();
			}
		}
	}
}
