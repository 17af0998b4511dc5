// Stand-in for the IDE's model of a toggle button (the IDE's UI, not rebuilt): its label and whether it is checked.
using JetBrains.Collections.Viewable;

namespace JetBrains.Rider.Model.UIAutomation
{
  public class BeToggleButton : BeAbstractButton
  {
    public BeToggleButton(BeRichText content) : base(content)
    {
    }

    public IViewableProperty<bool> IsChecked { get; } = new ViewableProperty<bool>(false);
  }
}
