// Stand-in for the platform's window of a text control: it can be asked to take the focus.
namespace JetBrains.TextControl
{
  public interface ITextControlWindow
  {
    void Focus();
  }
}
