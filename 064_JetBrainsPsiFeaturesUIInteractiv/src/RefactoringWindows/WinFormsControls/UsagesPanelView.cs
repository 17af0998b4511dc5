/*
 * Shows the usages of a refactoring as a checkable tree and reports check changes back to the
 * model. UsagesPanel is a TreeGridBrowserPanelPsi built from shell components and switched into
 * checkable mode. UsagesPanelViewControl flattens the model's content items into one occurrence
 * list under a read lock and builds a descriptor and a panel over it. When a node's check state
 * changes, it fires SetChecked or SetUnchecked with that occurrence's index in the flattened list.
 * The panel's enabled state follows the model's Enabled flag. When the view lifetime ends, the
 * handler is detached and the descriptor's lifetime is terminated.
 */
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.changes;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Components;
using JetBrains.DataFlow;
using JetBrains.IDE.ResultList;
using JetBrains.IDE.TreeBrowser;
using JetBrains.Platform.UIInteractive.Ide.TreeGridBrowser;
using JetBrains.PsiFeatures.UIInteractive.Core.Tree.TreePsiBrowser;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Rider.Model.Refactorings;
using JetBrains.Rider.Model.UIAutomation;
using JetBrains.UI.SrcView.Automation;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows.WinFormsControls
{
    public class UsagesPanel : TreeGridBrowserPanelPsi
    {
        public UsagesPanel(Lifetime lifetime, TreeModelBrowserDescriptorBase usagesDescriptor) :
            base(lifetime, usagesDescriptor,
                Shell.Instance.GetComponent<IUIApplication>(),
                Shell.Instance.GetComponent<IActionBarManager>(),
                Shell.Instance.GetComponent<ChangeManager>(),
                Shell.Instance.GetComponent<ResultListManager>(),
                Shell.Instance.GetComponent<IWindowsHookManager>())
        {
            IsCheckable = true;
        }
    }

    [View]
    [UsedImplicitly]
    public class UsagesPanelViewControl : ViewControl<BeUsagesPanel>
    {
        protected override System.Windows.UIElement OnRenderView(Lifetime lifetime, BeUsagesPanel automation)
        {
            var solution = automation.GetSolution();
            using (ReadLockCookie.Create())
            {
                // Entries whose occurrence resolves to null are dropped, so the reported indexes
                // count only resolved ones. For example, items [a, null] and [b] give the list [a,
                // b], and checking b fires index 1.
                var occurrences = automation.Content.Items.Values.SelectMany(i =>
                        i.SelectNotNull(e => e.GetOccurrence(solution)))
                    .AsList<IOccurrence>();
                var usagesDescriptor = new UsagesDescriptor(solution, occurrences);

                var checkUsagesPanel = new UsagesPanel(lifetime, usagesDescriptor);
                var handler = new NodeCheckedStateChangedEventHandler((e, o) =>
                {
                    // A missing current state counts as unchecked.
                    var isChecked = o.Current != null && o.Current.Value;
                    switch (o.Node.DataValue)
                    {
                        // Only nodes carrying an occurrence are reported, and any other node data
                        // is ignored.
                        case IOccurrence occurrence:
                            if (isChecked)
                                automation.SetChecked.Fire(occurrences.IndexOf(occurrence));
                            else
                                automation.SetUnchecked.Fire(occurrences.IndexOf(occurrence));
                            break;
                    }
                });

                checkUsagesPanel.CheckedStateChanged += handler;
                checkUsagesPanel.MinHeight = 150;
                // Detaches the handler first, then ends the descriptor's lifetime, so no check
                // events are handled after teardown starts.
                lifetime.AddAction(() =>
                {
                    checkUsagesPanel.CheckedStateChanged -= handler;
                    usagesDescriptor.LifetimeDefinition.Terminate();
                });

                // Keeps the panel's IsEnabled equal to the model's Enabled value for as long as
                // the view lives.
                automation.Enabled.Advise(lifetime, v => checkUsagesPanel.IsEnabled = v);

                CommonUI.CommonControls.ForceSystemThemeHack.Apply(lifetime, Shell.Instance.GetComponent<IThreading>(), this);

                return checkUsagesPanel;
            }
        }
    }
}
