/*
 * Supplies one port candidate for a given node, placed with
 * NodeScaledPortLocationModel.NodeCenterAnchored.
 */
namespace zaldaNia.jalsaTro.UI.Input
{
    public class NodeCenterPortCandidateProvider : PortCandidateProviderBase
    {
        private readonly zaldaNia.jalsaTro.UI.Model.INode node;

        public NodeCenterPortCandidateProvider(zaldaNia.jalsaTro.UI.Model.INode node)
        {
            this.node = node;
        }

        /// <summary>
        /// The context is ignored; each call builds a new one-element array and casts the node to
        /// IPortOwner.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<IPortCandidate> GetPortCandidates(zaldaNia.Canvas.Input.IInputModeContext context)
        {
            return new IPortCandidate[]
            {
                new PortCandidate((zaldaNia.jalsaTro.UI.Model.IPortOwner)node, zaldaNia.jalsaTro.UI.PortLocationModels.NodeScaledPortLocationModel.NodeCenterAnchored)
            };
        }
    }
}
