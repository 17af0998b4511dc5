/*
 * Fills in preferred edge lengths that are still 0 or 50. It uses a positive value from the
 * PreferredEdgeLengthDpKey provider when there is one, and the core's PreferredEdgeLength
 * otherwise.
 */
namespace zaldaNia.Algorithms
{
    internal class PreferredEdgeLengthStage : ILayoutStage
    {
        private OrganicLayoutCore core;

        internal PreferredEdgeLengthStage(OrganicLayoutCore core)
        {
            this.core = core;
        }

        public virtual void Execute(OrganicLayouter layouter, LayoutContext context)
        {
            IDataProvider lengthProvider = context.Graph.GetDataProvider(OrganicLayoutCore.PreferredEdgeLengthDpKey);
            for (IEdgeCursor edges = context.Graph.GetEdgeCursor(); edges.Ok; edges.Next())
            {
                Edge edge = edges.Edge;
                LayoutContext.EdgeData data = (LayoutContext.EdgeData) context.GetEdgeInfo(edge);
                // Any other value, such as one set by an earlier stage, is kept; a length of
                // exactly 50 is treated like an unset one and replaced.
                if (data.PreferredLength != 0.0 && data.PreferredLength != 50.0)
                {
                    continue;
                }
                double length = this.core.PreferredEdgeLength;
                if (lengthProvider != null)
                {
                    double providedLength = lengthProvider.GetDouble(edge);
                    // A provided length of zero or less falls back to the core's default.
                    if (providedLength > 0.0)
                    {
                        length = providedLength;
                    }
                }
                data.PreferredLength = length;
            }
        }
    }
}
