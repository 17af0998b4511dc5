// Stand-in for the platform's context of a popup over the IDE's main window, for as long as the lifetime lasts.
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.PopupLayout
{
  public static class MainWindowPopupWindowContextEx
  {
    public static PopupWindowContext Create(this IMainWindowPopupWindowContext context, Lifetime lifetime) => context.Source.Create(lifetime);
  }
}
