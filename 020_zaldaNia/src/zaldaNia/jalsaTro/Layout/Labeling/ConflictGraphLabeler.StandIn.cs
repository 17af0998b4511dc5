namespace zaldaNia.jalsaTro.Layout.Labeling
{
	/// <summary>
	/// Stand-in for the library's labeling algorithm, the label stage that a multi-stage layouter runs
	/// when label layout is switched on. The library's labeler (ConflictGraphLabeler.cs and its base
	/// classes) works on a model of label candidates (LabelItem, LabelBox, PlacedLabel) that no file
	/// of the program holds; this plain stage runs the core layout and leaves the labels where their
	/// models put them.
	/// </summary>
	public class ConflictGraphLabeler : CoreDelegatingLayouter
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
