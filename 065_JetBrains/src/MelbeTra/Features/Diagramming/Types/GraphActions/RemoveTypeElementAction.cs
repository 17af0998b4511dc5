/*
 * An undoable graph action that deletes elements from a type-dependency diagram. Before anything
 * is removed, the constructor records an envoy for every type element node at or under the deleted
 * nodes. Do removes the given elements, clears empty folders and invalid elements, and refreshes
 * the canvas. Undo re-adds the cached types that still resolve.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.UI.Diagramming.API;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.GraphActions
{
  internal class RemoveTypeElementAction : IGraphAction
  {
    private readonly ICollection<IDiagramGraphElement> myItemsToDelete;
    private readonly TypeDependenciesDiagramDescriptor myTypeDependenciesDiagramDescriptor;
    private readonly ICollection<IDeclaredElementEnvoy> myCachedTypeElements = new List<IDeclaredElementEnvoy>();

    public RemoveTypeElementAction(ICollection<IDiagramGraphElement> itemsToDelete,
      TypeDependenciesDiagramDescriptor typeDependenciesDiagramDescriptor)
    {
      myItemsToDelete = itemsToDelete;
      myTypeDependenciesDiagramDescriptor = typeDependenciesDiagramDescriptor;
      CacheAllNestedTypeElements(itemsToDelete);
    }

    private void CacheAllNestedTypeElements(ICollection<IDiagramGraphElement> itemsToDelete)
    {
      // The cache is filled here, in the constructor, because once Do has run the removed nodes
      // and their type elements can no longer be reached through the diagram.
      var allNested = myTypeDependenciesDiagramDescriptor.GetOnlylLeafAndAllNested(itemsToDelete.OfType<IDiagramGraphNode>());

      foreach (var item in allNested)
      {
        var node = item as ITypeElementNode;
        if (node != null && node.TypeElement != null)
        {
          var envoy = new DeclaredElementEnvoy<ITypeElement>(node.TypeElement);
          myCachedTypeElements.Add(envoy);
        }
      }
    }

    public void Do()
    {
      foreach (var e in myItemsToDelete)
      {
        myTypeDependenciesDiagramDescriptor.RemoveElement(e);
      }

      myTypeDependenciesDiagramDescriptor.ClearEmptyFoldersAndInvalidElements();
      myTypeDependenciesDiagramDescriptor.UpdateCanvas();
    }

    public void Undo()
    {
      // Envoys whose element is no longer valid yield null and are dropped, so a type deleted from
      // the code after Do is not restored.
      var typeElements = myCachedTypeElements.SelectNotNull(envoy => envoy.GetValidDeclaredElement() as ITypeElement);
      myTypeDependenciesDiagramDescriptor.AddTypeElementsCore(typeElements.ToList());
    }
  }
}
