/*
 * Declares the public data provider keys of the layouter. Three are string constants, and three
 * reuse the key objects of the grouped incremental layerer.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	public partial class IncrementalHierarchicLayouter
	{
		public static readonly object CriticalEdgeDpKey = 
			"y.layout.IncrementalHierarchicLayouter.STRAIGHT_EDGES_DPKEY";
		/// <summary>
		/// Holds the same reference as the layerer's key, so data registered under either name uses
		/// one key object.
		/// </summary>
		public static readonly object IncrementalHintsDpKey = zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.GroupedIncrementalLayerer
			.IncrementalHintsDpKey;
		public static readonly object LayerValueHolderDpKey = zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.GroupedIncrementalLayerer
			.LayerValueHolderDpKey;
		public static readonly object SequenceValueHolderDpKey = 
			zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.GroupedIncrementalLayerer.SequenceValueHolderDpKey;
		public static readonly object SwimlaneDescriptorDpKey = 
			"y.layout.hierarchic.incremental.HierarchicLayouter.SWIMLANE_DESCRIPTOR_DPKEY";
		public static readonly object SequenceConstraintsMementoDpKey = 
			"y.layout.hierarchic.incremental.SequenceConstraintFactory.SEQUENCE_CONSTRAINTS_MEMENTO_DPKEY"
			;
	}
}
