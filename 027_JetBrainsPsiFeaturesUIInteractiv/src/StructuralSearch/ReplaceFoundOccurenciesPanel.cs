/*
 * Backs a checkable tree-grid panel listing structural-replace occurrences. Its constructor builds
 * the grid from shell components and ties the descriptor's lifetime to the panel's. CheckItems
 * ticks every node, and GetCheckedItems lazily yields only the ticked occurrences.
 */
using System.Collections.Generic;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.StructuralSearch.Finding;
using JetBrains.MelbeTra.Features.StructuralSearch;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Platform.UIInteractive.Ide.TreeGridBrowser;

namespace JetBrains.PsiFeatures.UIInteractive.Features.StructuralSearch
{
  public class ReplaceFoundOccurenciesPanel : TreeGridBrowserPanel
  {
    public ReplaceFoundOccurenciesPanel(Lifetime lifetime, StructuralReplaceSearchResultsBrowserDescriptor descriptor)
      : base(
        lifetime, descriptor, Shell.Instance.GetComponent<JetBrains.Application.UI.Components.IUIApplication>(),
        Shell.Instance.GetComponent<JetBrains.Application.UI.ActionSystem.ActionBar.IActionBarManager>(),
        Shell.Instance.GetComponent<JetBrains.IDE.ResultList.ResultListManager>(), 
        Shell.Instance.GetComponent<JetBrains.Application.Interop.NativeHook.IWindowsHookManager>(), 
        Shell.Instance.GetComponent<JetBrains.Application.UI.ActionSystem.ActionBar.IActionsAvailabilityService>())
    {
      // Turns on checkboxes so the user can choose which occurrences a replace should touch.
      myTreeGridPresentableView.IsCheckable = true;

      // When the panel's lifetime ends, the descriptor's own lifetime definition is terminated
      // along with it.
      lifetime.AddAction(() => descriptor.LifetimeDefinition.Terminate());
    }

    /// <summary>
    /// Walks every node of the model, not only occurrence nodes, and marks each one checked.
    /// </summary>
    public void CheckItems()
    {
      foreach (var node in TreeModelIteratorHelper.Enumerate(Model))
      {
        SetCheckedState(node, true);
      }
    }

    /// <summary>
    /// Lazily yields checked occurrences; nodes whose data value is not an occurrence are skipped.
    /// </summary>
    public IEnumerable<StructuralSearchOccurrence> GetCheckedItems()
    {
      foreach (var node in TreeModelIteratorHelper.Enumerate(Model))
      {
        var occurrence = node.DataValue as StructuralSearchOccurrence;
        if (occurrence != null)
        {
          var state = GetCheckedState(node);

          // Compared with true so that a false or null state both leave the occurrence out.
          if (state == true)
          {
            yield return occurrence;
          }
        }
      }
    }
  }
}
