// Stand-in for the platform's texts that present an action to the user; here only the ways its shortcut is decorated.
namespace JetBrains.Application.UI.ActionSystem.UserPresentation
{
  public interface IActionPresentableTexts
  {
    /// <summary>How a shortcut's keys are written.</summary>
    public enum Decoration
    {
      English,
      Symbols
    }
  }
}
