// Stand-in for the platform's kind of a typing's origin.
namespace JetBrains.TextControl
{
  public enum TypingHandlerModificationKind
  {
    User
  }
}
