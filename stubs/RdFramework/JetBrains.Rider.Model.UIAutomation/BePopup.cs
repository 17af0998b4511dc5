// Stand-in for the IDE's model of a popup at a range of a text (the IDE's UI, not rebuilt): the control it shows, the
// range and whether it is closed.
using JetBrains.Collections.Viewable;

namespace JetBrains.Rider.Model.UIAutomation
{
  public class BePopup : BeControl
  {
    public BePopup(BeControl content, BeTextRange range)
    {
      Content = content;
      Range = range;
    }

    public BeControl Content { get; }

    public BeTextRange Range { get; }

    public IViewableProperty<bool> IsClosed { get; } = new ViewableProperty<bool>(false);
  }
}
