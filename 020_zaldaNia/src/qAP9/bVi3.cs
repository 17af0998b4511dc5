/*
 * Rebalances the per-edge values an mV0i drawing keeps, face by face, and can park leaf nodes
 * while doing so. When edgeLabels is given, the leaves of nodes that have exactly two unfixed
 * non-leaf edges go to a chOO hider, and each removed edge's Vjew value is added to a neighbouring
 * edge. Each face with more than four edges and an EApx-4 source, or with any EApx-6 source, is
 * split into runs of edges that CompensateDirectionChanges rebalances. Afterwards the leaves are
 * reinserted beside an edge with spare value, labels are set, and each owner's edge order is
 * rebuilt.
 */
using System;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Util;

namespace qAP9
{
	/// <summary>
	/// This class completes rectangular faces to get a more regular drawing.
	/// </summary>
	internal class bVi3
	{
		private bVi3()
		{
		}

		/// <summary>
		/// fixedEdges may be null, and IsFixed then treats no edge as fixed. A null edgeLabels
		/// turns off the whole hide and restore path, so leaves, leafOwners and hider stay null.
		/// </summary>
		public static void a(Graph graph, mV0i orthogonal, IDataProvider fixedEdges, XqXT edgeLabels)
		{
			eVYW representation = orthogonal.b();
			bool handleLeaves = edgeLabels != null;

			chOO hider = null;
			Edge startEdge = null;
			Cqsf leaves = null;
			Cqsf leafOwners = null;

			if (handleLeaves)
			{
				hider = new chOO(graph);
				// The start edge's end nodes are skipped below, so their leaves are never hidden.
				// The same edge is passed back through d and a after each hide and restore step.
				startEdge = FindStartEdge(orthogonal);

				leaves = new Cqsf();
				leafOwners = new Cqsf();

				for (gqJh nodeCursor = graph.Vjbm(); nodeCursor.vj5N(); nodeCursor.fj57())
				{
					rAp6 node = nodeCursor.qjnJ;

					if (startEdge.Source == node || startEdge.Target == node)
					{
						continue;
					}

					// Only nodes with XApW above 2 give up their leaves, and only when they have
					// exactly two non-leaf edges and neither of those is fixed.
					if (!HasTwoFreeInnerEdges(node, fixedEdges))
					{
						continue;
					}

					leafOwners.Add(node);

					Edge firstEdge = node.GApt;
					Edge lastInnerEdge = null;

					for (fqJR edgeCursor = node.BApE(null); edgeCursor.vj5N(); edgeCursor.fj57())
					{
						Edge edge = edgeCursor.SjnK;
						// Each leaf edge's Vjew value is added to the edge p yields after it, so
						// the leaf's share stays with the node. When p wraps around to the node's
						// first edge, the value goes to the first non-leaf edge met instead.
						// Example: a leaf value of 1 followed by an edge at 2 leaves that edge at
						// 3.
						if (edge.Target.XApW() == 1)
						{
							leaves.Add(edge.Target);

							Edge nextEdge = representation.p(edge);

							if (nextEdge != firstEdge)
							{
								orthogonal.a(nextEdge, orthogonal.Vjew(nextEdge) + orthogonal.Vjew(edge));
							}
							else
							{
								orthogonal.a(lastInnerEdge, orthogonal.Vjew(lastInnerEdge) + orthogonal.Vjew(edge));
							}
						}
						else
						{
							if (lastInnerEdge == null)
							{
								lastInnerEdge = edge;
							}
						}
					}
				}

				// The same kqOp test guards the restore step at the end, so leaves are put back
				// exactly when they were hidden here.
				if (!leaves.kqOp())
				{
					hider.xjbP(leaves);
					orthogonal.Vjew();
					orthogonal.a(orthogonal.d(startEdge));
				}
			}

			for (FVuA faceCursor = orthogonal.c(); faceCursor.vj5N(); faceCursor.fj57())
			{
				Edge faceStart = null;
				VVY4 face = faceCursor.eu();
				// These counters choose faceStart. An EApx-6 source is taken only if no start
				// exists yet, and it raises the bar to 6. Otherwise the start moves to each edge
				// whose source EApx, other than 4 or 6, is strictly larger than the best so far.
				// Example: EApx 2, 6, 3 picks the third edge, because the 6 never replaces the
				// edge already chosen at 2.
				int degreeFourCount = 0;
				int degreeSixCount = 0;
				int edgeCount = 0;
				int maxDegree = 0;

				for (fqJR edgeCursor = face.b(); edgeCursor.vj5N(); edgeCursor.fj57())
				{
					Edge edge = edgeCursor.SjnK;
					if (edge.Source.EApx() == 4)
					{
						degreeFourCount++;
					}
					else if (edge.Source.EApx() == 6)
					{
						degreeSixCount++;
						if (faceStart == null)
						{
							faceStart = edge;
							maxDegree = 6;
						}
					}
					else if (edge.Source.EApx() > maxDegree)
					{
						faceStart = edge;
						maxDegree = edge.Source.EApx();
					}

					edgeCount++;
				}

				// Faces with at most four edges, or with no EApx-4 source, are skipped unless they
				// have an EApx-6 source. A six-edge face with one EApx-4 source is processed.
				if ((edgeCount <= 4 || degreeFourCount <= 0) && degreeSixCount <= 0)
				{
					continue;
				}

				Edge[] run = new Edge[edgeCount];
				int runLength = 0;
				int runBalance = 0;
				VVY4 runFace = null;
				fqJR cursor = face.b();

				if (faceStart != null)
				{
					while (cursor.SjnK != faceStart)
					{
						cursor.qjnW();
					}
				}

				cursor.RjnX();
				runFace = orthogonal.d(orthogonal.c(cursor.SjnK));
				cursor.qjnW();

				for (int i = 0; i < edgeCount; i++)
				{
					Edge edge = cursor.SjnK;
					int degree = edge.Source.EApx();
					VVY4 adjacentFace = orthogonal.d(orthogonal.c(edge));
					bool isFixed = IsFixed(edge, fixedEdges);
					// turn is Vjew minus 2. A Vjew below 1 or above 3 gives a turn outside -1..1
					// and counts as a bend; for example, Vjew 4 gives turn 2.
					int turn = orthogonal.Vjew(edge) - 2;
					bool isBend = turn < -1 || turn > 1;

					// A change of adjacent face, a fixed edge or a bend closes the current run.
					// After a face change alone, the edge still starts the next run, because the
					// degree test below applies only when runLength is not zero.
					if (adjacentFace != runFace || isFixed || isBend)
					{
						if (runLength > 0)
						{
							CompensateDirectionChanges(orthogonal, run, runLength, runBalance, runFace);
						}

						runLength = 0;
						runBalance = 0;
						runFace = adjacentFace;
					}

					// Bends, fixed edges and, after the first run member, sources whose EApx is
					// neither 4 nor 6 end the run without joining any run.
					if (isBend || (runLength != 0 && degree != 4 && degree != 6) || isFixed)
					{
						if (runLength > 0)
						{
							CompensateDirectionChanges(orthogonal, run, runLength, runBalance, runFace);
						}

						runLength = 0;
						runBalance = 0;
						runFace = adjacentFace;
					}
					else
					{
						if (runLength > 0)
						{
							// The first edge's turn is left out: runBalance sums the turns of
							// members two onward, and CompensateDirectionChanges must bring that
							// sum to zero.
							runBalance += turn;
						}

						run[runLength++] = edge;
					}

					cursor.qjnW();
				}

				if (runLength > 0)
				{
					CompensateDirectionChanges(orthogonal, run, runLength, runBalance, runFace);
				}
			}

			for (gqJh nodeCursor = graph.Vjbm(); nodeCursor.vj5N(); nodeCursor.fj57())
			{
				rAp6 node = nodeCursor.qjnJ;
				if (node.EApx() != 4)
				{
					continue;
				}

				Edge firstEdge = node.GApt;
				Edge lastEdge = node.LApa;
				if (orthogonal.d(firstEdge) == orthogonal.d(lastEdge))
				{
					orthogonal.a(firstEdge, 2);
					orthogonal.a(lastEdge, 2);
				}
			}

			if (!handleLeaves)
			{
				return;
			}

			if (leaves.kqOp())
			{
				return;
			}

			NqCc ownerEdges = uhOT.chOk();
			for (gqJh ownerCursor = leafOwners.iqsw(); ownerCursor.vj5N(); ownerCursor.fj57())
			{
				rAp6 owner = ownerCursor.qjnJ;
				// Built while the leaves are still hidden, so each list starts with only the
				// owner's remaining edges; leaf edges are inserted into it below.
				Phhn edges = new Phhn(owner.BApE(null));
				ownerEdges.Set(owner, edges);
			}

			for (gqJh leafCursor = leaves.iqsw(); leafCursor.vj5N(); leafCursor.fj57())
			{
				rAp6 leaf = leafCursor.qjnJ;
				hider.gY6x(leaf, true);

				Edge leafEdge = leaf.CApn;
				Phhn edges = (Phhn)ownerEdges.Get(leafEdge.Source);
				HhGx cell = FindBendCell(orthogonal, edges);
				edges.qqO3(leafEdge, cell);

				Edge previousEdge = (Edge)cell.AhGX;
				int angle = orthogonal.Vjew(previousEdge);

				// previousEdge plus leafEdge ends at previousEdge's old value. At 1, previousEdge
				// keeps 1 and the leaf edge gets 0 with labels > and <. Otherwise, for example, 3
				// becomes 2 and the leaf edge gets 1 with empty labels.
				if (angle == 1)
				{
					orthogonal.a(previousEdge, 1);
					orthogonal.a(leafEdge, 0);
					edgeLabels.Set(leafEdge, ">");
					edgeLabels.Set(representation.n(leafEdge), "<");
				}
				else
				{
					orthogonal.a(previousEdge, angle - 1);
					orthogonal.a(leafEdge, 1);
					edgeLabels.Set(leafEdge, string.Empty);
					edgeLabels.Set(representation.n(leafEdge), string.Empty);
				}
			}

			// One int map is shared by all owners. Each owner's edges get positions 0, 1, 2 in
			// list order before RApk receives the map through aA0I.IA0S.
			XqXT edgeOrder = uhOT.KhOi(new int[graph.vAmy()]);
			for (gqJh ownerCursor = leafOwners.iqsw(); ownerCursor.vj5N(); ownerCursor.fj57())
			{
				rAp6 owner = ownerCursor.qjnJ;
				Phhn edges = (Phhn)ownerEdges.Get(owner);
				int position = 0;

				for (fqJR edgeCursor = edges.thhs(); edgeCursor.vj5N(); edgeCursor.fj57())
				{
					edgeOrder.SetInt(edgeCursor.SjnK, position++);
				}

				owner.RApk(aA0I.IA0S(edgeOrder));
			}

			orthogonal.Vjew();
			orthogonal.a(orthogonal.d(startEdge));
		}

		/// <summary>
		/// Moves value units between run edges until balance, the summed turn of members after the
		/// first, reaches zero, with each value kept in 1..3. The head pair (the first edge and the
		/// edge p gives after it) and the tail pair around lastTwin absorb units first. Each inner
		/// member then takes a target of 1, 3 or 2 and shifts the difference to its next edge.
		/// Throws when a neighbouring edge lies outside face or balance cannot be cleared.
		/// </summary>
		private static void CompensateDirectionChanges(mV0i orthogonal, Edge[] run, int runLength, int balance, VVY4 face)
		{
			if (runLength <= 1)
			{
				return;
			}

			Edge firstEdge = run[0];
			Edge firstNext = orthogonal.b().p(firstEdge);

			if (orthogonal.d(firstNext) != face)
			{
				throw new System.InvalidOperationException("Wrong face");
			}

			// Example: balance -2, first edge at 3 and its next at 1. One step gives 2 and 2, a
			// second gives 1 and 3, and balance is then 0.
			while (balance < 0 && orthogonal.Vjew(firstEdge) > 1 && orthogonal.Vjew(firstNext) < 3)
			{
				balance++;
				orthogonal.a(firstEdge, orthogonal.Vjew(firstEdge) - 1);
				orthogonal.a(firstNext, orthogonal.Vjew(firstNext) + 1);
			}

			while (balance > 0 && orthogonal.Vjew(firstNext) > 1 && orthogonal.Vjew(firstEdge) < 3)
			{
				balance--;
				orthogonal.a(firstEdge, orthogonal.Vjew(firstEdge) + 1);
				orthogonal.a(firstNext, orthogonal.Vjew(firstNext) - 1);
			}

			Edge lastEdge = run[runLength - 1];
			Edge lastTwin = orthogonal.c(lastEdge);
			Edge lastTwinNext = orthogonal.b().p(lastTwin);

			if (lastTwinNext != lastEdge)
			{
				if (orthogonal.d(lastTwin) != face)
				{
					throw new System.InvalidOperationException("Wrong face");
				}

				while (balance < 0 && orthogonal.Vjew(lastTwinNext) > 1 && orthogonal.Vjew(lastTwin) < 3)
				{
					balance++;
					orthogonal.a(lastTwinNext, orthogonal.Vjew(lastTwinNext) - 1);
					orthogonal.a(lastTwin, orthogonal.Vjew(lastTwin) + 1);
				}

				while (balance > 0 && orthogonal.Vjew(lastTwin) > 1 && orthogonal.Vjew(lastTwinNext) < 3)
				{
					balance--;
					orthogonal.a(lastTwinNext, orthogonal.Vjew(lastTwinNext) + 1);
					orthogonal.a(lastTwin, orthogonal.Vjew(lastTwin) - 1);
				}
			}

			for (int i = 1; i < runLength; i++)
			{
				rAp6 source = run[i].Source;
				Edge edge = run[i];
				Edge nextEdge = orthogonal.b().p(edge);

				if (orthogonal.d(nextEdge) != face)
				{
					throw new System.InvalidOperationException("Wrong face!");
				}

				int angle = orthogonal.Vjew(edge);
				int targetAngle;

				if (balance < 0)
				{
					balance++;
					targetAngle = 1;
				}
				else if (balance > 0 && (source.EApx() == 4 || angle == 3))
				{
					balance--;
					targetAngle = 3;
				}
				else
				{
					targetAngle = 2;
				}

				int delta = targetAngle - angle;

				if (delta == 0)
				{
					continue;
				}

				int nextAngle = orthogonal.Vjew(nextEdge);

				// The next edge must stay in 1..3, and only an EApx-6 source may pass the change
				// one edge further. For example, delta -1 with the next edge at 3 would give 4.
				if (nextAngle - delta < 1 || nextAngle - delta >= 4)
				{
					if (source.EApx() != 6)
					{
						throw new System.InvalidOperationException("Incompatible degree!");
					}

					nextEdge = orthogonal.b().p(nextEdge);

					if (orthogonal.d(nextEdge) != face)
					{
						throw new System.InvalidOperationException("Wrong face!");
					}

					nextAngle = orthogonal.Vjew(nextEdge);

					if (nextAngle - delta < 1 || nextAngle - delta >= 4)
					{
						throw new System.InvalidOperationException("Could not assign new angle!");
					}
				}

				orthogonal.a(nextEdge, nextAngle - delta);
				orthogonal.a(edge, angle + delta);
			}

			if (balance != 0)
			{
				throw new System.InvalidOperationException("Could not compensate directions changes.");
			}
		}

		/// <summary>
		/// Returns the first outer-face edge with neither end at EApx 2. If every edge has such an
		/// end, it falls back to the face's first edge.
		/// </summary>
		private static Edge FindStartEdge(mV0i orthogonal)
		{
			VVY4 outerFace = orthogonal.d();

			for (fqJR cursor = outerFace.b(); cursor.vj5N(); cursor.fj57())
			{
				Edge edge = cursor.SjnK;
				if (edge.Source.EApx() != 2 && edge.Target.EApx() != 2)
				{
					return edge;
				}
			}

			return outerFace.b().SjnK;
		}

		private static Phhn GetInnerEdges(rAp6 node)
		{
			Phhn innerEdges = new Phhn();

			for (fqJR cursor = node.BApE(null); cursor.vj5N(); cursor.fj57())
			{
				Edge edge = cursor.SjnK;
				if (!IsLeaf(edge.Target))
				{
					innerEdges.Add(edge);
				}
			}

			return innerEdges;
		}

		private static bool IsLeaf(rAp6 node)
		{
			return node.XApW() == 1;
		}

		private static bool HasTwoFreeInnerEdges(rAp6 node, IDataProvider fixedEdges)
		{
			int degree = node.XApW();

			if (degree <= 2)
			{
				return false;
			}
			
			Phhn innerEdges = GetInnerEdges(node);

			if (innerEdges.Count == 2)
			{
				return !IsFixed(innerEdges.Vhha(), fixedEdges) && !IsFixed(innerEdges.RhhD(), fixedEdges);
			}
			else
			{
				return false;
			}
		}

		private static bool IsFixed(Edge edge, IDataProvider fixedEdges)
		{
			return fixedEdges != null && fixedEdges.GetBool(edge);
		}

		/// <summary>
		/// Walks cells from kqOD via ShGg and returns the first cell whose edge has Vjew 2 or more,
		/// else the last cell at exactly 1, else null.
		/// </summary>
		private static HhGx FindBendCell(mV0i orthogonal, Phhn edges)
		{
			HhGx candidate = null;
			HhGx cell = edges.kqOD;

			while (cell != null)
			{
				Edge edge = (Edge)cell.AhGX;
				int angle = orthogonal.Vjew(edge);

				if (angle >= 2)
				{
					return cell;
				}

				if (angle == 1)
				{
					candidate = cell;
				}

				cell = cell.ShGg();
			}

			return candidate;
		}
	}
}
