using System.Collections.Generic;
using zaldaNia.Canvas.Input;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Provides a single port candidate at the default port location of the port owner.
  /// </summary>
  public class CenterPortCandidateProvider : PortCandidateProviderBase
  {
    /// <summary>
    /// Initializes a new instance for the given <paramref name="portOwner"/>.
    /// </summary>
    /// <param name="portOwner">The owner to provide the candidate for.</param>
    public CenterPortCandidateProvider([NotNull] IPortOwner portOwner)
    {
      this.portOwner = portOwner;
    }

    protected override IEnumerable<IPortCandidate> GetPortCandidates(IInputModeContext context)
    {
      // Without a graph, no default location or style can be made, so no candidate is offered.
      var graph = GraphExtensions.GetGraph(context);
      if (graph == null)
      {
        return EmptyEnumerable<IPortCandidate>.Instance;
      }
      return new IPortCandidate[]
      {
        new PortCandidate(portOwner, GraphExtensions.CreateDefaultPortLocationParameter(graph, portOwner))
        {
          // The candidate gets the graph's default port style for the owner, so a port made from
          // it looks like a default port.
          Style = GraphExtensions.CreateDefaultPortStyle(graph, portOwner)
        }
      };
    }
  }
}
