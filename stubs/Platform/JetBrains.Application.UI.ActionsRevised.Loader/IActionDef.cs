// Stand-in for the platform's definition of an action that runs (not a group).
namespace JetBrains.Application.UI.ActionsRevised.Loader
{
  public interface IActionDef : IActionDefWithId, IActionDefWithIdDescriptor
  {
  }
}
