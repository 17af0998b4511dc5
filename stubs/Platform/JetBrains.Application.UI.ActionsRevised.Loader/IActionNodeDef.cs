// Stand-in for the platform's definition of an entry of a menu or tool bar: an action, a group or a separator.
namespace JetBrains.Application.UI.ActionsRevised.Loader
{
  public interface IActionNodeDef
  {
  }
}
