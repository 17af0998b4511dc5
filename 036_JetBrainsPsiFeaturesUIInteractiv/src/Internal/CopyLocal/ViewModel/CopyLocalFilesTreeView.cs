/*
 * Hosts the copy-local files tree in a view control. The renderer receives a
 * CopyLocalFilesTreeViewModel and the application services it requests. Inside View.RenderGuarded,
 * using the UI application's threading, it builds a TreeGridBrowserPanel over the model's
 * Descriptor, so the panel shows whatever tree model that descriptor holds.
 */
using System.Windows;
using JetBrains.Application.UI.Automation;
using JetBrains.Lifetimes;
using JetBrains.Application.UI.Components;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DocumentManagers.impl;
using JetBrains.Platform.UIInteractive.Ide.TreeGridBrowser;
using JetBrains.UI.Wpf;
using JetBrains.UI.SrcView.Automation;
using JetBrains.IDE.TreeBrowser;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.IDE.ResultList;
using JetBrains.Application.Interop.NativeHook;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.CopyLocal.ViewModel
{
    [ViewAttribute]
    public class CopyLocalFilesTreeView : ViewControl<CopyLocalFilesTreeViewModel>
    {
      /// <summary>
      /// Each service type listed in Renderer.From arrives as a lambda argument in the same order,
      /// after lifetime and model, so adding a service means extending both lists together.
      /// </summary>
      public CopyLocalFilesTreeView()
        : base(Renderer.From<IUIApplication, IActionBarManager, ResultListManager, IWindowsHookManager, IActionsAvailabilityService>((lifetime, 
            model, uiapp, barman, resultListManager, hookman, actionsAvailabilityService) => View.RenderGuarded(lifetime, uiapp.Threading, d => 
                new TreeGridBrowserPanel(d, model.Descriptor, uiapp, barman, resultListManager, hookman, actionsAvailabilityService))))
      {
      }
    }
}
