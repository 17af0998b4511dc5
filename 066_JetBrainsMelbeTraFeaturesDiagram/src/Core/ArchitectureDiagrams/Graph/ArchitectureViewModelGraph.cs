namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Graph
{
  using System.IO;
  using System.Linq;
  using JetBrains.Annotations;
  using JetBrains.ProjectModel;
  using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Utils;
  using JetBrains.UI.Diagramming;
  using JetBrains.UI.Diagramming.API;

  /// <summary>
  /// Diagram view graph for architecture based on diagram model.
  /// This graph is based on persistent graph.
  /// </summary>
  public class ArchitectureViewModelGraph : DiagramGraphBase, IArcitectureViewGraph
  {
    /// <summary>
    /// The solution may be null, as the constructor allows.
    /// </summary>
    private readonly ISolution mySolution;


    private readonly IArchitecturePersistentGraph myPersistentOwner;
    /// <summary>
    /// When set, path edges copied from the persistent graph are shown alongside direct references.
    /// </summary>
    private readonly bool myShowPathes;
    private readonly bool myShowAdvanced = true;

    /// <summary>
    /// Initialized view graph with persistent gapyh founded.
    /// </summary>
    public ArchitectureViewModelGraph([CanBeNull] ISolution solution, IArchitecturePersistentGraph persistentOwner, 
                                      bool showAdvanced, bool showPathes)
    {
      mySolution = solution;
      myPersistentOwner = persistentOwner;
      myShowAdvanced = showAdvanced;
      myShowPathes = showPathes;
    }

    /// <summary>
    /// Gets linked persitanet graph.
    /// </summary>
    public IArchitecturePersistentGraph PersistentOwner
    {
      get
      {
        return myPersistentOwner;
      }
    }

    /// <summary>
    /// Gets whether graph showns advanced references only.
    /// </summary>
    public bool ShowAdvanced
    {
      get
      {
        return myShowAdvanced;
      }
    }

    /// <summary>
    /// Gets whether graph contains path edges instead of isolated.
    /// </summary>
    public bool ShowPathes
    {
      get
      {
        return myShowPathes;
      }
    }

    /// <summary>
    /// Gets or sets whether graph contains any persistent path between nodes.
    /// </summary>
    public bool HasAnyPath { get; set; }

    /// <summary>
    /// Gets solution
    /// </summary>
    public ISolution Solution
    {
      get
      {
        return mySolution;
      }
    }

    public override bool RemoveEdge(IDiagramGraphEdge edge)
    {
      if (edge == null)
      {
        return false;
      }

      if (!Edges.Contains(edge))
      {
        return false;
      }


      // Only removes the edge from this view; the persistent graph and the nodes' edge lists keep
      // it.
      myEdges.Remove(edge);
      return true;
    }

    /// <summary>
    /// for tests
    /// </summary>
    /// <param name="writer"></param>
    public override void Dump(TextWriter writer)
    {
      writer.WriteLine("Nodes:");
      foreach (var node in Nodes)
      {
        writer.WriteLine();
        writer.WriteLine(node.Name);
        writer.WriteLine("outcoming edges count: {0}", node.Outcoming.Count);
        writer.WriteLine("incoming edges count: {0}", node.Incoming.Count);
      }

      writer.WriteLine();
      writer.WriteLine("Group nodes:");
      // Custom elements, such as folder group nodes, are dumped apart from ordinary nodes.
      foreach (var node in myCustomElements.Values)
      {
        writer.WriteLine();
        writer.WriteLine(node.Name);
        writer.WriteLine(node.GetType().Name);
        var group = node as IDiagramGroupNode;
        if (group != null)
        {
          writer.WriteLine("Nested elements:");
          foreach (var nestedElement in group.NestedElements)
          {
            writer.WriteLine(nestedElement.Name);
          }
        }
      }

      writer.WriteLine("Edges:");
      foreach (var edge in Edges.OfType<IProjectModelEdge>())
      {
        writer.WriteLine();
        // Assumes every project-model edge in the view has a target.
        writer.WriteLine("{0} -> {1}", edge.Source.Name, edge.Target.Name);
        writer.WriteLine(edge.Type);
      }
      writer.WriteLine("Nodes:");
    }

    /// <summary>
    /// Attempts to find graph element by project model element. 
    /// View graph takes graph elements only from persistent graph
    /// </summary>
    /// <param name="projectModelElement">The element to lookup.</param>
    /// <returns>Founded element if projectModelElement is a module or NULL.</returns>
    public IProjectModelGraphElement TryGetGraphElement([CanBeNull] IProjectElement projectModelElement)
    {
      if (projectModelElement == null)
      {
        return null;
      }
      // Elements come from the persistent graph and count only if this view also contains them.
      var findedElement = myPersistentOwner.TryGetGraphElement(projectModelElement);
      if (findedElement != null)
      {
        // maybe node?
        var maybeNode = findedElement as IDiagramGraphNode;
        if (maybeNode != null && this.ContainsNode(maybeNode))
        {
          return findedElement;
        }
        // maybe edge?
        var maybeEdge = findedElement as IDiagramGraphEdge;
        if (maybeEdge != null && this.ContainsEdge(maybeEdge))
        {
          return maybeEdge as IProjectModelGraphElement;
        }
      }
      // Folders have no persistent node and are looked up in the custom group elements instead.
      var folder = projectModelElement as IProjectFolder;
      if (folder != null)
      {
        IDiagramGraphElement elem;
        myCustomElements.TryGetValue(folder, out elem);
        return elem as IProjectModelGraphElement;
      }
      return null;
    }

    /// <summary>
    /// Attempts to find graph element by projec model item persisten id.
    /// </summary>
    public IProjectModelGraphElement TryGetGraphElement(string persistentId)
    {
      var findedElement = myPersistentOwner.TryGetGraphElement(persistentId);
      if (findedElement != null)
      {
        // maybe node?
        var maybeNode = findedElement as IDiagramGraphNode;
        if (maybeNode != null && this.ContainsNode(maybeNode))
        {
          return findedElement;
        }
        // maybe edge?
        var maybeEdge = findedElement as IDiagramGraphEdge;
        if (maybeEdge != null && this.ContainsEdge(maybeEdge))
        {
          return maybeEdge as IProjectModelGraphElement;
        }
      }
      return null;
    }

    public override void AddNode(IDiagramGraphNode node)
    {
      if (!myNodes.Contains(node))
        myNodes.Add(node);
    }

    public override void AddEdge(IDiagramGraphEdge edge)
    {
      if (!myEdges.Contains(edge))
        myEdges.Add(edge);
    }

    /// <summary>
    /// Adds persistent path edges between two nodes already in the view, but only where no path
    /// between them exists yet, so indirect links are not drawn twice.
    /// </summary>
    public void AddPathEdges()
    {
      // Copy all founded path edges from the persistent mode
      foreach (var edge in myPersistentOwner.Edges.OfType<ModulesPathEdge>())
      {
        if (edge.Target == null)
        {
          continue;
        }
        if (!this.ContainsNode(edge.Source))
        {
          continue;

        }
        if (!this.ContainsNode(edge.Target))
        {
          continue;
        }
        if (!ProjectModelGraphUtils.PathExists(this, edge.Source, edge.Target))
        {
          AddEdge(edge);
        }
      }
    }
  }
}
