/*
 * Holds a named list of string values, with an IsArray flag stored beside the list.
 */
using JetBrains.Annotations;

namespace JetBrains.dotCover.StandaloneRunner.History.Impl
{
  internal sealed class HistoryPropertyArray : IHistoryPropertyArray
  {
    public string Name { [UsedImplicitly] get; set; }
    public bool IsArray { [UsedImplicitly] get; set; }
    public string[] Values { [UsedImplicitly] get; set; }
  }
}
