/*
 * Builds and updates type-dependency diagram graphs. A TypeDependenciesSearcher fills a
 * TypeElementsDependenciesStore for the requested types, and BuildGraph turns each displayed type
 * into a node and each dependency between two displayed types into an edge. BuildDependencyDiagram
 * runs the searcher twice: first to find which source types depend on types in the given external
 * modules, then again over only those types and their targets. UpdateGraph brings an existing
 * graph in line with a newer store and a new set of displayed elements, while
 * AddExternalModuleDependencies only reports external targets and leaves the graph unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Progress;
using JetBrains.UI.Diagramming.API;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Util;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph.Impl;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeElementsDependencies;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams
{
  [SolutionComponent]
  public class TypeDependenciesDiagramManager
  {
    private readonly TypeDependenciesSearcher myEngine;

    private readonly DeclaredElementNodesFactory myNodesFactory;

    public TypeDependenciesDiagramManager(DeclaredElementNodesFactory nodesFactory,
      TypeDependenciesSearcher engine)
    {
      myNodesFactory = nodesFactory;
      myEngine = engine;
    }

    /// <summary>
    /// Reads dependencies from graph.Store for each target node that has a type element, and keeps
    /// the valid targets whose containing project module equals one of externalModules; because the
    /// result is a list, a target reached from two source nodes appears twice.
    /// </summary>
    public List<ITypeElement> AddExternalModuleDependencies(List<ITypeElementNode> targets,
      TypesDependenciesGraph graph, ICollection<IModule> externalModules)
    {
      var secondaryElements = new List<ITypeElement>();
      foreach (var targetNode in targets)
      {
        var typeElement = targetNode.TypeElement;
        if (typeElement != null)
        {
          var dependency = graph.Store.GetTypeDependencies(typeElement);
          if(dependency != null)
          {
            foreach (var targetTypeElement in dependency.TargetsToDependenciesMap.Keys)
            {
              // Validity is checked before Module is read, so invalid targets are simply skipped.
              if (targetTypeElement.IsValid())
              {
                var targetTypeElementModule = targetTypeElement.Module.ContainingProjectModule;
                if (externalModules.Any(externalModule => externalModule.Equals(targetTypeElementModule)))
                  secondaryElements.Add(targetTypeElement);
              }
            }
          }
        }
      }

      return secondaryElements;
    }

    /// <summary>
    /// A fresh store is seeded with targets, filled by the searcher and then handed to the new
    /// graph by BuildGraph.
    /// </summary>
    public TypesDependenciesGraph BuildTypesDiagramGraph(ICollection<ITypeElement> targets, IProgressIndicator indicator)
    {
      var typeElementsDependieces = new TypeElementsDependenciesStore(targets);
      myEngine.Execute(typeElementsDependieces, targets, indicator);
      return BuildGraph(typeElementsDependieces);
    }

    /// <summary>
    /// Steps run in order: give every valid displayed element a node, remove nodes of elements no
    /// longer displayed, drop invalid edges, then add the edges from updatedStore that are not yet
    /// drawn.
    /// </summary>
    public virtual void UpdateGraph(TypeElementsDependenciesStore updatedStore, TypesDependenciesGraph graph,
      ICollection<ITypeElement> displayedElements)
    {
      var sourceNodes = new List<ITypeElementNode>();
      foreach (var typeElement in displayedElements)
      {
        var sourceNode = graph.GetTypeElementNode(typeElement);
        if (sourceNode == null && typeElement.IsValid())
        {
          var typeElementSourceFile = typeElement.GetSingleOrDefaultSourceFile();
          sourceNode = myNodesFactory.CreateAndAddNode(typeElement, graph, typeElementSourceFile);
        }
        // An invalid element that had no node gets none and is left out of the source list.
        if (sourceNode != null)
          sourceNodes.Add(sourceNode);
      }

      //remove nodes
      var removedNodes = new List<IDiagramGraphNode>();
      foreach (var node in graph.Nodes)
      {
        var typeElementNode = node as TypeElementNode;
        // Nodes that are not TypeElementNode, or that have no type element, are always kept.
        if (typeElementNode != null && typeElementNode.TypeElement != null && !displayedElements.Contains(typeElementNode.TypeElement))
          removedNodes.Add(typeElementNode);
      }
      foreach (var node in removedNodes)
      {
        graph.RemoveNode(node);
      }
      
      //remove invalid edges
      var invalidEdges = new List<IDiagramGraphEdge>();
      foreach (var edge in graph.Edges)
      {
        if (!edge.IsValid)
          invalidEdges.Add(edge);
      }
      foreach (var edge in invalidEdges)
      {
        graph.RemoveEdge(edge);
      }

      //add edges
      foreach (var sourceNode in sourceNodes)
      {
        Assertion.AssertNotNull(sourceNode.TypeElement, "sourceNode.TypeElement != null");
        var typeDependencies = updatedStore.GetTypeDependencies(sourceNode.TypeElement);
        if (typeDependencies != null)
        {
          foreach (var typeElementDependency in typeDependencies.TargetsToDependenciesMap.Values)
          {
            // A dependency already present as an outgoing edge of this node is skipped, so
            // repeated updates do not duplicate edges.
            if(sourceNode.Outcoming.Any(graphEdge => DoesEdgeHasSpecificDependency(graphEdge, typeElementDependency)))
              continue;

            var targetTypeElement = typeElementDependency.TargetTypeElement;
            // Only displayed targets get edges; the first loop gave displayed valid elements
            // nodes, which the assertion below relies on.
            if (!displayedElements.Contains(targetTypeElement))
              continue;

            var targetGraphNode = graph.GetTypeElementNode(targetTypeElement);
            Assertion.AssertNotNull(targetGraphNode, "targetGraphNode");

            var typesRelationEdge = myNodesFactory.CreateTypesRelationEdge(sourceNode, targetGraphNode,
              typeElementDependency);
            // The factory may return null, in which case no edge is added.
            if (typesRelationEdge != null)
              graph.AddEdge(typesRelationEdge);
          }
        }
      }
    }

    /// <summary>
    /// Returns true only for an ITypesRelationEdge whose Type is Inheritance; any other edge,
    /// including one that is not a types edge, yields false.
    /// </summary>
    internal static bool ShouldProcessEdge(IDiagramGraphEdge diagramGraphEdge)
    {
      var typesEdge = diagramGraphEdge as ITypesRelationEdge;
      if (typesEdge == null)
        return false;

      if (typesEdge.Type == TypeElementDependencyType.Inheritance)
        return true;

      return false;
    }

    /// <summary>
    /// Matches by Equals on the edge's Dependency, so an edge whose Dependency is null never
    /// matches; every edge passed in must be a TypesRelationEdge or the assertion fails.
    /// </summary>
    private static bool DoesEdgeHasSpecificDependency(IDiagramGraphEdge graphEdge,
      TypeElementsDependency typeElementsDependency)
    {
      var typeRelationEdge = graphEdge as TypesRelationEdge;
      Assertion.AssertNotNull(typeRelationEdge, "typeRelationEdge");

      if (typeRelationEdge.Dependency!= null && typeRelationEdge.Dependency.Equals(typeElementsDependency))
        return true;

      return false;
    }

    /// <summary>
    /// Nodes are looked up before being created, so a type first met as a dependency target is not
    /// added a second time when the loop reaches it as a source. Example: display {A, B}, A depends
    /// on B and C, giving nodes A and B and edge A→B, while C is skipped.
    /// </summary>
    private TypesDependenciesGraph BuildGraph(TypeElementsDependenciesStore store)
    {
      var graph = new TypesDependenciesGraph(store);

      foreach (var typeElement in store.DisplayTypeElements)
      {
        var sourceNode = graph.GetTypeElementNode(typeElement);
        if (sourceNode == null && typeElement.IsValid())
        {
          var typeElementSourceFile = typeElement.GetSingleOrDefaultSourceFile();
          sourceNode = myNodesFactory.CreateAndAddNode(typeElement, graph, typeElementSourceFile);
        }

        var typeDependencies = store.GetTypeDependencies(typeElement);
        if (typeDependencies != null)
        {
          foreach (var typeElementDependency in typeDependencies.TargetsToDependenciesMap.Values)
          {
            var targetTypeElement = typeElementDependency.TargetTypeElement;
            if (!store.DisplayTypeElements.Contains(targetTypeElement))
              continue;

            var targetGraphNode = graph.GetTypeElementNode(targetTypeElement);
            if (targetGraphNode == null && targetTypeElement.IsValid())
            {
              var targetSourceFile = targetTypeElement.GetSingleOrDefaultSourceFile();
              targetGraphNode = myNodesFactory.CreateAndAddNode(targetTypeElement, graph, targetSourceFile);
            }
            
            var edge = myNodesFactory.CreateTypesRelationEdge(sourceNode, targetGraphNode, typeElementDependency);
            if (edge != null)
              graph.AddEdge(edge);
          }
        }
      }

      return graph;
    }

    /// <summary>
    /// Example: sources {A, B}; A depends on B and on X from external module M, and B has no
    /// external dependencies. The set becomes {A, X}, and the final graph shows A, X and the edge
    /// A→X, leaving B out even though A depends on it.
    /// </summary>
    public TypesDependenciesGraph BuildDependencyDiagram(ICollection<ITypeElement> sourceTypeElements,
      ICollection<IModule> externalModules, IProgressIndicator indicator)
    {
      var analyzer = new TypeElementsDependenciesStore(sourceTypeElements);
      myEngine.Execute(analyzer, sourceTypeElements, indicator);

      // The set uses the type-element comparer, so a source or target found through several
      // dependencies is kept once.
      var elementsForExecute = new JetHashSet<ITypeElement>(DeclaredElementEqualityComparer.TypeElementComparer);
      foreach (var typeElement in analyzer.DisplayTypeElements)
      {
        var dependency = analyzer.GetTypeDependencies(typeElement);
        if (dependency != null)
        {
          foreach (var targetTypeElement in dependency.TargetsToDependenciesMap.Keys)
          {
            if (targetTypeElement.IsValid())
            {
              var targetTypeElementModule = targetTypeElement.Module.ContainingProjectModule;
              if (externalModules.Any(externalModule => externalModule.Equals(targetTypeElementModule)))
              {
                elementsForExecute.Add(targetTypeElement);
                elementsForExecute.Add(typeElement);
              }
            }
          }
        }
      }

      // The display set is replaced before the second search, and that search writes into the same
      // store, so BuildGraph draws only the external-dependency subset.
      analyzer.DisplayTypeElements = elementsForExecute;
      myEngine.Execute(analyzer, elementsForExecute, indicator);

      return BuildGraph(analyzer);
    }
  }
}
