/*
 * Gathers port candidates from the whole graph by asking each node, and optionally each graph
 * item, for its own IPortCandidateProvider through Lookup. The source and target queries follow
 * the same path. Each gets the graph from the context and queries all nodes; if IncludeItems is
 * set it then queries the items, skipping any the parent HandleInputMode lists as affected.
 * Without a graph both queries return an empty list.
 */
using System.Collections.Generic;
using zaldaNia.Controls.Input;
using zaldaNia.Graph;

namespace zaldaNia.Internal
{
  /*
   * Collects the port candidates of all nodes and, if enabled, of the other graph items
   * that are not affected by the current handle input mode.
   */
  internal class ItemPortCandidateProvider : PortCandidateProviderBase
  {
    /// <summary>
    /// False by default, so only nodes are queried.
    /// </summary>
    private bool includeItems;

    public bool IncludeItems
    {
      get { return includeItems; }
      set { includeItems = value; }
    }

    public IEnumerable<IPortCandidate> GetSourcePortCandidates(IInputModeContext context)
    {
      List<IPortCandidate> yList = new List<IPortCandidate>();
      IGraphModel nodesSource = ContextExtensions.GetGraph(context);

      if(nodesSource != null) {
        foreach(INode node in nodesSource.Nodes) {
          // Nodes whose lookup yields no provider contribute nothing.
          var lineProvider = node.Lookup(typeof(IPortCandidateProvider)) as IPortCandidateProvider;
          if(lineProvider == null) {
            continue;
          }
          yList.AddRange(lineProvider.GetSourcePortCandidates(context));
        }
        if(IncludeItems) {
          foreach(IGraphItem item in nodesSource.Items) {
            // Only a HandleInputMode parent filters items. With any other parent, or none, every
            // item that has a provider is queried. The parent is read again for each item.
            HandleInputMode mode = context.ParentInputMode as HandleInputMode;
            if(mode != null) {

              // Items in the mode's AffectedItems are skipped, found by a linear Contains search
              // for each item.
              if(System.Linq.Enumerable.Contains(mode.AffectedItems, (IModelItem)item)) {
                continue;
              }
            }
            var lineProvider = item.Lookup(typeof(IPortCandidateProvider)) as IPortCandidateProvider;
            if(lineProvider != null) {
              yList.AddRange(lineProvider.GetSourcePortCandidates(context));
            }
          }
        }
      }
      return yList;
    }

    public IEnumerable<IPortCandidate> GetTargetPortCandidates(IInputModeContext context)
    {
      List<IPortCandidate> resultList = new List<IPortCandidate>();
      IGraphModel nodesSource = ContextExtensions.GetGraph(context);

      if(nodesSource != null) {
        foreach(INode node in nodesSource.Nodes) {
          var lineProvider = node.Lookup(typeof(IPortCandidateProvider)) as IPortCandidateProvider;
          if(lineProvider == null) {
            continue;
          }

          resultList.AddRange(lineProvider.GetTargetPortCandidates(context));
        }
        // Same node-then-item pass as GetSourcePortCandidates, asking for target candidates
        // instead.
        if(IncludeItems) {
          foreach(IGraphItem item in nodesSource.Items) {
            HandleInputMode mode = context.ParentInputMode as HandleInputMode;
            if(mode != null) {

              if(System.Linq.Enumerable.Contains(mode.AffectedItems, (IModelItem)item)) {
                continue;
              }
            }
            var lineProvider = item.Lookup(typeof(IPortCandidateProvider)) as IPortCandidateProvider;
            if(lineProvider != null) {
              resultList.AddRange(lineProvider.GetTargetPortCandidates(context));
            }
          }
        }
      }
      return resultList;
    }
  }
}
