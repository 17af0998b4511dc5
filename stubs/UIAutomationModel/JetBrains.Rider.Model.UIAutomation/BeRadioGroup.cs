// Stand-in for the IDE's model of a group of radio buttons (the IDE's UI, not rebuilt): its header, the options' texts
// and the index of the one chosen.
using System.Collections.Generic;
using JetBrains.Collections.Viewable;

namespace JetBrains.Rider.Model.UIAutomation
{
  public class BeRadioGroup : BeControl
  {
    public BeRadioGroup(string header, IList<string> options)
    {
      Header = header;
      Options = options;
    }

    public string Header { get; }

    public IList<string> Options { get; }

    public IViewableProperty<int> SelectedIndex { get; } = new ViewableProperty<int>(-1);
  }
}
