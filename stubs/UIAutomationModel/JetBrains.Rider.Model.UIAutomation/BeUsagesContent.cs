// Stand-in for the IDE's UI automation model of the usages that a panel shows (the protocol model is not rebuilt): the
// usages grouped under their keys.
using System.Collections.Generic;

namespace JetBrains.Rider.Model.UIAutomation
{
  public class BeUsagesContent
  {
    public Dictionary<string, List<BeUsageElement>> Items { get; } = new Dictionary<string, List<BeUsageElement>>();
  }
}
