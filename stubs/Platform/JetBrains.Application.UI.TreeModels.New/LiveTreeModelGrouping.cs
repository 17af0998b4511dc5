// Stand-in for the platform's grouping of a live tree model: its name and the groups of an item, the outer first.
using System;
using System.Collections.Generic;

namespace JetBrains.Application.UI.TreeModels.New
{
  public class LiveTreeModelGrouping<TGroup>
  {
    public LiveTreeModelGrouping(string name, Func<object, IEnumerable<TGroup>> getGroups)
    {
      Name = name;
      GetGroups = getGroups;
    }

    public string Name { get; }

    public Func<object, IEnumerable<TGroup>> GetGroups { get; }
  }
}
