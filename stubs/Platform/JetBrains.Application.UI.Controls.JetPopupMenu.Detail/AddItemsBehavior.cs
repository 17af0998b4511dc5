// Stand-in for the platform's ways a popup takes the items given to it.
namespace JetBrains.Application.UI.Controls.JetPopupMenu.Detail
{
  public enum AddItemsBehavior
  {
    Add,
    Replace
  }
}
