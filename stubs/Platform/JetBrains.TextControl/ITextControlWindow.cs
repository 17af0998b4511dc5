// Stand-in for the platform's window of a text control: it can be asked to take the focus, and is shown in a frame.
namespace JetBrains.TextControl
{
  public interface ITextControlWindow
  {
    void Focus();

    /// <summary>The frame of the window the text control is shown in.</summary>
    JetBrains.Application.UI.WindowManagement.WindowFrame Frame { get; }
  }
}
