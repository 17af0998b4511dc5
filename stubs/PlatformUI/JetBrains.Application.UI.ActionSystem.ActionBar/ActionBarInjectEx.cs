// Stand-in for the platform's putting of a separator, and of a combo box of items, among an action bar's entries.
namespace JetBrains.Application.UI.ActionSystem.ActionBar
{
  public static class ActionBarInjectEx
  {
    public static void InjectSeparator(IActionBar bar, int index) => bar.InjectCustom(index, new System.Windows.Controls.Separator());

    /// <summary>Puts a combo box of the items among the actions, before the entry at the index.</summary>
    public static ActionComboBox InjectComboBox(this IActionBar bar, int index, System.Collections.IEnumerable items)
    {
      var comboBox = new ActionComboBox {ItemsSource = items};
      bar.InjectCustom(index, comboBox);
      return comboBox;
    }
  }
}
