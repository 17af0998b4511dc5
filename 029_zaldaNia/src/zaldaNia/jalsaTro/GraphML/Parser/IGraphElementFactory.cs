using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.GraphML.Parser.EventHandlers;
using zaldaNia.Support;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.UI.Model.Implementations;

namespace zaldaNia.jalsaTro.GraphML.Parser
{
   /// <summary>
	/// Creates the nodes, edges and ports of the graph that is being parsed.
	/// </summary>
	public interface IGraphElementFactory
  {
    /// <summary>
		/// Creates a new node
		/// </summary>
		/// <remarks>
		/// If this instance is not responsible for creating nodes it shall return <c>null</c> and
		/// the next instance in the list will be asked.
		/// </remarks>
		/// <value>The node that is any position is the chain of responsibility is the first one not to return <c>null</c>.</value>
		[NotNull] INode CreateNode([NotNull] IParseContext context);

		/// <summary>
		/// Create a new edge.
		/// </summary>
		/// <param name="context">the current context</param>
		/// <param name="sourceNode">the edge's node</param>
		/// <param name="sourcePort">the edge's port - may be <c>null</c></param>
		/// <param name="targetNode">the edge's node</param>
		/// <param name="targetPort">the edge's port - may be <c>null</c></param>
        /// <returns>the actual edge</returns>
		[NotNull] IEdge CreateEdge([NotNull] IParseContext context, [NotNull] INode sourceNode, [CanBeNull] IPort sourcePort, [NotNull] INode targetNode, [CanBeNull] IPort targetPort);
		
    		/// <summary>
		/// Creates a port.
		/// </summary>
		/// <param name="context">the parse context</param>
		/// <param name="portOwner">The owning node of the port.</param>
		/// <returns>The newly created port. The result must not be <code>null</code>.</returns>
		[NotNull] IPort CreatePort([NotNull] IParseContext context, [NotNull] ICandidateOwner portOwner);
		
	}
}
