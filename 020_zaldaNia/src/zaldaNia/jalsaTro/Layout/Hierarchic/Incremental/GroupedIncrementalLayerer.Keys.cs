/*
 * Defines the fixed keys under which this layouter stores and looks up per-node and per-edge data.
 * Each key is a readonly object that holds a string, so every lookup must pass the same key value
 * that was used when the data was registered.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public partial class GroupedIncrementalLayerer
	{
		public static readonly object IncrementalHintsDpKey = "y.layout.hierarchic.incremental.HierarchicLayouter.INCREMENTAL_HINTS_DPKEY";

		public static readonly object EdgeLayoutDescriptorDpKey = "y.layout.hierarchic.incremental.HierarchicLayouter.EDGE_LAYOUT_DESCRIPTOR_DPKEY";

		public static readonly object NodeLayoutDescriptorDpKey = "y.layout.hierarchic.incremental.HierarchicLayouter.NODE_LAYOUT_DESCRIPTOR_DPKEY";

		public static readonly object SwimlaneDescriptorDpKey = "y.layout.hierarchic.incremental.HierarchicLayouter.SWIMLANE_DESCRIPTOR_DPKEY";

		public static readonly object LayerValueHolderDpKey = "y.layout.hierarchic.incremental.HierarchicLayouter.LAYER_VALUE_HOLDER_DPKEY";

		public static readonly object SequenceValueHolderDpKey = "y.layout.hierarchic.incremental.HierarchicLayouter.SEQUENCE_VALUE_HOLDER_DPKEY";

		public static readonly object IncrementalNodesDpKey = "y.layout.hierarchic.incremental.HierarchicLayouter.INCREMENTAL_NODES_DPKEY";

		/// <summary>
		/// From here on the keys are internal, so only code in this assembly can use them. The keys
		/// above are public for callers that supply layout data.
		/// </summary>
		internal static readonly object NodePortSizeDpKey =
			"y.layout.hierarchic.incremental.HierarchicLayouter.NODE_PORT_SIZE_DPKEY";

		internal static readonly object ConstraintSupportDpKey = "y.layout.hierarchic.incremental.HierarchicLayouter.constraintSupport_DPKEY";

		/// <summary>
		/// Unlike the other keys, this one is a short string that does not share their common
		/// prefix.
		/// </summary>
		internal static readonly object ContextDpKey = "groupingSupport";
	}
}
