using JetBrains.Application.UI.UIAutomation;
using JetBrains.MelbeTra.Feature.Services.Refactorings;
using JetBrains.Rider.Model.Refactorings;

namespace JetBrains.MelbeTra.Refactorings.SafeDeleteTheSecond
{
  /// <summary>
  /// The safe delete workflow's page of a type's usages, as its view is shown: the page's model and the workflow it
  /// belongs to. Written from its one view.
  /// </summary>
  public class SafeDeletePageReplaceTypeUsagesViewModel : AAutomation
  {
    public SafeDeletePageReplaceTypeUsagesViewModel(SafeDeleteReplaceTypeUsagesModel model, IRefactoringWorkflow dataWorkflow)
    {
      Model = model;
      DataWorkflow = dataWorkflow;
    }

    public SafeDeleteReplaceTypeUsagesModel Model { get; }

    public IRefactoringWorkflow DataWorkflow { get; }
  }
}
