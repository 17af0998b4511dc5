/*
 * Declares a node label box that also exposes its label model.
 */
namespace zaldaNia.jalsaTro.Layout{
	public interface INodeLabelLayout:ILayoutBox{
		INodeLabelModel LabelModel{get;}

	}

}
