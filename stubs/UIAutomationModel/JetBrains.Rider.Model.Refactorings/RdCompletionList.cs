// Stand-in for the refactoring engine's view model of a completion list (the engine is not rebuilt): its items.
using System.Collections.Generic;

namespace JetBrains.Rider.Model.Refactorings
{
  public class RdCompletionList
  {
    public List<RdCompletionItem> Items { get; } = new List<RdCompletionItem>();
  }
}
