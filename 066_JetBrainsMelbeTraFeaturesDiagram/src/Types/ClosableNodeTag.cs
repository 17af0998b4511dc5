using System;
using System.Windows.Input;
using JetBrains.Application.UI.Commands;
using JetBrains.UI.Diagramming.API;
using JetBrains.UI.Wpf;
using JetBrains.Application.UI.UIAutomation;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  //класс тэг для закрывающегося тэга 
  public class ClosableNodeTag : AAutomation, IClosableNode, IDisposable
  {
    /// <summary>
    /// The element and wrapper are held until Dispose clears them, so a removal command fired after
    /// Dispose has nothing to act on.
    /// </summary>
    private IDiagramGraphElement myDiagramGraphElement;
    private TypeDependenciesDiagramWrapper myTypeDependenciesDiagramWrapper;

    public ClosableNodeTag(IDiagramGraphElement diagramGraphElement, TypeDependenciesDiagramWrapper typeDependenciesDiagramWrapper)
    {
      myDiagramGraphElement = diagramGraphElement;
      myTypeDependenciesDiagramWrapper = typeDependenciesDiagramWrapper;
    }

    //команда связанная с этим тэгом удаление вершины диаграммы (закрытие)
    public ICommand OnRemove
    {
      get
      {
        // A new command is built on each read of OnRemove, and each one fires the wrapper's
        // deletion signal with just this one element.
        return new SimpleCommand(() =>
        {
          //диаграмию отображает myTypeDependenciesDiagramWrapper с помощью итемов (вершин) 
          IDiagramGraphElement[] items = {myDiagramGraphElement};
          //удаление из диаграммы всех в свойстве myDiagramGraphElement
          myTypeDependenciesDiagramWrapper.ItemDeletedSignal.Fire(items);
        }, true);
      }
    }

    /// <summary>
    /// Dispose only drops the references to the element and the wrapper. It does not remove the
    /// node from the diagram.
    /// </summary>
    public void Dispose()
    {
      myTypeDependenciesDiagramWrapper = null;
      myDiagramGraphElement = null;
    }
  }
}
