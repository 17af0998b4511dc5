/*
 * Builds and filters the architecture graphs of a solution. BuildFromSolution walks every
 * user-visible project's dependencies into one persistent graph, then adds path edges for indirect
 * reachability. GetViewModel derives a view graph from that persistent graph for a chosen scope.
 * It fills the view, then groups it, then hands it to every registered customizer, in that order.
 * The graph-building steps run under a read lock.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.ComponentModel;
using JetBrains.Diagramming.DiagramsAPI.GraphGrouping;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Build;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Graph;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Utils;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.Diagramming;
using JetBrains.UI.Diagramming.API;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading
{
  [SolutionComponent]
  public class ArchitectureGraphManager : IArchitectureGraphManager
  {
    private readonly GraphGroupingManager myGraphGroupingManager;
    private readonly IFeaturePartsContainer myFeaturePartsContainer;

    [NotNull]
    private readonly ISolution mySolution;

    public ArchitectureGraphManager([NotNull] ISolution solution, GraphGroupingManager graphGroupingManager,
                                    IFeaturePartsContainer featurePartsContainer)
    {
      mySolution = solution;
      myGraphGroupingManager = graphGroupingManager;
      myFeaturePartsContainer = featurePartsContainer;
    }

    /// <summary>
    /// The graph and its traversal use the solution given to the constructor, while the element
    /// builder component is taken from the solution parameter.
    /// </summary>
    public IArchitecturePersistentGraph BuildFromSolution(ISolution solution)
    {
      var fullSolutionGraph = new ArchitecturePersistentGraph(mySolution);
      var builder = solution.GetComponent<IArchitectureElementBuilder>();
      using (ReadLockCookie.Create())
      {
        foreach (var rootModule in mySolution.GetAllProjects().Where(project => project.IsProjectFromUserView()))
          ProjectModelGraphUtils.SolutionDfs(rootModule, fullSolutionGraph,
            mySolution.GetComponent<OutputAssemblies>(), module =>
                 {
                   // Returning false stops the traversal at modules already in the graph, so
                   // shared dependencies are created and walked only once across all root
                   // projects.
                   var moduleGraphElement = fullSolutionGraph.TryGetGraphElement(module);
                   if (moduleGraphElement != null)
                   {
                     return false;
                   }
                   fullSolutionGraph.CreateGraphElement(module, builder);
                   return true;
                 }, (reference, target) =>
                   {
                     // An edge is created only the first time its reference is met.
                     var graphElement = fullSolutionGraph.TryGetGraphElement(reference);
                     if (graphElement != null)
                     {
                       return;
                     }
                     fullSolutionGraph.CreateEdgeFromProjectModel(reference, builder, target);
                   });
      }
      // Path edges are computed after the read lock is released, from the completed node and edge
      // set.
      BuildAllPossiblePathes(fullSolutionGraph);
      return fullSolutionGraph;
    }

    /// <summary>
    /// For each node, finds every node reachable by following non-imported project-model edges and
    /// adds a ModulesPathEdge to each one that is not the node itself and not already a direct
    /// target. For example, with A→B→C, A reaches {A, B, C}, B is a direct target, so only A→C is
    /// added.
    /// </summary>
    protected virtual void BuildAllPossiblePathes(ArchitecturePersistentGraph fullSolutionGraph)
    {
      try
      {
        foreach (var rootNode in fullSolutionGraph.Nodes)
        {
          var visitedByDefault = rootNode.Outcoming.Select(edge => edge.Target)
                                         .ToHashSet();
          // A fresh visited set per root keeps each root's reachability separate.
          var visitedNodes = JetHashSet<IDiagramGraphNode>.NewInstance();
          GraphUtils.GraphDfs(rootNode, fullSolutionGraph,
            node =>
              {
                if (visitedNodes.Contains(node))
                {
                  return false;
                }
                visitedNodes.Add(node);
                return true;
              }, edge =>
                   {
                     var projectModelEdge = edge as IProjectModelEdge;
                     // Non-project-model edges and imported dependencies are not followed, so they
                     // do not contribute to reachability.
                     return projectModelEdge != null && projectModelEdge.Type != DependencyType.Imported;
                   }, node => { });

          foreach (var node in visitedNodes)
          {
            if (node.Equals(rootNode) || visitedByDefault.Contains(node))
            {
              continue;
            }
            var edge = new ModulesPathEdge(rootNode, node);
            fullSolutionGraph.AddEdge(edge);
          }
        }
      }
      catch (Exception e)
      {
        // Any failure is logged and swallowed, so the persistent graph is still returned, keeping
        // whatever path edges were added before the failure.
        Logger.LogException(e);
      }
    }

    /// <summary>
    /// Customizers run last, so they see the filled and grouped view and can also consult the
    /// persistent graph and settings.
    /// </summary>
    public IArcitectureViewGraph GetViewModel(IArchitecturePersistentGraph persistentGraph,
                                              GraphInputSettings userInputSettings)
    {
      var viewModelGraph = new ArchitectureViewModelGraph(mySolution, persistentGraph, userInputSettings.ShowDiff,
        userInputSettings.ShowPaths);
      FillViewModelGraph(persistentGraph, userInputSettings, viewModelGraph);
      CreateGroupNodes(userInputSettings, viewModelGraph);

      var graphCustomizers = myFeaturePartsContainer.GetFeatureParts<IArchitectureGraphCustomizer>(customizer => true);
      foreach (var customizer in graphCustomizers)
      {
        customizer.CustomizeGraph(persistentGraph, userInputSettings, viewModelGraph);
      }
      return viewModelGraph;
    }

    protected virtual void CreateGroupNodes(GraphInputSettings userInputSettings,
                                            ArchitectureViewModelGraph viewGraph)
    {
      myGraphGroupingManager.GroupGraph(viewGraph, userInputSettings.GroupingId);
    }

    protected virtual void FillViewModelGraph(IArchitecturePersistentGraph persistentGraph,
                                              GraphInputSettings userInputSettings,
                                              ArchitectureViewModelGraph viewGraph)
    {
      using (ReadLockCookie.Create())
      {
        // Invalid modules in the scope are skipped rather than traversed.
        foreach (var module in userInputSettings.Scope)
        {
          if (!module.IsValid()) continue;
          ProjectModelGraphUtils.SolutionDfs(module, persistentGraph, mySolution.GetComponent<OutputAssemblies>(),
                 
                 
                  outModule =>
                    {
                      var moduleGraphElement = viewGraph.TryGetGraphElement(outModule);
                      if (moduleGraphElement != null)
                      {
                        return false;
                      }
                      // Traversal continues through modules outside the scope without adding them,
                      // so their own in-scope dependencies are still reached. It stops only at
                      // modules already in the view.
                      if (userInputSettings.Scope.Contains(outModule))
                      {
                        var graphElement = persistentGraph.TryGetGraphElement(outModule);
                        if (graphElement != null)
                        {
                          viewGraph.AddElement(graphElement);
                        }
                      }
                      return true;
                    }, (reference, target) =>
                      {
                        var graphElement = viewGraph.TryGetGraphElement(reference);
                        if (graphElement != null)
                        {
                          return;
                        }
                        // An edge enters the view only when both its owner and target modules are
                        // in scope and the persistent graph has an element for it.
                        if (userInputSettings.Scope.Contains(target) &&
                            userInputSettings.Scope.Contains(reference.OwnerModule))
                        {
                          var persistentElement = persistentGraph.TryGetGraphElement(reference);
                          if (persistentElement != null)
                          {
                            viewGraph.AddElement(persistentElement);
                          }
                        }
                      });
        }
        // In diff mode, every Diff-kind node and edge of the persistent graph is added regardless
        // of scope.
        if (userInputSettings.ShowDiff)
        {

          foreach (var projectModelElement in persistentGraph.Nodes.OfType<IProjectModelNode>())
          {
            if (projectModelElement.Kind == ElementKind.Diff)
            {
              viewGraph.AddElement(projectModelElement);
            }
          }
          foreach (var projectModelElement in persistentGraph.Edges.OfType<IProjectModelEdge>())
          {
            if (projectModelElement.Kind == ElementKind.Diff)
            {
              viewGraph.AddElement(projectModelElement);
            }
          }
        }
        // Each transitive edge found that passes ShouldProcessEdge is marked Imported by
        // ProcessTransitiveEdge.
        GraphUtils.ProcessTransitiveEdges(viewGraph, userInputSettings.IncludeTransitive,
          ShouldProcessEdge, ProcessTransitiveEdge);

        viewGraph.HasAnyPath = ProjectModelGraphUtils.HasAnyPath(viewGraph);
        // Path edges are added only when some persistent nodes are hidden from the view; if the
        // view shows every node, direct edges already show all paths.
        if (userInputSettings.ShowPaths && viewGraph.Nodes.Count < viewGraph.PersistentOwner.Nodes.Count)
        {
          viewGraph.AddPathEdges();
        }
      }
    }

    private static void ProcessTransitiveEdge(IDiagramGraphEdge diagramGraphEdge)
    {
      var projectModelEdge = diagramGraphEdge as IProjectModelEdge;
      if (projectModelEdge != null)
      {
        projectModelEdge.Type = DependencyType.Imported;
      }
    }

    /// <summary>
    /// Only project-model edges have a dependency type that can be changed, so all other edges are
    /// excluded.
    /// </summary>
    private static bool ShouldProcessEdge(IDiagramGraphEdge diagramGraphEdge)
    {
      var projectModelEdge = diagramGraphEdge as IProjectModelEdge;
      if (projectModelEdge == null)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Writing to XML is not supported and always throws.
    /// </summary>
    public void WriteToXml(FileSystemPath path, IArchitecturePersistentGraph persistentGraph)
    {
      throw new NotSupportedException();
    }
  }
}
