// Stand-in for the value tracking engine's descriptor of its asynchronous tree browser: the presenter that groups its
// nodes (the engine is not rebuilt).
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Tree.Async;
using JetBrains.MelbeTra.Feature.Services.UI.AsyncTreeBrowser;
using JetBrains.MelbeTra.Feature.Services.ValueTracking.Presentation;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Features.Inspections.ValueTracking
{
  public abstract class ValueTrackingTreeModelBrowserDescriptor : AsyncLiveTreeModelBrowserDescriptor
  {
    protected ValueTrackingTreeModelBrowserDescriptor(Lifetime lifetime, ISolution solution, ITreeModelAdapter treeModelAdapter,
      StructuredPresenter<TreeModelNode, IPresentableItem> presenter) : base(lifetime, solution, treeModelAdapter, presenter)
    {
    }

    /// <summary>The presenter that groups the tree's nodes.</summary>
    public IValueTrackingNodeGroupPresenter GroupPresenter { get; set; }
  }
}
