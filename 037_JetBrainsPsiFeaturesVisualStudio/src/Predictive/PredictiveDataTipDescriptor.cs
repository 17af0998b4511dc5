/*
 * Describes a tree-browser data tip for predictive values, which PredictiveAsyncLiveTreeModel
 * backs. It owns the lifetime definition it is given, so Terminate closes the tip's whole
 * lifetime. The presenter is built from debugger property colours, the adapter's root node and the
 * given name; the action bar is left unchanged and quick search always shows.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application.UI.TreeModels;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Navigation.Descriptors;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.MelbeTra.Feature.Services.Tree.Async;
using JetBrains.MelbeTra.Feature.Services.UI.AsyncTreeBrowser;
using JetBrains.Application.UI.BindableLinq.Aggregators;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.IDE.TreeBrowser;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.DataFlow;
using JetBrains.IDE;
using JetBrains.Platform.VisualStudio.SinceVs10.Interop;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Util;
using JetBrains.Lifetimes;
using JetBrains.Util.Logging;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive
{
  public class PredictiveDataTipDescriptor : AsyncLiveTreeModelBrowserDescriptor, IDebugDataTip
  {
    private readonly LifetimeDefinition myLifetimeDefinition;

    public PredictiveDataTipDescriptor(LifetimeDefinition lifetime, [NotNull] ISolution solution,
      [NotNull] ITreeModelAdapter treeModelAdapter, string name)
      : base(lifetime.Lifetime, solution, treeModelAdapter, new PredictivePresenter(
        new DebugPropertyPresenterColors(solution, false), treeModelAdapter.RootNode, name))
    {
      myLifetimeDefinition = lifetime;
      // Ties the base class's LifetimeDefinition to this lifetime, so ending the given lifetime
      // also disposes it.
      myLifetimeDefinition.Lifetime.AddDispose(LifetimeDefinition);
    }

    protected override AsyncLiveTreeModel CreateAsyncLiveTreeModel()
    {
      // Reuses the base lock, presenter, adapter and locks; no children-updater factory is passed,
      // so the model gets null.
      return new PredictiveAsyncLiveTreeModel(myLifetime, RwLock, Presenter, myTreeModelAdapter, myLocks,
        mySolution.GetComponent<IFreeThreadedThrottlingGroupingEventFactory>());
    }

    /// <summary>
    /// Runs node evaluation directly, with no extra wrapping around it.
    /// </summary>
    protected override void WrapEvaluateNodes(Action evaluateNodes)
    {
      evaluateNodes();
    }

    public void Terminate()
    {
      myLifetimeDefinition.Terminate();
    }

    /// <summary>
    /// Reports the bar as handled without adding anything to it; together with the null
    /// ActionBarID, the tip gets no action bar items of its own.
    /// </summary>
    public override bool CustomizeActionBar(IActionBar bar)
    {
      return true;
    }

    public override string ActionBarID
    {
      get { return null; }
    }

    public override QuickSearchVisibilityBehavior QuickSearchVisibilityBehavior
    {
      get
      {
        return QuickSearchVisibilityBehavior.Always;
      }
    }
  }
}
