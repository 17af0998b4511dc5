// Stand-in for the IDE's requirement that an action waits for before it runs (e.g. caches being ready).
namespace JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu
{
  public interface IActionRequirement
  {
    bool IsReady { get; }

    void GetReady();
  }
}
