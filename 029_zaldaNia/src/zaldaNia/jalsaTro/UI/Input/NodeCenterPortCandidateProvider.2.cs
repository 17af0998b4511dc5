/*
 * Supplies exactly one port candidate, anchored at the center of the node given to the
 * constructor.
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

    protected override System.Collections.Generic.IEnumerable<IPortCandidate> GetPortCandidates(zaldaNia.Canvas.Input.IInputModeContext context)
    {
      // A new one-element array is built on each call, and the context argument is never
      // consulted.
      return new IPortCandidate[]
      {
          new PortCandidate(this.node, zaldaNia.jalsaTro.UI.PortLocationModels.NodeScaledPortLocationModel.NodeCenterAnchored)
      };
    }
  }
}
