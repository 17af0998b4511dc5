/*
 * A lookup list row that wraps either a completion item or fixed name and type texts, and builds
 * its display rich text lazily. The name text is the item's display name with matched characters
 * coloured, and the type text is a copy of its type name. Both are cached, and the caches are
 * cleared when the match changes or the item shrinks or unshrinks, so the next read rebuilds them.
 * When the item supplies insertion data, matched indices are remapped through that diff before
 * colouring.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.MelbeTra.Feature.Services.CodeCompletion.Infrastructure.LookupItems;
using JetBrains.MelbeTra.Feature.Services.CodeCompletion.Infrastructure.Match;
using JetBrains.MelbeTra.Feature.Services.CodeCompletion.LookupItems;
using JetBrains.UI.Avalon.TableList;
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;
using JetBrains.Util.Diff;
using JetBrains.Util.Logging;
using JetBrains.Util.Media;

namespace JetBrains.PsiFeatures.UIInteractive.Core.CodeCompletion.Lookup
{
  public class LookupListItem : IListItemDescriptor
  {
    #region ~characteristics~

    private readonly IconId myImage;
    [CanBeNull] private RichText myNameText;
    [CanBeNull] private RichText myTypeText;
    private readonly ILookupItem myItem;
    [Obsolete("Should not be there")]
    private readonly bool myHighlightNewItems;
    private readonly JetRgbaColor myMatchingColor = JetRgbaColors.Blue;
    public int MyMultiplier { get; }
    [Obsolete("Should not be there")]
    public int SessionMultiplier { get; set; }
    private MatchingResult myMatchingResult;

    /// <summary>
    /// Only item-backed rows drop their cached name, so RichText recolours on its next read; rows
    /// built from fixed texts have no item to rebuild from and keep their text.
    /// </summary>
    public MatchingResult MatchingResult
    {
      set
      {
        myMatchingResult = value;
        if (myItem != null)
          myNameText = null;
      }
    }

    #endregion

    #region ~interface stuff~

    /// <summary>
    /// A null cache makes this call FormatName; the result is stored until a match change, shrink
    /// or unshrink clears it.
    /// </summary>
    public RichText RichText => myNameText ?? (myNameText = FormatName(myItem, myMatchingResult, myMatchingColor));

    public object Tag => myItem;

    public IconId Image => myImage;

    public RichText TypeText
    {
      get
      {
        // An item without a type name yields an empty RichText, so this getter does not return
        // null.
        if (myTypeText == null)
          if (myItem != null)
            myTypeText = FormatType(myItem) ?? new RichText();
          else
            myTypeText = new RichText();

        return myTypeText;
      }
    }

    #endregion

    #region ~ctors~
    /// <summary>
    /// With no item, the shrink methods and Highlight do nothing and return false.
    /// </summary>
    public LookupListItem([NotNull] RichText nameText, [NotNull] RichText typeText)
    {
      myItem = null;
      myImage = null;
      myMatchingResult = null;

      myNameText = nameText ?? throw new ArgumentNullException(nameof(nameText));
      myTypeText = typeText ?? throw new ArgumentNullException(nameof(typeText));
    }

    public LookupListItem(MatchedLookupItem item, bool highlightNewItems, int sessionMultiplier,
      JetRgbaColor matchingColor)
    {
      myItem = item.LookupItem;
      myImage = item.LookupItem.Image;
      myMatchingResult = item.Match;
      myMatchingColor = matchingColor;
      myHighlightNewItems = highlightNewItems;
      MyMultiplier = item.Multiplier;
      SessionMultiplier = sessionMultiplier;

      // Evaluates DisplayName once during construction; the value is kept alive only for this
      // call.
      GC.KeepAlive(item.LookupItem.DisplayName);
    }

    #endregion

    #region ~stuff~

    /// <summary>
    /// Unshrink is called unconditionally for item-backed rows, and both caches are cleared so the
    /// full texts are rebuilt.
    /// </summary>
    public void CancelShrink()
    {
      if (myItem == null)
        return;

      // have to unshrink everything to ensure consistency with search
      myItem.Unshrink();
      myNameText = null;
      myTypeText = null;
    }

    public bool Shrink()
    {
      if (myItem == null)
        return false;

      // If the item did not shrink, the caches are kept and false is returned.
      bool result = myItem.Shrink();
      if (!result)
        return false;

      myNameText = null;
      myTypeText = null;
      return true;
    }


    public bool CanShrink => myItem != null && myItem.CanShrink;

    /// <summary>
    /// For example, session and item multipliers both 3 give true, while equal multipliers of 1
    /// never highlight.
    /// </summary>
    public bool Highlight()
    {
      return myItem != null && myHighlightNewItems && SessionMultiplier == MyMultiplier && SessionMultiplier > 1;
    }

    public ILookupItem LookupItem => myItem;

    public override string ToString()
    {
      return RichText.Text;
    }

    private static void HighlightMatchingSymbols([NotNull] MatchingResult matchingResult, [NotNull] RichText richText,
      JetRgbaColor matchingColor, [CanBeNull] IList<DiffFragment> diff)
    {
      try
      {
        if (diff != null)
        {
          // Can't highlight everything now since diff is something we can't trust. Highlight only what is present in both old and new strings
          foreach (int index in matchingResult.MatchedIndices)
          {
            // The accumulator restarts for each matched index. For example, for index 4, an
            // Inserted fragment whose new range has length 2 adds 2; a following unchanged
            // fragment whose old range contains 4 then colours position 6.
            int substitutionsAccum = 0;
            var newInd = index;
            foreach (var fragment in diff)
            {
              if (fragment.Type == DiffFragmentType.NotChanged)
              {
                // An index that no unchanged fragment contains is never coloured.
                if (!fragment.RangeOld.Contains(newInd)) continue;
                newInd += substitutionsAccum;
                // Only an index inside an equal fragment is coloured.
                richText.SetForeColor(matchingColor, newInd, 1);
                break;
              }
              // We don't need to touch this if any of the parts is insertion part of the diff
              // But we need to compensate index shift if any of the parts is substitution part of the diff
              if (fragment.Type == DiffFragmentType.Inserted)
                substitutionsAccum += fragment.RangeNew.Length;
            }
          }
        }
        else
        {
          // Without a diff, each range taken from the matched indices is coloured in one call.
          foreach (var range in matchingResult.MatchedIndices.GetRangesEnumerator())
          {
            richText.SetForeColor(matchingColor, range.StartOffset, range.Length);
          }
        }
      }
      catch (Exception e)
      {
        // A failure is logged, and any colour already applied stays.
        Logger.LogException(e);
      }
    }

    [NotNull]
    private static RichText FormatName([NotNull] ILookupItem item, [CanBeNull] MatchingResult matchingResult,
      JetRgbaColor matchingColor)
    {
      // The clone is coloured, so the item's own DisplayName keeps its colours.
      var itemText = item.DisplayName.Clone();
      if (matchingResult != null)
      {
        // The insertion data serves as the diff between the matched text and the displayed text.
        var insertionData = item.GetInsertionData();
        try
        {
          HighlightMatchingSymbols(matchingResult, itemText, matchingColor, insertionData);
        }
        catch (Exception e)
        {
          Logger.LogException(e);
        }
      }

      return itemText;
    }

    [CanBeNull]
    private static RichText FormatType([NotNull] ILookupItem item)
    {
      // Returns null when the item has no type name; TypeText then substitutes an empty text.
      return item.DisplayTypeName?.Clone();
    }

    #endregion
  }
}
