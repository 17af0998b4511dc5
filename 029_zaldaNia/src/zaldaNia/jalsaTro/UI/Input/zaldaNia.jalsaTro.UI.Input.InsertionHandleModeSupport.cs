using zaldaNia.Canvas.Input;

namespace zaldaNia.jalsaTro.UI.Input {
  /// <summary>
  /// A candidate provider that queries the <see cref="IPortCandidateProvider2"/>
  /// instances found in the lookup of the graph's nodes and, optionally, edges.
  /// </summary>
  public class PortCandidateProvider : IPortCandidateProvider {
    private bool addEdgeCandidates;

    /// <summary>
    /// Gets or sets a value indicating whether edge candidates are added.
    /// If set to <c>true</c> the edges of the graph will be queried as well.
    /// </summary>
    [System.ComponentModel.DefaultValue(false)]
    public bool AddEdgeCandidates {
      get { return addEdgeCandidates; }
      set {
        addEdgeCandidates = value;
      }
    }

    /// <summary>
    /// Returns the node and edge candidates that are provided by the items of the context's graph.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <returns>A collection with node and edge candidates.</returns>
    public System.Collections.Generic.IEnumerable<IPortCandidate> GetCandidates(
        IInputModeContext context) {
      System.Collections.Generic.List<IPortCandidate> candidates = new System.Collections.Generic.List<IPortCandidate>();
      // With no graph in the context, the result is an empty list, not null.
      Model.onspoh graph = Model.gbqinhdiihojrnh.fgolitgn(context);
      if (graph != null) {
        foreach (Model.INode node in graph.Nodes) {
          // Nodes without an IPortCandidateProvider2 in their lookup add nothing; node candidates
          // always come before any edge candidates.
          IPortCandidateProvider2 hp = node.Lookup(
              typeof(IPortCandidateProvider2)) as IPortCandidateProvider2;
          if (hp != null) {
            candidates.AddRange(hp.GetCandidates(context));
          }
        }
        // Edges are only queried when AddEdgeCandidates is true, which defaults to false.
        if (AddEdgeCandidates) {
          foreach (Model.IEdge edge in graph.Edges) {
            IPortCandidateProvider2 hp = edge.Lookup(
                typeof(IPortCandidateProvider2)) as IPortCandidateProvider2;
            if (hp != null) {
              candidates.AddRange(hp.GetCandidates(context));
            }
          }
        }
      }
      return candidates;
    }

    /// <summary>
    /// Returns the alternate node and edge candidates that are provided by the items of the context's graph.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <returns>A collection with node and edge candidates.</returns>
    public System.Collections.Generic.IEnumerable<IPortCandidate> GetAlternateCandidates(
        IInputModeContext context) {
      System.Collections.Generic.List<IPortCandidate> candidates = new System.Collections.Generic.List<IPortCandidate>();
      // Mirrors GetCandidates but asks each provider for its alternate candidates; keep both
      // methods in step when changing the traversal.
      Model.onspoh graph = Model.gbqinhdiihojrnh.fgolitgn(context);
      if (graph != null) {
        foreach (Model.INode node in graph.Nodes) {
          IPortCandidateProvider2 hp = node.Lookup(
              typeof(IPortCandidateProvider2)) as IPortCandidateProvider2;
          if (hp != null) {
            candidates.AddRange(hp.GetAlternateCandidates(context));
          }
        }
        if (AddEdgeCandidates) {
          foreach (Model.IEdge edge in graph.Edges) {
            IPortCandidateProvider2 hp = edge.Lookup(
                typeof(IPortCandidateProvider2)) as IPortCandidateProvider2;
            if (hp != null) {
              candidates.AddRange(hp.GetAlternateCandidates(context));
            }
          }
        }
      }
      return candidates;
    }
  }
}
