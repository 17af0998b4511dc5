using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using zaldaNia.Support;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Model;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {
  /// <summary>
  /// Abstraction of a class that provides mechanisms for collapsing and expanding group nodes
  /// </summary>
  /// <seealso cref="Expand(INode)"/>
  /// <seealso cref="Collapse(INode)"/>
  public interface IFoldedGraph : zaldaNia.Support.ILookupSource,  INotifyPropertyChanged {

    /// <summary>
    /// Returns whether the given node is a valid group node.
    /// </summary>
    /// <param name="masterGroupNode">The group node in the master hierarchy</param>
    bool IsValidGroupNode(INode masterGroupNode);

    /// <summary>
    /// Gets the <see cref="IFoldedGraphManager"/> that allows the modification of the graph via a local root node
    /// and that allows looking up nodes, edges and ports in the unfolded, detached hierarchy.
    /// </summary>
    /// <value>The graph.</value>
    [NotNull]
    IFoldedGraphManager Manager { get; }

    /// <summary>
    /// Gets the local view.
    /// </summary>
    /// <value>The graph.</value>
    [NotNull]
    IGraph Graph { get; }
    /// <summary>
    /// Gets the state that records which group nodes are collapsed or expanded. Never null.
    /// </summary>
    [NotNull]
    IFoldingState FoldingState { get; }

    /// <summary>
    /// Gets/Sets whether the view should be switched to the nearest ancestor that is expanded,
    /// if a local root node gets collapsed.
    /// </summary>
    bool AutoSwitchToAncestor { get; set; }

    /// <summary>
    /// Gets a value indicating whether this group node manager instance is invalid. Disposed instances are
    /// considered to be invalid. Invalid instances cannot be used for any purposes.
    /// </summary>
    bool Invalid { get; }

    /// <summary>
    /// Gets/Sets whether navigation, such as changes of LocalRoot, is recorded as undoable steps.
    /// </summary>
    bool EnqueueNavigationalUndoUnits { get; set; }

    /// <summary>
    /// Gets the instance that describes the tree that defines the hierarchy model.
    /// </summary>
    [NotNull]
    IGroupHierarchy<INode> Hierarchy { get; }

    /// <summary>
    /// Gets or sets the local root node of the unfolded <see cref="IFoldedGraphManager"/> hierarchy, and of the <see cref="IGraph"/>.
    /// </summary>
    /// <value>The local root node.</value>
    INode LocalRoot { get; set; }

    /// <summary>
    /// Expands the given group node in the master hierarchy and its local copy and switches back to the parent local root
    /// if the given node has been the local root.
    /// </summary>
    /// <param name="groupNode">The node to expand.</param>
    void Expand(INode groupNode);

    /// <summary>
    /// Collapse the given group node in the associated hierarchy.
    /// </summary>
    /// <param name="groupNode">The node to collapse</param>
    void Collapse([NotNull] INode groupNode);

    /// <summary>
    /// Checks whether a node should be collapsed when being made local. If the master node is a group node and collapsed, true is returned. For group node proxies in the <see cref="IFoldedGraphManager"/> true is returned in general.
    /// </summary>
    bool IsCollapsed([NotNull] INode groupNode);

    /// <summary>
    /// Gets the local instance of the given master item.
    /// </summary>
    /// <param name="item">The item.</param>
    [CanBeNull]
    T FindItem<T>(T item) where T : class,zaldaNia.Canvas.Model.IModelItem;

    /// <summary>
    /// Checks whether the given item is contained in this instance.
    /// </summary>
    bool Contains(zaldaNia.Canvas.Model.IModelItem item);

    /// <summary>
    /// Gets the master edges that the given dummy edge in the local view represents.
    /// </summary>
    [NotNull]
    IEnumerable<IEdge> GetMasterEdges(IEdge dummyEdge);

    /// <summary>
    /// Gets the item in the master graph that represents the given local item.
    /// </summary>
    /// <param name="item">The item.</param>
    [CanBeNull]
    T FindRootItem<T>(T item) where T : class,zaldaNia.Canvas.Model.IModelItem;
    
    /// <summary>
    /// Disposes this instance and releases all occupied resources.
    /// <para/>The instance becomes unusable for computational purposes after this method has been called.
    /// </summary>
    void Dispose();
  }
}
