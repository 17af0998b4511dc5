// Stand-in for the IDE's navigation to an element of the project model: the element shown in the solution's explorer
// of the solution that holds it, when the solution has one.
using JetBrains.Application.UI.PopupLayout;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.NavigationExtensions
{
  public static class ProjectModelElementNavigationEx
  {
    public static bool Navigate(this IProjectModelElement element, PopupWindowContextSource windowContext, bool transferFocus)
    {
      var explorer = element?.GetSolution()?.TryGetComponent<ISolutionExplorer>();
      if (explorer == null)
        return false;
      explorer.ShowInSolutionExplorer(element, transferFocus);
      return true;
    }
  }
}
