using System;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.changes;
using JetBrains.Application.Progress;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.DocumentManagers;
using JetBrains.DocumentManagers.Transactions;
using JetBrains.DocumentModel;
using JetBrains.Metadata.Access;
using JetBrains.Metadata.Debug;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Assemblies.AssemblyToAssemblyResolvers;
using JetBrains.ProjectModel.Build;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.MelbeTra.ExternalSources.ILViewer.Highlighting;
using JetBrains.MelbeTra.Feature.Services.ExternalSources.Core;
using JetBrains.MelbeTra.Feature.Services.ExternalSources.Pdb;
using JetBrains.MelbeTra.Feature.Services.Navigation;
using JetBrains.MelbeTra.Feature.Services.Util;
using JetBrains.MelbeTra.ExternalSources.AssemblyExplorer.Navigation.ContextSearches;
using JetBrains.MelbeTra.ExternalSources.ILViewer.RangeTree;
using JetBrains.MelbeTra.ExternalSources.MetadataViewer;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Psi.CSharp.Tree;
using JetBrains.MelbeTra.Psi.DataContext;
using JetBrains.MelbeTra.Psi.Impl.Reflection2;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.MelbeTra.ExternalSources.ILViewer;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.Symbols;
using JetBrains.TextControl;
using JetBrains.Threading;
using JetBrains.UI.Icons;
using JetBrains.Util;
using JetBrains.Util.dataStructures.TypedIntrinsics;
using Decorator = System.Windows.Controls.Decorator;

namespace JetBrains.PsiFeatures.UIInteractive.Features.ExternalSources.ILViewer
{
  /// <summary>
  /// Solution-level component, loaded only when the C# language zone is active, that owns the IL
  /// viewer tool window and all synchronization state between the source editor and the IL view.
  /// </summary>
  [SolutionComponent, ZoneMarker(typeof(ILanguageCSharpZone))]
  public class IlViewerManager : IIlViewerManager
  {
    [NotNull] private readonly ToolWindowClass myToolWindowClass;
    /// <summary>
    /// Turns generated IL text into a file path that the IL text control can open.
    /// </summary>
    private readonly IlBindProvider myIlBindProvider;
    /// <summary>
    /// Holds the generated IL file's path for as long as that IL tab is alive.
    /// </summary>
    private readonly IFileLocationsBlacklist myFileLocationsBlacklist;
    [NotNull] private readonly OutputAssemblies myOutputAssemblies;
    [NotNull] private readonly Lifetime myLifetime;
    [NotNull] private readonly ISolution mySolution;
    [NotNull] private readonly ChangeManager myChangeManager;
    [NotNull] private readonly IActionBarManager myActionBarManager;
    [NotNull] private readonly ITheming myTheming;
    [NotNull] private readonly ITextControlManager myTextControlManager;
    [NotNull] private readonly DocumentManager myDocumentManager;
    [NotNull] private readonly IlSynchronizationHighlightingManager myHighlightingManager;
    [NotNull] private readonly IShellLocks myShellLocks;
    [NotNull] private readonly INavigationDecompilationCache myDecompilationCache;
    [NotNull] private readonly ToolWindowInstance myToolWindowInstance;

    /// <summary>
    /// Created lazily by IlViewerContentFactory, so it is null until the tool window content is
    /// first built; UpdateIlView and ShowIl return early while it is null.
    /// </summary>
    [NotNull] private IlViewerViewModel myIlViewerViewModel;

    /// <summary>
    /// Caches the IL text and the range tree that maps IL lines to sequence points and tokens; it
    /// is cleared whenever the source document or the project output changes.
    /// </summary>
    [NotNull]
    private readonly CachedIlCode myCachedIlCode;

    /// <summary>
    /// Resolves PDB or source-link debug data for a project file; it is built here from the PDB,
    /// source and output services because it needs all of them.
    /// </summary>
    [NotNull]
    private readonly CachedDebugData myCachedDebugData;

    /// <summary>
    /// Last metadata token synchronized when no sequence point applied; IsNewElementToken compares
    /// against it to skip repeated work and clears the sequence-point memory.
    /// </summary>
    [NotNull]
    private MetadataToken myElementToken;

    /// <summary>
    /// Set once UpdateIlView has run for the current source; the IL-to-source event does nothing
    /// until then, because the range tree may still describe older IL.
    /// </summary>
    private bool myIlViewerTextUpdated;

    /// <summary>
    /// Offset between line numbers in the view model and line numbers in the IL range tree; it is
    /// subtracted when reading the IL caret line and added when scrolling the view.
    /// </summary>
    private readonly int myIlHeaderShift;

    /// <summary>
    /// IL offset of the last sequence point synchronized; together with mySequencePointMethodToken
    /// it identifies the statement so repeated caret moves inside it are skipped.
    /// </summary>
    private int mySequencePointIlOffset;

    [NotNull]
    private MetadataToken mySequencePointMethodToken;

    /// <summary> IL code tab's lifetimes. </summary>
    [NotNull] private readonly SequentialLifetimes myIlTextControlLifetimes;

    /// <summary>
    /// The source editor being tracked; it survives focus moving into the IL viewer itself so that
    /// IL-to-source highlighting still targets the right document.
    /// </summary>
    [CanBeNull] private ITextControl myTextControl;

    /// <summary>
    /// Throttled trigger that refreshes the IL view from the source caret; recreated for each
    /// focused source text control.
    /// </summary>
    [CanBeNull] private GroupingEvent mySyncCaretToIlViewEvent;

    /// <summary>
    /// Throttled trigger that highlights source for the current IL caret line; created only while
    /// the IL viewer's own text control has focus and the setting is on.
    /// </summary>
    [CanBeNull] private GroupingEvent mySyncIlViewToCaretEvent;

    /// <summary>
    /// Start line of the range currently shown by the view model, captured when that range changes
    /// and read by the IL-to-source event.
    /// </summary>
    private int myIlCaretLine;

    /// <summary>
    /// Grouping delay, so a burst of caret moves or edits within 300 ms leads to a single refresh.
    /// </summary>
    private readonly TimeSpan mySyncTimeSpan = TimeSpan.FromMilliseconds(300);

    /// <summary>
    /// How long a grouped refresh waits for the read lock before it is queued.
    /// </summary>
    private readonly TimeSpan myReadLockTimeout = TimeSpan.FromMilliseconds(500);

    /// <summary> Stored <see cref="DecompilerSettings.ShowMetadataTokenValues"/> setting. </summary>
    private bool myPrevSmtv;

    /// <summary>
    /// Set when the build output changes while the IL viewer has focus; the next focus event with
    /// no text control then falls back to the tracked source editor instead of hiding the IL.
    /// </summary>
    private bool myFocusIsLost;

    /// <summary>
    /// Live application-wide setting; when true, caret moves in the source editor refresh the IL
    /// view.
    /// </summary>
    public IProperty<bool> SynchronizeCaretToIlView { get; private set; }

    /// <summary>
    /// Live application-wide setting; when true, moving through the IL view highlights and moves
    /// the caret to the matching source.
    /// </summary>
    public IProperty<bool> SynchronizeIlViewToCaret { get; private set; }

    public IProperty<bool> ShowMetadataTokenValues { get; private set; }

    public IlViewerManager(
      [NotNull] Lifetime lifetime,
      [NotNull] ISolution solution,
      [NotNull] ISolutionOwner solutionOwner,
      [NotNull] ChangeManager changeManager,
      [NotNull] ToolWindowManager toolWindowManager,
      [NotNull] IActionBarManager actionBarManager,
      [NotNull] ITheming theming,
      [NotNull] IlViewerToolWindowDescriptor toolWindowDescriptor,
      [NotNull] ITextControlManager textControlManager,
      [NotNull] DocumentManager documentManager,
      [NotNull] IlSynchronizationHighlightingManager highlightingManager,
      [NotNull] IShellLocks shellLocks,
      [NotNull] ISettingsStore settingsStore,
      [NotNull] AssemblyToAssemblyReferencesResolveManager resolveManager,
      [NotNull] INavigationDecompilationCache decompilationCache,
      [NotNull] IlBindProvider ilBindProvider,
      [NotNull] IFileLocationsBlacklist fileLocationsBlacklist,
      [NotNull] OutputAssemblies outputAssemblies,
      [NotNull] IPdbService pdbService,
      [NotNull] SrcSrvSourcesCache srcSrvSourcesCache,
      [NotNull] SourceLinkOrEmbeddedSourcesCache sourceLinkOrEmbeddedSourcesCache)
    {
      myCachedIlCode = new CachedIlCode(resolveManager);
      myDecompilationCache = decompilationCache;
      myOutputAssemblies = outputAssemblies;
      myCachedDebugData =
        new CachedDebugData(pdbService, srcSrvSourcesCache, sourceLinkOrEmbeddedSourcesCache, myDecompilationCache, myOutputAssemblies);
      myIlBindProvider = ilBindProvider;
      myFileLocationsBlacklist = fileLocationsBlacklist;
      myLifetime = lifetime;
      mySolution = solution;
      myChangeManager = changeManager;
      myActionBarManager = actionBarManager;
      myTheming = theming;
      myTextControlManager = textControlManager;
      myDocumentManager = documentManager;
      myHighlightingManager = highlightingManager;
      myShellLocks = shellLocks;
      // Everything below, the settings, the tool window instance and the IL tab lifetimes, is set
      // up only for a real solution owner; otherwise the constructor stops after storing its
      // services.
      if (!solutionOwner.IsRealSolutionOwner)
        return;

      // Bound live for this component's lifetime, so edits to the settings reach the properties
      // while the solution is open.
      var contextBoundSettingsStore = settingsStore.BindToContextLive(myLifetime, ContextRange.ApplicationWide);
      SynchronizeCaretToIlView = contextBoundSettingsStore.GetValueProperty(myLifetime, (IlViewerSettings key) => key.SynchronizeCaretToView);
      SynchronizeIlViewToCaret = contextBoundSettingsStore.GetValueProperty(myLifetime, (IlViewerSettings key) => key.SynchronizeViewToCaret);

      ShowMetadataTokenValues = contextBoundSettingsStore.GetValueProperty(myLifetime, (DecompilerSettings key) => key.ShowMetadataTokenValues);
      myPrevSmtv = ShowMetadataTokenValues.Value;

      myToolWindowClass = toolWindowManager.Classes[toolWindowDescriptor];
      myIlTextControlLifetimes = new SequentialLifetimes(myLifetime);

      // The content factory is called when the tool window first needs its content, which is when
      // the view model comes into existence.
      myToolWindowInstance = myToolWindowClass
        .RegisterInstance(myLifetime, null, null, IlViewerContentFactory);
    }

    [NotNull]
    private IAutomation IlViewerContentFactory([NotNull] Lifetime toolWindowLifetime, [NotNull] ToolWindowInstance toolWindow)
    {
      // Each content creation replaces the view model, so later code always talks to the latest
      // tool window content.
      myIlViewerViewModel = new IlViewerViewModel(toolWindowLifetime, myActionBarManager, myShellLocks, myTheming);

      // All tracking is scoped to visibility: once the window hides, the visible lifetime ends,
      // which clears the IL tab and highlights and stops following text controls until it is shown
      // again.
      toolWindow.Visible.WhenTrue(toolWindowLifetime, visibleLifetime =>
      {
        visibleLifetime.AddAction(() => { HideIl(null); });
        visibleLifetime.AddAction(() => { myHighlightingManager.HideAll(); });
        myTextControlManager.TextControls.AddRemove.Advise_Remove(visibleLifetime, OnTextControlClosed);
        myTextControlManager.LastFocusedTextControl.ForEachValue(visibleLifetime, OnTextControlFocused);
      });

      return myIlViewerViewModel;
    }

    /// <summary>
    /// Keeps tracking alive when one of several editors on the same document is closed: it switches
    /// to another control on that document, and only if none remains does it drop the source and
    /// hide the IL.
    /// </summary>
    private void OnTextControlClosed(AddRemoveEventArgs<ITextControl> args)
    {
      // Closing any control other than the tracked source editor changes nothing.
      if (args.Value != myTextControl)
        return;

      foreach (var textControl in args.Collection)
      {
        if (args.Value != textControl && args.Value.Document == textControl.Document)
        {
          myTextControl = textControl;
          return;
        }
      }

      myTextControl = null;
      HideIl("03");
    }

    /// <summary>
    /// Runs for every change of the last focused text control and decides which source editor to
    /// track, then subscribes, for that control's lifetime, to everything that should refresh the
    /// IL or the highlighting.
    /// </summary>
    private void OnTextControlFocused([NotNull] Lifetime textControlLifetime, [CanBeNull] ITextControl textControl)
    {
      // A tracked control whose lifetime has ended must not be reused as the fallback below.
      if (myTextControl != null && myTextControl.Lifetime.IsTerminated)
        myTextControl = null;

      var ilTextControl = IlTextControl;
      // Focus counts as being in the IL viewer when the focused control shows the IL document,
      // even if it is a different control instance than the one the view model holds.
      bool ilViewerIsFocused =
        textControl != null && ilTextControl != null && textControl.Document == ilTextControl.Document;
      if (ilViewerIsFocused)
      {
        if (ilTextControl != textControl)
          IlTextControl = textControl;
        textControl = myTextControl; // IL Viewer text control cannot be active when synchronize is on
      }

      // After a build-output change while the IL viewer had focus, a null focus keeps the previous
      // source editor instead of hiding the IL.
      if (myFocusIsLost && textControl == null)
        textControl = myTextControl;
      myFocusIsLost = false;

      if (textControl == null)
      {
        HideIl("Open source code for which you want to view IL");
        return;
      }

      myTextControl = textControl;

      // While the IL viewer is focused the subscriptions also depend on the source editor, so they
      // end as soon as either control goes away.
      if (ilViewerIsFocused)
        textControlLifetime = Lifetimes.CreateIntersection2(textControlLifetime, myTextControl.Lifetime).Lifetime;

      using (CompilationContextCookie.GetOrCreate(textControl.GetContext(mySolution)))
      {
        // textControl can get disposed in this callback, so get a safe okay-to-use PSI context now.
        mySyncCaretToIlViewEvent = CreateSyncCaretToIlViewEvent(textControlLifetime);
      }

      var documentChangedAction = new DocumentChangedEventHandler((o, args) =>
      {
        myCachedIlCode.Clear();
        ActiveTextControlChanged();
      });

      // Only a real change of the setting re-renders the IL; myPrevSmtv filters out a repeated
      // value for the same setting.
      ShowMetadataTokenValues.ForEachValue(textControlLifetime, (lt2, showMetadataTokenValues) =>
      {
        if (myPrevSmtv == showMetadataTokenValues)
          return;
        myPrevSmtv = showMetadataTokenValues;
        ActiveTextControlChanged();
      });

      if (IsDecompiledDocument(myTextControl.Document))
      {
        textControlLifetime.AddBracket(
          () => { myTextControl.Document.DocumentChanged += documentChangedAction; },
          () => { myTextControl.Document.DocumentChanged -= documentChangedAction; });
      }
      else
      {
        // The project's output assembly is modified externally. Trigger update on change.
        myChangeManager.Changed2.Advise(textControlLifetime, args =>
        {
          var change = args.ChangeMap.GetChange<ProjectOutputChange>(myOutputAssemblies);
          if (change == null)
            return;

          myCachedIlCode.Clear();

          if (ilViewerIsFocused)
            myFocusIsLost = true; // Keep-Up a text control of the Il-viewer doc if it is active.

          ActiveTextControlChanged();
        });
      }

      // With source focus the IL is refreshed right away and follows the caret; with IL focus the
      // direction reverses and the IL caret drives source highlighting.
      if (!ilViewerIsFocused)
      {
        ActiveTextControlChanged();

        SynchronizeCaretToIlView.ForEachValue(textControlLifetime, (syncCaretToViewLifetime, syncCaretToView) =>
        {
          if (!syncCaretToView)
            return;

          // Every caret position change only fires the grouping event; the actual refresh happens
          // once the 300 ms grouping interval has passed.
          myTextControl.Caret.Position.ForEachValue(syncCaretToViewLifetime, (caretPositionLifetime, caretPosition) =>
          {
            mySyncCaretToIlViewEvent.FireIncoming();
          });
        });
      }
      else
      {
        SynchronizeIlViewToCaret.ForEachValue(textControlLifetime, (syncViewToCaretLifetime, syncViewToCaret) =>
        {
          if (!syncViewToCaret)
            return;

          // The current compilation context is set here because CreateSyncIlViewToCaretEvent
          // captures it for the delayed callback.
          using (CompilationContextCookie.GetOrCreate(myTextControl.GetContext(mySolution)))
          {
            mySyncIlViewToCaretEvent = CreateSyncIlViewToCaretEvent(textControlLifetime);
          }
          // The view model's visible range marks the IL caret position; its start line is stored
          // for the delayed handler.
          myIlViewerViewModel.Lines.ForEachValue(syncViewToCaretLifetime, (linesLifetime, lines) =>
          {
            myIlCaretLine = lines.StartLine;
            mySyncIlViewToCaretEvent.FireIncoming();
          });
        });
      }
    }

    /// <summary>
    /// Builds the throttled source-to-IL refresh. It must be called inside a compilation context
    /// cookie, because it captures the current context and restores it when the delayed work runs,
    /// after the text control may be gone. The work reads myTextControl at run time, not the
    /// control that was current at creation.
    /// </summary>
    [NotNull, MustUseReturnValue]
    private GroupingEvent CreateSyncCaretToIlViewEvent([NotNull] Lifetime lifetime)
    {
      var compilationContext = CompilationContextCookie.GetContext();
      var syncCaretToIlViewEvent = myShellLocks.CreateGroupingEvent(
        lifetime,
        "SyncCaretToIlViewEvent",
        mySyncTimeSpan,
        () => myShellLocks.QueueWithReadLockWhenReadLockAvailable(
          lifetime,
          "TextControlCaretMoved",
          myReadLockTimeout,
          () =>
          {
            using (CompilationContextCookie.GetOrCreate(compilationContext))
              ShowIlForCodeUnderCaret(myTextControl);
          }));

      return syncCaretToIlViewEvent;
    }

    /// <summary>
    /// Builds the throttled IL-to-source highlight in the same way, capturing the current
    /// compilation context; the queued work does nothing until UpdateIlView has marked the IL text
    /// as up to date.
    /// </summary>
    [NotNull, MustUseReturnValue]
    private GroupingEvent CreateSyncIlViewToCaretEvent([NotNull] Lifetime lifetime)
    {
      var compilationContext = CompilationContextCookie.GetContext();
      var syncIlViewToCaretEvent = myShellLocks.CreateGroupingEvent(
        lifetime,
        "SyncIlViewToCaretEvent",
        mySyncTimeSpan,
        () => myShellLocks.QueueWithReadLockWhenReadLockAvailable(
          lifetime,
          "IlViewerCaretMoved",
          myReadLockTimeout,
          () =>
          {
            using (CompilationContextCookie.GetOrCreate(compilationContext))
            {
              if (!myIlViewerTextUpdated)
                return;
              HighlightCodeCorrespondingToIlCurrentLine();
            }
          }));

      return syncIlViewToCaretEvent;
    }

    /// <summary>
    /// Maps the IL caret line back to source. It highlights the IL node's lines, then prefers a
    /// non-hidden sequence point and moves the source caret to its start; otherwise it falls back
    /// to the owning member's token and highlights that declaration's name. Duplicate positions are
    /// skipped through IsNewSequencePoint and IsNewElementToken.
    /// </summary>
    private void HighlightCodeCorrespondingToIlCurrentLine()
    {
      IlRangeNode node = TryGetIlRangeNodeForIlCurrentLine();
      if (node == null)
        return;

      HighlightInIl(node);

      SequencePointInMethod sequencePoint = RangeTreeUtil.TryGetNonHiddenSequencePoint(node);
      if (sequencePoint != null)
      {
        if (!IsNewSequencePoint(sequencePoint))
          return;

        SequencePoint point = sequencePoint.SequencePoint;
        HighlightInSrc(point);
        var caretPosition = new TextControlLineColumn(
          (Int32<TextControlLine>) (point.StartLine - 1),
          (Int32<TextControlColumn>) (point.StartColumn - 1));
        myTextControl.Caret.MoveTo(caretPosition, CaretVisualPlacement.DontScrollIfVisible);
      }
      else
      {
        TokenOwnerIlRangeNode tokenOwnerNode = RangeTreeUtil.TryGetTokenOwnerNode(node);
        if (tokenOwnerNode == null)
          return;

        MetadataToken elementToken = tokenOwnerNode.Token;
        if (elementToken.IsNil || !IsNewElementToken(elementToken))
          return;

        DocumentRange nameRange = IsDecompiledDocument(myTextControl.Document)
          ? GetElementDeclarationNameRange(elementToken)
          : GetElementDeclarationNameRange(tokenOwnerNode.XmlDocId);
        HighlightInSrc(nameRange);

        if (nameRange.IsValid())
        {
          var caretPosition = myTextControl.Coords.FromDocOffset(nameRange.StartOffset.Offset).ToTextControlLineColumn();
          myTextControl.Caret.MoveTo(caretPosition, CaretVisualPlacement.DontScrollIfVisible);
        }
      }
    }

    [CanBeNull, MustUseReturnValue]
    private IlRangeNode TryGetIlRangeNodeForIlCurrentLine()
    {
      // Converts the view model line into a range-tree line before the lookup.
      return myCachedIlCode.FindIlRangeNode(myIlCaretLine - myIlHeaderShift);
    }

    /// <summary>
    /// Scans every declaration in the source document's dominant PSI files and returns the name
    /// range of the first one whose declared element carries the given metadata token, or an
    /// invalid range when none matches.
    /// </summary>
    private DocumentRange GetElementDeclarationNameRange(MetadataToken elementToken)
    {
      uint elementMdToken = elementToken.Value;

      var editorView = PsiEditorView.Create(mySolution, myTextControl.Document.GetDocumentRange());
      foreach (IFile file in editorView.AllSourceFiles.ViewDominant().Files)
      {
        foreach (var declaration in file.Descendants<IDeclaration>())
        {
          if (declaration.DeclaredElement is IMetadataTokenOwner symbol && symbol.Token == elementMdToken)
            return declaration.GetNameDocumentRange();
        }
      }

      return DocumentRange.InvalidRange;
    }

    /// <summary>
    /// Same scan restricted to type member declarations, matched by XML doc id; returns an invalid
    /// range when no declared element has that id.
    /// </summary>
    private DocumentRange GetElementDeclarationNameRange([NotNull] string elementXmlDocId)
    {
      var editorView = PsiEditorView.Create(mySolution, myTextControl.Document.GetDocumentRange());
      foreach (IFile file in editorView.AllSourceFiles.ViewDominant().Files)
      {
        foreach (var declaration in file.Descendants<ITypeMemberDeclaration>())
        {
          if (declaration.DeclaredElement?.XMLDocId == elementXmlDocId)
            return declaration.GetNameDocumentRange();
        }
      }

      return DocumentRange.InvalidRange;
    }

    /// <summary>
    /// Hidden sequence points map to no source and leave the current highlight unchanged; points
    /// that fall outside the document clear the source highlight.
    /// </summary>
    private void HighlightInSrc([NotNull] SequencePoint sequencePoint)
    {
      if (sequencePoint.IsHidden)
        return;

      int startOffset = GetSrcDocumentOffset((Int32<DocLine>) (sequencePoint.StartLine - 1),
        (Int32<DocColumn>) (sequencePoint.StartColumn - 1));
      int endOffset =
        GetSrcDocumentOffset((Int32<DocLine>) (sequencePoint.EndLine - 1),
          (Int32<DocColumn>) (sequencePoint.EndColumn - 1));

      if (startOffset < 0 || endOffset < 0)
      {
        myHighlightingManager.Hide(myTextControl);
        return;
      }

      HighlightInSrc(startOffset, endOffset);
    }

    /// <summary>
    /// Returns -1 for coordinates outside the document. A line must be in [0, line count); a column
    /// may equal the line length so that an exclusive end column at the end of a line is still
    /// accepted, for example column 3 on a line "abc".
    /// </summary>
    private int GetSrcDocumentOffset(Int32<DocLine> line, Int32<DocColumn> column)
    {
      IDocument document = myTextControl.Document;

      // Line.
      if (line < Int32<DocLine>.O || line >= document.GetLineCount())
        return -1;

      // Column.
      if (column < Int32<DocColumn>.O || column > document.GetLineLength(line))
        return -1;

      return document.GetOffsetByCoords(new DocumentCoords(line, column));
    }

    private void HighlightInSrc(DocumentRange range)
    {
      if (!range.IsValid())
      {
        myHighlightingManager.Hide(myTextControl);
        return;
      }

      HighlightInSrc(range.StartOffset.Offset, range.EndOffset.Offset);
    }

    private void HighlightInSrc(int startOffset, int endOffset)
    {
      myHighlightingManager.Show(myTextControl, new TextRange(startOffset, endOffset));
    }

    /// <summary>
    /// Highlights the whole lines of an IL node, from the start of its first line to the end of its
    /// last line without the line break. The root node (no parent) and nodes whose lines fall
    /// outside the IL document clear the IL highlight instead.
    /// </summary>
    private void HighlightInIl([NotNull] IlRangeNode ilRangeNode)
    {
      ITextControl ilTextControl = IlTextControl;
      if (ilTextControl == null)
        return;

      Int32<DocLine> start = ilRangeNode.StartLine;
      Int32<DocLine> end = ilRangeNode.EndLine;
      Int32<DocLine> lineCount = ilTextControl.Document.GetLineCount();
      if (ilRangeNode.Parent == null || start < Int32<DocLine>.O || start >= lineCount || end < Int32<DocLine>.O ||
          end >= lineCount)
      {
        myHighlightingManager.Hide(ilTextControl);
        return;
      }

      // If just  "endOffset = ((Int32<DocLine>) (end + 1)) + 1",
      // the last lines will be disabled if DocLine for the end value is missing.
      int startOffset = ilTextControl.Document.GetLineStartOffset(start);
      int endOffset = ilTextControl.Document.GetLineEndOffsetNoLineBreak(end);

      myHighlightingManager.Show(ilTextControl, new TextRange(startOffset, endOffset));
    }

    /// <summary>
    /// Forces a full refresh: the IL is marked stale so reverse sync pauses, both remembered
    /// positions are reset so the next sync is not skipped as a duplicate, and the source-to-IL
    /// event is fired.
    /// </summary>
    private void ActiveTextControlChanged()
    {
      myIlViewerTextUpdated = false;
      if (myTextControl != null)
      {
        mySequencePointMethodToken = MetadataToken.Nil;
        myElementToken = MetadataToken.Nil;
      }
      mySyncCaretToIlViewEvent.FireIncoming();
    }

    /// <summary>
    /// Both checks and records: returns false when the statement is the one handled last, with the
    /// same IL offset and method token, and otherwise stores it. It also clears the element-token
    /// memory, so only one kind of position is remembered at a time.
    /// </summary>
    private bool IsNewSequencePoint(SequencePointInMethod sequencePoint)
    {
      myElementToken = MetadataToken.Nil;
      if (sequencePoint.SequencePoint.IlOffset == mySequencePointIlOffset &&
          sequencePoint.Method.Token == mySequencePointMethodToken)
      {
        return false;
      }

      mySequencePointIlOffset = sequencePoint.SequencePoint.IlOffset;
      mySequencePointMethodToken = sequencePoint.Method.Token;
      return true;
    }

    /// <summary>
    /// Counterpart of IsNewSequencePoint for member tokens: clears the sequence-point memory,
    /// returns false for the same token as last time, and otherwise stores the token.
    /// </summary>
    private bool IsNewElementToken(MetadataToken elementToken)
    {
      mySequencePointMethodToken = MetadataToken.Nil;
      if (elementToken == myElementToken)
        return false;

      myElementToken = elementToken;
      return true;
    }

    /// <summary>
    /// What the source caret was resolved to: a sequence point with its method token, a metadata
    /// token of a compiled element, or, as the last fallback, a top-level type name with the
    /// enclosing type or member declaration.
    /// </summary>
    private class SynchronizationElement
    {
      public MetadataToken ElementToken = MetadataToken.Nil;

      [CanBeNull] public SequencePoint SequencePoint;

      [CanBeNull] public string TopLevelTypeName;

      [CanBeNull] public IDeclaration TypeOrTypeMemberDeclaration;
    }

    /// <summary>
    /// Finds the document's project file and asks the debug-data cache for it; when nothing is
    /// available, the out reason text explains why.
    /// </summary>
    [CanBeNull]
    private DebugData TryGetSourceDebugData(
      [NotNull] ITextControl textControl,
      [CanBeNull] out IAssembly assembly,
      [CanBeNull] out string unavailabilityReason,
      bool mainThread)
    {
      var projectFile = myDocumentManager.TryGetProjectFile(textControl.Document);
      return myCachedDebugData.TryGetSourceDebugData(projectFile, out assembly, out unavailabilityReason, mainThread);
    }

    /// <summary>
    /// Answers whether IL can be shown for a text control, checking only for debug data and passing
    /// mainThread as false.
    /// </summary>
    public bool CanViewIl([NotNull] ITextControl textControl)
    {
      return TryGetSourceDebugData(textControl, out _, out _, false) != null;
    }

    /// <summary>
    /// Entry point for the source-to-IL direction. Without a text control or debug data it clears
    /// highlights, and in the second case also hides the IL with the cache's reason; otherwise it
    /// adopts the control as the tracked source only if none is tracked yet, then refreshes.
    /// </summary>
    public void ShowIlForCodeUnderCaret([CanBeNull] ITextControl textControl)
    {
      if (textControl == null)
      {
        myHighlightingManager.HideAll();
        return;
      }

      DebugData sourceDebugData = TryGetSourceDebugData(textControl, out var assembly, out string unavailabilityReason,
        mainThread: true);
      if (sourceDebugData == null)
      {
        myHighlightingManager.HideAll();
        HideIl(unavailabilityReason);
        return;
      }

      if (myTextControl == null)
        myTextControl = textControl;

      UpdateIlView(sourceDebugData, assembly);
    }

    /// <summary>
    /// Does nothing before the view model exists or while PSI documents are uncommitted, since
    /// positions would not match the syntax tree. It resolves the caret, loads IL for that element
    /// from the cache, rebuilds the IL tab only when there is none or the cache produced new text,
    /// then highlights both sides.
    /// </summary>
    private void UpdateIlView(
      [NotNull] DebugData sourceDebugData,
      [NotNull] IAssembly assembly)
    {
      if (myIlViewerViewModel == null)
        return;

      if (!mySolution.GetPsiServices().Files.AllDocumentsAreCommitted)
      {
        myHighlightingManager.HideAll();
        return;
      }

      // A null element means the caret still sits on the same statement or token, or outside any
      // type, so nothing is redrawn.
      SynchronizationElement syncElement = TryGetNewSynchronizationElement(sourceDebugData);
      if (syncElement == null)
        return;

      string ilCode = myCachedIlCode.GetIlCode(sourceDebugData, assembly, syncElement.ElementToken, syncElement.TopLevelTypeName, ShowMetadataTokenValues.Value, out var ilElementToken);
      if (ilCode == null)
      {
        HideIl("Build your project to view IL");
      }
      else if (IlTextControl == null || myCachedIlCode.Updated)
      {
        ShowIl(ilCode, ilElementToken, assembly, sourceDebugData.OriginalPdbFilePath);
      }

      // Set even when IL is unavailable, which re-enables the IL-to-source event.
      myIlViewerTextUpdated = true;

      HighlightCodeCorrespondingToSrcCaret(syncElement);
    }

    /// <summary>
    /// Resolves the source caret in priority order: a sequence point from the debug data, then a
    /// compiled element under the caret, then the enclosing type or member. The first two return
    /// null for a repeat of the last position; the last fallback resets both memories so it always
    /// yields an element when a top-level type exists.
    /// </summary>
    [CanBeNull]
    private SynchronizationElement TryGetNewSynchronizationElement([NotNull] DebugData sourceDebugData)
    {
      var caretCoords = myTextControl.Caret.PositionValue.ToDocLineColumn();
      int line = 1 + (int) caretCoords.Line;
      int column = 1 + (int) caretCoords.Column;
      SequencePointInMethod sequencePointInMethod =
        sourceDebugData.TryGetInnerSequencePoint(sourceDebugData.SingleDocumentIndex(), line, column);
      if (sequencePointInMethod != null)
      {
        if (!IsNewSequencePoint(sequencePointInMethod))
          return null;

        return new SynchronizationElement
        {
          SequencePoint = sequencePointInMethod.SequencePoint,
          ElementToken = sequencePointInMethod.Method.Token
        };
      }

      IMetadataTokenOwner metadataTokenOwner = TryGetDeclarationUnderCaret();
      if (metadataTokenOwner != null)
      {
        var elementToken = new MetadataToken(metadataTokenOwner.Token);
        if (!IsNewElementToken(elementToken))
          return null;
        return new SynchronizationElement {ElementToken = elementToken};
      }

      IDeclaration typeOrTypeMemberDeclaration = TryGetTypeOrTypeMemberDeclarationUnderCaret();
      string topLevelTypeName = TryGetTopLevelTypeName(typeOrTypeMemberDeclaration);
      if (topLevelTypeName == null)
      {
        // Outside any type there is nothing to compile, so the viewer shows a hint instead of IL.
        myIlViewerViewModel.UnavailabilityReason.Value = "Put cursor inside a type declaration to view IL";
        myHighlightingManager.HideAll();
        return null;
      }

      mySequencePointMethodToken = MetadataToken.Nil;
      myElementToken = MetadataToken.Nil;

      return new SynchronizationElement
      {
        TopLevelTypeName = topLevelTypeName,
        TypeOrTypeMemberDeclaration = typeOrTypeMemberDeclaration
      };
    }

    /// <summary>
    /// Returns the compiled element under the caret if it carries a metadata token; otherwise walks
    /// up its parents until one does, returning null when there is none.
    /// </summary>
    [CanBeNull]
    private IMetadataTokenOwner TryGetDeclarationUnderCaret()
    {
      ICompiledElement compiledElement =
        LocateCompileElementsUtil.GetCompiledElementDeclaration(myTextControl, mySolution);
      if (compiledElement is IMetadataTokenOwner owner)
        return owner;

      if (compiledElement == null)
        return null;

      var entity = compiledElement as ICompiledEntity;
      while (entity != null)
      {
        entity = entity.Parent;
        owner = entity as IMetadataTokenOwner;
        if (owner != null)
          return owner;
      }

      return null;
    }

    /// <summary>
    /// Picks the declaration to show IL for. In a multi-variable declaration that itself encloses
    /// the caret the first declarator stands for all of them; a local function inside a type member
    /// wins over that member; otherwise the enclosing type member, else the enclosing type.
    /// </summary>
    [CanBeNull]
    private IDeclaration TryGetTypeOrTypeMemberDeclarationUnderCaret()
    {
      IDeclaration declaration = myTextControl.GetElement<IDeclaration>(mySolution);
      if (declaration == null)
        return null;

      // If all declared variables are under caret then return the enclosing declaration. Otherwise go ahead and
      // select one there the caret is presently located.
      IMultipleDeclaration multipleDeclaration = myTextControl.GetElement<IMultipleDeclaration>(mySolution);
      if (multipleDeclaration != null && multipleDeclaration.GetContainingNode<IDeclaration>() == declaration)
      {
        if (multipleDeclaration.Declarators.Count > 0)
          declaration = multipleDeclaration.Declarators[0]; // 1st variable is Ok
      }

      IFunctionDeclaration localFunctionDeclaration = declaration.GetContainingNode<IFunctionDeclaration>(true);
      if (localFunctionDeclaration != null &&
          localFunctionDeclaration.GetContainingNode<ITypeMemberDeclaration>(true) != null)
      {
        return localFunctionDeclaration;
      }

      ITypeMemberDeclaration typeMemberDeclaration = declaration.GetContainingNode<ITypeMemberDeclaration>(true);
      if (typeMemberDeclaration != null)
        return typeMemberDeclaration;

      return declaration.GetContainingNode<ITypeDeclaration>(true);
    }

    /// <summary>
    /// Walks outward through containing type declarations to the outermost one and returns its CLR
    /// name, so a caret inside a nested Inner class in Outer yields Outer's name. It returns null
    /// when the declaration is null or lies in no type.
    /// </summary>
    [CanBeNull]
    private string TryGetTopLevelTypeName([CanBeNull] IDeclaration declaration)
    {
      var typeDeclaration = declaration as ITypeDeclaration;
      while (declaration != null)
      {
        declaration = declaration.GetContainingNode<ITypeDeclaration>();
        if (declaration != null)
          typeDeclaration = (ITypeDeclaration) declaration;
      }

      return typeDeclaration?.CLRName;
    }

    /// <summary>
    /// Highlights the IL and source ranges for a resolved source position and scrolls the IL view
    /// to it. The IL node is found by token, or for the fallback element by declaration, in which
    /// case the declaration's own name range is used for the source highlight.
    /// </summary>
    private void HighlightCodeCorrespondingToSrcCaret([NotNull] SynchronizationElement syncElement)
    {
      IlRangeNode node = myCachedIlCode.FindIlRangeNode(syncElement.ElementToken);
      DocumentRange nameRange = DocumentRange.InvalidRange;
      if (node == null)
      {
        // Global element tokens are not in the list. Try to find method tokens instead.
        if (syncElement.TypeOrTypeMemberDeclaration == null)
          return;
        node = myCachedIlCode.FindIlRangeNode(syncElement.TypeOrTypeMemberDeclaration);
        if (node == null)
          return;
        nameRange = syncElement.TypeOrTypeMemberDeclaration.GetNameDocumentRange();
      }

      SequencePoint nonHiddenSequencePoint = null;
      // Narrows the node to the child whose sequence point has the same IL offset, so only that
      // statement's IL lines are highlighted rather than the whole method.
      if (syncElement.SequencePoint != null)
      {
        foreach (IlRangeNode rangeNode in node.SortedChildren)
        {
          if (rangeNode is SequencePointIlRangeNode sequencePointRangeNode &&
              sequencePointRangeNode.SequencePoint.SequencePoint.IlOffset == syncElement.SequencePoint.IlOffset)
          {
            nonHiddenSequencePoint = sequencePointRangeNode.SequencePoint.SequencePoint;
            node = sequencePointRangeNode;
            break;
          }
        }
      }

      // All old highlights are cleared first, so only the new IL range and source range remain.
      myHighlightingManager.HideAll();
      HighlightInIl(node);

      if (nonHiddenSequencePoint != null)
      {
        HighlightInSrc(nonHiddenSequencePoint);
      }
      else
      {
        if (!nameRange.IsValid())
          nameRange = GetElementDeclarationNameRange(syncElement.ElementToken);
        HighlightInSrc(nameRange);
      }

      int ilStartLine = node.StartLine;
      // A negative start line means the node is not placed in the IL text, so the view is not
      // scrolled.
      if (ilStartLine < 0)
        return;
      // Setting this range scrolls the IL view; while IL-to-source sync is active the same change
      // is also read as the new IL caret line.
      myIlViewerViewModel.Lines.Value = new LineRange(node.StartLine + myIlHeaderShift, node.EndLine + myIlHeaderShift);
    }

    public void ShowIlViewer()
    {
      myToolWindowClass.Show(true);
    }

    /// <summary>
    /// The IL tab's text control, stored on the view model; reading is null-safe while the view
    /// model does not exist yet, writing is not.
    /// </summary>
    [CanBeNull]
    private ITextControl IlTextControl
    {
      get { return myIlViewerViewModel?.TextControl.Value; }
      set { myIlViewerViewModel.TextControl.Value = value; }
    }

    /// <summary>
    /// Rebuilds the IL tab. SequentialLifetimes.Next ends the previous tab's lifetime, which
    /// releases its text control and blacklist entry, before binding the new IL to a file and
    /// opening it. If binding yields no path the tab stays empty.
    /// </summary>
    private void ShowIl([NotNull] string ilCode, MetadataToken elementToken, [NotNull] IAssembly assembly, [CanBeNull] FileSystemPath pdbPath)
    {
      if (myIlViewerViewModel == null)
        return;

      using (ReadLockCookie.Create())
      {
        myIlTextControlLifetimes.Next(lifetime =>
        {
          FileSystemPath ilFilePath = myIlBindProvider.Bind(ilCode, elementToken, assembly, pdbPath != null ? "pdb" : "");

          if (ilFilePath == null)
            return;

          lifetime.AddBracket(
            () => { myFileLocationsBlacklist.Add(ilFilePath); },
            () => { myFileLocationsBlacklist.Remove(ilFilePath); });

          CreateTextControl(lifetime, ilFilePath);
        });
      }
    }

    /// <summary>
    /// Ends the current IL tab, if any, and shows the reason in the tool window; a null reason
    /// clears the message.
    /// </summary>
    private void HideIl([CanBeNull] string unavailabilityReason)
    {
      if (!myIlTextControlLifetimes.IsTerminated)
        myIlTextControlLifetimes.TerminateCurrent();

      myIlViewerViewModel.UnavailabilityReason.Value = unavailabilityReason;
    }

    private bool IsDecompiledDocument([NotNull] IDocument document)
    {
      IProjectFile projectFile = myDocumentManager.TryGetProjectFile(document);
      if (projectFile == null)
        return false;
      return myDecompilationCache.CacheStructure.CacheDirectory.IsPrefixOf(projectFile.Location);
    }

    /// <summary>
    /// Opens the IL file in a read-only in-place text control hosted in a WPF decorator and hands
    /// both to the view model. A file not yet in the solution is added to the miscellaneous files
    /// project through a committing transaction; ending the lifetime detaches both from the view
    /// model.
    /// </summary>
    private void CreateTextControl([NotNull] Lifetime lifetime, [NotNull] FileSystemPath location)
    {
      IProjectFile projectFile = mySolution.FindProjectItemsByLocation(location)
        .OfType<IProjectFile>().FirstOrDefault();
      if (projectFile == null)
      {
        using (IProjectModelTransactionCookie cookie =
          mySolution.CreateTransactionCookie(DefaultAction.Commit, "AddNewFile", NullProgressIndicator.Instance))
        {
          projectFile = cookie.AddFile(mySolution.MiscFilesProject, location, null);
        }
      }

      IDocument document = myDocumentManager.GetOrCreateDocument(projectFile);

      var decorator = new Decorator();
      var createTextControlParams = new CreateInPlaceTextControlParams(lifetime, document,
        WindowFrameInteractiveEx.CreateAvalonFrame(myShellLocks, decorator))
      {
        ReadOnly = true,
        HighlightCurrentLine = false,
        ShowWhiteSpaces = false,
        ZoomControl = false,
        ShowCaretPositionOnVerticalScrollBar = false
      };
      ITextControl textControl = myTextControlManager.CreateTextControl(createTextControlParams);

      IlTextControl = textControl;
      myIlViewerViewModel.TextControlElement.Value = decorator;

      // Clearing these on lifetime end lets the next focus event and IlTextControl checks see that
      // no IL tab exists.
      lifetime.AddAction(() =>
      {
        myIlViewerViewModel.TextControlElement.Value = null;
        IlTextControl = null;
      });
    }
  }
}
