/*
 * Declares a view of a graph under folding, in which group nodes are expanded or collapsed and
 * items map between that view and master items, plus three change-handler delegates. IFoldingView
 * is both an ITypeLookup and an INotifyPropertyChanged and exposes its manager, graph, hierarchy
 * and group-node manager.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Model;
using zaldaNia.Canvas.Model.Selection;
namespace zaldaNia.jalsaTro.UI.Model
{
	public interface IFoldingView : ITypeLookup, INotifyPropertyChanged
	{
		bool CanFoldGroup(INode masterGroupNode);
		[NotNull]
		FoldingManager Manager
		{
			get;
		}
		[NotNull]
		IGraph Graph
		{
			get;
		}
		bool AutoSwitchToAncestor
		{
			get;
			set;
		}
		bool Invalid
		{
			get;
		}
		bool EnqueueNavigationalUndoUnits
		{
			get;
			set;
		}
		[NotNull]
		IGroupNodeManager GroupNodes
		{
			get;
		}
		[NotNull]
		IHierarchy<INode> Hierarchy
		{
			get;
		}
		INode LocalRoot
		{
			get;
			set;
		}
		void Expand(INode groupNode);
		void Collapse([NotNull] INode groupNode);
		bool IsExpanded([NotNull] INode groupNode);
		/// <summary>
		/// The generic parameter keeps the item's static type in the result, and the result may be
		/// null.
		/// </summary>
		[CanBeNull]
		T GetFoldedItem<T>(T item) where T : class, IModelItem;
		bool ContainsItem(IModelItem item);
		/// <summary>
		/// Annotated never to return null, so an edge with no masters yields an empty sequence.
		/// </summary>
		[NotNull]
		IEnumerable<IEdge> GetMasterEdges(IEdge dummyEdge);
		[CanBeNull]
		T GetMasterItem<T>(T item) where T : class, IModelItem;
		/// <summary>
		/// Dispose is declared directly rather than through IDisposable, so a using statement will
		/// not accept an IFoldingView.
		/// </summary>
		void Dispose();
	}
	/// <summary>
	/// These handlers receive the changed item and its previous value, not the new one.
	/// </summary>
	public delegate void NodeLayoutChangedHandler(INode node, RectD oldLayout);
	public delegate void ItemCopiedHandler([NotNull] IModelItem original, [NotNull] IModelItem copy);
	public delegate void BendLocationChangedHandler(IBend bend, PointD oldLocation);
}
