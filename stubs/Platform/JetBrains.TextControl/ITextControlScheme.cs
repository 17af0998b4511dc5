// Stand-in for the platform's colour scheme of the text editor (colours and fonts, the host's).
namespace JetBrains.TextControl
{
  public interface ITextControlScheme
  {
  }
}
