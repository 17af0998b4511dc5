// Stand-in for the platform's action of a text control's Paste (the host's editor runs it; only named here,
// where an action group lists it).
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.TextControl.Actions
{
  public class TextControl_Paste : IAction
  {
  }
}
