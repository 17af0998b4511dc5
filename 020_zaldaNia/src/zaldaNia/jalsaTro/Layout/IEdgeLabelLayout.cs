namespace zaldaNia.jalsaTro.Layout {
	/// <summary>
	/// Extends ILabelOwner with an edge label model and an EdgeLabelOwner.
	/// </summary>
	public interface IEdgeLabelLayout : ILabelOwner {
		IEdgeLabelModel LabelModel { get; }
		EdgeLabelOwner Owner { get; }
	}
}
