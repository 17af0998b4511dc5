// Stand-in for the IDE's model of a check box (the IDE's UI, not rebuilt): its label, whether it is checked and enabled.
using JetBrains.Collections.Viewable;

namespace JetBrains.Rider.Model.UIAutomation
{
  public class BeCheckbox : BeControl
  {
    public BeCheckbox(BeLabel label)
    {
      Label = label;
    }

    public BeLabel Label { get; }

    public IViewableProperty<bool> Checked { get; } = new ViewableProperty<bool>(false);

    public IViewableProperty<bool> Enabled { get; } = new ViewableProperty<bool>(true);
  }
}
