// Stand-in for the IDE's model of a label (the IDE's UI, not rebuilt): its text, a header's or not.
using JetBrains.Collections.Viewable;

namespace JetBrains.Rider.Model.UIAutomation
{
  public class BeLabel : BeControl
  {
    public BeLabel(string text, bool isHeader = false)
    {
      Text.Value = text;
      IsHeader = isHeader;
    }

    public IViewableProperty<string> Text { get; } = new ViewableProperty<string>();

    public bool IsHeader { get; }
  }
}
