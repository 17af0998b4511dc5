// Stand-in for the platform's wrapper of an asynchronous tree node's value, which may be given another value later, and
// the lifetime its row is highlighted for.
using JetBrains.Application.UI.TreeModels;

namespace JetBrains.MelbeTra.Feature.Services.Tree.Async
{
  public class WrappedNodeValue : IMeaningfulDataValueWrapper
  {
    public WrappedNodeValue(object originalValue)
    {
      OriginalValue = originalValue;
    }

    public object OriginalValue { get; set; }

    /// <summary>While it lives, the row of the value is highlighted; null when it isn't.</summary>
    public JetBrains.Lifetimes.Lifetime? HighlightedLifetime { get; set; }
  }
}
