/*
 * Orders the nodes inside hierarchic-layout layers by lane and relates layers to grid rows. The
 * collecting a(layers, dataProvider) overload numbers the distinct NlyK lanes found on layer
 * nodes. It must run before the reordering a(graph, layers, dataProvider), because it sets the
 * flag that overload checks. The reordering overload gives laneless group border nodes a lane
 * through LaneRange bounds, then re-sorts each out-of-order layer by lane. The static overloads
 * build a constraint graph of row and layer chains, either to rebuild the layers by row or to give
 * each layer a row; another checks that the children of each group share one row. The descriptor
 * overload passes NlyK values down a group tree rebuilt from id and parent-id data.
 */
using System.Collections.Generic;

namespace qAP9
{
	internal class MqEo
	{
		/// <summary>
		/// Set only by the collecting a(layers, dataProvider) overload, and only when at least one
		/// node carries a lane; while it is false the reordering overload does nothing.
		/// </summary>
		private bool hasLanes;
		/// <summary>
		/// Distinct lanes in sorted order, indexed by the numbers CY9z hands out; null until lanes
		/// are collected.
		/// </summary>
		private NlyK[] lanes;

		public MqEo()
		{
			this.hasLanes = false;
			this.lanes = null;
		}

		internal virtual bool a()
		{
			return this.hasLanes;
		}

		/// <summary>
		/// A layer whose laned nodes are already in nondecreasing lane order is left as it is; any
		/// other layer first gives its laneless nodes a lane and is then re-sorted by lane.
		/// </summary>
		public virtual void a(LqyC graph, TVhJ layers, pVhg dataProvider)
		{
			if (!this.hasLanes)
				return;
			// Indexed by mApJ(), so it must cover every node's mApJ() value; -1 marks a node
			// without a lane.
			int[] laneIndices = new int[graph.qAm8()];
			IComparer<object> comparer = new MqEo.LaneComparer(laneIndices);
			gqJh nodeCursor = graph.Vjbm();
			while (nodeCursor.vj5N())
			{
				rAp6 node = nodeCursor.qjnJ;
				NlyK lane = dataProvider.rjgw(node).qjgI();
				if (lane != null)
					laneIndices[node.mApJ()] = lane.wYUV();
				else
					laneIndices[node.mApJ()] = -1;
				nodeCursor.fj57();
			}
			rAp6[] buffer = null;
			// Group border nodes get their lanes from LaneRange bounds before the per-layer scan,
			// so the fill below does not copy a neighbour's lane into them.
			this.AssignBorderNodeLanes(layers, dataProvider, laneIndices);
			for (int i = 0; i < layers.Size(); ++i)
			{
				UVhs layer = layers.Hjgy(i);
				// Negative entries are skipped in this check, so lanes 0, -1, 2 count as sorted,
				// while 0, 2, 1 do not.
				bool sorted = true;
				int lastLane = -1;
				for (HhGx cell = layer.fj5h.kqOD; cell != null; cell = cell.ShGg())
				{
					int lane = laneIndices[((rAp6) cell.AhGX).mApJ()];
					if (lane < 0)
						continue;
					if (lane >= lastLane)
					{
						lastLane = lane;
					}
					else
					{
						sorted = false;
						break;
					}
				}
				if (sorted)
					continue;

				int currentLane = -1;
				// The buffer is shared across layers and only ever grows, so count, not Length,
				// bounds the sort.
				if (buffer == null || buffer.Length < layer.fj5h.Count)
				{
					buffer = new rAp6[layer.fj5h.Count];
				}

				int count = 0;
				for (HhGx cell = layer.fj5h.kqOD; cell != null; cell = cell.ShGg())
				{
					rAp6 node = (rAp6) cell.AhGX;
					int index = node.mApJ();
					int lane = laneIndices[index];
					oVhv data = dataProvider.rjgw(node);
					// A laneless node takes the largest lane seen so far in this layer, except
					// that a laned GroupBegin resets this to its own lane. For example, lanes 3,
					// GroupBegin 1 and then -1 fill the last node with 1, not 3. Laneless nodes
					// before the first laned node stay -1.
					if (lane >= 0)
					{
						if (data.Wjg7 != HierarchicNodeType.GroupBegin)
						{
							currentLane = System.Math.Max(currentLane, lane);
						}
						else
						{
							currentLane = lane;
						}
					}
					else
					{
						laneIndices[index] = currentLane;
					}
					buffer[count] = node;
					++count;
				}
				// Sorts only the first count entries, by the lane indices just filled in.
				Mqfm.b((System.Array) buffer, 0, count, comparer);
				count = 0;
				// The sorted nodes are written back into the existing cells in order, and the list
				// is then handed back to the layer.
				for (HhGx cell = layer.fj5h.kqOD; cell != null; cell = cell.ShGg())
				{
					cell.AhGX = buffer[count];
					++count;
				}
				layer.Nj5A(layer.fj5h);
			}
		}

		/// <summary>
		/// Bounds the lanes of laneless GroupBegin and GroupEnd nodes by their neighbours: a begin
		/// node prefers at least the lane to its left, and an end node prefers at most the lane to
		/// its right. Laned border nodes of enclosing groups turn these into required bounds. All
		/// bounds for one owner are gathered in a single LaneRange across layers before any lane is
		/// written.
		/// </summary>
		private void AssignBorderNodeLanes(TVhJ layers, pVhg dataProvider, int[] laneIndices)
		{
			Vqa3 ranges = new Vqa3();
			for (int i = 0; i < layers.Size(); ++i)
			{
				UVhs layer = layers.Hjgy(i);
				Cqsf pendingAfter = new Cqsf();
				Cqsf pendingEnclosing = new Cqsf();
				// Both values are -1 until a laned node is seen; since LaneRange mins start at 0,
				// raising by -1 has no effect.
				int lastLane = -1;
				int enclosingLane = -1;

				for (HhGx cell = layer.fj5h.kqOD; cell != null; cell = cell.ShGg())
				{
					rAp6 node = (rAp6) cell.AhGX;
					oVhv data = dataProvider.rjgw(node);
					int index = node.mApJ();
					HierarchicNodeType type = data.Wjg7;
					if (laneIndices[index] >= 0)
					{
						lastLane = laneIndices[index];
						// Owners of GroupEnd nodes seen since the previous laned node get this
						// lane as a preferred upper bound. The lists are per layer, so an end node
						// with no laned node to its right gets no upper bound.
						MqEo.ApplyPreferredMax(pendingAfter, ranges, lastLane);
						pendingAfter.Clear();
						if (type == HierarchicNodeType.GroupBegin || type == HierarchicNodeType.GroupEnd)
						{
							enclosingLane = lastLane;
							// A laned group border node is a hard upper bound for the laneless end
							// nodes before it.
							MqEo.ApplyRequiredMax(pendingEnclosing, ranges, enclosingLane);
							pendingEnclosing.Clear();
						}
					}
					else if (type == HierarchicNodeType.GroupBegin || type == HierarchicNodeType.GroupEnd)
					{
						rAp6 owner = data.kjge();
						// One range per owner, shared by that owner's begin and end nodes in all
						// layers.
						MqEo.LaneRange range = MqEo.GetRange(owner, ranges);
						range.AddNode(node);
						if (type == HierarchicNodeType.GroupBegin)
						{
							range.RaisePreferredMin(lastLane);
							range.RaiseRequiredMin(enclosingLane);
						}
						else
						{
							pendingAfter.Add(owner);
							pendingEnclosing.Add(owner);
						}
					}
				}
			}
			// Ranges are resolved only after every layer has been scanned, so all of their bounds
			// apply.
			IIterator rangeCursor = ranges.c();
			while (rangeCursor.HasNext())
			{
				((MqEo.LaneRange) ((YqwA) rangeCursor.Next()).r0()).AssignLanes(laneIndices);
			}
		}

		/// <summary>
		/// Looks up the range and creates it if missing. ApplyPreferredMax and ApplyRequiredMax
		/// cast the lookup without a null check; this works because an owner enters the pending
		/// lists only after this call.
		/// </summary>
		private static MqEo.LaneRange GetRange(rAp6 node, Vqa3 ranges)
		{
			MqEo.LaneRange range = (MqEo.LaneRange) ranges.b((object) node);
			if (range != null)
				return range;
			MqEo.LaneRange created = new MqEo.LaneRange();
			ranges.a((object) node, (object) created);
			return created;
		}

		/// <summary>
		/// Number of distinct lanes, or 0 before any are collected.
		/// </summary>
		internal virtual int b()
		{
			if (this.lanes == null)
				return 0;
			return this.lanes.Length;
		}

		private static void ApplyPreferredMax(Cqsf nodes, Vqa3 ranges, int lane)
		{
			for (gqJh cursor = nodes.iqsw(); cursor.vj5N(); cursor.fj57())
				((MqEo.LaneRange) ranges.b((object) cursor.qjnJ)).LowerPreferredMax(lane);
		}

		private static void ApplyRequiredMax(Cqsf nodes, Vqa3 ranges, int lane)
		{
			for (gqJh cursor = nodes.iqsw(); cursor.vj5N(); cursor.fj57())
				((MqEo.LaneRange) ranges.b((object) cursor.qjnJ)).LowerRequiredMax(lane);
		}

		/// <summary>
		/// After sorting with Eqfc.a and no comparer, a lane gets a new index only when it compares
		/// greater than the one before it. For example, sorted A, A, B get 0, 0, 1, and lanes
		/// becomes [A, B].
		/// </summary>
		public virtual void a(TVhJ layers, pVhg dataProvider)
		{
			IList<object> found = new Lqf3();
			for (int i = 0; i < layers.Size(); ++i)
			{
				for (HhGx cell = layers.Hjgy(i).fj5h.kqOD; cell != null; cell = cell.ShGg())
				{
					rAp6 node = (rAp6) cell.AhGX;
					NlyK lane = dataProvider.rjgw(node).qjgI();
					if (lane != null)
						found.Add(lane);
				}
			}
			// With no lanes found, hasLanes stays false and lanes stays null.
			if (found.Count <= 0)
				return;
			NlyK[] distinct = new NlyK[found.Count];
			this.hasLanes = true;
			Eqfc.a(found, (IComparer<object>) null);
			int laneIndex = 0;
			NlyK previous = (NlyK) found[0];
			distinct[laneIndex] = previous;
			previous.CY9z(laneIndex);
			for (int i = 1; i < found.Count; ++i)
			{
				NlyK current = (NlyK) found[i];
				if (current.CompareTo(previous) > 0)
				{
					++laneIndex;
					distinct[laneIndex] = current;
				}
				current.CY9z(laneIndex);
				previous = current;
			}
			// distinct is sized for the case where every lane differs; only laneIndex + 1 slots
			// are filled, so only those are copied.
			this.lanes = new NlyK[laneIndex + 1];
			System.Array.Copy(distinct, 0, this.lanes, 0, this.lanes.Length);
		}

		internal virtual NlyK a(int index)
		{
			if (this.lanes == null || index < 0 || index >= this.lanes.Length)
				return null;
			return this.lanes[index];
		}

		/// <summary>
		/// Returns null when descriptors is null, and returns descriptors unchanged when the graph
		/// lacks the id, parent-id or group-flag data. Otherwise it returns a new map in which
		/// leaves and childless groups carry their own descriptor or the nearest ancestor's.
		/// </summary>
		internal virtual IDataProvider a(LqyC graph, IDataProvider descriptors)
		{
			if (descriptors != null)
			{
				IDataProvider ids = graph.ijb7(LlQv.QlQB);
				IDataProvider parentIds = graph.ijb7(LlQv.ilQE);
				IDataProvider groupFlags = graph.ijb7(LlQv.KlQe);
				if (ids == null || parentIds == null || groupFlags == null)
					return descriptors;

				MqEo.DescriptorResolver resolver = new MqEo.DescriptorResolver(graph, descriptors, groupFlags);
				resolver.Build(graph, ids, parentIds);
				for (gqJh cursor = resolver.Roots(); cursor.vj5N(); cursor.fj57())
					resolver.Propagate(cursor.qjnJ, resolver.GetDescriptor(cursor.qjnJ));
				// childrenMap was obtained from the graph with IjbT, so it is handed back once
				// propagation is done.
				resolver.Release(graph);
				return resolver.result;
			}
			return null;
		}

		/// <summary>
		/// Rebuilds the layers sorted by row and then by old layer index, unless ihRE.fhRe reports
		/// true for the constraint graph, in which case the layering is kept.
		/// </summary>
		internal static void b(LqyC graph, TVhJ layers)
		{
			if (!TlzK.a((zaldaNia.Algorithms.Graph) graph))
				return;
			TlzK grid = TlzK.qlzC(graph);
			zaldaNia.Algorithms.Graph constraints = new zaldaNia.Algorithms.Graph();
			// There is one more row node than there are rows, so rowNodes[info.a() + 1] always
			// exists.
			rAp6[] rowNodes = new rAp6[grid.eYFs().Count + 1];
			for (int i = 0; i < rowNodes.Length; ++i)
			{
				rowNodes[i] = constraints.tjbA();
				if (i > 0)
					constraints.fjbV(rowNodes[i - 1], rowNodes[i]);
			}
			rAp6[] layerNodes = new rAp6[layers.Size()];
			for (int i = 0; i < layerNodes.Length; ++i)
			{
				layerNodes[i] = constraints.tjbA();
				if (i > 0)
					constraints.fjbV(layerNodes[i - 1], layerNodes[i]);
			}
			IDataProvider cells = graph.ijb7(TlzK.slza);
			NqCc layerIndices = uhOT.chOk();
			int[] layerRows = new int[layers.Size()];
			int row = 0;
			for (int i = 0; i < layers.Size(); ++i)
			{
				UVhs layer = layers.Hjgy(i);
				int count = 0;
				int sum = 0;
				for (gqJh cursor = layer.fj5h.iqsw(); cursor.vj5N(); cursor.fj57())
				{
					rAp6 node = cursor.qjnJ;
					Fq1H info = Fq1H.a(node, graph);
					// Each layer node is placed after the row node at info.b() and before the one
					// at info.a() + 1, which ties the layer chain to the row chain.
					constraints.fjbV(rowNodes[info.b()], layerNodes[i]);
					constraints.fjbV(layerNodes[i], rowNodes[info.a() + 1]);
					layerIndices.SetInt(node, i);
					if (cells.Get(node) != null)
					{
						sum += info.b();
						++count;
					}
				}
				// A layer's row is the integer mean of info.b() over its nodes that have a cell;
				// for example, 1 and 2 give 3 / 2 = 1. A layer with no such node reuses the
				// previous layer's row, starting from 0.
				if (count > 0)
					row = sum / count;
				layerRows[i] = row;
			}
			if (ihRE.fhRe(constraints))
				return;
			while (layers.Size() > 0)
				layers.Remove(0);
			rAp6[] nodes = graph.DAmL();
			MqEo.LayerOrderComparer comparer = new MqEo.LayerOrderComparer(cells, layerIndices, layerRows);
			Mqfm.a((System.Array) nodes, (IComparer<object>) comparer);
			int layerIndex = 0;
			UVhs current = layers.HjgS(olD3.Normal, layerIndex);
			for (int i = 0; i < nodes.Length; ++i)
			{
				rAp6 node = nodes[i];
				// A new layer starts whenever the comparer sees a different row or a different old
				// layer index, so nodes with equal keys share a layer.
				if (i > 0 && comparer.Compare(nodes[i - 1], node) != 0)
				{
					++layerIndex;
					current = layers.HjgS(olD3.Normal, layerIndex);
				}
				current.Add(node);
			}
		}

		/// <summary>
		/// Gives each layer the row of the last row node that precedes it in the order khjP.HhjY
		/// returns for the row and layer chains. Setting Row on a LayerConstraintNode also writes
		/// layer.Bj5G.
		/// </summary>
		internal static void a(LqyC graph, TVhJ layers)
		{
			TlzK grid = TlzK.qlzC(graph);
			if (grid == null)
				return;
			zaldaNia.Algorithms.Graph constraints = new zaldaNia.Algorithms.Graph();
			NqCc nodeData = uhOT.chOk();
			rAp6[] layerNodes = new rAp6[layers.Size()];
			for (int i = 0; i < layerNodes.Length; ++i)
			{
				layerNodes[i] = constraints.tjbA();
				nodeData.Set(layerNodes[i], new MqEo.LayerConstraintNode(layers.Hjgy(i)));
				if (i > 0)
					constraints.fjbV(layerNodes[i - 1], layerNodes[i]);
			}
			zhHu[] rows = new zhHu[grid.eYFs().Count];
			IIterator rowCursor = grid.eYFs().b();
			while (rowCursor.HasNext())
			{
				zhHu row = (zhHu) rowCursor.Next();
				// Rows are stored by their jjg4() value, which must lie between 0 and Count - 1.
				rows[row.jjg4()] = row;
			}
			rAp6[] rowNodes = new rAp6[rows.Length + 1];
			for (int i = 0; i < rowNodes.Length; ++i)
			{
				rowNodes[i] = constraints.tjbA();
				zhHu row = null;
				if (i < rows.Length)
					row = rows[i];
				// The extra last row node carries a null row.
				nodeData.Set(rowNodes[i], new MqEo.RowConstraintNode(row));
				if (i > 0)
					constraints.fjbV(rowNodes[i - 1], rowNodes[i]);
			}
			for (int i = 0; i < layers.Size(); ++i)
			{
				for (gqJh cursor = layers.Hjgy(i).fj5h.iqsw(); cursor.vj5N(); cursor.fj57())
				{
					Fq1H info = Fq1H.a(cursor.qjnJ, graph);
					constraints.fjbV(rowNodes[info.b()], layerNodes[i]);
					constraints.fjbV(layerNodes[i], rowNodes[info.a() + 1]);
				}
			}
			Cqsf order = khjP.HhjY(constraints);
			zhHu currentRow = null;
			for (gqJh cursor = order.iqsw(); cursor.vj5N(); cursor.fj57())
			{
				MqEo.ConstraintNode data = (MqEo.ConstraintNode) nodeData.Get(cursor.qjnJ);
				if (!data.IsRowNode)
				{
					// Layer nodes reached before any row node get null.
					data.Row = currentRow;
				}
				else
				{
					currentRow = data.Row;
				}
			}
		}

		/// <summary>
		/// For each group, checks that every child with a cell has the same Bj5G. A passing group
		/// gets that cell in assignedCells, and children whose cell reports kYFS() get grid.WYFD's
		/// cell. A failing group has its children marked in marked and is collected for hider.xjbP.
		/// </summary>
		internal static void a(LqyC graph, TlzK grid, chOO hider, NqCc marked, NqCc assignedCells)
		{
			if (grid == null || !klQi.LlQM(graph))
				return;
			klQi hierarchy = new klQi(graph);
			Cqsf conflicting = new Cqsf();
			NqCc conflicts = uhOT.chOk();
			Cqsf groups = MqEo.CollectGroupNodes(hierarchy);
			IDataProvider cells = graph.ijb7(TlzK.slza);
			for (gqJh groupCursor = groups.iqsw(); groupCursor.vj5N(); groupCursor.fj57())
			{
				rAp6 group = groupCursor.qjnJ;
				ihHA groupCell = null;
				for (gqJh childCursor = hierarchy.aYUs(group).iqsw(); childCursor.vj5N(); childCursor.fj57())
				{
					rAp6 child = childCursor.qjnJ;
					object value;
					// A cell already in assignedCells, such as one given to a child group earlier,
					// takes precedence over the graph's own cell data.
					if (assignedCells.Get(child) != null)
						value = assignedCells.Get(child);
					else
						value = cells.Get(child);
					ihHA cell = (ihHA) value;
					// A child group's conflict passes up to this group only if the child was
					// visited earlier in groups.
					if (conflicts.GetBool(child))
					{
						conflicts.SetBool(group, true);
						break;
					}
					if (cell == null)
						continue;
					if (groupCell != null)
					{
						// Bj5G values are compared by reference; groupCell keeps the first child's
						// cell.
						if ((object) groupCell.Bj5G == (object) cell.Bj5G)
							continue;
						conflicts.SetBool(group, true);
						break;
					}
					groupCell = cell;
				}
				if (!conflicts.GetBool(group))
				{
					// groupCell is null here if no child had a cell.
					assignedCells.Set(group, groupCell);
					for (gqJh childCursor = hierarchy.aYUs(group).iqsw(); childCursor.vj5N(); childCursor.fj57())
					{
						rAp6 child = childCursor.qjnJ;
						ihHA cell = (ihHA) cells.Get(child);
						if (cell != null && cell.kYFS())
							assignedCells.Set(child, grid.WYFD(cell.Bj5G, cell.gYF4));
					}
				}
				else
				{
					for (gqJh childCursor = hierarchy.aYUs(group).iqsw(); childCursor.vj5N(); childCursor.fj57())
						marked.SetBool(childCursor.qjnJ, true);
					conflicting.Add(group);
				}
			}
			hider.xjbP(conflicting);
			hierarchy.TjeK();
		}

		/// <summary>
		/// Walks down from the hierarchy root, expanding only group nodes; plain nodes are dropped.
		/// </summary>
		private static Cqsf CollectGroupNodes(klQi hierarchy)
		{
			Cqsf groups = new Cqsf();
			Cqsf pending = hierarchy.aYUs(hierarchy.kYUL);
			while (!pending.kqOp())
			{
				rAp6 node = pending.GqsS();
				if (hierarchy.vYUD(node))
				{
					groups.bqOR(node);
					pending.WqOY(hierarchy.aYUs(node));
				}
			}
			return groups;
		}

		/// <summary>
		/// Orders nodes by their laneIndices entry, so changing that array changes the ordering.
		/// </summary>
		private sealed class LaneComparer : IComparer<object>
		{
			private readonly int[] laneIndices;

			public LaneComparer(int[] laneIndices)
			{
				this.laneIndices = laneIndices;
			}

			public int Compare(object x, object y)
			{
				return aA0I.a(this.laneIndices[((rAp6) x).mApJ()], this.laneIndices[((rAp6) y).mApJ()]);
			}
		}

		/// <summary>
		/// Preferred and required bounds on one owner's lane. A raise or lower that would cross the
		/// opposite bound of the same kind is ignored, and changing a required bound also tightens
		/// the matching preferred one.
		/// </summary>
		private class LaneRange
		{
			private int preferredMin;
			private int requiredMin;
			private int preferredMax = int.MaxValue;
			private int requiredMax = int.MaxValue;
			private Cqsf nodes;

			internal virtual void AddNode(rAp6 node)
			{
				this.nodes.Add(node);
			}

			internal virtual void RaisePreferredMin(int lane)
			{
				if (this.preferredMax < lane)
					return;
				this.preferredMin = System.Math.Max(this.preferredMin, lane);
			}

			internal virtual void LowerPreferredMax(int lane)
			{
				if (this.preferredMin > lane)
					return;
				this.preferredMax = System.Math.Min(this.preferredMax, lane);
			}

			internal virtual void RaiseRequiredMin(int lane)
			{
				this.RaisePreferredMin(lane);
				if (this.requiredMax < lane)
					return;
				this.requiredMin = System.Math.Max(this.requiredMin, lane);
			}

			internal virtual void LowerRequiredMax(int lane)
			{
				this.LowerPreferredMax(lane);
				if (this.requiredMin > lane)
					return;
				this.requiredMax = System.Math.Min(this.requiredMax, lane);
			}

			/// <summary>
			/// The lane is preferredMin clamped into requiredMin..requiredMax. For example,
			/// required 1..3 with preferred 5 gives 3, and with preferred 0 gives 1. Crossed
			/// required bounds throw InvalidOperationException.
			/// </summary>
			internal virtual void AssignLanes(int[] laneIndices)
			{
				int lane;
				if (this.requiredMax >= this.requiredMin)
				{
					if (this.requiredMin <= this.preferredMin)
					{
						if (this.preferredMin > this.requiredMax)
							lane = this.requiredMax;
						else
							lane = this.preferredMin;
					}
					else if (this.preferredMin <= this.requiredMax)
						lane = this.requiredMin;
					else
						lane = this.requiredMax;
				}
				else
				{
					throw new System.InvalidOperationException();
				}

				for (gqJh cursor = this.nodes.iqsw(); cursor.vj5N(); cursor.fj57())
				{
					rAp6 node = cursor.qjnJ;
					laneIndices[node.mApJ()] = lane;
				}
			}

			public LaneRange()
			{
				this.nodes = new Cqsf();
			}
		}

		/// <summary>
		/// Rebuilds a parent-child tree from the id and parent-id data and pushes descriptors down
		/// it into result.
		/// </summary>
		private sealed class DescriptorResolver
		{
			private readonly IDataProvider descriptors;
			internal readonly NqCc result;
			private readonly IDataProvider groupFlags;
			private readonly Cqsf roots;
			/// <summary>
			/// Child list for each group, borrowed from the graph and given back by Release.
			/// </summary>
			private readonly NqCc childrenMap;

			internal DescriptorResolver(LqyC graph, IDataProvider descriptors, IDataProvider groupFlags)
			{
				this.descriptors = descriptors;
				this.result = uhOT.chOk();
				this.groupFlags = groupFlags;
				this.roots = new Cqsf();
				this.childrenMap = graph.IjbT();
			}

			internal NlyK GetDescriptor(rAp6 node)
			{
				return (NlyK) this.descriptors.Get(node);
			}

			internal void SetDescriptor(rAp6 node, NlyK descriptor)
			{
				this.result.Set(node, descriptor);
			}

			internal gqJh Roots()
			{
				return this.roots.iqsw();
			}

			internal gqJh Children(rAp6 node)
			{
				return ((Cqsf) this.childrenMap.Get(node)).iqsw();
			}

			internal bool IsGroup(rAp6 node)
			{
				return this.groupFlags.GetBool(node);
			}

			/// <summary>
			/// Every group gets a child list, even an empty one, and each non-group is seeded with
			/// its own descriptor. Only parentless groups become roots, so a parentless non-group
			/// keeps its seeded value.
			/// </summary>
			internal void Build(LqyC graph, IDataProvider ids, IDataProvider parentIds)
			{
				IDictionary<object, object> nodesById = new Bqwq();
				for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
				{
					nodesById[ids.Get(cursor.qjnJ)] = cursor.qjnJ;
				}
				for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
				{
					rAp6 node = cursor.qjnJ;
					rAp6 parent = (rAp6) nodesById[parentIds.Get(node)];
					if (parent != null)
					{
						Cqsf children = (Cqsf) this.childrenMap.Get(parent);
						if (children == null)
						{
							children = new Cqsf();
							this.childrenMap.Set(parent, children);
						}
						children.Add(node);
					}
					else if (this.IsGroup(node))
					{
						this.roots.Add(node);
					}
					if (this.IsGroup(node))
					{
						if (this.childrenMap.Get(node) == null)
							this.childrenMap.Set(node, new Cqsf());
					}
					else
					{
						this.result.Set(node, this.descriptors.Get(node));
					}
				}
			}

			internal void Release(LqyC graph)
			{
				graph.Djb6(this.childrenMap);
			}

			/// <summary>
			/// A child's own descriptor wins over the inherited one, and a group child passes its
			/// choice further down. A childless group takes the inherited descriptor itself, while
			/// a group with children gets no entry in result.
			/// </summary>
			internal void Propagate(rAp6 group, NlyK inherited)
			{
				gqJh cursor = this.Children(group);
				if (cursor.lj5o != 0)
				{
					while (cursor.vj5N())
					{
						rAp6 child = cursor.qjnJ;
						NlyK descriptor = this.GetDescriptor(child);
						if (descriptor == null)
							descriptor = inherited;
						if (this.IsGroup(child))
							this.Propagate(child, descriptor);
						else
							this.SetDescriptor(child, descriptor);
						cursor.fj57();
					}
				}
				else
					this.SetDescriptor(group, inherited);
			}
		}

		/// <summary>
		/// Sorts by row, then by layer index; a node with a cell uses its cell's row, and any other
		/// node uses its layer's averaged row.
		/// </summary>
		private class LayerOrderComparer : IComparer<object>
		{
			private IDataProvider cells;
			private IDataProvider layerIndices;
			private int[] layerRows;

			internal LayerOrderComparer(IDataProvider cells, IDataProvider layerIndices, int[] layerRows)
			{
				this.cells = cells;
				this.layerIndices = layerIndices;
				this.layerRows = layerRows;
			}

			public virtual int Compare(object x, object y)
			{
				int layerX = this.layerIndices.GetInt(x);
				int layerY = this.layerIndices.GetInt(y);
				ihHA cellX = (ihHA) this.cells.Get(x);
				ihHA cellY = (ihHA) this.cells.Get(y);
				int rowX = cellX != null ? cellX.Bj5G.jjg4() : this.layerRows[layerX];
				int rowY = cellY != null ? cellY.Bj5G.jjg4() : this.layerRows[layerY];
				int result = aA0I.a(rowX, rowY);
				if (result != 0)
					return result;
				return aA0I.a(layerX, layerY);
			}
		}

		/// <summary>
		/// Data attached to each constraint-graph node: the ordering walk reads the row from row
		/// nodes and writes it into layer nodes.
		/// </summary>
		private abstract class ConstraintNode
		{
			private zhHu row;

			public abstract bool IsRowNode { get; }

			public virtual zhHu Row
			{
				get { return this.row; }
				set { this.row = value; }
			}
		}

		private class RowConstraintNode : MqEo.ConstraintNode
		{
			internal RowConstraintNode(zhHu row)
			{
				this.Row = row;
			}

			public override bool IsRowNode
			{
				get { return true; }
			}
		}

		private class LayerConstraintNode : MqEo.ConstraintNode
		{
			private UVhs layer;

			internal LayerConstraintNode(UVhs layer)
			{
				this.layer = layer;
			}

			public override bool IsRowNode
			{
				get { return false; }
			}

			/// <summary>
			/// The setter also stores the row on the layer; the getter is inherited.
			/// </summary>
			public override zhHu Row
			{
				set
				{
					base.Row = value;
					this.layer.Bj5G = value;
				}
			}
		}
	}
}
