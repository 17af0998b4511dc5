using System.Collections.Generic;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// This interface defines the methods offered by a hierarchy of items.
	/// </summary>
	/// <typeparam name="T">The type of the hierarchy items.</typeparam>
	public interface IHierarchy<T> : Support.IContextLookup where T : class {

		/// <summary>
		/// Returns the root of this hierarchy.
		/// </summary>
		T Root { get; }

		/// <summary>
		/// Notifies all listeners that the given item has been changed in a way that affects the hierarchy structure.
		/// </summary>
		/// <param name="item">The item whose state has been changed.</param>
		/// <remarks>
		/// Especially if the results of <see cref="GetParent(T)"/> and <see cref="GetChildren(T)"/> have been changed,
		/// this method must be invoked to notify listeners.
		/// </remarks>
		void PublishItemChanged(T item);

		/// <summary>
		/// Tests if the given item is part of this hierarchy.
		/// </summary>
		/// <param name="item">The item to look for.</param>
		/// <returns>
		/// <see langword="true"/> if the item is part of this hierarchy, <see langword="false"/> otherwise.
		/// </returns>
		bool Contains(T item);

		/// <summary>
		/// Determines the children of a given item in this hierarchy.
		/// </summary>
		/// <param name="item">The item for which to return its children.</param>
		/// <returns>
		/// All children of the given item.
		/// </returns>
		IEnumerable<T> GetChildren(T item);

		/// <summary>
		/// Adds a child to a given parent node.
		/// </summary>
		/// <param name="parent">The parent item to add the child to.</param>
		/// <param name="child">The child node to add.</param>
		void AddChild(T parent, T child);

		/// <summary>
		/// Removes the given item from the hierarchy.
		/// </summary>
		/// <param name="child">The item to remove.</param>
		void Remove(T child);

		/// <summary>
		/// Returns the parent node of a child node.
		/// </summary>
		/// <param name="child">The child item for which to return its parent.</param>
		/// <returns>The parent of the child node.</returns>
		T GetParent(T child);

		/// <summary>
		/// Returns the number of children of the given parent node.
		/// </summary>
		/// <param name="parent">The node to return its children count for.</param>
		/// <returns>The number of children in this hierarchy.</returns>
		int GetChildCount(T parent);

		/// <summary>
		/// Returns <code>true</code> if the given node is a leaf node in this hierarchy.
		/// </summary>
		bool IsLeaf(T item);

		/// <summary>
		/// Sets whether the given item should be considered as leaf node or not.
		/// </summary>
		/// <param name="item">The item to set the leaf status for.</param>
		/// <param name="leaf">The new leaf status.</param>
		void SetLeaf(T item, bool leaf);

		/// <summary>
		/// Assigns a new parent manually overriding the current structure.
		/// </summary>
		/// <param name="child">The child item.</param>
		/// <param name="parent">The new parent of the child.</param>
		void SetParent(T child, T parent);
	}
}
