using System.Collections.Generic;
using System.ComponentModel;
using zaldaNia.Support.Annotations;
using zaldaNia.Support;
using zaldaNia.Canvas.Model;

namespace zaldaNia.jalsaTro.UI.Model {
  /// <summary>
  /// Folded view over a master graph, in which group nodes can be collapsed and expanded.
  /// </summary>
  public interface IFoldingView : ILookupSource, INotifyPropertyChanged {
    /// <summary>
    /// Tells whether the node may serve as the master of a group.
    /// </summary>
    bool CanBeMasterGroup(INode masterGroupNode);

    [NotNull]
    FoldingManager Manager { get; }

    [NotNull]
    IGraph Graph { get; }

    /// <summary>
    /// Gets the <see cref="IGroupingSupport"/> associated with the current local root of this folder manager.
    /// </summary>
    [NotNull]
    IGroupingSupport ViewState { get; }

    /// <summary>
    /// Controls whether the view switches its local root to an ancestor node.
    /// </summary>
    bool AutoSwitchToAncestor { get; set; }

    /// <summary>
    /// Determines whether the model underlying this folder manager has been invalidated recently. This property is
    /// used as a dirty flag mechanism. I.e. it will return false for most of the time and it will return true after
    /// after a change of the underlying model has been detected.
    /// </summary>
    bool Invalid { get; }

    /// <summary>
    /// Controls whether navigation steps such as expand and collapse are recorded as undo units.
    /// </summary>
    bool EnqueueNavigationalUndoUnits { get; set; }

    /// <summary>
    /// Returns a more abstract view of the hierarchy that is represented by the IFGOMs parent relation. The intent
    /// of this hierarchy is to support algorithms that implement hierarchical layouts etc.
    /// </summary>
    [NotNull]
    IHierarchy<INode> Hierarchy { get; }

    /// <summary>
    /// Group node whose contents this view currently shows.
    /// </summary>
    INode LocalRoot { get; set; }
    /// <summary>Occurs when a group of the view was collapsed (the local group node, as the view shows it afterwards).</summary>
    event System.EventHandler<ItemEventArgs<INode>> GroupCollapsed;

    /// <summary>Occurs when a group of the view was expanded (the local group node, as the view shows it afterwards).</summary>
    event System.EventHandler<ItemEventArgs<INode>> GroupExpanded;

    void Expand(INode groupNode);
    void Collapse([NotNull]INode groupNode);
    bool IsExpanded([NotNull]INode groupNode);

    /// <summary>
    /// Determines the master item corresponding to a given local item.
    /// </summary> 
    /// <param name="item">the local item to examine</param>
    /// <returns>the master item if found or null otherwise</returns>
    [CanBeNull]
    T FindMasterItem<T>(T item) where T : class, IModelItem;
    /// <summary>
    /// Tells whether the item is shown in the current view.
    /// </summary>
    bool IsItemVisible(IModelItem item);

    /// <summary>
    /// Returns the set of edges connected to <code>dummyEdge</code> if <code>dummyEdge.getTag</code> returns
    /// a <code>List</code> containing edges.
    /// <b>Note:</b> This method may return edges that have been conceptually removed from the graph but are still
    /// connected to the dummy edge. To check if this is the case use <code>Contains()</code> on <code>Graph</code>.
    /// </summary>
    [NotNull]
    IEnumerable<IEdge> GetMasterEdges(IEdge dummyEdge);


    /// <summary>
    /// Determines the local item corresponding to a given master item.
    /// </summary>
    /// <param name="item"></param>
    [CanBeNull]
    T FindLocalItem<T>(T item) where T : class, IModelItem;

    /// <summary>
    /// Detaches the view from its manager; the view should not be used afterwards.
    /// </summary>
    void Dispose();
  }
}
