/*
 * Holds a named group of property arrays, with a Show flag stored beside the group.
 */
using JetBrains.Annotations;

namespace JetBrains.dotCover.StandaloneRunner.History.Impl
{
  internal sealed class HistoryPropertySet : IHistoryPropertySet
  {
    public bool Show { [UsedImplicitly] get; set; }
    public string Name { [UsedImplicitly] get; set; }
    public IHistoryPropertyArray[] Properties { [UsedImplicitly] get; set; }
  }
}
