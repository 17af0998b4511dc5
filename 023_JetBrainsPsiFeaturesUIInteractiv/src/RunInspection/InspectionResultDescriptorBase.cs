using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.TreeModels;
using JetBrains.DataFlow;
using JetBrains.IDE.TreeBrowser;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.ErrorsView;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.RunInspection;
using JetBrains.ProjectModel;
using JetBrains.Util.Concurrency;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.RunInspection
{
  /// <summary>
  /// Inspection results in a tree browser: the issues found in the scope, those of the types shown (all, when no group
  /// limits them) and not hidden, under their files. Its title names them; the calculation of the results is stopped
  /// and done again by the one that fills them.
  /// </summary>
  public abstract class InspectionResultDescriptorBase : TreeModelBrowserDescriptorBase
  {
    private readonly IssueTypeGroup myIssuesToShow;
    private readonly TreeSimpleModel myModel = new TreeSimpleModel();
    private readonly InspectionResultPresenter myPresenter = new InspectionResultPresenter();
    private IEnumerable<IIssueType> myIssuesToHide = new List<IIssueType>();

    protected InspectionResultDescriptorBase(ISolution solution, ICollection<IProjectModelElement> scope, IssueTypeGroup issuesToShow)
      : base(solution)
    {
      Scope = scope;
      myIssuesToShow = issuesToShow;
      Title = new Property<string>(myLifetime, "InspectionResultDescriptorBase.Title");
      Issues.CollectionChanged += (sender, args) => UpdateModel();
    }

    public IProperty<string> Title { get; }

    /// <summary>The scope the issues were looked for in.</summary>
    public ICollection<IProjectModelElement> Scope { get; }

    /// <summary>The lock under which the issues are filled.</summary>
    public NoContentLockInsideReadWriteLock RwLock { get; } = new NoContentLockInsideReadWriteLock();

    /// <summary>The occurrences of the issues found.</summary>
    public ObservableCollection<object> Issues { get; } = new ObservableCollection<object>();

    public bool IsShowingSpecificIssueTypesOnly => myIssuesToShow != null;

    /// <summary>The issue types whose issues are not shown.</summary>
    public IEnumerable<IIssueType> IssuesToHide
    {
      get => myIssuesToHide;
      set
      {
        myIssuesToHide = value.Distinct().ToList();
        UpdateModel();
      }
    }

    /// <summary>The issues shown: of the types shown and not hidden.</summary>
    public IEnumerable<IIssueOccurrence> FilteredIssues =>
      Issues.OfType<IIssueOccurrence>().Where(occurrence =>
        !myIssuesToHide.Contains(occurrence.Issue.IssueType) && (myIssuesToShow == null || myIssuesToShow.Contains(occurrence.Issue.IssueType))).ToList();

    public override TreeModel Model => myModel;

    public override StructuredPresenter<TreeModelNode, IPresentableItem> Presenter => myPresenter;

    public abstract void Stop();

    public abstract void Refresh();

    private void UpdateModel()
    {
      foreach (var root in myModel.Roots.Select(node => node.DataValue).ToList())
        myModel.Remove(root);
      foreach (var file in FilteredIssues.GroupBy(occurrence => occurrence.Issue.File))
      {
        var envoy = new ProjectModelElementEnvoy(JetBrains.MelbeTra.Psi.PsiSourceFileEx.ToProjectFile(file.Key.File));
        myModel.Insert(null, envoy);
        foreach (var occurrence in file)
          myModel.Insert(envoy, occurrence);
      }
      myModel.Update();
    }
  }
}
