/*
 * Renders a not-calculated view model as a ContentControl whose DataContext is the model and whose
 * Content is bound to CalculatedViewModel. The calculated model therefore appears once that
 * property's change is raised.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using JetBrains.Application.UI.Automation;
using JetBrains.UI.Wpf;

namespace JetBrains.MelbeTra.Feature.Services.Tree.NewGroupingTree.Prototype
{
  [View(ViewKind.List)]
  public class NotCalculatedView : ViewBase<NotCalculatedViewModel>
  {
    protected override UIElement OnRenderView(NotCalculatedViewModel viewModel)
    {
      var contentControl = new ContentControl
      {
        DataContext = viewModel
      };

      contentControl.SetBinding(ContentControl.ContentProperty, new Binding("CalculatedViewModel"));
      return contentControl;
    }
  }
}
