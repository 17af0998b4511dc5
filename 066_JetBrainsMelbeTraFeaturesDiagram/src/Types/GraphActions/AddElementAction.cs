using System.Collections.Generic;
using System.Linq;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.GraphActions
{
  //описание действия дабавления элемента
  internal class AddElementAction : IGraphAction
  {
    //все добавляемые классы
    private readonly ICollection<ITypeElement> myTypeElementsToAdd;
    //обертка для заполнения графа (дерева)
    private readonly TypeDependenciesDiagramDescriptor myTypeDependenciesDiagramDescriptor;

    /// <summary>
    /// Types already shown are left out here, so Undo removes only the nodes this action added.
    /// </summary>
    public AddElementAction(ICollection<ITypeElement> typeElementsToAdd, TypeDependenciesDiagramDescriptor typeDependenciesDiagramDescriptor)
    {
      //из всех добавляемых оставить только новые элементы в дереве
      myTypeElementsToAdd = typeElementsToAdd.Except(typeDependenciesDiagramDescriptor.DisplayedElements).ToList();
      myTypeDependenciesDiagramDescriptor = typeDependenciesDiagramDescriptor;
    }

    //добавление элементов с перезаполнением дерева
    public void Do()
    {
      // The list is fixed when the action is built, so Do after Undo adds the same types again.
      myTypeDependenciesDiagramDescriptor.AddTypeElementsCore(myTypeElementsToAdd);
    }

    //удаление вершин из представления и очистка графа
    public void Undo()
    {
      //для всех типов
      foreach (var typeElement in myTypeElementsToAdd)
      {
        //взять ноду (вершину) из дерева по типу
        var node = myTypeDependenciesDiagramDescriptor.TypeDependenciesGraph.GetTypeElementNode(typeElement);
        // A node can be missing if the type was already removed, and such types are skipped.
        if (node != null)
        {
          //удалить вершину из дерева
          myTypeDependenciesDiagramDescriptor.RemoveElement(node);
        }
      }
      //удалить пустые вершины папок
      myTypeDependenciesDiagramDescriptor.ClearEmptyFoldersAndInvalidElements();
      //обновить представление на экране
      myTypeDependenciesDiagramDescriptor.UpdateCanvas();
    }
  }
}
