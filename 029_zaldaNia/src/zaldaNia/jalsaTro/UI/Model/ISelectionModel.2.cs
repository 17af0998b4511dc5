#region Using directives

using System.Windows;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;

#endregion
namespace zaldaNia.jalsaTro.UI.Model
{
	#region Selection interfaces

	/// <summary>
	/// Provides basic access to a graph's current item selections.
	/// </summary>
	public interface ISelectionModel : zaldaNia.Canvas.Model.ISelectionModel<IModelItem>
	{
		#region Properties

		/// <summary>
		/// Gets the currently selected nodes.
		/// </summary>
		zaldaNia.Canvas.Model.ISelectionModel<INode> SelectedNodes { get;}

		/// <summary>
		/// Gets the currently selected label.
		/// </summary>
		zaldaNia.Canvas.Model.ISelectionModel<ILabel> SelectedLabels { get;}

		/// <summary>
		/// Gets the currently selected edges.
		/// </summary>
		zaldaNia.Canvas.Model.ISelectionModel<IEdge> SelectedEdges { get;}

		/// <summary>
		/// Gets the currently selected ports.
		/// </summary>
		[NotNull]
		zaldaNia.Canvas.Model.ISelectionModel<IPort> SelectedPorts { get;}

		/// <summary>
		/// Gets the currently selected bends.
		/// </summary>
		zaldaNia.Canvas.Model.ISelectionModel<IBend> SelectedBends { get;}
		#endregion
	}
	#endregion

}
