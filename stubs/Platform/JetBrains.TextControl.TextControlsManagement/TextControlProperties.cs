// Stand-in for the platform's properties of the text controls shown: the text control of the current frame.
using JetBrains.Application;
using JetBrains.DataFlow;

namespace JetBrains.TextControl.TextControlsManagement
{
  [ShellComponent]
  public class TextControlProperties
  {
    public IProperty<ITextControl> CurrentFrameTextControl { get; } = new Property<ITextControl>("TextControlProperties.CurrentFrameTextControl");
  }
}
