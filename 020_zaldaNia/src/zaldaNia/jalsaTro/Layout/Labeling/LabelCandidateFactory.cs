using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Labeling
{
	/// <summary>
	/// The candidates of a node label: those that its label model (or the model given for it) offers around the
	/// node, or, for a fixed label or one without a model, the one place where it stands. Written from its
	/// caller, AbstractLabelingAlgorithm.
	/// </summary>
	public static class LabelCandidateFactory
	{
		public static DoublyLinkedList CreateCandidates(LayoutGraph graph, Node node, INodeLabelLayout label, INodeLabelModel model, bool fixedLabel)
		{
			if (model == null)
			{
				model = label.LabelModel;
			}
			if (fixedLabel || model == null)
			{
				DoublyLinkedList standing = new DoublyLinkedList();
				standing.Add(new PlacedLabel2(label.OrientedBox, label.UserData, label, false));
				return standing;
			}
			return model.CalculateLabelPlacement(label, graph.GetLayout(node));
		}
	}
}
