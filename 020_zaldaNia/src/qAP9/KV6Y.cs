/*
 * Keeps BVTv nodes in a 1-based binary min-heap on HVTB, writing each node's slot into SVT2 so
 * removal and key changes can find it directly.
 */
namespace qAP9
{
	internal class KV6Y
	{
		private BVTv[] heap;
		private int size;

		public KV6Y(int maxSize)
		{
			// Slot 0 is the sift-up sentinel and slot size+1 is written during sift-down, hence
			// two slots beyond maxSize.
			heap = new BVTv[maxSize + 2];
			size = 0;
		}

		public virtual void a(int value, BVTv n)
		{
			size++;
			n.HVTB = value;
			n.SVT2 = size;
			b(size, n);
		}

		public virtual void a()
		{
			for (int i = 1; i <= size; i++)
			{
				heap[i] = null; // let garbage collection cleanup
			}
			size = 0;
		}

		public virtual void b(int i, BVTv n)
		{
			// With n as sentinel in slot 0 the loop stops at the root, e.g. i=1 gives nextI 0 and
			// n is not greater than itself.
			heap[0] = n;
			int nextI = i / 2;
			BVTv node = heap[nextI];

			while (node.HVTB > n.HVTB)
			{
				// parent is > than the element so go up a level
				heap[i] = node;
				node.SVT2 = i;
				i = nextI;

				nextI >>= 1;
				node = heap[nextI];
			}
			heap[i] = n;
			n.SVT2 = i;
		}

		public virtual void c(int i, BVTv n)
		{
			int nextI = i << 1;
			heap[size + 1] = heap[size];
			while (nextI <= size)
			{
				// go down a level
				BVTv node = heap[nextI];

				if (nextI < size && (heap[nextI + 1]).HVTB < node.HVTB)
				{
					node = heap[++nextI];
				}
				if (n.HVTB <= node.HVTB)
				{
					break;
				}
				heap[i] = node;
				node.SVT2 = i;
				i = nextI;
				nextI <<= 1;
			}
			heap[i] = n;
			n.SVT2 = i;
		}

		public virtual void a(BVTv n)
		{
			BVTv element = heap[size];
			heap[size] = null;
			size--;

			// The last element refills n's slot, moving up or down by comparing its key with n's.
			if (n != element)
			{
				if (element.HVTB <= n.HVTB)
				{
					b(n.SVT2, element);
				}
				else
				{
					c(n.SVT2, element);
				}
			}
		}

		public virtual void a(BVTv element, int value)
		{
			// Only sifts up, so the new value must not exceed the old one.
			element.HVTB = value;
			b(element.SVT2, element);
			return;
		}

		public virtual BVTv b()
		{
			return heap[1];
		}

		/// <returns> true if the queue is empty </returns>
		public virtual bool c()
		{
			return size == 0;
		}

		public virtual int d()
		{
			return size;
		}
	}
}
