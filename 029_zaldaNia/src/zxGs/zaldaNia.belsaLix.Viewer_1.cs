using System;
using System.Collections;
using System.Collections.Generic;
namespace zxGs
{
    /// <summary>
    /// Grid spacing and origin. Both spacings default to 25 and start at PointD.Origin.
    /// </summary>
    public class GridInfo
    {
        double horizontalSpacing;
        double verticalSpacing;
        zaldaNia.Geometry.PointD origin;
        public GridInfo(double spacing = 25)
            : this(spacing, spacing, zaldaNia.Geometry.PointD.Origin)
        {
        }
        public GridInfo(double horizontalSpacing, double verticalSpacing, zaldaNia.Geometry.PointD origin)
        {
            HorizontalSpacing = horizontalSpacing;
            VerticalSpacing = verticalSpacing;
            Origin = origin;
        }
        [System.ComponentModel.DefaultValue(25.0)]
        public double HorizontalSpacing
        {
            get { return horizontalSpacing; }
            set
            {
                // Zero and negative spacings are rejected, so code that divides by the spacing
                // never sees zero.
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("value", "Value must be positive.");
                }
                horizontalSpacing = value;
            }
        }
        [System.ComponentModel.DefaultValue(25.0)]
        public double VerticalSpacing
        {
            get { return verticalSpacing; }
            set
            {
                // Same rule as HorizontalSpacing: the spacing must be strictly positive.
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("value", "Value must be positive.");
                }
                verticalSpacing = value;
            }
        }
        [System.ComponentModel.DefaultValue(typeof(zaldaNia.Geometry.PointD), "0,0")]
        public zaldaNia.Geometry.PointD Origin
        {
            get { return origin; }
            set { origin = value; }
        }
    }
    /// <summary>
    /// Mapper bound to an observable model. Items are added and removed as the model fires events,
    /// and all mapping is suspended while Enabled is false.
    /// </summary>
    public class ModelItemCanvasMapper<T> : ItemCanvasMapper<T> where T : class
    {
        bool enabled = true;
        mVGL<T> model;
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                if (enabled != value)
                {
                    // Order matters. AddItem returns early while disabled, so the flag must be set
                    // before the items are added. RemoveItem does the same, so the items must be
                    // removed before the flag is cleared.
                    if (value)
                    {
                        enabled = value;
                        AddModelItems();
                    }
                    else
                    {
                        RemoveModelItems();
                        enabled = value;
                    }
                }
            }
        }
        protected virtual void RemoveModelItems()
        {
            if (model != null) RemoveItems(model);
        }

        protected virtual void AddModelItems()
        {
            if (model != null) AddItems(model);
        }

        public ModelItemCanvasMapper(mVGL<T> model) { Model = model; }
        public ModelItemCanvasMapper() : this(null) { }
        public mVGL<T> Model
        {
            get { return model; }
            set
            {
                // Assigning the same model again does nothing, so it can be repeated without
                // duplicating handlers.
                if (model != value)
                {
                    if (model != null)
                    {
                        // Canvas objects of the old model are removed before unsubscribing. After
                        // this the mapper holds nothing from the old collection.
                        RemoveItems(model);
                        model.ItemAdded -= OnItemAdded;
                        model.ItemRemoved -= OnItemRemoved;
                    }
                    model = value;
                    if (model != null)
                    {
                        model.ItemAdded += OnItemAdded;
                        model.ItemRemoved += OnItemRemoved;
                        // AddItem updates entries that already exist, so items already mapped are
                        // not duplicated.
                        AddItems(model); // add missing items
                    }
                }
            }
        }
        /// <summary>
        /// While disabled, model changes are ignored. They are not queued, and re-enabling catches
        /// up only through AddModelItems.
        /// </summary>
        public override void AddItem(T item)
        {
            if (!enabled) return;
            base.AddItem(item);
        }
        public override void RemoveItem(T item)
        {
            if (!enabled) return;
            base.RemoveItem(item);
        }
        public override void UpdateItem(T item)
        {
            if (!enabled) return;
            base.UpdateItem(item);
        }

        public override T GetModelItem(DV0m canvasObject)
        {
            // The fast path finds only objects whose UserObject maps back to the same canvas
            // object.
            T res = base.GetModelItem(canvasObject);
            if (res != null) return res;

            //slower: search all model items
            if (model != null)
            {
                // Linear in the model size. It finds items whose canvas object is registered but
                // whose UserObject does not match.
                foreach (T item in model)
                {
                    if (GetCanvasObject(item) == canvasObject) return item;
                }
            }
            return default(T);
        }
    }
    /// <summary>
    /// Maps each model item to at most one canvas object, built from GetDescriptor and GetGroup. An
    /// item that yields no descriptor or group is not stored.
    /// </summary>
    public class ItemCanvasMapper<T> where T : class
    {
        private Dictionary<T, DV0m> itemToCanvasObject = new Dictionary<T, DV0m>();
        IComparer<T> comparer;
        TV0D descriptor;
        uVeZ group;

        /// <summary>
        /// Gets the shape node corresponding to the specified model item.
        /// </summary>
        /// <param name="item">The model item.</param>
        /// <returns>The shape node corresponding to <code>item</code>.
        /// If the item is not contained in this <see cref="ItemCanvasMapper{T}"/>,
        /// <code>null</code> is returned.
        ///</returns>
        public virtual DV0m GetCanvasObject(T item)
        {
            DV0m sn;
            return itemToCanvasObject.TryGetValue(item, out sn) ? sn : null;
        }

        /// <summary>
        /// Virtual event handler that reacts on changes to the model.
        /// </summary>
        /// <remarks>This method calls <see cref="AddItem"/> for the new item.</remarks>
        /// <param name="source">The source collection that fired the event.</param>
        /// <param name="args">The <see cref="vxXj{T}"/> instance containing the event data.</param>
        public virtual void OnItemAdded(object source, vxXj<T> args)
        {
            AddItem(args.Item);
        }
        /// <summary>
        /// Tries to add the model item to the canvas. If the item (and its canvas copy) are already in the
        /// canvas, the canvas copy is updated instead.
        /// </summary>
        /// <param name="item">The item to add.</param>
        public virtual void AddItem(T item)
        {
            DV0m sn;

            // An existing entry is refreshed, not duplicated. The success result of
            // UpdateCanvasObject is discarded here.
            if (itemToCanvasObject.TryGetValue(item, out sn)) UpdateCanvasObject(item, sn);
            else if ((sn = CreateCanvasObject(item)) != null) itemToCanvasObject[item] = sn;
        }


        /// <summary>
        /// Adds all items of the enumerable to the view if necessary.
        /// </summary>
        /// <param name="items">The collection of items.</param>
        public virtual void AddItems(IEnumerable<T> items)
        {
            foreach (T item in items) AddItem(item);
        }

        /// <summary>
        /// Virtual event handler that reacts on changes to the model.
        /// </summary>
        /// <remarks>This method calls <see cref="RemoveItem"/> for the removed item.</remarks>
        /// <param name="source">The source collection that fired the event.</param>
        /// <param name="args">The <see cref="vxXj{T}"/> instance containing the event data.</param>
        public virtual void OnItemRemoved(object source, vxXj<T> args)
        {
            RemoveItem(args.Item);
        }

        /// <summary>
        /// Removes the associated shape node from the canvas.
        /// </summary>
        /// <param name="item">The model item.</param>
        public virtual void RemoveItem(T item)
        {
            DV0m sn;
            if (itemToCanvasObject.TryGetValue(item, out sn))
            {
                // Entries may hold null objects, so they are removed from the map without touching
                // the canvas.
                if (sn != null)
                    sn.Remove();
                itemToCanvasObject.Remove(item);
            }
        }

        /// <summary>
        /// Removes all items of the enumerable from the view if necessary.
        /// </summary>
        /// <param name="items">The collection of items.</param>
        public virtual void RemoveItems(IEnumerable<T> items)
        {
            foreach (T item in items) RemoveItem(item);
        }


        /// <summary>
        /// Virtual event handler that reacts on changes to the model.
        /// </summary>
        /// <remarks>This method calls <see cref="UpdateItem"/> for the changed item.</remarks>
        /// <param name="source">The source collection that fired the event.</param>
        /// <param name="args">The <see cref="vxXj{T}"/> instance containing the event data.</param>
        public virtual void OnItemChanged(object source, vxXj<T> args)
        {
            UpdateItem(args.Item);
        }

        /// <summary>
        /// Changes the associated shape node's data according to the changes in the model item.
        /// </summary>
        /// <param name="item">The model item that has changed.</param>
        public virtual void UpdateItem(T item)
        {
            DV0m sn;
            if (itemToCanvasObject.TryGetValue(item, out sn))
            {
                // Returns false when the object could not be recreated. The entry is dropped so
                // the map holds no stale object.
                if (!UpdateCanvasObject(item, sn))
                    itemToCanvasObject.Remove(item);
            }
            else if ((sn = CreateCanvasObject(item)) != null) // add item if missing in view
                itemToCanvasObject[item] = sn;
        }

        /// <summary>
        /// Finds the model item corresponding to a canvas object.
        /// </summary>
        /// <param name="canvasObject">The canvas object.</param>
        /// <returns>The corresponding model item or <code>null</code></returns>
        /// <remarks>
        /// 	<para>This default implementation returns the
        /// <see cref="DV0m.UserObject">user object</see> of the canvas object
        /// if it is contained in the mapping to the associated canvas item. Thus only the canvas
        /// objects created by this instance will be found.</para>
        /// 	<para>More generic implementations may try to be closer to the used model items and their types.</para>
        /// </remarks>
        public virtual T GetModelItem(DV0m canvasObject)
        {
            // canvasObject must be non-null. ContainsValue scans every entry, so this lookup is
            // linear in the number of mapped items.
            if (canvasObject.UserObject is T)
            {
                T item = (T)canvasObject.UserObject;
                DV0m sn;
                if (itemToCanvasObject.ContainsValue(canvasObject)
                    && itemToCanvasObject.TryGetValue(item, out sn)
                    && canvasObject == sn) return item;
            }
            return null;
        }

        /// <summary>
        /// Replaces the canvas object when the item's group has changed or a Comparer is set.
        /// Recreating the object re-sorts it through CreateCanvasObject. Returns false only when
        /// recreation yields no object, and the item is then no longer mapped.
        /// </summary>
        bool UpdateCanvasObject(T item, DV0m node)
        {
            if (node == null || GetGroup(item) != node.Group || Comparer != null)
            {// node must be recreated
                // The map entry is removed before the new object is created, so a failed creation
                // leaves no entry behind.
                itemToCanvasObject.Remove(item);
                node.Remove();

                DV0m sn = CreateCanvasObject(item); // create if model item still exists
                if (sn != null)
                {
                    itemToCanvasObject[item] = sn;
                    return true;
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets or sets an <see cref="IComparer{T}"/> that will be used to decide about the ordering for
        /// the model items.
        /// </summary>
        /// <value>The comparer or <code>null</code> to indicate no specific ordering.</value>
        public IComparer<T> Comparer { get { return comparer; } set { comparer = value; } }

        /// <summary>
        /// Gets or sets an <see cref="TV0D"/> that will be used to decide about the visual appearance for
        /// the given model item.
        /// </summary>
        /// <value>The descriptor or <code>null</code> to indicate a <code>null</code> descriptor.</value>
        public TV0D Descriptor
        {
            get { return descriptor; }
            set { descriptor = value; }
        }

        /// <summary>
        /// Sets the <see cref="Descriptor"/> on all the nodes.
        /// </summary>
        internal void UpdateDescriptors()
        {
            TV0D o = Descriptor;
            foreach (DV0m sn in itemToCanvasObject.Values)
                if (sn != null)
                    sn.Descriptor = o;
        }

        /// <summary>
        /// Gets or sets the <see cref="uVeZ"/> into which the nodes will be added.
        /// </summary>
        /// <value>The group or <code>null</code> to indicate the root group.</value>
        public uVeZ Group
        {
            get { return group; }
            set { group = value; }
        }

        /// <summary>
        /// Gets the appropriate <see cref="TV0D"/> for the given model item.
        /// </summary>
        /// <param name="item">The model item to check.</param>
        /// <returns>The corresponding descriptor or <code>null</code></returns>
        /// <remarks>This default implementation returns the value of the <see cref="Descriptor"/>.</remarks>
        protected virtual TV0D GetDescriptor(T item)
        {
            return Descriptor;
        }

        /// <summary>
        /// Gets the appropriate <see cref="uVeZ"/> for the given model item.
        /// </summary>
        /// <param name="item">The model item to check.</param>
        /// <returns>The corresponding group or <code>null</code> to indicate the root</returns>
        /// <remarks>This default implementation returns the value of the <see cref="Group"/> property.</remarks>
        protected virtual uVeZ GetGroup(T item)
        {
            return Group;
        }

        /// <summary>
        /// Creates a new shape node for the given model item.
        /// </summary>
        /// <param name="item">The model item to check.</param>
        /// <returns>The corresponding shape node or <code>null</code></returns>
        /// <remarks>This default implementation returns a node created
        /// with <see cref="uVeZ.AddChild(object, TV0D)"/>.
        /// If <see cref="TV0D"/> is <code>null</code>, no node is created and null returned.</remarks>
        protected virtual DV0m CreateCanvasObject(T item)
        {
            TV0D itemDescriptor = GetDescriptor(item);
            // With no descriptor, nothing is created and the caller does not map the item.
            if (itemDescriptor == null) return null;

            uVeZ group = GetGroup(item);
            // With a null group, no object is created and null is returned.
            if (group == null)
                return null;

            DV0m m = group.AddChild(item, itemDescriptor);
            // AddChild places the node without regard to order, so it is repositioned when a
            // Comparer is set.
            if (Comparer != null)
                SortIntoGroup(group, item, m);
            return m;
        }

        /// <summary>
        /// Moves one node to its sorted place, assuming the rest of the group is already sorted.
        /// Nodes whose UserObject is not a T are skipped by the searches. Only one direction is
        /// tried, depending on which neighbour is out of order.
        /// </summary>
        internal void SortIntoGroup(uVeZ group, T item, DV0m node)
        {
            if (Comparer == null
                || node.Group != group
                || node.UserObject != (object)item)
                return;

            // predecessor sorts after the item: move the node backwards
            if (node.Previous != null && node.Previous.UserObject is T && Comparer.Compare((T) node.Previous.UserObject, item) > 0
                && group.First.UserObject is T)
            {
                // The item sorts before even the first node, so it goes to the very back.
                if (Comparer.Compare((T) group.First.UserObject, item) > 0)
                {
                    node.ToBack();
                    return;
                }
                // The node is placed below the first node that sorts after the item. Example: with
                // order 1,3,5 and the item 2 at the end, it lands below 3.
                for (DV0m next = group.First.Next; next != null; next = next.Next)
                {
                    if (next.UserObject is T && next.UserObject != (object)item
                        && Comparer.Compare((T) next.UserObject, item) > 0)
                    {
                        node.Below(next);
                        return;
                    }
                }
                return;
            }

            // successor sorts before the item: move the node forwards
            if (node.Next != null && node.Next.UserObject is T && Comparer.Compare((T) node.Next.UserObject, item) < 0
                && group.Last.UserObject is T)
            {
                // The item sorts after even the last node, so it goes to the very front.
                if (Comparer.Compare((T) group.Last.UserObject, item) < 0)
                {
                    node.ToFront();
                    return;
                }
                // Mirror of the backward search. The node is placed above the last node that sorts
                // before the item.
                for (DV0m prev = group.Last.Previous; prev != null; prev = prev.Previous)
                {
                    if (prev.UserObject is T && prev.UserObject != (object)item
                        && Comparer.Compare((T) prev.UserObject, item) < 0)
                    {
                        node.Above(prev);
                        return;
                    }
                }
            }
        }
    }
}
