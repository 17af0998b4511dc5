// Stand-in for the refactoring engine's view model of a list of items to choose from (the engine is not rebuilt): the
// items, each chosen or not.
using System.Collections.Generic;

namespace JetBrains.Rider.Model.Refactorings
{
  public class RdSelectionCollection : JetBrains.Application.UI.UIAutomation.IAutomation
  {
    public RdSelectionCollection(List<RdSelectionItem> items)
    {
      Items = items;
    }

    public List<RdSelectionItem> Items { get; }
  }
}
