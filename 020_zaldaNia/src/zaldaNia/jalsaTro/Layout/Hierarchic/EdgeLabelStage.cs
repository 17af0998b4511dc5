namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	/// <summary>
	/// The hierarchic layouter's leading stage for edge labels. The layouter places edge labels
	/// itself (its integrated edge labeling runs through the label layout translator of its core),
	/// so this stage hands the graph on to the stages after it as it is.
	/// </summary>
	internal sealed class EdgeLabelStage : CoreDelegatingLayouter
	{
		public override bool CanLayout(LayoutGraph graph)
		{
			return CanApplyCoreLayout(graph);
		}

		public override void PerformLayout(LayoutGraph graph)
		{
			ApplyCoreLayout(graph);
		}
	}
}
