namespace zaldaNia.jalsaTro.UI.Input {
    /// <summary>
    /// Instances of this class return a single port candidate at the center of the node.
    /// </summary>
    public class NodeCenterPortProvider : PortCandidateProviderBase
    {
        private readonly zaldaNia.jalsaTro.UI.Model.INode node;

        /// <summary>
        /// Creates a new instance of <see cref="T:zaldaNia.jalsaTro.UI.Input.NodeCenterPortProvider"/>.
        /// </summary>
        /// <param name="node">The node for which to expose ports</param>
        public NodeCenterPortProvider(zaldaNia.jalsaTro.UI.Model.INode node) { this.node = node; }

        /// <summary>
        /// Always yields exactly one candidate, whatever the context; the context argument is
        /// ignored, so every edge created through this provider attaches at the node centre.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<PortCandidate> pealfcenktpidrfor(zaldaNia.Canvas.Input.kqdporonfgoqnkdrb context) {
            return new PortCandidate[]
            {
                new NodeCenterPortCandidate(node, zaldaNia.jalsaTro.UI.PortLocationModels.NodeScaledPortLocationModel.NodeCenterAnchored)
            };
        }
    }
}
