/*
 * Records ordering and placement constraints between arbitrary objects in a separate constraint
 * graph. GetNode gives each id one node in that graph, created on first use. Each "before/after"
 * call adds an edge from the object that must come first to the one that must follow. Placement
 * calls store true or false for the object's node in placementMap. The constructor attaches the id
 * map and placement map to the constraint graph, and the constraint graph to the main graph; TjeK
 * detaches them and sets constraintGraph to null, after which every public call throws.
 */
using System;
using zaldaNia.Algorithms;

namespace qAP9
{

	/// <summary>
	/// The default implementation of interface <see cref="T:qAP9.GqPM"/> 
	/// that records sequence constraints in an auxiliary graph
	/// which is registered at the given graph.
	/// </summary>
	internal class fqP6 : vqP2, GqPM
	{
		private Graph mainGraph;

		private Graph constraintGraph;

		/// <summary>
		/// Maps each caller id to its node; entries are only added, so repeated calls with the same
		/// id always reuse one node.
		/// </summary>
		private readonly Bqwq idToNode;

		private readonly NqCc placementMap;

		internal fqP6(Graph graph)
		{
			mainGraph = graph;
			constraintGraph = new Graph();
			idToNode = new Bqwq();
			// The map is created by the constraint graph and is handed back to it through Djb6
			// during TjeK.
			placementMap = constraintGraph.IjbT();
			constraintGraph.ujeh(vqP2.NqPb, Jh3E.oh3x(idToNode));
			constraintGraph.ujeh(vqP2.BqPi, placementMap);
			// A null graph is accepted; constraints are still recorded, but the constraint graph
			// is not attached anywhere.
			if (graph != null)
			{
				graph.ujeh(Lq3O.Hq31, Jh3E.oh3x(constraintGraph));
			}
		}

		/// <summary>Returns the graph that holds the recorded constraints.</summary>
		/// <returns>the graph that holds the recorded constraints.</returns>
		public virtual object zjeJ()
		{
			return constraintGraph;
		}

		public virtual void TjeK()
		{
			if (mainGraph != null)
			{
				mainGraph.Ijbk(Lq3O.Hq31);
				mainGraph = null;
			}
			constraintGraph.Ijbk(vqP2.BqPi);
			constraintGraph.Ijbk(vqP2.NqPb);
			constraintGraph.Djb6(placementMap);
			// A null constraintGraph is the disposed marker that EnsureNotDisposed checks.
			constraintGraph = null;
		}

		private void EnsureNotDisposed()
		{
			if (constraintGraph == null)
			{
				throw new InvalidOperationException("method called after disposal of factory");
			}
		}

		public virtual void a(object reference, object before)
		{
			EnsureNotDisposed();
			if (reference == null)
			{
				throw new ArgumentException("reference == null");
			}
			if (before == null)
			{
				throw new ArgumentException("before == null");
			}
			// Edges always point from the earlier object to the later one, so a(x, y) adds y→x,
			// the same edge that b(y, x) adds.
			constraintGraph.fjbV(GetNode(before), GetNode(reference));
		}

		public virtual void b(object reference, object after)
		{
			EnsureNotDisposed();
			if (reference == null)
			{
				throw new ArgumentException("reference == null");
			}
			if (after == null)
			{
				throw new ArgumentException("after == null");
			}
			constraintGraph.fjbV(GetNode(reference), GetNode(after));
		}

		public virtual void b(object item)
		{
			EnsureNotDisposed();
			if (item == null)
			{
				throw new ArgumentException("null");
			}
			// b stores true for the item and c stores false; a later call overwrites an earlier
			// value.
			SetPlacement(GetNode(item), true);
		}

		public virtual void c(object item)
		{
			EnsureNotDisposed();
			if (item == null)
			{
				throw new ArgumentException("null");
			}
			SetPlacement(GetNode(item), false);
		}

		public virtual void BjeD(object referenceId, object afterId)
		{
			EnsureNotDisposed();
			if (referenceId == null)
			{
				throw new ArgumentException("referenceId == null");
			}
			if (afterId == null)
			{
				throw new ArgumentException("afterId == null");
			}
			constraintGraph.fjbV(GetNode(referenceId), GetNode(afterId));
		}

		public virtual void Bjea(object referenceId, object beforeId)
		{
			EnsureNotDisposed();
			if (referenceId == null)
			{
				throw new ArgumentException("referenceId == null");
			}
			if (beforeId == null)
			{
				throw new ArgumentException("beforeId == null");
			}
			constraintGraph.fjbV(GetNode(beforeId), GetNode(referenceId));
		}

		public virtual void sje8(object id)
		{
			EnsureNotDisposed();
			if (id == null)
			{
				throw new ArgumentException("null");
			}
			SetPlacement(GetNode(id), true);
		}

		public virtual void bjeI(object id)
		{
			EnsureNotDisposed();
			if (id == null)
			{
				throw new ArgumentException("null");
			}
			SetPlacement(GetNode(id), false);
		}

		private rAp6 GetNode(object id)
		{
			rAp6 node = (rAp6)idToNode.get_Item(id);
			if (node == null)
			{
				// An unknown id gets a fresh node, so the id's first constraint creates it.
				node = constraintGraph.tjbA();
				idToNode.set_Item(id, node);
			}
			return node;
		}

		private void SetPlacement(rAp6 node, bool value)
		{
			placementMap.SetBool(node, value);
		}
	}
}
