/*
 * Renders a usages panel view. Occurrences carried by the automation model are resolved under a
 * read lock and shown in a checkable UsagesPanel. Each check or uncheck is reported back through
 * the automation's signals as the occurrence's index in the resolved list. When the lifetime ends,
 * the handler is unhooked and the descriptor's lifetime is terminated.
 */
using System.Linq;
using System.Windows;
using JetBrains.Application.UI.Automation;
using JetBrains.Rider.Model.Refactorings;
using JetBrains.Application.UI.Controls.TreeGrid.Helpers;
using JetBrains.IDE.TreeBrowser;
using JetBrains.Lifetimes;
using JetBrains.Platform.UIInteractive.Ide.TreeGridBrowser;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Feature.Services.UI.Automation;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.SrcView.Automation;
using JetBrains.UI.Theming.Helpers;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls
{
  [View(default(ViewKind))]
  public class UsagesPanelViewControl : ViewControl<BeUsagesPanel>
  {
    protected override UIElement OnRenderView(Lifetime lifetime, BeUsagesPanel automation)
    {
      var solution = automation.GetSolution();
      using (ReadLockCookie.Create())
      {
        // Entries that resolve to null are dropped, so fired indices refer to this flattened list.
        // For example, if the second of three entries fails to resolve, the third is reported as
        // index 1.
        var occurrences = automation.Content.Items.SelectMany(i => i.SelectNotNull(e => e.GetOccurrence(solution))).AsList();
        var usagesDescriptor = new UsagesDescriptor(solution, occurrences);
        var checkUsagesPanel = new UsagesPanel(lifetime, usagesDescriptor);


        NodeCheckedStateChangedEventHandler handler = (e, o) =>
        {
          // A null checked state is treated as unchecked.
          var current = o.Current != null && o.Current.Value;
          // Nodes whose data is not an occurrence fire nothing.
          var occurence = o.Node.DataValue as IOccurrence;
          if (occurence != null)
          {
            if (current)
              automation.SetChecked.Fire(occurrences.IndexOf(occurence));
            else
              automation.SetUnchecked.Fire(occurrences.IndexOf(occurence));
          }
        };
        checkUsagesPanel.CheckedStateChanged += handler;
        checkUsagesPanel.MinHeight = 150;
        // Teardown detaches the handler before ending the descriptor's own lifetime.
        lifetime.OnTermination(() =>
        {
          checkUsagesPanel.CheckedStateChanged -= handler;
          usagesDescriptor.LifetimeDefinition.Terminate();
        });
        // Keeps the panel's enabled state in step with the automation's Enabled value for this
        // lifetime.
        automation.Enabled.Advise(lifetime, v => checkUsagesPanel.IsEnabled = v);
        SystemDefaultThemeHelper.Apply(this);
        return checkUsagesPanel;
      }
    }
  }
}
