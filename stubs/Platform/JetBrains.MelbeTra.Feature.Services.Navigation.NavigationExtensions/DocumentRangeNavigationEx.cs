// Stand-in for the product's navigation to a range of a document: that of the document's project file.
using JetBrains.Application.UI.PopupLayout;
using JetBrains.DocumentManagers;
using JetBrains.DocumentModel;
using JetBrains.IDE;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.NavigationExtensions
{
  public static class DocumentRangeNavigationEx
  {
    /// <summary>False where the document is no project file's.</summary>
    public static bool Navigate(this DocumentRange range, ISolution solution, bool transferFocus, PopupWindowContextSource windowContext,
      TabOptions tabOptions = TabOptions.Default) =>
      NavigationRequests.Navigate(solution.GetComponent<DocumentManager>().TryGetProjectFile(range.Document), range.TextRange, transferFocus);
  }
}
