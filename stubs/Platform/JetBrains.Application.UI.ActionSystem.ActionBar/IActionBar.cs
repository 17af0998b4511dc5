// Stand-in for the platform's action bar (the tool bar of a tool window), which a view fills with actions.
namespace JetBrains.Application.UI.ActionSystem.ActionBar
{
  public interface IActionBar
  {
  }
}
