// Stand-in for the platform's descriptor of a browser of a live tree model: its lock, its groupings and its model;
// whether it is busy; the values it takes as results (none here); the preview of a result's ranges in its file.
using System.Collections.Generic;
using JetBrains.Application.UI.TreeModels.New;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Feature.Services.Tree.CodePreview;
using JetBrains.IDE.TreeBrowser;
using JetBrains.ProjectModel;
using JetBrains.Util.Concurrency;

namespace JetBrains.MelbeTra.Feature.Services.Tree
{
  public abstract class LiveTreeModelBrowserDescriptor : TreeModelBrowserDescriptorBase
  {
    protected LiveTreeModelBrowserDescriptor(ISolution solution) : base(solution)
    {
      IsBusy = new Property<bool>(myLifetime, "LiveTreeModelBrowserDescriptor.IsBusy");
    }

    /// <summary>True while the browser works on its model.</summary>
    public IProperty<bool> IsBusy { get; }

    /// <summary>Whether the value is one of the browser's results.</summary>
    public virtual bool AcceptOccurrence(object value) => false;

    protected virtual int DefaultGroupingIndex { get; set; }

    /// <summary>Shows the ranges of the result in its file.</summary>
    protected virtual void ShowPreviewForEnvoy(ICodePanelPreviewControl panel, IOccurrence occurrence, IProjectFile projectFile, List<DocumentRange> documentRanges) =>
      panel.Show(projectFile, documentRanges);

    /// <summary>The lock of the model's items.</summary>
    public NoContentLockInsideReadWriteLock RwLock { get; } = new NoContentLockInsideReadWriteLock();

    /// <summary>The groupings the browser offers; none by default.</summary>
    protected virtual LiveTreeModelGrouping<object>[] Groupings => new LiveTreeModelGrouping<object>[0];

    public abstract LiveTreeGroupModel<object> TreeModel { get; }

    /// <summary>The model shown: the live tree model, unless a browser shows another.</summary>
    public override JetBrains.Application.UI.TreeModels.TreeModel Model => TreeModel;
  }
}
