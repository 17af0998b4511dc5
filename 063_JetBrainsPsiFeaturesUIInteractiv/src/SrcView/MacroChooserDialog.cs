/*
 * A window listing the macro manager's definitions by their description, with the earlier macro
 * selected at first. Double-click and OK both go through Accept, which closes the window as
 * accepted only when a macro is selected; ending the given lifetime closes a window that is still
 * shown.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Macros;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope;

namespace JetBrains.PsiFeatures.UIInteractive.LiveTemplates.SrcView
{
  /// <summary>
  /// The dialog that chooses the macro of a template's field, written from its caller (the UI helper): the macros the
  /// manager defines, the one before chosen at first; the macro chosen on OK.
  /// </summary>
  public class MacroChooserDialog : Window
  {
    private readonly ListBox myMacros;

    public MacroChooserDialog(Lifetime lifetime, ICollection<ITemplateScopePoint> templateScopePoints, MacroManager macroManager,
      IMacroDefinition prevMacro, System.Windows.Forms.IWin32Window parentWindow)
    {
      Title = "Choose Macro";
      Width = 480;
      Height = 360;
      WindowStartupLocation = WindowStartupLocation.CenterOwner;
      if (parentWindow != null)
        new WindowInteropHelper(this).Owner = parentWindow.Handle;
      // The definitions are copied into a list once, so later changes to the manager are not
      // shown; ItemsSource is set before SelectedItem in the initializer, so the earlier macro can
      // be found among the items.
      myMacros = new ListBox {DisplayMemberPath = nameof(IMacroDefinition.Description), ItemsSource = macroManager.Definitions.ToList(), SelectedItem = prevMacro};
      myMacros.MouseDoubleClick += (sender, args) => Accept();
      var ok = new Button {Content = "OK", IsDefault = true};
      ok.Click += (sender, args) => Accept();
      var buttons = new StackPanel {Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right};
      buttons.Children.Add(ok);
      buttons.Children.Add(new Button {Content = "Cancel", IsCancel = true});
      var content = new DockPanel();
      DockPanel.SetDock(buttons, Dock.Bottom);
      content.Children.Add(buttons);
      content.Children.Add(myMacros);
      Content = content;
      // Closing without a DialogResult makes a pending ShowDialog return false, so an ended
      // lifetime reads as a cancel.
      lifetime.OnTermination(() =>
      {
        if (IsVisible)
          Close();
      });
    }

    /// <summary>Null while none is chosen.</summary>
    public IMacroDefinition SelectedMacro => myMacros.SelectedItem as IMacroDefinition;

    private void Accept()
    {
      // With nothing selected OK does nothing and the window stays open; setting DialogResult
      // closes a window shown with ShowDialog.
      if (SelectedMacro != null)
        DialogResult = true;
    }
  }
}
