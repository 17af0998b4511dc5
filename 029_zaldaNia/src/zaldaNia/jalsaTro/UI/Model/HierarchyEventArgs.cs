/*
 * Describes one change to a tree of items: the item, the kind of change, and its parent before and
 * after. The static factories fill the parent slots by kind: an addition has no old parent, a
 * removal has no new parent, a move has both, and a change in place repeats the same parent in
 * both slots. The parent slots and the item are readonly and set once in the constructor.
 */
using System;
using zaldaNia.Support;

namespace zaldaNia.jalsaTro.UI.Model
{
    public class HierarchyEventArgs<T> : EventArgs where T : class
    {
        private readonly T oldParent;
        private readonly T newParent;
        private readonly T item;
        private readonly ChangeType eventType;

        public HierarchyEventArgs(ChangeType eventType, T item, T oldParent, T newParent)
        {
            this.eventType = eventType;
            this.oldParent = oldParent;
            this.newParent = newParent;
            this.item = item;
        }
        public static HierarchyEventArgs<T> CreateItemAdded(T item, T newParent)
        {
            return new HierarchyEventArgs<T>(ChangeType.Added, item, null, newParent);
        }
        public static HierarchyEventArgs<T> CreateItemRemoved(T item, T oldParent)
        {
            return new HierarchyEventArgs<T>(ChangeType.Removed, item, oldParent, null);
        }
        public static HierarchyEventArgs<T> CreateItemMoved(T item, T oldParent, T newParent)
        {
            return new HierarchyEventArgs<T>(ChangeType.Moved, item, oldParent, newParent);
        }
        public static HierarchyEventArgs<T> CreateItemChanged(T item, T parent)
        {
            // With both slots set to parent, OldParent equals NewParent for a Changed event.
            return new HierarchyEventArgs<T>(ChangeType.Changed, item, parent, parent);
        }
        public ChangeType EventType
        {
            get { return eventType; }
        }
        public T OldParent
        {
            get { return oldParent; }
        }

        public T NewParent
        {
            get { return newParent; }
        }

        public T Item
        {
            get { return this.item; }
        }
    }
}
