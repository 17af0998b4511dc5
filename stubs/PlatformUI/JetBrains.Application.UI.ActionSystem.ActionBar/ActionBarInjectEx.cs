// Stand-in for the platform's putting of a separator among an action bar's entries.
namespace JetBrains.Application.UI.ActionSystem.ActionBar
{
  public static class ActionBarInjectEx
  {
    public static void InjectSeparator(IActionBar bar, int index) => bar.InjectCustom(index, new System.Windows.Controls.Separator());
  }
}
