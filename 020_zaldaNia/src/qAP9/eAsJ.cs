/*
 * Keeps per-edge and per-node layout data for a LqyC graph in side maps that eAsJ fills from the
 * graph's data providers, and later undoes its own changes to the graph. The constructor reads
 * port constraints, port candidates, candidate sets, group ids and edge descriptors once for each
 * edge. It can widen octilinear descriptors and rotate or mirror descriptor points by the
 * orientation layout. Later calls add dummy nodes and edges, reverse edges, record edge groups and
 * reshape dleg shapes, and the accessors swap source and target for reversed edges. e() must run
 * last: it restores shapes and id providers, flips reversed edges back and releases the maps.
 */
using System;
using System.Collections.Generic;


namespace qAP9
{
	internal class eAsJ
	{
		private readonly LqyC graph;
		/// <summary>
		/// Set in the constructor when any edge gets a constraint at either end; the three flags
		/// are never cleared afterward.
		/// </summary>
		private bool hasPortConstraints;
		private bool hasPortCandidates;
		private bool hasPortCandidateSets;
		private XqXT edgeDataMap;
		private XqXT sourcePortConstraints;
		private XqXT targetPortConstraints;
		private XqXT sourcePortCandidates;
		private XqXT targetPortCandidates;
		private NqCc portCandidateSets;
		private IDataProvider originalNodeIdProvider;
		private IDataProvider originalParentIdProvider;
		private NqCc parentIdMap;
		private XqXT descriptorMap;
		private bool hasCustomDescriptors;
		private readonly qAKz defaultDescriptor;
		private Bqwq edgeInfoCache;
		private XqXT sourcePortGroupIds;
		private XqXT targetPortGroupIds;
		private XqXT sourceGroupIds;
		private XqXT targetGroupIds;
		/// <summary>
		/// An edge can be recorded in at most two groups: the first group goes here and any later
		/// group goes in secondEdgeGroupMap.
		/// </summary>
		private XqXT firstEdgeGroupMap;
		private XqXT secondEdgeGroupMap;
		private System.Collections.Generic.IList<object> edgeGroups;
		private oqwb markedEdges;
		private jAWH attachedData;
		private System.Collections.Generic.IList<object> reshapedNodes;
		/// <summary>
		/// Holds each reshaped dleg's shape as it was before replacement, so that e() can put it
		/// back.
		/// </summary>
		private Bqwq originalShapes;
		private zAM9 orientationLayout;
		/// <summary>
		/// Supplied by the caller through the constructor; e() does not release it.
		/// </summary>
		private XqXT edgeFlags;
		/// <summary>
		/// Created on the first reversal; an edge counts as reversed while its stored flag is true.
		/// </summary>
		private XqXT reversedEdges;
		/// <summary>
		/// Created with the first dummy node, and its creation is what installs the wrapped id
		/// providers.
		/// </summary>
		private NqCc dummyNodes;
		private XqXT originalEdges;
		/// <summary>
		/// When k is true, octilinear descriptors are widened below. A provider the graph does not
		/// have simply leaves its map empty for every edge.
		/// </summary>
		internal eAsJ(LqyC g, qAKz h, XqXT j, bool k)
		{
			graph = g;
			defaultDescriptor = h;
			edgeFlags = j;
			sourcePortConstraints = g.Cjb0();
			IDataProvider sourcePortConstraintProvider = g.ijb7(LllN.dllK);
			targetPortConstraints = g.Cjb0();
			IDataProvider targetPortConstraintProvider = g.ijb7(LllN.sllC);
			portCandidateSets = g.IjbT();
			IDataProvider portCandidateSetProvider = g.ijb7(eqUe.wqU2);
			sourcePortCandidates = g.Cjb0();
			IDataProvider sourcePortCandidateProvider = g.ijb7(Ulh1.Wlhm);
			targetPortCandidates = g.Cjb0();
			IDataProvider targetPortCandidateProvider = g.ijb7(Ulh1.Rlhp);
			sourcePortGroupIds = g.Cjb0();
			IDataProvider sourcePortGroupIdProvider = g.ijb7(Ulh1.ylh9);
			targetPortGroupIds = g.Cjb0();
			IDataProvider targetPortGroupIdProvider = g.ijb7(Ulh1.qlhU);
			sourceGroupIds = g.Cjb0();
			IDataProvider sourceGroupIdProvider = g.ijb7(Ulh1.RlhF);
			targetGroupIds = g.Cjb0();
			IDataProvider targetGroupIdProvider = g.ijb7(Ulh1.vlhT);
			descriptorMap = g.Cjb0();
			edgeInfoCache = new Bqwq();
			IDataProvider descriptorProvider = g.ijb7(bALm.pALU);
			// With no orientation provider, orientationLayout stays null and TransformPoints
			// copies points unchanged.
			IDataProvider orientationProvider = g.ijb7(OrientationLayoutKey);
			if (orientationProvider != null)
			{
				orientationLayout = (zAM9)orientationProvider.Get(g);
			}
			for (fqJR cursor = g.Cjbp(); cursor.vj5N(); cursor.fj57())
			{
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;

				object sourceConstraint = sourcePortConstraintProvider != null ? sourcePortConstraintProvider.Get(edge) : null;
				if (sourceConstraint != null)
				{
					sourcePortConstraints.Set(edge, sourceConstraint);
					hasPortConstraints = true;
				}
				object targetConstraint = targetPortConstraintProvider != null ? targetPortConstraintProvider.Get(edge) : null;
				if (targetConstraint != null)
				{
					targetPortConstraints.Set(edge, targetConstraint);
					hasPortConstraints = true;
				}

				// Candidate sets are looked up per end node, so a node shared by several edges is
				// offered several times; AddPortCandidateSet keeps only the first wrapper.
				eqUe sourceSet = portCandidateSetProvider != null ? (eqUe)portCandidateSetProvider.Get(edge.Source) : null;
				if (sourceSet != null && sourceSet.NjLj() > 0)
				{
					AddPortCandidateSet(edge.Source, sourceSet);
				}
				eqUe targetSet = portCandidateSetProvider != null ? (eqUe)portCandidateSetProvider.Get(edge.Target) : null;
				if (targetSet != null && targetSet.NjLj() > 0)
				{
					AddPortCandidateSet(edge.Target, targetSet);
				}

				object sourceCandidates = sourcePortCandidateProvider != null ? sourcePortCandidateProvider.Get(edge) : null;
				if (sourceCandidates != null)
				{
					sourcePortCandidates.Set(edge, sourceCandidates);
					hasPortCandidates = true;
				}
				object targetCandidates = targetPortCandidateProvider != null ? targetPortCandidateProvider.Get(edge) : null;
				if (targetCandidates != null)
				{
					targetPortCandidates.Set(edge, targetCandidates);
					hasPortCandidates = true;
				}

				object sourcePortGroupId = sourcePortGroupIdProvider != null ? sourcePortGroupIdProvider.Get(edge) : null;
				if (sourcePortGroupId != null)
				{
					sourcePortGroupIds.Set(edge, sourcePortGroupId);
				}
				object targetPortGroupId = targetPortGroupIdProvider != null ? targetPortGroupIdProvider.Get(edge) : null;
				if (targetPortGroupId != null)
				{
					targetPortGroupIds.Set(edge, targetPortGroupId);
				}

				// The plain group id is only read when that end has no port group id, so a port
				// group id takes precedence.
				object sourceGroupId = sourceGroupIdProvider != null && sourcePortGroupId == null ? sourceGroupIdProvider.Get(edge) : null;
				if (sourceGroupId != null)
				{
					sourceGroupIds.Set(edge, sourceGroupId);
				}
				object targetGroupId = targetGroupIdProvider != null && targetPortGroupId == null ? targetGroupIdProvider.Get(edge) : null;
				if (targetGroupId != null)
				{
					targetGroupIds.Set(edge, targetGroupId);
				}

				qAKz descriptor = GetDescriptor(edge, descriptorProvider);
				// This is a reference comparison, so a provider value equal to but distinct from h
				// still counts as custom.
				if (!ReferenceEquals(descriptor, h))
				{
					hasCustomDescriptors = true;
				}
				// Example: Sj7G() = 20 gives 20 / 1.414 ≈ 14.14, which is added to both ljNy() and
				// ajN4(); Sj7G() = 50 gives ≈ 35.36, capped at 25.
				if (k && descriptor.Wj7h() == EdgeRouteStyle.Octilinear && descriptor.Sj7G() > 0d)
				{
					qAKz adjusted = descriptor.YjbH();
					double halfDiagonal = descriptor.Sj7G() / Sqrt2;
					double extension = Math.Min(25d, halfDiagonal);
					adjusted.OjNS(descriptor.ljNy() + extension);
					adjusted.IjNQ(descriptor.ajN4() + extension);
					descriptor = adjusted;
				}
				// The descriptor is stored first so that TransformDescriptorPoints can replace it
				// through b(edge, copy) when its points change.
				descriptorMap.Set(edge, descriptor);
				TransformDescriptorPoints(edge, descriptor);
			}
		}
		/// <summary>
		/// Falls back to the shared default when there is no provider or the provider has no value
		/// for the edge.
		/// </summary>
		private qAKz GetDescriptor(zaldaNia.Algorithms.Edge edge, IDataProvider provider)
		{
			qAKz descriptor = provider != null ? (qAKz)provider.Get(edge) : null;
			if (descriptor != null)
			{
				return descriptor;
			}
			return defaultDescriptor;
		}
		/// <summary>
		/// Copies ljNy() and ajN4() from the provider's descriptor back onto the stored one, which
		/// undoes the constructor's octilinear extension for edges that got it.
		/// </summary>
		internal virtual void b()
		{
			IDataProvider provider = graph.ijb7(bALm.pALU);
			for (fqJR cursor = graph.Cjbp(); cursor.vj5N(); cursor.fj57())
			{
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;
				qAKz original = GetDescriptor(edge, provider);
				qAKz current = b(edge);
				if (current != null && original != null)
				{
					current.OjNS(original.ljNy());
					current.IjNQ(original.ajN4());
				}
			}
		}
		/// <summary>
		/// Only the first set offered for a node is wrapped in a BA8j; later offers still set the
		/// flag.
		/// </summary>
		private void AddPortCandidateSet(rAp6 node, eqUe candidateSet)
		{
			if (portCandidateSets == null)
			{
				portCandidateSets = graph.IjbT();
			}
			if (portCandidateSets.Get(node) == null)
			{
				portCandidateSets.Set(node, new BA8j(candidateSet));
			}
			hasPortCandidateSets = true;
		}
		/// <summary>
		/// Replaces owner's shape with transformed, deduplicated points that have no diagonal
		/// segments, and records the old shape for e(). Shapes that are null or report EhpF() &lt;=
		/// 0 are left alone.
		/// </summary>
		internal virtual void a(dleg owner)
		{
			mhpm shape = owner.lYAc;
			if (shape == null || shape.EhpF() <= 0)
			{
				return;
			}
			// A one-element array lets TransformPoints report back whether it changed anything.
			bool[] transformed = new bool[1];
			qqOh points = TransformPoints(shape.Jhpp(), orientationLayout, transformed);
			if (RemoveDuplicatePoints((System.Collections.Generic.IList<object>)points))
			{
				transformed[0] = true;
			}
			if (InsertBendsForDiagonals(points))
			{
				transformed[0] = true;
			}
			// A lone point gets a partner 2 units along X, so (5, 7) becomes (5, 7), (7, 7).
			if (points.Count == 1)
			{
				fhpl first = (fhpl)points.HqOL;
				points.Add(new fhpl(first.X + 2d, first.Y));
				transformed[0] = true;
			}
			// Unchanged shapes are neither replaced nor recorded, so e() does not touch them.
			if (!transformed[0])
			{
				return;
			}
			if (reshapedNodes == null)
			{
				reshapedNodes = new Lqf3();
				originalShapes = new Bqwq();
			}
			originalShapes[owner] = shape;
			reshapedNodes.Add((object)owner);
			owner.lYAc = new mhpm((System.Collections.Generic.IList<object>)points);
		}
		/// <summary>
		/// Unlike a(dleg), this path does not insert bends. A descriptor whose points are unchanged
		/// keeps its original object.
		/// </summary>
		private void TransformDescriptorPoints(zaldaNia.Algorithms.Edge edge, qAKz descriptor)
		{
			System.Collections.Generic.IList<object> points = descriptor.Ej75;
			if (points == null || mqf8.b<object>((System.Collections.Generic.ICollection<object>)points))
			{
				return;
			}
			bool[] transformed = new bool[1];
			qqOh result = TransformPoints(points, orientationLayout, transformed);
			if (RemoveDuplicatePoints((System.Collections.Generic.IList<object>)result))
			{
				transformed[0] = true;
			}
			if (transformed[0])
			{
				qAKz copy = descriptor.YjbH();
				copy.Ej75 = result;
				b(edge, copy);
			}
		}
		/// <summary>
		/// For each consecutive pair whose points differ in both X and Y, adds a point computed by
		/// bALm.a from the pair at the following cell.
		/// </summary>
		private static bool InsertBendsForDiagonals(qqOh points)
		{
			bool changed = false;
			for (HhGx cell = points.kqOD; cell.ShGg() != null; cell = cell.ShGg())
			{
				fhpl current = (fhpl)cell.AhGX;
				fhpl next = (fhpl)cell.ShGg().AhGX;
				if (IsDiagonal(current, next))
				{
					points.oqO2(cell.ShGg(), bALm.a(current, next));
					changed = true;
				}
			}
			return changed;
		}
		/// <summary>
		/// Example: (0, 0) and (3, 4) count as diagonal, while (0, 0) and (0, 4) do not.
		/// </summary>
		private static bool IsDiagonal(fhpl first, fhpl second)
		{
			return first.X != second.X && !(first.Y == second.Y);
		}
		/// <summary>
		/// Drops a point whose XhpR value against the point before it is below 1e-06. previous
		/// advances even when a point is removed, so a chain of close points is compared step by
		/// step rather than against the last point kept.
		/// </summary>
		private static bool RemoveDuplicatePoints(System.Collections.Generic.IList<object> points)
		{
			bool removed = false;
			fhpl previous = null;
			IIterator cursor = mqf8.c<object>(points);
			while (cursor.HasNext())
			{
				fhpl current = (fhpl)cursor.Next();
				if (previous != null && current.XhpR(previous) < 1e-06)
				{
					removed = true;
					cursor.Remove();
				}
				previous = current;
			}
			return removed;
		}
		/// <summary>
		/// A non-null orientation always sets the flag, even when orientation 0 without mirroring
		/// leaves coordinates as they are.
		/// </summary>
		private static qqOh TransformPoints(System.Collections.Generic.IList<object> points, zAM9 orientation, bool[] transformed)
		{
			if (orientation == null)
			{
				return new qqOh((System.Collections.Generic.IEnumerable<object>)points);
			}
			int mirrorMask = (int)orientation.rjNV();
			sbyte orientationValue = (sbyte)orientation.JjMQ;
			qqOh result = new qqOh();
			IIterator cursor = mqf8.c<object>(points);
			while (cursor.HasNext())
			{
				fhpl point = (fhpl)cursor.Next();
				result.Add(TransformPoint(point.X, point.Y, orientationValue, mirrorMask));
			}
			transformed[0] = true;
			return result;
		}
		/// <summary>
		/// Without mirroring, orientations 1 to 3 are quarter-turns: (3, 4) becomes (-4, 3), (-3,
		/// -4) and (4, -3). With mirroring, orientation 1 turns (3, 4) into (4, 3). Any value
		/// outside 0 to 3 throws.
		/// </summary>
		private static fhpl TransformPoint(double x, double y, sbyte orientation, int mirrorMask)
		{
			if (!IsMirrored(orientation, mirrorMask))
			{
				switch (orientation)
				{
					case 0:
						return new fhpl(x, y);
					case 1:
						return new fhpl(-y, x);
					case 2:
						return new fhpl(-x, -y);
					case 3:
						return new fhpl(y, -x);
				}
				throw new System.InvalidOperationException("Illegal orientation");
			}
			switch (orientation)
			{
				case 0:
					return new fhpl(-x, y);
				case 2:
					return new fhpl(x, -y);
				case 1:
					return new fhpl(y, x);
				case 3:
					return new fhpl(-y, -x);
				default:
					throw new System.InvalidOperationException("Illegal orientation");
			}
		}
		/// <summary>
		/// Each orientation tests its own mask bit: 0 tests 1, 1 tests 8, 2 tests 4 and 3 tests 2;
		/// any other value is never mirrored.
		/// </summary>
		private static bool IsMirrored(sbyte orientation, int mirrorMask)
		{
			switch (orientation)
			{
				case 2:
					return (4 & mirrorMask) != 0;
				case 3:
					return (2 & mirrorMask) != 0;
				default:
					return false;
				case 1:
					return (8 & mirrorMask) != 0;
				case 0:
					return (1 & mirrorMask) != 0;
			}
		}
		internal virtual qAKz c()
		{
			return defaultDescriptor;
		}
		/// <summary>
		/// Releases only the dummy-node marks and edge data, and leaves the dummy nodes themselves
		/// and the other maps in place.
		/// </summary>
		internal virtual void d()
		{
			attachedData = null;
			if (dummyNodes != null)
			{
				graph.Djb6(dummyNodes);
				dummyNodes = null;
			}
			if (edgeDataMap != null)
			{
				graph.Fjbv(edgeDataMap);
				edgeDataMap = null;
			}
		}
		/// <summary>
		/// The final cleanup; after it, most fields are null and the accessors that use them can no
		/// longer be called.
		/// </summary>
		internal virtual void e()
		{
			if (reshapedNodes != null)
			{
				IIterator nodeCursor = mqf8.c<object>(reshapedNodes);
				while (nodeCursor.HasNext())
				{
					dleg owner = (dleg)nodeCursor.Next();
					owner.lYAc = (mhpm)originalShapes[owner];
				}
				reshapedNodes = null;
				originalShapes = null;
			}
			// A provider that existed before is put back. If the wrappers were installed over
			// nothing, the key is removed instead.
			if (originalNodeIdProvider != null)
			{
				graph.ujeh(LlQv.QlQB, originalNodeIdProvider);
			}
			else if (parentIdMap != null)
			{
				graph.Ijbk(LlQv.QlQB);
			}
			if (originalParentIdProvider != null)
			{
				graph.ujeh(LlQv.ilQE, originalParentIdProvider);
			}
			else if (parentIdMap != null)
			{
				graph.Ijbk(LlQv.ilQE);
			}
			// Edges are flipped back through d, which toggles their flag off. This must happen
			// before reversedEdges is released below.
			for (fqJR edgeCursor = graph.Cjbp(); edgeCursor.vj5N(); edgeCursor.fj57())
			{
				zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
				if (e(edge))
				{
					d(edge);
				}
			}
			graph.Djb6(parentIdMap);
			graph.Djb6(dummyNodes);
			graph.Fjbv(descriptorMap);
			graph.Fjbv(reversedEdges);
			graph.Fjbv(sourcePortCandidates);
			graph.Fjbv(targetPortCandidates);
			graph.Fjbv(sourcePortConstraints);
			graph.Fjbv(targetPortConstraints);
			graph.Fjbv(sourcePortGroupIds);
			graph.Fjbv(targetPortGroupIds);
			graph.Fjbv(sourceGroupIds);
			graph.Fjbv(targetGroupIds);
			graph.Fjbv(firstEdgeGroupMap);
			graph.Fjbv(secondEdgeGroupMap);
			graph.Fjbv(edgeDataMap);
			if (portCandidateSets != null)
			{
				graph.Djb6(portCandidateSets);
			}
			if (originalEdges != null)
			{
				graph.Fjbv(originalEdges);
			}
			reversedEdges = null;
			sourcePortConstraints = null;
			targetPortConstraints = null;
			sourcePortCandidates = null;
			targetPortCandidates = null;
			sourcePortGroupIds = null;
			targetPortGroupIds = null;
			sourceGroupIds = null;
			targetGroupIds = null;
			parentIdMap = null;
			descriptorMap = null;
			edgeGroups = null;
			markedEdges = null;
			attachedData = null;
			firstEdgeGroupMap = null;
			edgeDataMap = null;
			dummyNodes = null;
			secondEdgeGroupMap = null;
			edgeInfoCache = null;
			portCandidateSets = null;
			originalEdges = null;
		}
		internal virtual bool f()
		{
			return hasPortConstraints;
		}
		internal virtual bool Vjew()
		{
			return hasPortCandidates;
		}
		internal virtual bool BjeZ()
		{
			return hasPortCandidateSets;
		}
		internal virtual bool i()
		{
			return edgeGroups != null;
		}
		/// <summary>
		/// The new edge always gets the default descriptor. It gets an FAwc only if the edge-data
		/// map has already been built.
		/// </summary>
		internal virtual zaldaNia.Algorithms.Edge b(rAp6 source, rAp6 target)
		{
			zaldaNia.Algorithms.Edge edge = graph.fjbV(source, target);
			if (edgeDataMap != null)
			{
				edgeDataMap.Set(edge, new FAwc(edge, this));
			}
			descriptorMap.Set(edge, defaultDescriptor);
			return edge;
		}
		/// <summary>
		/// Creates a node, calls Mjem with 1 and 1, and places it at location through djKu. The
		/// first dummy node also installs the wrapped id providers.
		/// </summary>
		internal virtual rAp6 a(fhpl location)
		{
			rAp6 node = graph.tjbA();
			graph.Mjem(node, 1d, 1d);
			graph.djKu(node, location);
			if (dummyNodes == null)
			{
				dummyNodes = graph.IjbT();
				InstallParentProviders();
			}
			dummyNodes.SetBool(node, true);
			return node;
		}
		/// <summary>
		/// The parentIdMap check makes this run once. Installing ParentIdProvider does not depend
		/// on whether an original parent provider exists.
		/// </summary>
		private void InstallParentProviders()
		{
			if (parentIdMap != null)
			{
				return;
			}
			originalNodeIdProvider = graph.ijb7(LlQv.QlQB);
			if (originalNodeIdProvider != null)
			{
				graph.ujeh(LlQv.QlQB, new eAsJ.NodeIdProvider(originalNodeIdProvider));
			}
			parentIdMap = graph.IjbT();
			originalParentIdProvider = graph.ijb7(LlQv.ilQE);
			graph.ujeh(LlQv.ilQE, new eAsJ.ParentIdProvider(originalParentIdProvider, parentIdMap));
		}
		/// <summary>
		/// Assigns each dummy node to a group node that contains it. Group nodes, marked true by
		/// the KlQe provider, become boxes; dummy nodes become candidates.
		/// </summary>
		internal virtual void sj2T()
		{
			qqOh boxes = new qqOh();
			Cqsf candidates = new Cqsf();
			IDataProvider groupProvider = graph.ijb7(LlQv.KlQe);
			if (groupProvider != null)
			{
				for (gqJh nodeCursor = graph.Vjbm(); nodeCursor.vj5N(); nodeCursor.fj57())
				{
					rAp6 node = nodeCursor.qjnJ;
					if (groupProvider.GetBool(node))
					{
						boxes.Add(new eAsJ.NodeBox(graph, node, true));
					}
					else if (b(node))
					{
						candidates.Add(node);
					}
				}
			}
			// Returns early when kqOp() is true for boxes, which is the case when there is no
			// group provider.
			if (boxes.kqOp())
			{
				return;
			}
			for (gqJh candidateCursor = candidates.iqsw(); candidateCursor.vj5N(); candidateCursor.fj57())
			{
				boxes.Add(new eAsJ.NodeBox(graph, candidateCursor.qjnJ, false));
			}
			// lAu0.MAu6 passes pairs of boxes to ContainmentHandler, which sets the parents read
			// back below.
			lAu0.MAu6(boxes, new eAsJ.ContainmentHandler());
			IIterator boxCursor = boxes.b();
			while (boxCursor.HasNext())
			{
				eAsJ.NodeBox box = (eAsJ.NodeBox)boxCursor.Next();
				// Only dummy boxes can reach SetParent, and those exist only after
				// InstallParentProviders has created parentIdMap.
				if (box.IsGroup())
				{
					continue;
				}
				eAsJ.NodeBox parent = box.GetParent();
				rAp6 parentNode = null;
				if (parent != null)
				{
					parentNode = parent.GetNode();
				}
				SetParent(box.GetNode(), parentNode);
			}
		}
		/// <summary>
		/// Stores the parent's id as read through the graph's QlQB provider. A null parent leaves
		/// the node with no entry.
		/// </summary>
		private void SetParent(rAp6 node, rAp6 parent)
		{
			if (parentIdMap == null)
			{
				throw new System.InvalidOperationException("Parent map not set yet");
			}
			if (parent != null)
			{
				parentIdMap.Set(node, graph.ijb7(LlQv.QlQB).Get(parent));
			}
		}
		/// <summary>
		/// Returns null when no candidate sets were ever recorded, or when the node has none.
		/// </summary>
		internal virtual BA8j a(rAp6 node)
		{
			if (portCandidateSets != null)
			{
				return (BA8j)portCandidateSets.Get(node);
			}
			return null;
		}
		internal virtual bool Kj26()
		{
			return hasCustomDescriptors;
		}
		internal virtual qAKz b(zaldaNia.Algorithms.Edge edge)
		{
			return (qAKz)descriptorMap.Get(edge);
		}
		internal virtual void b(zaldaNia.Algorithms.Edge edge, qAKz descriptor)
		{
			descriptorMap.Set(edge, descriptor);
		}
		/// <summary>
		/// XOR with the reversal flag swaps ends for reversed edges: a reversed edge with source =
		/// true reads targetPortConstraints, because the maps stay keyed by the edge's original
		/// direction. The same rule applies to the accessors below.
		/// </summary>
		internal virtual System.Collections.Generic.ICollection<object> a(zaldaNia.Algorithms.Edge edge, bool source)
		{
			if (source ^ e(edge))
			{
				return mqfE.b(sourcePortConstraints.Get(edge));
			}
			return mqfE.b(targetPortConstraints.Get(edge));
		}
		internal virtual Jlly b(zaldaNia.Algorithms.Edge edge, bool source)
		{
			if (source ^ e(edge))
			{
				return (Jlly)sourcePortCandidates.Get(edge);
			}
			return (Jlly)targetPortCandidates.Get(edge);
		}
		internal virtual object c(zaldaNia.Algorithms.Edge edge, bool source)
		{
			if (source ^ e(edge))
			{
				return sourcePortGroupIds.Get(edge);
			}
			return targetPortGroupIds.Get(edge);
		}
		internal virtual void a(zaldaNia.Algorithms.Edge edge, object groupId, bool source)
		{
			if (source ^ e(edge))
			{
				sourcePortGroupIds.Set(edge, groupId);
				return;
			}
			targetPortGroupIds.Set(edge, groupId);
		}
		internal virtual object d(zaldaNia.Algorithms.Edge edge, bool source)
		{
			if (source ^ e(edge))
			{
				return sourceGroupIds.Get(edge);
			}
			return targetGroupIds.Get(edge);
		}
		internal virtual void b(zaldaNia.Algorithms.Edge edge, object groupId, bool source)
		{
			if (source ^ e(edge))
			{
				sourceGroupIds.Set(edge, groupId);
				return;
			}
			targetGroupIds.Set(edge, groupId);
		}
		/// <summary>
		/// After the change, the edge's FAwc is refreshed so that it sees the new value.
		/// </summary>
		internal virtual void a(zaldaNia.Algorithms.Edge edge, System.Collections.Generic.ICollection<object> constraints, bool source)
		{
			if (source ^ e(edge))
			{
				sourcePortConstraints.Set(edge, constraints);
			}
			else
			{
				targetPortConstraints.Set(edge, constraints);
			}
			UpdateEdgeData(edge);
		}
		internal virtual void a(zaldaNia.Algorithms.Edge edge, Jlly candidates, bool source)
		{
			if (source ^ e(edge))
			{
				sourcePortCandidates.Set(edge, candidates);
			}
			else
			{
				targetPortCandidates.Set(edge, candidates);
			}
			UpdateEdgeData(edge);
		}
		/// <summary>
		/// c(edge) builds the whole edge-data map on first use, so the first update creates an FAwc
		/// for every edge.
		/// </summary>
		private void UpdateEdgeData(zaldaNia.Algorithms.Edge edge)
		{
			FAwc data = c(edge);
			if (data != null)
			{
				data.a(edge, this);
			}
		}
		/// <summary>
		/// Lazy: the first call creates an FAwc for every current edge, and b(source, target) adds
		/// one for each edge created later.
		/// </summary>
		internal virtual FAwc c(zaldaNia.Algorithms.Edge edge)
		{
			if (edgeDataMap == null)
			{
				edgeDataMap = graph.Cjb0();
				for (fqJR cursor = graph.Cjbp(); cursor.vj5N(); cursor.fj57())
				{
					zaldaNia.Algorithms.Edge current = cursor.SjnK;
					edgeDataMap.Set(current, new FAwc(current, this));
				}
			}
			return (FAwc)edgeDataMap.Get(edge);
		}
		/// <summary>
		/// The flag is toggled rather than set, so reversing twice marks the edge as not reversed
		/// again. The FAwc is refreshed after the graph change.
		/// </summary>
		internal virtual void d(zaldaNia.Algorithms.Edge edge)
		{
			if (reversedEdges == null)
			{
				reversedEdges = graph.Cjb0();
			}
			reversedEdges.SetBool(edge, !reversedEdges.GetBool(edge));
			graph.ReverseEdge(edge);
			VlAI.klAQ(graph.Pj2h(edge));
			UpdateEdgeData(edge);
		}
		internal virtual bool e(zaldaNia.Algorithms.Edge edge)
		{
			return reversedEdges != null && reversedEdges.GetBool(edge);
		}
		/// <summary>
		/// A group whose edges are already in the first map goes to the second map. A third group
		/// for the same edge overwrites its second entry.
		/// </summary>
		internal virtual void a(nAJd group)
		{
			if (firstEdgeGroupMap == null)
			{
				firstEdgeGroupMap = graph.Cjb0();
				edgeGroups = new Lqf3();
			}
			edgeGroups.Add((object)group);
			for (fqJR cursor = group.d().thhs(); cursor.vj5N(); cursor.fj57())
			{
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;
				if (firstEdgeGroupMap.Get(edge) != null)
				{
					if (secondEdgeGroupMap == null)
					{
						secondEdgeGroupMap = graph.Cjb0();
					}
					b(edge, group);
				}
				else
				{
					a(edge, group);
				}
			}
		}
		internal virtual XqXT fjbI()
		{
			return edgeFlags;
		}
		internal virtual XqXT GjMK()
		{
			return descriptorMap;
		}
		internal virtual System.Collections.Generic.IList<object> n()
		{
			return edgeGroups;
		}
		internal virtual void f(zaldaNia.Algorithms.Edge edge)
		{
			if (markedEdges == null)
			{
				markedEdges = new oqwb();
			}
			markedEdges.Add(edge);
		}
		internal virtual bool Vjew(zaldaNia.Algorithms.Edge g)
		{
			return markedEdges != null && markedEdges.Contains(g);
		}
		internal virtual void a(jAWH data)
		{
			attachedData = data;
		}
		internal virtual jAWH cjdR()
		{
			return attachedData;
		}
		/// <summary>
		/// Together with BjeZ(edge), maps a replacement edge back to the object it stands for.
		/// Unmapped edges map to themselves.
		/// </summary>
		internal virtual void a(zaldaNia.Algorithms.Edge edge, object original)
		{
			if (originalEdges == null)
			{
				originalEdges = graph.Cjb0();
			}
			originalEdges.Set(edge, original);
		}
		internal virtual object BjeZ(zaldaNia.Algorithms.Edge g)
		{
			if (originalEdges != null)
			{
				object original = originalEdges.Get(g);
				if (original != null)
				{
					return original;
				}
			}
			return g;
		}
		internal virtual nAJd i(zaldaNia.Algorithms.Edge g)
		{
			if (firstEdgeGroupMap == null)
			{
				return null;
			}
			return (nAJd)firstEdgeGroupMap.Get(g);
		}
		internal virtual nAJd sj2T(zaldaNia.Algorithms.Edge g)
		{
			if (secondEdgeGroupMap == null)
			{
				return null;
			}
			return (nAJd)secondEdgeGroupMap.Get(g);
		}
		/// <summary>
		/// Requires firstEdgeGroupMap to exist, which a(nAJd) ensures; the same holds for
		/// secondEdgeGroupMap below.
		/// </summary>
		internal virtual void a(zaldaNia.Algorithms.Edge edge, nAJd group)
		{
			firstEdgeGroupMap.Set(edge, group);
		}
		internal virtual void b(zaldaNia.Algorithms.Edge edge, nAJd group)
		{
			secondEdgeGroupMap.Set(edge, group);
		}
		/// <summary>
		/// True when the edge belongs to at least one recorded group.
		/// </summary>
		internal virtual bool Kj26(zaldaNia.Algorithms.Edge g)
		{
			return i(g) != null || sj2T(g) != null;
		}
		/// <summary>
		/// False for null, and for every node when no dummy node has been created.
		/// </summary>
		internal virtual bool b(rAp6 node)
		{
			return node != null && dummyNodes != null && dummyNodes.GetBool(node);
		}
		internal virtual bool fjbI(zaldaNia.Algorithms.Edge g)
		{
			return edgeFlags.GetBool(g);
		}
		internal virtual void e(zaldaNia.Algorithms.Edge edge, bool value)
		{
			edgeFlags.SetBool(edge, value);
		}
		/// <summary>
		/// Caches one aACe per edge. Later calls return the cached object, even if they pass a
		/// different layers, until NjeW clears the cache.
		/// </summary>
		internal virtual aACe a(zaldaNia.Algorithms.Edge edge, Plic layers)
		{
			aACe info = (aACe)edgeInfoCache[edge];
			if (info == null)
			{
				YlMA sourceLayer = layers.IYlj(edge.Source);
				YlMA targetLayer = layers.IYlj(edge.Target);
				edgeInfoCache[edge] = info = new aACe(edge, sourceLayer, targetLayer, this);
			}
			return info;
		}
		internal virtual Bqwq p()
		{
			return edgeInfoCache;
		}
		internal virtual void NjeW()
		{
			edgeInfoCache.Clear();
		}
		private static readonly mhh5<zAM9> OrientationLayoutKey = zAM9.FAMd;
		private static readonly double Sqrt2 = Math.Sqrt(2d);
		/// <summary>
		/// Bounds are read once, when the box is created. parent is set only by ContainmentHandler.
		/// </summary>
		private class NodeBox : pAuO
		{
			private readonly vAxE bounds;
			private readonly bool isGroup;
			private readonly rAp6 node;
			private NodeBox parent;
			public NodeBox(LqyC g, rAp6 h, bool j)
			{
				isGroup = j;
				node = h;
				bounds = g.QjaU(h);
			}
			public virtual vAxE sjev()
			{
				return bounds;
			}
			public virtual bool IsGroup()
			{
				return isGroup;
			}
			public virtual rAp6 GetNode()
			{
				return node;
			}
			public virtual NodeBox GetParent()
			{
				return parent;
			}
			public virtual void SetParent(NodeBox value)
			{
				parent = value;
			}
		}
		/// <summary>
		/// Ignores pairs that are both groups or both non-groups. A member takes the first group it
		/// is paired with, then switches to any group that is no taller and no wider than its
		/// current parent.
		/// </summary>
		private class ContainmentHandler : lAu0.wAuB
		{
			public virtual void Ej2q(object g, object h)
			{
				NodeBox first = (NodeBox)g;
				NodeBox second = (NodeBox)h;
				NodeBox group = null;
				NodeBox member = null;
				if (first.IsGroup() && !second.IsGroup())
				{
					group = first;
					member = second;
				}
				else if (!first.IsGroup() && second.IsGroup())
				{
					member = first;
					group = second;
				}
				if (group == null)
				{
					return;
				}
				NodeBox currentParent = member.GetParent();
				if (currentParent == null)
				{
					member.SetParent(group);
					return;
				}
				// Example: a current parent of 100×80 is replaced by a 60×50 group, but not by a
				// 60×90 group.
				if (group.sjev().Height <= currentParent.sjev().Height && group.sjev().Width <= currentParent.sjev().Width)
				{
					member.SetParent(group);
				}
			}
		}
		/// <summary>
		/// Asks the original provider first and falls back to parentMap, so ids set by SetParent
		/// only fill gaps.
		/// </summary>
		private class ParentIdProvider : DataProviderBase
		{
			private readonly IDataProvider originalProvider;
			private readonly IDataProvider parentMap;
			internal ParentIdProvider(IDataProvider g, IDataProvider h)
			{
				originalProvider = g;
				parentMap = h;
			}
			public override object Get(object g)
			{
				object value = originalProvider != null ? originalProvider.Get(g) : null;
				if (value != null)
				{
					return value;
				}
				return parentMap.Get(g);
			}
		}
		/// <summary>
		/// A node with no original id is returned as its own id.
		/// </summary>
		private class NodeIdProvider : DataProviderBase
		{
			private readonly IDataProvider originalProvider;
			internal NodeIdProvider(IDataProvider g)
			{
				originalProvider = g;
			}
			public override object Get(object g)
			{
				object value = originalProvider.Get(g);
				if (value == null)
				{
					return g;
				}
				return value;
			}
		}
	}
}
