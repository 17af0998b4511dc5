/*
 * Builds and refreshes type dependency diagrams. A search engine fills a
 * TypeElementsDependenciesStore with the dependencies of the chosen types. BuildGraph then turns
 * the store into a TypesDependenciesGraph with one node per displayed type and one edge per
 * dependency between displayed types, creating nodes through the shared factory. UpdateGraph
 * brings an existing graph in line with a newer store and a new display set without rebuilding it.
 * BuildDependencyDiagram first narrows the display set to dependencies that reach into the given
 * external modules, then builds.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Progress;
using JetBrains.Application.UI.Diagramming.API;
using JetBrains.Metadata.Reader.API;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph.Impl;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeElementsDependencies;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams
{
  [SolutionComponent]
  public class TypeDependenciesDiagramManager
  {
    private readonly TypeDependenciesSearcher myEngine;
    private readonly DeclaredElementNodesFactory myNodesFactory;

    public TypeDependenciesDiagramManager(DeclaredElementNodesFactory nodesFactory, TypeDependenciesSearcher engine)
    {
      myNodesFactory = nodesFactory;
      myEngine = engine;
    }

    [NotNull]
    public List<ITypeElement> AddExternalModuleDependencies(List<ITypeElementNode> targets,
      TypesDependenciesGraph graph, ICollection<IModule> externalModules)
    {
      // A list, so a destination reached from several source nodes appears once for each of those
      // sources.
      var externalModuleDependents = new List<ITypeElement>();
      foreach (var sourceNode in targets)
      {
        var sourceTypeElement = sourceNode.TypeElement;
        if (sourceTypeElement == null)
          continue;

        var sourceDependenciesStore = graph.Store.GetTypeDependencies(sourceTypeElement);
        if (sourceDependenciesStore == null)
          continue;

        foreach (var destinationTypeElement in sourceDependenciesStore.TargetsToDependenciesMap.Keys)
        {
          // Invalid destinations are skipped before their Module is read.
          if (!destinationTypeElement.IsValid())
            continue;
          var containingProjectModule = destinationTypeElement.Module.ContainingProjectModule;
          // A destination counts when its containing project module equals one of the given
          // external modules.
          if (externalModules.Any(externalModule=> externalModule.Equals(containingProjectModule)))
          {
            externalModuleDependents.Add(destinationTypeElement);
          }
        }
      }

      return externalModuleDependents;
    }

    public TypesDependenciesGraph BuildTypesDiagramGraph([NotNull] ICollection<ITypeElement> targets,
      IProgressIndicator indicator)
    {
      // The engine fills the store with the dependencies of the targets, and the graph is then
      // built from what the store holds.
      var store = new TypeElementsDependenciesStore(targets);
      myEngine.Execute(store, targets, indicator);
      return BuildGraph(store);
    }

    public virtual void UpdateGraph([NotNull] TypeElementsDependenciesStore updatedStore,
      [NotNull] TypesDependenciesGraph graph, [NotNull] ICollection<ITypeElement> displayedElements)
    {
      // UpdateGraph works in four steps. It makes sure each displayed type has a node, drops type
      // nodes that are no longer displayed, and drops edges that are no longer valid. It then adds
      // an edge for each dependency in the updated store that the source node lacks.
      var sourceNodes = new List<ITypeElementNode>();
      foreach (var typeElement in displayedElements)
      {
        var sourceGraphNode = graph.GetTypeElementNode(typeElement);
        // An invalid element that has no node yet gets none and is left out of the source list.
        if (sourceGraphNode == null && typeElement.IsValid())
        {
          var sourceFile = typeElement.GetSingleOrDefaultSourceFile();
          // The node is created inside a compilation context taken from the source file's resolve
          // context, or from the universal module context when there is no single source file. The
          // finally block disposes the cookie even if node creation throws.
          var cookie =
            CompilationContextCookie.GetOrCreate(sourceFile != null
              ? sourceFile.GetResolveContext()
              : UniversalModuleReferenceContext.Instance);
          try
          {
            sourceGraphNode = myNodesFactory.CreateAndAddNode(typeElement, graph, sourceFile);
          }
          finally
          {
            cookie.Dispose();
          }
        }

        if (sourceGraphNode != null)
          sourceNodes.Add(sourceGraphNode);
      }

      // Nodes to remove are gathered first and removed afterwards, because RemoveNode changes
      // graph.Nodes; removing a node also drops its edges.
      List<IDiagramGraphNode> nodesToDelete = new List<IDiagramGraphNode>();
      foreach (var node in graph.Nodes)
      {
        var diagramGraphNodes = node as TypeElementNode;
        if (diagramGraphNodes != null && diagramGraphNodes.TypeElement != null &&
            !displayedElements.Contains(diagramGraphNodes.TypeElement))
        {
          nodesToDelete.Add(diagramGraphNodes);
        }
      }

      foreach (var typesDependencyGraphNode in nodesToDelete)
      {
        graph.RemoveNode(typesDependencyGraphNode);
      }

      // Edges are collected before removal for the same reason: the edge collection must not
      // change while it is being enumerated.
      var edgesToDelete = new List<IDiagramGraphEdge>();
      foreach (var graphEdge in graph.Edges)
      {
        if (!graphEdge.IsValid)
        {
          edgesToDelete.Add(graphEdge);
        }
      }

      foreach (var graphEdge in edgesToDelete)
      {
        graph.RemoveEdge(graphEdge);
      }

      foreach (var sourceNode in sourceNodes)
      {
        Assertion.AssertNotNull(sourceNode.TypeElement, "sourceNode.TypeElement != null");

        var sourceDependenciesStore = updatedStore.GetTypeDependencies(sourceNode.TypeElement);
        if (sourceDependenciesStore == null)
          continue;

        foreach (var typeElementDependency in sourceDependenciesStore.TargetsToDependenciesMap.Values)
        {
          // An edge is created only when no outgoing edge of the source already carries an equal
          // dependency, so edges kept from the previous graph are not duplicated.
          var edgeRecreationNeeded =
            !sourceNode.Outcoming.Any(
              graphEdge => DoesEdgeHasSpecificDependency(graphEdge, typeElementDependency));
          if (edgeRecreationNeeded)
          {
            var targetType = typeElementDependency.TargetTypeElement;
            // Dependencies on types outside the display set get no edge.
            if (!displayedElements.Contains(targetType))
              continue;

            var targetGraphNode = graph.GetTypeElementNode(targetType);
            Assertion.AssertNotNull(targetGraphNode, "targetGraphNode");

            var edge = myNodesFactory.CreateTypesRelationEdge(sourceNode, targetGraphNode, typeElementDependency);
            if (edge != null)
              graph.AddEdge(edge);
          }
        }
      }
    }


    /// <summary>
    /// Returns true only for type relation edges of the Inheritance kind. Any other edge, including
    /// one that is not a type relation edge, gives false.
    /// </summary>
    internal static bool ShouldProcessEdge(IDiagramGraphEdge diagramGraphEdge)
    {
      var typesRelationEdge = diagramGraphEdge as ITypesRelationEdge;
      if (typesRelationEdge == null)
        return false;
      if (typesRelationEdge.Type == TypeElementDependencyType.Inheritance)
        return true;

      return false;
    }

    private static bool DoesEdgeHasSpecificDependency(IDiagramGraphEdge graphEdge,
      TypeElementsDependency typeElementsDependency)
    {
      // Every outgoing edge checked here is asserted to be a TypesRelationEdge. A match needs a
      // non-null dependency equal to the given one.
      var typeRelationEdge = graphEdge as TypesRelationEdge;
      Assertion.AssertNotNull(typeRelationEdge, "typeRelationEdge");
      if (typeRelationEdge.Dependency != null && typeRelationEdge.Dependency.Equals(typeElementsDependency))
        return true;
      return false;
    }

    private TypesDependenciesGraph
      BuildGraph([NotNull] TypeElementsDependenciesStore store)
    {
      var typesDependenciesGraph = new TypesDependenciesGraph(store);

      // Nodes are created on demand for sources and targets alike. Looking in the binding map
      // first keeps a type that appears both as a target and as a source from getting a second
      // node.
      foreach (var sourceTypeElement in store.DisplayTypeElements)
      {
        var sourceGraphNode = typesDependenciesGraph.GetTypeElementNode(sourceTypeElement);

        if (sourceGraphNode == null && sourceTypeElement.IsValid())
        {
          var sourceFile = sourceTypeElement.GetSingleOrDefaultSourceFile();
          sourceGraphNode = myNodesFactory.CreateAndAddNode(sourceTypeElement, typesDependenciesGraph, sourceFile);
        }

        var sourceDependenciesStore = store.GetTypeDependencies(sourceTypeElement);
        if (sourceDependenciesStore != null)
          foreach (var typeElement in sourceDependenciesStore.TargetsToDependenciesMap.Values)
          {
            var destinationTypeElement = typeElement.TargetTypeElement;
            // Only dependencies between two displayed types become edges, and a null edge from the
            // factory is skipped.
            if (!store.DisplayTypeElements.Contains(destinationTypeElement))
              continue;

            var destinationGraphNode = typesDependenciesGraph.GetTypeElementNode(destinationTypeElement);
            if (destinationGraphNode == null && destinationTypeElement.IsValid())
              destinationGraphNode = myNodesFactory.CreateAndAddNode(destinationTypeElement, typesDependenciesGraph, destinationTypeElement.GetSingleOrDefaultSourceFile());

            var edge = myNodesFactory.CreateTypesRelationEdge(sourceGraphNode, destinationGraphNode, typeElement);
            if (edge != null)
              typesDependenciesGraph.AddEdge(edge);
          }
      }

      return typesDependenciesGraph;
    }

    public TypesDependenciesGraph BuildDependencyDiagram([NotNull] ICollection<ITypeElement> sourceTypeElements,
      [NotNull] ICollection<IModule> externalModules, IProgressIndicator indicator)
    {
      // The first search finds all dependencies of the source types.
      var store = new TypeElementsDependenciesStore(sourceTypeElements);
      myEngine.Execute(store, sourceTypeElements, indicator);

      // Example: sources A and B, where A depends on X in an external module and B depends only on
      // types in other modules. The set becomes {A, X}, and B is left out. If no dependency
      // reaches an external module, the set is empty.
      var displayedTypeElements = new JetHashSet<ITypeElement>(DeclaredElementEqualityComparer.TypeElementComparer);
      foreach (var sourceTypeElement in store.DisplayTypeElements)
      {
        var typeDependencies = store.GetTypeDependencies(sourceTypeElement);
        if (typeDependencies == null)
          continue;

        foreach (var targetTypeElement in typeDependencies.TargetsToDependenciesMap.Keys)
        {
          if (!targetTypeElement.IsValid())
            continue;

          var containingProjectModule = targetTypeElement.Module.ContainingProjectModule;
          if (externalModules.Any(externalModule => externalModule.Equals(containingProjectModule)))
          {
            displayedTypeElements.Add(targetTypeElement);
            displayedTypeElements.Add(sourceTypeElement);
          }
        }
      }
      store.DisplayTypeElements = displayedTypeElements;

      // The second search runs over the narrowed set before the graph is built from the store.
      myEngine.Execute(store, displayedTypeElements, indicator);
      return BuildGraph(store);
    }
  }
}
