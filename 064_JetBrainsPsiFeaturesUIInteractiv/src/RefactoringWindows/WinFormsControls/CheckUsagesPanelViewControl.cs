/*
 * Renders the check-usages step of a refactoring as a checkable usage tree and mirrors the user's
 * check marks into the view model's References and Declarations collections. The descriptor
 * receives the occurrences before the panel is built on it. Checking a node adds its occurrence.
 * Unchecking removes the first stored entry whose Reference or Declaration equals the node's, so
 * removal matches by the underlying element rather than by occurrence instance.
 */
using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using JetBrains.Application.UI.Automation;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.Platform.UIInteractive.Ide.TreeGridBrowser;
using JetBrains.PsiFeatures.UIInteractive.Core.Tree;
using JetBrains.MelbeTra.Feature.Services.Refactorings;
using JetBrains.MelbeTra.Refactorings.Rename;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.SrcView.Automation;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows.WinFormsControls
{
  /// <summary> View presentations of CheckUsagesPanelView automation view. </summary>
  [View(ViewKind.Presentation)]
  public class CheckUsagesPanelViewControl : ViewControl<CheckUsageViewModel>
  {
    /// <summary> Renders view. </summary>
    protected override UIElement OnRenderView(Lifetime lifetime, CheckUsageViewModel automation)
    {
      // Occurrences are set on the descriptor first, and the panel below is then built on that
      // same descriptor.
      automation.Descriptor.SetOccurrences(automation.UsagesProvider);

      var treeGridBrowserPanel = new CheckUsagesPanel(automation.UsagesProvider, automation.Descriptor, lifetime);

      NodeCheckedStateChangedEventHandler handler = (e, o) =>
        {
          // A null, indeterminate state counts as unchecked, so it takes the removal path.
          var checkedState = o.Current.HasValue && o.Current.Value;
          var referenceOccurrence = o.Node.DataValue as RefactoringReferenceOccurrence;
          if (referenceOccurrence != null)
          {
            if (checkedState)
              automation.References.Add(referenceOccurrence);
            else
            {
              var occurrence = automation.References.FirstOrDefault(occurrence1 => occurrence1.Reference.Equals(referenceOccurrence.Reference));
              if (occurrence != null)
                automation.References.Remove(occurrence);
            }
          }
          // This is not an else-if: the node's data is tested against both occurrence types
          // independently.
          var declaredElementOccurrence = o.Node.DataValue as RefactoringDeclarationOccurrence;
          if (declaredElementOccurrence != null)
          {
            if (checkedState)
              automation.Declarations.Add(declaredElementOccurrence);
            else
            {
              var occurrence = automation.Declarations.FirstOrDefault(occurrence1 => occurrence1.Declaration.Equals(declaredElementOccurrence.Declaration));
              if (occurrence != null)
                automation.Declarations.Remove(occurrence);
            }
          }
        };
      treeGridBrowserPanel.CheckedStateChanged += handler;
      treeGridBrowserPanel.MinHeight = 150;
      
      // Unsubscribes when the lifetime ends, so the view model stops receiving changes after the
      // view is gone.
      lifetime.AddAction(() => treeGridBrowserPanel.CheckedStateChanged -= handler);
      
      CommonControls.ForceSystemThemeHack.Apply(lifetime, Shell.Instance.GetComponent<JetBrains.Application.Threading.IThreading>(), this);
      return treeGridBrowserPanel;
    }
  }
}
