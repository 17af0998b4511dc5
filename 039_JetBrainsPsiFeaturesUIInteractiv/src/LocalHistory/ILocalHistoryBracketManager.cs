using JetBrains.DataFlow;
using JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Providers.Brackets;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory
{
  /// <summary>Holds the items recorded while a bracket is open, and gives them as one item when it closes.</summary>
  public interface ILocalHistoryBracketManager
  {
    ISignal<Pair<string, ILocalHistoryItem[]>> BracketedItemAvailable { get; }

    bool HasActiveBracket();

    void RegisterBracket(LocalHistoryBracket bracket);

    void DisposeBracket(LocalHistoryBracket bracket);

    void RegisterItem(ILocalHistoryItem item);
  }
}
