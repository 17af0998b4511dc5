// Stand-in for the platform's visibility of the shell's status bar: the host shows it (visible until the host says
// otherwise), kept here.
using System.Runtime.CompilerServices;
using JetBrains.DataFlow;

namespace JetBrains.Application.StdApplicationUI.StatusBars
{
  public static class StatusBarVisibilityEx
  {
    private static readonly ConditionalWeakTable<IStatusBar, IProperty<bool>> ourVisible = new ConditionalWeakTable<IStatusBar, IProperty<bool>>();

    extension(IStatusBar statusBar)
    {
      public IProperty<bool> IsVisible => ourVisible.GetValue(statusBar, _ => new Property<bool>("IStatusBar.IsVisible", true));
    }
  }
}
