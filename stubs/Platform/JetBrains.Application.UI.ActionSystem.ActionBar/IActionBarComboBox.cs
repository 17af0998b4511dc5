// Stand-in for the platform's combo box put into an action bar among its actions.
namespace JetBrains.Application.UI.ActionSystem.ActionBar
{
  public interface IActionBarComboBox
  {
  }
}
