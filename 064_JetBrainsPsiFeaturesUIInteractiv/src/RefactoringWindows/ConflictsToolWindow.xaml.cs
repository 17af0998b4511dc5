/*
 * Shows refactoring conflicts as a wizard page backed by an occurrence browser. UpdateConflictList
 * commits documents, takes a read lock, re-runs the conflict search when no list is given, and
 * passes the conflicts to ConflictsToolWindowDescriptor. The descriptor wraps each conflict in a
 * ConflictInfo and publishes the wrappers as browser results. ConflictInfo acts as an IOccurrence
 * with no file, range or declared elements of its own. ConflictInfoProvider answers the browser's
 * per-occurrence questions for these wrappers by delegating to ConflictInfo.Occurrence.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Progress;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.IDE;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Feature.Services.Occurrences.OccurrenceInformation;
using JetBrains.MelbeTra.Feature.Services.Refactorings;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows
{
  public partial class ConflictsToolWindow : IRefactoringPageWithView
  {
    [NotNull] private readonly WorkflowExecuter myWorkflowProcessor;
    /// <summary>
    /// Starts true, so the wizard's Continue button is enabled while this page is shown unless
    /// something sets it to false.
    /// </summary>
    private readonly Property<bool> myContinueEnabled = new("ContinueEnabled", true);
    private EitherControl myEitherControl;

    private readonly ConflictsToolWindowDescriptor myConflictsToolWindowDescriptor;

    public ConflictsToolWindow([NotNull] WorkflowExecuter workflowProcessor)
    {
      myWorkflowProcessor = workflowProcessor;
      InitializeComponent();

      // The descriptor is created with the workflow's solution and lifetime, so its lifetime is
      // tied to the refactoring session rather than to this page.
      myConflictsToolWindowDescriptor =
        new ConflictsToolWindowDescriptor(workflowProcessor.Solution, workflowProcessor.Lifetime);
      InitializeComponent();
    }

    /// <summary>
    /// A null argument means "recompute": the workflow's conflict search is run again, and a null
    /// search result leaves the displayed list as it is.
    /// </summary>
    public void UpdateConflictList(IEnumerable<IConflict> conflicts)
    {
      // Committing first makes the PSI reflect any manual edits the user made while fixing
      // conflicts, before the search or the wrapping reads it.
      myWorkflowProcessor.Workflow.Solution.GetPsiServices().Files.CommitAllDocuments();
      // The refreshed conflict search and the construction of the wrappers both read PSI, so both
      // run under one read lock.
      using (ReadLockCookie.Create())
      {
        if (conflicts == null)
        {
          ConflictSearchResult conflictSearchResult = myWorkflowProcessor.RefreshConflicts();
          if (conflictSearchResult == null) return;
          conflicts = conflictSearchResult.Conflicts;
        }

        myConflictsToolWindowDescriptor.UpdateConflicts(conflicts);
      }
    }

    public IRefactoringPage Commit([NotNull] IProgressIndicator pi)
    {
      return null;
    }

    public bool Initialize(IProgressIndicator progressIndicator)
    {
      return true;
    }

    public bool RefreshContents(IProgressIndicator progressIndicator)
    {
      return true;
    }

    public string Title
    {
      get { return "Conflicts were found"; }
    }

    public string Description
    {
      get
      {
        return
          "MelbeTra has found that the refactoring has some conflicts with the existing code. " +
          "You can look through the list of conflicts and fix them by either manually editing code " +
          "or choosing one of quickfixes if any are available";
      }
    }

    public IProperty<bool> ContinueEnabled
    {
      get { return myContinueEnabled; }
    }

    public EitherControl View
    {
      // Creates the view on the first read and returns that same instance afterwards.
      get { return myEitherControl ?? (myEitherControl = new EitherControl(this)); }
    }

    public bool DoNotShow
    {
      get { return false; }
    }
  }

  /// <summary>
  /// Configures an occurrence browser for conflicts: matching occurrences are merged, root nodes
  /// can collapse, quick search is off and ignoring nodes is on.
  /// </summary>
  class ConflictsToolWindowDescriptor : OccurrenceBrowserDescriptor
  {
    public ConflictsToolWindowDescriptor(ISolution solution, Lifetime lifetime) : base(solution)
    {
      // Registers an action on the workflow lifetime, so the descriptor's own lifetime definition
      // is terminated when the refactoring session ends.
      lifetime.AddAction(LifetimeDefinition.Terminate);

      MergeOccurrences = true;
      Title.Value = "Resolve conflicts";
      RootNodesCollapsable = true;
    }

    public override bool QuickSearchSupported => false;
    public override bool IgnoreNodesSupported => true;

    public override bool VisibilityState(Application.UI.TreeModels.TreeModelNode modelNode)
    {
      return IsVisible(modelNode);
    }

    /// <summary>
    /// Uses the tree model of the first occurrence section, or null when there are no sections.
    /// </summary>
    public override Application.UI.TreeModels.TreeModel Model =>
      OccurrenceSections.Select(section => section.Model).FirstOrDefault();

    public IEnumerable<ConflictInfo> Conflicts { get; private set; }

    public void UpdateConflicts(IEnumerable<IConflict> conflicts)
    {
      // The Select is lazy, so each enumeration of Conflicts builds new ConflictInfo wrappers; the
      // ToList below fixes one set of instances for the browser.
      Conflicts = conflicts.Select(c => new ConflictInfo(c, mySolution));

      SetResults(Conflicts.Cast<IOccurrence>().ToList(), null);

      RequestUpdate();
    }
  }

  /// <summary>
  /// Used by the occurrence browser to read type member, type element, namespace, merge context,
  /// range and project element from ConflictInfo occurrences; IsApplicable limits it to those.
  /// </summary>
  [SolutionFeaturePart]
  public class ConflictInfoProvider : IOccurrenceInformationProvider
  {
    public IDeclaredElementEnvoy GetTypeMember(IOccurrence occurrence)
    {
      // For a wrapper with no inner occurrence, Occurrence is the wrapper itself, whose getter
      // returns null, so the browser groups such conflicts under no type member.
      if (occurrence is ConflictInfo conflictInfo) return conflictInfo.Occurrence.GetTypeMember();
      return null;
    }

    public IDeclaredElementEnvoy GetTypeElement(IOccurrence occurrence)
    {
      if (occurrence is ConflictInfo conflictInfo) return conflictInfo.Occurrence.GetTypeElement();
      return null;
    }

    public IDeclaredElementEnvoy GetNamespace(IOccurrence occurrence)
    {
      if (occurrence is ConflictInfo conflictInfo) return conflictInfo.Occurrence.GetNamespace();
      return null;
    }

    public OccurrenceMergeContext GetMergeContext(IOccurrence occurrence)
    {
      if (occurrence is ConflictInfo conflictInfo) return conflictInfo.MergeContext;
      return OccurrenceMergeContext.Empty;
    }

    /// <summary>
    /// Unlike the other getters, this one asserts instead of returning a default, so it must only
    /// be called for occurrences that IsApplicable accepted.
    /// </summary>
    public TextRange GetTextRange(IOccurrence occurrence)
    {
      var specificOccurrence = occurrence as ConflictInfo;
      Assertion.AssertNotNull(specificOccurrence, "specificOccurrence != null");
      return specificOccurrence.Occurrence.GetTextRange();
    }


    public ProjectModelElementEnvoy GetProjectModelElementEnvoy(IOccurrence occurrence)
    {
      if (occurrence is ConflictInfo conflictInfo) return conflictInfo.Occurrence.GetProjectModelElementEnvoy();
      return null;
    }

    public bool IsApplicable(IOccurrence occurrence)
    {
      return occurrence is ConflictInfo;
    }

    public JetBrains.MelbeTra.Psi.Pointers.SourceFilePtr GetSourceFilePtr(IOccurrence occurrence)
    {
      // A conflict lies in no source file of its own.
      return JetBrains.MelbeTra.Psi.Pointers.SourceFilePtr.Fake;
    }
  }

  /// <summary>
  /// Lets a conflict sit in the occurrence tree: it is always valid, has no range, project element
  /// or declared elements, and prints as its description.
  /// </summary>
  public class ConflictInfo : IOccurrence, INavigatable
  {
    readonly private ISolution mySolution;
    [CanBeNull] readonly private IOccurrence myOccurrence;

    public IConflict Conflict { get; private set; }

    public ConflictInfo(IConflict conflict, ISolution solution)
    {
      Conflict = conflict;
      mySolution = solution;
    }

    public ConflictSeverity Severity => Conflict.Severity;
    public string Description => Conflict.Description;

    public ISolution GetSolution() => mySolution;
    public OccurrenceType OccurrenceType => OccurrenceType.Occurrence;

    public bool IsValid => true;

    /// <summary>
    /// Reports success without opening any editor location.
    /// </summary>
    public bool Navigate(ISolution solution, Application.UI.PopupLayout.PopupWindowContextSource windowContext,
      bool transferFocus, IDE.TabOptions tabOptions = IDE.TabOptions.Default)
    {
      return true;
    }

    public string DumpToString()
    {
      if (myOccurrence != null)
        return myOccurrence.DumpToString();
      return Conflict.Description;
    }

    public OccurrencePresentationOptions PresentationOptions
    {
      get => default(OccurrencePresentationOptions);
      set { }
    }

    OccurrenceMergeContext myMergeContext;

    /// <summary>
    /// The first read stores its context and later reads return that stored value, even though each
    /// read still builds a fresh candidate first.
    /// </summary>
    public OccurrenceMergeContext MergeContext
    {
      get
      {
        // The default context is keyed on the wrapper itself; an inner occurrence's own context
        // replaces it when one exists.
        var mergeContext = new OccurrenceMergeContext(this);
        if (myOccurrence != null)
          mergeContext = myOccurrence.GetMergeContext();

        return myMergeContext ?? (myMergeContext = mergeContext);
      }
    }

    /// <summary>
    /// Falls back to the wrapper itself, so ConflictInfoProvider can always call through Occurrence
    /// without a null check.
    /// </summary>
    public IOccurrence Occurrence => myOccurrence ?? this;

    public TextRange GetTextRange() => TextRange.InvalidRange;

    public ProjectModelElementEnvoy GetProjectModelElementEnvoy() => null;

    public DeclaredElementEnvoy<ITypeMember> GetTypeMember() => null;

    public DeclaredElementEnvoy<ITypeElement> GetTypeElement() => null;

    public DeclaredElementEnvoy<INamespace> GetNamespace() => null;
  }
}
