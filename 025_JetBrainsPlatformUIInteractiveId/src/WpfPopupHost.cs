/*
 * Shows a popup whenever the automation model's CurrentPopup is set to a non-null element,
 * anchored to a text range in a text control found from that element. Each popup runs under its
 * own lifetime taken from a SequentialLifetimes, so a new popup ends the one before it. That
 * lifetime ends when the window closes, when the element's IsClosed value changes, when no text
 * control is found, or when setup throws. Closing the window also clears CurrentPopup.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.DataContext;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Components.UIApplication;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.Tooltips;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.Collections.Viewable;
using JetBrains.DataFlow;
using JetBrains.IDE.UI.Extensions;
using JetBrains.Lifetimes;
using JetBrains.Rd.Base;
using JetBrains.Rider.Model.UIAutomation;
using JetBrains.TextControl;
using JetBrains.TextControl.Layout;
using JetBrains.UI;
using JetBrains.Util;

namespace JetBrains.Platform.UIInteractive.Ide.Controls
{
  [ShellComponent]
  internal class WpfPopupHost
  {
    public WpfPopupHost(UIAutomationInteractionModel model, [NotNull] ITextControlManager textControlManager, DataContexts dataContexts, UIApplication application, IAutomationViewsRegistry automationViewsRegistry, IShellLocks locks, PopupWindowManager manager, ITooltipManager tooltipManager, Lifetime lifetime)
    {
      SequentialLifetimes lf = new SequentialLifetimes(lifetime);
      model.CurrentPopup.Change.AdviseNotNull(lifetime, uiElement =>
      {
        // Ending the current lifetime first tears down the previous popup before the next one is
        // built.
        lf.TerminateCurrent();
        lf.DefineNext(localDef =>
        {
          Lifetime localLifetime = localDef.Lifetime;

          try
          {
            var textControl = TryGetTextControl(textControlManager, uiElement);
            if (textControl == null)
            {
              // With no text control there is nothing to anchor to, so the new lifetime ends at
              // once and no popup is shown.
              localDef.Terminate();
              return;
            }

            IPopupWindowContext popupWindowContext = CreatePopupWindowContext(localLifetime, locks, textControl, uiElement);

            uiElement.BindToLocalProtocol(localLifetime, locks);

            {
              PopupForm popupForm = new PopupForm(uiElement, application.MainWindow?.ActiveWindow.Value, localLifetime, automationViewsRegistry, dataContexts);

              if (!popupForm.IsHandleCreated)
              {
                // Reading Handle forces the form's window handle to be created before the form is
                // given to the popup manager.
                var handle = popupForm.Handle;
              }

              IPopupWindow popupWindow = manager.CreatePopupWindow(localDef, popupForm, popupWindowContext, HideFlags.Scrolling, false, null);

              popupWindow.Closed +=
                (sender, args) =>
                {
                  // Setting null does not trigger a new popup, because the subscription above
                  // ignores null values.
                  model.CurrentPopup.Value = null;
                  localDef.Terminate();
                };
              uiElement.IsClosed.Change.Advise(localLifetime, v => localDef.Terminate());

              popupWindow.ShowWindow();
            }
          }
          catch (Exception)
          {
            // Ending the lifetime on failure releases whatever was bound so far, and the exception
            // is then rethrown.
            localDef.Terminate();
            throw;
          }
        });
      });
    }

    [CanBeNull]
    private ITextControl TryGetTextControl([NotNull] ITextControlManager textControlManager, BePopup popup)
    {
      return popup.GetSafeExtended<ITextControl>(textControlManager.LastFocusedTextControl.Value);
    }

    [NotNull]
    private IPopupWindowContext CreatePopupWindowContext(Lifetime lifetime, IShellLocks shellLocks, [NotNull] ITextControl textControl, BePopup popup)
    {
      return textControl
        .PopupWindowContextFactory
        .CreatePopupWindowContext(lifetime)
        .OverrideLayouter(lifetime, lifetimeLayouter =>
        {
          // The anchor spans the popup's start and end offsets, and the docking layouter places
          // the popup above or below that span.
          TextControlAnchoringRect rect = TextControlAnchoringRect.CreateFromRangeStatic(lifetimeLayouter, textControl, new TextRange(popup.Range.StartOffset, popup.Range.EndOffset), shellLocks);
          return new DockingLayouter(lifetimeLayouter, rect, Anchoring2D.AnchorTopOrBottom, 0d, true);
        });
    }
  }
}
