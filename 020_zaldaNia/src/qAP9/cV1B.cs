using System;

namespace qAP9
{
	/// <summary>
	/// A part of the ortho compaction algorithm. A vertex of the link structure
	/// that keeps an ordered list of its bundles as well as its topological number,
	/// its predecessor, its successors and reachability information.
	/// </summary>
	internal class LinkVertex : bV1W
	{
		private rAp6 element;

		private BundleList bundles;

		/// <summary>
		/// When we need to track all bundle insertions let them insert themself into this
		/// list
		/// </summary>
		private qqOh trackedBundles;

		/// <summary>
		/// The predecessor of this block. It's initially set to the
		/// west or north neigbour, depending on the edge they
		/// are connected with.
		/// </summary>
		private jV1J predecessor;

		/// <summary>Stores all successors of this block.</summary>
		private qqOh successors;

		/// <summary>
		/// Stores all edges, which lead to a neighbour block with a smaller
		/// topological number. These can be seen as the predecessors.
		/// </summary>
		private qqOh lowerNeighbours;

		/// <summary>
		/// Stores all edges that will be rerouted as part of this block
		/// </summary>
		private qqOh reroutedEdges;

		/// <summary>
		/// Topological number in the sense of the STN - Source to Sink Numbering.
		/// </summary>
		private int number = -1;

		/// <summary>
		/// Minimum range of topNum which is reachable from the given vertex.
		/// </summary>
		private int minReachable = int.MaxValue;

		/// <summary>
		/// Minimum range of topNum which is reachable from this block or from a
		/// previously treated block.
		/// </summary>
		private int minReachableSoFar = int.MaxValue;

		internal LinkVertex(rAp6 element, int number, jV1J predecessor)
		{
			this.element = null;
			bundles = new BundleList();
			successors = new qqOh();
			lowerNeighbours = new qqOh();
			reroutedEdges = null;
			this.element = element;
			this.number = number;
			minReachableSoFar = number;
			minReachable = number;
			this.predecessor = predecessor;
		}

		public override string ToString()
		{
			if (WV1X != null)
			{
				return System.Convert.ToString(vjoR()) + ": " + WV1X.ToString();
			}
			return System.Convert.ToString(vjoR());
		}

		internal override string Qjoh()
		{
			return System.Convert.ToString(vjoR());
		}

		internal override LinkVertex qjoP()
		{
			return this;
		}

		internal virtual BundleListNode AppendBundle(LinkBundle bundle)
		{
			return bundles.Append(bundle);
		}

		internal virtual BundleListNode PrependBundle(LinkBundle bundle)
		{
			return bundles.Prepend(bundle);
		}

		internal virtual BundleList GetBundles()
		{
			return bundles;
		}

		internal virtual qqOh GetSuccessors()
		{
			return successors;
		}

		internal virtual jV1J ReplaceBundle(LinkBundle bundle, int bundleSide, int side)
		{
			jV1J bundleEdge = bundle.Vjew(bundleSide);
			bV1W bundleNeighbour = bundleEdge.a((bV1W)bundle);
			int bundleNeighbourSide = bundleNeighbour.a(bundleEdge, bundleSide ^ 1);
			jV1J ownEdge = Vjew(side);
			bV1W ownNeighbour = ownEdge.a((bV1W)this);
			jV1J neighbourEdge = ownNeighbour.Sj52();
			int ownNeighbourSide = ownNeighbour.a(ownEdge, side ^ 1);
			jV1J result = dVmE.a(bundleNeighbour, ownNeighbour, bundleNeighbourSide, ownNeighbourSide, bundleEdge.Djou() + ownEdge.Djou());
			if (neighbourEdge != null)
			{
				if (ownNeighbourSide == 0)
				{
					ownNeighbour.e(neighbourEdge);
				}
				else if (ownNeighbourSide == 1)
				{
					ownNeighbour.d(neighbourEdge);
				}
			}
			bundle.MarkRemoved();
			if (bundleSide == side)
			{
				bundle.Release();
			}
			if (side == 0)
			{
				WV1X.b(bundle.NjeW());
			}
			else
			{
				WV1X.a(bundle.NjeW());
			}
			return result;
		}

		internal virtual void TrackBundle(LinkBundle bundle)
		{
			if (trackedBundles == null)
			{
				trackedBundles = new qqOh();
			}
			trackedBundles.Add(bundle);
		}

		internal virtual void ReleaseTrackedBundles()
		{
			if (trackedBundles != null)
			{
				for (IIterator iterator = trackedBundles.b(); iterator.HasNext(); )
				{
					LinkBundle bundle = (LinkBundle)iterator.Next();
					WV1X.a(bundle.NjeW());
					bundle.MarkRemoved();
				}
			}
		}

		internal virtual qqOh GetTrackedBundles()
		{
			return trackedBundles;
		}

		internal override int vjoR()
		{
			return number;
		}

		internal virtual void SetNumber(int value, jV1J newPredecessor)
		{
			number = value;
			minReachable = value;
			minReachableSoFar = value;
			predecessor = newPredecessor;
		}

		internal virtual rAp6 GetElement()
		{
			return element;
		}

		internal virtual jV1J GetPredecessor()
		{
			return predecessor;
		}

		internal virtual int GetPredecessorNumber()
		{
			if (predecessor == null)
			{
				return -1;
			}
			return predecessor.a((bV1W)this).vjoR();
		}

		internal virtual void LowerMinReachable(int value)
		{
			minReachable = System.Math.Min(minReachable, value);
			minReachableSoFar = System.Math.Min(minReachable, minReachableSoFar);
		}

		internal virtual void LowerMinReachableSoFar(int value)
		{
			minReachableSoFar = System.Math.Min(minReachableSoFar, value);
		}

		internal virtual int GetMinReachable()
		{
			return minReachableSoFar;
		}

		internal virtual void AddSuccessor(jV1J edge)
		{
			successors.XqOG(edge);
		}

		internal virtual qqOh GetLowerNeighbours()
		{
			return lowerNeighbours;
		}

		internal virtual jV1J GetFirstSuccessor()
		{
			return (jV1J)successors.AqOs;
		}

		internal virtual void AddLowerNeighbour(jV1J edge)
		{
			lowerNeighbours.XqOG(edge);
		}

		internal virtual int GetFirstLowerNumber()
		{
			if (lowerNeighbours.kqOp())
			{
				return -1;
			}
			return ((jV1J)lowerNeighbours.AqOs).b().vjoR();
		}

		internal virtual int GetLastLowerNumber()
		{
			if (lowerNeighbours.kqOp())
			{
				return int.MaxValue;
			}
			return ((jV1J)lowerNeighbours.HqOL).b().vjoR();
		}

		internal virtual jV1J PopLowerNeighbour()
		{
			if (lowerNeighbours.kqOp())
			{
				return null;
			}
			return (jV1J)lowerNeighbours.NqOT();
		}

		internal virtual jV1J PeekLowerNeighbour()
		{
			if (lowerNeighbours.kqOp())
			{
				return null;
			}
			return (jV1J)lowerNeighbours.AqOs;
		}

		internal virtual bool CanReachBelow(int value)
		{
			if (minReachable < value)
			{
				return true;
			}
			return bundles.First() != null && bundles.First().TargetReachesBelow(value);
		}

		internal virtual bool IsFirstBundle(LinkBundle bundle)
		{
			return bundles.First() == bundle;
		}

		internal virtual bool LastBundleReaches(int value)
		{
			return bundles.Last() != null && bundles.Last().TargetReaches(value);
		}

		internal virtual bool IsAttachedTo(int value)
		{
			if (!LastBundleReaches(value))
			{
				return GetFirstLowerNumber() == value;
			}
			return true;
		}

		internal virtual bool IsDetachedFrom(int value)
		{
			if (!IsAttachedTo(value))
			{
				return !CanReachBelow(value);
			}
			return false;
		}

		internal virtual void AddReroutedEdge(zaldaNia.Algorithms.Edge edge)
		{
			if (reroutedEdges == null)
			{
				reroutedEdges = new qqOh();
			}
			reroutedEdges.Add(edge);
		}

		internal virtual qqOh GetReroutedEdges()
		{
			return reroutedEdges;
		}

		internal virtual void SetReroutedEdges(qqOh edges)
		{
			reroutedEdges = edges;
		}
	}

	/// <summary>
	/// A part of the ortho compaction algorithm. A circular doubly linked list of bundles.
	/// </summary>
	internal class BundleList
	{
		/// <summary>
		/// head is the header of a circularList. Head.next is the first element
		/// of a circularList, head.prev is the last element. If a circularList is
		/// empty, head.next=head=head.prev.
		/// </summary>
		internal BundleListNode head;

		internal BundleList()
		{
			head = new BundleListNode(null, null, null);
			head.SetNext(head);
			head.SetPrevious(head);
		}

		internal virtual bool IsEmpty()
		{
			return head.GetNext() == head;
		}

		public virtual IIterator CreateIterator()
		{
			return new BundleList.Iterator(this);
		}

		internal virtual BundleListNode Append(LinkBundle bundle)
		{
			return head.previous.InsertBundleAfter(bundle);
		}

		internal virtual void AppendNode(BundleListNode node)
		{
			head.previous.InsertAfter(node);
		}

		internal virtual BundleListNode Prepend(LinkBundle bundle)
		{
			return head.InsertBundleAfter(bundle);
		}

		internal virtual void PrependNode(BundleListNode node)
		{
			head.InsertAfter(node);
		}

		internal virtual void AppendAll(BundleList list)
		{
			GetLastNode().InsertListAfter(list);
		}

		internal virtual void PrependAll(BundleList list)
		{
			head.InsertListAfter(list);
		}

		internal virtual void AppendAllReversed(BundleList list)
		{
			list.Reverse();
			AppendAll(list);
		}

		internal virtual void PrependAllReversed(BundleList list)
		{
			list.Reverse();
			PrependAll(list);
		}

		internal virtual BundleListNode GetFirstNode()
		{
			return head.next;
		}

		internal virtual BundleListNode GetLastNode()
		{
			return head.previous;
		}

		internal virtual LinkBundle RemoveFirst()
		{
			BundleListNode node = head.next;
			if (node != head)
			{
				LinkBundle result = node.GetBundle();
				node.Remove();
				return result;
			}
			throw new Exception("List is empty! Cannot remove any elements!");
		}

		internal virtual LinkBundle RemoveLast()
		{
			BundleListNode node = head.previous;
			if (node != head)
			{
				LinkBundle result = node.GetBundle();
				node.Remove();
				return result;
			}
			throw new Exception("List is empty! Cannot remove any elements!");
		}

		internal virtual LinkBundle First()
		{
			return head.next.GetBundle();
		}

		internal virtual LinkBundle Last()
		{
			return head.previous.GetBundle();
		}

		/// <summary>
		/// Swaps the two direction of the list, so that FIFO is LILO.
		/// </summary>
		internal virtual void Reverse()
		{
			BundleListNode swap = null;
			BundleListNode node = head;
			do
			{
				swap = node.GetNext();
				node.SetNext(node.GetPrevious());
				node.SetPrevious(swap);
				node = node.GetPrevious();
			}
			while (node != head);
		}

		public override string ToString()
		{
			string text = "[";
			IIterator iterator = CreateIterator();
			while (iterator.HasNext())
			{
				if (text != "[")
				{
					text += ", ";
				}
				text = text + "(" + iterator.Next().ToString() + ")";
			}
			return text + "]";
		}

		private sealed class Iterator : IIterator
		{
			internal BundleListNode current;

			private readonly BundleList list;

			public Iterator(BundleList list)
			{
				this.list = list;
				current = this.list.head;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public bool HasNext()
			{
				return current.next != list.head;
			}

			public object Next()
			{
				current = current.next;
				return current.GetBundle();
			}

			public void Remove()
			{
				BundleListNode previous = current.previous;
				current.Remove();
				current = previous;
			}
		}
	}

	/// <summary>
	/// A part of the ortho compaction algorithm. An element of a <see cref="T:qAP9.BundleList" />
	/// that holds a bundle.
	/// </summary>
	internal class BundleListNode
	{
		internal LinkBundle bundle;

		internal BundleListNode next;

		internal BundleListNode previous;

		internal BundleListNode(LinkBundle bundle, BundleListNode next, BundleListNode previous)
		{
			this.bundle = bundle;
			this.next = next;
			this.previous = previous;
		}

		internal virtual LinkBundle GetBundle()
		{
			return bundle;
		}

		internal virtual void SetNext(BundleListNode node)
		{
			next = node;
		}

		internal virtual void SetPrevious(BundleListNode node)
		{
			previous = node;
		}

		internal virtual BundleListNode GetNext()
		{
			return next;
		}

		internal virtual BundleListNode GetPrevious()
		{
			return previous;
		}

		internal virtual void Remove()
		{
			next.SetPrevious(previous);
			previous.SetNext(next);
		}

		internal virtual void InsertAfter(BundleListNode node)
		{
			node.SetNext(next);
			node.SetPrevious(this);
			next.SetPrevious(node);
			SetNext(node);
		}

		internal virtual void InsertListAfter(BundleList list)
		{
			if (list.IsEmpty())
			{
				return;
			}
			next.SetPrevious(list.GetLastNode());
			list.GetLastNode().SetNext(next);
			SetNext(list.GetFirstNode());
			list.GetFirstNode().SetPrevious(this);
		}

		internal virtual BundleListNode InsertBundleAfter(LinkBundle value)
		{
			BundleListNode node = new BundleListNode(value, next, this);
			next.SetPrevious(node);
			SetNext(node);
			return node;
		}
	}

	/// <summary>
	/// A part of the ortho compaction algorithm. A special edge that carries a
	/// fixed value.
	/// </summary>
	internal class FixedValueEdge : jV1J
	{
		internal int value;

		public FixedValueEdge(bV1W first, bV1W second, int value)
			: base(first, second)
		{
			this.value = value;
		}

		internal override int Djou()
		{
			return value;
		}

		internal virtual void SetValue(int newValue)
		{
			value = newValue;
		}

		internal override bool kjoj()
		{
			return true;
		}

		internal override bool LjoY()
		{
			return false;
		}
	}
}
