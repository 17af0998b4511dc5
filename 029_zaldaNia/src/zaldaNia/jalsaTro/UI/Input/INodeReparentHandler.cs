using zaldaNia.Canvas.Input;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
    /// <summary>
    /// Interface that determines which nodes of a graph can be reparented and what the new parent can be.
    /// </summary>
    public interface INodeReparentHandler
    {
        /// <summary>
        /// Determines whether the current gesture is a reparent gesture for the given node.
        /// </summary>
        /// <param name="context">The context</param>
        /// <param name="node">The node.</param>
        /// <returns>
        ///   <see langword="true"/> if the current gesture is a reparent gesture; otherwise, <see langword="false"/>.
        /// </returns>
        bool IsReparentGesture([NotNull] IInputModeContext context, [NotNull] INode node);
        
        /// <summary>
        /// Determines whether the specified node can be re-parented.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="node">The node.</param>
        /// <returns>
        ///   <c>true</c> if the specified node can be reparented; otherwise, <c>false</c>.
        /// </returns>
        bool CanReparent([NotNull] IInputModeContext context, [NotNull] INode node);

        /// <summary>
        /// Determines whether the specified new parent is valid.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="node">The node.</param>
        /// <param name="newParent">The new parent.</param>
        /// <returns>
        ///   <c>true</c> if the specified new parent is valid; otherwise, <c>false</c>.
        /// </returns>
        bool IsValidParent([NotNull] IInputModeContext context, [NotNull] INode node, [CanBeNull] INode newParent);
        
        /// <summary>
        /// Re-parents specified node with the new parent.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="node">The node.</param>
        /// <param name="newParent">The new parent.</param>
        void Reparent([NotNull] IInputModeContext context, [NotNull] INode node, [CanBeNull] INode newParent);
    }
}
