namespace zaldaNia.jalsaTro.Layout {
	/// <summary>
	/// Extends ILabelOwner with an INodeLabelModel.
	/// </summary>
	public interface ILabeledNode : ILabelOwner {
		INodeLabelModel LabelModel { get; }
	}
}
