/*
 * Supplies the text-history filter, persistence and UI. The marshaller writes each TextHistoryItem
 * as its file path, a count-prefixed list of diff fragments and the timestamp. It reads them back
 * in the same order and hands them to the provider's normal or reverted factory. The presenter
 * shows one item's fragments, or for a selection groups the items by file and shows each file's
 * merged fragments under a header.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using JetBrains.Application.UI.Components.Fonts;
using JetBrains.DataFlow;
using JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Providers.Brackets;
using JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.UI;
using JetBrains.ProjectModel;
using JetBrains.UI.Icons;
using JetBrains.Util;
using JetBrains.Util.Diff;
using JetBrains.Util.PersistentMap;
using JetBrains.Application.UI.Icons;
using Orientation = System.Windows.Controls.Orientation;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Providers.Textual
{
  /// <summary>
  /// Used for filtering only text items
  /// </summary>
  [SolutionComponent]
  public class TextualHistoryFilter : LocalHistoryFilterForSpecificItem<TextHistoryItem>
  {
    public TextualHistoryFilter(Lifetime lifetime, ISolution solution, Application.Settings.ISettingsStore settingsStore)
      : base(lifetime, solution, settingsStore) {}

    public override string Name
    {
      get { return "Text changes"; }
    }

    public override IconId Icon
    {
        get { return JetBrains.Application.UI.Icons.CommonThemedIcons.CommonThemedIcons.Edit.Id; }
    }

    /// <summary>
    /// Text items are shown or hidden according to the ShowTextualChanges setting.
    /// </summary>
    protected override Expression<Func<LocalHistorySettingsKey, bool>> SettingsExpression
    {
      get { return key => key.ShowTextualChanges; }
    }
  }

  public class TextualHistoryMarshaller : LocalHistoryMarshallerBase<TextHistoryItem, TextualHistoryProviderBase>
  {
    private readonly ISolution mySolution;

    public TextualHistoryMarshaller(ISolution solution, TextualHistoryProviderBase provider)
      : base(provider)
    {
      mySolution = solution;
    }

    /// <summary>
    /// The write order here is the record layout that Unmarshal reads back, so both sides must
    /// change together or stored history can no longer be read. Each fragment stores its type as
    /// the enum name, then four range offsets, then OldLines, NewLines, LinesBefore and LinesAfter,
    /// each preceded by its count.
    /// </summary>
    protected override void Marshal(TextHistoryItem item, UnsafeWriter writer, ILocalHistoryManager localHistoryManager)
    {
      writer.Write(item.PathToFile.FullPath);

      writer.Write(item.Fragments.Length);
      foreach (var fragment in item.Fragments)
      {
        // The type is stored by name, so on reading a renamed enum member makes Enum.Parse throw.
        writer.Write(fragment.FragmentType.ToString());
        writer.Write(fragment.OldRange.StartOffset);
        writer.Write(fragment.OldRange.EndOffset);
        writer.Write(fragment.NewRange.StartOffset);
        writer.Write(fragment.NewRange.EndOffset);
      
        writer.Write(fragment.OldLines.Length);
        foreach (var oldLine in fragment.OldLines)
          writer.Write(oldLine);
      
        writer.Write(fragment.NewLines.Length);
        foreach (var newLine in fragment.NewLines)
          writer.Write(newLine);
      
        writer.Write(fragment.LinesBefore.Length);
        foreach (var lineBefore in fragment.LinesBefore)
          writer.Write(lineBefore);
      
        writer.Write(fragment.LinesAfter.Length);
        foreach (var lineAfter in fragment.LinesAfter)
          writer.Write(lineAfter);
      }

      LocalHistoryUtil.MarshalDateTime(writer, item.TimeStamp);
    }

    protected override TextHistoryItem Unmarshal(UnsafeReader reader, string itemId, ILocalHistoryManager localHistoryManager, bool reverted, bool isValid, string customDisplayName)
    {
      var fileLocation = reader.ReadString();
      var filePath = FileSystemPath.TryParse(fileLocation);
      // A path that cannot be parsed yields null, and the rest of the record is left unread.
      if (filePath.IsEmpty)
        return null;

      var fragmentsLength = reader.ReadInt32();
      var fragments = new TextDiffFragment[fragmentsLength];
      for (int i = 0; i < fragmentsLength; i++)
      {
        // Enum.Parse throws ArgumentException for a name that is not a DiffFragmentType member.
        var fragmentType = (DiffFragmentType) Enum.Parse(typeof (DiffFragmentType), reader.ReadString());

        var oldStartOffset = reader.ReadInt32();
        var oldEndOffset = reader.ReadInt32();
        var newStartOffset = reader.ReadInt32();
        var newEndOffset = reader.ReadInt32();

        var oldLineCount = reader.ReadInt32();
        var oldLines = new string[oldLineCount];

        for (int j = 0; j < oldLineCount; j++)
          oldLines[j] = reader.ReadString();

        var newLineCount = reader.ReadInt32();
        var newLines = new string[newLineCount];

        for (int j = 0; j < newLineCount; j++)
          newLines[j] = reader.ReadString();

        var linesBeforeCount = reader.ReadInt32();
        var linesBefore = new string[linesBeforeCount];

        for (int j = 0; j < linesBeforeCount; j++)
          linesBefore[j] = reader.ReadString();

        var linesAfterCount = reader.ReadInt32();
        var linesAfter = new string[linesAfterCount];

        for (int j = 0; j < linesAfterCount; j++)
          linesAfter[j] = reader.ReadString();

        // The ranges are rebuilt from the stored start and end offsets, so a fragment comes back
        // with the same line positions that RevertSingleTextItem relies on.
        fragments[i] = new TextDiffFragment(fragmentType, oldLines, newLines, linesBefore, linesAfter, new TextRange(oldStartOffset, oldEndOffset), new TextRange(newStartOffset, newEndOffset));
      }

      var date = LocalHistoryUtil.UnmarshalDateTime(reader);

      // The reverted flag, read by the base, picks the factory, so a revert item is still marked
      // as one after reloading.
      if (reverted)
        return myProvider.CreateRevertedTextHistoryItemInternal(itemId, mySolution, filePath, fragments, date, customDisplayName, isValid);

      return myProvider.CreateTextHistoryItemInternal(itemId, mySolution, filePath, fragments, date, customDisplayName, isValid);
    }
  }

  public class TextualHistoryPresenter : LocalHistoryPresenterBase<TextHistoryItem>
  {
    private readonly FontsManager myFontsManager;
    private readonly LocalHistoryBracketProvider myBracketProvider;

    public TextualHistoryPresenter(FontsManager fontsManager, LocalHistoryBracketProvider bracketProvider)
    {
      myFontsManager = fontsManager;
      myBracketProvider = bracketProvider;
    }

    /// <summary>
    /// A single item shows only its own fragments.
    /// </summary>
    protected override Control BuildView(TextHistoryItem item, ILocalHistoryDisplay display)
    {
      return new TextualHistoryItemView(item.Fragments, display);
    }

    protected override FrameworkElement BuildViewForMultipleItems(System.Collections.Generic.IEnumerable<TextHistoryItem> items, ILocalHistoryDisplay display, ILocalHistoryManager historyManager)
    {
      // Keys are lower-cased full paths, so items whose paths differ only in letter case fall into
      // one group.
      var textItemsMappedByLowerCaseFilePath = items.MapDictionary(a => a.PathToFile.FullPath.ToLowerInvariant());

      var stackPanel = new StackPanel() { Orientation = Orientation.Vertical, HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };
      foreach (var itemList in textItemsMappedByLowerCaseFilePath)
      {
        // Each file's items are ordered by TopoSort, comparing their timestamps, and their
        // fragments are joined in that order into one view. The header names the file of the first
        // item and gets a fresh GUID as its id.
        var textItems = itemList.Value.TopoSort((x, y) => (int?) x.TimeStamp.CompareTo(y.TimeStamp));

        var fragmentList = new System.Collections.Generic.List<TextDiffFragment>();
        fragmentList.AddRange(textItems.SelectMany(a => a.Fragments));

        var bracketItem = myBracketProvider.CreateBracketItem(Guid.NewGuid().ToString(), string.Format("Contents of '{0}' have been changed", textItems.First().PathToFile.Name), 1);
        stackPanel.Children.Add(new LocalHistoryItemView(bracketItem, historyManager, display, null));
        stackPanel.Children.Add(new TextualHistoryItemView(fragmentList.ToArray(), display));
      }
      return stackPanel;
    }

    public override string RevertCommandHeader
    {
      get { return "Revert to Revision"; }
    }
  }
}
