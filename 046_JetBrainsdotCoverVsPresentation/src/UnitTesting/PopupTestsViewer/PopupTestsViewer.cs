/*
 * Shows a popup listing tests, built around a TestsViewModel, and holds the popup window back
 * until the view model stops collecting data or 500 ms pass, whichever comes first. ShowTests
 * creates the popup context and view model under one lifetime. A second, short-lived lifetime
 * guards the one-time show step, which builds the form and hands it to ShowPopupWindowCore. Child
 * windows requested by the view model become further popup forms owned by the main form and docked
 * at the rectangle they ask for. Session-open requests signal the popup context and then open the
 * session through the unit testing facade.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using JetBrains.Application;
using JetBrains.Application.DataContext;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.Controls.JetPopupMenu;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.DataFlow;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.DataContext;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.Views;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.UIInteractive.Core.StackTraces;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Session;
using JetBrains.Util;
using JetBrains.Util.Logging;
using Form = System.Windows.Forms.Form;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer;

using ViewModels;

[SolutionComponent]
public class PopupTestsViewer
{
    private readonly PopupWindowManager myPopupWindowManager;
    private readonly IActionBarManager myActionBarManager;
    private readonly IUnitTestingFacade myUnitTestingFacade;
    private readonly IUnitTestNavigator myUnitTestNavigator;
    private readonly StackTraceSessionFactory myStackTraceSessionFactory;
    private readonly IColorThemeManager myColorThemeManager;
    private readonly IIsApplicationActiveState myIsApplicationActiveState;
    private readonly IWindowsHookManager myWindowsHookManager;
    private readonly IShellLocks myShellLocks;

    public PopupTestsViewer(PopupWindowManager popupWindowManager,
        IActionBarManager actionBarManager,
        IUnitTestingFacade unitTestingFacade, IUnitTestNavigator unitTestNavigator,
        StackTraceSessionFactory stackTraceSessionFactory,
        IColorThemeManager colorThemeManager,
        IIsApplicationActiveState isApplicationActiveState, IWindowsHookManager windowsHookManager,
        IShellLocks shellLocks)
    {
        myPopupWindowManager = popupWindowManager;
        myActionBarManager = actionBarManager;
        myUnitTestingFacade = unitTestingFacade;
        myUnitTestNavigator = unitTestNavigator;
        myStackTraceSessionFactory = stackTraceSessionFactory;
        myColorThemeManager = colorThemeManager;
        myIsApplicationActiveState = isApplicationActiveState;
        myWindowsHookManager = windowsHookManager;
        myShellLocks = shellLocks;
    }

    public void ShowTests(TestsViewModel.CollectTestsAsyncDelegate collectTestsAsync,
        TestsViewModel.BuildCaptionDelegate buildCaption, Func<IList<IDataRule>> getDataRules,
        IWin32Window ownerWindow, PopupWindowContextSource popupWindowContextSource,
        LifetimeDefinition? lifetimeDefinition = null)
    {
        // With no caller lifetime, one is defined under the eternal lifetime; ending it tears down
        // the context, view model, forms and subscriptions made below.
        lifetimeDefinition ??= DataFlow.Lifetimes.Define(EternalLifetime.Definition);

        var popupWindowContext = popupWindowContextSource.Create(lifetimeDefinition.Lifetime);
        // Each time the view model asks for data rules, the caller's rules are fetched again and
        // the popup context is added under POPUP_WINDOW_CONTEXT, so actions run from the popup can
        // reach it.
        var viewModel = new TestsViewModel(lifetimeDefinition.Lifetime, collectTestsAsync, buildCaption,
            () => DataRules.AddRule(getDataRules.Invoke(), "PopupTestsViewer.PopupWindowContext",
                PopupTestsViewerDataConstants.POPUP_WINDOW_CONTEXT, _ => popupWindowContext),
            "PopupTestsViewer.Toolbar", myActionBarManager, myUnitTestingFacade.ResultManager,
            myUnitTestNavigator, myStackTraceSessionFactory, myShellLocks);

        // Kept apart from the popup lifetime so that the delay timer and the CollectingData watch
        // can be dropped as soon as the window is shown.
        var showPopupWindowLifetimeDefinition = DataFlow.Lifetimes.Define(EternalLifetime.Definition);
        var canShowPopupWindow =
            new Property<bool>(showPopupWindowLifetimeDefinition.Lifetime, "PopupTestsViewer.CanShowPopupWindow");
        // Fallback: if collecting is still running after 500 ms, the window is shown anyway.
        myShellLocks.QueueAt(showPopupWindowLifetimeDefinition.Lifetime, "PopupTestsViewer.PopupDelay",
            TimeSpan.FromMilliseconds(500), () => canShowPopupWindow.Value = true);
        // If collecting finishes before the timer fires, the window appears at once instead of
        // waiting out the delay.
        viewModel.CollectingData.WhenFalseOnce(showPopupWindowLifetimeDefinition.Lifetime,
            () => { canShowPopupWindow.Value = true; });
        viewModel.OpenSessionRequested.Advise(lifetimeDefinition.Lifetime, args =>
        {
            // The popup context is told about the other action before the session opens.
            popupWindowContext.FireAnyOtherAction();
            OpenUnitTestSession(args.UnitTestSession, args.Test!);
        });

        canShowPopupWindow.WhenTrueOnce(showPopupWindowLifetimeDefinition.Lifetime, () =>
        {
            // Ending the guard lifetime first cancels the pending timer or CollectingData
            // callback, so the form is built only once even if both triggers fire.
            showPopupWindowLifetimeDefinition.Terminate();
            var popupWindowForm = new PopupForm(lifetimeDefinition.Lifetime, viewModel,
                ownerWindow, myColorThemeManager);
            viewModel.ShowChildWindowRequested.Advise(lifetimeDefinition.Lifetime, args =>
            {
                var childWindowForm = new PopupForm(args.LifetimeDefinition.Lifetime, args.ViewModel, popupWindowForm,
                    myColorThemeManager);
                // The child reuses the parent context but swaps in a DockingLayouter bound to the
                // child's own lifetime, placing it at the requested anchoring rectangle with the
                // given dispositions.
                var childPopupWindowContext = popupWindowContext.OverrideLayouter(args.LifetimeDefinition.Lifetime,
                    lifetime => new DockingLayouter(lifetime, args.AnchoringRect, args.Dispositions, 0, true));
                ShowPopupWindowCore(args.LifetimeDefinition, childWindowForm, childPopupWindowContext);
            });
            ShowPopupWindowCore(lifetimeDefinition, popupWindowForm, popupWindowContext);
        });
    }

    private void ShowPopupWindowCore(LifetimeDefinition lifetimeDefinition, Form popupWindowForm,
        IPopupWindowContext popupWindowContext)
    {
        // Casting -1 to HideFlags sets every flag bit; the controller's lifetime is the one passed
        // in, so ending it ends this window.
        var popupFormController =
            new PopupFormController(lifetimeDefinition, popupWindowForm, popupWindowContext, (HideFlags)(-1), true,
                new PopupWindowMutex(), myIsApplicationActiveState, myWindowsHookManager, myPopupWindowManager)
            {
                HideMethod = FormHideMethod.HideAllPopups
            };
        popupFormController.ShowWindow();
    }

    protected void OpenUnitTestSession(IUnitTestSession unitTestSession, IUnitTestElement focusElement)
    {
        myUnitTestingFacade.SessionManager.OpenSession(unitTestSession, true, focusElement);
    }
}
