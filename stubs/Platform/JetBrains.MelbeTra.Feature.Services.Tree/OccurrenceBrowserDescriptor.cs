// Stand-in for the platform's descriptor of a browser of occurrences (search results): its title, the presenter of its
// occurrences, the sections of the results set, the progress of a search, and the grouping chosen among its groupings.
using System.Collections.Generic;
using JetBrains.Application.Progress;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.TreeModels;
using JetBrains.DataFlow;
using JetBrains.IDE.TreeBrowser;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Tree
{
  public abstract class OccurrenceBrowserDescriptor : TreeModelBrowserDescriptor
  {
    private readonly StructuredPresenter<TreeModelNode, IPresentableItem> myPresenter = new StructuredPresenter<TreeModelNode, IPresentableItem>();

    protected OccurrenceBrowserDescriptor(ISolution solution) : base(solution, null, null)
    {
      Title = new Property<string>(myLifetime, "OccurrenceBrowserDescriptor.Title");
      Progress = new Property<double?>(myLifetime, "OccurrenceBrowserDescriptor.Progress");
    }

    public IProperty<string> Title { get; }

    /// <summary>The search's progress, from 0 to 1; null while it is not known.</summary>
    public IProperty<double?> Progress { get; }

    public override StructuredPresenter<TreeModelNode, IPresentableItem> Presenter => myPresenter;

    /// <summary>The names of the groupings of the results, the plain list first.</summary>
    public IList<string> Groupings { get; } = new List<string> {"None"};

    protected virtual int DefaultGroupingIndex { get; set; }

    /// <summary>The grouping of the results that the user chose in the browser (the host's chooser sets it).</summary>
    public TreeModelGrouping<IOccurrence> ActiveGrouping { get; set; }

    /// <summary>Called by the host when the user has chosen another grouping of the results.</summary>
    protected virtual void GroupChangeCommitted(object sender, System.EventArgs e)
    {
    }

    /// <summary>Whether the browser's view lets the root nodes collapse.</summary>
    public bool RootNodesCollapsable { get; protected set; }

    /// <summary>Whether occurrences of one place are shown as one.</summary>
    public bool MergeOccurrences { get; protected set; }

    /// <summary>The sections of the results set last.</summary>
    public IList<OccurrenceSection> OccurrenceSections { get; private set; } = new List<OccurrenceSection>();

    /// <summary>Whether the user may hide nodes of the results.</summary>
    public virtual bool IgnoreNodesSupported => false;

    /// <summary>The nodes the user has hidden.</summary>
    public ICollection<TreeModelNode> IgnoredNodes { get; } = new HashSet<TreeModelNode>();

    /// <summary>Whether the node is shown.</summary>
    public virtual bool VisibilityState(TreeModelNode modelNode) => true;

    /// <summary>Whether the node is shown: it is not hidden, or nodes may not be hidden.</summary>
    protected bool IsVisible(TreeModelNode modelNode) => !IgnoreNodesSupported || !IgnoredNodes.Contains(modelNode);

    /// <summary>The results, one section of them.</summary>
    protected virtual void SetResults(ICollection<IOccurrence> items, IProgressIndicator indicator = null, bool mergeKinds = true)
    {
      OccurrenceSections = new List<OccurrenceSection> {new OccurrenceSection(items)};
    }
  }
}
