using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Internal.TypeBrowser
{
  /// <summary>
  /// The type browser's toolbar button that builds its tree anew, for the solution of the context.
  /// </summary>
  [Action("TypeBrowserRefresh", "Refresh")]
  public class TypeBrowserRefreshAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) =>
      context.GetData(ProjectModelDataConstants.SOLUTION) != null;

    public void Execute(IDataContext context, DelegateExecute nextExecute) =>
      context.GetData(ProjectModelDataConstants.SOLUTION)?.GetComponent<TypeBrowser>().RefreshView();
  }
}
