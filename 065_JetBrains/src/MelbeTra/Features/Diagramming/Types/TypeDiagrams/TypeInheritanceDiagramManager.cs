/*
 * Builds an inheritance graph around one type. It adds a node for the type, walks its base types
 * upward and walks its inheritors downward, and each step adds a node and an edge through the
 * nodes factory. Both walks are recursive depth-first searches over immediate relations. Each walk
 * has its own dictionary of visited types, so a type reached again along another path is neither
 * added nor walked a second time. Types without a single source file are left out, together with
 * everything beyond them. The finder comes from the solution's PSI services and is called without
 * progress reporting.
 */
using System.Collections.Generic;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph.Impl;
using JetBrains.Application.Progress;
using JetBrains.MelbeTra.Psi.Util;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams
{
  /// <summary>
  /// Registered as a solution component; GetInstance resolves it from the solution's components.
  /// </summary>
  [SolutionComponent]
  public class TypeInheritanceDiagramManager
  {
    private readonly ISolution mySolution;
    private readonly DeclaredElementNodesFactory myNodesFactory;
    private readonly IFinder myFinder;
    private readonly IPsiServices myPsiServices;


    public static TypeInheritanceDiagramManager GetInstance(ISolution solution)
    {
      return solution.GetComponent<TypeInheritanceDiagramManager>();
    }

    public TypeInheritanceDiagramManager(ISolution solution,
      DeclaredElementNodesFactory nodesFactory)
    {
      mySolution = solution;
      myNodesFactory = nodesFactory;
      myPsiServices = mySolution.GetPsiServices();
      myFinder = myPsiServices.AsyncFinder;
    }

    /// <summary>
    /// The target node is created first and marked as CurrentTarget. Both the upward walk and the
    /// downward walk then start from it.
    /// </summary>
    public TypeInheritanceGraph BuildTypeInheritanceGraph(ITypeElement typeElement)
    {
      var result = new TypeInheritanceGraph();
      var targetNode = myNodesFactory.CreateAndAddNode(typeElement, result,
        typeElement.GetSingleOrDefaultSourceFile());

      Assertion.AssertNotNull(targetNode, "targetNode");
      result.CurrentTarget = targetNode;

      MoveUp(result, typeElement, targetNode);
      MoveDown(result, typeElement, targetNode);

      
      return result;
    }

    private void MoveDown(TypeInheritanceGraph graph, ITypeElement typeElement, ITypeElementNode targetNode)
    {
      var currentNode = targetNode;
      var cachedInheritors = new Dictionary<ITypeElement, ITypeElementNode>();
      ProcessInheritors(graph, currentNode, typeElement, cachedInheritors);
    }

    private void ProcessInheritors(TypeInheritanceGraph graph, ITypeElementNode currentNode, ITypeElement typeElement, Dictionary<ITypeElement, ITypeElementNode> cachedInheritors)
    {
      // The search domain covers the whole solution and is created anew on every recursive call.
      var searchDomain = myPsiServices.SearchDomainFactory.CreateSearchDomain(mySolution, true);
      var inheritors = myFinder.FindImmediateInheritors(typeElement, searchDomain,
        NullProgressIndicator.Instance);

      foreach (var nextType in inheritors)
      {
        if (!nextType.IsValid())
          continue;

        // Only a type not seen before in this walk gets a node, an edge and a recursive walk. When
        // two paths reach the same type, the second path adds no edge.
        var node = cachedInheritors.TryGetValue(nextType);
        if (node == null)
        {
          var file = nextType.GetSingleOrDefaultSourceFile();
          if (file != null)
          {
            node = myNodesFactory.CreateAndAddNode(nextType, graph, file);
            cachedInheritors[nextType] = node;
            // Edges point from derived to base: the inheritor is the first argument and the
            // current node is the second.
            var edge = myNodesFactory.CreateImmediateInheritanceEdge(node, currentNode);
            graph.AddEdge(edge);
            ProcessInheritors(graph, node, nextType, cachedInheritors);
          }
        }
      }
    }

    private void MoveUp(TypeInheritanceGraph graph, ITypeElement typeElement, ITypeElementNode targetNode)
    {
      var currentNode = targetNode;
      var dictionay = new Dictionary<ITypeElement, ITypeElementNode>();
      ProcessBaseTypes(graph, currentNode, typeElement, dictionay);
    }

    private void ProcessBaseTypes(TypeInheritanceGraph graph, ITypeElementNode currentNode,
      ITypeElement typeElement, Dictionary<ITypeElement, ITypeElementNode> dictionay)
    {
      var baseTypes = myFinder.FindImmediateBaseElements(typeElement,
        NullProgressIndicator.Instance, true);

      foreach (var baseElement in baseTypes)
      {
        var baseTypeElement = baseElement as ITypeElement;
        // The finder returns declared elements, and each one is required to be a type element.
        Assertion.AssertNotNull(baseTypeElement, "baseTypeElement");

        if (!baseTypeElement.IsValid())
          continue;

        // Object is skipped, so class chains stop at their last base below the root.
        if (baseTypeElement.IsObjectClass())
          continue;

        var node = dictionay.TryGetValue(baseTypeElement);
        if (node == null)
        {
          var file = baseTypeElement.GetSingleOrDefaultSourceFile();
          if (file != null)
          {
            node = myNodesFactory.CreateAndAddNode(baseTypeElement, graph, file);
            dictionay[baseTypeElement] = node;
            // Here the current node is the derived side, and the base type is the second argument,
            // as in the downward walk.
            var edge = myNodesFactory.CreateImmediateInheritanceEdge(currentNode, node);
            graph.AddEdge(edge);
            ProcessBaseTypes(graph, node, baseTypeElement, dictionay);
          }
        }
      }
    }
  }
}
