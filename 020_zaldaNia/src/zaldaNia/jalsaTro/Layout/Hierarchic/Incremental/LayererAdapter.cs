/*
 * Wraps an ILayerCrossingCounter so it can serve as an IIncrementalLayerer. AssignLayers lets the
 * wrapped object write a layer index for each node into a temporary node map and collect reversed
 * edges. It then creates that many normal layers, puts each node into the row of its index and
 * reverses the collected edges again.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
    /// <summary>
    /// Adapts a layerer of the classic hierarchic layout for use as an incremental layerer.
    /// </summary>
    public class LayererAdapter : IIncrementalLayerer
    {
        private zaldaNia.jalsaTro.Layout.Hierarchic.ILayerCrossingCounter oldLayerer;

        public LayererAdapter(zaldaNia.jalsaTro.Layout.Hierarchic.ILayerCrossingCounter oldLayerer)
        {
            if (oldLayerer == null)
            {
                throw new ArgumentNullException();
            }
            this.oldLayerer = oldLayerer;
        }

        public virtual void AssignLayers(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp)
        {
            var reversedEdges = new EdgeList();
            var layerIndices = graph.CreateNodeMap();
            // Indices written to layerIndices must lie in 0 to count-1: with a count of 3, layers
            // 0, 1 and 2 are inserted in that order.
            var layerCount = this.oldLayerer.ApplyGivenLayers(graph, layerIndices, reversedEdges);
            for (var i = 0; i < layerCount; i++)
            {
                layers.Insert(LayerItemType.Normal, i);
            }
            for (var nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
            {
                var node = nc.Node;
                var layer = layerIndices.GetInt(node);
                layers.GetRow(layer).Add(node);
            }
            for (var cell = reversedEdges.FirstCell; cell != null; cell = cell.Previous())
            {
                graph.ReverseEdge((Edge)cell.Info);
            }
            // The temporary map goes back to the graph once the nodes are placed in rows.
            graph.DisposeNodeMap(layerIndices);
        }

        public virtual zaldaNia.jalsaTro.Layout.Hierarchic.ILayerCrossingCounter OldLayerer
        {
            get { return this.oldLayerer; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                this.oldLayerer = value;
            }
        }
    }
}
