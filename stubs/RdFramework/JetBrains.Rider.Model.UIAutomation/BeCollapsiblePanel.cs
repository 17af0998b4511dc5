// Stand-in for the IDE's model of a panel that can be collapsed (the IDE's UI, not rebuilt): its contents, header and
// whether it is expanded.
using JetBrains.Collections.Viewable;

namespace JetBrains.Rider.Model.UIAutomation
{
  public class BeCollapsiblePanel : BeControl, JetBrains.Application.UI.UIAutomation.IAutomation
  {
    public BeCollapsiblePanel(BeControl contents, string headerText, bool isExpanded)
    {
      Contents = contents;
      HeaderText = new ViewableProperty<string>(headerText);
      IsExpanded = new ViewableProperty<bool>(isExpanded);
    }

    public BeControl Contents { get; }

    public IViewableProperty<string> HeaderText { get; }

    public IViewableProperty<bool> IsExpanded { get; }
  }
}
