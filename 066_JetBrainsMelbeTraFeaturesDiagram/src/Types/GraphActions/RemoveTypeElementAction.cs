using System.Collections.Generic;
using System.Linq;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph;
using JetBrains.MelbeTra.Psi;
using JetBrains.UI.Diagramming.API;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.GraphActions
{
  //удаление элемента
  internal class RemoveTypeElementAction : IGraphAction
  {
    //все элименты которые должны быть удалены 
    //(в коллекции может быть не только один тип, но и несколько связанных, и все элементы в папках)
    private readonly ICollection<IDiagramGraphElement> myItemsToDelete;
    /// <summary>
    /// Items are deleted in the order given, and folders emptied by the removal are cleared
    /// afterwards.
    /// </summary>
    private readonly TypeDependenciesDiagramDescriptor myTypeDependenciesDiagramDescriptor;
    /// <summary>
    /// Envoys are kept so that Undo can get the types back after the nodes are gone, and skip types
    /// that are no longer valid.
    /// </summary>
    private readonly ICollection<IDeclaredElementEnvoy> myCachedTypeElements = new List<IDeclaredElementEnvoy>();

    public RemoveTypeElementAction(ICollection<IDiagramGraphElement> itemsToDelete, TypeDependenciesDiagramDescriptor typeDependenciesDiagramDescriptor)
    {
      myItemsToDelete = itemsToDelete;
      myTypeDependenciesDiagramDescriptor = typeDependenciesDiagramDescriptor;
      //перед удалением кешировать все вложенные классы
      CacheAllNestedTypeElements(itemsToDelete);
    }

    /// <summary>
    /// Only type nodes with a non-null TypeElement are cached, so folder nodes themselves are not
    /// restored by Undo.
    /// </summary>
    private void CacheAllNestedTypeElements(ICollection<IDiagramGraphElement> itemsToDelete)
    {
      //взять все ноды вершины оттуда которые не нестед в тех кто нода
      var allIDiagramGraphNode = myTypeDependenciesDiagramDescriptor.GetOnlylLeafAndAllNested(itemsToDelete.OfType<IDiagramGraphNode>());
      //для всех вершин взять только вершины типов
      foreach (var iDiagramGraphNode in allIDiagramGraphNode)
      {
        var typeElementNode = iDiagramGraphNode as ITypeElementNode;
        if (typeElementNode != null && typeElementNode.TypeElement != null)
        {
          //загворнуть в envoy класс и сложить в список 
          var envoy = new DeclaredElementEnvoy<ITypeElement>(typeElementNode.TypeElement);
          myCachedTypeElements.Add(envoy);
        }
      }
    }

    //удаление вершин
    public void Do()
    {
      foreach (var iDiagramGraphElement in myItemsToDelete)
      {
        myTypeDependenciesDiagramDescriptor.RemoveElement(iDiagramGraphElement);
      }
      myTypeDependenciesDiagramDescriptor.ClearEmptyFoldersAndInvalidElements();
      //обновление диаграммы
      myTypeDependenciesDiagramDescriptor.UpdateCanvas();
    }

    public void Undo()
    {
      //все закешированные типы которые не есть не удалить
      var typeElements = myCachedTypeElements.SelectNotNull(envoy => envoy.GetValidDeclaredElement() as ITypeElement);
      //добавить выбранные типы в представление
      myTypeDependenciesDiagramDescriptor.AddTypeElementsCore(typeElements.ToList());
    }
  }
}
