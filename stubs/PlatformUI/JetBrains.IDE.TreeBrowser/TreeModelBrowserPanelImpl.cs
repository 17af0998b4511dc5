// Stand-in for the platform's base of the older tree model browsers' panels (a host control, not rebuilt): a WinForms
// panel of a descriptor, living until it is disposed or the descriptor ends; it makes its tree control when its window is
// made, and shows the descriptor's model again on each of the descriptor's updates (the model made again, or only its
// nodes' presentations); the descriptor's presenter, for the older views' nodes.
using System;
using System.Windows.Forms;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Lifetimes;
using TreeModel = JetBrains.Application.UI.TreeModels.TreeModel;
using TreeModelNode = JetBrains.TreeModels.TreeModelNode;

namespace JetBrains.IDE.TreeBrowser
{
  public abstract class TreeModelBrowserPanelImpl : UserControl
  {
    private readonly LifetimeDefinition myLifetimeDefinition;
    protected readonly Lifetime myLifetime;

    protected TreeModelBrowserPanelImpl(TreeModelBrowserDescriptorBase descriptor, IUIApplication environment, IActionBarManager actionBarManager)
    {
      Descriptor = descriptor;
      Environment = environment;
      myLifetimeDefinition = new LifetimeDefinition();
      descriptor.LifetimeDefinition.Lifetime.OnTermination(myLifetimeDefinition.Terminate);
      myLifetime = myLifetimeDefinition.Lifetime;
      descriptor.Updated += OnDescriptorUpdated;
      myLifetime.OnTermination(() => descriptor.Updated -= OnDescriptorUpdated);
    }

    public TreeModelBrowserDescriptorBase Descriptor { get; }

    public IUIApplication Environment { get; }

    /// <summary>The model that the panel shows: the descriptor's.</summary>
    public TreeModel TreeModel => Descriptor.Model;

    /// <summary>Whether the preview of the node selected is shown; the host shows none.</summary>
    public bool PreviewVisible => false;

    /// <summary>The tree control, once the panel's window is made.</summary>
    protected Control Tree { get; private set; }

    protected override void OnHandleCreated(EventArgs e)
    {
      base.OnHandleCreated(e);
      if (Tree != null)
        return;
      Tree = CreateTree();
      Controls.Add(Tree);
    }

    protected abstract Control CreateTree();

    protected abstract void UpdateAllNodesPresentation();

    protected abstract void ReplaceModel(TreeModel treeModel);

    /// <summary>The model node selected; null for none.</summary>
    protected abstract TreeModelNode SelectedModel();

    /// <summary>Told when the tree's focused node changed (the host's preview follows it).</summary>
    protected virtual void OnFocusedNodeChanged(EventArgs args)
    {
    }

    /// <summary>The descriptor's presenter, presenting the older views' nodes that are nodes of its models.</summary>
    protected StructuredPresenter<TreeModelNode, IPresentableItem> GetPresenter()
    {
      var presenter = new StructuredPresenter<TreeModelNode, IPresentableItem>();
      presenter.Present<object>((value, item, node, state) =>
        Descriptor.Presenter?.UpdateItem(value, node as JetBrains.Application.UI.TreeModels.TreeModelNode, item, state));
      return presenter;
    }

    private void OnDescriptorUpdated(UpdateKind kind)
    {
      if (Tree == null)
        return;
      if (kind == UpdateKind.Presentation)
        UpdateAllNodesPresentation();
      else
        ReplaceModel(Descriptor.Model);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        myLifetimeDefinition.Terminate();
      base.Dispose(disposing);
    }
  }
}
