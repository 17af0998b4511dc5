// Stand-in for the IDE's model of a border around a control (the IDE's UI, not rebuilt): the control and its edges drawn.
using JetBrains.Collections.Viewable;

namespace JetBrains.Rider.Model.UIAutomation
{
  public class BeBorder : BeControl, JetBrains.Application.UI.UIAutomation.IAutomation
  {
    public BeBorder(BeControl content, BeShowBorders showBorders)
    {
      Content = new ViewableProperty<BeControl>(content);
      ShowBorders = showBorders;
    }

    public IViewableProperty<BeControl> Content { get; }

    public BeShowBorders ShowBorders { get; }
  }
}
