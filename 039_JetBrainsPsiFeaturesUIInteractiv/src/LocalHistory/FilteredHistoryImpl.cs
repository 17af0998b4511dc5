/*
 * Produces the local-history item list shown to the user, narrowed first by every registered
 * item-type filter and then, when the contextual filter setting is not None, by the scope around
 * the caret. Changes to that setting, to the focused editor and to the caret position all end in
 * FireFilteredHistoryChanged, which takes a read lock, recomputes the list and fires
 * FilteredHistoryChanged. Caret moves go through the async commit service, which gets that method
 * back from BeforeCommit. The last context and last fired item count are kept between calls to
 * suppress repeated notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.DocumentManagers;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Feature.Services.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.TextControl;
using JetBrains.TextControl.Coords;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory
{
  [SolutionComponent]
  public class FilteredHistoryImpl : IFilteredHistory, IAsyncCommitClient
  {
    [NotNull]
    private readonly ICollection<ILocalHistoryFilterByItemType> myFilters;
    [NotNull]
    private readonly ISolution mySolution;
    [NotNull]
    private readonly IContextBoundSettingsStoreLive myBoundSettingsStore;
    [NotNull]
    private readonly DocumentManager myDocumentManager;
    [NotNull]
    private readonly ITextControlManager myTextControlManager;
    [NotNull]
    private readonly Lifetime myLifetime;
    [NotNull]
    private readonly AsyncCommitService myAsyncCommitService;
    [NotNull]
    private readonly IPsiServices myPsiServices;

    [NotNull]
    private readonly HashSet<ITextControl> myCaretSubscribedTextControls = new HashSet<ITextControl>();

    /// <summary>
    /// Context used for the last filtering; it is compared with the freshly built one to notice
    /// when the scope changed.
    /// </summary>
    [CanBeNull]
    private FilterContextData myCurrentContext;
    /// <summary>
    /// Item count of the last fired list; -1 means nothing was fired for the current state, so the
    /// next computed list is fired whatever its size.
    /// </summary>
    private int myFilteredItemsCount = -1;

    public ISignal<IList<ILocalHistoryItem>> FilteredHistoryChanged { get; private set; }

    public FilteredHistoryImpl(Lifetime lifetime, ISolution solution, ISettingsStore settingsStore,
                               DocumentManager documentManager,
                               ITextControlManager textControlManager, AsyncCommitService asyncCommitService,
                               IPsiServices psiServices)
    {
      myLifetime = lifetime;
      mySolution = solution;
      myDocumentManager = documentManager;
      myTextControlManager = textControlManager;
      myAsyncCommitService = asyncCommitService;
      myPsiServices = psiServices;
      myFilters = solution.GetComponents<ILocalHistoryFilterByItemType>().ToList();

      myBoundSettingsStore = settingsStore.BindToContextLive(lifetime, ContextRange.Smart(solution.ToDataContext()));
      FilterContextProperty = myBoundSettingsStore.GetValueProperty(lifetime,
        (LocalHistorySettingsKey key) => key.ContextualFilter);
      FilteredHistoryChanged = new Signal<IList<ILocalHistoryItem>>(lifetime, "FilteredHistory.FilteredHistoryChanged");
      // A new contextual filter setting resets the count before firing, so the list is sent even
      // if its size matches the old one.
      FilterContextProperty.Change.Advise(lifetime,
        delegate
        {
          myFilteredItemsCount = -1;
          FireFilteredHistoryChanged();
        });
      myTextControlManager.FocusedTextControl.Change.Advise(lifetime, OnFocusedTextControlChanged);
    }

    /// <summary>
    /// Does nothing after the component lifetime ends or while local history is disabled, and in
    /// the disabled case newly focused editors also get no caret subscription.
    /// </summary>
    private void OnFocusedTextControlChanged(PropertyChangedEventArgs<ITextControl> args)
    {
      if (myLifetime.IsTerminated)
        return;

      var isEnabled = myBoundSettingsStore.GetValue((LocalHistorySettingsKey key) => key.LocalHistoryIsEnabled);
      if (!isEnabled)
        return;

      if (!args.HasNew)
        return;

      ITextControl value = args.New;
      // Add returns false for a control already in the set, so focusing the same editor again does
      // not attach a second caret handler.
      if (value != null && myCaretSubscribedTextControls.Add(value))
      {
        value.Lifetime.AddAction(() => myCaretSubscribedTextControls.Remove(value));
        value.Caret.Position.Change.Advise(value.Lifetime, OnTextControlPositionChanged);
      }
      FireFilteredHistoryChanged();
    }

    private void OnTextControlPositionChanged(PropertyChangedEventArgs<ITextControlPos> propertyChangedEventArgs)
    {
      if (!propertyChangedEventArgs.HasNew)
        return;
      // Instead of refiltering on each caret move, asks the async commit service for a commit,
      // passing 300 as the delay; the refresh then comes through BeforeCommit.
      myAsyncCommitService.RequestCommit(this, 300);
    }

    protected virtual void FireFilteredHistoryChanged()
    {
      if (myLifetime.IsTerminated)
        return;

      // The list is built under a read lock, run now or queued, because building a member or type
      // context reads the PSI tree.
      mySolution.Locks.ExecuteOrQueueReadLock(myLifetime, "FireFilteredHistoryChanged", () =>
      {
        // Reading FilteredHistory first may reset the count to -1 when the context changed, so the
        // comparison below sees that reset. Otherwise only the count is compared: 5 items after 5
        // items fires nothing.
        var list = FilteredHistory.ToList();
        if (list.Count == myFilteredItemsCount)
          return;

        myFilteredItemsCount = list.Count;

        FilteredHistoryChanged.Fire(list);
      });
    }

    public ICollection<ILocalHistoryFilterByItemType> Filters
    {
      get { return myFilters; }
    }

    /// <summary>
    /// Pulls the full history from the solution's ILocalHistoryManager and chains the filters
    /// lazily; each read of this property rebuilds the chain, and nothing is evaluated until it is
    /// enumerated.
    /// </summary>
    public virtual IEnumerable<ILocalHistoryItem> FilteredHistory
    {
      get
      {
        var historyManager = mySolution.GetComponent<ILocalHistoryManager>();
        IEnumerable<ILocalHistoryItem> items = historyManager.History;

        foreach (ILocalHistoryFilterByItemType filter in myFilters)
          items = filter.Filter(items);

        if (!IsHistoryFilteredByContext)
          return items;

        FilterContextData contextData = BuildContextData();
        // With no scope to be found (no editor, a document with no project file, no declaration at
        // the caret), the contextual view shows nothing instead of the unfiltered history.
        if (contextData == null)
          return EmptyList<ILocalHistoryItem>.InstanceList;

        // A changed scope resets the count, which forces the next notification even when the new
        // list has the same length.
        if (myCurrentContext == null || !myCurrentContext.Equals(contextData))
        {
          myFilteredItemsCount = -1;
          myCurrentContext = contextData;
        }

        return new LocalHistoryFilterByContextBase(contextData).Filter(items);
      }
    }

    public virtual void FiltersChanged()
    {
      FireFilteredHistoryChanged();
    }

    public bool IsHistoryFilteredByContext
    {
      get { return FilterContextProperty.Value != FilterContext.None; }
    }

    public IProperty<FilterContext> FilterContextProperty { get; private set; }

    [CanBeNull]
    private FilterContextData BuildContextData()
    {
      // None does not reach here because FilteredHistory checks IsHistoryFilteredByContext first;
      // any value other than the four handled ones throws.
      switch (FilterContextProperty.Value)
      {
        case FilterContext.CurrentMember:
          return GetFilterContextDataForDeclaration<ITypeMemberDeclaration>();
        case FilterContext.CurrentType:
          return GetFilterContextDataForDeclaration<ITypeDeclaration>();
        case FilterContext.CurrentFile:
        {
          IProjectFile projectFile = GetCurrentProjectFile();
          if (projectFile == null)
            return null;
          return new FilterContextData(FilterContextProperty.Value, projectFile);
        }
        case FilterContext.CurrentProject:
        {
          IProjectFile projectFile = GetCurrentProjectFile();
          if (projectFile == null)
            return null;
          IProject project;
          // The owning project is looked up under a read lock.
          using (ReadLockCookie.Create())
            project = projectFile.GetProject();
          if (project == null)
            return null;
          return new FilterContextData(FilterContextProperty.Value, project);
        }
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    /// <summary>
    /// Prefers the focused editor; when none is focused, falls back to the last focused one only if
    /// some editor is still visible, so with no visible editors the result is null.
    /// </summary>
    private IProjectFile GetCurrentProjectFile()
    {
      ITextControl textControl = myTextControlManager.FocusedTextControl.Value;
      if (textControl == null)
      {
        if (myTextControlManager.VisibleTextControls.Count == 0)
          return null;
        textControl = myTextControlManager.LastFocusedTextControl.Value;
      }

      if (textControl == null)
        return null;

      IDocument document = textControl.Document;
      IProjectFile projectFile = myDocumentManager.TryGetProjectFile(document);
      return projectFile;
    }

    /// <summary>
    /// Unlike GetCurrentProjectFile, uses the last focused editor directly and asks
    /// TextControlToPsi for the TDeclaration at that editor's position.
    /// </summary>
    private FilterContextData GetFilterContextDataForDeclaration<TDeclaration>()
      where TDeclaration : class, IDeclaration
    {
      ITextControl textControl = myTextControlManager.LastFocusedTextControl.Value;
      if (textControl == null)
        return null;

      IDocument document = textControl.Document;
      IProjectFile projectFile = myDocumentManager.TryGetProjectFile(document);
      if (projectFile == null)
        return null;

      // Pending document changes are committed first so that the PSI tree matches the text the
      // caret position refers to.
      if (!myPsiServices.Files.AllDocumentsAreCommitted)
        myPsiServices.Files.CommitAllDocuments();

      var declaration = TextControlToPsi.GetElement<TDeclaration>(mySolution, textControl);
      if (declaration == null)
        return null;

      IFile file = declaration.GetContainingFile();
      if (file == null)
        return null;

      // Maps the declaration's tree range to a document range; an invalid range yields no context.
      TextRange declarationRange = file.GetDocumentRange(declaration.GetTreeTextRange()).TextRange;
      if (!declarationRange.IsValid)
        return null;

      ITextControlPos start = textControl.Coords.FromDocOffset(declarationRange.StartOffset);
      var startLine = (int)start.ToDocLineColumn().Line;
      ITextControlPos end = textControl.Coords.FromDocOffset(declarationRange.EndOffset);
      var endLine = (int)end.ToDocLineColumn().Line;
      return new FilterContextData(FilterContextProperty.Value, new TextRange(startLine, endLine), projectFile);
    }

    /// <summary>
    /// Gives the async commit service FireFilteredHistoryChanged as this client's action, which
    /// closes the loop started by RequestCommit in the caret handler.
    /// </summary>
    public Action BeforeCommit()
    {
      return FireFilteredHistoryChanged;
    }

    public void OnInterrupt()
    {
    }
  }
}
