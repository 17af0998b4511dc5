/*
 * Provides collection and utility types that other code builds on. WqaV and IqaR wrap an Rqsg heap
 * and keep, for every item added, the handle that insertion returned, so later priority changes
 * and removals can reach the item's heap entry directly. WqaV files these handles in an array
 * indexed by the node's mApJ() value, while IqaR stores them through an external provider/acceptor
 * pair. lqaY, Vqa3 and Iqap wrap a List, a Dictionary keyed by reference identity and a HashSet,
 * and aqaU is a skip list of four-way linked nodes bounded by sentinel head and tail columns. rqag
 * picks between a sequential and a task-based executor, nqat sums elapsed time across start/stop
 * cycles, and kqaD is a linked tree node.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace qAP9
{
	/// <summary>
	/// Handle-tracking wrapper over an Rqsg heap for graph nodes: the handle for a node sits in
	/// handles at index node.mApJ(), and a null slot means the node is not currently in the heap.
	/// </summary>
	internal class WqaV : lqnD
	{
		private Rqsg heap;
		private Rqsg.iqsX[] handles;
		public WqaV(zaldaNia.Algorithms.Graph graph)
		{
			// Both the heap and the handle table start sized to graph.yAmf(); the table can still
			// grow later in BjnI.
			heap = new Rqsg(graph.yAmf());
			handles = new Rqsg.iqsX[graph.yAmf()];
		}

		public virtual void BjnI(rAp6 node, int priority)
		{
			Rqsg.iqsX handle = heap.a(priority, (object)node);
			if (node.mApJ() < handles.Length)
			{
				handles[node.mApJ()] = handle;
				return;
			}
			// When the index lies beyond the table, the table grows to the larger of double its
			// length and index+1; e.g. length 8 with index 20 gives 21, with index 10 gives 16.
			// Old handles are copied across so earlier nodes stay reachable.
			Rqsg.iqsX[] grown = new Rqsg.iqsX[Math.Max(2 * handles.Length, node.mApJ() + 1)];
			Array.Copy(handles, 0, grown, 0, handles.Length);
			handles = grown;
			handles[node.mApJ()] = handle;
		}

		/// <summary>
		/// Yjnf, a and b each fetch the stored handle and pass it with the new priority to a
		/// different Rqsg operation; the node must have been added and not yet removed, or the slot
		/// is null or out of range.
		/// </summary>
		public virtual void Yjnf(rAp6 node, int priority)
		{
			Rqsg.iqsX handle = handles[node.mApJ()];
			heap.a(handle, priority);
		}

		public virtual void a(rAp6 node, int priority)
		{
			Rqsg.iqsX handle = handles[node.mApJ()];
			heap.b(handle, priority);
		}

		public virtual void b(rAp6 node, int priority)
		{
			heap.c(handles[node.mApJ()], priority);
		}

		/// <summary>
		/// Removes the entry heap.b() yields via its handle and clears the node's slot, so vjn8
		/// reports the node absent afterwards.
		/// </summary>
		public virtual rAp6 ojnw()
		{
			Rqsg.iqsX handle = heap.b();
			heap.a(handle);
			rAp6 node = (rAp6)handle.PqsK;
			handles[node.mApJ()] = null;
			return node;
		}

		public virtual rAp6 du()
		{
			return (rAp6)heap.b().PqsK;
		}

		public virtual int a()
		{
			return heap.b().XqsJ;
		}

		/// <summary>
		/// The length check makes nodes whose index lies past the table count as absent instead of
		/// throwing.
		/// </summary>
		public virtual bool vjn8(rAp6 node)
		{
			return node.mApJ() < handles.Length && handles[node.mApJ()] != null;
		}

		public virtual bool dr()
		{
			return heap.c();
		}

		public virtual int b()
		{
			return heap.d();
		}

		/// <summary>
		/// Requires the node to be present; a removed node has a null slot and an index past the
		/// table throws.
		/// </summary>
		public virtual int BjnZ(rAp6 node)
		{
			return handles[node.mApJ()].XqsJ;
		}

		/// <summary>
		/// Same bookkeeping as ojnw, but for an arbitrary node: remove by handle, then null the
		/// slot.
		/// </summary>
		public virtual void a(rAp6 node)
		{
			heap.a(handles[node.mApJ()]);
			handles[node.mApJ()] = null;
		}

		/// <summary>
		/// Clears every slot before resetting the heap so no handle outlives its entry; the table
		/// keeps its length.
		/// </summary>
		public virtual void ljnD()
		{
			Array.Clear(handles, 0, handles.Length);
			heap.a();
		}

		public virtual void fjny()
		{
		}
	}

	/// <summary>
	/// Same handle scheme as WqaV but for arbitrary objects: handles are written with
	/// handleAcceptor.Set and read back with handleProvider.Get, so the provider must return what
	/// the acceptor stored for that item.
	/// </summary>
	internal class IqaR
	{
		private Rqsg heap;
		private IDataProvider handleProvider;
		private IDataAcceptor handleAcceptor;
		public IqaR(int capacity, IDataProvider handleProvider, IDataAcceptor handleAcceptor)
		{
			this.handleProvider = handleProvider;
			this.handleAcceptor = handleAcceptor;
			heap = new Rqsg(capacity);
		}

		/// <summary>
		/// The handle is stored right after insertion; every later per-item method reads it back
		/// through the provider.
		/// </summary>
		public virtual void a(object item, int priority)
		{
			Rqsg.iqsX handle = heap.a(priority, item);
			handleAcceptor.Set(item, handle);
		}

		public virtual void b(object item, int priority)
		{
			Rqsg.iqsX handle = (Rqsg.iqsX)handleProvider.Get(item);
			heap.a(handle, priority);
		}

		public virtual void c(object item, int priority)
		{
			Rqsg.iqsX handle = (Rqsg.iqsX)handleProvider.Get(item);
			heap.b(handle, priority);
		}

		public virtual void d(object item, int priority)
		{
			Rqsg.iqsX handle = (Rqsg.iqsX)handleProvider.Get(item);
			heap.c(handle, priority);
		}

		/// <summary>
		/// Setting the item's handle to null is what makes a(object) report false afterwards.
		/// </summary>
		public virtual object a()
		{
			Rqsg.iqsX handle = heap.b();
			heap.a(handle);
			object item = handle.PqsK;
			handleAcceptor.Set(item, null);
			return item;
		}

		public virtual object b()
		{
			return heap.b().PqsK;
		}

		public virtual int c()
		{
			return heap.b().XqsJ;
		}

		/// <summary>
		/// Membership is judged only by whether the provider returns a non-null handle.
		/// </summary>
		public virtual bool a(object item)
		{
			return handleProvider.Get(item) != null;
		}

		public virtual bool d()
		{
			return heap.c();
		}

		public virtual int e()
		{
			return heap.d();
		}

		public virtual int b(object item)
		{
			return ((Rqsg.iqsX)handleProvider.Get(item)).XqsJ;
		}

		public virtual void c(object item)
		{
			Rqsg.iqsX handle = (Rqsg.iqsX)handleProvider.Get(item);
			heap.a(handle);
			handleAcceptor.Set(item, null);
		}

		/// <summary>
		/// Pops entries one by one until d() is true so each item's stored handle is reset to null,
		/// then calls heap.a(); the heap holds no reference to the acceptor, so it cannot reset
		/// those handles itself.
		/// </summary>
		public virtual void f()
		{
			while (true)
			{
				if (d())
				{
					break;
				}
				a();
			}
			heap.a();
		}

		/// <summary>
		/// Drops all three references; the instance cannot be used afterwards.
		/// </summary>
		public virtual void Vjew()
		{
			handleProvider = null;
			handleAcceptor = null;
			heap = null;
		}
	}

	/// <summary>
	/// Thin wrapper over List&lt;object&gt;; null elements are allowed, and index-based methods
	/// throw ArgumentOutOfRangeException outside the list.
	/// </summary>
	[System.Reflection.DefaultMember("Item")]
	internal sealed class lqaY
	{
		private readonly List<object> items;
		public lqaY()
		{
			items = new List<object>();
		}
		public lqaY(int capacity)
		{
			items = new List<object>(capacity);
		}
		public lqaY([NotNull] System.Collections.Generic.ICollection<object> collection)
			: this(collection.Count)
		{
			items.AddRange(collection);
		}
		/// <summary>
		/// Presizes to the other list's count, then copies element references, not the elements.
		/// </summary>
		public lqaY([NotNull] lqaY other)
			: this(other.a())
		{
			items.AddRange(other.items);
		}

		public void a([CanBeNull] object item)
		{
			items.Add(item);
		}

		public void a([NotNull] lqaY other)
		{
			items.AddRange(other.items);
		}

		[CanBeNull]
		public object a(int index)
		{
			object item = items[index];
			items.RemoveAt(index);
			return item;
		}

		/// <summary>
		/// Removes only the first element equal to item; a missing item is ignored.
		/// </summary>
		public void b([CanBeNull] object item)
		{
			items.Remove(item);
		}

		public int c([CanBeNull] object item)
		{
			return items.IndexOf(item);
		}

		public int a()
		{
			return items.Count;
		}

		public void b()
		{
			items.Clear();
		}

		public bool d([CanBeNull] object item)
		{
			return items.Contains(item);
		}

		public object b(int index)
		{
			return items[index];
		}

		public void a(int index, object item)
		{
			items[index] = item;
		}

		public void b(int index, [CanBeNull] object item)
		{
			items.Insert(index, item);
		}

		public void a([NotNull] System.Collections.Generic.IComparer<object> comparer)
		{
			items.Sort(comparer);
		}

		[NotNull]
		public System.Collections.Generic.IList<object> c()
		{
			return items;
		}

		public bool d()
		{
			return items.Count == 0;
		}
	}

	/// <summary>
	/// Map whose keys compare by reference: two distinct objects that are Equals-equal are separate
	/// entries, and null is a valid key.
	/// </summary>
	internal sealed class Vqa3
	{
		private readonly Dictionary<IdentityKey, object> map;
		public Vqa3()
		{
			map = new Dictionary<IdentityKey, object>();
		}
		public Vqa3(int capacity)
		{
			map = new Dictionary<IdentityKey, object>(capacity);
		}
		public Vqa3([NotNull] Vqa3 other)
		{
			map = new Dictionary<IdentityKey, object>(other.map);
		}

		public int a()
		{
			return map.Count;
		}

		public void b()
		{
			map.Clear();
		}

		public void a([CanBeNull] object key)
		{
			map.Remove(new IdentityKey(key));
		}

		public void a([CanBeNull] object key, [CanBeNull] object value)
		{
			map[new IdentityKey(key)] = value;
		}

		[CanBeNull]
		public object b([CanBeNull] object key)
		{
			object value;
			if (!map.TryGetValue(new IdentityKey(key), out value))
			{
				return null;
			}
			return value;
		}

		public bool c([CanBeNull] object key)
		{
			return map.ContainsKey(new IdentityKey(key));
		}

		[NotNull]
		public IIterator c()
		{
			// Yields entries as key/value pairs with the original key objects unwrapped from
			// IdentityKey.
			return new mqf8.hqfy<object, object>(map.Select(entry => new System.Collections.Generic.KeyValuePair<object, object>(entry.Key.Target, entry.Value)).GetEnumerator());
		}
		/// <summary>
		/// Makes Dictionary use reference equality on the target while hashing with the target's
		/// own GetHashCode; the same reference always gives the same hash, so lookups stay
		/// consistent.
		/// </summary>
		private struct IdentityKey
		{
			public readonly object Target;
			public IdentityKey(object target)
			{
				Target = target;
			}
			public override bool Equals(object other)
			{
				return other is IdentityKey && ((IdentityKey)other).Target == Target;
			}
			public override int GetHashCode()
			{
				// null has no GetHashCode to call, so the null key gets a fixed hash.
				if (Target == null)
				{
					return 249886028;
				}
				return Target.GetHashCode();
			}
		}
	}

	/// <summary>
	/// Wrapper over HashSet&lt;object&gt; using the elements' default equality.
	/// </summary>
	internal sealed class Iqap
	{
		private readonly System.Collections.Generic.HashSet<object> items;
		public Iqap()
		{
			items = new System.Collections.Generic.HashSet<object>();
		}
		public Iqap(int capacity)
		{
			items = new System.Collections.Generic.HashSet<object>();
		}
		public Iqap([NotNull] System.Collections.Generic.IEnumerable<object> collection)
		{
			items = new System.Collections.Generic.HashSet<object>(collection);
		}
		public Iqap([NotNull] Iqap other)
		{
			items = new System.Collections.Generic.HashSet<object>(other.items);
		}

		public int a()
		{
			return items.Count;
		}

		public void b()
		{
			items.Clear();
		}

		public void a([CanBeNull] object item)
		{
			items.Remove(item);
		}

		public void b([CanBeNull] object item)
		{
			items.Add(item);
		}

		public bool c([CanBeNull] object item)
		{
			return items.Contains(item);
		}

		[NotNull]
		public IIterator c()
		{
			return mqf8.c(items);
		}

		/// <summary>
		/// Adds every element of other; elements already present stay single.
		/// </summary>
		public void a([NotNull] Iqap other)
		{
			items.UnionWith(other.items);
		}
	}

	/// <summary>
	/// Skip list kept in comparer order. Each level is a doubly linked row (Rqai next, PqaM
	/// previous) between a head and a tail sentinel, and rows are joined vertically (JqaN up, Xqa7
	/// down); head and tail are the bottom sentinels, topHead and topTail the top ones.
	/// </summary>
	internal class aqaU
	{
		private const int MaxLevel = 12;
		private readonly Nqab head;
		private readonly Nqab tail;
		private Nqab topHead;
		private Nqab topTail;
		private int levelCount;
		private System.Collections.Generic.IComparer<object> comparer;
		private int count;
		private hqDO random;
		public aqaU(System.Collections.Generic.IComparer<object> comparer)
		{
			random = new hqDO(42L);
			head = topHead = new Nqab();
			tail = topTail = new Nqab();
			head.Rqai = tail;
			tail.PqaM = head;
			this.comparer = comparer;
			count = 0;
			levelCount = 1;
		}

		public aqaU() : this(aA0I.jA0Q())
		{
		}

		/// <summary>
		/// Sorted insert that returns the bottom node of a new tower of random height. The search
		/// starts on the top row; if the height exceeds levelCount, new top rows are created, each
		/// holding only the new node between fresh sentinels, and those nodes are chained
		/// vertically and later linked down to the rows below.
		/// </summary>
		public virtual Nqab a(object value)
		{
			int level = RandomLevel();
			Nqab position = topHead;
			// Moves right only past strictly smaller values, so a new value goes before existing
			// equal ones; inserting 5 into 3,5,7 places it between 3 and the old 5.
			while (Compare(value, position.Rqai) > 0)
			{
				position = position.Rqai;
			}
			int currentLevel = levelCount;
			Nqab upper = null;
			Nqab previousCreated = null;
			while (levelCount < level)
			{
				Nqab created = new Nqab();
				created.uqak = value;
				Nqab newHead = new Nqab();
				Nqab newTail = new Nqab();
				newHead.Xqa7 = topHead;
				topHead.JqaN = newHead;
				topHead = newHead;
				newTail.Xqa7 = topTail;
				topTail.JqaN = newTail;
				topTail = newTail;
				newHead.Rqai = created;
				newTail.PqaM = created;
				created.PqaM = newHead;
				created.Rqai = newTail;
				if (previousCreated != null)
				{
					created.Xqa7 = previousCreated;
					previousCreated.JqaN = created;
				}
				else
				{
					upper = created;
				}
				previousCreated = created;
				levelCount++;
			}
			// When the new tower is shorter than the list, descend without inserting until the
			// current row matches its height, moving right past smaller values on each row.
			while (currentLevel > level)
			{
				position = position.Xqa7;
				currentLevel--;
				while (Compare(value, position.Rqai) > 0)
				{
					position = position.Rqai;
				}
			}
			// Inserts on the current row, links the new node up to the one above, then drops a
			// row; reaching null below the bottom row ends the loop.
			while (true)
			{
				Nqab inserted = new Nqab();
				inserted.uqak = value;
				inserted.PqaM = position;
				inserted.Rqai = position.Rqai;
				position.Rqai.PqaM = inserted;
				position.Rqai = inserted;
				if (upper != null)
				{
					inserted.JqaN = upper;
					upper.Xqa7 = inserted;
				}
				upper = inserted;
				position = position.Xqa7;
				if (position == null)
				{
					count++;
					return inserted;
				}
				while (Compare(value, position.Rqai) > 0)
				{
					position = position.Rqai;
				}
			}
		}

		/// <summary>
		/// Starts at 1 and adds a level each time random.d() returns true, stopping at MaxLevel.
		/// </summary>
		private int RandomLevel()
		{
			int level = 1;
			while (level < MaxLevel && random.d())
			{
				level++;
			}
			return level;
		}

		/// <summary>
		/// Removes the bottom-row run from first to last, which must be in that order. At each
		/// level it joins the outside neighbours left and right, then climbs: left moves back and
		/// right moves forward to the nearest node with an up link, so every tower in the run is
		/// cut out at each level.
		/// </summary>
		public virtual void a(Nqab first, Nqab last)
		{
			if (first != last)
			{
				Nqab left = first.PqaM, right = last.Rqai;
				for (int level = 0; level < levelCount; level++)
				{
					left.Rqai = right;
					right.PqaM = left;
					if (level == levelCount - 1)
					{
						continue;
					}
					while (left.JqaN == null)
					{
						left = left.PqaM;
					}
					left = left.JqaN;
					while (right.JqaN == null)
					{
						right = right.Rqai;
					}
					right = right.JqaN;
				}
				ShrinkLevels();
				// The run's internal links are still intact, so walking it counts one step per
				// node after the first; the final decrement covers first itself, e.g. three nodes
				// give two steps plus one.
				while (first != last)
				{
					first = first.Rqai;
					count--;
				}
				count--;
			}
			else
				a(first);
		}

		/// <summary>
		/// Inserts value directly after A_0 without consulting the comparer, so the caller must
		/// keep the order. A null A_0 means insert at the front (before the first node), or a
		/// normal sorted insert when the list is empty.
		/// </summary>
		public virtual Nqab a(Nqab A_0, object A_1)
		{
			if (A_0 != null)
				return InsertBetween(A_1, A_0, A_0.Rqai);
			if (count != 0)
				return b(f(), A_1);
			return a(A_1);
		}

		/// <summary>
		/// Mirror of the method above: inserts before A_0, or after the last node when A_0 is null.
		/// </summary>
		public virtual Nqab b(Nqab A_0, object A_1)
		{
			if (A_0 != null)
				return InsertBetween(A_1, A_0.PqaM, A_0);
			if (count != 0)
				return a(Vjew(), A_1);
			return a(A_1);
		}

		/// <summary>
		/// Adds any missing top rows as empty sentinel pairs, then builds the tower bottom-up
		/// between left and right, climbing from each to the nearest node with an up link as the
		/// range removal does; returns the bottom node.
		/// </summary>
		private Nqab InsertBetween(object value, Nqab left, Nqab right)
		{
			int level = RandomLevel();
			Nqab lower = null;
			while (levelCount < level)
			{
				Nqab newHead = new Nqab(), newTail = new Nqab();
				newHead.Xqa7 = topHead;
				topHead.JqaN = newHead;
				topHead = newHead;
				newTail.Xqa7 = topTail;
				topTail.JqaN = newTail;
				topTail = newTail;
				newHead.Rqai = newTail;
				newTail.PqaM = newHead;
				levelCount++;
			}
			Nqab bottom = null;
			int inserted = 0;
			while (true)
			{
				Nqab node = new Nqab();
				node.uqak = value;
				node.PqaM = left;
				node.Rqai = right;
				left.Rqai = node;
				right.PqaM = node;
				if (lower != null)
				{
					node.Xqa7 = lower;
					lower.JqaN = node;
				}
				else
				{
					bottom = node;
				}
				lower = node;
				inserted++;
				if (inserted >= level)
				{
					count++;
					return bottom;
				}
				while (left.JqaN == null)
				{
					left = left.PqaM;
				}
				left = left.JqaN;
				while (right.JqaN == null)
				{
					right = right.Rqai;
				}
				right = right.JqaN;
			}
		}

		public virtual int d()
		{
			return count;
		}

		/// <summary>
		/// Expects the bottom node of a tower, as the insert methods return: it unlinks and clears
		/// that node, follows JqaN to the next level up and repeats, then drops emptied top rows.
		/// </summary>
		public virtual void a(Nqab node)
		{
			while (true)
			{
				Nqab previous = node.PqaM, next = node.Rqai, upper = node.JqaN;
				node.JqaN = null;
				node.PqaM = node.Rqai = node.Xqa7 = null;
				previous.Rqai = next;
				next.PqaM = previous;
				if (upper == null)
				{
					break;
				}
				node = upper;
			}
			ShrinkLevels();
			count--;
		}

		/// <summary>
		/// Drops top rows whose head links straight to their tail, always keeping at least one row,
		/// so searches do not start on empty levels.
		/// </summary>
		private void ShrinkLevels()
		{
			while (true)
			{
				if (levelCount <= 1)
					break;
				if (topHead.Rqai == topTail)
				{
					topTail = topTail.Xqa7;
					topHead = topHead.Xqa7;
					topTail.JqaN = topHead.JqaN = null;
					levelCount--;
				}
				else
					break;
			}
		}

		/// <summary>
		/// Resets to one empty row; the old upper sentinel rows are cut off by clearing the bottom
		/// sentinels' up links.
		/// </summary>
		public virtual void e()
		{
			count = 0;
			levelCount = 1;
			head.Rqai = tail;
			tail.PqaM = head;
			tail.JqaN = head.JqaN = null;
			topTail = tail;
			topHead = head;
		}

		/// <summary>
		/// Returns null when the next node is the tail sentinel, the only bottom node whose Rqai is
		/// null.
		/// </summary>
		public virtual Nqab b(Nqab node)
		{
			Nqab next = node.Rqai;
			if (next.Rqai == null)
			{
				return null;
			}
			return next;
		}

		public virtual Nqab c(Nqab node)
		{
			Nqab previous = node.PqaM;
			if (previous.PqaM == null)
			{
				return null;
			}
			return previous;
		}

		public virtual Nqab f()
		{
			return b(head);
		}

		public virtual Nqab Vjew()
		{
			return c(tail);
		}

		internal virtual IIterator BjeZ()
		{
			return new Cursor(this, head);
		}

		/// <summary>
		/// Exact lookup: moves right while value is greater, drops a row when it cannot, and on the
		/// bottom row checks the next node for equality; returns the first equal bottom node or
		/// null.
		/// </summary>
		public virtual Nqab b(object value)
		{
			Nqab position = topHead;
			while (true)
			{
				if (Compare(value, position.Rqai) > 0)
				{
					position = position.Rqai;
					continue;
				}
				if (position.Xqa7 != null)
				{
					position = position.Xqa7;
					continue;
				}
				if (Compare(value, position.Rqai) != 0)
				{
					return null;
				}
				return position.Rqai;
			}
		}

		/// <summary>
		/// Returns the last bottom node whose value is less than value, or null when there is none,
		/// because position is then the head sentinel, which has no PqaM.
		/// </summary>
		public virtual Nqab c(object value)
		{
			Nqab position = topHead;
			while (true)
			{
				if (Compare(value, position.Rqai) > 0)
				{
					position = position.Rqai;
					continue;
				}
				if (position.Xqa7 != null)
				{
					position = position.Xqa7;
					continue;
				}
				if (position.Rqai != null && position.PqaM != null)
				{
					return position;
				}
				return null;
			}
		}

		/// <summary>
		/// Mirror search from the tail side: the first bottom node whose value is greater than
		/// value, or null.
		/// </summary>
		public virtual Nqab d(object value)
		{
			Nqab position = topTail;
			while (true)
			{
				if (Compare(value, position.PqaM) < 0)
				{
					position = position.PqaM;
					continue;
				}
				if (position.Xqa7 != null)
				{
					position = position.Xqa7;
					continue;
				}
				if (position.Rqai != null && position.PqaM != null)
				{
					return position;
				}
				return null;
			}
		}

		/// <summary>
		/// Sentinels never reach the comparer: a head (no PqaM) ranks below any value and a tail
		/// (no Rqai) above it, which keeps every search inside its row.
		/// </summary>
		private int Compare(object value, Nqab node)
		{
			if (node.PqaM != null)
				if (node.Rqai != null)
					return comparer.Compare(value, node.uqak);
				else
					return -1;
			return 1;
		}

		public override string ToString()
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			builder.Append("SkipList{ size: ");
			builder.Append(d());
			builder.Append("; ");
			IIterator cursor = BjeZ();
			while (true)
			{
				if (!cursor.HasNext())
				{
					break;
				}
				object item = cursor.Next();
				builder.Append(item).Append(", ");
			}
			builder.Append("}");
			return builder.ToString();
		}

		/// <summary>
		/// Skip list cell: Rqai/PqaM link it along its row, JqaN/Xqa7 up and down, and uqak holds
		/// the value; a() and b() return the neighbour unless that neighbour is a sentinel.
		/// </summary>
		public class Nqab
		{
			internal Nqab Rqai;
			internal Nqab PqaM;
			internal Nqab JqaN;
			internal Nqab Xqa7;
			internal object uqak;
			public virtual Nqab a()
			{
				if (Rqai.Rqai != null)
				{
					return Rqai;
				}
				return null;
			}

			public virtual Nqab b()
			{
				if (PqaM.PqaM != null)
				{
					return PqaM;
				}
				return null;
			}

			public virtual object c()
			{
				return uqak;
			}
		}

		/// <summary>
		/// Iterator over bottom-row values in order, starting after the given node.
		/// </summary>
		private class Cursor : IIterator
		{
			private Nqab current;
			private readonly aqaU list;
			public Cursor(aqaU list, Nqab start)
			{
				this.list = list;
				current = this.list.b(start);
			}

			public virtual bool HasNext()
			{
				return current != null;
			}

			public virtual object Next()
			{
				object item = current.uqak;
				current = list.b(current);
				return item;
			}

			/// <summary>
			/// Removes the node that Next last returned: the one before current, or the last node
			/// once iteration has passed the end.
			/// </summary>
			public virtual void Remove()
			{
				list.a(current != null ? list.c(current) : list.Vjew());
			}
		}
	}

	/// <summary>
	/// Holds a shared current factory that starts as the parallel one; a(factory) swaps it for all
	/// later callers.
	/// </summary>
	internal abstract class rqag
	{
		public static readonly rqag vqa5 = new SequentialFactory();
		public static readonly rqag Lqao = new ParallelFactory();
		private static rqag current = Lqao;
		public static rqag a()
		{
			return current;
		}

		public static void a(rqag factory)
		{
			current = factory;
		}

		public abstract Lqsr njsl();
		private sealed class SequentialFactory : rqag
		{
			public override Lqsr njsl()
			{
				return new SequentialExecutor();
			}

			private class SequentialExecutor : Lqsr
			{
				/// <summary>
				/// Runs each task's TjWg in list order on the calling thread; every element must be
				/// a UVXA or the cast throws.
				/// </summary>
				public virtual void ljsV(System.Collections.Generic.IList<object> tasks)
				{
					IIterator cursor = mqf8.c(tasks);
					while (true)
					{
						if (!cursor.HasNext())
						{
							break;
						}
						((UVXA)cursor.Next()).TjWg();
					}
				}

				public virtual void qjsq()
				{
				}
			}
		}

		private class ParallelFactory : rqag
		{
			public override Lqsr njsl()
			{
				return new ParallelExecutor();
			}

			private class ParallelExecutor : Lqsr
			{
				private System.Threading.CancellationTokenSource cancellation;
				/// <summary>
				/// Starts one task per element and blocks until all finish; WaitAll rethrows task
				/// failures wrapped in an AggregateException.
				/// </summary>
				public virtual void ljsV(System.Collections.Generic.IList<object> tasks)
				{
					cancellation = new System.Threading.CancellationTokenSource();
					System.Threading.Tasks.TaskFactory factory = new System.Threading.Tasks.TaskFactory(cancellation.Token);
					System.Collections.Generic.List<System.Threading.Tasks.Task> running = new System.Collections.Generic.List<System.Threading.Tasks.Task>();
					foreach (object item in tasks)
					{
						UVXA task = item as UVXA;
						running.Add(factory.StartNew(() => { task.TjWg(); }, cancellation.Token));
					}
					System.Threading.Tasks.Task.WaitAll(running.ToArray());
				}

				/// <summary>
				/// Cancels and disposes the source from the latest ljsV call; the task bodies never
				/// check the token, so only tasks that have not yet started are affected.
				/// </summary>
				public virtual void qjsq()
				{
					if (cancellation != null)
					{
						cancellation.Cancel();
						cancellation.Dispose();
					}
				}
			}
		}
	}

	/// <summary>
	/// Stopwatch that sums time over start/stop cycles; stopped is the source of truth, and
	/// startTime only matters while running. ToString reads the total from gqw7.d() as
	/// milliseconds.
	/// </summary>
	internal class nqat
	{
		private long startTime;
		private long elapsed;
		private bool stopped;
		public nqat() : this(true)
		{
		}
		public nqat(bool start)
		{
			// Starts out stopped so that b() takes its starting branch.
			stopped = true;
			if (start)
			{
				b();
			}
		}

		/// <summary>
		/// Starting while already running does nothing, so the start time is not reset.
		/// </summary>
		public virtual void b()
		{
			if (stopped)
			{
				startTime = CurrentTime();
				stopped = false;
			}
		}

		/// <summary>
		/// Adds the open run to elapsed; stopping twice does nothing.
		/// </summary>
		public virtual void c()
		{
			if (!stopped)
			{
				elapsed += CurrentTime() - startTime;
				stopped = true;
			}
		}

		public virtual void d()
		{
			if (stopped)
			{
				b();
			}
			else
			{
				c();
			}
		}

		public virtual long e()
		{
			if (stopped)
			{
				return elapsed;
			}
			// While running, the total includes the current, still-open run.
			return elapsed + CurrentTime() - startTime;
		}

		public virtual bool f()
		{
			return !stopped;
		}

		public virtual bool g()
		{
			return stopped;
		}

		/// <summary>
		/// Zeroes the total and restarts the open run's clock without touching the stopped flag.
		/// </summary>
		public void fqaL()
		{
			elapsed = 0L;
			startTime = CurrentTime();
		}

		/// <summary>
		/// Splits the total into minutes, seconds and milliseconds; e.g. 125250 gives 2 minutes
		/// (120000), then 5 seconds, then 250 ms.
		/// </summary>
		public sealed override string ToString()
		{
			long total = e();
			long minutes = total / 60000L;
			long rest = total - 60000L * minutes;
			long seconds = rest / 1000L;
			long millis = rest - 1000L * seconds;
			return string.Empty + minutes.ToString() + " Minutes " + seconds.ToString() + " Seconds " + millis.ToString() + " Millisec.";
		}

		private long CurrentTime()
		{
			return gqw7.d();
		}
	}

	/// <summary>
	/// Tree node with a parent link (hqa8), two child links (LqaI, dqaf), data and a small signed
	/// tag; a and b also point the new child back at this node, while a replaced child keeps its
	/// old parent link.
	/// </summary>
	internal class kqaD
	{
		internal kqaD hqa8;
		internal kqaD LqaI;
		internal kqaD dqaf;
		internal object Uqaw;
		internal sbyte eqaZ;
		public kqaD(object data)
		{
			Uqaw = data;
		}

		internal virtual void a(kqaD child)
		{
			LqaI = child;
			if (child != null)
			{
				child.hqa8 = this;
			}
		}

		internal virtual void b(kqaD child)
		{
			dqaf = child;
			if (child != null)
			{
				child.hqa8 = this;
			}
		}

		public virtual kqaD a()
		{
			return LqaI;
		}

		public virtual kqaD b()
		{
			return dqaf;
		}

		public override string ToString()
		{
			// Throws when the data is null, since Uqaw.ToString() is called directly.
			return Uqaw.ToString() + " / " + eqaZ.ToString();
		}
	}
}
