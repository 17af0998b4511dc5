/*
 * Records text edits to single files as line-based diff fragments, and implements the
 * local-history actions on them: viewing a past revision, reverting, navigating and showing a
 * diff. Every past text is rebuilt the same way. TextualHistoryRevertUtil starts from the file
 * text held in IFileTextCache and undoes the file's history items one by one, from index 0 up to
 * the chosen item, and optionally undoes that item too. The view and diff paths write the rebuilt
 * lines to temp files with unique names. Revert instead replaces the open document's text, saves
 * it and records the revert as a new history item marked as reverted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.DataFlow;
using JetBrains.DocumentManagers.impl;
using JetBrains.DocumentModel;
using JetBrains.IDE;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.TextControl;
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;
using JetBrains.Util;
using JetBrains.Util.Diff;
using JetBrains.Util.PersistentMap;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Providers.Textual
{
  /// <summary>
  /// One text change of one file, kept as the file's path plus the line diff fragments that lead
  /// from the older text to the newer one. PathToFile can change afterwards, because renames of the
  /// project file are followed.
  /// </summary>
  public class TextHistoryItem : LocalHistoryItemBase
  {
    public FileSystemPath PathToFile;

    internal TextHistoryItem(string itemId, FileSystemPath pathToFile, TextDiffFragment[] fragments, DateTime timeStamp, [NotNull] ILocalHistoryProvider originatingProvider,
      [CanBeNull] string customDisplayName = null, bool isValid = true)
      : base(itemId, 1, timeStamp, originatingProvider, customDisplayName, isValid)
    {
      PathToFile = pathToFile;
      Fragments = fragments;
    }

    public override double RevertOrder
    {
      get { return 1; }
    }

    public override IconId Image
    {
      get { return CommonThemedIcons.Edit.Id; }
    }

    /// <summary>
    /// Path equality is how the actions and the diff viewer pick this file's items out of the whole
    /// history. A renamed file still matches once HandleProjectFileChange has updated PathToFile.
    /// </summary>
    public bool IsRelatedToSameFile(TextHistoryItem other)
    {
      return PathToFile.Equals(other.PathToFile);
    }

    /// <summary>
    /// RevertSingleTextItem applies these in array order, so their order matters for restoring
    /// text.
    /// </summary>
    public TextDiffFragment[] Fragments { get; private set; }

    protected override RichText GetDisplayName()
    {
      return PathToFile.Name;
    }

    protected virtual void AppendTitle(RichText text)
    {
      text.Append(PathToFile.Name, new TextStyle(System.Drawing.FontStyle.Bold));
      text.Append(":");
    }

    public override bool ListenToProjectFileChanges
    {
      get { return true; }
    }

    /// <summary>
    /// Follows a rename or move. Only an item whose path equals the old path is touched, and
    /// nothing happens if the project file already sits at that path. The cached display name is
    /// dropped and DisplayName is announced, so bound UI picks up the new file name.
    /// </summary>
    public override void HandleProjectFileChange(IProjectFile projectFile, FileSystemPath oldFilePath)
    {
      if (!oldFilePath.Equals(PathToFile))
        return;

      var projectFileLocation = projectFile.Location;
      if (PathToFile.Equals(projectFileLocation))
        return;

      // update paths:
      PathToFile = projectFile.Location;
      myCachedDisplayName = null;
      OnPropertyChanged("DisplayName");
    }


    public override string ToString()
    {
      return String.Empty;
    }
  }

  /// <summary>
  /// Shows the file as it stood right after the chosen item. The rebuilt lines go to a new temp
  /// file that is opened in the editor, and the project file itself is left unchanged.
  /// </summary>
  [SolutionComponent]
  public class TextualHistoryViewAtRevisionAction : ViewAtRevisionActionBase<TextHistoryItem>
  {
    private readonly IShellLocks myShellLocks;
    private readonly IFileTextCache myTextCache;
    private readonly IEditorManager myEditorManager;

    public TextualHistoryViewAtRevisionAction(
      IShellLocks shellLocks,
      IFileTextCache textCache, 
      IEditorManager editorManager)
    {
      myShellLocks = shellLocks;
      myTextCache = textCache;
      myEditorManager = editorManager;
    }

    protected override bool IsAvailable(TextHistoryItem item, ILocalHistoryManager historyManager)
    {
      return true;
    }

    protected override void Execute(TextHistoryItem item, ILocalHistoryManager historyManager)
    {
      int indexOfItem;
      // indexOfItem is the item's position in this file's history list. With includeCurrentItem
      // false, only the entries before that position are undone, so the item's own change stays
      // applied.
      var historyAfterItem = LocalHistoryUtil.GetHistoryBefore<TextHistoryItem>(item, (x, y) => x.IsRelatedToSameFile(y), historyManager, out indexOfItem);
      var documentLines = TextualHistoryRevertUtil.RestoreDocumentLines(myTextCache, item, historyAfterItem, indexOfItem, includeCurrentItem: false);

      // The GUID prefix keeps names unique, so two views of the same item never overwrite each
      // other. The HH_mm_ss__dd_MM_yyyy timestamp and the original extension keep the file
      // recognisable.
      var fileName = string.Format("{0}_{1}{2}", Guid.NewGuid(), item.TimeStamp.ToString("HH_mm_ss__dd_MM_yyyy"), item.PathToFile.ExtensionWithDot);
      var fullName = Path.Combine(Path.GetTempPath(), fileName);

      // FileMode.Create truncates any file of the same name. Because every line goes through
      // WriteLine, the temp file ends with a line break that the rebuilt lines do not carry.
      using (var file = new FileStream(fullName, FileMode.Create, FileAccess.Write))
      {
        var stream = new StreamWriter(file);
        foreach (var line in documentLines)
          stream.WriteLine(line);
        stream.Flush();
        stream.Close();
      }

      var path = FileSystemPath.Parse(fullName);
      // Opening runs in a queued read-lock action, after this method has returned. The temp path
      // is passed to IgnorePath before the editor opens it.
      myShellLocks.QueueReadLock("ViewingAtRevision", () =>
      {
        historyManager.IgnorePath(path);
        myEditorManager.OpenFile(path, OpenFileOptions.DefaultActivate);
      });
    }
  }

  /// <summary>
  /// Reverts the file to its state right after the chosen item: every entry before it in the file's
  /// history is undone, but the item itself is kept.
  /// </summary>
  [SolutionComponent]
  public class TextualHistoryRevertToRevisionAction : TextualHistoryRevertActionBase
  {
    public TextualHistoryRevertToRevisionAction(Lifetime lifetime, ISolution solution, IFileTextCache cache, IEditorManager editorManager, IShellLocks locks, DocumentManagerOperations documentManagerOperations, LocalHistoryExpectedChangeManager expectedChangeManager)
      : base(lifetime, solution, cache, editorManager, locks, documentManagerOperations, expectedChangeManager) {}

    public override string Name
    {
      get { return "Revert To Revision"; }
    }

    protected override bool IncludeCurrentItem
    {
      get { return false; }
    }
  }

  /// <summary>
  /// Undoes the chosen item's own change. Its availability check limits this to the entry at index
  /// 0.
  /// </summary>
  public class TextualHistoryRevertAction : TextualHistoryRevertActionBase
  {
    public TextualHistoryRevertAction(Lifetime lifetime, ISolution solution, IFileTextCache cache, IEditorManager editorManager, IShellLocks locks, DocumentManagerOperations documentManagerOperations, LocalHistoryExpectedChangeManager expectedChangeManager)
      : base(lifetime, solution, cache, editorManager, locks, documentManagerOperations, expectedChangeManager) {}

    /// <summary>
    /// Offered only when the item sits at index 0 of the file's history. With includeCurrentItem
    /// true, RestoreDocumentLines then loops once and undoes exactly that entry.
    /// </summary>
    protected override bool IsAvailable(TextHistoryItem item, ILocalHistoryManager historyManager)
    {
      if (!base.IsAvailable(item, historyManager))
        return false;

      int indexOfItem;
      LocalHistoryUtil.GetHistoryAfter<TextHistoryItem>(item, (x, y) => x.IsRelatedToSameFile(y), historyManager, out indexOfItem);
      return indexOfItem == 0;
    }

    protected override bool IncludeCurrentItem
    {
      get { return true; }
    }
  }

  /// <summary>
  /// Shared revert logic. Subclasses choose through IncludeCurrentItem whether the selected item's
  /// own change is undone as well.
  /// </summary>
  public class TextualHistoryRevertActionBase : RevertActionBase<TextHistoryItem>
  {
    private readonly ISolution mySolution;
    private readonly IFileTextCache myCache;
    private readonly IEditorManager myEditorManager;
    private readonly DocumentManagerOperations myDocumentManagerOperations;
    private readonly LocalHistoryExpectedChangeManager myExpectedChangeManager;

    public TextualHistoryRevertActionBase(Lifetime lifetime, ISolution solution, IFileTextCache cache, IEditorManager editorManager, IShellLocks locks, DocumentManagerOperations documentManagerOperations, LocalHistoryExpectedChangeManager expectedChangeManager)
      : base(locks, lifetime)
    {
      mySolution = solution;
      myCache = cache;
      myEditorManager = editorManager;
      myDocumentManagerOperations = documentManagerOperations;
      myExpectedChangeManager = expectedChangeManager;
    }

    protected override bool IsAvailable(TextHistoryItem item, ILocalHistoryManager historyManager)
    {
      if (!base.IsAvailable(item, historyManager))
        return false;
      // Undoing the item itself is allowed at any index here; TextualHistoryRevertAction checks its
      // own index.
      if (IncludeCurrentItem)
        return true;

      int indexOfItem;
      LocalHistoryUtil.GetHistoryBefore<TextHistoryItem>(item, (x, y) => x.IsRelatedToSameFile(y), historyManager, out indexOfItem);
      // Index 0 means there are no newer entries to undo before this one.
      return indexOfItem > 0;
    }

    /// <summary>
    /// The file must be a project item, because it is opened as a project file and reported to the
    /// expected-change manager. If none is found, a message goes to errorList and null is returned
    /// before anything is changed.
    /// </summary>
    protected override ILocalHistoryItem DoRevert(TextHistoryItem item, bool includeCurrentItem, ILocalHistoryManager historyManager, ICollection<string> errorList)
    {
      var projectFile = mySolution.FindProjectItemsByLocation(item.PathToFile).OfType<IProjectFile>().FirstOrDefault();
      if (projectFile == null)
      {
        errorList.Add("Failed to find the corresponding project item");
        return null;
      }

      int indexOfItem;
      var historyAfterItem = LocalHistoryUtil.GetHistoryBefore<TextHistoryItem>(item, (x, y) => x.IsRelatedToSameFile(y), historyManager, out indexOfItem);
      var documentLines = TextualHistoryRevertUtil.RestoreDocumentLines(myCache, item, historyAfterItem, indexOfItem, includeCurrentItem);

      // The document is changed through an opened editor. If no text control comes back, the
      // revert stops with null and the document, the history and the disk stay as they were.
      var textControl = myEditorManager.OpenProjectFile(projectFile, OpenFileOptions.DefaultActivate);
      if (textControl == null)
        return null;

      var document = textControl.Document;
      // The text as it was before the revert is kept, so the new history item can describe the
      // revert as a diff from it to the restored text.
      var previousDocumentLines = document.GetText().SplitByNewLine();

      // The whole text is swapped in one edit, with lines joined by Environment.NewLine. This
      // happens under a write lock and after the document is made writable.
      using (WriteLockCookie.Create())
      using (document.EnsureWritable())
      {
        document.ReplaceText(new TextRange(0, document.GetTextLength()), documentLines.AggregateString(Environment.NewLine));
      }

      // The expected change is registered before the save, so the file write that the save causes
      // is already announced when it happens.
      myExpectedChangeManager.ExpectChangesInProjectFile(projectFile);
      myDocumentManagerOperations.SaveDocument(document);

      // The cast throws InvalidCastException if the item came from a provider that is not a
      // TextualHistoryProviderBase.
      var textualHistoryProvider = (TextualHistoryProviderBase) item.OriginatingProvider;
      // The revert becomes its own history item, marked as a revert, so that it can itself be reverted
      // back.
      var undoItem = textualHistoryProvider.CreateTextHistoryItem(document, previousDocumentLines, projectFile, LocalHistoryUtil.RevertDisplayName(item), reverted: true);

      // Every entry in the per-file history list fetched above is marked invalid, whatever its
      // index.
      foreach (var undoneItem in historyAfterItem)
        undoneItem.Invalidate();

      return undoItem;
    }
  }

    /// <summary>
    /// Opens the item's file through LocalHistoryUtil. It is offered for every text item.
    /// </summary>
    [SolutionComponent]
  public class TextualHistoryNavigateAction : NavigateActionBase<TextHistoryItem>
  {
    private readonly ISolution mySolution;
    private readonly IShellLocks myShellLocks;
    private readonly IEditorManager myEditorManager;

    public TextualHistoryNavigateAction(ISolution solution, IShellLocks shellLocks, IEditorManager editorManager)
    {
      mySolution = solution;
      myShellLocks = shellLocks;
      myEditorManager = editorManager;
    }

    protected override bool IsAvailable(TextHistoryItem item, ILocalHistoryManager historyManager)
    {
      return true;
    }

    protected override void Execute(TextHistoryItem item, ILocalHistoryManager historyManager)
    {
      LocalHistoryUtil.NavigateToFile(item.PathToFile, mySolution, myShellLocks, myEditorManager);
    }
  }

  /// <summary>
  /// Hands the item to a diff viewer component of type TDiffViewer. The action is offered only when
  /// the solution provides one, and Execute looks it up again and does nothing if the lookup comes
  /// back null.
  /// </summary>
  public abstract class TextualHistoryViewAsDiffActionBase<TDiffViewer> : ViewAsDiffActionBase<TextHistoryItem>
    where TDiffViewer : class, ILocalHistoryDiffViewer
  {
    private readonly ISolution mySolution;
    private readonly IFileTextCache myCache;

    protected TextualHistoryViewAsDiffActionBase(ISolution solution, IFileTextCache cache)
    {
      mySolution = solution;
      myCache = cache;
    }

    protected override bool IsAvailable(TextHistoryItem tItem, ILocalHistoryManager historyManager)
    {
      var viewer = mySolution.TryGetComponent<TDiffViewer>();
      return viewer != null;
    }

    protected override void Execute(TextHistoryItem item, ILocalHistoryManager historyManager)
    {
      var viewer = mySolution.TryGetComponent<TDiffViewer>();
      if (viewer == null)
        return;

      viewer.OpenAsDiff(item);
    }
  }

  /// <summary>
  /// Rebuilds the text before and after one item as two temp files and passes their paths to
  /// DiffFiles, which derived viewers implement.
  /// </summary>
  public abstract class LocalHistoryDiffViewerBase
  {
    protected ILocalHistoryManager myHistoryManager;
    protected IFileTextCache myTextCache;

    protected abstract void DiffFiles(string fileBeforeChange, string fileAfterChange);

    protected LocalHistoryDiffViewerBase(ILocalHistoryManager historyManager, IFileTextCache textCache)
    {
      myHistoryManager = historyManager;
      myTextCache = textCache;
    }

    public void OpenAsDiff(TextHistoryItem item)
    {
      int index;
      // This list comes from GetHistoryAfter. Both restores share the same list and index and
      // differ only in whether the item itself is undone.
      var historyAfterItem = LocalHistoryUtil.GetHistoryAfter(item, (x, y) => x.IsRelatedToSameFile(y), myHistoryManager, out index);

      // For an item at index 2, the after file undoes entries 0 and 1, and the before file undoes
      // entries 0 to 2.
      var fileAfterChange = RestoreFile(item, historyAfterItem, index, "after", includeCurrentItem: false);
      var fileBeforeChange = RestoreFile(item, historyAfterItem, index, "before", includeCurrentItem: true);

      DiffFiles(fileBeforeChange, fileAfterChange);
    }

    /// <summary>
    /// Uses the same temp file naming as the view-at-revision action, with the tag ("before" or
    /// "after") in front of the GUID, and returns the full path.
    /// </summary>
    private string RestoreFile(TextHistoryItem item, TextHistoryItem[] historyAfterItem, int currentItemIndex, string tag, bool includeCurrentItem)
    {
      var documentLines = TextualHistoryRevertUtil.RestoreDocumentLines(myTextCache, item, historyAfterItem, currentItemIndex, includeCurrentItem);

      var fileName = string.Format("{0}_{1}_{2}{3}", tag, Guid.NewGuid(), item.TimeStamp.ToString("HH_mm_ss__dd_MM_yyyy"), item.PathToFile.ExtensionWithDot);
      var fullName = Path.Combine(Path.GetTempPath(), fileName);

      using (var file = new FileStream(fullName, FileMode.Create, FileAccess.Write))
      {
        var stream = new StreamWriter(file);
        foreach (var line in documentLines)
          stream.WriteLine(line);
        stream.Flush();
        stream.Close();
      }

      return fullName;
    }
  }

  public static class TextualHistoryRevertUtil
  {
    /// <summary>
    /// Undoes items in list order, starting from the stored text. The list must therefore be
    /// ordered so that each entry applies to the text left by undoing the ones before it, newest
    /// first. The loop runs currentItemIndex times, or once more with includeCurrentItem: index 3
    /// undoes entries 0-2, or 0-3. If no text is stored, an empty array comes back.
    /// </summary>
    public static string[] RestoreDocumentLines(IFileTextCache cache, TextHistoryItem item, TextHistoryItem[] fullHistoryForProjectFile, int currentItemIndex, bool includeCurrentItem)
    {
      var currentText = cache.GetStoredText(item.PathToFile);
      if (currentText == null)
        return new string[0];
      
      var documentLines = currentText.SplitByNewLine();

      for (int i = 0; i < (includeCurrentItem ? currentItemIndex + 1 : currentItemIndex); i++)
      {
        var itemToRevert = fullHistoryForProjectFile[i];
        documentLines = RevertSingleTextItem(itemToRevert, documentLines);
      }

      return documentLines;
    }

    /// <summary>
    /// Undoes one item by walking its fragments in order, each step building a fresh array.
    /// NotChanged fragments leave the lines as they are, and an unknown fragment type throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static string[] RevertSingleTextItem(TextHistoryItem item, string[] documentLines)
    {
      int maxLengthDiffDueToRevertForItem = 0;
      foreach (var fragment in item.Fragments)
      {
        switch (fragment.FragmentType)
        {
          case DiffFragmentType.NotChanged:
            // nothing to do really
            continue;

          case DiffFragmentType.Inserted:
            // Undoes an insertion by cutting out the inserted lines, which stand where the old text
            // has its place now that the earlier fragments are undone. For 10 lines and 2 lines
            // inserted at 3, the result has 8 lines, where lines 0-2 stay and lines 5-9 move down to 3-7.
            var inserted = TextRange.FromLength(fragment.OldRange.StartOffset, fragment.NewRange.Length);
            string[] restoredFileLinesArray1 = new string[documentLines.Length - inserted.Length];
            for (int i = 0; i < documentLines.Length; i++)
            {
              if (i < inserted.StartOffset)
                restoredFileLinesArray1[i] = documentLines[i];
              else if (i >= inserted.StartOffset && i < inserted.EndOffset)
                continue;
              else
                restoredFileLinesArray1[i - inserted.Length] = documentLines[i];
            }
            maxLengthDiffDueToRevertForItem += restoredFileLinesArray1.Length - documentLines.Length;
            documentLines = restoredFileLinesArray1;
            continue;
          
          case DiffFragmentType.Deleted:
            string[] restoredFileLinesArray2 = new string[documentLines.Length + fragment.OldRange.Length];
            for (int i = 0; i < restoredFileLinesArray2.Length; i++)
            {
              if (i < fragment.OldRange.StartOffset)
                restoredFileLinesArray2[i] = documentLines[i];
              else if (i >= fragment.OldRange.StartOffset && i < fragment.OldRange.EndOffset)
                restoredFileLinesArray2[i] = fragment.OldLines[i - fragment.OldRange.StartOffset];
              else
                restoredFileLinesArray2[i] = documentLines[i - fragment.OldRange.Length];
            }
            maxLengthDiffDueToRevertForItem += restoredFileLinesArray2.Length - documentLines.Length;
            documentLines = restoredFileLinesArray2;
            continue;

          // Swaps the new lines, at the old text's place, back for OldLines. The array size changes by
          // the difference in line counts, so 3 new lines replaced by 1 old line shrinks 10 lines to 8.
          case DiffFragmentType.Modified:
            var newFragmentLinesCount = fragment.NewLines.Length;
            var oldFragmentLinesCount = fragment.OldLines.Length;
            var numberOfChangedLines = newFragmentLinesCount - oldFragmentLinesCount;
            var previousLineArray = new string[documentLines.Length - numberOfChangedLines];
            var index1 = fragment.OldRange.StartOffset;
            // Three copies: the lines before the fragment, then OldLines, then the lines following
            // the NewLines block, which starts at index1 + newFragmentLinesCount in the current
            // array.
            Array.Copy(documentLines, 0, previousLineArray, 0, index1);
            var index2 = index1 + oldFragmentLinesCount;
            Array.Copy(fragment.OldLines, 0, previousLineArray, index1, oldFragmentLinesCount);
            Array.Copy(documentLines, index1 + newFragmentLinesCount, previousLineArray, index2, documentLines.Length - index1 - newFragmentLinesCount);
            maxLengthDiffDueToRevertForItem += previousLineArray.Length - documentLines.Length;
            documentLines = previousLineArray;
            continue;

          default:
            throw new ArgumentOutOfRangeException();
        }
      }
      return documentLines;
    }
  }
}
