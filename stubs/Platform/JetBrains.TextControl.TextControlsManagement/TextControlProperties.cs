// Stand-in for the platform's properties of the text controls shown: the text control of the current frame, and the
// text controls visible (the running ones).
using JetBrains.Application;
using JetBrains.DataFlow;

namespace JetBrains.TextControl.TextControlsManagement
{
  [ShellComponent]
  public class TextControlProperties
  {
    public TextControlProperties()
    {
    }

    public TextControlProperties(RunningTextControls runningTextControls) =>
      VisibleTextControls = runningTextControls.TextControls;

    public IListEvents<ITextControl> VisibleTextControls { get; } = new ListEvents<ITextControl>("TextControlProperties.VisibleTextControls");

    public IProperty<ITextControl> CurrentFrameTextControl { get; } = new Property<ITextControl>("TextControlProperties.CurrentFrameTextControl");
  }
}
