using zaldaNia.Canvas.Input;

namespace zaldaNia.jalsaTro.UI.Input {
  /// <summary>
  /// This port candidate provider returns a single <see cref="NodePortCandidate"/>
  /// for the provider's port owner whose location parameter and style
  /// are obtained from the current graph.
  /// </summary>
  public class PortOwnerCandidateProvider : global::PortCandidateProvider {
    /// <summary>
    /// Initializes a new instance of the <see cref="PortOwnerCandidateProvider"/> class.
    /// </summary>
    /// <param name="portOwner">The port owner.</param>
    public PortOwnerCandidateProvider([zaldaNia.Support.Annotations.NotNull] Model.IPortOwner portOwner) {
      this.portOwner = portOwner;
    }

    /// <summary>
    /// Enumerates the port candidate that is derived from the current graph.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <returns>The port candidate, or an empty collection if there is no graph.</returns>
    protected override System.Collections.Generic.IEnumerable<IPortCandidate> CollectCandidates(
        IInputModeContext context) {
      Model.onspoh graph = Model.gbqinhdiihojrnh.fgolitgn(context);
      // Without a graph there is nothing to take the location parameter and style from, so an
      // empty collection is returned rather than a candidate.
      return graph == null ? zaldaNia.Support.EmptyCollection<IPortCandidate>.Instance
          : new IPortCandidate[] {
                    new NodePortCandidate(portOwner,
                        Model.gbqinhdiihojrnh.qnaaanqotoqhrmohmfcmqecdrkic(graph, portOwner)) {
                      // The style is taken from the graph for this owner, so the candidate shows
                      // the look a new port would get there.
                      Style = Model.gbqinhdiihojrnh.sdpsembnnoprpan(graph, portOwner)
                    }
                };
    }
  }
}
