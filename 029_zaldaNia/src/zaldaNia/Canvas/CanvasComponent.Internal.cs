/*
 * Keeps a tree of canvas objects (groups and leaf components) under one root group and mirrors it
 * into a WPF visual tree, where each group's GroupPanel hosts its children's visuals in the order
 * of the group's children list. Add, remove and move calls on the tree or on a node update the
 * children list, attach or detach the matching visual, and then raise the tree's events such as
 * CanvasObjectAdded or CanvasObjectMoved. Child positions are numbered lazily: a group trusts the
 * index fields only up to lastValidIndex and numbers further slots on demand, so every edit must
 * keep that prefix correct. Components get their visuals only when DrawItem asks their
 * descriptor's visual creator, while Invalidate just marks a node dirty and raises
 * CanvasObjectInvalidated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace zaldaNia.Canvas
{
	/// <summary>
	/// Owns the root group and raises the add and remove events; nodes keep a reference back to it
	/// and route move and invalidation notifications through it.
	/// </summary>
	internal class CanvasObjectTree
	{
		/// <summary>
		/// Receives every node added without an explicit group; its Group property returns null,
		/// which ends every upward walk over Group.
		/// </summary>
		private readonly CanvasObjectGroup root;

		public CanvasObjectTree()
		{
			// The root is given this tree, so root.tree == this and the membership checks in
			// AddGroup, AddItem and CompareOrder accept it.
			root = new RootGroup(this);
		}

		public ICanvasObjectGroup Root
		{
			get { return root; }
		}

		/// <summary>
		/// The parameterless overloads walk the whole tree starting from Root.
		/// </summary>
		public IEnumerator<ICanvasObject> EnumeratePreOrder()
		{
			return EnumeratePreOrder(Root);
		}

		public IEnumerator<ICanvasObject> EnumeratePreOrder(ICanvasObjectGroup group)
		{
			return new DescendantEnumerator(group);
		}

		public IEnumerator<ICanvasObject> EnumeratePostOrder()
		{
			return EnumeratePostOrder(Root);
		}

		public IEnumerator<ICanvasObject> EnumeratePostOrder(ICanvasObjectGroup group)
		{
			return new ReverseDescendantEnumerator(group);
		}

		/// <summary>
		/// The cast means an ICanvasObject of another implementation throws InvalidCastException;
		/// for a component that was never drawn, was detached or was drawn while hidden, the
		/// returned visual is null.
		/// </summary>
		internal Visual GetVisual(ICanvasObject canvasObject)
		{
			return ((CanvasObjectNode)canvasObject).visual;
		}

		#region events
		/// <summary>
		/// Holds the combined delegate chain for CanvasObjectAdded; it is written only through the
		/// compare-and-swap loops below.
		/// </summary>
		private CanvasObjectChangedHandler mcanvasObjectAdded;
		public event CanvasObjectChangedHandler CanvasObjectAdded
		{
			// Reads the current chain, builds the combined one and installs it only if the field
			// still holds what was read; if another thread swapped it in between, CompareExchange
			// returns a different delegate and the loop retries from the new value, so no
			// concurrent subscription is lost.
			add
			{
				CanvasObjectChangedHandler eventHandler_old;

				CanvasObjectChangedHandler eventHandler_sum;
				do
				{
					eventHandler_old = mcanvasObjectAdded;
					eventHandler_sum = (CanvasObjectChangedHandler)Delegate.Combine(eventHandler_old, value);
				} while (System.Threading.Interlocked.CompareExchange<CanvasObjectChangedHandler>(ref mcanvasObjectAdded, eventHandler_sum, eventHandler_old) != eventHandler_old);
			}
			// Same loop with Delegate.Remove; removing a handler that isn't subscribed leaves the
			// chain as it was.
			remove
			{
				CanvasObjectChangedHandler eventHandler_old;

				CanvasObjectChangedHandler eventHandler_sum;
				do
				{
					eventHandler_old = mcanvasObjectAdded;
					eventHandler_sum = (CanvasObjectChangedHandler)Delegate.Remove(eventHandler_old, value);
				} while (System.Threading.Interlocked.CompareExchange<CanvasObjectChangedHandler>(ref mcanvasObjectAdded, eventHandler_sum, eventHandler_old) != eventHandler_old);
			}
		}

		/// <summary>
		/// Raises with the tree as sender and does nothing without subscribers; callers fire it
		/// after attaching, so handlers already see the node inside its group.
		/// </summary>
		private void fireCanvasObjectAdded(ICanvasObject component)
		{
			if (this.mcanvasObjectAdded != null)
				this.mcanvasObjectAdded(this, component);
		}

		private CanvasObjectReparentedHandler mcanvasObjectMoved;

		/// <summary>
		/// Uses the same compare-and-swap add and remove loop as CanvasObjectAdded.
		/// </summary>
		public event CanvasObjectReparentedHandler CanvasObjectMoved
		{
			add
			{
				CanvasObjectReparentedHandler eventHandler_old;

				CanvasObjectReparentedHandler eventHandler_sum;
				do
				{
					eventHandler_old = mcanvasObjectMoved;
					eventHandler_sum = (CanvasObjectReparentedHandler)Delegate.Combine(eventHandler_old, value);
				} while (System.Threading.Interlocked.CompareExchange<CanvasObjectReparentedHandler>(ref mcanvasObjectMoved, eventHandler_sum, eventHandler_old) != eventHandler_old);
			}
			remove
			{
				CanvasObjectReparentedHandler eventHandler_old;

				CanvasObjectReparentedHandler eventHandler_sum;
				do
				{
					eventHandler_old = mcanvasObjectMoved;
					eventHandler_sum = (CanvasObjectReparentedHandler)Delegate.Remove(eventHandler_old, value);
				} while (System.Threading.Interlocked.CompareExchange<CanvasObjectReparentedHandler>(ref mcanvasObjectMoved, eventHandler_sum, eventHandler_old) != eventHandler_old);
			}
		}

		/// <summary>
		/// oldGroup and insertAfter describe the node's place before the move: its former parent
		/// and the sibling that preceded it there, or null when it was first.
		/// </summary>
		private void fireCanvasObjectMoved(ICanvasObject component, ICanvasObjectGroup oldGroup, ICanvasObject insertAfter)
		{
			if (this.mcanvasObjectMoved != null)
				this.mcanvasObjectMoved(this, component, oldGroup, insertAfter);
		}

		private CanvasObjectAddedHandler mcanvasObjectRemoved;
		/// <summary>
		/// Raised after Detach; handlers get the group that was left, because the node's own Group
		/// is already null by then.
		/// </summary>
		public event CanvasObjectAddedHandler CanvasObjectRemoved
		{
			add
			{
				CanvasObjectAddedHandler eventHandler_old;

				CanvasObjectAddedHandler eventHandler_sum;
				do
				{
					eventHandler_old = mcanvasObjectRemoved;
					eventHandler_sum = (CanvasObjectAddedHandler)Delegate.Combine(eventHandler_old, value);
				} while (System.Threading.Interlocked.CompareExchange<CanvasObjectAddedHandler>(ref mcanvasObjectRemoved, eventHandler_sum, eventHandler_old) != eventHandler_old);
			}
			remove
			{
				CanvasObjectAddedHandler eventHandler_old;

				CanvasObjectAddedHandler eventHandler_sum;
				do
				{
					eventHandler_old = mcanvasObjectRemoved;
					eventHandler_sum = (CanvasObjectAddedHandler)Delegate.Remove(eventHandler_old, value);
				} while (System.Threading.Interlocked.CompareExchange<CanvasObjectAddedHandler>(ref mcanvasObjectRemoved, eventHandler_sum, eventHandler_old) != eventHandler_old);
			}
		}

		private void fireCanvasObjectRemoved(ICanvasObject component, ICanvasObjectGroup group)
		{
			if (this.mcanvasObjectRemoved != null)
				this.mcanvasObjectRemoved(this, component, group);
		}

		private CanvasObjectAddedHandler mcanvasObjectRemoving;
		/// <summary>
		/// Raised before Detach, while the node is still in its group and its visual still sits in
		/// the parent panel.
		/// </summary>
		public event CanvasObjectAddedHandler CanvasObjectRemoving
		{
			add
			{
				CanvasObjectAddedHandler eventHandler_old;

				CanvasObjectAddedHandler eventHandler_sum;
				do
				{
					eventHandler_old = mcanvasObjectRemoving;
					eventHandler_sum = (CanvasObjectAddedHandler)Delegate.Combine(eventHandler_old, value);
				} while (System.Threading.Interlocked.CompareExchange<CanvasObjectAddedHandler>(ref mcanvasObjectRemoving, eventHandler_sum, eventHandler_old) != eventHandler_old);
			}
			remove
			{
				CanvasObjectAddedHandler eventHandler_old;

				CanvasObjectAddedHandler eventHandler_sum;
				do
				{
					eventHandler_old = mcanvasObjectRemoving;
					eventHandler_sum = (CanvasObjectAddedHandler)Delegate.Remove(eventHandler_old, value);
				} while (System.Threading.Interlocked.CompareExchange<CanvasObjectAddedHandler>(ref mcanvasObjectRemoving, eventHandler_sum, eventHandler_old) != eventHandler_old);
			}
		}

		private void fireCanvasObjectRemoving(ICanvasObject component, ICanvasObjectGroup group)
		{
			if (this.mcanvasObjectRemoving != null)
				this.mcanvasObjectRemoving(this, component, group);
		}

		/// <summary>
		/// Raised through OnCanvasObjectInvalidated each time a node's Invalidate runs.
		/// </summary>
		public event CanvasObjectUpdateHandler CanvasObjectInvalidated;
		
		#endregion

		/// <summary>
		/// Compares two ICanvasObjects.
		/// Both objects must be part of this tree.
		/// </summary>
		public int CompareOrder(ICanvasObject component, ICanvasObject otherComponent)
		{
			// Objects of another ICanvasObject implementation fail these casts with
			// InvalidCastException before the membership checks run.
			CanvasObjectNode compA = (CanvasObjectNode)component;
			CanvasObjectNode compB = (CanvasObjectNode)otherComponent;

			if (compA.tree != this)
				throw new ArgumentException("o1 not a part of this tree!");
			if (compB.tree != this)
				throw new ArgumentException("o2 not a part of this tree!");
				
			if (compA == compB)
				return 0;

			// Siblings: ReindexAll makes both index fields current and the result is their
			// distance; e.g. component at slot 2 and otherComponent at slot 5 give 3, so a
			// positive value means component comes earlier in the children list.
			if (compA.group == compB.group)
			{
				compA.group.ReindexAll();
				return compB.index - compA.index;
			}
			else
			{
				// Otherwise build both ancestor chains; each starts at the node itself and ends at
				// the top-level node whose Group is root.
				List<CanvasObjectNode> parentsA = new List<CanvasObjectNode>();
				List<CanvasObjectNode> parentsB = new List<CanvasObjectNode>();
				
				CanvasObjectNode parentA = compA;
				parentsA.Add(parentA);
				while (parentA.Group != root)
				{
					parentA = (CanvasObjectNode)parentA.Group;
					parentsA.Add(parentA);
					// otherComponent is an ancestor of component, reported as -1.
					if (parentA == compB) return -1;
				}
				
				CanvasObjectNode parentB = compB;
				parentsB.Add(parentB);
				while (parentB.Group != root)
				{
					parentB = (CanvasObjectNode)parentB.Group;
					parentsB.Add(parentB);
					// component is an ancestor of otherComponent, reported as 1.
					if (parentB == compA) return 1;
				}
				
				// Compare the chains from their top ends; the first differing pair are siblings
				// under the deepest common ancestor. Example: A under G1→G2 and B directly under
				// G1 give chains [A,G2,G1] and [B,G1]; i stops at 2 and compares G2 with B inside
				// G1.
				int i = 1;
				while (parentsA[parentsA.Count - i] == parentsB[parentsB.Count - i])
					i++;

				// Both nodes now share a group, so the same index difference as the sibling case
				// orders the two branches.
				compA = parentsA[parentsA.Count - i];
				compB = parentsB[parentsB.Count - i];
				compA.group.ReindexAll();
				return compB.index - compA.index;
			}
		}

		/// <summary>
		/// Entry point used by a node's Invalidate; it goes through the virtual
		/// OnCanvasObjectInvalidated so a subclass can intercept the notification.
		/// </summary>
		public void NotifyInvalidated(ICanvasObject component)
		{
			this.OnCanvasObjectInvalidated(component);
		}

		/// <summary>
		/// Notifies client code that an object of this tree has been invalidated.
		/// </summary>
		protected virtual void OnCanvasObjectInvalidated(ICanvasObject desc)
		{
			if (this.CanvasObjectInvalidated != null)
				this.CanvasObjectInvalidated(this, desc);
		}

		// group may be null in which case its added to root
		public ICanvasObjectGroup AddGroup(object userObject, ICanvasObjectGroup group, IGroupAction groupAction, Transform transform)
		{
			// A supplied group must come from this tree; a group of another ICanvasObjectGroup
			// implementation fails the cast with InvalidCastException instead.
			if (group != null)
			{
				CanvasObjectGroup this_group = (CanvasObjectGroup)group;
				if (((CanvasObjectNode)this_group).tree != this)
					throw new InvalidOperationException("Group not part of this CanvasObjectTree!");
			}

			else 	group = root;

			// The new group is fully built, transform included, before it is attached; since its
			// GroupPanel is non-null and visible by default, it enters the parent panel at once,
			// and the Added event fires last.
			CanvasObjectGroup newGroup = core_addGroup(userObject, groupAction, transform);
			((CanvasObjectGroup)group).AttachChild(newGroup);

			fireCanvasObjectAdded(newGroup);

			return newGroup;
		}

		/// <summary>
		/// Works like AddGroup for leaf components, but the new component has no visual yet, so
		/// nothing enters the parent panel until DrawItem builds one.
		/// </summary>
		public ICanvasObject AddItem(object userObject, ICanvasObjectDescriptor descriptor, ICanvasObjectGroup group)
		{
			if (group != null)
			{
				CanvasObjectGroup this_group = (CanvasObjectGroup)group;
				if (((CanvasObjectNode)this_group).tree != this)
					throw new InvalidOperationException("Group not part of this CanvasComponent!");
			}
			else group = root;

			CanvasObjectGroup this_group2 = (CanvasObjectGroup)group;

			CanvasObjectNode newNode = core_add(userObject, descriptor);
			this_group2.AttachChild(newNode);

			fireCanvasObjectAdded(newNode);

			return newNode;
		}

		/// <summary>
		/// Root belongs to this tree, so AddItem's membership check accepts it.
		/// </summary>
		public ICanvasObject AddItemToRoot(object userObject, ICanvasObjectDescriptor descriptor)
		{
			return AddItem(userObject, descriptor, root);
		}

		/// <summary>
		/// Returns a component that is detached (group null), unnumbered (index -1) and dirty,
		/// ready for AttachChild.
		/// </summary>
		private CanvasObjectNode core_add(object userObject, ICanvasObjectDescriptor descriptor)
		{
			return new CanvasComponent(userObject, descriptor, this);
		}

		/// <summary>
		/// Groups get no descriptor; a null transform leaves the GroupPanel's VisualTransform
		/// untouched.
		/// </summary>
		private CanvasObjectGroup core_addGroup(object userObject, IGroupAction groupAction, Transform transform)
		{
			CanvasObjectGroup geogroup = new CanvasObjectGroup(userObject, null, this, groupAction);
			if (transform != null)
				geogroup.Transform = transform;
			return geogroup;
		}

		/// <summary>
		/// Removes an ICanvasObject from its parent group.
		/// </summary>
		public void RemoveItem(ICanvasObject component)
		{
			// Only nodes of this tree that still sit in a group can be removed; root and nodes
			// removed earlier both fail the second check because their group is null.
			CanvasObjectNode core = (CanvasObjectNode)component;
			if (core.tree != this)
				throw new InvalidOperationException("ICanvasObject not part of this CanvasObjectTree!");

			if (core.group == null)
				throw new InvalidOperationException("ICanvasObject not part of this CanvasObjectTree!");

			// The old group is read before Detach clears it, so both events can report it.
			ICanvasObjectGroup oldGroup = component.Group;
			fireCanvasObjectRemoving(core, oldGroup);
			core.Detach();
			fireCanvasObjectRemoved(core, oldGroup);
		}

		/// <summary>
		/// For a component, changeVisual true builds or updates its visual and false drops it; for
		/// a group it only brings the panel's attachment in line with visibility.
		/// </summary>
		public void DrawItem(Drawing.IPaintContext ctx, ICanvasObject component, bool changeVisual)
		{
			CanvasObjectNode comp = (CanvasObjectNode)component;
			comp.Draw(ctx, changeVisual);
		}

		/// <summary>
		/// Base class for the objects of the tree.
		/// Stores the position of the object within its group.
		/// </summary>
		private abstract class CanvasObjectNode : ICanvasObject
		{
			/// <summary>
			/// Owning tree, fixed at construction; the membership checks compare against it to
			/// reject nodes and groups of another tree.
			/// </summary>
			internal readonly CanvasObjectTree tree;
			/// <summary>
			/// The parent group of this object.
			/// </summary>
			internal CanvasObjectGroup group;
			/// <summary>
			/// The position of the object in the group's children list.
			/// Is only reliable up to the group's last valid index.
			/// </summary>
			internal int index;

			/// <summary>
			/// The user object associated with the node.
			/// </summary>
			internal object userObject;

			/// <summary>
			/// Supplies the visual creator for components; groups and root are built with null.
			/// </summary>
			internal ICanvasObjectDescriptor descriptor;

			/// <summary>
			/// For a group, the GroupPanel made in its constructor; for a component, whatever its
			/// last Draw produced, or null.
			/// </summary>
			internal Visual visual;

			/// <summary>
			/// True while visual is a visual child of the parent group's GroupPanel; the panel's
			/// add, remove and replace methods keep it in step.
			/// </summary>
			internal bool isVisualAttached;

			/// <summary>
			/// Set on creation, Invalidate, descriptor or user object change and component detach;
			/// cleared by Draw.
			/// </summary>
			internal bool isDirty;

			internal bool isVisible = true;

			/// <summary>
			/// changeVisual selects between building the visual and dropping it; see the overrides.
			/// </summary>
			internal abstract void Draw(Drawing.IPaintContext ctx, bool changeVisual);

			static CanvasObjectNode()
			{
			}

			#region IComponent Members
			/// <summary>
			/// Setting this raises no event, unlike Invalidate.
			/// </summary>
			public bool Dirty
			{
				get { return isDirty; }
				set { isDirty = value; }
			}

			/// <summary>
			/// Index -1 marks the node as not yet numbered in any group.
			/// </summary>
			protected CanvasObjectNode(object userObject, ICanvasObjectDescriptor descriptor, CanvasObjectTree tree)
			{
				this.userObject = userObject;
				this.tree = tree;
				this.descriptor = descriptor;
				this.index = -1;
				this.isDirty = true;
			}

			/// <summary>
			/// Only marks the node and notifies the tree; the visual changes on a later DrawItem,
			/// not here.
			/// </summary>
			public virtual void Invalidate()
			{
				isDirty = true;
				tree.NotifyInvalidated(this);
			}

			/// <summary>
			/// Changing it marks the node dirty without raising CanvasObjectInvalidated; assigning
			/// the same descriptor does nothing.
			/// </summary>
			public virtual ICanvasObjectDescriptor Descriptor
			{
				get { return descriptor; }
				set 
				{
					if (value == null) 
						throw new ArgumentNullException();

					if (descriptor != value)
					{
						descriptor = value;
						isDirty = true;
					}
				}
			}

			/// <summary>
			/// A detached node has no neighbours; the group call first numbers slots up to this
			/// node so its index is current.
			/// </summary>
			public virtual ICanvasObject Next
			{
				get 
				{
					if (group == null) return null;
					return group.NextChild(this);
				}
			}
			public virtual ICanvasObject Previous
			{
				get 
				{
					if (group == null) return null;
					return group.PreviousChild(this);
				}
			}

			/// <summary>
			/// Reference comparison: assigning the same object changes nothing; any other value
			/// marks the node dirty without an event.
			/// </summary>
			public virtual object UserObject
			{
				get { return userObject; }
				set
				{
					if (userObject != value)
					{
						userObject = value;
						isDirty = true;
					}
				}
			}

			public virtual ICanvasObjectGroup Group
			{
				get { return group; }
				set
				{
					if (value == null)
						throw new ArgumentNullException("value", "Cannot move to null group");

					if (value == group)
						return;

					// A removed node has no place to be moved from, so this setter rejects it.
					if (group == null)
						throw new NotSupportedException("Removed CanvasObjects cannot be moved to another group");

					ICanvasObjectGroup old_group = Group;
					CanvasObjectGroup core_group = (CanvasObjectGroup)value;
					if (core_group.tree != tree)
						throw new InvalidOperationException("Group not part of this CanvasObjectTree!");

					// Walks up from the target through Group until root's null; meeting this node
					// means the target lies inside this node's own subtree.
					for (ICanvasObjectGroup result = core_group; result != null; result = result.Group)
					{
						if (result == this)
							throw new NotSupportedException("Cannot make this item a child of itself!");
					}

					// The predecessor is captured before Detach so the Moved event can describe
					// the former position.
					ICanvasObject insertAfter = Previous;

					Detach();

					// The moved node lands at slot 0 of the new group, which the panel draws
					// first, behind its new siblings.
					core_group.InsertFirst(this);

					tree.fireCanvasObjectMoved(this, old_group, insertAfter);
				}
			}

			/// <summary>
			/// A detached node only records the flag; an attached one also invalidates so a later
			/// draw can add or remove its visual.
			/// </summary>
			public virtual bool Visible
			{
				get { return isVisible; }
				set 
				{
					if (isVisible != value)
					{
						isVisible = value;
						if (group != null)
							Invalidate();
					}
				}
			}
			#endregion

			/// <summary>
			/// Removes the node from its group's list and panel; CanvasComponent also drops its
			/// visual.
			/// </summary>
			internal virtual void Detach()
			{
				if (group == null)
					throw new InvalidOperationException("Child not currently inserted");
				group.RemoveChild(this);
			}
			/// <summary>
			/// Detaching first and only then reading the reference's slot keeps indices right when
			/// both share a group, because InsertBefore numbers up to the reference after the
			/// removal shifted it.
			/// </summary>
			public virtual ICanvasObject Before(ICanvasObject reference)
			{
				if (reference == this)
					throw new InvalidOperationException("Cannot insert before self!");
				if (reference == null)
					throw new ArgumentNullException();

				CanvasObjectNode compCore = (CanvasObjectNode)reference;
				// A reference without a group is root or a removed node; neither has siblings to
				// insert among.
				if (compCore.group == null)
					throw new InvalidOperationException("Cannot insert before root group.");
				CheckMoveNextTo(compCore);

				ICanvasObjectGroup oldgroup = Group;
				ICanvasObject prev = Previous;
				Detach();

				compCore.group.InsertBefore(this, compCore);
				
				tree.fireCanvasObjectMoved(this, oldgroup, prev);
				return this;
			}
			/// <summary>
			/// Same steps as Before, inserting behind the reference instead.
			/// </summary>
			public virtual ICanvasObject After(ICanvasObject reference)
			{
				if (reference == this)
					throw new InvalidOperationException("Cannot insert after self!");
				if (reference == null)
					throw new ArgumentNullException();

				CanvasObjectNode compCore = (CanvasObjectNode)reference;
				if (compCore.group == null)
					throw new InvalidOperationException("Cannot insert after root group.");
				CheckMoveNextTo(compCore);

				ICanvasObjectGroup oldgroup = Group;
				ICanvasObject prev = Previous;
				Detach();

				compCore.group.InsertAfter(this, compCore);

				tree.fireCanvasObjectMoved(this, oldgroup, prev);
				return this;
			}

			// The reference must belong to this tree and must not lie inside this node's
			// subtree, because moving next to it would make this node its own ancestor.
			private void CheckMoveNextTo(CanvasObjectNode reference)
			{
				if (reference.tree != tree)
					throw new InvalidOperationException("ICanvasObject not part of this CanvasObjectTree!");
				for (ICanvasObjectGroup g = reference.group; g != null; g = g.Group)
				{
					if (g == this)
						throw new InvalidOperationException("Cannot make this item a child of itself!");
				}
			}

			/// <summary>
			/// Moves this object one position towards the start of its group's children list.
			/// </summary>
			/// <returns>This object</returns>
			public virtual ICanvasObject MoveUp()
			{
				// Root and removed nodes have no group and are rejected here.
				if (group == null)
					throw new InvalidOperationException("Child not currently inserted");

				// The Moved event fires even when the node was already first and nothing changed;
				// old group and current group are the same object.
				ICanvasObject prev = Previous;
				group.MoveChildUp(this);

				tree.fireCanvasObjectMoved(this, group, prev);
				return this;
			}

			/// <summary>
			/// Moves this object one position towards the end of its group's children list.
			/// </summary>
			/// <returns>This object</returns>
			public virtual ICanvasObject MoveDown()
			{
				if (group == null)
					throw new InvalidOperationException("Child not currently inserted");

				// As in MoveUp, the event fires even at the last slot, where the list is left
				// unchanged.
				ICanvasObject prev = Previous;
				group.MoveChildDown(this);

				tree.fireCanvasObjectMoved(this, group, prev);
				return this;
			}

			/// <summary>
			/// Moves this object to the start of its group's children list.
			/// </summary>
			/// <returns>This object</returns>
			public virtual ICanvasObject SendToBack()
			{
				// A node that is already first has no predecessor, so neither the list nor the
				// event changes.
				if (group != null)
				{
					ICanvasObject prev = Previous;
					if (prev != null)
					{
						group.MoveChildToFirst(this);
						tree.fireCanvasObjectMoved(this, group, prev);
					}
				}
				else throw new InvalidOperationException("Child not currently inserted");

				return this;
			}

			/// <summary>
			/// Moves this object to the end of its group's children list.
			/// </summary>
			/// <returns>This object</returns>
			public virtual ICanvasObject BringToFront()
			{
				if (group != null)
				{
					ICanvasObject prev = Previous;
					// Checks Next, not Previous: only a node with a follower moves to the end,
					// while prev still holds the predecessor before the move for the event.
					if (Next != null)
					{
						group.MoveChildToLast(this);
						tree.fireCanvasObjectMoved(this, group, prev);
					}
				}
				else throw new InvalidOperationException("Child not currently inserted");

				return this;
			}

			/// <summary>
			/// Goes through the tree so that both Removing and Removed are raised.
			/// </summary>
			public virtual void Remove()
			{
				if (group != null)
					tree.RemoveItem(this);
				else throw new System.InvalidOperationException("Item not part of a tree at the moment.");
			}
		}
		
		/// <summary>
		/// Keeps its children in a list with lazy numbering: entries 0..lastValidIndex carry
		/// correct index fields, later ones may be stale or -1 until a lookup extends the prefix.
		/// Each edit either numbers the slots it shifts or lowers lastValidIndex to the last slot
		/// it still knows.
		/// </summary>
		private class CanvasObjectGroup : CanvasObjectNode, ICanvasObjectGroup
		{
			/// <summary>
			/// Stored as given; root passes null.
			/// </summary>
			internal readonly IGroupAction groupAction;

			internal readonly List<CanvasObjectNode> children = new List<CanvasObjectNode>(32);

			/// <summary>
			/// -1 means no slot is trusted; new and empty groups start here.
			/// </summary>
			internal int lastValidIndex =  -1;

			internal CanvasObjectGroup(object userObject, ICanvasObjectDescriptor descriptor, CanvasObjectTree tree, IGroupAction action) :
				base(userObject, descriptor, tree)
			{
				groupAction = action;
				// Each group owns its GroupPanel, which is its own visual and hosts its children's
				// visuals.
				visual = new GroupPanel(this);
			}

			/// <summary>
			/// Forwards to the panel's VisualTransform, so the transform applies to the whole panel
			/// and every child visual in it.
			/// </summary>
			public Transform Transform
			{
				set
				{
					((GroupPanel)visual).Transform = value;
				}
			}

			public IGroupAction GroupAction
			{
				get { return groupAction; }
			}

			public int Count
			{
				get { return children.Count; }
			}

			/// <summary>
			/// Reads the list directly; an index outside 0..Count-1 throws
			/// ArgumentOutOfRangeException.
			/// </summary>
			public ICanvasObject this[int i]
			{
				get { return children[i]; }
			}

			/// <summary>
			/// Checks the numbering invariant over the trusted prefix: matching index, the group
			/// not among its own children, correct parent link; any mismatch throws
			/// InvalidProgramException.
			/// </summary>
			private void validate_order()
			{
				for (int i = 0; i <= lastValidIndex; ++i)
				{
					if (children[i].index != i)
						throw new System.InvalidProgramException();
					else if (children[i] == this)
						throw new System.InvalidProgramException();
					if (children[i].group != this)
						throw new System.InvalidProgramException();
				}
			}

			internal void AttachChild(CanvasObjectNode child)
			{
				// already in tree or not!
				if (child.group != null)
					throw new System.InvalidOperationException("Child already part of group!");

				// check for cycle ...
				{
					ICanvasObjectGroup g = child.Group;
					while (g != null)
					{
						if (g == this)
							throw new System.InvalidOperationException("Cannot add child to itself!");
						g = g.Group;
					}
				}

				// The condition is tested after Add, so it needs lastValidIndex to reach the new
				// last slot already; e.g. three fully numbered children (lastValidIndex 2) give
				// Count 4, 2 >= 3 fails, and the new child gets -1 until a lookup numbers it.
				children.Add(child);
				if (lastValidIndex >= children.Count - 1)
				{
					child.index = children.Count - 1;
					lastValidIndex = children.Count - 1;
				}
				else
				{
					child.index = -1;
				}
				// The parent link is set before AttachVisual; a component without a visual stays
				// unattached here.
				child.group = this;
				AttachVisual(child);
			}

			/// <summary>
			/// Numbers slots lastValidIndex+1..newLast, clamped to the last slot; a request at or
			/// below the trusted prefix changes nothing. Example: 6 children, lastValidIndex 1,
			/// newLast 9 give slots 2..5 numbered and lastValidIndex 5.
			/// </summary>
			private void adaptLastSequential(int newLast)
			{
				newLast = System.Math.Min(children.Count - 1, newLast);
				if (lastValidIndex < newLast)
				{
					for (int i = lastValidIndex + 1; i <= newLast; ++i)
					{
						children[i].index = i;
					}
					if (newLast >= 0)
						lastValidIndex = newLast;
				}
			}

			/// <summary>
			/// Extends the trusted prefix just far enough to cover child, stopping where child is
			/// found. If child is already inside the prefix the scan never meets it and numbers
			/// every remaining slot. Example: 5 children, lastValidIndex 1, child in slot 3 give
			/// slots 2 and 3 numbered and lastValidIndex 3.
			/// </summary>
			private void update_order_lIndex(CanvasObjectNode child)
			{
				int count = children.Count;
				if (lastValidIndex >= count - 1)
					return;

				for (int i = lastValidIndex + 1; i < count; ++i)
				{
					CanvasObjectNode core = children[i];
					core.index = i;
					if (core == child)
					{
						lastValidIndex = i;
						return;
					}
				}
				lastValidIndex = count - 1;
			}
			/// <summary>
			/// Numbers every slot; CompareOrder relies on this before subtracting sibling indices.
			/// </summary>
			internal void ReindexAll()
			{
				if (lastValidIndex < children.Count - 1)
					adaptLastSequential(children.Count - 1);
			}

			/// <summary>
			/// First and Last return null for an empty group.
			/// </summary>
			public virtual ICanvasObject First
			{
				get
				{
					if (children.Count <= 0)
						return null;
					return children[0];
				}
			}

			public virtual ICanvasObject Last
			{
				get
				{
					int count = children.Count;
					if (count <= 0)
						return null;
					return children[count - 1];
				}
			}

			internal void AttachVisual(CanvasObjectNode child)
			{
				((GroupPanel)visual).AddChildVisual(child);
			}
			internal void DetachVisual(CanvasObjectNode child)
			{
				((GroupPanel)visual).RemoveChildVisual(child);
			}

			/// <summary>
			/// A group keeps its GroupPanel as visual, so nothing is rebuilt; passing the visual
			/// itself or null makes the parent's ReplaceChildVisual attach it when visible and
			/// detach it when hidden. Root has no parent, so only the dirty flag changes.
			/// </summary>
			internal override void Draw(Drawing.IPaintContext ctx, bool changeVisual)
			{
				isDirty = false;
				if (group != null)
					group.ReplaceVisual(this, (changeVisual || isVisualAttached) ? visual : null);
			}

			internal void ReplaceVisual(CanvasObjectNode child, Visual previousVisual)
			{
				((GroupPanel)visual).ReplaceChildVisual(child, previousVisual);
			}

			/// <summary>
			/// Numbers up to element first; the last slot has no next child and yields null.
			/// </summary>
			internal CanvasObjectNode NextChild(CanvasObjectNode element)
			{
				update_order_lIndex(element);
				if (element.index >= children.Count - 1)
					return null;
				return children[element.index + 1];
			}
			/// <summary>
			/// Numbers up to element first; slot 0 has no previous child and yields null.
			/// </summary>
			internal CanvasObjectNode PreviousChild(CanvasObjectNode element)
			{
				update_order_lIndex(element);
				if (element.index <= 0)
					return null;
				return children[element.index - 1];
			}

			/// <summary>
			/// With a fully numbered list child.index is already right; otherwise the prefix is
			/// first extended to reach it.
			/// </summary>
			internal void RemoveChild(CanvasObjectNode child)
			{
				if (lastValidIndex < children.Count - 1)
					update_order_lIndex(child);

				int index = child.index;
				// RemoveAt shifts every later entry down by one, so only the slots before the
				// removed one stay trusted; e.g. removing slot 2 of 5 leaves lastValidIndex 1.
				children.RemoveAt(index);

				lastValidIndex = index - 1;
				DetachVisual(child);
				// Cleared last; from here on Next, Previous and Remove treat the node as detached.
				child.group = null;
			} 
			/// <summary>
			/// Every existing entry shifts up one slot, so only slot 0 stays trusted.
			/// </summary>
			internal void InsertFirst(CanvasObjectNode child)
			{
				children.Insert(0, child);
				child.index = 0;
				lastValidIndex = 0;
				child.group = this;

				AttachVisual(child);
			}
			/// <summary>
			/// Reached from InsertBefore when there is no following child.
			/// </summary>
			internal void AppendChild(CanvasObjectNode child)
			{
				int count = children.Count + 1;
				children.Add(child);
				child.index = count;
				if (lastValidIndex >= (count - 1))
					lastValidIndex = count;
				child.group = this;
				AttachVisual(child);
			}
			/// <summary>
			/// The reference's slot becomes the new child's slot and the reference shifts up one;
			/// the entries after it are stale, so lastValidIndex stops at the new child.
			/// </summary>
			internal void InsertBefore(CanvasObjectNode new_child, CanvasObjectNode next_child)
			{
				if (next_child == null)
				{
					AppendChild(new_child);
					return;
				}

				update_order_lIndex(next_child);

				int newIndex = next_child.index;

				children.Insert(newIndex, new_child);

				new_child.index = newIndex;

				lastValidIndex = newIndex;

				new_child.group = this;

				AttachVisual(new_child);
			}
			/// <summary>
			/// Example: prev_child in slot 3 gives the new child slot 4 and lastValidIndex 4, with
			/// the former slot 4 onward left stale. A null prev_child inserts at the front.
			/// </summary>
			internal void InsertAfter(CanvasObjectNode new_child, CanvasObjectNode prev_child)
			{
				if (prev_child == null)
				{
					InsertFirst(new_child);
					return;
				}

				update_order_lIndex(prev_child);

				int newIndex = prev_child.index + 1;

				children.Insert(newIndex, new_child);

				new_child.index = newIndex;

				lastValidIndex = newIndex;

				new_child.group = this;

				AttachVisual(new_child);
			}

			/// <summary>
			/// Swaps with the predecessor; update_order_lIndex brings lastValidIndex up to
			/// old_child, so both swapped slots lie in the trusted prefix. At slot 0 nothing
			/// happens.
			/// </summary>
			internal void MoveChildUp(CanvasObjectNode old_child)
			{
				update_order_lIndex(old_child);

				int newIndex = old_child.index - 1;
				if (newIndex >= 0)
				{
					CanvasObjectNode s = children[newIndex];
					children[newIndex] = old_child;
					old_child.index = newIndex;

					children[newIndex + 1] = s;
					s.index = newIndex + 1;

					// The panel reads its child order from children through GetVisualChild, so no
					// insert position is passed here.
					RefreshVisual(old_child);
				}
			}
			/// <summary>
			/// Swaps with the follower; at the last slot nothing happens. The follower may lie past
			/// lastValidIndex, but both indices are written explicitly and the prefix isn't
			/// extended.
			/// </summary>
			internal void MoveChildDown(CanvasObjectNode old_child)
			{
				update_order_lIndex(old_child);

				int newIndex = old_child.index + 1;
				if (newIndex < children.Count)
				{
					CanvasObjectNode s = children[newIndex];
					children[newIndex] = old_child;
					old_child.index = newIndex;

					children[newIndex - 1] = s;
					s.index = newIndex - 1;

					RefreshVisual(old_child);
				}
			}

			/// <summary>
			/// Removes and re-adds the child's visual in the panel, leaving its slot in children
			/// untouched.
			/// </summary>
			private void RefreshVisual(CanvasObjectNode child)
			{
				((GroupPanel)visual).RefreshChildVisual(child);
			}

			/// <summary>
			/// Shifts each later entry one slot down, numbering it, then puts the child at the end;
			/// since the prefix already reached the child, every slot is now numbered. Example:
			/// [a,b,c,d] moving b gives [a,c,d,b] and lastValidIndex 3.
			/// </summary>
			internal void MoveChildToLast(CanvasObjectNode old_last_child)
			{
				update_order_lIndex(old_last_child);

				int oldIndex = old_last_child.index;
				// now shift
				int myCount = children.Count;
				for (int i = oldIndex; i < myCount - 1; ++i)
				{
					CanvasObjectNode sigma = children[i + 1];
					children[i] = sigma;
					sigma.index = i;
				}
				children[myCount - 1] = old_last_child;
				old_last_child.index = lastValidIndex = myCount - 1;

				RefreshVisual(old_last_child);
			}
			/// <summary>
			/// Fully numbered list: the entries before the child shift up one slot and the child
			/// goes first; lastValidIndex already equals the last slot.
			/// </summary>
			internal void MoveChildToFirst(CanvasObjectNode old_first_child)
			{
				if (lastValidIndex == children.Count - 1)
				{
					for (int i = old_first_child.index; i > 0; --i)
					{
						CanvasObjectNode sigma = children[i - 1];
						children[i] = sigma;
						sigma.index = i;
					}
					children[0] = old_first_child;
					old_first_child.index = 0;
				}
				else
				{
					// index the children from the end until the moved child is found
					for (int i = children.Count - 1; i >= 0; --i)
					{
						CanvasObjectNode sigma = children[i];
						if (sigma == old_first_child)
						{
							old_first_child.index = i;
							break;
						}
						sigma.index = i;
					}
					// The backward scan numbered the slots after the child; this shift numbers the
					// slots before it, so the whole list is trusted afterwards.
					for (int i = old_first_child.index; i > 0; --i)
					{
						CanvasObjectNode sigma = children[i - 1];
						children[i] = sigma;
						sigma.index = i;
					}
					children[0] = old_first_child;
					old_first_child.index = 0;
					lastValidIndex = children.Count - 1;
				}

				RefreshVisual(old_first_child);
			}

			#region IEnumerable Members
			[global::System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation=false)]
			public IEnumerator<ICanvasObject> GetEnumerator()
			{
				return new ForwardEnumerator(this);
			}
			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}
			#endregion

			/// <summary>
			/// UIElement hosting a group's child visuals. Its child count and indexed lookup read
			/// the group's children list directly, so drawing order equals list order and children
			/// without an attached visual appear as null slots.
			/// </summary>
			private class GroupPanel : UIElement, IVisualContainer
			{
				/// <summary>
				/// Sets the default of CanvasControl.CanvasControlArrangeRectProperty for
				/// GroupPanel to (0,0,1,1); a nested panel without its own value is therefore
				/// measured at 1×1 and arranged at (0,0,1,1) by its parent panel.
				/// </summary>
				static GroupPanel()
				{
					CanvasControl.CanvasControlArrangeRectProperty.OverrideMetadata(typeof(GroupPanel),
							new FrameworkPropertyMetadata(new Rect(0, 0, 1, 1),
								FrameworkPropertyMetadataOptions.None));
				}

				/// <summary>
				/// The group whose children list this panel reads for layout and visual children.
				/// </summary>
				private readonly CanvasObjectGroup myParentGroup;

				public GroupPanel(CanvasObjectGroup parentGroup)
				{
					myParentGroup = parentGroup;
				}

				/// <summary>
				/// VisualTransform applies to the panel as a whole, so every child visual inside it
				/// is transformed with it.
				/// </summary>
				public Transform Transform
				{
					set { this.VisualTransform = value; }
				}

				/// <summary>
				/// Places each attached UIElement child at the rect stored in its
				/// CanvasControlArrangeRectProperty; a rect with zero width and height falls back
				/// to the element's DesiredSize at the origin. Plain Visuals and unattached
				/// children are skipped.
				/// </summary>
				protected override void ArrangeCore(Rect finalRect)
				{
					foreach (CanvasObjectNode obj in myParentGroup.children)
					{
						if (obj.visual is UIElement)
						{
							if (obj.isVisualAttached)
							{
								object o = obj.visual.GetValue(CanvasControl.CanvasControlArrangeRectProperty);
								UIElement element = (UIElement)obj.visual;
								Rect r = (Rect)o;
								if (r.Width > 0.0 || r.Height > 0.0)
								{
									element.Arrange(r);
								}
								else
								{
									Size size = element.DesiredSize;
									element.Arrange(new Rect(0, 0, size.Width, size.Height));
								}
							}
						}
					}
					base.ArrangeCore(finalRect);
				}

				/// <summary>
				/// Measures the same children, with their stored rect size or unconstrained when
				/// that rect is empty, so DesiredSize is ready for ArrangeCore's fallback; the
				/// panel's own size comes from base.MeasureCore.
				/// </summary>
				protected override Size MeasureCore(Size availableSize)
				{
					foreach (CanvasObjectNode obj in myParentGroup.children)
					{
						if (obj.visual is UIElement)
						{
							if (obj.isVisualAttached)
							{
								Rect r = (Rect)obj.visual.GetValue(CanvasControl.CanvasControlArrangeRectProperty);
								UIElement element = (UIElement)obj.visual;
								if (r.Width > 0.0 || r.Height > 0.0)
									element.Measure(new Size(r.Width, r.Height));
								else
									element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
							}
						}
					}
					return base.MeasureCore(availableSize);
				}

				/// <summary>
				/// Compares the flow direction seen through the old and new parent, a null old
				/// parent counting as LeftToRight, and iterates over a copy of the children list.
				/// </summary>
				protected override void OnVisualParentChanged(DependencyObject oldParent)
				{
					DependencyObject newParent = this.VisualParent;
					if (newParent != null)
					{
						FlowDirection oldFD = getFlowDirection(oldParent);
						FlowDirection newFD = getFlowDirection(newParent);
						if (newFD != oldFD)
						{
							foreach (CanvasObjectNode obj in myParentGroup.children.ToArray())
							{
								Visual v = obj.visual;
								if (v is UIElement && obj.isVisualAttached)
								{
									// invalidate the element's cached layout data
									this.RemoveVisualChild(obj.visual);
									this.AddVisualChild(obj.visual);
									OnVisualChildrenChanged(obj.visual, obj.visual);
								}
							}
						}
					}
					base.OnVisualParentChanged(oldParent);
				}

				/// <summary>
				/// A FrameworkElement gives its own FlowDirection; any other object gives a locally
				/// set FlowDirectionProperty, else the answer for its visual parent; null or a
				/// parentless non-framework object falls back to LeftToRight.
				/// </summary>
				FlowDirection getFlowDirection(DependencyObject dp)
				{
					FlowDirection result = FlowDirection.LeftToRight; // assume FlowDirection.LeftToRight default
					FrameworkElement fe = dp as FrameworkElement;
					if (fe != null)
					{
						result = fe.FlowDirection;
					}
					else if (dp != null)
					{
						object o = dp.ReadLocalValue(FrameworkElement.FlowDirectionProperty);
						if (o != DependencyProperty.UnsetValue)
							return (FlowDirection)o;
						DependencyObject parent = VisualTreeHelper.GetParent(dp);
						if (parent != null)
							return getFlowDirection(parent);
					}
					return result;
				}

				/// <summary>
				/// index is a slot in children; a child without an attached visual yields null.
				/// </summary>
				protected override Visual GetVisualChild(int index)
				{
					CanvasObjectNode internalObject = myParentGroup.children[index];
					if (!internalObject.isVisualAttached)
						return null;
					return internalObject.visual;
				}

				/// <summary>
				/// A hidden group reports zero children, hiding all child visuals without detaching
				/// any; when visible the count includes children with no attached visual.
				/// </summary>
				protected override int VisualChildrenCount
				{
					get { return myParentGroup.isVisible ? myParentGroup.children.Count : 0; }
				}

				/// <summary>
				/// Attaches only a non-null, visible, not yet attached visual; a new component has
				/// no visual and is skipped until its Draw goes through ReplaceChildVisual. Arrange
				/// is invalidated for UIElements so ArrangeCore places them.
				/// </summary>
				public void AddChildVisual(CanvasObjectNode obj)
				{
					if (obj.visual != null)
					{
						if (!obj.isVisualAttached && obj.isVisible)
						{
							obj.isVisualAttached = true;
							this.AddVisualChild(obj.visual);
							OnVisualChildrenChanged(obj.visual, null);
							if (obj.visual is UIElement)
							{
								InvalidateArrange();
							}
						}
					}
				}

				/// <summary>
				/// Clears the attached flag in every case, even when there was no visual to remove.
				/// </summary>
				public void RemoveChildVisual(CanvasObjectNode obj)
				{
					if (obj.isVisualAttached)
					{
						if (obj.visual != null)
						{
							this.RemoveVisualChild(obj.visual);
							OnVisualChildrenChanged(null, obj.visual);
						}
					}
					obj.isVisualAttached = false;
				}

				/// <summary>
				/// Same visual as before: only align attachment with isVisible, attaching when
				/// visible but unattached and detaching when attached but hidden.
				/// </summary>
				public void ReplaceChildVisual(CanvasObjectNode obj, Visual previousVisual)
				{
					if (previousVisual == obj.visual)
					{
						if (previousVisual == null)
							return;
						if (obj.isVisualAttached == obj.isVisible)
							return;
						if (!obj.isVisualAttached)
						{
							// visible, but not yet in the tree
							obj.isVisualAttached = true;
							this.AddVisualChild(obj.visual);
							OnVisualChildrenChanged(obj.visual, null);
						}
						else
						{
							// in the tree, but no longer visible
							this.RemoveVisualChild(obj.visual);
							obj.isVisualAttached = false;
							OnVisualChildrenChanged(null, obj.visual);
						}
						return;
					}

					// Different visual: remove the old one if it was attached, then attach the new
					// one when present and visible. Example: a visible component redrawn from V1
					// to V2 removes V1, adds V2 and reports both in one OnVisualChildrenChanged
					// call.
					Visual removed = null;
					if (obj.isVisualAttached && previousVisual != null)
					{
						this.RemoveVisualChild(previousVisual);
						removed = previousVisual;
					}

					Visual added = null;
					if (obj.visual != null && obj.isVisible)
					{
						obj.isVisualAttached = true;
						this.AddVisualChild(obj.visual);
						added = obj.visual;
					}
					else
					{
						obj.isVisualAttached = false;
					}

					if (removed != null || added != null)
						OnVisualChildrenChanged(added, removed);
					// Only an added UIElement needs arranging; plain Visuals are not placed by
					// ArrangeCore.
					if (added is UIElement)
					{
						InvalidateArrange();
					}
				}

				/// <summary>
				/// Removes the visual child directly; the owning node's isVisualAttached flag is
				/// left as it is.
				/// </summary>
				void IVisualContainer.Remove(Visual child)
				{
					this.RemoveVisualChild(child);
				}

				/// <summary>
				/// Takes an attached visual out and puts it back; children without an attached
				/// visual are left alone.
				/// </summary>
				public void RefreshChildVisual(CanvasObjectNode child)
				{
					if (child.isVisualAttached)
					{
						if (child.visual != null)
						{
							this.RemoveVisualChild(child.visual);
							this.AddVisualChild(child.visual);
						}
					}
				}
			}
		}

		[global::System.Reflection.Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		private class RootGroup : CanvasObjectGroup
		{
			/// <summary>
			/// Root has no user object, descriptor or group action. Each move operation throws,
			/// Group reads null and it has no siblings; its group field also stays null, so Remove
			/// and Detach throw as well.
			/// </summary>
			internal RootGroup(CanvasObjectTree tree) : base(null, null, tree, null)
			{
			}
			public override ICanvasObject After(ICanvasObject reference)
			{
				throw new InvalidOperationException("The root cannot be moved!");
			}

			public override ICanvasObject Before(ICanvasObject reference)
			{
				throw new InvalidOperationException("The root cannot be moved!");
			}
			public override ICanvasObjectGroup Group
			{
				get { return null; }	// root has no parent
				set { throw new InvalidOperationException("The root cannot be moved!"); }
			}
			public override ICanvasObject MoveUp()
			{
				throw new InvalidOperationException("The root cannot be moved!");
			}
			public override ICanvasObject SendToBack()
			{
				throw new InvalidOperationException("The root cannot be moved!");
			}
			public override ICanvasObject BringToFront()
			{
				throw new InvalidOperationException("The root cannot be moved!");
			}
			public override ICanvasObject Next
			{
				get
				{
					return null;	// so there is no successor
				}
			}
			public override ICanvasObject Previous
			{
				get
				{
					return null;	// so there is no predecessor
				}
			}
			public override ICanvasObject MoveDown()
			{
				throw new InvalidOperationException("The root cannot be moved!");
			}
		}
		
		/// <summary>
		/// Leaf node whose visual is produced by its descriptor's visual creator for the user
		/// object.
		/// </summary>
		private class CanvasComponent : CanvasObjectNode
		{
			/// <summary>
			/// The creator that made the current visual; it decides between updating and recreating
			/// on the next draw.
			/// </summary>
			private Drawing.IVisualCreator visualCreator;

			static CanvasComponent()
			{
			}

			internal CanvasComponent(object userObject, ICanvasObjectDescriptor descriptor, CanvasObjectTree tree) : base (userObject, descriptor, tree)
			{
				// No visual until the first Draw with changeVisual true.
				this.visual = null;
			}

			internal override void Draw(Drawing.IPaintContext ctx, bool changeVisual)
			{
				Visual oldVisual = visual;
				if (changeVisual)
				{
					isDirty = false;
					Drawing.IVisualCreator cvc = null;
					// No creator is requested while hidden, detached or without a descriptor; the
					// visual is then dropped below.
					if (isVisible && group != null && descriptor != null)
						cvc = descriptor.GetVisualCreator(userObject);
					if (cvc != null)
					{
						// A different creator, or no visual yet, means a fresh CreateVisual; the
						// same creator gets the old visual to update, which may return that very
						// object.
						if (visualCreator != cvc || oldVisual == null)
							visual = cvc.CreateVisual(ctx);
						else
							visual = cvc.UpdateVisual(ctx, oldVisual);
						visualCreator = cvc;
					}
					else
					{
						visualCreator = null;
						visual = null;
					}
				}
				else  // invalidation
				{
					visualCreator = null;
					visual = null;
				}
				// Only a change of reference touches the panel; if UpdateVisual returned the same
				// object, the attached visual stays in place.
				if (visual != oldVisual)
				{
					if (group != null)
						group.ReplaceVisual(this, oldVisual);
				}
			}

			/// <summary>
			/// base.Detach runs first so the panel removes the visual while the reference is still
			/// set; clearing visual and creator afterwards makes the next Draw after reinsertion
			/// start with CreateVisual.
			/// </summary>
			internal override void Detach()
			{
				base.Detach();
				visual = null;
				visualCreator = null;
				isDirty = true;
			}			
		}

		/// <summary>
		/// Lets code holding only this interface take a visual out of a GroupPanel.
		/// </summary>
		internal interface IVisualContainer
		{
			void Remove(Visual child);
		}
	}
}
