// Stand-in for the platform's grouping of a tree's items: its name and its providers of groups, the outer first.
using System.Collections.Generic;

namespace JetBrains.Application.UI.TreeModels
{
  public class TreeModelGrouping<TItem>
  {
    public TreeModelGrouping(string name, params ITreeGroupProvider<TItem>[] groupProviders)
    {
      Name = name;
      GroupProviders = groupProviders;
    }

    public string Name { get; }

    public IList<ITreeGroupProvider<TItem>> GroupProviders { get; }
  }
}
