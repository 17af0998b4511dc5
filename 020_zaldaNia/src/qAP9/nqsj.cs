using System;

namespace qAP9
{
	/// <summary>
	/// Priority queue implemented as a binary min-heap. Removed heap elements
	/// are kept and reused by later insertions, so that only few objects are
	/// allocated during heap management.
	/// </summary>
	class nqsj
	{
		/// <summary>
		/// queue element
		/// </summary>
		internal class nqsO
		{
			/// <summary>
			/// data in queue element
			/// </summary>
			internal object sqsm;
			/// <summary>
			/// priority
			/// </summary>
			internal double fqs1;
			/// <summary>
			/// index for faster remove
			/// </summary>
			internal int oqsp;
			internal nqsO(double priority, object data, int handle)
			{
				fqs1 = priority;
				sqsm = data;
				oqsp = handle;
			}
		}

		/// <summary>
		/// minimum heap
		/// </summary>
		private nqsO[] heap;

		/// <summary>
		/// heap size
		/// </summary>
		private int size;

		private int capacity; // heap size at which the array grows

		public nqsj(int sz)
		{
			heap = new nqsO[sz + 2];
			size = 0;
			capacity = sz;
		}

		public virtual nqsO a(double priority, object data)
		{
			if (size == capacity)
			{
				capacity += 1024;
				nqsO[] grown = new nqsO[capacity + 2];
				Array.Copy(heap, 0, grown, 0, heap.Length);
				heap = grown;
			}

			nqsO heapEl = null;
			if (size + 2 < heap.Length)
			{
				heapEl = heap[size + 2];
				heap[size + 2] = null;
			}

			++size;
			if (heapEl != null)
			{
				heapEl.fqs1 = priority;
				heapEl.sqsm = data;
				heapEl.oqsp = size;
			}
			else
			{
				heapEl = new nqsO(priority, data, size);
			}

			a(size, heapEl);
			return heapEl;
		}

		/// <summary>
		/// remove all elements from heap
		/// </summary>
		public virtual void a()
		{
			for (int index = 1;index <= size;++index)
				heap[index] = null;
			size = 0;
		}

		/// <summary>
		/// moves the element up from the given index in O(log(size)) time
		/// </summary>
		/// <param name="heapSize"></param>
		/// <param name="heapElement"></param>
		public virtual void a(int heapSize, nqsO heapElement)
		{
			heap[0] = heapElement;

			var parent = heapSize / 2;
			var nextHeapElement = heap[parent];
			while (nextHeapElement.fqs1 > heapElement.fqs1)
			{
				heap[heapSize] = nextHeapElement;
				nextHeapElement.oqsp = heapSize;
				heapSize = parent;
				parent /= 2;
				nextHeapElement = heap[parent];
			}

			heap[heapSize] = heapElement;
			heapElement.oqsp = heapSize;

		}

		public virtual void b(int heapSize, nqsO heapElement)
		{
			var j = heapSize << 1;
			heap[size + 1] = heap[size];

			for (; j <= size; j *= 2)
			{
				var k = heap[j];

				if (j < size && heap[j + 1].fqs1 < k.fqs1)
				{
					k = heap[++j];
				}

				if (heapElement.fqs1 <= k.fqs1)
				{
					break;
				}

				heap[heapSize] = k;
				k.oqsp = heapSize;
				heapSize = j;
			}

			heap[heapSize] = heapElement;
			heapElement.oqsp = heapSize;
		}

		/// <summary>
		/// remove heapElement from heap; the removed element is kept
		/// for reuse by later insertions
		/// </summary>
		/// <param name="heapElement"></param>
		public virtual void a(nqsO heapElement)
		{
			var nextHeapElement = heap[size];
			heap[size] = null;
			--size;
			if (heapElement != nextHeapElement)
			{
				if (nextHeapElement.fqs1 > heapElement.fqs1)
				{
					b(heapElement.oqsp, nextHeapElement);
				}
				else
				{
					a(heapElement.oqsp, nextHeapElement);
				}
			}
			if (size + 2 < heap.Length)
			{
				heap[size + 2] = heapElement;
				heapElement.sqsm = null;
			}
		}

		public virtual void a(nqsO heapElement, double newPriority)
		{
			heapElement.fqs1 = newPriority;
			a(heapElement.oqsp, heapElement);
		}

		public virtual void b(nqsO heapElement, double newPriority)
		{
			heapElement.fqs1 = newPriority;
			b(heapElement.oqsp, heapElement);
		}

		public virtual void c(nqsO heapElement, double newPriority)
		{
			if (newPriority < heapElement.fqs1)
			{
				a(heapElement, newPriority);
				return;
			}
			b(heapElement, newPriority);
		}

		public virtual nqsO b()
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
			for (int index = 2;index <= size;++index)
			{
				if (heap[index].fqs1 < heap[index / 2].fqs1)
				{
					XqsQ.d("check failed at " + index);
					XqsQ.d("child = " + heap[index].fqs1 + " parent = " + heap[
							index / 2].fqs1);
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// get priority of the element at the given index (for debug)
		/// </summary>
		private double PriorityAt(int index)
		{
			if (heap[
					index] != null)
			{
				return heap[index].fqs1;
			}
			return double.NaN;
		}

		/// <summary>
		/// get data of the element at the given index (for debug)
		/// </summary>
		private object DataAt(int index)
		{
			if (heap[
					index] != null)
			{
				return heap[index].sqsm;
			}
			return null;
		}
	}
}
