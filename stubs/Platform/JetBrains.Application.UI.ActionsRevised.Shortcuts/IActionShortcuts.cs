// Stand-in for the platform's shortcuts of the actions: the keyboard scheme in use.
using JetBrains.Application.Shortcuts;

namespace JetBrains.Application.UI.ActionsRevised.Shortcuts
{
  public interface IActionShortcuts
  {
    ShortcutScheme CurrentScheme { get; }
  }
}
