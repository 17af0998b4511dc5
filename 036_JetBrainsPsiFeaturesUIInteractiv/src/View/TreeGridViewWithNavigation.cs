/*
 * Adds two shortcuts to the tree grid: a double-click on a row runs that row's data context when
 * it implements IExetuableViewModel, and Ctrl+C copies the selected items to the clipboard as
 * text.
 */
using System.Text;
using System.Windows;
using System.Windows.Input;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.ViewModel;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.Controls.TreeGrid;
using JetBrains.UI.Extensions;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.View {
  
  [TemplatePart(Name = "PART_ViewportPlaceholder", Type = typeof(System.Windows.Markup.IAddChild))]
  public class TreeGridViewWithNavigation : TreeGridView {
    /// <summary>
    /// Does nothing when the base handler already handled the event, or when the click does not
    /// land inside a row.
    /// </summary>
    protected override void OnMouseDoubleClick(MouseButtonEventArgs e) {
      base.OnMouseDoubleClick(e);
      if (e.Handled) return;

      var position = e.GetPosition(this);
      var el = HitTest(position);
      if (el == null) return;
      
      var row = el.FindAncestor<TreeGridRow>();
      if (row == null) return;

      var executable = row.DataContext as IExetuableViewModel;
      executable?.Execute();
    }

    /// <summary>
    /// Only Ctrl alone with C counts, so Ctrl+Shift+C is not handled here; each selected item's
    /// ToString goes on its own line, and returning true marks the key as handled.
    /// </summary>
    protected override bool AdditinonalHandleOnKeyDown(Key key) {
      if (key == Key.C && Keyboard.Modifiers == ModifierKeys.Control) {
        var sb = new StringBuilder();
        foreach (var item in SelectedItems) {
          sb.AppendLine(item.ToString());
        }

        Shell.Instance.GetComponent<JetBrains.Application.UI.Components.Clipboard>().SetText(sb.ToString());
        
        return true;
      }

      return false;
    }
  }
}
