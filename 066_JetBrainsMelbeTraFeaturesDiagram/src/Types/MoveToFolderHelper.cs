using System.Collections.Generic;
using System.Linq;
using JetBrains.Application;
using JetBrains.Application.Extensibility;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services;
using JetBrains.MelbeTra.Feature.Services.Util;
using JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.Diagramming.API;
using JetBrains.Diagramming.Wrapper;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  /// <summary>
  /// Moves a dragged type or folder into another project folder with the move-to-folder executor,
  /// then adds the affected types back to the diagram.
  /// </summary>
  public class MoveToFolderHelper
  {
    private readonly TypeDependenciesDiagramDescriptor myTypeDependenciesDiagramDescriptor;
    private readonly SolutionFeaturePartsContainer myContainer;
    private readonly IShellLocks myLocks;
    private readonly IDragDropExecutor myExecutor;
    private readonly ISolution mySolution;

    /// <summary>
    /// .ctor
    /// </summary>
    public MoveToFolderHelper(TypeDependenciesDiagramDescriptor typeDependenciesDiagramDescriptor)
    {
      //получить какой-то объект для выполнения задач с блокирования при выполнении задач
      myLocks = Shell.Instance.Locks;
      //оберка для дерева
      myTypeDependenciesDiagramDescriptor = typeDependenciesDiagramDescriptor;
      //получить объект решения (солюшн)
      mySolution = typeDependenciesDiagramDescriptor.Solution;
      //контейнер всех возможных компонетов связанных с решением (солюшн)
      myContainer = mySolution.GetComponent<SolutionFeaturePartsContainer>();
      //получить исполнитель операций drag drop
      myExecutor = GetExecutor();
    }

    /// <summary>
    /// Соллюшн
    /// </summary>
    public ISolution Solution
    {
      get { return mySolution; }
    }

    /// <summary>
    /// Получить исполнителя операции перетаскивания (drag drop)
    /// </summary>
    private IDragDropExecutor GetExecutor()
    {
      //Список исполнителей перетаскивания
      var dragDropExecutors =
        myContainer.GetFeatureParts<IDragDropExecutor>(executor => true)
                   .ToList()
                   .FilterOverriddenComponents()
                   .ToList();

      // With more than one executor, only the one whose PresentableName is exactly "MoveToFolder"
      // is used, and if none has that name the result is null. A single executor is used whatever
      // its name.
      if (dragDropExecutors.Any())
      {
        //если список не пуст
        //если есть много исполнителей, то вернуть тот у которых PresentableName == "MoveToFolder"
        if (dragDropExecutors.HasMoreThan(1))
        {
          // FirstOrDefault can return null here, and then ReparentingAllowed returns false.
          return dragDropExecutors.FirstOrDefault(executor => executor.PresentableName.Equals("MoveToFolder"));
        }
        //иначе вернуть того кто в списке единственный
        return dragDropExecutors.First(); 
      }

      //если список не содержит исполнителей то вернуть null
      return null;
    }

    /// <summary>
    /// Проверка перемещения типа в друго папку
    /// </summary>
    public bool ReparentingAllowed()
    {
      //если есть исполнитель
      return myExecutor != null;
    }

    //выполнение рефакторинга докого как перемещение класса между папками с визуальным обновлением особым образом (только перемещенный класс и папки)
    internal void DoMoveToFolderAndUpdate(ReparentingDataClass reparentingDataClass)
    {
      //взять куда перемещается
      var targetProjectFolderGroupNode = reparentingDataClass.NewParentNode as ProjectFolderGroupNode;
      // The drop target must be a project folder group node.
      Assertion.AssertNotNull(targetProjectFolderGroupNode, "projectFolderGroupNode");

      //получить имя перемещаемого класса (получить сразу всю структуру)
      IProjectItem projectItemToMove = null;
      // A moved type node stands for its single source file. A type spread over several files
      // fails the assertion on the source file.
      var typeElementNode = reparentingDataClass.MovedNode as ITypeElementNode;
      if (typeElementNode != null)
      {
        var typeElement = typeElementNode.TypeElement;
        Assertion.AssertNotNull(typeElement, "typeElement != null");
        var singleOrDefaultSOurceFile = typeElement.GetSingleOrDefaultSourceFile();
        Assertion.AssertNotNull(singleOrDefaultSOurceFile, "singleOrDefaultSOurceFile");
        //взять свойствосам класса в солюшене
        projectItemToMove = singleOrDefaultSOurceFile.ToProjectFile();
      }
      //взять перемещаемую папку
      var movedProjectFolderGroupNode = reparentingDataClass.MovedNode as ProjectFolderGroupNode;
      // A folder node replaces the file chosen above, so a node that is neither a type nor a
      // folder fails the assertion below.
      if (movedProjectFolderGroupNode != null)
      {
        projectItemToMove = movedProjectFolderGroupNode.ProjectFolder;
      }
      Assertion.AssertNotNull(projectItemToMove, "project item to move");
      //получить все типы из выбранного класса
      var typeElements = GetRelatedTypeElements(reparentingDataClass.MovedNode);

      //взять все свойства папки
      var targetItem = targetProjectFolderGroupNode.ProjectFolder;
      // Dropping an item on the folder that already holds it is rejected.
      if (projectItemToMove.ParentFolder != null && projectItemToMove.ParentFolder.Equals(targetItem))
      {
        Assertion.Fail("Can't move to itself");
      }

      //информация о классе
      const string message =
        "You are about to execute 'Move to Folder' refactoring.\n Selected Item: {0}\n Target Folder: {1}";
      // Nothing is changed unless the user confirms the move.
      if (MessageBox.ShowYesNo(string.Format(message, projectItemToMove.Name, targetItem.GetPresentableProjectPath()), "Confirm Execution"))
      {
        //операция со временным блокированием
        myLocks.ExecuteWithWriteLock(() =>
        {
          //имя класса до операции перемещения
          string movedFilename = projectItemToMove.Location.Name;
          //выполенние операции перемещения
          var inputParameters = myExecutor.Parameters;
          //исползование пространств имен
          inputParameters["adjustNamespaces"] = true;
          myExecutor.Execute(projectItemToMove, targetItem, inputParameters);

          //обновление только нужных модифицируемых элементов (имя класса и папки on DiagrammEditor)
          var typeElementsCollector = new Actions.TypeElementsCollector(null);
          //получить перемещенчный класс, и добавить его в представление типов, и обновить диаграмму
          var movedItem = FindMovedItem(targetItem, movedFilename);
          Assertion.AssertNotNull(movedItem, "movedItem");
          movedItem.Accept(typeElementsCollector);

          var allRelatedTypeElements = typeElementsCollector.TypeElements;
          allRelatedTypeElements.AddRange(typeElements);
          // The types in the moved item, together with the types that pointed at it, are added
          // back to the diagram. Folders left empty are then cleared.
          myTypeDependenciesDiagramDescriptor.AddTypeElements(allRelatedTypeElements);
          myTypeDependenciesDiagramDescriptor.ClearEmptyFoldersAndInvalidElements();
        });
      }
    }

    //получить все вытянуть все типы из графа
    private ICollection<ITypeElement> GetRelatedTypeElements(IDiagramGraphNode movedNode)
    {
      //оставить только типы в ячейках представления
      var typeElementNodes = new List<ITypeElementNode>();
      var singleElement = movedNode as ITypeElementNode;
      if (singleElement != null)
      {
        typeElementNodes.Add(singleElement);
      }
      else
      {
        var movedTypeElement = movedNode as ProjectFolderGroupNode;
        if (movedTypeElement != null)
        {
          //получить все элементы из вершины и из не now и оставить только из тех кто ITypeElementNode
          var typeElementNodesFromFolderGroupNode = myTypeDependenciesDiagramDescriptor.JalsaTroWrapper.GetNestedItemsRecursive(movedTypeElement).OfType<ITypeElementNode>();
          typeElementNodes.AddRange(typeElementNodesFromFolderGroupNode);
        }
      }

      //все связанные типы
      var allRelatedTypeElements = new List<ITypeElement>();
      //для каждой вершины
      foreach (var typeElementNode in typeElementNodes)
      {
        // Only incoming edges are followed. Sources that are not type nodes become null and are
        // filtered out on the next line.
        var incomingCustomNodes = typeElementNode.Incoming.Select(edge => edge.Source as ITypeElementNode);//взять связанные вершины
        allRelatedTypeElements.AddRange(incomingCustomNodes.SelectNotNull(node => node.TypeElement));//оставить только типы там где они есть
      }

      return allRelatedTypeElements;
    }

    /// <summary>
    /// Получить элемент по имени из выбранной папки targetItem
    /// </summary>
    /// <param name="targetItem">Выбранная папка (в графе отображатся используя папки солюшна)</param>
    /// <param name="name">искомое имя</param>
    private static IProjectItem FindMovedItem(IProjectFolder targetItem, string name)
    {
      // The search matches the name, ignoring case, and only among direct children of targetItem.
      var findSpecificNameProjectsVisitor = new FindSpecificNameProjectsVisitor(name, targetItem);
      targetItem.Accept(findSpecificNameProjectsVisitor);
      return findSpecificNameProjectsVisitor.Result;
    }
  }
}
