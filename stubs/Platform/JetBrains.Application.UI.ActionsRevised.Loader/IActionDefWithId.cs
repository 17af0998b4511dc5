// Stand-in for the platform's definition of an action or action group with its id.
namespace JetBrains.Application.UI.ActionsRevised.Loader
{
  public interface IActionDefWithId : IActionNodeDef
  {
    string ActionId { get; }
  }
}
