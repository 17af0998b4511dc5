/*
 * Puts two status bar indicators, a main one and a detailed one, into the IDE status bar for the
 * component's lifetime, and fills them from the continuous-testing presenter only while the
 * presenter reports itself visible. Each visible period gets its own lifetime, and when it ends
 * both indicators are emptied and their menu, double-click and tooltip subscriptions are dropped.
 * Right-clicking the main indicator builds a menu from an action group by evaluating each action
 * against an application-wide data context. Choosing an item runs that action under a read lock.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionsRevised;
using JetBrains.Application.UI.ActionsRevised.Handlers;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Handlers;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.Controls.JetPopupMenu;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Indicator.Views.CheckedIcon;
using JetBrains.ProjectModel;
using JetBrains.UI.RichText;
using JetBrains.Application;
using JetBrains.Application.StdApplicationUI.StatusBars;
using JetBrains.Util;
using Color = System.Windows.Media.Color;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Indicator
{
  [SolutionComponent]
  internal class ContinuousTestingIndicator
  {
    /// <summary>
    /// Component lifetime, used by ExecuteAction, so a chosen menu action stays queued after the
    /// indicator is hidden and is dropped only when the component itself ends.
    /// </summary>
    private readonly Lifetime myLifetime;
    private readonly IActionManager myActionManager;
    private readonly ITheming myTheming;
    private readonly IShellLocks myShellLocks;

    public ContinuousTestingIndicator(Lifetime lifetime, ILogger logger, IContinuousTestingIndicatorPresenter indicatorPresenter, IStatusBar statusBar, IActionManager actionManager, ITheming theming, IShellLocks shellLocks)
    {
      myLifetime = lifetime;
      myActionManager = actionManager;
      myTheming = theming;
      myShellLocks = shellLocks;

      // Both indicators are created once and stay in the status bar for the whole lifetime;
      // visibility changes only swap their content.
      var mainIndicator = new JetStatusBarIndicator(lifetime, logger, 897)
      {
        Margin = {Value = new Padding(0)}
      };

      var detailedIndicator = new JetStatusBarIndicator(lifetime, logger, 896)
      {
        Margin = {Value = new Padding(0)}
      };

      // The callback runs each time Visible becomes true, and visibilityLifetime ends when Visible
      // turns false or the outer lifetime ends.
      indicatorPresenter.Visible.WhenTrue(lifetime, visibilityLifetime =>
      {
        mainIndicator.Content.Value = indicatorPresenter.MainViewModel;
        // Resetting content on termination leaves the main indicator empty while hidden.
        visibilityLifetime.AddAction(() => mainIndicator.Content.Value = null);

        mainIndicator.ContextMenu.Advise(visibilityLifetime, args =>
        {
          // Building the menu evaluates actions, so it needs the read lock; a request that has to
          // be queued is dropped if the visible period ends first.
          shellLocks.ExecuteOrQueueReadLock(visibilityLifetime, "ContinuousTestingIndicator.ShowContextMenu",
            () => args.ShowMenu((l, m) => InitializeContextMenu(l, m)));
        });

        mainIndicator.DoubleClick.Advise(visibilityLifetime, () =>
          shellLocks.ExecuteOrQueue(visibilityLifetime, "ContinuousTestingIndicator.DoubleClick", indicatorPresenter.HandleMainViewDoubleClick));

        // The tooltip is requested synchronously, so instead of queuing it runs only when the
        // reentrancy guard allows it; otherwise the answer stays null and no tooltip is shown.
        mainIndicator.TooltipRequested.Advise_Out(visibilityLifetime, () => { RichTextBlock tooltip = null;
          shellLocks.ReentrancyGuard.TryExecute("ContinuousTestingIndicator.TooltipRequested", () => tooltip = indicatorPresenter.MainViewTooltip); return tooltip; });

        // The main view model is assigned once per visible period, but the detailed content
        // follows every change of DetailsViewModel until the period ends.
        indicatorPresenter.DetailsViewModel.FlowInto(visibilityLifetime, detailedIndicator.Content);
        visibilityLifetime.AddAction(() => detailedIndicator.Content.Value = null);
      });

      statusBar.Indicators.Add(lifetime, mainIndicator);
      statusBar.Indicators.Add(lifetime, detailedIndicator);
    }

    /// <summary>
    /// The lifetime from ShowMenu scopes the data context that every action in this menu is
    /// evaluated against.
    /// </summary>
    private void InitializeContextMenu(Lifetime lifetime, JetPopupMenu menu)
    {
      // The direct cast throws InvalidCastException if the id resolves to a definition that is not
      // a group.
      var actiongDef = (IActionGroupDef)myActionManager.Defs.GetActionDefById("ContinuousTestingIndicator.ContextMenu");
      var dataContext = myActionManager.DataContexts.CreateOnApplicationWideState(lifetime);

      var items = new List<SimpleMenuItem>();
      // Children are walked in declared order; a node that is neither an action definition nor a
      // separator adds nothing.
      foreach (var actionNodeDef in actiongDef.RawChildren)
      {
        var action = actionNodeDef as IActionDef;
        if (action != null)
        {
          var evaluatedAction = myActionManager.Handlers.Evaluate(action, dataContext);

          var source = evaluatedAction.CustomPresentation as CheckableCustomPresentation;
          // Only a CheckableCustomPresentation can mark an item as checked; any other presentation
          // keeps the plain icon.
          var icon = source != null && source.IsChecked
            ? new BorderIconId(evaluatedAction.Icon, GetCheckedColor())
            : evaluatedAction.Icon;
          // Removing '&' drops mnemonic markers, so "&Run Tests" is shown as "Run Tests".
          var simpleMenuItem = new SimpleMenuItem(evaluatedAction.Text.Replace("&", ""), icon, () =>
          {
            ExecuteAction(evaluatedAction);
          });

          // An unavailable but visible action appears disabled; an invisible action is left out
          // whether or not it is available.
          if (!evaluatedAction.IsAvailable)
            simpleMenuItem.Style &= ~MenuItemStyle.Enabled;

          if (evaluatedAction.IsVisible)
            items.Add(simpleMenuItem);

        }

        else if (actionNodeDef is ActionSeparator)
        {
          items.Add(SimpleMenuItem.CreateSeparator());
        }
      }

      menu.SetItems(items.ToArray());
    }


    private Color GetCheckedColor()
    {
      // The color is read from the current theme each time a menu is built, so a theme change
      // shows on the next opening.
      return myTheming.GetCurrentColorTheme().GetWPFColor(ThemeColor.Highlight);
    }

    private void ExecuteAction(EvaluatedAction evaluatedAction)
    {
      // The action text is added to the description so the queued work can be told apart from
      // other queued actions.
      myShellLocks.ExecuteOrQueueReadLock(myLifetime, "ExecutingAction: " + evaluatedAction.Text, () =>
      {
        evaluatedAction.Execute();
      });
    }
  }
}
