// Stand-in for the platform's window model of a text control: asking it for the focus fires FocusRequested, which the
// host answers by focusing its window; it tells whether its text control has the focus.
using JetBrains.DataFlow;
using JetBrains.TextControl.TextControlsManagement;

namespace JetBrains.TextControl.WinFormsImpl
{
  public class WindowModelImpl : ITextControlWindow
  {
    public SimpleSignal FocusRequested { get; } = new SimpleSignal("WindowModelImpl.FocusRequested");

    /// <summary>Whether the window's text control has the focus.</summary>
    public IProperty<bool> IsFocused { get; } = new Property<bool>("WindowModelImpl.IsFocused");

    public void Focus() => FocusRequested.Fire();

    public JetBrains.Application.UI.WindowManagement.WindowFrame Frame { get; set; }

    /// <summary>Gives this window the focus, as the host does when its window is focused, and takes it from the other
    /// running text controls' windows.</summary>
    public void EmulateTextControlFocusForTests(RunningTextControls runningTextControls)
    {
      foreach (var textControl in runningTextControls.TextControls)
        if (textControl.Window is WindowModelImpl window && window != this)
          window.IsFocused.Value = false;
      IsFocused.Value = true;
    }
  }
}
