// Stand-in for the language engine's action that opens the bulb menu at the caret (an engine's action, not rebuilt).
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.MelbeTra.Intentions.Bulbs
{
  public class AltEnterActionHandler : IAction
  {
  }
}
