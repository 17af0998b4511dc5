// Stand-in for the language engine's requirement of nothing: always ready.
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.MelbeTra.Feature.Services.Actions
{
  public sealed class EmptyRequirement : IActionRequirement
  {
    public static readonly EmptyRequirement Instance = new EmptyRequirement();

    public bool IsReady => true;

    public void GetReady()
    {
    }
  }
}
