/*
 * Keeps a tree of items in which every level is its own observable list, so bound views can watch
 * any level for adds, removes, replacements and resets. Each item is mapped through an
 * IRemovableMap to a private node that holds its parent, its cell in the parent's child list and
 * its own children. Most public methods resolve that node by item and throw ArgumentException for
 * unknown items. Structural changes go through the node's SetParentNode, which keeps the parent's
 * list and the node's back-pointers in step. Changes are then reported as collection events on the
 * affected level's node, where it has listeners, and as hierarchy-wide ItemAdded, ItemRemoved,
 * ItemMoved or ItemChanged events.
 */
namespace zaldaNia.jalsaTro.UI.Model
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Collections;
	using System.Collections.Specialized;
	using zaldaNia.Support;
	using zaldaNia.Canvas.Model;

	/// <summary>
	/// This class implements an <see cref="IHierarchy{T}"/> of T items whose levels are
	/// observable lists implementing <see cref="INotifyCollectionChanged"/> and
	/// <see cref="INotifyPropertyChanged"/>.
	/// <para>
	/// This list is observable at all of its levels.
	/// </para>
	/// <para>
	/// All list methods apply only to the level identified by the item.
	/// </para>
	/// </summary>
	public class ItemHierarchy<T> : IHierarchy<T>, IEnumerable<T>, ITreeChildProvider<T> where T : class
	{
		private class HierarchyNode : INotifyCollectionChanged, INotifyPropertyChanged, IEnumerable<T>
		{

			/// <summary>
			/// Shared enumerator handed out for childless levels, so enumerating an empty level
			/// allocates nothing.
			/// </summary>
			static readonly IEnumerator<HierarchyNode> empty = EmptyEnumerator<HierarchyNode>.Instance;
			/// <summary>
			/// One cached argument instance is reused for every Count notification.
			/// </summary>
			static readonly PropertyChangedEventArgs _CountChangedEventArgs = new PropertyChangedEventArgs("Count");
			/// <summary>
			/// This node's level, holding the ordered child nodes; its UserObject is copied from
			/// the father's list on attach and cleared on detach, so attached levels carry the
			/// object set on the root's level.
			/// </summary>
			internal CellList<HierarchyNode> children = new CellList<HierarchyNode>();
			private readonly T item;
			/// <summary>
			/// Handle of this node's cell in the father's list, letting removal and index lookup
			/// work by cell instead of searching the list.
			/// </summary>
			private ListCell<HierarchyNode> index;
			private HierarchyNode father;
			/// <summary>
			/// Leaf flag alone; the node counts as a leaf only while it is also childless.
			/// </summary>
			private bool leaf = true;

			internal HierarchyNode(T item)
			{
				this.item = item;
			}

			internal T Item
			{
				get { return item; }
			}

			internal bool IsLeaf2
			{
				// A node with children is never reported as a leaf, even while its flag is still
				// true.
				get { return leaf && (children == null || children.Count == 0); }
			}

			internal void SetLeafAllowed(bool value)
			{
				leaf = value;
			}

			/// <summary>
			/// Returns the sibling index of this node within its parent's children collection.
			/// </summary>
			internal int IndexInParent
			{
				// The root has no father and reports -1.
				get { return father == null ? -1 : father.children.GetIndex(index); }
			}

			internal HierarchyNode CreateChild(T child)
			{
				// The new node is attached through SetParentNode, which appends it, so it becomes
				// the last child.
				HierarchyNode node = new HierarchyNode(child);
				if (children == null)
				{
					children = new CellList<HierarchyNode>();
					children.UserObject = father.children.UserObject;
				}
				node.SetParentNode(this);
				return node;
			}

			internal HierarchyNode Parent
			{
				get { return father; }
			}

			internal void SetParentNode(HierarchyNode value)
			{
				// Reattaching to the current father does nothing, so the node keeps its position.
				if (father != value)
				{
					//  remove from old father
					if (father != null)
					{
						// Detaching clears the cell handle and father together, so no stale handle
						// into the old list remains.
						father.children.RemoveCell(index);
						index = null;
						father = null;
						if (children != null)
						{
							children.UserObject = null;
						}
					}
					//  add to new father;
					if (value != null)
					{
						// AddLast appends, so a newly attached or moved node always becomes the
						// last sibling.
						index = value.children.AddLast(this);
						father = value;
						if (children != null)
						{
							children.UserObject = father.children.UserObject;
						}
					}
				}
			}


			internal int ChildCount
			{
				get { return children == null ? 0 : children.Count; }
			}

			internal IEnumerator<HierarchyNode> GetChildEnumerator()
			{
				return children != null && children.Count > 0 ? children.GetEnumerator() : empty;
			}

			internal IEnumerable<T> GetChildItems()
			{
				if (children == null)
				{
					children = new CellList<HierarchyNode>();
					children.UserObject = father.children.UserObject;
				}
				// The node itself is returned instead of a copy, so a caller gets a live level it
				// can subscribe to through this node's change events.
				return this;
			}

			#region Change notification

			internal void ClearParent()
			{
				SetParentNode(null);
			}

			/// <summary>
			/// Sends a CollectionChanged notification of type Add with the given parameters.
			/// </summary>
			internal void NotifyItemAdded(T newItem, int index)
			{
				if (CollectionChanged != null)
				{
					CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, newItem, index));
				}
				if (PropertyChanged != null)
				{
					// notify of count change
					PropertyChanged(this, _CountChangedEventArgs);
				}
			}

			/// <summary>
			/// Sends a CollectionChanged notification of type Remove with the given parameters.
			/// </summary>
			internal void NotifyItemRemoved(T oldItem, int index)
			{
				if (CollectionChanged != null)
				{
					CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, oldItem, index));
				}
				if (PropertyChanged != null)
				{
					// notify of count change
					PropertyChanged(this, _CountChangedEventArgs);
				}
			}

			/// <summary>
			/// Sends a CollectionChanged notification of type Replace with the given parameters.
			/// </summary>
			internal void NotifyItemReplaced(T newItem, T oldItem, int index)
			{
				if (CollectionChanged != null)
				{
					// Replace leaves the count unchanged, so unlike Add, Remove and Reset it
					// raises no Count notification.
					CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, oldItem, newItem, index));
				}
			}

			/// <summary>
			/// Sends a CollectionChanged notification of type Reset with the given parameters.
			/// </summary>
			internal void NotifyReset()
			{
				if (CollectionChanged != null)
				{
					CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
				}
				if (PropertyChanged != null)
				{
					// notify of count change
					PropertyChanged(this, _CountChangedEventArgs);
				}
			}

			internal bool HasChangeListeners()
			{
				// Lets callers skip computing sibling indices when nobody watches this level.
				return CollectionChanged != null || PropertyChanged != null;
			}

			public event NotifyCollectionChangedEventHandler CollectionChanged;
			public event PropertyChangedEventHandler PropertyChanged;
			#endregion

			IEnumerator<T> IEnumerable<T>.GetEnumerator()
			{
				return new NodeItemEnumerator(GetChildEnumerator());
			}

			public IEnumerator GetEnumerator()
			{
				return new NodeItemEnumerator(GetChildEnumerator());
			}
		}

		private HierarchyNode anchor;
		/// <summary>
		/// Maps each item to its node; an item not in the hierarchy reads as null, which Contains
		/// and GetNode rely on.
		/// </summary>
		private IRemovableMap<T, object> mapper;
		/// <summary>
		/// Backing delegates for the explicitly implemented events below.
		/// </summary>
		private ItemEventHandler<T> itemAdded;
		private ItemEventHandler<T> itemRemoved;
		private ItemEventHandler<T> itemMoved;
		private ItemEventHandler<T> itemChanged;

		public ItemHierarchy(T rootValue) : this(rootValue, new DefaultKeyMap<T, object>())
		{
		}

		public ItemHierarchy(T rootValue, IRemovableMap<T, object> mapper)
		{
			if (mapper == null)
			{
				throw new ArgumentNullException("mapper", "mapper cannot be null!");
			}
			this.mapper = mapper;
			HierarchyNode root = new HierarchyNode(rootValue);
			// The hierarchy becomes the UserObject of the root's level and is passed on to each
			// level attached beneath it.
			root.children.UserObject = this;

			// The root's flag is false, so it is never a leaf and accepts children without leaf
			// conversion.
			root.SetLeafAllowed(false);
			anchor = root;
			Map(rootValue, root);
		}

		#region Change notification

		/// <summary>
		/// Broadcasts the <see cref="ItemAdded"/> event
		/// to its observers.
		/// </summary>
		protected virtual void OnItemAdded(T item, T parent)
		{
			if (itemAdded != null)
			{
				itemAdded(this, HierarchyEventArgs<T>.CreateItemAdded(item, parent));
			}
		}

		/// <summary>
		/// Broadcasts the <see cref="ItemRemoved"/> event
		/// to its observers.
		/// </summary>
		protected virtual void OnItemRemoved(T item, T oldParent)
		{
			if (itemRemoved != null)
			{
				itemRemoved(this, HierarchyEventArgs<T>.CreateItemRemoved(item, oldParent));
			}
		}

		/// <summary>
		/// Broadcasts the <see cref="ItemMoved"/> event
		/// to its observers.
		/// </summary>
		protected virtual void OnItemMoved(T item, T oldParent, T newParent)
		{
			if (itemMoved != null)
			{
				itemMoved(this, HierarchyEventArgs<T>.CreateItemMoved(item, oldParent, newParent));
			}
		}

		/// <summary>
		/// Broadcasts the <see cref="ItemChanged"/> event
		/// to its observers.
		/// </summary>
		protected virtual void OnItemChanged(T item, T parent)
		{
			if (itemChanged != null)
			{
				itemChanged(this, HierarchyEventArgs<T>.CreateItemChanged(item, parent));
			}
		}

		/// <summary>
		/// Gets the item at the root of this hierarchy.
		/// </summary>
		public T Root
		{
			get
			{
				return anchor.Item;
			}
		}


		public event ItemEventHandler<T> ItemAdded
		{
			add { itemAdded = (ItemEventHandler<T>)Delegate.Combine(itemAdded, value); }
			remove { itemAdded = (ItemEventHandler<T>)Delegate.Remove(itemAdded, value); }
		}

		public event ItemEventHandler<T> ItemRemoved
		{
			add { itemRemoved = (ItemEventHandler<T>)Delegate.Combine(itemRemoved, value); }
			remove { itemRemoved = (ItemEventHandler<T>)Delegate.Remove(itemRemoved, value); }
		}

		public event ItemEventHandler<T> ItemMoved
		{
			add { itemMoved = (ItemEventHandler<T>)Delegate.Combine(itemMoved, value); }
			remove { itemMoved = (ItemEventHandler<T>)Delegate.Remove(itemMoved, value); }
		}

		/// <summary>
		/// Fires the collection changed notifications.
		/// </summary>
		public void PublishItemChanged(T item)
		{
			HierarchyNode node = GetNode(item);
			HierarchyNode father = node.Parent;
			if (father.HasChangeListeners())
			{
				// A Replace whose old and new item are the same item, at its current index, lets
				// bound lists refresh that entry in place.
				father.NotifyItemReplaced(item, item, node.IndexInParent);
			}
			OnItemChanged(item, node.Parent.Item);
		}

		public event ItemEventHandler<T> ItemChanged
		{
			add { itemChanged = (ItemEventHandler<T>)Delegate.Combine(itemChanged, value); }
			remove { itemChanged = (ItemEventHandler<T>)Delegate.Remove(itemChanged, value); }
		}

		#endregion

		public bool Contains(T item)
		{
			return mapper[item] != null;
		}

		public virtual void SetLeaf(T item, bool leaf)
		{
			HierarchyNode node = GetNode(item);
			// The effective leaf state (flag and children) is compared, not the flag alone.
			bool oldLeaf = node.IsLeaf2;
			if (oldLeaf != leaf)
			{
				// A node with children cannot become a leaf; clearing the flag is always allowed.
				if (node.ChildCount > 0 && leaf)
				{
					throw new InvalidOperationException("Cannot set the type of the item leaf as long as it has children.");
				}
				node.SetLeafAllowed(leaf);
				// The effective state is rechecked after the flag changes, and nothing is reported
				// if it stayed the same.
				if (node.IsLeaf2 == oldLeaf)
				{
					return;
				}
				HierarchyNode father = node.Parent;
				if (father.HasChangeListeners())
				{
					father.NotifyItemReplaced(item, item, node.IndexInParent);
				}
				PublishItemChanged(item);
			}
		}

		public IEnumerable<T> GetChildren(T item)
		{
			// The returned wrapper resolves the node on each enumeration, so an item removed later
			// makes enumeration throw ArgumentException.
			return new ChildItemsEnumerable(this, item);
		}

		IEnumerable<T> ITreeChildProvider<T>.GetChildren(T item)
		{
			// This explicit version returns the observable node itself, so tree consumers can
			// listen to that level.
			return GetNode(item).GetChildItems();
		}

		private HierarchyNode GetNode(T item)
		{
			HierarchyNode node = (HierarchyNode)mapper[item];
			if (node == null)
			{
				throw new ArgumentException("Item is not in this hierarchy.", "item");
			}
			return node;
		}

		public virtual void AddChild(T parent, T child)
		{
			// An item may appear only once anywhere in the tree.
			if (mapper[child] != null)
			{
				throw new InvalidOperationException("Item is already bound in hierarchy.");
			}
			HierarchyNode parentNode = GetNode(parent);
			// A leaf parent is first converted into a container, raising its own change
			// notifications, before the child appears.
			if (parentNode.IsLeaf2)
			{
				SetLeaf(parent, false);
			}
			// The child is appended; for a parent that already has 2 children it lands at index 2,
			// which is ChildCount - 1 after the append.
			HierarchyNode childNode = parentNode.CreateChild(child);
			Map(child, childNode);
			OnItemAdded(child, parent);

			// alert observers
			parentNode.NotifyItemAdded(child, parentNode.ChildCount - 1);
		}

		public virtual void Remove(T child)
		{
			HierarchyNode childNode = GetNode(child);
			HierarchyNode father = childNode.Parent;
			if (father.HasChangeListeners())
			{
				// The index is taken before any moves; promoted grandchildren are appended after
				// it, so it stays valid until the child is detached.
				int index = childNode.IndexInParent;
				// The removed node's children are promoted to its father instead of being removed
				// with it.
				if (childNode.children != null && childNode.children.Count > 0)
				{
					int movedIndex = father.ChildCount;
					// The list is copied because SetParentNode removes each grandchild from
					// childNode.children during the loop. Example: father [A, B] and removing A
					// with [x, y] gives x at 2 and y at 3, then A removed at 0, leaving [B, x, y].
					foreach (HierarchyNode grandChild in new List<HierarchyNode>(childNode.children))
					{
						grandChild.SetParentNode(father);
						father.NotifyItemAdded(grandChild.Item, movedIndex++);
						OnItemMoved(grandChild.Item, child, father.Item);
					}
				}
				if (childNode.HasChangeListeners())
				{
					// Reset tells listeners on the removed node's own level that it is now empty.
					childNode.NotifyReset();
				}
				childNode.ClearParent();
				Unmap(child);
				father.NotifyItemRemoved(child, index);
				OnItemRemoved(child, father.Item);
			}
			else
			{
				// Same steps as above, without the father's level notifications, since nobody
				// listens there.
				if (childNode.children != null && childNode.children.Count > 0)
				{
					foreach (HierarchyNode grandChild in new List<HierarchyNode>(childNode.children))
					{
						grandChild.SetParentNode(father);
						OnItemMoved(grandChild.Item, child, father.Item);
					}
				}
				if (childNode.HasChangeListeners())
				{
					childNode.NotifyReset();
				}
				childNode.ClearParent();
				Unmap(child);
				OnItemRemoved(child, father.Item);
			}
		}

		private void Map(T item, HierarchyNode node)
		{
			mapper[item] = node;
		}

		private void Unmap(T item)
		{
			mapper.RemoveValue(item);
		}


		public virtual T GetParent(T child)
		{
			return GetNode(child).Parent.Item;
		}

		public virtual int GetChildCount(T parent)
		{
			return GetNode(parent).ChildCount;
		}

		public virtual bool IsLeaf(T item)
		{
			var node = GetNode(item);
			return node.IsLeaf2;
		}

		public virtual void SetParent(T child, T parent)
		{
			HierarchyNode childNode = GetNode(child);
			// Items are compared by reference; moving under the current parent is a no-op.
			if (childNode.Parent.Item == parent)
			{
				return; // no change needed
			}

			HierarchyNode parentNode = GetNode(parent);
			if (parentNode.IsLeaf2)
			{
				SetLeaf(parent, false);
			}
			// Walking up from the new parent to the root detects a move that would put the child
			// beneath itself and form a cycle.
			HierarchyNode node = parentNode;
			while (node != null)
			{
				if (node == childNode)
				{
					throw new InvalidOperationException("Cannot make 'child' a descendant of itself!");
				}
				node = node.Parent;
			}

			// The old index and parent are captured first, because after SetParentNode the node's
			// cell belongs to the new list.
			int oldIndex = childNode.IndexInParent;
			HierarchyNode oldParentNode = childNode.Parent;
			T oldParent = oldParentNode.Item;
			childNode.SetParentNode(parentNode);
			if (oldParentNode.HasChangeListeners())
			{
				oldParentNode.NotifyItemRemoved(child, oldIndex);
			}
			if (parentNode.HasChangeListeners())
			{
				// The moved node is appended, so it is the new parent's last child.
				parentNode.NotifyItemAdded(child, parentNode.ChildCount - 1);
			}
			OnItemMoved(child, oldParent, parentNode.Item);
		}

		public virtual object Lookup(Type type)
		{
			// Returns this hierarchy when it is an instance of the requested type, otherwise null.
			return type.IsInstanceOfType(this) ? this : null;
		}

		IEnumerator<T> IEnumerable<T>.GetEnumerator()
		{
			// The items are copied into a snapshot list, so later changes to the tree do not
			// affect a running enumeration; the root itself is not included.
			List<T> items = new List<T>();
			List<HierarchyNode> stack = new List<HierarchyNode>();
			if (anchor.children != null)
			{
				stack.AddRange(anchor.children);
			}
			while (stack.Count > 0)
			{
				// Siblings are pushed in order and popped from the end, so they come out in
				// reverse. Example: root [A, B] with A holding [a1] yields B, A, a1.
				HierarchyNode next = stack[stack.Count - 1];
				stack.RemoveAt(stack.Count - 1);
				items.Add(next.Item);
				if (next.children != null)
				{
					stack.AddRange(next.children);
				}
			}
			return items.GetEnumerator();
		}
		
		public System.Collections.IEnumerator GetEnumerator(){
			return ((IEnumerable<T>)this).GetEnumerator();
		}
		


		#region Private

		#region Nested type: NodeItemEnumerator

		/// <summary>
		/// Adapts an enumerator over nodes into one over their items.
		/// </summary>
		private class NodeItemEnumerator : IEnumerator<T>
		{
			private readonly IEnumerator<HierarchyNode> enumerator;

			public NodeItemEnumerator(IEnumerator<HierarchyNode> enumerator)
			{
				this.enumerator = enumerator;
			}

			public T Current
			{
				get { return enumerator.Current.Item; }
			}

			public void Dispose()
			{
				enumerator.Dispose();
			}

			public bool MoveNext()
			{
				return enumerator.MoveNext();
			}

			public void Reset()
			{
				enumerator.Reset();
			}

			object IEnumerator.Current
			{
				get { return enumerator.Current.Item; }
			}
		}

		#endregion

		#region Nested type: ChildItemsEnumerable

		private class ChildItemsEnumerable : IEnumerable<T>
		{
			private readonly ItemHierarchy<T> hierarchy;
			private readonly T item;

			public ChildItemsEnumerable(ItemHierarchy<T> hierarchy, T item)
			{
				this.hierarchy = hierarchy;
				this.item = item;
			}

			IEnumerator<T> IEnumerable<T>.GetEnumerator()
			{
				// The node is looked up only when enumeration starts, not when the wrapper is
				// created.
				return new NodeItemEnumerator(hierarchy.GetNode(item).GetChildEnumerator());
			}

			public IEnumerator GetEnumerator()
			{
				return ((IEnumerable<T>)this).GetEnumerator();
			}
		}

		#endregion

		#endregion
	}
}
