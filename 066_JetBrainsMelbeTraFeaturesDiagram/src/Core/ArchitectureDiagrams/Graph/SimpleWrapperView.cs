/*
 * Presents a persistent architecture graph as a flat view with no grouping. Element lookups, adds
 * and removals are passed straight to the wrapped persistent graph, which stays reachable through
 * PersistentOwner. Nodes and Edges return new list copies. The wrapper keeps only its own
 * custom-element dictionary and GroupingDepth. Group nodes, parents, advanced display, path
 * display and path detection all report empty, null or false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.ProjectModel;
using JetBrains.UI.Diagramming.API;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Graph
{
  public class SimpleWrapperView : IArcitectureViewGraph
  {
    private readonly IArchitecturePersistentGraph myPersistentGraph;

    public SimpleWrapperView(IArchitecturePersistentGraph persistentGraph)
    {
      myPersistentGraph = persistentGraph;
    }

    public IProjectModelGraphElement TryGetGraphElement(IProjectElement element)
    {
      return myPersistentGraph.TryGetGraphElement(element);
    }

    public IProjectModelGraphElement TryGetGraphElement(string persistentId)
    {
      return myPersistentGraph.TryGetGraphElement(persistentId);
    }

    public void AddElement(IDiagramGraphElement element)
    {
      myPersistentGraph.AddElement(element);
    }

    public bool RemoveElement(IDiagramGraphElement element)
    {
      return myPersistentGraph.RemoveElement(element);
    }

    public ICollection<IDiagramGraphEdge> Edges
    {
      // ToList makes a new list on each call, so callers can iterate or change the result without
      // touching the persistent graph's own collections.
      get { return myPersistentGraph.Edges.ToList(); }
    }

    public ICollection<IDiagramGraphNode> Nodes
    {
      get { return myPersistentGraph.Nodes.ToList(); }
    }

    public IArchitecturePersistentGraph PersistentOwner
    {
      get { return myPersistentGraph; }
    }

    /// <summary>
    /// Keyed by whatever object a grouping chooses, such as a project folder or a directory path;
    /// this dictionary belongs to the view alone and is not shared with the persistent graph.
    /// </summary>
    private readonly Dictionary<object,IDiagramGraphElement> myCustomElements = new Dictionary<object, IDiagramGraphElement>();  

      public Dictionary<object, IDiagramGraphElement> CustomElements
    {
      get { return myCustomElements; }
    }

    public IEnumerable<IDiagramGroupNode> GroupNodes
    {
      get { return EmptyList<IDiagramGroupNode>.InstanceList; }
    }

    [CanBeNull]
    public IDiagramGroupNode GetImmediateParent(IDiagramGraphElement element)
    {
      return null;
    }

    public IDiagramGraph Clone()
    {
      throw new NotSupportedException();
    }

    public int GroupingDepth { get; set; }

    public bool ShowAdvanced
    {
      get { return false; }
    }

    public bool ShowPathes
    {
      get { return false; }
    }

    public bool HasAnyPath
    {
      get { return false; }
      // The getter is fixed at false, and any attempt to set the value throws
      // NotSupportedException.
      set { throw new NotSupportedException(); }
    }

    public void Dump(TextWriter writer)
    {
    }
  }
}
