/*
 * Static helpers for project-model diagram graphs: reachability and path collection over
 * dependency edges, a membership diff between two architecture views, gathering user projects from
 * selected project-model elements, and a recursive walk over project module references. PathExists
 * and GetPath both drive GraphUtils.GraphDfs with three callbacks: a node filter that decides
 * whether to descend, an edge filter that picks which dependency edges to follow, and an action
 * run after a node's subtree. HasAnyPath builds on PathExists, and SolutionDfs turns each module
 * reference into a project through GetTargetProject.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Diagramming;
using JetBrains.Diagramming.DiagramsAPI.Graph;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Build;
using JetBrains.ProjectModel.DataContext;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Graph;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.Diagramming;
using JetBrains.UI.Diagramming.API;
using System.Linq;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Utils
{
  public static class ProjectModelGraphUtils
  {
    /// <summary>
    /// Reachability over Required edges only, staying within nodes the graph contains; the visited
    /// set also serves as the result, so the answer is whether `to` was ever added to it.
    /// </summary>
    public static bool PathExists(IDiagramGraph graph, IDiagramGraphNode from, IDiagramGraphNode to)
    {
      var visited = new JetHashSet<IDiagramGraphNode>();
      // Using visited.AddCheck inside the node filter stops the walk from descending into an
      // already seen node, which is what ends the search on cyclic dependencies.
      GraphUtils.GraphDfs(from, graph, node => GraphUtils.ContainsNode(graph, node) && visited.AddCheck(node),
        edge => edge is IProjectModelEdge && ((IProjectModelEdge) edge).Type == DependencyType.Required, node => { });
      return visited.Contains(to);
    }

    /// <summary>
    /// True when some ModulesPathEdge has both ends in this view but no chain of Required edges
    /// links its source to its target.
    /// </summary>
    public static bool HasAnyPath(IArcitectureViewGraph graph)
    {
      // Path edges are read from PersistentOwner rather than from the view, so they count even
      // when the view does not show them; edges without a target are skipped.
      return graph.PersistentOwner.Edges.OfType<ModulesPathEdge>()
                  .Where(e => e.Target != null)
                  .Any(e => GraphUtils.ContainsNode(graph, e.Source) && GraphUtils.ContainsNode(graph, e.Target) && !PathExists(graph, e.Source, e.Target));
    }

    /// <summary>
    /// Elements of the old view missing from the new one go to ElementsToRemove, elements of the
    /// new view missing from the old one go to NewElements, and elements in both go nowhere; nodes,
    /// groups and edges are compared separately.
    /// </summary>
    public static GraphDiff GetDiff(this IArcitectureViewGraph oldView, IArcitectureViewGraph newView)
    {
      var graphDiff = new GraphDiff();
      foreach (var node in oldView.Nodes)
      {
        if (!newView.ContainsNodeOrGroup(node))
          graphDiff.ElementsToRemove.Add(node);
      }
      foreach (var group in oldView.GroupNodes)
      {
        if (!newView.GroupNodes.Contains(group))
          graphDiff.ElementsToRemove.Add(group);
      }
      foreach (var edge in oldView.Edges)
        if (!newView.ContainsEdge(edge))
          graphDiff.ElementsToRemove.Add(edge);

      foreach (var node in newView.Nodes)
      {
        if (!oldView.ContainsNodeOrGroup(node))
          graphDiff.NewElements.Add(node);
      }
      foreach (var group in newView.GroupNodes)
      {
        if (!oldView.GroupNodes.Contains(group))
          graphDiff.NewElements.Add(group);
      }
      foreach (var edge in newView.Edges)
        if (!oldView.ContainsEdge(edge))
          graphDiff.NewElements.Add(edge);
      return graphDiff;
    }

    /// <summary>
    /// Collects nodes lying between `from` and `to` on DFS branches that reach `to`; edges of type
    /// Unused and non-project-model edges are not followed. For a→b→c with to = c, the stack holds
    /// [a, b] when c is entered, so result becomes {a, b}, and removing `from` leaves {b}.
    /// </summary>
    public static ICollection<IDiagramGraphNode> GetPath(IDiagramGraphNode from, IDiagramGraphNode to, IDiagramGraph graph)
    {
      var localPath = new Stack<IDiagramGraphNode>();
      var result = new JetHashSet<IDiagramGraphNode>();
      // localPath mirrors the current DFS branch: each entered node is pushed here and popped by
      // the post-visit action below.
      GraphUtils.GraphDfs(from, graph, node =>
                                       {
                                         if (node.Equals(to))
                                         {
                                           result.AddRange(localPath);
                                           // `to` is pushed after the copy so that it stays out of
                                           // the result, yet the pop done after its subtree still
                                           // has a matching entry.
                                           localPath.Push(to);
                                         }
                                         else
                                         {
                                           localPath.Push(node);
                                         }
                                         return true;
                                       },
        edge => edge is IProjectModelEdge && ((IProjectModelEdge)edge).Type != DependencyType.Unused,
        node => localPath.Pop());
      // The start node is always on the stack when `to` is reached, so it is removed here, leaving
      // only intermediate nodes.
      result.Remove(from);
      return result;
    }

    public static bool ContainsReference(this IProjectModelGraph graph, [NotNull] IProjectToProjectReference reference)
    {
      return graph.TryGetGraphElement(reference) != null;
    }

    /// <summary>
    /// Each element is visited by a fresh collector under a read lock, and the results are merged
    /// into a set, so a project reached from several elements appears once; an empty list gives an
    /// empty set.
    /// </summary>
    public static ICollection<IProject> CollectProjects(List<IProjectModelElement> elements)
    {
      using (ReadLockCookie.Create())
      {
        var userProjects = new HashSet<IProject>();
        foreach (var element in elements)
        {
          var collector = new UserProjectsCollector();
          element.Accept(collector);
          userProjects.AddRange(collector.SelectedProjects);
        }
        return userProjects;
      }
    }

    /// <summary>
    /// moduleFunc acts as both the visit callback and the gate: when it returns false, the
    /// project's references are not walked. The graph serves as the visited set, since a target
    /// that already has a graph element is not descended into. referenceAction runs after the
    /// recursive call, so a target's own references are handled before the reference that leads to
    /// it.
    /// </summary>
    public static void SolutionDfs([NotNull] IProject project, [NotNull] IDiagramGraph graph, OutputAssemblies outputAssembliesService, 
                                    Func<IProject, bool> moduleFunc, Action<IProjectToModuleReference, IProject> referenceAction)
    {
      if (!moduleFunc(project))
        return;

      var allModuleReferences = project.GetAllModuleReferences();

      foreach (var reference in allModuleReferences)
      {
        if (reference == null)
          continue;

        var target = GetTargetProject(reference, outputAssembliesService);

        if (target == null)
          continue;

        if (!graph.GetGraphElement(target))
          SolutionDfs(target, graph, outputAssembliesService, moduleFunc, referenceAction);

        referenceAction(reference, target);
      }
    }

    /// <summary>
    /// A project reference resolves straight to a project. An assembly reference is resolved to an
    /// assembly, which OutputAssemblies then maps to the project that builds it. Any other
    /// reference kind, or a failed resolve, yields null.
    /// </summary>
    internal static IProject GetTargetProject(IProjectToModuleReference reference, OutputAssemblies outputAssembliesService)
    {
      var asProjectReference = reference as IProjectToProjectReference;
      if (asProjectReference != null)
        return asProjectReference.ResolveResult() as IProject;

      var projectToAssemblyReference = reference as IProjectToAssemblyReference;
      if (projectToAssemblyReference != null)
      {
        var assembly = projectToAssemblyReference.ResolveResult() as IAssembly;
        if (assembly == null)
          return null;

        return outputAssembliesService.GetProjectByOutputAssembly(assembly);
      }
      return null;
    }
  }

  /// <summary>
  /// Recursive project visitor that keeps only projects for which IsProjectFromUserView holds.
  /// </summary>
  internal class UserProjectsCollector : RecursiveProjectVisitor
  {
    [NotNull]
    public ICollection<IProject> SelectedProjects { get; protected set; }

    public UserProjectsCollector()
    {
      SelectedProjects = new HashSet<IProject>();
    }

    public override void VisitProject(IProject project)
    {
      // The base call runs first, so nested projects are visited whether or not this one is kept.
      base.VisitProject(project);
      if (project != null && project.IsProjectFromUserView())
        SelectedProjects.Add(project);
    }
  }
}
