/*
 * Builds the nodes and edges of type diagrams as a solution-level component. CreateAndAddNode
 * chooses the node kind: a type the IoC service reports as a component becomes a ComponentNode,
 * and any other type becomes a TypeElementNode whose flags come from GetTypeElementNodeType;
 * either node is added to the given graph before it is returned. The edge methods wrap
 * TypesRelationEdge construction for inheritance links and for dependency records.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.MelbeTra.Feature.Services.IoC;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.TextControl;
using JetBrains.UI.Diagramming.API;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams
{
  [SolutionComponent]
  public class DeclaredElementNodesFactory
  {
    private readonly ISolution mySolution;
    private readonly InversionOfControlService myIocService;
    
    public DeclaredElementNodesFactory(ISolution solution, InversionOfControlService iocService)
    {
      mySolution = solution;
      myIocService = iocService;
    }

    public Graph.Impl.TypesRelationEdge CreateImmediateInheritanceEdge(ITypeElementNode inheritorsNode, ITypeElementNode baseNode)
    {
      return new Graph.Impl.TypesRelationEdge(inheritorsNode, baseNode, TypeElementDependencyType.Inheritance);
    }

    [CanBeNull]
    public Graph.Impl.TypesRelationEdge CreateTypesRelationEdge(ITypeElementNode source, ITypeElementNode target, TypeElementsDependencies.TypeElementsDependency dependency)
    {
      return new Graph.Impl.TypesRelationEdge(source, target, dependency);
    }

    public ITypeElementNode CreateAndAddNode(ITypeElement currentElement, IDiagramGraph typesDependenciesGraph, [CanBeNull] IPsiSourceFile singleOrDefaultSourceFile)
    {
      currentElement.AssertIsValid();

      // When several component descriptions exist, only the first one is attached to the node.
      var infos = myIocService.GetComponentInfos(currentElement);
      if (infos.Any())
      {
        var componentNode = new Graph.Impl.ComponentNode(currentElement, infos.FirstOrDefault());
        typesDependenciesGraph.AddElement(componentNode);
        return componentNode;
      }

      var nodeType = GetTypeElementNodeType(currentElement);

      // The source file is stored in the node exactly as given and may be null.
      var newNode = new Graph.Impl.TypeElementNode(currentElement, singleOrDefaultSourceFile) { NodeType = nodeType };
      typesDependenciesGraph.AddElement(newNode);
      return newNode;
    }

    /// <summary>
    /// Classification returns early for interfaces and structs, so they never get the Abstract or
    /// LogicOwner flags, even when named like a service.
    /// </summary>
    protected virtual TypeElementNodeType GetTypeElementNodeType(ITypeElement currentElement)
    {
      var nodeType = TypeElementNodeType.Unknown;
      if (currentElement is IInterface)
      {
        nodeType |= TypeElementNodeType.Interface;
        return nodeType;
      }

      if (currentElement is IStruct)
      {
        nodeType |= TypeElementNodeType.Struct;
        return nodeType;
      }

      var modifiersOwner = currentElement as IModifiersOwner;
      if (modifiersOwner != null)
      {
        // Abstract together with sealed is how a static class appears here, so such a type ends up
        // with Util, LogicOwner and also Abstract, because the next check matches as well.
        if (modifiersOwner.IsAbstract && modifiersOwner.IsSealed)
          nodeType |= TypeElementNodeType.Util | TypeElementNodeType.LogicOwner; // static class

        if (modifiersOwner.IsAbstract)
          nodeType |= TypeElementNodeType.Abstract;
      }

      // Example: a non-abstract class named OrderManager gets LogicOwner only; a static class
      // ConfigProvider keeps Util, LogicOwner and Abstract, since adding LogicOwner again changes
      // nothing.
      if (IsLogicOwnerByNameConvention(currentElement))
        nodeType |= TypeElementNodeType.LogicOwner;

      return nodeType;
    }

    protected virtual bool IsLogicOwnerByNameConvention(ITypeElement currentElement)
    {
      string typeName = currentElement.ShortName;
      // Suffixes match without regard to case, so both PaymentService and paymentservice count.
      if (typeName.EndsWith("Provider", StringComparison.InvariantCultureIgnoreCase) ||
          typeName.EndsWith("Controller", StringComparison.InvariantCultureIgnoreCase) ||
          typeName.EndsWith("Service", StringComparison.InvariantCultureIgnoreCase) ||
          typeName.EndsWith("Broker", StringComparison.InvariantCultureIgnoreCase) ||
          typeName.EndsWith("Manager", StringComparison.InvariantCultureIgnoreCase) ||
          typeName.EndsWith("Initializer", StringComparison.InvariantCultureIgnoreCase) ||
          typeName.EndsWith("Descriptor", StringComparison.InvariantCultureIgnoreCase))
      {
        return true;
      }
      return false;
    }
  }
}
