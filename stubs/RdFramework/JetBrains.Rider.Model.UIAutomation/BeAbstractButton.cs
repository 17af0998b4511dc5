// Stand-in for the IDE's model of a button (the IDE's UI, not rebuilt): its label, whether it is enabled, its tooltip
// and id.
using JetBrains.Collections.Viewable;

namespace JetBrains.Rider.Model.UIAutomation
{
  public abstract class BeAbstractButton : BeControl
  {
    protected BeAbstractButton(BeRichText content)
    {
      Content = content;
    }

    public BeRichText Content { get; }

    public IViewableProperty<bool> Enabled { get; } = new ViewableProperty<bool>(true);

    public IViewableProperty<string> Tooltip { get; } = new ViewableProperty<string>();

    public IViewableProperty<string> ControlId { get; } = new ViewableProperty<string>();
  }
}
