/*
 * Supplies a single port candidate for the wrapped node, anchored at its center through the
 * node-scaled location model.
 */
using System.Collections.Generic;
using zaldaNia.Canvas.Input;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.UI.PortLocationModels;

namespace zaldaNia.jalsaTro.UI.Input {
  public class NodeCenterPortCandidateProvider : PortCandidateProviderBase {
    private readonly INode node;
    
    public NodeCenterPortCandidateProvider(INode node) {
      this.node = node;
    }
    
    protected override IEnumerable<PortCandidate> GetPortCandidates(IInputModeContext context) {
      // The context is ignored, and each call builds a new one-element array.
      return new PortCandidate[] {new LocationModelPortCandidate(node, NodeScaledPortLocationModel.NodeCenterAnchored)};
    }
  }
}
