using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// Keeps each node's layer and place in its layer as the layers stand after each step of the
	/// run that may reorder them (<see cref="Update"/>), for the edge duplicator it is handed to.
	/// </summary>
	internal sealed class LayerSequenceCalculator
	{
		private readonly INodeMap layerOf = MapFactory.CreateHashedNodeMap();

		private readonly INodeMap sequenceOf = MapFactory.CreateHashedNodeMap();

		internal void Initialize(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp)
		{
			Update(graph, layers, ldp);
		}

		internal void Update(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp)
		{
			for (int i = 0; i < layers.Size(); i++)
			{
				int sequence = 0;
				for (INodeCursor nc = layers.GetRow(i).List.Nodes(); nc.Ok; nc.Next())
				{
					layerOf.SetInt(nc.Node, i);
					sequenceOf.SetInt(nc.Node, sequence++);
				}
			}
		}

		internal int GetLayer(Node node)
		{
			return layerOf.GetInt(node);
		}

		internal int GetSequence(Node node)
		{
			return sequenceOf.GetInt(node);
		}
	}
}
