using System.Collections.Generic;
using System.Linq;
using JetBrains.MelbeTra.Feature.Services.CodeCompletion.Infrastructure.LookupItems;
using JetBrains.MelbeTra.Feature.Services.CodeCompletion.Infrastructure.Match;
using JetBrains.MelbeTra.Feature.Services.CodeCompletion.LookupItems;
using JetBrains.PsiFeatures.UIInteractive.Core.CodeCompletion.Lookup;
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;
using JetBrains.Util;
using JetBrains.Util.Diff;
using JetBrains.Util.Media;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Tests
{
  public class LookupTests
  {
    /// <summary>An item of the completion engine: its name, and the runs of its name against the text it inserts.</summary>
    private sealed class Item : ILookupItem
    {
      private readonly IList<DiffFragment> myInsertion;

      public Item(string name, IList<DiffFragment> insertion = null)
      {
        DisplayName = new RichText(name);
        myInsertion = insertion;
      }

      public RichText DisplayName { get; }
      public RichText DisplayTypeName => null;
      public IconId Image => null;
      public bool CanShrink => false;
      public bool Shrink() => false;
      public void Unshrink() { }
      public IList<DiffFragment> GetInsertionData() => myInsertion;
    }

    private static string Coloured(RichText text) =>
      string.Concat(text.PartTexts.Zip(text.PartStyles, (part, style) =>
        style != null && style.ForegroundColor == JetRgbaColors.Blue.ToColor() ? "[" + part + "]" : part));

    [Test]
    public void TheCharactersThatATypedPrefixMatchedAreColoured()
    {
      var item = new Item("GetValue");
      var listItem = new LookupListItem(new MatchedLookupItem(item, new MatchingResult(new[] {0, 1, 2}), 1), false, 1, JetRgbaColors.Blue);

      Assert.That(Coloured(listItem.RichText), Is.EqualTo("[Get]Value"));
      Assert.That(item.DisplayName.PartTexts, Is.EqualTo(new[] {"GetValue"}), "the item's own name is not coloured");

      // A match after text that the name inserts is coloured where it moved: "Val" typed matches "GetValue", which is
      // shown as "Get<T>Value": the match moves past the "<T>" inserted.
      var diff = new[]
      {
        new DiffFragment(DiffFragmentType.NotChanged, new TextRange(0, 3), new TextRange(0, 3)),
        new DiffFragment(DiffFragmentType.Inserted, new TextRange(3, 3), new TextRange(3, 6)),
        new DiffFragment(DiffFragmentType.NotChanged, new TextRange(3, 8), new TextRange(6, 11))
      };
      listItem = new LookupListItem(new MatchedLookupItem(new Item("Get<T>Value", diff), new MatchingResult(new[] {3, 4, 5}), 1), false, 1, JetRgbaColors.Blue);

      Assert.That(Coloured(listItem.RichText), Is.EqualTo("Get<T>[V][a][l]ue"));
    }

    [Test]
    public void AMatchInTextThatTheNameReplacesIsNotColoured()
    {
      // "V" typed matches "GetVal", which is shown as "Get<T>": the "V" is not in the name shown.
      var diff = new[]
      {
        new DiffFragment(DiffFragmentType.NotChanged, new TextRange(0, 3), new TextRange(0, 3)),
        new DiffFragment(DiffFragmentType.Modified, new TextRange(3, 6), new TextRange(3, 6))
      };
      var listItem = new LookupListItem(new MatchedLookupItem(new Item("Get<T>", diff), new MatchingResult(new[] {3}), 1), false, 1, JetRgbaColors.Blue);

      Assert.That(Coloured(listItem.RichText), Is.EqualTo("Get<T>"));
    }
  }
}
