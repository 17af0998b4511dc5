/*
 * Keeps the state needed to move one arranged group of nodes as a unit. That state is the node
 * collection, a representative node the constructor adds to the graph, before, after and content
 * entries, a reference node, and recorded positions. d points the edges of the before and after
 * nodes at the representative, and e undoes that. c records reference bounds and an anchor; b then
 * moves the reference node back and keeps items that Vjew reapplies. f moves the group by however
 * far its anchor has travelled since it was recorded.
 */
using System;

using YAlgorithms = zaldaNia.Algorithms;

namespace qAP9
{
	
	/// <summary>
	/// Class that stores all information necessary for placing an arranged component. 
	/// </summary>
	internal class uq6n
	{
		internal tlyo tq6s;
		private readonly rAp6 representative;
		private readonly Cqsf nodes;
		
		/// <summary>
		/// Maps each redirected edge to its original end node; d fills it and e reads it.
		/// </summary>
		private XqXT originalEndpoints;
		private fhpl referenceLocation;
		
		private vAxE arrangement;
		private Lqf3 beforeEntries;
		private Lqf3 afterEntries;
		
		private rAp6 referenceNode;
		private int placementKind;
		private Lqf3 contentEntries;
		/// <summary>
		/// Bounds of the whole graph; c takes them and b uses them, then clears them.
		/// </summary>
		private DqDb referenceBounds;
		
		internal fhpl Hq6z;
		internal DqDb qqvH;
		/// <summary>
		/// Null unless the constructor stored locations; entry k belongs to the k-th node of nodes
		/// in iteration order.
		/// </summary>
		private fhpl[] originalLocations;
		
		private gAYd[] storedItems;
		
		/// <exception cref="ArgumentException">if nodeList is null or empty </exception>
		internal uq6n(tlyo type, LqyC graph, Cqsf nodeList, bool storeLocations)
		{
			if (nodeList == null || nodeList.kqOp())
			{
				throw new System.ArgumentException("List of nodes is null or empty.");
			}

			nodes = nodeList;
			tq6s = type;
			// The representative is added to the graph for every instance, whether or not
			// locations are stored.
			representative = graph.tjbA();
			if (storeLocations)
			{
				originalLocations = new fhpl[nodes.Count];
				int index = 0;
				gqJh it = nodes.iqsw();
				while (it.vj5N())
				{
					originalLocations[index] = graph.Oja1(it.qjnJ);
					it.fj57();
					index++;
				}

				qqvH = VlAI.slVu(graph, nodes.iqsw());
				graph.Mjem(representative, 1, 1);
				graph.djKu(representative, qqvH.djsi, qqvH.pjsN);
			}
		}
		
		internal virtual Cqsf a()
		{
			return nodes;
		}
		internal virtual rAp6 b()
		{
			return representative;
		}
		
		internal virtual vAxE c()
		{
			return arrangement;
		}
		
		internal virtual void a(vAxE value)
		{
			arrangement = value;
		}
		
		internal virtual void a(wqvj.cqvs entry)
		{
			// Entry lists are created on the first add, so d(), e(), i() and sj2T() return null
			// until something has been added.
			if (beforeEntries == null)
			{
				beforeEntries = new Lqf3();
			}
			beforeEntries.Add(entry);
		}
		
		internal virtual void b(wqvj.cqvs entry)
		{
			if (afterEntries == null)
			{
				afterEntries = new Lqf3();
			}
			afterEntries.Add(entry);
		}
		
		internal virtual Lqf3 d()
		{
			return beforeEntries;
		}
		internal virtual Lqf3 e()
		{
			return afterEntries;
		}
		
		internal virtual rAp6 f()
		{
			return referenceNode;
		}
		
		internal virtual void a(rAp6 node)
		{
			referenceNode = node;
		}

		internal virtual lqzF Vjew()
		{
			return (lqzF) placementKind;
		}

		internal virtual void a(lqzF kind)
		{
			placementKind = (int) kind;
		}
		
		internal virtual Lqf3 BjeZ()
		{
			return contentEntries;
		}
		
		internal virtual void a(Lqf3 entries)
		{
			contentEntries = entries;
		}
		
		internal virtual Cqsf i()
		{
			if (beforeEntries != null)
			{
				Cqsf result = new Cqsf();
				IIterator pIt = beforeEntries.ri();
				while (pIt.HasNext())
				{
					wqvj.cqvs eqp = (wqvj.cqvs) pIt.Next();
					result.Add(eqp.pqvD());
				}
				return result;
			}
			return null;
		}
		
		internal virtual Cqsf sj2T()
		{
			if (afterEntries != null)
			{
				Cqsf result = new Cqsf();
				IIterator pIt = afterEntries.ri();
				while (pIt.HasNext())
				{
					wqvj.cqvs eqp = (wqvj.cqvs) pIt.Next();
					result.Add(eqp.Kqv8());
				}
				return result;
			}
			return null;
		}
		
		internal virtual void a(LqyC graph)
		{
			// Does nothing when no locations were stored. Otherwise it writes positions back in
			// the recorded iteration order, so the node collection must not change between
			// construction and this call.
			if (originalLocations != null)
			{
				int i = 0;
				gqJh it = nodes.iqsw();
				while (it.vj5N())
				{
					graph.Hje1(it.qjnJ, originalLocations[i]);
					it.fj57();
					i++;
				}

				if (Hq6z != null && referenceNode != null)
				{
					graph.Hje1(referenceNode, Hq6z);
				}
			}
		}
		
		internal virtual void a(LqyC graph, sbyte side, double ratio)
		{
			DqDb bR;
			double x;
			double y;

			if (originalLocations != null)
			{
				// This shift brings nodes.CqsZ() to the location recorded at index 0: recorded
				// (100, 40) with the node now at (70, 40) gives (30, 0). The group and its before
				// and after nodes move by it.
				double shiftX = originalLocations[0].X - graph.nja3(nodes.CqsZ());
				double shiftY = originalLocations[0].Y - graph.rjaO(nodes.CqsZ());
				MoveNodes(graph, shiftX, shiftY);
			}

			bR = VlAI.tlVm(graph, graph.Vjbm(), graph.Cjbp(), true, true, true);
			// Sides 0 and 2 place the representative at bR.X, with y a ratio of Vj2V from the top
			// or bottom. With bR.Y 10, Vj2V 100 and ratio 0.25, y is 35 for side 0 and 85 for side
			// 2.
			if (side == 0 || side == 2)
			{
				graph.Mjem(representative, bR.Aj2A, 1);
				x = bR.X;
				if (side == 0)
				{
					y = bR.Y + ratio * bR.Vj2V;
				}
				else
				{
					y = bR.Y + (1 - ratio) * bR.Vj2V;
				}
			}
			else
			{
				// Any side other than 0 and 2 lands here; side 1 uses ratio along Aj2A from bR.X,
				// and every other value uses 1 - ratio.
				graph.Mjem(representative, 1, bR.Vj2V);
				y = bR.Y;
				if (side == 1)
				{
					x = bR.X + ratio * bR.Aj2A;
				}
				else
				{
					x = bR.X + (1 - ratio) * bR.Aj2A;
				}
			}
			graph.Hje1(representative, x, y);
			referenceLocation = new fhpl(x, y);
			new tq3m().a(graph, representative, bR);
		}
		
		internal virtual void b(LqyC graph)
		{
			// c must run first, since it supplies referenceBounds, which is cleared here once tq3m
			// has used it; the returned items are kept for Vjew.
			graph.Hje1(referenceNode, referenceLocation);
			storedItems = new tq3m().a(graph, referenceNode, referenceBounds);
			referenceBounds = null;
		}

		internal virtual void c(LqyC graph)
		{
			// The group, the reference node (via HlVh) and the content nodes all move by the
			// offset from the reference node to Hq6z, so referenceNode and the content entries
			// must both be set.
			if (Hq6z != null)
			{
				double defaultShiftX = Hq6z.X - graph.nja3(referenceNode);
				double defaultShiftY = Hq6z.Y - graph.rjaO(referenceNode);
				MoveNodes(graph, defaultShiftX, defaultShiftY);
				VlAI.HlVh(graph, referenceNode, defaultShiftX, defaultShiftY);
				MoveContentNodes(graph, defaultShiftX, defaultShiftY);
			}

			// Bounds and anchor are recorded after that move, so b and f measure from the shifted
			// state.
			referenceBounds = VlAI.tlVm(graph, graph.Vjbm(), graph.Cjbp(), true, true, true);
			referenceLocation = new fhpl(graph.nja3(referenceNode), graph.rjaO(referenceNode));
		}
		/// <summary>
		/// Redirects the edges of the nodes before and after this component to its representative node,
		/// keeping their end points.
		/// </summary>
		internal virtual void d(LqyC graph)
		{
			originalEndpoints = uhOT.ahOd(); // maps edges to their original end nodes
			Cqsf nodesBeforeAfter = i();
			if (nodesBeforeAfter != null)
			{
				gqJh it = nodesBeforeAfter.iqsw();
				while (it.vj5N())
				{
					rAp6 node = it.qjnJ;
					// The point read by ajbS before xjbG moves the edge's source to the
					// representative is written back by Ija7, so the edge keeps it across the
					// reattachment.
					YAlgorithms.Edge originalEdge = node.GApt;
					originalEndpoints.Set(originalEdge, node);
					fhpl originalBend = graph.ajbS(originalEdge);
					graph.xjbG(originalEdge, representative, originalEdge.Target);
					graph.Ija7(originalEdge, originalBend);
					it.fj57();
				}
			}
			Cqsf nodesAfter = sj2T();
			if (nodesAfter != null)
			{
				gqJh it = nodesAfter.iqsw();
				while (it.vj5N())
				{
					rAp6 node = it.qjnJ;
					// For after nodes the target is moved instead, and the point read by wjaN is
					// kept through djak.
					YAlgorithms.Edge originalEdge = node.CApn;
					originalEndpoints.Set(originalEdge, node);
					fhpl originalBend = graph.wjaN(originalEdge);
					graph.xjbG(originalEdge, originalEdge.Source, representative);
					graph.djak(originalEdge, originalBend);
					it.fj57();
				}
			}
		}
		// restores the original end nodes of the edges that were redirected to the representative node
		internal virtual void e(LqyC graph)
		{
			if (referenceNode != null)
			{
				return;
			}
			// Calling this before d leaves originalEndpoints null and fails here.
			if (originalEndpoints == null || representative == null)
			{
				throw new System.InvalidOperationException("No reference node or original endpoint information for redirecting edges found");
			}
			// Each pass moves the edge GApt returns off the representative, so the loop ends once
			// none is left; an edge that d never recorded throws.
			while (representative.GApt != null)
			{
				YAlgorithms.Edge originalEdge = representative.GApt;
				rAp6 originalEndpoint = (rAp6) originalEndpoints.Get(originalEdge);
				if (originalEndpoint != null)
				{
					graph.xjbG(originalEdge, originalEndpoint, originalEdge.Target);
				}
				else
				{
					string str = (originalEdge == null) ? null : originalEdge.ToString();
					throw new System.InvalidOperationException("Did not find original source for edge " + str);
				}
			}
			while (representative.CApn != null)
			{
				YAlgorithms.Edge originalEdge = representative.CApn;
				rAp6 originalEndpoint = (rAp6) originalEndpoints.Get(originalEdge);
				if (originalEndpoint != null)
				{
					graph.xjbG(originalEdge, originalEdge.Source, originalEndpoint);
				}
				else
				{
					string str = (originalEdge == null) ? null : originalEdge.ToString();
					throw new System.InvalidOperationException("Did not find original target for edge" + str);
				}
			}
		}

		internal virtual void f(LqyC graph)
		{
			double shiftX, shiftY;
			// referenceLocation comes from a(LqyC, side, ratio) or c, so one of them must run
			// first.
			if (representative == null || referenceLocation == null)
			{
				throw new System.InvalidOperationException("No reference node/location to base movement of content nodes on");
			}
			// The shift is how far the anchor has moved since it was recorded: recorded (50, 20)
			// and now (80, 20) gives (30, 0). Content nodes follow only when the reference node is
			// the anchor.
			if (referenceNode != null)
			{
				shiftX = graph.nja3(referenceNode) - referenceLocation.X;
				shiftY = graph.rjaO(referenceNode) - referenceLocation.Y;
				MoveContentNodes(graph, shiftX, shiftY);
			}
			else
			{
				shiftX = graph.nja3(representative) - referenceLocation.X;
				shiftY = graph.rjaO(representative) - referenceLocation.Y;
			}
			MoveNodes(graph, shiftX, shiftY);
		}
		
		private void MoveContentNodes(LqyC graph, double shiftX, double shiftY)
		{
			// move content nodes
			for (int i = 0; i < contentEntries.get_Count(); i++)
			{
				wqvj.cqvs eqp = (wqvj.cqvs) contentEntries.get_Item(i);
				VlAI.SlVq(graph, eqp.Iqva(), shiftX, shiftY);
			}
		}
		
		internal virtual bool Kj26()
		{
			return tq6s.LY9N() == XlDn.Tree;
		}
		
		internal virtual bool fjbI()
		{
			return tq6s.LY9N() == XlDn.Hierarchic;
		}
		
		internal virtual bool GjMK()
		{
			return tq6s.LY9N() == XlDn.Graph;
		}
		
		private void MoveNodes(LqyC graph, double shiftX, double shiftY)
		{
			// move the component nodes together with the nodes before and after it
			Cqsf tailsNHeads = new Cqsf();
			tailsNHeads.WqOY(nodes);
			Cqsf nodesBeforeAfter = i();
			if (nodesBeforeAfter != null)
			{
				tailsNHeads.WqOY(nodesBeforeAfter);
			}
			Cqsf nodesAfter = sj2T();
			if (nodesAfter != null)
			{
				tailsNHeads.WqOY(nodesAfter);
			}
			VlAI.clVP(graph, tailsNHeads.iqsw(), shiftX, shiftY);
		}
		
		
		public virtual void Vjew(LqyC graph)
		{
			// Acts only after b has stored items for a reference node; each item is reapplied to
			// that node through the adapter from zlAf.
			if (referenceNode != null)
			{
				if (storedItems != null)
				{
					flHX adapter = VlAI.zlAf(graph);
					for (int i = 0; i < storedItems.Length; i++)
					{
						adapter.Cja5(referenceNode, storedItems[i]);
					}
				}
			}
		}
	}
}
