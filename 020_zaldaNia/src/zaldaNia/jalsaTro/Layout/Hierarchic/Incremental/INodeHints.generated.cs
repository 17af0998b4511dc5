/*
 * Declares a routing preparation stage with whole-graph Prepare and Cleanup calls plus a per-edge
 * Reverse hook.
 */
using zaldaNia.jalsaTro.Algorithms;



namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
		public interface IRoutingPreparationStage
		{


			void Prepare(LayoutGraph graph, LayoutData ldp);
			void Reverse(LayoutGraph graph, LayoutData ldp, zaldaNia.jalsaTro.Algorithms.Edge edge);
			void Cleanup(LayoutGraph graph, LayoutData ldp);
		}
}
