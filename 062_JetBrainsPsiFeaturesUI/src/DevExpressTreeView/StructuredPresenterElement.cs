/*
 * Shows a tree node as a horizontal row of icons and rich text, rebuilt whenever the bound
 * presenter or the DataContext changes. OnPropertyChanged does not rebuild directly. It hands
 * Update to the injected guard delegate, and Update clears the panel and fills it again from
 * scratch. The presenter fills a PresentableItem for the TreeModelNode found in DataContext. Its
 * images and text are then laid out left to right with small spacers between them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using JetBrains.Annotations;
using JetBrains.CommonControls;
using JetBrains.TreeModels;
using JetBrains.UI.Avalon.Controls;
using JetBrains.UI.Icons;
using JetBrains.UI.TreeView;
using JetBrains.Util.dataStructures;

namespace JetBrains.Psi.Features.UI.DevExpressTreeView
{
  public class StructuredPresenterElement : CustomVisualsControl<StackPanel>
  {
    /// <summary>
    /// Called with a string key and the work to run. The bool returned by the delegate is ignored
    /// here, and so is the bool passed to the action.
    /// </summary>
    private readonly Func<string, Action<bool>, bool> myReentrancyGuardExecuteOrQueueOrMerge;

    /// <summary>
    /// The metadata callback does nothing. Changes to this property are handled by the
    /// OnPropertyChanged override, which checks for this property.
    /// </summary>
    public static readonly DependencyProperty StructuredPresenterProperty =
      DependencyProperty.Register(
        "StructuredPresenter", typeof (StructuredPresenter<TreeModelNode, IPresentableItem>),
        typeof (StructuredPresenterElement), new PropertyMetadata(null,
                                                                  delegate(DependencyObject d, DependencyPropertyChangedEventArgs e) {}));

    public StructuredPresenter<TreeModelNode, IPresentableItem> StructuredPresenter
    {
      get { return (StructuredPresenter<TreeModelNode, IPresentableItem>) GetValue(StructuredPresenterProperty); }
      set { SetValue(StructuredPresenterProperty, value); }
    }

    // MelbeTra disable once SuggestBaseTypeForParameter
    public StructuredPresenterElement([NotNull] Func<string, Action<bool>, bool> reentrancyGuardExecuteOrQueueOrMerge)
    {
      myReentrancyGuardExecuteOrQueueOrMerge = reentrancyGuardExecuteOrQueueOrMerge;
      Panel.Orientation = Orientation.Horizontal;
    }

    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
      base.OnPropertyChanged(e);
      // DataContext is watched too, because Update reads the node from it. A new row item needs a
      // rebuild even when the presenter stays the same.
      if (e.Property == StructuredPresenterProperty || e.Property == DataContextProperty)
        myReentrancyGuardExecuteOrQueueOrMerge("StructuredPresenterElement.Update()", _ => Update());
    }

    private void Update()
    {
      // Clearing first means a null presenter or a DataContext that is not a TreeModelNode leaves
      // the element empty, not showing the previous node.
      Panel.Children.Clear();

      if (StructuredPresenter == null)
        return;

      var node = DataContext as TreeModelNode;
      if (node == null)
        return;

      var uichildren = new FrugalLocalList<UIElement>();

      var text = new PresentableItem();
      // A fresh PresentationState is passed, so the item is rendered in the presenter's default
      // state. Selection or focus in the tree is not reflected.
      StructuredPresenter.UpdateItem(node, text, new PresentationState());

      for (int i = 0; i < text.Images.Count; i++)
      {
        PresentableItemImage pimage = text.Images[i];
        if (pimage.Placement != ImagePlacement.Left)
          continue;

        var image = new ThemedIconViewImage(pimage.Icon)
                       {VerticalAlignment = VerticalAlignment.Center, ToolTip = pimage.ToolTipText};
        uichildren.Add(image);
      }

      var textElement = new RichTextPresenter(text.RichText) {VerticalAlignment = VerticalAlignment.Center};
      uichildren.Add(textElement);

      // Right-placed images are walked backwards, so they appear in reverse list order. With right
      // images [X, Y], the row ends with text, Y, X.
      for (int i = text.Images.Count - 1; i >= 0; i--)
      {
        PresentableItemImage pimage = text.Images[i];
        if (pimage.Placement != ImagePlacement.Right)
          continue;

        var image = new ThemedIconViewImage(pimage.Icon) {ToolTip = pimage.ToolTipText};
        uichildren.Add(image);
      }

      // Inserts a 3x3 spacer before every element except the first. Two left icons, the text and
      // one right icon make 4 elements and 7 panel children.
      for (int i = 0; i < uichildren.Count; i++)
      {
        if (i > 0)
          Panel.Children.Add(new FrameworkElement() {Width = 3, Height = 3});

        Panel.Children.Add(uichildren[i]);
      }
    }
  }
}
