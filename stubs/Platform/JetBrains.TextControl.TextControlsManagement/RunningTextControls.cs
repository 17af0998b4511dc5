// Stand-in for the platform's list of the text controls that run: a text control is in it from its creation until it
// is disposed.
using JetBrains.Application;
using JetBrains.DataFlow;

namespace JetBrains.TextControl.TextControlsManagement
{
  [ShellComponent]
  public class RunningTextControls
  {
    public IListEvents<ITextControl> TextControls { get; } = new ListEvents<ITextControl>("RunningTextControls");
  }
}
