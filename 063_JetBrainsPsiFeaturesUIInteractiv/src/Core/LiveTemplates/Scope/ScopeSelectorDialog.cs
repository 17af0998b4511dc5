/*
 * A window listing scope points as check boxes, each checked at first, whose still-checked points
 * are read back after it closes. The constructor adds no points, so SelectPoints must be called
 * before the window is shown; OK sets DialogResult to true, Cancel closes it as false.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LiveTemplates.Scope
{
  /// <summary>
  /// The dialog of a template's scope points, written from its caller (the live templates' UI helper) as 039 holds it
  /// not: the points given, each checked, and those left checked on OK.
  /// </summary>
  public class ScopeSelectorDialog : Window
  {
    private readonly StackPanel myPoints = new StackPanel();

    public ScopeSelectorDialog(ScopeFilter scopeFilter, System.Windows.Forms.IWin32Window owner)
    {
      Title = "Select Scope";
      SizeToContent = SizeToContent.WidthAndHeight;
      WindowStartupLocation = WindowStartupLocation.CenterOwner;
      // The owner is a WinForms window, so it is linked through its native handle.
      if (owner != null)
        new WindowInteropHelper(this).Owner = owner.Handle;
      var ok = new Button {Content = "OK", IsDefault = true};
      ok.Click += (sender, args) => DialogResult = true;
      var buttons = new StackPanel {Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right};
      buttons.Children.Add(ok);
      buttons.Children.Add(new Button {Content = "Cancel", IsCancel = true});
      var content = new DockPanel();
      DockPanel.SetDock(buttons, Dock.Bottom);
      content.Children.Add(buttons);
      // Added after the docked buttons, so as the panel's last child it fills the space left above
      // them.
      content.Children.Add(myPoints);
      Content = content;
    }

    public void SelectPoints(IEnumerable<ITemplateScopePoint> scopePoints)
    {
      foreach (var point in scopePoints)
        myPoints.Children.Add(new CheckBox {Content = point.ToString(), Tag = point, IsChecked = true});
    }

    /// <summary>
    /// IsChecked is a nullable bool, so the comparison with true drops both unchecked and
    /// indeterminate boxes; each Tag holds the point object given to SelectPoints.
    /// </summary>
    public IEnumerable<ITemplateScopePoint> GetSelectedPoints() =>
      myPoints.Children.OfType<CheckBox>().Where(box => box.IsChecked == true).Select(box => (ITemplateScopePoint) box.Tag);
  }
}
