/*
 * Opens a popup menu listing every breakpoint known to the breakpoints synchronizer. Each item is
 * described as an occurrence, clicking an item navigates to it under a read lock, and deleting an
 * item removes the breakpoint. A toolbar button opens the breakpoints tool window.
 * NavigateBreakpointGroup places the action in the Navigate menu right after the bookmarks group.
 */
using System.Collections.Generic;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Controls;
using JetBrains.Application.UI.Controls.JetPopupMenu;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Diagnostics;
using JetBrains.IDE;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Resources;
using JetBrains.MelbeTra.Feature.Services.DebuggerVs;
using JetBrains.MelbeTra.Feature.Services.Menu;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Application.UI.Components;
using JetBrains.Application.Threading;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Breakpoints
{
  [Action(typeof(Strings), "GotoBreakpointsActionText", VsShortcuts = new[] {"Control+Alt+F9"}, IdeaShortcuts = new[] {"Control+Alt+F9"})]
  public class GotoBreakpointsAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      // The action is available only when the context carries a solution, which is what Execute
      // relies on below.
      return context.CheckAllNotNull(ProjectModelDataConstants.SOLUTION);
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      // NotNull throws if the solution is missing, which Update is meant to rule out.
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION).NotNull("context.GetData(ProjectModelDataConstants.SOLUTION)");
      var breakpoints = solution.GetComponent<IBreakpointsSynchronizer>();
      var popupWindowContext = solution.GetComponent<IMainWindowPopupWindowContext>();
      var presentationManager = solution.GetComponent<OccurrencePresentationManager>();
      // The menu is bounded by the solution's lifetime, and lifeMenu, passed to the callback,
      // bounds the event subscriptions set up below.
      context.GetComponent<JetPopupMenus>().Show(solution.GetSolutionLifetimes().UntilSolutionCloseLifetime, JetPopupMenu.ShowWhen.SameActionIsRepeated,
        (lifeMenu, menu) =>
        {
          menu.Caption.Value = WindowlessControlAutomation.Create(Strings.Breakpoints_Text);
          // The item keys are the synchronizer's breakpoint descriptors. Each handler below
          // ignores any key that is not an IVsBreakpointDescriptor.
          menu.ItemKeys.AddRange(breakpoints.All);
          menu.KeyboardAcceleration.Value = KeyboardAccelerationFlags.NoAcceleration;
          menu.ToolbarButtons.Add(ToolbarItemHelper.CreateActivateToolWindowDescriptor<BreakpointsWindowDescriptor>(context, Strings.ShowInBreakpointsWindow_Text));
          
          menu.DescribeItem.Advise(lifeMenu, args =>
          {
            if (!(args.Key is IVsBreakpointDescriptor breakpoint))
              return;
            
            // Throws if the synchronizer has no valid full breakpoint for a listed descriptor,
            // because the occurrence needs that information to describe the item.
            var vsBreakpointInformation = breakpoints.GetValidFullBreakpoint(breakpoint).NotNull("vsBreakpointInformation != null");
            var occurrence = new BreakpointOccurrence(solution, breakpoint, vsBreakpointInformation);
            
            presentationManager.DescribeOccurrence(args.Descriptor, occurrence);
          });
          
          menu.ItemClicked.Advise(lifeMenu, key =>
          {
            if (!(key is IVsBreakpointDescriptor descriptor))
              return;

            // Navigation must run under a read lock, so the work is either run now or queued until
            // the lock can be taken.
            solution.Locks.ExecuteOrQueueReadLock("GotoBreakpoint", () =>
            {
              using (ReadLockCookie.Create())
              {
                var occurrence = new BreakpointOccurrence(solution, descriptor, breakpoints.GetValidFullBreakpoint(descriptor));
                occurrence.Navigate(solution, popupWindowContext.Source, true);
              }
            });
          });
          
          menu.ItemDeleted.Advise(lifeMenu, args =>
          {
            if (!(args.Key is IVsBreakpointDescriptor breakpoint))
              return;
            
            breakpoints.Delete(breakpoint);
            // Approving tells the menu to drop the item, after the breakpoint itself has been
            // deleted.
            args.Approved = true;
          });
          
          menu.PopupWindowContextSource = popupWindowContext.Source;
          menu.NoItemsBanner = WindowlessControlAutomation.Create(Strings.ThereAreNoBreakpoints_Text);
        });
    }
  }

  /// <summary>
  /// The group is inserted after NavigateBookmarksGroup in the Navigate menu. Its constructor takes
  /// GotoBreakpointsAction as a dependency and keeps nothing.
  /// </summary>
  public class NavigateBreakpointGroup : IInsertAfter<NavigateMenu, NavigateBookmarksGroup>
  {
    public NavigateBreakpointGroup(GotoBreakpointsAction gotoRecentFilesAction)
    {
    }
  }
}
