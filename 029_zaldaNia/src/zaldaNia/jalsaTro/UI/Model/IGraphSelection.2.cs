/*
 * Splits graph selection by item kind: the whole selection is a selection model over IModelItem,
 * and each property is a non-null typed model for nodes, labels, edges, ports or bends.
 */
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Model;
using zaldaNia.Canvas.Model.Selection;
namespace zaldaNia.jalsaTro.UI.Model
{
	public interface IGraphSelection : ISelectionModel<IModelItem>
	{
		[NotNull]
		ISelectionModel<INode> SelectedNodes
		{
			get;
		}
		[NotNull]
		ISelectionModel<ILabel> SelectedLabels
		{
			get;
		}
		[NotNull]
		ISelectionModel<IEdge> SelectedEdges
		{
			get;
		}
		[NotNull]
		ISelectionModel<IPort> SelectedPorts
		{
			get;
		}
		[NotNull]
		ISelectionModel<IBend> SelectedBends
		{
			get;
		}
	}
}
