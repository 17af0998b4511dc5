/*
 * Holds a single name and value pair, plus a separate value for display as a tooltip.
 */
using JetBrains.Annotations;

namespace JetBrains.dotCover.StandaloneRunner.History.Impl
{
  internal sealed class HistoryProperty : IHistoryProperty
  {
    public string Name { [UsedImplicitly] get; set; }
    public string Value { [UsedImplicitly] get; set; }
    public string TooltipValue { [UsedImplicitly] get; set; }
  }
}
