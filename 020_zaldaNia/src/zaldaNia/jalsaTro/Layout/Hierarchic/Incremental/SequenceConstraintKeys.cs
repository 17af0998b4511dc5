namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// The key under which the hierarchic layouter's node order history (<see cref="IOrderHistory"/>,
	/// the layouter's <c>GetSequenceConstraints</c>) puts its memento on the graph.
	/// </summary>
	public static class SequenceConstraintKeys
	{
		public static readonly object FactoryDpKey = IncrementalHierarchicLayouter.SequenceConstraintsMementoDpKey;
	}
}
