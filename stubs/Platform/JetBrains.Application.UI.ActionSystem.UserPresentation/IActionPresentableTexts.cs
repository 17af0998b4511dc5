// Stand-in for the platform's texts that present an action to the user; here only the ways its shortcut is decorated.
namespace JetBrains.Application.UI.ActionSystem.UserPresentation
{
  public interface IActionPresentableTexts
  {
    /// <summary>How a shortcut's keys are written.</summary>
    public enum Decoration
    {
      English,
      Symbols,
      ShortcutKeyName
    }

    /// <summary>The text of the action's shortcut, decorated so; null where it has none.</summary>
    string GetShortcutText(JetBrains.Application.UI.ActionsRevised.Loader.IActionDefWithId actionDef, Decoration decoration);
  }
}
