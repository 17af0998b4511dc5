// Stand-in for the product's node of the errors view's tree shown as rich text: its value, its place in the tree, its
// presentation (whose text is its view model's) and its state of ignored issues and analysis.
using System.Collections.Generic;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.TreeModels;
using JetBrains.DataFlow;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis.UI
{
  public class SweaRichTextLiveTreeNode : TreeModelNode, IRichTextLiveTreeNode, ISweaLiveTreeNode
  {
    public SweaRichTextLiveTreeNode(TreeModelNode parent, object dataValue) : base(parent, dataValue)
    {
      PresentableItem = new ViewModelItem(ViewModel);
    }

    public RichTextLiveTreeNodeViewModel ViewModel { get; } = new RichTextLiveTreeNodeViewModel();

    /// <summary>The presentation that presenters fill: its text is the view model's.</summary>
    public IPresentableItem PresentableItem { get; }

    public IProperty<double> Ignored { get; } = new Property<double>("SweaRichTextLiveTreeNode.Ignored");

    public IProperty<int> CanIgnore { get; } = new Property<int>("SweaRichTextLiveTreeNode.CanIgnore");

    public IProperty<bool> IsToBeReanalyzed { get; } = new Property<bool>("SweaRichTextLiveTreeNode.IsToBeReanalyzed");

    public override string ToString() => ViewModel.RichText.Value?.Text ?? DataValue?.ToString();

    private sealed class ViewModelItem : IPresentableItem
    {
      private readonly RichTextLiveTreeNodeViewModel myViewModel;

      public ViewModelItem(RichTextLiveTreeNodeViewModel viewModel)
      {
        myViewModel = viewModel;
      }

      public RichText RichText
      {
        get => myViewModel.RichText.Value ?? new RichText();
        set => myViewModel.RichText.Value = value;
      }

      public PresentableItemImageCollection Images { get; } = new PresentableItemImageCollection();
    }
  }
}
