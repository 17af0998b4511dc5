// Stand-in for the IDE's model of a list of rows (the IDE's UI, not rebuilt): each row's controls, the configuration,
// and the index of the row selected.
using System.Collections.Generic;
using JetBrains.Collections.Viewable;

namespace JetBrains.Rider.Model.UIAutomation
{
  public class BeTreeGrid : BeControl
  {
    public BeTreeGrid(IList<List<BeControl>> rows, TreeConfiguration configuration)
    {
      Rows = rows;
      Configuration = configuration;
    }

    public IList<List<BeControl>> Rows { get; }

    public TreeConfiguration Configuration { get; }

    public IViewableProperty<int> SelectedIndex { get; } = new ViewableProperty<int>(-1);
  }
}
