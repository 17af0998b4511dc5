// Stand-in for the platform's combo box that an action bar holds among its actions (a WPF combo box).
namespace JetBrains.Application.UI.ActionSystem.ActionBar
{
  public class ActionComboBox : System.Windows.Controls.ComboBox
  {
  }
}
