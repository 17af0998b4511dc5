#region Using directives

using System.Collections.Generic;
using System.Windows;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;
#endregion

namespace zaldaNia.jalsaTro.UI.Model
{
	#region Interfaces

	public interface IChildProvider<T> where T : class
	{
        /// <summary>
        /// Determines all items of the source set of a given parent item.
        /// </summary>
        /// <param name="parent">The parent to determine the children of.</param>
        /// <returns>An enumeration of all items of the source set.</returns>
        /// <remarks>
        /// This method cannot return null.
        /// Implementing classes have to assure that in a special situation an enumeration over a zero-length array is returned.
        /// </remarks>
		System.Collections.Generic.IEnumerable<T> GetChildren(T parent);
	}
	#endregion

	#region Classes
	#region IEdgeConnector
	/// <summary>
	/// ConnectEdge accepts null ports yet never returns null.
	/// </summary>
	public interface IEdgeConnector
	{
		#region Methods

		/// <summary>
		/// Connects the given source and target ports with an edge.
		/// </summary>
		/// <param name="sourcePort">The port to attach to the source end of the edge.</param>
		/// <param name="targetPort">The port to attach to the target end of the edge.</param>
		/// <returns>The connecting edge.</returns>
        [NotNull]
        IEdge ConnectEdge([CanBeNull] IPort sourcePort, [CanBeNull] IPort targetPort);

		/// <summary>
		/// Creates an edge based on the given dummy edge.
		/// </summary>
		/// <param name="dummyEdge">The dummy edge to base the new edge on.</param>
		/// <returns>
		/// A new edge based on the given dummy edge.
		/// </returns>
		[NotNull]
		IEdge CreateFromDummy([NotNull] IEdge dummyEdge);

		/// <summary>
		/// May return null. CreateFromDummy requires a non-null edge, so check the result before
		/// passing it on.
		/// </summary>
		[CanBeNull]
		IEdge FindDummyEdge();
        /// <summary>
        /// Never null, so an item with no incident edges yields an empty sequence.
        /// </summary>
        [NotNull]
        System.Collections.Generic.IEnumerable<IEdge>
		GetIncidentEdges(bool ignoreDirection);
		#endregion
	}
	#endregion

	#region IFoldingNodeMapper
	/// <summary>
	/// RegisterFoldedNodes carries no nullness annotations. AssignFoldedNodes requires all four
	/// arguments to be non-null.
	/// </summary>
	public interface IFoldingNodeMapper
	{
		#region Methods
		void RegisterFoldedNodes(INodeEditor callback, IFoldingView foldedGraph, INode
			dummyNode, INode masterNode);

		void AssignFoldedNodes([NotNull] INodeEditor callback,
                                    [NotNull] IFoldingView foldedGraph,
                                    [NotNull] INode dummyNode,
                                    [NotNull] INode masterNode);
		#endregion
	}
	#endregion
	#endregion
}
