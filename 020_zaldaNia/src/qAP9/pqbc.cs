/*
 * Makes edges that carry the same group id at a node reuse one stored end point there, and for a
 * while splits grouped edges that cross group-node borders. d flags group nodes that have grouped
 * edges. e records each grouped edge's current end points per (group id, node), and a(node, …)
 * turns those points into fixed port candidates. f wraps the group-id and port providers and then
 * splits each crossing edge into a chain of segments through the group nodes in between. Vjew
 * merges the chains back into their original edges, and BjeZ restores the saved providers and
 * drops every table.
 */
using System;

namespace qAP9
{
	internal class pqbc
	{
		private readonly LqyC graph;

		private klQi grouping;

		/// <summary>
		/// End points keyed by GroupNodeKey and filled by e. A lookup for one side checks the other
		/// side's table first.
		/// </summary>
		private CAMh sourcePoints;

		private CAMh targetPoints;

		/// <summary>
		/// Node flags written by d and read by b(node).
		/// </summary>
		private NqCc nodesWithGroupedEdges;

		/// <summary>
		/// Edges that f found crossing group borders; Vjew merges them back in this order.
		/// </summary>
		private Phhn splitEdges;

		/// <summary>
		/// Maps each original edge to the segments SplitEdge added for it. The original edge itself
		/// is not in that list.
		/// </summary>
		private XqXT edgeSegments;

		/// <summary>
		/// Maps each segment, and each split original edge, to the original edge; lastSegments maps
		/// the same keys to the chain's final segment. The port wrappers rely on both maps.
		/// </summary>
		private XqXT originalEdges;

		private XqXT lastSegments;

		/// <summary>
		/// These fields hold the providers found before f replaced them, so BjeZ can put them back
		/// or remove their keys.
		/// </summary>
		private IDataProvider originalSourceGroupIds;

		private IDataProvider originalTargetGroupIds;

		private IDataProvider originalSourcePortData;

		private IDataProvider originalPortCandidates;

		private IDataProvider originalTargetPortData;

		/// <summary>
		/// Becomes true in ReplacePortProviders, so BjeZ touches the port keys only if they were
		/// changed.
		/// </summary>
		private bool portProvidersReplaced;

		internal pqbc(LqyC layoutGraph, klQi groupingSupport)
		{
			graph = layoutGraph;
			grouping = groupingSupport;
			sourcePoints = uhOT.ehOg();
			targetPoints = uhOT.ehOg();
			nodesWithGroupedEdges = uhOT.chOk();
			edgeSegments = uhOT.ahOd();
			originalEdges = uhOT.ahOd();
			lastSegments = uhOT.ahOd();
			splitEdges = new Phhn();
			portProvidersReplaced = false;
		}

		internal virtual void d()
		{
			gqJh cursor = graph.Vjbm();
			while (cursor.vj5N())
			{
				rAp6 node = cursor.qjnJ;
				// A node is flagged only if grouping.gYU8 holds for it and HasGroupedEdge finds at
				// least one edge.
				nodesWithGroupedEdges.SetBool(node, grouping.gYU8(node) && HasGroupedEdge(node));
				cursor.fj57();
			}
		}

		private bool HasGroupedEdge(rAp6 node)
		{
			zaldaNia.Algorithms.Graph owner = node.Graph;
			IDataProvider sourceGroupIds = owner.ijb7(Qlmf.BlmQ);
			IDataProvider targetGroupIds = owner.ijb7(Qlmf.Clmz);
			bool found = false;
			// With both id providers, every edge counts and the far end is found with jAye. With
			// only one provider, only out-edges or only in-edges are scanned. Scanning goes on
			// after a hit, but found stays true.
			if (sourceGroupIds != null && targetGroupIds != null)
			{
				fqJR edges = node.QApv();
				while (edges.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					// An edge counts only if it carries an id and grouping.gYUZ returns non-null
					// for the other end and this node.
					if ((sourceGroupIds.Get(edge) != null || targetGroupIds.Get(edge) != null)
						&& grouping.gYUZ(edge.jAye(node), node) != null)
					{
						found = true;
					}
					edges.fj57();
				}
			}
			else if (sourceGroupIds != null)
			{
				fqJR outEdges = node.BApE(null);
				while (outEdges.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = outEdges.SjnK;
					if (sourceGroupIds.Get(edge) != null && grouping.gYUZ(edge.Target, node) != null)
					{
						found = true;
					}
					outEdges.fj57();
				}
			}
			else if (targetGroupIds != null)
			{
				fqJR inEdges = node.mApB(null);
				while (inEdges.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = inEdges.SjnK;
					if (targetGroupIds.Get(edge) != null && grouping.gYUZ(edge.Source, node) != null)
					{
						found = true;
					}
					inEdges.fj57();
				}
			}
			return found;
		}

		internal virtual bool b(rAp6 node)
		{
			// A null node reads as unflagged.
			return node != null && nodesWithGroupedEdges.GetBool(node);
		}

		internal virtual bool a(zaldaNia.Algorithms.Edge edge)
		{
			// Each check reads the current provider from the graph, so after f these checks see
			// the wrappers.
			return b(edge) || c(edge);
		}

		internal virtual bool b(zaldaNia.Algorithms.Edge edge)
		{
			IDataProvider groupIds = graph.ijb7(Qlmf.BlmQ);
			return groupIds != null && groupIds.Get(edge) != null;
		}

		internal virtual bool c(zaldaNia.Algorithms.Edge edge)
		{
			IDataProvider groupIds = graph.ijb7(Qlmf.Clmz);
			return groupIds != null && groupIds.Get(edge) != null;
		}

		/// <summary>
		/// Checks targetPoints before sourcePoints, so a point stored when this node was a target
		/// end under the same id wins. LookupTargetGroupPoint mirrors this. A null id yields null.
		/// </summary>
		private fhpl LookupSourceGroupPoint(object groupId, rAp6 node)
		{
			if (groupId != null)
			{
				fhpl point = (fhpl)targetPoints.Get(new GroupNodeKey(groupId, node));
				if (point != null)
				{
					return point;
				}
				return (fhpl)sourcePoints.Get(new GroupNodeKey(groupId, node));
			}
			return null;
		}

		private void StoreSourcePoint(object groupId, rAp6 node, fhpl point)
		{
			sourcePoints.Set(new GroupNodeKey(groupId, node), point);
		}

		private fhpl LookupTargetGroupPoint(object groupId, rAp6 node)
		{
			if (groupId != null)
			{
				fhpl point = (fhpl)sourcePoints.Get(new GroupNodeKey(groupId, node));
				if (point != null)
				{
					return point;
				}
				return (fhpl)targetPoints.Get(new GroupNodeKey(groupId, node));
			}
			return null;
		}

		private void StoreTargetPoint(object groupId, rAp6 node, fhpl point)
		{
			targetPoints.Set(new GroupNodeKey(groupId, node), point);
		}

		/// <summary>
		/// Returns the number of edges at the node that got no fixed candidate. Candidates are
		/// built only for nodes flagged by d, from points stored by e, so both must run first.
		/// </summary>
		internal virtual int a(rAp6 node, qqOh candidates, XqXT sourceCandidates, XqXT targetCandidates)
		{
			IDataProvider sourceGroupIds = graph.ijb7(Qlmf.BlmQ);
			IDataProvider targetGroupIds = graph.ijb7(Qlmf.Clmz);
			int unresolved = 0;
			if (b(node))
			{
				fqJR edges = node.QApv();
				while (edges.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					rAp6 source = edge.Source;
					rAp6 target = edge.Target;
					// The source test comes first, so a self-loop is treated only as a source end.
					if ((object)source == node && sourceGroupIds != null)
					{
						object sourceGroupId = sourceGroupIds.Get(edge);
						fhpl sourcePoint = LookupSourceGroupPoint(sourceGroupId, node);
						if (sourcePoint != null)
						{
							int sourceSide = GetPortSide(source, sourcePoint);
							// One candidate sits at the stored point, with the side from
							// GetPortSide and cost 0. It becomes the edge's only candidate and is
							// also added to the shared list.
							LllN sourceCandidate = LllN.nllc(sourcePoint.X, sourcePoint.Y, (lqzF)sourceSide, 0d);
							qqOh sourceList = new qqOh();
							sourceList.Add(sourceCandidate);
							sourceCandidates.Set(edge, sourceList);
							candidates.Add(sourceCandidate);
						}
						else
						{
							unresolved++;
						}
					}
					else if ((object)target == node && targetGroupIds != null)
					{
						object targetGroupId = targetGroupIds.Get(edge);
						fhpl targetPoint = LookupTargetGroupPoint(targetGroupId, node);
						if (targetPoint != null)
						{
							int targetSide = GetPortSide(target, targetPoint);
							LllN targetCandidate = LllN.nllc(targetPoint.X, targetPoint.Y, (lqzF)targetSide, 0d);
							qqOh targetList = new qqOh();
							targetList.Add(targetCandidate);
							targetCandidates.Set(edge, targetList);
							candidates.Add(targetCandidate);
						}
						else
						{
							unresolved++;
						}
					}
					else
					{
						unresolved++;
					}
					edges.fj57();
				}
			}
			else
			{
				// An unflagged node adds no candidates and returns node.EApx() as its count.
				unresolved = node.EApx();
			}
			return unresolved;
		}

		/// <summary>
		/// Treats the point as an offset from the node centre and compares it with ±half the width
		/// and height, using a tolerance of 0.1. For a 40x20 node, the point (5,-10) has |y+10| = 0
		/// and lies 15 and 25 from ±20, so the result is 1. A point on +half height gives 2, on
		/// -half width 8, and on +half width 4. A corner such as (20,-10) passes none of the four
		/// tests and gets 255.
		/// </summary>
		private int GetPortSide(rAp6 node, fhpl point)
		{
			eAYX layout = graph.yj2l(node);
			double halfWidth = layout.Aj2A * 0.5;
			double halfHeight = layout.Vj2V * 0.5;
			double x = point.X;
			double y = point.Y;
			if (Math.Abs(y + halfHeight) < 0.1 && Math.Abs(x - halfWidth) > 0.1 && Math.Abs(x + halfWidth) > 0.1)
			{
				return 1;
			}
			if (Math.Abs(y - halfHeight) < 0.1 && Math.Abs(x - halfWidth) > 0.1 && Math.Abs(x + halfWidth) > 0.1)
			{
				return 2;
			}
			if (Math.Abs(x + halfWidth) < 0.1 && Math.Abs(y - halfHeight) > 0.1 && Math.Abs(y + halfHeight) > 0.1)
			{
				return 8;
			}
			if (Math.Abs(x - halfWidth) < 0.1 && Math.Abs(y - halfHeight) > 0.1 && Math.Abs(y + halfHeight) > 0.1)
			{
				return 4;
			}
			return 255;
		}

		/// <summary>
		/// Does nothing without any id provider. Later edges with the same id and node overwrite
		/// earlier ones, so one point is left per key.
		/// </summary>
		internal virtual void e()
		{
			IDataProvider sourceGroupIds = graph.ijb7(Qlmf.BlmQ);
			IDataProvider targetGroupIds = graph.ijb7(Qlmf.Clmz);
			if (sourceGroupIds == null && targetGroupIds == null)
			{
				return;
			}
			fqJR edges = graph.Cjbp();
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				object sourceGroupId = sourceGroupIds != null ? sourceGroupIds.Get(edge) : null;
				if (sourceGroupId != null)
				{
					rAp6 source = edge.Source;
					// Stores graph.Fja2(edge) under the source's key; the target side below stores
					// graph.Wjab(edge).
					StoreSourcePoint(sourceGroupId, source, graph.Fja2(edge));
				}
				object targetGroupId = targetGroupIds != null ? targetGroupIds.Get(edge) : null;
				if (targetGroupId != null)
				{
					rAp6 target = edge.Target;
					StoreTargetPoint(targetGroupId, target, graph.Wjab(edge));
				}
				edges.fj57();
			}
		}

		/// <summary>
		/// Returns false at once without any id provider. Otherwise returns true when at least one
		/// edge was split.
		/// </summary>
		internal virtual bool f()
		{
			IDataProvider sourceGroupIds = graph.ijb7(Qlmf.BlmQ);
			IDataProvider targetGroupIds = graph.ijb7(Qlmf.Clmz);
			if (sourceGroupIds == null && targetGroupIds == null)
			{
				return false;
			}
			ReplacePortProviders();
			XqXT newSourceGroupIds = ReplaceSourceGroupIds();
			XqXT newTargetGroupIds = ReplaceTargetGroupIds();
			// ujeh has just installed the wrappers under both id keys, so neither of these reads
			// is null, even if one original was missing.
			IDataProvider currentSourceGroupIds = graph.ijb7(Qlmf.BlmQ);
			IDataProvider currentTargetGroupIds = graph.ijb7(Qlmf.Clmz);
			fqJR edges = graph.Cjbp();
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				// Edges are first collected and then split in a second loop, so the edge set of
				// graph.Cjbp() does not change while it is being walked.
				if (NeedsSplit(edge, currentSourceGroupIds, currentTargetGroupIds))
				{
					splitEdges.Add(edge);
				}
				edges.fj57();
			}
			fqJR splitCursor = splitEdges.thhs();
			while (splitCursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = splitCursor.SjnK;
				// The target id is read before SplitEdge sets this edge's own target id to itself,
				// so the last segment keeps the original id.
				SplitEdge(edge, newSourceGroupIds, newTargetGroupIds, currentTargetGroupIds.Get(edge));
				splitCursor.fj57();
			}
			return !splitEdges.kqOp();
		}

		/// <summary>
		/// An edge with a source id, or otherwise a target id, needs splitting unless the source's
		/// parent is the target, the target's parent is the source, or both have the same parent.
		/// An edge with neither id never needs splitting. Both branches run the same test.
		/// </summary>
		private bool NeedsSplit(zaldaNia.Algorithms.Edge edge, IDataProvider sourceGroupIds, IDataProvider targetGroupIds)
		{
			rAp6 source = edge.Source;
			rAp6 target = edge.Target;
			rAp6 sourceParent = grouping.MYUt(source);
			rAp6 targetParent = grouping.MYUt(target);
			if (sourceGroupIds.Get(edge) != null)
			{
				if ((object)sourceParent == target)
				{
					return false;
				}
				if ((object)sourceParent != targetParent)
				{
					if ((object)targetParent == source)
					{
						return false;
					}
					return true;
				}
				return false;
			}
			if (targetGroupIds.Get(edge) == null)
			{
				return false;
			}
			if ((object)sourceParent == target)
			{
				return false;
			}
			if ((object)sourceParent != targetParent)
			{
				if ((object)targetParent == source)
				{
					return false;
				}
				return true;
			}
			return false;
		}

		private void SplitEdge(zaldaNia.Algorithms.Edge edge, XqXT newSourceGroupIds, XqXT newTargetGroupIds, object targetGroupId)
		{
			rAp6 source = edge.Source;
			rAp6 target = edge.Target;
			rAp6 commonAncestor = grouping.fYUy(source, target);
			fhpl targetPoint = graph.Wjab(edge);
			Phhn segments = new Phhn();
			qqOh path = new qqOh();
			qqOh targetAncestors = new qqOh();
			// Ancestors strictly below the common ancestor are gathered on each side. path gets
			// the source-side ones first, and sqOo then joins the target-side list.
			rAp6 ancestor = grouping.MYUt(target);
			while ((object)ancestor != commonAncestor)
			{
				targetAncestors.bqOR(ancestor);
				ancestor = grouping.MYUt(ancestor);
			}
			ancestor = grouping.MYUt(source);
			while ((object)ancestor != commonAncestor)
			{
				path.XqOG(ancestor);
				ancestor = grouping.MYUt(ancestor);
			}
			path.sqOo(targetAncestors);
			// No ancestor lies between the ends, so there is nothing to route through.
			if (path.Count <= 0)
			{
				return;
			}
			rAp6 previous = source;
			for (HhGx cell = path.kqOD; cell != null; cell = cell.ShGg())
			{
				rAp6 next = (rAp6)cell.AhGX;
				if ((object)previous == source)
				{
					// The first step reuses the original edge: xjbG reconnects it to end at the
					// first ancestor. Its target id becomes the edge itself, so all pieces that
					// meet at a group node share one id.
					graph.xjbG(edge, source, next);
					newTargetGroupIds.Set(edge, edge);
				}
				else
				{
					// Each further step adds a new segment whose source and target ids are both
					// the original edge.
					zaldaNia.Algorithms.Edge segment = graph.fjbV(previous, next);
					segments.Add(segment);
					newSourceGroupIds.Set(segment, edge);
					newTargetGroupIds.Set(segment, edge);
				}
				previous = next;
			}
			// If the walk already reached the target, the last segment gets the original target id
			// and target point. Otherwise one more segment to the target is added carrying them.
			if ((object)previous == target)
			{
				zaldaNia.Algorithms.Edge lastSegment = segments.RhhD();
				newTargetGroupIds.Set(lastSegment, targetGroupId);
				graph.PjaM(lastSegment, targetPoint);
			}
			else
			{
				zaldaNia.Algorithms.Edge finalSegment = graph.fjbV(previous, target);
				segments.Add(finalSegment);
				newSourceGroupIds.Set(finalSegment, edge);
				newTargetGroupIds.Set(finalSegment, targetGroupId);
				graph.PjaM(finalSegment, targetPoint);
			}
			// Every segment, and the original edge, is mapped to the original edge and to the
			// chain's last segment.
			zaldaNia.Algorithms.Edge last = segments.RhhD();
			fqJR segmentCursor = segments.thhs();
			while (segmentCursor.vj5N())
			{
				zaldaNia.Algorithms.Edge segment = segmentCursor.SjnK;
				originalEdges.Set(segment, edge);
				lastSegments.Set(segment, last);
				segmentCursor.fj57();
			}
			originalEdges.Set(edge, edge);
			lastSegments.Set(edge, last);
			edgeSegments.Set(edge, segments);
		}

		private XqXT ReplaceSourceGroupIds()
		{
			XqXT newIds = uhOT.ahOd();
			originalSourceGroupIds = graph.ijb7(Qlmf.BlmQ);
			// The wrapper answers from newIds first and falls back to the saved original.
			graph.ujeh(Qlmf.BlmQ, new SourceGroupIdProvider(this, newIds));
			return newIds;
		}

		private XqXT ReplaceTargetGroupIds()
		{
			XqXT newIds = uhOT.ahOd();
			originalTargetGroupIds = graph.ijb7(Qlmf.Clmz);
			graph.ujeh(Qlmf.Clmz, new TargetGroupIdProvider(this, newIds));
			return newIds;
		}

		/// <summary>
		/// A port provider is wrapped only if one exists. The original is saved even when null, so
		/// BjeZ can remove a key that was absent.
		/// </summary>
		private void ReplacePortProviders()
		{
			portProvidersReplaced = true;
			originalSourcePortData = graph.ijb7(Ulh1.Rlhp);
			if (originalSourcePortData != null)
			{
				graph.ujeh(Ulh1.Rlhp, new SourcePortDataProvider(this));
			}
			originalTargetPortData = graph.ijb7(Ulh1.qlhU);
			if (originalTargetPortData != null)
			{
				graph.ujeh(Ulh1.qlhU, new TargetPortDataProvider(this));
			}
			originalPortCandidates = graph.ijb7(LllN.sllC);
			if (originalPortCandidates != null)
			{
				graph.ujeh(LllN.sllC, new PortCandidateProvider(this));
			}
		}

		/// <summary>
		/// Needs f to have run. For each split edge, the bends of its segments are appended in
		/// creation order to the original edge's layout, and the segments are removed with kjbl.
		/// The original edge is then reconnected from its source to the last segment's target and
		/// gets that segment's target point.
		/// </summary>
		internal virtual void Vjew()
		{
			fqJR splitCursor = splitEdges.thhs();
			while (splitCursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = splitCursor.SjnK;
				Phhn segments = (Phhn)edgeSegments.Get(edge);
				RAY7 layout = graph.Pj2h(edge);
				fhpl targetPoint = null;
				rAp6 target = null;
				fqJR segmentCursor = segments.thhs();
				while (segmentCursor.vj5N())
				{
					zaldaNia.Algorithms.Edge segment = segmentCursor.SjnK;
					RAY7 segmentLayout = graph.Pj2h(segment);
					for (int index = 0; index < segmentLayout.Jjep(); index = index + 1)
					{
						fhpl bend = segmentLayout.kje9(index);
						layout.ojeF(bend.X, bend.Y);
					}
					targetPoint = segmentLayout.TargetPoint;
					target = segment.Target;
					if ((object)edge != segment)
					{
						graph.kjbl(segment);
					}
					segmentCursor.fj57();
				}
				graph.xjbG(edge, edge.Source, target);
				layout.TargetPoint = targetPoint;
				splitCursor.fj57();
			}
		}

		/// <summary>
		/// Drops the tables, so d, e, f, Vjew and the candidate method must all run before this.
		/// Each id and port key gets its saved provider back, or is removed when none was saved.
		/// </summary>
		internal virtual void BjeZ()
		{
			sourcePoints = null;
			targetPoints = null;
			nodesWithGroupedEdges = null;
			splitEdges = null;
			edgeSegments = null;
			originalEdges = null;
			lastSegments = null;
			if (originalSourceGroupIds != null)
			{
				graph.ujeh(Qlmf.BlmQ, originalSourceGroupIds);
			}
			else
			{
				graph.Ijbk(Qlmf.BlmQ);
			}
			originalSourceGroupIds = null;
			if (originalTargetGroupIds != null)
			{
				graph.ujeh(Qlmf.Clmz, originalTargetGroupIds);
			}
			else
			{
				graph.Ijbk(Qlmf.Clmz);
			}
			originalTargetGroupIds = null;
			if (portProvidersReplaced)
			{
				if (originalSourcePortData != null)
				{
					graph.ujeh(Ulh1.Rlhp, originalSourcePortData);
				}
				else
				{
					graph.Ijbk(Ulh1.Rlhp);
				}
				originalSourcePortData = null;
				if (originalPortCandidates != null)
				{
					graph.ujeh(LllN.sllC, originalPortCandidates);
				}
				else
				{
					graph.Ijbk(LllN.sllC);
				}
				originalPortCandidates = null;
				if (originalTargetPortData != null)
				{
					graph.ujeh(Ulh1.qlhU, originalTargetPortData);
				}
				else
				{
					graph.Ijbk(Ulh1.qlhU);
				}
				originalTargetPortData = null;
				portProvidersReplaced = false;
			}
		}

		internal virtual void a(klQi groupingSupport)
		{
			// Changes the grouping used by every later call.
			grouping = groupingSupport;
		}

		private sealed class SourceGroupIdProvider : DataProviderBase
		{
			private readonly XqXT newIds;

			private readonly pqbc owner;

			public SourceGroupIdProvider(pqbc owner, XqXT newIds)
			{
				this.owner = owner;
				this.newIds = newIds;
			}

			public override object Get(object key)
			{
				// Ids set during splitting take precedence over the original provider's values.
				object value = newIds.Get(key);
				if (value != null)
				{
					return value;
				}
				return owner.originalSourceGroupIds != null ? owner.originalSourceGroupIds.Get(key) : null;
			}
		}

		private sealed class TargetGroupIdProvider : DataProviderBase
		{
			private readonly XqXT newIds;

			private readonly pqbc owner;

			public TargetGroupIdProvider(pqbc owner, XqXT newIds)
			{
				this.owner = owner;
				this.newIds = newIds;
			}

			public override object Get(object key)
			{
				object value = newIds.Get(key);
				if (value != null)
				{
					return value;
				}
				return owner.originalTargetGroupIds != null ? owner.originalTargetGroupIds.Get(key) : null;
			}
		}

		private sealed class SourcePortDataProvider : DataProviderBase
		{
			private readonly pqbc owner;

			public SourcePortDataProvider(pqbc owner)
			{
				this.owner = owner;
			}

			public override object Get(object key)
			{
				// A key that is not an edge gives null.
				zaldaNia.Algorithms.Edge edge = key as zaldaNia.Algorithms.Edge;
				if (edge == null)
				{
					return null;
				}
				zaldaNia.Algorithms.Edge original = (zaldaNia.Algorithms.Edge)owner.originalEdges.Get(edge);
				zaldaNia.Algorithms.Edge last = (zaldaNia.Algorithms.Edge)owner.lastSegments.Get(edge);
				// An unsplit edge gets the original data. In a split chain, only the original
				// edge, which keeps the real source, gets it, and new segments get null.
				if (original == null)
				{
					return owner.originalSourcePortData.Get(edge);
				}
				if ((object)edge != original)
				{
					return null;
				}
				return owner.originalSourcePortData.Get(original);
			}
		}

		private sealed class PortCandidateProvider : DataProviderBase
		{
			private readonly pqbc owner;

			public PortCandidateProvider(pqbc owner)
			{
				this.owner = owner;
			}

			public override object Get(object key)
			{
				zaldaNia.Algorithms.Edge edge = key as zaldaNia.Algorithms.Edge;
				if (edge == null)
				{
					return null;
				}
				zaldaNia.Algorithms.Edge original = (zaldaNia.Algorithms.Edge)owner.originalEdges.Get(edge);
				zaldaNia.Algorithms.Edge last = (zaldaNia.Algorithms.Edge)owner.lastSegments.Get(edge);
				if (original == null)
				{
					return owner.originalPortCandidates.Get(edge);
				}
				// Only the chain's last segment, which ends at the real target, gets the original
				// edge's candidates. Unsplit edges pass straight through.
				if ((object)edge != last)
				{
					return null;
				}
				return owner.originalPortCandidates.Get(original);
			}
		}

		private sealed class TargetPortDataProvider : DataProviderBase
		{
			private readonly pqbc owner;

			public TargetPortDataProvider(pqbc owner)
			{
				this.owner = owner;
			}

			public override object Get(object key)
			{
				zaldaNia.Algorithms.Edge edge = key as zaldaNia.Algorithms.Edge;
				if (edge == null)
				{
					return null;
				}
				zaldaNia.Algorithms.Edge original = (zaldaNia.Algorithms.Edge)owner.originalEdges.Get(edge);
				zaldaNia.Algorithms.Edge last = (zaldaNia.Algorithms.Edge)owner.lastSegments.Get(edge);
				if (original == null)
				{
					return owner.originalTargetPortData.Get(edge);
				}
				// As with candidates, the target data of a split edge is moved to its last
				// segment.
				if ((object)edge != last)
				{
					return null;
				}
				return owner.originalTargetPortData.Get(original);
			}
		}

		/// <summary>
		/// Key type for the point tables: two keys are equal when both the id and the node are
		/// equal, and the hash is 31 × id hash + node hash. groupId must not be null, and every
		/// caller here checks it.
		/// </summary>
		private class GroupNodeKey
		{
			private readonly object groupId;

			private readonly rAp6 node;

			internal GroupNodeKey(object groupId, rAp6 node)
			{
				this.groupId = groupId;
				this.node = node;
			}

			public override bool Equals(object other)
			{
				if ((object)this == other)
				{
					return true;
				}
				if (other == null || GetType() != other.GetType())
				{
					return false;
				}
				GroupNodeKey that = (GroupNodeKey)other;
				if (!groupId.Equals(that.groupId))
				{
					return false;
				}
				return node.Equals((object)that.node);
			}

			public override int GetHashCode()
			{
				int hash = groupId.GetHashCode();
				hash = 31 * hash + node.GetHashCode();
				return hash;
			}
		}
	}
}
