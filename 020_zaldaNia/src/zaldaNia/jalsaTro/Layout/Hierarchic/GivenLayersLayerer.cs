using System;

using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Hierarchic.Incremental;

namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	public class GivenLayersLayerer : ILayerCrossingCounter, IIncrementalLayerer
	{
		/// <summary>
		/// Normalize the given nodes layer ids by eliminating "gap" ids while
		/// maintaining the order of id indices. Different nodes may be assigned 
		/// with the same id.
		/// </summary>
		/// <param name="g"><code>g</code> is the graph to set the ids to the nodes</param>
		/// <param name="layerId"><code>id</code> is the mapping of nodes to id values</param>
		/// <param name="normalizedLayerId"><code>normalizedId</code> is the mapping of nodes to new normalized id values</param>
		/// <returns> the number of layers used by the node set</returns>
		public virtual int AssignNormalizedLayers(Graph g, IDataAccessor layerId, IDataWriter normalizedLayerId)
		{
			if (g.Empty)
			{
				return 0;
			}
			
			Node[] nodes = g.GetNodeArray();
			// sort the nodes according to their layer id assignment
			SortHelper.Sort(nodes, SortHelper.CreateIntComparer(layerId));

			// assign the new normalized layer ids to the nodes, eliminating gap ids in-place
			int maxMinId = layerId.GetInt(nodes[0]);
			int maxId = maxMinId;
			int minId = maxMinId;
			
			for (int i = 0; i < nodes.Length; i++)
			{
				int newId = layerId.GetInt(nodes[i]);
				// Ids arrive sorted, so any step above one is a gap. Example: ids 2, 5, 5, 9
				// become 0, 1, 1, 2.
				if (newId - maxId > 1)
				{
					// found a gap
					minId += (newId - maxId - 1);
				}
				// minId is the total gap size so far plus the smallest id, which shifts the first
				// layer to zero.
				normalizedLayerId.SetInt(nodes[i], newId - minId);
				maxId = newId;
			}

			// Layer count: for ids 2, 5, 9 this is 9 - 6 + 1 = 3.
			return maxId - minId + 1;
		}

		/// <summary>
		/// Takes the LAYER_ID assignment of the graph, normalizes it into the layer map
		/// and reverses all edges whose target lies in a lower layer than their source.
		/// The reversed edges are appended to the given edge list.
		/// </summary>
		public virtual int ApplyGivenLayers(LayoutGraph g, INodeMap layerMap, EdgeList reversedEdges)
		{
			// does only layer_id assignment - if the graph has no nodes, just return
			if (g.Empty)
			{
				return 0;
			}
			
			// Layer ids must be supplied through this key and are read as ints.
			IDataAccessor layerId = g.GetDataProvider(LayerIdDpKey);

			// without layer info the layering cannot be done
			if (layerId == null)
			{
				throw new System.ArgumentException("Given graph does not yield LAYER_ID_KEY DataProvider");
			}

			// first re-normalize the given layer ids
			int ret = AssignNormalizedLayers(g, layerId, layerMap);
			// then reverse the edges - this also fills the EdgeList
			reversedEdges.AppendAll(FixedGraphLayerer.FindReversedEdges(g, layerMap));

			return ret;
		}

		/// <summary>
		/// Assigns the layers by delegating to an adapter around this layerer.
		/// </summary>
		public virtual void AssignLayers(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp)
		{
			// A new adapter is made on each call, with this layerer passed in.
			new LayererAdapter(this).AssignLayers(graph, layers, ldp);
		}

		public GivenLayersLayerer()
		{
		}

		/// <summary>
		/// Key to yield the DataProvider containing the assigned layer index for each node
		/// </summary>
		public static readonly Object LayerIdDpKey = "y.layout.hierarchic.GivenLayersLayerer.LAYER_ID_KEY";
	}
}
