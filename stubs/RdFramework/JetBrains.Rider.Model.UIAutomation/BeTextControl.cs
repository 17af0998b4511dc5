// Stand-in for the IDE's model of a text control (the IDE's UI, not rebuilt): its text and settings.
using JetBrains.Collections.Viewable;

namespace JetBrains.Rider.Model.UIAutomation
{
  public class BeTextControl : BeControl
  {
    public IViewableProperty<string> Text { get; } = new ViewableProperty<string>(string.Empty);

    public BeTextControlSettings Settings { get; } = new BeTextControlSettings();
  }
}
