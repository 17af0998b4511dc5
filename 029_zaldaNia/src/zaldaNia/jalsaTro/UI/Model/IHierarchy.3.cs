using System;
using zaldaNia.Support;

namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// A tree of class-typed items; null is used as "no parent", so a null item cannot be a node in
	/// the tree.
	/// </summary>
	public interface IHierarchy<T> : ILookupSource where T : class
	{
		/// <summary>
		/// Returns the root item of this instance.
		/// </summary>
		T Root { get; }

		/// <summary>Raised when an item was added to this hierarchy.</summary>
		event ItemEventHandler<T> ItemAdded;

		/// <summary>Raised when an item was removed from this hierarchy.</summary>
		event ItemEventHandler<T> ItemRemoved;

		/// <summary>Raised when an item was moved to another parent.</summary>
		event ItemEventHandler<T> ItemMoved;

		/// <summary>Raised when an item changed, or its change was published.</summary>
		event ItemEventHandler<T> ItemChanged;

		/// <summary>
		/// Publishes a item change event for the given item no matter if the item
		/// was actually changed or not.
		/// </summary>
		/// <param name="item">The item that changed.</param>
		void PublishItemChanged( T item );

		/// <summary>
		/// Returns true if the given item is contained by this instance.
		/// </summary>
		/// <param name="item">The item to check</param>
		/// <returns>True if the item is contained by this instance.</returns>
		bool Contains( T item );

		/// <summary>
		/// Return an immutable collection holding the direct children of <paramref name="item"/>.
		/// </summary>
		/// <param name="item">Item whose children should be enumerated.</param>
		/// <returns>An immutable collection holding the direct children of <paramref name="item"/>.</returns>
		System.Collections.Generic.IEnumerable<T> GetChildren( T item );

		/// <summary>
		/// Sets the parent of <code>child</code> to <code>parent</code>.
		/// </summary>
		/// <remarks>
		/// This method is provided as convenience method that is equivalent to calling
		/// <see cref="SetParent(T,T)"/> with the current item order.
		/// </remarks>
		/// <param name="parent">The new parent for the given child item</param>
		/// <param name="child">The item to change the parent of</param>
		void AddChild( T parent, T child );
		
		/// <summary>
		/// Removes an item and the complete sub-tree rooted at this item from this instance.
		/// </summary>
		void Remove( T child );

		/// <summary>
		/// Retrieves the parent for a given item
		/// </summary>
		/// <param name="child">The child</param>
		/// <returns>The parent</returns>
		T GetParent( T child );

		/// <summary>
		/// Counts direct children only, matching GetChildren.
		/// </summary>
		int GetChildCount( T parent );

		/// <summary>
		/// The leaf flag is stored through SetLeaf, so an item may be marked as a leaf regardless
		/// of its current child count.
		/// </summary>
		bool IsLeaf( T item );
	
		/// <summary>
		/// Sets the flag that IsLeaf later reports for the same item.
		/// </summary>
		void SetLeaf( T item, bool leaf );

		/// <summary>
		/// Sets the parent of <code>child</code> to <code>parent</code>.
		/// </summary>
		/// <remarks>
		/// If
		/// <code>child</code> does not exist in this instance yet, a new instance will be created with
		/// <code>parent</code> as its parent. If <code>child</code> already has a parent this method
		/// changes the tree structure by detaching the sub-tree rooted at this item and attach it to
		/// the new parent <code>item</code>. If <code>parent</code> is <code>null</code> then
		/// <code>child</code> will be removed from this instance. If <code>parent</code> is not null
		/// and not a valid item (e.g. because it does not exists in this instance)
		/// an <see cref="System.ArgumentException"/> will be thrown.
		/// </remarks>
		/// <param name="parent">The new parent for the given child item</param>
		/// <param name="child">The item to change the parent of</param>
		/// <exception cref="ArgumentException">
		/// If <paramref name="parent"/> is not a valid element of this instance
		/// </exception>
		void SetParent( T child, T parent );
	}
}
