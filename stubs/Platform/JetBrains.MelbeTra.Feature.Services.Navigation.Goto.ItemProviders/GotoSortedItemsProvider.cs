// Stand-in for the go-to engine's provider of a popup's items from a fixed set: the items that match the text typed
// (every item when none is typed), in the order given, at most the limit, each presented; the count of those skipped
// is told under its noun.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.UI.Controls.JetPopupMenu.Detail;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.Text;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ItemProviders
{
  public abstract class GotoSortedItemsProvider<TItem>
  {
    /// <summary>The noun the count of skipped items is told with; null: not told.</summary>
    protected string SkippedItemsNoun { get; private set; }

    /// <summary>The count of matching items left out by the limit last time.</summary>
    public int SkippedItemsCount { get; private set; }

    protected void SetShowSkippedItemsCount(string noun) => SkippedItemsNoun = noun;

    protected abstract bool Matches(IIdentifierMatcher identifierMatcher, TItem item);

    protected abstract IEnumerable<TItem> ProvideItems();

    protected abstract PresentableGotoItem Describe(TItem item, IIdentifierMatcher identifierMatcher);

    public virtual OccurrencePresentationOptions GetPresentationOptions() => new OccurrencePresentationOptions();

    /// <summary>Hands the matching items, presented, to the consumer; false when it refused them.</summary>
    public bool ConsumePresentableItems(GotoItemsProviderModel model, int limit, Func<IEnumerable<PresentableGotoItem>, AddItemsBehavior, bool> consumer)
    {
      var matcher = new SubstringMatcher(model.FilterString);
      var matching = ProvideItems().Where(item => Matches(matcher, item)).ToList();
      SkippedItemsCount = Math.Max(0, matching.Count - limit);
      return consumer(matching.Take(limit).Select(item => Describe(item, matcher)).ToList(), AddItemsBehavior.Replace);
    }

    /// <summary>Matches an identifier that holds the text typed, ignoring case.</summary>
    private sealed class SubstringMatcher : IIdentifierMatcher
    {
      private readonly string myFilter;

      public SubstringMatcher(string filter) => myFilter = filter ?? string.Empty;

      public bool Matches(string identifier) => (identifier ?? string.Empty).IndexOf(myFilter, StringComparison.OrdinalIgnoreCase) >= 0;
    }
  }
}
