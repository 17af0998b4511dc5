using System.Collections.Generic;
using zaldaNia.Canvas.Input;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.UI.PortLocationModels;

namespace zaldaNia.jalsaTro.UI.Input
{
    /// <summary>
    /// A class that creates port candidates for a certain node.
    /// The strategy supplies a single candidate located at the center of the node.
    /// </summary>
    public class NodeCenterPortCandidateProvider : PortCandidateProvider
    {
        /// <summary>
        /// Fixed at construction; candidates are offered for this node regardless of the context
        /// passed in.
        /// </summary>
        private readonly INode node;

        /// <summary>
        /// Initializes a new instance of the <see cref="NodeCenterPortCandidateProvider"/> class.
        /// </summary>
        public NodeCenterPortCandidateProvider(INode node)
        {
            this.node = node;
        }

        protected override IEnumerable<IPortCandidate> GetPortCandidates(IInputModeContext context)
        {
            // Always exactly one candidate, anchored at the node centre, so links drawn to this
            // node attach only to its middle; the array is built anew on each call.
            return new IPortCandidate[] { new NodeCenterPortLocationCandidate(node, NodeScaledPortLocationModel.NodeCenterAnchored) };
        }
    }
}
