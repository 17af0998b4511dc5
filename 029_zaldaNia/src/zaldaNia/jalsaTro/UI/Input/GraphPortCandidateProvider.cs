using System.Collections.Generic;
using System.ComponentModel;
using zaldaNia.Canvas.Input;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Collects the port candidates of all nodes and, optionally, all edges of the graph.
  /// </summary>
  /// <remarks>
  /// The candidates are taken from the <see cref="IPortCandidateProvider"/> in the lookup of each item.
  /// </remarks>
  public class GraphPortCandidateProvider : IPortCandidateSource
  {
    private bool addEdgeCandidates;

    /// <summary>
    /// Gets or sets whether the candidates of the edges are included, too.
    /// The default is <see langword="false"/>.
    /// </summary>
    [DefaultValue(false)]
    public bool AddEdgeCandidates
    {
      get { return addEdgeCandidates; }
      set { addEdgeCandidates = value; }
    }

    /// <summary>
    /// Returns the target port candidates of the items in the graph of the given context.
    /// </summary>
    /// <param name="context">The context of the query.</param>
    public IEnumerable<IPortCandidate> GetTargetPortCandidates(IInputModeContext context)
    {
      var result = new List<IPortCandidate>();
      // Without a graph in the context the result is empty, not null.
      var graph = GraphExtensions.GetGraph(context);
      if (graph != null)
      {
        foreach (var node in graph.Nodes)
        {
          // Nodes without a candidate provider in their lookup add nothing.
          var provider = node.Lookup(typeof(IPortCandidateProvider)) as IPortCandidateProvider;
          if (provider != null)
          {
            result.AddRange(provider.GetTargetPortCandidates(context));
          }
        }
        // Edge candidates follow all node candidates, so node candidates always come first.
        if (AddEdgeCandidates)
        {
          foreach (var edge in graph.Edges)
          {
            var provider = edge.Lookup(typeof(IPortCandidateProvider)) as IPortCandidateProvider;
            if (provider != null)
            {
              result.AddRange(provider.GetTargetPortCandidates(context));
            }
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Returns the source port candidates of the items in the graph of the given context.
    /// </summary>
    /// <param name="context">The context of the query.</param>
    public IEnumerable<IPortCandidate> GetSourcePortCandidates(IInputModeContext context)
    {
      var result = new List<IPortCandidate>();
      // Mirrors the target variant, but queries source candidates from each provider.
      var graph = GraphExtensions.GetGraph(context);
      if (graph != null)
      {
        foreach (var node in graph.Nodes)
        {
          var provider = node.Lookup(typeof(IPortCandidateProvider)) as IPortCandidateProvider;
          if (provider != null)
          {
            result.AddRange(provider.GetSourcePortCandidates(context));
          }
        }
        if (AddEdgeCandidates)
        {
          foreach (var edge in graph.Edges)
          {
            var provider = edge.Lookup(typeof(IPortCandidateProvider)) as IPortCandidateProvider;
            if (provider != null)
            {
              result.AddRange(provider.GetSourcePortCandidates(context));
            }
          }
        }
      }
      return result;
    }
  }
}
