/*
 * Binary min-heap of objects keyed by int priorities, stored 1-based in an array whose slot 0
 * serves as a sentinel. Each element records its current slot, so a caller holding an element can
 * change its priority or remove it without a search. Every move inside sift-up a(int, iqsX) and
 * sift-down b(int, iqsX) rewrites that slot. Removal fills the hole with the last element and
 * sifts it whichever way its priority requires.
 */
using System;

namespace qAP9
{
	/// <summary>
	/// Priority queue with integer priorities implemented as a binary
	/// min-heap; each element knows its heap index for fast removal.
	/// </summary>
	class Rqsg
	{
		/// <summary>
		/// queue element
		/// </summary>
		internal class iqsX
		{
			/// <summary>
			/// data in queue element
			/// </summary>
			internal object PqsK;

			/// <summary>
			/// priority
			/// </summary>
			internal int XqsJ;

			/// <summary>
			/// index for faster remove
			/// </summary>
			internal int NqsC;
			internal iqsX(int priority, object data, int handle)
			{
				XqsJ = priority;
				PqsK = data;
				NqsC = handle;
			}
		}

		/// <summary>
		/// minimum heap
		/// </summary>
		private iqsX[] heap;

		/// <summary>
		/// heapsize
		/// </summary>
		private int size;
		private int capacity; // heapsize at which the array grows

		public Rqsg(int maxSize)
		{
			// Two extra slots are reserved: index 0 for the sift-up sentinel and index size + 1
			// for the copy that sift-down makes. A maxSize of 4 gives an array of length 6.
			heap = new iqsX[maxSize + 2];
			size = 0;
			capacity = maxSize;
		}

		public virtual iqsX a(int priority, object data)
		{
			if (size == capacity)
			{
				// The heap grows in steps of 1024 once full: with capacity 4, the fifth insert
				// raises capacity to 1028 and the array to 1030 slots.
				capacity += 1024;
				iqsX[] grown = new iqsX[capacity + 2];
				Array.Copy(heap, 0, grown, 0, heap.Length);
				heap = grown;
			}

			++size;
			iqsX element = new iqsX(priority, data, size);
			a(size, element);
			return element;
		}

		public virtual void a()
		{
			for (var index = 1;index <= size; ++index)
				heap[index] = null;
			size = 0;
		}

		public virtual void a(int heapSize, iqsX heapElement)
		{
			// Placing the element itself at slot 0 ends the loop at the root, because no element
			// has a priority greater than its own, so no index check is needed.
			heap[0] = heapElement;
			var parent = heapSize / 2;
			var nextHeapElement = heap[parent];
			while (nextHeapElement.XqsJ > heapElement.XqsJ)
			{
				heap[heapSize] = nextHeapElement;
				nextHeapElement.NqsC = heapSize;
				heapSize = parent;
				parent >>= 1;
				nextHeapElement = heap[parent];
			}
			heap[heapSize] = heapElement;
			heapElement.NqsC = heapSize;
			heap[0] = null;
		}

		public virtual void b(int heapSize, iqsX heapElement)
		{
			var j = heapSize << 1;
			heap[size + 1] = heap[size];
			while (j <= size)
			{
				var child = heap[j];
				if (j < size && heap[j + 1].XqsJ < child.XqsJ)
					child = heap[++j];
				if (heapElement.XqsJ <= child.XqsJ)
					break;
				heap[heapSize] = child;
				child.NqsC = heapSize;
				heapSize = j;
				j *= 2;
			}
			heap[heapSize] = heapElement;
			heapElement.NqsC = heapSize;
			heap[size + 1] = null;
		}

		public virtual void a(iqsX heapElement)
		{
			var heapElement2 = heap[size];
			heap[size] = null;
			--size;
			if (heapElement != heapElement2)
			{
				// A last element whose priority is no greater than the removed one's can only need
				// to rise, since the hole's children are no smaller than the removed priority;
				// otherwise it can only sink. For example, removing priority 5 and moving in a 3
				// sifts up.
				if (heapElement2.XqsJ <= heapElement.XqsJ)
					a(heapElement.NqsC, heapElement2);
				else
					b(heapElement.NqsC, heapElement2);
			}
		}

		public virtual void a(iqsX heapElement, int newPriority)
		{
			heapElement.XqsJ = newPriority;
			a(heapElement.NqsC, heapElement);
		}

		public virtual void b(iqsX heapElement, int newPriority)
		{
			heapElement.XqsJ = newPriority;
			b(heapElement.NqsC, heapElement);
		}

		public virtual void c(iqsX heapElement, int newPriority)
		{
			// Equal priorities take the sift-down path, which leaves the element where it is.
			if (newPriority < heapElement.XqsJ)
			{
				a(heapElement, newPriority);
				return;
			}
			b(heapElement, newPriority);
		}

		public virtual iqsX b()
		{
			return heap[1];
		}

		public virtual bool c()
		{
			return size == 0;
		}

		public virtual int d()
		{
			return size;
		}

		public virtual bool e()
		{
			for (int i = 2;i <= size;++i)
			{

				if (heap[i].XqsJ < heap[i / 2].XqsJ)
				{
					XqsQ.d("check failed at " + i);
					XqsQ.d("child = " + heap[i].XqsJ + " parent = " + heap[i / 2].
						XqsJ);
					return false;
				}
			}
			return true;
		}

		private int PriorityAt(int index)
		{
			if (heap[
					index] != null)
				return heap[index].XqsJ;
			return -1;
		}

		private object DataAt(int index)
		{
			if (heap[
					index] != null)
				return heap[index].PqsK;
			return null;
		}
	}
}
