/*
 * Provides a base strategy class with overridable hooks for a layout run, a strategy that charges
 * a fixed penalty for bends around obstacles, and a priority queue backed by a binary heap.
 * Initialize and PrepareOperation store the layouter and operation that Cleanup later clears. The
 * bend strategy reads its penalty in InitializeOperation, loads the bend list in CalcBendCosts,
 * then prices each port in CalcBendCost. The queue keeps each item's heap handle in the item's
 * NleI field, so membership tests, removal and priority changes need no search.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Conditional = System.Diagnostics.ConditionalAttribute;

namespace qAP9 {
	/// <summary>
	/// LayoutStrategy instances are default strategies that hold layout specific behaviour. All classes that hold strategy dependent code should derive from this class.
	/// </summary>
	public abstract class LayoutStrategy {
		/// <summary>
		/// Set by Initialize and PrepareOperation and cleared by Cleanup, so the Layouter and
		/// Operation properties return null outside that window.
		/// </summary>
		private QlNU layouter;
		private DlNB operation;

		/// <summary>
		/// Counts the entries CalcBendCosts has yet to fill; it is zero once the loop completes.
		/// </summary>
		private int pendingBendCosts;

		/// <summary>
		/// Creates a new LayoutStrategy.
		/// </summary>
		public LayoutStrategy() { }

		/// <summary>
		/// Gets the currently associated layouter instance.
		/// </summary>
		protected virtual QlNU Layouter {
			get {
				return layouter;
			}
		}

		/// <summary>
		/// Gets the currently running layout operation.
		/// </summary>
		protected virtual DlNB Operation {
			get {
				return operation;
			}
		}

		protected internal virtual void Initialize(QlNU layouter) {
			this.layouter = layouter;
		}

		protected internal virtual void PrepareOperation(DlNB operation) {
			this.operation = operation;
		}

		protected internal virtual void FinishOperation(DlNB operation) { }

		protected internal virtual void InitializeOperation(DlNB operation) { }

		protected internal virtual void IntializeStages(IList<object> stages) { }

		protected internal virtual double CalcCost(JleK k_) {
			return 0;
		}

		protected virtual double CalcBendCost(JleK k_, wlMu plc, QlMh cp_yl, ulb3 el, double diff) {
			return 0;
		}

		/// <summary>
		/// The arrays are parallel: compPortsToX.Length sets the count, and els, bendCosts and
		/// diffsToLower must be at least that long. Entry i gets CalcBendCost for port i and
		/// element i.
		/// </summary>
		internal virtual void CalcBendCosts(JleK k_, wlMu plc, QlMh[] compPortsToX, ulb3[] els, double[] bendCosts, double[] diffsToLower) {
			pendingBendCosts = compPortsToX.Length;
			for (int i = 0; i < compPortsToX.Length; i++) {
				bendCosts[i] = CalcBendCost(k_, plc, compPortsToX[i], els[i], diffsToLower[i]);
				pendingBendCosts--;
			}
		}

		protected internal virtual double ReverseEdgeWeightMultiplierXDir(JleK k_) {
			return 0;
		}

		protected internal virtual bool IsInversionXDir(JleK k_) {
			return true;
		}

		protected internal virtual void PreProcessingDone(DlNB operation) { }

		protected internal virtual void LayoutFinished(zaldaNia.Layout.Router.Polyline.Path finalLayout) { }

		protected internal virtual void BadPosAssigned(DlNB operation) { }

		protected internal virtual void BeginPostProcessing(DlNB operation) { }

		protected internal virtual void EndPostProcessing(DlNB operation) { }

		protected internal virtual void OnElementMovedInLayout(NlNJ item) { }

		/// <summary>
		/// Drops the references stored by Initialize and PrepareOperation; both must be called
		/// again before another run.
		/// </summary>
		protected internal virtual void Cleanup() {
			this.layouter = null;
			this.operation = null;
		}

		/// <summary>
		/// ConditionalAttribute removes calls to these methods, and the evaluation of their
		/// arguments, from any build that does not define TEST.
		/// </summary>
		[Conditional("TEST")]
		internal virtual void TestAssertPosInt(double val, bool is_) {
		}
		[Conditional("TEST")]
		internal virtual void TestAssertPosInt(double val, bool is_, String message) {
		}

		[Conditional("TEST")]
		internal virtual void TestAssertInteger(double val, bool int_) {
		}
		[Conditional("TEST")]
		internal virtual void TestAssertInteger(double val, bool int_, String message) {
		}
		[Conditional("TEST")]
		internal virtual void TestAssertInteger(double[] val, bool int_, String message) {
		}

	}

}


namespace qAP9 {
	/// <summary>
	/// Charges the partition-grid reentrance penalty for a bend when bends lie against the graph
	/// bounds or fall outside the allowed interval; with a penalty of zero or less, CalcBendCosts
	/// writes no costs at all.
	/// </summary>
	internal class EnforcedBendCostStrategy : LayoutStrategy {
		private double enforcedBendCost;
		private bool enforceBends;
		private IList<object> bends;
		private vAxE graphBounds;

		protected internal override void Cleanup() {
			base.Cleanup();
			bends = null;
			graphBounds = null;
		}

		protected internal override void InitializeOperation(DlNB operation) {
			base.InitializeOperation(operation);

			// A penalty greater than zero switches the strategy on; the graph bounds are cached
			// here for isBendOnMaxPath.
			this.enforcedBendCost = operation.NYh0().xj7x.GetPartitionGridCellReentrancePenalty();
			this.enforceBends = (enforcedBendCost > 0);
			this.graphBounds = operation.pYhk().hj80();
		}

		/// <summary>
		/// Stores the bend list in a field before calling the base loop, because CalcBendCost reads
		/// it. When the strategy is off, or the mqf8.b check on the list succeeds, bendCosts is
		/// left exactly as the caller passed it.
		/// </summary>
		internal override void CalcBendCosts(JleK k_, wlMu plc, QlMh[] compPortsToX, ulb3[] els, double[] bendCosts, double[] diffsToLower) {
			if (enforceBends) {
				bends = wlMu.b(k_.HYAt);
				if (!mqf8.b<object>((ICollection<object>)bends)) {
					base.CalcBendCosts(k_, plc, compPortsToX, els, bendCosts, diffsToLower);
					return;
				}
			}

			return;
		}

		/// <summary>
		/// The numeric value of el.Wjg7 picks the rule, and each loop charges the full penalty as
		/// soon as one bend fails. An empty bend list gives zero for every direction except 1.
		/// </summary>
		protected override double CalcBendCost(JleK k_, wlMu plc, QlMh comp, ulb3 el, double diff) {
			sbyte dir = (sbyte)el.Wjg7;

			double cost = 0;
			switch (dir) {
				// Directions 0 and 4 cost nothing, whatever the bends are.
				case 0:
				case 4:
					cost = 0;
					break;
				// Direction 1 always pays the penalty.
				case 1:
					cost = enforcedBendCost;
					break;
				// Direction 3 pays if any bend touches the graph bounds or lies outside the
				// minimum interval.
				case 3:
					for (int i = 0;i < bends.Count;i++) {
						rAp6 bend = (rAp6)bends[i];
						if (isBendOnMaxPath(bend)) {
							cost = enforcedBendCost;
							break;
						}

						if (!isWithinMinInterval(k_.PYA8(), k_.VYAw(), bend)) {
							cost = enforcedBendCost;
							break;
						}
					}
					break;
				// Other directions pay only when a bend touches the bounds, or when it is both
				// outside the minimum interval and fails the following-edge test.
				default:
					for (int i = 0;i < bends.Count;i++) {
						rAp6 bend = (rAp6)bends[i];
						if (isBendOnMaxPath(bend)) {
							cost = enforcedBendCost;
							break;
						}

						if (isWithinMinInterval(k_.PYA8(), k_.VYAw(), bend))
							continue;

						if (followingEdgeValid(el, bend))
							continue;

						cost = enforcedBendCost;
						break;
					}
					break;
			}

			return cost;
		}

		/// <summary>
		/// Takes the near side of the bend in perpDir_ and requires it to lie at or past
		/// fixedCoords, and also requires jYl9 to accept it.
		/// </summary>
		private bool isWithinMinInterval(QlMh fixedCoords, hqSe perpDir_, rAp6 bend) {
			QlMh loCoords = getCoords(bend, perpDir_, true);
			return isCoordInInterval(loCoords, fixedCoords, perpDir_) && fixedCoords.jYl9(loCoords);
		}

		/// <summary>
		/// The tolerance is 1e-6: for Right with lo at 10, a value of 9.9999995 counts as inside
		/// because it exceeds 9.999999. For Left and other directions the test is mirrored.
		/// </summary>
		private bool isCoordInInterval(QlMh c, QlMh lo, hqSe perpDir) {
			if (perpDir == hqSe.Right || perpDir == hqSe.nqSg) {
				return c.NjDB > lo.NjDB - (1e-6);
			}
			return c.NjDB < lo.NjDB + (1e-6);
		}

		/// <summary>
		/// Uses the far side of the bend. The first coordinate being inside that side fails the
		/// test, and a match within 1e-6 passes it. Otherwise the second direction (WYqC) and
		/// coordinate (vYqJ) decide.
		/// </summary>
		private bool followingEdgeValid(ulb3 el, rAp6 bend) {
			hqSe perpDir_ = el.VYAw();
			QlMh cp = getCoords(bend, perpDir_, false);
			if (isCoordInInterval(el.PYA8(), cp, perpDir_)) {
				return false;
			}
			if (el.PYA8().vjxN(cp, 1e-6)) {
				return true;
			}

			perpDir_ = el.WYqC();
			cp = getCoords(bend, perpDir_, false);
			return isCoordInInterval(el.vYqJ(), cp, perpDir_);
		}

		/// <summary>
		/// lo picks the side reached first when moving in dir, and its negation picks the far side.
		/// With X=10 and Aj2A=4, Right gives 10 for lo and 14 for far, while Left gives 14 and 10.
		/// Y and Vj2V are used the same way in the other two directions.
		/// </summary>
		private QlMh getCoords(rAp6 bend, hqSe dir, bool lo) {
			eAYX bendBounds = Layouter.XjKM.yj2l(bend);
			if (dir.Equals(hqSe.Right)) {
				return new QlMh(bendBounds.Y, bendBounds.Y + bendBounds.Vj2V, bendBounds.X + (lo ? 0 : bendBounds.Aj2A), true);
			}
			if (dir.Equals(hqSe.Left)) {
				return new QlMh(bendBounds.Y, bendBounds.Y + bendBounds.Vj2V, bendBounds.X + (lo ? bendBounds.Aj2A : 0), true);
			}
			if (dir.Equals(hqSe.nqSg)) {
				return new QlMh(bendBounds.X, bendBounds.X + bendBounds.Aj2A, bendBounds.Y + (lo ? 0 : bendBounds.Vj2V), false);
			}
			return new QlMh(bendBounds.X, bendBounds.X + bendBounds.Aj2A, bendBounds.Y + (lo ? bendBounds.Vj2V : 0), false);
		}

		private bool isBendOnMaxPath(rAp6 bend) {
			return isBendOnMaxPath(graphBounds, bend);
		}

		/// <summary>
		/// Grows the bend's bounds by 1e-6 on each side before the SjbO test, so a bend lying
		/// exactly on the graph bounds still counts.
		/// </summary>
		private bool isBendOnMaxPath(vAxE gb, rAp6 bend) {
			vAxE bendBounds = Layouter.XjKM.QjaU(bend);
			return new vAxE(bendBounds.X - 1e-6, bendBounds.Y - 1e-6, bendBounds.Width + 2e-6, bendBounds.Height + 2e-6).SjbO(gb);
		}
	}

}

namespace qAP9 {
	/// <summary>
	/// PriorityQueue has been modified for priority modifications.
	/// </summary>
	internal class ModifiablePriorityQueue {
		/// <summary>
		/// Created with room for 4096 items; the heap grows as needed.
		/// </summary>
		private BinaryHeap heap;
		/// <summary>
		/// Rises with every push and setPriority call and serves as the tie-breaker in Comparator.
		/// </summary>
		private int insertionCount;

		public ModifiablePriorityQueue() {
			heap = new BinaryHeap(1 << 12, new ModifiablePriorityQueue.Comparator());
		}

		/// <summary>
		/// Stores the returned handle on the item; contains, remove, setPriority and GetPriority
		/// all depend on it.
		/// </summary>
		public virtual void push(JleK k_, double priority_) {
			BinaryHeap.HeapElement e = heap.add(new ModifiablePriorityQueue.PrioElement(priority_, insertionCount++), k_);
			k_.NleI = e;
		}

		public virtual bool IsEmpty() {
			return heap.isEmpty();
		}

		public virtual bool contains(JleK k_) {
			return (null != (k_.NleI));
		}

		/// <summary>
		/// k_ must be in the queue, since a null handle is passed straight to heap.Remove.
		/// </summary>
		public virtual void remove(JleK k_) {
			heap.Remove(k_.NleI);
			k_.NleI = null;
		}

		/// <summary>
		/// Callers must check IsEmpty first, because an empty heap's first() yields null.
		/// </summary>
		public virtual JleK pop() {
			BinaryHeap.HeapElement e = heap.first();
			heap.Remove(e);
			JleK k = (JleK)e.element;
			k.NleI = null;
			return k;
		}

		public virtual JleK first() {
			return (JleK)heap.first().element;
		}

		/// <summary>
		/// Improve moves the handle up or down depending on whether the new priority is smaller.
		/// The new insertion number also changes the item's place among ties.
		/// </summary>
		public virtual void setPriority(JleK k_, double priority_) {
			heap.Improve(k_.NleI, new ModifiablePriorityQueue.PrioElement(priority_, insertionCount++));
		}

		/// <summary>
		/// Resets every queued item's handle and calls dYAS(false) on it, so no item still looks
		/// queued after the heap is emptied.
		/// </summary>
		public virtual void clear() {
			for (int i = 0;i < heap.getSize();i++) {
				JleK k = (JleK)heap.nthBest(i + 1).element;
				k.NleI = null;
				k.dYAS(false);
			}
			heap.clear();
		}

		public virtual double GetPriority(JleK k_) {
			return ((ModifiablePriorityQueue.PrioElement)k_.NleI.potential).priority;
		}

		public virtual void Cleanup() {
			clear();
		}

		public virtual lqaY ToArrayList() {
			return (heap.toArrayList());
		}

		private class PrioElement {
			internal double priority;
			internal int nr;

			internal PrioElement(double priority_, int nr_) {
				priority = priority_;
				nr = nr_;
			}
		}

		/// <summary>
		/// Priorities within 1e-6 of each other count as equal. They then fall back to the
		/// insertion numbers, passed in swapped order (e2 before e1).
		/// </summary>
		private sealed class Comparator : IComparer<object> {
			public int Compare(Object o1, Object o2) {
				PrioElement e1 = (PrioElement)o1;
				PrioElement e2 = (PrioElement)o2;
				if (Math.Abs(e1.priority - e2.priority) < (1e-6))
					return aA0I.a(e2.nr, e1.nr);
				else return aA0I.uA6H(e1.priority, e2.priority);
			}
		}
	}
}

namespace qAP9 {
	/// <summary>
	/// Forms a min-heap stored from index 1 of the array: the children of slot i are at 2i and
	/// 2i+1, and the parent is at i&gt;&gt;1.
	/// </summary>
	internal class BinaryHeap {
		private BinaryHeap.HeapElement[] elements;
		private int size;
		private int capacity;
		private IComparer<object> comparer;

		public BinaryHeap(int size_, IComparer<object> objecComparerExt_) {
			// The two extra slots cover index 0, used as a sentinel by moveUp, and slot size+1,
			// which moveDown writes.
			elements = new BinaryHeap.HeapElement[size_ + 2];
			size = 0;
			capacity = size_;
			comparer = objecComparerExt_;
		}

		public virtual lqaY toArrayList() {
			lqaY al = new lqaY(size);
			for (int i = 0;i < size;i++)
				al.a(elements[i + 1].element);
			return al;
		}

		public virtual BinaryHeap.HeapElement add(Object potential, Object element) {
			// When full, the capacity grows by 1024 and the old array is copied over.
			if (size == capacity) {
				capacity += 1 << 10;
				BinaryHeap.HeapElement[] hp_new = new BinaryHeap.HeapElement[this.capacity + 2];
				Array.Copy(elements, 0, hp_new, 0, elements.Length);
				elements = hp_new;
			}
			size++;
			BinaryHeap.HeapElement elem = new BinaryHeap.HeapElement(potential, element, size);
			moveUp(size, elem);
			return elem;
		}

		public virtual void clear() {
			for (int i = elements.Length - 1;i >= 0;i--)
				elements[i] = null;
			size = 0;
		}

		/// <summary>
		/// Placing elem in slot 0 stops the climb at the root, because the parent of slot 1 is slot
		/// 0 and elem does not compare greater than itself.
		/// </summary>
		internal virtual void moveUp(int idx, BinaryHeap.HeapElement elem) {
			elements[0] = elem;
			int parent = idx >> 1;
			BinaryHeap.HeapElement tmp = elements[parent];
			while (comparer.Compare(tmp.potential, elem.potential) > 0) {
				elements[idx] = tmp;
				tmp.position = idx;
				idx = parent;
				parent = parent >> 1;
				tmp = elements[parent];
			}
			elements[idx] = elem;
			elem.position = idx;
		}

		/// <summary>
		/// Swaps down to the smaller child until elem is no greater than it, updating each moved
		/// element's position.
		/// </summary>
		internal virtual void moveDown(int idx, BinaryHeap.HeapElement elem) {
			int child = idx << 1;
			elements[size + 1] = elements[size];
			for (; child <= size;) {
				BinaryHeap.HeapElement tmp = elements[child];
				if (child < size)
					if (comparer.Compare(elements[child + 1].potential, tmp.potential) < 0) {
						tmp = elements[++child];
					}
				if (comparer.Compare(elem.potential, tmp.potential) <= 0) break;
				elements[idx] = tmp;
				tmp.position = idx;
				idx = child;
				child <<= 1;
			}
			elements[idx] = elem;
			elem.position = idx;
		}

		/// <summary>
		/// Fills the hole with the last element. If that element is no greater than the removed one
		/// it moves up, otherwise down, because it came from elsewhere in the tree.
		/// </summary>
		public virtual void Remove(BinaryHeap.HeapElement elem) {
			BinaryHeap.HeapElement last = elements[size];
			elements[size] = null;
			--size;
			if (elem != last) {
				if (comparer.Compare(last.potential, elem.potential) <= 0)
					moveUp(elem.position, last);
				else moveDown(elem.position, last);
			}
		}

		public virtual void Modify(BinaryHeap.HeapElement elem, Object poten) {
			elem.potential = poten;
			moveUp(elem.position, elem);
		}

		/// <summary>
		/// Modify only moves up, so it is used only for a smaller potential; any other value goes
		/// through degrade.
		/// </summary>
		public virtual void Improve(BinaryHeap.HeapElement elem, Object poten) {
			if (comparer.Compare(poten, elem.potential) < 0) {
				Modify(elem, poten);
			} else degrade(elem, poten);
		}

		public virtual void degrade(BinaryHeap.HeapElement elem, Object poten) {
			elem.potential = poten;
			moveDown(elem.position, elem);
		}

		public virtual BinaryHeap.HeapElement first() {
			return elements[1];
		}

		public virtual bool isEmpty() {
			return (size == 0);
		}

		public virtual int getSize() {
			return size;
		}

		/// <summary>
		/// Returns the raw array slot i, which is not the i-th best item except for i=1; clear uses
		/// it only to visit every item.
		/// </summary>
		public virtual BinaryHeap.HeapElement nthBest(int i) {
			return elements[i];
		}

		public class HeapElement {
			internal Object element;
			internal Object potential;
			/// <summary>
			/// Kept equal to the element's array index by every move, so Remove, Modify and degrade
			/// can find it directly.
			/// </summary>
			internal int position;

			internal HeapElement(Object potential_, Object element_, int pos_) {
				potential = potential_;
				element = element_;
				position = pos_;
			}

			public virtual Object getElement() {
				return element;
			}

			public virtual Object GetPotential() {
				return potential;
			}
		}
	}
}
