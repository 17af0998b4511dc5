using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Labeling
{
	/// <summary>
	/// The candidates of an edge label: those that its label model (or the model given for it) offers along the
	/// edge, or, for a fixed label or one without a model, the one place where it stands. The edge label models
	/// of the build choose the sides and the reading direction of their candidates themselves and take no
	/// setting for them, so the side handling and auto-flipping flags are handed to none. Written from its
	/// caller, AbstractLabelingAlgorithm.
	/// </summary>
	public static class LabelCandidateBuilder
	{
		public static DoublyLinkedList BuildCandidates(LayoutGraph graph, Edge edge, IEdgeLabelLayout label, IEdgeLabelModel model, bool fixedLabel, bool useAlternativeSideHandling, bool autoFlipping)
		{
			if (model == null)
			{
				model = label.LabelModel;
			}
			if (fixedLabel || model == null)
			{
				DoublyLinkedList standing = new DoublyLinkedList();
				standing.Add(new PlacedLabelWithOwner(label.OrientedBox, label.UserData, label));
				return standing;
			}
			return model.CalculateLabelPlacement(label, graph.GetLayout(edge), graph.GetLayout(edge.Source), graph.GetLayout(edge.Target));
		}
	}
}
