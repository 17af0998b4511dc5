// Stand-in for the language engine's items of the bulb menu at the caret (an engine, not rebuilt): their texts.
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Intentions.Bulbs
{
  public class IntentionsBulbItems
  {
    public IList<string> Items { get; } = new List<string>();
  }
}
