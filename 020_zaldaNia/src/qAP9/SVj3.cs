/*
 * Builds a second graph (dualGraph) from a planar embedding and carries its positions back onto
 * the original graph, runs a wrapped VVjk once per edge list, and turns two edge data providers
 * into per-edge costs. In SVj3, d4 must come before vj5j, which fills nodeMap, edgeMap,
 * sourceNodes and targetNodes. Hj5Y then reads dualGraph positions through those maps and writes
 * node sizes, node positions and edge paths to the original graph. EVj2 hides all edges, restores
 * one list at a time for the inner planarizer, and re-sorts each node's edges once every list is
 * done. CVjx scales provider values into EdgeCosts, copies them to split or joined edges, and
 * falls back to the reverse edge's entry or to (1, 1).
 */
#region Using directives

using System;
using System.Collections.Generic;

#endregion

namespace qAP9
{
	/// <summary>
	/// Nodes whose XApW() is below 5 get one dualGraph node; larger nodes get one dualGraph node
	/// per edge, joined into a ring that is later looked up as a face.
	/// </summary>
	internal class SVj3 : qVPl
	{
		// Methods
		public SVj3()
		{
		}

		/// <summary>
		/// Must run before vj5j. The graph comes from b.j() and is cast to LqyC, so the cast throws
		/// if that graph is another type.
		/// </summary>
		public virtual void d4(XV3n b)
		{
			this.graph = (LqyC) b.j();
			this.planarInformation = b;
		}

		/// <summary>
		/// Hj5Y branches on mode: 1 gives small nodes a point position and edges bend lists, 0
		/// sizes every node to its point bounding box. Any other value changes no node geometry or
		/// edge path.
		/// </summary>
		public virtual void a(short numIterations)
		{
			this.mode = numIterations;
		}

		public virtual void d6(int b)
		{
			this.gridSpacing = b;
		}

		/// <summary>
		/// Null until vj5j has run.
		/// </summary>
		public virtual XV3n d7()
		{
			return this.dualPlanarInformation;
		}

		public virtual void d5(jVb7 b)
		{
			this.handler = b;
		}

		/// <summary>
		/// Needs d4 first. The order of steps matters: small nodes need their dualGraph nodes
		/// before generateSourceTargetMaps, edge copies must exist before their flags and reverse
		/// pairs are set, and faces must be computed before the ring faces of large nodes are
		/// looked up.
		/// </summary>
		public virtual void vj5j()
		{
			zaldaNia.Algorithms.Edge referenceEdge = this.planarInformation.l().b().SjnK;
			this.dualGraph = new vqgT();
			this.dualPlanarInformation = new XV3n(this.dualGraph);
			// Over time nodeMap holds a dualGraph node for small nodes, and for large nodes first
			// a ring edge, then that edge's face.
			this.nodeMap = uhOT.WhOe(new object[this.graph.qAm8()]);
			this.edgeMap = uhOT.MhON(new object[this.graph.E]);
			gqJh nodeIt = this.graph.Vjbm();
			while (nodeIt.vj5N())
			{
				rAp6 smallNode = nodeIt.qjnJ;
				if (smallNode.XApW() < 5)
				{
					this.nodeMap.Set(smallNode, this.dualGraph.tjbA());
				}
				nodeIt.fj57();
			}
			this.sourceNodes = uhOT.MhON(new object[this.graph.E]);
			this.targetNodes = uhOT.MhON(new object[this.graph.E]);
			this.generateSourceTargetMaps(this.sourceNodes, this.targetNodes);
			gqJh nodeIt2 = this.graph.Vjbm();
			while (nodeIt2.vj5N())
			{
				rAp6 node = nodeIt2.qjnJ;
				// A node with XApW() of 0 has no edges to walk, so it only keeps its dualGraph
				// node.
				if (node.XApW() != 0)
				{
					fqJR edgeIt = node.BApE(null);
					zaldaNia.Algorithms.Edge firstEdge = edgeIt.SjnK;
					rAp6 previousSource = (rAp6)this.sourceNodes.Get(firstEdge);
					// The loop ends only when it comes back to firstEdge, so it relies on qjnW
					// wrapping around. firstEdge is handled last, which closes the ring from the
					// last edge's source back to firstEdge's source.
					edgeIt.qjnW();
					while (edgeIt.vj5N())
					{
						zaldaNia.Algorithms.Edge edge = edgeIt.SjnK;
						rAp6 source = (rAp6)this.sourceNodes.Get(edge);
						rAp6 target = (rAp6)this.targetNodes.Get(edge);
						// For a small node previousSource and source are the same node, so no edge
						// is made. For a node with edges e1..e5, the pairs (s1,s2)…(s5,s1) form a
						// ring of five.
						zaldaNia.Algorithms.Edge dualEdge = this.GenerateEdgeCopy(previousSource, source);
						if (node.XApW() > 4)
						{
							// Each pass overwrites the entry, so only the last ring edge is kept;
							// one edge is enough to find the ring's face later.
							this.nodeMap.Set(node, dualEdge);
						}
						previousSource = (rAp6)this.sourceNodes.Get(edge);
						// Each original edge gets one copy, running between the dualGraph nodes
						// recorded for its two ends.
						zaldaNia.Algorithms.Edge copy = this.dualGraph.fjbV(source, target);
						this.edgeMap.Set(edge, copy);
						if (edge == firstEdge)
						{
							break;
						}
						edgeIt.qjnW();
					}
				}
				nodeIt2.fj57();
			}
			fqJR edgeIt2 = this.graph.Cjbp();
			while (edgeIt2.vj5N())
			{
				zaldaNia.Algorithms.Edge e = edgeIt2.SjnK;
				// Copies the Sj52 state of each original edge onto its copy: rj5e when it holds,
				// Kj26 when it does not.
				if (!this.planarInformation.Sj52(e))
				{
					this.dualPlanarInformation.Kj26((zaldaNia.Algorithms.Edge)this.edgeMap.Get(e));
				}
				else
				{
					this.dualPlanarInformation.rj5e((zaldaNia.Algorithms.Edge)this.edgeMap.Get(e));
				}
				zaldaNia.Algorithms.Edge s = this.planarInformation.n(e);
				// Pairs the copies of an edge and its reverse, using the same c call that
				// GenerateEdgeCopy uses for its two edges.
				this.dualPlanarInformation.c((zaldaNia.Algorithms.Edge)this.edgeMap.Get(e), (zaldaNia.Algorithms.Edge)this.edgeMap.Get(s));
				edgeIt2.fj57();
			}
			BVuo faces = this.dualPlanarInformation.p();
			this.dualGraph.ujeh(YV2s.rV2a, faces);
			// Face computation must come before the cjdR(edge) lookups below.
			this.dualPlanarInformation.cjdR();
			zaldaNia.Algorithms.Edge dualReferenceEdge = (zaldaNia.Algorithms.Edge)this.edgeMap.Get(referenceEdge);
			// The face holding the copy of referenceEdge is passed to d.
			this.dualPlanarInformation.d(this.dualPlanarInformation.cjdR(dualReferenceEdge));
			FVuA faceIt = this.dualPlanarInformation.Kj26();
			// Clears every flag so that only ring faces, set true below, take the edge changes in
			// the final loop.
			while (faceIt.vj5N())
			{
				faces.Bj5C(faceIt.eu(), false);
				faceIt.fj57();
			}
			gqJh nodeIt3 = this.graph.Vjbm();
			while (nodeIt3.vj5N())
			{
				rAp6 bigNode = nodeIt3.qjnJ;
				if (bigNode.XApW() > 4)
				{
					zaldaNia.Algorithms.Edge nodeEdge = (zaldaNia.Algorithms.Edge)this.nodeMap.Get(bigNode);
					VVY4 nodeFace = this.dualPlanarInformation.cjdR(nodeEdge);
					this.nodeMap.Set(bigNode, nodeFace);
					faces.Bj5C(nodeFace, true);
				}
				nodeIt3.fj57();
			}
			WVYw faceCursor = this.dualPlanarInformation.Kj26();
			while (faceCursor.vj5N())
			{
				VVY4 face = (VVY4)faceCursor.sj55;
				// For each ring face, every edge gets the Kj26 call and its reverse gets rj5e.
				if (faces.GetBool(face))
				{
					fqJR faceEdges = face.b();
					while (faceEdges.vj5N())
					{
						zaldaNia.Algorithms.Edge faceEdge = faceEdges.SjnK;
						this.dualPlanarInformation.rj5e(this.dualPlanarInformation.n(faceEdge));
						this.dualPlanarInformation.Kj26(faceEdge);
						faceEdges.fj57();
					}
				}
				faceCursor.fj57();
			}
		}

		/// <summary>
		/// Example: bottom [10, 30] and top [20] give the median of [10, 30, 20], which is 20. With
		/// only bottom [10, 30] the median is 30. With both lists empty, min 0 and max 41 give 20.
		/// </summary>
		private int calculatePosition(qqOh first, qqOh second, int min, int max)
		{
			qqOh all = new qqOh();
			if (first.Count == 0)
			{
				if (second.Count == 0)
				{
					return (max + min) / 2;
				}
				return this.median(second);
			}
			if (first.Count > 0 && second.Count == 0)
			{
				return this.median(first);
			}
			WVYw firstIt = first.Cursor();
			while (firstIt.vj5N())
			{
				all.Add((int?)firstIt.sj55);
				firstIt.fj57();
			}
			WVYw secondIt = second.Cursor();
			while (secondIt.vj5N())
			{
				all.Add((int?)secondIt.sj55);
				secondIt.fj57();
			}
			return this.median(all);
		}

		/// <summary>
		/// Sorts the list in place, then steps Count/2 times, so an even count yields the upper
		/// middle value: [10, 30] gives 30. Callers pass only non-empty lists.
		/// </summary>
		private int median(qqOh values)
		{
			values.iqOg(new SVj3.IntegerComparer());
			WVYw cursor = values.Cursor();
			int index = 0;
			while (index < values.Count / 2)
			{
				cursor.fj57();
				index++;
			}
			return gqw7.b((int?)cursor.sj55);
		}

		/// <summary>
		/// Creates a pair of edges between the two nodes and links them as reverses. When nodeTgt
		/// already has edges, the reverse edge is placed relative to the second entry of its edge
		/// list, because the cursor advances once before reading. Returns the reverse edge, or null
		/// when both nodes are the same.
		/// </summary>
		private zaldaNia.Algorithms.Edge GenerateEdgeCopy(rAp6 nodeSrc, rAp6 nodeTgt)
		{
			if (nodeSrc.Equals(nodeTgt))
			{
				return null;
			}
			zaldaNia.Algorithms.Edge edge = this.dualGraph.fjbV(nodeSrc, nodeTgt);
			zaldaNia.Algorithms.Edge reverseEdge;
			fqJR tempObj = nodeTgt.BApE(null);
			if (tempObj.vj5N())
			{
				tempObj.fj57();
				zaldaNia.Algorithms.Edge referenceEdge = tempObj.SjnK;
				reverseEdge = this.dualGraph.fjbV(nodeTgt, referenceEdge, nodeSrc, (zaldaNia.Algorithms.Edge)null, WhRH.Before, WhRH.After);
			}
			else
			{
				reverseEdge = this.dualGraph.fjbV(nodeTgt, nodeSrc);
			}
			this.dualPlanarInformation.c(edge, reverseEdge);
			return reverseEdge;
		}

		/// <summary>
		/// Expects empty maps. Each edge is visited once through its node's edge list, so
		/// getSourceNode runs once per edge.
		/// </summary>
		private void generateSourceTargetMaps(XqXT sourceNodes, XqXT targetNodes)
		{
			gqJh nodeIt = this.graph.Vjbm();
			while (nodeIt.vj5N())
			{
				fqJR outEdges = nodeIt.qjnJ.BApE(null);
				while (outEdges.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = outEdges.SjnK;
					rAp6 source = this.getSourceNode(edge);
					sourceNodes.Set(edge, source);
					outEdges.fj57();
				}
				nodeIt.fj57();
			}
			fqJR edgeIt = this.graph.Cjbp();
			while (edgeIt.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edgeIt.SjnK;
				zaldaNia.Algorithms.Edge reverse = this.planarInformation.n(edge);
				// The target of an edge is the source of its reverse. Both directions are set, so
				// the visiting order does not matter.
				targetNodes.Set(edge, sourceNodes.Get(reverse));
				targetNodes.Set(reverse, sourceNodes.Get(edge));
				edgeIt.fj57();
			}
		}

		/// <summary>
		/// For large nodes every call creates a new dualGraph node, so calling it twice for one
		/// edge would leave an unused node. Small nodes must already be in nodeMap.
		/// </summary>
		private rAp6 getSourceNode(zaldaNia.Algorithms.Edge edge)
		{
			rAp6 result;
			if (edge.Source.XApW() < 5)
			{
				result = (rAp6)this.nodeMap.Get(edge.Source);
			}
			else
			{
				result = this.dualGraph.tjbA();
			}
			return result;
		}

		/// <summary>
		/// Needs vj5j first and reads dualGraph positions as they are when it is called. Large
		/// nodes collect the corner points of their ring face; small nodes collect their single
		/// dualGraph node position.
		/// </summary>
		public virtual void Hj5Y()
		{
			NqCc pointMap = this.graph.IjbT();
			gqJh nodeIt = this.graph.Vjbm();
			while (nodeIt.vj5N())
			{
				rAp6 n = nodeIt.qjnJ;
				qqOh points = new qqOh();
				// <= 4 picks the same nodes as < 5 in vj5j, so the nodeMap entry is a node here
				// and a face in the else branch.
				if (n.XApW() <= 4)
				{
					rAp6 dualNode = (rAp6)this.nodeMap.Get(n);
					points.Add(this.dualGraph.JjK9(dualNode));
				}
				else
				{
					fqJR faceEdges = ((VVY4)this.nodeMap.Get(n)).b();
					while (faceEdges.vj5N())
					{
						zaldaNia.Algorithms.Edge faceEdge = faceEdges.SjnK;
						points.Add(this.dualGraph.JjK9(faceEdge.Source));
						faceEdges.fj57();
					}
				}
				pointMap.Set(n, points);
				nodeIt.fj57();
			}
			gqJh nodeIt2 = this.graph.Vjbm();
			while (nodeIt2.vj5N())
			{
				rAp6 node = nodeIt2.qjnJ;
				// The bounding box of the collected points; with one point, min and max are equal.
				int minX = int.MaxValue;
				int maxX = int.MinValue;
				int minY = int.MaxValue;
				int maxY = int.MinValue;
				WVYw pointIt = ((qqOh)pointMap.Get(node)).Cursor();
				while (pointIt.vj5N())
				{
					fhpl p = (fhpl)pointIt.sj55;
					if (p.X < minX)
					{
						minX = gqw7.a(p.X);
					}
					if (p.Y < minY)
					{
						minY = gqw7.a(p.Y);
					}
					if (p.X > maxX)
					{
						maxX = gqw7.a(p.X);
					}
					if (p.Y > maxY)
					{
						maxY = gqw7.a(p.Y);
					}
					pointIt.fj57();
				}
				if (this.mode == 1)
				{
					this.graph.Mjem(node, this.gridSpacing * 0.5, this.gridSpacing * 0.5);
					Cqsf bottomX = new Cqsf();
					Cqsf topX = new Cqsf();
					Cqsf leftY = new Cqsf();
					Cqsf rightY = new Cqsf();
					if (node.XApW() <= 4)
					{
						this.graph.djKu(node, (double)minX, (double)minY);
					}
					else
					{
						fqJR faceEdges = ((VVY4)this.nodeMap.Get(node)).b();
						while (faceEdges.vj5N())
						{
							zaldaNia.Algorithms.Edge faceEdge = faceEdges.SjnK;
							fhpl corner = this.dualGraph.JjK9(faceEdge.Source);
							// The ranges are strict, so the box's own corners are skipped. A
							// corner on the bottom side of the box counts for x, and one on the
							// left or right side counts for y.
							if (corner.X > minX && corner.X < maxX)
							{
								if (corner.Y == minY)
								{
									bottomX.Add(gqw7.a(corner.X));
								}
								if (corner.Y == maxY)
								{
									topX.Add(gqw7.a(corner.X));
								}
							}
							if (corner.Y > minY && corner.Y < maxY)
							{
								if (corner.X == minX)
								{
									leftY.Add(gqw7.a(corner.Y));
								}
								if (corner.X == maxX)
								{
									rightY.Add(gqw7.a(corner.Y));
								}
							}
							faceEdges.fj57();
						}
						int x = this.calculatePosition(bottomX, topX, minX, maxX);
						int y = this.calculatePosition(leftY, rightY, minY, maxY);
						this.graph.djKu(node, (double)x, (double)y);
					}
				}
				else if (this.mode == 0)
				{
					// Example: minX 100, maxX 200, gridSpacing 20 give width 110 and x 95, so 95 +
					// 110 reaches 205, a quarter spacing past each side.
					this.graph.Mjem(node, maxX - minX + this.gridSpacing * 0.5, maxY - minY + this.gridSpacing * 0.5);
					this.graph.Hje1(node, minX - this.gridSpacing * 0.25, minY - this.gridSpacing * 0.25);
				}
				nodeIt2.fj57();
			}
			this.dualPlanarInformation.f();
			if (this.mode == 1)
			{
				fqJR edgeIt = this.graph.Cjbp();
				while (edgeIt.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = edgeIt.SjnK;
					// The bend list of the edge's copy. For a large endpoint the ring node's
					// position is added at that end, so the path reaches the ring.
					IList<object> bends = this.dualGraph.VjaT((zaldaNia.Algorithms.Edge)this.edgeMap.Get(edge)).Jhpp();
					if (edge.Source.XApW() > 4)
					{
						bends.Insert(0, this.dualGraph.JjK9((rAp6)this.sourceNodes.Get(edge)));
					}
					if (edge.Target.XApW() > 4)
					{
						bends.Add(this.dualGraph.JjK9((rAp6)this.targetNodes.Get(edge)));
					}
					this.graph.hjaE(edge, new mhpm(bends));
					this.graph.sjai(edge, new fhpl(0.0, 0.0));
					this.graph.PjaM(edge, new fhpl(0.0, 0.0));
					edgeIt.fj57();
				}
			}
			else if (this.mode == 0)
			{
				fqJR edgeIt = this.graph.Cjbp();
				while (edgeIt.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = edgeIt.SjnK;
					this.graph.Ija7(edge, this.dualGraph.JjK9((rAp6)this.sourceNodes.Get(edge)));
					this.graph.djak(edge, this.dualGraph.JjK9((rAp6)this.targetNodes.Get(edge)));
					this.graph.hjaE(edge, this.dualGraph.VjaT((zaldaNia.Algorithms.Edge)this.edgeMap.Get(edge)));
					edgeIt.fj57();
				}
			}
			// Receives the map created by IjbT at the start of this method, the same pairing that
			// EVj2.Dj53 uses.
			this.graph.Djb6(pointMap);
		}

		// Fields
		private LqyC graph;
		private eVYW planarInformation;
		private LqyC dualGraph;
		private XV3n dualPlanarInformation;
		private short mode;
		private int gridSpacing;
		private NqCc nodeMap;
		private XqXT edgeMap;
		private XqXT sourceNodes;
		private XqXT targetNodes;
		private jVb7 handler;

		/// <summary>
		/// Unboxes both values with gqw7.b and compares them with aA0I.a; used only by median.
		/// </summary>
		private sealed class IntegerComparer : IComparer<object>
		{
			public int Compare(object first, object second)
			{
				int? firstValue = (int?)first;
				int? secondValue = (int?)second;
				return aA0I.a(gqw7.b(firstValue), gqw7.b(secondValue));
			}
		}
	}

	/// <summary>
	/// Runs the inner planarizer on one edge list from AhRC.whRa at a time, while the other lists
	/// stay hidden, and collects the inner result edges.
	/// </summary>
	internal class EVj2 : VVjk
	{
		// Methods
		public EVj2(VVjk innerPlanarizer)
		{
			this.inner = null;
			this.inner = innerPlanarizer;
			this.resultEdges = new Phhn();
			this.executed = false;
		}

		/// <summary>
		/// Each pass restores one list's edges and hides nodes whose EApx() is 0. It then runs the
		/// inner planarizer, records each node's edge order, and hides every visible edge again. At
		/// the end all collected edges are restored, the result edges are hidden, and each node's
		/// edges are re-sorted.
		/// </summary>
		public virtual void Dj53(XV3n c)
		{
			Phhn allEdges = null;
			Phhn[] components = null;
			Cqsf hiddenNodes = new Cqsf();
			this.planarInformation = c;
			this.graph = c.j();
			NqCc edgeOrder = this.graph.IjbT();
			components = AhRC.whRa(c.j());
			allEdges = this.hideAllEdges(this.graph);
			for (int i = 0; i < components.Length; ++i)
			{
				fqJR componentEdges = components[i].thhs();
				while (componentEdges.vj5N())
				{
					this.graph.Ajbj(componentEdges.SjnK);
					componentEdges.fj57();
				}
				hiddenNodes.Clear();
				gqJh nodeIt = this.graph.Vjbm();
				while (nodeIt.vj5N())
				{
					rAp6 node = nodeIt.qjnJ;
					if (node.EApx() == 0)
					{
						hiddenNodes.Add(node);
						this.graph.xjbP(nodeIt.qjnJ);
					}
					nodeIt.fj57();
				}
				// The inner planarizer works on the same planarInformation, so any edges it adds
				// appear in this graph.
				this.inner.Dj53(this.planarInformation);
				// Appends to each node's list, so the lists build up across passes.
				this.b(edgeOrder);
				fqJR innerEdges = this.inner.e().thhs();
				while (innerEdges.vj5N())
				{
					this.resultEdges.Add(innerEdges.SjnK);
					innerEdges.fj57();
				}
				gqJh hiddenIt = hiddenNodes.iqsw();
				while (hiddenIt.vj5N())
				{
					this.graph.Ajbj(hiddenIt.qjnJ);
					hiddenIt.fj57();
				}
				// Hides everything visible so the next list runs alone. Edges flagged by Sj52 are
				// kept in allEdges so they come back at the end.
				fqJR edgeIt = this.graph.Cjbp();
				while (edgeIt.vj5N())
				{
					if (this.planarInformation.Sj52(edgeIt.SjnK))
					{
						allEdges.Add(edgeIt.SjnK);
					}
					this.graph.xjbP(edgeIt.SjnK);
					edgeIt.fj57();
				}
			}
			fqJR restoreIt = allEdges.thhs();
			while (restoreIt.vj5N())
			{
				this.graph.Ajbj(restoreIt.SjnK);
				restoreIt.fj57();
			}
			// Result edges are hidden after the restore, so they stay hidden even when they were
			// also in allEdges.
			fqJR resultIt = this.resultEdges.thhs();
			while (resultIt.vj5N())
			{
				this.graph.xjbP(resultIt.SjnK);
				resultIt.fj57();
			}
			// The re-sort must come before faces are recomputed by cjdR, and edgeOrder is released
			// by Djb6 only after that.
			this.applyEdgeOrder(edgeOrder);
			this.planarInformation.cjdR();
			this.graph.Djb6(edgeOrder);
			this.executed = true;
			// Empty hook, called once a run has finished.
			this.a();
		}

		/// <summary>
		/// Valid only after Dj53; otherwise it throws.
		/// </summary>
		public virtual Phhn e()
		{
			if (!this.executed)
			{
				throw new Exception("Invalid Execution Order: call 'createPlanarization' first!");
			}
			return this.resultEdges;
		}

		protected virtual void b(NqCc edgeOrder)
		{
			gqJh nodeIt = this.graph.Vjbm();
			while (nodeIt.vj5N())
			{
				rAp6 node = nodeIt.qjnJ;
				Phhn order = (Phhn)edgeOrder.Get(node);
				if (order == null)
				{
					order = new Phhn();
					edgeOrder.Set(node, order);
				}
				fqJR edgeIt = node.BApE(null);
				while (edgeIt.vj5N())
				{
					order.Add(edgeIt.SjnK);
					edgeIt.fj57();
				}
				nodeIt.fj57();
			}
		}

		/// <summary>
		/// Sorts each node's edges by their position in the order recorded by b.
		/// </summary>
		private void applyEdgeOrder(NqCc edgeOrder)
		{
			gqJh nodeIt = this.graph.Vjbm();
			while (nodeIt.vj5N())
			{
				rAp6 node = nodeIt.qjnJ;
				Phhn order = (Phhn)edgeOrder.Get(node);
				node.RApk(new EVj2.EdgeOrderComparer(order));
				nodeIt.fj57();
			}
		}

		/// <summary>
		/// Returns the edges in iteration order, for restoring later.
		/// </summary>
		private Phhn hideAllEdges(zaldaNia.Algorithms.Graph g)
		{
			Phhn edges = new Phhn();
			fqJR edgeIt = g.Cjbp();
			while (edgeIt.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edgeIt.SjnK;
				edges.Add(edge);
				g.xjbP(edge);
				edgeIt.fj57();
			}
			return edges;
		}

		public virtual void a()
		{
		}

		// Fields
		private VVjk inner;
		private XV3n planarInformation;
		private zaldaNia.Algorithms.Graph graph;
		private Phhn resultEdges;
		private bool executed;

		private sealed class EdgeOrderComparer : IComparer<object>
		{
			public EdgeOrderComparer(Phhn order)
			{
				this.order = order;
			}

			/// <summary>
			/// Compares the two edges' IndexOf positions in the recorded list.
			/// </summary>
			public int Compare(object first, object second)
			{
				zaldaNia.Algorithms.Edge firstEdge = (zaldaNia.Algorithms.Edge)first;
				zaldaNia.Algorithms.Edge secondEdge = (zaldaNia.Algorithms.Edge)second;
				return aA0I.a(this.order.IndexOf(firstEdge), this.order.IndexOf(secondEdge));
			}

			private readonly Phhn order;
		}
	}

	/// <summary>
	/// Provides two costs per edge, read through b and c, and carries them over to edges made by
	/// splitting (lj5O) or joining (lj51).
	/// </summary>
	internal class CVjx : QVjJ
	{
		// Methods
		public CVjx(LqyC graph, XV3n planarInformation)
		{
			// Used whenever costMap is null or an edge has no entry, either directly or through
			// its reverse.
			this.defaultCosts = new CVjx.EdgeCosts(1d, 1d);
			this.planarInformation = planarInformation;
			this.costMap = createCostMap(graph);
		}

		/// <summary>
		/// Returns null when neither provider exists; then every cost query returns the defaults
		/// and both copy methods do nothing. A missing provider counts as 1 for every edge.
		/// </summary>
		private static XqXT createCostMap(LqyC graph)
		{
			IDataProvider firstProvider = graph.ijb7(YldG.QldO);
			IDataProvider secondProvider = graph.ijb7(YldG.Pld1);
			if (firstProvider == null && secondProvider == null)
			{
				return null;
			}
			double firstMin = double.MaxValue;
			double firstMax = 0;
			double secondMin = double.MaxValue;
			double secondMax = 0;
			fqJR edgeIt = graph.Cjbp();
			while (edgeIt.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edgeIt.SjnK;
				double firstValue = firstProvider != null ? firstProvider.GetDouble(edge) : 1d;
				// Only values in (0, double.MaxValue) count toward min and max, so zero, negative,
				// infinite and NaN values are left out.
				if (firstValue > 0 && firstValue < double.MaxValue)
				{
					firstMin = Math.Min(firstMin, firstValue);
					firstMax = Math.Max(firstMax, firstValue);
				}
				double secondValue = secondProvider != null ? secondProvider.GetDouble(edge) : 1d;
				if (secondValue > 0 && secondValue < double.MaxValue)
				{
					secondMin = Math.Min(secondMin, secondValue);
					secondMax = Math.Max(secondMax, secondValue);
				}
				edgeIt.fj57();
			}
			double secondFactor;
			if (secondMax != 0)
			{
				// Example: values from 2 to 10 give a factor of 10/2 = 5, so a value of 4 costs
				// 20. Values from 50 to 500 give 100/500 = 0.2, so 500 costs 100.
				if (secondMax < 100 && secondMax / secondMin < 100)
				{
					secondFactor = secondMax / secondMin;
				}
				else
				{
					secondFactor = 100 / secondMax;
				}
			}
			else
			{
				// No usable value was found, so every finite value costs 0.
				secondFactor = 0;
			}
			double firstFactor;
			if (firstMax != 0)
			{
				if (firstMax < 100 && firstMax / firstMin < 100)
				{
					firstFactor = firstMax / firstMin;
				}
				else
				{
					firstFactor = 100 / firstMax;
				}
			}
			else
			{
				firstFactor = 0;
			}
			XqXT costs = uhOT.ahOd();
			fqJR edgeIt2 = graph.Cjbp();
			while (edgeIt2.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edgeIt2.SjnK;
				double firstValue = firstProvider != null ? firstProvider.GetDouble(edge) : 1d;
				double secondValue = secondProvider != null ? secondProvider.GetDouble(edge) : 1d;
				double firstCost;
				// MaxValue and positive infinity get a fixed cost of 1000 instead of being scaled.
				if (firstValue == double.MaxValue || firstValue == double.PositiveInfinity)
				{
					firstCost = 1000;
				}
				else
				{
					firstCost = firstValue * firstFactor;
				}
				double secondCost;
				if (secondValue == double.MaxValue || secondValue == double.PositiveInfinity)
				{
					secondCost = 1000;
				}
				else
				{
					secondCost = secondValue * secondFactor;
				}
				// The second provider's cost becomes primaryCost and the first provider's becomes
				// secondaryCost, so c reads Pld1 and b reads QldO. Ceiling rounds up, so 20.2
				// becomes 21.
				costs.Set(edge, new CVjx.EdgeCosts(Math.Ceiling(secondCost), Math.Ceiling(firstCost)));
				edgeIt2.fj57();
			}
			return costs;
		}

		/// <summary>
		/// Looks up the edge first, then its reverse through n, then falls back to defaultCosts.
		/// </summary>
		private CVjx.EdgeCosts getCosts(zaldaNia.Algorithms.Edge edge)
		{
			if (this.costMap == null)
			{
				return this.defaultCosts;
			}
			CVjx.EdgeCosts costs = (CVjx.EdgeCosts)this.costMap.Get(edge);
			if (costs == null && this.planarInformation != null)
			{
				zaldaNia.Algorithms.Edge reverse = this.planarInformation.n(edge);
				costs = (CVjx.EdgeCosts)this.costMap.Get(reverse);
			}
			if (costs != null)
			{
				return costs;
			}
			return this.defaultCosts;
		}

		public virtual double b(zaldaNia.Algorithms.Edge edge)
		{
			return this.getCosts(edge).secondaryCost;
		}

		public virtual double c(zaldaNia.Algorithms.Edge edge)
		{
			return this.getCosts(edge).primaryCost;
		}

		public virtual void a(zaldaNia.Algorithms.Edge edge, Phhn edges)
		{
			this.lj5O(edge, edges.QhhI());
		}

		/// <summary>
		/// Copies the original's costs to every part and to each part's reverse that is not null.
		/// An original with no entry passes on defaultCosts.
		/// </summary>
		public virtual void lj5O(zaldaNia.Algorithms.Edge original, zaldaNia.Algorithms.Edge[] parts)
		{
			if (this.costMap == null)
			{
				return;
			}
			CVjx.EdgeCosts costs = this.getCosts(original);
			for (int i = 0; i < parts.Length; ++i)
			{
				zaldaNia.Algorithms.Edge part = parts[i];
				this.costMap.Set(part, costs);
				zaldaNia.Algorithms.Edge reverse = this.planarInformation.n(part);
				if (reverse != null)
				{
					this.costMap.Set(reverse, costs);
				}
			}
		}

		/// <summary>
		/// Takes the costs from parts[0] only, so an empty array throws. They are set on the joined
		/// edge and on its reverse.
		/// </summary>
		public virtual void lj51(zaldaNia.Algorithms.Edge[] parts, zaldaNia.Algorithms.Edge joined)
		{
			if (this.costMap == null)
			{
				return;
			}
			CVjx.EdgeCosts costs = this.getCosts(parts[0]);
			this.costMap.Set(joined, costs);
			this.costMap.Set(this.planarInformation.n(joined), costs);
		}

		public virtual void Aj5m(zaldaNia.Algorithms.Edge edge, VVY4[] firstFaces, VVY4[] secondFaces)
		{
		}

		public virtual void jj5p(zaldaNia.Algorithms.Edge edge, VVY4[] firstFaces, VVY4[] secondFaces)
		{
		}

		// Fields
		private readonly CVjx.EdgeCosts defaultCosts;
		private readonly XV3n planarInformation;
		private readonly XqXT costMap;

		/// <summary>
		/// The constructor clamps negative inputs to 0, which is how negative provider values end
		/// up as cost 0.
		/// </summary>
		private class EdgeCosts
		{
			// Methods
			internal EdgeCosts(double primary, double secondary)
			{
				this.primaryCost = Math.Max(0d, primary);
				this.secondaryCost = Math.Max(0d, secondary);
			}

			// Fields
			internal readonly double primaryCost;
			internal readonly double secondaryCost;
		}
	}
}
