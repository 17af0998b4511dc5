/*
 * Runs one layouter picked for the whole graph: FindLayouter reads the provider under
 * LayouterDpKey and takes the first non-null value while walking the nodes, falling back to
 * CoreLayouter when the provider is missing or every value is null.
 */
using System;
using Math = System.Math;

namespace zaldaNia.jalsaTro.Layout {
    public class LayoutMultiplexer : CoreDelegatingLayouter {
        
        public static readonly object LayouterDpKey = "y.layout.LayoutMultiplexer.LAYOUTER_DPKEY";
        
        /// <summary>
        /// Accepts any non-null graph without checking the layouter that will be picked.
        /// </summary>
        public override bool CanLayout(LayoutGraph graph) {
            return (graph != null);
        }
        
        public override void PerformLayout(LayoutGraph graph) {
            ILayoutStage multiplexedLayouter = FindLayouter(graph);
            // With no provider value and no core layouter, nothing is laid out.
            if ((multiplexedLayouter != null)) {
                multiplexedLayouter.PerformLayout(graph);
            }
        }
        
        protected virtual ILayoutStage FindLayouter(LayoutGraph graph) {
            ILayoutStage multiplexedLayouter = null;
            zaldaNia.jalsaTro.Algorithms.IDataAccessor dp = graph.GetDataProvider(LayouterDpKey);
            if ((dp != null)) {
                for (zaldaNia.jalsaTro.Algorithms.INodeCursor en = graph.GetNodeCursor(); en.Ok; en.Next()) {
                    // Provider values must be ILayoutStage or null, or this cast throws.
                    multiplexedLayouter = ((ILayoutStage)(dp.Get(en.Node)));
                    if ((multiplexedLayouter != null)) {
                        return multiplexedLayouter;
                    }
                }
            }
            return CoreLayouter;
        }
        
        public LayoutMultiplexer() {
        }
    }
}
