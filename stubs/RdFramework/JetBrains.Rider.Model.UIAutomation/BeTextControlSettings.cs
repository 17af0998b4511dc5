// Stand-in for the IDE's model of a text control's settings (the IDE's UI, not rebuilt): whether it is read-only.
using JetBrains.Collections.Viewable;

namespace JetBrains.Rider.Model.UIAutomation
{
  public class BeTextControlSettings
  {
    public IViewableProperty<bool> Readonly { get; } = new ViewableProperty<bool>(false);
  }
}
