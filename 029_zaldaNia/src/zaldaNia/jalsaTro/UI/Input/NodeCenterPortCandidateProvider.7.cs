/*
 * Offers a single port candidate for the node given at construction, placed at that node's center
 * through the center-anchored scaled location model.
 */
using System.Collections.Generic;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.UI.PortLocationModels;

namespace zaldaNia.jalsaTro.UI.Input
{
	public class NodeCenterPortCandidateProvider : PortCandidateProviderBase
	{
		private readonly INode node;

		public NodeCenterPortCandidateProvider(INode node)
		{
			this.node = node;
		}

		protected override IEnumerable<IPortCandidate> GetPortCandidates(Canvas.Input.IInputModeContext context)
		{
			// The context is not used, so each call returns a new one-element array for the same
			// node.
			return new IPortCandidate[1]
			{
				new NodeCenterPortCandidate(node, NodeScaledPortLocationModel.NodeCenterAnchored)
			};
		}
	}
}
