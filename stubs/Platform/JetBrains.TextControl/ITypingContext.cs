// Stand-in for the platform's context of a character typed in a text control.
namespace JetBrains.TextControl
{
  public interface ITypingContext
  {
    ITextControl TextControl { get; }

    char Char { get; }
  }
}
