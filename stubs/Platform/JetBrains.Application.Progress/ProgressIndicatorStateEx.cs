// Stand-in for the platform's progress indicator's text of the item in work, and whether the user cancelled the work
// (the stand-ins' indicators are shown to no user, so none is cancelled).
using System.Runtime.CompilerServices;

namespace JetBrains.Application.Progress
{
  public static class ProgressIndicatorStateEx
  {
    private static readonly ConditionalWeakTable<IProgressIndicator, StrongBox<string>> ourItemTexts =
      new ConditionalWeakTable<IProgressIndicator, StrongBox<string>>();

    extension(IProgressIndicator progress)
    {
      public string CurrentItemText
      {
        get => ourItemTexts.TryGetValue(progress, out var text) ? text.Value : null;
        set => ourItemTexts.GetValue(progress, _ => new StrongBox<string>()).Value = value;
      }

      public bool IsCanceled => false;
    }
  }
}
