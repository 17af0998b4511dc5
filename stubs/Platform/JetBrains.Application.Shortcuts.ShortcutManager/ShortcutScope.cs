// Stand-in for the platform's scopes in which an action's shortcut works.
namespace JetBrains.Application.Shortcuts.ShortcutManager
{
  public enum ShortcutScope
  {
    TextEditor,
    Global
  }
}
