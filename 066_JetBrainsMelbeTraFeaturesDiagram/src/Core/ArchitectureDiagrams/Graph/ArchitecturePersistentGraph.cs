namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Graph
{
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using JetBrains.Annotations;
  using JetBrains.Diagramming.DiagramsAPI.Graph;
  using JetBrains.ProjectModel;
  using JetBrains.ProjectModel.Build;
  using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
  using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Utils;
  using JetBrains.MelbeTra.Resources.Shell;
  using JetBrains.UI.Diagramming;
  using JetBrains.UI.Diagramming.API;
  using JetBrains.Util;

  /// <summary>
  /// Diagram graph model that contains all project architecture relations           at the moment.
  /// After rebind you should build project to get actual diffs.
  /// </summary>
  public class ArchitecturePersistentGraph : DiagramGraphBase, IArchitecturePersistentGraph
  {
    /// <summary>
    /// Maps a solution persistent id to its graph element; every id key must be unique, because
    /// Dictionary.Add throws on a duplicate.
    /// </summary>
    protected readonly Dictionary<string, IProjectModelGraphElement> BindingMap =
      new Dictionary<string, IProjectModelGraphElement>();

    private readonly GraphDiff myDiff;

    private bool myHasDiff;

    private ISolution mySolution;

    /// <summary>
    /// Constructs new graph to build architecture diagrams.
    /// </summary>
    public ArchitecturePersistentGraph([CanBeNull] ISolution solution)
    {
      myDiff = new GraphDiff();
      mySolution = solution;
    }

    public ArchitecturePersistentGraph()
    {
      myDiff = new GraphDiff();
    }

    public IProjectModelGraphElement TryGetGraphElement(IProjectElement element)
    {
      // Persistent ids only make sense against a bound solution.
      Assertion.Assert(IsBinded, "Can't get by project module element in unbinded state");
      // Elements detached from a solution have no usable persistent id, so they are reported as
      // missing.
      if (element.GetSolution() == null)
      {
        return null;
      }
      IProjectModelGraphElement result;
      BindingMap.TryGetValue(element.GetPersistentID(), out result);
      return result;
    }

    public IProjectModelGraphElement TryGetGraphElement(string persistentId)
    {
      IProjectModelGraphElement result;
      BindingMap.TryGetValue(persistentId, out result);
      return result;
    }

    /// <summary>
    /// Adds new persistent node. It should implement IProjectModelNode.
    /// </summary>
    /// <param name="node">The node.</param>
    public override void AddNode(IDiagramGraphNode node)
    {
      var projNode = node as IProjectModelNode;
      if (projNode == null)
      {
        return;
      }
      // Edge lists are cleared only on first insertion, so edges restored later from the node are
      // dropped at that point.
      if (!myNodes.Contains(projNode))
      {
        myNodes.Add(projNode);
        projNode.Incoming.Clear();
        projNode.Outcoming.Clear();
        // Throws if another node with the same solution identifier is already mapped.
        BindingMap.Add(projNode.SolutionIdentifier, projNode);
      }
    }

    /// <summary>
    /// Adds new persistent edge. It should implement IProjectModelEdge.
    /// </summary>
    /// <param name="edge">The edge to add.</param>
    public override void AddEdge(IDiagramGraphEdge edge)
    {
      // The same edge is never wired twice into its endpoints' edge lists.
      if (!myEdges.Contains(edge))
      {
        edge.Source.Outcoming.Add(edge);
        // An edge may have no target, and such an edge is only kept in the source's outgoing list.
        if (edge.Target != null)
        {
          edge.Target.Incoming.Add(edge);
        }
        myEdges.Add(edge);
        var projEdge = edge as IProjectModelEdge;
        if (projEdge == null)
        {
          return;
        }
        // Non-project edges stay in the graph but cannot be looked up by id.
        BindingMap.Add(projEdge.SolutionIdentifier, projEdge);
      }
    }

    /// <summary>
    /// Removes node from persist graph.
    /// </summary>
    /// <param name="node">The node.</param>
    /// <returns>True if node is removed; otherwise false.</returns>
    public override bool RemoveNode([NotNull] IDiagramGraphNode node)
    {
      if (!myNodes.Contains(node))
      {
        return false;
      }

      // Only project-model nodes are removed; other nodes in the list are kept and false is
      // returned.
      var projNode = node as IProjectModelNode;
      if (projNode == null)
      {
        return false;
      }

      // Remove outcoming edges
      foreach (var edge in node.Outcoming)
      {
        if (edge.Target != null)
        {
          edge.Target.RemoveEdge(edge);
        }
        myEdges.Remove(edge);
        var projOutEdge = edge as IProjectModelEdge;
        if (projOutEdge != null)
        {
          BindingMap.Remove(projOutEdge.SolutionIdentifier);
        }
      }

      // Remove incoming edges
      foreach (var edge in node.Incoming.ToArray())
      {
        edge.Source.RemoveEdge(edge);
        myEdges.Remove(edge);
        var projEdge = edge as IProjectModelEdge;
        if (projEdge != null)
          // edge to remove could be made from project to module so that we don't nedd to map it
        {
          BindingMap.Remove(projEdge.SolutionIdentifier);
        }
      }
            
      BindingMap.Remove(projNode.SolutionIdentifier);

      // The id mapping is dropped before the node itself, so a later id lookup never returns a
      // half-removed node.
      return myNodes.Remove(node);
    }

    public override bool RemoveEdge([NotNull] IDiagramGraphEdge edge)
    {
      if (!base.RemoveEdge(edge))
        return false;
      var projEdge = edge as IProjectModelEdge;
      if (projEdge == null)
        return false;
      BindingMap.Remove(projEdge.SolutionIdentifier);
      // The edge is marked removed and not only unlinked, so views that still hold it can show it
      // as deleted.
      projEdge.Type = DependencyType.REMOVED;
      return true;
    }

    /// <summary>
    /// Gets the diff from persistent graph to build graph.
    /// </summary>
    public GraphDiff DiffToCurrentSolution
    {
      get
      {
        return myDiff;
      }
    }

    public void BindToCurrentSolution(ISolution solution)
    {
      mySolution = solution;
      var visitedModules = new JetHashSet<IModule>();
      // Each bind starts a fresh diff, so results from an earlier solution never carry over.
      myDiff.Clear();
      var builder = solution.GetComponent<IArchitectureElementBuilder>();

      IEnumerable<IProject> projects;
      // Collect new links
      using (ReadLockCookie.Create())
      {
        projects = from project in solution.GetAllProjects()
          // NOTE: Virtual projects are the projects which doesn't have project files.
          where project.IsProjectFromUserView()
          select project;

        foreach (var project in projects)
        {
          var project1 = project;
          ProjectModelGraphUtils.SolutionDfs(project1, this, solution.GetComponent<OutputAssemblies>(),
            module =>
            {
              // Each module is entered only once per bind, which also stops self-referencing
              // projects from looping.
              if (visitedModules.Contains(module))
              {
                return false; // Because we get in "project to self" dead cycle in zaldaNia 
              }
              // Until builder.CreateProjectNode called, we don't be sure if item will be visible
              visitedModules.Add(module);

              var maybeNode = TryGetGraphElement(module);
              if (maybeNode != null)
              {
                // Existing elements are rebound to the live module and keep their current kind.
                maybeNode.Bind(module);

                return true;
              }

              var newNode = ArchitectureGraphExtentions.CreateGraphElement(this, module, builder) as IProjectModelNode;
              
              if (newNode != null)
              {
                newNode.Kind = ElementKind.New;
                myDiff.NewElements.Add(newNode);
                return true;
              }

              // Returning false stops the traversal from descending past modules that produce no
              // node.
              return false;
            },
            (reference, target) =>
            {
              var maybeEdge = TryGetGraphElement(reference);
              if (maybeEdge != null)
              {
                maybeEdge.Bind(reference);
              }
              else
                // NOTE: We don't check if element exists, because if es existed, edge would be with probably new target (if module didn't exists)
              {
                var newEdge = ArchitectureGraphExtentions.CreateEdgeFromProjectModel(this, reference, builder, target) as IProjectModelEdge;
                if (newEdge != null)
                {
                  newEdge.Kind = ElementKind.New;
                  myDiff.NewElements.Add(newEdge);
                }
              }
            });
        }
      }

      // Find nodes to remove
      foreach (var node in Nodes.OfType<IProjectModelNode>())
      {
        var fromSolution = solution.FindElementByPersistentID(node.SolutionIdentifier);
        if (fromSolution == null)
        {
          node.IsValid = false;
          node.Kind = ElementKind.Deleted;
          myDiff.ElementsToRemove.Add(node);
        }
        else
        {
          node.Kind = myDiff.NewElements.Contains(node) ? ElementKind.New : ElementKind.Default;
          node.IsValid = true;
        }
      }

      // Find edges to remove
      foreach (var edge in Edges.OfType<IProjectModelEdge>())
      {
        var projEdge = solution.FindElementByPersistentID(edge.SolutionIdentifier) as IProjectToModuleReference;
        if (projEdge == null || !projEdge.IsValid())
        {
          edge.IsValid = false;
          edge.Kind = ElementKind.Deleted;
          myDiff.ElementsToRemove.Add(edge);
        }
        else
        {
          edge.Kind = myDiff.NewElements.Contains(edge) ? ElementKind.New : ElementKind.Default;
          edge.IsValid = true;
        }
      }
      // If new elements or elements to remove exist.
      if (Edges.OfType<IProjectModelEdge>().Any(edge => edge.Kind == ElementKind.New || edge.Kind == ElementKind.Deleted) ||
          Nodes.OfType<IProjectModelNode>().Any(edge => edge.Kind == ElementKind.New || edge.Kind == ElementKind.Deleted))
      {
        HasDiff = true;
      }
    }

    /// <summary>
    /// True if graph contains current cached solution (data).
    /// </summary>
    public bool IsBinded
    {
      get
      {
        return mySolution != null;
      }
    }

    public bool HasDiff
    {
      get
      {
        return myHasDiff;
      }
      internal set
      {
        myHasDiff = value;
      }
    }
  }
}
