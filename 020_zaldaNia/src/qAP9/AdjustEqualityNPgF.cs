/*
 * Two containers: YqXS keeps MhhC cells in a doubly linked chain with head, tail and a running
 * count, and hands out an sqJA cursor that walks the cells and can cast the current cell to a node
 * or edge type. XqJG is a bucket priority queue that keeps rAp6 nodes in one Cqsf per integer
 * priority and tracks the highest bucket that may hold nodes. Links live in the cells and are set
 * only through MhhC's a and b methods and read through c and d.
 */
namespace qAP9
{
	/// <summary>
	/// Doubly linked list of cells.
	/// </summary>
	internal class YqXS
	{
		/// <summary>
		/// count is adjusted by each insert and remove rather than recomputed by walking the chain.
		/// </summary>
		private MhhC head;
		private MhhC tail;
		private int count;
		internal static bool tqJH;

		public YqXS()
		{
		}

		public virtual int a()
		{
			return count;
		}

		internal virtual bool b()
		{
			return count == 0;
		}

		internal virtual MhhC c()
		{
			return head;
		}

		internal virtual MhhC d()
		{
			return tail;
		}

		internal virtual MhhC a(MhhC cell)
		{
			return cell.c();
		}

		internal virtual MhhC b(MhhC cell)
		{
			return cell.d();
		}

		/// <summary>
		/// Appends at the tail. The cell's previous link is set to the old tail and its next link
		/// is cleared, so a reused cell loses any old forward link. On an empty list the cell
		/// becomes both head and tail.
		/// </summary>
		public virtual void c(MhhC cell)
		{
			count++;
			cell.b(tail);
			cell.a(null);
			if (tail != null)
			{
				tail.a(cell);
				tail = cell;
				return;
			}
			if (tqJH)
			{
				count--;
				return;
			}
			tail = head = cell;
		}

		/// <summary>
		/// Position 1 inserts before reference, any other value inserts after it, and a null
		/// reference appends. Example: on A-B, a(X, B, 1) gives A-X-B, while a(X, B, 0) gives A-B-X
		/// and moves tail to X.
		/// </summary>
		internal virtual void a(MhhC cell, MhhC reference, int position)
		{
			if (reference == null)
			{
				c(cell);
				return;
			}
			MhhC neighbor;
			if (position != 1)
			{
				neighbor = reference.c();
				if (neighbor == null)
				{
					tail = cell;
				}
				else
				{
					neighbor.b(cell);
				}
				cell.a(neighbor);
				cell.b(reference);
				reference.a(cell);
			}
			else
			{
				neighbor = reference.d();
				if (neighbor != null)
				{
					neighbor.a(cell);
				}
				else
				{
					head = cell;
				}
				cell.b(neighbor);
				cell.a(reference);
				reference.b(cell);
			}
			count++;
		}

		/// <summary>
		/// Joins the cell's two neighbours to each other and moves head or tail when the cell sat
		/// at an end. Only the cell's own links are read, so it must belong to this list; its links
		/// are left unchanged.
		/// </summary>
		internal virtual void d(MhhC cell)
		{
			MhhC next = cell.c();
			MhhC previous = cell.d();
			count--;
			if (next == null)
			{
				tail = previous;
			}
			else
			{
				next.b(previous);
			}
			if (previous == null)
			{
				head = next;
			}
			else
			{
				previous.a(next);
			}
		}

		internal virtual MhhC e()
		{
			return head;
		}

		internal virtual MhhC f()
		{
			return tail;
		}

		internal virtual bool e(MhhC cell)
		{
			return f(cell) > -1;
		}

		/// <summary>
		/// Compares by reference, so an equal but distinct cell is not found and -1 is returned.
		/// </summary>
		internal virtual int f(MhhC cell)
		{
			int index = 0;
			for (MhhC current = head; current != null; current = current.c())
			{
				if (ReferenceEquals(current, cell))
				{
					return index;
				}
				index++;
			}
			return -1;
		}

		/// <summary>
		/// Follows next links index times from head, so index must be below the count.
		/// </summary>
		internal virtual MhhC a(int index)
		{
			MhhC current = head;
			for (int i = 0; i < index; i++)
			{
				current = current.c();
			}
			return current;
		}

		internal virtual void Vjew()
		{
			head = null;
			tail = null;
			count = 0;
		}

		internal virtual LqJl BjeZ()
		{
			return new sqJA(this);
		}

		/// <summary>
		/// The cursor reads the count from the list on each call but holds its current cell itself.
		/// </summary>
		internal class sqJA : LqJl, gqJh, WVYw, fqJR
		{
			private MhhC current;
			private readonly YqXS list;

			internal sqJA(YqXS list)
			{
				this.list = list;
				current = list.head;
			}

			public virtual bool vj5N()
			{
				return current != null;
			}

			public virtual void fj57()
			{
				current = current.jhhr;
			}

			public virtual void pj5k()
			{
				current = current.qhht;
			}

			public virtual void wj5d()
			{
				current = list.tail;
			}

			public virtual void nj5c()
			{
				current = list.head;
			}

			public virtual int Qjek()
			{
				return list.count;
			}

			public virtual object Mj5x()
			{
				return current;
			}

			public virtual rAp6 ejn5()
			{
				return (rAp6)(object)current;
			}

			public virtual zaldaNia.Algorithms.Edge Sjno()
			{
				return (zaldaNia.Algorithms.Edge)(object)current;
			}

			/// <summary>
			/// Cyclic step: moves through jhhr and wraps to head when no cell is current.
			/// </summary>
			public virtual void qjnW()
			{
				fj57();
				if (!vj5N())
				{
					nj5c();
				}
			}

			/// <summary>
			/// Moves through qhht and wraps to tail when no cell is current.
			/// </summary>
			public virtual void RjnX()
			{
				pj5k();
				if (!vj5N())
				{
					wj5d();
				}
			}
		}
	}

	/// <summary>
	/// Priority queue of nodes kept in buckets indexed by integer priority.
	/// </summary>
	internal class XqJG : sqJu
	{
		private int maxPriority;
		/// <summary>
		/// topPriority is an upper bound on the highest non-empty bucket. Adds raise it, the query
		/// methods lower it lazily past empty buckets, and -1 means empty.
		/// </summary>
		private int topPriority;
		private Cqsf[] buckets;

		/// <summary>
		/// maxPriority + 1 buckets, so valid priorities run from 0 to maxPriority.
		/// </summary>
		public XqJG(int maxPriority)
		{
			this.maxPriority = maxPriority;
			topPriority = -1;
			buckets = new Cqsf[maxPriority + 1];
			for (int i = 0; i < maxPriority + 1; i++)
			{
				buckets[i] = new Cqsf();
			}
		}

		/// <summary>
		/// Example with maxPriority 3: after one add at priority 2, the first call takes the node
		/// from bucket 2. The next call finds bucket 2 empty, steps down to -1 and returns null.
		/// </summary>
		public virtual rAp6 rjnC()
		{
			while (topPriority >= 0 && buckets[topPriority].kqOp())
			{
				topPriority--;
			}
			if (topPriority < 0)
			{
				return null;
			}
			return buckets[topPriority].GqsS();
		}

		/// <summary>
		/// ajnr and Sjnt differ only in which Cqsf method stores the node.
		/// </summary>
		public virtual void ajnr(rAp6 node, int priority)
		{
			buckets[priority].zqOU(node);
			if (priority > topPriority)
			{
				topPriority = priority;
			}
		}

		public virtual void Sjnt(rAp6 node, int priority)
		{
			buckets[priority].Add(node);
			if (priority > topPriority)
			{
				topPriority = priority;
			}
		}

		public virtual bool wjnL()
		{
			while (topPriority >= 0 && buckets[topPriority].kqOp())
			{
				topPriority--;
			}
			return topPriority < 0;
		}

		public virtual void Kjnn()
		{
			for (int i = 0; i <= maxPriority; i++)
			{
				buckets[i].Clear();
			}
			topPriority = -1;
		}
	}
}
