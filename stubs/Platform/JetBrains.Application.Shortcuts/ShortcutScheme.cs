// Stand-in for the platform's keyboard shortcut schemes: none chosen yet, Visual Studio's, or IntelliJ IDEA's.
namespace JetBrains.Application.Shortcuts
{
  public enum ShortcutScheme
  {
    NotSet,
    VS,
    Idea
  }
}
