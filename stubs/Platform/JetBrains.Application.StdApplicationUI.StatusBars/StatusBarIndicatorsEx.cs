// Stand-in for the platform's indicators of the IDE's status bar: those added, each while its lifetime lasts (the host
// draws them).
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace JetBrains.Application.StdApplicationUI.StatusBars
{
  public static class StatusBarIndicatorsEx
  {
    private static readonly ConditionalWeakTable<IStatusBar, List<JetStatusBarIndicator>> ourIndicators =
      new ConditionalWeakTable<IStatusBar, List<JetStatusBarIndicator>>();

    extension(IStatusBar statusBar)
    {
      public ICollection<JetStatusBarIndicator> Indicators => ourIndicators.GetValue(statusBar, _ => new List<JetStatusBarIndicator>());
    }
  }
}
