using System.Collections.Generic;
using zaldaNia.Support;

namespace zaldaNia.jalsaTro.UI.Model
  {
    /// <summary>
    /// Parent and child tree over items, used by layout algorithms.
    /// </summary>
    public interface IHierarchy<T> : ILookupSource where T : class
    {
        /// <summary>
        /// Top item of the tree.
        /// </summary>
        T Root { get; }

        /// <summary>
        /// Notifies all interested listeners that an item has been changed. If
        /// the changed item affects other items which are currently not visible,
        /// those items are also marked as changed.
        /// </summary>
        /// <param name="item">the changed item</param>
        void PublishItemChanged(T item);

        // Element membership
        /// <summary>
        /// Determines whether the specified element is contained in this hierarchy
        /// </summary>
        bool Contains(T item);

        // Hierarchy structure
        /// <summary>
        /// Returns the children of the specified element
        /// </summary>
        /// <param name="item">If null, returns the roots
        /// </param>
        /// <returns>
        /// the children of the specified element are returned as an Enumeration.
        /// </returns>
        IEnumerable<T> GetChildren(T item);

        /// <summary>
        /// Inserts the specified child into the hierarchy structure with the
        /// specified parent.
        /// </summary>
        /// <param name="child">the item to insert in hierarchy
        /// </param>
        /// <param name="parent">the item to insert in hierarchy
        /// </param>
        void AddChild(T parent, T child);

        /// <summary>
        /// Removes the specified element from the hierarchy structure
        /// </summary>
        /// <param name="child">the item to remove in hierarchy
        /// </param>
        void Remove(T child);

        /// <summary>
        /// Returns the parent of the given element. If child is not contained
        /// in the hierarchy structure, null is returned.
        /// </summary>
        /// <param name="child">the element to check for
        /// </param>
        /// <returns>the parent of this element or null</returns>
        T GetParent(T child);

        /// <summary>
        /// Returns the number of children of the specified element.
        /// </summary>
        /// <param name="parent">the item to check for
        /// 
        /// </param>
        int GetChildCount(T parent);

        /// <summary>
        /// Returns true if the specified element does not have any children.
        /// A leaf is also an element not contained in this hierarchy.
        /// </summary>
        bool IsLeaf(T item);

        /// <summary>
        /// Sets the leaf status for the specified element.
        /// If true is passed for parameter <code>leaf</code>, the
        /// child count for this element will be set to zero. I.e. all
        /// children will be removed.
        /// </summary>
        void SetLeaf(T item, bool leaf);

        /// <summary>
        /// Sets the parent of the child to of a hierarchy.
        /// </summary>
        void SetParent(T child, T parent);
    }
  }
