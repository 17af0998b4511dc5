/*
 * An edge label layout that exposes its edge label model and its model parameter.
 */
namespace zaldaNia.jalsaTro.Layout {
	public interface IEdgeLabelLayout : ILabelLayoutBase {
		IEdgeLabelModel LabelModel { get; }

		ModelParameter ModelParameterValue { get; }
	}
}
