/*
 * Shows the model's current balloon as a popup anchored at the caret of the last focused editor.
 * Each non-null change of CurrentBalloon defines a child lifetime for that showing, and the popup
 * context, the form and its content all live on it. If no editor has had focus or no context is
 * created, that lifetime ends and nothing shows. When the popup closes, CurrentBalloon is cleared
 * and the lifetime ends; on any exception the lifetime also ends before the exception is rethrown.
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
using JetBrains.Application.UI.UIAutomation;
using JetBrains.CommonControls;
using JetBrains.Diagnostics;
using JetBrains.UI;
using JetBrains.Rider.Model.UIAutomation;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.Collections.Viewable;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.TextControl;
using JetBrains.TextControl.Layout;
using JetBrains.Threading;
using JetBrains.UI.RichText;
using JetBrains.Util;

namespace JetBrains.Platform.UIInteractive.Ide.Controls
{
  [ShellComponent]
  public class BalloonHost : IBalloonHost
  {
    public BalloonHost(UIAutomationInteractionModel model, [NotNull] ITextControlManager textControlManager, 
      DataContexts dataContexts, UIApplication application,
      IAutomationViewsRegistry automationViewsRegistry,
      IShellLocks locks, PopupWindowManager manager, ITooltipManager tooltipManager, Lifetime lifetime)
    {
      model.CurrentBalloon.Change.AdviseNotNull(lifetime, uiElement =>
      {
        // Each balloon gets its own nested lifetime under the component's lifetime; if that
        // definition is already terminated, the handler stops before creating anything.
        var myDefinition = Lifetime.Define(lifetime);
        if (myDefinition.IsTerminated)
          return;

        try
        {
          // The balloon is positioned at this editor's caret, so without one there is nothing to
          // anchor to.
          var textControl = TryGetTextControl(textControlManager);
          if (textControl == null)
          {
            myDefinition.Terminate();
            return;
          }

          var provider = CreatePopupWindowContext(myDefinition.Lifetime, locks, textControl, uiElement);
          Assertion.AssertNotNull(provider, nameof(provider));
          if (ReferenceEquals(provider, null))
          {
            myDefinition.Terminate(); 
            return;
          }

          // The owner is the main window's currently active window, which may be null because the
          // form accepts a null owner.
          var form = new BalloonForm(uiElement, application.MainWindow.ActiveWindow.Value, myDefinition.Lifetime,
            automationViewsRegistry, dataContexts);
          
          // otherwise CreateControl BalloonForm would throw because it would set Visible to true
          if (!form.IsHandleCreated) // or would be too late to set Parent
          {
            var __ = form.Handle;
          }

          // The hide flag makes the popup close when the application loses activation.
          var popupWindow = manager.CreatePopupWindow(myDefinition, form, provider, HideFlags.HideOnApplicationDeactivation);

          // Closing resets the model to null and ends this showing's lifetime. AdviseNotNull
          // filters out the null value, so this reset starts no new popup.
          popupWindow.Closed += (sender, args) =>
          {
            model.CurrentBalloon.Value = null;
            myDefinition.Terminate();
          };
          popupWindow.ShowWindow();
        }
        catch (Exception)
        {
          myDefinition.Terminate();
          throw;
        }
      });
    }

    /// <summary>
    /// Null when the manager holds no last focused editor.
    /// </summary>
    [CanBeNull]
    private ITextControl TryGetTextControl([NotNull] ITextControlManager textControlManager) =>
      textControlManager.LastFocusedTextControl.Value;

    [NotNull]
    private IPopupWindowContext CreatePopupWindowContext(Lifetime myLifetime, IShellLocks myShellLocks, 
      [NotNull] ITextControl textControl, BeBalloon balloon)
    {
      // The popup is anchored at the given editor's caret.
      var provider = textControl.PopupWindowContextFactory.CreatePopupWindowContext(myLifetime).
        OverrideLayouter(myLifetime, lifetimeLayouter =>
        {
          // The anchoring rectangle is built from the caret for each layouter lifetime, and the
          // popup docks above or below it.
          var anchoringRect = TextControlAnchoringRect.CreateFromCaretStatic(lifetimeLayouter, textControl, myShellLocks);
          return new DockingLayouter(lifetimeLayouter, anchoringRect, Anchoring2D.AnchorTopOrBottom);
        });
      return provider;
    }
  }
}
