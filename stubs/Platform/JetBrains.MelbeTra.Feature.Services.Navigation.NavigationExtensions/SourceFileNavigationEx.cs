// Stand-in for the product's navigation to a range of a source file: that of its project file.
using JetBrains.Application.UI.PopupLayout;
using JetBrains.IDE;
using JetBrains.MelbeTra.Feature.Services.Navigation;
using JetBrains.MelbeTra.Psi;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.NavigationExtensions
{
  public static class SourceFileNavigationEx
  {
    public static bool Navigate(this IPsiSourceFile sourceFile, TextRange range, bool transferFocus, TabOptions tabOptions,
      PopupWindowContextSource windowContext) =>
      NavigationRequests.Navigate(sourceFile.ProjectFile, range, transferFocus);
  }
}
