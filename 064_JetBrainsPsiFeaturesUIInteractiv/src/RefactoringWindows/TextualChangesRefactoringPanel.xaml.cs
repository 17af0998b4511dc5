/*
 * Builds the rename panel that lets the user choose whether usages in comments and string literals
 * are renamed, and which ones. A checkbox two-way bound to ChangeTextOccurrences.Value sits above
 * a text occurrences tree that is enabled only while that value is true. The tree is filled from
 * ActualOccurrences under a read lock. Its check marks start from each marker's Included flag, and
 * later check changes are written back to those markers until the lifetime ends.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using JetBrains.Annotations;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Controls;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.Platform.UIInteractive.Ide.TreeGridBrowser;
using JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls;
using JetBrains.MelbeTra.Feature.Services.Refactorings;
using JetBrains.MelbeTra.Refactorings.Rename;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.Extensions;
using JetBrains.UI.SrcView.Automation;
using LogicalTreeHelper = System.Windows.LogicalTreeHelper;


namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows
{
  /// <summary> View presentations of TextualChangesRefactoringPanel automation view. </summary>
  [View(ViewKind.Presentation)]
  public class TextualChangesRefactoringPanel : ViewControl<TextualChangesViewModel>
  {
    /// <summary> Renders view. </summary>
    protected override UIElement OnRenderView([NotNull] Lifetime lifetime, [NotNull] TextualChangesViewModel automation)
    {
      var dp = new DockPanel { LastChildFill = true };

      var checkBox = new CheckBox { Name = "DoRenameCheckBox", Content = "_Rename usages in comments and string literals", Margin = new Thickness(0, 0, 0, 10) }.Dock(Dock.Top);
      // Two-way, so ticking the box writes ChangeTextOccurrences.Value on the view model, and
      // model-side changes to that value update the box.
      var binding = new Binding("ChangeTextOccurrences.Value") {Source = automation, Mode = BindingMode.TwoWay};

      BindingOperations.SetBinding(checkBox, System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, binding);
      dp.Children.Add(checkBox);
      
      var textualChangeDescriptor = new TextualChangesDescriptor(automation.Solution, lifetime);
      var textOccurencesPanel = new TextOccurrencesPanel(lifetime, textualChangeDescriptor)
        {
          VerticalAlignment = System.Windows.VerticalAlignment.Stretch,
          HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch
        }.Dock(Dock.Top);
      // One-way: the panel only follows the flag, so unticking the checkbox disables the
      // occurrence tree without changing any individual marker.
      var textOccurencesBinding = new Binding("ChangeTextOccurrences.Value") {Source = automation, Mode = BindingMode.OneWay};

      BindingOperations.SetBinding(textOccurencesPanel, IsEnabledProperty, textOccurencesBinding);
      dp.Children.Add(textOccurencesPanel);

      // UpdateChanges runs inside a read lock cookie and fills the panel's model, which the loop
      // below then walks.
      ReadLockCookie.Execute
      (() => { 
        textualChangeDescriptor.UpdateChanges(automation.ActualOccurrences); 
      });
      // Sets each node's check state from its marker's Included flag; nodes whose data is not a
      // TextOccurrenceRenameMarker keep their default state.
      foreach (var node in TreeModelIteratorHelper.Enumerate(textOccurencesPanel.Model))
      {
        if (!(node.DataValue is TextOccurrenceRenameMarker marker)) continue;
        textOccurencesPanel.SetCheckedState(node, marker.Included);
      }
      // The handler is attached only after seeding, so the SetCheckedState calls above do not echo
      // back into the markers; an indeterminate state with no value leaves Included unchanged.
      NodeCheckedStateChangedEventHandler handler = (sender, args) =>
      {
        if (!(args.Node.DataValue is TextOccurrenceRenameMarker marker)) return;
        if (args.Current.HasValue)
          marker.Included = args.Current.Value;
      };
      textOccurencesPanel.CheckedStateChanged += handler;

      // Detaches the handler when the lifetime terminates, so the panel stops writing into markers
      // once the view is torn down.
      lifetime.AddAction(() => textOccurencesPanel.CheckedStateChanged -= handler);
      CommonControls.ForceSystemThemeHack.Apply(lifetime, Shell.Instance.GetComponent<JetBrains.Application.Threading.IThreading>(), this);
      return dp;
    }
  }
}
