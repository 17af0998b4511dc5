using System.Collections.Generic;
using System.ComponentModel;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
  #region Interfaces
  /// <summary>
  /// An hierarchy utilized by the IGroupManager.
  /// </summary>
  /// <typeparam name="T">type of hierarchy item.</typeparam>
  public interface IHierarchy<T> : ILookupable where T: class
  {
    /// <summary>
    /// The root of this model.
    /// </summary>
    T Root { get;}

    /// <summary>
    /// Published the changes of an item to all registered listeners.
    /// </summary>
    /// <param name="item"> the item that changed.</param>
    void PublishItemChanged(T item);

    /// <summary>
    /// Queries whether the given item occurs in the model.
    /// </summary>
    /// <param name="item"> the item to query.</param>
    /// <returns> true if and only if the item occurs in the model.</returns>
    bool Contains(T item);


    /// <summary>
    /// Determines the children of a given item.
    /// </summary>
    /// <param name="item">The item whose children are queried.</param>
    /// <returns>The children of the given item, possibly empty.</returns>
    [NotNull]
    IEnumerable<T> GetChildren(T item);

    /// <summary>
    /// Adds a child to the given parent.
    /// </summary>
    /// <param name="parent">The parent who's children are worked on.</param>
    /// <param name="child">The child added to the parent.</param>
    void AddChild(T parent, T child);

    /// <summary>
    /// Disconnect the given child from its current parent.
    /// </summary>
    /// <param name="child">The node to be disconnected from its current parent. May be a leaf.</param>
    void Remove(T child);

    /// <summary>
    /// Determines the parent for a specified child.
    /// </summary>
    /// <param name="child">The child whose parent is queried.</param>
    /// <returns>The parent of the specified item.</returns>
    T GetParent(T child);

    /// <summary>
    /// Determines the number of children for the specified parent.
    /// </summary>
    /// <param name="parent">The parent whose children are queried.</param>
    /// <returns>The number of children the specified parent has; always greater than or equal to 0.</returns>
    int GetChildCount(T parent);

    /// <summary>
    /// Returns true if an item does not have children.
    /// </summary>
    /// <param name="item">The item to query.</param>
    /// <returns> true if and only if the item is a leaf; false otherwise.</returns>
    bool IsLeaf(T item);

    /// <summary>
    /// Facilitates explicit marking of Hierarchy items as group nodes or normal nodes.
    /// </summary>
    /// <param name="item">The item to be marked.</param>
    /// <param name="leaf">Whether to consider the given item as normal node or as group node.</param>
    void SetLeaf(T item, bool leaf);

    /// <summary>
    /// Connects the given child with the given parent.
    /// </summary>
    /// <param name="child">The node to attach to the given parent.</param>
    /// <param name="parent">The parent to attach the child to.</param>
    void SetParent(T child, T parent);
  }
  #endregion

  #region ISizedNode
  /// <summary>
  /// Extends ILabeledItem, so every sized node also exposes Labels. Layout and Style are never
  /// null.
  /// </summary>
  public interface ISizedNode : ILabeledItem
	{
		#region Properties
    /// <summary>
    /// A value struct, so it always has a value even when nothing has set it.
    /// </summary>
    InsetsD Insets { get; }

    /// <summary>
		/// Gets the layout for this node.
		/// </summary>
    [NotNull]
    zaldaNia.Canvas.Geometry.IRectangle Layout
		{
			get;
		}

		/// <summary>
		/// Gets the style for this node.
		/// </summary>
    [NotNull]
    zaldaNia.jalsaTro.UI.Drawing.INodeStyle Style
		{
			get;
		}

    /// <summary>
    /// Read-only here. IGroupNodeDefaults carries settable properties with the same names.
    /// </summary>
    double Size { get; }

    double MinimumSize { get; }

    /// <summary>
    /// The only reference-typed member of this interface that may be null. Callers must check it
    /// before use.
    /// </summary>
    [CanBeNull]
    INodeGroup Group
    {
      get;
    }

    #endregion

	}
	#endregion

  #region IGroupManager
  /// <summary>
  /// CreateGroupNode and SetParent accept a null parent, but CreateNode requires a non-null parent.
  /// For a node with no parent, use CreateGroupNode or Graph.CreateNode instead.
  /// </summary>
  public interface IGroupManager
  {
    /// <summary>
    /// Gets or sets whether to automatically adjust the size of a group node to fit its children.
    /// </summary>
    bool AutoAdjustGroupNodeBounds { get; set; }
    /// <summary>
    /// Gets the hierarchy of the graph.
    /// </summary>
    /// <seealso cref="Graph"></seealso>
    [NotNull]
    IHierarchy<INode> Hierarchy
    { get; }

    /// <summary>
    /// Gets the graph this manager operates upon.
    /// </summary>
    [NotNull]
    IGraph Graph
    { get; }

    /// <summary>
    /// Gets or sets the default settings to be used for group nodes.
    /// </summary>
    [NotNull]
    zaldaNia.jalsaTro.UI.Model.INodeModel GroupNodeDefaults
    { get; set; }
    /// <summary>
    /// Sets a node's parent.
    /// </summary>
    /// <param name="node">The node whose parent is saved.</param>
    /// <param name="parent">The parent node to set.</param>
    void SetParent([NotNull] INode node, [CanBeNull] INode parent);
		/// <summary>
		/// Creates a new group node and adds it to the <see cref="Graph"/>.
		/// </summary>
		/// <param name="parent">The group node that will be the parent of the new node. May be null.</param>
		/// <param name="bounds">The location of the new node.</param>
		/// <param name="style">The style of the new node.</param>
		/// <param name="tag">The user tag for the new node.</param>
		/// <returns>The newly created node.</returns>
		[NotNull]
		INode CreateGroupNode([CanBeNull] INode parent, RectD bounds, [NotNull] zaldaNia.jalsaTro.UI.Drawing.INodeStyle style, [CanBeNull] object tag);
		/// <summary>
		/// Creates a new node as a child of the given parent.
		/// </summary>
		/// <param name="parent">The group node that will be the parent of the new node.</param>
		/// <param name="bounds">The layout information about the new node.</param>
		/// <param name="style">The style information about the new node.</param>
		/// <param name="tag">The user tag information about the new node.</param>
    [NotNull]
    INode CreateNode([NotNull] INode parent, RectD bounds, [NotNull] zaldaNia.jalsaTro.UI.Drawing.INodeStyle style, [CanBeNull] object tag);
	}
	#endregion

  #region ITableNodeColumn
  /// <summary>
  /// Columns nest: Columns yields the child columns, and Owner refers back to the containing
  /// column.
  /// </summary>
  public interface ITableNodeColumn : ISizedNode
	{
    /// <summary>
    /// May be null, so a walk up the Owner chain ends at null.
    /// </summary>
    [CanBeNull]
    ITableNodeColumn Owner
    {
      get;
    }
		#region Properties

    /// <summary>
    /// Gets the columns contained in this column.
    /// </summary>
    [NotNull]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    IEnumerable<ITableNodeColumn> Columns
    {
      // Never null. A column with no nested columns yields an empty sequence.
      get;
    }

		#endregion

	}
	#endregion
}
