using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Model;

namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// Each typed view lists only the items of its own kind that are in this selection of model
	/// items.
	/// </summary>
	public interface IGraphSelection : ISelectionModel<IModelItem>
	{
		/// <summary>
		/// A view on the <see cref="INode"/>s contained in this selection.
		/// </summary>
		[NotNull]
		ISelectionModel<INode> SelectedNodes { get; }

		/// <summary>
		/// A view on the <see cref="ILabel"/>s contained in this selection.
		/// </summary>
		[NotNull]
		ISelectionModel<ILabel> SelectedLabels { get; }

		/// <summary>
		/// A view on the <see cref="IEdge"/>s contained in this selection.
		/// </summary>
		[NotNull]
		ISelectionModel<IEdge> SelectedEdges { get; }
	
		/// <summary>
		/// A view on the <see cref="IPort"/>s contained in this selection.
		/// </summary>
		[NotNull]
		ISelectionModel<IPort> SelectedPorts { get; }

		/// <summary>
		/// A view on the <see cref="IBend"/>s contained in this selection.
		/// </summary>
		[NotNull]
		ISelectionModel<IBend> SelectedBends { get; }		
	}
}
