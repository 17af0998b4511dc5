// Stand-in for the product's navigation to a declared element's declarations (the language engine, not rebuilt, finds
// them): the stand-ins' code model holds no declarations, so there is nowhere to go.
using JetBrains.Application.UI.PopupLayout;
using JetBrains.IDE;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Feature.Services.Navigation
{
  public static class DeclaredElementNavigationEx
  {
    public static bool Navigate(this IDeclaredElement element, bool transferFocus = true, PopupWindowContextSource windowContext = null,
      OccurrencePresentationOptions options = null, TabOptions tabOptions = TabOptions.Default) => false;
  }
}
