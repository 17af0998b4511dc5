// Stand-in for the platform's manager of the text controls: each one is a text control of a window model, in the
// running text controls until the lifetime of its parameters ends.
using JetBrains.Application;
using JetBrains.TextControl.TextControlsManagement;

namespace JetBrains.TextControl.WinFormsImpl
{
  [ShellComponent]
  public class TextControlManager : ITextControlManager
  {
    private readonly RunningTextControls myRunningTextControls;

    public TextControlManager(RunningTextControls runningTextControls)
    {
      myRunningTextControls = runningTextControls;
      FocusedTextControl.Change.Advise(JetBrains.Lifetimes.Lifetime.Eternal, textControl =>
      {
        if (textControl != null)
          LastFocusedTextControl.Value = textControl;
      });
    }

    public JetBrains.DataFlow.IProperty<ITextControl> FocusedTextControl { get; } =
      new JetBrains.DataFlow.Property<ITextControl>("TextControlManager.FocusedTextControl");

    public JetBrains.DataFlow.IProperty<ITextControl> LastFocusedTextControl { get; } =
      new JetBrains.DataFlow.Property<ITextControl>("TextControlManager.LastFocusedTextControl");

    public System.Collections.Generic.ICollection<ITextControl> VisibleTextControls => myRunningTextControls.TextControls;

    public System.Collections.Generic.ICollection<ITextControl> TextControls => myRunningTextControls.TextControls;

    public JetBrains.DataFlow.IProperty<ITextControl> CurrentFrameTextControl => LastFocusedTextControl;

    public T CreateTextControl<T>(CreateParams createParams) where T : class, ITextControl
    {
      // The parameters' frame goes unused: the new text control gets a window model of its own
      // with no frame, where the platform's manager shows it in that frame.
      var textControl = new TextControlImpl(myRunningTextControls, new WindowModelImpl(), createParams.Document);
      textControl.Lifetime = createParams.Lifetime;
      createParams.Lifetime.OnTermination(textControl.Dispose);
      return textControl as T;
    }
  }
}
