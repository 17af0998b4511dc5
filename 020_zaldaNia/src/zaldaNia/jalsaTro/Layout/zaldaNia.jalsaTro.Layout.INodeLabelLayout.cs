/*
 * A node label layout that exposes the node label model it uses.
 */
namespace zaldaNia.jalsaTro.Layout {
	public interface INodeLabelLayout : ILabelLayoutBase {
		INodeLabelModel LabelModel { get; }
	}
}
