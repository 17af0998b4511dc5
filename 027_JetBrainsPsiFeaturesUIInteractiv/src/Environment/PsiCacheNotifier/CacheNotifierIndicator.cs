using System;
using JetBrains.Annotations;
using JetBrains.Application.StdApplicationUI.StatusBars;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Environment.PsiCacheNotifier
{
  /// <summary>
  /// The cache notifier's view in the status bar: while the notifier says the indicator is visible, the status bar
  /// shows its header, description and progress, kept up to date; it is cleared when the indicator hides.
  /// </summary>
  public static class CacheNotifierIndicator
  {
    public static void Create([NotNull] Lifetime lifetime, [NotNull] PsiCacheNotifierUi notifier, [NotNull] IStatusBar statusBar,
      [NotNull] IShellLocks locks)
    {
      void Show()
      {
        if (notifier.IsVisibleViewIndicatorUi.Value)
          statusBar.SetText(GetText(notifier), false);
      }

      notifier.IsVisibleViewIndicatorUi.Change.Advise(lifetime, visible =>
      {
        if (visible)
          Show();
        else
          statusBar.ClearText();
      });
      notifier.HeaderUi.Change.Advise(lifetime, _ => Show());
      notifier.DescriptionUi.Change.Advise(lifetime, _ => Show());
      notifier.ProgressUi.Change.Advise(lifetime, _ => Show());
      lifetime.OnTermination(() =>
      {
        if (notifier.IsVisibleViewIndicatorUi.Value)
          statusBar.ClearText();
      });
    }

    /// <summary>The header, the description after it, and the progress in percent, e.g. "Loading caches: Project.csproj 40%".</summary>
    [NotNull]
    internal static string GetText([NotNull] PsiCacheNotifierUi notifier)
    {
      var text = notifier.HeaderUi.Value ?? "";
      if (!string.IsNullOrEmpty(notifier.DescriptionUi.Value))
        text = text.Length > 0 ? text + ": " + notifier.DescriptionUi.Value : notifier.DescriptionUi.Value;
      return text + " " + (int) Math.Round(notifier.ProgressUi.Value * 100) + "%";
    }
  }
}
