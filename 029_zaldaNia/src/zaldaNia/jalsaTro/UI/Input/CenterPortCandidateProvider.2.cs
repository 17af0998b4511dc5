/*
 * Supplies one port candidate at the center of the node passed to the constructor, as a new
 * one-element array on each call.
 */
using System.Collections.Generic;
using zaldaNia.Canvas.Input;
using zaldaNia.jalsaTro.UI.Input;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.UI.PortLocationModels;

namespace zaldaNia.jalsaTro.UI.Input
{
    public class CenterPortCandidateProvider : PortCandidateProvider
    {
        readonly INode node;

        public CenterPortCandidateProvider(INode node)
        {
            this.node = node;
        }

        protected override IEnumerable<IPortCandidate> CreatePortCandidates(IInputModeContext context)
        {
            // The explicit cast needs the node to also implement IPortOwner; otherwise it throws
            // InvalidCastException here.
            return new[]
                   {
                       new NodePortCandidate(
                           (IPortOwner) node,
                           NodeScaledPortLocationModel.NodeCenterAnchored)};
        }
    }
}
