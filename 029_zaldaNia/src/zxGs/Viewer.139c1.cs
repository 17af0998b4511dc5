/*
 * Maintains an ordered tree of canvas items for a WPF canvas control. Each group keeps its
 * children in a doubly linked list whose order is the drawing order, with the first child at the
 * bottom. Each group also has a GroupVisual that holds the attached children's visuals as WPF
 * visual children. Items are added with AddChild or AddGroup, reordered or moved with Raise,
 * Lower, Above, Below, ToBack, ToFront and the Group setter, and each change is reported through
 * k390 to the canvas control. O39B updates one item through a single shared ContextWrapper, so a
 * leaf can create, update, cache or release its visual using its descriptor's creator and an
 * optional disposer.
 */
#pragma warning disable
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using zaldaNia.Controls;
using zaldaNia.Geometry;
using zaldaNia.Utils;

namespace zxGs
{
	internal class I39c
	{
		/// <summary>
		/// Children are linked through each child's next and previous fields, with first and last
		/// as the ends and count as the length. A child's index is a cached position that holds
		/// only while indicesValid is true. Every insert or unlink also attaches or detaches the
		/// child's visual on the GroupVisual.
		/// </summary>
		private class CanvasObjectGroup : CanvasObjectBase, uVeZ, DV0m, IListEnumerable<DV0m>, IEnumerable<DV0m>, IEnumerable
		{
			/// <summary>
			/// Visual child i is the i-th linked child, so the list order is also the order WPF
			/// sees the visuals in.
			/// </summary>
			private sealed class GroupVisual : UIElement, o39a
			{
				private readonly CanvasObjectGroup group;

				/// <summary>
				/// Last node returned by GetVisualChild, paired with cachedIndex. Every add, remove
				/// or update of a child visual clears it, because positions may have shifted.
				/// </summary>
				[CanBeNull]
				private CanvasObjectBase cachedChild;

				private int cachedIndex;

				static GroupVisual()
				{
					// Overrides this type's default arrange rect to the unit rect at the origin.
					CanvasControl.CanvasControlArrangeRectProperty.OverrideMetadata(typeof(GroupVisual), new FrameworkPropertyMetadata(new Rect(0.0, 0.0, 1.0, 1.0), FrameworkPropertyMetadataOptions.None));
				}

				public GroupVisual(CanvasObjectGroup f)
				{
					group = f;
				}

				public void SetTransform(Transform f)
				{
					VisualTransform = f;
				}

				/// <summary>
				/// An attached UIElement child is arranged at its own arrange rect when that rect
				/// has a positive width or height. Otherwise it is arranged at the origin at its
				/// measured size, so a child with an empty rect is still laid out. Visuals that are
				/// not UIElements are skipped because they take no part in layout.
				/// </summary>
				protected override void ArrangeCore(Rect f)
				{
					foreach (CanvasObjectBase item in group.Children())
					{
						if (!item.attached || !(item.visual is UIElement))
						{
							continue;
						}
						Rect rect = (Rect)item.visual.GetValue(CanvasControl.CanvasControlArrangeRectProperty);
						UIElement element = (UIElement)item.visual;
						if (rect.Width > 0.0 || rect.Height > 0.0)
						{
							element.Arrange(rect);
						}
						else
						{
							Size desiredSize = element.DesiredSize;
							element.Arrange(new Rect(0.0, 0.0, desiredSize.Width, desiredSize.Height));
						}
					}
					base.ArrangeCore(f);
				}

				/// <summary>
				/// Mirrors ArrangeCore. A child whose rect has a positive width or height is
				/// measured at that size, so a 40×0 rect measures at 40×0. A child with an empty
				/// rect is measured with infinite space, and ArrangeCore then uses its DesiredSize.
				/// </summary>
				protected override Size MeasureCore(Size f)
				{
					foreach (CanvasObjectBase item in group.Children())
					{
						if (!item.attached || !(item.visual is UIElement))
						{
							continue;
						}
						Rect rect = (Rect)item.visual.GetValue(CanvasControl.CanvasControlArrangeRectProperty);
						UIElement element = (UIElement)item.visual;
						if (rect.Width > 0.0 || rect.Height > 0.0)
						{
							element.Measure(new Size(rect.Width, rect.Height));
						}
						else
						{
							element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
						}
					}
					return base.MeasureCore(f);
				}

				/// <summary>
				/// f is the previous visual parent. When the new parent resolves to a different
				/// flow direction than the old one, each attached UIElement child is removed and
				/// added again.
				/// </summary>
				protected override void OnVisualParentChanged(DependencyObject f)
				{
					DependencyObject visualParent = VisualParent;
					if (visualParent != null)
					{
						FlowDirection oldDirection = GetFlowDirection(f);
						if (oldDirection != GetFlowDirection(visualParent))
						{
							CanvasObjectBase[] array = group.Children().ToArray();
							for (int i = 0; i < array.Length; i++)
							{
								CanvasObjectBase child = array[i];
								if (child.visual is UIElement && child.attached)
								{
									RemoveVisualChild(child.visual);
									AddVisualChild(child.visual);
									OnVisualChildrenChanged(child.visual, child.visual);
								}
							}
						}
					}
					base.OnVisualParentChanged(f);
				}

				/// <summary>
				/// A FrameworkElement answers with its own property, and any other object uses a
				/// locally set value if it has one. Otherwise the lookup climbs visual parents. A
				/// null or parentless object yields LeftToRight.
				/// </summary>
				private FlowDirection GetFlowDirection(DependencyObject f)
				{
					FlowDirection direction = FlowDirection.LeftToRight;
					if (f is FrameworkElement)
					{
						return ((FrameworkElement)f).FlowDirection;
					}
					if (f == null)
					{
						return direction;
					}
					object value = f.ReadLocalValue(FrameworkElement.FlowDirectionProperty);
					if (value != DependencyProperty.UnsetValue)
					{
						return (FlowDirection)value;
					}
					DependencyObject parent = VisualTreeHelper.GetParent(f);
					if (parent != null)
					{
						return GetFlowDirection(parent);
					}
					return direction;
				}

				/// <summary>
				/// The linked list has no random access, so the walk starts at whichever of first,
				/// last or the cached node is nearest to f. Example: count 10, cached node at 6, f
				/// = 4. The distance to first is 4 and to the cache is 2, so the walk starts at the
				/// cache and steps back twice. The result is null for a child whose visual is not
				/// attached.
				/// </summary>
				protected override Visual GetVisualChild(int f)
				{
					CanvasObjectBase result;
					if (cachedChild != null && f == cachedIndex)
					{
						result = cachedChild;
					}
					else if (f == 0)
					{
						result = group.first;
					}
					else if (f == group.count - 1)
					{
						result = group.last;
					}
					else
					{
						int distanceToFirst = f;
						int distanceToLast = group.count - 1 - f;
						CanvasObjectBase current;
						int currentIndex;
						if (cachedChild == null)
						{
							current = ((distanceToFirst < distanceToLast) ? group.first : group.last);
							currentIndex = ((distanceToFirst < distanceToLast) ? 0 : (group.count - 1));
						}
						else
						{
							// Below the cached index only first or the cache can be nearer; above
							// it, only last or the cache.
							int distanceToCached = Math.Abs(f - cachedIndex);
							if (f < cachedIndex)
							{
								bool fromFirst = distanceToFirst < distanceToCached;
								current = ((distanceToFirst < distanceToCached) ? group.first : cachedChild);
								currentIndex = (fromFirst ? 0 : cachedIndex);
							}
							else
							{
								bool fromLast = distanceToLast < distanceToCached;
								current = ((distanceToLast < distanceToCached) ? group.last : cachedChild);
								currentIndex = (fromLast ? (group.count - 1) : cachedIndex);
							}
						}
						bool forward = currentIndex < f;
						while (currentIndex != f)
						{
							current = (forward ? current.next : current.previous);
							currentIndex += (forward ? 1 : (-1));
						}
						result = current;
					}
					// Caching the result means a run of consecutive indices costs one step each.
					cachedIndex = f;
					cachedChild = result;
					if (result.attached)
					{
						return result.visual;
					}
					return null;
				}

				/// <summary>
				/// A hidden group reports no children. Otherwise the count includes children whose
				/// visuals are not attached, and GetVisualChild returns null for those.
				/// </summary>
				protected override int VisualChildrenCount
				{
					get
					{
						if (!group.visible)
						{
							return 0;
						}
						return group.count;
					}
				}

				/// <summary>
				/// Only a child that has a visual, is not yet attached and is visible gets
				/// attached. A hidden child stays detached until UpdateChildVisual sees its
				/// visibility change. Arrange is invalidated for UIElement visuals so they are laid
				/// out.
				/// </summary>
				public void AddChildVisual(CanvasObjectBase f)
				{
					cachedChild = null;
					if (f.visual != null && !f.attached)
					{
						if (f.visible)
						{
							f.attached = true;
							AddVisualChild(f.visual);
							OnVisualChildrenChanged(f.visual, null);
							if (f.visual is UIElement)
							{
								InvalidateArrange();
							}
						}
					}
				}

				/// <summary>
				/// The child ends up marked detached in every case, even when it had no visual.
				/// </summary>
				public void RemoveChildVisual(CanvasObjectBase f)
				{
					cachedChild = null;
					if (f.attached && f.visual != null)
					{
						RemoveVisualChild(f.visual);
						OnVisualChildrenChanged(null, f.visual);
					}
					f.attached = false;
				}

				/// <summary>
				/// g is the child's previous visual. If the visual object changed, the old one is
				/// removed if it was attached, and the new one is attached if it exists and the
				/// child is visible. A single change notification then carries both. If the visual
				/// is unchanged, only a mismatch between attached and visible is corrected.
				/// </summary>
				public void UpdateChildVisual(CanvasObjectBase f, Visual g)
				{
					cachedChild = null;
					if (g != f.visual)
					{
						Visual removed = null;
						if (f.attached && g != null)
						{
							RemoveVisualChild(g);
							removed = g;
						}
						Visual added;
						if (f.visual != null && f.visible)
						{
							f.attached = true;
							AddVisualChild(f.visual);
							added = f.visual;
						}
						else
						{
							f.attached = false;
							added = null;
						}
						if (removed != null || added != null)
						{
							OnVisualChildrenChanged(added, removed);
						}
						if (added is UIElement)
						{
							InvalidateArrange();
						}
					}
					else if (g != null && f.attached != f.visible)
					{
						if (!f.attached)
						{
							f.attached = true;
							AddVisualChild(f.visual);
							OnVisualChildrenChanged(f.visual, null);
						}
						else
						{
							RemoveVisualChild(f.visual);
							f.attached = false;
							OnVisualChildrenChanged(null, f.visual);
						}
					}
				}

				/// <summary>
				/// Removes a visual child directly without touching any child's attached flag.
				/// </summary>
				void o39a.Remove(Visual child)
				{
					RemoveVisualChild(child);
				}
			}

			/// <summary>
			/// first is the bottom-most child in drawing order; last is the top-most.
			/// </summary>
			private CanvasObjectBase first;

			private CanvasObjectBase last;

			private int count;

			/// <summary>
			/// True when every child's index equals its position. Appends keep it true. Inserting
			/// before the end or unlinking a non-last child clears it, and UpdateIndices then
			/// renumbers lazily.
			/// </summary>
			private bool indicesValid;

			private IEnumerable<CanvasObjectBase> Children()
			{
				for (CanvasObjectBase child = first; child != null; child = child.next)
				{
					yield return child;
				}
			}

			/// <summary>
			/// A group has no user object and uses bVeq.PVeO as its descriptor; an empty list
			/// starts with valid indices.
			/// </summary>
			internal CanvasObjectGroup(I39c f)
				: base(null, bVeq.PVeO, f)
			{
				indicesValid = true;
				visual = new GroupVisual(this);
			}

			public void a(Transform f)
			{
				((GroupVisual)visual).SetTransform(f);
			}

			public int Count
			{
				get
				{
					return count;
				}
			}

			/// <summary>
			/// Walks from the nearer end. With count 7, index 3 satisfies 3 &lt;= 7/2 and takes
			/// three steps from first. Index 5 starts at last (position 6) and steps back once.
			/// Negative or too-large indices throw.
			/// </summary>
			public DV0m this[int f]
			{
				get
				{
					if (f < count)
					{
						if (f < 0)
						{
							throw new IndexOutOfRangeException();
						}
						CanvasObjectBase item;
						int num;
						if (f <= count / 2)
						{
							item = first;
							num = 0;
							while (num != f)
							{
								item = item.next;
								num++;
							}
						}
						else
						{
							item = last;
							num = count - 1;
							while (num != f)
							{
								item = item.previous;
								num--;
							}
						}
						return item;
					}
					throw new IndexOutOfRangeException();
				}
			}

			/// <summary>
			/// Rejects a child that already has a parent, or whose group chain contains this group.
			/// It then links the child at the top with index count, so the cached indices stay
			/// valid.
			/// </summary>
			private void Append(CanvasObjectBase child)
			{
				if (child.parent != null)
				{
					throw new InvalidOperationException("Child already part of group!");
				}
				for (uVeZ group = child.Group; group != null; group = group.Group)
				{
					if (group == this)
					{
						throw new InvalidOperationException("Cannot add child to itself!");
					}
				}
				if (last != null)
				{
					last.next = child;
					child.previous = last;
					last = child;
				}
				else
				{
					last = child;
					first = child;
				}
				child.index = count;
				count++;
				child.parent = this;
				AttachVisual(child);
			}

			/// <summary>
			/// Renumbers from first in a single pass; does nothing when the indices are already
			/// valid.
			/// </summary>
			private void UpdateIndices()
			{
				if (!indicesValid)
				{
					int num = 0;
					for (CanvasObjectBase item = first; item != null; item = item.next)
					{
						item.index = num;
						num++;
					}
					indicesValid = true;
				}
			}

			public virtual DV0m First
			{
				get
				{
					return first;
				}
			}

			public virtual DV0m Last
			{
				get
				{
					return last;
				}
			}

			/// <summary>
			/// A null descriptor falls back to bVeq.tVeU. The new leaf is appended on top of this
			/// group and reported through k390.
			/// </summary>
			public DV0m AddChild(object f, TV0D g)
			{
				if (g == null)
				{
					g = bVeq.tVeU;
				}
				CanvasObject child = new CanvasObject(f, g, tree);
				Append(child);
				tree.k390(child);
				return child;
			}

			/// <summary>
			/// Like AddChild but for an empty nested group sharing this tree.
			/// </summary>
			public uVeZ AddGroup()
			{
				CanvasObjectGroup group = new CanvasObjectGroup(tree);
				Append(group);
				tree.k390(group);
				return group;
			}

			private void AttachVisual(CanvasObjectBase f)
			{
				((GroupVisual)visual).AddChildVisual(f);
			}

			private void DetachVisual(CanvasObjectBase f)
			{
				((GroupVisual)visual).RemoveChildVisual(f);
			}

			/// <summary>
			/// A group builds no visual of its own. It only shows or hides its GroupVisual and
			/// clears its dirty flag.
			/// </summary>
			internal override void UpdateVisual(BxAn f, bool g)
			{
				dirty = false;
				((GroupVisual)visual).Visibility = (g ? Visibility.Visible : Visibility.Hidden);
			}

			/// <summary>
			/// g is the child's previous visual, passed on so the GroupVisual can replace it with
			/// the current one.
			/// </summary>
			internal void ReplaceVisual(CanvasObjectBase f, Visual g)
			{
				((GroupVisual)visual).UpdateChildVisual(f, g);
			}

			internal CanvasObjectBase GetNext(CanvasObjectBase f)
			{
				return f.next;
			}

			internal CanvasObjectBase GetPrevious(CanvasObjectBase f)
			{
				return f.previous;
			}

			/// <summary>
			/// Repairs the neighbours or the list ends. Unlinking a first or middle node
			/// invalidates indices because later nodes shift down. Unlinking the last node keeps
			/// them valid, and emptying the list marks them valid again. The visual is detached and
			/// the parent cleared, but the index is left as it was.
			/// </summary>
			internal void Unlink(CanvasObjectBase f)
			{
				if (f.previous != null)
				{
					f.previous.next = f.next;
				}
				else
				{
					first = f.next;
				}
				if (f.next != null)
				{
					indicesValid = false;
					f.next.previous = f.previous;
				}
				else
				{
					last = f.previous;
					if (last == null)
					{
						indicesValid = true;
					}
				}
				count--;
				f.next = f.previous = null;
				DetachVisual(f);
				f.parent = null;
			}

			/// <summary>
			/// Releases the visuals of all descendants recursively; this group's own GroupVisual
			/// stays.
			/// </summary>
			internal override void RemoveVisuals(BxAn f)
			{
				using (IEnumerator<DV0m> enumerator = GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						if (enumerator.Current is CanvasObjectBase)
						{
							((CanvasObjectBase)enumerator.Current).RemoveVisuals(f);
						}
					}
				}
			}

			/// <summary>
			/// Links f as the new bottom child with index 0. The other children's indices go stale
			/// when the list was not empty.
			/// </summary>
			internal void InsertFirst(CanvasObjectBase f)
			{
				if (first != null)
				{
					indicesValid = false;
					f.next = first;
					first.previous = f;
				}
				else
				{
					last = f;
				}
				first = f;
				f.index = 0;
				count++;
				f.parent = this;
				AttachVisual(f);
			}

			/// <summary>
			/// Links f on top with index count, which matches its position. An empty list is marked
			/// valid.
			/// </summary>
			private void InsertLast(CanvasObjectBase f)
			{
				if (last != null)
				{
					f.previous = last;
					last.next = f;
				}
				else
				{
					first = f;
					indicesValid = true;
				}
				last = f;
				f.index = count;
				count++;
				f.parent = this;
				AttachVisual(f);
			}

			/// <summary>
			/// Places f directly before g, one step below it in drawing order. A null g means the
			/// top, and a g with no predecessor means the bottom.
			/// </summary>
			internal void InsertBelow(CanvasObjectBase f, CanvasObjectBase g)
			{
				if (g == null)
				{
					InsertLast(f);
				}
				else if (g.previous == null)
				{
					InsertFirst(f);
				}
				else
				{
					g.previous.next = f;
					f.previous = g.previous;
					f.next = g;
					g.previous = f;
					indicesValid = false;
					count++;
					f.parent = this;
					AttachVisual(f);
				}
			}

			/// <summary>
			/// Places f directly after g. A null g means the bottom, and a g with no successor
			/// means the top.
			/// </summary>
			internal void InsertAbove(CanvasObjectBase f, CanvasObjectBase g)
			{
				if (g == null)
				{
					InsertFirst(f);
				}
				else if (g.next == null)
				{
					InsertLast(f);
				}
				else
				{
					g.next.previous = f;
					f.next = g.next;
					f.previous = g;
					g.next = f;
					indicesValid = false;
					count++;
					f.parent = this;
					AttachVisual(f);
				}
			}

			/// <summary>
			/// Swaps f with its predecessor by unlinking it and reinserting it before that node;
			/// the bottom child stays where it is.
			/// </summary>
			internal void MoveDown(CanvasObjectBase f)
			{
				CanvasObjectBase previous = f.previous;
				if (previous != null)
				{
					Unlink(f);
					InsertBelow(f, previous);
				}
			}

			/// <summary>
			/// Swaps f with its successor; the top child stays where it is.
			/// </summary>
			internal void MoveUp(CanvasObjectBase f)
			{
				CanvasObjectBase next = f.next;
				if (next != null)
				{
					Unlink(f);
					InsertAbove(f, next);
				}
			}

			/// <summary>
			/// Moves f to the top unless it is already there.
			/// </summary>
			internal void MoveToFront(CanvasObjectBase f)
			{
				if (f.next != null)
				{
					Unlink(f);
					InsertLast(f);
				}
			}

			/// <summary>
			/// Moves f to the bottom unless it is already there.
			/// </summary>
			internal void MoveToBack(CanvasObjectBase f)
			{
				if (f.previous != null)
				{
					Unlink(f);
					InsertFirst(f);
				}
			}

			[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
			public IEnumerator<DV0m> GetEnumerator()
			{
				return new pVe1(this);
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}

			/// <summary>
			/// Positive when f comes before g, meaning it is drawn below g; negative when it comes
			/// after. Ends and direct neighbours are decided without indices. Otherwise the indices
			/// are refreshed and subtracted, so f at 2 and g at 5 gives 3.
			/// </summary>
			public int Compare(CanvasObjectBase f, CanvasObjectBase g)
			{
				if (f == g)
				{
					return 0;
				}
				if (f == first)
				{
					return 1;
				}
				if (g == last)
				{
					return 1;
				}
				if (g == first)
				{
					return -1;
				}
				if (f == last)
				{
					return -1;
				}
				if (g.previous == f)
				{
					return 1;
				}
				if (f.previous == g)
				{
					return -1;
				}
				UpdateIndices();
				return g.index - f.index;
			}
		}

		/// <summary>
		/// State shared by leaves and groups: the owning tree, the parent and list links, the user
		/// object and descriptor that decide the visual, whether the visual is a child of the
		/// parent's GroupVisual, and a dirty flag.
		/// </summary>
		private abstract class CanvasObjectBase : DV0m
		{
			internal readonly I39c tree;

			internal CanvasObjectGroup parent;

			/// <summary>
			/// Position within the parent, -1 before insertion; reliable only while the parent's
			/// indicesValid is true.
			/// </summary>
			internal int index;

			internal CanvasObjectBase next;

			internal CanvasObjectBase previous;

			internal object userObject;

			internal TV0D descriptor;

			internal Visual visual;

			/// <summary>
			/// True while visual is added as a visual child of the parent's GroupVisual.
			/// </summary>
			internal bool attached;

			internal bool dirty;

			/// <summary>
			/// Optional disposer taken from the update context; ReleaseVisual lets it decide
			/// whether a visual is kept.
			/// </summary>
			internal EVep disposer;

			public bool Dirty
			{
				get
				{
					return dirty;
				}
				set
				{
					dirty = value;
				}
			}

			/// <summary>
			/// A hidden item stays in the list, but its visual is not attached.
			/// </summary>
			internal bool visible = true;

			internal abstract void UpdateVisual(BxAn p0, bool p1);

			internal abstract void RemoveVisuals(BxAn p0);

			protected CanvasObjectBase(object a, TV0D e, I39c f)
			{
				userObject = a;
				tree = f;
				descriptor = e;
				index = -1;
				dirty = true;
			}

			public virtual void Invalidate()
			{
				dirty = true;
				tree.k390(this);
			}

			/// <summary>
			/// The setter rejects null and marks the item dirty only on a real change; it does not
			/// report through k390.
			/// </summary>
			public virtual TV0D Descriptor
			{
				get
				{
					return descriptor;
				}
				set
				{
					if (value == null)
					{
						throw new ArgumentNullException();
					}
					if (descriptor != value)
					{
						descriptor = value;
						dirty = true;
					}
				}
			}

			public virtual DV0m Next
			{
				get
				{
					if (parent == null)
					{
						return null;
					}
					return parent.GetNext(this);
				}
			}

			public virtual DV0m Previous
			{
				get
				{
					if (parent == null)
					{
						return null;
					}
					return parent.GetPrevious(this);
				}
			}

			public virtual object UserObject
			{
				get
				{
					return userObject;
				}
				// Marks the item dirty only when a different object is assigned; nothing is
				// reported through k390.
				set
				{
					if (userObject != value)
					{
						userObject = value;
						dirty = true;
					}
				}
			}

			/// <summary>
			/// The setter moves the item to the bottom of another group in the same tree. Assigning
			/// the current group does nothing. Null, removed items, groups of other trees and any
			/// group inside this item are rejected.
			/// </summary>
			public virtual uVeZ Group
			{
				get
				{
					return parent;
				}
				set
				{
					if (value == null)
					{
						throw new ArgumentNullException("value", "Cannot move to null group");
					}
					if (value == parent)
					{
						return;
					}
					if (parent == null)
					{
						throw new NotSupportedException("Removed CanvasObjects cannot be moved to another group");
					}
					CanvasObjectGroup newParent = (CanvasObjectGroup)value;
					if (newParent.tree != tree)
					{
						throw new InvalidOperationException("Group not part of this CanvasObjectTree!");
					}
					for (uVeZ group = newParent; group != null; group = group.Group)
					{
						if (group == this)
						{
							throw new NotSupportedException("Cannot make this item a child of itself!");
						}
					}
					parent.Unlink(this);
					newParent.InsertFirst(this);
					tree.k390(this);
				}
			}

			public virtual bool Visible
			{
				get
				{
					return visible;
				}
				// On a removed item only the flag changes; a parented item is also invalidated and
				// reported.
				set
				{
					if (visible != value)
					{
						visible = value;
						if (parent != null)
						{
							Invalidate();
						}
					}
				}
			}

			/// <summary>
			/// Unlinking first detaches the visual from the GroupVisual; then this item's visuals
			/// and its descendants' visuals are released.
			/// </summary>
			internal virtual void RemoveFromTree(BxAn a)
			{
				if (parent == null)
				{
					throw new InvalidOperationException("Child not currently inserted");
				}
				parent.Unlink(this);
				RemoveVisuals(a);
			}

			/// <summary>
			/// Moves this item directly below the reference, which may be in another group of the
			/// same tree. The reference must not be this item, the root, or anything inside this
			/// item.
			/// </summary>
			public virtual DV0m Below(DV0m a)
			{
				if (a == null)
				{
					throw new ArgumentNullException("reference");
				}
				if (a == this)
				{
					throw new InvalidOperationException("Cannot insert before self!");
				}
				CanvasObjectBase reference = (CanvasObjectBase)a;
				if (reference.parent == null)
				{
					throw new InvalidOperationException("Cannot insert before root group.");
				}
				if (reference.tree != tree)
				{
					throw new InvalidOperationException("ICanvasObject not part of this CanvasObjectTree!");
				}
				for (uVeZ group = reference.parent; group != null; group = group.Group)
				{
					if (group == this)
					{
						throw new InvalidOperationException("Cannot make this item a child of itself!");
					}
				}
				parent.Unlink(this);
				reference.parent.InsertBelow(this, reference);
				tree.k390(this);
				return this;
			}

			/// <summary>
			/// Mirror of Below: moves this item directly above the reference, with the same checks.
			/// </summary>
			public virtual DV0m Above(DV0m a)
			{
				if (a == null)
				{
					throw new ArgumentNullException("reference");
				}
				if (a == this)
				{
					throw new InvalidOperationException("Cannot insert after self!");
				}
				CanvasObjectBase reference = (CanvasObjectBase)a;
				if (reference.parent == null)
				{
					throw new InvalidOperationException("Cannot insert after root group.");
				}
				if (reference.tree != tree)
				{
					throw new InvalidOperationException("ICanvasObject not part of this CanvasObjectTree!");
				}
				for (uVeZ group = reference.parent; group != null; group = group.Group)
				{
					if (group == this)
					{
						throw new InvalidOperationException("Cannot make this item a child of itself!");
					}
				}
				parent.Unlink(this);
				reference.parent.InsertAbove(this, reference);
				tree.k390(this);
				return this;
			}

			/// <summary>
			/// Swaps the item with the one below it; a bottom item stays put but is still reported.
			/// </summary>
			public virtual DV0m Lower()
			{
				if (parent == null)
				{
					throw new InvalidOperationException("Child not currently inserted");
				}
				parent.MoveDown(this);
				tree.k390(this);
				return this;
			}

			public virtual DV0m Raise()
			{
				if (parent == null)
				{
					throw new InvalidOperationException("Child not currently inserted");
				}
				parent.MoveUp(this);
				tree.k390(this);
				return this;
			}

			/// <summary>
			/// MoveToBack puts the item first, so Previous becomes null after one pass; each pass
			/// reports the item.
			/// </summary>
			public virtual DV0m ToBack()
			{
				if (parent == null)
				{
					throw new InvalidOperationException("Child not currently inserted");
				}
				while (Previous != null)
				{
					parent.MoveToBack(this);
					tree.k390(this);
				}
				return this;
			}

			public virtual DV0m ToFront()
			{
				if (parent == null)
				{
					throw new InvalidOperationException("Child not currently inserted");
				}
				while (Next != null)
				{
					parent.MoveToFront(this);
					tree.k390(this);
				}
				return this;
			}

			/// <summary>
			/// Removal goes through the tree, which reports the item and sets Q39G.
			/// </summary>
			public virtual void Remove()
			{
				if (parent == null)
				{
					throw new InvalidOperationException("Item not part of a tree at the moment.");
				}
				tree.U39e(this);
			}
		}

		/// <summary>
		/// A leaf whose visual comes from the creator that its descriptor returns for the user
		/// object. visualCreator records which creator made the current or cached visual, so the
		/// same creator can update that visual instead of building a new one.
		/// </summary>
		private class CanvasObject : CanvasObjectBase
		{
			private mx2Q visualCreator;

			/// <summary>
			/// Visual kept after the item stops being shown, held directly or through a
			/// WeakReference, for reuse with the same creator.
			/// </summary>
			private object cachedVisual;

			internal CanvasObject(object a, TV0D e, I39c f)
				: base(a, e, f)
			{
				visual = null;
			}

			/// <summary>
			/// e asks to keep the visual. The disposer's iVeX decides and returns the visual to
			/// keep, or null. When not keeping, any cached visual is also handed to M06H. The
			/// disposer survives only when a kept visual is returned; otherwise it is cleared here
			/// and on a ContextWrapper, and null is returned.
			/// </summary>
			internal Visual ReleaseVisual(BxAn a, bool e)
			{
				Visual result = null;
				if (disposer != null)
				{
					result = disposer.iVeX(a, visual, e);
				}
				visual = null;
				if (!e && cachedVisual != null && disposer != null)
				{
					WeakReference weakReference = cachedVisual as WeakReference;
					if (weakReference == null)
					{
						disposer.M06H(a, (Visual)cachedVisual);
					}
					else if (weakReference.Target != null)
					{
						disposer.M06H(a, (Visual)weakReference.Target);
					}
				}
				if (e && result != null)
				{
					return result;
				}
				disposer = null;
				if (a is ContextWrapper)
				{
					((ContextWrapper)a).Disposer = null;
				}
				return null;
			}

			internal override void UpdateVisual(BxAn a, bool e)
			{
				try
				{
					Visual oldVisual = visual;
					// e true asks for an up-to-date visual; false asks the item to give its visual
					// up.
					if (e)
					{
						dirty = false;
						if (visible && parent != null)
						{
							mx2Q creator = descriptor.GetVisualCreator(userObject);
							// Same creator with a live visual updates it in place. Same creator
							// with a cached visual reuses the cache. A different creator discards
							// both and creates a new visual.
							if (visualCreator == creator && oldVisual != null)
							{
								visual = creator.UpdateVisual(a, oldVisual);
							}
							else if (visualCreator == creator && cachedVisual != null)
							{
								ReuseCachedVisual(a, creator);
							}
							else
							{
								ReleaseVisual(a, false);
								visual = creator.CreateVisual(a);
							}
							visualCreator = creator;
							cachedVisual = null;
							// The parent receives the old visual so the GroupVisual can swap its
							// child.
							if (visual != oldVisual && parent != null)
							{
								parent.ReplaceVisual(this, oldVisual);
							}
							return;
						}
						// When the item is hidden or unparented, the creator is forgotten and the
						// visual released without keeping it.
						visualCreator = null;
						ReleaseVisual(a, false);
						if (visual != oldVisual && parent != null)
						{
							parent.ReplaceVisual(this, oldVisual);
						}
						return;
					}
					if (oldVisual == null)
					{
						return;
					}
					// The visual is kept unless the canvas control's hxIJ value is Never. It is
					// held strongly only under Strong and weakly otherwise. If nothing comes back,
					// the creator is forgotten so the next show builds a new visual.
					Visual released = ReleaseVisual(a, a.Q0Zo.hxIJ() != TVeu.Never);
					if (released != null)
					{
						object cache;
						if (a.Q0Zo.hxIJ() != TVeu.Strong)
						{
							cache = new WeakReference(released);
						}
						else
						{
							cache = released;
						}
						cachedVisual = cache;
					}
					else
					{
						visualCreator = null;
					}
					if (visual != oldVisual && parent != null)
					{
						parent.ReplaceVisual(this, oldVisual);
					}
				}
				finally
				{
					// The context must be a ContextWrapper, as O39B passes. A disposer the wrapper
					// now holds, possibly created by a JVME lookup during this update, is adopted
					// unless its b() returns true.
					ContextWrapper wrapper = (ContextWrapper)a;
					if (wrapper.Disposer != null && !wrapper.Disposer.b())
					{
						disposer = wrapper.Disposer;
					}
				}
			}

			private void ReuseCachedVisual(BxAn a, mx2Q e)
			{
				// A strong cache is updated directly. A collected weak target drops the disposer
				// and forces a new visual. A live weak target first calls the disposer's OVeD and
				// is then updated.
				WeakReference weakReference = cachedVisual as WeakReference;
				if (weakReference == null)
				{
					visual = e.UpdateVisual(a, (Visual)cachedVisual);
					return;
				}
				Visual cached = weakReference.Target as Visual;
				if (cached == null)
				{
					disposer = null;
					visual = e.CreateVisual(a);
					return;
				}
				if (disposer != null)
				{
					disposer.OVeD();
				}
				visual = e.UpdateVisual(a, cached);
			}

			internal override void RemoveFromTree(BxAn a)
			{
				base.RemoveFromTree(a);
				// Forgetting the creator and marking the item dirty make a later re-insert build a
				// new visual.
				visualCreator = null;
				dirty = true;
			}

			internal override void RemoveVisuals(BxAn a)
			{
				// With a disposer, the release waits until d() runs; without one it happens
				// immediately.
				if (disposer != null)
				{
					tree.QueueRemoval(this);
				}
				else
				{
					ReleaseVisual(a, false);
				}
			}
		}

		/// <summary>
		/// The tree's top group: it has no parent or siblings, and every move throws.
		/// </summary>
		private class RootGroup : CanvasObjectGroup
		{
			public override DV0m Above(DV0m f)
			{
				throw new InvalidOperationException("The root cannot be moved!");
			}

			public override DV0m Below(DV0m f)
			{
				throw new InvalidOperationException("The root cannot be moved!");
			}

			public override uVeZ Group
			{
				get
				{
					return null;
				}
				set
				{
					throw new InvalidOperationException("The root cannot be moved!");
				}
			}

			public override DV0m Lower()
			{
				throw new InvalidOperationException("The root cannot be moved!");
			}

			public override DV0m ToBack()
			{
				throw new InvalidOperationException("The root cannot be moved!");
			}

			public override DV0m ToFront()
			{
				throw new InvalidOperationException("The root cannot be moved!");
			}

			public override DV0m Next
			{
				get
				{
					return null;
				}
			}

			public override DV0m Previous
			{
				get
				{
					return null;
				}
			}

			public override DV0m Raise()
			{
				throw new InvalidOperationException("The root cannot be moved!");
			}

			internal RootGroup(I39c f)
				: base(f)
			{
			}
		}

		/// <summary>
		/// Context handed to visual creators. A lookup for JVME creates the disposer on first use.
		/// A lookup for UVMc returns the current disposer, which may be null. Every other lookup
		/// and member forwards to inner.
		/// </summary>
		private class ContextWrapper : BxAn, rxOl, VxaX
		{
			internal BxAn inner;

			private EVep disposer;

			internal EVep Disposer
			{
				get
				{
					return disposer;
				}
				set
				{
					disposer = value;
				}
			}

			public object Lookup(Type e)
			{
				if (e == typeof(JVME))
				{
					if (Disposer == null)
					{
						Disposer = new EVep();
					}
					return Disposer;
				}
				if (e == typeof(UVMc))
				{
					return Disposer;
				}
				return inner.Lookup(e);
			}

			public double j0yN()
			{
				return inner.B0Zl;
			}

			public double a0yi()
			{
				return inner.R0Zr;
			}

			public CanvasControl P0yI()
			{
				return inner.Q0Zo;
			}

			public RectD u05N()
			{
				return inner.c05U;
			}

			public Transform b05i()
			{
				return inner.p05I;
			}

			public Transform b05v()
			{
				return inner.w056;
			}

			public Transform E05H()
			{
				return inner.b052;
			}

			public PointD r05J(PointD e)
			{
				return inner.r05J(e);
			}

			public PointD L051(PointD e)
			{
				return inner.L051(e);
			}

			public PointD r05k(PointD e)
			{
				return inner.r05k(e);
			}
		}

		internal interface o39a
		{
			void Remove(Visual child);
		}

		[Fxfb]
		private readonly CanvasControl canvasControl;

		private readonly CanvasObjectGroup root;

		/// <summary>
		/// Set to true by U39e on each removal; nothing shown here resets it.
		/// </summary>
		public bool Q39G;

		/// <summary>
		/// Context built from the canvas control; used when releasing visuals of removed items.
		/// </summary>
		private readonly BxAn removalContext;

		/// <summary>
		/// Leaves with a disposer waiting for d(); created on demand and set back to null once
		/// drained.
		/// </summary>
		private List<CanvasObject> pendingRemovals;

		/// <summary>
		/// One wrapper reused by every O39B call; its inner context and Disposer are overwritten on
		/// each call.
		/// </summary>
		private ContextWrapper updateContext = new ContextWrapper();

		/// <summary>
		/// s39w and o393 both enumerate from the root through RVMw and differ only in its boolean
		/// argument.
		/// </summary>
		public IEnumerable<DV0m> s39w()
		{
			return p39x(c());
		}

		public IEnumerable<DV0m> p39x(uVeZ a)
		{
			return new RVMw(a, false);
		}

		public IEnumerable<DV0m> o393()
		{
			return n39V(c());
		}

		public IEnumerable<DV0m> n39V(uVeZ a)
		{
			return new RVMw(a, true);
		}

		public I39c([Fxfb] CanvasControl canvas)
		{
			canvasControl = canvas;
			removalContext = new rVMV(canvas);
			root = new RootGroup(this);
		}

		public uVeZ c()
		{
			return root;
		}

		internal Visual U39g(DV0m a)
		{
			return ((CanvasObjectBase)a).visual;
		}

		/// <summary>
		/// Sibling leaves are compared by their group. Otherwise each item is walked up to a child
		/// of the root while its path is recorded. The paths are then compared from the root end
		/// until they differ, and the first differing ancestors are compared as siblings. Example:
		/// a under G1 and e under G2, both at the root, give paths [a, G1] and [e, G2], so
		/// Compare(G1, G2) decides.
		/// </summary>
		public int I39S(DV0m a, DV0m e)
		{
			CanvasObjectBase first = (CanvasObject)a;
			CanvasObjectBase second = (CanvasObject)e;
			if (first.tree != this)
			{
				throw new ArgumentException("o1 not a part of this tree!");
			}
			if (second.tree != this)
			{
				throw new ArgumentException("o2 not a part of this tree!");
			}
			if (first == second)
			{
				return 0;
			}
			if (first.parent == second.parent)
			{
				return first.parent.Compare(first, second);
			}
			List<CanvasObjectBase> firstPath = new List<CanvasObjectBase>();
			firstPath.Add(first);
			while (first.parent != root)
			{
				firstPath.Add(first.parent);
				first = first.parent;
				// Meeting e among a's ancestors ends the walk with -1; meeting a among e's
				// ancestors ends it with 1.
				if (first == e)
				{
					return -1;
				}
			}
			List<CanvasObjectBase> secondPath = new List<CanvasObjectBase>();
			secondPath.Add(second);
			while (second.parent != root)
			{
				secondPath.Add(second.parent);
				second = second.parent;
				if (second == a)
				{
					return 1;
				}
			}
			int depth = 1;
			while (firstPath[firstPath.Count - depth] == secondPath[secondPath.Count - depth])
			{
				depth++;
			}
			first = firstPath[firstPath.Count - depth];
			second = secondPath[secondPath.Count - depth];
			return first.parent.Compare(first, second);
		}

		public void k390(DV0m a)
		{
			// Every change notification goes to the canvas control's txIw.
			canvasControl.txIw(a);
		}

		/// <summary>
		/// The item is reported while still in the tree, removed with removalContext, and reported
		/// again after Q39G is set.
		/// </summary>
		public void U39e(DV0m a)
		{
			CanvasObjectBase item = (CanvasObjectBase)a;
			if (item.tree != this || item.parent == null)
			{
				throw new InvalidOperationException("ICanvasObject not part of this CanvasObjectTree!");
			}
			k390(item);
			item.RemoveFromTree(removalContext);
			Q39G = true;
			k390(item);
		}

		private void QueueRemoval(CanvasObject a)
		{
			if (pendingRemovals == null)
			{
				pendingRemovals = new List<CanvasObject>();
			}
			pendingRemovals.Add(a);
		}

		/// <summary>
		/// Releases each queued leaf with removalContext without keeping its visual, then drops the
		/// queue.
		/// </summary>
		internal void d()
		{
			if (pendingRemovals != null)
			{
				using (List<CanvasObject>.Enumerator enumerator = pendingRemovals.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						enumerator.Current.ReleaseVisual(removalContext, false);
					}
				}
				pendingRemovals = null;
			}
		}

		/// <summary>
		/// Points the shared wrapper at this call's context and at the item's own disposer, so
		/// lookups and the disposer handoff in UpdateVisual see the right disposer.
		/// </summary>
		public void O39B(BxAn a, DV0m e, bool f)
		{
			CanvasObjectBase item = (CanvasObjectBase)e;
			updateContext.inner = a;
			updateContext.Disposer = item.disposer;
			item.UpdateVisual(updateContext, f);
		}
	}
}
