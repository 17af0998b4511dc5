using System.Collections.Generic;

namespace zaldaNia.jalsaTro.UI.Input
{
    /// <summary>
    /// A <see cref="PortCandidateProvider"/> that offers the center of a node as the only port candidate.
    /// </summary>
    public class NodeCenterPortCandidateProvider : PortCandidateProvider
    {

        private readonly Model.INode node;

        /// <summary>
        /// Creates a new instance of <see cref="NodeCenterPortCandidateProvider"/>.
        /// </summary>
        /// <param name="node">The node whose center is offered as port candidate.</param>
        public NodeCenterPortCandidateProvider(zaldaNia.jalsaTro.UI.Model.INode node)
        {
            // Stored without a null check.
            this.node = node;
        }

        /// <summary>
        /// Returns a single port candidate that is anchored at the center of the node.
        /// </summary>
        /// <param name="context">The context in which the candidates are queried.</param>
        /// <returns>An enumerable that contains the center anchored port candidate of the node.</returns>
        protected override IEnumerable<PortCandidate> GetPortCandidates(
            zaldaNia.Canvas.Input.IInputModeContext context)
        {
            // The cast to Model.Node happens on every query, not in the constructor, so an INode
            // of another type fails only when candidates are requested. A new single-element array
            // is built each call, and the center-anchored location model keeps the port at the
            // center when the node is resized or moved.
            return new PortCandidate[]
            {
                new CenterAnchoredPortCandidate((zaldaNia.jalsaTro.UI.Model.Node)node, PortLocationModels.NodeScaledPortLocationModel.NodeCenterAnchored)
            };
        }
    }
}
