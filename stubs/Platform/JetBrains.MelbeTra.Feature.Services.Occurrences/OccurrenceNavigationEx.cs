// Stand-in for the product's navigation to an occurrence: one that can be navigated to opens; false for any other.
using JetBrains.Application.UI.PopupLayout;
using JetBrains.IDE;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Occurrences
{
  public static class OccurrenceNavigationEx
  {
    public static bool Navigate(this IOccurrence occurrence, ISolution solution, PopupWindowContextSource windowContext, bool transferFocus,
      TabOptions tabOptions = TabOptions.Default) =>
      occurrence is INavigatable navigatable && navigatable.Navigate(solution, windowContext, transferFocus, tabOptions);
  }
}
