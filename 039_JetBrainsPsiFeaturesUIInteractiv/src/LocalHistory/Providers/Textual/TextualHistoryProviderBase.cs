/*
 * Base for providers of per-file text history items. It diffs old and new line arrays into changed
 * fragments, each with up to three unchanged lines of context on either side, and filters items by
 * member, type, file or project. Fonts and the bracket provider stored here are handed to the
 * textual presenter, and the solution goes to the textual marshaller. Items are made through
 * internal virtual factory methods, so derived providers can change which item class is created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.changes;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components.Fonts;
using JetBrains.DataFlow;
using JetBrains.DocumentManagers;
using JetBrains.DocumentManagers.impl;
using JetBrains.DocumentModel;
using JetBrains.IDE;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Providers.Brackets;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.Icons;
using JetBrains.Util;
using JetBrains.Util.Diff;

#pragma warning disable 67

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Providers.Textual
{
  public abstract class TextualHistoryProviderBase : LocalHistoryProviderBase<TextHistoryItem>
  {
    protected readonly DocumentManagerOperations myDocumentManagerOperations;
    protected readonly IEditorManager myEditorManager;
    protected readonly FontsManager myFontsManager;
    protected readonly IFileTextCache myTextCache;
    /// <summary>
    /// Handed to the presenter built in CreatePresenter, together with the fonts manager.
    /// </summary>
    protected readonly LocalHistoryBracketProvider myBracketProvider;

    protected TextualHistoryProviderBase(Lifetime lifetime, ISolution solution, FontsManager fontsManager,
      IFileTextCache textCache, IEditorManager editorManager,
      IShellLocks locks, DocumentManagerOperations documentManagerOperations, ISettingsStore settingsStore,
      LocalHistoryBracketProvider bracketProvider)
      : base(lifetime, solution, locks, settingsStore)
    {
      myFontsManager = fontsManager;
      myTextCache = textCache;
      myEditorManager = editorManager;
      myDocumentManagerOperations = documentManagerOperations;
      myBracketProvider = bracketProvider;
    }

    /// <summary>
    /// Empty, so change maps produce no text items through this provider.
    /// </summary>
    public override void HandleChange(IChangeMap changeMap, ILocalHistoryManager historyManager)
    {
    }

    protected override bool IsInContext(FilterContextData context, TextHistoryItem item)
    {
      // Any FilterContext value without a case here throws, so a new member of that enum needs a
      // case.
      switch (context.Context)
      {
        case FilterContext.CurrentMember:
        case FilterContext.CurrentType:
          // Member and type filters both need a declaration range and the same file path. An item
          // matches when any of its fragments has a valid new or old range that intersects or
          // touches the declaration range.
          var declarationRange = context.DeclarationRange;
          if (!declarationRange.HasValue)
            return false;
          if (!item.PathToFile.Equals(context.File.Location))
            return false;
          var declRange = declarationRange.Value;
          // Either side counts, so a change whose new range lies outside the declaration still
          // matches through its old range. Touching the declaration's boundary is enough; the
          // ranges do not have to overlap.
          return item.Fragments.Any(fragment => fragment.NewRange.IsValid && declRange.IntersectsOrContacts(fragment.NewRange) ||
                                                fragment.OldRange.IsValid && declRange.IntersectsOrContacts(fragment.OldRange));
        case FilterContext.CurrentFile:
          return item.PathToFile.Equals(context.File.Location);
        case FilterContext.CurrentProject:
          // The project lookup runs under a read lock. The first project item found at the path
          // decides the project, so a file with no project item never matches.
          using (ReadLockCookie.Create())
          {
            var projectItem = mySolution.FindProjectItemsByLocation(item.PathToFile).FirstOrDefault();
            if (projectItem == null)
              return false;
            var project = projectItem.GetProject();
            if (project == null)
              return false;
            return project.Equals(context.Project);
          }
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    protected override ILocalHistoryMarshaller CreateMarshaller()
    {
      return new TextualHistoryMarshaller(mySolution, this);
    }

    protected override ILocalHistoryPresenter CreatePresenter()
    {
      return new TextualHistoryPresenter(myFontsManager, myBracketProvider);
    }

    /// <summary>
    /// Splits the document's current text into lines and diffs them against oldLines. Null means
    /// there was nothing to record.
    /// </summary>
    [CanBeNull]
    protected internal TextHistoryItem CreateTextHistoryItem(IDocument document, string[] oldLines,
      IProjectFile projectFile, string customDisplayName = null, bool ignoreEmptyChanges = false, bool reverted = false)
    {
      var newLines = document.GetText().SplitByNewLine();
      return CreateTextHistoryItem(newLines, oldLines, projectFile, customDisplayName, ignoreEmptyChanges, reverted);
    }

    [CanBeNull]
    public TextHistoryItem CreateTextHistoryItem(string[] newLines, string[] oldLines,
      IProjectFile projectFile, string customDisplayName = null, bool ignoreEmptyChanges = false,
      bool reverted = false)
    {
      // Lines are compared by exact string equality, so whitespace-only edits still produce
      // fragments.
      var diffFragments =
        Diff.Calc(oldLines.Length, newLines.Length, (o, n) => oldLines[o] == newLines[n]).ToArray();

      var result = new List<TextDiffFragment>();
      for (var i = 0; i < diffFragments.Length; i++)
      {
        var fragment = diffFragments[i];
        // Unchanged fragments serve only as context. Each changed fragment copies its slice of old
        // lines and its slice of new lines.
        if (fragment.Type != DiffFragmentType.NotChanged)
        {
          var oldText = new string[fragment.RangeOld.Length];
          Array.Copy(oldLines, fragment.RangeOld.StartOffset, oldText, 0, fragment.RangeOld.Length);

          var newText = new string[fragment.RangeNew.Length];
          Array.Copy(newLines, fragment.RangeNew.StartOffset, newText, 0, fragment.RangeNew.Length);

          string[] trailingContext;

          // trailingContext takes the last one to three lines of the unchanged run just before the
          // change. For example, an unchanged run of 5 lines starting at old index 10 gives 3
          // lines at indexes 12, 13 and 14.
          if (i > 0 && diffFragments[i - 1].Type == DiffFragmentType.NotChanged)
          {
            var before = diffFragments[i - 1];
            var count = before.RangeOld.Length;

            var length = Math.Min(count, 3);
            trailingContext = new string[length];
            Array.Copy(oldLines, before.RangeOld.StartOffset + count - length, trailingContext, 0, length);
          }
          else
          {
            // A change at the very start, or directly after another change, gets empty context on
            // this side.
            trailingContext = new string[0];
          }

          string[] leadingContext;

          // leadingContext takes the first one to three lines of the unchanged run just after the
          // change. For example, a run of 2 lines gives both of them. Both contexts are read from
          // oldLines.
          if (i < diffFragments.Length - 1 && diffFragments[i + 1].Type == DiffFragmentType.NotChanged)
          {
            var after = diffFragments[i + 1];
            var count = after.RangeOld.Length;

            var length = Math.Min(count, 3);
            leadingContext = new string[length];
            Array.Copy(oldLines, after.RangeOld.StartOffset, leadingContext, 0, length);
          }
          else
          {
            leadingContext = new string[0];
          }

          // Each fragment keeps the diff's own old and new ranges, which IsInContext later checks
          // against declaration ranges.
          result.Add(new TextDiffFragment(
            fragment.Type, oldText, newText, trailingContext, leadingContext, fragment.RangeOld,
            fragment.RangeNew));
        }
      }

      // When nothing changed, or when empty changes are ignored and only blank lines changed, no
      // item is made and callers get null.
      if (result.Count == 0 || ignoreEmptyChanges && result.All(f => f.OldLines.Concat(f.NewLines).All(string.IsNullOrWhiteSpace)))
        return null;

      // Each item gets a new GUID id, the current local time and the project file's location.
      // projectFile is read only here, after the empty-change check.
      return !reverted
        ? CreateTextHistoryItemInternal(Guid.NewGuid().ToString(), mySolution, projectFile.Location, result.ToArray(),
          DateTime.Now, customDisplayName)
        : CreateRevertedTextHistoryItemInternal(Guid.NewGuid().ToString(), mySolution, projectFile.Location,
          result.ToArray(),
          DateTime.Now, customDisplayName);
    }

    /// <summary>
    /// Both factory hooks are internal virtual, so derived providers can substitute their own item
    /// types. Both default isValid to true.
    /// </summary>
    internal virtual TextHistoryItem CreateTextHistoryItemInternal(string guid, ISolution solution,
      FileSystemPath location, TextDiffFragment[] fragments, DateTime timeStamp, string customDisplayName,
      bool isValid = true)
    {
      return new TextHistoryItem(guid, location, fragments, timeStamp, this, customDisplayName, isValid);
    }

    internal virtual TextHistoryItem CreateRevertedTextHistoryItemInternal(string guid, ISolution solution,
      FileSystemPath location, TextDiffFragment[] fragments, DateTime timeStamp, string customDisplayName,
      bool isValid = true)
    {
      return new RevertedTextHistoryItem(guid, location, fragments, timeStamp, this, customDisplayName, isValid);
    }

    /// <summary>
    /// A private reverted text item that holds the same data as TextHistoryItem, is marked with
    /// IRevertedHistoryItem, and shows the reset-layer themed icon.
    /// </summary>
    private class RevertedTextHistoryItem : TextHistoryItem, IRevertedHistoryItem
    {
      public RevertedTextHistoryItem(string itemId, FileSystemPath pathToFile, TextDiffFragment[] fragments,
        DateTime timeStamp,
        ILocalHistoryProvider originatingProvider, string customDisplayName = null, bool isValid = true)
        : base(itemId, pathToFile, fragments, timeStamp, originatingProvider, customDisplayName, isValid)
      {
      }

      public override IconId Image
      {
        get { return Application.UI.Options.Options.ThemedIcons.OptionsThemedIcons.ResetLayer.Id; }
      }
    }
  }
}
