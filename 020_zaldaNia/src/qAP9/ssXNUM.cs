/*
 * Implements a sorted map as a red-black binary search tree of Entry nodes, ordered by an optional
 * comparer or else by the keys' IComparable, plus a set built on top of it. Lookups walk down from
 * root by comparison. r4 either overwrites an existing entry's value or inserts a new red node and
 * rebalances with recoloring and rotations, while r5 unlinks a node and repairs colors. The key,
 * value and entry views hold a reference to the live map and read its root and size. TreeSet
 * stores each element as a key mapped to one shared marker object, and derives its Add and Remove
 * results by comparing the map's returned value with that marker.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace qAP9
{
	internal class TreeMap : fqIy, ICloneable
	{
		/// <summary>
		/// Top of the tree, null when the map is empty; rotations and deletions reassign it
		/// whenever the top node changes.
		/// </summary>
		internal TreeMap.Entry root;

		/// <summary>
		/// When null, keys are compared by casting the first key to IComparable, so stored keys
		/// must then implement it.
		/// </summary>
		private IComparer<object> comparer;

		internal int size = 0;

		public TreeMap()
		{
			size = 0;
			comparer = null;
		}

		public TreeMap(IComparer<object> comparer)
		{
			this.comparer = comparer;
			size = 0;
		}

		public TreeMap(IDictionary<object, object> map)
		{
			size = 0;
			comparer = null;
			r6(map);
		}

		/// <summary>
		/// Takes the source map's comparer so the copy orders keys the same way.
		/// </summary>
		public TreeMap(TreeMap map) : this(map.GetComparer())
		{
			r6(map);
		}

		/// <summary>
		/// Lifts the left child into node's place: the pivot's right subtree becomes node's left
		/// subtree, the pivot takes node's parent link or becomes root, and node becomes the
		/// pivot's right child. In-order key order is unchanged. Does nothing when node or its left
		/// child is null, so callers may pass a missing relative.
		/// </summary>
		public virtual void RotateRight(Entry node)
		{
			if (node == null)
			{
				return;
			}
			Entry pivot = LeftOf(node);
			if (pivot == null)
			{
				return;
			}
			node.SetLeft(RightOf(pivot));
			if (RightOf(pivot) != null)
			{
				RightOf(pivot).SetParent(node);
			}
			pivot.SetParent(ParentOf(node));
			if (ParentOf(node) == null)
			{
				root = pivot;
			}
			else if (node == RightOf(ParentOf(node)))
			{
				ParentOf(node).SetRight(pivot);
			}
			else
			{
				ParentOf(node).SetLeft(pivot);
			}
			pivot.SetRight(node);
			node.SetParent(pivot);
		}

		/// <summary>
		/// Mirror of RotateRight: the right child moves up and node becomes its left child.
		/// </summary>
		public virtual void RotateLeft(Entry node)
		{
			if (node == null)
			{
				return;
			}
			Entry pivot = RightOf(node);
			if (pivot == null)
			{
				return;
			}
			node.SetRight(LeftOf(pivot));
			if (LeftOf(pivot) != null)
			{
				LeftOf(pivot).SetParent(node);
			}
			pivot.SetParent(ParentOf(node));
			if (ParentOf(node) == null)
			{
				root = pivot;
			}
			else if (node == LeftOf(ParentOf(node)))
			{
				ParentOf(node).SetLeft(pivot);
			}
			else
			{
				ParentOf(node).SetRight(pivot);
			}
			pivot.SetLeft(node);
			node.SetParent(pivot);
		}

		/// <summary>
		/// The first entry becomes root directly, without the placement walk or rebalancing.
		/// </summary>
		private void Insert(Entry node)
		{
			if (root == null)
			{
				root = node;
				return;
			}
			InsertNode(node);
			FixAfterInsertion(node);
		}

		/// <summary>
		/// Chooses left when the new key compares lower and right otherwise, so an equal key would
		/// land right of its match. r4, the only caller of Insert, looks the key up first, so only
		/// new keys arrive here.
		/// </summary>
		private void InsertNode(Entry node)
		{
			Entry parent = null;
			Entry current = root;
			while (current != null)
			{
				parent = current;
				if (Compare(node, current) >= 0)
				{
					current = RightOf(current);
				}
				else
				{
					current = LeftOf(current);
				}
			}
			node.SetParent(parent);
			if (parent == null)
			{
				root = node;
				return;
			}
			if (Compare(node, parent) >= 0)
			{
				parent.SetRight(node);
			}
			else
			{
				parent.SetLeft(node);
			}
		}

		/// <summary>
		/// A node with two children is not unlinked itself: its in-order successor, which has no
		/// left child, donates its key and value and is the node actually removed. For example, if
		/// 5 has children 3 and 8 and 8 has left child 7, deleting 5 copies 7 into the old 5 node
		/// and unlinks the original 7 node. Returns the unlinked node, whose key may differ from
		/// the one asked for.
		/// </summary>
		private Entry DeleteNode(Entry node)
		{
			Entry removed;
			if (LeftOf(node) != null && RightOf(node) != null)
			{
				removed = Successor(node);
				node.SetKey(removed.rz());
				node.SetValue(removed.r0());
			}
			else
			{
				removed = node;
			}
			Entry replacement = LeftOf(removed) != null ? LeftOf(removed) : RightOf(removed);
			if (replacement != null)
			{
				replacement.SetParent(ParentOf(removed));
				if (ParentOf(removed) == null)
				{
					root = replacement;
				}
				else if (removed == LeftOf(ParentOf(removed)))
				{
					ParentOf(removed).SetLeft(replacement);
				}
				else
				{
					ParentOf(removed).SetRight(replacement);
				}
				// Removing a red node leaves every path's black count intact, so only a black
				// removal needs repair.
				if (IsBlack(removed))
				{
					FixAfterDeletion(replacement);
				}
			}
			else if (removed.IsRoot())
			{
				// A childless root leaves the tree empty.
				root = null;
			}
			else
			{
				// With no child to carry the missing black, the removed node itself stands in
				// during repair, so it stays linked until FixAfterDeletion returns and is only
				// then cut from its parent.
				if (IsBlack(removed))
				{
					FixAfterDeletion(removed);
				}
				if (ParentOf(removed) != null)
				{
					if (removed == LeftOf(ParentOf(removed)))
					{
						ParentOf(removed).SetLeft(null);
					}
					else if (removed == RightOf(ParentOf(removed)))
					{
						ParentOf(removed).SetRight(null);
					}
					removed.SetParent(null);
				}
			}
			return removed;
		}

		/// <summary>
		/// node carries an extra black up the tree. A red sibling is first rotated above the parent
		/// so the new sibling is black. A black sibling with two black children turns red and the
		/// problem moves to the parent. Otherwise one or two rotations push the extra black into
		/// the sibling's far child, and setting node to root ends the loop. Null children count as
		/// black through IsBlack.
		/// </summary>
		private void FixAfterDeletion(Entry node)
		{
			while (node != root && IsBlack(node))
			{
				if (node == LeftOf(ParentOf(node)))
				{
					Entry sibling = RightOf(ParentOf(node));
					if (IsRed(sibling))
					{
						SetBlack(sibling);
						SetRed(ParentOf(node));
						RotateLeft(ParentOf(node));
						sibling = RightOf(ParentOf(node));
					}
					if (IsBlack(LeftOf(sibling)) && IsBlack(RightOf(sibling)))
					{
						SetRed(sibling);
						node = ParentOf(node);
					}
					else
					{
						if (IsBlack(RightOf(sibling)))
						{
							SetBlack(LeftOf(sibling));
							SetRed(sibling);
							RotateRight(sibling);
							sibling = RightOf(ParentOf(node));
						}
						SetColor(sibling, IsRed(ParentOf(node)));
						SetBlack(ParentOf(node));
						SetBlack(RightOf(sibling));
						RotateLeft(ParentOf(node));
						node = root;
					}
				}
				else
				{
					// Mirror of the left-side case with left and right swapped.
					Entry sibling = LeftOf(ParentOf(node));
					if (IsRed(sibling))
					{
						SetBlack(sibling);
						SetRed(ParentOf(node));
						RotateRight(ParentOf(node));
						sibling = LeftOf(ParentOf(node));
					}
					if (IsBlack(LeftOf(sibling)) && IsBlack(RightOf(sibling)))
					{
						SetRed(sibling);
						node = ParentOf(node);
					}
					else
					{
						if (IsBlack(LeftOf(sibling)))
						{
							SetBlack(RightOf(sibling));
							SetRed(sibling);
							RotateLeft(sibling);
							sibling = LeftOf(ParentOf(node));
						}
						SetColor(sibling, IsRed(ParentOf(node)));
						SetBlack(ParentOf(node));
						SetBlack(LeftOf(sibling));
						RotateRight(ParentOf(node));
						node = root;
					}
				}
			}
			// A red node where the loop stops absorbs the extra black by turning black; when the
			// loop reaches root, root is painted black.
			SetBlack(node);
		}

		/// <summary>
		/// These helpers accept null: a null node has no relatives, counts as black, and ignores
		/// color changes, so the balancing code can probe missing nodes without checks.
		/// </summary>
		internal static Entry LeftOf(Entry node)
		{
			if (node != null)
			{
				return node.GetLeft();
			}
			return null;
		}

		internal static Entry RightOf(Entry node)
		{
			if (node != null)
			{
				return node.GetRight();
			}
			return null;
		}

		private static Entry ParentOf(Entry node)
		{
			if (node != null)
			{
				return node.GetParent();
			}
			return null;
		}

		private static bool IsRed(Entry node)
		{
			return node != null && node.IsRed();
		}

		private static bool IsBlack(Entry node)
		{
			return node == null || node.IsBlack();
		}

		public virtual void SetColor(Entry node, bool red)
		{
			if (red)
			{
				SetRed(node);
			}
			else
			{
				SetBlack(node);
			}
		}

		/// <summary>
		/// Returns the next larger entry, or null for the largest. With a right subtree it is that
		/// subtree's leftmost node; otherwise it climbs while coming from a right child. If 5 has
		/// left child 3 whose right child is 4, the successor of 4 climbs past 3 and returns 5.
		/// </summary>
		private static Entry Successor(Entry node)
		{
			Entry right = node.GetRight();
			if (right != null)
			{
				return Leftmost(right);
			}
			Entry parent = node.GetParent();
			while (parent != null && node == parent.GetRight())
			{
				node = parent;
				parent = parent.GetParent();
			}
			return parent;
		}

		/// <summary>
		/// A null start returns null because RightOf accepts null.
		/// </summary>
		private static Entry Rightmost(Entry node)
		{
			while (true)
			{
				if (RightOf(node) != null)
				{
					node = RightOf(node);
					continue;
				}
				break;
			}
			return node;
		}

		/// <summary>
		/// Reads GetLeft directly, so node must not be null.
		/// </summary>
		private static Entry Leftmost(Entry node)
		{
			while (true)
			{
				if (node.GetLeft() != null)
				{
					node = node.GetLeft();
					continue;
				}
				break;
			}
			return node;
		}

		private int Compare(Entry first, Entry second)
		{
			return Compare(first.rz(), second.rz());
		}

		/// <summary>
		/// Two Entry arguments are compared by their keys. Otherwise the comparer decides; without
		/// one, the first key is cast to IComparable, which throws InvalidCastException for a key
		/// that does not implement it.
		/// </summary>
		private int Compare(object first, object second)
		{
			if (first is Entry && second is Entry)
			{
				return Compare((Entry)first, (Entry)second);
			}
			if (comparer != null)
			{
				return comparer.Compare(first, second);
			}
			return ((IComparable)first).CompareTo(second);
		}

		/// <summary>
		/// The new node is made red, then red-parent conflicts are removed climbing upward. With a
		/// red uncle, parent and uncle turn black and the grandparent red, and the check repeats
		/// from the grandparent. With a black or missing uncle, an inner child is first rotated to
		/// the outer position, then the parent turns black, the grandparent red, and the
		/// grandparent rotates down.
		/// </summary>
		private void FixAfterInsertion(Entry node)
		{
			SetRed(node);
			while (node != null && node != root && IsRed(ParentOf(node)))
			{
				if (ParentOf(node) == LeftOf(ParentOf(ParentOf(node))))
				{
					Entry uncle = RightOf(ParentOf(ParentOf(node)));
					if (IsRed(uncle))
					{
						SetBlack(ParentOf(node));
						SetBlack(uncle);
						SetRed(ParentOf(ParentOf(node)));
						node = ParentOf(ParentOf(node));
					}
					else
					{
						if (node == RightOf(ParentOf(node)))
						{
							node = ParentOf(node);
							RotateLeft(node);
						}
						SetBlack(ParentOf(node));
						SetRed(ParentOf(ParentOf(node)));
						RotateRight(ParentOf(ParentOf(node)));
					}
				}
				else
				{
					// Mirror of the case above, for a parent that is not a left child.
					Entry uncle = LeftOf(ParentOf(ParentOf(node)));
					if (IsRed(uncle))
					{
						SetBlack(ParentOf(node));
						SetBlack(uncle);
						SetRed(ParentOf(ParentOf(node)));
						node = ParentOf(ParentOf(node));
					}
					else
					{
						if (node == LeftOf(ParentOf(node)))
						{
							node = ParentOf(node);
							RotateRight(node);
						}
						SetBlack(ParentOf(node));
						SetRed(ParentOf(ParentOf(node)));
						RotateLeft(ParentOf(ParentOf(node)));
					}
				}
			}
			// The root is painted black after rebalancing, undoing any red the recoloring case set
			// on it.
			SetBlack(root);
		}

		private static void SetBlack(Entry node)
		{
			if (node != null)
			{
				node.MakeBlack();
			}
		}

		private static void SetRed(Entry node)
		{
			if (node != null)
			{
				node.MakeRed();
			}
		}

		public override int Count
		{
			get
			{
				return size;
			}
		}

		/// <summary>
		/// Comparison failures on keys that cannot be compared with stored ones are reported as
		/// absent rather than thrown.
		/// </summary>
		public override bool ContainsKey(object key)
		{
			try
			{
				return GetEntry(key) != null;
			}
			catch (InvalidCastException)
			{
				return false;
			}
			catch (ArgumentException)
			{
				return false;
			}
		}

		/// <summary>
		/// Values are not ordered, so this visits nodes with an explicit stack until one matches. A
		/// match is the same reference or value.Equals, so a null value matches only a stored null.
		/// </summary>
		public override bool r2(object value)
		{
			Entry node = root;
			if (node != null)
			{
				Lqf3 stack = new Lqf3(16);
				stack.Add(node);
				while (!stack.rr())
				{
					Entry current = (Entry)stack.rm(stack.Count - 1);
					if (current.r0() == value)
					{
						return true;
					}
					if (value != null && value.Equals(current.r0()))
					{
						return true;
					}
					Entry left = current.GetLeft();
					if (left != null)
					{
						stack.Add(left);
					}
					Entry right = current.GetRight();
					if (right != null)
					{
						stack.Add(right);
					}
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// Returns null both for a missing key and for a key stored with a null value.
		/// </summary>
		public override object r3(object key)
		{
			YqwA entry = GetEntry(key);
			if (entry != null)
			{
				return entry.r0();
			}
			return null;
		}

		/// <summary>
		/// Lower keys go left, higher go right, a zero comparison returns that node, and running
		/// off the tree yields null.
		/// </summary>
		internal Entry GetEntry(object key)
		{
			for (Entry node = root; node != null; )
			{
				int result = Compare(key, node.rz());
				if (result < 0)
				{
					node = LeftOf(node);
					continue;
				}
				if (result != 0)
				{
					node = RightOf(node);
					continue;
				}
				return node;
			}
			return null;
		}

		public virtual IComparer<object> GetComparer()
		{
			return comparer;
		}

		public virtual object FirstKey()
		{
			Entry first = root != null ? Leftmost(root) : null;
			if (first != null)
			{
				return first.rz();
			}
			return null;
		}

		public virtual object LastKey()
		{
			Entry last = root;
			last = Rightmost(last);
			if (last != null)
			{
				return last.rz();
			}
			return null;
		}

		/// <summary>
		/// An existing key keeps its node, with its value overwritten in place, and the old value
		/// is returned. A new key gets a fresh red, unlinked entry, and size grows by one; the null
		/// returned for it is also what replacing a null value returns.
		/// </summary>
		public override object r4(object key, object value)
		{
			Entry entry = GetEntry(key);
			if (entry != null)
			{
				object previous = entry.r0();
				entry.SetValue(value);
				return previous;
			}
			Insert(new Entry(key, value, null, null, null, true));
			this.size++;
			return null;
		}

		/// <summary>
		/// Reads the value before RemoveEntry, because DeleteNode may overwrite this entry with its
		/// successor's key and value.
		/// </summary>
		public override object r5(object key)
		{
			Entry entry = GetEntry(key);
			if (entry != null)
			{
				object value = entry.r0();
				RemoveEntry(entry);
				return value;
			}
			return null;
		}

		/// <summary>
		/// Returns the node DeleteNode unlinked, not necessarily the entry passed in.
		/// </summary>
		internal object RemoveEntry(Entry entry)
		{
			Entry removed = DeleteNode(entry);
			this.size--;
			return removed;
		}

		public override void Clear()
		{
			root = null;
			size = 0;
		}

		/// <summary>
		/// The base clone's root and size are reset so the copy holds none of this map's nodes
		/// before r6 is given this map.
		/// </summary>
		public override object Clone()
		{
			TreeMap copy = (TreeMap)base.Clone();
			copy.comparer = comparer;
			copy.root = null;
			copy.size = 0;
			copy.r6(this);
			return copy;
		}

		/// <summary>
		/// Created on first access, cached in the base field and reused; it reads the map live, so
		/// later changes show through it.
		/// </summary>
		public override ICollection<object> Keys
		{
			get
			{
				if (dqIS == null)
				{
					dqIS = new KeySet(this);
				}
				return dqIS;
			}
		}

		public override ICollection<object> Values
		{
			get
			{
				if (AqI4 == null)
				{
					AqI4 = new ValueCollection(this);
				}
				return AqI4;
			}
		}

		/// <summary>
		/// Unlike Keys and Values, a new EntrySet is made on each call.
		/// </summary>
		public override ISet<object> r7()
		{
			return new EntrySet(this);
		}

		/// <summary>
		/// Contains runs the full-tree scan in r2, and iteration wraps an entry iterator, yielding
		/// values in entry order.
		/// </summary>
		private class ValueCollection : JqIB
		{
			private readonly TreeMap map;

			public override bool Contains(object value)
			{
				return map.r2(value);
			}

			public override IIterator ri()
			{
				return new ValueIterator(new EntryIterator(map, map.root));
			}

			public override int Count
			{
				get
				{
					return map.size;
				}
			}

			internal ValueCollection(TreeMap map)
			{
				this.map = map;
			}

			private sealed class ValueIterator : NqfG
			{
				public ValueIterator(EntryIterator entries) : base(entries)
				{
				}

				public override object Next()
				{
					return ((YqwA)oqfP.Next()).r0();
				}
			}
		}

		/// <summary>
		/// SetLeft and SetRight also point the child's parent back at this node, but SetParent
		/// alone leaves the parent's child links unchanged, so callers relinking nodes set both
		/// sides.
		/// </summary>
		public class Entry : YqwA
		{
			private object key;

			private object value;

			private Entry parent;

			private Entry left;

			private Entry right;

			private bool red;

			public Entry(object key, object value, Entry parent, Entry left, Entry right, bool red)
			{
				this.key = key;
				this.value = value;
				this.parent = parent;
				this.left = left;
				this.right = right;
				if (left != null)
				{
					left.parent = this;
				}
				if (right != null)
				{
					right.parent = this;
				}
				this.red = red;
			}

			public virtual Entry GetParent()
			{
				return parent;
			}

			public virtual void SetParent(Entry node)
			{
				parent = node;
			}

			public virtual Entry GetLeft()
			{
				return left;
			}

			public virtual void SetLeft(Entry node)
			{
				left = node;
				if (node != null)
				{
					node.SetParent(this);
				}
			}

			public virtual Entry GetRight()
			{
				return right;
			}

			public virtual void SetRight(Entry node)
			{
				right = node;
				if (node != null)
				{
					node.SetParent(this);
				}
			}

			public virtual object rz()
			{
				return key;
			}

			/// <summary>
			/// Changing a linked node's key can break tree order; DeleteNode calls it only to move
			/// a successor's key into a node that keeps its position.
			/// </summary>
			public virtual void SetKey(object newKey)
			{
				key = newKey;
			}

			public virtual object r0()
			{
				return value;
			}

			public virtual void SetValue(object newValue)
			{
				value = newValue;
			}

			public virtual bool IsRed()
			{
				return red;
			}

			public virtual bool IsBlack()
			{
				return !red;
			}

			public virtual void MakeRed()
			{
				red = true;
			}

			public virtual void MakeBlack()
			{
				red = false;
			}

			public virtual bool IsRoot()
			{
				return parent == null;
			}

			public virtual bool IsLeaf()
			{
				return left == null && right == null;
			}

			public override string ToString()
			{
				return "[ " + key + " -> " + value + " ]";
			}

			public override bool Equals(object other)
			{
				return base.Equals(other);
			}

			public override int GetHashCode()
			{
				return base.GetHashCode();
			}
		}

		private class EntrySet : Hqfh
		{
			private readonly TreeMap map;

			public override IIterator ri()
			{
				return new EntryIterator(map, map.root);
			}

			public override int Count
			{
				get
				{
					return map.size;
				}
			}

			/// <summary>
			/// An entry is present when its key is found and the values match by Equals, with null
			/// matching only null; anything that is not a YqwA is absent.
			/// </summary>
			public override bool Contains(object item)
			{
				if (item is YqwA)
				{
					YqwA entry = (YqwA)item;
					YqwA stored = map.GetEntry(entry.rz());
					if (stored == null)
					{
						return false;
					}
					object value = entry.r0();
					object storedValue = stored.r0();
					if (value == null)
					{
						return storedValue == null;
					}
					return value.Equals(storedValue);
				}
				return false;
			}

			internal EntrySet(TreeMap map)
			{
				this.map = map;
			}
		}

		private class KeySet : Hqfh
		{
			private readonly TreeMap map;

			public override IIterator ri()
			{
				return new KeyIterator(new EntryIterator(map, map.root));
			}

			public override int Count
			{
				get
				{
					return map.size;
				}
			}

			public override bool Contains(object key)
			{
				return map.ContainsKey(key);
			}

			internal KeySet(TreeMap map)
			{
				this.map = map;
			}

			private sealed class KeyIterator : NqfG
			{
				public KeyIterator(EntryIterator entries) : base(entries)
				{
				}

				public override object Next()
				{
					return ((YqwA)oqfP.Next()).rz();
				}
			}
		}

		/// <summary>
		/// Fills pending once, at construction, so nodes inserted afterwards are not returned.
		/// </summary>
		private class EntryIterator : IIterator
		{
			private bool removed;

			private Entry current;

			private IList<object> pending = new Lqf3();

			private readonly TreeMap map;

			internal EntryIterator(TreeMap map, Entry start)
			{
				this.map = map;
				Collect(start);
			}

			/// <summary>
			/// Walks down left links pushing each node onto stack; when the walk falls off a left
			/// edge, it takes the node at the stack's last slot, inserts it at the front of
			/// pending, and continues into that node's right subtree. Because each collected node
			/// goes to index 0, the first one collected ends up in pending's last slot, which Next
			/// reads.
			/// </summary>
			private void Collect(Entry start)
			{
				IList<object> stack = new Lqf3();
				Entry node = start;
				while (!mqf8.b<object>((ICollection<object>)stack) || node != null)
				{
					if (node == null)
					{
						node = (Entry)mqf8.a<object>(stack, stack.Count - 1);
						pending.Insert(0, (object)node);
						node = TreeMap.RightOf(node);
						continue;
					}
					stack.Add((object)node);
					node = TreeMap.LeftOf(node);
				}
			}

			public virtual bool HasNext()
			{
				return !mqf8.b<object>((ICollection<object>)pending);
			}

			/// <summary>
			/// Clears the removed flag so Remove is allowed once for the returned entry; throws
			/// InvalidOperationException when HasNext is false.
			/// </summary>
			public virtual object Next()
			{
				removed = false;
				if (!this.HasNext())
				{
					throw new InvalidOperationException();
				}
				current = (Entry)mqf8.a<object>(pending, pending.Count - 1);
				return current;
			}

			/// <summary>
			/// When current has two children, DeleteNode copies its successor's key and value into
			/// current and unlinks the successor node instead. The last slot of pending, which Next
			/// reads next, is then pointed at current, which now carries the successor's data,
			/// rather than at the unlinked node.
			/// </summary>
			public virtual void Remove()
			{
				if (removed)
				{
					throw new InvalidOperationException("Iterator not moved yet or current item already removed");
				}
				bool twoChildren = TreeMap.LeftOf(current) != null && TreeMap.RightOf(current) != null;
				map.RemoveEntry(current);
				if (twoChildren)
				{
					pending[pending.Count - 1] = current;
				}
				removed = true;
			}
		}
	}
	internal class TreeSet : Hqfh, ISortedSet, ISet<object>, ICollection<object>, IEnumerable<object>, IEnumerable, ICloneable
	{
		/// <summary>
		/// Shared marker stored as every element's value; Add and Remove compare the map's returned
		/// value against it by reference.
		/// </summary>
		private static readonly object Present = new object();

		private TreeMap map;

		public TreeSet()
		{
			map = new TreeMap();
		}

		public TreeSet(ICollection<object> collection) : this()
		{
			ro(collection);
		}

		public TreeSet(IComparer<object> comparer)
		{
			map = new TreeMap(comparer);
		}

		/// <summary>
		/// Takes the source set's comparer so elements keep the same order.
		/// </summary>
		public TreeSet(ISortedSet sortedSet) : this(sortedSet.GetComparer())
		{
			ro(sortedSet);
		}

		public override bool Add(object o)
		{
			// r4 returns the marker when the element was already stored and null when it was
			// added, so true means newly added.
			return map.r4(o, Present) != Present;
		}

		public override void Clear()
		{
			map.Clear();
		}

		/// <summary>
		/// MemberwiseClone alone would share the map, so the copy gets its own cloned map.
		/// </summary>
		public virtual object Clone()
		{
			TreeSet copy = (TreeSet)MemberwiseClone();
			copy.map = (TreeMap)map.Clone();
			return copy;
		}

		public override bool Contains(object o)
		{
			return map.ContainsKey(o);
		}

		public virtual IComparer<object> GetComparer()
		{
			return map.GetComparer();
		}

		public virtual object First()
		{
			return map.FirstKey();
		}

		public virtual object Last()
		{
			return map.LastKey();
		}

		public override bool rr()
		{
			return map.r1();
		}

		public override IIterator ri()
		{
			return mqf8.c<object>(map.Keys);
		}

		public override bool Remove(object o)
		{
			// r5 returns the marker only when the element was stored, so true means it was
			// removed.
			return map.r5(o) == Present;
		}

		public override int Count
		{
			get
			{
				return map.Count;
			}
		}
	}
}
