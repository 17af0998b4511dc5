/*
 * Lays out groups in a layered drawing as a tree of vqjC objects. Each group holds its member
 * nodes and child groups, plus one row (RqOq) per layer of its span that mixes plain nodes and
 * child groups in left-to-right order. d() widens each group's layer span from its children, after
 * which rows can be filled and border nodes inserted. Sorting, group placement, order checks and
 * constraint building then run layer by layer and recurse into child groups found in a row. Rows
 * are reached through b(layer), which offsets by the span's first layer, so every per-layer method
 * needs the rows allocated first. c() builds an order graph of child groups; its successor and
 * predecessor sets decide comparisons when groups are placed within a layer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using zaldaNia.Algorithms;

namespace qAP9
{
	/// <summary>
	/// Each instance stands for one group, and its children are themselves vqjC instances. Most
	/// methods therefore recurse into child groups found in a row or in the member list.
	/// </summary>
	internal class vqjC
	{
		/// <summary>
		/// Read as the enclosing group of an edge's source or target group when edge group
		/// constraints are added.
		/// </summary>
		internal vqjC Sqjr;

		/// <summary>
		/// The group node. It is the key for index arrays in the Vqa3 maps, and stays null when the
		/// constructor gets no group node.
		/// </summary>
		internal rAp6 Qqjt;

		/// <summary>
		/// Nodes and child groups in insertion order, kept in step with the eqYp set by c(object)
		/// and d(object).
		/// </summary>
		private qqOh members;

		/// <summary>
		/// First layer of the span. Rows in uqjZ are indexed from it, and while it is null most
		/// per-layer methods do nothing.
		/// </summary>
		internal UVhs Hqjn;

		/// <summary>
		/// Last layer of the span, inclusive.
		/// </summary>
		internal UVhs Jqjs;

		/// <summary>
		/// Weight sum, with count in Qqj8, of filter-passing nodes that have edges in the sweep
		/// direction, as set by ComputeWeights.
		/// </summary>
		internal float Aqja;

		/// <summary>
		/// Weight sum, with count in sqjI, of nodes the filter rejects. These take priority when
		/// the average weight is chosen.
		/// </summary>
		internal float JqjD;

		internal int Qqj8;

		internal int sqjI;

		/// <summary>
		/// Weight sum, with count in Cqjw, of all filter-passing nodes.
		/// </summary>
		internal float aqjf;

		internal int Cqjw;

		/// <summary>
		/// One row per layer of the span; index 0 is the layer of Hqjn.
		/// </summary>
		internal RqOq[] uqjZ;

		/// <summary>
		/// Sort key of the group within its parent's row, last set by ComputeWeights.
		/// </summary>
		private float averageWeight;

		/// <summary>
		/// Position among the groups of the parent's row in the current layer, counting groups
		/// only. It is -1 when a(int) finds the layer outside the span.
		/// </summary>
		internal int kqjS;

		internal HhGx zqj4;

		/// <summary>
		/// Bit set of the kqYR indices of groups after this one in the parent's order graph; tqjz
		/// holds those before it.
		/// </summary>
		internal tqfT GqjQ;

		internal tqfT tqjz;

		/// <summary>
		/// Successor groups as objects (eqYH) and predecessor groups (FqYA), filled beside the bit
		/// sets by c().
		/// </summary>
		internal Iqap eqYH;

		internal Iqap FqYA;

		/// <summary>
		/// Working copies of the successor data (UqYV, bqYl) and predecessor data (VqYq, YqYh).
		/// a(int, int) makes them, and per-layer passes widen them so the originals stay unchanged.
		/// </summary>
		internal tqfT UqYV;

		internal tqfT VqYq;

		internal Iqap bqYl;

		internal Iqap YqYh;

		/// <summary>
		/// Index of this group's node in its parent's order graph, numbered in first-appearance
		/// order.
		/// </summary>
		internal int kqYR;

		internal int iqYG;

		/// <summary>
		/// Marks the group as placed during one run of a(int, bool, Vqa3, Vqa3).
		/// </summary>
		internal bool TqYP;

		internal DqDb TqYj;

		internal double aqYY;

		internal double IqYu;

		/// <summary>
		/// Group bounds. They come from the bounds data provider when it has an entry, else from
		/// the node's layout rectangle at construction.
		/// </summary>
		public vAxE vqY3;

		/// <summary>
		/// Topmost layer, with BqY1 the bottommost, where border constraints are built; d() pulls
		/// both from children.
		/// </summary>
		public UVhs wqYO;

		public UVhs BqY1;

		/// <summary>
		/// Layerer that supplies the layout data, the graph, spacing values and group lookups.
		/// </summary>
		internal wqYi xqYm;

		/// <summary>
		/// Membership set that lets c(object) ignore duplicates.
		/// </summary>
		internal Iqap eqYp;

		/// <summary>
		/// Starting value for the Hqmk of the bottom border constraint, before insets are added.
		/// </summary>
		internal double oqYT;

		internal double xqY0;

		/// <summary>
		/// True when bounds came from the provider. ComputeWeights then counts only this group's
		/// border nodes and ignores its children's sums.
		/// </summary>
		internal bool uqY6;

		/// <summary>
		/// Layout rectangle taken at construction, stored only when provider bounds replace vqY3.
		/// </summary>
		internal vAxE oqYv;

		/// <summary>
		/// Sort keys for the group layer dummies moved by a(TVhJ, int, pVhg).
		/// </summary>
		internal Vqa3 JqYB;

		/// <summary>
		/// Reads the group's bounds once. A null groupNode leaves Qqjt and the bounds unset, so the
		/// instance only holds children.
		/// </summary>
		internal vqjC(wqYi layerer, rAp6 groupNode)
		{
			this.xqY0 = double.MinValue;
			this.JqYB = new Vqa3();
			this.xqYm = layerer;
			if (groupNode != null)
			{
				this.Qqjt = groupNode;
				LqyC graph = (LqyC)groupNode.Graph;
				IDataProvider boundsProvider = graph.ijb7(rlDQ.Wl8Y);
				eAYX nodeLayout = graph.yj2l(groupNode);
				// A provider entry for this group wins over the layout rectangle and also turns on
				// the fixed-bounds mode used by ComputeWeights.
				if (boundsProvider != null && boundsProvider.Get(groupNode) != null)
				{
					this.uqY6 = true;
					this.vqY3 = (vAxE)boundsProvider.Get(groupNode);
					this.oqYv = new vAxE(nodeLayout.X, nodeLayout.Y, nodeLayout.Aj2A, nodeLayout.Vj2V);
				}
				else
				{
					this.vqY3 = new vAxE(nodeLayout.X, nodeLayout.Y, nodeLayout.Aj2A, nodeLayout.Vj2V);
				}
			}
			this.members = new qqOh();
			this.eqYp = new Iqap();
		}

		/// <summary>
		/// Adds a node or child group once; a second add of the same item is ignored because eqYp
		/// already holds it.
		/// </summary>
		internal virtual void c(object item)
		{
			if (!this.eqYp.c(item))
			{
				this.members.XqOG(item);
				this.eqYp.b(item);
			}
		}

		/// <summary>
		/// Removes an item from both the list and the set; items not present are ignored.
		/// </summary>
		internal virtual void d(object item)
		{
			if (this.eqYp.c(item))
			{
				this.members.Remove(item);
				this.eqYp.a(item);
			}
		}

		/// <summary>
		/// Moves group layer dummies of one layer to the end of the row nearer their neighbours.
		/// For each dummy with edges, the average of its neighbours' GjgK values is compared with
		/// those of the row's first and last items. With first 2, last 10 and average 4, the
		/// distances are 2 and 6, so the dummy joins the upper list with key 4. An average of 8
		/// puts it in the lower list with key -8.
		/// </summary>
		public virtual void a(TVhJ layers, int layer, pVhg layoutData)
		{
			// Only layers inside the span have rows.
			if (this.Hqjn != null && this.Jqjs != null && this.Hqjn.jjg4() <= layer && layer <= this.Jqjs.jjg4())
			{
				// The lists are created and the key map cleared only when the first dummy is
				// found, so a layer without dummies leaves JqYB untouched.
				bool initialized = false;
				RqOq row = this.b(layer);
				Cqsf upperNodes = null;
				Cqsf lowerNodes = null;
				int firstValue = layoutData.rjgw((rAp6)row.HqOL).GjgK();
				int lastValue = layoutData.rjgw((rAp6)row.AqOs).GjgK();
				HhGx cell = row.kqOD;
				while (cell != null)
				{
					if (cell.AhGX is rAp6)
					{
						rAp6 node = (rAp6)cell.AhGX;
						oVhv nodeData = layoutData.rjgw(node);
						if (nodeData.Wjg7 == HierarchicNodeType.GroupLayerDummy)
						{
							if (!initialized)
							{
								this.JqYB.b();
								upperNodes = new Cqsf();
								lowerNodes = new Cqsf();
							}
							initialized = true;
							// A dummy without edges has no average and stays where it is.
							if (nodeData.DjgN() > 0)
							{
								double sum = 0.0;
								for (HhGx edgeCell = nodeData.ljgM(); edgeCell != null; edgeCell = edgeCell.ShGg())
								{
									Edge edge = (Edge)edgeCell.AhGX;
									oVhv oppositeData = layoutData.rjgw(edge.jAye(node));
									sum += oppositeData.GjgK();
								}
								double average = sum / nodeData.DjgN();
								// A tie in distance sends the dummy to the lower list.
								if (Math.Abs(average - firstValue) < Math.Abs(lastValue - average))
								{
									upperNodes.Add(node);
									this.JqYB.a(node, average);
								}
								else
								{
									lowerNodes.Add(node);
									// Negating the key makes the ascending sort order the lower
									// dummies by decreasing average.
									this.JqYB.a(node, -average);
								}
								// The cell is unlinked here, and its node is put back after
								// sorting.
								row.WqOM(cell);
							}
						}
					}
					else
					{
						((vqjC)cell.AhGX).a(layers, layer, layoutData);
					}
					cell = cell.ShGg();
				}
				if (initialized)
				{
					// Both lists are sorted by the keys in JqYB. Upper nodes then go back next to
					// the row's first cell and lower nodes next to its last cell.
					IComparer<object> comparer = new ValueComparer(this.JqYB);
					upperNodes.iqOg(comparer);
					lowerNodes.iqOg(comparer);
					while (!upperNodes.kqOp())
					{
						row.WqOm(upperNodes.WqO9(), row.kqOD);
					}
					while (!lowerNodes.kqOp())
					{
						row.qqO3(lowerNodes.WqO9(), row.TqOI);
					}
				}
			}
		}

		/// <summary>
		/// Sets the row height bqOl of one layer to the largest height among its nodes and nested
		/// groups, working bottom-up. Each child row is measured first, then the child's first and
		/// last items are resized to that height with their width kept.
		/// </summary>
		internal virtual void a(UVhs layer, LqyC graph)
		{
			int layerIndex = layer.jjg4();
			RqOq row = this.b(layerIndex);
			// Resetting to zero means an empty row ends with height 0.
			row.bqOl = 0.0;
			for (HhGx cell = row.kqOD; cell != null; cell = cell.ShGg())
			{
				if (cell.AhGX is vqjC)
				{
					((vqjC)cell.AhGX).a(layer, graph);
					RqOq childRow = ((vqjC)cell.AhGX).b(layerIndex);
					eAYX beginLayout = graph.yj2l(childRow.HqOL);
					beginLayout.Mjem(beginLayout.Aj2A, childRow.bqOl);
					eAYX endLayout = graph.yj2l(childRow.AqOs);
					endLayout.Mjem(endLayout.Aj2A, childRow.bqOl);
					row.bqOl = Math.Max(row.bqOl, childRow.bqOl);
				}
				else
				{
					eAYX nodeLayout = graph.yj2l(cell.AhGX);
					row.bqOl = Math.Max(row.bqOl, nodeLayout.Vj2V);
				}
			}
		}

		/// <summary>
		/// Numbers child groups in row order as 0, 1, 2 and recurses, so each kqjS is a position
		/// within this layer. A group whose span misses the layer gets -1.
		/// </summary>
		internal virtual void a(int layer)
		{
			if (this.Hqjn != null && this.Jqjs != null && this.Hqjn.jjg4() <= layer && layer <= this.Jqjs.jjg4())
			{
				RqOq row = this.b(layer);
				int index = 0;
				for (HhGx cell = row.kqOD; cell != null; cell = cell.ShGg())
				{
					if (cell.AhGX is vqjC)
					{
						vqjC child = (vqjC)cell.AhGX;
						child.kqjS = index++;
						child.a(layer);
					}
				}
			}
			else
			{
				this.kqjS = -1;
			}
		}

		/// <summary>
		/// Checks that child groups keep one left-to-right order on every layer. Each pair of
		/// neighbouring groups in a row adds an edge from the left group to the right one in a
		/// scratch graph. Finding the opposite edge already present is a contradiction: order A,B
		/// on one layer and B,A on another throws with "B &lt;-- A". ihRE.UhR2 applied to the
		/// finished graph can also reject it.
		/// </summary>
		internal virtual void b()
		{
			Graph groupGraph = new Graph();
			NqCc groupMap = groupGraph.IjbT();
			if (this.Hqjn != null && this.Jqjs != null)
			{
				int firstLayer = this.Hqjn.jjg4();
				int lastLayer = this.Jqjs.jjg4();
				Vqa3 nodeOfGroup = new Vqa3();
				for (int layer = firstLayer; layer <= lastLayer; layer++)
				{
					RqOq row = this.b(layer);
					rAp6 previousNode = null;
					vqjC previousGroup = null;
					for (HhGx cell = row.kqOD; cell != null; cell = cell.ShGg())
					{
						object item = cell.AhGX;
						if (item is vqjC)
						{
							vqjC group = (vqjC)item;
							rAp6 node = (rAp6)nodeOfGroup.b(group);
							if (node == null)
							{
								node = groupGraph.tjbA();
								nodeOfGroup.a(group, node);
								groupMap.Set(node, group);
							}
							// Existing edges are not added twice; only the direct opposite edge is
							// tested here.
							if (previousNode != null && previousNode.aApi(node) == null)
							{
								if (node.aApi(previousNode) != null)
								{
									string previousText = previousGroup == null ? null : previousGroup.ToString();
									string currentText = group == null ? null : group.ToString();
									throw new InvalidOperationException("grouping inconsistent " + previousText + " <-- " + currentText);
								}
								groupGraph.fjbV(previousNode, node);
							}
							previousNode = node;
							previousGroup = group;
						}
					}
				}
				if (ihRE.UhR2(groupGraph))
				{
					throw new InvalidOperationException("grouping inconsistent");
				}
			}
		}

		/// <summary>
		/// Writes the leaves of this row, with children expanded in place, into consecutive cells
		/// starting at target. It returns the cell after the last one written, so target's list
		/// needs a cell for every leaf.
		/// </summary>
		internal virtual HhGx a(int layer, HhGx target)
		{
			for (HhGx cell = this.b(layer).kqOD; cell != null; cell = cell.ShGg())
			{
				object item = cell.AhGX;
				if (!(item is vqjC))
				{
					target.AhGX = item;
					target = target.ShGg();
				}
				else
				{
					target = ((vqjC)item).a(layer, target);
				}
			}
			return target;
		}

		/// <summary>
		/// Builds the order graph of child groups over all layers like b(), but without checks, and
		/// numbers groups by first appearance in kqYR. After zhuG.KhuP runs on the graph, each
		/// group's successors and predecessors are stored as bit sets and object sets. The method
		/// then recurses into that group, and finally a(int, int) makes the working copies.
		/// </summary>
		internal virtual void c()
		{
			if (this.Hqjn != null && this.Jqjs != null)
			{
				Graph groupGraph = new Graph();
				NqCc groupMap = groupGraph.IjbT();
				int firstLayer = this.Hqjn.jjg4();
				int lastLayer = this.Jqjs.jjg4();
				int nextIndex = 0;
				Vqa3 nodeOfGroup = new Vqa3();
				for (int layer = firstLayer; layer <= lastLayer; layer++)
				{
					RqOq row = this.b(layer);
					rAp6 previousNode = null;
					for (HhGx cell = row.kqOD; cell != null; cell = cell.ShGg())
					{
						object item = cell.AhGX;
						if (item is vqjC)
						{
							vqjC group = (vqjC)item;
							rAp6 node = (rAp6)nodeOfGroup.b(group);
							if (node == null)
							{
								node = groupGraph.tjbA();
								nodeOfGroup.a(group, node);
								groupMap.Set(node, group);
								// Sets are made only at a group's first sighting, so a group seen
								// on several layers keeps one set.
								group.eqYH = new Iqap();
								group.FqYA = new Iqap();
								group.kqYR = nextIndex++;
							}
							if (previousNode != null && previousNode.aApi(node) == null)
							{
								groupGraph.fjbV(previousNode, node);
							}
							previousNode = node;
						}
					}
				}
				// Successor and predecessor sets are read after this call, so they reflect the
				// graph as this call leaves it.
				zhuG.KhuP(groupGraph, null);
				gqJh cursor = groupGraph.Vjbm();
				while (cursor.vj5N())
				{
					rAp6 node = cursor.qjnJ;
					vqjC group = (vqjC)groupMap.Get(node);
					// Bit sets are sized by the graph's qAm8 and addressed by kqYR.
					group.GqjQ = new tqfT(groupGraph.qAm8());
					for (Edge outEdge = node.GApt; outEdge != null; outEdge = outEdge.gAyd)
					{
						vqjC successor = (vqjC)groupMap.Get(outEdge.Target);
						group.GqjQ.BjeZ(successor.kqYR);
						group.eqYH.b(successor);
					}
					group.tqjz = new tqfT(groupGraph.qAm8());
					for (Edge inEdge = node.CApn; inEdge != null; inEdge = inEdge.cAyg)
					{
						vqjC predecessor = (vqjC)groupMap.Get(inEdge.Source);
						group.tqjz.BjeZ(predecessor.kqYR);
						group.FqYA.b(predecessor);
					}
					group.c();
					cursor.fj57();
				}
				this.a(firstLayer, lastLayer);
			}
		}

		/// <summary>
		/// Orders two groups by the first entry of their index arrays, then by the second. [3,5]
		/// against [3,2] gives 0 and then 5 - 2 = 3, so the first group sorts after. When either
		/// group lacks a complete array, the two count as equal.
		/// </summary>
		private int CompareByIndices(vqjC first, vqjC second, Vqa3 indices, Vqa3 inheritedIndices)
		{
			NlyK[] firstIndices = vqjC.GetIndices(first, indices, inheritedIndices);
			NlyK[] secondIndices = vqjC.GetIndices(second, indices, inheritedIndices);
			int result;
			if (firstIndices == null)
			{
				result = 0;
			}
			else if (secondIndices == null)
			{
				result = 0;
			}
			else
			{
				int difference = vqjC.FirstIndex(firstIndices) - vqjC.FirstIndex(secondIndices);
				if (difference != 0)
				{
					result = difference;
				}
				else
				{
					result = vqjC.SecondIndex(firstIndices) - vqjC.SecondIndex(secondIndices);
				}
			}
			return result;
		}

		private static int FirstIndex(NlyK[] indices)
		{
			return indices[0].wYUV();
		}

		private static int SecondIndex(NlyK[] indices)
		{
			return indices[1].wYUV();
		}

		/// <summary>
		/// Returns the group's own array when complete, else the inherited one when complete, else
		/// null.
		/// </summary>
		private static NlyK[] GetIndices(vqjC group, Vqa3 indices, Vqa3 inheritedIndices)
		{
			NlyK[] array = (NlyK[])indices.b(group.Qqjt);
			NlyK[] result;
			if (vqjC.IsComplete(array))
			{
				result = array;
			}
			else if (inheritedIndices == null)
			{
				result = null;
			}
			else
			{
				array = (NlyK[])inheritedIndices.b(group.Qqjt);
				if (!vqjC.IsComplete(array))
				{
					result = null;
				}
				else
				{
					result = array;
				}
			}
			return result;
		}

		/// <summary>
		/// An array is complete when both of its first two entries are present.
		/// </summary>
		private static bool IsComplete(NlyK[] indices)
		{
			return indices != null && indices[0] != null && indices[1] != null;
		}

		/// <summary>
		/// Upward asks whether the group starts above the layer; downward asks whether it ends
		/// below it.
		/// </summary>
		private static bool ExtendsBeyond(vqjC group, int layer, bool upward)
		{
			bool result;
			if (upward)
			{
				result = group.Hqjn.jjg4() < layer;
			}
			else
			{
				result = group.Jqjs.jjg4() > layer;
			}
			return result;
		}

		/// <summary>
		/// Copies the order sets of every child group in the span, once each, into working fields
		/// that per-layer passes later widen.
		/// </summary>
		internal virtual void a(int firstLayer, int lastLayer)
		{
			oqwb visited = new oqwb();
			for (int layer = firstLayer; layer <= lastLayer; layer++)
			{
				for (HhGx cell = this.b(layer).kqOD; cell != null; cell = cell.ShGg())
				{
					object item = cell.AhGX;
					// Add returns false for a group already seen on an earlier layer.
					if (item is vqjC && visited.Add(item))
					{
						vqjC group = (vqjC)item;
						if (group.tqjz != null)
						{
							group.VqYq = (tqfT)group.tqjz.Clone();
							group.YqYh = new Iqap(group.FqYA);
						}
						if (group.GqjQ != null)
						{
							group.UqYV = (tqfT)group.GqjQ.Clone();
							group.bqYl = new Iqap(group.eqYH);
						}
					}
				}
			}
		}

		/// <summary>
		/// Places unplaced child groups of one layer among the placed ones, spreads index arrays,
		/// widens order data between neighbours, then renumbers and recurses. Groups with nodes the
		/// filter rejected start out placed. This reads sqjI from the latest ComputeWeights run on
		/// this layer.
		/// </summary>
		internal virtual void a(int layer, bool upward, Vqa3 indices, Vqa3 inheritedIndices)
		{
			qqOh row = this.b(layer);
			for (HhGx cell = row.kqOD; cell != null; cell = cell.ShGg())
			{
				if (cell.AhGX is vqjC)
				{
					vqjC group = (vqjC)cell.AhGX;
					group.TqYP = group.sqjI > 0;
				}
			}
			// Scanning left, a placed group it must follow stops the scan, and the farthest placed
			// group it must precede becomes the anchor; the group moves in front of it. The
			// right-hand scan mirrors this and moves the group behind the anchor.
			HhGx current = row.kqOD;
			while (current != null)
			{
				if (current.AhGX is vqjC && !((vqjC)current.AhGX).TqYP)
				{
					vqjC group = (vqjC)current.AhGX;
					HhGx anchor = null;
					for (HhGx other = current.dhG5(); other != null; other = other.dhG5())
					{
						if (other.AhGX is vqjC)
						{
							vqjC otherGroup = (vqjC)other.AhGX;
							// Unplaced groups give 0, so they neither stop the scan nor act as
							// anchors.
							int order = 0;
							if (otherGroup.TqYP)
							{
								order = group.d(otherGroup, layer, upward);
								if (order == 0)
								{
									order = this.CompareByIndices(group, otherGroup, indices, inheritedIndices);
								}
							}
							if (order > 0)
							{
								break;
							}
							if (order < 0)
							{
								anchor = other;
							}
						}
					}
					if (anchor != null)
					{
						// next is saved before unlinking. A group moved right is met again later
						// but is skipped, since it is now marked placed.
						HhGx next = current.ShGg();
						row.WqOM(current);
						row.VqOO(current, anchor);
						current = next;
						group.TqYP = true;
						continue;
					}
					for (HhGx other = current.ShGg(); other != null; other = other.ShGg())
					{
						if (other.AhGX is vqjC)
						{
							vqjC otherGroup = (vqjC)other.AhGX;
							int order = 0;
							if (otherGroup.TqYP)
							{
								order = group.d(otherGroup, layer, upward);
								if (order == 0)
								{
									order = this.CompareByIndices(group, otherGroup, indices, inheritedIndices);
								}
							}
							if (order < 0)
							{
								break;
							}
							if (order > 0)
							{
								anchor = other;
							}
						}
					}
					if (anchor != null)
					{
						HhGx next = current.ShGg();
						row.WqOM(current);
						row.jqO1(current, anchor);
						current = next;
						group.TqYP = true;
						continue;
					}
					// With no anchor on either side, the group keeps its position.
					group.TqYP = true;
				}
				current = current.ShGg();
			}
			// Groups before the first indexed group get its array; later ones get the array of the
			// nearest indexed group to their left. For A, B[2,4], C, D[5,1], E, both A and C get
			// B's array and E gets D's.
			Cqsf pendingNodes = new Cqsf();
			NlyK[] lastIndices = null;
			qqOh groups = new qqOh();
			for (HhGx cell = row.kqOD; cell != null; cell = cell.ShGg())
			{
				if (cell.AhGX is vqjC)
				{
					vqjC group = (vqjC)cell.AhGX;
					groups.Add(group);
					NlyK[] groupIndices = vqjC.GetIndices(group, indices, inheritedIndices);
					if (groupIndices != null)
					{
						lastIndices = groupIndices;
						if (!pendingNodes.kqOp())
						{
							gqJh cursor = pendingNodes.iqsw();
							while (cursor.vj5N())
							{
								inheritedIndices.a(cursor.qjnJ, lastIndices);
								cursor.fj57();
							}
							pendingNodes.Clear();
						}
					}
					else if (lastIndices == null)
					{
						pendingNodes.Add(group.Qqjt);
					}
					else
					{
						inheritedIndices.a(group.Qqjt, lastIndices);
					}
				}
			}
			if (groups.Count > 1)
			{
				// Left to right, each group takes in its left neighbour's predecessor data, which
				// already holds what that neighbour took in. A group without such data gets a copy
				// instead.
				for (HhGx cell = groups.kqOD.ShGg(); cell != null; cell = cell.ShGg())
				{
					vqjC group = (vqjC)cell.AhGX;
					vqjC previousGroup = (vqjC)cell.dhG5().AhGX;
					if (previousGroup.VqYq != null)
					{
						if (group.VqYq != null)
						{
							group.VqYq.a(previousGroup.VqYq);
							group.YqYh.a(previousGroup.YqYh);
						}
						else
						{
							group.VqYq = (tqfT)previousGroup.VqYq.Clone();
							group.YqYh = new Iqap(previousGroup.YqYh);
						}
					}
				}
				// Mirror pass from the right end for successor data.
				for (HhGx cell = groups.TqOI; cell != null && cell.dhG5() != null; cell = cell.dhG5())
				{
					vqjC previousGroup = (vqjC)cell.dhG5().AhGX;
					vqjC group = (vqjC)cell.AhGX;
					if (group.UqYV != null)
					{
						if (previousGroup.UqYV != null)
						{
							previousGroup.UqYV.a(group.UqYV);
							previousGroup.bqYl.a(group.bqYl);
						}
						else
						{
							previousGroup.UqYV = (tqfT)group.UqYV.Clone();
							previousGroup.bqYl = new Iqap(group.bqYl);
						}
					}
				}
			}
			int index = 0;
			for (HhGx cell = row.kqOD; cell != null; cell = cell.ShGg())
			{
				if (cell.AhGX is vqjC)
				{
					vqjC child = (vqjC)cell.AhGX;
					child.kqjS = index++;
					child.a(layer, upward, indices, inheritedIndices);
				}
			}
		}

		/// <summary>
		/// Returns -1 when this group belongs left of other, 1 when right, 0 when undecided. The
		/// working order sets decide first, then extents in the sweep direction. If both groups
		/// extend past the layer at positions 2 and 5, own lowest 2 &lt; other highest 5 gives -1.
		/// Groups that neither extend nor have such neighbours give int.MaxValue against -1, so the
		/// result is 0.
		/// </summary>
		internal virtual int d(vqjC other, int layer, bool upward)
		{
			int result;
			// Other being a successor of this group puts this group on the left.
			if (this.UqYV != null && this.UqYV.Vjew(other.kqYR))
			{
				result = -1;
			}
			else if (other.UqYV != null && other.UqYV.Vjew(this.kqYR))
			{
				result = 1;
			}
			else if (this.VqYq != null && this.VqYq.Vjew(other.kqYR))
			{
				result = 1;
			}
			else if (other.VqYq != null && other.VqYq.Vjew(this.kqYR))
			{
				result = -1;
			}
			else
			{
				int ownHighest = vqjC.HighestIndex(this, layer, upward);
				int otherHighest = vqjC.HighestIndex(other, layer, upward);
				int ownLowest = vqjC.LowestIndex(this, layer, upward);
				int otherLowest = vqjC.LowestIndex(other, layer, upward);
				if (ownLowest < otherHighest)
				{
					result = -1;
				}
				else if (otherLowest < ownHighest)
				{
					result = 1;
				}
				else
				{
					result = 0;
				}
			}
			return result;
		}

		/// <summary>
		/// A group extending past the layer uses its own position. Otherwise it takes the largest
		/// position among its predecessor groups that do extend, or -1 if none do.
		/// </summary>
		private static int HighestIndex(vqjC group, int layer, bool upward)
		{
			int index;
			if (vqjC.ExtendsBeyond(group, layer, upward))
			{
				index = group.kqjS;
			}
			else
			{
				index = -1;
				if (group.YqYh != null)
				{
					IIterator iterator = group.YqYh.c();
					while (iterator.HasNext())
					{
						vqjC other = (vqjC)iterator.Next();
						if (vqjC.ExtendsBeyond(other, layer, upward))
						{
							index = Math.Max(index, other.kqjS);
						}
					}
				}
			}
			return index;
		}

		/// <summary>
		/// Same as above, but with successor groups and the smallest position, or int.MaxValue if
		/// none extend.
		/// </summary>
		private static int LowestIndex(vqjC group, int layer, bool upward)
		{
			int index;
			if (vqjC.ExtendsBeyond(group, layer, upward))
			{
				index = group.kqjS;
			}
			else
			{
				index = int.MaxValue;
				if (group.bqYl != null)
				{
					IIterator iterator = group.bqYl.c();
					while (iterator.HasNext())
					{
						vqjC other = (vqjC)iterator.Next();
						if (vqjC.ExtendsBeyond(other, layer, upward))
						{
							index = Math.Min(index, other.kqjS);
						}
					}
				}
			}
			return index;
		}

		/// <summary>
		/// Widens spans bottom-up. First and top layers take the smallest value among children,
		/// last and bottom layers the largest. A group's own values stay when already wider, and
		/// plain nodes play no part.
		/// </summary>
		internal virtual void d()
		{
			IIterator iterator = this.members.b();
			while (iterator.HasNext())
			{
				object item = iterator.Next();
				if (item is vqjC)
				{
					vqjC child = (vqjC)item;
					child.d();
					if (child.Hqjn != null)
					{
						if (this.Hqjn == null || child.Hqjn.jjg4() < this.Hqjn.jjg4())
						{
							this.Hqjn = child.Hqjn;
						}
					}
					if (child.wqYO != null)
					{
						if (this.wqYO == null || child.wqYO.jjg4() < this.wqYO.jjg4())
						{
							this.wqYO = child.wqYO;
						}
					}
					if (child.Jqjs != null)
					{
						if (this.Jqjs == null || this.Jqjs.jjg4() < child.Jqjs.jjg4())
						{
							this.Jqjs = child.Jqjs;
						}
					}
					if (child.BqY1 != null)
					{
						if (this.BqY1 == null || this.BqY1.jjg4() < child.BqY1.jjg4())
						{
							this.BqY1 = child.BqY1;
						}
					}
				}
			}
		}

		/// <summary>
		/// Allocates empty rows: a span of 3..5 gives three rows at indices 0..2.
		/// </summary>
		internal virtual void e()
		{
			if (this.Hqjn != null && this.Jqjs != null)
			{
				int firstLayer = this.Hqjn.jjg4();
				int lastLayer = this.Jqjs.jjg4();
				this.uqjZ = new RqOq[lastLayer - firstLayer + 1];
				for (int i = firstLayer; i <= lastLayer; i++)
				{
					this.uqjZ[i - firstLayer] = new RqOq();
				}
			}
		}

		/// <summary>
		/// Fills the rows. A node goes into the row of its layer when it is still in a graph, the
		/// map assigns it to this group and its layer lies in the span. A child group with a span
		/// is filled first, then added to every row it covers.
		/// </summary>
		internal virtual void a(TVhJ layers, pVhg layoutData, aqup groupMap)
		{
			if (this.Hqjn != null && this.Jqjs != null)
			{
				int firstLayer = this.Hqjn.jjg4();
				int lastLayer = this.Jqjs.jjg4();
				this.uqjZ = new RqOq[lastLayer - firstLayer + 1];
				for (int i = firstLayer; i <= lastLayer; i++)
				{
					this.uqjZ[i - firstLayer] = new RqOq();
				}
				IIterator iterator = this.members.b();
				while (iterator.HasNext())
				{
					object item = iterator.Next();
					if (item is rAp6)
					{
						rAp6 node = (rAp6)item;
						if (node.Graph != null && groupMap.b(node) == this)
						{
							int layer = layoutData.rjgw(node).JjgX();
							if (this.Hqjn.jjg4() <= layer && this.Jqjs.jjg4() >= layer)
							{
								this.b(layer).Add(node);
							}
						}
					}
					else
					{
						vqjC child = (vqjC)item;
						if (child.Hqjn != null && child.Jqjs != null)
						{
							child.a(layers, layoutData, groupMap);
							int childFirst = child.Hqjn.jjg4();
							int childLast = child.Jqjs.jjg4();
							// b(j) needs the child's span inside this one, which d() provides by
							// widening parents.
							for (int j = childFirst; j <= childLast; j++)
							{
								this.b(j).Add(child);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// The comparer reads the averages, so they are recomputed before sorting.
		/// </summary>
		internal virtual void a(int layer, float[] weights, IDataProvider filter, pVhg layoutData, bool upward)
		{
			this.ComputeWeights(layer, weights, filter, upward);
			IComparer<object> comparer = new WeightComparer(weights);
			this.SortLayer(layer, comparer, layoutData);
		}

		/// <summary>
		/// Sorts the row by weight and recursively sorts child rows. Afterwards the GroupBegin node
		/// moves to the front and the GroupEnd node to the back, so the border nodes frame the row
		/// whatever their weight.
		/// </summary>
		private void SortLayer(int layer, IComparer<object> comparer, pVhg layoutData)
		{
			qqOh row = this.b(layer);
			row.iqOg(comparer);
			HhGx beginCell = null;
			HhGx endCell = null;
			for (HhGx cell = row.kqOD; cell != null; cell = cell.ShGg())
			{
				if (cell.AhGX is vqjC)
				{
					((vqjC)cell.AhGX).SortLayer(layer, comparer, layoutData);
				}
				else
				{
					rAp6 node = (rAp6)cell.AhGX;
					HierarchicNodeType type = layoutData.rjgw(node).Wjg7;
					if (type == HierarchicNodeType.GroupBegin)
					{
						beginCell = cell;
					}
					else if (type == HierarchicNodeType.GroupEnd)
					{
						endCell = cell;
					}
				}
			}
			if (beginCell != null && beginCell != row.kqOD)
			{
				row.WqOM(beginCell);
				row.VqOO(beginCell, row.kqOD);
			}
			if (endCell != null && endCell != row.TqOI)
			{
				row.WqOM(endCell);
				row.jqO1(endCell, row.TqOI);
			}
		}

		/// <summary>
		/// With a span starting at layer 3, layer 4 maps to uqjZ[1]; layers outside the span fall
		/// outside the array.
		/// </summary>
		internal virtual RqOq b(int layer)
		{
			return this.uqjZ[layer - this.Hqjn.jjg4()];
		}

		/// <summary>
		/// Resets three sums with counts and recomputes them over the row, children first.
		/// averageWeight takes the first nonempty mean in this order: filter-rejected nodes, nodes
		/// with edges in the sweep direction, all filter-passing nodes, else 0. Rejected nodes
		/// weighing 1 and 3 give 2, whatever the others weigh.
		/// </summary>
		private void ComputeWeights(int layer, float[] weights, IDataProvider filter, bool upward)
		{
			this.Aqja = (this.JqjD = (this.aqjf = 0f));
			this.Qqj8 = (this.sqjI = (this.Cqjw = 0));
			IIterator iterator = this.b(layer).b();
			while (iterator.HasNext())
			{
				object item = iterator.Next();
				if (item is vqjC)
				{
					vqjC child = (vqjC)item;
					child.ComputeWeights(layer, weights, filter, upward);
					// With fixed bounds, a group's children leave its own sums unchanged.
					if (!this.uqY6)
					{
						this.Aqja += child.Aqja;
						this.Qqj8 += child.Qqj8;
						this.JqjD += child.JqjD;
						this.sqjI += child.sqjI;
						this.aqjf += child.aqjf;
						this.Cqjw += child.Cqjw;
					}
				}
				else
				{
					rAp6 node = (rAp6)item;
					HierarchicNodeType type = this.xqYm.YqYk.rjgw(node).Wjg7;
					if (!this.uqY6 || type == HierarchicNodeType.GroupBegin || type == HierarchicNodeType.GroupEnd)
					{
						if (filter != null && !filter.GetBool(node))
						{
							this.sqjI++;
							this.JqjD += weights[node.mApJ()];
						}
						else
						{
							// Upward counts nodes whose YAp5 is positive; downward counts those
							// whose XApW is positive.
							bool counted = upward ? node.YAp5() > 0 : node.XApW() > 0;
							if (counted)
							{
								this.Qqj8++;
								this.Aqja += weights[node.mApJ()];
							}
							this.Cqjw++;
							this.aqjf += weights[node.mApJ()];
						}
					}
				}
			}
			if (this.sqjI > 0)
			{
				this.averageWeight = this.JqjD / this.sqjI;
			}
			else if (this.Qqj8 > 0)
			{
				this.averageWeight = this.Aqja / this.Qqj8;
			}
			else if (this.Cqjw > 0)
			{
				this.averageWeight = this.aqjf / this.Cqjw;
			}
			else
			{
				this.averageWeight = 0f;
			}
		}

		/// <summary>
		/// Inserts GroupBegin and GroupEnd nodes for each child group into the layer's node list
		/// and the child's row, and registers them in groupMap. position walks the layer list in
		/// step with this row's leaves and is returned past them. A layer outside the span returns
		/// it unchanged.
		/// </summary>
		internal virtual HhGx a(UVhs layer, HhGx position, Iqqv dummyFactory, aqup groupMap)
		{
			if (this.Hqjn != null && this.Hqjn.jjg4() <= layer.jjg4())
			{
				if (this.Jqjs != null && this.Jqjs.jjg4() >= layer.jjg4())
				{
					qqOh layerList = layer.fj5h;
					RqOq row = this.b(layer.jjg4());
					// If this row already starts with a begin node and ends with an end node, the
					// children are walked without new border nodes.
					bool needsBorders = true;
					if (row.Count > 1 && row.HqOL is rAp6 && row.AqOs is rAp6)
					{
						oVhv firstData = groupMap.cquU.rjgw((rAp6)row.HqOL);
						oVhv lastData = groupMap.cquU.rjgw((rAp6)row.AqOs);
						if (firstData.Wjg7 == HierarchicNodeType.GroupBegin && lastData.Wjg7 == HierarchicNodeType.GroupEnd)
						{
							needsBorders = false;
						}
					}
					for (HhGx cell = row.kqOD; cell != null; cell = cell.ShGg())
					{
						object item = cell.AhGX;
						if (item is vqjC)
						{
							vqjC child = (vqjC)item;
							if (needsBorders)
							{
								rAp6 beginNode = dummyFactory.ajrI(child.Qqjt, layer, HierarchicNodeType.GroupBegin);
								// The begin node goes in front of the child's first leaf. The
								// child's walk returns the cell after its last leaf, and the end
								// node goes in front of that, or at the end of the list when null.
								layerList.qqO3(beginNode, position);
								position = child.a(layer, position, dummyFactory, groupMap);
								rAp6 endNode = dummyFactory.ajrI(child.Qqjt, layer, HierarchicNodeType.GroupEnd);
								if (position != null)
								{
									layerList.qqO3(endNode, position);
								}
								else
								{
									layerList.XqOG(endNode);
								}
								// The new nodes become the child row's first and last items, which
								// other methods read as the row's borders.
								child.b(layer.jjg4()).bqOR(beginNode);
								child.b(layer.jjg4()).XqOG(endNode);
								groupMap.a(beginNode, child);
								groupMap.a(endNode, child);
							}
							else
							{
								position = child.a(layer, position, dummyFactory, groupMap);
							}
						}
						else
						{
							// A leaf is already in the layer list, so the walk just steps past it.
							position = position.ShGg();
						}
					}
					return position;
				}
			}
			return position;
		}

		/// <summary>
		/// Recursively removes every GroupBegin and GroupEnd node from members, from the membership
		/// set and from each row, undoing the insertion above.
		/// </summary>
		public virtual void d(pVhg layoutData)
		{
			IIterator iterator = this.members.b();
			while (iterator.HasNext())
			{
				object item = iterator.Next();
				if (!(item is rAp6))
				{
					((vqjC)item).d(layoutData);
				}
				else
				{
					rAp6 node = (rAp6)item;
					oVhv nodeData = layoutData.rjgw(node);
					if (nodeData.Wjg7 == HierarchicNodeType.GroupBegin || nodeData.Wjg7 == HierarchicNodeType.GroupEnd)
					{
						iterator.Remove();
						this.eqYp.a(item);
					}
				}
			}
			if (this.uqjZ != null)
			{
				for (int i = 0; i < this.uqjZ.Length; i++)
				{
					RqOq row = this.uqjZ[i];
					for (HhGx cell = row.kqOD; cell != null; cell = cell.ShGg())
					{
						if (cell.AhGX is rAp6)
						{
							rAp6 node = (rAp6)cell.AhGX;
							oVhv nodeData = layoutData.rjgw(node);
							if (nodeData.Wjg7 == HierarchicNodeType.GroupBegin || nodeData.Wjg7 == HierarchicNodeType.GroupEnd)
							{
								row.WqOM(cell);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds constraints for this group's border when layer is its top layer (atTop) or its
		/// bottom layer. Children are handled first; on this group's own border layer they are
		/// ordered inside it with weight 2, and their constraints are kept to bound this one. A
		/// GroupEnd node closes the span opened by the preceding GroupBegin and creates the group's
		/// constraint. Edges at border, dummy and proxy nodes get weight-1 constraints tied to edge
		/// groups.
		/// </summary>
		public virtual void a(Eq1q constraints, UVhs layer, bool atTop, double spacing)
		{
			pVhg layoutData = this.xqYm.YqYk;
			LqyC graph = this.xqYm.eqY7;
			bool useInsets = Wlql.nlqh(graph);
			RqOq row = this.b(layer.jjg4());
			rAp6 previousNode = null;
			qqOh childConstraints = new qqOh();
			for (HhGx cell = row.kqOD; cell != null; cell = cell.ShGg())
			{
				object item = cell.AhGX;
				if (item is vqjC)
				{
					vqjC child = (vqjC)item;
					child.a(constraints, layer, atTop, spacing);
					// At the top the parent is passed first; at the bottom the child is.
					if (atTop && this.wqYO == layer)
					{
						constraints.a(this, child, 2);
						childConstraints.Add(constraints.b(child));
					}
					else if (!atTop && this.BqY1 == layer)
					{
						constraints.a(child, this, 2);
						childConstraints.Add(constraints.b(child));
					}
					continue;
				}
				rAp6 node = (rAp6)item;
				oVhv nodeData = layoutData.rjgw(node);
				lqT7 edgeGroups = lqT7.a((Graph)graph);
				// Edge group handling applies only when the graph has edge groups and their a()
				// test holds.
				bool grouped = edgeGroups != null && edgeGroups.a();
				if (atTop && this.wqYO == layer)
				{
					if (nodeData.Wjg7 == HierarchicNodeType.GroupBegin)
					{
						previousNode = node;
						if (grouped)
						{
							for (HhGx edgeCell = nodeData.ljgM(); edgeCell != null; edgeCell = edgeCell.ShGg())
							{
								Edge edge = (Edge)edgeCell.AhGX;
								// An edge made from another edge is judged by that original edge's
								// grouping.
								Edge originalEdge = layoutData.Ajgf(edge).Yjgo() ?? edge;
								if (edgeGroups.a(originalEdge) && !this.IsInSameGroup(edge.Source, edge.Target, layoutData))
								{
									vqjC edgeGroup = edgeGroups.a(edge, edge.Source == node, layoutData);
									constraints.a(edge, edgeGroup, 1);
								}
							}
						}
					}
					else if (nodeData.Wjg7 == HierarchicNodeType.GroupEnd)
					{
						// The span runs from the begin node's nja3 plus rjam to the end node's
						// nja3. It needs a begin node earlier in the row, and SortLayer puts that
						// node first.
						double groupStart = graph.nja3(previousNode) + graph.rjam(previousNode);
						double groupEnd = graph.nja3(node);
						rAp6 groupNode = nodeData.ujgg();
						Insets groupSpacing = this.xqYm.e(groupNode);
						double minimumDistance = this.ComputeMinimumDistance(groupNode, layoutData, atTop);
						Wlql borderInsets = wqYi.a(nodeData, layoutData);
						Eq1q.oqm3 constraint;
						if (useInsets)
						{
							constraint = constraints.a(this, 0.0, minimumDistance, groupSpacing.Top, borderInsets.ilqY, 0.0, groupStart - borderInsets.plqu, !atTop, groupEnd + borderInsets.ilqO, !atTop, false, 0.0);
						}
						else
						{
							constraint = constraints.a(this, 0.0, minimumDistance, groupSpacing.Top, groupStart, !atTop, groupEnd, !atTop);
						}
						// fqmc starts at the smaller rjaO of the two border nodes minus spacing,
						// then is capped by the j() bound over the span less the top spacing. Each
						// child lowers it further: a child with fqmc 50, xqme 4 and top spacing 10
						// caps it at 40.
						constraint.fqmc = Math.Min(graph.rjaO(previousNode), graph.rjaO(node)) - spacing;
						constraint.fqmc = Math.Min(constraint.fqmc, constraints.j().IYvG(groupStart, groupEnd) - groupSpacing.Top);
						for (HhGx constraintCell = childConstraints.kqOD; constraintCell != null; constraintCell = constraintCell.ShGg())
						{
							Eq1q.oqm3 childConstraint = (Eq1q.oqm3)constraintCell.AhGX;
							double limit = childConstraint.fqmc - Math.Max(childConstraint.xqme, groupSpacing.Top);
							constraint.fqmc = Math.Min(constraint.fqmc, limit);
						}
						if (grouped)
						{
							for (HhGx edgeCell = nodeData.ljgM(); edgeCell != null; edgeCell = edgeCell.ShGg())
							{
								Edge edge = (Edge)edgeCell.AhGX;
								Edge originalEdge = layoutData.Ajgf(edge).Yjgo() ?? edge;
								if (edgeGroups.a(originalEdge) && !this.IsInSameGroup(edge.Source, edge.Target, layoutData))
								{
									vqjC edgeGroup = edgeGroups.a(edge, edge.Source == node, layoutData);
									constraints.a(edge, edgeGroup, 1);
								}
							}
						}
					}
					else if (nodeData.Wjg7 == HierarchicNodeType.GroupLayerDummy || nodeData.Wjg7 == HierarchicNodeType.SideProxy)
					{
						// Edges whose original edge is not grouped are bound to this group itself.
						for (HhGx edgeCell = nodeData.ljgM(); edgeCell != null; edgeCell = edgeCell.ShGg())
						{
							Edge edge = (Edge)edgeCell.AhGX;
							Edge originalEdge = layoutData.Ajgf(edge).Yjgo() ?? edge;
							if (grouped && edgeGroups.a(originalEdge))
							{
								if (!this.IsInSameGroup(edge.Source, edge.Target, layoutData))
								{
									vqjC edgeGroup = edgeGroups.a(edge, edge.Source == node, layoutData);
									constraints.a(edge, edgeGroup, 1);
								}
							}
							else
							{
								constraints.a(edge, this, 1);
							}
						}
					}
					else if (nodeData.Wjg7 == HierarchicNodeType.ProxyForEdgeAtGroup && grouped)
					{
						for (HhGx edgeCell = nodeData.ljgM(); edgeCell != null; edgeCell = edgeCell.ShGg())
						{
							Edge edge = (Edge)edgeCell.AhGX;
							rAp6 opposite = edge.jAye(node);
							oVhv oppositeData = layoutData.rjgw(opposite);
							Edge originalEdge = layoutData.Ajgf(edge).Yjgo() ?? edge;
							if (edgeGroups.a(originalEdge))
							{
								// When b(...) is 4, or the opposite node is Normal, and the
								// opposite node is in the same group, only the value 4 adds a
								// constraint, with the opposite's group.
								if ((edgeGroups.b(originalEdge) == 4 || oppositeData.Wjg7 == HierarchicNodeType.Normal) && oppositeData.kjge() == nodeData.kjge())
								{
									if (edgeGroups.b(originalEdge) == 4)
									{
										vqjC oppositeGroup = this.xqYm.BjeZ(oppositeData.kjge());
										constraints.a(oppositeGroup, edge, 1);
									}
								}
								else
								{
									this.AddEdgeGroupConstraints(constraints, layoutData, edgeGroups, edge, true);
								}
							}
						}
					}
					else if (nodeData.Wjg7 == HierarchicNodeType.EdgeGroupNode && grouped)
					{
						for (HhGx edgeCell = nodeData.ljgM(); edgeCell != null; edgeCell = edgeCell.ShGg())
						{
							Edge edge = (Edge)edgeCell.AhGX;
							rAp6 opposite = edge.jAye(node);
							// Only edges to ProxyForEdgeAtGroup nodes count here.
							if (layoutData.rjgw(opposite).Wjg7 == HierarchicNodeType.ProxyForEdgeAtGroup)
							{
								this.AddEdgeGroupConstraints(constraints, layoutData, edgeGroups, edge, true);
							}
						}
					}
					else if (nodeData.Wjg7 == HierarchicNodeType.Normal && grouped)
					{
						for (HhGx edgeCell = nodeData.ljgM(); edgeCell != null; edgeCell = edgeCell.ShGg())
						{
							Edge edge = (Edge)edgeCell.AhGX;
							Edge originalEdge = layoutData.Ajgf(edge).Yjgo() ?? edge;
							if (edgeGroups.a(originalEdge))
							{
								rAp6 opposite = edge.jAye(node);
								oVhv oppositeData = layoutData.rjgw(opposite);
								// Edges whose other end is a proxy of the same group are skipped.
								if (oppositeData.Wjg7 != HierarchicNodeType.ProxyForEdgeAtGroup || oppositeData.kjge() != nodeData.kjge())
								{
									this.AddEdgeGroupConstraints(constraints, layoutData, edgeGroups, edge, true);
								}
							}
						}
					}
				}
				else if (!atTop && this.BqY1 == layer)
				{
					// Bottom-layer cases mirror the top-layer ones with the constraint arguments
					// swapped.
					if (nodeData.Wjg7 == HierarchicNodeType.GroupBegin)
					{
						previousNode = node;
						if (grouped)
						{
							for (HhGx edgeCell = nodeData.ljgM(); edgeCell != null; edgeCell = edgeCell.ShGg())
							{
								Edge edge = (Edge)edgeCell.AhGX;
								Edge originalEdge = layoutData.Ajgf(edge).Yjgo() ?? edge;
								if (edgeGroups.a(originalEdge) && !this.IsInSameGroup(edge.Source, edge.Target, layoutData))
								{
									vqjC edgeGroup = edgeGroups.a(edge, edge.Source == node, layoutData);
									constraints.a(edgeGroup, edge, 1);
								}
							}
						}
					}
					else if (nodeData.Wjg7 == HierarchicNodeType.GroupEnd)
					{
						double groupStart = graph.nja3(previousNode) + graph.rjam(previousNode);
						double groupEnd = graph.nja3(node);
						rAp6 groupNode = nodeData.ujgg();
						Insets groupSpacing = this.xqYm.e(groupNode);
						double minimumDistance = this.ComputeMinimumDistance(groupNode, layoutData, atTop);
						Wlql borderInsets = wqYi.a(nodeData, layoutData);
						Eq1q.oqm3 constraint;
						if (useInsets)
						{
							constraint = constraints.a(this, 0.0, groupSpacing.Bottom, minimumDistance, 0.0, borderInsets.Mlq3, groupStart - borderInsets.plqu, !atTop, groupEnd + borderInsets.ilqO, !atTop, false, 0.0);
						}
						else
						{
							constraint = constraints.a(this, 0.0, groupSpacing.Bottom, minimumDistance, groupStart, !atTop, groupEnd, !atTop);
						}
						// Hqmk starts at oqYT, plus the group's rhmJ when insets data exist for
						// its node. It then rises to the k() bound plus bottom spacing, and above
						// each child: a child with Hqmk 100, Pqm2 5 and bottom spacing 10 lifts it
						// to at least 110.
						IDataProvider insetsProvider = graph.ijb7(LlQv.YlQb);
						if (insetsProvider == null)
						{
							constraint.Hqmk = this.oqYT;
						}
						else
						{
							Bhm5 groupInsetData = (Bhm5)insetsProvider.Get(this.Qqjt);
							if (groupInsetData == null)
							{
								constraint.Hqmk = this.oqYT;
							}
							else
							{
								constraint.Hqmk = this.oqYT + groupInsetData.rhmJ;
							}
						}
						constraint.Hqmk = Math.Max(constraint.Hqmk, constraints.k().GYvR(groupStart, groupEnd) + groupSpacing.Bottom);
						for (HhGx constraintCell = childConstraints.kqOD; constraintCell != null; constraintCell = constraintCell.ShGg())
						{
							Eq1q.oqm3 childConstraint = (Eq1q.oqm3)constraintCell.AhGX;
							double limit = childConstraint.Hqmk + Math.Max(childConstraint.Pqm2, groupSpacing.Bottom);
							constraint.Hqmk = Math.Max(constraint.Hqmk, limit);
						}
						if (grouped)
						{
							for (HhGx edgeCell = nodeData.ljgM(); edgeCell != null; edgeCell = edgeCell.ShGg())
							{
								Edge edge = (Edge)edgeCell.AhGX;
								Edge originalEdge = layoutData.Ajgf(edge).Yjgo() ?? edge;
								if (edgeGroups.a(originalEdge) && !this.IsInSameGroup(edge.Source, edge.Target, layoutData))
								{
									vqjC edgeGroup = edgeGroups.a(edge, edge.Source == node, layoutData);
									constraints.a(edgeGroup, edge, 1);
								}
							}
						}
					}
					else if (nodeData.Wjg7 == HierarchicNodeType.GroupLayerDummy || nodeData.Wjg7 == HierarchicNodeType.SideProxy)
					{
						for (HhGx edgeCell = nodeData.ljgM(); edgeCell != null; edgeCell = edgeCell.ShGg())
						{
							Edge edge = (Edge)edgeCell.AhGX;
							Edge originalEdge = layoutData.Ajgf(edge).Yjgo() ?? edge;
							if (grouped && edgeGroups.a(originalEdge))
							{
								if (!this.IsInSameGroup(edge.Source, edge.Target, layoutData))
								{
									vqjC edgeGroup = edgeGroups.a(edge, edge.Source == node, layoutData);
									constraints.a(edgeGroup, edge, 1);
								}
							}
							else
							{
								constraints.a(this, edge, 1);
							}
						}
					}
					else if (nodeData.Wjg7 == HierarchicNodeType.ProxyForEdgeAtGroup && grouped)
					{
						for (HhGx edgeCell = nodeData.ljgM(); edgeCell != null; edgeCell = edgeCell.ShGg())
						{
							Edge edge = (Edge)edgeCell.AhGX;
							rAp6 opposite = edge.jAye(node);
							oVhv oppositeData = layoutData.rjgw(opposite);
							Edge originalEdge = layoutData.Ajgf(edge).Yjgo() ?? edge;
							if (edgeGroups.a(originalEdge))
							{
								if ((edgeGroups.b(originalEdge) == 4 || oppositeData.Wjg7 == HierarchicNodeType.Normal) && oppositeData.kjge() == nodeData.kjge())
								{
									if (edgeGroups.b(originalEdge) == 4)
									{
										vqjC oppositeGroup = this.xqYm.BjeZ(oppositeData.kjge());
										constraints.a(edge, oppositeGroup, 1);
									}
								}
								else
								{
									this.AddEdgeGroupConstraints(constraints, layoutData, edgeGroups, edge, false);
								}
							}
						}
					}
					else if (nodeData.Wjg7 == HierarchicNodeType.EdgeGroupNode && grouped)
					{
						for (HhGx edgeCell = nodeData.ljgM(); edgeCell != null; edgeCell = edgeCell.ShGg())
						{
							Edge edge = (Edge)edgeCell.AhGX;
							rAp6 opposite = edge.jAye(node);
							if (layoutData.rjgw(opposite).Wjg7 == HierarchicNodeType.ProxyForEdgeAtGroup)
							{
								this.AddEdgeGroupConstraints(constraints, layoutData, edgeGroups, edge, false);
							}
						}
					}
					else if (nodeData.Wjg7 == HierarchicNodeType.Normal && grouped)
					{
						for (HhGx edgeCell = nodeData.ljgM(); edgeCell != null; edgeCell = edgeCell.ShGg())
						{
							Edge edge = (Edge)edgeCell.AhGX;
							Edge originalEdge = layoutData.Ajgf(edge).Yjgo() ?? edge;
							if (edgeGroups.a(originalEdge))
							{
								rAp6 opposite = edge.jAye(node);
								oVhv oppositeData = layoutData.rjgw(opposite);
								if (oppositeData.Wjg7 != HierarchicNodeType.ProxyForEdgeAtGroup || oppositeData.kjge() != nodeData.kjge())
								{
									this.AddEdgeGroupConstraints(constraints, layoutData, edgeGroups, edge, false);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Does nothing when both ends are in the same group. At the top the edge is placed before
		/// both endpoint groups and after their parents; at the bottom both orders are reversed.
		/// The parent steps run only for non-null groups.
		/// </summary>
		private void AddEdgeGroupConstraints(Eq1q constraints, pVhg layoutData, lqT7 edgeGroups, Edge edge, bool atTop)
		{
			if (!this.IsInSameGroup(edge.Source, edge.Target, layoutData))
			{
				vqjC sourceGroup = edgeGroups.a(edge, true, layoutData);
				vqjC targetGroup = edgeGroups.a(edge, false, layoutData);
				if (atTop)
				{
					constraints.a(edge, sourceGroup, 1);
					constraints.a(edge, targetGroup, 1);
				}
				else
				{
					constraints.a(sourceGroup, edge, 1);
					constraints.a(targetGroup, edge, 1);
				}
				if (sourceGroup != null)
				{
					vqjC sourceParent = sourceGroup.Sqjr;
					if (atTop)
					{
						constraints.a(sourceParent, edge, 1);
					}
					else
					{
						constraints.a(edge, sourceParent, 1);
					}
				}
				if (targetGroup != null)
				{
					vqjC targetParent = targetGroup.Sqjr;
					if (atTop)
					{
						constraints.a(targetParent, edge, 1);
						return;
					}
					constraints.a(edge, targetParent, 1);
				}
			}
		}

		/// <summary>
		/// Endpoints count as apart when either one is a group layer dummy, begin or end node and
		/// the layerer's a(...) test holds for the other endpoint against that dummy's group.
		/// Otherwise the groups looked up from the endpoints' kjge values are compared with Equals.
		/// </summary>
		private bool IsInSameGroup(rAp6 source, rAp6 target, pVhg layoutData)
		{
			oVhv sourceData = layoutData.rjgw(source);
			if ((sourceData.Wjg7 == HierarchicNodeType.GroupLayerDummy || sourceData.Wjg7 == HierarchicNodeType.GroupBegin || sourceData.Wjg7 == HierarchicNodeType.GroupEnd) && this.xqYm.a(target, sourceData.kjge()))
			{
				return false;
			}
			oVhv targetData = layoutData.rjgw(target);
			if ((targetData.Wjg7 == HierarchicNodeType.GroupLayerDummy || targetData.Wjg7 == HierarchicNodeType.GroupBegin || targetData.Wjg7 == HierarchicNodeType.GroupEnd) && this.xqYm.a(source, targetData.kjge()))
			{
				return false;
			}
			vqjC sourceGroup = this.xqYm.BjeZ(layoutData.rjgw(source).kjge());
			vqjC targetGroup = this.xqYm.BjeZ(layoutData.rjgw(target).kjge());
			return sourceGroup.Equals(targetGroup);
		}

		/// <summary>
		/// Gap between the group border and its contents: the larger of the node's own spacing (0
		/// when absent) and the layerer's l(). When GjMK() holds, spacing of edges at group layer
		/// dummies on this side's border layer also counts. ajN4 is used when the dummy being the
		/// edge's source matches njtM(), else ljNy.
		/// </summary>
		private double ComputeMinimumDistance(rAp6 groupNode, pVhg layoutData, bool atTop)
		{
			llfP nodeSpacing = layoutData.rjgw(groupNode).UjgD();
			double spacing;
			if (nodeSpacing == null)
			{
				spacing = 0.0;
			}
			else
			{
				spacing = nodeSpacing.bYHC();
			}
			double distance = Math.Max(spacing, this.xqYm.l());
			double portDistance = 0.0;
			if (this.xqYm.GjMK())
			{
				int layerIndex = atTop ? this.wqYO.jjg4() : this.BqY1.jjg4();
				IIterator iterator = this.b(layerIndex).b();
				while (iterator.HasNext())
				{
					object item = iterator.Next();
					if (item is rAp6)
					{
						rAp6 node = (rAp6)item;
						oVhv nodeData = layoutData.rjgw(node);
						if (nodeData.Wjg7 == HierarchicNodeType.GroupLayerDummy)
						{
							for (HhGx edgeCell = nodeData.ljgM(); edgeCell != null; edgeCell = edgeCell.ShGg())
							{
								Edge edge = (Edge)edgeCell.AhGX;
								EqhX edgeData = layoutData.Ajgf(edge);
								ula6 edgeSpacing = edgeData.SjtE();
								if (edgeData.pjtc() == atTop)
								{
									if ((node == edge.Source) == edgeData.njtM())
									{
										distance = Math.Max(distance, edgeSpacing.ajN4());
									}
									else
									{
										distance = Math.Max(distance, edgeSpacing.ljNy());
									}
								}
							}
						}
					}
				}
			}
			return Math.Max(distance, portDistance);
		}

		/// <summary>
		/// Returns the live member list, so it shows later c and d calls.
		/// </summary>
		[SpecialName]
		public virtual ICollection<object> f()
		{
			return this.members;
		}

		/// <summary>
		/// Orders two items by the double keys stored for them in the map.
		/// </summary>
		private class ValueComparer : IComparer<object>
		{
			internal Vqa3 values;

			public ValueComparer(Vqa3 values)
			{
				this.values = values;
			}

			public virtual int Compare(object x, object y)
			{
				return aA0I.uA6H(gqw7.f((IConvertible)(double?)this.values.b(x)), gqw7.f((IConvertible)(double?)this.values.b(y)));
			}
		}

		/// <summary>
		/// Sorts in ascending weight order: a group by its averageWeight, a node by the entry at
		/// its mApJ() index. Equal weights give 0.
		/// </summary>
		private sealed class WeightComparer : IComparer<object>
		{
			private readonly float[] weights;

			public WeightComparer(float[] weights)
			{
				this.weights = weights;
			}

			public int Compare(object x, object y)
			{
				float first;

				if (x is vqjC)
				{
					first = ((vqjC)x).averageWeight;
				}
				else
				{
					first = this.weights[((rAp6)x).mApJ()];
				}

				float second;

				if (y is vqjC)
				{
					second = ((vqjC)y).averageWeight;
				}
				else
				{
					second = this.weights[((rAp6)y).mApJ()];
				}

				if (first < second)
				{
					return -1;
				}
				return first > second ? 1 : 0;
			}
		}
	}
}
