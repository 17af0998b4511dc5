using System.Collections.Generic;
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;

namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// Folded view onto the graph kept by Manager; FindAncestor and FindDescendant map items
	/// between this view and that graph, and both may return null.
	/// </summary>
	public interface IFoldedGraph : ILookup, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Gets <code>true</code> if the given <paramref name="masterGroupNode"/> can be a master graph's
		/// local root.
		/// </summary>
		bool CanBeMaster( INode masterGroupNode );

		/// <summary>
		/// Returns the folding manager of this instance.
		/// </summary>
		[NotNull]
		FoldingManager Manager { get; }

		/// <summary>
		/// Gets the graph instance.
		/// </summary>
		[NotNull]
		IGraph Graph { get; }

		/// <summary>
		/// Returns the group node manager.
		/// </summary>
		[NotNull]
		IGroupNodeManager GroupNodeManager { get; }

		/// <summary>
		/// Whether the view switches to an ancestor of the local root on its own.
		/// </summary>
		bool AutoSwitchToAncestor { get; set; }

		/// <summary>
		/// True once this view is no longer valid; it is read-only here.
		/// </summary>
		bool Invalid { get; }

		/// <summary>
		/// Whether navigation, such as changes of the local root, is recorded as undo units.
		/// </summary>
		bool EnqueueNavigationalUndoUnits { get; set; }

		/// <summary>
		/// Gets the current hierarchy.
		/// </summary>
		[NotNull]
		IHierarchy<INode> Hierarchy { get; }

		/// <summary>
		/// Gets and sets the local root of this instance.
		/// </summary>
		INode LocalRoot { get; set; }


		/// <summary>
		/// Expands a given group node.
		/// </summary>
		/// <remarks>
		/// If <code>groupNode</code> is already expanded nothing happens.
		/// </remarks>
		/// <param name="groupNode">The group node to expand.</param>
		void Expand( INode groupNode );

		/// <summary>
		/// Unlike Expand, the group node must not be null here.
		/// </summary>
		void Collapse( [NotNull] INode groupNode );

		/// <summary>
		/// Determines whether the given group node is expanded.
		/// </summary>
		/// <param name="groupNode">The group node to check.</param>
		bool IsExpanded( [NotNull] INode groupNode );

		/// <summary>
		/// Returns an equivalent item as returned by <paramref name="item"/>.masterGraph but for this folder instance.
		/// </summary>
		/// <param name="item">the item to get the counterpart.</param>
		/// <returns> the folder instances item assigned to <paramref name="item"/>.</returns>
		[CanBeNull]
		T FindAncestor<T>( T item ) where T : class, IModelItem;

		/// <summary>
		/// Returns <code>true</code> if <paramref name="item"/> represents a currently existing item otherwise <code>false</code>.
		/// </summary>
		/// <param name="item">The item to check.</param>
		/// <returns> <code>true</code> if <paramref name="item"/> represents a currently existing item otherwise <code>false</code>.</returns>
		bool ContainsItem( IModelItem item );

		/// <summary>
		/// Returns the <see cref="IEnumerable{T}"/> of <see cref="IEdge"/>s that were replaced by the given dummy edge.
		/// </summary>
		/// <returns> the <see cref="IEnumerable{T}"/> of <see cref="IEdge"/>s represented by the given dummy edge.</returns>
		[NotNull]
		IEnumerable<IEdge> GetFoldedEdges( IEdge dummyEdge );

		/// <summary>
		/// Returns an equivalent item as returned by <paramref name="item"/> but for the
		/// counterpart of this instance.
		/// </summary>
		/// <returns> the masterGraph instances item assigned to <paramref name="item"/>.</returns>
		[CanBeNull]
		T FindDescendant<T>( T item ) where T : class, IModelItem;

		/// <summary>
		/// Declared directly rather than through IDisposable, so using blocks cannot dispose of
		/// this type.
		/// </summary>
		void Dispose();
	}
}
