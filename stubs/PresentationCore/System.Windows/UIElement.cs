// Stand-in for WPF's element of a user interface (PresentationCore; Mono has no WPF), for the tests' output only: the
// properties that hold an element load under Mono, and an element made here is an object that draws nothing; its
// keyboard events are there to be handled (no input comes).
namespace System.Windows
{
  public class UIElement
  {
    /// <summary>A key is pressed over the element (the host's input; none comes here).</summary>
    public event Input.KeyEventHandler KeyDown;

    /// <summary>A key is let go over the element.</summary>
    public event Input.KeyEventHandler KeyUp;
  }
}
