using System;
using System.Collections;
using System.Collections.Generic;

namespace qAP9
{
	/// <summary>
	/// Circular queue with a fixed capacity.
	/// </summary>
	internal class pqnz
	{
		private System.Object[] items; // storage array
		private int upper; // capacity in bounds (0 - capacity)
		private int lower, head, tail;
		
		/// <summary>
		/// Creates a queue of the given capacity (may hold 'capacity' elements)
		/// </summary>
		/// <param name="capacity">the maximum number of available elements in the
		/// queue
		/// </param>
		public pqnz(int capacity)
		{
			items = new System.Object[capacity + 1];
			lower = 0;
			upper = lower + capacity + 1;
			head = tail = lower;
		}
		
		/// <summary>
		/// Constructor variant given an initial array
		/// </summary>
		/// <param name="elements">initial elements for the queue</param>
		/// <param name="capacity">the capacity of the queue</param>
		public pqnz(System.Object[] elements, int capacity):this(capacity)
		{
			for (int j = 0; j < elements.Length; j++)
				b(elements[j]);
		}
		
		/// <summary>
		/// Constructor variant given an initial collection
		/// </summary>
		/// <param name="elements">initial elements for the queue</param>
		/// <param name="capacity">the capacity of the queue</param>
		public pqnz(System.Collections.Generic.ICollection<System.Object> elements, int capacity):this(mqf8.c<object>(elements), capacity)
		{
		}
		
		/// <summary>
		/// internal constructor using another queue's contents
		/// </summary>
		/// <param name="source">source queue</param>
		/// <param name="capacity">the capacity of the queue</param>
		internal pqnz(IIterator source, int capacity):this(capacity)
		{
			while (source.HasNext() == true)
				b(source.Next());
		}
		
		/// <summary>
		/// constructor using another list's contents
		/// </summary>
		/// <param name="source">source list</param>
		/// <param name="capacity">the capacity of the queue</param>
		public pqnz(qqOh source, int capacity):this(capacity)
		{
			HhGx at = source.kqOD;
			while (at != null)
			{
				b(at.AhGX);
				at = at.ShGg();
			}
		}
		
		/// <summary>
		/// constructor using a cursor's contents
		/// </summary>
		/// <param name="source">source cursor</param>
		/// <param name="capacity">the capacity of the queue</param>
		public pqnz(WVYw source, int capacity):this(capacity)
		{
			while (source.vj5N() == true)
			{
				b(source.sj55);
				source.fj57();
			}
		}

		/// <summary>
		/// Returns the front element of this queue, without removing it from
		/// the queue.
		/// </summary>
		/// <returns>the front element</returns>
		public virtual System.Object a()
		{
			return items[head];
		}
		
		/// <summary>
		/// Returns the front element of this queue, removing it from
		/// the queue.
		/// </summary>
		/// <returns>the front element</returns>
		public virtual System.Object b()
		{
			System.Object og = items[head++];
			if (head == upper)
			{
				head = lower;
			}
			return og;
		}
		
		/// <summary>
		/// Returns the front element of this queue, removing it from
		/// the queue.
		/// </summary>
		/// <returns>the front element</returns>
		public virtual System.Object c()
		{
			System.Object og = items[head++];
			if (head == upper)
			{
				head = lower;
			}
			return og;
		}
		
		// add object at the back of the queue
		public virtual void a(System.Object element)
		{
			items[tail++] = element;
			if (tail == upper)
			{
				tail = lower;
			}
		}
		
		public virtual void b(System.Object element)
		{
			items[tail++] = element;
			if (tail == upper)
			{
				tail = lower;
			}
		}
		
		public virtual void d()
		{
			head = tail = lower;
		}
		
		public virtual int e()
		{
			int s = tail - head;
			return (s >= 0)?s:upper - lower + s;
		}

        public virtual int f()
		{
			return items.Length - 1;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool g()
		{
			return head == tail;
		}
		
		public override System.String ToString()
		{
			System.String str;
			int q;
			
			str = "size=[" + e() + "]";
			
			q = head;
			if (tail >= head)
			{
				while (q < tail)
				{
					str = str + " " + items[q].ToString();
					q++;
				}
			}
			else
			{
				while (q < upper)
				{
					str = str + " " + items[q].ToString();
					q++;
				}
				q = lower;
				while (q < tail)
				{
					str = str + " " + items[q].ToString();
					q++;
				}
			}
			
			return str;
		}
	}
}
