using System;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
    /// <summary>
    /// Interface for a layer of nodes.
    /// </summary>
    public interface ILayer {
        /// <summary> Adds the specified node to this layer. </summary>
        /// <param name="node"> the node to be added. </param>
        void Add(Node node);

        /// <summary>
        /// Adds the specified same layer edge.
        /// </summary>
        /// <param name="edge"> the edge to add. </param>
        void AddSameLayerEdge(Edge edge);

        /// <summary>
        /// Returns a list containing the edges that share this layer.
        /// </summary>
        YList SameLayerEdges { get; }

        /// <summary> Removes the specified node from this layer. </summary>
        /// <param name="node"> the node to be removed. </param>
        void Remove(Node node);

        /// <summary>
        /// This overload takes no node and removes this layer itself.
        /// </summary>
        void Remove();

        /// <summary>
        /// The list of nodes in this layer.
        /// </summary>
        NodeList List { get; }

        /// <summary>
        /// Assigns the list of <see cref="SameLayerEdges"/>.
        /// </summary>
        /// <param name="list"> the new list of same layer edges.</param>
        void AssignSameLayerEdges(YList list);

        /// <summary>
        /// The kind of this layer.
        /// </summary>
        LayerType Type { get; }

		/// <summary>
		/// Position of this layer within its layer list.
		/// </summary>
		int Index { get; }

        LayerRow Row { get; set; }
    }
}
