using System.ComponentModel;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// Defines the minimum public signature of the local-global navigation capable graph view.
	/// </summary>
	public interface IFoldingView : zaldaNia.Support.ITypeLookup, System.ComponentModel.INotifyPropertyChanged {

		/// <summary>
		/// Expects a node of the master graph, as the parameter name states.
		/// </summary>
		bool IsGroupNode(INode masterGroupNode);

		/// <summary>
		/// Retrieves the associated lifecycle management utility.
		/// </summary>
		[NotNull]
		IFoldingManager Manager { get; }

		/// <summary>
		/// Retrieves the master graph.
		/// </summary>
		[NotNull]
		IGraph Graph { get; }

		/// <summary>
		/// Retrieves the state tracker of this view.
		/// </summary>
		[NotNull]
		IGroupNodeManager StateTracker { get; }

		/// <summary>
		/// Indicates whether automatic switching to the ancestor is enabled if the current local root node is collapsed or removed.
		/// </summary>
		bool AutoSwitchToAncestor { get; set; }

		/// <summary>
		/// Indicates whether the current presentation of this view on the underlying graph is invalid.
		/// If this is the case updating should be performed as soon as possible.
		/// </summary>
		bool Invalid { get; }

		/// <summary>
		/// Indicates whether navigational undo units will be enqueued for undo.
		/// </summary>
		bool EnqueueNavigationalUndoUnits { get; set; }

		/// <summary>
		/// Retrieves the internal hierarchy as maintained by this view.
		/// </summary>
		[NotNull]
		IHierarchy<INode> Hierarchy { get; }

		/// <summary>
		/// Gets or sets the current local root node.
		/// </summary>
		INode LocalRoot { get; set; }

		/// <summary>
		/// Expands a group node.
		/// </summary>
		/// <param name="groupNode">An unfolded group node.</param>
		void Expand(INode groupNode);

		/// <summary>
		/// Collapses the node.
		/// </summary>
		/// <param name="groupNode">An expanded group node.</param>
		void Collapse([NotNull]INode groupNode);

		/// <summary>
		/// Determines whether the given group node is expanded.
		/// </summary>
		/// <param name="groupNode">The group node to check.</param>
		/// <returns>The expanded state of the given node is returned.</returns>
		bool IsExpanded([NotNull]INode groupNode);

		/// <summary>
		/// Retrieves the visible ancestor of the given item.
		/// </summary>
		/// <param name="item">A node, edge, or label.</param>
		/// <returns><see langword="null"/> or the visible ancestor of the item.</returns>
		[CanBeNull]
		T GetVisibleAncestor<T>(T item) where T : class, IModelItem;

		/// <summary>
		/// Tests whether the argument node, edge or label is visible in the local graph.
		/// </summary>
		bool IsVisible(IModelItem item);

		/// <summary>
		/// Retrieves the master edges associated with the given dummy edge.
		/// </summary>
		/// <param name="dummyEdge">A dummy edge in the local graph.</param>
		/// <returns>The master edges of the argument.</returns>
		[NotNull]
		System.Collections.Generic.IEnumerable<IEdge> GetMasterEdges(IEdge dummyEdge);

		/// <summary>
		/// Resolves the local item of the given item.
		/// </summary>
		/// <param name="item">An item to resolve.</param>
		/// <returns>The resolved item or <see langword="null"/>.</returns>
		[CanBeNull]
		T ResolveLocalItem<T>(T item) where T : class, IModelItem;

		/// <summary>
		/// Declared directly rather than through IDisposable, so a using statement cannot be used
		/// on this type.
		/// </summary>
		void Dispose();
	}
}
