/*
 * Code-behind for a WPF panel that drives inline editing of a debugger property value. When the
 * edit box appears in editing mode, it is focused and filled with the displayed value. Hiding it
 * or pressing Escape fires EditingFinishedRequest with that displayed value, while Return or
 * losing focus fire it with the typed text. Each handler returns early on a null node or view
 * model.
 */
namespace JetBrains.PsiFeatures.VisualStudio.Debugger
{
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;
  using JetBrains.Application.BuildScript.Application.Zones;
  using JetBrains.Application.UI.Automation;

  /// <summary>
  /// Interaction logic for DebugPropertyNodeView.xaml.
  /// </summary>
  [ViewAttribute(ViewKind.Generic)]
  [ZoneMarker(typeof(IWpfUIEnvZone))]
  public partial class DebugPropertyNodeView : StackPanel, IView<DebugPropertyNode>
  {
    public DebugPropertyNodeView()
    {
      this.InitializeComponent();
    }

    private void EditBox_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      var node = this.DataContext as DebugPropertyNode;
      if (node == null)
        return;

      var viewModel = node.ViewModel;
      if (viewModel == null)
        return;

      if (this.EditBox.Visibility == Visibility.Visible)
      {
        if (viewModel.EditingMode.Value)
        {
          this.EditBox.Focus();
          // Clearing first and then setting SelectedText inserts the displayed value as the
          // selection, so typing replaces it whole.
          this.EditBox.Text = string.Empty;
          this.EditBox.SelectedText = this.ValuePresenter.RichText.Text;
        }
      }
      else
      {
        if (viewModel.EditingMode.Value)
        {
          viewModel.EditingFinishedRequest.Fire(this.ValuePresenter.RichText.Text); // the text is an initial value
        }
      }
    }

    private void EditBox_OnKeyDown(object sender, KeyEventArgs e)
    {
      // Unlike the visibility handler, this direct cast throws on a context of another type; a
      // null context still returns.
      var node = (DebugPropertyNode)this.DataContext;
      if (node == null)
        return;

      var viewModel = node.ViewModel;
      if (viewModel == null)
        return;

      if (e.Key == Key.Escape)
      {
        viewModel.EditingFinishedRequest.Fire(this.ValuePresenter.RichText.Text); // the text is an initial value
        e.Handled = true;
      }

      if (e.Key == Key.Return)
      {
        viewModel.EditingFinishedRequest.Fire(this.EditBox.Text);
        // Marking the key handled stops it from reaching other handlers.
        e.Handled = true;
      }
    }

    private void EditBox_OnLostFocus(object sender, RoutedEventArgs e)
    {
      var node = (DebugPropertyNode)this.DataContext;
      if (node == null)
        return;

      var viewModel = node.ViewModel;
      if (viewModel == null)
        return;

      // Clicking away commits the typed text rather than discarding it.
      viewModel.EditingFinishedRequest.Fire(this.EditBox.Text);
      e.Handled = true;
    }
  }
}
