/*
 * Builds an inheritance graph around a single type. The type's node becomes CurrentTarget, then
 * base types are walked upward and inheritors downward, each recursively through the PSI finder
 * without progress reporting. Each walk keeps its own dictionary of visited types, so within a
 * walk a type gets one node and one edge and recursion stops at types already seen. Types with no
 * single source file get no node and are not explored further, and the object class is skipped on
 * the way up. Edges point from derived type to base type in both walks.
 */
using System.Collections.Generic;
using JetBrains.Application.Progress;
using JetBrains.UI.Diagramming.API;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Psi.Util;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams
{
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

    /// <summary>
    /// The finder is taken from the solution's PSI services once, and every search below uses it.
    /// </summary>
    public TypeInheritanceDiagramManager(ISolution solution, DeclaredElementNodesFactory nodesFactory)
    {
      mySolution = solution;
      myNodesFactory = nodesFactory;
      myPsiServices = mySolution.GetPsiServices();
      myFinder = myPsiServices.AsyncFinder;
    }

    public Graph.TypeInheritanceGraph BuildTypeInheritanceGraph(ITypeElement typeElement)
    {
      var graph = new Graph.TypeInheritanceGraph();

      var targetNode = myNodesFactory.CreateAndAddNode(typeElement, graph, typeElement.GetSingleOrDefaultSourceFile());
      Assertion.AssertNotNull(targetNode, "targetNode");

      graph.CurrentTarget = targetNode;

      MoveUp(graph, typeElement, targetNode);
      MoveDown(graph, typeElement, targetNode);

      return graph;
    }

    private void MoveDown(Graph.TypeInheritanceGraph graph, ITypeElement typeElement, Graph.ITypeElementNode targetNode)
    {
      var currentNode = targetNode;
      var cachedInheritors = new Dictionary<ITypeElement, Graph.ITypeElementNode>();

      ProcessInheritors(graph, currentNode, typeElement, cachedInheritors);
    }

    private void ProcessInheritors(Graph.TypeInheritanceGraph graph, Graph.ITypeElementNode currentNode, ITypeElement typeElement,
      Dictionary<ITypeElement, Graph.ITypeElementNode> cachedInheritors)
    {
      // The search domain covers the whole solution, so inheritors in any of its projects are
      // found.
      var immediateInheritorsSearchDomain = myPsiServices.SearchDomainFactory.CreateSearchDomain(mySolution, true);
      var immediateInheritors = myFinder.FindImmediateInheritors(typeElement, immediateInheritorsSearchDomain, NullProgressIndicator.Instance);
      foreach (var inheritor in immediateInheritors)
      {
        if (inheritor.IsValid())
        {
          var cachedInheritor = cachedInheritors.TryGetValue(inheritor);
          // An inheritor that is already cached is skipped entirely, so it gets no second edge.
          // Example: I1 and I2 both derive from T and C implements both; C then gets one node and
          // an edge only to whichever of I1 or I2 was processed first.
          if (cachedInheritor == null)
          {
            var sourceFile = inheritor.GetSingleOrDefaultSourceFile();
            // Without a single source file the inheritor gets no node, and its own inheritors are
            // never searched.
            if (sourceFile == null)
              continue;

            cachedInheritor = myNodesFactory.CreateAndAddNode(inheritor, graph, sourceFile);
            cachedInheritors[inheritor] = cachedInheritor;

            // The edge runs from the inheritor to the current node, in the same derived-to-base
            // direction used by ProcessBaseTypes.
            var typeRelationEdge = myNodesFactory.CreateImmediateInheritanceEdge(cachedInheritor, currentNode);
            graph.AddEdge(typeRelationEdge);

            ProcessInheritors(graph, cachedInheritor, inheritor, cachedInheritors);
          }
        }
      }
    }

    private void MoveUp(Graph.TypeInheritanceGraph graph, ITypeElement typeElement, Graph.ITypeElementNode targetNode)
    {
      var currentNode = targetNode;
      var cachedSupertypes = new Dictionary<ITypeElement, Graph.ITypeElementNode>();

      ProcessBaseTypes(graph, currentNode, typeElement, cachedSupertypes);
    }

    private void ProcessBaseTypes(Graph.TypeInheritanceGraph graph, Graph.ITypeElementNode currentNode, ITypeElement typeElement,
      Dictionary<ITypeElement, Graph.ITypeElementNode> dictionay)
    {

      var immediateBaseTypes = myFinder.FindImmediateBaseElements(typeElement, NullProgressIndicator.Instance, true);
      foreach (var baseType in immediateBaseTypes)
      {
        var baseTypeElement = baseType as ITypeElement;
        Assertion.AssertNotNull(baseTypeElement, "baseTypeElement");

        if (baseTypeElement.IsValid())
        {
          // The object class gets no node, so the upward walk stops short of the common root.
          if (baseTypeElement.IsObjectClass())
            continue;

          var cachedBaseType = dictionay.TryGetValue(baseTypeElement);
          if (cachedBaseType == null)
          {
            var psiSourceFile = baseTypeElement.GetSingleOrDefaultSourceFile();
            if (psiSourceFile == null)
              continue;

            cachedBaseType = myNodesFactory.CreateAndAddNode(baseTypeElement, graph, psiSourceFile);
            dictionay[baseTypeElement] = cachedBaseType;

            // The current node is the derived side, so this edge points from it to its base type.
            var typeRelationEdge = myNodesFactory.CreateImmediateInheritanceEdge(currentNode, cachedBaseType);
            graph.AddEdge(typeRelationEdge);

            ProcessBaseTypes(graph, cachedBaseType, baseTypeElement, dictionay);
          }
        }
      }
    }
  }
}
